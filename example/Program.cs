// The host's part: builds the game's scene, runs the player loop at 30 frames per second of game
// time, and plays the game from typed commands, one per line (see Help below).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using RENVEVIA;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Example
{
  public static class Program
  {
    /// <summary>
    /// 30 frames per game second, so each RunFrame advances game time by about 0.033 s.
    /// </summary>
    const float FrameTime = 1f / 30;

    const string Help = @"Commands (one per line; lines starting with # are comments):
  wait <seconds>   let that much game time pass
  click <name>     click the button (or link text) of that name
  tap <index>      tap that shape of the level's picture
  screen           print the shown texts and buttons
  shapes           print each shape's index and the picture it shows
  help             print this list
  quit             leave the game (progress is saved); so does the end of input";

    public static void Main()
    {
      // Wait(1f) then runs 30 frames, letting the first screen finish starting and appearing
      // before the first command.
      GameScene scene = GameScene.Build();
      Wait(1f);
      Console.WriteLine("The main screen is up. Type help for the commands.");
      // With redirected input there is no prompt; each command is echoed instead, so the output
      // reads like a typed session.
      bool echo = Console.IsInputRedirected;
      while (true)
      {
        if (!echo)
          Console.Write("> ");
        string line = Console.ReadLine();
        // End of input leaves the loop and reaches the Quit call after it. A quit command instead
        // returns from Main directly, since Execute has already quit.
        if (line == null)
          break;
        if (echo)
          Console.WriteLine("> " + line);
        if (!Execute(scene, line, Console.Out))
          return;
      }
      Quit(scene, Console.Out);
    }

    /// <summary>Runs one command; false once the game has quit.</summary>
    public static bool Execute(GameScene scene, string line, TextWriter output)
    {
      // A null separator splits on whitespace, and the count of 2 keeps the rest of the line as
      // one argument. For example, "click  PauseMenu" gives ["click", "PauseMenu"].
      string[] words = line.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
      if (words.Length == 0 || words[0].StartsWith("#"))
        return true;
      string arg = words.Length > 1 ? words[1].Trim() : "";
      switch (words[0])
      {
        case "wait":
          // InvariantCulture makes "1.5" parse the same under any system locale; negative numbers
          // are refused.
          if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds) || seconds < 0)
            output.WriteLine("wait needs a number of seconds, e.g. wait 1.5");
          else
          {
            Wait(seconds);
            output.WriteLine($"time {Time.time.ToString("0.00", CultureInfo.InvariantCulture)} s");
          }
          break;
        case "click": output.WriteLine(Click(scene, arg)); break;
        case "tap": output.WriteLine(Tap(scene, arg)); break;
        case "screen": PrintScreen(scene, output); break;
        case "shapes": PrintShapes(scene, output); break;
        case "help": output.WriteLine(Help); break;
        case "quit": Quit(scene, output); return false;
        default: output.WriteLine($"unknown command '{words[0]}' (type help)"); break;
      }
      return true;
    }

    /// <summary>Runs whole frames for that much game time.</summary>
    public static void Wait(float seconds)
    {
      // Time moves only in whole frames. wait 1 runs 30 frames, but wait 0.01 rounds 0.3 frames to
      // 0 and no time passes.
      int frames = Mathf.RoundToInt(seconds / FrameTime);
      for (int i = 0; i < frames; i++)
        EngineHost.RunFrame(FrameTime);
    }

    static string Click(GameScene scene, string name)
    {
      // true includes inactive objects, so a hidden object is found and reported as not shown
      // instead of as missing.
      Transform[] found = scene.Root.GetComponentsInChildren<Transform>(true).Where(t => t.name == name).ToArray();
      if (found.Length == 0)
        return $"there is nothing named '{name}'";
      // When several objects share the name, a shown one is preferred; otherwise the first found
      // is used and fails the checks below.
      GameObject go = (found.FirstOrDefault(t => t.gameObject.activeInHierarchy) ?? found[0]).gameObject;
      string why = WhyNotClickable(scene, go);
      if (why != null)
        return $"cannot click {name}: {why}";
      // A Button's onClick is invoked directly; other objects get OnPointerClick from each
      // IPointerClickHandler on them, with a fresh PointerEventData.
      Button button = go.GetComponent<Button>();
      if (button != null)
        button.onClick.Invoke();
      else
      {
        IPointerClickHandler[] handlers = go.GetComponents<IPointerClickHandler>();
        if (handlers.Length == 0)
          return $"{name} cannot be clicked";
        foreach (IPointerClickHandler handler in handlers)
          handler.OnPointerClick(new PointerEventData(EventSystem.current));
      }
      return "clicked " + name;
    }

    /// <summary>
    /// Null when a click would reach the object: shown, interactable, its screen taking clicks (a
    /// screen's raycaster is off while it moves) and not covered by a window.
    /// </summary>
    static string WhyNotClickable(GameScene scene, GameObject go)
    {
      // Checks run from the object outward: shown, then its Button, then its screen's raycaster,
      // then windows above it.
      if (!go.activeInHierarchy)
        return "it is not shown";
      Button button = go.GetComponent<Button>();
      if (button != null && !button.interactable)
        return "it is not interactable";
      // Only screens get a GraphicRaycaster (NewScreen), so objects inside a window find none here
      // and pass this check.
      GraphicRaycaster raycaster = go.GetComponentInParent<GraphicRaycaster>();
      if (raycaster != null && !raycaster.enabled)
        return raycaster.name + " does not take clicks now";
      // The last shown window in Windows is the topmost. An object passes only if it lies inside
      // that window: with WindowPause shown, any screen button gets "WindowPause covers it".
      Window top = scene.Windows.LastOrDefault(w => w.gameObject.activeInHierarchy);
      if (top != null && go.GetComponentInParent<Window>() != top)
        return top.name + " covers it";
      return null;
    }

    public static List<Shape> Shapes(GameScene scene)
    {
      // grid is null until a level is loaded, and both Tap and PrintShapes report that case.
      Grid grid = scene.GameController.grid;
      // true includes inactive shapes, so each index keeps naming the same shape while others are
      // hidden.
      return grid == null ? null : grid.GetComponentsInChildren<Shape>(true).ToList();
    }

    static string Tap(GameScene scene, string arg)
    {
      List<Shape> shapes = Shapes(scene);
      if (shapes == null)
        return "no level is loaded";
      if (!int.TryParse(arg, out int index) || index < 0 || index >= shapes.Count)
        return $"tap needs a shape index from 0 to {shapes.Count - 1}";
      if (!shapes[index].gameObject.activeInHierarchy)
        return $"shape {index} is not shown";
      // SendMessage calls OnMouseDown on every component of the shape's object that has that
      // method, in place of a real mouse press.
      shapes[index].gameObject.SendMessage("OnMouseDown");
      return "tapped shape " + index;
    }

    static void PrintShapes(GameScene scene, TextWriter output)
    {
      List<Shape> shapes = Shapes(scene);
      if (shapes == null)
      {
        output.WriteLine("no level is loaded");
        return;
      }
      Grid grid = scene.GameController.grid;
      output.WriteLine($"{grid.name}: {shapes.Count} shapes, {grid.NumberOfImages} pictures");
      for (int i = 0; i < shapes.Count; i++)
      {
        Shape shape = shapes[i];
        // A hidden shape is shown as hidden even if it is also not tappable.
        string state = !shape.gameObject.activeInHierarchy ? " (hidden)" : !shape.Interactable ? " (not tappable)" : "";
        output.WriteLine($"  shape {i}: picture {shape.CurrentImage}{state}");
      }
    }

    /// <summary>Shown screens and windows, then every shown text and button in hierarchy order.</summary>
    static void PrintScreen(GameScene scene, TextWriter output)
    {
      // Without the true flag, GetComponentsInChildren returns only components on active objects,
      // so this lists only the shown screens.
      string screens = string.Join(", ", scene.Root.GetComponentsInChildren<MenuMonoBehaviour>().Select(m => m.name));
      string windows = string.Join(", ", scene.Windows.Where(w => w.gameObject.activeInHierarchy).Select(w => w.name));
      output.WriteLine($"screens: {screens}" + (windows != "" ? $"; windows: {windows}" : ""));
      // Only active objects are visited, in hierarchy order, so the output follows drawing order.
      foreach (Transform t in scene.Root.GetComponentsInChildren<Transform>())
      {
        Button button = t.GetComponent<Button>();
        TMP_Text text = t.GetComponent<TMP_Text>();
        if (button != null)
        {
          string label = string.Join(" / ", button.GetComponentsInChildren<TMP_Text>().Select(Show));
          string why = WhyNotClickable(scene, t.gameObject);
          output.WriteLine($"  button {t.name} [{(why ?? "ready")}]" + (label != "" ? " " + label : "") + Unseen(button.targetGraphic));
        }
        else if (text != null && t.GetComponentInParent<Button>() == null)
          output.WriteLine($"  text   {t.name}: {Show(text)}" + Unseen(text));
      }
    }

    // The pause window's sound button shows icon-font glyphs.
    static string Show(TMP_Text text) =>
        "\"" + text.text.Replace("\n", " | ").Replace("\uF028", "(sound on)").Replace("\uF026", "(sound off)") + "\"";

    static string Unseen(Graphic graphic)
    {
      if (graphic == null)
        return "";
      Vector3 scale = graphic.transform.lossyScale;
      // Alpha below 0.01 counts as transparent. Otherwise, a world scale whose x times y is under
      // 1e-4 counts as scaled to 0; for example, 0.005 by 0.005 gives 2.5e-5.
      return graphic.color.a < 0.01f ? " (transparent)" : Mathf.Abs(scale.x * scale.y) < 1e-4f ? " (scaled to 0)" : "";
    }

    /// <summary>
    /// Leaves as a phone does: the app is paused first (the game controller saves progress then),
    /// then quit. (The game screen, the only other script taking the message, acts only on resume.)
    /// </summary>
    public static void Quit(GameScene scene, TextWriter output)
    {
      // The pause message goes first, with true, so the game controller saves before
      // Application.Quit runs.
      scene.GameController.gameObject.SendMessage("OnApplicationPause", true);
      Application.Quit();
      output.WriteLine("quit: progress saved");
    }
  }
}
