/*
 * Holds the scene objects tagged Battery, which Awake gathers; until Awake runs the list is empty.
 * Remove takes an object out of the list and destroys it, so the count drops at once even though
 * destruction waits for the frame end.
 */
using System.Collections.Generic;
using UnityEngine;

public class Batteries
{
    public List<GameObject> BatteriesGos
    {
        get { return mBatteries; }
        set { mBatteries = value; }
    }

    public int BatteriesGoCount
    {
        get { return mBatteries.Count; }
    }

    private List<GameObject> mBatteries;

    public Batteries()
    {
        mBatteries = new List<GameObject>();
    }

    public void Awake()
    {
        mBatteries = new List<GameObject>(GameObject.FindGameObjectsWithTag("Battery"));
    }

    public void Remove(GameObject go)
    {
        mBatteries.Remove(go);
        GameObject.Destroy(go);
    }
}
