using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's actors by tag: Electric, Dron and Mine. Enumerating gives all of them as one
/// sequence, taken as a snapshot so a loop may remove actors.
/// </summary>
public class SceneActors : IEnumerable<GameObject>
{
    public List<GameObject> Electrics = new List<GameObject>();
    public List<GameObject> Drones = new List<GameObject>();
    public List<GameObject> Mines = new List<GameObject>();

    public void Awake()
    {
        Electrics = new List<GameObject>(GameObject.FindGameObjectsWithTag("Electric"));
        Drones = new List<GameObject>(GameObject.FindGameObjectsWithTag("Dron"));
        Mines = new List<GameObject>(GameObject.FindGameObjectsWithTag("Mine"));
    }

    public IEnumerator<GameObject> GetEnumerator()
    {
        List<GameObject> all = new List<GameObject>(Electrics);
        all.AddRange(Drones);
        all.AddRange(Mines);
        return all.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
