using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Starts the match (or, with "ai", the main menu's background match) and plays it from lines of
/// "KEYS FRAMES" on standard input, printing after each what a player would see.
/// </summary>
public static class Program
{
    private const string Usage = "usage: KEYS FRAMES, with KEYS W, A, S, D, Space and F joined by + or - for none, as in W+Space 50";

    public static void Main(string[] arguments)
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        bool ai = arguments.Contains("ai");
        Scene.Load(ai);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Console.WriteLine(Run(line, ai) ?? Usage);
        }
    }

    // Holds the line's keys for its frames, then says what the player sees; null for a line it can't read.
    public static string Run(string line, bool ai)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length != 2 || !int.TryParse(words[1], out int frames) || frames < 0)
        {
            return null;
        }
        string[] keys = words[0] == "-" ? new string[0] : words[0].Split('+');
        if (keys.Any(key => !Enum.GetNames<KeyCode>().Contains(key)))
        {
            return null;
        }
        Engine.Keys.Clear();
        Engine.Keys.UnionWith(keys.Select(Enum.Parse<KeyCode>));
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
        }
        return Status(ai);
    }

    public static string Status(bool ai)
    {
        Vector3 ball = GameObject.FindGameObjectsWithTag("Ball")[0].transform.position;
        string things = $"ball {ball.x:0.0},{ball.z:0.0} | bales {Count("HayBale")} | cowbells {Count("Cowbell")} | bots {Count("BotCow")}";
        if (ai)
        {
            return $"t={Engine.Clock:0.00} | {things}";
        }
        Transform hud = GameManager.Instance.HUD.transform;
        string[] texts = Enumerable.Range(0, 5).Select(i => hud.GetChild(0).GetChild(i).GetComponent<TextMeshProUGUI>().text).ToArray();
        Slider hay = GameManager.Instance.boostMetre.haySlider;
        Vector3 cow = CowManager.Instance.cows[0].transform.position;
        return $"t={Engine.Clock:0.00} | {texts[0]} {texts[1]}{texts[2]}{texts[3]} {texts[4]} | hay {hay.value:0}/{hay.maxValue:0}"
            + $" | icon {hud.GetChild(2).GetComponent<Image>().sprite.name} | cow {cow.x:0.0},{cow.z:0.0} | {things} | portals {Count("Portal")}";
    }

    private static int Count(string tag)
    {
        return GameObject.FindGameObjectsWithTag(tag).Length;
    }
}
