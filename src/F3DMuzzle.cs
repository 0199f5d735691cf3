/*
 * Animates a muzzle flash by swapping a mesh's material texture through BeamFrames. Enabling shows
 * frame 0 and starts a timer that calls OnFrameStep every FrameStep; disabling removes that timer
 * and rewinds.
 */
using UnityEngine;

public class F3DMuzzle : MonoBehaviour {

	public Texture[] BeamFrames;
	public float FrameStep;
	public bool DebugLoop = false;
	
	private MeshRenderer meshRenderer = null;
	private int frameNo = 0;
	private int timerID = -1;
	
	void Awake() {
		meshRenderer = GetComponent<MeshRenderer>();
		meshRenderer.material.mainTexture = BeamFrames[0];
		frameNo = 0;
	}

	void Animate() {
		if ( BeamFrames.Length <= 1 ) {
			return;
		}
		
		frameNo = 0;
		meshRenderer.material.mainTexture = BeamFrames[frameNo];
		
		// animation loop is performed by the timer
		if ( !DebugLoop ) {
			// Passes Length-1 as the count, the frames left after frame 0; with 4 frames that is
			// 3.
			timerID = F3DTime.time.AddTimer( FrameStep, BeamFrames.Length-1, OnFrameStep );
		} else {
			timerID = F3DTime.time.AddTimer( FrameStep, OnFrameStep );
		}
		frameNo = 1;
	}

	void OnEnable() {
		Animate();
	}

	void OnDisable() {
		frameNo = 0;
		
		if ( timerID != -1 ) {
			F3DTime.time.RemoveTimer( timerID );
			timerID = -1;
		}
	}

	void OnFrameStep() {
		meshRenderer.material.mainTexture = BeamFrames[frameNo];
		frameNo++;
		// Wrapping to 0 lets the DebugLoop timer cycle the frames endlessly.
		if ( frameNo == BeamFrames.Length ) {
			frameNo = 0;
		}
	}
}
