/*
 * One test a job, as ../shared/JOBS.md lists them, through the example's scene and the engine
 * stand-in's frames. The stand-in is static, so the tests run one at a time.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DORVANEX.GMTK2025.Core;
using DORVANEX.GMTK2025.Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DORVANEX.GMTK2025.Tests
{
  public class JobTests
  {
    /// <summary>
    /// Swaps Console.Out for a StringWriter while the action runs and returns all that was written.
    /// The finally block puts the old writer back even if the action throws, so one failing call
    /// cannot silence later output. Tests read the game's console log this way.
    /// </summary>
    private static string Capture(Action action)
    {
      TextWriter console = Console.Out;
      var writer = new StringWriter();
      Console.SetOut(writer);
      try
      {
        action();
      }
      finally
      {
        Console.SetOut(console);
      }
      return writer.ToString();
    }

    /// <summary>
    /// Runs the scene for the given seconds and counts "Player plays Step" in the log. Split
    /// returns one more piece than there are matches, so five steps give six pieces and the result
    /// is 5.
    /// </summary>
    private static int Steps(float seconds) => Capture(() => Scene.Run(seconds)).Split("Player plays Step").Length - 1;

    /// <summary>
    /// Turns each slot string, such as "Wood:4", into an item through Scene.Item, in order. With no
    /// arguments the scene loads with no items.
    /// </summary>
    private static Scene Load(params string[] slots) => Scene.Load(slots.Select(Scene.Item).ToArray());

    /// <summary>
    /// Asserts that Engine.Click reported the click as handled, so a refused purchase fails the
    /// test at the Buy call itself.
    /// </summary>
    private static void Buy(Scene scene, string track) => Assert.True(Engine.Click(scene.Tracks[track].Button));

    [Fact]
    public void VolumeSlidersSetTheMixerInDecibels()
    {
      Scene scene = Load();
      scene.Audio.SetMasterVolume(1f);
      scene.Audio.SetMusicVolume(0.5f);
      scene.Audio.SetSFXVolume(0.1f);

      Assert.True(scene.Mixer.GetFloat("MasterVolume", out float master));
      Assert.True(scene.Mixer.GetFloat("MusicVolume", out float music));
      Assert.True(scene.Mixer.GetFloat("SFXVolume", out float sfx));
      // The expected values equal 20·log10 of each slider value: 1 gives 0 dB, 0.5 gives about
      // -6.02 dB and 0.1 gives -20 dB.
      Assert.Equal(0f, master, 3);
      Assert.Equal(-6.02f, music, 2);
      Assert.Equal(-20f, sfx, 3);
    }

    [Fact]
    public void FootstepsPlayWhileMovingAtTheirSpeedsDelay()
    {
      Scene scene = Load();
      // While the input is not moving, a whole second of frames must produce no step.
      Assert.Equal(0, Steps(1f));

      // Run speed 4: 0.375 s between steps, so a step at once and then every eighth frame.
      scene.Input.moving = true;
      Assert.Equal(5, Steps(2f));

      // Sets the private run speed directly. At 0.5 the test expects no step at all in a second of
      // moving, not even the immediate one.
      Engine.Set(scene.Animation, "_runSpeed", 0.5f);
      Assert.Equal(0, Steps(1f));
    }

    [Fact]
    public void MusicPlaysDifferentClipsOneAfterAnotherWithAPause()
    {
      // Clip lengths in seconds, used to take each clip's own length out of the gap before the
      // next play.
      var lengths = new Dictionary<string, float> { ["Music A"] = 30f, ["Music B"] = 20f, ["Music C"] = 25f };
      var plays = new List<(int Frame, string Clip)>();
      for (int frame = 0; frame < 3000; frame++)
      {
        // Frame 0 loads the scene inside the capture, so the music started at load is recorded.
        // Every later frame advances one frame time.
        string log = Capture(() => { if (frame == 0) Load(); else Engine.Step(Scene.c_FrameTime); });
        // Takes the seven characters after "Music plays ", which is exactly the length of names
        // like "Music A".
        if (log.Contains("Music plays ")) plays.Add((frame, log.Split("Music plays ")[1][..7]));
      }

      Assert.Equal(0, plays[0].Frame);
      Assert.True(plays.Count >= 4);
      for (int i = 1; i < plays.Count; i++)
      {
        Assert.NotEqual(plays[i - 1].Clip, plays[i].Clip);
        // The silence after a clip must be from 2 to 5 seconds. One frame of slack is allowed
        // because plays can only start on frame boundaries.
        Assert.InRange(((plays[i].Frame - plays[i - 1].Frame) * Scene.c_FrameTime) - lengths[plays[i - 1].Clip], 2f, 5f + Scene.c_FrameTime);
      }
    }

    [Fact]
    public void DoorsTrackOpensTheFirstDoorThenTheSecond()
    {
      Scene scene = Load("Coin:6", "Cog:2");
      Assert.Contains("Door 1 plays Door Opening", Capture(() => Buy(scene, "Doors")));
      // Only the first door's two leaves have turned, to -90 and 90 degrees about y. The second
      // door's leaves stay at 0.
      Assert.Equal(new[] { -90f, 90f, 0f, 0f }, scene.Leaves.Select(l => l.transform.eulerAngles.y));
      Assert.Equal(new[] { true, true, false, false }, scene.Leaves.Select(l => l.open));

      Buy(scene, "Doors");
      // After the second purchase, UnlockDoor is called directly with 0, and all four leaves are
      // then expected open at -90 and 90.
      scene.Building.UnlockDoor(0f);
      Assert.Equal(new[] { -90f, 90f, -90f, 90f }, scene.Leaves.Select(l => l.transform.eulerAngles.y));
      Assert.All(scene.Leaves, l => Assert.True(l.open));
    }

    [Fact]
    public void HoldingTheInteractionForTheFillTimeTeleportsThePlayer()
    {
      Scene scene = Load("Cog:2");
      // 2.9 seconds is short of the fill, so the player stays at x 0.
      scene.HoldInteraction(2.9f);
      Assert.Equal(0f, scene.Player.transform.position.x);

      // With the interaction component disabled, even a hold longer than the fill must not
      // teleport.
      scene.Interaction.enabled = false;
      scene.HoldInteraction(3.1f);
      Assert.Equal(0f, scene.Player.transform.position.x);

      scene.Interaction.enabled = true;
      scene.HoldInteraction(3.1f);
      Assert.Equal("(20.00, 0.00, 5.00)", scene.Player.transform.position.ToString());
    }

    [Fact]
    public void TeleporterTrackShortensTheFillAndTheTargetCanBeSwapped()
    {
      Scene scene = Load("Cog:2");
      Buy(scene, "Teleporter");
      Transform target = new GameObject("New Target").transform;
      target.position = new Vector3(-4f, 0f, 0f);
      scene.Teleporter.SetTeleporterTarget(target);

      // After the Teleporter track, a 2.1 second hold is enough, and the player lands on the
      // swapped target rather than the original one.
      scene.HoldInteraction(2.1f);
      Assert.Equal(-4f, scene.Player.transform.position.x);
    }

    [Fact]
    public void AutomationAddsOneItemPerIntervalToStorage()
    {
      Scene scene = Load("Wood:4");
      Buy(scene, "Wood");
      // Two wood in six seconds fits a 3 second interval after the first purchase.
      Scene.Run(6f);
      Assert.Equal(2, scene.Storage.GetCurrentAmount(ItemType.Wood));

      // The 1.5 s interval starts after the 3 s wait in progress, and no second producer starts.
      Buy(scene, "Wood");
      Scene.Run(6f);
      Assert.Equal(5, scene.Storage.GetCurrentAmount(ItemType.Wood));

      Scene.Run(15f);
      // Fifteen more seconds at 1.5 seconds would add more than five, but wood stops at 10, the
      // storage cap shown in the next test.
      Assert.Equal(10, scene.Storage.GetCurrentAmount(ItemType.Wood));
    }

    [Fact]
    public void StorageCapsEachTypeAndCapacityOnlyGrowsUpTo999()
    {
      Scene scene = Load("Wood:2");
      scene.Storage.AddItems(ItemType.Coin, 8);
      scene.Storage.AddItems(new ItemData(ItemType.Coin, 5));
      // Adding 8 and then 5 coins stops at 10 for that type.
      Assert.Equal(10, scene.Storage.GetCurrentAmount(ItemType.Coin));
      scene.Storage.RemoveItems(ItemType.Coin, 4);
      Assert.Equal(6, scene.Storage.GetCurrentAmount(ItemType.Coin));

      int notified = 0;
      scene.Storage.OnMaxCapacityChanged += _ => notified++;
      scene.Storage.IncreaseMaxStorageCapacity(-5);
      Buy(scene, "Storage");
      scene.Building.UpgradeStorageSpace(4.6f);
      // The test expects 20 after the -5 call, the Storage purchase and the 4.6 upgrade. The
      // Storage purchase alone takes capacity from 10 to 15.
      Assert.Equal(20, scene.Storage.GetMaxStorageCapacity);

      scene.Storage.IncreaseMaxStorageCapacity(2000);
      scene.Storage.IncreaseMaxStorageCapacity(1);
      // Capacity must stop at 999, and the +1 afterwards must leave it there. Across all five
      // changes, exactly three notifications are expected.
      Assert.Equal((999, 3), (scene.Storage.GetMaxStorageCapacity, notified));
    }

    [Fact]
    public void InventoryCountsUnlockedSlotsAndSpendsFieldsInSlotOrder()
    {
      Scene scene = Load("Wood:3", "Wood:4", "Bag:2", "Coin:9");
      // Both wood fields count, 3 + 4 = 7. The coin in the fourth slot does not count, because
      // only three slots start unlocked.
      Assert.Equal((7, 0), (scene.Inventory.GetCurrentAmount(ItemType.Wood), scene.Inventory.GetCurrentAmount(ItemType.Coin)));

      // Spends slot by slot: the first field's 3 wood is emptied, then 2 are taken from the second
      // field, leaving 2.
      scene.Inventory.SpendItems(ItemType.Wood, 5);
      // Asking for 3 wood with only 2 held prints a message and changes nothing.
      Assert.Contains("Cannot spend", Capture(() => scene.Inventory.SpendItems(ItemType.Wood, 3)));
      Assert.Null(scene.Fields[0].GetItemData);
      Assert.Equal((2, 2), (scene.Fields[1].GetItemData.Amount, scene.Inventory.GetCurrentAmount(ItemType.Wood)));

      scene.Inventory.ClearInventory();
      // Clearing empties only the unlocked fields, so the locked fourth slot keeps its 9 coins.
      Assert.Equal((null, 9), (scene.Fields[2].GetItemData, scene.Fields[3].GetItemData.Amount));

      scene.Character.UpgradeInventorySpace(1.4f);
      // An upgrade of 1.4 unlocks exactly one more slot. The fourth field shows and its coins now
      // count, while the fifth stays hidden.
      Assert.Equal((9, true, false), (scene.Inventory.GetCurrentAmount(ItemType.Coin), scene.Fields[3].gameObject.activeSelf, scene.Fields[4].gameObject.activeSelf));

      scene.Inventory.IncreaseInventorySlots(100);
      Assert.All(scene.Fields, f => Assert.True(f.gameObject.activeSelf));
    }

    [Fact]
    public void UpgradeTrackTakesItsCostFromInventoryThenStorage()
    {
      // The scene adds the tracks before the managers, so this load checks the tracks wake after them.
      Scene scene = Load("Wood:1");
      Scene.Track track = scene.Tracks["Storage"];
      // One wood in the inventory cannot pay the level 1 cost of 2 wood, so the click is refused.
      Assert.False(Engine.Click(track.Button));

      scene.Storage.AddItems(ItemType.Wood, 1);
      Assert.Equal(("Storage: Level 1", "2 Wood", false), (track.Text.text, track.CostTexts[0].text, track.CostTexts[1].gameObject.activeSelf));
      Buy(scene, "Storage");
      // The cost came from both places, one wood from the inventory and one from storage. Capacity
      // rose from 10 to 15.
      Assert.Equal((0, 0, 15), (scene.Inventory.GetCurrentAmount(ItemType.Wood), scene.Storage.GetCurrentAmount(ItemType.Wood), scene.Storage.GetMaxStorageCapacity));
      Assert.Equal(("Storage: Level 2", "4 Wood", "2 Coin"), (track.Text.text, track.CostTexts[0].text, track.CostTexts[1].text));

      scene.Storage.AddItems(ItemType.Wood, 4);
      scene.Storage.AddItems(ItemType.Coin, 2);
      Buy(scene, "Storage");
      // After the second purchase the track is at its last level. The button stops being
      // interactable and capacity reaches 25.
      Assert.Equal(("Storage: MAX", false, 25), (track.Text.text, track.Button.interactable, scene.Storage.GetMaxStorageCapacity));
    }

    [Fact]
    public void SphereTrackShowsTheFinalMenu()
    {
      Scene scene = Load("Bag:5", "Food:5");
      Buy(scene, "Sphere");
      Assert.True(scene.FinalMenu.activeSelf);
    }

    [Fact]
    public void RunAndSprintTracksRaiseTheSpeedAndShortenTheFootstepGap()
    {
      Scene scene = Load("Food:5");
      Buy(scene, "Run");
      Buy(scene, "Sprint");
      scene.Input.moving = true;
      // With Run and Sprint bought, the speed is 5 and two seconds of moving give six steps.
      Assert.Equal((5f, 6), (scene.Animation.GetSpeed(), Steps(2f)));

      scene.Input.moving = false;
      Scene.Run(1f);
      scene.Input.moving = scene.Input.sprinting = true;
      // Holding sprint raises the speed to 7 and gives four steps in one second.
      Assert.Equal((7f, 4), (scene.Animation.GetSpeed(), Steps(1f)));
    }

    [Fact]
    public void ExampleProgramPrintsWhatTheGameComputedFromItsInput()
    {
      // Scripted console input for the program. The unknown "buy nothing" comes before "show", so
      // the expected show lines also prove the program keeps going after a bad command.
      Console.SetIn(new StringReader("buy wood\nwait 3\nhold 3.1\nvolume sfx 0.1\nbuy nothing\nshow\n"));
      string log = Capture(() => Program.Main(new[] { "Wood:2" }));

      Assert.Contains("Storage: capacity 10; Bag 0, Coin 0, Wood 2", log);
      Assert.Contains("Inventory: 3 slots; Bag 0, Coin 0, Wood 1", log);
      // The 3.1 second hold teleports the player to the same point as in the hold test.
      Assert.Contains("Player: position (20.00, 0.00, 5.00), speed 0", log);
      // "volume sfx 0.1" gives -20 dB, as in the volume test.
      Assert.Contains("SFXVolume -20.0 dB", log);
      Assert.Contains("Wood: Level 2 | cost: 3 Wood | can buy", log);
      Assert.Contains("Commands:", log);
    }
  }
}
