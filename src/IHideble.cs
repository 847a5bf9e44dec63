using UnityEngine;
/// <summary>
/// Интерфейс Hideble, спрятанный или открытый
/// </summary>
public interface IHideble {
	/// <summary>
	/// Both accessors are required; implementers decide what setting the state actually does.
	/// </summary>
	EHideState HideState { set; get; }
}
