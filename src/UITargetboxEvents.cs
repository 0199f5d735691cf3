/*
 * Forwards mouse enter, exit and click calls straight to the three Action fields that other code
 * assigns.
 */
using UnityEngine;
using System;

public class UITargetboxEvents : MonoBehaviour {
    public Action onMouseEnter;
    public Action onMouseExit;
    public Action onClick;
    public void OnMouseEnter() {
        onMouseEnter();
    }

    public void OnMouseExit() {
        onMouseExit();
    }

    public void OnClick() {
        onClick();
    }
}
