// The host's part, which the Unity player plays: the prefab and GameData assets, scene "_Game", frames, taps and button presses.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Starts and drives the game as the Unity player would. The tests start it the same way.
/// </summary>
public static class Host
{
    /// <summary>
    /// The GameData asset that the scene's DataManager holds.
    /// </summary>
    public static GameData Data { get; private set; }

    /// <summary>
    /// Starts as a new process: the Singleton first, outside the scene it keeps itself across,
    /// then scene "_Game". The prefs file, when named, keeps the saved data between runs.
    /// </summary>
    public static void Start(string prefsFile = null)
    {
        // Runs first; the prefs file and the assets are set up only after it.
        Engine.Reset();
        if (prefsFile != null) PlayerPrefs.UseFile(prefsFile);
        Engine.Assets(BuildAssets);

        new GameObject("Singleton").AddComponent<Singleton>();
        SceneManager.AddScene("_Game", BuildScene);
        SceneManager.LoadScene("_Game");
        // Runs 2 / 60f ≈ 0.033 s of game time, so the loaded scene gets its first frames before
        // the caller taps or looks.
        Engine.Run(2 / 60f);
    }

    public static void Tap()
    {
        Engine.Tap();
    }

    /// <summary>
    /// Clicks the active, interactable button of that name, as the event system would, and runs
    /// the frame; false when there is none.
    /// </summary>
    public static bool Press(string name)
    {
        // Follows the order of Engine.Objects, so among several buttons of the same name the first
        // active, interactable one wins; hidden or non-interactable ones are skipped.
        var button = Engine.Objects
            .Where(go => go.name == name && go.activeInHierarchy)
            .Select(go => go.GetComponent<Button>())
            .FirstOrDefault(b => b != null && b.interactable);
        if (button == null) return false;

        // A throwing listener is printed, not passed on: the frame still runs and the press still
        // returns true.
        try
        {
            button.onClick.Invoke();
        }
        catch (Exception e)
        {
            Console.WriteLine("Exception in " + name + ": " + e);
        }
        // One frame after the click, so its effects show in the next Look.
        Engine.Frame();
        return true;
    }

    public static void Wait(float seconds)
    {
        Engine.Run(seconds);
    }

    /// <summary>
    /// What the screen shows: the active texts, the active buttons and whether they can be
    /// pressed, each plate's x and what it carries.
    /// </summary>
    public static string Look()
    {
        var screen = new StringBuilder();
        foreach (var go in Engine.Objects.Where(o => o.activeInHierarchy))
        {
            // A Text wins over a TextMesh on the same object.
            var text = go.GetComponent<Text>()?.text ?? go.GetComponent<TextMesh>()?.text;
            // Objects whose text is null or empty give no line.
            if (!string.IsNullOrEmpty(text)) screen.AppendLine("text " + go.name + ": " + text);

            var button = go.GetComponent<Button>();
            if (button != null) screen.AppendLine("button " + go.name + (button.interactable ? "" : " (cannot be pressed)"));

            if (go.tag == "sushi_plate")
            {
                // Only direct children are searched, and the first one tagged sushi or bad_sushi
                // decides; the plate's other parts are ignored.
                var sushi = go.transform.Cast<Transform>().FirstOrDefault(t => t.CompareTag("sushi") || t.CompareTag("bad_sushi"));
                var load = sushi == null ? "nothing" : sushi.CompareTag("sushi") ? "good sushi" : "bad sushi";
                // Two decimals: a plate at -7.996 shows as x=-8.00.
                screen.AppendLine(string.Format("plate at x={0:0.00} with {1}", go.transform.position.x, load));
            }
        }
        return screen.ToString();
    }

