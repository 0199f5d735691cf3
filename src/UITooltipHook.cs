/*
 * Hover hook that asks Core's UX object to start a tooltip timer anchored on this element's
 * RectTransform at the chosen pivot corner, and cancels that timer on exit.
 */
using UnityEngine;

public class UITooltipHook : MonoBehaviour {
    private Core core;
    public enum Pivot {
        TopLeft,
        TopRight,
        BottomLeft,
        BottomRight
    }
    public Pivot pivotPoint;
    public bool enabled=true;
        
    // Use this for initialization
    void Start () {
        core = GameObject.Find("_CoreScripts").GetComponent<Core>();
    }
    public void OnHoverEnter() {
        // With enabled false, both handlers do nothing.
        if (!enabled) { return; }
        core.ux.startTooltipTimer(GetComponent<RectTransform>(), pivotPoint);
    }

    public void OnHoverExit() {
        if (!enabled) { return; }
        core.ux.cancelTooltipTimer();
    }
}
