using System;
using System.Collections.Generic;
using UnityEngine;

public class DataManager : MonoBehaviour
{
    [Header("===================")]
    [Header("GAME DESIGN SECTION")]
    [Header("===================")]
    [SerializeField]
    private bool showLevelDataLog = false;
    [Tooltip("Drop Gamedesign/DefaultGameData.asset into Game Data field or use your own")]
    public GameData GameData;

    public bool ShowLevelDataLog { get { return showLevelDataLog; } }

    private void Awake()
    {
        // Other code reaches this instance through Singleton. If a second instance wakes, it
        // replaces the first.
        Singleton.DataManager = this;
    }

    /// <summary>
    /// Deletes all player prefs
    /// </summary>
    public void DeleteAllData()
    {
        // This also clears the ad threshold, the unlock counts and the first-start flag.
        PlayerPrefs.DeleteAll();
        Debug.Log("ALL DATA DELETED");
    }

    public void PrintAllData()
    {
        Debug.Log(String.Format("BEST_SCORE: {0}", PlayerPrefs.GetInt("BEST_SCORE", 0)));
        Debug.Log(String.Format("TOTAL_SCORE: {0}", PlayerPrefs.GetInt("TOTAL_SCORE", 0)));
        Debug.Log(String.Format("TOTAL_HIT: {0}", PlayerPrefs.GetInt("TOTAL_HIT", 0)));
        Debug.Log(String.Format("TOTAL_EXCELENTE: {0}", PlayerPrefs.GetInt("TOTAL_EXCELENTE", 0)));
        Debug.Log(String.Format("EXCELENTE_STREAK: {0}", PlayerPrefs.GetInt("EXCELENTE_STREAK", 0)));
        Debug.Log(String.Format("GAME_COUNT: {0}", PlayerPrefs.GetInt("GAME_COUNT", 0)));
        Debug.Log(String.Format("TOTAL_TIME: {0}", PlayerPrefs.GetFloat("TOTAL_TIME", 0)));
        // The stored value is read with a fallback from GetSelectedCharacterName. That call is
        // evaluated first and may write a default selection before the key is read.
        Debug.Log(String.Format("SELECTED_CHARACTER: {0}", PlayerPrefs.GetString("SELECTED_CHARACTER", GetSelectedCharacterName())));
    }

    /// <summary>
    /// Gets the best score
    /// </summary>
    /// <returns>The best score</returns>
    public int GetBestScore()
    {
        return PlayerPrefs.GetInt("BEST_SCORE", 0);
    }

    /// <summary>
    /// Updates the best score if it is bigger than current
    /// </summary>
    /// <param name="bestScore">The new score to evaulate if it is bigger than current</param>
    public void SetBestScore(int bestScore)
    {
        var oldBestScore = GetBestScore();

        // Only a strictly larger score is stored, so the best score never goes down.
        if (oldBestScore < bestScore)
        {
            PlayerPrefs.SetInt("BEST_SCORE", bestScore);
        }
    }

    public int GetTotalScore()
    {
        return PlayerPrefs.GetInt("TOTAL_SCORE", 0);
    }

    private void SetTotalScore(int totalScore)
    {
        PlayerPrefs.SetInt("TOTAL_SCORE", totalScore);
    }

    public bool IsFirstApplicationStart()
    {
        // A missing key reads as 0, so a fresh install or a call to DeleteAllData counts as a
        // first start.
        return PlayerPrefs.GetInt("FIRST_APPLICATION_STARTED", 0) == 0;
    }

    public void SetFirstApplicationStart()
    {
        PlayerPrefs.SetInt("FIRST_APPLICATION_STARTED", 1);
    }

    public void AddTotalScore(int addTotalScore)
    {
        var totalScore = GetTotalScore();
        totalScore += addTotalScore;
        SetTotalScore(totalScore);
    }

    ////////////////////////
    // CHARACTER
    ////////////////////////

