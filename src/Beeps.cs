/*
 * Holds the scene objects tagged Beep. Awake gathers them and deactivates each one, and tag
 * lookups skip inactive objects, so this list is their only handle from then on. Remove takes an
 * object out of the list and destroys it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Beeps
{
    public List<GameObject> Gos
    {
        get { return mBeeps; }
        set { mBeeps = value; }
    }

    public int Count
    {
        get { return mBeeps.Count; }
    }

    private List<GameObject> mBeeps;

    public Beeps()
    {
        mBeeps = new List<GameObject>();
    }

    public void Awake()
    {
        mBeeps = new List<GameObject>(GameObject.FindGameObjectsWithTag("Beep"));

        foreach (GameObject beep in Gos)
        {
            beep.SetActive(false);
        }
    }

    public void Remove(GameObject go)
    {
        mBeeps.Remove(go);
        GameObject.Destroy(go);
    }
}
