using UnityEngine;


/// <summary>
/// Тип объекта в плане прятания
/// </summary>
public enum EHideState {
	/// <summary>
	/// Hided is the first member, so an unassigned EHideState field reads as Hided.
	/// </summary>
	Hided,
	Unhided
}