    /// <summary>
    /// Gets the character that has been chosen
    /// </summary>
    /// <returns>The character that has been chosen</returns>
    public CharacterData GetSelectedCharacter()
    {
        // An empty name means nothing has been selected yet. In that case the default character is
        // stored as selected and its unlock count is set to 0.
        string selectedCharacterName = PlayerPrefs.GetString("SELECTED_CHARACTER", string.Empty);
        if (selectedCharacterName == string.Empty)
        {
            Debug.Log("SET DEFAULT UNLOCKED CHARACTER");
            selectedCharacterName = SetDefaultUnlockedCharacter().name;
        }

        CharacterData data = GetCharacter(selectedCharacterName);
        // A stored name that no longer matches any entry in GameData falls back to the default
        // character, which also overwrites the stored selection.
        if (data == null)
        {
            data = SetDefaultUnlockedCharacter();
        }

        return data;
    }

    // Get char name from chosen char
    public string GetSelectedCharacterName ()
    {
        return GetSelectedCharacter().name;
    }
    /// <summary>
    /// Sets the selected character
    /// </summary>
    /// <param name="characterName">The character that has been chosen by the player</param>
    public void SetSelectedCharacter(string characterName)
    {
        PlayerPrefs.SetString("SELECTED_CHARACTER", characterName);
    }

    /// <summary>
    /// Sets the selected character to the default unlocked one
    /// </summary>
    /// <returns>The default character</returns>
    private CharacterData SetDefaultUnlockedCharacter()
    {
        // Find returns null when no entry is flagged as default, and the next line would then
        // fail. GameData must contain a default character.
        CharacterData defaultCharacter = GameData.CharacterData.Find(x => x.IsDefaultCharacter == true);
        PlayerPrefs.SetString("SELECTED_CHARACTER", defaultCharacter.name);
        // Writing 0 marks the default character as unlocked. Any count it already had is reset.
        SetCharacterChosenCount(defaultCharacter.name, 0);
        return defaultCharacter;
    }

    /// <summary>
    /// Retrieves a character given its name
    /// </summary>
    /// <param name="characterName">The name of the character</param>
    /// <returns>The character with the specified name</returns>
    public CharacterData GetCharacter(string characterName)
    {
        return GameData.CharacterData.Find(x => x.name == characterName);
    }

    /// <summary>
    /// Gets the number of matches played
    /// </summary>
    /// <returns>The number of played matches</returns>
    public int GetGameCount()
    {
        return PlayerPrefs.GetInt("GAME_COUNT", 0);
    }

    /// <summary>
    /// Adds one game to the games played count
    /// </summary>
    /// <returns>The number of played matches</returns>
    public int AddGameCount()
    {
        var gameCount = GetGameCount();
        gameCount++;
        SetGameCount(gameCount);
        return gameCount;
    }

    private void SetGameCount(int gameCount)
    {
        PlayerPrefs.SetInt("GAME_COUNT", gameCount);
    }

    /// <summary>
    /// Gets the number of hits between characters
    /// </summary>
    /// <returns>The total hit value</returns>
    public int GetTotalHit()
    {
        return PlayerPrefs.GetInt("TOTAL_HIT", 0);
    }

    private void SetTotalHit(int totalHit)
    {
        PlayerPrefs.SetInt("TOTAL_HIT", totalHit);
    }

    /// <summary>
    /// Adds hits to the total hit count
    /// </summary>
    /// <param name="hitCount">The number of hits to be added</param>
    public void AddTotalHit(int hitCount)
    {
        var totalHit = GetTotalHit();
        totalHit += hitCount;
        SetTotalHit(totalHit);
    }

    /// <summary>
    /// Gets the value of the money wallet
    /// </summary>
    /// <returns>The money on wallet</returns>
    public int GetMoney()
    {
        return PlayerPrefs.GetInt("MONEY", 0);
    }

    private void SetMoney(int money)
    {
        PlayerPrefs.SetInt("MONEY", money);
    }

