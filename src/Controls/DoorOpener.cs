/*
 * Opens a double door by turning its two OcclusionPortal leaves in opposite directions about the Y
 * axis. It sets each portal's open flag so occlusion culling no longer hides what lies behind,
 * then plays the attached sound.
 */
using UnityEngine;
using UnityEngine.Events;

namespace DORVANEX.GMTK2025.Controls
{
  [RequireComponent(typeof(AudioSource))]
  public class DoorOpener : MonoBehaviour
  {
    [SerializeField] private OcclusionPortal _doorLeft;
    [SerializeField] private OcclusionPortal _doorRight;
    [Range(0f, 359f)][SerializeField] float _rotationAngle;
    private AudioSource _audioSource;

    private void Awake()
    {
      _audioSource = GetComponent<AudioSource>();
    }

    public void OpenDoor()
    {
      // Rotation is relative, so each call turns the leaves by the angle again.
      _doorLeft.transform.Rotate(0f, -_rotationAngle, 0f);
      _doorLeft.open = true;

      _doorRight.transform.Rotate(0f, _rotationAngle, 0f);
      _doorRight.open = true;

      _audioSource.Play();
    }
  }
}
