/*
 * Drives the battle screen's player-facing layer each frame. Update reads keys unless
 * IGNORE_INPUTS is set, then keeps the tactical grid's height and visibility in step with the
 * current order state, fades the time label with a shared alpha, and makes a visible tooltip
 * follow the mouse. Keys toggle the escape menu and panels, pause the game or change
 * Time.timeScale in steps, and cycle or pick player wing leaders and flotillas. Start must run
 * before Update because it finds the Core and AACore objects by name. Tooltips are driven through
 * startTooltipTimer and cancelTooltipTimer, which share referer and timerID with showTooltip.
 */
using UnityEngine;
using System.Collections.Generic;

using UnityEngine.UI;

public class CoreUX : MonoBehaviour {	
	
	public Text timeText;
	public GameObject selectedShip;
	
	public GUIStyle screenOverlayGUI;
	public GUIStyle screenOverlayGUIHostile;
	
	private Core core;
	private AACore aacore;
	
	public GFRectGrid grid;
	public AAGrid aagrid;
	
	public bool showBattleGrid;
	public bool showSnapOrders;
		
	
	public GameObject PrimaryHT;
	
	[HideInInspector] public GameObject UIAlertPrefab;
		
	public Canvas IconCanvas;
	
	/// <summary>
	/// A value of -1 means no window is open; any other value is the id returned by
	/// FF.Time.AddTimer.
	/// </summary>
	private int iaiTimer = -1; // "immediately after input" timer
	private int timerID = -1;
	
	/// <summary>
	/// Setting true starts an FF.Time timer (0.3, 1) whose callback reset_iaiTimer sets the id back
	/// to -1, so a second number-key press before then reads true. Setting true while a window is
	/// open does not start another timer, and setting false closes the window at once.
	/// </summary>
	public bool immediatelyAfterInput {
		get { return iaiTimer != -1 ? true : false; }
		set {
			if(value) {
				if(iaiTimer == -1) {
					iaiTimer = FF.Time.AddTimer(0.3f, 1, reset_iaiTimer);
				}
			}
			else {
				reset_iaiTimer();	
			}
		}
	}
	
	public void reset_iaiTimer() {
		iaiTimer = -1;
	}
	
	private bool speedUp;
	private bool slowDown;
	
	/// <summary>
	/// timeSkew eases toward this scale while slowDown is set, and speed is its rate of change per
	/// real second.
	/// </summary>
	public float timeSlowFactor = 0.25f;
	private float speed = 0.1f;
	private float lastTime;
	
	private int distance;
	private int distanceY;
	
	public bool timeSlowed;
	public bool game_paused; 
	
	private bool panelsVisible = true;
	
	
	public enum IconTypes {
		NonePassive,
		NoneAggressive,
		MovingPassive,
		MovingAggressive,
		GuardPassive,
		GuardAggressive,
		Attack,
		Docked,
		Launching
	}
	
	[System.Serializable]
	public class Icons {
		public string description;
		public IconTypes iconType;
		public Sprite sprite;	
	}
	
	/// <summary>
	/// Searches the list in order and returns the first matching entry's sprite, or null when no
	/// entry has that type.
	/// </summary>
	public Sprite getIconSprite(IconTypes it) {
		foreach(Icons i in icons) {
			if(i.iconType == it) {
				return i.sprite;
			}
		}
		return null;
	}
	
	public List<Icons> icons;
	
	[System.Serializable]
	public class TooltipText {
		public Transform targetObject;
		public string title;
		public string description;
		public string shortcut1;
		public string shortcut2;
	}
	
	public List<TooltipText> tooltips;
	
	[System.Serializable]
	public class TooltipUI {
		public RectTransform rt;
		public UIFader tooltipFader;
		public Text title;
		public Text description;
		public Text shortcut1;
		public Text shortcut2;
		
		/// <summary>
		/// setTooltipHeight picks one of these three heights by how many shortcut lines are filled.
		/// </summary>
		public float heightDescriptionOnly;
		public float heightShortcut1;
		public float heightShortcut2;
	}
	
	public TooltipUI tooltipUI;
	
