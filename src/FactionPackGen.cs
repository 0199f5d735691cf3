using UnityEngine;

/// <summary>
/// Component with no behaviour; its Start and Update are empty.
/// </summary>
public class FactionPackGen : MonoBehaviour {
	
	public FactionPackGen() { }
	
	void Start () {
	
	}
	
	void Update () {
	
	}
}
