/*
 * Caches the Animator at start so FinishHit can set its integer State parameter to 1.
 */
using UnityEngine;

public class ElectricAnimationSync : BaseBehaviour {

	Animator mAnimator;
    
	protected override void Start () {
		base.Start ();
		mAnimator = GetComponent (typeof(Animator)) as Animator;
	}

    public void FinishHit()
    {
        mAnimator.SetInteger("State", 1);
    }
    

}
