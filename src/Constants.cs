/*
 * Defines the controller and language enums and a static class of shared tuning values, names and
 * colors. The string names are matched against event and object names elsewhere. LevelToMusic has
 * 39 entries, indexed 0 to 38. Index 0 gives track 0, indices 1 to 9 give 1, 10 to 18 give 2, 19
 * to 29 give 3, 30 to 37 give 4, and index 38 gives -1.
 */
using UnityEngine;

public enum EControllerType
{
    MouseTouch,
    Keyboard,
    Joystic
}

public enum ELanguage
{
    ENG,
    RUS
}

/// <summary>
/// Tuning values and names shared by the scripts.
/// </summary>
public static class Constants
{
    /// <summary>
    /// These names are compared as plain strings, so a change here must match the names they are
    /// compared with. Steamworks compares UpgradeSonarTime with the part of a picked object's name
    /// before the first comma.
    /// </summary>
    public const string DynamiteName = "Dynamite";
    public const string DynamiteFiring = "DynamiteFiring";
    public const string GameOver = "GameOver";
    public const string UpgradeSonarTime = "SonarTime";

    /// <summary>
    /// Being const, each value is copied into every expression that uses it when that code is
    /// compiled.
    /// </summary>
    public const float HeroDefaultPushForce = 40000f;
    public const float HeroForsageDelay = 2f;
    public const float HeroForsageOxygen = 0.05f;
    public const float HeroForsagePower = 15000f;
    public const float HeroMaxWaitDistance = 10f;
    public const float HeroMinVelocityToReact = 2f;

    public const float RobotDefaultPushForce = 1500f;
    public const float RobotHarpoonDelay = 0.5f;
    public const float RobotShockTime = 3f;
    public const float RobotStreamPowerMultiplicator = 2f;
    public const float MineShockEnergy = 0.2f;

    public const float OxygenDefaultLevel = 1f;
    public const float OxygenStationPumpingSpeed = 0.2f;
    public const float OxygenStationTreshold = 0.8f;

    public const float CameraShakeMult = 0.001f;
    public const float HorrorLightSpeed = 0.1f;
    public const float StuckTimeThreshold = 3f;

    public const float DestructableDestroyTimeRandomStart = 1f;
    public const float DestructableDestroyTimeRandomEnd = 3f;
    public const float DestructableFadeoutSpeed = 1f;
    public const float DestructableSelfDestroyTime = 3f;

    public const float SpeachRandomProbabilityTimerPeriod = 20f;
    public const int SubtitlesOrder = 100;
    public const int SubtitlesStartASCIIcode = 32;
    public const int SubtitlesASCIIShift = 5;
    public const float SubtitlesBetweenCharDelay = 0.03f;
    public const float SubtitlesBetweenLineDelay = 3f;
    public const float SubtitlesFadeInOutSpeed = 2f;
    /// <summary>
    /// Color is a struct and cannot be const, so these are static readonly. The two colors are the
    /// same white and differ only in alpha, 1 against 0.
    /// </summary>
    public static readonly Color SubtitlesFadeInColor = new Color(1f, 1f, 1f, 1f);
    public static readonly Color SubtitlesFadeOutColor = new Color(1f, 1f, 1f, 0f);

    /// <summary>
    /// Music track of each scene by AppRoot.GetCurrentLevel(): 0 is the menu, then levels 1 to 38;
    /// -1 plays no track.
    /// </summary>
    public static readonly int[] LevelToMusic =
    {
        0,
        1, 1, 1, 1, 1, 1, 1, 1, 1,
        2, 2, 2, 2, 2, 2, 2, 2, 2,
        3, 3, 3, 3, 3, 3, 3, 3, 3, 3, 3,
        4, 4, 4, 4, 4, 4, 4, 4,
        -1
    };
}
