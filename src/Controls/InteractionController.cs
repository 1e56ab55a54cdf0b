/*
 * Forwards the InputReader's interaction start and stop events to inspector-wired UnityEvents. It
 * subscribes while enabled and unsubscribes when disabled, so a disabled object forwards nothing.
 */
using Synty.AnimationBaseLocomotion.Samples.InputSystem;
using UnityEngine;
using UnityEngine.Events;

namespace DORVANEX.GMTK2025.Controls
{
  public class InteractionController : MonoBehaviour
  {
    [SerializeField] private InputReader _inputReader;
    /// <summary>
    /// These are public and also serialised, so listeners can be wired in the inspector.
    /// </summary>
    [SerializeField] public UnityEvent OnInteractionStarted;
    [SerializeField] public UnityEvent OnInteractionStopped;

    private void OnEnable()
    {
      _inputReader.onInteractionStarted += InteractionStarted;
      _inputReader.onInteractionStopped += InteractionStopped;
    }

    private void OnDisable()
    {
      _inputReader.onInteractionStarted -= InteractionStarted;
      _inputReader.onInteractionStopped -= InteractionStopped;
    }

    private void InteractionStarted()
    {
      OnInteractionStarted?.Invoke();
    }

    private void InteractionStopped()
    {
      OnInteractionStopped?.Invoke();
    }
  }
}
