using UnityEngine;

/// <summary>
/// Состояния перемещения героя
/// </summary>
public enum HeroMoveStates {
	/// <summary>
	/// Idle is the first member, so it is the default of an unassigned state field.
	/// </summary>
	Idle,
	FollowRobot,
	Dead,
	StartPickingUp,
	TakeInHand,
	NonControled,
	Wait,
	Turn
}
