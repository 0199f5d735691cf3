/*
 * A flotilla button. setupFlotillaIcon links it both ways with an AAFlotilla, adds the flotilla to
 * the ux register and the button to flotillaUIicons, and colours the text as enabled.
 * freeFlotillaIcon leaves the button in flotillaUIicons. A click selects the linked flotilla
 * except in the TacticalFree camera state.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFlotilla : MonoBehaviour {

    public AAFlotilla flotilla;
    private AACore aacore;
    private Core bbcore;
    public Text uifText;
    public Color colourEnabled;
    public Color colourDisabled;
    /// <summary>
    /// Start replaces this with the first child transform.
    /// </summary>
    public Transform enabled;
    void Start()
    {
        aacore = GameObject.Find("_AACore").GetComponent<AACore>();
        bbcore = GameObject.Find("_CoreScripts").GetComponent<Core>();

        enabled = transform.GetChild(0);

    }

    public void OnClick()
    {
      
        // A freed button has no flotilla, so clicks on it do nothing.
        if (flotilla == null)
        { return; }
 
        switch (aacore.cameraState)
        {
            // In the TacticalFree camera state a click does nothing.
            case AACore.CameraState.TacticalFree:
                break;
            default:
                flotilla.selectFlotilla(true);
                break;

        }
       }


    public string getText()
	{
		return uifText.text;
	}

    public void setupFlotillaIcon(AAFlotilla f)
    {
        flotilla = f;
        f.flotillaUI = this;
        Core.instance.ux.flotillaRegister.Add(f);
        Core.instance.flotilla.flotillaUIicons.Add(this);
        uifText.color = colourEnabled;
    }

    public void freeFlotillaIcon()
    {
        // Freeing the button takes the flotilla off the number keys' register, unlinks it and
        // greys the text.
        Core.instance.ux.flotillaRegister.Remove(flotilla);
        flotilla = null;
        uifText.color = colourDisabled;
    }

}
