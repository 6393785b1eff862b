using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game design values: the characters, the continue and interstitial times, the perfect-chop
/// distance and the plate speeds per level.
/// </summary>
public class GameData : ScriptableObject
{
    public List<CharacterData> CharacterData;

    [Tooltip("Least play time, in seconds, between two interstitial ads")]
    public float InterstitialMinimumTime;
    [Tooltip("Most play time, in seconds, between two interstitial ads")]
    public float InterstitialMaximumTime;

    [Tooltip("Seconds the continue offer stays open")]
    public float ContinueCount;

    [Tooltip("Largest distance of the plate from x = 0 that still makes a perfect chop")]
    public float ExcelenteDistance;

    public List<SpeedData> Levels;

    /// <summary>
    /// Gets the speeds of a level
    /// </summary>
    /// <returns>The entry of that level, or null when the level has none</returns>
    public SpeedData GetLevel(int level)
    {
        return Levels.Find(x => x.level == level);
    }
}
