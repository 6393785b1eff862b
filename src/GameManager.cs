using System.Collections;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
#if ISBI
using UnityEngine.Analytics;
#endif

public class GameManager : MonoBehaviour
{

	public GameObject[] senseiDirtColor1, senseiDirtColor2, senseiDirtColor3;
	public GameObject rootOfDirt;

	/* private variables */
	int score = 0;

	public delegate void GameEndEventHandler(int bestScore, int currentScore, bool continueAvailable);
	public delegate void ScoreChangeEventHandler(int currentScore, int perfectStreak);
	public delegate void StartCountdownEventHandler(int count);

	public event GameEndEventHandler GameEnded;
	public event ScoreChangeEventHandler ScoreChanged;
	public event StartCountdownEventHandler StartCountdown;

	public bool ChopTime { get; private set; }
	
	
	void SetCallbacks()
	{
		ChopAreaController.SushiExited += SushiExited;
		ChopAreaController.BadSushiExited += BadSushiExited;

		Singleton.TutorialManager.TutorialStateChanged += TutorialStateChanged;
		Singleton.ChopTriggerController.ChopFinished += ChopFinished; 
	}

	void OnDisable()
	{
		ChopAreaController.SushiExited -= SushiExited;
		ChopAreaController.BadSushiExited -= BadSushiExited;

		Singleton.TutorialManager.TutorialStateChanged -= TutorialStateChanged;
		Singleton.ChopTriggerController.ChopFinished -= ChopFinished; 
	}
	
	private void Awake()
	{
		Singleton.GameManager = this;
	}

	private static bool firstPlay = true;
	private static int level = 1;
	private static string currentSong;

	// Use this for initialization
	void Start()
	{


		if (currentSong != "LIGHT_MUSIC")
		{
			currentSong = "LIGHT_MUSIC";
			SoundHelper.PlayMusic("LIGHT_MUSIC", 5.0f);
		}

		SoundHelper.StopSFX();
		SetCharacter();


		// Decide state
		if (firstPlay)
		{
			Debug.Log("FIRST PLAY");
			firstPlay = false;
			ChangeState(STATE.FIRST_PLAY);
		}
		else if (continueWithScore > 0)
		{
			Debug.Log("CONTINUE WITH SCORE");
			level--;
			score = continueWithScore;
			OnScoreChanged(score, 0);
			continueAvailable = false;
			ChangeState(STATE.CONTINUE);
		}
		else
		{
			Debug.Log("NOT FIRST PLAY");
			level = 1;
			ChangeState(STATE.TUTORIAL);
		}

		SetCallbacks();
	}

	public enum STATE
	{
		// first play - set difficulty levels to maximum
		FIRST_PLAY,
		// Waiting for player to hit screen
		WAIT_FOR_PLAY,
		// tutorial screen
		TUTORIAL,
		// Wating for player to complete tutorial
		WAIT_FOR_TUTORIAL,
		// Waiting for player to complete Continue after an End game happens
		CONTINUE,
		// Waiting
		WAIT_FOR_CONTINUE,
		// After hit screen, bricks spawn and start moving
		SPAWN,
		// While waiting hit state get GameManager.ChopTime, true
		WAIT_TO_CHOP,
		// Result of hit - miss, wrong, etc
		END,
		// Game has stopped - no more screen hits
		STOP,
		// The chaos is calling!: we're choosing more characters!
		CHARACTER_SELECT
	}

	public void ChangeState(STATE stateParam)
	{
		state = stateParam;
	}

	IEnumerator ChangeStateCO(STATE stateParam, float timeout)
	{
		yield return new WaitForSeconds(timeout);

		ChangeState(stateParam);
	}


