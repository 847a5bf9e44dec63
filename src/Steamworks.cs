/*
 * A single persistent MonoBehaviour that initializes the ManagedSteam wrapper once and pumps its
 * callbacks each frame. It turns hero and robot events, and direct calls, into Steam stats,
 * achievements and a leaderboard score. Awake keeps only the first instance alive across scene
 * loads. OnLevelWasLoaded subscribes the stat handlers to that scene's hero and robot. Playing
 * time is summed in the PlayerPrefs key "PlayingTime", and mCountedTime marks how much of this
 * session is already included. Cleanup releases Steam on destroy or quit.
 */
using ManagedSteam;
using System;
using UnityEngine;

public class Steamworks : MonoBehaviour
{
    /// <summary>
    /// Set by the surviving instance in Awake and cleared in OnDestroy.
    /// </summary>
    public static Steamworks Instance;

    /// <summary>
    /// Holds the last initialization message, which is only logged.
    /// </summary>
    private string mStatus;

    // Seconds since launch already added to PlayingTime.
    private float mCountedTime;

    /// <summary>
    /// Static, so it outlives any one instance. It is null when initialization failed or after
    /// Cleanup. The stat methods use it directly, so they assume initialization succeeded.
    /// </summary>
    public static ManagedSteam.Steam SteamInterface { get; private set; }

    /// <summary>
    /// Runs after every scene load on this persistent object. The guard keeps a duplicate that
    /// Awake is about to destroy from subscribing.
    /// </summary>
    void OnLevelWasLoaded(int level)
    {
        if (Steamworks.Instance != null && Steamworks.Instance == this)
        {
            if (AppRoot.Instance.MainHero != null)
            {
                AppRoot.Instance.MainHero.HeroControllerComponent.OnAction += HandleOnHeroAction;
            }

            if (AppRoot.Instance.HeroRobot != null)
            {
                AppRoot.Instance.HeroRobot.RobotControllerComponent.OnAction += HandleOnRobotAction;
            }
        }
    }

    void Awake()
    {
        // A second copy, such as one placed in a reloaded scene, destroys itself and returns
        // before touching Steam.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        
        DontDestroyOnLoad(this);
        Instance = this;

        // Restarts the app if necessary (i.e. if the app was not started through Steam).
        Steam.RestartAppIfNecessary(338050);

        // Initialization is skipped when an earlier instance already succeeded.
        if (SteamInterface == null)
        {
            bool failed = false;
            // Each listed exception logs a reason and the exception message, then marks failure.
            // Other exception types propagate out of Awake.
            try {
                SteamInterface = Steam.Initialize();
            } catch (ManagedSteam.Exceptions.AlreadyLoadedException e) {
                mStatus = "The native dll is already loaded, this should not happen if ReleaseManagedResources is used and Steam.Initialize() is only called once.";
                Debug.LogError(mStatus, this);
                Debug.LogError(e.Message, this);
                
                failed = true;
            } catch (ManagedSteam.Exceptions.SteamInitializeFailedException e) {
                mStatus = "Could not initialize the native Steamworks API. This is usually caused by a missing steam_appid.txt file or if the Steam client is not running.";
                Debug.LogError(mStatus, this);
                Debug.LogError(e.Message, this);
                
                failed = true;
            } catch (ManagedSteam.Exceptions.SteamInterfaceInitializeFailedException e) {
                mStatus = "Could not initialize the wanted versions of the Steamworks API. Make sure that you have the correct Steamworks SDK version. See the documentation for more info.";
                Debug.LogError(mStatus, this);
                Debug.LogError(e.Message, this);
                
                failed = true;
            } catch (DllNotFoundException e) {
                mStatus = "Could not load a dll file. Make sure that the steam_api.dll/libsteam_api.dylib file is placed at the correct location. See the documentation for more info.";
                Debug.LogError(mStatus, this);
                Debug.LogError(e.Message, this);
                
                failed = true;
            }

            if (failed)
            {
                // Leaving the interface null makes Update and Cleanup skip Steam entirely.
                SteamInterface = null;
            }
            else
            {
                mStatus = "Steamworks initialized and ready to use.";
                Debug.Log(mStatus);
                
                // Routes exceptions reported by the wrapper into the Unity log.
                SteamInterface.ExceptionThrown += ExceptionThrown;
            }
        }
    }

