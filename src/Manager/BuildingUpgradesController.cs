/*
 * Turns an upgrade track's float buff into building effects: more storage capacity per type,
 * faster teleporter filling, opening doors in sequence, and showing the final menu.
 */
using DORVANEX.GMTK2025.Controls;
using DORVANEX.GMTK2025.UI;
using UnityEngine;

namespace DORVANEX.GMTK2025.Manager
{
  public class BuildingUpgradesController : MonoBehaviour
  {
    [SerializeField] private HoldController _teleporterController;
    [SerializeField] private GameObject _finalMenu;
    [SerializeField] private DoorOpener _firstDoor;
    [SerializeField] private DoorOpener _secondDoor;
    private int _doorID;

    public void UpgradeStorageSpace(float amount)
    {
      // The buff is rounded to whole units. For example, 4.6 adds 5 capacity to every item type.
      StorageManager.Instance.IncreaseMaxStorageCapacity(Mathf.RoundToInt(amount));
    }

    public void UpgradeTeleporterSpeed(float amount)
    {
      _teleporterController.DecreaseFillTime(amount);
    }

    /// <summary>
    /// The buff value is ignored. The first call opens the first door, the second call opens the
    /// second, and any later calls do nothing.
    /// </summary>
    public void UnlockDoor(float amount)
    {
      if (_doorID == 0)
      {
        _firstDoor.OpenDoor();
        _doorID++;
      }
      else if (_doorID == 1)
      {
        _secondDoor.OpenDoor();
        _doorID++;
      }
    }

    /// <summary>
    /// The buff value is ignored, and any purchase on this track shows the final menu.
    /// </summary>
    public void UnlockSphere(float amount)
    {
      _finalMenu.SetActive(true);
    }
  }
}
