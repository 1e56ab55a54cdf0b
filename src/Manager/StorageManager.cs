/*
 * Holds the shared storage as per-type counts, all limited by one per-type capacity. Removals go
 * through AddItems with a negative amount, so every change passes the same clamp and fires
 * OnStorageAmountChanged with the new count. Capacity only grows, up to 999.
 */
using DORVANEX.GMTK2025.Core;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DORVANEX.GMTK2025.Manager
{
  public class StorageManager : MonoBehaviour
  {
    /// <summary>
    /// Assigned in Awake, or by the Instance getter's scene search, whichever runs first.
    /// </summary>
    private static StorageManager s_instance;

    public static StorageManager Instance
    {
      get
      {
        if (s_instance == null) s_instance = FindAnyObjectByType<StorageManager>();
        return s_instance;
      }
      private set
      {
        s_instance = value;
      }
    }

    private const int c_MaxCapacity = 999;

    [Header("Settings")]
    [Range(0, c_MaxCapacity)]
    [SerializeField] private int _maxStorageCapacityPerType = 10;

    private Dictionary<ItemType, int> _currentStorage;

    public event Action<int> OnMaxCapacityChanged;

    public event Action<ItemType, int> OnStorageAmountChanged;

    private void Awake()
    {
      // A duplicate logs a warning and returns without building its dictionary. It is not
      // destroyed.
      if (s_instance == null)
      {
        s_instance = this;
      }
      else if (s_instance != this)
      {
        Debug.LogWarning("Found multiple instances of StorageManager.");
        return;
      }

      _currentStorage = new Dictionary<ItemType, int>()
      {
        { ItemType.Bag, 0 },
        { ItemType.Coin, 0 },
        { ItemType.Wood, 0 },
        { ItemType.Food, 0 },
        { ItemType.Cog, 0 }
      };
    }

    public int GetMaxStorageCapacity => _maxStorageCapacityPerType;

    public void IncreaseMaxStorageCapacity(int additionalCapacity)
    {
      int newMaxStorageCapacityPerType = _maxStorageCapacityPerType + additionalCapacity;

      if (newMaxStorageCapacityPerType > c_MaxCapacity)
      {
        Debug.Log($"Cannot increase max storage capacity above {c_MaxCapacity}!");
        newMaxStorageCapacityPerType = c_MaxCapacity;
      }

      // Fires only on a real increase, so calls at the 999 cap don't notify.
      if (newMaxStorageCapacityPerType > _maxStorageCapacityPerType)
      {
        _maxStorageCapacityPerType = newMaxStorageCapacityPerType;
        OnMaxCapacityChanged?.Invoke(newMaxStorageCapacityPerType);
      }
    }

    public void AddItems(ItemData data)
    {
      AddItems(data.Type, data.Amount);
    }

    public void AddItems(ItemType type, int amount)
    {
      // Zero is ignored and sends no event.
      if (amount == 0) return;

      // A full type rejects further adds without firing an event. Removals still go through.
      if (_currentStorage[type] == _maxStorageCapacityPerType && amount > 0)
      {
        return;
      }

      _currentStorage[type] += amount;
      // Caps from above only. For example, with capacity 10, adding 5 to 8 stores 10.
      _currentStorage[type] = Mathf.Min(_currentStorage[type], _maxStorageCapacityPerType);

      OnStorageAmountChanged?.Invoke(type, _currentStorage[type]);
    }

    public void RemoveItems(ItemData data)
    {
      // A removal is a negative add, so it fires the same change event.
      AddItems(data.Type, -data.Amount);
    }

    public void RemoveItems(ItemType type, int amount)
    {
      AddItems(type, -amount);
    }

    public bool CanSpendItems(ItemType type, int amount)
    {
      return _currentStorage[type] >= amount;
    }

    public int GetCurrentAmount(ItemType type)
    {
      return _currentStorage[type];
    }
  }
}
