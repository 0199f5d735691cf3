using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// The orders panel, on "_CoreScripts" beside Core: which player wings are selected, the order
/// that waits for its target (move, guard, attack), the battle grid switch, and what the panel's
/// ship shows: its range rings (GUIOnMe), the carrier window, the marks on its manual targets and
/// its missile count. selectedShip is the wing leader whose panel is open; selectedShips holds the
/// other selected wing leaders.
/// </summary>
public class ABCoreOrders : MonoBehaviour {

	public enum ActiveOrderInstruction {
		None,
		MoveWing,
		Guard,
		Attack
	}

	public ActiveOrderInstruction activeOrderInstruction = ActiveOrderInstruction.None;
	public float afterOrderTime = -1f; //Time.time of the last order given

	// The click that gives an order must not also start a box selection.
	const float afterOrderWindow = 0.3f;

	public GameObject selectedShip;
	public List<GameObject> selectedShips = new List<GameObject>();

	public bool isMouseOverPanel;
	public AAFlotilla hoverTargetFlotillaIcon;
	MonoBehaviour hoverIcon;
	bool hoverFromIcon;
	bool overPanelArea; // the pointer is inside a panel's area, whatever icon it is over

	public bool showBattleGrid;

	// During a move order: the point under the mouse on the plane at the move height, and where
	// the panel's ship will end up (its rings are drawn there).
	public Vector3 tempMovePoint;
	public Vector3 predictedMovePoint;

	public Text missileStats;

	int orderFrame = -1;
	bool carrierWindowOpen;

	Core _core;
	Core core {
		get {
			if (_core == null) {
				_core = GameObject.Find("_CoreScripts").GetComponent<Core>();
			}
			return _core;
		}
	}

	void Update () {
		dropLostShips();

		// An icon that is destroyed or hidden under the pointer sends no exit.
		if (isMouseOverPanel && hoverFromIcon && (hoverIcon == null || !hoverIcon.gameObject.activeInHierarchy)) {
			leavesPanel();
		}

		if (selectedShip == null) {
			activeOrderInstruction = ActiveOrderInstruction.None;
		}
		if (activeOrderInstruction == ActiveOrderInstruction.None) {
			return;
		}
		// Right click drops the waiting order.
		if (Input.GetMouseButtonDown(1)) {
			activeOrderInstruction = ActiveOrderInstruction.None;
			return;
		}
		// Guard and Attack are given by clicking a ship (Move.OnMouseDown); a move by clicking space.
		if (activeOrderInstruction == ActiveOrderInstruction.MoveWing) {
			trackMovePoint();
			// Not in the frame the order button was pressed, not on the panel, not on an object.
			if (Input.GetMouseButtonDown(0) && Time.frameCount != orderFrame && !isMouseOverPanel && !clickHitsObject()) {
				moveSelectedWings(tempMovePoint);
				activeOrderInstruction = ActiveOrderInstruction.None;
				afterOrderTime = Time.time;
			}
		}
	}

	//Orders

	public bool isDuringOrder () {
		return activeOrderInstruction != ActiveOrderInstruction.None;
	}

	public bool isImmediatelyAfterOrder () {
		return Time.time - afterOrderTime < afterOrderWindow;
	}

	// The panel's order buttons. Pressing the button of the waiting order again drops it.
	public void MoveOrder () {
		beginOrder(ActiveOrderInstruction.MoveWing);
	}

	public void GuardOrder () {
		beginOrder(ActiveOrderInstruction.Guard);
	}

	public void AttackOrder () {
		beginOrder(ActiveOrderInstruction.Attack);
	}

	void beginOrder (ActiveOrderInstruction order) {
		if (selectedShip == null) {
			return;
		}
		if (activeOrderInstruction == order) {
			activeOrderInstruction = ActiveOrderInstruction.None;
			return;
		}
		activeOrderInstruction = order;
		orderFrame = Time.frameCount;
		if (order == ActiveOrderInstruction.MoveWing) {
			// The move plane starts at the ship's height.
			tempMovePoint = selectedShip.transform.position;
			predictedMovePoint = tempMovePoint;
		}
	}

	void trackMovePoint () {
		Camera cam = core.maincamera;
		if (cam == null) {
			return;
		}
		Ray ray = cam.ScreenPointToRay(Input.mousePosition);
		Plane plane = new Plane(Vector3.up, new Vector3(0, tempMovePoint.y, 0));
		float enter;
		// A ray that misses the plane keeps the last point.
		if (plane.Raycast(ray, out enter)) {
			tempMovePoint = ray.GetPoint(enter);
			predictedMovePoint = tempMovePoint;
		}
	}

