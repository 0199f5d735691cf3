/*
 * Shows one ship in the fleet, tactical or carrier lists. Start finds the child objects Icon and
 * Bar and the optional MissileIcon and CarrierIcon, then caches their Images as icon1, bar, icon2
 * and icon3. setShip chooses by IconType which icon object and whether the bar show, and records
 * the UITask that decides what a click does. Colour is layered: iconcolour is the base, selection
 * swaps in the core's selected colour, docked then sets alpha, and Update pulses the alpha while
 * selected. Hover and click go through core.orders and core.things, keyed by the real ship's
 * GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFleetIcon : MonoBehaviour {

    public enum IconType
    {
        WithBar,
        WithoutBar,
        Multiple,
        MissileWithBar,
        MissileWithoutBar,
        CarrierWithBar,
        CarrierWithoutBar
    }

    public enum UITask
    {
        Fleet,
        Tactical,
        Carrier
    }

    /// <summary>
    /// Its shipReal is null for icons with no live ship; the mouse and click handlers branch on
    /// that.
    /// </summary>
    public AAFlotilla.FlotillaShip ship;

    GameObject iconGO;
    GameObject missileIconGO;
    GameObject carrierIconGO;
    GameObject barGO;
    Image selectedImage;

    public Image icon1;
    public Image icon2;
    public Image icon3;

    Image bar;

    Core core;
    /// <summary>
    /// Base colour, restored on deselect.
    /// </summary>
    Color32 iconcolour;
    UITask uiTask;
    IconType iconType;
    public UIWingRow parentWingRow;

    private bool _docked;
    /// <summary>
    /// Copy of isSelected taken at mouse enter, so MouseExit undoes only a highlight that MouseOver
    /// added. OnClick also sets it, so the exit after a click skips the undo.
    /// </summary>
    private bool wasSelected;
    private bool isSelected;
    /// <summary>
    /// True while cur &lt; max in the latest sethealth call.
    /// </summary>
    private bool forceBar;


    void Start()
    {
        core = GameObject.Find("_CoreScripts").GetComponent<Core>();
        selectedImage = GetComponent<Image>();
      
        if (transform.FindChild("MissileIcon"))
        { missileIconGO = transform.FindChild("MissileIcon").gameObject; }
        if (transform.FindChild("CarrierIcon"))
        { carrierIconGO = transform.FindChild("CarrierIcon").gameObject; }
        // Unlike the missile and carrier icons, Icon and Bar must exist as children.
        iconGO = transform.FindChild("Icon").gameObject;
        barGO = transform.FindChild("Bar").gameObject;
        
        icon1 = iconGO.GetComponent<Image>();
        if (missileIconGO)
        {
            icon2 = missileIconGO.GetComponent<Image>();
        }
        if (carrierIconGO)
        {
            icon3 = carrierIconGO.GetComponent<Image>();
        }
        bar = barGO.GetComponent<Image>();

    }

    public void setVisible(bool amI)
    {
        // Only icon1 is toggled; the missile and carrier images are left as they are.
        icon1.enabled = amI;
        // The WithoutBar types show a bar only in the tactical view, and only while the ship is
        // damaged (forceBar).
        if ((iconType != IconType.WithoutBar && iconType != IconType.MissileWithoutBar && iconType != IconType.CarrierWithoutBar) || (uiTask == UITask.Tactical && forceBar ))
        {
            bar.enabled = amI;
        }
        else
        {
            bar.enabled = false;
        }
    }

    public void docked(bool b)
    {
        // Stored so that selected can apply the dimming again after it changes colour.
        _docked = b;
        if (b)
        {
            if (icon1)
            { 
                // Only alpha changes, to 0.3 for docked and 1 otherwise, so the current colour is
                // kept.
                icon1.color = new Color(icon1.color.r, icon1.color.g, icon1.color.b, 0.3f); 
            } 
            if (icon2)
            {
                icon2.color = new Color(icon2.color.r, icon2.color.g, icon2.color.b, 0.3f);
            }
            if (icon3)
            {
                icon3.color = new Color(icon3.color.r, icon3.color.g, icon3.color.b, 0.3f);
            }
            if (bar)
            {
                bar.color = new Color(bar.color.r, bar.color.g, bar.color.b, 0.3f);
            }
            
        }
        else
        {

            if (icon1)
            {
                icon1.color = new Color(icon1.color.r, icon1.color.g, icon1.color.b, 1f);
            }
            if (icon2)
            {
                icon2.color = new Color(icon2.color.r, icon2.color.g, icon2.color.b, 1f);
            }
            if (icon3)
            {
                icon3.color = new Color(icon3.color.r, icon3.color.g, icon3.color.b, 1f);
            }
            if (bar)
            {
                bar.color = new Color(bar.color.r, bar.color.g, bar.color.b, 1f);
            }
        }

    }

    public void setColour (Color c)
    {
        // icon1 is used as the test for whether Start has run.
        if (!icon1)
        {
            Start();
        }
        iconcolour = c;
        icon1.color = c;
        if (missileIconGO)
        { icon2.color = c;}
        if (carrierIconGO)
        { icon3.color = c; }
    }

    public void setShip(Color32 color, IconType type, UITask task)
    {
        if (core == null)
        {
            Start();
        }


        iconType = type;
        uiTask = task;

        iconcolour = color;
        icon1.color = color;
        if (missileIconGO)
        { icon2.color = color; }
        if (carrierIconGO)
        { icon3.color = color; }



        // MissileWithBar hides Icon and shows MissileIcon, and WithBar does the reverse.
        // WithoutBar and MissileWithoutBar only disable the bar. CarrierWithoutBar leaves the bar
        // on here, and setVisible is what hides it. Multiple matches no case, so nothing changes.
        switch (type)
        {
            case IconType.WithoutBar:

                bar.enabled = false;

                break;
            case IconType.MissileWithoutBar:

                bar.enabled = false;

                break;
            case IconType.MissileWithBar:

                if (missileIconGO)
                { missileIconGO.SetActive(true); }

                iconGO.SetActive(false);

                break;

            case IconType.WithBar:

                if (missileIconGO)
                { missileIconGO.SetActive(false); }

                iconGO.SetActive(true);

                break;
            case IconType.CarrierWithBar:

                if (carrierIconGO)
                { carrierIconGO.SetActive(true); }
                iconGO.SetActive(false);

                break;

            case IconType.CarrierWithoutBar:
                if (carrierIconGO)
                { carrierIconGO.SetActive(true); }
                iconGO.SetActive(false);

                break;
        }

    }

    public void MouseOver()
    {
        // With no real ship, hovering only lights this icon.
        if (ship.shipReal == null)
        {
            selected(true);
        }
        else
        {
            core.orders.entersPanel(this);

            // Taken before any highlight, so the exit knows whether this hover added one.
            wasSelected = isSelected;
            
           if (!wasSelected)
            {
                core.orders.highlightShip(ship.shipReal.gameObject, true,true);
                // A ship with a home carrier also lights every icon that the carrier has.
                if (core.things[ship.shipReal.gameObject].formation.homeCarrier)
                {
                    Thing thing = core.things[core.things[ship.shipReal.gameObject].formation.homeCarrier];
                    if (thing.wingIconContainer)
                    {
                        thing.wingIconContainer.selected(true);
                    }
                    if (thing.targetbox)
                    {
                        thing.targetbox.selected(true,false);
                    }
                    if (thing.fleetIcon)
                    {
                        thing.fleetIcon.selected(true);
                    }
                    if (thing.tacticalIcon)
                    {
                        thing.tacticalIcon.selected(true);
                    }
                }
            }
        }
        
    }

    public void MouseExit()
    {
        if (ship.shipReal == null)
        {
            selected(false);
        }
        else
        {
            core.orders.leavesPanel();
            
            if (!wasSelected)
            {
                core.orders.highlightShip(ship.shipReal.gameObject, false,true);
                if (core.things[ship.shipReal.gameObject].formation.homeCarrier)
                {
                    Thing thing = core.things[core.things[ship.shipReal.gameObject].formation.homeCarrier];
                    if (thing.wingIconContainer)
                    {
                        thing.wingIconContainer.selected(false);
                    }
                    if (thing.targetbox)
                    {
                        thing.targetbox.selected(false,false);
                    }
                    if (thing.fleetIcon)
                    {
                        thing.fleetIcon.selected(false);
                    }
                    if (thing.tacticalIcon)
                    {
                        thing.tacticalIcon.selected(false);
                    }
                }

            }

            // Runs after the hover highlight is undone, and for selected ships too.
            core.orders.highlightManuallyTargetted();
                

        }
    }

    public void selected(bool isIt)
    {
        // Returns before Start has run, since icon1 is set there; isSelected is not updated then.
        if (icon1 == null)
        {
            return;
        }

        isSelected = isIt;
        
        // Only icon1 and icon2 take the selected colour, while icon3 keeps its colour.
        switch (isIt)
        {

            case false:

                if (icon1)
                {
                    icon1.color = iconcolour;
                }
                if (icon2)
                { icon2.color = iconcolour; }
                 // docked is applied again so that a docked icon stays at 0.3 alpha after the
                 // colour swap.
                 docked(_docked);

                break;
                
            case true:

                if (icon1)
                {
                icon1.color = core.selectedColour;
                }
                if (icon2)
                { icon2.color = core.selectedColour; }
                docked(_docked);

                break;
        }
    }

    public void Update()
    {

        // While selected, alpha follows core.fx.alphaFloat every frame, overriding the docked
        // alpha.
        if (isSelected)
        {
            if (icon1)
            {
                icon1.color = new Color(icon1.color.r, icon1.color.g,icon1.color.b, core.fx.alphaFloat);
            }
            if (icon2)
            {
                icon2.color = new Color(icon2.color.r, icon2.color.g, icon2.color.b, core.fx.alphaFloat);
            }
        }

    }

    public void sethealth(float cur, float max)
    {
        

        // Example: for cur 40 and max 100, forceBar becomes true and the bar fills to 0.4. At full
        // health forceBar clears, but the bar is shown or hidden only when setVisible runs again.
        if (cur < max)
        {
            forceBar = true;
        }
        else
        {
            forceBar = false;
        }

        if (bar != null)
        {
            bar.fillAmount = cur / max;
        }

        
    }

    public void OnClick()
    {
        if (ship.shipReal == null)
        {
            return;
        }

        // Set so that the next MouseExit skips removing the hover highlight.
        wasSelected = true;

        switch (uiTask)
        {
            case UITask.Fleet:
                FleetBehaviour();
                break;
            case UITask.Carrier:
                CarrierBehaviour();
                break;
            // Tactical icons use the same click handling as fleet icons.
            case UITask.Tactical:
                FleetBehaviour();
                break;
        }
    }

    void CarrierBehaviour()
    {
        if (Input.GetKey(KeyCode.LeftShift))
        {
            // With Shift held, a carrier click only logs and changes no selection.
            Debug.Log("Shift Down!");
        }
        else
        {
            // parentWingRow must be assigned for carrier icons.
            parentWingRow.selected(true);
        }


    }

    void FleetBehaviour()
    {
        // When the camera is locked or Left Alt is held, the camera moves to the ship first. The
        // selection is cleared and the wing leader's orders panel opens in either case.
        if (core.camerawork.isCamLocked || Input.GetKey(KeyCode.LeftAlt))
        {

            core.things[ship.shipReal.gameObject].setCamera();

        }

            core.orders.clearSelectedShips(false);
            core.things[core.getWingleader(ship.shipReal.gameObject)].showOrdersPanel();
  
    }

    public void restoreFleetIcon()
    {
        // Puts the ship's fleet icon back under its faction's detached grid, then schedules
        // checkBGWindow on a one-second timer.
        if (core.things[ship.shipReal.gameObject]._fleetIcon != null)
        {
            Mechanics.Factions faction = core.things[ship.shipReal.gameObject].faction;

            core.things[ship.shipReal.gameObject]._fleetIcon.transform.parent = core.getDetachedGrid(faction).transform;
            FF.Time.AddTimer(1f, 1,core.checkBGWindow);
        }
    }

}
