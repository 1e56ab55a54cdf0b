/*
 * Pairs an item type with an amount. It is serialisable so costs and slot contents can be set in
 * the inspector. ItemType.None marks an empty slot, and the amount defaults to one.
 */
using UnityEngine;

namespace DORVANEX.GMTK2025.Core
{
  [System.Serializable]
  public enum ItemType { None, Bag, Coin, Wood, Food, Cog }

  [System.Serializable]
  public class ItemData
  {
    public ItemType Type;
    public int Amount;

    public ItemData(ItemType type, int amount = 1)
    {
      Type = type;
      Amount = amount;
    }
  }
}