    static void BuildAssets()
    {
        // One plate prefab, shared by all three characters.
        var plates = new[] { BuildPlate() };
        Resources.Add("Prefabs/sushi/good", BuildSushi("Nigiri", "sushi", new Color(1f, 0.45f, 0.3f), Color.white, new Color(0.1f, 0.3f, 0.1f)));
        Resources.Add("Prefabs/sushi/bad", BuildSushi("Fugu", "bad_sushi", new Color(0.5f, 0.2f, 0.6f), new Color(0.3f, 0.3f, 0.3f), new Color(0.1f, 0.1f, 0.1f)));

        // Must be set before BuildScene runs, which hands Data to the DataManager.
        Data = new GameData
        {
            CharacterData = new List<CharacterData>
            {
                new CharacterData { name = "Chef", brickPrefabs = plates, characterPrefab = BuildCharacter("Chef"), IsDefaultCharacter = true, boxColor = new Color(0.9f, 0.8f, 0.6f) },
                new CharacterData { name = "Samurai", brickPrefabs = plates, characterPrefab = BuildCharacter("Samurai"), moneyToUnlock = 5, boxColor = new Color(0.8f, 0.2f, 0.2f) },
                new CharacterData { name = "Ninja", brickPrefabs = plates, characterPrefab = BuildCharacter("Ninja"), moneyToUnlock = 20, boxColor = new Color(0.2f, 0.2f, 0.3f) },
            },
            InterstitialMinimumTime = 30f,
            InterstitialMaximumTime = 60f,
            ContinueCount = 5f,
            ExcelenteDistance = 0.5f,
            Levels = new List<SpeedData>
            {
                new SpeedData { level = 1, minimumSpeed = 3f, maximumSpeed = 4f },
                new SpeedData { level = 2, minimumSpeed = 4f, maximumSpeed = 5f },
                new SpeedData { level = 3, minimumSpeed = 5f, maximumSpeed = 6f },
            },
        };
    }

    /// <summary>
    /// A plate 2 wide: its rim reaches the chop zone before the sushi, which is 1.2 wide.
    /// </summary>
    static GameObject BuildPlate()
    {
        var plate = new GameObject("Plate") { tag = "sushi_plate" };
        Box(plate, 2f, 1f, false);
        // Each name must be a field of BrickController or one of its base classes, spelled as
        // declared; see Set.
        Set(plate.AddComponent<BrickController>(),
            ("rigidbody2d", plate.AddComponent<Rigidbody2D>()),
            ("brickMasks", new[] { PlateHalf("PlateHalfLeft", plate), PlateHalf("PlateHalfRight", plate) }),
            ("plateParts", new[] { Body("PlatePartLeft", plate, true), Body("PlatePartRight", plate, true) }),
            ("plateMata", Make("Mata", plate)),
            ("plateShadow", Make("Shadow", plate)),
            ("sticks", new[] { Body("Stick", plate, false), Body("Stick", plate, false) }),
            ("eatParticles", new[] { Make("PerfectParticles", plate).AddComponent<ParticleSystem>(), Make("ChopParticles", plate).AddComponent<ParticleSystem>() }),
            ("plateAnimator", Disabled(Make("PlateBreak", plate).AddComponent<Animator>())),
            ("sticksAnimator", Disabled(Make("SticksFall", plate).AddComponent<Animator>())));
        return plate;
    }

    /// <summary>
    /// A half that flies off on a perfect chop: a body holding its mask.
    /// </summary>
    static GameObject PlateHalf(string name, GameObject plate)
    {
        // Returns the mask object, not the body, so brickMasks holds children of the bodies named
        // here.
        var mask = Make("Mask", Body(name, plate, false).gameObject);
        mask.AddComponent<SpriteMask>();
        return mask;
    }

    static GameObject BuildSushi(string name, string tag, Color color1, Color color2, Color color3)
    {
        var sushi = new GameObject(name) { tag = tag };
        Box(sushi, 1.2f, 0.6f, false);
        var controller = sushi.AddComponent<SushiController>();
        controller.sushiColor1 = color1;
        controller.sushiColor2 = color2;
        controller.sushiColor3 = color3;

        var roll = new SushiRoll();
        // SushiRoll is made with new, not added as a component; Set fills it like any object
        // before it goes into sushiSet.
        Set(roll, ("sushiChunks", new[] { Body("Chunk", sushi, false), Body("Chunk", sushi, false) }));
        Set(controller,
            ("sushiSet", new List<SushiRoll> { roll }),
            ("shadows", new[] { Make("SushiShadow", sushi).AddComponent<SpriteRenderer>() }));
        return sushi;
    }

    /// <summary>
    /// The "chop" clip calls AnimationPart1, when the blow lands, then AnimationPart2.
    /// </summary>
    static GameObject BuildCharacter(string name)
    {
        var character = new GameObject(name);
        character.AddComponent<SortingGroup>();
        var body = Make("Body", character);
        var animator = body.AddComponent<Animator>();
        // Events at 0.1 s and 0.25 s, so part 2 comes 0.15 s after the blow.
        animator.AddClip("chop", (0.1f, "AnimationPart1"), (0.25f, "AnimationPart2"));
        var box = Make("Box", body);
        Disabled(box.AddComponent<Animator>());

        Set(body.AddComponent<HeadController>(),
            ("animator", animator),
            ("leftEyeAnimator", Disabled(Make("LeftEye", body).AddComponent<Animator>())),
            ("rightEyeAnimator", Disabled(Make("RightEye", body).AddComponent<Animator>())),
            ("backgroundAnimator", Make("Background", character).AddComponent<Animator>()),
            ("box", box),
            ("mask", Make("Mask", body).AddComponent<SpriteMask>()));
        return character;
    }

