using UnityEngine;
using System.Linq;
using System.Collections.Generic;

 /// <summary>
 /// Draws its lines with immediate-mode GL after the camera renders. OnPostRender is only called
 /// when this script is on a camera.
 /// </summary>
 public class ABLineMaker : MonoBehaviour
 {
	 public List<TLLine> TLLines = new List<TLLine>();
	
	 Material lineMaterial;
	 private AACore aacore;
	 private Core bbcore;

	void Start() {
		aacore = GameObject.Find("_AACore").GetComponent<AACore>();
		bbcore = GameObject.Find("_CoreScripts").GetComponent<Core>();
	}
	
    /// <summary>
    /// Create a new line object
    /// </summary>
    public TLLine createLineGL() {
		TLLine line = new TLLine();
		TLLines.Add(line);
		return line;
	}
	
    /// <summary>
    /// Create a new line object and set the colours to the specified line. Also set the line as a pulsating line
    /// </summary>
    /// <param name="c">colour of line</param>
    /// <param name="p">pulsating lines alpha increases and decreases</param>
    public TLLine createLineGL(Color c, bool p=false) {
		TLLine line = new TLLine();
		TLLines.Add(line);
		line.SetColor(c);
		line.pulse = p;
		return line;
	}
	
    /// <summary>
    /// Destroy the specified Line Object
    /// </summary>
    /// <param name="tll">the line you want to destroy</param>
    public void destroyLine(TLLine tll) {
		TLLines.Remove (tll);
	}

	/// <summary>
	/// Destroy a list of line objects
	/// </summary>
	/// <param name="tlls">list of lines to destroy</param>
    public void destroyLine(List<TLLine> tlls) {
        // Passing TLLines itself would modify the list while it is being enumerated, which throws.
        foreach (TLLine tll in tlls)
        {
            destroyLine(tll);
        }
    }

	/// <summary>
	/// Create a LineRenderer not a GLLine
	/// </summary>
	/// <param name="lt">LineType</param>
	/// <param name="width">width of the GameObject</param>
	/// <param name="c">Colour of the Line</param>
	/// <param name="name">The name of the GameObject</param>
    public LineRenderer CreateLineLR(AACore.LineType lt, float width, Color c, string name) {
		GameObject go = new GameObject();
		go.name = name;
		LineRenderer line = go.AddComponent<LineRenderer>();
		line.SetColors(c, c);
		line.SetWidth(width,width);
		// Any other LineType keeps the renderer's default material.
		switch (lt) {
			case AACore.LineType.Dashed:
				line.material = aacore.dashedLineMaterial;
				break;
			case AACore.LineType.Solid:
				line.material = aacore.solidLineMaterial;
				break;
		}
		return line;
	}

    /// <summary>
    /// Remove a line from the draw update
    /// </summary>
     public void removeLine(TLLine tll) {
		TLLines.Remove (tll);
	}
	
    /// <summary>
    /// Create the material the lines are drawn with
    /// </summary>
    void CreateLineMaterial()
	{
		if (!lineMaterial) {
			lineMaterial = new Material ("Shader \"Lines/Colored Blended\" {SubShader { Pass {     Blend SrcAlpha OneMinusSrcAlpha     ZWrite Off Cull Off Fog { Mode Off }     BindChannels {      Bind \"vertex\", vertex Bind \"color\", color }} } }");
			lineMaterial.hideFlags = HideFlags.HideAndDontSave;
			lineMaterial.shader.hideFlags = HideFlags.HideAndDontSave;
		}
	}

	[System.Serializable]
    public class TLLine
    {
        public List<Vector3> points = new List<Vector3>();
        public Color colour;
        public bool pulse = false;
		public bool active = true;
        public void SetPosition(int n, Vector3 pos)
        {
			// An index at or past the end appends instead of placing at n. With two points,
			// SetPosition(5, p) stores p at index 2.
			if (points.Count <= n || points.Count == -1) {
				points.Add (pos);
			} else {
				points[n] = pos;
			}
        }

        public void SetColor(Color c)
        {
            colour = c;
        }
    }

    void OnPostRender()
	{		
		// The material is built on the first render and is hidden and not saved with the scene.
		CreateLineMaterial ();
		lineMaterial.SetPass (0);
		// GL.LINES takes vertex pairs. Each neighbouring point pair is sent as one segment, so
		// three points give two segments, and a single point draws nothing.
		GL.Begin (GL.LINES);

     
		for (int i = 0; i < TLLines.Count; i++) {				
			if(TLLines[i].active == false || TLLines[i].points.Count == 0)   continue;
            if(TLLines[i].pulse == true) {
                // Pulsing lines keep their own RGB but share one alpha value, so they all pulse in
                // step.
                GL.Color(new Color(TLLines[i].colour.r, TLLines[i].colour.g, TLLines[i].colour.b, bbcore.fx.alphaFloat));
            } else {
                GL.Color(TLLines[i].colour);
            }
            for (int j = 1; j < TLLines[i].points.Count; j++)
            {

                GL.Vertex3(TLLines[i].points[j - 1].x, TLLines[i].points[j - 1].y, TLLines[i].points[j - 1].z);
                GL.Vertex3(TLLines[i].points[j].x, TLLines[i].points[j].y, TLLines[i].points[j].z);

            }
        }

		
		GL.End();
	}
}
