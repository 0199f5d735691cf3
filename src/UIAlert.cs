/*
 * Shows a short alert icon. alert picks a sprite by type, shows the image and starts a chain of
 * HOTween tweens. The chain grows the rect to stretchBounds over one second, fades the CanvasGroup
 * to zero over another second, then restores the original size and hides the image. The tweens
 * ignore time scale, so alerts still animate while the game is paused. Start must run before
 * alert, because it caches the RectTransform, the CanvasGroup and the starting size.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Holoville.HOTween;

public class UIAlert : MonoBehaviour {

    public enum AlertType { Yes, Move, Pack, Target };
    public Image image;
    public Sprite Yes;
    public Sprite Move;
    public Sprite Pack;
    public Sprite Target;
    private RectTransform rt;
    private CanvasGroup cg;

    /// <summary>
    /// Size recorded in Start; doneAnimating restores it so that each alert grows from the same
    /// starting size.
    /// </summary>
    private Vector2 originBounds;
    public Vector2 stretchBounds;
    
	void Start () {
        rt = GetComponent<RectTransform>();
        cg = GetComponent<CanvasGroup>();
        originBounds = rt.sizeDelta;
        
        image.enabled = false;
        cg.alpha = 0.9f;
	}

    public void alert(AlertType at)
    {
        switch (at)
        {
            case AlertType.Yes:
                // Yes returns before the image is enabled or any tween starts, so it shows
                // nothing.
                return;
            case AlertType.Move:
                image.sprite = Move;
                break;
            case AlertType.Pack:
                image.sprite = Pack;
                break;
            case AlertType.Target:
                image.sprite = Target;
                break;
        }
        image.enabled = true;
        // Alpha is reset because the previous alert's fade left it at zero.
        cg.alpha = 0.9f;
        StartCoroutine("animateIcon");
    }

    IEnumerator animateIcon()
    {
        HOTween.To(rt, 1, new TweenParms().Prop("sizeDelta",stretchBounds).Ease(EaseType.EaseOutQuart).UpdateType(UpdateType.TimeScaleIndependentUpdate).OnStepComplete(fadeAway));
        yield return null;
    }

    private void fadeAway()
    {
        HOTween.To(cg, 1f, new TweenParms().Prop("alpha", 0).Ease(EaseType.EaseOutQuart).UpdateType(UpdateType.TimeScaleIndependentUpdate).OnStepComplete(doneAnimating));
    }

    public void doneAnimating()
    {
        rt.sizeDelta = originBounds;
        image.enabled = false;
    }
}