	/// <summary>
	/// This is the element last passed to startTooltipTimer, and showTooltip looks up the text with
	/// it, including when the delayed timer calls it.
	/// </summary>
	private RectTransform referer;
				
	/// <summary>
	/// The pivot decides which corner sits on the mouse, e.g. TopRight gives (1,1), so the box
	/// hangs below and to the left of the pointer, and any other pivot value keeps the last one. It
	/// shows the tooltip at once and also arms a timer that calls showTooltip again, unless timerID
	/// already holds one.
	/// </summary>
	public void startTooltipTimer(RectTransform target, UITooltipHook.Pivot pivot) {
		referer = target;
		switch(pivot) {
			case UITooltipHook.Pivot.BottomLeft:
				tooltipUI.rt.pivot = new Vector2(0.0f, 0.0f);
				break;
			case UITooltipHook.Pivot.BottomRight:
				tooltipUI.rt.pivot = new Vector2(1.0f, 0.0f);
				break;
			case UITooltipHook.Pivot.TopLeft:
				tooltipUI.rt.pivot = new Vector2(0.0f, 1.0f);
				break;
			case UITooltipHook.Pivot.TopRight:
				tooltipUI.rt.pivot = new Vector2(1.0f, 1.0f);
				break;
		}
		if(timerID == -1) {
			timerID = FF.Time.AddTimer(1f, 1, showTooltip);
		}
		showTooltip();
	}
	
	/// <summary>
	/// Removing the pending timer first keeps a late callback from showing the tooltip again after
	/// the pointer has left.
	/// </summary>
	public void cancelTooltipTimer() {
		if(timerID != -1) {
			FF.Time.RemoveTimer(timerID);
			timerID = -1;
		}
		hideTooltip();
		
	}
	
	public void showTooltip() {
		setTooltipText(referer);
		setTooltipHeight();
		tooltipUI.tooltipFader.forceVisible = true;
	}
	
	/// <summary>
	/// Checks run in order, so a filled shortcut2 with an empty shortcut1 still gets the
	/// description-only height.
	/// </summary>
	public void setTooltipHeight() {
		if(tooltipUI.shortcut1.text == string.Empty) {
			tooltipUI.rt.sizeDelta = new Vector2(tooltipUI.rt.sizeDelta.x, tooltipUI.heightDescriptionOnly);
		}
		else if(tooltipUI.shortcut2.text == string.Empty) {
			tooltipUI.rt.sizeDelta = new Vector2(tooltipUI.rt.sizeDelta.x, tooltipUI.heightShortcut1);
		}
		else {
			tooltipUI.rt.sizeDelta = new Vector2(tooltipUI.rt.sizeDelta.x, tooltipUI.heightShortcut2);
		}
	}
	
		
	
	/// <summary>
	/// Every entry is checked, so with duplicate targets the last match wins. With no match the
	/// previous tooltip's text stays in place.
	/// </summary>
	public void setTooltipText(Transform refer) {
		foreach(TooltipText t in tooltips) {
			if(refer == t.targetObject) {
				tooltipUI.title.text = t.title;
				tooltipUI.description.text = t.description;
				tooltipUI.shortcut1.text = t.shortcut1;
				tooltipUI.shortcut2.text = t.shortcut2;
			}
		}
	}
	
	public void hideTooltip() {
		tooltipUI.tooltipFader.forceVisible = false;
	}
	
	/// <summary>
	/// Uses real time because timeScale itself may be low or zero. E.g. scale 0.25, speed 0.1 and
	/// 0.5 s elapsed moves it to 0.30. MoveTowards never overshoots, so the exact equality checks
	/// end each ease, and both branches share lastTime.
	/// </summary>
	private void timeSkew() {
		if(speedUp) {
			Debug.Log("Normal time..." + Time.timeScale);
			var elapsed = Time.realtimeSinceStartup - lastTime;
			lastTime = Time.realtimeSinceStartup;
			Time.timeScale = Mathf.MoveTowards(Time.timeScale, 1.0f, elapsed * speed);
			if(Time.timeScale == 1.0f) {
				speedUp = false;
			}
		}
		if(slowDown) {
			Debug.Log("Slowing time..." + Time.timeScale);
			var elapsed = Time.realtimeSinceStartup - lastTime;
			lastTime = Time.realtimeSinceStartup;
			Time.timeScale = Mathf.MoveTowards(Time.timeScale, timeSlowFactor, elapsed * speed);
			if (Time.timeScale == timeSlowFactor) {
				slowDown = false;
			}	
		}
	}
	
	
	
