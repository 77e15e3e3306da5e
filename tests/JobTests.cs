/*
 * Plays the game through its text commands, one test per feature. Each test starts from a fresh
 * data folder, drives menus, keys and waits with Do, and then checks what the screen shows through
 * Shown and Scenes, or reads the game's singletons and scene objects directly. Most tests reach
 * the game through ToSelection or ToLevel, so their own waits build on the time those helpers have
 * already spent. Some tests write save or board files before Start, and several call Start again
 * partway through to check what a new run loads from the files the earlier run wrote.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using WelnoLio.RagdollTemplate.Scripts.Tools;
using Steamworks;
using Xunit;

// One test a job of PLAN.md, played through the start's scenes.
public class JobTests : GameTest {
    [Fact]
    public void Menu_continue_needs_a_finished_intro_and_screens_go_back() {
        // With no save file, only MainMenu and Core are loaded, and Continue is shown but cannot
        // be clicked.
        Start();
        Assert.Equal("scenes: MainMenu (active), Core", Scenes());
        Assert.Equal("[button \"Continue\", not interactable]", Shown("Continue"));
        // Statistics replaces the main menu scene instead of stacking on it, and Escape leads back
        // to the menu.
        Do("click Statistics");
        Assert.DoesNotContain("MainMenu", Scenes());
        Assert.Contains("Statistics", Scenes());
        Do("press Escape");
        Assert.Contains("MainMenu", Scenes());
        // Back closes Settings, so the Exit clicked next is on the main menu; Exit is checked
        // through Application.quitting.
        Do("click Settings", "click Back", "click Exit");
        Assert.True(Application.quitting);

        // A save with the intro finished and the checkpoint at Nature enables Continue on the next
        // Start, and Continue places the player at the Nature spawn. Restarting from the pause
        // menu's LastCheckpoint returns to that same spot after 2 s.
        SavedAt(Region.Nature);
        Start();
        Assert.Equal("[button \"Continue\"]", Shown("Continue"));
        Do("click Continue");
        Assert.Contains(global::Scenes.Level, Scenes());
        Near(new Vector3(-26.4f, 1, 7), Player.transform.position);
        Do("press Escape", "click LastCheckpoint", "wait 2");
        Near(new Vector3(-26.4f, 1, 7), Player.transform.position);

        // Play from a fresh menu starts the intro again and sets the loaded progress back to its
        // defaults: intro not finished and checkpoint Labaratorium.
        Start();
        Do("click Play");
        Assert.Contains("Intro", Scenes());
        Assert.False(GameState.Instance.Data.IntroFinished);
        Assert.Equal(Region.Labaratorium, GameState.Instance.Data.Checkpoint);
    }

    [Fact]
    public void Intro_narrates_fades_and_moves_the_camera_to_the_selection() {
        Start();
        Do("click Play");
        var heard = new System.Collections.Generic.List<string>();
        // Polls every half second, for at most 12 s, until the dummy-choice hint appears. It
        // records a narrator clip only when its name differs from the last one recorded, so a clip
        // that plays across several polls counts once.
        for (int i = 0; i < 24 && Shown("ChooseHint") == null; i++) {
            Do("wait 0.5");
            AudioClip clip = SoundManager.Instance.Narrator.clip;
            if (clip != null && heard.LastOrDefault() != clip.name) heard.Add(clip.name);
        }
        // The first clip depends on the local hour: 001-1 before 12, 001-2 before 18, otherwise
        // 001-3. For example, at 15:00 the expected list is 001-2, 002, 003.
        int hour = DateTime.Now.Hour;
        Assert.Equal(new[] { hour < 12 ? "001-1" : hour < 18 ? "001-2" : "001-3", "002", "003" }, heard);
        Assert.Null(Shown("Logo"));
        Assert.Null(Shown("Skip"));
        Assert.NotNull(Shown("ChooseHint"));
        // Two more seconds let the camera reach the selection view, which is checked to within
        // 0.05.
        Do("wait 2");
        Near(new Vector3(-34, 2.12f, -9.31f), GameObject.Find("Main Camera").transform.position, 0.05f);
    }

    /// <summary>
    /// True when the light under the named dummy is enabled, which is how the selection marks the
    /// current dummy.
    /// </summary>
    static bool Lit(string dummy) { return GameObject.Find(dummy).GetComponentInChildren<Light>().enabled; }

    [Fact]
    public void Selection_lights_the_chosen_dummy_and_opens_the_paint_warning() {
        // ToSelection leaves Black selected, and Black shows no edit notification. D moves to
        // Blue, and the 0.3 s wait lets the switch finish before the lights are checked; Blue does
        // show the notification.
        ToSelection();
        Assert.True(Lit("Black Dummy"));
        Assert.Null(Shown("EditNotification"));
        Do("press D", "wait 0.3");
        Assert.True(Lit("Blue Dummy"));
        Assert.False(Lit("Black Dummy"));
        Assert.NotNull(Shown("EditNotification"));
        // E opens a warning that Escape closes without going on. E again, then Return, confirms
        // and loads the CharacterCreation scene.
        Do("press E");
        Assert.NotNull(Shown("WarningText"));
        Do("press Escape");
        Assert.Null(Shown("WarningText"));
        Do("press E", "press Return");
        Assert.Contains("CharacterCreation", Scenes());
        // Done leaves CharacterCreation, and clicking a dummy by name selects it directly, moving
        // the light from Blue to Red.
        Do("click Done", "click Red Dummy");
        Assert.DoesNotContain("CharacterCreation", Scenes());
        Assert.True(Lit("Red Dummy"));
        Assert.False(Lit("Blue Dummy"));
        // Return confirms the choice: the dummy type goes into the game state and DummyState.dat
        // is written at once.
        Do("press Return");
        Assert.Equal(DummyType.RedDummy, GameState.Instance.Data.DummyType);
        Assert.True(File.Exists(Path.Combine(States, "DummyState.dat")));
    }

    [Fact]
    public void Crane_drops_the_chosen_dummy_as_the_player_and_finishes_the_intro() {
        // A moves left from Black to Red. Twelve seconds after confirming, the crane's Grabber
        // holds the player; five seconds later it has released the red player prefab near the
        // start.
        ToSelection();
        Do("press A", "press Return", "wait 12");
        Assert.Equal("Grabber", Player.transform.parent.name);
        Do("wait 5");
        Assert.Equal("RedPlayer(Clone)", Player.name);
        Assert.Null(Player.transform.parent);
        Near(new Vector3(-26.4f, 0.2f, -4), Player.transform.position, 0.2f);
        // By then the Intro scene is unloaded, the free-look camera pivots on the player's second
        // child, the lantern exists and the explanation text is up. Continue is enabled on the
        // next Start, so the finished intro was saved.
        Assert.DoesNotContain("Intro", Scenes());
        Assert.Same(Player.transform.GetChild(1), UnityEngine.Object.FindObjectOfType<BzFreeLookCam>().Pivot);
        Assert.NotNull(GameObject.FindGameObjectWithTag("PlayerLight"));
        Assert.NotNull(Shown("ExplanationText"));
        Start();
        Assert.Equal("[button \"Continue\"]", Shown("Continue"));
    }

    /// <summary>
    /// Size of a UI element as set in its RectTransform, read as sizeDelta.
    /// </summary>
    static Vector2 Size(string name) { return ((RectTransform)GameObject.Find(name).transform).sizeDelta; }

    [Fact]
    public void Painted_parts_show_in_their_previews_at_half_the_cropped_size_each_on_its_own_background() {
        // After Blue is selected, E and Return open character creation. Clicking a part preview
        // opens the drawing scene with a canvas sized for that part, 256 by 512 for the torso.
        ToSelection();
        Do("press D", "wait 0.3", "press E", "press Return", "click TorsoPreview");
        Assert.Equal(new Vector2(256, 512), Size("DrawCanvas"));
        // Close leaves the Draw scene, and the torso preview then shows a 128 by 256 image, half
        // of the 256 by 512 canvas in each direction.
        Do("drag DrawCanvas 10 10 100 100", "click Close");
        Assert.DoesNotContain("Draw", Scenes());
        Assert.Equal("[image 128x256]", Shown("TorsoPreview"));

        // The head canvas is 256 by 256. Blue is picked and applied as the background before
        // drawing. Save gives a 49 by 49 preview image in a 24 by 24 element, half of 49 rounded
        // down, and also writes PlayerDummy.dat.
        Do("click HeadPreview");
        Assert.Equal(new Vector2(256, 256), Size("DrawCanvas"));
        Do("click Blue", "click Background", "drag DrawCanvas 10 10 100 100", "click Save");
        Assert.DoesNotContain("Draw", Scenes());
        Assert.Equal("[image 49x49]", Shown("HeadPreview"));
        Assert.Equal(new Vector2(24, 24), Size("HeadPreview"));
        Assert.True(File.Exists(Path.Combine(States, "PlayerDummy.dat")));

        // The next part starts on its own background and keeps it.
        Do("click TorsoPreview");
        Assert.Null(Shown("TransparentBackground"));
        Do("drag DrawCanvas 10 10 100 100", "click Save");
        // Read back from the painted dummy, the head keeps blue and the torso has white.
        DummySelect painted = UnityEngine.Object.FindObjectsOfType<DummySelect>().First(d => d.Type == DummyType.PlayerDummy);
        Assert.Equal(Color.blue, painted.GetDataByBodyPart(BodyPart.Head).GetBackground());
        Assert.Equal(Color.white, painted.GetDataByBodyPart(BodyPart.Torso).GetBackground());

        // Console output is captured while a blank part is saved and the screens are left and
        // reopened, so any exception text printed then fails the test. The finally block restores
        // the console even if a command throws.
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        // A part saved blank keeps its whole canvas.
        try { Do("click ArmsPreview", "click Save", "click Done", "press E", "press Return", "click Done"); } finally { Console.SetOut(console); }
        Assert.DoesNotContain("Exception", log.ToString());
        // Back in character creation, head and torso show as painted 98 by 49, and the arms, saved
        // without paint, as the full 128 by 256.
        Do("press E", "press Return");
        Assert.Equal("[painted 98x49]", Shown("Head"));
        Assert.Equal("[painted 98x49]", Shown("Torso"));
        Assert.Equal("[painted 128x256]", Shown("Arms"));
    }

    /// <summary>
    /// Straight-line distance from the main camera to the free-look pivot, used as how far behind
    /// the player the camera sits.
    /// </summary>
    static float Behind(BzFreeLookCam cam) { return Vector3.Distance(Camera.main.transform.position, cam.Pivot.position); }

    [Fact]
    public void Walking_follows_the_camera_and_a_camera_zone_moves_the_camera_out_then_back() {
        // One second of W from the drop at z = -4 brings the player to about z = -1.15. At that
        // point the lantern gauge is full, the lantern floats 2 above the player, snow and the
        // scene light follow at (0, 13, -20) from the player, and the camera rig sits on the pivot
        // about 6 away.
        ToLevel();
        BzFreeLookCam cam = UnityEngine.Object.FindObjectOfType<BzFreeLookCam>();
        RectTransform lantern = (RectTransform)GameObject.FindGameObjectWithTag("PlayerLight").transform;
        Do("hold W 1");
        Vector3 p = Player.transform.position;
        Near(new Vector3(-26.4f, 0.2f, -1.15f), p, 0.3f);
        Assert.Equal("[image fill 1]", Shown("LanternGauge"));
        Near(p + new Vector3(0, 2, 0), lantern.position);
        Near(p + new Vector3(0, 13, -20), GameObject.Find("Snow").transform.position);
        Near(p + new Vector3(0, 13, -20), GameObject.Find("SceneLight").transform.position);
        Near(Player.transform.GetChild(1).position, cam.transform.position);
        Assert.Equal(6, Behind(cam), 2);

        // Half a second more enters the camera zone: the targets become 5 and 8 and the lantern
        // grows to 6 by 6. The distance then rises over about a second, to between 6.5 and 7.5
        // after 0.5 s and to 8 after 1.1 s.
        Do("hold W 0.5");
        Assert.Equal(5, cam.MinDistanceTarget);
        Assert.Equal(8, cam.MaxDistanceTarget);
        Assert.Equal(new Vector2(6, 6), lantern.sizeDelta);
        Do("wait 0.5");
        Assert.InRange(Behind(cam), 6.5f, 7.5f);
        Do("wait 0.6");
        Assert.Equal(8, Behind(cam), 2);
        // Walking out of the zone sets the targets to 3 and 6 and the lantern to 4 by 4, and the
        // camera settles back to 6. By then the lantern gauge has emptied to 0.
        Do("hold W 1", "wait 1.6");
        Assert.Equal(3, cam.MinDistanceTarget);
        Assert.Equal(6, cam.MaxDistanceTarget);
        Assert.Equal(new Vector2(4, 4), lantern.sizeDelta);
        Do("wait 1");
        Assert.Equal(6, Behind(cam), 2);
        Assert.Equal("[image fill 0]", Shown("LanternGauge"));

        // Turned to look along +x, the same key walks along +x.
        cam.transform.rotation = Quaternion.Euler(0, 90, 0);
        // The player must gain more than 1 on x while z stays equal to one decimal place.
        p = Player.transform.position;
        Do("wait 0.1", "hold W 0.5");
        Assert.True(Player.transform.position.x > p.x + 1);
        Assert.Equal(p.z, Player.transform.position.z, 1);
    }

    /// <summary>
    /// Whether the scene object of region r is active.
    /// </summary>
    static bool RegionOn(Region r) { return RegionManager.Instance.GetRegion(r).activeSelf; }

    [Fact]
    public void Waypoints_save_the_checkpoint_and_the_end_uploads_the_time_and_opens_the_end_panel() {
        // MountainStart is off at the start. About 3.5 s of W reaches the Nature waypoint: the
        // checkpoint becomes Nature, the Nature waypoint's animator is Active while the
        // Labaratorium one is not, and MountainStart is turned on.
        ToLevel();
        Assert.False(RegionOn(Region.MountainStart));
        Do("hold W 3.5");
        Assert.Equal(Region.Nature, GameState.Instance.Data.Checkpoint);
        Assert.True(Find<Animator>("Waypoint Nature").GetBool("Active"));
        Assert.False(Find<Animator>("Waypoint Labaratorium").GetBool("Active"));
        Assert.True(RegionOn(Region.MountainStart));

        // 24 more seconds reach the end: the checkpoint is End, the end panel is up and time is
        // frozen at scale 0. The score is the timer rounded up to a whole number, and the
        // leaderboard text below is formatted from it.
        Do("hold W 24");
        Assert.Equal(Region.End, GameState.Instance.Data.Checkpoint);
        Assert.NotNull(Shown("EndText"));
        Assert.Equal(0, Time.timeScale);
        int score = Mathf.CeilToInt(GameState.Instance.Data.Timer);
        // Restarting from the end panel respawns at the End checkpoint spot, z = 77, and counts as
        // one RESTART death.
        Do("click EndLastCheckpoint", "wait 2");
        Assert.Null(Shown("EndText"));
        Near(new Vector3(-26.4f, 1, 77), Player.transform.position);
        Assert.Equal(1, StatisticsState.Instance.Data.Deaths[DeathType.RESTART]);

        // Save and quit after the end leaves Continue disabled in the menu. The own leaderboard
        // entry shows the score as minutes, seconds and thousandths; for example, 83250 becomes
        // 01:23:250.
        Do("hold S 1", "click EndSaveQuit");
        Assert.Equal("[button \"Continue\", not interactable]", Shown("Continue"));
        Do("click Leaderboard");
        Assert.Equal(string.Format("{0:00}:{1:00}:{2:000}", score / 60000, score % 60000 / 1000, score % 1000), Find<VisibleCounterCell>("OwnEntry").score.text);
    }

    [Theory]
    [InlineData("hold D 2", DeathType.BARELL)] // an obstacle right of the start
    [InlineData("hold W 2;hold A 2", DeathType.CLIFF)] // the border, left of the path
    public void Dying_counts_its_type_and_a_new_player_comes_at_the_checkpoint(string walk, DeathType type) {
        // A walk string can hold several commands split on ';'. The death is counted at once while
        // the same body is still the Player and the lantern is gone. After 1.5 s a new player
        // object with a lantern stands at the Labaratorium spawn, z = -3.
        ToLevel();
        GameObject body = Player;
        Do(walk.Split(';'));
        Assert.Equal(1, StatisticsState.Instance.Data.Deaths[type]);
        Assert.Same(body, Player);
        Assert.Null(GameObject.FindGameObjectWithTag("PlayerLight"));
        Do("wait 1.5");
        Assert.NotSame(body, Player);
        Near(new Vector3(-26.4f, 1, -3), Player.transform.position);
        Assert.NotNull(GameObject.FindGameObjectWithTag("PlayerLight"));
    }

    [Fact]
    public void Pause_freezes_and_mutes_steps_back_from_settings_and_saves_on_quit() {
        // Escape pauses: time scale 0, narrator muted and cursor visible. Escape again undoes all
        // three.
        ToLevel();
        Do("press Escape");
        Assert.NotNull(Shown("Resume"));
        Assert.Equal(0, Time.timeScale);
        Assert.True(SoundManager.Instance.Narrator.mute);
        Assert.True(Cursor.visible);
        Do("press Escape");
        Assert.Null(Shown("Resume"));
        Assert.Equal(1, Time.timeScale);
        Assert.False(SoundManager.Instance.Narrator.mute);

        // Escape from the pause settings closes them, and LastCheckpoint is clicked right after on
        // the pause menu. The restart sets the time scale back to 1 and counts one RESTART.
        Do("press Escape", "click PauseSettings");
        Assert.NotNull(Shown("Master Volume"));
        Assert.Null(Shown("Resume"));
        Do("press Escape");
        Assert.Null(Shown("Master Volume"));
        Do("click LastCheckpoint", "wait 2");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(1, StatisticsState.Instance.Data.Deaths[DeathType.RESTART]);

        // Turning the overlay on or off leaves the pause menu open.
        Do("overlay on");
        Assert.NotNull(Shown("Resume"));
        Do("overlay off");
        Assert.NotNull(Shown("Resume"));
        // Resume, walk to the Nature checkpoint, pause, then save and quit: the menu loads, and
        // the next run reads checkpoint Nature.
        Do("press Escape", "hold W 3.5", "press Escape", "click SaveQuit");
        Assert.Contains("MainMenu", Scenes());
        Start();
        Assert.Equal(Region.Nature, GameState.Instance.Data.Checkpoint);
    }

    [Fact]
    public void Timer_counts_after_the_intro_while_not_paused_and_is_saved_with_progress() {
        // Twelve seconds after confirming, the player is still with the crane and the clock reads
        // 0:00:00. Nine seconds later the timer holds 3000 to 7000, so it counts in milliseconds
        // from the drop. Two seconds of play then add 1980 to 2020.
        ToSelection();
        Do("press Return", "wait 12");
        Assert.Equal("\"0:00:00\"", Shown("Time"));
        Do("wait 9");
        float t = GameState.Instance.Data.Timer;
        Assert.InRange(t, 3000, 7000);
        Do("wait 2");
        Assert.InRange(GameState.Instance.Data.Timer - t, 1980, 2020);
        // While paused, 2 s pass with the timer unchanged.
        Do("press Escape");
        t = GameState.Instance.Data.Timer;
        Do("wait 2");
        Assert.Equal(t, GameState.Instance.Data.Timer);
        // 125430 ms shows as 2:05:43 after one frame: 2 minutes, 5 seconds and 43 hundredths. Save
        // and quit keeps the value for the next run.
        GameState.Instance.Data.Timer = 125430;
        Do("wait 0.1");
        Assert.Equal("\"2:05:43\"", Shown("Time"));
        Do("click SaveQuit");
        Start();
        Assert.Equal(125430, GameState.Instance.Data.Timer);
    }

    /// <summary>
    /// Name of the narrator's current clip, or null when no clip is set.
    /// </summary>
    static string Narrating() { return SoundManager.Instance.Narrator.clip?.name; }

    [Fact]
    public void Subtitles_stack_and_leave_and_the_narrator_speaks_story_and_feedback() {
        Start();
        // In settings with subtitles on, Q and W are pressed. After 1 s the first shown line is
        // the 3 s one in cyan and the panel is 85 high. Three seconds later the green 10 s line is
        // first, and after 8 more no line remains.
        Do("click Settings", "set Subtitles on", "press Q", "press W", "wait 1");
        Assert.Equal("\"<color=#00ffffff>Short: </color>Short text (3 sec)\"", Shown("SubtitleLine(Clone)"));
        Assert.Equal(85, ((RectTransform)GameObject.Find("SubtitlesPanel").transform).sizeDelta.y, 0);
        Do("wait 3");
        Assert.Equal("\"<color=#008000ff>Short: </color>Short text (10 sec)\"", Shown("SubtitleLine(Clone)"));
        Do("wait 8");
        Assert.Null(Shown("SubtitleLine(Clone)"));

        // In the level, a second of walking must start clip 007 within 6 s, with its own subtitle
        // on screen. A feedback clip whose name starts with Negative, Neutral or Positive must
        // then follow within 31 s.
        ToLevel();
        Do("hold W 1");
        Assert.True(WaitFor(() => Narrating() == "007", 6));
        Assert.Contains("SubtitleLine(Clone): \"" + Subtitles.GetSubtitle("007") + "\"", Program.Show());
        Do("hold W 1.5");
        Assert.True(WaitFor(() => new[] { "Negative", "Neutral", "Positive" }.Any(m => Narrating()?.StartsWith(m) == true), 31));

        // Disabled, the narrator gives no feedback; enabled again, it does.
        NarratorFeedback feedback = UnityEngine.Object.FindObjectOfType<NarratorFeedback>();
        // With NarratorFeedback disabled, nothing plays for 31 s; once it is enabled again, a clip
        // starts within 31 s.
        Do("wait 2.1");
        feedback.enabled = false;
        Assert.False(WaitFor(() => SoundManager.Instance.Narrator.isPlaying, 31));
        feedback.enabled = true;
        Assert.True(WaitFor(() => SoundManager.Instance.Narrator.isPlaying, 31));
    }

    [Fact]
    public void Settings_apply_at_once_and_are_kept_for_the_next_run() {
        // Narrator volume is master times story, 0.5 × 0.6 = 0.3. Brightness 0.3 becomes a grey
        // ambient light, and resolution index 0 is 1280 by 720. A second Start reads all seven
        // values back into the settings controls.
        Start();
        Do("click Settings", "set Master Volume 0.5", "set Story Volume 0.6", "set Brightness 0.3", "set Quality 2",
            "set Resolution 0", "set Subtitles on", "set Fullscreen on");
        Assert.Equal(0.3f, SoundManager.Instance.Narrator.volume, 3);
        Assert.Equal(new Color(0.3f, 0.3f, 0.3f, 1), RenderSettings.ambientLight);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.Equal(1280, Screen.width);
        Assert.True(Screen.fullScreen);

        Start();
        Assert.Equal(0.3f, SoundManager.Instance.Narrator.volume, 3);
        Do("click Settings");
        Assert.Equal("[slider 0.5]", Shown("Master Volume"));
        Assert.Equal("[slider 0.6]", Shown("Story Volume"));
        Assert.Equal("[slider 0.3]", Shown("Brightness"));
        Assert.Equal("[dropdown 2: Medium]", Shown("Quality"));
        Assert.Equal("[dropdown 0: 1280 x 720]", Shown("Resolution"));
        Assert.Equal("[toggle on]", Shown("Subtitles"));
        Assert.Equal("[toggle on]", Shown("Fullscreen"));
    }

    [Fact]
    public void Statistics_screen_shows_the_deaths_of_each_type_kept_across_runs() {
        // Two seconds of D hit the barrel right of the start. After a restart, the statistics
        // screen shows 1 under BARELL and 0 under CLIFF.
        ToLevel();
        Do("hold D 2");
        Start();
        Do("click Statistics");
        Assert.Equal("\"1\"", Shown("Deaths BARELL"));
        Assert.Equal("\"0\"", Shown("Deaths CLIFF"));
    }

    static int[] Ranks() {
        // Rank numbers of the table's rows whose objects are active, parsed and sorted.
        return GameObject.Find("Table").GetComponentsInChildren<VisibleCounterCell>()
            .Where(c => c.gameObject.activeInHierarchy).Select(c => int.Parse(c.number.text)).OrderBy(r => r).ToArray();
    }

    /// <summary>
    /// True when the button's shown colour starts with full red, which the tests read as the active
    /// tab.
    /// </summary>
    static bool Red(string button) { return Shown(button).Contains("RGBA(1.000, 0.000, 0.000"); }

    [Fact]
    public void Leaderboard_shows_the_last_runs_time_among_other_users_ten_rows_a_page_and_friends() {
        // 24 other users at 61000 to 84000, plus the own entry, make 25 entries: 3 pages of 10, 10
        // and 5. The save starts at MountainDown with 75000 on the timer, so 4 s of W to the end
        // gives a score a little above that.
        int[] others = Enumerable.Range(1, 24).Select(i => 60000 + i * 1000).ToArray();
        OthersOnBoard(others);
        WriteSave("TDEGameState.dat", new GameStateData { IntroFinished = true, Checkpoint = Region.MountainDown, Timer = 75000 });
        Start();
        Do("click Continue", "hold W 4");
        Assert.NotNull(Shown("EndText"));
        int score = Mathf.CeilToInt(GameState.Instance.Data.Timer);

        Start(); // the next run
        Do("click Leaderboard", "wait 1.1");
        Assert.Equal("\"Page 1/3\"", Shown("PagesText"));
        Assert.True(Red("Global"));
        Assert.False(Red("Friends"));
        Assert.Equal(Enumerable.Range(1, 10), Ranks());
        VisibleCounterCell own = Find<VisibleCounterCell>("OwnEntry");
        // The own rank is one more than the number of others with a lower time. For example, a
        // score of 79100 is beaten by 61000 to 79000, 19 entries, which gives rank 20.
        int rank = 1 + others.Count(o => o < score);
        Assert.Equal(new[] { rank.ToString(), Environment.UserName, string.Format("{0:00}:{1:00}:{2:000}", score / 60000, score % 60000 / 1000, score % 1000) },
            new[] { own.number.text, own.name.text, own.score.text });

        Do("click Next");
        Assert.Equal("\"Page 2/3\"", Shown("PagesText"));
        Assert.Equal(Enumerable.Range(11, 10), Ranks());
        // The first Next reaches page 3, the last; the second keeps it there, and Previous goes
        // back to 2.
        Do("click Next", "click Next");
        Assert.Equal("\"Page 3/3\"", Shown("PagesText"));
        Assert.Equal(Enumerable.Range(21, 5), Ranks());
        Do("click Previous");
        Assert.Equal("\"Page 2/3\"", Shown("PagesText"));

        // Friends turns its own tab red, hides the page text and lists only the own entry, at its
        // global rank.
        Do("click Friends");
        Assert.True(Red("Friends"));
        Assert.False(Red("Global"));
        Assert.Null(Shown("PagesText"));
        Assert.Equal(new[] { rank }, Ranks());
    }

    static Transform[] Named(string name) {
        // Every active transform in the scene whose name matches exactly.
        return UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.name == name).ToArray();
    }

    [Fact]
    public void Level_ambience_rolls_rocks_floats_trees_flickers_loops_sounds_and_moves_the_tutorial_marker() {
        Start();
        // SFX volume is master times channel: 0.8 × 0.5 = 0.4 for both the river and the wind.
        // Both stop while paused and play again on resume.
        Do("click Settings", "set Master Volume 0.8", "set SFX Volume 0.5");
        ToLevel();
        AudioSource river = Find<AudioSource>("NuclearRiver"), wind = Find<AudioSource>("Wind");
        Assert.Equal(0.4f, river.volume, 3);
        Assert.Equal(0.4f, wind.volume, 3);
        Assert.True(river.isPlaying && wind.isPlaying);
        Do("press Escape");
        Assert.False(river.isPlaying || wind.isPlaying);
        Do("press Escape");
        Assert.True(river.isPlaying && wind.isPlaying);

        Light flicker = Find<Light>("FlickerLight");
        var seen = new System.Collections.Generic.HashSet<bool>();
        // Thirty samples 0.1 s apart must see the flicker light both on and off.
        for (int i = 0; i < 30; i++) { seen.Add(flicker.enabled); Do("wait 0.1"); }
        Assert.Equal(2, seen.Count);
        // Two or three rocks exist at once, all on the lane x = -18.4. The newest one, with the
        // largest z, moves 3 down z in one second.
        Transform[] rocks = Named("Rock(Clone)");
        Assert.InRange(rocks.Length, 2, 3);
        Assert.All(rocks, r => Assert.Equal(-18.4f, r.position.x, 3));
        Assert.Equal(3, Named("Tree(Clone)").Length);
        Assert.True(Find<ParticleSystem>("River").isPlaying);
        Transform newest = rocks.OrderBy(r => r.position.z).Last();
        float z = newest.position.z;
        Do("wait 1");
        Assert.Equal(z - 3, newest.position.z, 1);

        // Into the rocks' lane, then round them to the tutorial marker.
        Do("hold W 2.5", "hold D 2.7");
        // The ROCK death can come a little after the walk, so it is polled for up to 8 s. The walk
        // after it must end with the tutorial marker at (20, 2.7, -98).
        Assert.True(WaitFor(() => StatisticsState.Instance.Data.Deaths[DeathType.ROCK] == 1, 8));
        Do("wait 1.6", "hold S 1.7", "hold D 15.5", "hold W 7", "wait 1.2");
        Near(new Vector3(20, 2.7f, -98), GameObject.Find("TutorialMarker").transform.position);
    }

    [Fact]
    public void Progress_looks_and_deaths_are_saved_under_the_data_folder_and_loaded_on_the_next_run() {
        ToSelection();
        // Choosing Blue, dropping in and dying by barrel leaves exactly these three files in
        // States. The next run loads intro finished and Blue, and Continue spawns the blue player.
        Do("press D", "wait 0.3", "press Return", "wait 21", "hold D 2");
        Assert.Equal(new[] { "DummyState.dat", "TDEGameState.dat", "TDEStatistics.dat" },
            Directory.GetFiles(States).Select(Path.GetFileName).OrderBy(n => n));
        Start();
        Assert.True(GameState.Instance.Data.IntroFinished);
        Assert.Equal(DummyType.BlueDummy, GameState.Instance.Data.DummyType);
        Do("click Continue");
        Assert.Equal("BluePlayer(Clone)", Player.name);
    }
}
