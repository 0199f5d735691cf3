// Stand-in for uGUI's VerticalLayoutGroup and HorizontalLayoutGroup (the active children placed one after another, each frame).
using UnityEngine.EventSystems;

namespace UnityEngine.UI {

	// The active RectTransform children, in sibling order, from the top-left corner of the group's rect down (vertical) or
	// to the right (horizontal), spacing apart. Each child keeps its own size.
	public abstract class HorizontalOrVerticalLayoutGroup : UIBehaviour {
		[SerializeField] protected float m_Spacing;

		public float spacing {
			get { return m_Spacing; }
			set { m_Spacing = value; }
		}

		internal abstract bool Internal_Vertical { get; }

		void LateUpdate() {
			RectTransform rt = transform as RectTransform;
			if (rt == null) return;
			Rect r = rt.rect;
			float offset = 0f;
			for (int i = 0; i < rt.childCount; i++) {
				RectTransform c = rt.GetChild(i) as RectTransform;
				if (c == null || !c.gameObject.activeSelf) continue;
				Rect cr = c.rect;
				Vector3 lp = c.localPosition;
				if (Internal_Vertical) {
					c.localPosition = new Vector3(r.xMin - cr.xMin, r.yMax - offset - cr.yMax, lp.z);
					offset += cr.height + m_Spacing;
				} else {
					c.localPosition = new Vector3(r.xMin + offset - cr.xMin, r.yMax - cr.yMax, lp.z);
					offset += cr.width + m_Spacing;
				}
			}
		}
	}

	public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup {
		internal override bool Internal_Vertical { get { return true; } }
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup {
		internal override bool Internal_Vertical { get { return false; } }
	}
}
