using UnityEngine;

/// <summary>
/// A scene's state, driven by AppRoot's Awake, Start and Update.
/// </summary>
public abstract class StateBase
{
    public enum ESubState
    {
        Default,
        Exiting
    }

    public ESubState State { get; set; }

    public abstract string Name { get; }

    public virtual void Awake()
    {
    }

    public virtual void Start()
    {
    }

    public virtual void Update()
    {
    }

    /// <summary>
    /// The boost button raises the Forsage interaction.
    /// </summary>
    protected virtual void DoInput()
    {
        if (Input.GetButtonDown("Jump"))
        {
            AppRoot.Instance.HumanIteract(HumanIteractionArgs.EIteractions.Forsage);
        }
    }
}
