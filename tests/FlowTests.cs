/*
 * Follows the game through scene loads: splash to menu to level, restart after death, completion
 * into the next level, the kept music and Steamworks objects, and the registries of tagged
 * objects. Scenes are registered with EngineHost.RegisterScene and loaded with
 * Application.LoadLevel, and PlayerPrefs, stats and achievements carry state across loads for the
 * checks.
 */
using UnityEngine;
using Xunit;

public class FlowTests : GameTest
{
    private static GameObject Tagged(string name, string tag, Vector3 position)
    {
        GameObject go = new GameObject(name);
        go.tag = tag;
        go.transform.position = position;
        return go;
    }

    /// <summary>
    /// Registers scene index as sceneN holding an AppRoot object and a music object at the given
    /// volume, then loads it at once; the kept manager plays Music0 after scene 1, Music1 after 2
    /// and no clip after 39.
    /// </summary>
    private static void MusicScene(int index, float volume)
    {
        EngineHost.RegisterScene(index, "scene" + index, delegate
        {
            Scenes.AppRootObject();
            Scenes.GameMusic().audio.volume = volume;
        });
        Application.LoadLevel(index);
    }

    [Fact]
    public void Game_starts_from_splash_to_menu_then_level1_robot_drifts_and_hero_follows()
    {
        Scenes.Register();
        Application.LoadLevel(0);
        EngineHost.Run(1f);
        Assert.Equal("splash", Application.loadedLevelName);
        // The splash moves on only when its animator reaches Empty, loading start a frame later.
        GameObject.Find("Splash").GetComponent<Animator>().Play("Empty");
        EngineHost.Frame();
        Assert.Equal("start", Application.loadedLevelName);
        // Reloading the splash and pressing a key also reaches start within one frame.
        Application.LoadLevel(0);
        EngineHost.PressKey();
        EngineHost.Frame();
        Assert.Equal("start", Application.loadedLevelName);
        Application.LoadLevel(2);
        // After 1.5 seconds in level scene 2 the robot has drifted past x 0.8 and the hero follows
        // it, staying past x −4.
        EngineHost.Run(1.5f);
        Assert.True(AppRoot.Instance.HeroRobot.position.x > 0.8f);
        Assert.Equal(HeroMoveStates.FollowRobot, MainHero.MoveState);
        Assert.True(MainHero.position.x > -4f);
    }

    [Fact]
    public void Level_starts_reloads_after_death_and_completes_to_next_scene()
    {
        Level(level: 23);
        Assert.Equal(23, PlayerPrefs.GetInt("LevelArrived"));
        Assert.True(Stats.GetAchievement("23_LEVEL_START"));
        GameObject hero = MainHero.gameObject;
        MainHero.Die();
        Assert.Equal(1, PlayerPrefs.GetInt(Constants.GameOver));
        // 3.1 seconds after death the old hero object is gone and level23 has been loaded again.
        EngineHost.Run(3.1f);
        Assert.True(hero == null);
        Assert.Equal("level23", Application.loadedLevelName);
        // Level 24 is registered at index 25, one above its number, as level 39 is at 40 below.
        EngineHost.RegisterScene(25, "level24", () => Scenes.AppRootObject());
        MainHero.OxygenLevel.Value = 0.5f;
        AppRoot.Instance.LevelComplete();
        // Completion stores oxygen under the finished level's number and sets LevelsPassed to 23 +
        // 1 = 24.
        Assert.Equal(0.5f, PlayerPrefs.GetFloat("OxygenLevel 23"));
        Assert.Equal(24, PlayerPrefs.GetInt("LevelsPassed"));
        Assert.True(Stats.GetAchievement("23_LEVEL_COMPLETE"));
        Assert.Equal("level24", Application.loadedLevelName);
    }

    [Fact]
    public void Music_is_kept_and_takes_later_scenes_track_and_volume()
    {
        MusicScene(1, 1f);
        MusicManager kept = MusicManager.Instance;
        Assert.Equal("Music0", kept.audio.clip.name);
        Assert.True(kept.audio.isPlaying);
        MusicScene(2, 0.4f);
        Assert.Same(kept, MusicManager.Instance);
        // The manager brought by the second scene does not survive; one instance remains and takes
        // the new track and volume.
        Assert.Single(Object.FindObjectsOfType(typeof(MusicManager)));
        Assert.Equal("Music1", kept.audio.clip.name);
        Assert.True(kept.audio.isPlaying);
        Assert.Equal(0.4f, AppRoot.Instance.MusicModel.Volume);
        // Once stopped by hand, the music stays stopped through the next load, while a volume set
        // on MusicModel reaches the AudioSource.
        kept.audio.Stop();
        MusicScene(3, 0.4f);
        Assert.False(kept.audio.isPlaying);
        AppRoot.Instance.MusicModel.Volume = 0.7f;
        Assert.Equal(0.7f, kept.audio.volume);
        MusicScene(39, 1f);
        Assert.Null(kept.audio.clip);
    }

