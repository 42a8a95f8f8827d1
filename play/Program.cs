// The start: does what Unity would do for this game. It builds the three scenes in code, loads
// "Start", then for each typed line clicks the button it names or runs one frame with its letters
// as the keys down, and prints the game's state.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    // The loaded scene's buttons, by the word that clicks them.
    static Dictionary<string, Action> buttons = new Dictionary<string, Action>();
    static readonly HashSet<TextMeshProUGUI> shown = new HashSet<TextMeshProUGUI>();

    public static void Main()
    {
        Register();
        SceneManager.LoadScene("Start");
        Console.WriteLine(Status());
        for (string line; (line = Console.ReadLine()) != null;)
            Console.WriteLine(Step(line));
    }

    public static void Register()
    {
        Engine.Scenes["Start"] = () =>
            buttons = new Dictionary<string, Action> { ["play"] = new GameObject("Play").AddComponent<MazeGUI>().PlayGame };
        Engine.Scenes["Controls"] = () =>
        {
            new GameObject("Keys").AddComponent<TextMeshProUGUI>().text =
                "W/S walk, A/D turn, J jump, R O Y G B V P drop a crumb, C top view (after a drop), H controls";
            buttons = new Dictionary<string, Action> { ["menu"] = new GameObject("Menu").AddComponent<MenuGUI>().GoToMenu };
        };
        Engine.Scenes["MiniGame"] = () =>
        {
            buttons = new Dictionary<string, Action>();
            var player = new GameObject("Player").AddComponent<PlayerController>();
            // The mass makes the jump's impulse of 180 a jump of about 4 units.
            player.gameObject.AddComponent<Rigidbody>().mass = 20f;
            player.main = new GameObject("Main Camera").AddComponent<Camera>();
            player.top = new GameObject("Top Camera").AddComponent<Camera>();
            player.red = Crumb<RedCrumb>("red", new Color(1f, 0f, 0f));
            player.orange = Crumb<OrangeCrumb>("orange", new Color(1f, 0.5f, 0f));
            player.yellow = Engine.Prefab(Plain("yellow", new Color(1f, 1f, 0f)));
            player.green = Crumb<GreenCrumb>("green", new Color(0f, 1f, 0f));
            player.blue = Engine.Prefab(Plain("blue", new Color(0f, 0f, 1f)));
            player.violet = Engine.Prefab(Plain("violet", new Color(0.5f, 0f, 1f)));
            player.pink = Crumb<PinkCrumb>("pink", new Color(1f, 0.4f, 0.7f));
            new GameObject("End").AddComponent<TextMeshProUGUI>();
        };
    }

    static GameObject Plain(string name, Color color)
    {
        var crumb = new GameObject(name);
        crumb.AddComponent<MeshRenderer>().material.color = color;
        return crumb;
    }

    // A crumb with its script, its ChucK, its halo and a child that holds its sparks.
    static GameObject Crumb<T>(string name, Color color) where T : MonoBehaviour, new()
    {
        var crumb = Plain(name, color);
        crumb.AddComponent<T>();
        crumb.AddComponent<ChuckSubInstance>();
        crumb.AddComponent<Halo>();
        new GameObject("Sparks").AddComponent<ParticleSystem>().transform.SetParent(crumb.transform);
        return Engine.Prefab(crumb);
    }

    public static string Step(string line)
    {
        if (buttons.TryGetValue(line.Trim(), out var click))
            click();
        else
            Engine.Frame(Enum.GetValues<KeyCode>().Where(key => line.ToUpperInvariant().Contains(key.ToString())).ToArray());
        return Status();
    }

    // Frame and scene; in MiniGame the player, its view, the stats and each crumb's evolution;
    // then each text that has just been shown, such as the end screen.
    public static string Status()
    {
        var status = "frame " + Engine.frameCount + " scene " + Engine.Scene;
        var player = Engine.Objects.Select(o => o.GetComponent<PlayerController>()).FirstOrDefault(p => p != null);
        if (player != null)
        {
            var position = player.transform.position;
            status += $" pos {position.x:0.00} {position.y:0.00} {position.z:0.00} yaw {player.transform.eulerAngles.y:0.0}" +
                      $" view {(player.main.enabled ? "main" : "top")}" +
                      $" r{player.r} o{player.o} y{player.y} g{player.g} b{player.b} v{player.v} p{player.p} c{player.c} j{player.j}" +
                      " evolution " + string.Join(" ", Engine.Objects.Select(Evolution).Where(e => e != null));
        }
        foreach (var text in Engine.Objects.Select(o => o.GetComponent<TextMeshProUGUI>()).Where(t => t != null && t.text != "" && shown.Add(t)))
            status += "\n" + text.text;
        return status;
    }

    static int? Evolution(GameObject crumb)
    {
        return crumb.GetComponent<RedCrumb>()?.evolution ?? crumb.GetComponent<OrangeCrumb>()?.evolution
            ?? crumb.GetComponent<GreenCrumb>()?.evolution ?? crumb.GetComponent<PinkCrumb>()?.evolution;
    }
}