	// Update is called once per frame
	void Update()
	{

		switch (state)
		{
			case STATE.FIRST_PLAY:
				FirstPlayState();
				break;
			case STATE.TUTORIAL:
				StartTutorialState();
				break;
			case STATE.CONTINUE:
				Debug.Log("CONTINUE STATE");
				StartCoroutine(StartCountdownStateCO(3));
				break;
			case STATE.SPAWN:
				if (!Singleton.HeadController.CharacterBusy)
				{
					SpawnRandomBrickState();
				}
				break;
			case STATE.CHARACTER_SELECT:
				UpdateCharacterSelect();
				break;
			case STATE.END:
				EndGameState();
				break;
			default:
				break;
		}
	}

	/* END MAIN UPDATE FUNCTION */

	/* STATE HANDLING */

	private void FirstPlayState()
	{
		if (Singleton.DataManager.IsFirstApplicationStart())
		{
			Debug.Log("FIRST APPLICATION START");
			Singleton.DataManager.SetFirstApplicationStart();
			Singleton.BIManager.LogEvent(BIManager.APPLICATION.FIRST_APPLICATION_START);
		}

		Singleton.BIManager.LogEvent(BIManager.APPLICATION.APPLICATION_START);

		ChangeState(STATE.WAIT_FOR_PLAY);

	}

	private void StartTutorialState()
	{
		ChangeState(STATE.WAIT_FOR_TUTORIAL);
		Singleton.TutorialManager.StartTutorial(SpawnSushi());
		SoundHelper.PlaySFX("GONG");
	}

	private STATE state;
	[SerializeField]
	private GameObject[] spawnPoints;
	[SerializeField]
	private GameObject sensei;
	[SerializeField]
	private Animator senseiBackgroundAnimator;
	[SerializeField]
	private Transform characterContainer;

	private Coroutine firstStandHit;
	private int standsHittedCount;
	private int excelenteBonus = 0;
	private int excelenteCount = 0;
	private int excelenteStreak = 0;
	private int hitCount = 0;

	private bool continueAvailable = true;

	private IEnumerator StartCountdownStateCO(int count)
	{
		ChangeState(STATE.WAIT_FOR_CONTINUE);
		ChopTime = false;
		SoundHelper.PlaySFX("GONG");

		while (count > 0)
		{
			OnStartCountdown(count);
			yield return new WaitForSeconds(1.0f);
			count--;
		}

		StartRoutine();
		OnStartCountdown(count);
		ChopTime = true;
		ChangeState(STATE.SPAWN);
	}

	private void StartRoutine()
	{
		int gameAmount = Singleton.DataManager.AddGameCount();
		string characterName = Singleton.DataManager.GetSelectedCharacterName();

		Singleton.BIManager.StartEvent(BIManager.TIME_EVENT.PLAY_DURATION);
		Singleton.BIManager.LogEvent(BIManager.APPLICATION.PLAY_START, "GameAmount", gameAmount.ToString(), "CharacterName", characterName);

		stopwatch = new Stopwatch();
		Debug.Log("SET NEW STOPWATCH");
		stopwatch.Start();

		SoundHelper.PlayMusic("DYNAMIC_MUSIC", 1.0f);
		sensei.SetActive(true);
	}

	private void SpawnRandomBrickState()
	{
		ChangeState(STATE.WAIT_TO_CHOP);

		BrickController created = SpawnSushi();

		// move
		float direction = 1;
		if (created.transform.position.x > 0) direction = -1;

		created.MoveWithSpeed(new Vector3(direction, 0, 0) * GetSpeedForCurrentLevel());
		standsHittedCount = 0;
		level++;
	}

	private static int continueWithScore = 0;

