/*
 * One inventory slot: an ItemView whose item is the slot's content. The content set in the
 * inspector is shown from the start.
 */
using DORVANEX.GMTK2025.Core;

namespace DORVANEX.GMTK2025.UI
{
  public class InventoryField : ItemView
  {
    public ItemData GetItemData => _itemData;

    private void Awake()
    {
      ChangeItemData(_itemData);
    }
  }
}
