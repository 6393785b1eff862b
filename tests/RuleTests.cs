/*
 * Xunit facts check the rules of a save-data manager, a sushi serving machine and an analytics
 * manager without a scene. The data and serving facts begin with Engine.Reset, directly or through
 * NewDataManager, so saved PlayerPrefs and registered resources from one fact do not carry into
 * the next. Each fact drives public methods and asserts on return values, stored PlayerPrefs keys
 * or captured log text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is global, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The rules the jobs rest on that need no scene: saved data, the sushi draw, the analytics fan-out.
/// </summary>
public class RuleTests
{
    /// <summary>
    /// Builds a fresh manager with two characters: the default Chef and a Samurai costing 50.
    /// Interstitial gaps are set between 10 and 20 seconds.
    /// </summary>
    internal static DataManager NewDataManager()
    {
        Engine.Reset();
        var dataManager = new GameObject("DataManager").AddComponent<DataManager>();
        dataManager.GameData = new GameData
        {
            CharacterData = new List<CharacterData>
            {
                new CharacterData { name = "Chef", IsDefaultCharacter = true },
                new CharacterData { name = "Samurai", moneyToUnlock = 50 },
            },
            InterstitialMinimumTime = 10f,
            InterstitialMaximumTime = 20f,
        };
        return dataManager;
    }

    [Fact]
    public void BestScoreAndStreakOnlyRise()
    {
        var data = NewDataManager();

        // Lower values passed after a higher one are ignored, so the stored best stays at 5 and
        // the streak stays at 4.
        data.SetBestScore(5);
        data.SetBestScore(3);
        data.SetExcelenteStreak(4);
        data.SetExcelenteStreak(2);
        Assert.Equal(5, data.GetBestScore());
        Assert.Equal(4, data.GetExcelenteStreak());

        data.SetBestScore(7);
        data.SetExcelenteStreak(6);
        Assert.Equal(7, data.GetBestScore());
        Assert.Equal(6, data.GetExcelenteStreak());
    }

    [Fact]
    public void MoneyAddsAndRemoves()
    {
        var data = NewDataManager();

        data.AddMoney(80);
        data.RemoveMoney(30);

        Assert.Equal(50, data.GetMoney());
    }

    [Fact]
    public void LockedCharacterIsUnlockableWithEnoughMoneyUntilItsFirstChoice()
    {
        var data = NewDataManager();
        // Reading the selection first stores the default character as chosen, which leaves only
        // Samurai locked.
        data.GetSelectedCharacter();
        data.AddMoney(49);

        // A count of -1 marks a character never chosen, and 49 is below Samurai's price of 50.
        Assert.Equal(-1, data.GetCharacterChosenCount("Samurai"));
        Assert.False(data.IsAnyCharacterUnlockable());

        // One more coin brings the total to exactly 50, which is enough to unlock.
        data.AddMoney(1);
        Assert.True(data.IsAnyCharacterUnlockable());

        // The first choice moves the count from -1 to 0, so the character no longer counts as
        // unlockable.
        data.AddCharacterChosenCount("Samurai");
        Assert.Equal(0, data.GetCharacterChosenCount("Samurai"));
        Assert.False(data.IsAnyCharacterUnlockable());
    }

    [Fact]
    public void DefaultCharacterIsStoredOnFirstReadAndReplacesAnUnknownName()
    {
        var data = NewDataManager();

        Assert.Equal("Chef", data.GetSelectedCharacterName());
        Assert.Equal("Chef", PlayerPrefs.GetString("SELECTED_CHARACTER"));
        Assert.Equal(0, data.GetCharacterChosenCount("Chef"));

        // An unknown name is replaced by the default on the next read, and the saved key is
        // rewritten.
        data.SetSelectedCharacter("Gone");
        Assert.Equal("Chef", data.GetSelectedCharacter().name);
        Assert.Equal("Chef", PlayerPrefs.GetString("SELECTED_CHARACTER"));
    }

    [Fact]
    public void InterstitialMarkOncePassedMovesOneGapPastThePlayTime()
    {
        var data = NewDataManager();

        // Five seconds of play time is still below the first mark.
        data.AddTotalTime(5f);
        Assert.False(data.ShouldShowInterstitial());

        // At 105 seconds the mark is passed and moves to 105 plus a gap of 10 to 20, giving 115 to
        // 125. An immediate second check is false.
        data.AddTotalTime(100f);
        Assert.True(data.ShouldShowInterstitial());
        Assert.InRange(PlayerPrefs.GetFloat("ADS_TIME"), 115f, 125f);
        Assert.False(data.ShouldShowInterstitial());
    }

    [Fact]
    public void ServingMachineGivesGoodSushiFirstAndNeverAFourthBadInARow()
    {
        Engine.Reset();
        GameObject good = null, bad = null;
        Engine.Assets(() =>
        {
            good = new GameObject("Nigiri");
            bad = new GameObject("Fugu");
        });
        Resources.Add("Prefabs/sushi/good", good);
        Resources.Add("Prefabs/sushi/bad", bad);
        var machine = new SushiServingMachine();

        // Passing true forces a good sushi.
        Assert.Same(good, machine.GetSushi(true));

        // Over 1000 draws, a run of three bad sushi appears but a fourth bad one in a row never
        // does.
        var draws = string.Concat(Enumerable.Range(0, 1000).Select(i => machine.GetSushi() == bad ? "B" : "G"));
        Assert.Contains("BBB", draws);
        Assert.DoesNotContain("BBBB", draws);
    }

    [Fact]
    public void AnalyticsSendNothingBeforeInitializeThenPlainEventsToBothAndTimedOnesToFlurry()
    {
        Play.Capture();
        var bi = new BIManager();

        // Before Initialize, events write nothing.
        bi.LogEvent(BIManager.MAIN_MENU.MENU_PLAY);
        Assert.Equal("", Play.Output.ToString());

        bi.Initialize();
        bi.LogEvent(BIManager.MAIN_MENU.MENU_PLAY);
        bi.StartEvent(BIManager.TIME_EVENT.PLAY_DURATION);
        Assert.Equal(1, Play.Count("Flurry: event MENU_PLAY"));
        Assert.Equal(1, Play.Count("Answers: event MENU_PLAY"));
        Assert.Equal(1, Play.Count("Flurry: timed event PLAY_DURATION"));
        // Timed events reach Flurry only.
        Assert.DoesNotContain("Answers: event PLAY_DURATION", Play.Output.ToString());

        // A second Initialize does not double sends, because each event is still counted once.
        bi.Initialize();
        bi.LogEvent(BIManager.APPLICATION.PLAY_HIT, "HitAmount", "3");
        Assert.Equal(1, Play.Count("Flurry: event PLAY_HIT HitAmount=3"));
        Assert.Equal(1, Play.Count("Answers: event PLAY_HIT HitAmount=3"));
    }
}
