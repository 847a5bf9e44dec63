using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds Thresure-tagged objects and counts the picked ones. The list stays empty until Awake.
/// </summary>
public class Thresures
{
    /// <summary>
    /// Treasures still in the scene.
    /// </summary>
    public int Count
    {
        get { return mThresures.Count; }
    }

    public int ThresuresWasPicked
    {
        get { return mThresuresWasPicked; }
    }

    private List<GameObject> mThresures;
    private int mThresuresWasPicked;

    public Thresures()
    {
        mThresures = new List<GameObject>();
    }

    public void Awake()
    {
        mThresures = new List<GameObject>(GameObject.FindGameObjectsWithTag("Thresure"));
    }

    /// <summary>
    /// Counts the pick, drops the object from the list and destroys it.
    /// </summary>
    public void Remove(GameObject go)
    {
        mThresures.Remove(go);
        mThresuresWasPicked++;
        GameObject.Destroy(go);
    }
}
