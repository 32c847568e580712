using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using DarkTonic.MasterAudio;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: loads the scene and plays the host's part from typed commands, one a line.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Host host = Host.Start();
        string line;
        while ((line = Console.ReadLine()) != null && host.Run(line))
        {
        }
        if (line == null)
        {
            host.Run("quit");
        }
    }
}

/// <summary>
/// Plays the engine's part: frames at 30 a second, touches, button clicks, pause, resume and quit,
/// and tells what changed on the screen after each command.
/// </summary>
public class Host
{
    private Dictionary<Component, string> shown = new Dictionary<Component, string>();
    private string mutedBuses = "";

    public static Host Start()
    {
        SceneManager.builder = MainScene.Build;
        SceneManager.Load("Main");
        // The first frame runs Start, before anything is shown, as in Unity.
        Engine.Frame();
        return new Host();
    }

    /// <summary>Runs one command and prints what changed; false once the game has quit.</summary>
    public bool Run(string line)
    {
        string[] words = line.Trim().Split(new[] { ' ' }, 2);
        string argument = words.Length > 1 ? words[1].Trim() : "";
        switch (words[0])
        {
            case "tap":
                int taps = 1;
                if (argument != "" && !int.TryParse(argument, NumberStyles.Integer, CultureInfo.InvariantCulture, out taps))
                {
                    goto default;
                }
                for (int i = 0; i < taps; i++)
                {
                    Engine.touching = true;
                    Engine.Frame();
                    Engine.touching = false;
                    Engine.Frame();
                }
                break;
            case "click":
                Click(argument);
                Engine.Frame();
                break;
            case "wait":
                if (!double.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out double seconds))
                {
                    goto default;
                }
                int frames = (int)Math.Round(seconds * 30);
                for (int i = 0; i < frames; i++)
                {
                    Engine.Frame();
                }
                break;
            case "pause":
                Engine.SendToAll("OnApplicationPause", true);
                break;
            case "resume":
                Engine.SendToAll("OnApplicationPause", false);
                Engine.Frame();
                break;
            case "quit":
                Engine.SendToAll("OnApplicationQuit");
                Console.WriteLine("Bye");
                return false;
            case "screen":
                shown.Clear();
                mutedBuses = "";
                break;
            case "":
                return true;
            default:
                Console.WriteLine("Commands: tap [N], click NAME, wait S, pause, resume, quit, screen");
                return true;
        }
        Console.Write(Changes());
        return true;
    }

    /// <summary>
    /// Presses a button as the EventSystem would: only a shown, interactable button that no
    /// CanvasGroup above it blocks.
    /// </summary>
    public bool Click(string name)
    {
        Button button = Visible<Button>().FirstOrDefault(b => b.gameObject.name == name);
        if (button == null || !Clickable(button))
        {
            Console.WriteLine(button == null ? "No button " + name + " on the screen" : name + " is locked");
            return false;
        }
        button.onClick.Invoke();
        return true;
    }

    /// <summary>The texts and buttons shown, and the muted buses, that changed since the last call.</summary>
    public string Changes()
    {
        var now = new Dictionary<Component, string>();
        foreach (TextMeshProUGUI text in Visible<TextMeshProUGUI>())
        {
            now[text] = text.gameObject.name + ": " + text.text;
        }
        foreach (Button button in Visible<Button>())
        {
            Image image = button.GetComponent<Image>();
            now[button] = "[" + button.gameObject.name + "] " + (Clickable(button) ? "clickable" : "locked")
                + (image != null && image.sprite != null ? " (" + image.sprite.name + ")" : "");
        }
        var lines = new List<string>();
        foreach (var item in now)
        {
            if (!shown.TryGetValue(item.Key, out string before) || before != item.Value)
            {
                lines.Add(item.Value);
            }
        }
        foreach (var item in shown)
        {
            if (item.Key is Button && !now.ContainsKey(item.Key))
            {
                lines.Add("[" + item.Key.name + "] hidden");
            }
        }
        shown = now;
        string buses = string.Join(", ", MasterAudio.MutedBuses.OrderBy(b => b));
        if (buses != mutedBuses)
        {
            lines.Add("muted: " + (buses == "" ? "none" : buses));
            mutedBuses = buses;
        }
        return string.Concat(lines.Select(l => l + Environment.NewLine));
    }

    /// <summary>Components on active objects that no CanvasGroup above them has faded out.</summary>
    private static IEnumerable<T> Visible<T>() where T : Component
    {
        return Engine.Components<T>().Where(c => c.gameObject.activeInHierarchy && Groups(c).All(g => g.alpha > 0));
    }

    private static bool Clickable(Button button)
    {
        return button.interactable && Groups(button).All(g => g.interactable);
    }

    private static IEnumerable<CanvasGroup> Groups(Component c)
    {
        for (Transform t = c.transform; t != null; t = t.parent)
        {
            CanvasGroup group = t.GetComponent<CanvasGroup>();
            if (group != null)
            {
                yield return group;
            }
        }
    }
}