	private BrickController SpawnSushi()
	{
		bool firstPlay = false;
		int prefabIndex = Random.Range(0, brickPrefabs.Length);
		int spawnPointIndex = Random.Range(0, spawnPoints.Length);

		// first spawn will always good sushi
		if (state == STATE.WAIT_FOR_TUTORIAL)
		{
			Debug.Log("GET ALWAYS GOOD SUSHI FOR TUTORIAL!");
			spawnPointIndex = 1; // right side
			prefabIndex = 0;
			firstPlay = true;
		}

		// spawn stand
		plate = Instantiate(brickPrefabs[prefabIndex]);
		plate.transform.position = spawnPoints[spawnPointIndex].transform.position;

		// spawn the sushi
		var sushi = Instantiate(Singleton.SushiServingMachine.GetSushi(firstPlay));
		sushi.transform.SetParent(plate.transform);
		sushi.transform.localPosition = Vector3.zero;

		// set sushi values
		BrickController created = plate.GetComponent<BrickController>();
		SushiController sushiController = sushi.GetComponent<SushiController>();

		created.sushiController = sushiController;

		return created;
	}

	private void EndGameState()
	{
		Singleton.HeadController.StopChewwing();

		// stop the game
		Debug.Log("STOP GAME");
		ChopTime = false;

		// stop stopwatch first
		stopwatch.Stop();
		float elapsedSecs = stopwatch.ElapsedMilliseconds / 1000.0f;

		int bestScore = Singleton.DataManager.GetBestScore();

		// save data
		Singleton.DataManager.AddTotalTime(elapsedSecs);
		Singleton.DataManager.SetBestScore(score);
		Singleton.DataManager.AddTotalScore(score - continueWithScore);
		Singleton.DataManager.AddTotalHit(hitCount);
		Singleton.DataManager.AddTotalExcelente(excelenteCount);
		Singleton.DataManager.SetExcelenteStreak(excelenteStreak);
		Singleton.DataManager.AddMoney(score - continueWithScore);


		Singleton.BIManager.EndEvent(BIManager.TIME_EVENT.PLAY_DURATION);
		Singleton.BIManager.LogEvent(BIManager.APPLICATION.PLAY_END, "PointsObtained", score.ToString(), "ExcelenteAmount", excelenteCount.ToString(), "HitAmount", hitCount.ToString());
		Singleton.BIManager.LogEvent(BIManager.APPLICATION.PLAY_HIT, "HitAmount", hitCount.ToString());
		Singleton.BIManager.LogEvent(BIManager.APPLICATION.PLAY_EXCELENTE, "ExcelenteAmount", excelenteCount.ToString());


		if (!continueAvailable)
		{
			continueWithScore = 0;
		}

		ChangeState(STATE.STOP);

		SoundHelper.PlayMusic("LIGHT_MUSIC", 1.0f);
		StartCoroutine(OnGameEndedCO(bestScore, score));
	}

	private IEnumerator OnGameEndedCO(int bestScore, int score)
	{
		yield return new WaitForSeconds(2);
		OnGameEnded(bestScore, score);
	}

	private void OnStartCountdown(int count)
	{
		if (StartCountdown != null) StartCountdown(count);
	}

	private void OnScoreChanged(int currentScore, int perfectStreak)
	{
		if (ScoreChanged != null) ScoreChanged(currentScore, perfectStreak);
	}

	private void OnGameEnded(int bestScore, int currentScore)
	{
		if (GameEnded != null)
		{
			GameEnded(bestScore, currentScore, continueAvailable);
		}
	}
	/* END STATE HANDLING */

	/* EVENT CALLBACKS */

