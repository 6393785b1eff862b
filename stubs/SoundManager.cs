// Stand-in for the sound manager asset (SoundManager): a blank clip per group, SFX sources and the current music; prints each call.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager
{
    static readonly List<AudioSource> playing = new List<AudioSource>();
    static string music;
    static float crossDuration;

    /// <summary>
    /// The group's clip: a blank placeholder named after the group.
    /// </summary>
    public static AudioClip LoadFromGroup(string groupName)
    {
        Console.WriteLine("Sound: load " + groupName);
        return new AudioClip { name = groupName };
    }

    public static AudioSource PlaySFX(AudioClip clip, bool looping)
    {
        var source = new AudioSource { clip = clip, loop = looping };
        source.Play();
        playing.Add(source);
        Console.WriteLine("Sound: play " + clip.name + (looping ? " in a loop" : ""));
        return source;
    }

    public static void StopSFX()
    {
        foreach (var source in playing)
        {
            source.Stop();
        }
        playing.Clear();
        Console.WriteLine("Sound: stop all SFX");
    }

    public static void StopSFXObject(AudioSource source)
    {
        source.Stop();
        playing.Remove(source);
        Console.WriteLine("Sound: stop " + source.clip.name);
    }

    public static void SetCrossDuration(float duration)
    {
        crossDuration = duration;
        Console.WriteLine("Sound: crossfade " + duration + " s");
    }

    /// <summary>
    /// Switches the music, fading over the cross duration set last.
    /// </summary>
    public static void PlayConnection(string levelName)
    {
        music = levelName;
        Console.WriteLine("Sound: music " + levelName + " with a " + crossDuration + " s crossfade");
    }

    public static SoundConnection GetCurrentSoundConnection()
    {
        return new SoundConnection { level = music };
    }

    internal static void Reset()
    {
        playing.Clear();
        music = null;
        crossDuration = 0f;
    }
}

public class SoundConnection
{
    public string level;
}
