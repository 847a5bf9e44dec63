using UnityEngine;

/// <summary>
/// Структура для хранения информации о звуке и субтитрах
/// </summary>
public struct AudioSubtitles {
	/// <summary>
	/// As a struct, a default instance holds a null clip and a null subtitle.
	/// </summary>
	public AudioClip audioClip; 	// ссылка на аудиоклип
	public string subtitle;			// субтитр
}
