using System;

/// <summary>
/// A player's interaction: the boost button or a change of language.
/// </summary>
public class HumanIteractionArgs : EventArgs
{
    public enum EIteractions
    {
        Forsage,
        ChangeLanguage
    }

    public EIteractions Iteraction;

    public HumanIteractionArgs(EIteractions iteraction)
    {
        Iteraction = iteraction;
    }
}
