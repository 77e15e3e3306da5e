/*
 * Checks the rules the play-through tests rest on, mostly by calling the game's classes directly:
 * saving and loading through DataManager via Probe, SoundManager's volumes and narrator queue,
 * region switching, the drawing helpers' pixel results, the intro clip choice, leaderboard paging,
 * and some selection, intro and camera edge cases. Tests that need no scene set
 * Application.dataPath to the test folder, so files land under States. The rest start the game as
 * the play-through tests do. Small helpers build textures, read painted pixels and their bounds,
 * sample the narrator and gather leaderboard ranks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using Steamworks;
using UnityEngine;
using WelnoLio.RagdollTemplate.Scripts.Tools;
using Xunit;

/// <summary>
/// A serializable type that is not one of the game's own, written as a save to check that loading
/// refuses it.
/// </summary>
[Serializable]
public class Foreign {
    public int Value = 1;
}

// Opens DataManager's protected Load; T is one of the game's own data types.
public class Probe<T> : DataManager<T> where T : new() {
    /// <summary>
    /// Every Probe reads and writes Probe.dat and starts with a new T as its default data.
    /// </summary>
    public Probe() : base("Probe", new T()) { }
    /// <summary>
    /// Exposes the protected Load so a test sees what a fresh manager would read.
    /// </summary>
    public T Read() { return Load(); }
}

// The rules, branches and error paths the jobs rest on.
public class RuleTests : GameTest {
    [Fact]
    public void Save_and_load_round_trip_even_over_a_longer_earlier_save() {
        // With no file yet, Load hands back the very default object. After a 4000-byte save, a
        // 3-byte save must read back as the short data alone, so nothing of the longer save
        // remains. Arms was never set and reads as null.
        Application.dataPath = Dir;
        var fresh = new Probe<DummyStateData>();
        Assert.Same(fresh.Data, fresh.Read());
        fresh.Data.Head = new BodyPartData { Data = new byte[4000] };
        fresh.Save();
        fresh.Data.Head = new BodyPartData { Data = new byte[] { 1, 2, 3 }, BGColorR = 0.5f };
        fresh.Save();
        DummyStateData read = new Probe<DummyStateData>().Read();
        Assert.Equal(new byte[] { 1, 2, 3 }, read.Head.Data);
        Assert.Equal(0.5f, read.Head.BGColorR);
        Assert.Null(read.Arms);
    }

    [Fact]
    public void Binder_loads_the_games_and_core_types_and_refuses_a_foreign_type() {
        Application.dataPath = Dir;
        // Statistics data, with its Deaths dictionary, loads through the binder. Foreign, written
        // the same way, makes Load throw SerializationException.
        WriteSave("Probe.dat", new StatisticsStateData { Deaths = { { DeathType.ROCK, 4 } } });
        Assert.Equal(4, new Probe<StatisticsStateData>().Read().Deaths[DeathType.ROCK]);
        WriteSave("Probe.dat", new Foreign());
        Assert.Throws<SerializationException>(() => new Probe<GameStateData>().Read());
    }

    [Fact]
    public void Reset_deletes_the_file_and_gives_back_the_defaults_but_GameState_writes_them() {
        // Reset deletes Probe.dat and sets the data back to its defaults, and it does the same
        // when no file exists.
        Application.dataPath = Dir;
        var probe = new Probe<GameStateData>();
        probe.Data.Timer = 500;
        probe.Save();
        probe.Reset();
        Assert.False(File.Exists(Path.Combine(States, "Probe.dat")));
        Assert.Equal(0, probe.Data.Timer);
        probe.Data.Timer = 7;
        probe.Reset();
        Assert.Equal(0, probe.Data.Timer);

        // GameState's Reset writes the defaults to its file. Although Nature was saved and 500
        // set, the file then holds Labaratorium, intro not finished, BlueDummy and a timer of 0.
        SavedAt(Region.Nature);
        Start();
        GameState.Instance.Data.Timer = 500;
        GameState.Instance.Reset();
        GameStateData saved;
        using (FileStream s = File.OpenRead(Path.Combine(States, "TDEGameState.dat"))) saved = (GameStateData)new BinaryFormatter().Deserialize(s);
        Assert.Equal(new object[] { Region.Labaratorium, false, DummyType.BlueDummy, 0f },
            new object[] { saved.Checkpoint, saved.IntroFinished, saved.DummyType, saved.Timer });
    }

    [Fact]
    public void Volumes_are_master_times_channel_and_kept() {
        // Final volume is master times channel: background 0.5 × 0.8 = 0.4, story 0.5 × 0.6 = 0.3,
        // and SFX, never set, comes out at the master's 0.5. A new Start reads the same values
        // back.
        Start();
        SoundManager sound = SoundManager.Instance;
        sound.SetVolume(AudioType.Background, 0.8f);
        sound.SetVolume(AudioType.Story, 0.6f);
        sound.SetVolume(AudioType.Master, 0.5f);
        Assert.Equal(0.4f, sound.GetComponents<AudioSource>()[0].volume, 4);
        Assert.Equal(0.3f, sound.Narrator.volume, 4);
        Assert.Equal(0.5f, sound.GetFinalVolume(AudioType.SFX), 4);
        Start();
        Assert.Equal(0.4f, SoundManager.Instance.GetFinalVolume(AudioType.Background), 4);
        Assert.Equal(0.3f, SoundManager.Instance.Narrator.volume, 4);
    }

    /// <summary>
    /// A clip of 1000 samples at 1000 Hz, so it plays for one second.
    /// </summary>
    static AudioClip Clip(string name) { return AudioClip.Create(name, 1000, 1, 1000, false); }

    // The clips the narrator plays over the given game seconds, in turn.
    static List<string> Heard(float seconds) {
        // Samples the narrator every 0.1 game seconds. It records a clip name only while the
        // narrator is playing and only when the name differs from the last one recorded.
        var heard = new List<string>();
        for (float t = 0; t < seconds; t += 0.1f) {
            AudioSource n = SoundManager.Instance.Narrator;
            if (n.isPlaying && heard.LastOrDefault() != n.clip.name) heard.Add(n.clip.name);
            Do("wait 0.1");
        }
        return heard;
    }

    [Fact]
    public void Story_clips_queue_in_turn_story_extra_plays_only_when_quiet_and_a_reset_clears_them() {
        // Each clip lasts 1 s, so 3 s covers two of them. A StoryExtra clip added while a story
        // clip plays is not heard; added while the narrator is quiet, it plays before the story
        // clip queued after it. EmptyQueue drops d and e, leaving only f.
        Start();
        SoundManager sound = SoundManager.Instance;
        sound.Add(Clip("a"), AudioType.Story);
        sound.Add(Clip("extra while busy"), AudioType.StoryExtra);
        sound.Add(Clip("b"), AudioType.Story);
        Assert.Equal(new[] { "a", "b" }, Heard(3));
        sound.Add(Clip("extra"), AudioType.StoryExtra);
        sound.Add(Clip("c"), AudioType.Story);
        Assert.Equal(new[] { "extra", "c" }, Heard(3));
        sound.Add(Clip("d"), AudioType.Story);
        sound.Add(Clip("e"), AudioType.Story);
        sound.EmptyQueue();
        sound.Add(Clip("f"), AudioType.Story);
        Assert.Equal(new[] { "f" }, Heard(3));
        // Save & Quit resets the sound while a clip plays; the next one still plays.
        sound.Add(Clip("g"), AudioType.Story);
        // Reset half a second into g stops it, and h, added next, is the only clip heard.
        Do("wait 0.5");
        sound.Reset();
        sound.Add(Clip("h"), AudioType.Story);
        Assert.Equal(new[] { "h" }, Heard(3));
    }

    [Theory]
    [InlineData(Region.Labaratorium, "Labaratorium Nature", "")]
    [InlineData(Region.Nature, "Labaratorium Nature MountainStart", "")]
    [InlineData(Region.NatureHalfway, "Labaratorium Nature MountainStart", "MountainTop")]
    [InlineData(Region.MountainStart, "Nature MountainStart MountainTop", "Labaratorium")]
    [InlineData(Region.MountainHalfway, "MountainStart MountainTop", "Labaratorium Nature")]
    [InlineData(Region.MountainTop, "MountainStart MountainTop MountainEnd", "Nature")]
    [InlineData(Region.MountainEnd, "Labaratorium MountainTop MountainEnd", "MountainStart")]
    [InlineData(Region.MountainDown, "Labaratorium MountainTop MountainEnd", "MountainStart")]
    [InlineData(Region.End, "MountainTop MountainEnd", "MountainStart")]
    public void Region_cases_turn_on_the_near_regions_and_off_the_far_ones(Region reached, string on, string off) {
        // Each call first sets every region to one state, so the change shows clearly. All off
        // shows which regions UpdateRegionLoadings turns on; all on shows which it turns off.
        // Regions in neither list keep their state. For example, reaching MountainStart turns on
        // Nature, MountainStart and MountainTop and turns off Labaratorium.
        SavedAt(Region.Labaratorium);
        Start();
        Do("click Continue");
        List<DisableCollidersScript> regions = RegionManager.Instance.regions;
        Func<bool, string> switched = before => {
            regions.ForEach(r => r.gameObject.SetActive(before));
            RegionManager.Instance.UpdateRegionLoadings(reached);
            return string.Join(" ", regions.Where(r => r.gameObject.activeSelf != before).Select(r => r.region));
        };
        Assert.Equal(on, switched(false));
        Assert.Equal(off, switched(true));
    }

    static Texture2D Canvas(int width, int height) {
        // An ARGB texture with clamped edges and no mipmaps, for the drawing helpers.
        return new Texture2D(width, height, TextureFormat.ARGB32, false) { wrapMode = TextureWrapMode.Clamp };
    }

    static bool[,] Painted(Texture2D t) {
        var painted = new bool[t.width, t.height];
        // A pixel counts as painted when its alpha is above 0.
        for (int x = 0; x < t.width; x++) for (int y = 0; y < t.height; y++) painted[x, y] = t.GetPixel(x, y).a > 0;
        return painted;
    }

    // The painted area's corners: x min, y min, x max, y max.
    static int[] Bounds(Texture2D t) {
        // Throws on a texture with no painted pixel, because LINQ's Min throws on an empty list.
        bool[,] p = Painted(t);
        var xs = new List<int>();
        var ys = new List<int>();
        for (int x = 0; x < t.width; x++) for (int y = 0; y < t.height; y++) if (p[x, y]) { xs.Add(x); ys.Add(y); }
        return new[] { xs.Min(), ys.Min(), xs.Max(), ys.Max() };
    }

    [Fact]
    public void Crop_keeps_the_painted_area_from_the_edge_column_on() {
        // Pixels at (0, 7) and (9, 2) span x 0 to 9 and y 2 to 7, so the crop is 10 by 6. Shifting
        // y down by 2 moves red to (0, 5) and blue to (9, 0), and the corner (9, 5) stays clear.
        Texture2D t = Canvas(16, 16);
        t.SetPixel(0, 7, Color.red);
        t.SetPixel(9, 2, Color.blue);
        Texture2D cropped = new DrawTexture().Crop(t);
        Assert.Equal(new[] { 10, 6 }, new[] { cropped.width, cropped.height });
        Assert.Equal(Color.red, cropped.GetPixel(0, 5));
        Assert.Equal(Color.blue, cropped.GetPixel(9, 0));
        Assert.Equal(Color.clear, cropped.GetPixel(9, 5));
    }

    [Fact]
    public void A_circle_stamp_is_a_disc_of_the_thickness() {
        Texture2D t = Canvas(32, 32);
        // Radius 3 around (10, 10) fills x and y from 7 to 13, a 7 by 7 box of 49 pixels. 45 of
        // them are painted, and the corner (7, 7) is not.
        DrawHelper.DrawFilledCircle(t, 10, 10, 3, Color.black);
        Assert.Equal(new[] { 7, 7, 13, 13 }, Bounds(t));
        Assert.False(Painted(t)[7, 7]);
        Assert.Equal(45, Painted(t).Cast<bool>().Count(p => p));
    }

    [Theory]
    [InlineData(2, 5, 20, 9, "1 4 20 10")] // mostly across
    [InlineData(5, 2, 9, 20, "4 1 10 20")] // mostly up
    public void A_line_is_stamped_without_gaps_up_to_its_end(int x0, int y0, int x1, int y1, string bounds) {
        Texture2D t = Canvas(32, 32);
        // A thickness 1 stamp reaches one pixel past its point, so the bounds start one below the
        // start point. The check then samples 17 evenly spaced points from start to end, all of
        // which must be painted.
        DrawHelper.DrawLine(t, x0, y0, x1, y1, Color.black, 1);
        // The end itself is not stamped: it is the previous drag point, stamped before.
        Assert.Equal(bounds, string.Join(" ", Bounds(t)));
        bool[,] p = Painted(t);
        for (int i = 0; i <= 16; i++) Assert.True(p[x0 + (x1 - x0) * i / 16, y0 + (y1 - y0) * i / 16]);
    }

    [Fact]
    public void Draw_tools_paint_erase_clear_and_keep_the_background() {
        ToSelection();
        // A click at canvas position (20, 20) paints texture pixel (10, 10), and (100, 100) paints
        // (50, 50). With thickness 5 the brush covers 45 to 55 around that point. Keys 1, 2 and 3
        // pick brush, eraser and clear.
        Do("press D", "wait 0.3", "press E", "press Return", "click HeadPreview");
        var draw = UnityEngine.Object.FindObjectOfType<DrawTexture>();
        Do("click DrawCanvas 20 20");
        Assert.Equal(Color.black, draw.Texture.GetPixel(10, 10));
        Do("click Eraser", "click DrawCanvas 20 20");
        Assert.Equal(Color.clear, draw.Texture.GetPixel(10, 10));
        Do("press 1", "set Thickness 5", "click Red", "click DrawCanvas 100 100");
        Assert.Equal(new[] { 45, 45, 55, 55 }, Bounds(draw.Texture));
        Assert.Equal(Color.red, draw.Texture.GetPixel(50, 50));
        Do("press 2", "drag DrawCanvas 90 100 110 100");
        Assert.Equal(Color.clear, draw.Texture.GetPixel(50, 50));
        Do("press 3");
        Assert.DoesNotContain(Painted(draw.Texture).Cast<bool>(), p => p);
        // The background colour is not paint. After Save and reopening, both it and the red stroke
        // are still there.
        Do("press 1", "click DrawCanvas 20 20", "click Blue", "click Background");
        Assert.Equal(Color.blue, Find<UnityEngine.UI.RawImage>("TransparentBackground").color);
        Do("click Save", "click HeadPreview");
        draw = UnityEngine.Object.FindObjectOfType<DrawTexture>();
        Assert.Equal(Color.red, draw.Texture.GetPixel(10, 10));
        Assert.Equal(Color.blue, Find<UnityEngine.UI.RawImage>("TransparentBackground").color);
    }

    [Fact]
    public void Intro_sound_gives_its_clip_or_the_alternative_of_the_hour() {
        var sound = new IntroSound { Clip = Clip("plain"), MorningAlternative = Clip("morning"), AfternoonAlternative = Clip("afternoon"), EveningAlternative = Clip("evening") };
        // With TimeAlternatives off, the plain clip is returned. With it on, the hour picks
        // morning before 12, afternoon before 18, and evening after that.
        Assert.Equal("plain", sound.GetAudioClip().name);
        sound.TimeAlternatives = true;
        int hour = DateTime.Now.Hour;
        Assert.Equal(hour < 12 ? "morning" : hour < 18 ? "afternoon" : "evening", sound.GetAudioClip().name);
    }

    static int[] Download(ELeaderboardDataRequest type) {
        var ranks = new List<int>();
        // Collects each downloaded entry's global rank. The list is read as soon as GetLeaderboard
        // returns, so the callback is expected to have run by then; the failure flag is not
        // checked.
        LeaderboardManager.Instance.GetLeaderboard((result, failure) => {
            for (int i = 0; i < result.m_cEntryCount; i++) {
                SteamUserStats.GetDownloadedLeaderboardEntry(result.m_hSteamLeaderboardEntries, i, out LeaderboardEntry_t e, null, 0);
                ranks.Add(e.m_nGlobalRank);
            }
        }, type);
        return ranks.ToArray();
    }

    [Fact]
    public void Leaderboard_pages_hold_ten_ranks_and_friends_ignore_the_page() {
        // Twenty others at 1000 to 20000 plus the user at 4500 make 21 entries, so 3 pages, and
        // the user ranks 5th behind 1000 to 4000. Page 3 holds rank 21 alone, page 2 holds ranks
        // 11 to 20, and the friends request returns rank 5 whatever the page.
        OthersOnBoard(Enumerable.Range(1, 20).Select(i => i * 1000).ToArray());
        File.AppendAllText(Path.Combine(Dir, "Leaderboards.txt"), "Highscores\t" + Environment.UserName + "\t4500\n");
        Start();
        LeaderboardManager board = LeaderboardManager.Instance;
        Assert.Equal(3, board.GetMaxPages());
        board.currentPage = 3;
        Assert.Equal(new[] { 21 }, Download(ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal));
        Assert.Equal("Page 3/3", board.GetPagesText());
        board.currentPage = 2;
        Assert.Equal(Enumerable.Range(11, 10), Download(ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal));
        Assert.Equal(new[] { 5 }, Download(ELeaderboardDataRequest.k_ELeaderboardDataRequestFriends));
    }

    [Fact]
    public void Next_on_an_empty_board_stays_on_page_one() {
        Start();
        // With no entries the page count is 0, and Next keeps the page at 1, shown as Page 1/0.
        Do("click Leaderboard", "wait 1.1", "click Next");
        Assert.Equal("\"Page 1/0\"", Shown("PagesText"));
    }

    [Theory]
    [InlineData("press A", "Red Dummy")] // left from the first
    [InlineData("press D;wait 0.3;press D;wait 0.3;press D", "Black Dummy")] // right from the last
    public void Selection_wraps_around_at_both_ends(string keys, string selected) {
        ToSelection();
        // A from the first dummy selects Red, and D three times from Black comes back to Black.
        // Exactly one dummy must be lit.
        Do(keys.Split(';'));
        Assert.Equal(new[] { selected }, GameObject.FindGameObjectsWithTag("Dummy").Where(d => d.GetComponentInChildren<Light>().enabled).Select(d => d.name));
    }

    [Theory]
    [InlineData(1.5f, true)] // logo still showing, its fade not yet set up
    [InlineData(2.1f, true)] // logo still showing
    [InlineData(5.8f, false)] // logo faded
    public void Accept_skips_the_intro_only_while_the_logo_shows_and_the_camera_stays_at_the_selection(float at, bool skips) {
        Start();
        // The hint's presence after 1.2 s shows whether Return skipped: it does at 1.5 s and 2.1
        // s, and not at 5.8 s.
        Do("click Play", "wait " + at, "press Return", "wait 1.2");
        Assert.Equal(skips, Shown("ChooseHint") != null);
        // Some 1000 s in the selection, with game time 50 times as fast and physics in 1 s steps;
        // the engine's reset after the test sets both back.
        Time.timeScale = 50;
        Time.fixedDeltaTime = 1;
        Do("wait 20");
        Near(new Vector3(-34, 2.12f, -9.31f), GameObject.Find("Main Camera").transform.position, 0.05f);
    }

    [Fact]
    public void A_camera_zone_without_distances_keeps_the_current_ones() {
        ToLevel();
        CameraOffsetTrigger zone = Find<CameraOffsetTrigger>("CameraZone");
        // With minDistance set to 0, the zone leaves the camera targets at 3 and 6 but still sets
        // the lantern to 6 by 6.
        zone.minDistance = 0;
        Do("hold W 1.5");
        BzFreeLookCam cam = UnityEngine.Object.FindObjectOfType<BzFreeLookCam>();
        Assert.Equal(new[] { 3f, 6f }, new[] { cam.MinDistanceTarget, cam.MaxDistanceTarget });
        Assert.Equal(new Vector2(6, 6), ((RectTransform)GameObject.FindGameObjectWithTag("PlayerLight").transform).sizeDelta);
    }
}
