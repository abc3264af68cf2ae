/*
 * Runs the game as a text-driven loop. Main builds and starts scene 0, then passes each input line
 * to Commands.Execute until input ends or the engine asks to quit. Commands turns verbs into
 * engine input. It finds buttons and the swipe area by searching every root object's children,
 * inactive ones included, and then filtering by what is on screen. Most actions end with
 * Engine.Tick so their effects run in a frame before the next command is read.
 */
using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The start: builds the game scene, then plays it from typed commands, one a line, until the end
/// of the input (or until the game quits).
/// </summary>
public static class Program
{
    public static void Main()
    {
        GameScene.Register();
        // Register must come first so that scene 0 has a builder when the engine resets to it.
        Engine.Reset(0);
        string line;
        // QuitRequested is checked before each read, so a quit ends the loop without consuming
        // another line.
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            Commands.Execute(line, Console.Out);
        }
    }
}

/// <summary>
/// The typed commands: wait, tap, swipe, key, video and show. What a person does with a finger or
/// a key becomes the engine's input for the frames it takes.
/// </summary>
public static class Commands
{
    public static void Execute(string line, TextWriter output)
    {
        // The verb runs up to the first space and the argument is the trimmed rest. For example,
        // "tap CheatUnlockLevel -1" passes "CheatUnlockLevel -1" whole, matching that button's
        // name.
        line = line.Trim();
        if (line.Length == 0 || line.StartsWith("#"))
        {
            return;
        }
        int space = line.IndexOf(' ');
        string verb = space < 0 ? line : line.Substring(0, space);
        string arg = space < 0 ? string.Empty : line.Substring(space + 1).Trim();
        switch (verb)
        {
            case "wait":
                Engine.Run(float.Parse(arg, CultureInfo.InvariantCulture));
                break;
            case "tap":
                Tap(arg, output);
                break;
            case "swipe":
                Swipe(arg, output);
                break;
            case "key":
                Key(arg, output);
                break;
            case "video":
                if (!ASCSDKInterface.Instance.IsShowingVideo)
                {
                    output.WriteLine("no video is showing");
                    break;
                }
                // The argument "finished" ends the video as watched; any other argument, or none,
                // ends it as not watched.
                ASCSDKInterface.Instance.EndVideo(arg == "finished");
                Engine.Tick();
                break;
            case "show":
                Show(output);
                break;
            default:
                output.WriteLine("unknown command: " + line);
                break;
        }
    }

    // On screen: active, enabled, and under no disabled canvas.
    static bool OnScreen(Behaviour b)
    {
        if (!b.isActiveAndEnabled)
        {
            return false;
        }
        // The walk starts at the component's own transform, so a disabled Canvas on the same
        // object hides it too.
        for (Transform t = b.transform; t != null; t = t.parent)
        {
            Canvas canvas = t.gameObject.GetComponent<Canvas>();
            if (canvas != null && !canvas.enabled)
            {
                return false;
            }
        }
        return true;
    }

    static void Tap(string name, TextWriter output)
    {
        // The first on-screen match in FindAll order wins. A match that is not interactable still
        // uses up a frame.
        foreach (Button button in FindAll<Button>())
        {
            if (button.name == name && OnScreen(button))
            {
                if (button.interactable)
                {
                    button.onClick.Invoke();
                }
                else
                {
                    output.WriteLine("button is not interactable: " + name);
                }
                Engine.Tick();
                return;
            }
        }
        output.WriteLine("no such button on screen: " + name);
    }

    static void Swipe(string direction, TextWriter output)
    {
        GameObject receiver = FindReceiver();
        if (receiver == null)
        {
            output.WriteLine("the swipe area is not active");
            return;
        }
        Vector2 from = new Vector2(540, 960);
        Vector2 delta;
        switch (direction)
        {
            case "up": delta = new Vector2(0, 300); break;
            case "down": delta = new Vector2(0, -300); break;
            case "left": delta = new Vector2(-300, 0); break;
            case "right": delta = new Vector2(300, 0); break;
            default:
                output.WriteLine("swipe up, down, left or right");
                return;
        }
        // Press, drag 300 pixels away, then release, each in its own frame so the receiver sees
        // three separate events.
        Engine.Pointer<IPointerDownHandler>(receiver, from, true, false, (h, d) => h.OnPointerDown(d));
        Engine.Tick();
        Engine.Pointer<IDragHandler>(receiver, from + delta, false, false, (h, d) => h.OnDrag(d));
        Engine.Tick();
        Engine.Pointer<IPointerUpHandler>(receiver, from + delta, false, true, (h, d) => h.OnPointerUp(d));
        Engine.Tick();
    }

    static GameObject FindReceiver()
    {
        // Returns the first receiver that is active and enabled, or null if none is.
        foreach (SwipeInputReceiver receiver in FindAll<SwipeInputReceiver>())
        {
            if (receiver.isActiveAndEnabled)
            {
                return receiver.gameObject;
            }
        }
        return null;
    }

    static void Key(string name, TextWriter output)
    {
        // Matching ignores case, so "p" gives KeyCode.P. None is rejected like an unknown name.
        if (!Enum.TryParse(name, true, out KeyCode key) || key == KeyCode.None)
        {
            output.WriteLine("keys: P, S, C, Escape, Space");
            return;
        }
        // A key held for one frame reaches FixedUpdate only in a frame that runs one.
        while (Time.timeScale > 0 && !Engine.NextFrameHasFixedStep)
        {
            Engine.Tick();
        }
        // When timeScale is 0, the wait above is skipped and the key is pressed at once.
        Engine.PressKey(key);
    }

    static void Show(TextWriter output)
    {
        // UI texts must pass OnScreen, while SuperTextMesh texts only need an active object. Empty
        // texts are skipped, and newlines become spaces so each text prints on one line.
        foreach (Text text in FindAll<Text>())
        {
            if (OnScreen(text) && text.text.Length > 0)
            {
                output.WriteLine(text.name + ": " + text.text.Replace("\n", " "));
            }
        }
        foreach (SuperTextMesh text in FindAll<SuperTextMesh>())
        {
            if (text.gameObject.activeInHierarchy && text.text.Length > 0)
            {
                output.WriteLine(text.name + ": " + text.text.Replace("\n", " "));
            }
        }
    }

    public static T[] FindAll<T>() where T : Component
    {
        System.Collections.Generic.List<T> found = new System.Collections.Generic.List<T>();
        foreach (GameObject root in Engine.Roots())
        {
            // Passing true includes inactive objects. Results follow root order, then each root's
            // hierarchy order.
            found.AddRange(root.GetComponentsInChildren<T>(true));
        }
        return found.ToArray();
    }
}
