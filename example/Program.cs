/*
 * The example program: fills the inventory slots from its arguments ("Type:Amount"), loads the
 * scene, then reads one command a line from standard input and feeds it to the game as the
 * player's input, running frames on the engine stand-in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DORVANEX.GMTK2025.Core;
using UnityEngine;

namespace DORVANEX.GMTK2025.Example
{
  public static class Program
  {
    /// <summary>
    /// Printed at start and whenever a command is unknown or its arguments fail to parse or look
    /// up.
    /// </summary>
    private const string c_Usage = "Commands: wait S | move run|sprint|stop | hold S | buy TRACK | volume master|music|sfx V | show";

    public static void Main(string[] args)
    {
      // Each argument fills the inventory slot at its position, so with no arguments slot 1 holds
      // 3 Wood and slot 2 holds 2 Coin; a malformed argument throws here, outside the loop's
      // catch.
      Scene scene = Scene.Load((args.Length > 0 ? args : new[] { "Wood:3", "Coin:2" }).Select(Scene.Item).ToArray());
      Console.WriteLine($"Tracks: {string.Join(", ", scene.Tracks.Keys)}. {c_Usage}");

      string line;
      while ((line = Console.ReadLine()) != null)
      {
        // Empty entries are dropped, so runs of spaces don't shift the arguments and a blank line
        // is skipped.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) continue;
        try
        {
          // A missing argument raises IndexOutOfRangeException, an unparsable number
          // FormatException and an unknown track name KeyNotFoundException; each prints the usage
          // and reading goes on.
          Execute(scene, words);
        }
        catch (Exception e) when (e is FormatException or IndexOutOfRangeException or KeyNotFoundException)
        {
          Console.WriteLine(c_Usage);
        }
      }
    }

    private static void Execute(Scene scene, string[] words)
    {
      switch (words[0])
      {
        case "wait":
          // Runs whole frames of Scene.c_FrameTime; for example, "wait 1" runs 20 frames.
          Scene.Run(float.Parse(words[1]));
          break;
        case "move":
          if (words[1] is not ("run" or "sprint" or "stop")) throw new FormatException();
          // The animation controller reads these flags: "sprint" sets both, "stop" clears both,
          // and "run" sets moving only.
          scene.Input.moving = words[1] != "stop";
          scene.Input.sprinting = words[1] == "sprint";
          break;
        case "hold":
          scene.HoldInteraction(float.Parse(words[1]));
          break;
        case "buy":
          // Track names match in any case; Engine.Click returns false without invoking the button
          // when it is not interactable or not live.
          if (!Engine.Click(scene.Tracks[words[1]].Button)) Console.WriteLine($"{words[1]}: the button is not interactable");
          break;
        case "volume":
          // The number is parsed before the channel is checked, so a bad number and an unknown
          // channel both end as FormatException.
          float volume = float.Parse(words[2]);
          Action<float> slider = words[1] switch
          {
            "master" => scene.Audio.SetMasterVolume,
            "music" => scene.Audio.SetMusicVolume,
            "sfx" => scene.Audio.SetSFXVolume,
            _ => throw new FormatException(),
          };
          slider(volume);
          break;
        case "show":
          Show(scene);
          break;
        default:
          Console.WriteLine(c_Usage);
          break;
      }
    }

    private static void Show(Scene scene)
    {
      ItemType[] types = { ItemType.Bag, ItemType.Coin, ItemType.Wood, ItemType.Food, ItemType.Cog };
      Console.WriteLine($"Storage: capacity {scene.Storage.GetMaxStorageCapacity}; {string.Join(", ", types.Select(t => $"{t} {scene.Storage.GetCurrentAmount(t)}"))}");
      // Counts the fields whose game object is active, not the fields holding an item.
      Console.WriteLine($"Inventory: {scene.Fields.Count(f => f.gameObject.activeSelf)} slots; {string.Join(", ", types.Select(t => $"{t} {scene.Inventory.GetCurrentAmount(t)}"))}");
      Console.WriteLine($"Player: position {scene.Player.transform.position}, speed {scene.Animation.GetSpeed()}");
      for (int i = 0; i < scene.Doors.Length; i++)
      {
        // Leaves are stored two per door, so door i uses indexes 2i and 2i+1; the second door (i =
        // 1) uses 2 and 3.
        OcclusionPortal left = scene.Leaves[2 * i], right = scene.Leaves[(2 * i) + 1];
        Console.WriteLine($"Door {i + 1}: leaves {left.transform.eulerAngles.y} / {right.transform.eulerAngles.y}, portals {(left.open ? "open" : "closed")} / {(right.open ? "open" : "closed")}");
      }
      Console.WriteLine($"Final menu: {(scene.FinalMenu.activeSelf ? "shown" : "hidden")}");
      // GetFloat returns false for a parameter never set on the mixer, which prints as unset.
      Console.WriteLine($"Mixer: {string.Join(", ", new[] { "MasterVolume", "MusicVolume", "SFXVolume" }.Select(k => scene.Mixer.GetFloat(k, out float db) ? $"{k} {db:F1} dB" : $"{k} unset"))}");
      foreach (Scene.Track track in scene.Tracks.Values)
      {
        // Only cost texts that are active and not empty are listed; with none left, the cost shows
        // as "-".
        string costs = string.Join(", ", track.CostTexts.Where(t => t.gameObject.activeSelf && t.text != "").Select(t => t.text));
        Console.WriteLine($"{track.Text.text} | cost: {(costs == "" ? "-" : costs)} | {(track.Button.interactable ? "can buy" : "cannot buy")}");
      }
    }
  }
}
