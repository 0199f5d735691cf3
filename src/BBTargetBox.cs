/*
 * Draws a screen-space target box, health bar and grid height marker for one ship, and turns hover
 * and clicks on that box into selection and order calls. Start, or setNaturalColour if it runs
 * first, builds the box from a prefab under the target box canvas and wires its click and hover
 * events back to this script. Each frame Update decides which parts show, then drawTargetBox
 * places the box at the screen point that LateUpdate stores. Selection, enemy marking and hover
 * spread from a ship to its wing or target list through each ship's own box in core.things.
 */
using UnityEngine;
using UnityEngine.UI;

public class BBTargetBox : MonoBehaviour
{

	
	
		private ABLineMaker.TLLine YLine;
		private ABLineMaker.TLLine Cross1;
		private ABLineMaker.TLLine Cross2;

		Transform tbcanvas;
		public GameObject targetBox;
		RectTransform tbTransform;
		Transform tbClick;

		/// <summary>
		/// Start replaces these with the images found under the prefab's TB and mTB children, and
		/// the first corner is then read both as the "box shown" flag and as the sign that the box
		/// has been built.
		/// </summary>
		public Image[] tbCorners = new Image[4];
		public Image[] mtbCorners = new Image[4];
		public Image ebHPimage;
		public Image ebHPimageFill;
	
		Collider[] colliders;
	
		float distanceFromCamera;

		public Color32 ColourDefault;
		Color32 ColourSelected = new Color32(255,255,255,200);
	
		public Vector3 screenPoint;

		Camera mainCamera;
		Transform ctransform;
		Transform mcTransform;
		Rect rect;
		public bool onScreen;
		public bool visible = true;
		public bool isSelected = false;
		public bool isEnemySelected = false;
		public bool isMouseOver = false;
		public bool drawTB = true;
		/// <summary>
		/// A box that is not the main one turns drawTB off in Start, never sets thing.isSelected
		/// and never shows the height indicator.
		/// </summary>
		public bool isMainTB = true;

		public bool noBars = false;
	
		AACore aacore;
		Core core;
		Thing thing;
		
		
		
		void Start ()
		{
		// setNaturalColour may have built the box already; then Unity's own Start has nothing to do.
		if(targetBox != null) return;

		tbcanvas = GameObject.Find("UITargetBoxes").transform;
		targetBox = Instantiate(Resources.Load("TargetBox") as GameObject) as GameObject;
		targetBox.transform.parent = tbcanvas;
		setupEventTriggers();
				
		colliders = GetComponentsInChildren<Collider>();
		aacore = GameObject.Find("_AACore").GetComponent<AACore>();
		core = GameObject.Find("_CoreScripts").GetComponent<Core>();
		thing = (Thing) transform.root.GetComponent(typeof (Thing));

		tbTransform = targetBox.GetComponent<RectTransform>();
		tbClick = targetBox.transform.GetChild(0);
		tbCorners  =  tbTransform.FindChild("TB").GetComponentsInChildren<Image>();
		mtbCorners  =  tbTransform.FindChild("mTB").GetComponentsInChildren<Image>();

		ctransform = transform;

		mcTransform = Camera.main.transform;
		mainCamera = Camera.main;

		if(!noBars)
			{
			ebHPimage = targetBox.transform.FindChild("HPBar").GetComponent<Image>();
			ebHPimageFill = targetBox.transform.FindChild("HPBar").FindChild("BarFG").GetComponent<Image>();
			}
		
		YLine = aacore.linemaker.createLineGL();
		Cross1 = aacore.linemaker.createLineGL();
		Cross2 = aacore.linemaker.createLineGL();
		
		// Hides the enemy marker corners at start-up without reaching into the wing.
		enemySelected(false, false);

			if(!isMainTB)
			drawTB = false;

		enabled = true;
		}
	
	
	

	void setupEventTriggers()
	{



	UITargetboxEvents UIEvents = targetBox.GetComponent<UITargetboxEvents>();
	UIEvents.onClick = OnClick;
	UIEvents.onMouseEnter = OnMouseEnter;
	UIEvents.onMouseExit = OnMouseExit;

	}





	public void OnClick()
	{
		if(thing.faction == Mechanics.Factions.Player)
		{
		thing.movement.selectShip ();
		}
	}


		
	void OnSpawned ()
		{
		enabled = true;
		}
		
		
		
	void OnDespawned ()
		{
		enabled = false;
		}
		
		
		
