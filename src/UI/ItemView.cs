/*
 * Shows one item as its amount and type, for example "3 Wood". A null item, or one of type None,
 * shows an empty text.
 */
using DORVANEX.GMTK2025.Core;
using TMPro;
using UnityEngine;

namespace DORVANEX.GMTK2025.UI
{
  public class ItemView : MonoBehaviour
  {
    [SerializeField] private TextMeshProUGUI _itemText;
    [SerializeField] protected ItemData _itemData;

    public void ChangeItemData(ItemData itemData)
    {
      _itemData = itemData;
      _itemText.text = itemData == null || itemData.Type == ItemType.None ? "" : $"{itemData.Amount} {itemData.Type}";
    }
  }
}
