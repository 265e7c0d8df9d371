// Stands in for the game's Unity scene and player: builds the scene's objects and wires the scripts' fields as the
// scene does, runs frames and turns typed commands into taps, and prints what the screen shows.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Player
{
    /// <summary>
    /// Speed along z actually covered in the last frame, in units per second. It is the car's z
    /// change across one Engine.Frame times 60, so a step of 0.1 gives 6. Screen prints it beside
    /// the car's own currentSpeed.
    /// </summary>
    static float moving;

    public static void Main(string[] args)
    {
        // A number as first argument seeds Random, so its draws repeat from run to run; a
        // non-number makes int.Parse throw before the scene loads.
        if (args.Length > 0)
            UnityEngine.Random.InitState(int.Parse(args[0]));
        Launch();
        Console.WriteLine(Screen());
        string _line;
        while ((_line = Console.ReadLine()) != null)
            Console.WriteLine(Command(_line));
    }

    // Loads the scene and runs its first frame.
    public static void Launch()
    {
        // Load wipes the previous scene's objects, coroutines and overlaps, so retry starts from
        // fresh objects; only PlayerPrefs, kept in a file, carries over.
        Engine.Load(BuildScene);
        Frame();
    }

    public static string Command(string line)
    {
        // Runs of spaces are dropped, so an empty line yields no words, falls to the default case
        // and is reported as unknown.
        string[] _words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        UiManager ui = UiManager.instance;
        float _seconds = 0;
        switch (_words.Length > 0 ? _words[0] : "")
        {
            case "play":
                return Tap(ui.menuPanel, "the menu", ui.StartGame);
            case "hold":
            case "release":
                // A touch lasts one frame only: Engine.Frame clears it at the end, so hold gives
                // one GetMouseButtonDown and release one GetMouseButtonUp, not a held state.
                Input.Touch(_words[0] == "hold");
                Frame();
                break;
            // The seconds become whole frames at 60 per second: wait 0.5 runs 30 frames, and wait
            // 0.01 rounds 0.6 up to 1. A missing or non-numeric time falls through to unknown
            // command.
            case "wait" when _words.Length == 2 && float.TryParse(_words[1], out _seconds):
                for (int i = 0; i < Math.Round(_seconds / Time.deltaTime); i++)
                    Frame();
                break;
            case "next":
                return Tap(ui.levelPassPanel, "the level-passed panel", ui.NextLevel);
            case "retry":
                return Tap(ui.gameOverPanel, "the game-over panel", Launch);
            case "pause":
            case "resume":
                // The call goes to every script, inactive objects included, and no frame runs, so
                // the screen shows the state straight after the call.
                Engine.SendAll("OnApplicationPause", _words[0] == "pause");
                break;
            default:
                return "unknown command: " + line;
        }
        return Screen();
    }

    // A tap on a panel that isn't up changes nothing.
    static string Tap(GameObject panel, string name, Action tap)
    {
        if (!panel.activeSelf)
            return name + " is not up";
        tap();
        return Screen();
    }

    static void Frame()
    {
        float _z = MyCar.instance.transform.position.z;
        Engine.Frame();
        moving = (MyCar.instance.transform.position.z - _z) / Time.deltaTime;
    }

    public static string Screen()
    {
        UiManager ui = UiManager.instance;
        MyCar _car = MyCar.instance;
        List<string> _panels = new List<string>();
        if (ui.menuPanel.activeSelf)
            _panels.Add("menu");
        if (ui.gamePanel.activeSelf)
            _panels.Add("game");
        if (ui.levelPassPanel.activeSelf)
            _panels.Add("passed: " + ui.levelPassTxt.text);
        if (ui.gameOverPanel.activeSelf)
            _panels.Add("game over: " + ui.lastScoreOnOver.text);
        // The car ahead is the running active car with the smallest z greater than the player's;
        // none when no running car is ahead.
        Car _ahead = LevelManager.instance.activeCars.Where(c => c.running && c.transform.position.z > _car.transform.position.z)
            .OrderBy(c => c.transform.position.z).FirstOrDefault();
        // Bonus counts the crash bonus texts currently shown; road is the name of the texture on
        // the road material.
        return string.Format("[{0}] score {1} | last {2} best {3} | level {4}>{5} fill {6:0.00} | turbo {7:0.00}{8} bonus {9} | car z {10:0.00} speed {11:0.00} moving {12:0.00} | next car {13} | road {14}",
            string.Join(", ", _panels), ui.scoreInGameTxt.text, ui.lastSocreTxt.text, ui.bestScoreTxt.text,
            ui.currentLevelBarTxt.text, ui.nextLevelBarTxt.text, ui.fillBar.fillAmount, ui.turboBar.fillAmount,
            _car.turboParticle.activeSelf ? " ON" : "", ui.crashBonusScoreTexts.Count(t => t.gameObject.activeSelf),
            _car.transform.position.z, _car.currentSpeed, moving,
            _ahead == null ? "none" : string.Format("x {0:0.0} z {1:0.00}", _ahead.transform.position.x, _ahead.transform.position.z),
            ThemeManager.instance.roadMaterial.mainTexture.name);
    }

    /// <summary>
    /// Creating a GameObject adds it to Engine.objects, so every part is live unless passed to
    /// MakePrefab; a parent only groups, it does not move the child.
    /// </summary>
    static GameObject Part(string name, GameObject parent)
    {
        GameObject _part = new GameObject(name);
        if (parent != null)
            _part.transform.parent = parent.transform;
        return _part;
    }

    static T Part<T>(string name, GameObject parent) where T : Component, new()
    {
        return Part(name, parent).AddComponent<T>();
    }

    /// <summary>
    /// Runs inside Engine.Load before any Awake, so every field set here is in place when the
    /// scripts wake.
    /// </summary>
    static void BuildScene()
    {
        // The tag must be set before the next line, because Camera.main looks up an active object
        // tagged MainCamera and would otherwise give null.
        Part<Camera>("Main Camera", null).gameObject.tag = "MainCamera";
        Camera.main.transform.position = new Vector3(0, 12, -4);

        UiManager ui = Part<UiManager>("UiManager", null);
        GameObject _canvas = Part("Canvas", null);
        ui.menuPanel = Part("MenuPanel", _canvas);
        ui.gamePanel = Part("GamePanel", _canvas);
        ui.levelPassPanel = Part("LevelPassPanel", _canvas);
        ui.gameOverPanel = Part("GameOverPanel", _canvas);
        ui.levelPassTxt = Part<Text>("LevelPassTxt", ui.levelPassPanel);
        ui.lastSocreTxt = Part<Text>("LastScoreTxt", ui.menuPanel);
        ui.bestScoreTxt = Part<Text>("BestScoreTxt", ui.menuPanel);
        ui.lastScoreOnOver = Part<Text>("LastScoreOnOver", ui.gameOverPanel);
        ui.scoreInGameTxt = Part<Text>("ScoreInGameTxt", _canvas);
        ui.currentLevelBarTxt = Part<Text>("CurrentLevelBarTxt", Part<Image>("CurrentLevelCircle", _canvas).gameObject);
        ui.nextLevelBarTxt = Part<Text>("NextLevelBarTxt", Part<Image>("NextLevelCircle", _canvas).gameObject);
        ui.fillBar = Part<Image>("FillBar", Part<Image>("LevelBar", _canvas).gameObject);
        // Only g and a are set, so the bar is opaque green (0, 1, 0, 1).
        ui.fillBar.color = new Color { g = 1, a = 1 };
        ui.turboBar = Part<Image>("TurboBar", ui.gamePanel);
        ui.crashBonusScoreTexts = new List<Transform>();
        for (int i = 0; i < 4; i++)
        {
            Text _bonus = Part<Text>("CrashBonusScoreTxt", _canvas);
            _bonus.text = "+50";
            _bonus.gameObject.SetActive(false);
            ui.crashBonusScoreTexts.Add(_bonus.transform);
        }
        // This target is the score text's own transform, so the next line moves the score text
        // itself to (0, 10, 6).
        ui.bonusAnimTargetPos = ui.scoreInGameTxt.transform;
        ui.bonusAnimTargetPos.position = new Vector3(0, 10, 6);

        LevelManager _levels = Part<LevelManager>("LevelManager", null);
        // The road leaves the live objects, so it gets no Awake, Start or Update; only its
        // Instantiate copies run.
        _levels.verticleRoadPrefab = Engine.MakePrefab(Part<VerticleRoad>("VerticleRoad", null).gameObject);
        Car _car = Part<Car>("Car", null);
        _car.gameObject.tag = "CarVert";
        _car.gameObject.AddComponent<Rigidbody>();
        _car.gameObject.AddComponent<BoxCollider>().size = new Vector3(1, 0.5f, 0.5f);
        _car.rightForward = new Vector3(0, 90, 0);
        _car.leftForward = new Vector3(0, -90, 0);
        // The skins are children, so MakePrefab takes them out with the car, and Instantiate
        // points each copy's skins list at the copy's own children.
        _car.skins = new List<GameObject> { Part("Skin0", _car.gameObject), Part("Skin1", _car.gameObject), Part("Skin2", _car.gameObject) };
        _levels.carPrefab = Engine.MakePrefab(_car.gameObject);
        _levels.finishLine = Part("FinishLine", null).transform;
        _levels.activeCars = new List<Car>();
        _levels.passiveCars = new List<Car>();
        _levels.activeRoads = new List<Transform>();
        _levels.passiveRoads = new List<Transform>();

        MyCar _myCar = Part<MyCar>("MyCar", null);
        // With the car's box the sizes sum to 1.5 × 1 × 1.5, so the two touch while their centres
        // are under 0.75 apart in x, 0.5 in y and 0.75 in z.
        _myCar.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.5f, 0.5f, 1);
        _myCar.gameObject.AddComponent<Animation>();
        _myCar.normalParticle = Part("NormalParticle", _myCar.gameObject);
        _myCar.turboParticle = Part("TurboParticle", _myCar.gameObject);
        _myCar.crashParticle = Part<ParticleSystem>("CrashParticle", null);

        ThemeManager _themes = Part<ThemeManager>("ThemeManager", null);
        _themes.themes = new List<Theme>();
        foreach (string _look in new[] { "asphalt", "desert", "snow" })
            _themes.themes.Add(new Theme { road = new Texture { name = _look + "-road" }, bg = new Texture { name = _look + "-bg" } });
        _themes.roadMaterial = new Material { name = "Road" };
        _themes.bgMaterial = new Material { name = "Background" };
        _themes.roadHorizontalMaterial = new Material { name = "RoadHorizontal" };

        Part<MyGa>("MyGa", null);
        Part<FacebookManager>("FacebookManager", null);
        Part<LevelParameters>("LevelParameters", null);
    }
}
