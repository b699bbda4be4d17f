// The start: plays Unity's part for the game in src/. It builds the boot objects the boot scene would hold,
// adds a blank placeholder level when a level scene loads (a "Ground" box, and the "Restart_Start" SpawnPoint where
// the scene has none), and runs frames while it reads typed commands from standard input (see README.md).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Boot
{
    private static readonly string[] levelFree = { SceneManager.BootScene, "main-menu" };

    // Builds the boot objects: GameManager with its sibling components and the controllers it references,
    // and ScreenManager with one inactive child per screen class.
    public static GameManager Build()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        SceneManager.sceneLoaded += OnSceneLoaded;

        GameObject managerObject = Root("GameManager", typeof(VersionChecker), typeof(ScoreController), typeof(GoalController),
            typeof(SaveDataController), typeof(CheatController), typeof(UnlockablesController), typeof(GraphicsController),
            typeof(SMSNetworkController), typeof(DemoResetter), typeof(Screenshotter), typeof(BailAchievementValidator),
            typeof(FolksAchievementValidator), typeof(TonyAchievementValidator), typeof(GoalSFX));
        GameManager gm = managerObject.AddComponent<GameManager>();
        gm.sfx = Child(managerObject, "UIAudio").AddComponent<UIAudioController>();
        gm.music = Child(managerObject, "Music").AddComponent<MusicController>();
        gm.steam = Child(managerObject, "Steam").AddComponent<SteamAchievements>();
        gm.gamepad = Child(managerObject, "Gamepad").AddComponent<GamepadInfo>();
        // On its own object: it destroys its object once ACAB is unlocked.
        Child(managerObject, "AcabCombo", typeof(AcabComboValidator));

        GameObject screens = Root("ScreenManager", typeof(ScreenManager), typeof(DDOL), typeof(UnityEngine.EventSystems.EventSystem));
        ScreenManager manager = screens.GetComponent<ScreenManager>();
        manager.cam3D = Child(screens, "Cam3D", typeof(Camera), typeof(PostProcess), typeof(cPrecision), typeof(DigitalRuby.SimpleLUT.SimpleLUT)).GetComponent<Camera>();
        manager.camUI = Child(screens, "CamUI", typeof(Camera)).GetComponent<Camera>();
        // What the scene links across its two roots: the game image the cameras draw into, which GraphicsController
        // shows the picture on and the screen size scales, and the colour effect (LUT) on the 3D camera.
        GraphicsController graphics = managerObject.GetComponent<GraphicsController>();
        UnityEngine.UI.RawImage gameImage = Child(screens, "GameImage", typeof(UnityEngine.UI.RawImage)).GetComponent<UnityEngine.UI.RawImage>();
        Link(graphics, "gameImage", gameImage);
        Link(graphics, "lut", manager.cam3D.GetComponent<DigitalRuby.SimpleLUT.SimpleLUT>());
        Link(manager, "screenRect", gameImage.GetComponent<RectTransform>());
        Child(screens, "PhoneUI", typeof(Animator), typeof(PhoneSFX)).AddComponent<PhoneUI>();
        Child(screens, "SMSNotifier").AddComponent<SMSNotifier>();
        foreach (Type type in typeof(UIScreen).Assembly.GetTypes().Where(t => typeof(UIScreen).IsAssignableFrom(t) && !t.IsAbstract))
        {
            GameObject screen = Child(screens, type.Name, typeof(Animator), typeof(AudioSource), typeof(SingleSFX));
            screen.SetActive(false);
            screen.AddComponent(type);
        }
        gm.initialScreen = screens.GetComponentInChildren<BroughtByScreen>(true);
        GameObject hud = gm.initialScreen.transform.parent.Find("GameScreen").gameObject;
        foreach (Type type in new[] { typeof(CornerMessageDisplay), typeof(SpinUI), typeof(SpeedLinesDisplay), typeof(DirectionalBufferDisplay) })
            Child(hud, type.Name, typeof(Animator)).AddComponent(type);

        // The Boot data (below) is read first: a field it sets gets no placeholder.
        List<JsonProperty> data = new List<JsonProperty>();
        foreach (string file in Directory.GetFiles(Path.Combine(Resources.Root, "Boot"), "*.json").OrderBy(f => f))
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file)))
                data.AddRange(doc.RootElement.Clone().EnumerateObject());
        // Unset scene references get blank placeholders (placeholders' own fields too, a few levels deep); a screen
        // without buttons selects nothing, and GameManager's references are set at run time, as is the screen's
        // ControlMapper (the one in Boot/Options.json, found with FindObjectOfType).
        for (int depth = 0; depth < 3; depth++)
            foreach (GameObject root in new[] { managerObject, screens })
                foreach (Component c in root.GetComponentsInChildren<Component>(true))
                    if (!(c is GameManager)) Prefabs.FillPlaceholders(c, f => f.Name == "firstSelected" || f.FieldType == typeof(Rewired.UI.ControlMapper.ControlMapper)
                        || data.Any(e => e.Name == c.GetType().Name && e.Value.TryGetProperty(f.Name, out _)));
        // The scene's values (riders, levels, tracks, item prefabs, the buttons on the screens and what they call)
        // come from the files in Resources/Boot: {"ClassName": {field: value, "children": [prefab nodes]}}.
        foreach (JsonProperty entry in data)
            foreach (GameObject root in new[] { managerObject, screens })
                foreach (Component c in root.GetComponentsInChildren<Component>(true).Where(c => c.GetType().Name == entry.Name))
                    Prefabs.Apply(c, entry.Value);
        managerObject.SetActive(true);
        screens.SetActive(true);
        return gm;
    }

    private static GameObject Root(string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        go.SetActive(false);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    // Sets a serialized field to an object under the other root (the Boot data reaches only inside its own).
    private static void Link(Component owner, string field, object value)
    {
        owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(owner, value);
    }

    private static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    // What a level scene must hold for a round: ground to ride on and the spawn point.
    private static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        if (scene.name == SceneManager.BootScene) { Build(); return; }
        if (levelFree.Contains(scene.name)) return;
        // A scene's own objects, where the data has them (the credits corridor, the tutorial's gates).
        GameObject content = Resources.Load<GameObject>("Scenes/" + scene.name);
        if (content != null) UnityEngine.Object.Instantiate(content);
        GameObject ground = new GameObject("Ground", typeof(BoxCollider));
        ground.layer = LayerMask.NameToLayer("Ground");
        ground.transform.position = new Vector3(0, -0.5f, 0);
        ground.GetComponent<BoxCollider>().size = new Vector3(1000, 1, 1000);
        if (GameObject.Find("Restart_Start") == null) new GameObject("Restart_Start", typeof(SpawnPoint));
    }
}

