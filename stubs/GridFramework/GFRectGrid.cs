// Stand-in for Grid Framework's GFRectGrid (plain: keeps the grid's settings, draws nothing).
using UnityEngine;

public class GFRectGrid : MonoBehaviour
{
	public Vector3 size = new Vector3(5f, 5f, 5f);
	public bool renderGrid = true;
	public GFBoolVector3 hideAxis = new GFBoolVector3(false, false, false);
}
