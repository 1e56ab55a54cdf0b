/*
 * Small replacement for the locomotion sample's player controller, written from the game's calls:
 * it moves at the run speed, or the sprint speed while sprinting, and the upgrades raise both.
 */
using Synty.AnimationBaseLocomotion.Samples.InputSystem;
using UnityEngine;

namespace Synty.AnimationBaseLocomotion.Samples
{
  public class SamplePlayerAnimationController : MonoBehaviour
  {
    [SerializeField] private InputReader _inputReader;
    [SerializeField] private float _runSpeed;
    [SerializeField] private float _sprintSpeed;

    public bool Moving() => _inputReader.moving;

    public float GetSpeed() => !Moving() ? 0f : _inputReader.sprinting ? _sprintSpeed : _runSpeed;

    public void AddRunSpeed(float amount) => _runSpeed += amount;

    public void AddSprintSpeed(float amount) => _sprintSpeed += amount;
  }
}
