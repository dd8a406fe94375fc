/*
 * Runs the in-game canvas. It hides the round-over, game-over, pause and leaderboard panels at
 * start and exposes the round and game-over widgets to other code through read-only properties. It
 * also handles pausing, level selection and returning to the menu. ShowLeaderboard fills the
 * leaderboard with one win counter per player and locks pausing for the rest of the scene. Pausing
 * sets Time.timeScale, which QuitToMenu restores before leaving.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UICanvas : MonoBehaviour
{
    //Instance properties
    public GameObject RoundOverScreen
    {
        get { return roundOverScreen; }
    }

    public Text RoundWinnerText
    {
        get { return roundWinnerText; }
    }

    public Button NextRoundButton
    {
        get { return nextRoundButton; }
    }

    public GameObject LevelButtonGroup
    {
        get { return levelButtonGroup; }
    }

    public GameObject GameOverScreen
    {
        get { return gameOverScreen; }
    }

    public Text GameWinnerText
    {
        get { return gameWinnerText; }
    }

    public Button GameOverQuitButton
    {
        get { return gameOverQuitButton; }
    }

    //Editor properties
    [HeaderAttribute("Round Over screen")]
    [SerializeField]
    private GameObject roundOverScreen;
    [SerializeField]
    private Text roundWinnerText;
    [SerializeField]
    private Button nextRoundButton;
    [SerializeField]
    private GameObject levelButtonGroup;
    [SerializeField]
    private List<Button> levelButtons;
    [HeaderAttribute("Game Over screen")]
    [SerializeField]
    private GameObject gameOverScreen;
    [SerializeField]
    private Text gameWinnerText;
    [SerializeField]
    private Button gameOverQuitButton;
    [HeaderAttribute("Pause screen")]
    [SerializeField]
    private GameObject pauseScreen;
    [SerializeField]
    private Button pauseContinueButton;
    [HeaderAttribute("Leaderboard group")]
    [SerializeField]
    private GameObject leaderboardGroup;
    [SerializeField]
    private PlayerWinCounter player1WinCounter;

    //Internal properties
    private float winCounterSpacing = 75f;
    private bool isPaused = false;
    private bool canPause = true;
    GameManager gameMan;

    // Start is called before the first frame update
    void Start()
    {
        roundOverScreen.SetActive(false);
        gameOverScreen.SetActive(false);
        pauseScreen.SetActive(false);
        leaderboardGroup.SetActive(false);
        gameMan = GameObject.Find("GameManager").GetComponent<GameManager>();
        // Buttons need an EventSystem to receive selection and input, so its absence is logged at
        // start.
        if(GameObject.Find("EventSystem") == null)
        {
            Debug.LogError("SCENE IS MISSING EVENT SYSTEM FOR CANVAS!");
        }
    }

    public void ShowLeaderboard()
    {
        canPause = false;
        leaderboardGroup.SetActive(true);

        List<PlayerWinCounter> list = new List<PlayerWinCounter>();

        // The first counter is the one placed in the scene. Each other player gets a clone
        // parented without keeping its world position, then placed winCounterSpacing below player
        // 1 for each index step; for example, index 2 sits 150 units below.
        for(int i = 0; i < GameSettings.noOfPlayers; i++)
        {
            PlayerWinCounter winCounter;

            if(i == 0)
            {
                winCounter = player1WinCounter;
            }
            else
            {
                winCounter = Instantiate(player1WinCounter);
                winCounter.transform.SetParent(leaderboardGroup.transform, false);
                //Position the winCounter accordingly
                Vector2 pos = player1WinCounter.transform.position; //Start from the base position of player 1's name
                pos.y -= winCounterSpacing * i; //Shift the value down for however many players appear before this one
                winCounter.transform.position = pos;
            }

            list.Add(winCounter);
            winCounter.TextColour = gameMan.GetPlayerColour(i);
            winCounter.PlayerID = i;
        }

        // Crown icons are updated only after every counter exists and has its PlayerID.
        for(int i = 0; i < list.Count; i++)
        {
           
            list[i].UpdateCrownIcons();
        }
       
    }

    public void TogglePause()
    {
        SetPause(!isPaused);
    }

    /// <summary>
    /// A timeScale of 0 halts physics steps and deltaTime-driven movement, and selecting the
    /// continue button gives controller navigation a starting point. Calls are ignored once the
    /// leaderboard has locked pausing.
    /// </summary>
    public void SetPause(bool state)
    {
        if (!canPause)
            return;
        isPaused = state;
        pauseScreen.SetActive(state);
        Time.timeScale = (state == true ? 0 : 1);
        if(state)
        {
            pauseContinueButton.Select();
        }
        
    }

    /// <summary>
    /// Scene names are "Level" plus the number, and the choice is stored in GameSettings for the
    /// next round.
    /// </summary>
    public void NextRound(int level)
    {
        GameSettings.selectedLevel = level;
        UnityEngine.SceneManagement.SceneManager.LoadScene("Level" + level);
    }

    public void ShowLevels()
    {
        nextRoundButton.gameObject.SetActive(false);
        levelButtonGroup.gameObject.SetActive(true);
        // levelButtons is indexed by level number, so the button for the last played level gets
        // focus.
        levelButtons[GameSettings.selectedLevel].Select();
    }

    public void QuitToMenu()
    {
        // timeScale persists across scene loads, so it is reset in case the game was paused; win
        // counts are cleared for a new game.
        Time.timeScale = 1;
        GameSettings.playerWins.Clear();
        UnityEngine.SceneManagement.SceneManager.LoadScene("MainMenu");
    }

    private void Update()
    {
        if(Input.GetButtonDown("TogglePause"))
        {
            TogglePause();
        }
    }
}
