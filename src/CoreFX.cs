/*
 * Holds effect prefabs and materials and, from Start, runs three endless HOTween loops that
 * animate public float fields for other code to read. fracJourney tweens to 1 over one second and
 * then restarts. alphaFloat and alphaTargetBoxFloat swing back and forth toward 0.75 and 0.9.
 */
using UnityEngine;
using System.Collections.Generic;
using Holoville.HOTween;

public class CoreFX : MonoBehaviour {
	public Material burnOut;
	
	public List<Transform> shipExplosions;
	public Transform bigExplosion;
	
	public Transform warpInCruiser;
	public Transform warpInCapital;
	
	public Transform asteroidDustSmall;
	public Transform asteroidDustLarge;
	public Transform asteroidDustCloud;
	public Transform asteroidsFake;
	
	public List<Transform> hullHits;
	public List<Transform> shieldHits;
	
	public float fracJourney = 0.0f; 
	
	Sequence travelPathAnimation;
	
	public float alphaFloat = 0.0f;
	Sequence alphaPulsingAnimation;
	
	Sequence alphaPulsingTargetBoxAnimation;
	public float alphaTargetBoxFloat = 4.0f;
	// Use this for initialization
	void Start () {
		animateLineFloat();
		animatePulsingFloat();
		animateTargetBoxPulsingFloat();
	}
	
	/// <summary>
	/// Only Capital and Large hulls have a warp-in effect; every other hull gets null, which
	/// callers must handle.
	/// </summary>
	public Transform getWarpFX(Thing.HullTypes ht)
	{
		switch(ht)
		{
		case Thing.HullTypes.Capital:
			return warpInCapital;
		case Thing.HullTypes.Large:
			return warpInCruiser;
		default:
			return null;
		}
	}
	
	public void animateLineFloat()
	{
		// HOTween finds the field by its name through Prop, so renaming fracJourney would stop
		// this tween from reaching it.
		travelPathAnimation = new Sequence(new SequenceParms().Loops(-1, LoopType.Restart));
	    travelPathAnimation.Append(HOTween.To(this, 1.0f, new TweenParms().Prop("fracJourney", 1.0f)));
	    travelPathAnimation.Play ();
	}
	
	public void animatePulsingFloat()
	{
		alphaPulsingAnimation = new Sequence(new SequenceParms().Loops(-1, LoopType.Yoyo));
	    alphaPulsingAnimation.Append(HOTween.To(this, 0.8f, new TweenParms().Prop("alphaFloat", 0.75f)));
	    alphaPulsingAnimation.Play ();
	}
	
	public void animateTargetBoxPulsingFloat()
	{
		alphaPulsingTargetBoxAnimation = new Sequence(new SequenceParms().Loops(-1, LoopType.Yoyo));
	    alphaPulsingTargetBoxAnimation.Append(HOTween.To(this, 0.5f, new TweenParms().Prop("alphaTargetBoxFloat", 0.9f)));
	    alphaPulsingTargetBoxAnimation.Play ();
	}
}
