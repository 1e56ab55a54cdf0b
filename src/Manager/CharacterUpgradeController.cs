/*
 * Turns an upgrade track's float buff into character effects: whole inventory slots, plus run and
 * sprint speed increases handed to the animation controller.
 */
using Synty.AnimationBaseLocomotion.Samples;
using UnityEngine;

namespace DORVANEX.GMTK2025.Manager
{
  public class CharacterUpgradeController : MonoBehaviour
  {
    [SerializeField] private SamplePlayerAnimationController _animationController;

    public void UpgradeInventorySpace(float amount)
    {
      // Rounded to whole slots. For example, 2.4 adds 2.
      InventoryManager.Instance.IncreaseInventorySlots(Mathf.RoundToInt(amount));
    }

    public void UpdgradeRunSpeed(float amount)
    {
      _animationController.AddRunSpeed(amount);
    }

    public void UpgradeSprintSpeed(float amount)
    {
      _animationController.AddSprintSpeed(amount);
    }
  }
}
