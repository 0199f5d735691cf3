using UnityEngine;
using FF;
using static AAFlotilla;
using System.Collections.Generic;
using UnityEngine.UI;

/// <summary>
/// Icon for a pack: the leader's fleet icon sits under packLeaderGO and its wingmates under
/// wingGridGO. With ship null it stands for a FlotillaWing and clicks change that wing's stance
/// instead.
/// </summary>
public class UIPack : MonoBehaviour {
    public GameObject packLeaderGO;
    public GameObject wingGridGO;
    public GameObject ship; // not set unless the unit belongs in the player's pack.
    
    private Core core;
    private UIFader fader;
    private CanvasGroup cg;

    public Image stateImage;

    public CoreUX.IconTypes icon;

    public int packMP;

    public bool _docked; // used to visually dim icon.

    private FlotillaWing wingRepresenting;

    // Use this for initialization
    void Start () {
        core = GameObject.Find("_CoreScripts").GetComponent<Core>();
        fader = GetComponent<UIFader>();
        cg = GetComponent<CanvasGroup>();
        stateImage.color = core.selectedColour;
    }

    // Handles as the mouse goes over/out of the icon. Dims it partially so it doesn't overdim.
    public void selected(bool b) {
        // This means it is only present in the pack grid, so it doesn't have these behaviours.
        if (ship == null) {
            return;
        }
        // On hover every icon in the wing is dimmed. On leave each returns to the stored _docked
        // state, so hovering never overwrites it.
        if (b) {
            core.things[ship].fleetIcon.docked(b);
            List<GameObject> wingmates = core.things[ship].formation.wing;
            foreach (GameObject wingmate in wingmates) {
                core.things[wingmate].fleetIcon.docked(b);
            }
	    } else {
            core.things[ship].fleetIcon.docked(_docked);
            List<GameObject> wingmates = core.things[ship].formation.wing;
            foreach (GameObject wingmate in wingmates) {
                core.things[wingmate].fleetIcon.docked(_docked);
            }
        }
    }

    /// <summary>
    /// Stores the docked flag, then applies it to the leader and each wingmate. Needs ship set,
    /// because it indexes core.things by it.
    /// </summary>
    void docked(bool b) {
        _docked = b;
        core.things[ship].fleetIcon.docked(_docked);
        List<GameObject> wingmates = core.things[ship].formation.wing;
        foreach (GameObject wingmate in wingmates) {
            core.things[wingmate].fleetIcon.docked(_docked);
        }
    }

    // Sets the icon. Dim bool refers to whether or not the icon appears partially transparent (significance of a combination)
    public void setIcon(CoreUX.IconTypes i, bool dim = false) {
        // Setup methods can run before Unity calls Start, so core is fetched on demand here.
        if (core == null) {
            Start();
        }
        icon = i;
        stateImage.sprite = core.ux.getIconSprite(icon);
        // This resets any colour set earlier, including the selectedColour from Start.
        stateImage.color = new Color32(230, 230, 230, 200); // when you set the icon, it resets colour to a fully-white icon with semi-interesting alpha.

        // Wing-only icons stop here, because docked() needs a ship in core.things.
        if (ship == null) {
            return;
        }
        // Used when the player docks/undocks the ship so the player can see which fleetships are being launched.
        if (dim) {
            docked(true); // dim icon
        } else {
            docked(false);
        }
    }

    // Specific icons admit no ship, so icons are configured to alter the wingRepresenting state.
    void PresetIcon() {
        switch (icon) {
            case CoreUX.IconTypes.MovingPassive:
                wingRepresenting.autoAttack = true;
                setIcon(CoreUX.IconTypes.MovingAggressive);
                break;
            case CoreUX.IconTypes.NonePassive:
                wingRepresenting.autoAttack = true;
                setIcon(CoreUX.IconTypes.NoneAggressive);
                break;
            case CoreUX.IconTypes.MovingAggressive:
                wingRepresenting.autoAttack = false;
                setIcon(CoreUX.IconTypes.MovingPassive);
                break;
            case CoreUX.IconTypes.NoneAggressive:
                wingRepresenting.autoAttack = false;
                setIcon(CoreUX.IconTypes.NonePassive);
                break;
            case CoreUX.IconTypes.Docked:
                // This will launch the wing in question if there is a carrier that's relatable.
                if (wingRepresenting.homeCarrier.shipReal != null) {
                    GameObject ship = wingRepresenting.homeCarrier.shipReal.gameObject;
                    core.things[ship].carrier.launch(wingRepresenting);
                }
                break;
        }
    }

