/*
 * Stand-in for the engine's UnityEvents: listeners added in the inspector or in code, called in
 * the order they were added.
 */
using System;

namespace UnityEngine.Events
{
  public abstract class UnityEventBase
  {
  }

  public class UnityEvent : UnityEventBase
  {
    private Action _calls;

    public void AddListener(Action call) => _calls += call;

    public void RemoveListener(Action call) => _calls -= call;

    public void Invoke() => _calls?.Invoke();
  }

  public class UnityEvent<T> : UnityEventBase
  {
    private Action<T> _calls;

    public void AddListener(Action<T> call) => _calls += call;

    public void RemoveListener(Action<T> call) => _calls -= call;

    public void Invoke(T arg) => _calls?.Invoke(arg);
  }
}
