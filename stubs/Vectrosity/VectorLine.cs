// Stand-in for Vectrosity's VectorLine (plain, no rendering): keeps a line's points and state, draws nothing.
using UnityEngine;

namespace Vectrosity
{
	public enum LineType { Continuous, Discrete }

	public class VectorLine
	{
		public string name;
		public Vector2[] points2;
		public Vector3[] points3;
		public LineType lineType;
		public bool active = true;
		public Color color = Color.white;
		public float textureScale;

		public VectorLine(string name, Vector2[] points, Material material, float width, LineType lineType)
		{
			this.name = name;
			points2 = points;
			this.lineType = lineType;
		}

		public VectorLine(string name, Vector3[] points, Material material, float width, LineType lineType)
		{
			this.name = name;
			points3 = points;
			this.lineType = lineType;
		}

		public void SetColor(Color color)
		{
			this.color = color;
		}

		/// <summary>
		/// Makes the five points of a continuous line a closed rectangle with these opposite corners.
		/// </summary>
		public void MakeRect(Vector2 topLeft, Vector2 bottomRight)
		{
			int count = points2 != null ? points2.Length : points3.Length;
			if (lineType != LineType.Continuous || count < 5) {
				Debug.LogError("VectorLine.MakeRect: \"" + name + "\" needs a continuous line of at least 5 points");
				return;
			}
			Vector2[] corners = {
				topLeft, new Vector2(bottomRight.x, topLeft.y), bottomRight, new Vector2(topLeft.x, bottomRight.y), topLeft
			};
			for (int i = 0; i < 5; i++) {
				if (points2 != null) points2[i] = corners[i];
				else points3[i] = new Vector3(corners[i].x, corners[i].y, 0f);
			}
		}

		/// <summary>
		/// Nothing is drawn.
		/// </summary>
		public void Draw()
		{
		}
	}
}