	/// <summary>
	/// Answers whether the selected ship's predicted move point lies within its weapons range of
	/// this ship, for example range 100 and distance 80 gives true; it gives false with no selected
	/// ship or while a wing move order is active.
	/// </summary>
	public bool withinWeaponsRange ()
		{
		
		if (core.orders.selectedShip == null) {
			return false;
		}
		
		if (core.orders.activeOrderInstruction == ABCoreOrders.ActiveOrderInstruction.MoveWing) {
			
			return false;
		}
		
			
			
		
		Vector3 movePoint = core.orders.predictedMovePoint;
		Vector3 pos = thing.ctransform.position;
		
		
		if (Vector3.Distance (movePoint, pos) < core.things [core.orders.selectedShip].mechanics.weaponsRange) {
			return true;
		}
		
		return false;
		
		
		}
		
		
		

		
	public void destroyHeightIndicator ()
		{
		
		aacore.linemaker.removeLine(YLine);
		aacore.linemaker.removeLine(Cross1);
		aacore.linemaker.removeLine(Cross2);
		
		}
		
		
		
	public bool showHeightIndicator {
		
		get {
		
			return YLine.active;
			}
			
		set {
		
			
			// Line activity is written only when it changes, but every true assignment redraws, so
			// Update's per-frame true keeps the marker following the ship.
			if (value != YLine.active) {
				YLine.active = value;
				Cross1.active = value;
				Cross2.active = value;
				} 
				
			if (value == true) {
			drawHeightIndicator();
			}
			}
			
			
		}
		
		
	public bool showTargetBox {
		
		get {
		
		
			return tbCorners[0].enabled;
			}
			
		set {
		
			
			if (tbCorners[0].enabled != value) {
				foreach(Image thisCorner in tbCorners)
				{
				thisCorner.enabled = value;
				}
				// The click target is switched along with the corners, so a hidden box cannot be
				// clicked.
				tbClick.active = value;
				} 
				
			}
			
			
		}		

		
	
	
	public bool showHPBar {
		
		get {
			return ebHPimage.enabled;
			}

		set {
			// Like the target box setter, this writes only when the value changes. A ship with
			// noBars has no bar to write.
			if (!noBars && ebHPimage.enabled != value) {
				ebHPimage.enabled = value;
				ebHPimageFill.enabled = value;
				} 
			}
			
			
		}


		
				
		
	public void drawHeightIndicator ()
		{
		
		Vector3 here = thing.ctransform.position;
		Vector3 gridLevelPos = new Vector3 (thing.ctransform.position.x, core.ux.grid.transform.position.y, thing.ctransform.position.z);
		// Half the ship's width sets the arm of the cross; shipSize.x of 10 gives arms from (x-5,
		// z-5) to (x+5, z+5) on the grid plane.
		float cSize = thing.shipSize.x * 0.5f;
		
		YLine.SetPosition(0, here);
		YLine.SetPosition(1, gridLevelPos);
		
		Cross1.SetPosition (0, new Vector3 (gridLevelPos.x - cSize, gridLevelPos.y, gridLevelPos.z - cSize));
		Cross1.SetPosition (1, new Vector3 (gridLevelPos.x + cSize, gridLevelPos.y, gridLevelPos.z + cSize));
		
		Cross2.SetPosition (0, new Vector3 (gridLevelPos.x + cSize, gridLevelPos.y, gridLevelPos.z - cSize));
		Cross2.SetPosition (1, new Vector3 (gridLevelPos.x - cSize, gridLevelPos.y, gridLevelPos.z + cSize));
		
		}
		
		
		
		
	public void disable() {
		// The setters run before the lines are removed because showHeightIndicator writes to those
		// lines.
		showTargetBox = false;
		showHeightIndicator = false;
		showHPBar = false;
		
		destroyHeightIndicator();
		enabled = false;
		}
		
		
		
		
		
		
		
