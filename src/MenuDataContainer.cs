/*
 * Inspector-set holder for menu sprites: volume levels, input devices, effects and subtitles
 * toggles, and languages.
 */
using UnityEngine;

public class MenuDataContainer: MonoBehaviour {


    public Sprite volume0;
    public Sprite volume25;
    public Sprite volume50;
    public Sprite volume100;
    public Sprite mouse;
    public Sprite joystick;
    public Sprite effectsOn;
    public Sprite effectsOff;
    public Sprite subtitlesOn;
    public Sprite subtitlesOff;
    public Sprite keyboard;
    public Sprite languageEN;
    public Sprite languageRU;
	
}
