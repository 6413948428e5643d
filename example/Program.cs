// The host's part, which Unity plays for the real game: it builds the scenes in code as the
// editor's scene files would, runs the frames and takes typed commands, one a line.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Scene names in play order. A name's index picks its selection button (index 0 is Level1)
    /// and, in Level, the scene that Next loads. Build gives the level layout only to these names.
    /// </summary>
    public static readonly string[] Levels = { "FirstLevel", "SecondLevel", "ThirdLevel", "FourthLevel", "FifthLevel", "SixthLevel", "SeventhLevel", "EightLevel", "NinthLevel", "TenthLevel" };

    public static void Main(string[] args)
    {
        // The first argument names the save folder, created if missing.
        Start(args[0]);
        string line;
        // Reads one command a line until Application.Quit sets Engine.quit or input ends.
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            try
            {
                // A failing command, such as one with a missing argument, an unknown key name or a
                // move of an object not found, only prints its message. The loop goes on, but that
                // line's closing frame doesn't run.
                Command(line);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }
        }
    }

    /// <summary>
    /// Starts the game afresh, saving to saveDir: the scene "Loading", built and started.
    /// </summary>
    public static void Start(string saveDir)
    {
        // Every object goes, those kept by DontDestroyOnLoad too, so nothing from a previous run
        // stays. The list is copied because each destroy removes from Engine.objects.
        Engine.objects.ToList().ForEach(UnityEngine.Object.DestroyImmediate);
        // CreateDirectory also accepts an existing folder, so a save folder can be reused between
        // starts.
        Application.persistentDataPath = Directory.CreateDirectory(saveDir).FullName;
        Engine.sceneBuilder = Build;
        Engine.quit = false;
        // Pending async loads are dropped; one left holding its activation would block the load
        // below.
        Engine.loads.Clear();
        // LoadLevel only queues the scene. The first frame builds "Loading" and runs Awake; the
        // second runs Start and the first Update.
        Application.LoadLevel("Loading");
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>
    /// Carries out one command, then runs one frame.
    /// </summary>
    public static void Command(string line)
    {
        // Empty entries are dropped, so extra spaces don't matter. A blank line gives no first
        // word and falls to the help text.
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w.FirstOrDefault())
        {
            // Must precede the plain click case, which would take "click ad" as an object path. A
            // click with no second word throws here.
            case "click" when w[1] == "ad":
                AdsManager.Instance.TapInterstitial();
                break;
            case "click":
                GameObject go = Find(w[1]);
                // Only a button a player could press is clicked: found, active with all its
                // parents, and holding an enabled Button. A missing Button makes ?. give null,
                // which isn't true.
                if (go != null && go.activeInHierarchy && go.GetComponent<Button>()?.enabled == true)
                {
                    go.GetComponent<Button>().onClick();
                }
                else
                {
                    Console.WriteLine("Can't click " + w[1]);
                }
                break;
            case "key":
                // KeyCode has only Escape. Input.GetKeyDown sees the press only in this command's
                // closing frame, after which Engine clears it.
                Engine.Press(Enum.Parse<KeyCode>(w[1]));
                break;
            case "wait":
                // Fifty frames a second: "wait 1" runs 50 here plus the closing one, and "wait 0"
                // only the closing one. At timeScale 0 frames still run, but scaled time and
                // physics stand still.
                for (int i = 0; i < float.Parse(w[1]) * 50; i++)
                {
                    Engine.Frame();
                }
                break;
            case "move":
                // The object jumps there with no physics between. The closing frame's physics step
                // sees the new place and sends any trigger or collision messages.
                Find(w[1]).transform.position = new Vector3(float.Parse(w[2]), float.Parse(w[3]), float.Parse(w[4]));
                break;
            case "show":
                Console.WriteLine($"Scene {Application.loadedLevelName}, timeScale {Time.timeScale}, audio paused {AudioListener.pause}");
                // Only objects active in their hierarchy, in creation order, each followed by the
                // parts for the components it has.
                foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy))
                {
                    Vector3 p = o.transform.position;
                    Quaternion r = o.transform.rotation;
                    // An Image without a sprite prints an empty name; an Animator shows only its
                    // Run bool.
                    Console.WriteLine($"{PathOf(o.transform)} ({p.x}, {p.y}, {p.z}) rotation ({r.x:0.00}, {r.y:0.00}, {r.z:0.00}, {r.w:0.00})"
                        + (o.GetComponent<Text>() is Text t ? $" text \"{t.text}\"" : "")
                        + (o.GetComponent<Image>() is Image i ? " sprite " + i.sprite?.name : "")
                        + (o.GetComponent<Button>() is Button b ? " button" + On(b.enabled) : "")
                        + (o.GetComponent<Animator>() is Animator a ? " Run " + a.GetBool("Run") : "")
                        + (o.GetComponent<Renderer>() is Renderer n ? " renderer" + On(n.enabled) : "")
                        + (o.GetComponent<Light>() is Light l ? " light" + On(l.enabled) : ""));
                }
                break;
            default:
                Console.WriteLine("Commands: click PANEL/BUTTON, click ad, key Escape, wait SECONDS, move NAME X Y Z, show");
                break;
        }
        // Every command, help and unknown ones included, ends with one frame, so state read after
        // a command already holds that frame's Updates.
        Engine.Frame();
    }

    /// <summary>
    /// The live object at this path of names, such as "MainMenuPanel/Play".
    /// </summary>
    public static GameObject Find(string path) => Engine.objects.FirstOrDefault(go => ("/" + PathOf(go.transform)).EndsWith("/" + path));

    static string On(bool enabled) => enabled ? " on" : " off";

    /// <summary>
    /// Names from the root down joined by "/", such as "MainUI/MainMenuPanel/Play". Find compares
    /// the end of "/" plus this path with "/" plus its argument, so "Play" and "MainMenuPanel/Play"
    /// match whole names but "lay" doesn't. Find also returns inactive objects, and the first
    /// created wins, so "Restart" alone gives the PausePanel one.
    /// </summary>
    static string PathOf(Transform t) => (t.parent == null ? "" : PathOf(t.parent) + "/") + t.gameObject.name;

    /// <summary>
    /// Engine calls this on each scene load and holds back Awake until it returns. Fields set after
    /// AddComponent, like the panels below, are therefore in place before any Awake. An unknown
    /// name builds an empty scene.
    /// </summary>
    static void Build(string scene)
    {
        if (scene == "Loading")
        {
            GameObject prefab = new GameObject("GameManagerPrefab");
            // Kept inactive, so Wake skips its GameManager and Engine sends it no messages while
            // it stays so.
            prefab.SetActive(false);
            prefab.AddComponent<GameManager>();
            new GameObject("Loader").AddComponent<Loader>()._GameManger = prefab;
        }
        // The menu is built both for the opening scene and for "MainMenu", which a level's Menu
        // and Next buttons target.
        if (scene == "Loading" || scene == "MainMenu")
        {
            Menu();
        }
        if (Levels.Contains(scene))
        {
            Level(scene);
        }
    }

    static void Menu()
    {
        MainUI ui = new GameObject("MainUI").AddComponent<MainUI>();
        // Only MainMenuPanel starts active; the selection, exit and loading panels start hidden.
        GameObject main = ui.MainMenuPanel = Child("MainMenuPanel", ui.gameObject);
        GameObject selection = ui.LevelSelectionPanel = Child("LevelSelectionPanel", ui.gameObject, false);
        GameObject exit = ui.ExitPanel = Child("ExitPanel", ui.gameObject, false);
        ui.LoadingPanel = Child("LoadingPanel", ui.gameObject, false);
        ui.LoadingText = Child("LoadingText", ui.LoadingPanel).AddComponent<Text>();
        SoundOnOffUi sound = new GameObject("SoundOnOffUi").AddComponent<SoundOnOffUi>();
        sound.SoundOnSprite = new Sprite { name = "SoundOn" };
        sound.SoundOffSprite = new Sprite { name = "SoundOff" };
        AddButton(main, "Play", ui.OnPlayPressed);
        sound.SoundButton = AddButton(main, "Sound", sound.SoundOnOffSprite).gameObject;
        AddButton(main, "Exit", ui.OnExit);
        AddButton(main, "RateUs", ui.RateUs);
        AddButton(main, "MoreGames", ui.AdClickMain);
        AddButton(main, "Unlock", ui.UnlockAlll);
        // Level1 to Level10 in Levels order; each lambda gets its own level from Select, so Level3
        // loads "ThirdLevel".
        ui.LevelsButton = Levels.Select((level, i) => AddButton(selection, "Level" + (i + 1), () => ui.LevelToUpload(level))).ToArray();
        // Eleven sprites: i = 1 to 10 gives "Level1" to "Level10", and i = 11 gives "Lock", at
        // index 10.
        ui.LevelSprite = Enumerable.Range(1, 11).Select(i => new Sprite { name = i < 11 ? "Level" + i : "Lock" }).ToArray();
        // Back and No pass the name of the panel they sit on.
        AddButton(selection, "Back", () => ui.OnBackPressed("LevelSelectionPanel"));
        AddButton(exit, "Yes", ui.QuitGame);
        AddButton(exit, "No", () => ui.OnBackPressed("ExitPanel"));
        new GameObject("SoundManager").AddComponent<SoundManager>();
    }

    /// <summary>
    /// Every level name gets this same layout at fixed places; only the Restart and Next targets
    /// differ.
    /// </summary>
    static void Level(string scene)
    {
        PlayMode play = new GameObject("PlayMode").AddComponent<PlayMode>();
        play.time = 60;
        GameObject panel = play.PlayModePanel = Child("PlayModePanel", play.gameObject);
        play.TimeText = Child("TimeText", panel).AddComponent<Text>();
        play.TimeText.text = "60";
        AddButton(panel, "Pause", play.Pause);
        play.PausePanel = Child("PausePanel", play.gameObject, false);
        AddButton(play.PausePanel, "Resume", play.Resume);
        play.GameOverPanel = Child("GameOverPanel", play.gameObject, false);
        GameObject complete = Child("LevelCompletePanel", play.gameObject, false);
        // Wraps: FirstLevel (index 0) gives SecondLevel, and TenthLevel gives (9 + 1) % 10 = 0,
        // FirstLevel.
        string next = Levels[(Array.IndexOf(Levels, scene) + 1) % Levels.Length];
        // foreach gives each iteration its own target, so each lambda keeps the scene of its own
        // button.
        foreach ((GameObject parent, string button, string target) in new[] { (play.PausePanel, "Restart", scene), (play.PausePanel, "Menu", "MainMenu"), (play.GameOverPanel, "Restart", scene), (play.GameOverPanel, "Menu", "MainMenu"), (complete, "Next", next), (complete, "Menu", "MainMenu") })
        {
            AddButton(parent, button, () => play.MainMenuAndRestartAndNextLevel(target));
        }
        // Boxes overlap when, on each axis, twice the centre distance is below the sum of sizes.
        // The 1-unit car therefore counts within 2.5 of x = 20: at x = 17.6, 4.8 < 4 + 1.
        GameObject parking = Place("PoliceStationParking", 20, 0, 0);
        BoxCollider area = parking.AddComponent<BoxCollider>();
        area.isTrigger = true;
        area.size = new Vector3(4, 2, 4);
        IsPoliceCarInPoliceStationParking station = parking.AddComponent<IsPoliceCarInPoliceStationParking>();
        station.LevelCompletePanel = complete;
        station.PlayModePanel = panel;
        // No collider, so the marker never takes part in physics; it blinks 1 s on, 0.5 s off by
        // the fields below.
        GameObject marker = Place("ParkingMarker", 20, 3, 0);
        marker.AddComponent<Renderer>();
        marker.AddComponent<Light>();
        ParkingPlaceBlinking blinking = marker.AddComponent<ParkingPlaceBlinking>();
        blinking.onTime = 1;
        blinking.offTime = .5f;
        // The solid 1-unit body that the tests move onto the parking.
        Body("PoliceCar", 0, 0);
        GameObject caught = Place("ThiefCaught", 0, 3, 0);
        caught.SetActive(false);
        // ThiefCaught starts hidden and is shown once the policeman's solid box touches the
        // thief's.
        Body("Policeman", 5, 0).AddComponent<PoliceMan>()._enablesdisables = caught;
        GameObject theaf = Body("Theaf", 0, 20);
        // Besides Body's 1-unit solid box, the thief gets a 6-unit trigger; Engine never pairs two
        // boxes of one object.
        BoxCollider near = theaf.AddComponent<BoxCollider>();
        near.isTrigger = true;
        near.size = new Vector3(6, 6, 6);
        theaf.AddComponent<Animator>();
        theaf.AddComponent<IsPoliceManNear>();
        TheafWayPoints patrol = theaf.AddComponent<TheafWayPoints>();
        // The route in order: +x from the thief's start, then +z, then -x.
        patrol._wayPoints = new[] { Place("WayPoint1", 10, 0, 20), Place("WayPoint2", 10, 0, 30), Place("WayPoint3", 0, 0, 30) }.Select(w => w.transform).ToArray();
        patrol.pauseDuration = 1;
        // Built hidden, like the locator and message below, so none is woken until activated.
        theaf.SetActive(false);
        GameObject locator = Place("ThiefLocator", 0, 3, 0);
        locator.AddComponent<Locator>()._ObjectToLocate = theaf;
        locator.SetActive(false);
        GameObject message = Place("ThiefMessage", 0, 3, 0);
        message.SetActive(false);
        TheafRunAwayAlarm alarm = new GameObject("TheafRunAwayAlarm").AddComponent<TheafRunAwayAlarm>();
        alarm.ActiveTheaf = theaf;
        alarm.ActiveTheafLocator = locator;
        alarm.message = message;
    }

    static GameObject Place(string name, float x, float y, float z)
    {
        GameObject go = new GameObject(name);
        go.transform.position = new Vector3(x, y, z);
        return go;
    }

    /// <summary>
    /// A solid body on the ground, tagged with its name.
    /// </summary>
    static GameObject Body(string name, float x, float z)
    {
        GameObject go = Place(name, x, 0, z);
        go.tag = name;
        go.AddComponent<BoxCollider>();
        return go;
    }

    /// <summary>
    /// Parent first, so activeInHierarchy follows the parent from the start; active defaults to
    /// true.
    /// </summary>
    static GameObject Child(string name, GameObject parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// onClick holds just this one action; the Button is returned for fields that need it.
    /// </summary>
    static Button AddButton(GameObject panel, string name, Action onClick)
    {
        GameObject go = Child(name, panel);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        button.onClick = onClick;
        return button;
    }
}