	private void SushiExited(GameObject sushi)
	{
		Debug.Log("BRICK EXITED");

		if (sushi.GetComponent<BrickController>().IsLeftHit() || sushi.GetComponent<BrickController>().IsRightHit())
		{
			rootOfDirt.SetActive(true);

			for (int i = 0; i < senseiDirtColor1.Length; i++)
			{
				senseiDirtColor1[i].GetComponent<SpriteRenderer>().color = sushi.GetComponent<BrickController>().sushiController.sushiColor1;
			}
			for (int i = 0; i < senseiDirtColor2.Length; i++)
			{
				senseiDirtColor2[i].GetComponent<SpriteRenderer>().color = sushi.GetComponent<BrickController>().sushiController.sushiColor2;
			}
			for (int i = 0; i < senseiDirtColor3.Length; i++)
			{
				senseiDirtColor3[i].GetComponent<SpriteRenderer>().color = sushi.GetComponent<BrickController>().sushiController.sushiColor3;
			}
		}

		if (sushi.GetComponent<BrickController>().IsLeftHit())
		{
			sensei.transform.position = new Vector2(-sensei.transform.position.x, sensei.transform.position.y);
		}

		sensei.GetComponentInChildren<Animator>().SetTrigger("NoHit");
		senseiBackgroundAnimator.enabled = true;
		StartCoroutine(MoveSenseiCO());
		StartCoroutine(SenseiComplain());

		if (state == STATE.STOP || state == STATE.END)
		{
			return;
		}

		Singleton.HeadController.AnimateNoHit();

		ChangeState(STATE.END);
	}

	IEnumerator SenseiComplain()
	{
		yield return new WaitForSeconds(1.5f);

		SoundHelper.PlaySFX("SENSEI");
	}

	private void BadSushiExited(GameObject sushi)
	{
		if (state == STATE.STOP || state == STATE.END)
		{
			return;
		}

		if (sushi.GetComponent<BrickController>().IsLeftHit() || sushi.GetComponent<BrickController>().IsRightHit())
		{
			BrickController brickController = sushi.GetComponent<BrickController>();
			if (brickController != null) brickController.DestroySushiWithDelay();

			Singleton.HeadController.AnimateBackToStand();

			ChopFinished(ChopTriggerController.CHOP.BAD_SUSHI, false);
		}
		else
		{
			BrickController brickController = sushi.GetComponent<BrickController>();
			if (brickController != null) brickController.DestroySushiWithDelay();

			hitCount++;
			score++;
			OnScoreChanged(score, 0);

			ChangeState(STATE.SPAWN);
		}
	}

	IEnumerator MoveSenseiCO()
	{
		// move
		for (float t = 0; t < 1.0f; t += 0.1f * Time.deltaTime)
		{
			sensei.transform.position = Vector3.Lerp(sensei.transform.position, new Vector3(0, -0.75f, 0), t);
			yield return null;
		}
	}

	private void ChopFinished(ChopTriggerController.CHOP chopType, bool perfectChop)
	{
		Debug.Log("CHOP FINISHED");

		if (state == STATE.STOP || state == STATE.END)
		{
			return;
		}

		switch (chopType)
		{
			case ChopTriggerController.CHOP.SUSHI:
				foreach (Transform child in plate.transform)
				{
					if (child.CompareTag("sushi"))
					{
						Destroy(child.gameObject);
					}
				}

				SoundHelper.PlaySFX("PUNCH");

				hitCount++;

				if (perfectChop)
				{
					SoundHelper.PlaySFX("EXCELENTE");
					excelenteBonus++;
					excelenteCount++;

					if (excelenteBonus > excelenteStreak)
					{
						excelenteStreak = excelenteBonus;
					}
				}
				else
				{
					excelenteBonus = 0;
				}

				score += 1 + excelenteBonus;
				OnScoreChanged(score, excelenteBonus);

				ChangeState(STATE.SPAWN);
				break;
			case ChopTriggerController.CHOP.HAND:
				SoundHelper.PlaySFX("BAD_PUNCH");
				ChangeState(STATE.END);
				StartCoroutine(SetCameraToSensei());
				break;
			case ChopTriggerController.CHOP.BAD_SUSHI:
				foreach (Transform child in plate.transform)
				{
					if (child.CompareTag("bad_sushi"))
					{
						Destroy(child.gameObject);
					}
				}

				sensei.GetComponentInChildren<Animator>().SetTrigger("NoHit");
				senseiBackgroundAnimator.enabled = true;
				StartCoroutine(MoveSenseiCO());
				StartCoroutine(SenseiComplain());

				ChangeState(STATE.END);
				break;
			case ChopTriggerController.CHOP.TABLE:
				SoundHelper.PlaySFX("BAD_PUNCH");
				ChangeState(STATE.END);
				break;
		}
	}

