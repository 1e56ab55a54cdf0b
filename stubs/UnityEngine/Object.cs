/*
 * Stand-in for the engine's object model: objects, game objects, components and behaviours, with
 * the engine's null check for destroyed objects. The engine itself is not rebuilt; Engine.cs runs
 * the lifecycle and the frames.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

#pragma warning disable CS0660, CS0661
namespace UnityEngine
{
  public class Object
  {
    public string name;
    internal bool destroyed;

    public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => o != null;

    public static void Destroy(Object obj)
    {
      // Destroys at once and calls no OnDisable or OnDestroy, unlike Unity, which finishes
      // destruction after the current Update loop and calls them.
      obj.destroyed = true;
      if (obj is GameObject gameObject)
      {
        Engine.s_objects.Remove(gameObject);
        foreach (Component component in gameObject.components.ToArray()) Destroy(component);
      }
      else if (obj is Component component)
      {
        component.gameObject.components.Remove(component);
        Engine.StopCoroutines(component);
      }
    }

    public static T FindAnyObjectByType<T>() where T : Object
    {
      foreach (GameObject gameObject in Engine.s_objects)
      {
        if (gameObject.activeSelf && gameObject.components.Find(c => c is T) is T found) return found;
      }
      return null;
    }
  }

  public class GameObject : Object
  {
    internal readonly List<Component> components = new();
    internal bool awoken = !Engine.s_loading;

    public Transform transform { get; }
    public bool activeSelf { get; private set; } = true;

    public GameObject(string name)
    {
      this.name = name;
      transform = new Transform { gameObject = this };
      Engine.s_objects.Add(this);
    }

    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

    public Component AddComponent(Type type)
    {
      foreach (RequireComponent require in type.GetCustomAttributes<RequireComponent>(true))
      {
        if (GetComponent(require.type) == null) AddComponent(require.type);
      }

      var component = (Component)Activator.CreateInstance(type);
      component.gameObject = this;
      Engine.FillEmptyFields(component);
      components.Add(component);
      if (!Engine.s_loading && activeSelf) Engine.Enable(component, true);
      return component;
    }

    public Component GetComponent(Type type) => components.Find(type.IsInstanceOfType);

    public T GetComponent<T>() where T : Component => (T)GetComponent(typeof(T));

    public bool TryGetComponent<T>(out T component) where T : Component => (component = GetComponent<T>()) is not null;

    public void SetActive(bool value)
    {
      if (value == activeSelf) return;
      activeSelf = value;
      if (Engine.s_loading || (!awoken && !value)) return;
      if (value)
      {
        Wake();
        return;
      }

      foreach (Component component in components.ToArray())
      {
        if (component is Behaviour { enabled: true }) Engine.Call(component, "OnDisable");
        Engine.StopCoroutines(component);
      }
    }

    internal void Wake()
    {
      bool first = !awoken;
      awoken = true;
      foreach (Component component in components.ToArray()) Engine.Enable(component, first);
    }
  }

  public class Component : Object
  {
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;

    public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

    public bool TryGetComponent<T>(out T component) where T : Component => gameObject.TryGetComponent(out component);
  }

  public class Behaviour : Component
  {
    private bool _enabled = true;
    internal bool started;

    public bool enabled
    {
      get => _enabled;
      set
      {
        if (_enabled == value) return;
        _enabled = value;
        if (gameObject.activeSelf && gameObject.awoken) Engine.Call(this, value ? "OnEnable" : "OnDisable");
      }
    }

    internal bool live => _enabled && !destroyed && gameObject.activeSelf;
  }

  public class MonoBehaviour : Behaviour
  {
    public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);

    public void StopAllCoroutines() => Engine.StopCoroutines(this);
  }

  public class Transform : Component
  {
    private readonly List<Transform> _children = new();

    public Vector3 position;
    public Vector3 eulerAngles;

    /// <summary>
    /// Adds the angles without wrapping, so eulerAngles.y can pass 360 or go below 0, unlike Unity,
    /// whose eulerAngles stay within 0 to 360.
    /// </summary>
    public void Rotate(float x, float y, float z) => eulerAngles = new Vector3(eulerAngles.x + x, eulerAngles.y + y, eulerAngles.z + z);

    /// <summary>
    /// Only adds to the new parent's children and sets no parent on this transform, unlike Unity,
    /// which also moves it out of any old parent.
    /// </summary>
    public void SetParent(Transform parent) => parent._children.Add(this);

    public Transform GetChild(int index) => _children[index];
  }
}
