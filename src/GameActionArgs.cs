using System;
using UnityEngine;

/// <summary>
/// A game action: what happened, and the object it happened with (or null).
/// </summary>
public class GameActionArgs : EventArgs
{
    public string Info;
    public GameObject go;

    public GameActionArgs(string info, GameObject go)
    {
        Info = info;
        this.go = go;
    }
}
