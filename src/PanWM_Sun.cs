/*
 * Each frame, eases the object's local rotation toward an offset from its starting rotation, set
 * by where the mouse sits relative to the screen centre, then zeroes the world Z angle.
 */
using UnityEngine;

public class PanWM_sun : MonoBehaviour
{
	Transform mTrans;
	Quaternion mStart;
	public Vector2 degrees = new Vector2(5f, 3f);
	public float range = 1f;
	
	Vector2 mRot = Vector2.zero;
	
	void Start()
	{
		mTrans = transform;
		mStart = mTrans.localRotation;
	}
	
	void Update ()
	{
		float delta = Time.deltaTime;
		Vector3 pos = Input.mousePosition;
		
		float halfWidth		= Screen.width * 0.5f;
		float halfHeight	= Screen.height * 0.5f;
		if (range < 0.1f)
			range = 0.1f;
		
		// With a screen 800 wide and the mouse at x 600, (600-400)/400 gives 0.5; a range of 0.5
		// doubles this to 1, the clamp limit.
		float x = Mathf.Clamp((pos.x - halfWidth)  / halfWidth  / range, -1f, 1f);
		float y = Mathf.Clamp((pos.y - halfHeight) / halfHeight / range, -1f, 1f);
		
		mRot = Vector2.Lerp(mRot, new Vector2(x, y), delta * 5f);
		
		// Apply the rotation
		mTrans.localRotation = mStart * Quaternion.Euler(-mRot.y * degrees.y, mRot.x * degrees.x, 0f);
		
		//rotate just sun
		transform.eulerAngles = new Vector3(transform.eulerAngles.x, transform.eulerAngles.y, 0);
	}
}
