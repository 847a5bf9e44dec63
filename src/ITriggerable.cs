/*
 * Declares the enter, stay and exit callbacks for triggers and collisions on a level, each taking
 * the sending GameObject along with Unity's event data.
 */
using UnityEngine;

/// <summary>
/// Интерфейс для работы с триггерами на уровне
/// </summary>
public interface ITriggerable {
	void TriggerPointEnter (GameObject sender, Collider other);
	void TriggerPointStay (GameObject sender, Collider other);
	void TriggerPointExit (GameObject sender, Collider other);
	/// <summary>
	/// The collision variants receive Unity's Collision, which carries contact data, rather than
	/// only the other object's Collider.
	/// </summary>
	void TriggerPointOnCollisionEnter (GameObject sender, Collision collision);
	void TriggerPointOnCollisionStay (GameObject sender, Collision collision);
	void TriggerPointOnCollisionExit (GameObject sender, Collision collision);
}
