/*
 * Plays a random footstep clip while the character moves at a speed of at least 1. The gap between
 * steps shrinks as speed rises from _baseSpeed to _maxSpeed.
 */
using Synty.AnimationBaseLocomotion.Samples;
using Synty.AnimationBaseLocomotion.Samples.InputSystem;
using UnityEngine;

namespace DORVANEX.GMTK2025.Audio
{
  [RequireComponent(typeof(AudioSource))]
  public class FootstepAudioManager : MonoBehaviour
  {
    [SerializeField] private InputReader _inputReader;
    [SerializeField] private SamplePlayerAnimationController _animationController;
    [SerializeField] private AudioClip[] _clips;

    [SerializeField] private float _baseSpeed;
    [SerializeField] private float _baseClipDelay;
    [SerializeField] private float _maxSpeed;
    [SerializeField] private float _maxSpeedClipDelay;

    private AudioSource _audioSource;
    /// <summary>
    /// Starts high so the first step plays at once.
    /// </summary>
    private float _timeSinceLastClip = 10000f;

    private void Awake()
    {
      _audioSource = GetComponent<AudioSource>();
    }

    private void Update()
    {
      _timeSinceLastClip += Time.deltaTime;

      if (!_animationController.Moving()) return;

      float currentSpeed = _animationController.GetSpeed();
      // Movement slower than 1 makes no steps, but the timer keeps counting.
      if (currentSpeed < 1f) return;

      // InverseLerp clamps to 0–1, so speeds outside the range use the end delays. For example,
      // with base 2/0.5s, max 6/0.25s and speed 4: t=0.5, delay=0.5−0.5×0.25=0.375s.
      float delay = _baseClipDelay - (Mathf.InverseLerp(_baseSpeed, _maxSpeed, currentSpeed) * (_baseClipDelay - _maxSpeedClipDelay));

      if (_timeSinceLastClip >= delay)
      {
        PlayClip();
        _timeSinceLastClip = 0f;
      }
    }

    public void PlayClip()
    {
      _audioSource.PlayOneShot(_clips[Random.Range(0, _clips.Length)]);
    }
  }
}
