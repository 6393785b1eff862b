/*
 * Most tests start from Engine.Reset or Play.Start, build the objects they need, run frames
 * through Engine and then check what the objects show or what was printed. Set and Rect build the
 * pieces: Set writes a component's non-public serialized fields by reflection, and Rect makes a
 * RectTransform at a given x. Printed lines are checked through Play.Count and Play.Output. These
 * hold whole lines captured since the last Play.Start or Play.Capture.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The components offered to scenes, sound and the remaining public calls, each on the engine
/// stand-in with frames run.
/// </summary>
public class ComponentTests
{
    /// <summary>
    /// Sets serialized fields as a scene does.
    /// </summary>
    static T Set<T>(T component, params (string name, object value)[] fields)
    {
        // Each name must match a non-public instance field on the component's runtime type.
        // GetField returns null for any other name, so a misspelt name fails here with a
        // NullReferenceException rather than being skipped.
        foreach (var (name, value) in fields)
        {
            component.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(component, value);
        }
        return component;
    }

    static RectTransform Rect(string name, float x, Transform parent = null)
    {
        // Passing typeof(RectTransform) makes the object's transform a RectTransform, which the
        // cast relies on. With a null parent the rect stays at the root.
        var rect = (RectTransform)new GameObject(name, typeof(RectTransform)).transform;
        rect.SetParent(parent);
        rect.anchoredPosition = new Vector2(x, 0f);
        return rect;
    }

    [Fact]
    public void BarShrinksWithTheTimeLeftRoundsItsLabelAndEndsOnce()
    {
        Engine.Reset();
        var bar = Rect("Bar", 0f);
        // At its full width of 300, the bar's expected width is 300 times the fraction of the
        // countdown still left.
        bar.sizeDelta = new Vector2(300f, 20f);
        var label = new GameObject("Label").AddComponent<Text>();
        var countdown = Set(new GameObject("Countdown").AddComponent<BarCountdownBehaviour>(), ("progressImage", bar), ("countLabel", label));
        int ended = 0;
        countdown.CountdownEnded += () => ended++;
        countdown.SetCountTime(10f);

        // The last frame drew 4.62 s left.
        Engine.Run(5.4f);
        // With 4.62 of 10 s left, 300 × 0.462 = 138.6, which falls inside the 138 to 139 range.
        Assert.InRange(bar.sizeDelta.x, 138f, 139f);
        Assert.Equal("5", label.text);

        // Six more seconds pass the 10 s mark. The end event must then have fired exactly once,
        // and the bar and label must stop at zero.
        Engine.Run(6f);
        Assert.Equal(1, ended);
        Assert.Equal(0f, bar.sizeDelta.x);
        Assert.Equal("0", label.text);

        // The countdown restarts on the same component. After 1 of 2 s, about half of the 300
        // width is expected, 152 to 153.
        countdown.SetCountTime(2f);
        Engine.Run(1f);
        Assert.InRange(bar.sizeDelta.x, 152f, 153f);
        Engine.Run(2f);
        // The second countdown has also run out, yet ended must still be 1, so its end raises no
        // second CountdownEnded.
        Assert.Equal(1, ended);
    }

    [Fact]
    public void BlinkTextPingPongsBetweenItsColours()
    {
        Engine.Reset();
        var text = new GameObject("Blink").AddComponent<Text>();
        Set(text.gameObject.AddComponent<BlinkTextColor>(), ("colorA", new Color(0f, 0f, 0f)), ("colorB", Color.white));

        // The fade runs from black to white, so red equals the blend fraction. It is 0.25 after
        // 0.25 s. After 1.25 s in all, the ping-pong has turned back at 1 s and fallen to 2 − 1.25
        // = 0.75.
        Engine.Run(0.25f);
        Assert.Equal(0.25f, text.color.r, 3);
        Engine.Run(1f);
        Assert.Equal(0.75f, text.color.r, 3);
    }

    [Fact]
    public void SwitchColoursFadeOnceFromTheStartColourToColorB()
    {
        Engine.Reset();
        var image = new GameObject("Image").AddComponent<Image>();
        var sprite = new GameObject("Sprite").AddComponent<SpriteRenderer>();
        image.color = sprite.color = Color.red;
        Set(image.gameObject.AddComponent<SwitchImageColor>(), ("colorChangeSpeed", 2f), ("colorB", new Color(0f, 0f, 1f)));
        Set(sprite.gameObject.AddComponent<SwitchSpriteColor>(), ("colorChangeSpeed", 2f), ("colorB", new Color(0f, 0f, 1f)));

        // With colorChangeSpeed 2, the fade from red to blue takes 0.5 s. After 0.25 s the image's
        // blue and the sprite's red are both halfway, at 0.5.
        Engine.Run(0.25f);
        Assert.Equal(0.5f, image.color.b, 3);
        Assert.Equal(0.5f, sprite.color.r, 3);

        Engine.Run(0.25f);
        Assert.Equal(new Color(0f, 0f, 1f), image.color);
        Assert.Equal(new Color(0f, 0f, 1f), sprite.color);
        // A colour set after the fade has finished must stay for another 0.5 s, which shows the
        // fade runs only once.
        image.color = sprite.color = Color.white;
        Engine.Run(0.5f);
        Assert.Equal(Color.white, image.color);
        Assert.Equal(Color.white, sprite.color);
    }

    [Fact]
    public void DisableAfterTimeHidesItsObjectAfterEachEnable()
    {
        Engine.Reset();
        var go = new GameObject("Flash");
        go.AddComponent<DisableAfterTime>();

        // The loop runs twice to check the timer restarts on each SetActive(true). The object
        // stays active through 17/60 s and is hidden by the next frame.
        for (int enable = 0; enable < 2; enable++)
        {
            go.SetActive(true);
            Engine.Run(17 / 60f);
            Assert.True(go.activeSelf);
            Engine.Frame();
            Assert.False(go.activeSelf);
        }
    }

    [Fact]
    public void SnapScrollViewEasesToTheNearestItemOrTheOneAskedForUnlessFlung()
    {
        Engine.Reset();
        var panel = Rect("Panel", 0f);
        // The items sit at x 0, 400 and 800 and the snap position is at 0. An item lines up when
        // the panel's x is minus that item's x.
        var items = new[] { Rect("Item0", 0f, panel), Rect("Item1", 400f, panel), Rect("Item2", 800f, panel) };
        var scrollRect = new GameObject("ScrollRect").AddComponent<ScrollRect>();
        var snap = Set(new GameObject("Snap").AddComponent<SnapScrollViewBehaviour>(), ("scrollPanel", panel), ("scrollRect", scrollRect), ("snapPosition", Rect("SnapPosition", 0f)));
        var focused = new List<string>();
        snap.ItemFocused += item => focused.Add(item.name);

        // The first frame focuses Item0, the first entry of the expected focus list.
        Engine.Frame();
        panel.anchoredPosition = new Vector2(-700f, 0f);
        // At a velocity of 300 the panel counts as flung and is left at −700.
        scrollRect.velocity = new Vector2(300f, 0f);
        snap.OnValueChange();
        Engine.Run(1f);
        Assert.Equal(-700f, panel.anchoredPosition.x);

        // At a velocity of 100 the panel eases to −800, because Item2 is 100 away while Item1 is
        // 300 away.
        scrollRect.velocity = new Vector2(100f, 0f);
        snap.OnValueChange();
        Engine.Run(2f);
        Assert.Equal(-800f, panel.anchoredPosition.x, 0);

        snap.MoveToItem(0);
        Engine.Run(3f);
        Assert.Equal(0f, panel.anchoredPosition.x, 0);
        // Item0 comes from the first frame, Item2 from the eased snap and Item0 from MoveToItem;
        // the flung stop at −700 adds no entry.
        Assert.Equal(new[] { "Item0", "Item2", "Item0" }, focused);
        Assert.Same(items[0].gameObject, snap.CurrentItem);

        // −350 is 50 from Item1's −400 and 350 from Item0's 0, so the panel must settle at −400
        // even though OnValueChange is not called.
        panel.anchoredPosition = new Vector2(-350f, 0f);
        Engine.Run(2f);
        Assert.Equal(-400f, panel.anchoredPosition.x, 0);
    }

    [Fact]
    public void ArmIsAttachedToTheSenseisHandWithTheSenseiRaisedToIt()
    {
        Play.Start();
        var sensei = Engine.Objects.First(go => go.name == "Sensei" && go.transform.parent == null).transform;
        var arm = new GameObject("Arm");
        arm.transform.position = new Vector3(2f, -3f, 0f);

        Singleton.GameManager.AttachCurrentArmToSensei(arm);

        // The hand is looked up under the root Sensei object by the path Sensei/Body/handMoveHere.
        // For an arm placed at (2, −3, 0), the sensei must end at (5, −1.5, 0).
        Assert.Same(sensei.Find("Sensei/Body/handMoveHere"), arm.transform.parent);
        Assert.Equal(new Vector3(5f, -1.5f, 0f), sensei.position);
    }

    [Fact]
    public void SoundHelperPlaysGroupsLoopsTheChewingAndFadesMusicOnce()
    {
        Play.Start();
        // Play.Start has already begun the chewing loop. Count matches only whole printed lines,
        // so each check needs the exact text.
        Assert.Equal(1, Play.Count("Sound: play CHEW in a loop"));
        Singleton.HeadController.StopChewwing();
        Assert.Equal(1, Play.Count("Sound: stop CHEW"));

        var gong = SoundHelper.PlaySFX("GONG");
        Assert.Equal("GONG", gong.clip.name);
        Assert.True(gong.isPlaying);
        SoundHelper.StopSFX();
        Assert.False(gong.isPlaying);

        SoundHelper.PlayMusic("DYNAMIC_MUSIC", 2f);
        var output = Play.Output.ToString();
        // LastIndexOf finds the latest "Sound: crossfade 0 s" line, which must come after the line
        // announcing the new music.
        Assert.True(output.IndexOf("Sound: music DYNAMIC_MUSIC with a 2 s crossfade") < output.LastIndexOf("Sound: crossfade 0 s"));
        Assert.Equal("DYNAMIC_MUSIC", SoundHelper.GetMusicName());
    }

    [Fact]
    public void DataCanBePrintedAndDeletedAndAdsComeEveryThirdTime()
    {
        var data = RuleTests.NewDataManager();
        Play.Capture();
        data.SetBestScore(7);
        data.SetFirstApplicationStart();

        data.PrintAllData();
        Assert.Equal(1, Play.Count("BEST_SCORE: 7"));
        Assert.Equal(1, Play.Count("SELECTED_CHARACTER: Chef"));

        // After deleting, the best score reads its default of 0 and the first-start flag reads
        // true again, the same as before SetFirstApplicationStart.
        data.DeleteAllData();
        Assert.Equal(0, data.GetBestScore());
        Assert.True(data.IsFirstApplicationStart());

        // Select is lazy, so each SetInt runs only when Assert.Equal enumerates, just before its
        // own IsItAdTime call. The four answers are therefore for 0, 1, 2 and 3 ads shown, and
        // true for 0 and 3 means an ad every third time.
        var adTimes = new[] { 0, 1, 2, 3 }.Select(shown =>
        {
            PlayerPrefs.SetInt("SHOWED_ADS", shown);
            return AdsHelper.IsItAdTime();
        });
        Assert.Equal(new[] { true, false, false, true }, adTimes);
    }

    [Fact]
    public void PrinterBackendsPrintEventsInsteadOfSendingThem()
    {
        Play.Capture();
        var parameters = new Dictionary<string, string> { { "HitAmount", "3" } };

        new FlurryPluginPrinter().LogEvent("PLAY_HIT", parameters);
        new FabricPluginPrinter().LogEvent("PLAY_HIT", parameters);

        Assert.Equal(2, Play.Count("PLAY_HIT: Key = HitAmount, Value = 3"));
        // Neither printer may print anything containing "Flurry" or "Answers", the prefixes the
        // game's own analytics lines carry in the other tests.
        Assert.DoesNotContain("Flurry", Play.Output.ToString());
        Assert.DoesNotContain("Answers", Play.Output.ToString());
    }
}