    // Mouse clicks, by way of EventTrigger.
    public void click() {
        // Innapropriate type of icon. Configure here. Assumed to be a pack icon.
        if (ship == null) {
            PresetIcon();
            return;
        }

        // Ships that are busy are ignored, except docked ones, which can still be clicked.
        if (!core.things[ship].movement.isAvailable() && core.things[ship].movement.shipState != Move.ShipState.Docked) {
            return;
        }

        // Guard docking behavior
        if (Input.GetKey(KeyCode.LeftControl) && core.things[ship].formation.homeCarrier != null) {
            switch (icon) {
                case CoreUX.IconTypes.GuardPassive:
                case CoreUX.IconTypes.GuardAggressive:
                    if (core.things[ship].movement.currentTarget == core.things[ship].formation.homeCarrier) {
                        GameObject homecarrier = core.things[ship].formation.homeCarrier;
                        core.things[homecarrier].carrier.dock(ship);
                    } else {
                        core.things[ship].movement.SetPassiveGuard(true);
                    }
                    break;
                case CoreUX.IconTypes.NonePassive:
                case CoreUX.IconTypes.NoneAggressive:
                case CoreUX.IconTypes.MovingPassive:
                case CoreUX.IconTypes.MovingAggressive:
                case CoreUX.IconTypes.Attack:
                    core.things[ship].movement.SetPassiveGuard(true);
                    break;
            }
            return;
        }

        // Plain click toggles aggression. Guard and Attack icons change no icon here, so their new
        // sprite must come from elsewhere.
        switch (icon) {
            case CoreUX.IconTypes.GuardPassive:
                core.things[ship].movement.autoAttack = true;
                setIcon(CoreUX.IconTypes.GuardAggressive);
                break;
            case CoreUX.IconTypes.GuardAggressive:
                core.things[ship].movement.autoAttack = false;
                core.things[ship].movement.SetPassiveGuard(false);
                break;
            case CoreUX.IconTypes.NonePassive:
                core.things[ship].movement.autoAttack = true;
                setIcon(CoreUX.IconTypes.NoneAggressive);
                break;
            case CoreUX.IconTypes.NoneAggressive:
                core.things[ship].movement.autoAttack = false;
                setIcon(CoreUX.IconTypes.NonePassive);
                break;
            case CoreUX.IconTypes.MovingPassive:
                core.things[ship].movement.autoAttack = true;
                setIcon(CoreUX.IconTypes.MovingAggressive);
                break;
            case CoreUX.IconTypes.MovingAggressive:
                core.things[ship].movement.autoAttack = false;
                setIcon(CoreUX.IconTypes.MovingPassive);
                break;
            case CoreUX.IconTypes.Attack:
                core.things[ship].movement.autoAttack = false;
                core.things[ship].movement.SetPassiveGuard(false);
                break;
            default:
                break;
        }
    }

    public void MouseOver() {
        // If this is a player wing, ignore this part - the wing does not exist as a unit.
        if (ship == null) {
            return;
        }
        // We selected the ship. This is so we can "Unselect it" tho. Selected status is entirely in the control of the OrderManager.
        selected(true);
    }

    public void MouseExit() {
        if (ship == null) {
            return;
        }
        // Keeps the dimmed look on exit when the ship is still selected.
        if (!core.orders.isSelectedShip(ship)) {
            selected(false); // unselect it
        }
    }

