/// <summary>
/// Values of the hero animator's "State" parameter.
/// </summary>
public enum EAnimState
{
    Idle,
    MovingForsage,
    MovingUp,
    MovingDown,
    StartPickingUp,
    NonControled,
    Turn,
    Dead
}
