/*
 * Lets a UI window be dragged by adding each pointer drag delta, in screen pixels, to its
 * RectTransform position.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UIWindowBase : MonoBehaviour, IDragHandler {
    private RectTransform m_transform;

	// Use this for initialization
	void Start () {
        m_transform = GetComponent<RectTransform>();
	}

    public void OnDrag(PointerEventData eventData) {
        m_transform.position += new Vector3(eventData.delta.x, eventData.delta.y);
    }
}
