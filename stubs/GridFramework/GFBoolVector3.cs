// Stand-in for Grid Framework's GFBoolVector3 (plain): one flag per axis.
[System.Serializable]
public class GFBoolVector3
{
	public bool x;
	public bool y;
	public bool z;

	public GFBoolVector3()
	{
	}

	public GFBoolVector3(bool x, bool y, bool z)
	{
		this.x = x;
		this.y = y;
		this.z = z;
	}
}
