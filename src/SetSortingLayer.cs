/*
 * Applies the sorting layer name set in the inspector to this object's renderer once, at start.
 */
using UnityEngine;

public class SetSortingLayer : BaseBehaviour {

    public string sortingLayerName = "Default";
    
	protected override void Start () {
		base.Start ();
		renderer.sortingLayerName = sortingLayerName;
	}
}