public static class Program
{
    private static readonly List<UIScreen> shown = new List<UIScreen>();

    public static void Main()
    {
        Boot.Build();
        // The first frame runs GameManager.Start, which pushes the first screen, before any command.
        Frames(PlayerLoop.FrameTime);
        Player input = ReInput.players.GetPlayer(0);
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            // Action names may hold spaces ("Move Horizontal"); an axis value is the last word.
            string arg = string.Join(" ", words.Skip(1));
            switch (words[0])
            {
                case "press": input.Press(arg); Frames(0.1f); break;
                case "hold": input.SetButton(arg, true); Frames(0.05f); break;
                case "release": input.SetButton(arg, false); Frames(0.05f); break;
                case "axis": input.SetAxis(string.Join(" ", words.Skip(1).Take(words.Length - 2)), float.Parse(words[words.Length - 1], CultureInfo.InvariantCulture)); Frames(0.05f); break;
                case "anim": Anim(arg); Frames(0.05f); break;
                case "wait": Frames(float.Parse(arg, CultureInfo.InvariantCulture)); break;
                case "look": Look(); break;
                case "quit": Application.Quit(); break;
                default: Console.WriteLine("? press|hold|release ACTION, axis ACTION VALUE, anim NAME, wait SECONDS, look, quit"); break;
            }
        }
        while (!Application.quitRequested) Frames(1);
        PlayerPrefs.Save();
    }

    // Runs frames for that long, reporting the screens (a test runs the start's frames too).
    public static void Frames(float seconds)
    {
        for (float t = 0; t < seconds && !Application.quitRequested; t += PlayerLoop.FrameTime)
        {
            PlayerLoop.Step();
            Report();
        }
    }

    // Prints each screen that was pushed (turned on) or popped (turned off) since the last frame.
    private static void Report()
    {
        // None between a demo build's reset destroying the boot objects and "_preload" building them again.
        ScreenManager manager = ScreenManager.Instance;
        UIScreen[] active = manager != null ? manager.GetComponentsInChildren<UIScreen>() : new UIScreen[0];
        foreach (UIScreen s in shown.Where(s => !active.Contains(s)).ToArray()) { shown.Remove(s); Console.WriteLine("pop  " + s.GetType().Name); }
        foreach (UIScreen s in active.Where(s => !shown.Contains(s))) { shown.Add(s); Console.WriteLine("push " + s.GetType().Name); }
    }

    // Sends an animation event to the active animators' objects, or enters a StateMachineBehaviour on them.
    private static void Anim(string name)
    {
        Type behaviour = typeof(UIScreen).Assembly.GetType(name);
        foreach (Animator a in UnityEngine.Object.FindObjectsOfType<Animator>().Where(a => a.isActiveAndEnabled))
        {
            if (behaviour != null && typeof(StateMachineBehaviour).IsAssignableFrom(behaviour)) a.EnterState(behaviour);
            else a.gameObject.SendMessage(name);
        }
    }

    // Prints the texts of the screens on top.
    private static void Look()
    {
        foreach (UIScreen s in shown.Skip(Math.Max(0, shown.Count - 2)))
        {
            Console.WriteLine("[" + s.GetType().Name + "]");
            foreach (TMP_Text t in s.GetComponentsInChildren<TMP_Text>()) if (!string.IsNullOrEmpty(t.text)) Console.WriteLine("  " + t.name + ": " + t.text);
            foreach (UnityEngine.UI.Text t in s.GetComponentsInChildren<UnityEngine.UI.Text>()) if (!string.IsNullOrEmpty(t.text)) Console.WriteLine("  " + t.name + ": " + t.text);
            foreach (UnityEngine.UI.Slider t in s.GetComponentsInChildren<UnityEngine.UI.Slider>()) Console.WriteLine("  " + t.name + ": " + t.value.ToString(CultureInfo.InvariantCulture));
            foreach (TMP_Dropdown t in s.GetComponentsInChildren<TMP_Dropdown>()) if (t.options.Count > 0) Console.WriteLine("  " + t.name + ": " + t.options[t.value].text);
            foreach (UnityEngine.UI.Image t in s.GetComponentsInChildren<UnityEngine.UI.Image>()) if (t.fillAmount < 1) Console.WriteLine("  " + t.name + ": " + t.fillAmount.ToString(CultureInfo.InvariantCulture));
            // A row of images made at run time (a rider's stat points) prints as its count.
            foreach (Transform t in s.GetComponentsInChildren<Transform>())
                if (t.childCount > 0 && t.Cast<Transform>().All(c => c.name.EndsWith("(Clone)") && c.childCount == 0 && c.GetComponent<UnityEngine.UI.Image>() != null))
                    Console.WriteLine("  " + t.name + ": " + t.childCount);
        }
    }
}
