// Stand-in for Grid Framework's GFBoolVector3 (plain: the flags are read by nothing here, so none is kept).
[System.Serializable]
public class GFBoolVector3
{
	public GFBoolVector3(bool x, bool y, bool z)
	{
	}
}
