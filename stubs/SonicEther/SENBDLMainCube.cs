// Stand-in for Sonic Ether's demo main cube (plain): holds the glow colour the orbiting cubes read through SENBDLGlobal.
using UnityEngine;

public class SENBDLMainCube : MonoBehaviour
{
	public Color glowColor = Color.white;

	void Awake()
	{
		SENBDLGlobal.mainCube = this;
	}
}
