/*
 * Holds four Material fields and one GameObject field, with no behaviour.
 */
using UnityEngine;

public class AAPrefabs : MonoBehaviour {

	public Material holoBlue;
	public Material holoRed;
	public Material holoGreen;
	public Material holoYellow;
	public GameObject movePoint;

}