    public void MouseClick() {
        // We can only select ships in the current pack.
        if (ship == null) {
            return;
        }
        // Shift toggles this ship in the multi-selection; a plain click clears the selection and
        // opens this ship's orders panel.
        if (Input.GetKey(KeyCode.LeftShift)) {
            Debug.Log("Shift Down!");
            if (core.orders.selectedShips.Contains(ship)) {
                core.orders.removeSelectedShip(ship);
            } else {
                core.orders.addSelectedShip(ship);
            }
        } else {
            core.orders.clearSelectedShips();
            core.things[ship].showOrdersPanel();
        }
    }

    /// <summary>
    /// The first ship in fw.wing is the leader, so fw.wing must not be empty. packMP is the
    /// leader's baseMP plus each wingmate's: a leader of 10 and one wingmate of 5 gives 15.
    /// </summary>
    public void setupWingContainerIcon(FlotillaWing fw, Mechanics.Factions faction) {
        if (core == null) {
            Start();
        }
        int mp = 0;
        fw.wing[0].shipIcon.transform.SetParent(packLeaderGO.transform, false);
 
        wingRepresenting = fw;

        mp = fw.wing[0].shipAttributes.baseMP;

        int i = 0;
        foreach (FlotillaShip ship in fw.wing) {
            if (i != 0) { // this shouldn't be the first ship
                ship.shipIcon.transform.SetParent(wingGridGO.transform, false);
                mp += ship.shipAttributes.baseMP;
            }
            ship.shipIcon.GetComponent<UIFleetIcon>().ship = ship;
            i++;
        }
        packMP = mp;

        // Only player wings are moved into the pack grid.
        if (faction == Mechanics.Factions.Player) {
            Transform parentTransform = core.getPackGrid(faction).transform;
            this.gameObject.transform.SetParent(parentTransform, false);
        }
    }

    public void setupPackIcon(GameObject wl) {
        if (core == null) {
            Start();
        }
        Thing leader = core.things[wl];
        int mp = 0;
				
        // Creating wing representation
        leader.fleetIcon.transform.SetParent(packLeaderGO.transform, false);
        // packMP is the leader's MP plus each wingmate's: a leader of 10 with two wingmates of 5
        // gives 20.
        mp = leader.shipAttributes.MP;
        foreach (GameObject ship in core.things[wl].formation.wing) {
            Thing wingmate = core.things[ship]; wingmate._fleetIcon.transform.SetParent(wingGridGO.transform, false);
            mp += wingmate.shipAttributes.MP;
        }
        packMP = mp;
        // From here on the icon is bound to a ship, so hover and click act on it.
        this.ship = wl;
				
        Transform parentTransform = core.getPackGrid(leader.faction).transform;
        
        // States not listed keep whatever icon was set before.
        switch (core.things[wl].movement.shipState) {
            case Move.ShipState.Guarding:
                if (core.things[wl].movement.autoAttack) {
                    setIcon(CoreUX.IconTypes.GuardAggressive);
                } else {
                    setIcon(CoreUX.IconTypes.GuardPassive);
                }
                break;
            case Move.ShipState.Attacking:
            case Move.ShipState.AttackRun:
                setIcon(CoreUX.IconTypes.Attack);
                break;
            case Move.ShipState.Docked:
                docked(true);
                break;
        }
        this.gameObject.transform.SetParent(parentTransform, false);
        fader.visible_fade = true;
        // The grid is re-sorted after adding the icon, then core.checkBGWindow runs through
        // FF.Time.AddTimer.
        GameObjectExtensions.SortChildren(parentTransform);
        FF.Time.AddTimer(1, 1, core.checkBGWindow);
    }

    public void addToPackIcon(GameObject wl, GameObject wingShip) {
        if (core == null) {
            Start();
        }
        Thing leader = core.things[wl];
        leader.fleetIcon.transform.parent = packLeaderGO.transform;
        // A wingmate is only reparented when it belongs to wl's formation.
        if (core.things[wl].formation.wing.Contains(wingShip)) {
            Thing wingmate = core.things[wingShip];
            wingmate._fleetIcon.transform.parent = wingGridGO.transform;
        }
    }

    public void destroyPackIcon() {
        fader.DestroyGO();
    }
}
