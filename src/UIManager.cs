/*
 * Menu and HUD layer for the game: it reacts to game and tutorial events, routes button clicks by
 * name and runs the character selection window. Events from Singleton.GameManager and
 * Singleton.TutorialManager update the score labels, the perfect-streak multiplier, the countdown
 * and the end-of-game layout. The character window reads prices, unlock state and colours from
 * Singleton.DataManager and asks GameManager to step, select, unlock or cancel.
 * characterWindowEndLocation records whether the window was opened from the start screen or the
 * end screen, so the right button layout is hidden and later restored.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIManager : CanvasLayout {

    [SerializeField]
    private Text bestScoreLabel;

    [SerializeField]
    private Text currentScoreLabel;

    [SerializeField]
    private GameObject multiplier;

    [SerializeField]
    private Animator counter;

    [SerializeField]
    private Text characterName;

    [SerializeField]
    private Text characterCost;

    [SerializeField]
    private Text moneyLabel;

    [SerializeField]
    private InfoPopup infoPopup;

    [SerializeField]
    private GameObject startButtonLayout;

    [SerializeField]
    private GameObject endButtonLayout;

    [SerializeField]
    private GameObject characterButtonLayout;

    [SerializeField]
    private GameObject bestContainer;

    [SerializeField]
    private GameObject continueContainer;

    [SerializeField]
    private GameObject lockIcon;

    [SerializeField]
    private GameObject unlockedCharacterIconMain;

    [SerializeField]
    private GameObject unlockedCharacterIconSummary;

    [SerializeField]
    private Image descriptionBox;
        
    /// <summary>
    /// Needs at least three entries, because AnimatePerfectMultiplier picks among indices 0, 1 and
    /// 2.
    /// </summary>
    [SerializeField]
    private Color[] multiplierColors;

    private bool startedCount;

    /// <summary>
    /// Index of the character shown in the selection window; every DataManager lookup made by the
    /// window uses it.
    /// </summary>
    private int focusedCharacterIndex;

    /// <summary>
    /// False until GameEnded sets it, and never reset here; it chooses between the end and start
    /// button layouts when the character window opens and closes.
    /// </summary>
    private bool characterWindowEndLocation;

	/// <summary>
	/// Singleton.GameManager and Singleton.TutorialManager must already be assigned, or subscribing
	/// throws; OnDisable removes the same four handlers so a disabled UI receives no events.
	/// </summary>
	private void OnEnable()
	{
        Singleton.GameManager.GameEnded += GameEnded;
        Singleton.GameManager.ScoreChanged += ScoreChanged;
        Singleton.GameManager.StartCountdown += StartCountdown;
        Singleton.TutorialManager.TutorialStateChanged += TutorialStateChanged;
    }
    
	private void OnDisable()
	{
        Singleton.GameManager.GameEnded -= GameEnded;
        Singleton.GameManager.ScoreChanged -= ScoreChanged;
        Singleton.GameManager.StartCountdown -= StartCountdown;
        Singleton.TutorialManager.TutorialStateChanged -= TutorialStateChanged;
    }

	private void Awake()
	{
        Singleton.UIManager = this;
    }

	private void Start()
	{
        // Runs CanvasLayout's Start, which this method hides, before this class's own setup.
        base.Start();

        CheckNewUnlocks();

        RefreshMoneyCount();

        var countdown = continueContainer.GetComponentInChildren<BarCountdownBehaviour>();

        countdown.CountTime = Singleton.DataManager.GetContinueCount();
        // When the continue bar runs out, the continue offer is swapped for the replay and
        // character buttons.
        countdown.CountdownEnded += () =>
        {
            ShowEndLayoutButton(false);
        };

        bestScoreLabel.text = Singleton.DataManager.GetBestScore().ToString();

    }

    /// <summary>
    /// Dispatch goes by the button's object name, so renaming a button in the scene sends its
    /// clicks to the default warning. The generic click sound plays afterwards unless a branch
    /// reports its own sound through customSoundPlayed.
    /// </summary>
    override protected void OnButtonClick(Button button) {

        var customSoundPlayed = false;

        switch (button.name) {
            case ("PlayButton"):
                // GO TO GAME
                Singleton.BIManager.LogEvent(BIManager.MAIN_MENU.MENU_PLAY);

                Singleton.GameManager.ChangeState(GameManager.STATE.TUTORIAL);
                break;
            case ("ReplayButton"):
                // PLAY AGAIN WITHOUT AD
                Singleton.BIManager.LogEvent(BIManager.END_MENU.END_REPEAT);

                Singleton.GameManager.PlayAgain(skipAd: false);
                break;
            case ("ContinueButton"):
                // PLAY AGAIN WITH AD
                Singleton.BIManager.LogEvent(BIManager.END_MENU.END_AD_CLICK);

                ContinueClicked(button);
                break;
            case ("MainOpenCharacterButton"):
                // OPEN CHARACTER CHOOSE WINDOW FROM MAIN MENU
                Singleton.BIManager.LogEvent(BIManager.MAIN_MENU.MENU_CHARACTER);

                OpenCharacterSelection();
                break;
            case ("SummaryOpenCharacterButton"):
                Singleton.BIManager.LogEvent(BIManager.END_MENU.END_CHARACTER);

                OpenCharacterSelection();
                break;
            case ("CloseCharacterButton"):
                // CLOSE CHARACTER CHOOSE WINDOW
                if (characterWindowEndLocation)
                    Singleton.BIManager.LogEvent(BIManager.END_MENU.END_CHARACTER_BACK);
                else
                    Singleton.BIManager.LogEvent(BIManager.MAIN_MENU.MENU_CHARACTER_BACK);

                // Refreshes the unlock badges before closing, since an unlock inside the window
                // may have spent money.
                CheckNewUnlocks();
                CancelCharacterSelection();
                break;
            case ("SelectCharacterButton"):
                // SELECT CURRENT CHARACTER INSIDE CHARACTER CHOOSE WINDOW
                UnlockOrSelectCharacter(button, ref customSoundPlayed);
                break;
            case ("NextCharacterButton"):
                // SELECT NEXT CHARACTER INSIDE CHARACTER CHOOSE WINDOW
                 SelectNextCharacter();
                break;
            case ("PrevCharacterButton"):
                // SELECT PREV CHARACTER INSIDE CHARACTER CHOOSE WINDOW
                SelectPrevCharacter();
                break;
            default:
                Debug.LogWarning("BUTTON " + button.name + " NOT HANDLED");
                break;
        };

        if (!customSoundPlayed) SoundHelper.PlaySFX("BUTTON");
    }

    /// <summary>
    /// Focus always starts at index 0, whatever character is currently selected.
    /// </summary>
    private void OpenCharacterSelection()
    {
        if (characterWindowEndLocation)
            endButtonLayout.SetActive(false);
        else
            startButtonLayout.SetActive(false);

        bestContainer.SetActive(false);

        characterButtonLayout.SetActive(true);

        Singleton.GameManager.ShowCharacterSelection();

        CharacterItemFocused(0);
    }

    /// <summary>
    /// The name handed to SelectCharacter comes from the window's focused index.
    /// </summary>
    private void ConfirmCharacterSelection()
    {
        var characterName = Singleton.DataManager.GetCharacterName(focusedCharacterIndex);

        Singleton.GameManager.SelectCharacter(characterName);

        characterButtonLayout.SetActive(false);

        bestContainer.SetActive(true);

        if (characterWindowEndLocation)
            endButtonLayout.SetActive(true);
        else
            startButtonLayout.SetActive(true);
    }

    /// <summary>
    /// Restores the same layouts as ConfirmCharacterSelection, but tells GameManager to cancel
    /// instead of select.
    /// </summary>
    private void CancelCharacterSelection()
    {
        Singleton.GameManager.CancelSelectCharacter();
        
        characterButtonLayout.SetActive(false);

        bestContainer.SetActive(true);

        if (characterWindowEndLocation)
            endButtonLayout.SetActive(true);
        else
            startButtonLayout.SetActive(true);
    }

    /// <summary>
    /// GameManager owns the stepping and returns the new index, which the window then displays.
    /// </summary>
    private void SelectPrevCharacter()
    {
        var selectedIndex = Singleton.GameManager.SelectPrevCharacter();
        
        CharacterItemFocused(selectedIndex);
    }

    private void SelectNextCharacter()
    {
        var selectedIndex = Singleton.GameManager.SelectNextCharacter();

        CharacterItemFocused(selectedIndex);
    }

    private void UnlockOrSelectCharacter(Button selectCharacterButton, ref bool playedCustomSound)
    {

        var characterName = Singleton.DataManager.GetCharacterName(focusedCharacterIndex);

        // A chosen count of -1 marks a locked character.
        var notUnlocked = Singleton.DataManager.GetCharacterChosenCountByIndex(focusedCharacterIndex) == -1;

        // UNLOCK CHARACTER
        if (notUnlocked)
        {
            // WAS LOCKED
            selectCharacterButton.GetComponentInChildren<Text>().text = "SELECT";

            Singleton.BIManager.LogEvent(BIManager.CHARACTER.CHARACTER_UNLOCKED, "CharacterName", characterName);

            SoundHelper.PlaySFX("UNLOCK");
            playedCustomSound = true;

            var characterPrice = Singleton.DataManager.GetCharacterPrice(focusedCharacterIndex);

            // Money is deducted only for a positive price, so a free character unlocks without
            // touching the balance.
            if (characterPrice > 0) {
                Singleton.DataManager.RemoveMoney(characterPrice);
                RefreshMoneyCount();
            }

            Singleton.GameManager.UnlockCharacter(focusedCharacterIndex);
        }
        else
        {
            // SELECT CHARACTER
            Singleton.BIManager.LogEvent(BIManager.CHARACTER.CHARACTER_SELECTED, "CharacterName", characterName);
            ConfirmCharacterSelection();
        }

        // Runs after both unlock and select, using the name read before any change.
        Singleton.DataManager.AddCharacterChosenCount(characterName);
    }

    /// <summary>
    /// At either end of the list, the matching arrow is disabled; e.g. with four characters, index
    /// 0 disables Prev and index 3 disables Next.
    /// </summary>
    private void CharacterItemFocused(int characterIndex)
    {
        focusedCharacterIndex = characterIndex;
        
        if (focusedCharacterIndex == 0)
        {
            GetButton("PrevCharacterButton").interactable = false;
        }
        else
        {
            GetButton("PrevCharacterButton").interactable = true;
        }

        var charactersCount = Singleton.DataManager.GetCharactersCount();

        if (focusedCharacterIndex == charactersCount - 1)
        {
            GetButton("NextCharacterButton").interactable = false;
        }
        else
        {
            GetButton("NextCharacterButton").interactable = true;
        }

        descriptionBox.color = Singleton.DataManager.GetCharacterBoxColor(focusedCharacterIndex);

        CheckCharacterAvailability();
    }

    /// <summary>
    /// Later checks override earlier ones. The money test may disable the button, an unlocked
    /// character re-enables it with SELECT and a cost of 0, and the currently selected character
    /// ends enabled with a cost of 0.
    /// </summary>
    private void CheckCharacterAvailability()
    {
        var selectCharacterButton = GetButton("SelectCharacterButton");
        var selectCharacterButtonText = selectCharacterButton.GetComponentInChildren<Text>();

        characterName.text = Singleton.DataManager.GetCharacterName(focusedCharacterIndex);
        characterCost.text = Singleton.DataManager.GetCharacterPrice(focusedCharacterIndex).ToString();

        // NOT POSSIBLE TO UNLOCK YET
        if (Singleton.DataManager.HasNotEnoughMoneyToBuy(focusedCharacterIndex))
        {
            selectCharacterButton.interactable = false;
            selectCharacterButtonText.color = Color.red;
        }
        else
        {
            selectCharacterButton.interactable = true;
            selectCharacterButtonText.color = Color.white;
        }

        // NOT UNLOCKED YET
        if (Singleton.DataManager.GetCharacterChosenCountByIndex(focusedCharacterIndex) == -1)
        {
            selectCharacterButtonText.text = "UNLOCK";
        }
        else
        {
            selectCharacterButton.interactable = true;
            selectCharacterButtonText.text = "SELECT";
            selectCharacterButtonText.color = Color.white;
            characterCost.text = "0";
        }

        if (Singleton.DataManager.GetSelectedCharacterName() == Singleton.DataManager.GetCharacterName(focusedCharacterIndex))
        {
            selectCharacterButton.interactable = true;
            selectCharacterButtonText.color = Color.white;
            characterCost.text = "0";
        }
    }

    private void RefreshMoneyCount()
    {
        moneyLabel.text = Singleton.DataManager.GetMoney().ToString();
    }

    /// <summary>
    /// The main-menu and summary badges both follow the same DataManager check.
    /// </summary>
    private void CheckNewUnlocks()
    {
        var hasNewUnlocked = Singleton.DataManager.IsAnyCharacterUnlockable();

        if (hasNewUnlocked)
        {
            unlockedCharacterIconSummary.SetActive(true);
            unlockedCharacterIconMain.SetActive(true);
        }
        else
        {
            unlockedCharacterIconSummary.SetActive(false);
            unlockedCharacterIconMain.SetActive(false);
        }
    }

    private void ContinueClicked(Button button)
    {
        // Continuing asks GameManager to restart while keeping the current score.
        Singleton.GameManager.PlayAgainKeepScore();
    }

    /// <summary>
    /// On a new best, the best label takes the score and the sound plays; the current-score label
    /// is left untouched.
    /// </summary>
    void GameEnded(int bestScore, int currentScore, bool continueAvailable)
    {
        if (bestScore < currentScore)
        {
            bestScoreLabel.text = currentScore.ToString();
            SoundHelper.PlaySFX("BEST");
            Debug.Log("PLAY SOUND BEST");
        }
        else
        {
            currentScoreLabel.text = string.Format("{0}", currentScore);
        }

        // The continue offer needs both the game's permission and a rewarded video being
        // available; otherwise the replay and character buttons show.
        if (continueAvailable && AdsHelper.HasRewardedVideo)
        {
            Singleton.BIManager.LogEvent(BIManager.END_MENU.SHOW_AD);

            ShowEndLayoutButton(withContinue: true);
        }
        else
        {
            ShowEndLayoutButton(withContinue: false);
        }

        CheckNewUnlocks();

        RefreshMoneyCount();

        // From here on, the character window returns to the end layout.
        characterWindowEndLocation = true;
        endButtonLayout.SetActive(true);
    }

    public void ShowEndLayoutButton(bool withContinue)
    {
        // The continue container and the Replay/SummaryOpenCharacter buttons are shown mutually
        // exclusively.
        continueContainer.gameObject.SetActive(withContinue);

        GetButton("ReplayButton").gameObject.SetActive(!withContinue);
        GetButton("SummaryOpenCharacterButton").gameObject.SetActive(!withContinue);
    }

    void ScoreChanged(int currentScore, int perfectStreak)
    {
        currentScoreLabel.text = currentScore.ToString();

        // The multiplier animates only for a positive streak.
        if(perfectStreak >0)
        {
            AnimatePerfectMultiplier(perfectStreak);
        }
    }

    private void AnimatePerfectMultiplier(int perfectStreak)
    {
        if(perfectStreak > 0)
        {
           
            multiplier.GetComponent<Animator>().SetTrigger("animate");
            multiplier.GetComponentInChildren<TextMesh>().text = string.Format("+{0}", perfectStreak);

            // Colour steps by streak: 1 to 3 uses entry 0, 4 to 5 uses entry 1, and 6 and up uses
            // entry 2; e.g. a streak of 5 picks entry 1.
            var color = multiplierColors[0];

            if(perfectStreak > 3)
            {
                color = multiplierColors[1];
            }
            if(perfectStreak > 5)
            {
                color = multiplierColors[2];
            }

            var sprites = multiplier.GetComponentsInChildren<SpriteRenderer>();
            for(int i=0;i<sprites.Length;i++)
            {
                sprites[i].color = color;
            }

            perfectStreak++;
        }
    }

    void TutorialStateChanged(TutorialManager.TUTORIAL_STATE currentTutorialState)
    {
        // Only START changes the UI, showing the score label and hiding the start buttons.
        switch (currentTutorialState)
        {
            case TutorialManager.TUTORIAL_STATE.START:
                
                currentScoreLabel.gameObject.SetActive(true);
                startButtonLayout.SetActive(false);

                break;
            case TutorialManager.TUTORIAL_STATE.READY_TO_CHOP:
                break;
            case TutorialManager.TUTORIAL_STATE.END:
                break;
        }
    }

    void StartCountdown(int count)
    {
        // Only the first call acts, since startedCount is never cleared here.
        if (!startedCount)
        {
            startedCount = true;

            currentScoreLabel.gameObject.SetActive(true);
            startButtonLayout.SetActive(false);

            counter.SetTrigger("animate");
        }
    }

    public void ShowInfoPopup(string message)
    {
        // The message is set before the popup is activated.
        infoPopup.SetMessage(message);
        infoPopup.gameObject.SetActive(true);
    }
}
