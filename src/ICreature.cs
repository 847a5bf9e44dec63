using UnityEngine;

/// <summary>
/// Интерфейс существа на уровне
/// </summary>
public interface ICreature {
	void Die();
	/// <summary>
	/// Callers omitting the argument pass 100, fixed into the calling code at compile time.
	/// </summary>
	void Damage (float damageValue = 100.0f);
	void Fear();
}
