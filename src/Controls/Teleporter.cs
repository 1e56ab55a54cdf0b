/*
 * Moves a CharacterController to a target transform. The target can be swapped at runtime.
 */
using UnityEngine;

namespace DORVANEX.GMTK2025.Controls
{
  public class Teleporter : MonoBehaviour
  {
    [SerializeField] private Transform _teleporterTarget;

    public void SetTeleporterTarget(Transform teleporterTarget)
    {
      _teleporterTarget = teleporterTarget;
    }

    public void Teleport(CharacterController teleportedObject)
    {
      // An enabled CharacterController can overwrite a directly set position, so it is switched
      // off for the move and then back on.
      teleportedObject.enabled = false;
      teleportedObject.transform.position = _teleporterTarget.position;
      teleportedObject.enabled = true;
    }
  }
}
