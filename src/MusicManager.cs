/*
 * Plays one FMOD event from Start. Releasing it right after start lets FMOD free the instance once
 * it stops, and OnDestroy stops it immediately.
 */
using UnityEngine;
using FMOD.Studio;
using FMODUnity;

public class MusicManager : MonoBehaviour
{
    private FMOD.Studio.EventInstance music;
    [SerializeField] private string musicName;

    void Start()
    {
        playSelectedTrack();
    }

    void playSelectedTrack()
    {
        music = RuntimeManager.CreateInstance(musicName);
        music.start();
        music.release();
    }

    void OnDestroy()
    {
        music.stop(FMOD.Studio.STOP_MODE.IMMEDIATE);
    }
}
