/*
 * Animates a panel's CanvasGroup alpha and anchoredPosition with HOTween tweens that ignore time
 * scale. Visibility is kept in vis, which the fade and force setters flip at once and the tween
 * callbacks set again when a fade ends. Fades keep a handle in fader so that a new fade kills the
 * old one; moves and the destroy fade are not tracked. visible_move pairs with FF.Time: hiding
 * schedules hidePanel on a delay, and showing again before it fires cancels that timer instead of
 * moving. Start caches the components, and Move and FadeIn call it themselves if it has not run.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Holoville.HOTween;

//The purpose of this script is to be given a RectTransform based graphic and to provide both a
//fade mechanism based on visible, and a movement mechanic. Combinations can be fade and move, simple fade,
//or simple movement. Move moves from its origin to another position. Fade fades from invisible to visible

public class UIFader : MonoBehaviour
{

    /// <summary>
    /// Fetched in Start; FadeIn runs Start again if this is still null.
    /// </summary>
    private CanvasGroup cg;
    public RectTransform rt;
    private UIPack uiPack;
    private bool vis;
    /// <summary>
    /// Target of the next Move. movePosition compares against it, so setting the same target twice
    /// starts only one tween.
    /// </summary>
    private Vector2 newPos;

    public Vector2 shown; //from the underlying rect transforms values
    public Vector2 hidden;
    public Vector2 origin;
    public Vector2 dimensions;
    private Image borderImage;
    private Color interfaceColour;

	/// <summary>
	/// Handle to the running fade; setVisible and setInvisible clear it when the fade ends.
	/// </summary>
	private Holoville.HOTween.Tweener fader;
	
    /// <summary>
    /// Setting the same value again does nothing. A change starts a fade that replaces a fade still
    /// running, and vis flips at once instead of when the tween ends.
    /// </summary>
    public bool visible_fade
    {

        get
        {

            return vis;
        }

        set
        {

            if (value)
            {
                if (vis != value)
                {
                    vis = true;
                    StartCoroutine("FadeIn");
                }
            }
            else
            {
                if (vis != value)
                {
                    vis = false;
                    StartCoroutine("FadeOut");
                }
            }

        }


    }

    /// <summary>
    /// Sets alpha at once with no tween and does not touch fader.
    /// </summary>
    public bool forceVisible
    {
        get
        {
            return vis;
        }

        set
        {

            if (value)
            {
                if (vis != value)
                {
                    vis = true;
                    cg.alpha = 1f;
                }
            }
            else
            {
                if (vis != value)
                {
                    vis = false;
                    cg.alpha = 0f;
                }
            }

        }

    }

    public Vector2 movePosition
    {
        get
        {
            // Get returns where the rect is now, while set gives a target. Reading straight after
            // a set therefore returns the old position until the tween moves it.
            return rt.anchoredPosition;
        }
        set
        {
            if (newPos != value)
            {
                newPos = value;
                StartCoroutine("Move");
            }
        }
    }

    /// <summary>
    /// -1 means no hide is pending; any other value is the FF.Time timer id. visible_move reads
    /// false only while a hide is pending, so it reads true again once the hide has run.
    /// </summary>
    int PanelTimerID = -1;
    public bool visible_move
    {
        get
        {
            if (PanelTimerID != -1)
            { return false; }
            return true;
        }
        set
        {
            if (value == true)
            {
                if (PanelTimerID != -1)
                {
                    // A pending hide is cancelled; the panel never left its shown position, so no
                    // move is needed.
                    FF.Time.RemoveTimer(PanelTimerID);
                    PanelTimerID = -1;
                }
                else { showPanel(); }
               
            }
            else
            {
                if (PanelTimerID == -1)
                {
                    // Hiding waits two seconds on a timer.
                    PanelTimerID = FF.Time.AddTimer(2f, 1,hidePanel);
                }

            }

        }
    }


    public Vector2 setPosition
    {
        get
        {
            // Uses localPosition rather than anchoredPosition. Setting it jumps without a tween
            // and leaves newPos unchanged.
            return rt.localPosition;
        }
        set
        {
            rt.localPosition = value;
        }
    }

    void Start()
    {
        cg = GetComponent<CanvasGroup>();
        rt = GetComponent<RectTransform>();
        uiPack = GetComponent<UIPack>();
        borderImage = GetComponent<Image>();
        origin = rt.anchoredPosition;
        dimensions = rt.sizeDelta;
        if (borderImage)
        {
            interfaceColour = borderImage.color;
        }
        // vis starts from the alpha set in the editor: any alpha above zero counts as visible.
        if (cg.alpha > 0)
        {
            vis = true;
        }
        else { vis = false; }
    }

    public void selected(bool b)
    {
        if (!borderImage)
        {
            return;
        }

        if (b)
        {
            // Highlight is white at the current alpha; deselecting restores the colour captured in
            // Start.
            borderImage.color = new Color(1,1,1, borderImage.color.a);
        }
        else
        {
            borderImage.color = new Color(interfaceColour.r, interfaceColour.g, interfaceColour.b, borderImage.color.a);
        }

    }

    public void MouseOver()
    {
        selected(true);
    }

    public void MouseExit()
    {
        selected(false);
    }

    public void showPanel()
    {

        newPos = shown;
        StartCoroutine("Move");
       
    }

    public void hidePanel()
    {
        // Cleared first so that visible_move reads true again and a later hide can schedule a new
        // timer.
        PanelTimerID = -1;
        
        newPos = hidden;
        StartCoroutine("Move");
    }

    IEnumerator Move()
    {
        if (rt == null)
        {
            Start();
        }
        HOTween.To(rt, 1f, new TweenParms().
            Prop("anchoredPosition", newPos).
            UpdateType(UpdateType.TimeScaleIndependentUpdate));

        yield return null;

    }

    IEnumerator FadeIn()
    {

        if (cg == null)
        {
            Start();
        }

        if (fader != null) { fader.Kill(); }
        float alpha = 1f;

        // A docked pack fades in only to half alpha.
        if (uiPack && uiPack._docked)
        {
            alpha = 0.5f;
        }

        // setVisible runs when this tween ends and clears fader.
        fader = HOTween.To(cg, 0.55f, new TweenParms().
            Prop("alpha", alpha).
            UpdateType(UpdateType.TimeScaleIndependentUpdate).
            OnStepComplete(setVisible));

        yield return null;
    }

    IEnumerator FadeOut()
    {

        if (fader != null) { fader.Kill(); }
        fader = HOTween.To(cg, 0.3f, new TweenParms().
            Prop("alpha", 0d).
            UpdateType(UpdateType.TimeScaleIndependentUpdate).
            OnStepComplete(setInvisible));

        yield return null;
    }

    public void DestroyGO()
    {
        StartCoroutine("FadeOutToDestroy");
    }
    IEnumerator FadeOutToDestroy()
    {
        // Not stored in fader, so visible_fade changes do not kill it. The object is destroyed
        // when alpha reaches zero.
        HOTween.To(cg, 1f, new TweenParms().
            Prop("alpha", 0d).
            UpdateType(UpdateType.TimeScaleIndependentUpdate).
            OnStepComplete(destroySelf));

        yield return null;
    }

    void destroySelf()
    {
        GameObject.Destroy(gameObject);
    }

    void setVisible()
    {
        vis = true;
        fader = null;
    }

    void setInvisible()
    {
        vis = false;
        fader = null;
    }
}
