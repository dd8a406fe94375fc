/*
 * Drives the main menu. It shows one screen at a time, gives focus to a chosen control on each,
 * and writes slider values straight into the static game settings while refreshing their labels.
 * It also lays out one controls image per player and loads the title scene or a level scene with a
 * UI sound.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using FMODUnity;

public class MenuManager : MonoBehaviour
{
    [SerializeField] private List<Selectable> initialScreenSelections;
    [SerializeField] private List<GameObject> screens;

    [Header("Game settings UI")]
    [SerializeField] private Text playerText;
    [SerializeField] private Slider playerSlider;
    [SerializeField] private Text roundText;
    [SerializeField] private Slider roundSlider;
    [SerializeField] private Text healthText;
    [SerializeField] private Slider healthSlider;

    [Header("Controls UI")]
    [SerializeField] private List<Image> controlImages;
    private float controlImageSpacing = 300f;

    private int currentScreen;

    #region Monobehaviour Methods
    private void Start()
    {
        // Sliders and labels are filled from the current settings, so values chosen earlier show
        // again when the menu reloads.
        initialScreenSelections[currentScreen].Select();
        playerText.text = "No. of players: " + GameSettings.noOfPlayers.ToString();
        playerSlider.value = GameSettings.noOfPlayers;
        roundText.text = "First to " + GameSettings.noOfRoundWinsToFinish.ToString() + " wins:";
        roundSlider.value = GameSettings.noOfRoundWinsToFinish;
        healthText.text = "Max health: " + GameSettings.initialHealth.ToString();
        healthSlider.value = GameSettings.initialHealth;

        for (int i = 0; i < screens.Count; ++i)
        {
            // Only the current screen stays active; that is screen 0 on first load.
            screens[i].SetActive(i == currentScreen);
        }
        UpdateControlImages();
    }
    #endregion

    #region Helpers
    private void UpdateControlImages()
    {
        for (int i = 0; i < controlImages.Count; ++i)
        {
            Image controlImage = controlImages[i];
            if (i < GameSettings.noOfPlayers)
            {
                // Centres the visible images on x = 0: with 4 players and 300 spacing they sit at
                // -450, -150, 150 and 450. Images past the player count are hidden.
                controlImage.transform.localPosition = new Vector2((i - (GameSettings.noOfPlayers - 1f) / 2f) * controlImageSpacing, controlImage.transform.localPosition.y);
                controlImage.gameObject.SetActive(true);
            }
            else
            {
                controlImage.gameObject.SetActive(false);
            }
        }
    }
    #endregion

    #region Public Methods
    public void SetPlayerCount(Slider slider)
    {
        // The cast truncates any fractional slider value toward zero.
        GameSettings.noOfPlayers = (int)slider.value;
        playerText.text = "No. of players: " + GameSettings.noOfPlayers.ToString();
        UpdateControlImages();
    }
    public void SetRoundCount(Slider slider)
    {
        GameSettings.noOfRoundWinsToFinish = (int)slider.value;
        roundText.text = "First to " + GameSettings.noOfRoundWinsToFinish.ToString() + " wins:";
    }
    public void SetHealthCount(Slider slider)
    {
        GameSettings.initialHealth = (int)slider.value;
        healthText.text = "Max health: " + GameSettings.initialHealth.ToString();
    }
    public void SetScreen(int screen)
    {
        // The old screen is hidden first, so choosing the current screen again leaves it shown.
        screens[currentScreen].SetActive(false);
        screens[screen].SetActive(true);
        currentScreen = screen;
        // The listed control for each screen gets focus, so UI navigation starts there.
        initialScreenSelections[currentScreen].Select();
    }
    public void ReturnToTitle()
    {
        RuntimeManager.PlayOneShot("event:/UI/Deny_Beep");
        SceneManager.LoadScene("TitleScreen");
    }
    public void StartGame(int level)
    {
        RuntimeManager.PlayOneShot("event:/UI/Confirm_Beep");
        GameSettings.selectedLevel = level;
        // Scene names are "Level" plus the number, e.g. Level2 for level 2; the number is also
        // kept in the settings.
        SceneManager.LoadScene("Level" + level.ToString());
    }
    #endregion
}
