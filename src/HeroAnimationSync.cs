/*
 * Receives animation-event callbacks for the hero. It returns the main hero to Idle after picking
 * or turning, and hands the take-in-hand moment to the hero controller.
 */
using UnityEngine;

public class HeroAnimationSync : BaseBehaviour {

	Animator mAnimator;
    
	protected override void Start () {
		base.Start ();
		mAnimator = GetComponent (typeof(Animator)) as Animator;
	}

    public void FinishPicking()
    {
        AppRoot.Instance.MainHero.MoveState = HeroMoveStates.Idle;
    }

    public void TakeInHand()
    {
        AppRoot.Instance.MainHero.HeroControllerComponent.ProcessTakingObject();
    }

    public void EndTurn()
    {
        // Flips the facing by mirroring the X scale. A zero X scale matches neither branch and
        // stays as it is, but the hero still goes Idle.
        if (transform.localScale.x > 0)
        {
            transform.localScale = new Vector3(-1.0f, 1.0f, 1.0f);
        }
        else if (transform.localScale.x < 0)
        {
            transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }
        
        AppRoot.Instance.MainHero.MoveState = HeroMoveStates.Idle;
    }
}