	/// <summary>
	/// Update uses core without a check, so an object named _CoreScripts with a Core must exist.
	/// </summary>
	private void Start () {
		core = GameObject.Find("_CoreScripts").GetComponent<Core>();
		aacore = GameObject.Find("_AACore").GetComponent<AACore>();
		lastTime = Time.realtimeSinceStartup;
	}
	
	public GameObject CAMTARGET;
	
	public List<AAFlotilla> flotillaRegister;
	
	public List<GameObject> CAMTARGETS;
	
	private bool ESCMenu = false;
	public bool IGNORE_INPUTS = false;
		
	private void Update () {
		if (!IGNORE_INPUTS) {
			inputHandler();
		}
		gridPlacement();
		
		// Keeps the label's colour but takes its alpha from core.fx.alphaFloat.
		timeText.color = new Color(timeText.color.r, timeText.color.g, timeText.color.b, core.fx.alphaFloat);
				
		if(tooltipUI.tooltipFader.forceVisible) {
			tooltipUI.tooltipFader.rt.position = Input.mousePosition;
		}
	} 
	
	private int CAMCOUNT = 0;
	
	
	
	private void inputHandler () {
		
		// Hiding the panels also disables camera control, shows the menu and pauses. Closing the
		// menu resets the scale to exactly 1, so any earlier speed change is lost.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			panelsVisible = !panelsVisible;
			core.fleetPanelsVisible(panelsVisible);
			core.camerawork.setEnabled(panelsVisible);
			core.menu.ShowMenu(!panelsVisible);
			ESCMenu = !panelsVisible;
			if(panelsVisible) {
				normalTime();
			}
			else {
				pauseTime();
			}
		}
		
		// While the escape menu is open, every other key below is ignored.
		if(ESCMenu) return;
		
		if(Input.GetKeyDown(KeyCode.BackQuote)) {
			panelsVisible = !panelsVisible;
			core.fleetPanelsVisible(panelsVisible);
		}
		
		// Resumes only when paused and the scale isn't 1. At any other scale, such as 0.5
		// unpaused, Space pauses instead.
		if (Input.GetKeyDown(KeyCode.Space)) {
			if(game_paused && Time.timeScale != 1.0f) {
				displayHUDText("[0000FF][TIME] [-]Normal time");
				normalTime();
			}
			else {
				displayHUDText("[0000FF][TIME] [-]Paused");
				pauseTime(true);
			}
		}
		
		// Steps are 0.25 up to 1 and 0.5 above it, e.g. 0.75, 1.0, 1.25, 1.75, 2.25. The label
		// shows the rounded percent, such as "TIME 125% of NORMAL", and clears at exactly 1.
		if (Input.GetKeyDown(KeyCode.Period)) {
			if(Time.timeScale >= 5.0f) return;
			// You can only speed up to 500% normal time.
			if(Time.timeScale > 1.0) {
				Time.timeScale += 0.5f;
			}
			else Time.timeScale += 0.25f;
			if(Time.timeScale != 1.0f) {
				timeText.text = "TIME " + Mathf.Round(Time.timeScale * 100.0f) + "% of NORMAL";
			}
			else timeText.text = string.Empty;
		}
		// Going down, 1.25 steps to 0.75 because it is above 1, then 0.5 and 0.25.
		if (Input.GetKeyDown(KeyCode.Comma)) {
			if(Time.timeScale == 0.0f) return;
			// You can't slow down time to zero (pause instead).
			Mathf.Clamp(Time.timeScale, 0.0f, 5.0f);
			if(Time.timeScale > 1.0) {
				Time.timeScale -= 0.5f;
			}
			else Time.timeScale -= 0.25f;
			if(Time.timeScale != 1.0f) {
				timeText.text = "TIME " + Mathf.Round(Time.timeScale * 100.0f) + "% of NORMAL";
			}
			else timeText.text = string.Empty;
		}

