using UnityEngine;

/// <summary>
/// Control schemes offered in the options.
/// </summary>
public enum EControllerType
{
    MouseTouch,
    Keyboard,
    Joystic
}

/// <summary>
/// Languages offered in the options.
/// </summary>
public enum ELanguage
{
    ENG,
    RUS
}