    /// <summary>
    /// Adds money to the wallet
    /// </summary>
    /// <param name="money">The money to be added</param>
    public void AddMoney(int money)
    {
        var tmpMoney = GetMoney();
        // Integer addition here is unchecked, so a very large total would wrap around.
        tmpMoney += money;
        SetMoney(tmpMoney);
    }

    /// <summary>
    /// Removes money from the wallet
    /// </summary>
    /// <param name="money">The money to be removed</param>
    public void RemoveMoney(int money)
    {
        // Removing is adding the negated amount. Nothing here checks the balance, so the wallet
        // can go below zero.
        money *= -1;
        AddMoney(money);
    }

    /// <summary>
    /// Gets the total of excelente attacks registered
    /// </summary>
    /// <returns>The total amount of excelentes</returns>
    public int GetTotalExcelente()
    {
        return PlayerPrefs.GetInt("TOTAL_EXCELENTE", 0);
    }

    private void SetTotalExcelente(int totalExcelente)
    {
        PlayerPrefs.SetInt("TOTAL_EXCELENTE", totalExcelente);
    }


    /// <summary>
    /// Adds excelente attacks to the total count
    /// </summary>
    /// <param name="excelenteCount">The number of excelente attacks to be added</param>
    public void AddTotalExcelente(int excelenteCount)
    {
        var totalExcelente = GetTotalExcelente();
        totalExcelente += excelenteCount;
        SetTotalExcelente(totalExcelente);
    }

    /// <summary>
    /// Gets the best excelente streak value
    /// </summary>
    /// <returns>The best excelente streak value</returns>
    public int GetExcelenteStreak()
    {
        return PlayerPrefs.GetInt("EXCELENTE_STREAK", 0);
    }

    /// <summary>
    /// Updates the excelente streak if it is bigger than current one
    /// </summary>
    /// <param name="excelenteStreak">The new value to evaluate if it is bigger or not</param>
    public void SetExcelenteStreak(int excelenteStreak)
    {
        var oldExcelenteStreak = GetExcelenteStreak();

        // Like the best score, the streak only ever rises.
        if (oldExcelenteStreak < excelenteStreak)
        {
            PlayerPrefs.SetInt("EXCELENTE_STREAK", excelenteStreak);
        }
    }

    /// <summary>
    /// Gets the total game time played
    /// </summary>
    public float GetTotalTime()
    {
        return PlayerPrefs.GetFloat("TOTAL_TIME", 0);
    }

    private void SetTotalTime(float totalTime)
    {
        PlayerPrefs.SetFloat("TOTAL_TIME", totalTime);
    }

    /// <summary>
    /// Adds seconds to the total game time played
    /// </summary>
    /// <param name="seconds">The seconds to be added</param>
    public void AddTotalTime(float seconds)
    {
        var totalTime = GetTotalTime();
        totalTime += seconds;
        SetTotalTime(totalTime);
    }

    /// <summary>
    /// Gets the selected times the target character has been played
    /// </summary>
    /// <param name="characterName">The character name</param>
    /// <returns>The number of times the character has played</returns>
    public int GetCharacterChosenCount(string characterName)
    {
        // The -1 default marks a character as locked, and any value of 0 or more means unlocked.
        // SetDefaultUnlockedCharacter writes 0, and IsAnyCharacterUnlockable tests for exactly -1,
        // so the counter doubles as the unlock flag.
        return PlayerPrefs.GetInt("CHARACTER_CHOSEN:" + characterName, -1);
    }

    public int GetCharacterChosenCountByIndex (int characterIndex)
    {
        // Maps the list index to a name, because chosen counts are keyed by character name.
        string characterName = GetCharacterName(characterIndex);
        return GetCharacterChosenCount(characterName);
    }

    private void SetCharacterChosenCount(string characterName, int characterChosenCount)
    {
        PlayerPrefs.SetInt("CHARACTER_CHOSEN:" + characterName, characterChosenCount);
    }

