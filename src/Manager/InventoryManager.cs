/*
 * Holds the personal inventory as a row of InventoryField children, of which the first
 * _inventorySlots are active. It also tracks per-type totals in a dictionary.
 * RecalculateInventoryContent rebuilds the totals from the fields. AddItems and RemoveItems adjust
 * only the totals, while SpendItems adjusts the totals and also empties fields. Listeners learn of
 * changes through OnInventoryContentChanged.
 */
using DORVANEX.GMTK2025.Core;
using DORVANEX.GMTK2025.UI;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DORVANEX.GMTK2025.Manager
{
  public class InventoryManager : MonoBehaviour
  {
    private static InventoryManager s_instance;

    /// <summary>
    /// Finds the scene instance on first use, so other components can reach it before its own Awake
    /// assigns it.
    /// </summary>
    public static InventoryManager Instance
    {
      get
      {
        if (s_instance == null) s_instance = FindAnyObjectByType<InventoryManager>();
        return s_instance;
      }
      private set
      {
        s_instance = value;
      }
    }

    /// <summary>
    /// Upper bound for slots. Start reads this many children, so the fields parent must have at
    /// least 55 of them.
    /// </summary>
    private const int c_MaxInventorySlots = 55;

    [Header("Settings")]
    [SerializeField, Range(1, c_MaxInventorySlots)] private int _inventorySlots = 3;

    [Header("Scene")]
    [SerializeField] private Transform _inventoryFieldsParent;

    private Dictionary<ItemType, int> _inventoryContent;
    private InventoryField[] _inventoryFields;

    public event Action OnInventoryContentChanged;

    private const bool c_PrintDebug = false;

    private void Awake()
    {
      // A duplicate is destroyed and returns before building any state.
      if (Instance == null)
      {
        Instance = this;
      }
      else if (Instance != this)
      {
        Debug.LogWarning("Found multiple instances of Inventory Manager.");
        Destroy(gameObject);
        return;
      }

      _inventoryContent = new Dictionary<ItemType, int>()
      {
        { ItemType.Bag, 0 },
        { ItemType.Coin, 0 },
        { ItemType.Wood, 0 },
        { ItemType.Food, 0 },
        { ItemType.Cog, 0 }
      };

      // Sized for every possible slot, so unlocking more slots never needs a resize. Entries are
      // filled in Start.
      _inventoryFields = new InventoryField[c_MaxInventorySlots];
    }

    private void Start()
    {
      for (int i = 0; i < c_MaxInventorySlots; i++)
      {
        // Only the first _inventorySlots children stay visible.
        _inventoryFieldsParent.GetChild(i).gameObject.SetActive(i < _inventorySlots);

        if (_inventoryFieldsParent.GetChild(i).TryGetComponent<InventoryField>(out var inventoryField))
        {
          _inventoryFields[i] = inventoryField;
        }
        else
        {
          // The array entry for this position remains null.
          Debug.LogWarning($"Missing InventoryField component at inventory position {i}");
        }
      }

      // Fires once after building the totals, so listeners that subscribed in OnEnable get the
      // starting state.
      RecalculateInventoryContent();
      OnInventoryContentChanged?.Invoke();
    }

    public void RecalculateInventoryContent()
    {
      _inventoryContent[ItemType.Bag] = 0;
      _inventoryContent[ItemType.Coin] = 0;
      _inventoryContent[ItemType.Wood] = 0;
      _inventoryContent[ItemType.Food] = 0;
      _inventoryContent[ItemType.Cog] = 0;

      // Only unlocked slots are counted.
      for (int fieldIndex = 0; fieldIndex < _inventorySlots; fieldIndex++)
      {
        ItemData itemData = _inventoryFields[fieldIndex].GetItemData;
        // A null item, or one of type None, marks an empty field.
        if (itemData != null && itemData.Type != ItemType.None)
        {
          _inventoryContent[itemData.Type] += itemData.Amount;
        }
      }

      DebugPrintContent();
    }

    public void IncreaseInventorySlots(int additionalSlots)
    {
      int newInventorySlots = _inventorySlots + additionalSlots;

      // For example, 53 slots plus 5 is clamped to 55.
      if (newInventorySlots > c_MaxInventorySlots)
      {
        Debug.Log($"Cannot increase inventory space above {c_MaxInventorySlots} slots!");
        newInventorySlots = c_MaxInventorySlots;
      }

      // An increase of zero or less activates no fields, but the count is still updated below.
      if (newInventorySlots > _inventorySlots)
      {
        for (int i = _inventorySlots; i < newInventorySlots; i++)
        {
          _inventoryFields[i].gameObject.SetActive(true);
        }
      }

      _inventorySlots = newInventorySlots;
      RecalculateInventoryContent();
    }

    public bool CanSpendItem(ItemType type, int amount)
    {
      // Checks the tracked total, not what the fields actually hold.
      return _inventoryContent[type] >= amount;
    }

    public void SpendItems(ItemType type, int amount)
    {
      if (!CanSpendItem(type, amount))
      {
        Debug.LogError($"Cannot spend {amount} {type}, insufficient inventory ressources");
        return;
      }

      // The total is lowered up front, and the fields are then emptied in slot order.
      _inventoryContent[type] -= amount;

      // For example, with fields holding 3 Wood and 4 Wood, spending 5 clears the first field
      // (leaving 2 to spend) and sets the second to 2 Wood.
      for (int fieldIndex = 0; fieldIndex < c_MaxInventorySlots; fieldIndex++)
      {
        ItemData itemData = _inventoryFields[fieldIndex].GetItemData;
        if (itemData != null && itemData.Type == type)
        {
          if (itemData.Amount <= amount)
          {
            _inventoryFields[fieldIndex].ChangeItemData(null);
            amount -= itemData.Amount;
          }
          else
          {
            _inventoryFields[fieldIndex].ChangeItemData(new ItemData(type, itemData.Amount - amount));
            amount = 0;
          }

          // The change event fires only once the full amount has come out of the fields.
          if (amount == 0)
          {
            OnInventoryContentChanged?.Invoke();
            DebugPrintContent();
            return;
          }
        }
      }
    }

    /// <summary>
    /// Only changes the tracked content, not the inventory fields
    /// </summary>
    public void AddItems(ItemData data)
    {
      _inventoryContent[data.Type] += data.Amount;
      OnInventoryContentChanged?.Invoke();
      DebugPrintContent();
    }

    public void RemoveItems(ItemData data)
    {
      _inventoryContent[data.Type] -= data.Amount;
      OnInventoryContentChanged?.Invoke();
      DebugPrintContent();
    }

    public int GetCurrentAmount(ItemType type)
    {
      return _inventoryContent[type];
    }

    /// <summary>
    /// Only visible fields are cleared. The totals are then rebuilt from the fields.
    /// </summary>
    public void ClearInventory()
    {
      foreach (InventoryField field in _inventoryFields)
      {
        if (field.gameObject.activeSelf)
        {
          field.ChangeItemData(null);
        }
      }

      RecalculateInventoryContent();
      OnInventoryContentChanged?.Invoke();
    }

    private void DebugPrintContent()
    {
      if (c_PrintDebug)
      {
        Debug.Log($"Inventory: {string.Join(", ", _inventoryContent)}");
      }
    }
  }
}