    /// <summary>
    /// "Crack" counts CRACKS. "Pick" counts BATTERIES by tag and counts upgrades by the first
    /// comma-separated part of the picked object's name. The tag check and the name check are
    /// separate, so one pick can raise two stats.
    /// </summary>
    void HandleOnRobotAction(object source, GameActionArgs e)
    {
        if (e.Info == "Crack")
        {
            // Each counter reads the current value, writes that value plus one and stores the
            // stats. The same pattern repeats for every counter below.
            StatsGetStatIntResult result = SteamInterface.Stats.GetStatInt("CRACKS");
            SteamInterface.Stats.SetStat("CRACKS", result.IntValue + 1);
            SteamInterface.Stats.StoreStats();
        }
        else if (e.Info == "Pick")
        {
            if (e.go.tag == "Battery")
            {
                StatsGetStatIntResult result = SteamInterface.Stats.GetStatInt("BATTERIES");
                SteamInterface.Stats.SetStat("BATTERIES", result.IntValue + 1);
                SteamInterface.Stats.StoreStats();
            }
            
            // A name with no comma gives the whole name as words[0]. For example, "OxygenTime,2"
            // gives "OxygenTime", which raises UPGRADES_OXYGEN.
            string[] words = e.go.name.Split(',');
            
            // Both "SonarDistance" and Constants.UpgradeSonarTime ("SonarTime") count as sonar
            // upgrades.
            if (words[0] == "SonarDistance" || words[0] == Constants.UpgradeSonarTime)
            {
                StatsGetStatIntResult result = SteamInterface.Stats.GetStatInt("UPGRADES_SONAR");
                SteamInterface.Stats.SetStat("UPGRADES_SONAR", result.IntValue + 1);
                SteamInterface.Stats.StoreStats();
            }
            else if (words[0] == "HarpoonLaunchForce" || words[0] == "HarpoonPullForce")
            {
                StatsGetStatIntResult result = SteamInterface.Stats.GetStatInt("UPGRADES_HARPOON");
                SteamInterface.Stats.SetStat("UPGRADES_HARPOON", result.IntValue + 1);
                SteamInterface.Stats.StoreStats();
            }
            else if (words[0] == "UpgradeDefender")
            {
                StatsGetStatIntResult result = SteamInterface.Stats.GetStatInt("UPGRADES_DEFEND");
                SteamInterface.Stats.SetStat("UPGRADES_DEFEND", result.IntValue + 1);
                SteamInterface.Stats.StoreStats();
            }
            else if (words[0] == "OxygenTime")
            {
                StatsGetStatIntResult result = SteamInterface.Stats.GetStatInt("UPGRADES_OXYGEN");
                SteamInterface.Stats.SetStat("UPGRADES_OXYGEN", result.IntValue + 1);
                SteamInterface.Stats.StoreStats();
            }
            else if (words[0] == "EnergyTime")
            {
                StatsGetStatIntResult result = SteamInterface.Stats.GetStatInt("UPGRADES_ENERGY");
                SteamInterface.Stats.SetStat("UPGRADES_ENERGY", result.IntValue + 1);
                SteamInterface.Stats.StoreStats();
            }
        }
    }

    /// <summary>
    /// Public counters for events that do not come through OnAction. Each one adds one to its stat.
    /// </summary>
    public void KillBot()
    {
        StatsGetStatIntResult result = SteamInterface.Stats.GetStatInt("BOTS_KILLED");
        SteamInterface.Stats.SetStat("BOTS_KILLED", result.IntValue + 1);
        SteamInterface.Stats.StoreStats();
    }

    public void KillHunter()
    {
        StatsGetStatIntResult result = SteamInterface.Stats.GetStatInt("HUNTERS_KILLED");
        SteamInterface.Stats.SetStat("HUNTERS_KILLED", result.IntValue + 1);
        SteamInterface.Stats.StoreStats();
    }

    public void DestroyMine()
    {
        StatsGetStatIntResult result = SteamInterface.Stats.GetStatInt("MINES_DESTROYED");
        SteamInterface.Stats.SetStat("MINES_DESTROYED", result.IntValue + 1);
        SteamInterface.Stats.StoreStats();
    }

    /// <summary>
    /// Only levels 9, 18, 23, 27, 29 and 38 do anything; every other number is ignored.
    /// </summary>
    public void CompleteLevel(int levelNumber)
    {
        if (levelNumber == 9)
        {
            SteamInterface.Stats.SetAchievement("9_LEVEL_COMPLETE");
            SteamInterface.Stats.StoreStats();
        }
        else if (levelNumber == 18)
        {
            SteamInterface.Stats.SetAchievement("18_LEVEL_COMPLETE");
            SteamInterface.Stats.StoreStats();
        }
        else if (levelNumber == 23)
        {
            SteamInterface.Stats.SetAchievement("23_LEVEL_COMPLETE");
            SteamInterface.Stats.StoreStats();
        }
        else if (levelNumber == 27)
        {
            SteamInterface.Stats.SetAchievement("27_LEVEL_COMPLETE");
            SteamInterface.Stats.StoreStats();
        }
        else if (levelNumber == 29)
        {
            SteamInterface.Stats.SetAchievement("29_LEVEL_COMPLETE");
            SteamInterface.Stats.StoreStats();
        }
        else if (levelNumber == 38)
        {
            StatsGetStatIntResult result = SteamInterface.Stats.GetStatInt("DEADS");
            
            // The achievement needs a successful read and a DEADS value of zero. A failed read
            // never grants it, whatever IntValue holds.
            if (result.IntValue == 0 && result.Result)
            {
                SteamInterface.Stats.SetAchievement("COMPLETE_GAME_NO_DEADS");
                SteamInterface.Stats.StoreStats();
            }

            // The completion count and leaderboard upload happen only while the stored
            // LevelsPassed is below 39. The default is 0 when the key is missing.
            int levelsPassed = PlayerPrefs.GetInt("LevelsPassed", 0);

            if (levelsPassed < 39)
            {
                result = SteamInterface.Stats.GetStatInt("COMPLETE_GAME");
                Debug.Log("COMPLETE_GAME " + result.IntValue + " " + result.Result);
                SteamInterface.Stats.SetStat("COMPLETE_GAME", result.IntValue + 1);
                SteamInterface.Stats.StoreStats();
                // The handler is attached before the search, so the result is delivered to it
                // during a later SteamInterface.Update.
                SteamInterface.Stats.LeaderboardFindResult += HandleLeaderboardFindResult;
                SteamInterface.Stats.FindLeaderboard("Game Time");
            }
        }
    }

