/*
 * Small replacement for the locomotion sample's input reader, written from the game's calls: the
 * input device sets the movement input and raises the interaction callbacks.
 */
using System;
using UnityEngine;

namespace Synty.AnimationBaseLocomotion.Samples.InputSystem
{
  public class InputReader : MonoBehaviour
  {
    public Action onInteractionStarted;
    public Action onInteractionStopped;

    public bool moving;
    public bool sprinting;
  }
}