		// Both Tab handlers share tabCounter, and holding Shift steps backwards in either.
		if (Input.GetKeyDown(KeyCode.Tab) && !Input.GetKey(KeyCode.LeftControl)) {
			TabSelectorFlotilla();
		}
		if (Input.GetKeyDown(KeyCode.Tab) && Input.GetKey(KeyCode.LeftControl)) {
			TabSelectorSingle();
		}
		
		// Keys 1 to 8 map to flotillaRegister indexes 0 to 7, each only when that index exists.
		if (Input.GetKeyDown(KeyCode.Alpha1) && flotillaRegister.Count > 0) {
			shortcutNumberKeysSelectShip(0);
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha2) && flotillaRegister.Count > 1) {
			shortcutNumberKeysSelectShip(1);
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha3) && flotillaRegister.Count > 2) {
			shortcutNumberKeysSelectShip(2);
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha4) && flotillaRegister.Count > 3) {
			shortcutNumberKeysSelectShip(3);
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha5) && flotillaRegister.Count > 4) {
			shortcutNumberKeysSelectShip(4);
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha6) && flotillaRegister.Count > 5) {
			shortcutNumberKeysSelectShip(5);
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha7) && flotillaRegister.Count > 6) {
			shortcutNumberKeysSelectShip(6);
		}
		
		if (Input.GetKeyDown(KeyCode.Alpha8) && flotillaRegister.Count > 7) {
			shortcutNumberKeysSelectShip(7);
		}
		
	}

	/// <summary>
	/// A first press selects the flotilla and opens the short window. A number-key press inside
	/// that window moves the camera to that flotilla leader's ship instead.
	/// </summary>
	private void shortcutNumberKeysSelectShip(int index) {
		if(!immediatelyAfterInput) {
			flotillaRegister[index].selectFlotilla(true);
			immediatelyAfterInput = true;
		}
		else {
			core.orders.PrepareCameraForMove(flotillaRegister[index].flotillaLeader.shipReal); 
		}
	}
	
	/// <summary>
	/// Index into the player's wing-leader list, shared by both Tab handlers.
	/// </summary>
	private int tabCounter = 0;
	
	/// <summary>
	/// With Shift the counter steps back and wraps from 0 to the last, e.g. with 3 leaders 0
	/// becomes 2. Without Shift it wraps from the last to 0, and a counter left past the end after
	/// the list shrank also resets. It then clears the selection, shows the leader's panel, and
	/// either locks the camera on it or moves the camera there.
	/// </summary>
	private void TabSelectorSingle () {
		Debug.Log("Caught!");
		if(core.getWLs(Mechanics.Factions.Player).Count > 0) {
			if(Input.GetKey (KeyCode.LeftShift)) {
				if(tabCounter > 0 && tabCounter <= core.getWLs(Mechanics.Factions.Player).Count) {
					tabCounter--;
				}
				else tabCounter = core.getWLs(Mechanics.Factions.Player).Count - 1;
			}
			else {
				if(tabCounter < core.getWLs(Mechanics.Factions.Player).Count - 1) {
					tabCounter++;
				}
				else tabCounter = 0;		
			}
			
			GameObject wingLeader = core.getWLs(Mechanics.Factions.Player)[tabCounter].gameObject;
			
			core.orders.clearSelectedShips();
			core.orders.updatePanel(wingLeader);
			if(core.camerawork.isCamLocked) {
				core.things[wingLeader].setCamera();
			}
			else {
				core.orders.PrepareCameraForMove(core.things[wingLeader].ctransform);
			}
		}
	}
	
	/// <summary>
	/// Uses the same stepping as TabSelectorSingle. Because skipped caps the recursion at one try
	/// per entry, if every entry is skipped nothing is selected but the counter has still moved.
	/// </summary>
	private void TabSelectorFlotilla(int skipped = 0) {
		if(core.getWLs(Mechanics.Factions.Player).Count > 0) {
			if(Input.GetKey (KeyCode.LeftShift)) {
				if(tabCounter > 0 && tabCounter <= core.getWLs(Mechanics.Factions.Player).Count) {
					tabCounter--;
				}
				else tabCounter = core.getWLs(Mechanics.Factions.Player).Count - 1;
			}
			else {
				if(tabCounter < core.getWLs(Mechanics.Factions.Player).Count - 1) {
					tabCounter++;
				}
				else tabCounter = 0;		
			}
			GameObject wingLeader = core.getWLs(Mechanics.Factions.Player)[tabCounter].gameObject;
			// Entries whose formation marks a flotilla leader, and small hulls, are skipped by
			// recursing, and each skip advances the counter one more step, until every entry was tried.
			if((!Input.GetKey(KeyCode.LeftControl) && core.things[wingLeader].formation.flotillaLeader) || 
				(!Input.GetKey(KeyCode.LeftControl) && core.things[wingLeader].hullType == Thing.HullTypes.Small)) {
				if(skipped < core.getWLs(Mechanics.Factions.Player).Count - 1) TabSelectorFlotilla(skipped + 1);
				return;
			}
			// Selects the whole flotilla of that leader rather than the single ship.
			core.things[wingLeader].flotilla.selectFlotilla(true);
			if(core.camerawork.isCamLocked) {
			core.things[wingLeader].setCamera();
			}
			else {
				core.orders.PrepareCameraForMove(core.things[wingLeader].ctransform);
			}
		}
	}

	/// <summary>
	/// Only Space passes showLabel, so a pause from Escape leaves the label unchanged.
	/// </summary>
	public void pauseTime (bool showLabel = false) {
		game_paused = true;
		if(showLabel) {
			timeText.text = "PAUSED";
		}
		timeSlowed = true;
		Time.timeScale = 0.0f;
	}
	
	public void normalTime () {
		game_paused = false;
		timeText.text = string.Empty;
		timeSlowed = false;
		Time.timeScale = 1.0f;
	}
	
	public void displayHUDText (string text) {
	}
		
	/// <summary>
	/// The grid height follows, in priority order, the hovered flotilla icon, the pending move
	/// point while a MoveWing order is placed, or the selected ship. With none of these it stays
	/// where it is, and x and z never change.
	/// </summary>
	private void gridPlacement() {
		if(core.orders.hoverTargetFlotillaIcon != null) {
			grid.transform.position = new Vector3(grid.transform.position.x, core.orders.hoverTargetFlotillaIcon.ctransform.position.y, grid.transform.position.z);
		}
		else if(core.orders.selectedShip) {
			if(core.orders.activeOrderInstruction == ABCoreOrders.ActiveOrderInstruction.MoveWing) {
				grid.transform.position = new Vector3(grid.transform.position.x, core.orders.tempMovePoint.y, grid.transform.position.z);
			}
			else {
				grid.transform.position = new Vector3(grid.transform.position.x, core.orders.selectedShip.transform.position.y, grid.transform.position.z);
			}
		}
		
		// With the camera locked, the grid requested and no MoveWing order, neither branch runs,
		// so the previous grid state is kept.
		if((!core.camerawork.isCamLocked && core.orders.showBattleGrid) || core.orders.activeOrderInstruction == ABCoreOrders.ActiveOrderInstruction.MoveWing) {
			showBattleGrid = true;
			core.orders.setupTacticalOverlay(true);
		}
		else if(!core.orders.showBattleGrid && core.orders.activeOrderInstruction != ABCoreOrders.ActiveOrderInstruction.MoveWing) {
			showBattleGrid = false;
			core.orders.setupTacticalOverlay(false);
		}
		
		// All-false hideAxis shows grid lines on every axis, and all-true hides them.
		if(showBattleGrid) {
			grid.hideAxis = new GFBoolVector3(false, false, false);	
		}
		
		if(!showBattleGrid) {
			grid.hideAxis = new GFBoolVector3(true, true, true);	
		}
	}
}
