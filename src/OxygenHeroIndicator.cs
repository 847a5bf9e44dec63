/*
 * Colours its sprite each physics step by sampling colorGradient at the hero controller's
 * OxygenBaloon value, so 0 maps to the gradient's left end and 1 to its right.
 */
using UnityEngine;

public class OxygenHeroIndicator : BaseBehaviour {

    public Gradient colorGradient;

    private SpriteRenderer spriteRenderer;

    protected override void Start()
    {
        base.Start();

        spriteRenderer = (SpriteRenderer)GetComponent(typeof(SpriteRenderer));
    }

    protected override void GameFixedUpdate()
    {
        base.GameFixedUpdate();

        if (AppRoot.Instance.MainHero != null)
        {
            spriteRenderer.color = colorGradient.Evaluate(AppRoot.Instance.MainHero.HeroControllerComponent.OxygenBaloon.Value);
        }
    }
}
