/*
 * Checks the speech, subtitle, tooltip, translation and timer behaviour seen by a player. Each
 * test builds a level through Level with its own speech points, clips or text objects, then drives
 * time with EngineHost.Run, Put and Seen. Seen samples a value once per frame and keeps each
 * change, so Lines turns the hero's speech source into the ordered list of clip names that played.
 * Each test reads shared state only through AppRoot.Instance after its level is loaded.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class SpeechTests : GameTest
{
    /// <summary>The values `read` shows from now over `seconds`, each change once (nulls skipped).</summary>
    private static List<string> Seen(Func<string> read, float seconds)
    {
        List<string> seen = new List<string>();
        // Takes round(seconds / 0.02) frames with one extra read at the start, so 0.1 s gives six
        // reads and five frames.
        for (int i = (int)Math.Round(seconds / 0.02f); i >= 0; i--)
        {
            string value = read();
            // Nulls are skipped and a value is only added when it differs from the last one kept,
            // so a clip that stays set for many frames counts once while A, B, A still gives three
            // entries.
            if (value != null && (seen.Count == 0 || value != seen[seen.Count - 1]))
            {
                seen.Add(value);
            }
            // No frame follows the last read, so back-to-back calls cover adjacent windows without
            // a gap or overlap.
            if (i > 0)
            {
                EngineHost.Frame();
            }
        }
        return seen;
    }

    private static List<string> Lines(float seconds)
    {
        // The clip stays set after it ends, so a finished line keeps showing until the next one
        // replaces it.
        return Seen(() => MainHero.Speach.clip == null ? null : MainHero.Speach.clip.name, seconds);
    }

    /// <summary>
    /// Each point is a name, a position and a subtitle key; the returned component belongs to the
    /// speech system object Scenes builds from them.
    /// </summary>
    private static TriggerSpeach Speach(params (string, Vector3, string)[] points)
    {
        return Scenes.SpeachSystem(points).GetComponent<TriggerSpeach>();
    }

    private static GameObject Pickup(string name, string tag)
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        // Placed away from the hero at the origin and the robot beside him; tests reach it by
        // sending OnTriggerEnter or calling PickThresure directly.
        go.transform.position = new Vector3(50f, 0f, 50f);
        go.AddComponent<SphereCollider>().isTrigger = true;
        return go;
    }

    [Fact]
    public void Story_lines_queue_play_in_order_with_subtitles_fade_and_wait_out_a_pause()
    {
        TriggerSpeach ts = null;
        Level(() =>
        {
            ts = Speach(("A", new Vector3(0f, 0f, 5f), "Level1Line"), ("B", new Vector3(0f, 0f, -5f), "StartHint"));
            // Point B (index 1) may fire again, which the pause check below relies on when the
            // hero re-enters it.
            ts.isOnceSpeachesPlay[1] = false;
        });
        GameObject a = GameObject.Find("A");
        EngineHost.Run(0.6f);
        // No line has started yet, so the subtitles are fully transparent.
        Assert.Equal(0f, MainHero.Subtitles.color.a);
        Put(new Vector3(0f, 0f, 5f));
        Put(new Vector3(0f, 0f, -5f));
        // Compares through Unity's overloaded equality, which is true once the fired point's
        // object is destroyed.
        Assert.True(a == null);
        // A's subtitle shows while B waits in the queue behind it.
        Assert.Equal("Where does it lead me?\nKeep close.", MainHero.Subtitles.text);
        EngineHost.Run(1f);
        Assert.Equal(1f, MainHero.Subtitles.color.a);
        // Both clips play one after the other within 5 s; the subtitle then holds B's text while
        // its alpha returns to 0.
        Assert.Equal(new[] { "A", "B" }, Lines(5f));
        Assert.Equal("Follow the robot", MainHero.Subtitles.text);
        Assert.Equal(TriggerSpeach.EState.Idle, ts.State);
        Assert.Equal(0f, MainHero.Subtitles.color.a);
        ts.Pause();
        Put(Vector3.zero);
        // Entering the replayable point B during the pause queues it but nothing plays.
        Put(new Vector3(0f, 0f, -5f));
        Assert.Equal(TriggerSpeach.EState.Pause, ts.State);
        Assert.False(MainHero.Speach.isPlaying);
        ts.UnPause();
        // One frame after UnPause the queued B is already on the speech source.
        EngineHost.Frame();
        Assert.Equal("B", MainHero.Speach.clip.name);
        Assert.True(MainHero.Speach.isPlaying);
    }

    [Fact]
    public void A_line_queued_in_a_horror_pause_waits_for_the_pause_to_end()
    {
        TriggerSpeach ts = null;
        Level(() =>
        {
            Scenes.GameMusic();
            ts = Speach(("Gate", new Vector3(0f, 0f, 5f), "StartHint"), ("Grave", new Vector3(0f, 0f, 15f), "Level1Line"));
            TriggerHorror horror = new GameObject("Horror").AddComponent<TriggerHorror>();
            horror.gameObjectName = "In";
            horror.disableGameObjectName = "Out";
            horror.activatingGameObject = new GameObject("Thing");
            Scenes.Point(horror.gameObject, "In", new Vector3(0f, 0f, 10f));
            Scenes.Point(horror.gameObject, "Out", new Vector3(0f, 0f, 30f));
        });
        Put(new Vector3(0f, 0f, 5f));
        Put(new Vector3(0f, 0f, 10f));
        Put(new Vector3(0f, 0f, 15f));
        // Gate at z 5 plays, but Grave at z 15 is held because the hero passed the horror's In
        // point at z 10 first.
        Assert.Equal(new[] { "Gate" }, Lines(3f));
        Assert.Equal(TriggerSpeach.EState.Pause, ts.State);
        Put(new Vector3(0f, 0f, 30f));
        // Reaching the horror's Out point at z 30 ends the pause, and Grave starts within 0.1 s.
        Assert.Equal(new[] { "Grave" }, Lines(0.1f));
        Assert.True(MainHero.Speach.isPlaying);
    }

    [Fact]
    public void Random_remarks_come_after_idle_period_by_cumulative_weights_never_twice_running()
    {
        TriggerSpeach ts = null;
        Level(() => ts = Speach());
        ts.randomSpeaches = new[] { Scenes.Clip("R0", 2f), Scenes.Clip("R1", 2f), Scenes.Clip("R2", 2f) };
        // R1 has weight 0 and is never picked, leaving R0 and R2; both have the StartHint
        // subtitle, so the text check below holds whichever one is chosen.
        ts.randomSpeachProbabilites = new[] { 1f, 0f, 1f };
        ts.randomSpeachSubtitles = new[] { "StartHint", "Oxygen", "StartHint" };
        // Oxygen time is raised far above the 90 s this test runs.
        MainHero.OxygenLevel.oxygenTime = 1e6f;
        EngineHost.Run(19.9f);
        Assert.Null(MainHero.Speach.clip);
        // Nothing plays in the first 19.9 s; the first random remark has started by 20 s.
        EngineHost.Run(0.1f);
        Assert.Equal(TriggerSpeach.EState.PlayRandomSpeach, ts.State);
        Assert.Equal("Follow the robot", MainHero.Subtitles.text);
        List<string> remarks = Lines(70f);
        Assert.Equal(4, remarks.Count);
        // Four remarks fit in the 70 s window, and R1 is never among them.
        Assert.DoesNotContain("R1", remarks);
        for (int i = 1; i < remarks.Count; i++)
        {
            Assert.NotEqual(remarks[i - 1], remarks[i]);
        }
        Assert.Equal(TriggerSpeach.EState.Idle, ts.State);
    }

    [Fact]
    public void Event_lines_for_game_over_count_treasure_and_upgrades_none_when_dead()
    {
        // Stored before the level loads so the death line is picked from this count.
        PlayerPrefs.SetInt(Constants.GameOver, 2);
        GameObject[] picks = new GameObject[5];
        Level(() =>
        {
            TriggerSpeach ts = Speach();
            // Count 2 matches entries 1 and 2, and the test expects D2 from entry 1, not D3.
            ts.deathCounts = new[] { 1, 2, 2 };
            ts.deathSound = new[] { Scenes.Clip("D1", 1f), Scenes.Clip("D2", 1f), Scenes.Clip("D3", 1f) };
            ts.deathSubtitles = new[] { "a", "b", "c" };
            ts.thresureSound = new[] { Scenes.Clip("T1", 1f), Scenes.Clip("T2", 1f) };
            ts.thresureSubtitles = new[] { "a", "b" };
            ts.defenderSound = Scenes.Clip("Def", 1f);
            ts.harpoonSound = Scenes.Clip("Harp", 1f);
            ts.lightSound = Scenes.Clip("Light", 1f);
            picks[0] = Pickup("T", "Thresure");
            picks[1] = Pickup("T", "Thresure");
            picks[2] = Pickup("UpgradeDefender", "Upgrade");
            picks[3] = Pickup("UpgradeGarpoon", "Upgrade");
            picks[4] = Pickup("UpgradeProjector", "Upgrade");
        });
        // The first treasure gives T1; picks[1] is kept for the dead-hero check.
        RobotCtl.PickThresure(picks[0]);
        for (int i = 2; i < 5; i++)
        {
            // Each upgrade name plays its own clip: UpgradeDefender gives Def, UpgradeGarpoon
            // Harp, UpgradeProjector Light.
            RobotCtl.gameObject.SendMessage("OnTriggerEnter", picks[i].collider);
        }
        Assert.Equal(new[] { "D2", "T1", "Def", "Harp", "Light" }, Lines(6f));
        TriggerSpeach speach = AppRoot.Instance.SpeachSystemModel.TriggerSpeachComponent;
        Assert.Equal(TriggerSpeach.EState.Idle, speach.State);
        MainHero.Die();
        // After the hero dies, a treasure pick leaves the speech system Idle instead of queuing a
        // line.
        RobotCtl.PickThresure(picks[1]);
        Assert.Equal(TriggerSpeach.EState.Idle, speach.State);
    }

    [Fact]
    public void First_level_lines_on_timers_and_battery_pick()
    {
        GameObject battery = null;
        Level(() =>
        {
            Speach();
            FirstLevelSpeach first = new GameObject("FirstLevelSpeach").AddComponent<FirstLevelSpeach>();
            first.audioClips = new AudioClip[4];
            for (int i = 0; i < 4; i++)
            {
                first.audioClips[i] = Scenes.Clip("L" + i, 0.5f);
            }
            first.subtitles = new[] { "a", "b", "c", "d" };
            first.iSawBatteryNear = 1f;
            first.itIsUsefullWithoutBattery = 2f;
            // With 0.5 s clips, L0 shows up between 0.9 and 1.1 s, L1 between 2.9 and 3.1 s, and
            // L3 about 1 s after the battery pick.
            first.needToFindThresure = 1f;
            battery = Pickup("RobotBattery", "Battery");
            battery.AddComponent<RobotBattery>();
        });
        Assert.Empty(Lines(0.9f));
        Assert.Equal(new[] { "L0" }, Lines(0.2f));
        // L0 stays on the source until L1 replaces it.
        Assert.Equal(new[] { "L0" }, Lines(1.8f));
        Assert.Equal(new[] { "L1" }, Lines(0.2f));
        EngineHost.Run(0.5f);
        // The battery pick is delivered by a trigger message to the robot, 0.5 s after L1.
        RobotCtl.gameObject.SendMessage("OnTriggerEnter", battery.collider);
        Assert.Equal(new[] { "L2" }, Lines(0.9f));
        Assert.Equal(new[] { "L3" }, Lines(0.2f));
    }

    [Fact]
    public void Tooltip_rolls_lines_char_by_char_loops_and_retranslates_on_language_change()
    {
        TextMesh text = null;
        Level(() =>
        {
            GameObject tip = new GameObject("Tooltip");
            text = Scenes.Child(tip, "Text").AddComponent<TextMesh>();
            tip.AddComponent<Tooltip>().description = new[] { "Hi", "StartHint" };
        });
        // Each character counts up one code per step until it reaches its target: H goes C, D, E,
        // F, G, H, then i goes d through i.
        string[] roll = { "C", "D", "E", "F", "G", "H", "Hd", "He", "Hf", "Hg", "Hh", "Hi" };
        Assert.Equal(roll, Seen(() => text.text, 0.5f));
        AppRoot.Instance.Language = ELanguage.RUS;
        List<string> next = Seen(() => text.text, 10.5f);
        // Each rolled character starts at its target code minus Constants.SubtitlesASCIIShift,
        // here the first character of the Russian StartHint.
        Assert.Equal(((char)(AppRoot.Instance.GetTranslatedString("StartHint")[0] - Constants.SubtitlesASCIIShift)).ToString(), next[1]);
        // The Russian StartHint text for the second line is followed by "C", so the tooltip loops
        // back to "Hi" and rolls it again.
        Assert.Equal("C", next[next.IndexOf("Следуй за роботом") + 1]);
        EngineHost.Run(4f);
        AppRoot.Instance.Language = ELanguage.ENG;
        Assert.Contains("Follow the robot", Seen(() => text.text, 4f));
    }

    [Fact]
    public void Language_picks_translation_or_returns_key()
    {
        Level();
        Assert.Equal("Where does it lead me?\nKeep close.", AppRoot.Instance.GetTranslatedString("Level1Line"));
        AppRoot.Instance.Language = ELanguage.RUS;
        Assert.Equal("Следуй за роботом", AppRoot.Instance.GetTranslatedString("StartHint"));
        // An unknown key comes back unchanged.
        Assert.Equal("NoSuchKey", AppRoot.Instance.GetTranslatedString("NoSuchKey"));
    }

    [Fact]
    public void Timer_shows_whole_seconds_since_start()
    {
        TextMesh text = null;
        Level(() =>
        {
            GameObject timer = new GameObject("Timer");
            text = timer.AddComponent<TextMesh>();
            timer.AddComponent<Timer>();
        });
        MainHero.OxygenLevel.oxygenTime = 1e6f;
        EngineHost.Run(5.2f);
        Assert.Equal("5", text.text);
        EngineHost.Run(37.1f);
        // The display shows whole seconds: after 5.2 s it reads 5, then 5.2 + 37.1 = 42.3 shows
        // 42, then 42.3 + 81.1 = 123.4 shows 123.
        Assert.Equal("42", text.text);
        EngineHost.Run(81.1f);
        Assert.Equal("123", text.text);
    }
}
