/*
 * Holds the objects tagged Upgrade, which Awake collects; the list is empty before then. Remove
 * takes an object out of the list and destroys it, and the count drops at once while destruction
 * waits for the frame end.
 */
using System.Collections.Generic;
using UnityEngine;

public class Upgrades
{


    public List<GameObject> UpgradesGos
    {
        get { return mUpgrades; }
        set { mUpgrades = value; }
    }

    public int UpgradesGoCount
    {
        get { return mUpgrades.Count; }
    }

    private List<GameObject> mUpgrades;

    public Upgrades()
    {
        mUpgrades = new List<GameObject>();
    }

    public void Awake()
    {
        mUpgrades = new List<GameObject>(GameObject.FindGameObjectsWithTag("Upgrade"));
    }

    public void Remove(GameObject go)
    {
        mUpgrades.Remove(go);
        GameObject.Destroy(go);
    }
}