	void LateUpdate ()
		{
		// Runs after Update, so drawTargetBox in the next Update uses this frame's point; a
		// negative z means the ship is behind the camera.
		screenPoint = mainCamera.WorldToScreenPoint (ctransform.position);
		
		}
		
		
		
		
	void Update ()
		{
			
		
			
		if (!enabled) {
			return;
		}
		
		if (thing == null) {
			thing = GetComponent<Thing>();
		}
		
		// A docked ship hides every part and skips the rest of the frame.
		if (thing.movement.shipState == Move.ShipState.Docked) {
			showTargetBox = false;
			showHeightIndicator = false;
			showHPBar = false;
			return; 
		}
		
		visible = thing.mechanics.isVisible;
		onScreen = isOnScreen();			
		
		if(thing.hullType != Thing.HullTypes.Station && thing.movement.shipState !=Move.ShipState.Invisible )
		{
		// The tactical icon hides while the target box is shown, when no icon is available or
		// while the camera zooms, and comes back otherwise; stations and invisible ships are left
		// alone.
		if(tbCorners[0].enabled || !thing.movement.isIconAvailable() || core.camerawork.cameraZooming)
			{
			if(thing.tacticalIcon != null && thing.tacticalIcon.icon1.enabled)
				{
		thing.tacticalIcon.setVisible(false);
				}
			}
		
		else if(thing.tacticalIcon != null && !thing.tacticalIcon.icon1.enabled)
			{
		thing.tacticalIcon.setVisible(true);
			}
		
		}
			
		if (visible && onScreen) {

			rect = mainCamera.GuiRectOf (gameObject);
			// The GUI rect is halved before use, so a 40 by 30 rect gives a 20 by 15 box.
			rect.width = rect.width * 0.5f;
			rect.height = rect.height * 0.5f;
			

			distanceFromCamera = Vector3.Distance (core.maincamera.transform.position, ctransform.position);

			// The HP bar shows only with the box, either while hovered within 200 units of the
			// camera or while the ship is damaged.
			if ((showTargetBox && isMouseOver && distanceFromCamera < 200) || (showTargetBox && !healthCheck())) {
				showHPBar = true;
			} else {
				showHPBar = false;
			}

	
			} else {
			showHPBar = false;
		}
		
		
		if (core.ux.showBattleGrid && isMainTB && !thing.movement.isFollowingWL  ) {
			showHeightIndicator = true;
		} else {
			showHeightIndicator = false;
		}
		
		
		drawTargetBox();
		
		
		}

	
	/// <summary>
	/// Gives true only when both shield and hull are at their maximum.
	/// </summary>
	public bool healthCheck() {

		bool complete = true;

		
		if (thing.shipAttributes.curShield < thing.shipAttributes.maxShield) 
			{
			complete = false;
			}
		if (thing.shipAttributes.curHull < thing.shipAttributes.maxHull) 
			{
			complete = false;
			}

		return complete;

		}
		
		
		
		
	public bool isOnScreen ()
		{
		
		bool onScreen = false;
	
		// Renderer.isVisible counts any camera; a ship with no renderers counts as off screen.
		foreach (Renderer meshRenderer in thing.meshRenderers)
			{
			if (meshRenderer.isVisible) 
				{
				onScreen = true;
				}
			}

		return onScreen;
		
		}
	
	
	
