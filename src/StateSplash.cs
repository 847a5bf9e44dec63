/// <summary>
/// Splash screen state that caches the Animator of the "Splash" object in Start. Each Update checks
/// whether layer 0 has reached its "Empty" state, or whether any key went down this frame. Either
/// one asks AppRoot to load the "start" level. Start must run before Update, because Update reads
/// the cached animator without a check.
/// </summary>
public class StateSplash : StateBase
{
    public StateSplash()
    {
    }

    public override string Name
    {
        get { return "splash"; }
    }

    public override void Awake()
    {
        base.Awake();

        State = ESubState.Default;
    }

    private UnityEngine.Animator mSplashAnimator = null;
    
    public override void Update()
    {
        if (State == ESubState.Default)
        {
            if (mSplashAnimator.GetCurrentAnimatorStateInfo(0).IsName("Empty"))
            {
                LoadMenu();
            }
        }

        DoInput();
    }

    public override void Start()
    {
        UnityEngine.GameObject splash = UnityEngine.GameObject.Find("Splash");
        mSplashAnimator = splash.GetComponent(typeof(UnityEngine.Animator)) as UnityEngine.Animator;
    }

    /// <summary>
    /// Virtual, so a subclass can send the player to a different level than "start".
    /// </summary>
    protected virtual void LoadMenu()
    {
        AppRoot.Instance.LevelToLoad = "start";
        AppRoot.Instance.LoadLevel();
    }

    protected override void DoInput()
    {
        base.DoInput();

        if (UnityEngine.Input.anyKeyDown)
        {
            LoadMenu();
        }
    }
}
