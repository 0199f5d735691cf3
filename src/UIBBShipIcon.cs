/*
 * A ship icon bound to one ship GameObject. setupIcon finds the Core on "_CoreScripts" and records
 * the ship; it must run before any click or hover handler, because they all go through bbcore.
 * Health and energy bars fill by cur/max, and the selected property toggles a highlight object.
 * Clicks reach the order system through the ship's wing leader. Hovering highlights the ship and
 * its home carrier's icons unless the ship is already selected.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBBShipIcon : MonoBehaviour {

    public Image barHP;
    public Image barEP;
    public Image Highlight;
    public GameObject shipRepresenting;
    public Core bbcore;
    public Transform ctransform;
	
    public void setHealth(float cur, float max)
    {
        barHP.fillAmount = cur / max;
    }

    public void setEnergy(float cur, float max)
    {
        barEP.fillAmount = cur / max;
    }

    private bool isSelected;

    public bool selected
    {
        get
        {
            return isSelected;
        }


        set
        {
            isSelected = value;
            // Only the flag and the highlight object change; the order system's selection is left
            // as it is.
            Highlight.active = value;

        }

    }

    void Init()
    {
        bbcore = GameObject.Find("_CoreScripts").GetComponent<Core>();
        ctransform = transform;
    }

    public void setupIcon(GameObject ship)
    {
        Init();
        shipRepresenting = ship;
    }

    public void OnClick()
    {
        // Shift-click toggles the wing leader returned by getWingleader in or out of the
        // selection, not the ship shown. A plain click updates the panel for that wing leader.
        if (Input.GetKey(KeyCode.LeftShift))
        {
            if (selected)
            {
                bbcore.orders.removeSelectedShip(bbcore.getWingleader(shipRepresenting));
            }
            else
            {
                bbcore.orders.addSelectedShip(bbcore.getWingleader(shipRepresenting));
            }
        }
        else
        {
            bbcore.orders.updatePanel(bbcore.getWingleader(shipRepresenting));
        }
    }

    public void OnMouseEnter()
    {

        if (!shipRepresenting)
        { return; }

        // Ships that are already selected keep their highlight; hovering neither adds it nor
        // removes it.
        if (!bbcore.orders.isSelectedShip(shipRepresenting))
        {
            bbcore.orders.highlightShip(shipRepresenting, true, true);
            // homeCarrier is used as a key into things. Each of the carrier's four icon kinds is
            // lit only if that icon exists.
            if (bbcore.things[shipRepresenting].formation.homeCarrier)
            {
                Thing thing = bbcore.things[bbcore.things[shipRepresenting].formation.homeCarrier];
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

    public void OnMouseExit()
    {
        if (!shipRepresenting)
        {
            return;
        }
        // leavesPanel is called before the selected check, so it runs for selected ships too.
        bbcore.orders.leavesPanel();
        

        if (!bbcore.orders.isSelectedShip(shipRepresenting))
        {
            // Mirrors OnMouseEnter with false, undoing the ship highlight and the carrier icon
            // highlights.
            bbcore.orders.highlightShip(shipRepresenting, false, true);
            if (bbcore.things[shipRepresenting].formation.homeCarrier)
            {
                Thing thing = bbcore.things[bbcore.things[shipRepresenting].formation.homeCarrier];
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

        
    }
}
