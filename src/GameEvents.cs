using UnityEngine;


/// <summary>
/// Тип обработчика события
/// </summary>
public delegate void GameActionHandler(object source, GameActionArgs e);
