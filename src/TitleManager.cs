/*
 * Runs the title screen: Start gives a button input focus, and the button callbacks play a UI
 * sound, then load the main menu or quit.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class TitleManager : MonoBehaviour
{
    [SerializeField]
    private Button initialSelection;
    // Start is called before the first frame update
    void Start()
    {
        initialSelection.Select();
    }

    public void GoToMainMenu()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/UI/Confirm_Beep");
        SceneManager.LoadScene("MainMenu");
    }

    public void QuitGame()
    {
        FMODUnity.RuntimeManager.PlayOneShot("event:/UI/Deny_Beep");
        Application.Quit();
    }
}
