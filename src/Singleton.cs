/*
 * Gives every script static access to the shared game services. The manager properties are filled
 * in by those managers; GameManager sets itself in its own Awake, for example. Awake creates
 * BIManager and SushiServingMachine. The first Update then initializes BIManager and keeps this
 * object alive across scene loads. OnDisable clears the analytics reference and the instance
 * again.
 */
#pragma warning disable 414
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class Singleton : MonoBehaviour
{
	private BIManager _BIManager;
	/// <summary>
	/// Reads the static copy, so this is null before Awake's Create and after OnDisable's
	/// DestroyObjects.
	/// </summary>
	public static BIManager BIManager
	{
		get
		{
			return _BIManagerS;
		}
	}

	public static GameManager GameManager { get; set; }
	public static TutorialManager TutorialManager { get; set; }
	public static UIManager UIManager { get; set; }
	public static DataManager DataManager { get; set; }
	public static HeadController HeadController { get; set; }
	public static ChopTriggerController ChopTriggerController { get; set; }
	
	private static SushiServingMachine sushiServingMachine;
	public static SushiServingMachine SushiServingMachine
	{
		get
		{
			return sushiServingMachine;
		}
	}

	private static bool _isQuitting;
	public static bool IsValid
	{
		get
		{
			// True only between the first Update, which finishes initialization, and OnDisable.
			return !_isQuitting && _instance != null && _isInitialized;
		}
	}

	private static Singleton _instance;

	public static Singleton Instance
	{
		get
		{
			return _instance;
		}
	}

	private static bool _isInitialized;

	[SerializeField]
	private float timescale = 1.0f;

	private void Awake()
	{
		Application.targetFrameRate = 60;

		_instance = this;
		_isQuitting = false;
		_isInitialized = false;

		Create();

		Time.timeScale = timescale;
	}

	private void Create()
	{
		// Instantiate objects

		_BIManager = new BIManager();
		_BIManagerS = _BIManager;

		sushiServingMachine = new SushiServingMachine();
	}

	public void Initialize()
	{
		_BIManager.Initialize();
	}

	void Update()
	{
		// Initialization waits for the first frame, so it runs once, after every Awake in the
		// scene.
		if (_isInitialized == false)
		{
			Initialize();

			_isInitialized = true;

			DontDestroyOnLoad(gameObject);

			return;
		}
	}

	public void Deinitialize()
	{
		_BIManager.Deinitialize();

		_isInitialized = false;
	}

	private void DestroyObjects()
	{
		// destroying Singleton Objects
		_BIManagerS = null;

		// destroying objects
		_BIManager = null;
	}

	void OnDisable()
	{
		_isQuitting = true;

		// Destroy objects
		DestroyObjects();

		_instance = null;
	}

	static BIManager _BIManagerS = null;
}
