/*
 * Keeps one music player across scene loads: each new copy picks the current level's clip, and an
 * existing player takes over that clip and volume, restarting only when the clip changes, before
 * the copy destroys itself.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {
    private static MusicManager instance = null;
    public static MusicManager Instance {
        get {
            return instance;
        }
    }

    public AudioClip[] mAudioClips;
    private void Awake() {
        // A negative table entry means the level has no music.
        if (Constants.LevelToMusic [AppRoot.GetCurrentLevel ()] < 0) {
            audio.clip = null;
        } else if (audio.clip != mAudioClips [Constants.LevelToMusic [AppRoot.GetCurrentLevel ()]]) {
            audio.clip = mAudioClips [Constants.LevelToMusic [AppRoot.GetCurrentLevel ()]];
        }

        if (instance != null && instance != this) {
            audio.Stop();
            if(instance.audio.clip != audio.clip) {
                instance.audio.clip = audio.clip;
                instance.audio.volume = audio.volume;
                instance.audio.Play();
            }
            instance.audio.volume = audio.volume;
            Destroy (gameObject);
        } else {
            // The first copy becomes the persistent player.
            instance = this;
            audio.Play();
            DontDestroyOnLoad(gameObject);
        }
    }
}
