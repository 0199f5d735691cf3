/*
 * Draws a pulsing drag rectangle on screen and turns it into either a friendly selection or a set
 * of manual enemy targets. Each LateUpdate first compares the camera pose with last frame's and
 * ignores input while it moves. A mouse press starts the box; holding redraws it and re-tests ship
 * targetboxes against it; release hands the result to the order system. Holding LeftControl
 * switches to targeting mode, which needs a selected ship and writes the boxed enemies into the
 * target lists of that ship, the other selected wingleaders and all their wingmates, forcing each
 * into manual targeting.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;
using Holoville.HOTween;

public class selectionBox : MonoBehaviour {
    public float textureScale = 1.0f;
    public Material lineMaterial;
    public Color lineColour;
    public Color hostileColour;
    Vectrosity.VectorLine selectionLine;
    /// <summary>
    /// Boxed enemies in targeting mode, each at most once.
    /// </summary>
    List<GameObject> selectedEnemyShips = new List<GameObject>();
    /// <summary>
    /// Wingleaders of boxed player ships, never their wingmates, each at most once.
    /// </summary>
    List<GameObject> selectedFriendlyShips = new List<GameObject>();
    /// <summary>
    /// Screen position where the drag began, one corner of the box.
    /// </summary>
    Vector2 originalPos;
    int oldWidth;
    public Core core;
    public Quaternion cameraRotPrev;
    public Vector3 cameraPosPrev;
    public Transform camera;
    bool isSelecting;
    bool isTargetting;
    GameObject[] tempTargets;
    /// <summary>
    /// Recomputed every LateUpdate; true when the camera turned or moved beyond tolerance since the
    /// previous frame.
    /// </summary>
    public bool cameraMoving;

    /// <summary>
    /// Written by the tween through the string "alphaFloat", so renaming this field breaks
    /// animatePulsingFloat.
    /// </summary>
    public float alphaFloat;
    private Sequence alphaPulsingAnimation;

	// Use this for initialization
	void Start () {
        core = GameObject.Find("_CoreScripts").GetComponent<Core>();
        camera = core.maincamera.transform;
        // Five points let MakeRect close the rectangle as one continuous line.
        selectionLine = new Vectrosity.VectorLine("Selection", new Vector2[5], core.normalLine, 1.0f, Vectrosity.LineType.Continuous);
        selectionLine.textureScale = textureScale;
        selectionLine.SetColor(lineColour);
        oldWidth = Screen.width;
        cameraRotPrev = camera.rotation;
        cameraPosPrev = camera.position;

        animatePulsingFloat();
	}

    /// <summary>
    /// True when every axis differs by at most 0.1, so small jitter isn't treated as movement: x of
    /// 1.05 against 1.0 counts as equal, 1.2 does not.
    /// </summary>
    private bool compareVectors(Vector3 A, Vector3 B) {
        bool differs = false;
        float epsilon = 0.1f;
        if (A.x > B.x + epsilon || A.x < B.x - epsilon) {
            differs = true;
        }
        if (A.y > B.y + epsilon || A.y < B.y - epsilon) {
            differs = true;
        }
        if (A.z > B.z + epsilon || A.z < B.z - epsilon) {
            differs = true;
        }
        return !differs;
    }

    public void animatePulsingFloat() {
        // Loops forever (-1) in yoyo style, so alphaFloat runs to 0.5 over half a second and back
        // to its starting value.
        alphaPulsingAnimation = new Sequence(
            new SequenceParms().Loops(-1, LoopType.Yoyo)
            );
        alphaPulsingAnimation.Append(
            HOTween.To(this, 0.5f, new TweenParms().Prop("alphaFloat", 0.5f))
        );
        alphaPulsingAnimation.Play();
    }
	// Update is called once per frame
	void LateUpdate () {
        // Rotation uses the Quaternion inequality operator and position the 0.1 tolerance; the
        // pose is stored every frame, so this detects motion between consecutive frames.
        if (cameraRotPrev != camera.rotation || compareVectors(camera.position, cameraPosPrev) == false) {
            cameraMoving = true;
        } else {
            cameraMoving = false;
        }
        cameraRotPrev = camera.rotation;
        cameraPosPrev = camera.position;

        // While the camera moves, no press, drag or release is handled that frame.
        if (cameraMoving) {
            return;
        }

        // Read anew each frame, so at release the key state then chooses the mode, not its state
        // at press.
        bool ctrl = Input.GetKey(KeyCode.LeftControl);
        if (Input.GetMouseButtonDown(0) && !core.orders.isDuringOrder() && !core.orders.isImmediatelyAfterOrder() && !core.orders.isMouseOverPanel) {
            // A click landing on any collider starts no box.
            RaycastHit hit = detectObjects();
            if (hit.collider != null) { //clicking somewhere that's an object - we aren't doing this.
                return;
            }
            isSelecting = true;
            // Gets rid of a bug
            if (ctrl) {
                // Targeting needs a selected ship; without one the line stays inactive, so the
                // drag and release branches ignore this press.
                if (core.orders.selectedShip == null) {
                    return;
                }
                selectionLine.color = hostileColour;
                selectedEnemyShips.Clear();

                // Deselected all the ships before we begin our selection
            } else {
                selectionLine.color = lineColour;
                selectedFriendlyShips.Clear();
            }
            if (ctrl == false) {
                core.orders.clearSelectedShips(false);
            }
            originalPos = Input.mousePosition;
            selectionLine.active = true;
        }
        // Runs each frame the button is held after a press that activated the line, under the same
        // order and panel guards.
        if (Input.GetMouseButton(0) && selectionLine.active && !core.orders.isDuringOrder() && !core.orders.isImmediatelyAfterOrder() && !core.orders.isMouseOverPanel) {
            RaycastHit hit = detectObjects();
            if (hit.collider != null) { //clicking somewhere that's an object - we aren't doing this
                return;
            }
            // DRAW
            selectionLine.MakeRect(originalPos, Input.mousePosition);
            // Keeps the mode's colour and takes alpha from the pulse tween.
            selectionLine.SetColor(new Color(selectionLine.color.r, selectionLine.color.g, selectionLine.color.b, alphaFloat));
            selectionLine.Draw();
            if (!ctrl) {                            // normal select ship command
                // Each ship maps to its wingleader, so a wing is one entry; ships outside the box
                // are deselected and dropped on every frame.
                foreach (GameObject target in core.getFactionList(Mechanics.Factions.Player)) {
                    if (core.things.ContainsKey(target) == true) {
                        Thing thing = core.things[target];
                        if (thing.targetbox.isContainedWithin(originalPos, Input.mousePosition)) {
                            if (!selectedFriendlyShips.Contains(core.getWingleader(target))) {
                                selectedFriendlyShips.Add(core.getWingleader(target));
                                core.things[core.getWingleader(target)].targetbox.selected(true, true);
                            }
                        } else {
                            core.things[core.getWingleader(target)].targetbox.selected(false, true);
                            if (selectedFriendlyShips.Contains(core.getWingleader(target))) {
                                selectedFriendlyShips.Remove(core.getWingleader(target));
                            }
                        }
                        continue;
                    }
                }
            } else {// target command
                core.orders.unhighlightManuallyTargetted();
                List<GameObject> enemies = core.getEnemyList(Mechanics.Factions.Player);
                foreach (GameObject target in enemies) {
                    if (core.things[target].targetbox.isContainedWithin(originalPos, Input.mousePosition)) {
                        core.things[target].targetbox.enemySelected(true, true);
                        // Added once, so an enemy that leaves the box is removed in full.
                        if (!selectedEnemyShips.Contains(target)) {
                            selectedEnemyShips.Add(target);
                        }
                    }
                    // get rid of the labels of enemies set for targetting
                    else {
                        // With LeftShift held, enemies that leave the box stay selected; box
                        // three, shrink to one, and all three remain.
                        if (!Input.GetKey(KeyCode.LeftShift)) {
                            core.things[target].targetbox.enemySelected(false, true);
                            selectedEnemyShips.Remove(target);
                        }
                    }
                }
            }
        }
        // AFTER SELECTION
        else if (Input.GetMouseButtonUp(0)) {                                       //Ended things
            // This else-if runs only when the held branch did not, which includes the frame the
            // button is released.
            if (selectionLine.active == true) {         // you haven't released the MouseUp. Useful for determining where it is (for the window dragging)
                selectionLine.active = false;
                // Replaces rather than merges: all targets are cleared, then each boxed enemy is
                // added.
                if(ctrl == true) {                         // deselect ship priority target mode
                    if (core.orders.selectedShip == null) {
                        return;
                    }
                    clearShipTargets();
                    if (selectedEnemyShips.Count > 0) {
                        // set manual
                        foreach (GameObject ship in selectedEnemyShips) {
                            addShipTargets(ship);
                        }
                    }
                    core.orders.updatePanel();
                } else if (selectedFriendlyShips.Count == 0) { // deselect ships
                    return;
                } else {
                    // The first wingleader opens the orders panel and the rest join the selection:
                    // with three boxed, one panel opens and two are added.
                    int j = 0;
                    foreach (GameObject ship in selectedFriendlyShips) {
                        if (j == 0) {
                            core.things[ship].showOrdersPanel();
                        } else {
                            core.orders.addSelectedShip(ship);
                        }
                        j++;
                    }
                }
            }
        }
        // Let's repair the rift in the space-time continuim that happens when we resize.
        if (oldWidth != Screen.width) {
            oldWidth = Screen.width;
        }
	}

    /// <summary>
    /// Switches a ship to manual targeting with automatic targeting and return fire off, then has
    /// it reassess turret targets.
    /// </summary>
    void setManual(GameObject ship) {
        Thing thing = core.things[ship];
        thing.mechanics.manualTarget = true; // THIS IS IMPORTANT
        thing.mechanics.autoTarget = false;
        thing.mechanics.returnFire = false;
        thing.assessTurretTargets();
    }

    /// <summary>
    /// Covers the selected ship, its wingmates and every selected wingleader with its wingmates; a
    /// ship in both sets is simply cleared twice.
    /// </summary>
    void clearShipTargets() {
        GameObject ship = core.orders.selectedShip;
        core.things[ship].mechanics.targetList.Clear();
        foreach (GameObject wingship in core.things[ship].formation.wing) {
            core.things[wingship].mechanics.targetList.Clear();
        }
        foreach (GameObject wingleader in core.orders.selectedShips) {
            core.things[wingleader].mechanics.targetList.Clear();
            foreach (GameObject wingship in core.things[wingleader].formation.wing) {
                core.things[wingship].mechanics.targetList.Clear();
            }
        }
    }
    /// <summary>
    /// Covers the same ships as clearShipTargets, calling setManual only on ships not yet manual
    /// and adding the enemy once per list.
    /// </summary>
    void addShipTargets(GameObject ship) {
        GameObject selectedShip = core.orders.selectedShip;
        if (!core.things[selectedShip].mechanics.manualTarget) {
            setManual(selectedShip);
        }
        if (!core.things[selectedShip].mechanics.targetList.Contains(ship)) {
            core.things[selectedShip].mechanics.targetList.Add(ship);
        }
        foreach (GameObject wingship in core.things[selectedShip].formation.wing) {
            if (!core.things[wingship].mechanics.manualTarget) {
                setManual(wingship);
            }
            if (!core.things[wingship].mechanics.targetList.Contains(ship)) {
                core.things[wingship].mechanics.targetList.Add(ship);
            }
        }
        foreach (GameObject wingleader in core.orders.selectedShips) {
            if (!core.things[wingleader].mechanics.manualTarget) {
                setManual(wingleader);
            }
            if (!core.things[wingleader].mechanics.targetList.Contains(ship)) {
                core.things[wingleader].mechanics.targetList.Add(ship);
            }
            foreach (GameObject wingship in core.things[wingleader].formation.wing) {
                if (!core.things[wingship].mechanics.manualTarget) {
                    setManual(wingship);
                }
                if (!core.things[wingship].mechanics.targetList.Contains(ship)) {
                    core.things[wingship].mechanics.targetList.Add(ship);
                }
            }
        }
    }

    /// <summary>
    /// Casts from the main camera through the mouse with no distance limit; on a miss the default
    /// hit's collider is null, which callers test.
    /// </summary>
    static RaycastHit detectObjects() {
        RaycastHit hit = new RaycastHit();
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        Physics.Raycast(ray, out hit, Mathf.Infinity);
        return hit;
    }
}
