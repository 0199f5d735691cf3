/*
 * Puts one material on all child renderers and fades them through the shader's _Fade float,
 * restoring 1 when highlighting ends.
 */
using UnityEngine;

public class AAHighlight : MonoBehaviour {
	
	public bool selected;
	
	private AACore aacore;
	private Core bbcore;


	public Renderer[] mats;
	

	public void setRenderers(Material m) {
		mats = transform.GetComponentsInChildren<Renderer>();

		foreach(Renderer r in mats) {
			r.renderer.material = m;
		}
	}

	public void Highlight(bool b) {
		if (b) {
			foreach(Renderer r in mats) {
				r.renderer.material.SetFloat("_Fade",bbcore.fx.alphaFloat);
			}
		} else {
			// The reset is skipped when the first renderer already reads 1.
			if (mats[0].renderer.material.GetFloat("_Fade") != 1f) {
			foreach(Renderer r in mats) {
				r.renderer.material.SetFloat("_Fade",1.0f);
			}
			}
		}
	}
}
