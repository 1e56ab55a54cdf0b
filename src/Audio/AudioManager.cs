/*
 * Maps 0–1 slider values onto the mixer's exposed Master, Music and SFX volume parameters in
 * decibels.
 */
using UnityEngine;
using UnityEngine.Audio;

namespace DORVANEX.GMTK2025.Audio
{
  public class AudioManager : MonoBehaviour
  {
    [SerializeField] private AudioMixer _audioMixer;

    public void SetMasterVolume(float volume01)
    {
      SetVolume("MasterVolume", volume01);
    }

    public void SetMusicVolume(float volume01)
    {
      SetVolume("MusicVolume", volume01);
    }

    public void SetSFXVolume(float volume01)
    {
      SetVolume("SFXVolume", volume01);
    }

    private void SetVolume(string channelKey, float volume01)
    {
      // Converts linear gain to dB. For example, 1 gives 0 dB, 0.5 gives about −6 dB, and 0.1
      // gives −20 dB. Values below 0.0001, 0 included, give the mixer's floor of −80 dB.
      _audioMixer.SetFloat(channelKey, Mathf.Log10(Mathf.Max(volume01, 0.0001f)) * 20);
    }

  }
}
