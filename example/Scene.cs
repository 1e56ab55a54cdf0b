/*
 * The game's scene, wired as the inspector would: the inventory fields, audio, the player, the
 * teleporter, the doors, the upgrade controllers, the twelve upgrade tracks and, last, the
 * managers, so the tracks come before them in the object order. Loaded through the engine
 * stand-in; the example program and the tests share it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using DORVANEX.GMTK2025.Audio;
using DORVANEX.GMTK2025.Controls;
using DORVANEX.GMTK2025.Core;
using DORVANEX.GMTK2025.Manager;
using DORVANEX.GMTK2025.UI;
using Synty.AnimationBaseLocomotion.Samples;
using Synty.AnimationBaseLocomotion.Samples.InputSystem;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace DORVANEX.GMTK2025.Example
{
  /// <summary>
  /// Holds the components built for one loaded scene, so the program and tests can drive the input
  /// and read the state back.
  /// </summary>
  public class Scene
  {
    /// <summary>
    /// Length of every frame that Run and Load step, so 20 frames make a second.
    /// </summary>
    public const float c_FrameTime = 0.05f;

    /// <summary>
    /// One upgrade track: its controller, the button that buys it, its title text and the texts of
    /// its two cost views.
    /// </summary>
    public record Track(UpgradeController Upgrade, Button Button, TextMeshProUGUI Text, TextMeshProUGUI[] CostTexts);

    public StorageManager Storage;
    public InventoryManager Inventory;
    /// <summary>
    /// Slot i takes the i-th item given to Load; slots past the end get null and show an empty
    /// text.
    /// </summary>
    public readonly InventoryField[] Fields = new InventoryField[55];
    public AudioManager Audio;
    /// <summary>
    /// Created here and set on the AudioManager, so Show can read the parameters it sets.
    /// </summary>
    public readonly AudioMixer Mixer = new();
    public CharacterController Player;
    public InputReader Input;
    public SamplePlayerAnimationController Animation;
    public Teleporter Teleporter;
    public HoldController Hold;
    public InteractionController Interaction;
    public readonly DoorOpener[] Doors = new DoorOpener[2];
    public readonly OcclusionPortal[] Leaves = new OcclusionPortal[4];
    public GameObject FinalMenu;
    public BuildingUpgradesController Building;
    public CharacterUpgradeController Character;
    public AutomationController Automation;
    public readonly Dictionary<string, Track> Tracks = new(StringComparer.OrdinalIgnoreCase);

    public static Scene Load(params ItemData[] slots)
    {
      var scene = new Scene();
      // LoadScene first destroys every object of a scene loaded before, so an earlier Scene's
      // components stop being live; Build runs while loading, which holds back Awake and OnEnable
      // until every field is set.
      Engine.LoadScene(() => scene.Build(slots));
      // The engine runs the first frame before the player can act.
      Engine.Step(c_FrameTime);
      return scene;
    }

    /// <summary>
    /// Parses "Type:Amount", for example "Wood:3".
    /// </summary>
    public static ItemData Item(string text)
    {
      string[] parts = text.Split(':');
      // Type names ignore case; text with no colon throws IndexOutOfRangeException, a bad amount
      // FormatException and an unknown type ArgumentException.
      return new ItemData(Enum.Parse<ItemType>(parts[0], true), int.Parse(parts[1]));
    }

    public static void Run(float seconds)
    {
      // Rounds to whole frames: 1 s gives 20 frames, 0.07 s gives 1.4 and so 1 frame, and a zero
      // or negative time runs none.
      for (int frame = (int)MathF.Round(seconds / c_FrameTime); frame > 0; frame--) Engine.Step(c_FrameTime);
    }

    /// <summary>
    /// Presses the interaction key, runs frames for the given seconds, then releases it.
    /// </summary>
    public void HoldInteraction(float seconds)
    {
      // With no subscriber the callback is null and the press does nothing.
      Input.onInteractionStarted?.Invoke();
      // HoldController adds 0.05 s a frame and fires only once the total reaches its fill time, so
      // with the 3 s set in Build a 2 s hold fires nothing.
      Run(seconds);
      Input.onInteractionStopped?.Invoke();
    }

    /// <summary>
    /// Runs inside Engine.LoadScene, so components added here are not woken yet and fields set
    /// through Engine.Set are in place before any Awake reads them.
    /// </summary>
    private void Build(ItemData[] slots)
    {
      var fields = new GameObject("Inventory Fields");
      for (int i = 0; i < Fields.Length; i++)
      {
        var field = new GameObject($"Inventory Field {i + 1}");
        // Parents every field under one transform, which Build later hands to the InventoryManager
        // as _inventoryFieldsParent.
        field.transform.SetParent(fields.transform);
        Fields[i] = field.AddComponent<InventoryField>();
        // The text must be set before Awake, where InventoryField shows its item data through it.
        Engine.Set(Fields[i], "_itemText", field.AddComponent<TextMeshProUGUI>(), "_itemData", i < slots.Length ? slots[i] : null);
      }

      Audio = new GameObject("Audio").AddComponent<AudioManager>();
      Engine.Set(Audio, "_audioMixer", Mixer);
      var music = new GameObject("Music").AddComponent<MusicController>();
      // Blank placeholder clips; the number is each clip's length in seconds.
      AudioClip[] musicClips = { new("Music A", 30f), new("Music B", 20f), new("Music C", 25f) };
      Engine.Set(music, "_musicClips", musicClips, "_minClipDelay", 2f, "_maxClipDelay", 5f);

      var player = new GameObject("Player");
      Player = player.AddComponent<CharacterController>();
      Input = player.AddComponent<InputReader>();
      Animation = player.AddComponent<SamplePlayerAnimationController>();
      // Base speeds: 4 when running, 6 when sprinting; the Run and Sprint tracks add to them.
      Engine.Set(Animation, "_inputReader", Input, "_runSpeed", 4f, "_sprintSpeed", 6f);
      var footsteps = player.AddComponent<FootstepAudioManager>();
      AudioClip[] stepClips = { new("Step 1", 0.2f), new("Step 2", 0.2f), new("Step 3", 0.2f) };
      Engine.Set(footsteps, "_inputReader", Input, "_animationController", Animation, "_clips", stepClips,
        "_baseSpeed", 2f, "_baseClipDelay", 0.5f, "_maxSpeed", 6f, "_maxSpeedClipDelay", 0.25f);

      Teleporter = new GameObject("Teleporter").AddComponent<Teleporter>();
      Transform target = new GameObject("Teleporter Target").transform;
      // The player's transform starts at (0, 0, 0), so this target differs from where the player
      // stands.
      target.position = new Vector3(20f, 0f, 5f);
      Engine.Set(Teleporter, "_teleporterTarget", target);
      Hold = new GameObject("Teleporter Pad").AddComponent<HoldController>();
      // The image goes on the pad itself; HoldController sets its fillAmount to the held fraction,
      // for example 1.5 s of 3 s gives 0.5.
      Engine.Set(Hold, "_fillTime", 3f, "_fillImage", Hold.gameObject.AddComponent<Image>());
      Hold.OnHoldCompleted.AddListener(() => Teleporter.Teleport(Player));
      Interaction = player.AddComponent<InteractionController>();
      Engine.Set(Interaction, "_inputReader", Input);
      // The interaction events start and stop the hold, whose completion the listener above turns
      // into a teleport of the player.
      Interaction.OnInteractionStarted.AddListener(Hold.StartHold);
      Interaction.OnInteractionStopped.AddListener(Hold.StopHold);

      for (int i = 0; i < Doors.Length; i++)
      {
        Doors[i] = new GameObject($"Door {i + 1}").AddComponent<DoorOpener>();
        Doors[i].GetComponent<AudioSource>().clip = new AudioClip("Door Opening", 2f);
        Leaves[2 * i] = new GameObject($"Door {i + 1} Left").AddComponent<OcclusionPortal>();
        Leaves[(2 * i) + 1] = new GameObject($"Door {i + 1} Right").AddComponent<OcclusionPortal>();
        // Each door gets its own pair of leaves, the left at 2i and the right at 2i+1, with a
        // _rotationAngle of 90.
        Engine.Set(Doors[i], "_doorLeft", Leaves[2 * i], "_doorRight", Leaves[(2 * i) + 1], "_rotationAngle", 90f);
      }
      FinalMenu = new GameObject("Final Menu");
      // Deactivated while loading, the menu only flips its flag and is left out of the wake-up
      // that LoadScene runs on active objects.
      FinalMenu.SetActive(false);

      Building = new GameObject("Building Upgrades").AddComponent<BuildingUpgradesController>();
      Engine.Set(Building, "_teleporterController", Hold, "_finalMenu", FinalMenu, "_firstDoor", Doors[0], "_secondDoor", Doors[1]);
      Character = new GameObject("Character Upgrades").AddComponent<CharacterUpgradeController>();
      Engine.Set(Character, "_animationController", Animation);
      Automation = new GameObject("Automation").AddComponent<AutomationController>();

      // Levels as (buff, cost); costs are items the starting inventory or the automation brings.
      AddTrack("Storage", Building.UpgradeStorageSpace, (5f, "Wood:2"), (10f, "Wood:4 Coin:2"));
      AddTrack("Teleporter", Building.UpgradeTeleporterSpeed, (1f, "Cog:2"), (1f, "Cog:4"));
      AddTrack("Doors", Building.UnlockDoor, (0f, "Coin:2"), (0f, "Coin:4 Cog:2"));
      AddTrack("Sphere", Building.UnlockSphere, (0f, "Bag:5 Food:5"));
      AddTrack("Inventory", Character.UpgradeInventorySpace, (2f, "Bag:2"), (3f, "Bag:4"));
      AddTrack("Run", Character.UpdgradeRunSpeed, (1f, "Food:2"), (1f, "Food:4"));
      AddTrack("Sprint", Character.UpgradeSprintSpeed, (1f, "Food:3"), (2f, "Food:5"));
      AddTrack("Bag", Automation.SetBagAutomationTime, (4f, "Wood:1"), (2f, "Wood:3"));
      AddTrack("Coin", Automation.SetCoinAutomationTime, (4f, "Wood:1"), (2f, "Wood:3"));
      AddTrack("Wood", Automation.SetWoodAutomationTime, (3f, "Wood:1"), (1.5f, "Wood:3"));
      AddTrack("Food", Automation.SetFoodAutomationTime, (4f, "Wood:1 Coin:1"), (2f, "Coin:3"));
      AddTrack("Cog", Automation.SetCogAutomationTime, (4f, "Coin:1"), (2f, "Coin:3"));

      // LoadScene sorts by DefaultExecutionOrder with a stable sort, so among equal orders these
      // managers wake after every track above.
      Storage = new GameObject("Storage").AddComponent<StorageManager>();
      Inventory = new GameObject("Inventory").AddComponent<InventoryManager>();
      // The parent of the 55 fields made at the start of Build.
      Engine.Set(Inventory, "_inventoryFieldsParent", fields.transform);
    }

    /// <summary>
    /// Builds one track object with its controller, buy button, two cost views and one level entry
    /// per (buff, cost) pair, then registers it under name.
    /// </summary>
    private void AddTrack(string name, Action<float> onBought, params (float Buff, string Cost)[] levels)
    {
      var track = new GameObject($"{name} Upgrade");
      var upgrade = track.AddComponent<UpgradeController>();
      var button = track.AddComponent<Button>();
      // A click through Engine.Click calls BuyUpgrade.
      button.onClick.AddListener(upgrade.BuyUpgrade);
      // onBought is called with the float that OnUpgradeBought carries.
      upgrade.OnUpgradeBought.AddListener(onBought);

      var costViews = new List<ItemView>();
      // Two cost views, as many items as the largest cost here holds: "Wood:4 Coin:2" has two.
      var costTexts = new TextMeshProUGUI[2];
      for (int i = 0; i < costTexts.Length; i++)
      {
        var costView = new GameObject($"{name} Cost {i + 1}");
        costViews.Add(costView.AddComponent<ItemView>());
        // The assignment inside the call keeps each text for the Track record.
        Engine.Set(costViews[i], "_itemText", costTexts[i] = costView.AddComponent<TextMeshProUGUI>());
      }

      // The level type is private to UpgradeController, as it is to the inspector's user.
      var upgradeLevels = (IList)typeof(UpgradeController).GetField("_upgradeLevels", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(upgrade);
      foreach ((float buff, string cost) in levels)
      {
        // The element type is the list's one generic argument, built with its parameterless
        // constructor.
        object level = Activator.CreateInstance(upgradeLevels.GetType().GetGenericArguments()[0]);
        // Each space-separated part becomes one item, so "Wood:4 Coin:2" gives a list of Wood 4
        // and Coin 2; Engine.Set finds LevelUpBuff and UpgradeCost by name, private or not.
        Engine.Set(level, "LevelUpBuff", buff, "UpgradeCost", cost.Split(' ').Select(Item).ToList());
        upgradeLevels.Add(level);
      }

      var text = track.AddComponent<TextMeshProUGUI>();
      Engine.Set(upgrade, "_upgradeName", name, "_upgradeButton", button, "_upgradeText", text,
        "_upgradeCostViews", costViews, "_maxUpgradesCover", new GameObject($"{name} MAX"));
      // The dictionary ignores case, so a repeated name in any case replaces the earlier entry,
      // while the object built for it stays in the scene.
      Tracks[name] = new Track(upgrade, button, text, costTexts);
    }
  }
}
