/*
 * Stand-in for the engine's UI components the game uses: a button, and an image's fill amount.
 * Clicks come from Engine.Click, as the event system would send them.
 */
using UnityEngine.Events;

namespace UnityEngine.UI
{
  public class Button : Behaviour
  {
    public bool interactable = true;
    public UnityEvent onClick = new();
  }

  public class Image : Behaviour
  {
    public float fillAmount;
  }
}
