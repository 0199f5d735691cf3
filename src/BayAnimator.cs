/*
 * Opens and closes a carrier bay, either by playing its door animation or by tweening its two
 * doors, and keeps the bay's state in step. Open acts only on a Closed bay and close only on an
 * Open one; the bay passed in is kept in a field, so the coroutines and the completion callbacks
 * update whichever bay was passed last.
 */
using UnityEngine;
using System.Collections;
using Holoville.HOTween;

public class BayAnimator : MonoBehaviour {

	Carrier.Bay bay;
	Thing thing;
	// Use this for initialization
	void Start () {

	thing = GetComponent<Thing>();
	
	}
	

	public void open (Carrier.Bay b)
		{
			
		bay = b;
			
		if (bay.state != Carrier.Bay.State.Closed) {
				return;
		}
		
		F3DAudioController.instance.CarrierDoorsOpen(bay.dockPos.transform.position);

		if (bay.doorLeft || bay.bayAnimation) {	
		
			// A bay with an animation that is already playing is left Closed and nothing happens.
			if (bay.bayAnimation && !b.bayAnimation.isPlaying) 
				{
				bay.state = Carrier.Bay.State.Opening;
			
				b.bayAnimation.Play("HangarDoorsOpen");
				// With an animation, the state turns Open on a three second timer rather than when
				// the clip ends.
				FF.Time.AddTimer (3, 1, doorsOpen);
				} 
			
			else if (!bay.bayAnimation) 
			{

		StartCoroutine("OpenBayDoorLeft");
		StartCoroutine("OpenBayDoorRight");
		}
					
		} else {
		// A bay with neither doors nor an animation opens at once.
		bay.state = Carrier.Bay.State.Open;
		}	
		
		}






	public void close (Carrier.Bay b)
		{
				
		bay = b;

		if (bay.state != Carrier.Bay.State.Open) {
			return;
		} 

		F3DAudioController.instance.CarrierDoorsOpen(bay.dockPos.transform.position);




		if (bay.doorLeft || bay.bayAnimation) {
		
			if (bay.bayAnimation) 
				{
				bay.state = Carrier.Bay.State.Closing;
			
		b.bayAnimation.Play("HangarDoorsClose");
		FF.Time.AddTimer (3, 1, doorsClosed);
		
		} else {
		
		StartCoroutine("CloseBayDoorLeft");
		StartCoroutine("CloseBayDoorRight");
		}
		
		}
		}




 /* open coroutines*/ 

	IEnumerator OpenBayDoorLeft ()
		{
		bay.state = Carrier.Bay.State.Opening;
		// Each door tweens its position over two seconds, and the completion callback marks the
		// bay Open, so the state is set by whichever door finishes.
		HOTween.To (bay.doorLeft.transform, 2, new TweenParms ().Prop ("position", bay.doorLeftOpenPos.transform.position ).OnStepComplete(doorsOpen));
		yield return null;
		}
		
	IEnumerator OpenBayDoorRight () {
		bay.state = Carrier.Bay.State.Opening;
		HOTween.To (bay.doorRight.transform, 2, new TweenParms ().Prop ("position", bay.doorRightOpenPos.transform.position ).OnStepComplete(doorsOpen));
		yield return null;
		}

		
 /* close coroutines */
	IEnumerator CloseBayDoorLeft ()
		{
			
		bay.state = Carrier.Bay.State.Closing;
		HOTween.To (bay.doorLeft.transform, 2, new TweenParms ().Prop ("position", bay.doorLeftClosedPos.transform.position ).OnStepComplete(doorsClosed));
			
		yield return null;
		}

	IEnumerator CloseBayDoorRight ()
		{
		bay.state = Carrier.Bay.State.Closing;
	
		HOTween.To (bay.doorRight.transform, 2, new TweenParms ().Prop ("position", bay.doorRightClosedPos.transform.position ).OnStepComplete(doorsClosed));

		yield return null;
		}




	void doorsOpen () {
	
	bay.state = Carrier.Bay.State.Open;
	
	}
	
	void doorsClosed () {

	bay.state = Carrier.Bay.State.Closed;

	}
}
