/*
 * Drives one upgrade track, made of an ordered list of levels, each with an item cost and a buff
 * value. The UI refreshes whenever the inventory or storage reports a change. The buy button is
 * interactable only while inventory and storage together cover the current level's cost. Buying
 * takes each cost from the inventory first and from storage for the rest, then passes the level's
 * buff to the OnUpgradeBought listeners and advances the level. Once every level is bought, the
 * MAX cover is shown.
 */
using System.Collections;
using System.Collections.Generic;
using DORVANEX.GMTK2025.Core;
using DORVANEX.GMTK2025.Manager;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DORVANEX.GMTK2025.UI
{
  [DefaultExecutionOrder(1)]
  public class UpgradeController : MonoBehaviour
  {
    [SerializeField] private string _upgradeName;
    [SerializeField] private List<UpdgradeLevel> _upgradeLevels;

    [Header("UI")]
    [SerializeField] private Button _upgradeButton;
    [SerializeField] private TextMeshProUGUI _upgradeText;
    [SerializeField] private List<ItemView> _upgradeCostViews;
    [SerializeField] private GameObject _maxUpgradesCover;

    public UnityEvent<float> OnUpgradeBought;

    /// <summary>
    /// Index into _upgradeLevels of the next level to buy, which is also the number of levels
    /// already bought.
    /// </summary>
    private int _currentLevel;

    private void Awake()
    {
      _currentLevel = 0;
    }

    private IEnumerator Start()
    {
      // Wait for StorageManager and IventoryManager to register
      yield return null;
      UpdateUI();
    }

    private void OnEnable()
    {
      // Runs before the first frame as well as on later re-enables. The execution order above puts
      // it after the managers' Awake.
      UpdateUI();
      InventoryManager.Instance.OnInventoryContentChanged += InventoryManager_OnInventoryContentChanged;
      StorageManager.Instance.OnStorageAmountChanged += StorageManager_OnStorageAmountChanged;
    }

    private void OnDisable()
    {
      // A manager destroyed first, as on scene unload, is no longer found.
      if (InventoryManager.Instance != null) InventoryManager.Instance.OnInventoryContentChanged -= InventoryManager_OnInventoryContentChanged;
      if (StorageManager.Instance != null) StorageManager.Instance.OnStorageAmountChanged -= StorageManager_OnStorageAmountChanged;
    }

    private void StorageManager_OnStorageAmountChanged(ItemType type, int amount)
    {
      UpdateUI();
    }

    private void InventoryManager_OnInventoryContentChanged()
    {
      UpdateUI();
    }

    private bool CanBuyUpgrade()
    {
      if (_currentLevel >= _upgradeLevels.Count)
      {
        return false;
      }

      // Counts both pools together. For example, a cost of 5 Wood passes with 2 Wood in the
      // inventory and 3 in storage.
      foreach (ItemData item in _upgradeLevels[_currentLevel].UpgradeCost)
      {
        int availableAmount = StorageManager.Instance.GetCurrentAmount(item.Type) + InventoryManager.Instance.GetCurrentAmount(item.Type);
        if (availableAmount < item.Amount)
        {
          return false;
        }
      }

      return true;
    }

    private void UpdateUI()
    {
      // After the last level, _currentLevel equals the list count and can't index a level, so this
      // branch returns before any cost lookup.
      if (_currentLevel >= _upgradeLevels.Count)
      {
        _maxUpgradesCover.SetActive(true);
        _upgradeButton.interactable = false;
        _upgradeText.text = $"{_upgradeName}: MAX";
        return;
      }

      _maxUpgradesCover.SetActive(false);
      _upgradeButton.interactable = CanBuyUpgrade();
      UpdateText();
      UpdateCostViews();
    }

    private void UpdateText()
    {
      // Shows the level number counted from one, so a _currentLevel of 0 reads "Level 1".
      _upgradeText.text = $"{_upgradeName}: Level {_currentLevel + 1}";
    }

    private void UpdateCostViews()
    {
      // Cost entries beyond the number of views are not shown, and views beyond the number of cost
      // entries are hidden.
      for (int i = 0; i < _upgradeCostViews.Count; i++)
      {
        if (i < _upgradeLevels[_currentLevel].UpgradeCost.Count)
        {
          _upgradeCostViews[i].gameObject.SetActive(true);
          _upgradeCostViews[i].ChangeItemData(_upgradeLevels[_currentLevel].UpgradeCost[i]);
        }
        else
        {
          _upgradeCostViews[i].gameObject.SetActive(false);
        }
      }
    }

    /// <summary>
    /// Performs no cost check of its own. It relies on UpdateUI enabling the button only when
    /// CanBuyUpgrade is true.
    /// </summary>
    public void BuyUpgrade()
    {
      // Decuct resources
      foreach (ItemData item in _upgradeLevels[_currentLevel].UpgradeCost)
      {
        // Inventory is drained first. For example, a cost of 5 Wood with 2 Wood in the inventory
        // spends those 2 and removes the remaining 3 from storage.
        int amountFromInventory = Mathf.Min(item.Amount, InventoryManager.Instance.GetCurrentAmount(item.Type));
        if (amountFromInventory > 0)
        {
          InventoryManager.Instance.SpendItems(item.Type, amountFromInventory);
        }

        int amountFromStorage = item.Amount - amountFromInventory;
        if (amountFromStorage > 0)
        {
          StorageManager.Instance.RemoveItems(item.Type, amountFromStorage);
        }
      }

      // Buy upgrade
      OnUpgradeBought?.Invoke(_upgradeLevels[_currentLevel].LevelUpBuff);
      _currentLevel++;
      UpdateUI();
    }

    /// <summary>
    /// LevelUpBuff is a single number whose meaning is up to each listener, for example slots,
    /// capacity or seconds.
    /// </summary>
    [System.Serializable]
    private struct UpdgradeLevel
    {
      public float LevelUpBuff;
      public List<ItemData> UpgradeCost;
    }
  }
}
