/*
 * Stand-in for the engine's own part, which has no public member in the engine: loading a scene,
 * setting serialized fields as the inspector does, clicking a button, running frames and
 * coroutines. Lifecycle methods are the components' private methods, found by name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
  public static class Engine
  {
    private const BindingFlags c_Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

    internal static readonly List<GameObject> s_objects = new();
    internal static bool s_loading;
    private static readonly List<Routine> s_routines = new();
    private static double s_time;
    private static int s_frame;

    private class Routine
    {
      public MonoBehaviour Owner;
      public IEnumerator Body;
      public double ResumeAt;
      public int Frame;
    }

    /// <summary>
    /// Destroys the scene before, lets build create the objects and set their fields, then runs
    /// Awake and OnEnable of each component on an active object, by execution order and then in the
    /// order they were added.
    /// </summary>
    public static void LoadScene(Action build)
    {
      foreach (GameObject gameObject in s_objects.ToArray()) Object.Destroy(gameObject);
      s_routines.Clear();
      s_loading = true;
      try
      {
        build();
      }
      finally
      {
        s_loading = false;
      }

      // Across the scene, scripts earlier in the execution order run Awake and OnEnable first.
      GameObject[] waking = s_objects.Where(o => o.activeSelf && !o.awoken).ToArray();
      foreach (GameObject gameObject in waking) gameObject.awoken = true;
      foreach (Component component in waking.SelectMany(o => o.components).OrderBy(c => c.GetType().GetCustomAttribute<DefaultExecutionOrder>()?.order ?? 0).ToArray())
      {
        Enable(component, true);
      }
    }

    /// <summary>
    /// Sets fields by name, in pairs of name and value, as the deserialiser does: private fields of
    /// base classes included.
    /// </summary>
    public static void Set(object target, params object[] namesAndValues)
    {
      for (int i = 0; i < namesAndValues.Length; i += 2)
      {
        Field(target.GetType(), (string)namesAndValues[i]).SetValue(target, namesAndValues[i + 1]);
      }
    }

    /// <summary>
    /// A click from the event system: a button that is not interactable ignores it.
    /// </summary>
    public static bool Click(Button button)
    {
      if (!button.interactable || !button.live) return false;
      button.onClick.Invoke();
      return true;
    }

    /// <summary>
    /// One frame: Start for components not yet started, then Update, then the coroutines due.
    /// </summary>
    public static void Step(float deltaTime)
    {
      Time.deltaTime = deltaTime;
      s_time += deltaTime;
      s_frame++;

      foreach (Behaviour behaviour in LiveBehaviours().Where(b => !b.started))
      {
        behaviour.started = true;
        if (Call(behaviour, "Start") is IEnumerator routine) StartCoroutine((MonoBehaviour)behaviour, routine);
      }

      foreach (Behaviour behaviour in LiveBehaviours()) Call(behaviour, "Update");

      // A small tolerance keeps summed frame lengths from missing a wait by a rounding error.
      foreach (Routine routine in s_routines.ToArray())
      {
        if (s_routines.Contains(routine) && routine.Frame < s_frame && s_time + 1e-4 >= routine.ResumeAt) Advance(routine);
      }
    }

    internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
    {
      var routine = new Routine { Owner = owner, Body = body };
      s_routines.Add(routine);
      Advance(routine);
    }

    internal static void StopCoroutines(Component owner) => s_routines.RemoveAll(r => r.Owner == (object)owner);

    internal static void Enable(Component component, bool awake)
    {
      if (awake) Call(component, "Awake");
      if (component is Behaviour { enabled: true }) Call(component, "OnEnable");
    }

    internal static object Call(Component component, string method)
    {
      MethodInfo info = component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
      return info?.Invoke(component, BindingFlags.DoNotWrapExceptions, null, null, null);
    }

    /// <summary>
    /// Like the serialiser, gives serialized UnityEvent, List and array fields left null an empty one.
    /// </summary>
    internal static void FillEmptyFields(Component component)
    {
      for (Type type = component.GetType(); type != null; type = type.BaseType)
      {
        foreach (FieldInfo field in type.GetFields(c_Members))
        {
          Type fieldType = field.FieldType;
          if ((!field.IsPublic && !field.IsDefined(typeof(SerializeField))) || field.GetValue(component) != null) continue;
          if (fieldType.IsArray) field.SetValue(component, Array.CreateInstance(fieldType.GetElementType(), 0));
          else if (typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(fieldType) || (fieldType.IsGenericType && fieldType.GetGenericTypeDefinition() == typeof(List<>)))
          {
            field.SetValue(component, Activator.CreateInstance(fieldType));
          }
        }
      }
    }

    private static FieldInfo Field(Type type, string name)
    {
      return type.GetField(name, c_Members) ?? Field(type.BaseType ?? throw new MissingFieldException(name), name);
    }

    private static IEnumerable<Behaviour> LiveBehaviours()
    {
      return s_objects.ToArray().SelectMany(o => o.components.ToArray()).OfType<Behaviour>().Where(b => b.live);
    }

    private static void Advance(Routine routine)
    {
      if (!routine.Body.MoveNext())
      {
        s_routines.Remove(routine);
        return;
      }

      routine.Frame = s_frame;
      routine.ResumeAt = routine.Body.Current is WaitForSeconds wait ? s_time + wait.seconds : 0;
    }
  }
}
