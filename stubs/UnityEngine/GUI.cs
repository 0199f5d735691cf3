// Stand-in for Unity's immediate-mode GUI (labels), GUIStyle, GUIContent, GUIElement/GUITexture, TextEditor, GUIUtility (plain state, nothing drawn).
using System;
using System.Collections.Generic;

namespace UnityEngine {

	[Serializable]
	public class GUIContent {
		public string text = "";

		public GUIContent() {
		}

		public GUIContent(string text) {
			this.text = text;
		}
	}

	[Serializable]
	public sealed class GUIStyle {
	}

	/// <summary>Immediate-mode GUI: draws nothing. Labels drawn in the current frame are kept for the host
	/// (Internal_Labels).</summary>
	public class GUI {
		/// <summary>A label drawn this frame.</summary>
		public struct Internal_Label {
			public string text;
		}
		static readonly List<Internal_Label> labels = new List<Internal_Label>();
		static int labelsFrame = -1;

		/// <summary>The labels drawn by OnGUI in the current frame (text, in drawing order).</summary>
		public static IList<Internal_Label> Internal_Labels {
			get { return labelsFrame == Time.frameCount ? labels.AsReadOnly() : new List<Internal_Label>().AsReadOnly(); }
		}

		static void Record(string text) {
			if (labelsFrame != Time.frameCount) {
				labels.Clear();
				labelsFrame = Time.frameCount;
			}
			Internal_Label l;
			l.text = text ?? "";
			labels.Add(l);
		}

		public static void Label(Rect position, string text) { Record(text); }

		internal static void Internal_Reset() {
			labels.Clear();
			labelsFrame = -1;
		}
	}

	public class GUIUtility {
		static string s_CopyBuffer = "";

		/// <summary>The clipboard (kept in memory).</summary>
		public static string systemCopyBuffer {
			get { return s_CopyBuffer; }
			set { s_CopyBuffer = value ?? ""; }
		}

		internal static void Internal_Reset() {
			s_CopyBuffer = "";
		}
	}

	/// <summary>Unity's text editing state behind text fields; used off screen to reach the clipboard.</summary>
	public class TextEditor {
		public GUIContent content = new GUIContent();
		public bool isPasswordField;
		public int pos;
		public int selectPos;

		public string text {
			get { return content.text ?? ""; }
			set { content.text = value ?? ""; ClampPos(); }
		}

		void ClampPos() {
			int n = text.Length;
			pos = Mathf.Clamp(pos, 0, n);
			selectPos = Mathf.Clamp(selectPos, 0, n);
		}

		public string SelectedText {
			get {
				ClampPos();
				int a = Math.Min(pos, selectPos), b = Math.Max(pos, selectPos);
				return text.Substring(a, b - a);
			}
		}

		public void SelectAll() {
			pos = 0;
			selectPos = text.Length;
		}

		/// <summary>Puts the selected text on the clipboard (GUIUtility.systemCopyBuffer).</summary>
		public void Copy() {
			if (selectPos == pos || isPasswordField) return;
			GUIUtility.systemCopyBuffer = SelectedText;
		}
	}

	// ---------------------------------------------------------------- GUI elements (screen-space, from the object's position in viewport units)

	public class GUIElement : Behaviour {
		/// <summary>Rect in screen pixels (origin bottom left).</summary>
		public virtual Rect GetScreenRect() {
			Vector3 p = transform.position;
			return new Rect(p.x * Screen.width, p.y * Screen.height, 0f, 0f);
		}
	}

	public sealed class GUITexture : GUIElement {
		public Rect pixelInset;

		/// <summary>The object's viewport position and scale (scale 1 = the whole screen) plus pixelInset.</summary>
		public override Rect GetScreenRect() {
			Vector3 p = transform.position;
			Vector3 s = transform.localScale;
			float w = Screen.width, h = Screen.height;
			return new Rect((p.x - s.x * 0.5f) * w + pixelInset.x, (p.y - s.y * 0.5f) * h + pixelInset.y, s.x * w + pixelInset.width, s.y * h + pixelInset.height);
		}
	}
}