    /// <summary>
    /// Scene "_Game". GameManager and TutorialManager come before UIManager, whose OnEnable
    /// subscribes to them.
    /// </summary>
    static void BuildScene()
    {
        // Made first. BuildAssets must already have set Data, or the DataManager gets null.
        Make("DataManager").AddComponent<DataManager>().GameData = Data;

        var sensei = Make("Sensei", null, 5f, -0.75f);
        var senseiBody = Make("Body", Make("Sensei", sensei));
        // The Animator goes on the inner Sensei, the parent of Body, not on Body.
        senseiBody.transform.parent.gameObject.AddComponent<Animator>();
        Make("handMoveHere", senseiBody);
        var dirt = Make("Dirt", sensei);
        var game = Make("GameManager").AddComponent<GameManager>();
        game.rootOfDirt = dirt;
        game.senseiDirtColor1 = new[] { Sprite("Dirt1", dirt) };
        game.senseiDirtColor2 = new[] { Sprite("Dirt2", dirt) };
        game.senseiDirtColor3 = new[] { Sprite("Dirt3", dirt) };
        // Spawn points at x = -8 and 8 lie outside the ChopArea, which spans -4..4, so plates
        // enter from beyond it.
        Set(game,
            ("spawnPoints", new[] { Make("SpawnLeft", null, -8f, 0f), Make("SpawnRight", null, 8f, 0f) }),
            ("sensei", sensei),
            ("senseiBackgroundAnimator", Disabled(Make("SenseiBackground").AddComponent<Animator>())),
            ("characterContainer", Make("Characters").transform));
        // Dirt and sensei are hidden only after their children exist and GameManager holds them.
        dirt.SetActive(false);
        sensei.SetActive(false);

        var tutorial = Make("Tutorial");
        var tutorialAnimator = Disabled(tutorial.AddComponent<Animator>());
        tutorialAnimator.AddClip("", (2f, "ShowTutorialAnimationCallback"));
        // HideTutorialAnimationCallback is called 0.5 s into the HideTutorial clip.
        tutorialAnimator.AddClip("HideTutorial", (0.5f, "HideTutorialAnimationCallback"));
        tutorial.AddComponent<TutorialManager>();

        // ChopZone spans x -1.8..1.8. A plate moving right touches it when its centre reaches -2.8
        // (1.8 + 1); a sushi centred on it touches only at -2.4 (1.8 + 0.6).
        Box(Make("ChopZone"), 3.6f, 2f, true).gameObject.AddComponent<ChopTriggerController>();
        // Both are triggers, so they report overlaps without pushing the plates.
        Box(Make("ChopArea"), 8f, 2f, true).gameObject.AddComponent<ChopAreaController>();

        var camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.transform.position = new Vector3(0f, 0f, -10f);
        camera.AddComponent<Camera>();

        BuildCanvas();
    }