    /// <summary>
    /// Only level 23 sets an achievement.
    /// </summary>
    public void StartLevel(int levelNumber)
    {
        if (levelNumber == 23)
        {
            SteamInterface.Stats.SetAchievement("23_LEVEL_START");
            SteamInterface.Stats.StoreStats();
        }
    }

    /// <summary>
    /// Sets any achievement by its API name and stores it at once.
    /// </summary>
    public void OpenAchievment(string achievment)
    {
        SteamInterface.Stats.SetAchievement(achievment);
        SteamInterface.Stats.StoreStats();
    }

    /// <summary>
    /// "Dead" raises DEADS, which CompleteLevel(38) reads for the no-deaths achievement.
    /// </summary>
    void HandleOnHeroAction(object source, GameActionArgs e)
    {
        if (e.Info == "Dead")
        {
            StatsGetStatIntResult result = SteamInterface.Stats.GetStatInt("DEADS");
            Debug.Log("Deads " + result.IntValue);
            
            SteamInterface.Stats.SetStat("DEADS", result.IntValue + 1);
            SteamInterface.Stats.StoreStats();
        }
        else if (e.Info == "PickOxygenBallon")
        {
            StatsGetStatIntResult result = SteamInterface.Stats.GetStatInt("OXYGEN_BALLONS");
            SteamInterface.Stats.SetStat("OXYGEN_BALLONS", result.IntValue + 1);
            SteamInterface.Stats.StoreStats();
        } 
    }

    void HandleLeaderboardFindResult(CallbackStructures.LeaderboardFindResult value, bool ioFailure)
    {
        // Total = stored seconds + seconds since launch not yet stored. For example, 3600 stored
        // plus 600.7 now is saved as 4200.7 and uploaded as 4200.
        float prevTime = PlayerPrefs.GetFloat("PlayingTime", 0f);
        float allTime = prevTime + Time.realtimeSinceStartup - mCountedTime;
        PlayerPrefs.SetFloat("PlayingTime", allTime);
        // Moving the mark to now means later additions, such as the one on quit, count only time
        // after this point.
        mCountedTime = Time.realtimeSinceStartup;
        
        // ForceUpdate replaces the stored score even if the new one is lower. The cast drops the
        // fraction, and the detail array holds a single 0.
        SteamInterface.Stats.UploadLeaderboardScore(value.Leaderboard, ManagedSteam.SteamTypes.LeaderboardUploadScoreMethod.ForceUpdate, (int)allTime, new int[1]);

    }

    void ExceptionThrown(Exception e)
    {
        // Log it as a unity error.
        Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
    }

    void Update()
    {
        // Need to update every frame to handle callbacks etc.
        if (SteamInterface != null)
        {
            SteamInterface.Update();
        }
    }
    
    void OnDestroy()
    {
        // Only the live singleton clears Instance and releases Steam. Duplicates destroyed in
        // Awake leave both alone.
        if (Instance == this)
        {
            Instance = null;
            Cleanup();
        }
    }

    void OnApplicationQuit()
    {
        // Adds this session's seconds not yet stored to PlayingTime before Steam is released.
        float prevTime = PlayerPrefs.GetFloat("PlayingTime", 0f);
        float allTime = prevTime + Time.realtimeSinceStartup - mCountedTime;
        PlayerPrefs.SetFloat("PlayingTime", allTime);

        // Cleanup sets the interface to null, so a later OnDestroy call to Cleanup does nothing.
        Cleanup();
    }

    void Cleanup()
    {
        if (SteamInterface != null)
        {
            // In the editor the managed resources are released instead of shutting down. The
            // AlreadyLoaded message above ties this call to a later Initialize succeeding.
            if (Application.isEditor)
            {
                SteamInterface.ReleaseManagedResources();
            }
            else
            {
                SteamInterface.Shutdown();
            }

            // Clearing it stops Update from pumping callbacks and makes repeated Cleanup calls
            // harmless.
            SteamInterface = null;
        }
    }
}
