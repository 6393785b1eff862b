/*
 * Each test begins with Play.Start, which resets GameManager's statics, forgets the plates already
 * served and captures console output. The test then drives the game through Host presses, taps and
 * waits, and through Play's helpers for plates and chops. Checks read the screen by object name
 * through Play.Find and Play.Text, count exact printed lines such as sounds, analytics events and
 * ad messages, and read saved values from PlayerPrefs. Several tests call Play.Start again partway
 * through to check a further case from a fresh game.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

/// <summary>
/// One test a job, each from a fresh start of the example's scene, then the rules behind them.
/// </summary>
public class JobTests
{
    [Fact]
    public void BootRecordsTheFirstStartAndShowsTheMenuWithTheDefaultCharacter()
    {
        Play.Start();

        var output = Play.Output.ToString();
        Assert.Contains("good sushi count: 1", output);
        Assert.Contains("Flurry: session started", output);
        Assert.Equal(1, Play.Count("Answers: event FIRST_APPLICATION_START"));
        Assert.Equal(1, Play.Count("Flurry: event APPLICATION_START"));
        // The text "event APPLICATION_START" does not occur inside "event
        // FIRST_APPLICATION_START", so this compares two separate events and requires the
        // first-start one to be printed first.
        Assert.True(output.IndexOf("FIRST_APPLICATION_START") < output.IndexOf("event APPLICATION_START"));
        Assert.Equal("LIGHT_MUSIC", SoundHelper.GetMusicName());
        // The first child of Characters must be the spawned clone of the selected character, which
        // is Chef by default.
        Assert.Equal("Chef(Clone)", Play.Find("Characters").transform.GetChild(0).name);
        Assert.Equal("0", Play.Text("BestScoreLabel"));
        Assert.Equal("0", Play.Text("MoneyLabel"));
        Assert.NotNull(Play.Find("PlayButton"));
    }

    [Fact]
    public void PlayServesTheTutorialPlateWhoseChopStartsTheGame()
    {
        Play.Start();
        Assert.True(Host.Press("PlayButton"));

        var plate = Play.NextPlate();
        // The tutorial plate is served at x = 8. A tap in the first 0.5 s, before ChopTime holds,
        // must not start a chop.
        Assert.Equal(8f, plate.transform.position.x);
        Assert.Equal("sushi", Play.Load(plate));
        Assert.Null(Play.Find("PlayButton"));
        Host.Tap();
        Host.Wait(0.5f);
        Assert.Equal(0, Play.Count("CHOP FINISHED"));

        // Only once ChopTime holds, with the plate between x 0 and 0.8, does the tap chop it.
        Play.Until(() => Singleton.GameManager.ChopTime);
        Assert.InRange(plate.transform.position.x, 0f, 0.8f);
        Host.Tap();
        Host.Wait(0.5f);

        // The tutorial chop scores 2: one for the hit and one as the first perfect chop's streak
        // bonus.
        Assert.Equal(2, Play.Score());
        Assert.Null(Play.Find("Tutorial"));
        Assert.Equal(1, Play.Count("Flurry: event PLAY_START GameAmount=1, CharacterName=Chef"));
    }

    [Fact]
    public void PerfectChopAddsTheStreakBonusAndAPlainChopOne()
    {
        Play.Start();
        Play.Tutorial();

        int score = Play.Score();
        // Chopping at 0 is perfect. It adds 1 for the hit plus a bonus of 2, the streak after the
        // tutorial's perfect chop, which the multiplier shows as +2.
        Play.ChopAt(Play.Next("sushi"), 0f);
        Assert.Equal(score + 3, Play.Score());
        Assert.Equal("+2", Play.Find("MultiplierText").GetComponent<TextMesh>().text);

        // A second tap while the chop still plays chops nothing.
        var plate = Play.Next("sushi");
        score = Play.Score();
        // A chop at x = 1 is not perfect, so only the hit's 1 is added.
        Play.ChopAt(plate, 1f, 0.15f);
        Host.Tap();
        Host.Wait(0.3f);
        Assert.Equal(score + 1, Play.Score());
        // Load returns null once no child is tagged sushi or bad_sushi, which shows the sushi has
        // left the plate.
        Assert.Null(Play.Load(plate));
        Assert.Equal(0, Play.Count("STOP GAME"));
    }

    [Fact]
    public void ChoppingBadSushiOrTheTableEndsTheGame()
    {
        Play.Start();
        Play.Tutorial();
        var plate = Play.Next("bad_sushi");
        // A chop at the centre on bad sushi removes it and stops the game at once.
        Play.ChopAt(plate, 0f);
        Assert.Null(Play.Load(plate));
        Assert.Equal(1, Play.Count("STOP GAME"));

        // A bad plate knocked by its rim ends the game as it leaves, the character not failed.
        Play.Start();
        Play.Tutorial();
        plate = Play.Next("bad_sushi");
        // Multiplying by the sign of the plate's starting x puts the chop at 2.7 on the side the
        // plate comes in from, before it reaches the centre.
        Play.ChopAt(plate, Math.Sign(plate.transform.position.x) * 2.7f);
        Play.Until(() => Play.Count("STOP GAME") == 1);
        Assert.False(Singleton.HeadController.CharacterFailed);

        Play.Start();
        Play.Tutorial();
        Play.NextPlate();
        // Tapping as soon as a plate is served lands the blow far from it, on the table, which
        // plays BAD_PUNCH and ends the game.
        Host.Tap();
        Host.Wait(0.3f);
        Assert.Equal(1, Play.Count("Sound: play BAD_PUNCH"));
        Assert.Equal(1, Play.Count("STOP GAME"));
    }

    [Fact]
    public void PlatesComeFromBothSidesWithBothSushiAtTheirLevelsSpeedsAndTheLastLevelsBeyond()
    {
        Play.Start();
        Play.Tutorial();

        var sides = new HashSet<int>();
        var loads = new HashSet<string>();
        for (int level = 1; level <= 5; level++)
        {
            var plate = Play.NextPlate();
            // The n-th plate after the tutorial must move within level n's speed range, and plates
            // past the third within level 3's.
            var speed = Host.Data.GetLevel(Math.Min(level, 3));
            Assert.InRange(Math.Abs(plate.GetComponent<Rigidbody2D>().velocity.x), speed.minimumSpeed, speed.maximumSpeed);
            sides.Add(Math.Sign(plate.GetComponent<Rigidbody2D>().velocity.x));
            loads.Add(Play.Load(plate));
            // Good sushi is chopped at x = 1 to keep the game going, while bad sushi is let
            // through.
            if (Play.Load(plate) == "sushi") Play.ChopAt(plate, 1f);
        }

        // Across these five plates, both directions and both loads must appear.
        Assert.Equal(new HashSet<int> { -1, 1 }, sides);
        Assert.Equal(new HashSet<string> { "sushi", "bad_sushi" }, loads);
    }

    [Fact]
    public void BadSushiLetThroughScoresAndAKnockedGoodOneEndsTheGameInItsColours()
    {
        Play.Start();
        Play.Tutorial();

        Play.Next("bad_sushi");
        int score = Play.Score();
        // Letting the bad sushi pass must add exactly one point; Until fails the test if this does
        // not happen within 30 s.
        Play.Until(() => Play.Score() == score + 1);

        var plate = Play.Next("sushi");
        // The chop at 2.7 on the entry side knocks the plate and plays PLATE, but STOP GAME may
        // only come later.
        Play.ChopAt(plate, Math.Sign(plate.transform.position.x) * 2.7f);
        Assert.Equal(1, Play.Count("Sound: play PLATE"));
        Assert.Equal(0, Play.Count("STOP GAME"));
        Play.Until(() => Play.Count("STOP GAME") == 1);

        Assert.NotNull(Play.Find("Dirt"));
        var sushi = plate.GetComponent<BrickController>().sushiController;
        // The dirt pieces must take the knocked sushi's own colours, with colours 1 and 3 checked
        // here.
        Assert.Equal(sushi.sushiColor1, Play.Find("Dirt1").GetComponent<SpriteRenderer>().color);
        Assert.Equal(sushi.sushiColor3, Play.Find("Dirt3").GetComponent<SpriteRenderer>().color);
    }

    [Fact]
    public void GameEndSavesTheStatsAndShowsTheSummaryTwoSecondsLater()
    {
        Play.Start();
        Play.Tutorial();
        Play.ChopAt(Play.Next("sushi"), 0f);
        Play.Next("sushi");
        Play.Until(() => Play.Count("STOP GAME") == 1);
        int score = Play.Score();

        // The summary must still be absent 1.9 s after STOP GAME and present by 2.1 s.
        Host.Wait(1.9f);
        Assert.Null(Play.Find("EndButtonLayout"));
        Host.Wait(0.2f);
        Assert.NotNull(Play.Find("ContinueButton"));
        Assert.Equal(1, Play.Count("Sound: play BEST"));
        // Money and best score both equal this game's score, since a fresh start has nothing saved
        // before it.
        Assert.Equal(score.ToString(), Play.Text("MoneyLabel"));
        Assert.Equal(score.ToString(), Play.Text("BestScoreLabel"));
        Assert.Equal("NEW", Play.Text("SummaryNewCharacterBadge"));

        // Every hit scores one; the two perfect chops add a bonus of one and two.
        Assert.Equal(1, Play.Count(string.Format("Flurry: event PLAY_END PointsObtained={0}, ExcelenteAmount=2, HitAmount={1}", score, score - 3)));
        // The saved totals must describe this single game: hits are score − 3, the perfect-chop
        // streak is 2 and the game count is 1.
        foreach (var (key, value) in new[] { ("BEST_SCORE", score), ("TOTAL_SCORE", score), ("MONEY", score), ("TOTAL_HIT", score - 3), ("TOTAL_EXCELENTE", 2), ("EXCELENTE_STREAK", 2), ("GAME_COUNT", 1) })
        {
            Assert.Equal(value, PlayerPrefs.GetInt(key));
        }
        // A default of −1 makes a missing TOTAL_TIME fail the check instead of reading as 0.
        Assert.True(PlayerPrefs.GetFloat("TOTAL_TIME", -1f) >= 0f);

        // A bad sushi leaving after a table chop has ended the game changes nothing.
        Play.Start();
        Play.Tutorial();
        var plate = Play.Next("bad_sushi");
        // The tap comes while the bad plate is still far off, so it hits the table and ends the
        // game.
        Host.Tap();
        score = Play.Score();
        // The test waits until the plate is more than 6 past the centre in its direction of
        // travel, then 10 s more, so it has surely left.
        Play.Until(() => plate.transform.position.x * Math.Sign(plate.GetComponent<Rigidbody2D>().velocity.x) > 6f);
        Host.Wait(10f);
        Assert.Equal(1, Play.Count("STOP GAME"));
        Assert.Equal(score, Play.Score());
        Assert.Equal(score, PlayerPrefs.GetInt("MONEY"));

        // A chop landing just after a good sushi has left ends the game once.
        Play.Start();
        Play.Tutorial();
        plate = Play.Next("sushi");
        // The tap is timed for x = 3 on the side the plate moves toward, and 3 s are then waited
        // for the outcome to settle.
        Play.ChopAt(plate, Math.Sign(plate.GetComponent<Rigidbody2D>().velocity.x) * 3f, 3f);
        Assert.Equal(1, Play.Count("STOP GAME"));
        // The money saved equals the score and not twice it.
        Assert.Equal(Play.Score(), PlayerPrefs.GetInt("MONEY"));
    }

    [Fact]
    public void ContinueAfterAFinishedAdCountsDownAndKeepsTheScoreOnceWithoutPayingItAgain()
    {
        Play.Start();
        Play.Tutorial();
        Play.Next("sushi");
        // Letting a good sushi pass ends the game; Until then waits for the summary's Continue
        // button.
        Play.Until(() => Play.Find("ContinueButton") != null);
        int score = Play.Score();

        Assert.True(Host.Press("ContinueButton"));
        var counts = new List<int>();
        // The handler is added after the press and still receives 3, so the first countdown step
        // is raised after Press returns.
        Singleton.GameManager.StartCountdown += counts.Add;
        Host.Wait(2.9f);
        // The steps come one a second: 3, 2 and 1 within 2.9 s, then 0 by 3.1 s, and the score is
        // kept rather than reset.
        Assert.Equal(new[] { 3, 2, 1 }, counts);
        Assert.Equal(score, Play.Score());
        Host.Wait(0.2f);
        Assert.Equal(new[] { 3, 2, 1, 0 }, counts);

        Play.NextPlate();
        // Tapping at once hits the table and ends the continued game.
        Host.Tap();
        Play.Until(() => Play.Find("EndButtonLayout") != null);
        Assert.NotNull(Play.Find("ReplayButton"));
        // Continue is offered only once a game: the second summary shows Replay but no Continue.
        Assert.Null(Play.Find("ContinueButton"));
        Assert.Equal(1, Play.Count(string.Format("Flurry: event PLAY_END PointsObtained={0}, ExcelenteAmount=0, HitAmount=0", score)));
        // PLAY_END reports the kept score with no new hits, and MONEY equals the score, so the
        // continued score is not paid out a second time.
        Assert.Equal(score, PlayerPrefs.GetInt("MONEY"));
    }

    [Fact]
    public void ContinueWithoutAFinishedAdSaysWhyAndTheBarRunningOutOffersReplay()
    {
        Play.Start();
        Play.Tutorial();
        Play.Next("sushi");
        Play.Until(() => Play.Find("ContinueButton") != null);
        // With the ad reported as skipped, the popup says only replay is possible and Replay is
        // shown at once.
        Advertisement.Result = ShowResult.Skipped;
        Assert.True(Host.Press("ContinueButton"));
        Assert.Equal("Sorry! No ads available. You can only replay.", Play.Text("InfoText"));
        Assert.NotNull(Play.Find("ReplayButton"));

        Play.Start();
        Play.Tutorial();
        Play.Next("sushi");
        Play.Until(() => Play.Find("ContinueButton") != null);
        // With no ad ready, Replay stays hidden until the bar runs out within 5 s, and Continue is
        // then gone.
        Advertisement.Ready = false;
        Assert.True(Host.Press("ContinueButton"));
        Assert.Equal("Sorry! No ads available. Check your internet connection.", Play.Text("InfoText"));
        Assert.Null(Play.Find("ReplayButton"));
        Host.Wait(5f);
        Assert.NotNull(Play.Find("ReplayButton"));
        Assert.Null(Play.Find("ContinueButton"));
    }

    [Fact]
    public void ReplayGoesStraightToTheTutorialAfterAnInterstitialWhenOneIsDue()
    {
        Play.Start();
        for (int round = 0; round < 2; round++)
        {
            // The first round starts from the menu. After Replay the game goes straight to the
            // tutorial, so only its chop is needed.
            if (round == 0) Play.Tutorial(); else Play.ChopTutorial();
            Play.Next("sushi");
            Play.Until(() => Play.Find("ReplayButton") != null);
            // A large TOTAL_TIME set just before the second Replay makes an interstitial due, so
            // the ad lines appear only in round 1.
            if (round == 1) PlayerPrefs.SetFloat("TOTAL_TIME", 1000f);

            Assert.True(Host.Press("ReplayButton"));
            Assert.Equal(round, Play.Count("Ads: video is ready"));
            Assert.Equal(round, Play.Count("Ads: show video: Finished"));
            Host.Wait(0.1f);
            // 0.1 s after Replay a sushi plate must already be served, the menu's Play button must
            // be hidden, and the best score label must show the saved best.
            Assert.Equal("sushi", Play.Load(Play.NextPlate()));
            Assert.Null(Play.Find("PlayButton"));
            Assert.Equal(PlayerPrefs.GetInt("BEST_SCORE").ToString(), Play.Text("BestScoreLabel"));
        }
    }

    [Fact]
    public void CharacterWindowMovesTheRowUnlocksWithMoneyAndSelects()
    {
        Play.Start();
        // 30 money covers Ninja's cost of 20 and leaves 10, the amount checked after unlocking.
        Singleton.DataManager.AddMoney(30);
        Assert.True(Host.Press("MainOpenCharacterButton"));
        var row = Play.Find("Characters").transform;
        Assert.Equal(3, row.childCount);
        // The Box child is active on the locked third character but not on the first. Prev is
        // disabled at the start of the row, and Next is disabled at its end after two presses.
        Assert.False(row.GetChild(0).Find("Body/Box").gameObject.activeSelf);
        Assert.True(row.GetChild(2).Find("Body/Box").gameObject.activeSelf);
        Assert.False(Play.Pressable("PrevCharacterButton"));

        Assert.True(Host.Press("NextCharacterButton"));
        Assert.True(Host.Press("NextCharacterButton"));
        Host.Wait(1f);
        // After 1 s the row must have slid to between −11.3 and −11.2.
        Assert.InRange(row.position.x, -11.3f, -11.2f);
        Assert.Equal("Ninja", Play.Text("CharacterName"));
        Assert.Equal("20", Play.Text("CharacterCost"));
        Assert.Equal("UNLOCK", Play.Text("SelectCharacterLabel"));
        Assert.False(Play.Pressable("NextCharacterButton"));

        Assert.True(Host.Press("SelectCharacterButton"));
        Assert.Equal("10", Play.Text("MoneyLabel"));
        // Unlocking must turn on the Animator of the third character's Box.
        Assert.True(row.GetChild(2).Find("Body/Box").GetComponent<Animator>().enabled);
        Assert.Equal(1, Play.Count("Flurry: event CHARACTER_UNLOCKED CharacterName=Ninja"));

        // A second press on the now unlocked character selects it and saves its name. The menu's
        // Play button shows again, with the row rebuilt with Ninja first.
        Assert.True(Host.Press("SelectCharacterButton"));
        Assert.Equal(1, Play.Count("Flurry: event CHARACTER_SELECTED CharacterName=Ninja"));
        Assert.Equal("Ninja", PlayerPrefs.GetString("SELECTED_CHARACTER"));
        Assert.NotNull(Play.Find("PlayButton"));
        Assert.Equal("Ninja(Clone)", row.GetChild(0).name);
    }

    [Fact]
    public void CharacterWindowFromTheSummaryRefusesWhatMoneyCannotBuyAndClosesBackToIt()
    {
        Play.Start();
        Play.Tutorial();
        Play.Next("sushi");
        Play.Until(() => Play.Find("SummaryOpenCharacterButton") != null);
        Assert.True(Host.Press("SummaryOpenCharacterButton"));
        Assert.True(Host.Press("NextCharacterButton"));
        Assert.True(Host.Press("NextCharacterButton"));

        // The money from this short game is under Ninja's 20. Select must therefore be disabled,
        // its label red, and the description box in that character's boxColor.
        Assert.True(PlayerPrefs.GetInt("MONEY") < 20);
        Assert.False(Play.Pressable("SelectCharacterButton"));
        Assert.Equal(Color.red, Play.Find("SelectCharacterLabel").GetComponent<UnityEngine.UI.Text>().color);
        Assert.Equal(Host.Data.CharacterData[2].boxColor, Play.Find("DescriptionBox").GetComponent<UnityEngine.UI.Image>().color);
        // Replay is hidden while the window is open and must show again once it closes.
        Assert.Null(Play.Find("ReplayButton"));

        Assert.True(Host.Press("CloseCharacterButton"));
        Assert.Equal(1, Play.Count("Flurry: event END_CHARACTER_BACK"));
        Assert.NotNull(Play.Find("ReplayButton"));
    }

    [Fact]
    public void InfoPopupShowsItsMessageUntilClosed()
    {
        Play.Start();

        // ShowInfoPopup puts the message in InfoText. After the close press, Find, which sees only
        // active objects, must no longer return the popup.
        Singleton.UIManager.ShowInfoPopup("Hello");
        Assert.Equal("Hello", Play.Text("InfoText"));
        Assert.True(Host.Press("ClosePopupButton"));
        Assert.Null(Play.Find("InfoPopup"));
    }

    [Fact]
    public void MultiplierTakesTheColourOfItsStreakStep()
    {
        Play.Start();
        Play.Tutorial();
        // This reads UIManager's non-public colour table by reflection, giving the expected
        // colours.
        var colors = (Color[])typeof(UIManager).GetField("multiplierColors", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Singleton.UIManager);

        // The first colour is taken right after the tutorial's chop, at streak 1.
        var seen = new List<Color> { Play.Find("MultiplierBack").GetComponent<SpriteRenderer>().color };
        for (int streak = 2; streak <= 6; streak++)
        {
            Play.ChopAt(Play.Next("sushi"), 0f);
            Assert.Equal("+" + streak, Play.Find("MultiplierText").GetComponent<TextMesh>().text);
            seen.Add(Play.Find("MultiplierBack").GetComponent<SpriteRenderer>().color);
        }

        // Streaks 1 to 3 must use the first colour, 4 and 5 the second, and 6 the third.
        Assert.Equal(new[] { colors[0], colors[0], colors[0], colors[1], colors[1], colors[2] }, seen);
    }
}