	bool clickHitsObject () {
		Camera cam = core.maincamera;
		if (cam == null) {
			return false;
		}
		RaycastHit hit;
		return Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity);
	}

	/// <summary>
	/// Each selected wing flies to the point, keeping its place relative to the panel's ship, and
	/// its wingmates follow.
	/// </summary>
	void moveSelectedWings (Vector3 point) {
		Vector3 origin = selectedShip.transform.position;
		foreach (GameObject wl in selectedWingLeaders()) {
			Thing t = core.things[wl];
			Move mv = t.movement;
			if (!mv.isAvailable()) {
				continue;
			}
			Vector3 destination = point + (t.ctransform.position - origin);
			mv.currentTarget = null;
			mv.isFollowingFL = false;
			mv.clearMovePoints();
			mv.addMovePoint(t.ctransform.position);
			mv.addMovePoint(destination);
			mv.initialiseMovePoint();
			mv.shipState = Move.ShipState.Moving;
			mv.packFormUp();
			core.moveWing(wl);
			t.uiAlert(UIAlert.AlertType.Move);
			if (t.wingIconContainer) {
				t.wingIconContainer.setIcon(mv.autoAttack ? CoreUX.IconTypes.MovingAggressive : CoreUX.IconTypes.MovingPassive);
			}
		}
	}

	/// <summary>
	/// The selected wings guard the clicked friendly ship. A wing does not guard itself.
	/// </summary>
	public void SetGuard (GameObject target) {
		if (target == null || !core.things.ContainsKey(target)) {
			return;
		}
		foreach (GameObject wl in selectedWingLeaders()) {
			Thing t = core.things[wl];
			if (wl == target || t.formation.wing.Contains(target) || !t.movement.isAvailable()) {
				continue;
			}
			t.movement.packFormUp();
			t.movement.clearMovePoints();
			t.movement.isFollowingFL = false;
			t.movement.SetGuard(target, Move.ShipState.Guarding);
			t.uiAlert(UIAlert.AlertType.Yes);
		}
	}

	/// <summary>
	/// The selected wings attack the clicked enemy.
	/// </summary>
	public void SetTarget (GameObject target) {
		if (target == null || !core.things.ContainsKey(target)) {
			return;
		}
		foreach (GameObject wl in selectedWingLeaders()) {
			Thing t = core.things[wl];
			if (!t.movement.isAvailable()) {
				continue;
			}
			t.mechanics.packAttackTarget(target);
			t.uiAlert(UIAlert.AlertType.Target);
			if (t.wingIconContainer) {
				t.wingIconContainer.setIcon(CoreUX.IconTypes.Attack);
			}
		}
	}

	/// <summary>
	/// The panel's missile button: every ship of the selected wings launches from each of its launchers.
	/// </summary>
	public void LaunchMissiles () {
		foreach (GameObject wl in selectedWingLeaders()) {
			core.things[wl].uiAlert(UIAlert.AlertType.Yes);
			core.things[wl].launchMissiles();
			foreach (GameObject w in core.things[wl].formation.wing) {
				core.things[w].launchMissiles();
			}
		}
	}

	//Selection

	List<GameObject> selectedWingLeaders () {
		List<GameObject> list = new List<GameObject>();
		if (selectedShip != null && core.things.ContainsKey(selectedShip)) {
			list.Add(selectedShip);
		}
		foreach (GameObject s in selectedShips) {
			if (s != null && core.things.ContainsKey(s) && !list.Contains(s)) {
				list.Add(s);
			}
		}
		return list;
	}

	/// <summary>
	/// A ship counts as selected when it or its wing leader is.
	/// </summary>
	public bool isSelectedShip (GameObject ship) {
		if (ship == null) {
			return false;
		}
		GameObject wl = core.getWingleader(ship);
		return ship == selectedShip || wl == selectedShip || selectedShips.Contains(ship) || selectedShips.Contains(wl);
	}

	/// <summary>
	/// With nothing selected the wing opens the panel; otherwise it joins the selection.
	/// </summary>
	public void addSelectedShip (GameObject ship) {
		if (ship == null) {
			return;
		}
		GameObject wl = core.getWingleader(ship);
		if (!core.things.ContainsKey(wl) || core.things[wl].faction != Mechanics.Factions.Player) {
			return;
		}
		if (selectedShip == null) {
			updatePanel(wl);
			return;
		}
		if (wl == selectedShip || selectedShips.Contains(wl)) {
			return;
		}
		selectedShips.Add(wl);
		highlightShip(wl, true, true);
		updatePanel();
	}

	/// <summary>
	/// Removing the panel's own wing hands the panel to the next selected wing.
	/// </summary>
	public void removeSelectedShip (GameObject ship) {
		if (ship == null) {
			return;
		}
		GameObject wl = core.getWingleader(ship);
		unhighlightManuallyTargetted();
		if (selectedShips.Remove(wl)) {
			highlightShip(wl, false, true);
		}
		else if (wl == selectedShip) {
			if (selectedShips.Count > 0) {
				updatePanel(selectedShips[0]);
			}
			else {
				clearSelectedShips(false);
			}
			return;
		}
		updatePanel();
	}

	/// <summary>
	/// Deselects every wing and closes the panel's ship overlay. false keeps the flotilla icons
	/// selected.
	/// </summary>
	public void clearSelectedShips (bool deselectFlotillaIcons = true) {
		unhighlightManuallyTargetted();
		if (selectedShip != null) {
			releaseShip(selectedShip);
		}
		foreach (GameObject s in selectedShips) {
			highlightShip(s, false, true);
		}
		selectedShip = null;
		selectedShips.Clear();
		closeCarrierWindow();
		if (deselectFlotillaIcons) {
			core.flotilla.deselectAllFlotillaIcons();
			core.flotilla.deselectAllFlotillaUIIcons();
		}
	}

	void releaseShip (GameObject ship) {
		highlightShip(ship, false, true);
		if (!core.things.ContainsKey(ship)) {
			return;
		}
		Mechanics m = core.things[ship].mechanics;
		m.GUIOnMe = false;
		m.hideLines(true);
	}

	bool isLive (GameObject ship) {
		return ship != null && ship.activeInHierarchy && core.things.ContainsKey(ship) && !core.things[ship].mechanics.isDestroyed;
	}

	/// <summary>
	/// Destroyed and docked ships (docking despawns them) leave the selection.
	/// </summary>
	void dropLostShips () {
		selectedShips.RemoveAll(s => !isLive(s));
		if (selectedShip != null && !isLive(selectedShip)) {
			if (core.things.ContainsKey(selectedShip)) {
				core.things[selectedShip].mechanics.GUIOnMe = false;
			}
			selectedShip = null;
			if (selectedShips.Count > 0) {
				updatePanel(selectedShips[0]);
			}
			else {
				closeCarrierWindow();
			}
		}
	}

	//Panel

	/// <summary>
	/// Opens the panel of the ship's wing leader: it becomes selectedShip with GUIOnMe (its range
	/// rings), its wing is highlighted and a carrier opens the carrier window.
	/// </summary>
	public void updatePanel (GameObject ship) {
		if (ship == null) {
			return;
		}
		GameObject wl = core.getWingleader(ship);
		if (!core.things.ContainsKey(wl) || core.things[wl].faction != Mechanics.Factions.Player) {
			return;
		}
		unhighlightManuallyTargetted();
		if (selectedShip != null && selectedShip != wl) {
			releaseShip(selectedShip);
		}
		selectedShips.Remove(wl);
		selectedShip = wl;

		Thing t = core.things[wl];
		t.mechanics.GUIOnMe = true;
		highlightShip(wl, true, true);

		if (t.carrier != null) {
			core.carrier.updateCarrier(t.carrier);
			core.carrier.openWindow();
			carrierWindowOpen = true;
		}
		else {
			closeCarrierWindow();
		}
		updatePanel();
	}

	/// <summary>
	/// Refreshes the panel for the current selection: the marks on manual targets and the missile
	/// count.
	/// </summary>
	public void updatePanel () {
		if (selectedShip == null) {
			return;
		}
		highlightManuallyTargetted();
		getMissileStats();
	}

	void closeCarrierWindow () {
		if (carrierWindowOpen) {
			core.carrier.closeWindow();
			carrierWindowOpen = false;
		}
	}

	/// <summary>
	/// Missiles left in the launchers of the selected wings.
	/// </summary>
	public void getMissileStats () {
		if (missileStats == null) {
			return;
		}
		int ammo = 0;
		bool armed = false;
		foreach (GameObject wl in selectedWingLeaders()) {
			List<GameObject> ships = new List<GameObject>(core.things[wl].formation.wing);
			ships.Add(wl);
			foreach (GameObject s in ships) {
				if (!core.things.ContainsKey(s)) {
					continue;
				}
				foreach (MissileLauncher ml in core.things[s].mlauncherList) {
					if (ml != null && ml.loadedMissile != null) {
						ammo += ml.loadedMissile.ammo;
						armed = true;
					}
				}
			}
		}
		missileStats.text = armed ? "MISSILES " + ammo : string.Empty;
	}

	/// <summary>
	/// Highlights (or clears) the ship's target box, pack row, fleet and tactical icons; withWing
	/// takes its wingmates along.
	/// </summary>
	public void highlightShip (GameObject ship, bool on, bool withWing) {
		if (ship == null || !core.things.ContainsKey(ship)) {
			return;
		}
		Thing t = core.things[ship];
		if (t.wingIconContainer) {
			t.wingIconContainer.selected(on);
		}
		if (t.targetbox) {
			t.targetbox.selected(on, withWing);
		}
		if (t.fleetIcon) {
			t.fleetIcon.selected(on);
		}
		if (t.tacticalIcon) {
			t.tacticalIcon.selected(on);
		}
		if (withWing) {
			foreach (GameObject w in t.formation.wing) {
				if (core.things.ContainsKey(w) && core.things[w].fleetIcon) {
					core.things[w].fleetIcon.selected(on);
				}
			}
		}
	}

	public void highlightManuallyTargetted () {
		markManualTargets(true);
	}

	public void unhighlightManuallyTargetted () {
		markManualTargets(false);
	}

	/// <summary>
	/// The enemy corners of the targets the selected wings were given by hand (selectionBox).
	/// </summary>
	void markManualTargets (bool on) {
		foreach (GameObject wl in selectedWingLeaders()) {
			markTargetsOf(wl, on);
			foreach (GameObject w in core.things[wl].formation.wing) {
				markTargetsOf(w, on);
			}
		}
	}

	void markTargetsOf (GameObject ship, bool on) {
		if (!core.things.ContainsKey(ship)) {
			return;
		}
		Mechanics m = core.things[ship].mechanics;
		if (!m.manualTarget) {
			return;
		}
		foreach (GameObject target in m.targetList) {
			if (target != null && core.things.ContainsKey(target)) {
				core.things[target].targetbox.enemySelected(on, false);
			}
		}
	}

	//Pointer over the panels

	public void entersPanel () {
		isMouseOverPanel = true;
		overPanelArea = true;
	}

	public void entersPanel (AAFlotilla flotilla) {
		isMouseOverPanel = true;
		hoverTargetFlotillaIcon = flotilla;
		hoverIcon = flotilla;
		hoverFromIcon = true;
	}

	public void entersPanel (UIFleetIcon icon) {
		isMouseOverPanel = true;
		hoverIcon = icon;
		hoverFromIcon = true;
	}

	// Leaving an icon inside a panel leaves the pointer over that panel.
	public void leavesPanel () {
		overPanelArea = overPanelArea && hoverFromIcon;
		isMouseOverPanel = overPanelArea;
		hoverTargetFlotillaIcon = null;
		hoverIcon = null;
		hoverFromIcon = false;
	}

	//Battle grid and overlay

	public void ShowBattleGrid () {
		showBattleGrid = !showBattleGrid;
	}

	/// <summary>
	/// A camera locked on a ship takes the grid down.
	/// </summary>
	public void battlegridDown () {
		showBattleGrid = false;
	}

	/// <summary>
	/// Called every frame by CoreUX with whether the battle grid is up: the panel's ship shows its
	/// weapon and missile rings on the grid only while it is.
	/// </summary>
	public void setupTacticalOverlay (bool show) {
		if (!isLive(selectedShip)) {
			return;
		}
		core.things[selectedShip].mechanics.hideLines(!show);
	}

	//Camera

	public void PrepareCameraForMove (Transform target) {
		PrepareCameraForMove(target, false);
	}

	/// <summary>
	/// A ship is viewed from above and behind at its largest camera distance.
	/// </summary>
	public void PrepareCameraForMove (Transform target, bool cinematic) {
		if (target == null) {
			return;
		}
		float height = 30;
		float back = 55;
		if (core.things.ContainsKey(target.gameObject)) {
			float d = core.things[target.gameObject].shipAttributes.maxCamDistance;
			if (d > 0) {
				height = d * 0.5f;
				back = d;
			}
		}
		PrepareCameraForMove(target, height, back, cinematic);
	}

	/// <summary>
	/// Frees the camera and flies it to height above and back behind the target, looking at it.
	/// The mission's cinematic moves take CoreCamera's slower default times.
	/// </summary>
	public void PrepareCameraForMove (Transform target, float height, float back, bool cinematic) {
		if (target == null) {
			return;
		}
		core.camerawork.isCamLocked = false;
		if (cinematic) {
			core.camerawork.doMoveCamera(target, height, back);
		}
		else {
			core.camerawork.doMoveCamera(target, height, back, 1, 1);
		}
	}
}