	private void TutorialStateChanged(TutorialManager.TUTORIAL_STATE currentTutorialState)
	{
		switch (currentTutorialState)
		{
			case TutorialManager.TUTORIAL_STATE.READY_TO_CHOP:
				ChopTime = true;
				break;
			case TutorialManager.TUTORIAL_STATE.END:
				StartRoutine();
				break;
			default:
				break;
		}
	}

	IEnumerator SetCameraToSensei()
	{
		yield return new WaitForSeconds(3.0f);

		float t = 0.0f;
		float transitionDuration = 1.0f;

		Vector3 startingPos = Camera.main.transform.position;
		Vector3 target = startingPos;
		target.x = sensei.transform.position.x;

		sensei.GetComponentInChildren<Animator>().SetTrigger("senseiFail");

		if (target.x < 0)
		{
			target.x += 4;
		}
		else
		{
			target.x -= 4;
		}

		while (t < 1.0f)
		{
			t += Time.deltaTime * (Time.timeScale / transitionDuration);
			Camera.main.transform.position = Vector3.Lerp(startingPos, target, t);
			yield return 0;
		}

		SoundHelper.PlaySFX("SENSEI");
	}

	/* END EVENT CALLBACKS */

	/* EXPOSED METHODS */

	private SpeedData lastSpeedData = new SpeedData() { level = 0, minimumSpeed = 3.0f, maximumSpeed = 5.0f };

	/// <summary>
	/// Get speed from levels. If we don't have speed for that level, use the last speed we have.
	/// </summary>
	private float GetSpeedForCurrentLevel()
	{
		var speed = Singleton.DataManager.GameData.GetLevel(level);

		if (speed != null)
		{
			lastSpeedData = speed;
		}
		else
		{
			speed = lastSpeedData;
		}

		var value = Random.Range(speed.minimumSpeed, speed.maximumSpeed);

		if (Singleton.DataManager.ShowLevelDataLog)
		{
			Debug.Log(string.Format("Level: {0}, Speed: {1}, Data.Level: {2}, Data.MinimumSpeed: {3}, Data.MaximumSpeed: {4}",
							level, value, speed.level, speed.minimumSpeed, speed.maximumSpeed));
		}

		return value;
	}

	public void PlayAgain(bool skipAd = false)
	{
		if (!skipAd && Singleton.DataManager.ShouldShowInterstitial())
		{
			AdsHelper.ShowInterstitial(PlayAgainAdHandler, () => PlayAgainAdHandler());
		}
		else
		{
			PlayAgainAdHandler();
		}
	}

	public void PlayAgainKeepScore()
	{
		AdsHelper.ShowRewardedAd(PlayAgainKeepScoreAdHandler, PlayAgainNoAdsHandler);
	}

	private void PlayAgainKeepScoreAdHandler(ShowResult adsResult)
	{
		Singleton.UIManager.ShowEndLayoutButton(false);

		if (adsResult == ShowResult.Finished)
		{
			continueWithScore = score;
			Debug.Log(continueWithScore);
			PlayAgain(true);
		}
		else if (adsResult == ShowResult.Skipped || adsResult == ShowResult.Failed)
		{
			Singleton.UIManager.ShowInfoPopup("Sorry! No ads available. You can only replay.");
		}
	}

	private void PlayAgainAdHandler(ShowResult adsResult = ShowResult.Finished)
	{
		SceneManager.LoadScene("_Game");
	}

	private void PlayAgainNoAdsHandler()
	{
		Singleton.UIManager.ShowInfoPopup("Sorry! No ads available. Check your internet connection.");
	}

