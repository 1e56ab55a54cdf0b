/*
 * Plays randomly chosen music clips one after another. Each new clip starts after the previous
 * clip's length plus a random pause, and the same clip never plays twice in a row while more than
 * one clip exists.
 */
using Synty.AnimationBaseLocomotion.Samples;
using UnityEngine;

namespace DORVANEX.GMTK2025.Audio
{
  [RequireComponent(typeof(AudioSource))]
  public class MusicController : MonoBehaviour
  {
    [SerializeField] private AudioClip[] _musicClips;
    [SerializeField] private float _minClipDelay;
    [SerializeField] private float _maxClipDelay;

    private AudioSource _audioSource;
    private float _delayTillClipChange;
    private int _lastClipIndex;

    private void Awake()
    {
      _audioSource = GetComponent<AudioSource>();
      // Zero makes the first Update, whose elapsed time is positive, start a clip at once.
      _delayTillClipChange = 0f;
      // -1 matches no index, so the first pick is unrestricted.
      _lastClipIndex = -1;
    }

    private void Update()
    {
      _delayTillClipChange -= Time.deltaTime;

      if (_delayTillClipChange < 0f)
      {
        PlayNextClip();
      }
    }

    private void PlayNextClip()
    {
      int i;

      do
      {
        i = UnityEngine.Random.Range(0, _musicClips.Length);
      }
      while (i == _lastClipIndex && _musicClips.Length > 1);

      _audioSource.PlayOneShot(_musicClips[i]);
      _lastClipIndex = i;
      // For example, a 90s clip with delays of 10–30 schedules the next pick 100–120s later.
      _delayTillClipChange = Random.Range(_minClipDelay, _maxClipDelay) + _musicClips[i].length;
    }
  }
}
