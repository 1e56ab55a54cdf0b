/*
 * Stand-in for the engine's small types: attributes, vectors, maths, random numbers, time, the log,
 * waits, and the components the game only switches (occlusion portals, the character controller).
 */
using System;

namespace UnityEngine
{
  [AttributeUsage(AttributeTargets.Field)]
  public class SerializeField : Attribute
  {
  }

  public class HeaderAttribute : Attribute
  {
    /// <summary>
    /// The header text is dropped, unlike Unity, whose attribute keeps it in header.
    /// </summary>
    public HeaderAttribute(string header)
    {
    }
  }

  public class RangeAttribute : Attribute
  {
    /// <summary>
    /// Both limits are dropped, unlike Unity, whose attribute keeps them in min and max.
    /// </summary>
    public RangeAttribute(float min, float max)
    {
    }
  }

  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public class RequireComponent : Attribute
  {
    public readonly Type type;

    public RequireComponent(Type type)
    {
      this.type = type;
    }
  }

  /// <summary>
  /// The script's place in the execution order; lower runs first, and the default is 0.
  /// </summary>
  [AttributeUsage(AttributeTargets.Class)]
  public class DefaultExecutionOrder : Attribute
  {
    public readonly int order;

    public DefaultExecutionOrder(int order)
    {
      this.order = order;
    }
  }

  public struct Vector3
  {
    public float x, y, z;

    public Vector3(float x, float y, float z)
    {
      this.x = x;
      this.y = y;
      this.z = z;
    }

    public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
  }

  public static class Mathf
  {
    public static float Log10(float f) => MathF.Log10(f);

    public static float InverseLerp(float a, float b, float value) => a == b ? 0f : Math.Clamp((value - a) / (b - a), 0f, 1f);

    public static int RoundToInt(float f) => (int)MathF.Round(f);

    public static int Min(int a, int b) => Math.Min(a, b);

    public static float Max(float a, float b) => Math.Max(a, b);
  }

  public static class Random
  {
    private static readonly System.Random s_random = new();

    public static int Range(int minInclusive, int maxExclusive) => s_random.Next(minInclusive, maxExclusive);

    public static float Range(float minInclusive, float maxInclusive) => minInclusive + (s_random.Next(0x1000001) / (float)0x1000000 * (maxInclusive - minInclusive));
  }

  public static class Time
  {
    public static float deltaTime { get; internal set; }
  }

  public static class Debug
  {
    public static void Log(object message) => Console.WriteLine(message);

    public static void LogWarning(object message) => Console.WriteLine($"Warning: {message}");

    public static void LogError(object message) => Console.WriteLine($"Error: {message}");
  }

  public class WaitForSeconds
  {
    internal readonly float seconds;

    public WaitForSeconds(float seconds)
    {
      this.seconds = seconds;
    }
  }

  public class OcclusionPortal : Component
  {
    public bool open;
  }

  /// <summary>
  /// Has no members, unlike Unity's, which can move the character.
  /// </summary>
  public class CharacterController : Behaviour
  {
  }
}
