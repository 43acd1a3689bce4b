// Does the Unity player's part: runs frames and feeds them touches, one command a line, and
// shows the screen as text.
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

public static class Commands
{
    public const string usage = "commands: tap NAME | tap X Y | drag X1 Y1 X2 Y2 | press X Y | release | wait SECONDS | show";
    /// <summary>
    /// A finger left down by press, or null; wait repeats it as a Stationary touch on each frame,
    /// and release ends it and clears it.
    /// </summary>
    static Vector2? held;

    /// <summary>tap NAME, tap X Y, drag X1 Y1 X2 Y2, press X Y, release, wait SECONDS, show.</summary>
    public static void Run(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        // Numbers are read with the invariant culture, so "0.5" parses the same under any locale.
        float F(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w.Length == 0 ? "" : w[0])
        {
            case "tap":
                // Three words mean a point. Any other length takes the second word as a name for
                // ScreenPoint.
                Vector2 p = w.Length == 3 ? new Vector2(F(1), F(2)) : ScreenPoint(w[1]);
                Frame(p, TouchPhase.Began);
                Frame(p, TouchPhase.Ended);
                break;
            case "drag":
                Vector2 from = new Vector2(F(1), F(2)), to = new Vector2(F(3), F(4));
                Frame(from, TouchPhase.Began);
                // Ten Moved frames step evenly along the line. For drag 0 0 100 50 they are
                // (10,5), (20,10) … (100,50), so the last Moved frame already sits at the end
                // point.
                for (int i = 1; i <= 10; i++)
                {
                    Frame(new Vector2(from.x + (to.x - from.x) * i / 10, from.y + (to.y - from.y) * i / 10), TouchPhase.Moved);
                }
                Frame(to, TouchPhase.Ended);
                break;
            case "press":
                held = new Vector2(F(1), F(2));
                Frame(held.Value, TouchPhase.Began);
                break;
            case "release":
                // With nothing held, the Ended touch is at (0,0).
                Frame(held ?? default, TouchPhase.Ended);
                held = null;
                break;
            case "wait":
                // Seconds become frames at 60 a second, rounded to the nearest frame. For example,
                // wait 0.5 gives FloorToInt(30.5) = 30 frames, and wait 0.01 gives 1.
                for (int i = 0; i < Mathf.FloorToInt(F(1) * 60 + 0.5f) && !EngineLoop.quitRequested; i++)
                {
                    // Without a held finger these frames carry no touch.
                    Frame(held ?? default, held == null ? (TouchPhase?)null : TouchPhase.Stationary);
                }
                break;
            case "show":
                Show(Scene.canvas, "");
                Console.WriteLine("ball " + PlayerScroll.selected.name + " " + PlayerScroll.selected.position);
                break;
            default:
                Console.WriteLine(usage);
                break;
        }
    }

    /// <summary>One frame with this touch, or none.</summary>
    static void Frame(Vector2 position, TouchPhase? phase)
    {
        // The touch exists for this one frame; emptying the array afterwards leaves no stale touch
        // between commands.
        Input.touches = phase == null ? new Touch[0] : new[] { new Touch { position = position, phase = phase.Value } };
        EngineLoop.RunFrame();
        Input.touches = new Touch[0];
    }

    /// <summary>The centre of an active UI element on screen, else of a world object.</summary>
    static Vector2 ScreenPoint(string name)
    {
        Transform ui = FindUi(Scene.canvas, name);
        if (ui != null)
        {
            return ui.position;
        }
        GameObject go = GameObject.Find(name);
        // An unknown name gives (-1,-1), a point off the screen, not an error.
        return go == null ? new Vector2(-1, -1) : (Vector2)Camera.main.WorldToScreenPoint(go.transform.position);
    }

    static Transform FindUi(Transform t, string name)
    {
        if (!t.gameObject.activeInHierarchy)
        {
            return null;
        }
        // A match off the screen, such as a map page scrolled aside, is passed over. The
        // depth-first search goes on, so among repeated names like mapLock the first on-screen one
        // in child order wins.
        if (t.name == name && OnScreen(t.position))
        {
            return t;
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Transform found = FindUi(t.GetChild(i), name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    static bool OnScreen(Vector3 p) => p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;

    static void Show(Transform t, string path)
    {
        if (!t.gameObject.activeInHierarchy)
        {
            return;
        }
        path += "/" + t.name;
        Graphic g = t.GetComponent<Graphic>();
        // Children are visited even when this element is not printed.
        if (g != null && g.enabled && OnScreen(t.position))
        {
            // A Text adds its text in quotes, for example /Canvas/Menu/Coins "0".
            Console.WriteLine(path + (g is Text text ? " \"" + text.text + "\"" : ""));
        }
        for (int i = 0; i < t.childCount; i++)
        {
            Show(t.GetChild(i), path);
        }
    }
}