	private GameObject[] brickPrefabs;
	private GameObject plate;
	private Stopwatch stopwatch = new Stopwatch();
	private int selectedCharacterIndex;

	private bool senseiPush = false;

	private void SetCharacter()
	{
		CharacterData data = Singleton.DataManager.GetSelectedCharacter();

		brickPrefabs = data.brickPrefabs;

		GameObject character = InstantiateCharacter(data.characterPrefab, Vector3.zero);

		var headController = character.GetComponentInChildren<HeadController>();
		headController.InitForGame(data.name);
		headController.Unbox(false);
	}

	public void SelectCharacter(string characterName)
	{
		Singleton.DataManager.SetSelectedCharacter(characterName);

		ChangeState(STATE.WAIT_FOR_PLAY);

		ClearCharactersContainer();
		SetCharacter();
	}

	public void CancelSelectCharacter()
	{
		ChangeState(STATE.WAIT_FOR_PLAY);

		ClearCharactersContainer();
		SetCharacter();
	}

	public void AttachCurrentArmToSensei(GameObject arm)
	{
		sensei.transform.position = new Vector2(sensei.transform.position.x, arm.transform.position.y + 1.5f);

		Transform armAttachPosition = sensei.transform.Find("Sensei/Body/handMoveHere");
		arm.transform.parent = armAttachPosition;
	}

	private void ClearCharactersContainer()
	{
		characterContainer.position = new Vector2(0f, characterContainer.position.y);

		for (int i = characterContainer.childCount - 1; i >= 0; i--)
		{
			Destroy(characterContainer.GetChild(i).gameObject);
		}
	}

	public void ShowCharacterSelection()
	{
		Camera.main.transform.position = new Vector3(0f, 0f, -10f);
		sensei.SetActive(false);

		var characterDataList = Singleton.DataManager.GetCharactersData();
		ClearCharactersContainer();

		selectedCharacterIndex = 0;

		Vector3 offsetPosition = new Vector3(5.62f, 0f, 0f);

		for (int i = 0; i < characterDataList.Count; i++)
		{
			GameObject character = InstantiateCharacter(characterDataList[i].characterPrefab, offsetPosition * i);

			int characterChosenCount = Singleton.DataManager.GetCharacterChosenCountByIndex(i);

			if (characterChosenCount > -1)
			{
				character.GetComponentInChildren<HeadController>().Unbox(false);
			}
		}

		ChangeState(STATE.CHARACTER_SELECT);
	}

	public int SelectNextCharacter()
	{
		selectedCharacterIndex++;

		if (characterContainer.childCount - 1 < selectedCharacterIndex)
		{
			selectedCharacterIndex = characterContainer.childCount - 1;
		}

		return selectedCharacterIndex;
	}

	public int SelectPrevCharacter()
	{
		selectedCharacterIndex--;

		if (selectedCharacterIndex < 0)
		{
			selectedCharacterIndex = 0;
		}

		return selectedCharacterIndex;
	}

	private void MoveCharacterContainer(float xPosition)
	{
		xPosition = Mathf.Lerp(characterContainer.position.x, xPosition, Time.deltaTime * 6f);

		Vector2 characterContainerPosition = characterContainer.position;
		characterContainerPosition.x = xPosition;
		characterContainer.position = characterContainerPosition;
	}

	private GameObject InstantiateCharacter(GameObject characterPrefab, Vector3 characterPosition)
	{
		GameObject character = Instantiate(characterPrefab);
		character.transform.SetParent(characterContainer);
		character.transform.localPosition = characterPosition;

		return character;
	}

	private void UpdateCharacterSelect()
	{
		float position = selectedCharacterIndex * -5.62f;
		MoveCharacterContainer(position);
	}

	public void UnlockCharacter(int characterIndex)
	{
		var character = characterContainer.GetChild(characterIndex).GetComponentInChildren<HeadController>();
		character.Unbox(true);
	}
}
