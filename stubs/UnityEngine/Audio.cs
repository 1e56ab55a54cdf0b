/*
 * Stand-in for the engine's audio: clips are blank placeholders with a name and a length, the
 * audio source stands in for the speakers and prints what it plays, and the mixer keeps its
 * exposed parameters.
 */
using System;
using System.Collections.Generic;

namespace UnityEngine
{
  public class AudioClip : Object
  {
    public float length { get; }

    public AudioClip(string name, float length)
    {
      this.name = name;
      this.length = length;
    }
  }

  public class AudioSource : Behaviour
  {
    public AudioClip clip;

    public void Play() => PlayOneShot(clip);

    public void PlayOneShot(AudioClip clip) => Console.WriteLine($"[audio] {gameObject.name} plays {clip.name}");
  }
}

namespace UnityEngine.Audio
{
  public class AudioMixer : Object
  {
    private readonly Dictionary<string, float> _parameters = new();

    public bool SetFloat(string name, float value)
    {
      _parameters[name] = value;
      return true;
    }

    public bool GetFloat(string name, out float value) => _parameters.TryGetValue(name, out value);
  }
}