    /// <summary>
    /// Adds one to the selected times the target character has been played
    /// </summary>
    /// <param name="characterName">The character name</param>
    public void AddCharacterChosenCount(string characterName)
    {
        var gameChoseCounter = GetCharacterChosenCount(characterName);
        // A locked character starts at -1, so its first increment gives 0, which also flips it to
        // unlocked.
        gameChoseCounter++;
        SetCharacterChosenCount(characterName, gameChoseCounter);
    }

    #region JALBETIX-SPECIFIC

    private float GetInterstitialTimeForAd()
    {
        var timeValue = PlayerPrefs.GetFloat("ADS_TIME", 0);

        // Zero is treated as "not yet drawn", so the first call picks a random threshold and
        // stores it. A random draw of exactly 0 would be redrawn on the next call.
        if (timeValue == 0)
        {
            timeValue = GetInterstitialRandomTime();
            SetInterstitialTimeForAd(timeValue);
        }

        return timeValue;
    }

    private void SetInterstitialTimeForAd(float time)
    {
        PlayerPrefs.SetFloat("ADS_TIME", time);
    }

    private float GetInterstitialRandomTime()
    {
        // The float overload of Random.Range returns a value between the minimum and maximum from
        // GameData, both inclusive.
        return UnityEngine.Random.Range(GameData.InterstitialMinimumTime, GameData.InterstitialMaximumTime);
    }

    /// <summary>
    /// Checks if interstitial ad time has been got or not
    /// </summary>
    /// <returns>TRUE if a new random time is needed</returns>
    public bool ShouldShowInterstitial()
    {
        var totalTime = GetTotalTime();
        Debug.Log(totalTime);
        Debug.Log(GetInterstitialTimeForAd());
        // The stored ad time is an absolute mark on the total play time, not an interval. Once
        // play time passes it, the next mark is set one random gap later: with 130 seconds played
        // and a gap of 90, the next ad is due after 220 seconds.
        if (totalTime > GetInterstitialTimeForAd())
        {
            SetInterstitialTimeForAd(totalTime + GetInterstitialRandomTime());
            return true;
        }

        return false;
    }

    #endregion

    // INCLUDE YOUR GETTERS BELOW
    public float GetContinueCount()
    {
        return GameData.ContinueCount;
    }

    public float GetExcelenteDistance()
    {
        return GameData.ExcelenteDistance;
    }

    public List<CharacterData> GetCharactersData()
    {
        return GameData.CharacterData;
    }

    public int GetCharactersCount()
    {
        return GameData.CharacterData.Count;
    }

    public bool CheckCharacterAvailability (int characterIndex)
    {
        return false;
    }

    public string GetCharacterName (int characterIndex)
    {
        // Index-based accessors throw for an index outside 0 to count-1.
        return GameData.CharacterData[characterIndex].name;
    }

    public bool HasNotEnoughMoneyToBuy(int characterIndex)
    {
        // True when the price is greater than the wallet: with price 50 and 80 coins this returns
        // false.
        return (  GetCharacterPrice(characterIndex) > GetMoney()  );
    }

    public bool IsAnyCharacterUnlockable()
    {
        for (int i = 0; i < GameData.CharacterData.Count; i++)
        {
            // A character counts as unlockable when the wallet covers its price and its chosen
            // count is still -1, which means it was never unlocked.
            if  (    !HasNotEnoughMoneyToBuy(i)  &&  ( GetCharacterChosenCount(GameData.CharacterData[i].name) == -1 )  )
            {
                Debug.Log(GameData.CharacterData[i].name);
                return true;
            }
        }

        return false;
    }

    public int GetCharacterPrice(int characterIndex)
    {
        return GameData.CharacterData[characterIndex].moneyToUnlock;
    }

    public Color GetCharacterBoxColor(int characterIndex)
    {
        return GameData.CharacterData[characterIndex].boxColor;
    }
}
