// The host's part, which Unity plays for the real game: it builds the scenes in code as the
// editor's scene files would, runs the frames and takes typed commands, one a line.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    public static readonly string[] Levels = { "FirstLevel", "SecondLevel", "ThirdLevel", "FourthLevel", "FifthLevel", "SixthLevel", "SeventhLevel", "EightLevel", "NinthLevel", "TenthLevel" };

    public static void Main(string[] args)
    {
        Start(args[0]);
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            try
            {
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
        Engine.objects.ToList().ForEach(UnityEngine.Object.DestroyImmediate);
        Application.persistentDataPath = Directory.CreateDirectory(saveDir).FullName;
        Engine.sceneBuilder = Build;
        Engine.quit = false;
        Application.LoadLevel("Loading");
        Engine.Frame();
        Engine.Frame();
    }

    /// <summary>
    /// Carries out one command, then runs one frame.
    /// </summary>
    public static void Command(string line)
    {
        string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (w.FirstOrDefault())
        {
            case "click" when w[1] == "ad":
                AdsManager.Instance.TapInterstitial();
                break;
            case "click":
                GameObject go = Find(w[1]);
                if (go != null && go.activeInHierarchy && go.GetComponent<Button>().enabled)
                {
                    go.GetComponent<Button>().onClick();
                }
                else
                {
                    Console.WriteLine("Can't click " + w[1]);
                }
                break;
            case "key":
                Engine.Press(Enum.Parse<KeyCode>(w[1]));
                break;
            case "wait":
                for (int i = 0; i < float.Parse(w[1]) * 50; i++)
                {
                    Engine.Frame();
                }
                break;
            case "move":
                Find(w[1]).transform.position = new Vector3(float.Parse(w[2]), float.Parse(w[3]), float.Parse(w[4]));
                break;
            case "show":
                Console.WriteLine($"Scene {Application.loadedLevelName}, timeScale {Time.timeScale}, audio paused {AudioListener.pause}");
                foreach (GameObject o in Engine.objects.Where(o => o.activeInHierarchy))
                {
                    Vector3 p = o.transform.position;
                    Quaternion r = o.transform.rotation;
                    Console.WriteLine($"{PathOf(o.transform)} ({p.x}, {p.y}, {p.z}) rotation ({r.x:0.00}, {r.y:0.00}, {r.z:0.00}, {r.w:0.00})"
                        + (o.GetComponent<Text>() is Text t ? $" text \"{t.text}\"" : "")
                        + (o.GetComponent<Image>() is Image i ? " sprite " + i.sprite?.name : "")
                        + (o.GetComponent<Button>() is Button b ? " button " + (b.enabled ? "on" : "off") : "")
                        + (o.GetComponent<Animator>() is Animator a ? " Run " + a.GetBool("Run") : "")
                        + (o.GetComponent<Renderer>() is Renderer n ? " renderer " + (n.enabled ? "on" : "off") : "")
                        + (o.GetComponent<Light>() is Light l ? " light " + (l.enabled ? "on" : "off") : ""));
                }
                break;
            default:
                Console.WriteLine("Commands: click PANEL/BUTTON, click ad, key Escape, wait SECONDS, move NAME X Y Z, show");
                break;
        }
        Engine.Frame();
    }

    /// <summary>
    /// The live object at this path of names, such as "MainMenuPanel/Play".
    /// </summary>
    public static GameObject Find(string path) => Engine.objects.FirstOrDefault(go => ("/" + PathOf(go.transform)).EndsWith("/" + path));

    static string PathOf(Transform t) => (t.parent == null ? "" : PathOf(t.parent) + "/") + t.gameObject.name;

    static void Build(string scene)
    {
        if (scene == "Loading")
        {
            GameObject prefab = new GameObject("GameManagerPrefab");
            prefab.SetActive(false);
            prefab.AddComponent<GameManager>();
            new GameObject("Loader").AddComponent<Loader>()._GameManger = prefab;
        }
        if (scene == "Loading" || scene == "MainMenu")
        {
            Menu();
        }
    }

    static void Menu()
    {
        MainUI ui = new GameObject("MainUI").AddComponent<MainUI>();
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
        ui.LevelsButton = Levels.Select((level, i) => AddButton(selection, "Level" + (i + 1), () => ui.LevelToUpload(level))).ToArray();
        ui.LevelSprite = Enumerable.Range(1, 11).Select(i => new Sprite { name = i < 11 ? "Level" + i : "Lock" }).ToArray();
        AddButton(selection, "Back", () => ui.OnBackPressed("LevelSelectionPanel"));
        AddButton(exit, "Yes", ui.QuitGame);
        AddButton(exit, "No", () => ui.OnBackPressed("ExitPanel"));
        new GameObject("SoundManager").AddComponent<SoundManager>();
    }

    static GameObject Child(string name, GameObject parent, bool active = true)
    {
        GameObject go = new GameObject(name);
        go.transform.parent = parent.transform;
        go.SetActive(active);
        return go;
    }

    static Button AddButton(GameObject panel, string name, Action onClick)
    {
        GameObject go = Child(name, panel);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        button.onClick = onClick;
        return button;
    }
}
