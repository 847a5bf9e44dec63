using UnityEngine;

/// <summary>
/// Тип обработчика события взаимодействия с человеком
/// </summary>
public delegate void HumanIteractionHandler(object source, HumanIteractionArgs e);
