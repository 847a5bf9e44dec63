using UnityEngine;

/// <summary>
/// No behaviour of its own; it only carries the capacity value.
/// </summary>
public class RobotBattery : BaseBehaviour {

	public float capacity = 0.3f; //время работы не разрядной батареи (секунд)

}
