/*
 * Starts the level music and, every frame, sends the game manager's average health range to the
 * global FMOD parameter "Average Health".
 */
using UnityEngine;
using FMOD.Studio;
using FMODUnity;

public class LevelMusicManager : MonoBehaviour
{
    FMOD.Studio.EventInstance levelMusic;
    [SerializeField] private string musicName;
    private float musicLevel;

    private GameObject gameManager;
    private GameManager gM;

    void Start()
    {
        gameManager = GameObject.Find("GameManager");
        gM = gameManager.GetComponent<GameManager>();
        musicLevel = gM.AverageHealthRange;

        playSelectedTrack();
    }

    void Update()
    {
        musicLevel = gM.AverageHealthRange;
        RuntimeManager.StudioSystem.setParameterByName("Average Health", musicLevel);
    }

    void playSelectedTrack()
    {
        RollBonusTrack();
        levelMusic = RuntimeManager.CreateInstance(musicName);
        levelMusic.start();
        // Set right after starting, so the track begins with the current health value rather than
        // whatever the parameter held before.
        RuntimeManager.StudioSystem.setParameterByName("Average Health", musicLevel);
    }

    void RollBonusTrack()
    {
        // Integer Random.Range excludes 11 and yields 0 to 10, so the bonus track replaces the
        // chosen one about 1 time in 11.
        if (Random.Range(0, 11) == 10)
        {
            musicName = "event:/Music/Music_Game#Bonus1";
        }
    }

    void OnDestroy()
    {
        // The instance is stopped, then released so the audio system can free it.
        levelMusic.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
        levelMusic.release();
    }
}
