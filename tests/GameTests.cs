/*
 * Plays the game's scenes through text commands and checks what a player would see, one scenario
 * per test method. Program.Start(n) opens scene n, and Play feeds command lines such as "tap",
 * "wait" and "touch" to Program.Run in order. The checks read the scene through GameObject.Find
 * and sprite names, and also read PlayerPrefs, the scripts' static fields and the console text
 * collected in output. From these tests, scene 0 is the main menu, 1 is mode selection, 2 is level
 * selection, 3 is loading and 4 is gameplay. Every test follows the same order: the constructor
 * resets state, a scene starts, commands run, then assertions follow.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The engine, PlayerPrefs and the scripts' statics are shared by the whole process.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job, played through the scenes of example/ as a player would: load, tap, wait, touch.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Gathers all console output of one test, so that Lines can pick out the logged events
    /// (analytics, ads, OpenURL, LoadLevel, Quit).
    /// </summary>
    readonly StringWriter output = new StringWriter();

    /// <summary>
    /// xUnit builds a new instance for each test. This resets every saved preference and static
    /// flag the scripts share, and restores timeScale to 1, because a time-up sets it to 0. Without
    /// it, progress or mode from one test would leak into the next.
    /// </summary>
    public GameTests()
    {
        PlayerPrefs.DeleteAll();
        Time.timeScale = 1;
        GameManager.input_choice = 0;
        LevelSelection.current_level = 0;
        ModeSelection.is_expert_mode = false;
        Parking.game_complete = false;
        PluginsInitialization.isPluginInitialized = PluginsInitialization.isRemoveAds = PluginsInitialization.isRewarded = false;
        TimeSystem.is_time_up = false;
        ConsoliAds.Instance = null;
        AllGameIcons.instance = null;
        // Redirecting here, after the reset, means Lines sees only this test's output.
        Console.SetOut(output);
    }

    /// <summary>
    /// Commands run one after another, so a "wait" advances time only after the taps before it have
    /// taken effect.
    /// </summary>
    static void Play(params string[] lines)
    {
        foreach (string line in lines)
        {
            Program.Run(line);
        }
    }

    /// <summary>
    /// GameObject.Find returns only active objects, so this means present and active, not merely
    /// present in the scene.
    /// </summary>
    static bool Shown(string name)
    {
        return GameObject.Find(name) != null;
    }

    /// <summary>
    /// Throws if the object is missing or inactive, has no Image, or has no sprite; call it only on
    /// objects known to be shown.
    /// </summary>
    static string SpriteOf(string name)
    {
        return GameObject.Find(name).GetComponent<Image>().sprite.name;
    }

    /// <summary>
    /// Assumes the main camera carries an AudioSource; the menu's sound setting is read back
    /// through its mute flag.
    /// </summary>
    static bool Muted()
    {
        return Camera.main.GetComponent<AudioSource>().mute;
    }

    /// <summary>
    /// Trims '\r' so Windows line endings don't break the exact-line comparisons. The prefix filter
    /// is plain StartsWith, so "GameAnalytics Fail" keeps only failure events.
    /// </summary>
    string[] Lines(string start)
    {
        return output.ToString().Split('\n').Select(l => l.TrimEnd('\r')).Where(l => l.StartsWith(start)).ToArray();
    }

    [Fact]
    public void Main_menu_starts_analytics_and_reveals_its_buttons_with_the_saved_sound()
    {
        // A saved Sound value of 1 means muted, as the last two asserts confirm.
        PlayerPrefs.SetInt("Sound", 1);
        Program.Start(0);
        // Analytics start-up is logged exactly once when the menu opens.
        Assert.Equal(new[] { "GameAnalytics initialized" }, Lines("GameAnalytics"));
        Assert.True(Shown("MenuPanel") && !Shown("SettingsPanel") && !Shown("ExitPanel") && !Shown("Play"));
        // Buttons appear in stages: Play and Exit after 1.5 s while Rate is still hidden, then
        // Games by 3 s in total.
        Play("wait 1.5");
        Assert.True(Shown("Play") && Shown("Exit") && !Shown("Rate"));
        Play("wait 1.5");
        Assert.True(Shown("Games"));
        Assert.True(Muted());
        Assert.Equal("sound_off", SpriteOf("Sound"));
    }

    [Fact]
    public void Settings_choose_the_control_scheme_and_highlight_it_alone()
    {
        Program.Start(0);
        Play("tap MainMenu SettingHandling Setting");
        Assert.True(Shown("SettingsPanel") && !Shown("MenuPanel"));
        string[] schemes = { "Buttons", "Tilt", "Steering" };
        // Going 2, 1, 0 makes each tap change the scheme, so a highlight left over from the
        // previous choice would be caught.
        foreach (int choice in new[] { 2, 1, 0 })
        {
            Play("tap MainMenu SettingHandling " + schemes[choice]);
            Assert.Equal(choice, GameManager.input_choice);
            // For choice 1 the expected sprites are "unpressed0", "pressed1", "unpressed2".
            Assert.Equal(Enumerable.Range(0, 3).Select(i => (i == choice ? "pressed" : "unpressed") + i), schemes.Select(SpriteOf));
        }
    }

    [Fact]
    public void Sound_toggles_and_carries_into_level_selection_and_gameplay()
    {
        Program.Start(0);
        // From the reset value 0, the first tap turns sound off: the pref becomes 1 and the camera
        // is muted.
        Play("tap MainMenu SettingHandling Sound");
        Assert.True(PlayerPrefs.GetInt("Sound") == 1 && Muted() && SpriteOf("Sound") == "sound_off");
        Play("tap MainMenu SettingHandling Sound");
        Assert.True(PlayerPrefs.GetInt("Sound") == 0 && !Muted() && SpriteOf("Sound") == "sound_on");
        // The third tap mutes again; mode 0 then leads to level selection, which must keep the
        // mute.
        Play("tap MainMenu SettingHandling Sound", "tap MainMenu ControlsHandling Play", "tap ModeSelection ModeSelect 0");
        Assert.True(Muted());
        Play("tap LevelSelection LevelSelect 0");
        // In gameplay the muted setting also hides the object named Audio.
        Assert.True(Muted() && !Shown("Audio"));
    }

    [Fact]
    public void Exit_panel_cycles_the_icons_until_closed_and_quits_on_yes()
    {
        Program.Start(0);
        Play("tap MainMenu ControlsHandling Exit");
        Assert.True(Shown("ExitPanel") && !Shown("MenuPanel"));
        Image icon = GameObject.Find("Icon1").GetComponent<Image>();
        // Clearing the sprite lets the next check see that the icon cycle wrote a new one within a
        // second.
        icon.sprite = null;
        Play("wait 1");
        Assert.NotNull(icon.sprite);
        Play("tap MainMenu ControlsHandling Close");
        Assert.True(Shown("MenuPanel") && !Shown("ExitPanel"));
        // After Close, two seconds pass with the sprite still null, which shows the cycling
        // stopped with the panel.
        icon.sprite = null;
        Play("wait 2");
        Assert.Null(icon.sprite);
        Play("tap MainMenu ControlsHandling ExitYes");
        Assert.Equal(new[] { "Quit" }, Lines("Quit"));
    }

    [Fact]
    public void Links_open_the_plug_in_store_addresses_and_the_games_own()
    {
        Program.Start(0);
        // Each tap logs exactly one OpenURL line, in tap order.
        Play("tap MainMenu ControlsHandling Moreapp", "tap MainMenu ControlsHandling Rate", "tap MainMenu ControlsHandling Game1",
            "tap MainMenu ControlsHandling Game2", "tap MainMenu ControlsHandling Game3");
        Assert.Equal(new[]
        {
            "OpenURL https://play.google.com/store/apps/developer?id=Example",
            "OpenURL https://play.google.com/store/apps/details?id=com.example.cartransporter",
            "OpenURL https://play.google.com/store/apps/details?id=com.example.game1",
            "OpenURL https://play.google.com/store/apps/details?id=com.example.game2",
            "OpenURL https://play.google.com/store/apps/details?id=com.example.game3",
        }, Lines("OpenURL"));
    }

    [Fact]
    public void Removed_ads_hide_the_remove_ads_buttons_in_menu_and_gameplay()
    {
        PlayerPrefs.SetInt("RemoveAds", 1);
        Program.Start(0);
        Assert.False(Shown("RemoveAds"));
        // Gameplay reads the same RemoveAds pref, so every remove-ads button there must be
        // inactive as well.
        Program.Start(4);
        Assert.All(GameObject.Find("EventHandling").GetComponent<GameManager>().removeAdsButton, b => Assert.False(b.activeSelf));
    }

    [Fact]
    public void Mode_selection_keeps_expert_locked_until_unlocked()
    {
        Program.Start(1);
        Play("tap ModeSelection ModeSelect 1");
        // A locked expert tap shows the lock dialogue and stays on scene 1.
        Assert.True(Shown("LockDialogue") && !Shown("Modes") && Application.loadedLevel == 1);
        Play("tap ModeSelection ControlsHandling Ok");
        Assert.True(!Shown("LockDialogue") && Shown("Modes"));
        Play("tap ModeSelection ModeSelect 0");
        Assert.True(Application.loadedLevel == 2 && !ModeSelection.is_expert_mode);
        // Saving ExpertModeOn is what unlocks expert mode; the next start hides the Lock icon.
        PlayerPrefs.SetInt("ExpertModeOn", 1);
        Program.Start(1);
        Assert.False(Shown("Lock"));
        Play("tap ModeSelection ModeSelect 1");
        Assert.True(Application.loadedLevel == 2 && ModeSelection.is_expert_mode);
        Program.Start(1);
        Play("tap ModeSelection ControlsHandling Back");
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void Level_selection_follows_the_mode_progress_locks_and_scroll_limits()
    {
        PlayerPrefs.SetInt("LevelNumber", 2);
        ModeSelection.is_expert_mode = true;
        Program.Start(2);
        Transform levels = GameObject.Find("Levels").transform;
        // Child 0 of each level button is its lock. In expert mode every level but 0 is locked
        // even though LevelNumber is 2, so expert progress does not use that pref.
        Assert.Equal(Enumerable.Range(0, 10).Select(i => i > 0), Enumerable.Range(0, 10).Select(i => levels.GetChild(i).GetChild(0).gameObject.activeSelf));
        Play("tap LevelSelection LevelSelect 2");
        Assert.True(Shown("LockDialogue") && Application.loadedLevel == 2);
        Play("tap LevelSelection ControlsHandling Ok");
        Assert.False(Shown("LockDialogue"));
        // Moving right from the start position is clamped at x 0.
        Play("tap LevelSelection LevelsMove 1");
        Assert.Equal(0, levels.localPosition.x);
        // Five moves left end at x -1040.
        Play("tap LevelSelection LevelsMove -1", "tap LevelSelection LevelsMove -1", "tap LevelSelection LevelsMove -1",
            "tap LevelSelection LevelsMove -1", "tap LevelSelection LevelsMove -1");
        Assert.Equal(-1040, levels.localPosition.x);
        Play("tap LevelSelection ControlsHandling Back");
        Assert.Equal(1, Application.loadedLevel);

        ModeSelection.is_expert_mode = false;
        Program.Start(2);
        levels = GameObject.Find("Levels").transform;
        // In normal mode LevelNumber 2 leaves levels 0 to 2 open and locks 3 to 9.
        Assert.Equal(Enumerable.Range(0, 10).Select(i => i > 2), Enumerable.Range(0, 10).Select(i => levels.GetChild(i).GetChild(0).gameObject.activeSelf));
        Play("tap LevelSelection LevelSelect 2");
        Assert.Equal(2, LevelSelection.current_level);
        // Trace: Start(2) loads 2, Back loads 1, the second Start loads 2, then LevelSelect goes
        // through loading scene 3 on its way to 4.
        Assert.Equal(new[] { "LoadLevel 2", "LoadLevel 1", "LoadLevel 2", "LoadLevel 3", "LoadLevel 4" }, Lines("LoadLevel"));
    }

    [Fact]
    public void Loading_scene_moves_on_to_gameplay_by_itself()
    {
        Program.Start(3);
        // No command is needed; starting scene 3 ends on scene 4.
        Assert.Equal(4, Application.loadedLevel);
    }

    [Fact]
    public void Gameplay_starts_on_the_chosen_level_with_its_sprites_intro_and_controls()
    {
        LevelSelection.current_level = 3;
        // Choice 2 is steering, so the Wheel shows and the Left and Right buttons don't.
        GameManager.input_choice = 2;
        Program.Start(4);
        // Only the object for the chosen level is active among Level0 to Level9.
        Assert.Equal(new[] { 3 }, Enumerable.Range(0, 10).Where(i => Shown("Level" + i)));
        Assert.True(SpriteOf("Vehicle") == "vehicle3" && SpriteOf("Objective") == "objective3");
        Assert.True(!Shown("Left") && !Shown("Right") && Shown("Wheel") && Shown("Gas"));
        Assert.True(Shown("Intro"));
        Play("wait 3");
        // After the 3 s intro, normal mode shows no timer; only expert mode does.
        Assert.True(!Shown("Intro") && !Shown("Timer"));
        Assert.Equal(new[] { "GameAnalytics Start Level 3" }, Lines("GameAnalytics"));
    }

    [Fact]
    public void Pause_mutes_and_resume_keeps_the_controls_while_a_scheme_rebuilds_them()
    {
        Program.Start(4);
        Play("tap GameManager PauseHandling Pause");
        Assert.True(Shown("PausePanel") && Muted() && !Shown("EngineSound") && !Shown("Controls"));
        // The static is changed while paused, with no scheme tap; after Resume the Left control is
        // still shown.
        GameManager.input_choice = 1;
        Play("tap GameManager PauseHandling Resume");
        Assert.True(!Shown("PausePanel") && !Muted() && Shown("EngineSound") && Shown("Left"));
        // Tapping Steering from the pause panel closes it, swaps in the wheel and stores choice 2.
        Play("tap GameManager PauseHandling Pause", "tap GameManager PauseHandling Steering");
        Assert.True(!Shown("PausePanel") && !Shown("Left") && Shown("Wheel") && GameManager.input_choice == 2);
        // Pausing and resuming must not log a failure.
        Assert.Empty(Lines("GameAnalytics Fail"));
    }

    [Fact]
    public void Parking_in_the_last_spot_completes_the_level_and_unlocks_the_next_once()
    {
        Program.Start(4);
        // Touching the front spot alone does not complete the level; the back spot must follow.
        Play("wait 2", "touch Front Front");
        Assert.False(Shown("Complete"));
        Play("touch Back Back");
        Assert.True(Shown("Complete") && !Shown("Controls") && Parking.game_complete);
        // Finishing level 0 saves 1 as the unlocked progress.
        Assert.Equal(1, PlayerPrefs.GetInt("LevelNumber"));
        // The two seconds of waiting show as "00 : 02"; the touches take no time.
        Assert.Equal("00 : 02", GameObject.Find("Time").GetComponent<Text>().text);
        Assert.Equal(new[] { "GameAnalytics Start Level 0", "GameAnalytics Complete Level 0" }, Lines("GameAnalytics"));

        // With progress already at 5, replaying level 0 leaves it at 5, so progress never goes
        // back.
        PlayerPrefs.SetInt("LevelNumber", 5);
        Program.Start(4);
        Play("touch Front Front", "touch Back Back");
        Assert.True(Shown("Complete") && PlayerPrefs.GetInt("LevelNumber") == 5);
    }

    [Fact]
    public void Attach_freezes_the_truck_and_unloading_plays_out_to_the_third_target()
    {
        LevelSelection.current_level = 1;
        Program.Start(4);
        Play("touch Front Front", "touch Back Back");
        GameObject player = GameObject.Find("Player");
        Assert.True(!Shown("DriveControls") && !Shown("HUD") && Shown("AttachControls"));
        // The attach phase freezes every axis of the truck's body and switches its audio off.
        Assert.True(player.GetComponent<Rigidbody>().constraints == RigidbodyConstraints.FreezeAll && !player.GetComponent<EVP.VehicleAudio>().enabled);
        Play("tap Parking ActiveNextParking");
        Assert.True(!Shown("Attach") && Shown("Parking"));

        LevelSelection.current_level = 4;
        Program.Start(4);
        Play("touch Front Front", "touch Back Back");
        // Level 4 hides Car1 and starts unloading with its own message while Parking is shown.
        Assert.True(Shown("Level4Message") && !Shown("Car1") && Shown("UnloadCars") && !Shown("UnLoad") && Shown("Parking"));
        Play("wait 1");
        // One second in, the first car icon is gone and Unload is showing.
        Assert.True(!Shown("CarIcon1") && Shown("CarIcon2") && Shown("Unload"));
        Play("wait 1.5");
        // After 2.5 s in total the third icon is gone, Unload hides and the third target appears.
        Assert.True(!Shown("CarIcon3") && !Shown("Unload") && Shown("ThirdTarget"));

        LevelSelection.current_level = 8;
        Program.Start(4);
        Play("touch Front Front", "touch Back Back");
        // Level 8 uses its own message, hides the level 4 one and keeps Car1, yet reaches the
        // third target within 3 s.
        Assert.True(Shown("Level8Message") && !Shown("Level4Message") && Shown("Car1"));
        Play("wait 3");
        Assert.True(!Shown("Unload") && Shown("ThirdTarget"));
    }

    [Fact]
    public void A_crash_fails_on_the_third_car_in_normal_mode_and_the_first_in_expert()
    {
        Program.Start(4);
        // Three floor touches from two cars, Car1 twice, do not fail the level; the first touch by
        // a third car does.
        Play("touch Car1 Floor", "touch Car1 Floor", "touch Car2 Floor");
        Assert.False(Shown("Failure"));
        Play("touch Car3 Floor");
        Assert.True(Shown("Failure") && Shown("CrashMessage") && !Shown("TimeUpMessage"));
        Assert.Equal(new[] { "GameAnalytics Fail Level 0" }, Lines("GameAnalytics Fail"));

        ModeSelection.is_expert_mode = true;
        Program.Start(4);
        // In expert mode a single car touching the floor fails at once.
        Play("touch Car2 Floor");
        Assert.True(Shown("Failure") && Shown("CrashMessage"));
    }

    [Fact]
    public void Expert_timer_offers_a_video_for_more_time_once_then_fails_on_cancel()
    {
        Program.Start(0);
        ModeSelection.is_expert_mode = true;
        Program.Start(4);
        // The timer appears once the 3 s intro ends.
        Play("wait 3");
        Assert.True(Shown("Timer"));
        Play("wait 59");
        Assert.False(Shown("TimeUp"));
        // Time runs out 60 s after the intro (3 + 59 + 1). Time then stops through timeScale 0 and
        // the flag is set.
        Play("wait 1");
        Assert.True(Shown("TimeUp") && Time.timeScale == 0 && TimeSystem.is_time_up);
        Play("tap GameManager ControlsHandling WatchVideo");
        Assert.True(!Shown("TimeUp") && Time.timeScale == 1 && !TimeSystem.is_time_up && Shown("Timer"));
        // The video grants a further 120 s before the next time-up.
        Play("wait 119");
        Assert.False(Shown("TimeUp"));
        Play("wait 1");
        Assert.True(Shown("TimeUp"));
        Play("tap GameManager ControlsHandling WatchVideo");
        Assert.True(Shown("TimeUp"));
        // Only the first offer plays placement 3; the second finds no video, so TimeUp stays on
        // screen.
        Assert.Equal(new[] { "ConsoliAds rewarded video 3 completed", "ConsoliAds no rewarded video 3" }, Lines("ConsoliAds"));
        Play("tap GameManager ControlsHandling CancelVideo");
        Assert.True(!Shown("TimeUp") && Shown("Failure") && Shown("TimeUpMessage") && !Shown("CrashMessage"));
    }

    [Fact]
    public void Results_reload_through_the_loading_scene_and_ask_for_a_rating_until_liked()
    {
        Program.Start(4);
        Play("tap GameManager ControlsHandling Restart");
        Assert.True(Application.loadedLevel == 4 && LevelSelection.current_level == 0);
        Play("tap GameManager ControlsHandling Next");
        Assert.True(Application.loadedLevel == 4 && LevelSelection.current_level == 1);
        Play("tap GameManager ControlsHandling NextMode");
        Assert.True(Application.loadedLevel == 4 && LevelSelection.current_level == 0 && ModeSelection.is_expert_mode);
        // The first LoadLevel 4 is the start; each of Restart, Next and NextMode then goes through
        // loading scene 3 to 4.
        Assert.Equal(new[] { "LoadLevel 4", "LoadLevel 3", "LoadLevel 4", "LoadLevel 3", "LoadLevel 4", "LoadLevel 3", "LoadLevel 4" }, Lines("LoadLevel"));
        Play("tap GameManager ControlsHandling MainMenu");
        Assert.Equal(0, Application.loadedLevel);

        Program.Start(0);
        LevelSelection.current_level = 2;
        ModeSelection.is_expert_mode = true;
        Program.Start(4);
        Play("touch Car1 Floor");
        // In this setup, expert level 2, a failure shows the rating prompt.
        Assert.True(Shown("Failure") && Shown("Rating"));
        // Dismiss only closes the prompt; the next result asks again.
        Play("tap GameManager ControlsHandling Dismiss");
        Assert.False(Shown("Rating"));
        Program.Start(4);
        Play("touch Front Front", "touch Back Back");
        Assert.True(Shown("Complete") && Shown("Rating"));
        // Like opens the game's store page once, and afterwards no result shows the prompt.
        Play("tap GameManager ControlsHandling Like");
        Assert.Equal(new[] { "OpenURL https://play.google.com/store/apps/details?id=com.example.cartransporter" }, Lines("OpenURL"));
        Program.Start(4);
        Play("touch Car1 Floor");
        Assert.True(Shown("Failure") && !Shown("Rating"));
    }

    [Fact]
    public void Last_level_unlocks_expert_mode_and_opens_the_mode_done_panel()
    {
        LevelSelection.current_level = 9;
        Program.Start(4);
        Play("touch Front Front", "touch Back Back");
        // Finishing level 9 in normal mode saves the expert unlock and shows NormalDone instead of
        // Complete.
        Assert.True(Shown("NormalDone") && !Shown("Complete") && PlayerPrefs.GetInt("ExpertModeOn") == 1);
        ModeSelection.is_expert_mode = true;
        Program.Start(4);
        Play("touch Front Front", "touch Back Back");
        Assert.True(Shown("ExpertDone") && !Shown("NormalDone"));
    }

    [Fact]
    public void Rewarded_video_button_plays_its_loaded_placement_and_rewards()
    {
        Program.Start(0);
        // The menu's button plays placement 0; completing it sets the rewarded flag.
        Play("tap RewardedVideo showRewardedVideo");
        Assert.Equal(new[] { "ConsoliAds rewarded video 0 completed" }, Lines("ConsoliAds"));
        Assert.True(PluginsInitialization.isRewarded);
    }
}
