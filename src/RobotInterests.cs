/*
 * Holds the objects tagged RobotInterest, which Awake collects; the list is empty before that, and
 * assigning RobotInterestsGos replaces it outright. Remove takes the given object out of the list
 * and destroys it, and the count drops immediately.
 */
using System.Collections.Generic;
using UnityEngine;

public class RobotInterests
{

    public List<GameObject> RobotInterestsGos
    {
        get { return mRobotInterests; }
        set { mRobotInterests = value; }
    }

    public int RobotInterestsGosCount
    {
        get { return mRobotInterests.Count; }
    }

    private List<GameObject> mRobotInterests;


    public RobotInterests()
    {
        mRobotInterests = new List<GameObject>();
    }

    public void Awake()
    {
        mRobotInterests = new List<GameObject>(GameObject.FindGameObjectsWithTag("RobotInterest"));
    }

    public void Remove(GameObject go)
    {
        mRobotInterests.Remove(go);
        GameObject.Destroy(go);
    }
}
