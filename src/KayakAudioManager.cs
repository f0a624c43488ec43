/*
 * Chooses the music track for each game screen and applies the saved sound switches at startup.
 * The same music source from the base class is used throughout.
 */
using UnityEngine;

public class KayakAudioManager : Common.AudioManager
{
    [SerializeField]
    AudioClip menuMusic;

    [SerializeField]
    AudioClip inGameMusic;

    [SerializeField]
    AudioClip gameOverMusic;

    [SerializeField]
    MetaGameController metaGameController;

    void Awake()
    {
        // Needs the player data to be available in Awake, because the switches are applied here
        // before Start runs.
        SetSFXEnabled(metaGameController.PlayerData.sfxEnabled);
        SetMusicEnabled(metaGameController.PlayerData.musicEnabled);
    }

    public void PlayMenuMusic()
    {
        PlayMusic(menuMusic);
    }

    public void PlayInGameMusic()
    {
        PlayMusic(inGameMusic);
    }

    public void PlayGameOverMusic()
    {
        PlayMusic(gameOverMusic);
    }

    void PlayMusic(AudioClip clip)
    {
        // Asking for the track that is already playing does not restart it. A muted source still
        // plays, so unmuting resumes it.
        if (musicSource.clip == clip && musicSource.isPlaying)
        {
            return;
        }
        musicSource.clip = clip;
        musicSource.Play();
    }
}
