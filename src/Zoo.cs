/*
 * Fills a zoo from saved counts. In Start, each artifact fish is spawned as many times as the
 * PlayerPrefs key made of its name plus " Dead" records, each at the position of a randomly chosen
 * child. Clear sets all those counts back to zero.
 */
using UnityEngine;

public class Zoo : BaseBehaviour {

	public Transform[] artifactFishes; //all fishes which appear in zoo

	protected override void Start() {
		base.Start ();

		int zooLength = transform.childCount;

		foreach (Transform fish in artifactFishes) {
			int fishCount = PlayerPrefs.GetInt(fish.name + " Dead", 0);
			for(int i = 0; i < fishCount; i++){
				int placeId = UnityEngine.Random.Range(0, zooLength);
				Instantiate(fish, transform.GetChild(placeId).position, Quaternion.identity);
			}
		}
	}

	public void Clear(){
		foreach (Transform fish in artifactFishes) {
			PlayerPrefs.SetInt(fish.name + " Dead", 0);
		}
	}
	
	protected override void GameUpdate () {
		base.GameUpdate ();
	}
}
