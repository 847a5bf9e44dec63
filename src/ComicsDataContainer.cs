/*
 * Inspector-set holder for an alternative audio clip and subtitle text.
 */
using UnityEngine;

public class ComicsDataContainer : MonoBehaviour {

    public AudioClip alternativeAudio;
    public string altirnativeSubtitles;
	
}
