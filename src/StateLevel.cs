/// <summary>
/// The state of the menu and level scenes: marks the level as reached and loads AppRoot's
/// LevelToLoad once the state is Exiting.
/// </summary>
public class StateLevel : StateBase
{
    public override string Name
    {
        get { return "level"; }
    }

    public override void Awake()
    {
        base.Awake();

        State = ESubState.Default;
    }

    public override void Start()
    {
        int level = AppRoot.GetCurrentLevel();
        if (UnityEngine.PlayerPrefs.GetInt("LevelArrived", 0) < level)
        {
            UnityEngine.PlayerPrefs.SetInt("LevelArrived", level);
        }

        if (Steamworks.Instance != null)
        {
            Steamworks.Instance.StartLevel(level);
        }
    }

    public override void Update()
    {
        DoInput();

        if (State == ESubState.Exiting)
        {
            State = ESubState.Default;
            AppRoot.Instance.LoadLevel();
        }
    }
}
