/*
 * Builds the scene's models, picks the scene state and hands it the engine's Start and Update
 * calls. The hero and robot models exist only when the scene has objects with those names. Other
 * code reaches all of this through the static Instance. Settings live in PlayerPrefs. The string
 * table is read once and shared by every scene. A hero's "Dead" action counts a game over and
 * reloads the same scene after a delay.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// One per scene. Builds the scene's models in Awake, drives the scene state, keeps the player's
/// settings, translates strings and moves between levels.
/// </summary>
public class AppRoot : MonoBehaviour
{
    /// <summary>
    /// Set again by each AppRoot's Awake, so it points at the AppRoot of the most recently loaded
    /// scene.
    /// </summary>
    public static AppRoot Instance;

    public event HumanIteractionHandler OnHumanIteract;

    public Hero MainHero;
    public Robot HeroRobot;
    public Music MusicModel;
    public SpeachSystem SpeachSystemModel;
    public SceneActors SceneActors;
    public Walls SceneWalls;
    public Thresures SceneThresures;
    public Batteries SceneBatteries;
    public Beeps SceneBeeps;
    public Upgrades SceneUpgrades;
    public RobotInterests SceneRobotInterests;
    public StateBase SceneState;

    public string LevelToLoad;

    /// <summary>
    /// Seconds from the hero's death to the reload of the level.
    /// </summary>
    public float gameOverDelay = 3f;

    private static Dictionary<string, string[]> mStrings;

    void Awake()
    {
        Instance = this;

        // In "splash" and "start" there is no "Hero" or "Robot", so MainHero and HeroRobot stay
        // null there.
        if (GameObject.Find("Hero") != null)
        {
            MainHero = new Hero();
            MainHero.Awake();
        }
        if (GameObject.Find("Robot") != null)
        {
            HeroRobot = new Robot();
            HeroRobot.Awake();
        }
        MusicModel = new Music();
        MusicModel.Awake();
        SpeachSystemModel = new SpeachSystem();
        SpeachSystemModel.Awake();
        SceneActors = new SceneActors();
        SceneActors.Awake();
        SceneWalls = new Walls();
        SceneWalls.Awake();
        SceneThresures = new Thresures();
        SceneThresures.Awake();
        SceneBatteries = new Batteries();
        SceneBatteries.Awake();
        SceneBeeps = new Beeps();
        SceneBeeps.Awake();
        SceneUpgrades = new Upgrades();
        SceneUpgrades.Awake();
        SceneRobotInterests = new RobotInterests();
        SceneRobotInterests.Awake();

        // Only "splash" gets StateSplash; "start" and every level get StateLevel.
        if (Application.loadedLevelName == "splash")
        {
            SceneState = new StateSplash();
        }
        else
        {
            SceneState = new StateLevel();
        }
        SceneState.Awake();
    }

    void Start()
    {
        if (MainHero != null)
        {
            // Subscribed in Start, after MainHero.Awake has already run in this object's Awake.
            MainHero.HeroControllerComponent.OnAction += HandleOnHeroAction;
        }
        SceneState.Start();
    }

    void Update()
    {
        SceneState.Update();
    }

    private void HandleOnHeroAction(object source, GameActionArgs e)
    {
        // ReloadLevel is invoked by its name as a string, so renaming that method silently stops
        // the reload. With the default 3 s delay, the scene restarts 3 s after death.
        if (e.Info == "Dead")
        {
            PlayerPrefs.SetInt(Constants.GameOver, PlayerPrefs.GetInt(Constants.GameOver, 0) + 1);
            LevelToLoad = Application.loadedLevelName;
            Invoke("ReloadLevel", gameOverDelay);
        }
    }

    private void ReloadLevel()
    {
        LoadLevel();
    }

    public void HumanIteract(HumanIteractionArgs.EIteractions iteraction)
    {
        if (OnHumanIteract != null)
        {
            OnHumanIteract(this, new HumanIteractionArgs(iteraction));
        }
    }

    #region Settings

    public ELanguage Language
    {
        // Stored as the ELanguage index, 0 when never set. The setter raises ChangeLanguage so
        // listeners can redraw their texts.
        get { return (ELanguage)PlayerPrefs.GetInt("Language", 0); }
        set
        {
            PlayerPrefs.SetInt("Language", (int)value);
            HumanIteract(HumanIteractionArgs.EIteractions.ChangeLanguage);
        }
    }

    public bool SubtitlesEnabled
    {
        // Subtitles are on until the player turns them off.
        get { return PlayerPrefs.GetInt("SubtitlesEnabled", 1) == 1; }
        set { PlayerPrefs.SetInt("SubtitlesEnabled", value ? 1 : 0); }
    }

    public EControllerType ControllerType
    {
        get { return (EControllerType)PlayerPrefs.GetInt("ControllerType", 0); }
        set { PlayerPrefs.SetInt("ControllerType", (int)value); }
    }

    #endregion

    /// <summary>
    /// The key's text in the current language from the string table (Strings.txt: a key, then one
    /// column per ELanguage, tab separated); a key not in the table comes back unchanged.
    /// </summary>
    public string GetTranslatedString(string key)
    {
        // The table is static, so it is read once for all scenes. Lines without a tab are skipped,
        // and a repeated key keeps its last line.
        if (mStrings == null)
        {
            mStrings = new Dictionary<string, string[]>();
            using (System.IO.Stream stream = typeof(AppRoot).Assembly.GetManifestResourceStream("Strings.txt"))
            using (StreamReader reader = new StreamReader(stream))
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    string[] columns = line.Split('\t');
                    if (columns.Length > 1)
                    {
                        mStrings[columns[0]] = columns;
                    }
                }
            }
        }

        string[] texts;
        // Column 0 holds the key, so language index 1 reads columns[2]. A row too short for the
        // language returns the key itself. A literal backslash-n in the file becomes a line break.
        int column = (int)Language + 1;
        if (key != null && mStrings.TryGetValue(key, out texts) && column < texts.Length)
        {
            return texts[column].Replace("\\n", "\n");
        }
        return key;
    }

    #region Levels

    /// <summary>
    /// The level number of the loaded scene: scene 0 is the splash, 1 the menu, level N is scene N + 1.
    /// </summary>
    public static int GetCurrentLevel()
    {
        // Scene 2 ("level1") gives 1, "start" gives 0 and "splash" gives -1.
        return Application.loadedLevel - 1;
    }

    public string GetRandomLevelName(int levelArrived)
    {
        // Range's upper bound is exclusive, so levelArrived 3 picks "level1" to "level3". A value
        // of 0 or below always gives "level1".
        return "level" + Random.Range(1, Mathf.Max(1, levelArrived) + 1);
    }

    public void LoadLevel()
    {
        Application.LoadLevel(LevelToLoad);
    }

    public void LoadLevel(int index)
    {
        Application.LoadLevel(index);
    }

    /// <summary>
    /// Saves the hero's oxygen for the next level, tells Steam, marks the level passed and loads
    /// the next scene.
    /// </summary>
    public void LevelComplete()
    {
        int level = GetCurrentLevel();
        PlayerPrefs.SetFloat("OxygenLevel " + level, MainHero.OxygenLevel.Value);

        if (Steamworks.Instance != null)
        {
            Steamworks.Instance.CompleteLevel(level);
        }

        // LevelsPassed only grows: replaying level 1 after passing level 3 leaves it at 3.
        if (PlayerPrefs.GetInt("LevelsPassed", 0) < level + 1)
        {
            PlayerPrefs.SetInt("LevelsPassed", level + 1);
        }

        // Moves to the next build index, so level N+1 must be registered as scene N+2.
        LoadLevel(Application.loadedLevel + 1);
    }

    #endregion
}
