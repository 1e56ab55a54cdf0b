/*
 * Fills while the interaction is held and fires OnHoldCompleted once the held time reaches the
 * fill time. Releasing early empties the fill and fires nothing. Upgrades shorten the fill time.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DORVANEX.GMTK2025.UI
{
  public class HoldController : MonoBehaviour
  {
    /// <summary>
    /// Seconds the interaction must be held.
    /// </summary>
    [SerializeField] private float _fillTime = 3f;
    [SerializeField] private Image _fillImage;

    public UnityEvent OnHoldCompleted;

    private bool _isHolding;
    private float _heldTime;

    private void Update()
    {
      if (!_isHolding) return;

      _heldTime += Time.deltaTime;
      _fillImage.fillAmount = _heldTime / _fillTime;

      if (_heldTime >= _fillTime)
      {
        StopHold();
        OnHoldCompleted?.Invoke();
      }
    }

    public void StartHold()
    {
      _isHolding = true;
      _heldTime = 0f;
    }

    public void StopHold()
    {
      _isHolding = false;
      _fillImage.fillAmount = 0f;
    }

    public void DecreaseFillTime(float amount)
    {
      _fillTime -= amount;
    }
  }
}
