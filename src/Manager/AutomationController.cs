/*
 * Runs up to five independent producers, one each for Bag, Coin, Wood, Food and Cog. Each one adds
 * a single item to shared storage once per interval. The first call to a Set method starts that
 * type's looping coroutine, and later calls only change the interval. A stored time of -1 marks a
 * type whose producer hasn't started. Storage clamps every add to its per-type capacity, so items
 * produced while that type is full are discarded.
 */
using System.Collections;
using DORVANEX.GMTK2025.Core;
using UnityEngine;

namespace DORVANEX.GMTK2025.Manager
{
  public class AutomationController : MonoBehaviour
  {
    /// <summary>
    /// -1 is the not-started marker tested by SetBagAutomationTime. Any other value is the current
    /// interval in seconds.
    /// </summary>
    private float _bagAutomationTime = -1f;
    private float _coinAutomationTime = -1f;
    private float _woodAutomationTime = -1f;
    private float _foodAutomationTime = -1f;
    private float _cogAutomationTime = -1f;
    /// <summary>
    /// Each instance is reused on every tick, and each tick adds an amount of one.
    /// </summary>
    private ItemData _bagData = new(ItemType.Bag, 1);
    private ItemData _coinData = new(ItemType.Coin, 1);
    private ItemData _woodData = new(ItemType.Wood, 1);
    private ItemData _foodData = new(ItemType.Food, 1);
    private ItemData _cogData = new(ItemType.Cog, 1);

    private void OnDisable()
    {
      // Sometimes coroutines keep running in background
      StopAllCoroutines();
    }

    public void SetBagAutomationTime(float time)
    {
      // The -1 check ensures only one coroutine ever runs per type, however many upgrades set its
      // time.
      if (_bagAutomationTime == -1f) // Start coroutine if no automation is active yet
      {
        _bagAutomationTime = time;
        StartCoroutine(BagCoroutine());
      }
      else // Otherwise just set time
      {
        _bagAutomationTime = time;
      }
    }

    private IEnumerator BagCoroutine()
    {
      while (true)
      {
        // The field is read again at every loop pass. A new interval therefore takes effect after
        // the wait already in progress finishes. For example, changing 5 to 3 mid-wait still
        // completes the 5-second wait.
        yield return new WaitForSeconds(_bagAutomationTime);
        // At full capacity StorageManager ignores the add, so the tick produces nothing.
        StorageManager.Instance.AddItems(_bagData);
      }
    }

    public void SetCoinAutomationTime(float time)
    {
      if (_coinAutomationTime == -1f) // Start coroutine if no automation is active yet
      {
        _coinAutomationTime = time;
        StartCoroutine(CoinCoroutine());
      }
      else // Otherwise just set time
      {
        _coinAutomationTime = time;
      }
    }

    private IEnumerator CoinCoroutine()
    {
      while (true)
      {
        yield return new WaitForSeconds(_coinAutomationTime);
        StorageManager.Instance.AddItems(_coinData);
      }
    }

    public void SetWoodAutomationTime(float time)
    {
      if (_woodAutomationTime == -1f) // Start coroutine if no automation is active yet
      {
        _woodAutomationTime = time;
        StartCoroutine(WoodCoroutine());
      }
      else // Otherwise just set time
      {
        _woodAutomationTime = time;
      }
    }

    private IEnumerator WoodCoroutine()
    {
      while (true)
      {
        yield return new WaitForSeconds(_woodAutomationTime);
        StorageManager.Instance.AddItems(_woodData);
      }
    }

    public void SetFoodAutomationTime(float time)
    {
      if (_foodAutomationTime == -1f) // Start coroutine if no automation is active yet
      {
        _foodAutomationTime = time;
        StartCoroutine(FoodCoroutine());
      }
      else // Otherwise just set time
      {
        _foodAutomationTime = time;
      }
    }

    private IEnumerator FoodCoroutine()
    {
      while (true)
      {
        yield return new WaitForSeconds(_foodAutomationTime);
        StorageManager.Instance.AddItems(_foodData);
      }
    }

    public void SetCogAutomationTime(float time)
    {
      if (_cogAutomationTime == -1f) // Start coroutine if no automation is active yet
      {
        _cogAutomationTime = time;
        StartCoroutine(CogCoroutine());
      }
      else // Otherwise just set time
      {
        _cogAutomationTime = time;
      }
    }

    private IEnumerator CogCoroutine()
    {
      while (true)
      {
        yield return new WaitForSeconds(_cogAutomationTime);
        StorageManager.Instance.AddItems(_cogData);
      }
    }
  }
}