	/// <summary>
	/// The four tests cover the four drag directions of a selection rectangle, for example start
	/// (100,300) and end (200,100) hold a point at (150,200) through the first test.
	/// </summary>
	public bool isContainedWithin (Vector2 startPos, Vector2 endPos)
		{
		
		if (screenPoint.x >= startPos.x && screenPoint.x <= endPos.x && screenPoint.y <= startPos.y && screenPoint.y >= endPos.y) {
				return true;
		}
			
		if (screenPoint.x <= startPos.x && screenPoint.x >= endPos.x && screenPoint.y >= startPos.y && screenPoint.y <= endPos.y) {
				return true;
		}
		
		if (screenPoint.x <= endPos.x && screenPoint.x >= startPos.x && screenPoint.y >= startPos.y && screenPoint.y <= endPos.y) {
				return true;
		}	
		
		if (screenPoint.x <= startPos.x && screenPoint.x >= endPos.x && screenPoint.y >= endPos.y && screenPoint.y <= startPos.y) {
				return true;
		}
		
		
		return false;
		
		
		}
		
		
		
		
	public void selected(bool amI, bool amIwing = true)
		{
		
		// Returns quietly when the corners are not yet built.
		if(tbCorners[0] == null)
		{
		return;
		}
		
		isSelected = amI;

		if(isMainTB)
		thing.isSelected = amI;

		if (thing.tacticalIcon != null) {
		thing.tacticalIcon.selected (amI); 
		}
		switch(amI)
		{
		
		// Deselecting restores the natural colour and selecting uses the fixed white selected
		// colour.
		case false: foreach(Image thisCorner in tbCorners)
				{
				
				thisCorner.color = ColourDefault;
				}
		break;
					
		case true: foreach(Image thisCorner in tbCorners)
			{
					
			thisCorner.color = ColourSelected;
			}
		break;
		
		}
			
		if(amIwing)
		{
		selectWing(amI);
		}
		
		}
		
		
		
		
	public void enemySelected(bool amI, bool amIwing = true)
		{
		
		if(mtbCorners[0] == null)
		{
		return;
		}

		isEnemySelected = amI;

		if (thing.tacticalIcon != null) {
		thing.tacticalIcon.selected (amI);
		}
		
		
		switch(amI)
		{
		
		case false: foreach(Image thisCorner in mtbCorners)
				{
				
				thisCorner.enabled = false;
					
				}
		break;
					
		case true: foreach (Image thisCorner in mtbCorners) {
					
				thisCorner.enabled = true;
				thisCorner.color = ColourSelected;
			}
		break;
		
		}
			
		if(amIwing)
		{
		enemySelectWing(amI);
		}
		
		}

	
	public void setNaturalColour(Color32 myColour)
		{
		if(tbCorners[0] == null)
		{
		// Builds the box on demand when colour is set before Start has run. Unity's later call to
		// Start then returns at once.
		Start();
		}
		ColourDefault = myColour;
		
		// The box and height lines use the ship's natural colour at alpha 80.
		Color32 transparentColour = new Color32 (ColourDefault.r, ColourDefault.g, ColourDefault.b, 80);
		
		foreach(Image thisCorner in tbCorners)

		{
			// The loop stops at the first corner already holding this colour, which also skips the
			// line recolouring; this keeps the per-frame call from drawTargetBox cheap.
			if(thisCorner.color != transparentColour)
			{
			thisCorner.color = transparentColour;
			}
			
			else
			{
			return;
			}
		}

		YLine.SetColor(transparentColour);
		Cross1.SetColor(transparentColour);
		Cross2.SetColor(transparentColour);
		
		}
		
		
		
		
		
		
	public void drawTargetBox()
		{
		
		// Hidden when drawing is off, the ship is not visible or not on screen, or it is behind
		// the camera.
		if (!drawTB || !visible || !onScreen || screenPoint.z < 0) {
			showTargetBox = false;
			
			return;
		}
		
		
		float maxW = 600;
		
			
			
		// A halved rect of 600 or more in either side hides the box, and smaller sizes are clamped
		// to at least 15 pixels.
		if (rect.width < maxW  && rect.height < maxW ) {
			
			tbTransform.position = new Vector3 (screenPoint.x, screenPoint.y);
			tbTransform.sizeDelta = new Vector2(Mathf.Clamp(rect.width , 15, maxW) ,Mathf.Clamp(rect.height, 15, maxW));
			
			
			
			if(isSelected)
			{
			
			foreach(Image thisCorner in tbCorners)
					{
						// While selected, the corners take their alpha from core.fx.alphaFloat
						// each frame.
						thisCorner.color = new Color(thisCorner.color.r, thisCorner.color.g, thisCorner.color.b, core.fx.alphaFloat);
					}
			}
		
			else
			{
			setNaturalColour(ColourDefault);
			}

			showTargetBox = true;
	
			} else {
			showTargetBox = false;
			}
		
		
		}


	void OnMouseEnter ()
		{
		
		isMouseOver = true;
		
		mouseOverWing (true);
		mouseOverTargets (true);
		
		core.orders.highlightShip (gameObject, true, true);
		
		
		}
		
		
		
	void OnMouseExit ()
		{
		isMouseOver = false;
		
		mouseOverWing (false);
		mouseOverTargets (false);
		
		// The highlight stays on if the ship is the selected one, and manually targeted ships are
		// highlighted again afterwards.
		if (!core.orders.isSelectedShip (gameObject)) {
			core.orders.highlightShip (gameObject, false, true);
		}
		
		core.orders.highlightManuallyTargetted ();
		
		}
		
		
		
		
		
	public void selectWing (bool shallI)
		{
		
		if (thing.formation.wing.Count > 0) {
			foreach (GameObject thisWingman in thing.formation.wing) {
				// Each wingman is looked up by GameObject in core.things and its own box is
				// changed.
				core.things [thisWingman].targetbox.selected (shallI);
			
			}
		
		}
		
		
		}
		
		
		
		
	public void enemySelectWing (bool shallI)
		{
		
		if (thing.formation.wing.Count > 0) {
			foreach (GameObject thisWingman in thing.formation.wing) {
				core.things [thisWingman].targetbox.enemySelected (shallI);
			}
		
		}
		
		}




	public void selectTargets (bool shallI)
		{
		
		
			foreach (GameObject thisTarget in thing.mechanics.targetList) {
				core.things [thisTarget].targetbox.selected (shallI);
			}	
		}

		
		
		
		
	public void mouseOverWing (bool shallI)
		{
		
		if (thing.formation.wing.Count > 0) {
			foreach (GameObject thisWingman in thing.formation.wing) {
				core.things [thisWingman].targetbox.isMouseOver = shallI;
			}
		
		}
		
		
		}
		




	public void mouseOverTargets (bool shallI)
		{
		
		
		foreach (GameObject thisTarget in thing.mechanics.targetList) {
			core.things [thisTarget].targetbox.isMouseOver = shallI;
			}
			
			}
		
	}
