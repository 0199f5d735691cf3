/*
 * Caches the asteroid's transform at start and carries its display layer.
 */
using UnityEngine;

public class AAAsteroid : MonoBehaviour {

	public AAAsteroidFieldGenerator.Layer showOnLayer;
	public Transform ctransform;

	void Start(){
		ctransform = transform;
	}
}
