/*
 * Holds the objects tagged Wall, which Awake collects, and offers the Graphics child of each wall.
 * Remove takes a wall out of the list and destroys it.
 */
using System.Collections.Generic;
using UnityEngine;

public class Walls
{

    public List<GameObject> WallsGos
    {
        get { return mWalls; }
        set { mWalls = value; }
    }

    public List<GameObject> WallsGraphics
    {
        get
        {
            // This list is built fresh on every read, with one entry per wall in list order, so
            // editing it leaves the walls list untouched.
            List<GameObject> graphics = new List<GameObject>();
            foreach (GameObject wall in WallsGos)
            {
                graphics.Add(BaseBehaviour.UtilFindInTree(wall, "Graphics"));
            }
            return graphics;
        }
    }

    public int WallsGoCount
    {
        get { return mWalls.Count; }
    }

    private List<GameObject> mWalls;

    public Walls()
    {
        mWalls = new List<GameObject>();
    }

    public void Awake()
    {
        mWalls = new List<GameObject>(GameObject.FindGameObjectsWithTag("Wall"));
    }

    public void Remove(GameObject go)
    {
        mWalls.Remove(go);
        GameObject.Destroy(go);
    }
}
