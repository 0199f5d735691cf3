/*
 * Fills an ability bar and an energy bar by the ratio cur/max, skipping either bar when it is
 * unassigned, and passes health straight to a UIFleetIcon, which owns the health bar.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIAbility : MonoBehaviour {
    public Image abilityBar;
    public Image energyBar;

    public Transform iconHolder;
    public GameObject icon;
    public UIFleetIcon iconScript;

    public void sethealth(float cur, float max)
    {
        iconScript.sethealth(cur,max);
    }

    public void setEnergy(float cur, float max)
    {
        if (energyBar != null)
        {
            energyBar.fillAmount = cur/max;
        }
    }

    public void setAbility(float cur, float max)
    {
        if (abilityBar != null)
        {
            abilityBar.fillAmount = cur/max;
        }
    }
	
}
