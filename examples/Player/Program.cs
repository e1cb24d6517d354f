/*
 * Drives the game from standard input. Main picks the placing type from the arguments, registers
 * the scenes, opens the splash screen and then hands each typed line to Commands.Run. Every
 * command that changes the game ends with Host.Step, so its effect is in place before the next
 * line is read. Most malformed lines print a "?" message instead of stopping the loop. Screen
 * builds the text that "show" prints from the objects Host.Objects returns.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Unity's part: registers the scenes, opens the splash screen and plays typed commands, one a line.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        // Placing is set before Register, so the scenes are registered with the chosen placing
        // type; without the flag units are placed per cell.
        GameScenes.Placing = Array.IndexOf(args, "--one-plane") >= 0 ? NPCSpawner.PlacingType.OnePlane : NPCSpawner.PlacingType.PerCell;
        GameScenes.Register();
        Host.LoadScene("SplashScreen");
        // The splash scene has one step to start before the first command is read.
        Host.Step();
        string line;
        // The loop ends when the game asks to quit or when input runs out, since ReadLine returns
        // null at the end of input.
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            // Blank lines and lines starting with "#" are skipped without being echoed.
            if (line.Length == 0 || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            // A missing word throws IndexOutOfRangeException, a bad number FormatException and an
            // unknown key name ArgumentException; each is printed and the next line is read, while
            // any other exception ends Main.
            try { Commands.Run(line); }
            catch (Exception ex) when (ex is FormatException || ex is IndexOutOfRangeException || ex is ArgumentException) { Console.WriteLine("? " + ex.Message); }
        }
    }
}

/// <summary>
/// The typed commands: press, toggle, key, click, drag, run, send and show.
/// </summary>
public static class Commands
{
    /// <summary>
    /// The invariant culture makes "1.5" parse the same on every machine locale.
    /// </summary>
    static float F(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

    public static void Run(string line)
    {
        // Main skips empty lines, so w always has at least one word.
        string[] w = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        switch (w[0])
        {
            case "press":
                // A name is tried first as a button name and then as a sprite name; either way one
                // step runs.
                if (!Host.PressButton(w[1]) && !PressPicture(w[1])) Console.WriteLine("? no button " + w[1] + " can be pressed");
                Host.Step();
                break;
            case "toggle":
                // Only the exact word "on" switches the toggle on; any other third word switches
                // it off.
                if (!Host.SetToggle(w[1], w[2] == "on")) Console.WriteLine("? no toggle " + w[1]);
                Host.Step();
                break;
            case "key":
                // The match ignores case, so "space" finds KeyCode.Space.
                KeyCode key = (KeyCode)Enum.Parse(typeof(KeyCode), w[1], true);
                // The key is held for one step and released on the next, so the game sees it go
                // down and then up.
                Input.SetKey(key, true);
                Host.Step();
                Input.SetKey(key, false);
                Host.Step();
                break;
            case "click":
                Mouse(F(w[1]), F(w[2]), true);
                Mouse(F(w[1]), F(w[2]), false);
                break;
            case "drag":
                // For "drag 0 0 2 3" this runs Mouse(0, 0, true) and Mouse(2, 3, null), then the
                // release below runs Mouse(2, 3, false): three steps in all.
                for (int i = 1; i + 1 < w.Length; i += 2) Mouse(F(w[i]), F(w[i + 1]), i == 1 ? true : (bool?)null);
                Mouse(F(w[w.Length - 2]), F(w[w.Length - 1]), false);
                break;
            case "run":
                Host.Run(F(w[1]));
                break;
            case "send":
                if (!Host.SendMessage(w[1], w[2], w.Length > 3 ? w[3] : null)) Console.WriteLine("? no " + w[2] + " on " + w[1]);
                Host.Step();
                break;
            case "show":
                // Write, not WriteLine, because every line Screen builds already ends in a
                // newline.
                Console.Write(Screen());
                break;
            default:
                Console.WriteLine("? commands: press <button>, toggle <name> on|off, key <key>, click <x> <z>, drag <x> <z> <x> <z>..., run <seconds>, send <object> <method> [arg], show");
                break;
        }
    }

    /// A unit button is named by the picture it shows.
    public static bool PressPicture(string picture)
    {
        foreach (GameObject go in Host.Objects())
        {
            UnityEngine.UI.Image image = go.GetComponent<UnityEngine.UI.Image>();
            // An object whose sprite matches but whose button cannot be pressed is passed over,
            // and the search goes on.
            if (image != null && image.sprite != null && image.sprite.name == picture && Host.PressButton(go)) return true;
        }
        return false;
    }

    /// Moves the mouse over the field point (x, 0, z) as the main camera sees it and runs a frame.
    public static void Mouse(float x, float z, bool? down)
    {
        Camera cam = Camera.main;
        // Without a main camera the pointer stays where it was, but the button state still changes
        // and the step still runs.
        if (cam != null) Input.mousePosition = cam.WorldToScreenPoint(new Vector3(x, 0, z));
        if (down.HasValue) Input.SetKey(KeyCode.Mouse0, down.Value);
        Host.Step();
    }

    static bool Hidden(Transform t)
    {
        for (; t != null; t = t.parent)
        {
            CanvasGroup g = t.GetComponent<CanvasGroup>();
            // Only an alpha of exactly zero hides; a group at 0.01 still counts as shown.
            if (g != null && g.alpha == 0) return true;
        }
        return false;
    }

    /// Every active text and panel, the sound's state, then the units on the field.
    public static string Screen()
    {
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        sb.AppendLine("scene " + UnityEngine.SceneManagement.SceneManager.GetActiveScene().name + ", time " + Time.time.ToString("0.00", CultureInfo.InvariantCulture) + ", time scale " + Time.timeScale.ToString(CultureInfo.InvariantCulture));
        sb.AppendLine(AudioListener.pause ? "  sound paused" : "  sound on");
        foreach (GameObject go in Host.Objects())
        {
            // Hidden starts at the parent, so a panel whose own group is at alpha 0 is still
            // listed, as "hidden", while everything under it is skipped.
            if (!go.activeInHierarchy || Hidden(go.transform.parent)) continue;
            UnityEngine.UI.Text text = go.GetComponent<UnityEngine.UI.Text>();
            UnityEngine.UI.Toggle toggle = go.GetComponent<UnityEngine.UI.Toggle>();
            CanvasGroup group = go.GetComponent<CanvasGroup>();
            UnityEngine.UI.Image image = go.GetComponent<UnityEngine.UI.Image>();
            // The tests run in a fixed order, so each object gets at most one UI line; a button
            // that also has a Text is listed only as a button.
            if (group != null) sb.AppendLine("  panel " + go.name + (group.alpha > 0 ? " shown" : " hidden") + (group.interactable ? "" : ", not interactable"));
            else if (go.GetComponent<UnityEngine.UI.Button>() != null) sb.AppendLine("  button " + go.name + (image != null && image.sprite != null ? " [" + image.sprite.name + "]" : ""));
            else if (toggle != null) sb.AppendLine("  toggle " + go.name + (toggle.isOn ? " on" : " off"));
            else if (text != null) sb.AppendLine("  text " + go.name + ": " + text.text);
            else if (image != null) sb.AppendLine("  panel " + go.name + (image.fillAmount < 1 ? " fill " + image.fillAmount.ToString("0.00", CultureInfo.InvariantCulture) : ""));
            // A unit line is added independently of the UI line above, so an object can have both.
            NPCBehaviour unit = go.GetComponent<NPCBehaviour>();
            if (unit != null && unit.enabled)
            {
                Vector3 p = go.transform.position;
                sb.AppendLine(string.Format(CultureInfo.InvariantCulture, "  unit {0} {1} health {2:0} {3} at ({4:0.0}, {5:0.0}, {6:0.0})", go.name, unit.Team, unit.Health, go.GetComponent<NPCStateManager>().CurrentState, p.x, p.y, p.z));
            }
        }
        return sb.ToString();
    }
}
