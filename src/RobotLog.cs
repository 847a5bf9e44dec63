using UnityEngine;

/// <summary>
/// Структура для логирования событий робота
/// </summary>
public struct RobotLog {
	/// <summary>
	/// Unlike AudioSubtitles, this carries text only, with no clip; the default is null.
	/// </summary>
	public string subtitle;
}
