using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Starts the game through the example's host and plays it as a player would.
/// </summary>
static class Play
{
    static readonly HashSet<GameObject> served = new HashSet<GameObject>();

    public static StringWriter Output { get; private set; }

    /// <summary>
    /// A fresh start, as a new process has it: the engine, the saved data and GameManager's
    /// statics.
    /// </summary>
    public static void Start()
    {
        foreach (var (name, value) in new (string, object)[] { ("firstPlay", true), ("level", 1), ("currentSong", null), ("continueWithScore", 0) })
        {
            typeof(GameManager).GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
        }
        served.Clear();
        Capture();
        Host.Start();
    }

    /// <summary>
    /// What gets printed from here on goes to Output.
    /// </summary>
    public static void Capture()
    {
        Output = new StringWriter();
        Console.SetOut(Output);
    }

    /// <summary>
    /// Play, then the tutorial's chop once it is ready.
    /// </summary>
    public static void Tutorial()
    {
        Assert.True(Host.Press("PlayButton"));
        ChopTutorial();
    }

    public static void ChopTutorial()
    {
        Until(() => Singleton.GameManager.ChopTime);
        Host.Tap();
        Host.Wait(0.5f);
    }

    public static void Until(Func<bool> condition, float seconds = 30f)
    {
        for (int frame = 0; !condition(); frame++)
        {
            Assert.True(frame < seconds * 60, "waited " + seconds + " s in vain");
            Engine.Frame();
        }
    }

    public static GameObject Find(string name)
    {
        return Engine.Objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);
    }

    /// <summary>
    /// The text on screen under that name, or null when it is not shown.
    /// </summary>
    public static string Text(string name)
    {
        return Find(name)?.GetComponent<Text>().text;
    }

    public static bool Pressable(string name)
    {
        return Find(name).GetComponent<Button>().interactable;
    }

    public static int Score()
    {
        return int.Parse(Text("CurrentScoreLabel"));
    }

    public static int Count(string line)
    {
        return Output.ToString().Split(Environment.NewLine).Count(l => l == line);
    }

    /// <summary>
    /// "sushi", "bad_sushi", or null for an empty plate.
    /// </summary>
    public static string Load(GameObject plate)
    {
        return plate.transform.Cast<Transform>().Select(t => t.tag).FirstOrDefault(tag => tag == "sushi" || tag == "bad_sushi");
    }

    /// <summary>
    /// The newest plate not chopped nor returned before; waits for one to be served.
    /// </summary>
    public static GameObject NextPlate()
    {
        GameObject plate = null;
        Until(() => (plate = Engine.Objects.LastOrDefault(go => go.tag == "sushi_plate" && !served.Contains(go) && !go.GetComponent<BrickController>().Chopped)) != null);
        served.Add(plate);
        return plate;
    }

    /// <summary>
    /// The next plate carrying that load; bad sushi before it passes, good sushi is chopped.
    /// </summary>
    public static GameObject Next(string load)
    {
        for (var plate = NextPlate(); ; plate = NextPlate())
        {
            if (Load(plate) == load) return plate;
            if (load == "bad_sushi") ChopAt(plate, 1f);
        }
    }

    /// <summary>
    /// Taps so that the blow, which lands seven frames later, meets the plate just past x; then
    /// waits, by default till the chop has played.
    /// </summary>
    public static void ChopAt(GameObject plate, float x, float wait = 0.3f)
    {
        var body = plate.GetComponent<Rigidbody2D>();
        Until(() => (plate.transform.position.x + body.velocity.x * 7f / 60f - x) * Math.Sign(body.velocity.x) >= 0f);
        Host.Tap();
        Host.Wait(wait);
    }
}