    [Fact]
    public void Steam_kept_instance_counts_hero_and_robot_actions()
    {
        Level();
        Steamworks steam = Steamworks.Instance;
        Level(delegate
        {
            Vector3 atRobot = new Vector3(0.5f, 0f, 0f);
            GameObject battery = Tagged("Battery", "Battery", atRobot);
            battery.AddComponent<SphereCollider>().isTrigger = true;
            battery.AddComponent<RobotBattery>();
            // Pickups at the robot and at the origin, TakeInHand to the hero's Graphics, the death
            // and four direct calls must give each of the seven stats exactly one count.
            Tagged("OxygenTime,5", "Upgrade", atRobot).AddComponent<SphereCollider>().isTrigger = true;
            Scenes.OxygenBaloon(Vector3.zero, 0.1f);
        }, 2);
        EngineHost.Frame();
        HeroCtl.FindComponentInTree("Graphics").SendMessage("TakeInHand");
        MainHero.Die();
        steam.KillBot();
        steam.KillHunter();
        steam.DestroyMine();
        steam.OpenAchievment("FIRST_STEP");
        // The same Steamworks instance survives two level loads, with no second copy.
        Assert.Same(steam, Steamworks.Instance);
        Assert.Single(Object.FindObjectsOfType(typeof(Steamworks)));
        foreach (string stat in new[] { "BATTERIES", "UPGRADES_OXYGEN", "OXYGEN_BALLONS", "DEADS", "BOTS_KILLED", "HUNTERS_KILLED", "MINES_DESTROYED" })
        {
            Assert.True(Stat(stat) == 1, stat);
        }
        Assert.True(Stats.GetAchievement("FIRST_STEP"));
    }

    [Fact]
    public void Steam_completion_sets_achievements_game_time_and_playing_time()
    {
        Level();
        foreach (int level in new[] { 9, 18, 23, 27, 29, 38 })
        {
            Steamworks.Instance.CompleteLevel(level);
        }
        // Level achievements are checked for 9, 18, 23, 27 and 29; finishing 38 with no death adds
        // COMPLETE_GAME_NO_DEADS and one COMPLETE_GAME.
        Assert.All(new[] { 9, 18, 23, 27, 29 }, n => Assert.True(Stats.GetAchievement(n + "_LEVEL_COMPLETE")));
        Assert.True(Stats.GetAchievement("COMPLETE_GAME_NO_DEADS"));
        Assert.Equal(1, Stat("COMPLETE_GAME"));
        PlayerPrefs.SetFloat("PlayingTime", 100f);
        EngineHost.Frame();
        // The stored PlayingTime is the base: 100 plus real time since startup, and the
        // leaderboard takes it as an int, so 100 + 2.7 would score 102.
        float total = 100f + Time.realtimeSinceStartup;
        Assert.Equal(total, PlayerPrefs.GetFloat("PlayingTime"), 3);
        Assert.Equal((int)total, Stats.GetLeaderboardScore("Game Time"));
        Steamworks.Instance.gameObject.SendMessage("OnApplicationQuit");
        // Quitting saves 100 plus the current real time again, not the elapsed time added to the
        // total already written.
        Assert.Equal(100f + Time.realtimeSinceStartup, PlayerPrefs.GetFloat("PlayingTime"), 3);
    }

    [Fact]
    public void No_complete_game_no_deads_after_a_death()
    {
        Level();
        MainHero.Die();
        Steamworks.Instance.CompleteLevel(38);
        Assert.Equal(1, Stat("DEADS"));
        Assert.False(Stats.GetAchievement("COMPLETE_GAME_NO_DEADS"));
        Assert.Equal(1, Stat("COMPLETE_GAME"));
    }

    [Fact]
    public void No_second_complete_game_once_39_levels_passed()
    {
        Level(level: 38);
        EngineHost.RegisterScene(40, "level39", () => Scenes.AppRootObject());
        AppRoot.Instance.LevelComplete();
        Assert.Equal(39, PlayerPrefs.GetInt("LevelsPassed"));
        Steamworks.Instance.CompleteLevel(38);
        // COMPLETE_GAME stays at 1 after both the level completion and a direct CompleteLevel(38).
        EngineHost.Frame();
        Assert.Equal(1, Stat("COMPLETE_GAME"));
    }

    [Fact]
    public void Scene_registries_hold_tagged_objects_hide_beeps_and_remove()
    {
        GameObject battery = null, beep = null, upgrade = null, interest = null, wall = null, graphics = null;
        Level(delegate
        {
            Vector3 far = new Vector3(0f, 0f, 20f);
            battery = Tagged("Battery", "Battery", far);
            beep = Tagged("Beep", "Beep", far);
            upgrade = Tagged("Upgrade", "Upgrade", far);
            interest = Tagged("Interest", "RobotInterest", far);
            wall = Tagged("Wall", "Wall", far);
            graphics = Scenes.Child(wall, "Graphics");
        });
        AppRoot root = AppRoot.Instance;
        // Each registry lists just its tagged object; beeps are also hidden, and for walls the
        // list holds the Graphics child.
        Assert.Equal(new[] { battery }, root.SceneBatteries.BatteriesGos);
        Assert.Equal(new[] { beep }, root.SceneBeeps.Gos);
        Assert.False(beep.activeSelf);
        Assert.Equal(new[] { upgrade }, root.SceneUpgrades.UpgradesGos);
        Assert.Equal(new[] { interest }, root.SceneRobotInterests.RobotInterestsGos);
        Assert.Equal(new[] { graphics }, root.SceneWalls.WallsGraphics);
        // Remove empties the list and destroys the upgrade by the next frame.
        root.SceneUpgrades.Remove(upgrade);
        EngineHost.Frame();
        Assert.Empty(root.SceneUpgrades.UpgradesGos);
        Assert.True(upgrade == null);
    }
}
