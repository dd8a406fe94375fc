using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The tests share static state (settings, input, the loaded scene), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the program through its own commands, as a player would, and reads what it prints.
/// </summary>
public static class Game
{
    private static readonly StringWriter output = new StringWriter();

    /// <summary>
    /// Loads a scene with the given settings and wins so far, every button let go and time running,
    /// and runs its first frame; returns what that printed.
    /// </summary>
    public static string Load(string scene, int players = 2, int roundWins = 3, int health = 3, params int[] wins)
    {
        Console.SetOut(output);
        GameSettings.noOfPlayers = players;
        GameSettings.noOfRoundWinsToFinish = roundWins;
        GameSettings.initialHealth = health;
        GameSettings.playerWins.Clear();
        GameSettings.playerWins.AddRange(wins);
        Time.timeScale = 1;
        for (int i = 0; i < 4; i++)
        {
            Run("release AcceleratePlayer" + i, "release DashPlayer" + i, "axis SteerPlayer" + i + " 0", "axis SteerPlayerCon" + i + " 0");
        }
        return Run("release TogglePause", "load " + scene, "wait 0.02");
    }

    /// <summary>
    /// Runs commands and returns what they printed.
    /// </summary>
    public static string Run(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        foreach (string command in commands)
        {
            Program.Execute(command);
        }
        return output.ToString();
    }

    public static Player Player(int id)
    {
        return Find<GameManager>("GameManager").Players[id];
    }

    public static T Find<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    public static List<GameObject> Tagged(string tag)
    {
        return Engine.objects.Where(o => o.CompareTag(tag)).ToList();
    }

    public static List<PlayerFollowHUD> Huds()
    {
        return Engine.objects.Select(o => o.GetComponent<PlayerFollowHUD>()).Where(h => h != null).ToList();
    }

    /// <summary>
    /// The component of type T on the owner's descendant of that name.
    /// </summary>
    public static T Part<T>(Component owner, string name)
    {
        return owner.gameObject.GetComponentsInChildren<Transform>().First(t => t.name == name).GetComponent<T>();
    }

    /// <summary>
    /// Drops a trigger spike on the player for one physics step; returns what that printed.
    /// </summary>
    public static string Prick(Player player)
    {
        var spike = new GameObject("TestSpike") { tag = "Spike" };
        spike.AddComponent<Collider2D>().isTrigger = true;
        spike.transform.position = player.transform.position;
        string log = Run("wait 0.05");
        UnityEngine.Object.Destroy(spike);
        return log + Run("wait 0.05");
    }

    /// <summary>
    /// Puts the level's powerup of that type on the player, who collects it on the next step.
    /// </summary>
    public static void Give(Player player, BasePowerup.Type type)
    {
        UnityEngine.Object.Instantiate(Scenes.Powerup(type)).transform.position = player.transform.position;
        Run("wait 0.05");
    }

    public static int Count(string log, string line)
    {
        return log.Split('\n').Count(l => l.Contains(line));
    }
}
