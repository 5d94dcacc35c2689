/*
 * Register maps each build index from 0 to 4 to a builder that Engine.LoadScene runs. Each builder
 * makes its objects with Make and Add and wires the scripts' public fields to them. LoadScene
 * holds back Refresh while a builder runs, so Awake and OnEnable reach the scripts only after
 * every field is set and every object has its parent and active state. An array built here from a
 * list of names keeps that list's order, so index 0 is always the first name.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The five scenes, built in code as the editor's scene files would hold them. The order of
/// children is the scripts' contract; sprites and clips are blank placeholders with names.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        // Index 0 is the scene that Program.Start loads first.
        Engine.scenes[0] = MenuScene;
        Engine.scenes[1] = ModeScene;
        Engine.scenes[2] = LevelScene;
        Engine.scenes[3] = () => Make("Loading").AddComponent<LoadingScene>();
        Engine.scenes[4] = Gameplay;
    }

    /// <summary>
    /// The parent is set before the active state; with a null parent the object stays a root. An
    /// object made inactive, or placed under an inactive parent, gets no Awake until it becomes
    /// active in the hierarchy.
    /// </summary>
    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        GameObject made = new GameObject(name);
        made.transform.SetParent(parent?.transform);
        made.SetActive(active);
        return made;
    }

    /// <summary>
    /// Creates a fresh object that holds just its Transform and T, and returns the component rather
    /// than the object.
    /// </summary>
    static T Add<T>(string name, GameObject parent = null, bool active = true) where T : Component, new()
    {
        return Make(name, parent, active).AddComponent<T>();
    }

    /// <summary>
    /// Names run from name0 up to one below count, so Sprites("pressed", 3) gives pressed0,
    /// pressed1 and pressed2.
    /// </summary>
    static Sprite[] Sprites(string name, int count)
    {
        return Enumerable.Range(0, count).Select(i => new Sprite { name = name + i }).ToArray();
    }

    static AudioClip Clip(string name)
    {
        return new AudioClip { name = name };
    }

    static void MainCamera()
    {
        // Camera.main searches for the MainCamera tag, so a scene built without this call has no
        // main camera.
        GameObject camera = Make("Main Camera");
        camera.tag = "MainCamera";
        camera.AddComponent<Camera>();
        camera.AddComponent<AudioSource>();
    }

    static void MenuScene()
    {
        MainCamera();
        // The ad component is added before PluginsInitialization on the same object. Refresh wakes
        // components in the order they were added, so the ad component's Awake sets Instance
        // before PluginsInitialization.Awake checks it.
        GameObject plugins = Make("Plugins");
        ConsoliAds ads = plugins.AddComponent<ConsoliAds>();
        ads.rate_us_url = "https://play.google.com/store/apps/details?id=com.example.cartransporter";
        ads.more_apps_url = "https://play.google.com/store/apps/developer?id=Example";
        plugins.AddComponent<PluginsInitialization>();

        MainMenu menu = Add<MainMenu>("MainMenu");
        menu.button_press_clip = Clip("click");
        // MainMenu's children are made in the order menu, settings, exit; index 0, the menu panel,
        // is the parent used just below.
        menu.main_menu_dialogues = new[] { "MenuPanel", "SettingsPanel", "ExitPanel" }.Select(n => Make(n, menu.gameObject)).ToArray();
        GameObject panel = menu.main_menu_dialogues[0];
        // All six buttons start inactive under the menu panel.
        menu.menu_panel_buttons = new[] { "Play", "Setting", "Exit", "Rate", "Moreapp", "Games" }.Select(n => Make(n, panel, false)).ToArray();
        // Index 0 is the sound-on sprite, and the Sound image starts with it.
        menu.sound_images = new[] { new Sprite { name = "sound_on" }, new Sprite { name = "sound_off" } };
        menu.sound_img_position = Add<Image>("Sound", panel);
        menu.sound_img_position.sprite = menu.sound_images[0];
        menu.remove_ads = Make("RemoveAds", panel);
        Add<RewardedVideo>("RewardedVideo", panel);
        menu.pressed_sprites = Sprites("pressed", 3);
        menu.un_pressed_sprites = Sprites("unpressed", 3);
        menu.images = new[] { "Buttons", "Tilt", "Steering" }.Select(n => Add<Image>(n, menu.main_menu_dialogues[1])).ToArray();
        // Only the first image gets its pressed sprite, so Buttons shows pressed0 while Tilt and
        // Steering show unpressed1 and unpressed2.
        for (int i = 0; i < 3; i++)
        {
            menu.images[i].sprite = i == 0 ? menu.pressed_sprites[i] : menu.un_pressed_sprites[i];
        }
        // The icon cycler sits on the MainMenu object. Its three images are under the exit panel,
        // and it picks from four sprites, game0 to game3.
        AllGameIcons icons = menu.gameObject.AddComponent<AllGameIcons>();
        icons.icons = new[] { "Icon1", "Icon2", "Icon3" }.Select(n => Add<Image>(n, menu.main_menu_dialogues[2])).ToArray();
        icons.icon_sprites = Sprites("game", 4);
    }

    static void ModeScene()
    {
        // Unlike the menu and level scenes, this one makes no camera. Only Expert gets a Lock
        // child, and the lock dialogue starts hidden.
        ModeSelection selection = Add<ModeSelection>("ModeSelection");
        selection.mode = Make("Modes", selection.gameObject);
        Make("Normal", selection.mode);
        selection.lock_img = Make("Lock", Make("Expert", selection.mode));
        selection.lock_dialogue = Make("LockDialogue", selection.gameObject, false);
    }

    static void LevelScene()
    {
        MainCamera();
        LevelSelection selection = Add<LevelSelection>("LevelSelection");
        selection.btn_clip = Clip("click");
        selection.levels = Make("Levels", selection.gameObject);
        // Ten buttons, Level0 to Level9, are made under Levels, each with a Lock child, so a
        // level's number matches its child position.
        for (int i = 0; i < 10; i++)
        {
            Make("Lock", Make("Level" + i, selection.levels));
        }
        selection.lock_dialogue = Make("LockDialogue", selection.gameObject, false);
    }

    static void Gameplay()
    {
        MainCamera();
        // The Audio tag lets FindGameObjectWithTag locate this source.
        Add<AudioSource>("Audio").gameObject.tag = "Audio";
        GameObject controls = Make("Controls");
        GameObject hud = Make("HUD", controls);
        GameObject drive = Make("DriveControls", controls);
        // AttachControls starts hidden along with its Drop child, while HUD and DriveControls
        // start shown.
        Make("Drop", Make("AttachControls", controls, false));
        // The timer text starts hidden under the HUD.
        Text timer = Add<Text>("Timer", hud, false);
        foreach (string name in new[] { "Gas", "Brake", "Camera", "Left", "Right", "Wheel" })
        {
            Make(name, drive);
        }
        Make("Pause", hud);
        GameObject dialogues = Make("Dialogues");
        // All nine panels start hidden and are indexed in the order listed: 0 is PausePanel, 2
        // Failure, 3 Complete and 5 Unload.
        GameObject[] panels = new[] { "PausePanel", "TimeUp", "Failure", "Complete", "Intro", "Unload", "Rating", "ExpertDone", "NormalDone" }
            .Select(n => Make(n, dialogues, false)).ToArray();
        // Both level messages sit hidden inside the Unload panel.
        Make("Level4Message", panels[5], false);
        Make("Level8Message", panels[5], false);

        GameObject events = Make("EventHandling");
        GameManager manager = events.AddComponent<GameManager>();
        TimeSystem time = events.AddComponent<TimeSystem>();
        // This is set while loading, so no OnEnable is sent and the countdown's Update stays off
        // until something enables it. time_limit is set before TimeSystem.Awake copies it into
        // time_left, so the clock starts at 60 seconds.
        time.enabled = false;
        time.time_limit = 60;
        time.time_text = timer;
        // All four scripts share one object, so TimeSystem's GetComponent<GameManager> finds this
        // manager.
        TargetsHandling targets = events.AddComponent<TargetsHandling>();
        LevelTime level_time = events.AddComponent<LevelTime>();
        // game_over[0] is the time-up message and game_over[1] the crash message, both hidden
        // inside the Failure panel.
        manager.game_over = new[] { Make("TimeUpMessage", panels[2], false), Make("CrashMessage", panels[2], false) };
        // There is one Time text in Failure and one in Complete, both with the same name.
        level_time.time_text = new[] { Add<Text>("Time", panels[2]), Add<Text>("Time", panels[3]) };
        manager.vehicle_img_position = Add<Image>("Vehicle", hud);
        // There are ten vehicle sprites and ten objective sprites, as many as the levels built
        // below.
        manager.vehicles_images = Sprites("vehicle", 10);
        manager.objective_img_position = Add<Image>("Objective", hud);
        manager.obj_images = Sprites("objective", 10);
        manager.Cars_img = new[] { "CarIcon1", "CarIcon2", "CarIcon3" }.Select(n => Make(n, hud)).ToArray();
        manager.clips = new[] { Clip("click"), Clip("fail"), Clip("complete") };
        // One RemoveAds object sits on the HUD and one in the pause panel.
        manager.removeAdsButton = new[] { Make("RemoveAds", hud), Make("RemoveAds", panels[0]) };
        // This is a hidden root object, outside both Controls and Dialogues.
        manager.unload_cars = Make("UnloadCars", null, false);

        GameObject player = Make("Player");
        // The Player tag and the Front and Back colliders belong to this root. Each of Car1 to
        // Car3 under Cars carries both a GameOver script and a Collider.
        player.tag = "Player";
        Add<AudioSource>("EngineSound", player);
        player.AddComponent<EVP.VehicleAudio>();
        player.AddComponent<Rigidbody>();
        Add<Collider>("Front", player);
        Add<Collider>("Back", player);
        GameObject cars = Make("Cars", player);
        foreach (string name in new[] { "Car1", "Car2", "Car3" })
        {
            Add<GameOver>(name, cars).gameObject.AddComponent<Collider>();
        }
        // Floor is a separate root tagged Floor, not a child of the player.
        Add<Collider>("Floor").gameObject.tag = "Floor";

        // Levels 4 and 8 unload cars before parking, level 1 attaches first; the later spots of a
        // chain start hidden and the last has no next_parking.
        manager.levels = new GameObject[10];
        targets.third_targets = new GameObject[10];
        for (int i = 0; i < 10; i++)
        {
            GameObject level = manager.levels[i] = Make("Level" + i);
            // Each level gets one hidden ThirdTarget, stored at the level's index so that
            // TargetsHandling can show it.
            targets.third_targets[i] = Make("ThirdTarget", level, false);
            string[] chain = i == 1 ? new[] { "Attach", "Parking" } : i == 4 || i == 8 ? new[] { "UnLoad", "Parking" } : new[] { "Parking" };
            Parking previous = null;
            foreach (string spot in chain)
            {
                Parking parking = Add<Parking>(spot, level, previous == null);
                // Every spot in every level gets Front and Back children that carry
                // ParkingTriggers.
                Add<ParkingTriggers>("Front", parking.gameObject);
                Add<ParkingTriggers>("Back", parking.gameObject);
                if (previous != null)
                {
                    // This links the spot just made as the earlier spot's next_parking: Attach
                    // points to Parking in level 1, and UnLoad points to Parking in levels 4 and
                    // 8.
                    previous.next_parking = parking.gameObject;
                }
                previous = parking;
            }
        }
    }
}
