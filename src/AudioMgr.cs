/*
 * Singleton that plays or pauses the background music source; Pause keeps the playback position.
 */
using UnityEngine;

public class AudioMgr : Singleton<AudioMgr>
{
    public AudioSource audioSource;

    public void SwitchPlayBGMusic(bool play)
    {
        if (play)
        {
            audioSource.Play();
        }
        else
        {
            audioSource.Pause();
        }
    }
}
