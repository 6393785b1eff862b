/*
 * Static shortcuts over SoundManager for playing and stopping effects and for crossfading music by
 * name.
 */
using System.Collections;
using UnityEngine;

public static class SoundHelper
{
    public static AudioSource PlaySFX(string sfxName, bool loop = false)
    {
        return SoundManager.PlaySFX(SoundManager.LoadFromGroup(sfxName), loop);
    }
    
    /// <summary>
    /// This is an iterator, so nothing happens unless a MonoBehaviour starts it with
    /// StartCoroutine.
    /// </summary>
    public static IEnumerator PlaySFXAfterTimeCO(string sfxName, float seconds)
    {
        yield return new WaitForSeconds(seconds);
        PlaySFX(sfxName);
    }

    public static void StopSFX()
    {
        SoundManager.StopSFX();
    }

    public static void StopSFX(AudioSource sfx)
    {
        SoundManager.StopSFXObject(sfx);
    }

    public static void PlayMusic(string musicName, float crossfade = 5f)
    {
        // The crossfade applies only to this call; the duration is set back to 0 afterwards.
        SoundManager.SetCrossDuration(crossfade);
        SoundManager.PlayConnection(musicName);
        SoundManager.SetCrossDuration(0f);
    }

    public static string GetMusicName()
    {
        return SoundManager.GetCurrentSoundConnection().level;
    }
}