    static void BuildCanvas()
    {
        var canvas = Make("Canvas");

        var startLayout = Make("StartButtonLayout", canvas);
        var play = Button("PlayButton", startLayout);
        var openFromMenu = Button("MainOpenCharacterButton", startLayout);
        var menuBadge = Label("MenuNewCharacterBadge", startLayout, "NEW");

        var endLayout = Make("EndButtonLayout", canvas);
        var replay = Button("ReplayButton", endLayout);
        var openFromSummary = Button("SummaryOpenCharacterButton", endLayout);
        var summaryBadge = Label("SummaryNewCharacterBadge", endLayout, "NEW");
        var continuePanel = Make("ContinuePanel", endLayout);
        var continueButton = Button("ContinueButton", continuePanel);
        var countdown = Make("ContinueCountdown", continuePanel).AddComponent<BarCountdownBehaviour>();
        // Built with the types constructor so it has a RectTransform; the cast for sizeDelta below
        // needs one.
        var bar = new GameObject("ContinueBar", typeof(RectTransform));
        bar.transform.SetParent(countdown.transform);
        ((RectTransform)bar.transform).sizeDelta = new Vector2(300f, 20f);
        // progressImage gets the bar's transform, the 300×20 RectTransform.
        Set(countdown,
            ("progressImage", bar.transform),
            ("countLabel", Label("ContinueSeconds", continuePanel, "")),
            ("startOnAwake", true));
        // Hidden after set-up: the end layout, the continue panel and both NEW badges start off,
        // while the start layout stays shown.
        continuePanel.SetActive(false);
        endLayout.SetActive(false);
        menuBadge.gameObject.SetActive(false);
        summaryBadge.gameObject.SetActive(false);

        var characterLayout = Make("CharacterButtonLayout", canvas);
        var close = Button("CloseCharacterButton", characterLayout);
        var select = Button("SelectCharacterButton", characterLayout);
        Label("SelectCharacterLabel", select.gameObject, "SELECT");
        var next = Button("NextCharacterButton", characterLayout);
        var prev = Button("PrevCharacterButton", characterLayout);
        var characterName = Label("CharacterName", characterLayout, "");
        var characterCost = Label("CharacterCost", characterLayout, "");
        var descriptionBox = Make("DescriptionBox", characterLayout).AddComponent<Image>();
        var lockIcon = Make("LockIcon", characterLayout);
        characterLayout.SetActive(false);

        var bestContainer = Make("BestContainer", canvas);
        var best = Label("BestScoreLabel", bestContainer, "0");
        var current = Label("CurrentScoreLabel", canvas, "0");
        current.gameObject.SetActive(false);
        var money = Label("MoneyLabel", canvas, "0");

        var multiplier = Make("Multiplier", canvas);
        multiplier.AddComponent<Animator>();
        Make("MultiplierText", multiplier).AddComponent<TextMesh>();
        Sprite("MultiplierBack", multiplier);
        var counter = Make("Counter", canvas).AddComponent<Animator>();

        var popupObject = Make("InfoPopup", canvas);
        var popup = popupObject.AddComponent<InfoPopup>();
        Set(popup, ("infoText", Label("InfoText", popupObject, "")));
        // The popup's close button is wired here and is not among UIManager's buttons.
        Button("ClosePopupButton", popupObject).onClick.AddListener(popup.ClosePopup);
        popupObject.SetActive(false);

        // Added last, after GameManager and TutorialManager. Its fields are filled by Set only
        // after AddComponent returns.
        Set(canvas.AddComponent<UIManager>(),
            ("buttons", new[] { play, replay, continueButton, openFromMenu, openFromSummary, close, select, next, prev }),
            ("bestScoreLabel", best),
            ("currentScoreLabel", current),
            ("multiplier", multiplier),
            ("counter", counter),
            ("characterName", characterName),
            ("characterCost", characterCost),
            ("moneyLabel", money),
            ("infoPopup", popup),
            ("startButtonLayout", startLayout),
            ("endButtonLayout", endLayout),
            ("characterButtonLayout", characterLayout),
            ("bestContainer", bestContainer),
            ("continueContainer", continuePanel),
            ("lockIcon", lockIcon),
            ("unlockedCharacterIconMain", menuBadge.gameObject),
            ("unlockedCharacterIconSummary", summaryBadge.gameObject),
            ("descriptionBox", descriptionBox),
            ("multiplierColors", new[] { new Color(1f, 1f, 0.4f), new Color(1f, 0.6f, 0f), Color.red }));
    }

    static GameObject Make(string name, GameObject parent = null, float x = 0f, float y = 0f)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent?.transform);
        // Set after SetParent, so x and y are local: the children of Sensei sit relative to (5,
        // -0.75).
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    static GameObject Sprite(string name, GameObject parent)
    {
        var go = Make(name, parent);
        go.AddComponent<SpriteRenderer>();
        return go;
    }

    static Rigidbody2D Body(string name, GameObject parent, bool simulated)
    {
        var body = Make(name, parent).AddComponent<Rigidbody2D>();
        // Plate parts start simulated; halves, sticks and sushi chunks start with simulation off.
        body.simulated = simulated;
        return body;
    }

    static BoxCollider2D Box(GameObject go, float width, float height, bool trigger)
    {
        var box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    static Animator Disabled(Animator animator)
    {
        animator.enabled = false;
        return animator;
    }

    static Text Label(string name, GameObject parent, string text)
    {
        var label = Make(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    static Button Button(string name, GameObject parent)
    {
        return Make(name, parent).AddComponent<Button>();
    }

    /// <summary>
    /// Sets fields as the inspector does, private serialized ones too.
    /// </summary>
    static void Set(object target, params (string name, object value)[] fields)
    {
        foreach (var (name, value) in fields)
        {
            var type = target.GetType();
            FieldInfo field;
            // Walks from the runtime type up through the base types, and DeclaredOnly with
            // NonPublic finds a private field of a base class. A name that no class declares ends
            // with type null, and GetField then throws NullReferenceException.
            while ((field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) == null)
            {
                type = type.BaseType;
            }
            // SetValue throws ArgumentException when the value does not fit the field's type, such
            // as a GameObject given for a Transform field.
            field.SetValue(target, value);
        }
    }
}
