/*
 * Writes the elapsed game time as a whole-number counter on a TextMesh on every update.
 */
using UnityEngine;

public class Timer : BaseBehaviour {

	TextMesh mTextMesh;

	protected override void Start () {
		base.Start ();
		mTextMesh = GetComponent(typeof(TextMesh)) as TextMesh;
	}

	protected override void GameUpdate () {
		base.GameUpdate ();

	    // Chooses the digit count, and the custom formats round. For example, 99.6 gives "100" and
	    // 12.7 falls to the middle branch as "13".
	    if (Time.time > 99.5f)
        {
	        mTextMesh.text = Time.time.ToString("000");
	    }
	    else if (Time.time < 10.0f)
	    {
            mTextMesh.text = Time.time.ToString("0");
        }
        else
        {
	        mTextMesh.text = Time.time.ToString("00");
	    }
	}
}
