/*
 * Spawns the configured number of players with their follow HUDs and decides when a round or the
 * whole match ends. Round win counts live in the static settings, so they persist across scene
 * loads; they are filled with zeros only when empty. PlayerOut counts the players who still have
 * health and, if fewer than two remain, records the round win and shows the leaderboard and then
 * either the round-over or the game-over screen.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameManager : MonoBehaviour
{
    [SerializeField] private List<Color> playerColours;
    [SerializeField] private List<SpawnPoint> spawnPoints;

    [Header("Prefab references")]
    [SerializeField] private GameObject playerPrefab;
    [SerializeField] private GameObject playerFollowHUDPrefab;

    private List<Player> players = new List<Player>();
    private float playerSpawnSpacing = 2.5f;
    private UICanvas uiCanvas;
    private bool roundFinished;

    public List<Player> Players { get { return players; } }
    /// <summary>
    /// Mean of every player's HealthRange; returns 1 while the list is empty, as it is before Start
    /// spawns anyone.
    /// </summary>
    public float AverageHealthRange
    {
        get 
        { 
            if (players.Count == 0)
            {
                return 1;
            }

            float range = 0;
            for (int i = 0; i < players.Count; ++i)
            {
                range += players[i].HealthRange;
            }
            range /= players.Count;

            return range; 
        }
    }
    
    #region Monobehaviour Methods
    void Start()
    {
        // Spawn points are optional: an empty list falls back to a centred row, but a partial list
        // is reported because index i must exist for every player.
        if (spawnPoints.Count < 4 && spawnPoints.Count > 0)
        {
            Debug.LogError("If using spawn points, there should be 4 of them assigned in the game manager!");
        }

        for (int i = 0; i < GameSettings.noOfPlayers; ++i)
        {
            GameObject playerObj = Instantiate(playerPrefab);
            GameObject playerFollowHUDObj = Instantiate(playerFollowHUDPrefab);

            Player player = playerObj.GetComponent<Player>();
            PlayerFollowHUD playerFollowHUD = playerFollowHUDObj.GetComponent<PlayerFollowHUD>();

            player.PlayerID = i;
            // Colours are indexed by player number, so the list needs at least noOfPlayers
            // entries.
            player.PlayerColour = playerColours[i];

            if (spawnPoints.Count > 0)
            { 
                player.transform.position = spawnPoints[i].transform.position;
            }
            else
            {
                // Centres the row on x = 0: with 3 players and 2.5 spacing, i = 0, 1, 2 gives
                // -2.5, 0 and 2.5.
                player.transform.position = new Vector2((i - (GameSettings.noOfPlayers - 1f) / 2f) * playerSpawnSpacing, 0);
            }

            playerFollowHUD.TargetPlayer = player;

            players.Add(player);
        }

        // Filled only when empty, so wins from earlier rounds are kept.
        if (GameSettings.playerWins.Count == 0)
        {
            for (int i = 0; i < GameSettings.noOfPlayers; ++i)
            {
                GameSettings.playerWins.Add(0);
            }
        }

        uiCanvas = GameObject.Find("UICanvas").GetComponent<UICanvas>();
    }
    #endregion

    #region Public Methods
    public Color GetPlayerColour(int player)
    {
        return playerColours[player];
    }

    public void PlayerOut(int id)
    {
        // Once a round is decided, later knockouts in that round are ignored so the win is not
        // counted twice.
        if (roundFinished)
        {
            return;
        }

        int healthyPlayersLeft = 0;
        int roundWinnerID = -1;
        for (int i = 0; i < players.Count; ++i)
        {
            if (players[i].Health > 0)
            {
                healthyPlayersLeft += 1;
                // With one survivor left, this ends as that player's index.
                roundWinnerID = i;
            }
        }

        if (healthyPlayersLeft < 2)
        {
            roundFinished = true;

            GameSettings.playerWins[roundWinnerID] += 1;
            int fullWinner = -1;
            // The first player at or above the target win count ends the match.
            for (int i = 0; i < GameSettings.playerWins.Count; ++i)
            {
                if (GameSettings.playerWins[i] >= GameSettings.noOfRoundWinsToFinish)
                {
                    fullWinner = i;
                    break;
                }
            }

            uiCanvas.ShowLeaderboard();

            if (fullWinner == -1)
            { 
                uiCanvas.RoundOverScreen.SetActive(true);
                uiCanvas.NextRoundButton.Select();
                // The color tag is Unity rich text; the rest of the string takes the player colour
                // set on the next line.
                uiCanvas.RoundWinnerText.text = "Player " + (roundWinnerID + 1).ToString() + "\n<color=white>wins the round!</color>";
                uiCanvas.RoundWinnerText.color = playerColours[roundWinnerID];
            }
            else
            {
                uiCanvas.GameOverScreen.SetActive(true);
                uiCanvas.GameOverQuitButton.Select();
                uiCanvas.GameWinnerText.text = "PLAYER " + (roundWinnerID + 1).ToString() + " <color=white>HAS\nWON THE GAME!</color>";
                uiCanvas.GameWinnerText.color = playerColours[roundWinnerID];
            }
        }
    }
    #endregion
}
