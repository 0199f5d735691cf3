/*
 * A draggable message box. show fades the CanvasGroup in; DoneFadingIn then enables raycasts, and
 * TypeMessage tweens Body's text to the stored message over four seconds. After that, DoneTyping
 * unlocks the buttons when forceWait was set. FadeOut stops the typing tween, fades the box out
 * and runs the stored action once faded. Start hides the box and turns raycasts off, so clicks
 * pass through until a fade-in completes.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine.EventSystems;

public class UIMessageBox : MonoBehaviour, IDragHandler {

    public Text Title;
    public Text Body;
    public CanvasGroup cg;
    public List<UnityEngine.UI.Button> buttons;
    private System.Action doneAction;
    private RectTransform m_transform;
    private bool lockedUntilTyped;
    private string message;
    /// <summary>
    /// Typing tween, set only in TypeMessage; show and FadeOut kill it to stop the typing.
    /// </summary>
    Holoville.HOTween.Tweener current;

    public void OnDrag(PointerEventData eventData)
    {
        // Adds the pointer's movement since the last drag event, so the box follows the cursor.
        m_transform.position += new Vector3(eventData.delta.x, eventData.delta.y);
    }

	void Start () {
        
        m_transform = GetComponent<RectTransform>();
        cg.alpha = 0;
        cg.blocksRaycasts = false;
	}

	public void OK () {
        FadeOut();
	}

    public void show(string text, System.Action action, bool forceWait = false) 
    {
        if (current != null)
        {
            current.Kill();
        }
        lockedUntilTyped = forceWait;
        // forceWait locks the buttons until the message has finished typing; without it they are
        // unlocked, also when a locked message is cut short.
        foreach (UnityEngine.UI.Button b in buttons)
        {
            b.interactable = !lockedUntilTyped;
        }
        message = text;
        doneAction = action;
        // Cleared so that typing starts from an empty body.
        Body.text = string.Empty;
        // The fade-in is not kept in current, so it is not killed by a later show or FadeOut.
        HOTween.To(cg, 0.75f, new TweenParms().Prop("alpha", 1f).OnComplete(DoneFadingIn).UpdateType(UpdateType.TimeScaleIndependentUpdate));
    }

    public void FadeOut()
    {
        current.Kill();
        HOTween.To(cg, 0.75f, new TweenParms().Prop("alpha", 0f).OnComplete(DoneFadingOut).UpdateType(UpdateType.TimeScaleIndependentUpdate));
    }

    public void Forums()
    {
        // Both this and Quit set the menu to Quitting before fading it out.
        Core.instance.menu.gameState = AACoreMenu.GameState.Quitting;
        Core.instance.menu.FadeOut();
        Application.OpenURL("http://forums.studio.example");
    }

    public void IndieDB()
    {
        Application.OpenURL("http://www.indiedb.com/games/shallow-space");
    }

    public void Quit()
    {
        Core.instance.menu.gameState = AACoreMenu.GameState.Quitting;
        Core.instance.menu.FadeOut();
    }

    public void beginnerTutorial()
    {
        Application.OpenURL("https://youtu.be/irmeRn_w1Uo");
    }

    public void advancedTutorial()
    {
        Application.OpenURL("https://www.youtube.com/watch?v=0RqYpSaFxzs");
    }
    
    public void DoneFadingIn()
    {
        cg.blocksRaycasts = true;
        TypeMessage();
    }

    public void DoneFadingOut()
    {
        cg.blocksRaycasts = false;
        // doneAction may be null; fading out then only makes the box click-through again.
        if (doneAction != null)
        {
            doneAction();
        }
    }

    public void TypeMessage() 
    {
        // Tweening text from empty to the message reveals it over four seconds, ignoring time
        // scale.
        current = HOTween.To(Body, 4f, new TweenParms().Prop("text", message).OnComplete(DoneTyping).UpdateType(UpdateType.TimeScaleIndependentUpdate));
    }

    public void DoneTyping()
    {
        // Buttons on a message that was not locked were never disabled, so only locked messages
        // need this.
        if (lockedUntilTyped)
        {
            foreach (UnityEngine.UI.Button b in buttons)
            {
                b.interactable = true;
            }
        }
    }
}
