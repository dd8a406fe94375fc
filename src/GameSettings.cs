/*
 * Static match options and per-player round wins, shared by the menu and the level scenes and kept
 * across scene loads.
 */
using System.Collections.Generic;
using UnityEngine;

public static class GameSettings
{
    public static int noOfPlayers = 2;
    public static int noOfRoundWinsToFinish = 3;
    public static int initialHealth = 3;
    public static int selectedLevel = 0;

    public static List<int> playerWins = new List<int>();
}
