/*
 * xUnit facts drive the game headlessly and then assert on camera poses, UI states and alpha
 * values. Each fact starts a scene with GameScene.Start or Engine.Reset, feeds keys, mouse and
 * wheel through the Input setters, and advances time with Engine.Step or Engine.Run. The static
 * helpers share the global Input state. Every key or button they press is released before they
 * return, and they step the engine after each change so that frames see it. Begin and AtTheFleet
 * fix the scene and the moment that the later expectations count on, so changing their times
 * shifts the numbers the facts assert.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Jobs 20-22: the camera, the tactical overlay, and the tooltips, alerts, fades and windows.
public class CameraOverlayTests
{
	// Scene 1 with the mouse mid-screen (at a screen edge the camera scrolls).
	static SpaceCam Begin(float seconds, bool pause = false)
	{
		// The mouse is parked at 640,360, the middle of the 1280 by 720 screen the facts assume
		// (1279 and 719 serve as the right and top edges below), so no edge scroll runs while time
		// passes.
		GameScene.Start(1);
		Input.SetMousePosition(new Vector3(640f, 360f));
		Engine.Run(seconds);
		// A Space tap pauses the game: the first fact sees Time.timeScale at 0 afterwards.
		if (pause) Tap(KeyCode.Space);
		return Camera.main.GetComponent<SpaceCam>();
	}

	// The fleet is in place at 2.44 s; paused, the briefing never moves the camera. Key 1 twice selects the first
	// flotilla and flies the camera to its leader.
	static Core AtTheFleet()
	{
		Begin(2.44f, true);
		Tap(KeyCode.Alpha1);
		Tap(KeyCode.Alpha1);
		// After the second tap, 1.1 s lets the fly-to finish;
		// FlyToAndPanOutTransitionsEaseToTheirEnd finds such a flight over by 1.0 s.
		Engine.Run(1.1f);
		return Core.instance;
	}

	static void Hold(float seconds, params KeyCode[] keys)
	{
		// All keys go down together and stay down for the whole span, so combinations such as W
		// with LeftControl are seen in the same frames.
		foreach (KeyCode k in keys) Input.SetKey(k, true);
		Engine.Run(seconds);
		foreach (KeyCode k in keys) Input.SetKey(k, false);
		// One frame with every key up, so the release is seen before the next helper presses
		// anything.
		Engine.Step();
	}

	static void Mouse(Vector3 at, float seconds = 0.02f)
	{
		Input.SetMousePosition(at);
		Engine.Run(seconds);
	}

	static void Tap(KeyCode key)
	{
		// Down for exactly one Step and up for one, a single press that a per-frame key-down check
		// catches once.
		Input.SetKey(key, true);
		Engine.Step();
		Input.SetKey(key, false);
		Engine.Step();
	}

	// Presses the left button at the point, moves by step five times and lets go.
	static void Drag(Vector3 at, Vector3 step, int steps = 5)
	{
		// With steps 0 the loop never runs, and the helper is a plain click at the point after a
		// short hover; the move-order and START clicks use it that way.
		Mouse(at);
		Input.SetMouseButton(0, true);
		Engine.Step();
		for (int i = 1; i <= steps; i++) {
			// Each move holds for Mouse's default 0.02 s, and the drag covers step times steps in
			// total, for example (50,-20) for five steps of (10,-4).
			Mouse(at + step * i);
		}
		Input.SetMouseButton(0, false);
		Engine.Step();
	}

	static void Near(Vector3 expected, Vector3 actual, float tolerance = 0.1f)
	{
		// Compares whole vectors by their distance, not axis by axis, with 0.1 as the default
		// tolerance.
		Assert.True((expected - actual).magnitude < tolerance, "expected " + expected + ", was " + actual);
	}

	static void LooksAt(Transform target, float distance = 0f)
	{
		Transform cam = Camera.main.transform;
		// Checks direction within 1 degree; a distance is checked to 0.1 only when it is given, so
		// 0 means direction only.
		Assert.True(Vector3.Angle(cam.forward, target.position - cam.position) < 1f);
		if (distance > 0f) Assert.Equal(distance, Vector3.Distance(cam.position, target.position), 0.1f);
	}

	static Transform Ship(Thing.HullShapes shape, float x)
	{
		// Takes the first Thing of that shape whose x lies within 1 of the value. The facts rely
		// on scene 1 putting the two FrigateLight1 near x -22 and 22 and the cruiser, carrier and
		// outpost near 0. First throws when nothing matches.
		return Object.FindObjectsOfType(typeof(Thing)).Cast<Thing>().First(t => t.hullShape == shape && Mathf.Abs(t.transform.position.x - x) < 1f).transform;
	}

	/// <summary>
	/// W held 0.5 s moves the wanted position 15 ahead (30 a second); with LeftControl the same
	/// hold adds 45 more, three times as fast. While paused, E still climbs 30, so these moves go
	/// on with Time.timeScale at 0. Between them the two Shift holds turn yaw by 50 and the x angle
	/// by -50, which the final rotation check sums up.
	/// </summary>
	[Fact]
	public void KeysFlyTurnTiltAndClimbAndControlSpeedsThemUpAlsoWhilePaused()
	{
		SpaceCam cam = Begin(0.1f);
		Vector3 p = cam.DesiredPosition;
		float tilt = cam.transform.eulerAngles.x;
		Hold(0.5f, KeyCode.W);
		Near(p + new Vector3(0f, 0f, 15f), cam.DesiredPosition);
		Hold(0.5f, KeyCode.W, KeyCode.LeftControl);
		Near(p + new Vector3(0f, 0f, 60f), cam.DesiredPosition);
		Tap(KeyCode.Space);
		Assert.Equal(0f, Time.timeScale);
		Hold(0.5f, KeyCode.E);
		Near(p + new Vector3(0f, 30f, 60f), cam.DesiredPosition);
		Hold(0.5f, KeyCode.D, KeyCode.LeftShift);
		Hold(0.5f, KeyCode.W, KeyCode.LeftShift);
		// 1.5 s lets the real transform catch up with the wanted position before they are
		// compared.
		Engine.Run(1.5f);
		Near(cam.DesiredPosition, cam.transform.position);
		Assert.True(Quaternion.Angle(Quaternion.Euler(tilt - 50f, 50f, 0f), cam.transform.rotation) < 0.5f);
	}

	/// <summary>
	/// The right edge for 0.2 s, then the top edge for 0.2 s, scroll the wanted position by 22.5 in
	/// x and 33 in z in all. The middle button held over ten 10-pixel moves (100 pixels) yaws the
	/// wanted rotation to 20 degrees, and one wheel notch raises the position by 10.
	/// </summary>
	[Fact]
	public void TheMouseScrollsAtTheEdgesLooksWithTheMiddleButtonAndTheWheelClimbs()
	{
		SpaceCam cam = Begin(0.1f);
		Vector3 p = cam.DesiredPosition;
		Mouse(new Vector3(1279f, 360f), 0.2f);
		Mouse(new Vector3(640f, 719f), 0.2f);
		Near(p + new Vector3(22.5f, 0f, 33f), cam.DesiredPosition);
		Mouse(new Vector3(640f, 360f));
		Input.SetMouseButton(2, true);
		for (int i = 1; i <= 10; i++) {
			Mouse(new Vector3(640f + 10f * i, 360f));
		}
		Input.SetMouseButton(2, false);
		Input.SetScrollWheel(1f);
		Engine.Step();
		Assert.Equal(20f, cam.DesiredRotation.eulerAngles.y, 1);
		Near(p + new Vector3(22.5f, 10f, 33f), cam.DesiredPosition);
	}

	/// <summary>
	/// The orbit settles at 8.35 from the frigate. A second of wheel at -1 backs it off by 10, to
	/// 18.35, and that distance holds when the frigate moves 20 along z. Escape returns the camera
	/// to Flight and clears isCamLocked. Attach ends at (0,12,-19) in the frigate's own frame.
	/// Track keeps the camera where it was and only turns it toward the station.
	/// </summary>
	[Fact]
	public void OrbitAttachAndTrackLockOnAShipAndEscapeFreesTheCamera()
	{
		SpaceCam cam = Begin(2.44f, true);
		Core core = Core.instance;
		Transform frigate = Ship(Thing.HullShapes.FrigateLight1, 22f);
		core.things[frigate.gameObject].setCamera();
		Engine.Run(2.1f);
		Assert.Equal(SpaceCamMode.Orbit, cam.Mode);
		Assert.True(core.camerawork.isCamLocked);
		LooksAt(frigate, 8.35f);
		Input.SetScrollWheel(-1f);
		Engine.Run(1f);
		LooksAt(frigate, 18.35f);
		frigate.position += new Vector3(0f, 0f, 20f);
		Engine.Run(1.5f);
		LooksAt(frigate, 18.35f);
		Tap(KeyCode.Escape);
		Assert.Equal(SpaceCamMode.Flight, cam.Mode);
		Assert.False(core.camerawork.isCamLocked);

		core.camerawork.doAttach(frigate.gameObject);
		Engine.Run(3.1f);
		Assert.Equal(SpaceCamMode.Attach, cam.Mode);
		Near(frigate.position + frigate.rotation * new Vector3(0f, 12f, -19f), cam.transform.position);
		Transform station = Ship(Thing.HullShapes.MilitaryOutpost, 0f);
		Vector3 at = cam.transform.position;
		core.camerawork.doTrack(station.gameObject);
		Engine.Run(1.1f);
		Assert.Equal(SpaceCamMode.Track, cam.Mode);
		Near(at, cam.transform.position);
		LooksAt(station);
		Tap(KeyCode.Escape);
		Assert.Equal(SpaceCamMode.Flight, cam.Mode);
	}

	/// <summary>
	/// The target point is 40 along the leader's up and 80 behind its forward. The first tap
	/// selects the flotilla and the second press starts the flight. At 0.48 s the camera has
	/// covered sin(π/4), about 0.707, of the way, which is what sin(t·π/2) gives at half its time.
	/// By 1.0 s the camera is back in Flight at the end point.
	/// </summary>
	[Fact]
	public void FlyToAndPanOutTransitionsEaseToTheirEnd()
	{
		SpaceCam cam = Begin(2.44f, true);
		Core core = Core.instance;
		Transform leader = core.ux.flotillaRegister[0].flotillaLeader.shipReal;
		Tap(KeyCode.Alpha1);
		Vector3 from = cam.transform.position;
		Vector3 to = leader.position + leader.up * 40f - leader.forward * 80f;
		Input.SetKey(KeyCode.Alpha1, true);
		Engine.Step();
		Input.SetKey(KeyCode.Alpha1, false);
		Engine.Run(0.48f);
		Assert.Equal(Mathf.Sin(Mathf.PI / 4f), (cam.transform.position - from).magnitude / (to - from).magnitude, 2);
		Engine.Run(0.52f);
		Assert.Equal(SpaceCamMode.Flight, cam.Mode);
		Near(to, cam.transform.position);

		// An empty list does nothing: the camera stays where the flight left it.
		core.camerawork.panOutFromPoint(new List<GameObject>(), Vector3.zero);
		Engine.Step();
		Near(to, cam.transform.position);
		List<GameObject> fleet = core.getFactionList(Mechanics.Factions.Player);
		// Panning out over the player fleet from (0,50,-200) ends within 3.1 s with every ship in
		// front of the camera and at least 16 pixels inside each screen edge.
		core.camerawork.panOutFromPoint(fleet, new Vector3(0f, 50f, -200f));
		Engine.Run(3.1f);
		foreach (GameObject s in fleet) {
			Vector3 sp = Camera.main.WorldToScreenPoint(s.transform.position);
			Assert.True(sp.z > 0f && sp.x > 16f && sp.x < Screen.width - 16f && sp.y > 16f && sp.y < Screen.height - 16f);
		}

		Transform station = Ship(Thing.HullShapes.MilitaryOutpost, 0f);
		core.camerawork.doTrack(leader.gameObject);
		Engine.Run(1.1f);
		core.camerawork.doLookAt(station.gameObject);
		Engine.Run(0.6f);
		LooksAt(station);
		// The extra AACoreCamera is given the main camera and one Step before it is called.
		// doMoveCamera with 30 and 55 ends 30 above the leader and 55 behind it along world z,
		// looking at the leader.
		AACoreCamera astro = new GameObject("AstroCamera").AddComponent<AACoreCamera>();
		astro.main = Camera.main;
		Engine.Step();
		astro.doMoveCamera(leader.position, 30f, 55f, 1f, 1f);
		Engine.Run(1.1f);
		Near(leader.position + new Vector3(0f, 30f, -55f), cam.transform.position);
		LooksAt(leader);
	}

	/// <summary>
	/// A shake moves the camera by more than 0.1 on the next frame, stops within 1.5 s and leaves
	/// the camera within 0.05 of its rest point. Holding Z for a second narrows the field of view
	/// below 11; a second after release it is back above 59.
	/// </summary>
	[Fact]
	public void ShakeJoltsTheCameraAndHoldingZZoomsTheView()
	{
		SpaceCam cam = Begin(0.1f);
		CoreCamera work = Core.instance.camerawork;
		Vector3 rest = cam.transform.position;
		work.doShake();
		Engine.Step();
		Assert.True(cam.GetComponent<SpaceCamShake>().IsShaking);
		Assert.True((cam.transform.position - rest).magnitude > 0.1f);
		Engine.Run(1.5f);
		Assert.False(cam.GetComponent<SpaceCamShake>().IsShaking);
		Near(rest, cam.transform.position, 0.05f);
		Input.SetKey(KeyCode.Z, true);
		Engine.Run(1f);
		Assert.True(work.cameraZooming && Camera.main.fieldOfView < 11f);
		Input.SetKey(KeyCode.Z, false);
		Engine.Run(1f);
		Assert.True(!work.cameraZooming && Camera.main.fieldOfView > 59f);
	}

	/// <summary>
	/// Every null target, given to both CoreCamera and AACoreCamera, leaves the camera in Flight
	/// and turned by less than half a degree.
	/// </summary>
	[Fact]
	public void OrbitingAttachingOrTrackingNothingFreesTheCameraWhereItIs()
	{
		SpaceCam cam = Begin(2.44f, true);
		CoreCamera work = Core.instance.camerawork;
		AACoreCamera astro = new GameObject("AstroCamera").AddComponent<AACoreCamera>();
		astro.main = Camera.main;
		Engine.Step();
		Quaternion look = cam.transform.rotation;
		work.doOrbit(null);
		work.doOrbit(null, 5f, 10f);
		work.doAttach(null);
		astro.doOrbit(null, 5f, 10f);
		work.doTrack(null);
		Engine.Run(1.1f);
		Assert.Equal(SpaceCamMode.Flight, cam.Mode);
		Assert.True(Quaternion.Angle(look, cam.transform.rotation) < 0.5f);
	}

	/// <summary>
	/// The offset puts the camera 12 below and 19 behind the buoy; after 3 s in Attach it looks at
	/// the buoy, so it tilts up toward it.
	/// </summary>
	[Fact]
	public void AttachingBelowAnObjectLooksUpAtIt()
	{
		SpaceCam cam = Begin(2.44f, true);
		GameObject buoy = new GameObject("Buoy");
		buoy.transform.position = cam.transform.position + new Vector3(0f, 0f, 50f);
		cam.Attach(buoy, new Vector3(0f, -12f, -19f), true, 0.5f, 0.5f);
		Engine.Run(3f);
		Assert.Equal(SpaceCamMode.Attach, cam.Mode);
		LooksAt(buoy.transform);
	}

	/// <summary>
	/// A BoxCollider centred on the camera pushes the wanted position more than 2 above it within
	/// one Step.
	/// </summary>
	[Fact]
	public void AFlyingCameraAtAColliderCentreMovesOutOfIt()
	{
		SpaceCam cam = Begin(0.1f);
		GameObject rock = new GameObject("Rock", typeof(BoxCollider));
		rock.transform.position = cam.transform.position;
		Engine.Step();
		Assert.True(cam.DesiredPosition.y > rock.transform.position.y + 2f);
	}

	/// <summary>
	/// Engine.Reset leaves an empty world, so these components run on their own. A second of W
	/// moves the fly camera 4 along z, and Q with LeftShift drops it 4 in half a second, twice the
	/// speed, ending at (0,-4,4). With the right button held, a mouse move of a quarter of the
	/// screen width yaws it 90 degrees.
	/// </summary>
	[Fact]
	public void TheStandaloneCameraComponentsDoTheirOwnMoves()
	{
		Engine.Reset();
		Transform fly = new GameObject("FlyCamera", typeof(Camera), typeof(CameraFlyController)).transform;
		Engine.Step();
		Hold(1f, KeyCode.W);
		Hold(0.5f, KeyCode.Q, KeyCode.LeftShift);
		Near(new Vector3(0f, -4f, 4f), fly.position);
		Input.SetMouseButton(1, true);
		Engine.Step();
		Mouse(new Vector3(Screen.width / 4f, 0f));
		Assert.Equal(90f, fly.eulerAngles.y, 1);

		Camera prime = new GameObject("Prime", typeof(Camera)).GetComponent<Camera>();
		FCCamera fc = new GameObject("FCCamera").AddComponent<FCCamera>();
		fc.pCam = prime;
		fc.sCam = new GameObject("Second", typeof(Camera)).GetComponent<Camera>();
		Engine.Step();
		// Only the second camera's facing is checked: it points along +x toward (10,0,0).
		fc.LookAt(new Vector3(10f, 0f, 0f), Vector3.up);
		Near(Vector3.right, fc.sCam.transform.forward, 0.001f);

		Transform target = new GameObject("Target").transform;
		target.position = new Vector3(5f, 0f, 0f);
		target.rotation = Quaternion.Euler(0f, 30f, 0f);
		MatchRotation match = new GameObject("Match").AddComponent<MatchRotation>();
		match.camera1 = target;
		match.matchRotation = match.matchPosition = true;
		MatchRotations matches = new GameObject("Matches").AddComponent<MatchRotations>();
		matches.transform.rotation = Quaternion.Euler(10f, 20f, 0f);
		// cameraOne is private, so reflection sets it; if the field is renamed, GetField returns
		// null and the call throws.
		typeof(MatchRotations).GetField("cameraOne", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(matches, prime.transform);
		Engine.Step();
		// MatchRotation copies the target's position and its 30-degree turn, and MatchRotations
		// ends with the same rotation as the prime camera.
		Near(target.position, match.transform.position);
		Assert.True(Quaternion.Angle(target.rotation, match.transform.rotation) < 0.01f);
		Assert.True(Quaternion.Angle(matches.transform.rotation, prime.transform.rotation) < 0.01f);
	}

	[Fact]
	public void TargetBoxesFollowTheirShipsSizedByTheirScreenRectangleAndHideOffScreenBehindOrDocked()
	{
		// Each shown box is centred on its ship's screen point and sized half the ship's GUI
		// rectangle on each axis, at least 15 either way. Turning away for 1.8 s hides every box.
		// Once unpaused, the loop waits for any ship to dock. A docked ship shows neither a box
		// nor a height indicator.
		AtTheFleet();
		List<Thing> ships = Object.FindObjectsOfType(typeof(Thing)).Cast<Thing>().ToList();
		// Shown: the station, the cruiser, the carrier and two frigates; the other two are off screen or too far.
		Assert.Equal(5, ships.Count(t => t.targetbox.showTargetBox));
		foreach (Thing t in ships.Where(t => t.targetbox.showTargetBox)) {
			Vector3 sp = Camera.main.WorldToScreenPoint(t.transform.position);
			Rect r = Camera.main.GuiRectOf(t.gameObject);
			RectTransform box = (RectTransform)t.targetbox.targetBox.transform;
			Near(new Vector3(sp.x, sp.y), box.position);
			Near(new Vector2(Mathf.Max(15f, r.width / 2f), Mathf.Max(15f, r.height / 2f)), box.sizeDelta);
		}
		Hold(1.8f, KeyCode.D, KeyCode.LeftShift);
		Engine.Run(1f);
		Assert.DoesNotContain(ships, t => t.targetbox.showTargetBox);

		Tap(KeyCode.Space);
		Thing docked = null;
		// The Time.time bound ends the search at 6 s; if nothing has docked by then, docked stays
		// null and the final check throws.
		while (docked == null && Time.time < 6f) {
			Engine.Step();
			docked = Object.FindObjectsOfType(typeof(Thing)).Cast<Thing>().FirstOrDefault(t => t.movement.shipState == Move.ShipState.Docked);
		}
		Engine.Step();
		Assert.False(docked.targetbox.showTargetBox || docked.targetbox.showHeightIndicator);
	}

	[Fact]
	public void EachShipBuildsOneTargetBoxAndAShipWithoutBarsPlacesItsBoxAndTakesHits()
	{
		Begin(2.44f);
		// UITargetBoxes holds one child per Thing plus one per AATargetBox.
		Assert.Equal(Core.instance.things.Count + Object.FindObjectsOfType(typeof(AATargetBox)).Length, GameObject.Find("UITargetBoxes").transform.childCount);
		Transform prefab = GameObject.Find("_AACore").GetComponent<AACore>().shipPrefabs.Find(s => s.hullShape == Thing.HullShapes.FrigateLight1).ShipRealPrefab;
		// The prefab change makes the spawned frigate a ship without bars. It spawns 60 ahead of
		// the camera after 0.02 s and is then hit. Its box must still follow it, its shield must
		// drop, and CCErrorHandler must stay quiet.
		prefab.GetComponent<BBTargetBox>().noBars = true;
		BBTimedSpawn spawn = new GameObject("Spawn", typeof(BBTimedSpawn)).GetComponent<BBTimedSpawn>();
		spawn.transform.position = Camera.main.transform.position + Camera.main.transform.forward * 60f;
		spawn.toSpawn = prefab;
		spawn.faction = Mechanics.Factions.AIM;
		spawn.secondsWait = 0.02f;
		Engine.Run(0.1f);
		Thing ship = Core.instance.things[spawn.SUBJECT.gameObject];
		ship.mechanics.takeDamage(10f, 10f, ship.transform.position);
		Engine.Step();
		Vector3 sp = Camera.main.WorldToScreenPoint(ship.transform.position);
		Near(new Vector3(sp.x, sp.y), ship.targetbox.targetBox.transform.position);
		Assert.True(ship.shipAttributes.curShield < ship.shipAttributes.maxShield);
		Assert.False(CCErrorHandler.instance.called);
	}

	[Fact]
	public void HoverOrDamageShowsTheHPBarAndSelectedBoxesPulse()
	{
		Core core = AtTheFleet();
		BBTargetBox left = Ship(Thing.HullShapes.FrigateLight1, -22f).GetComponent<BBTargetBox>();
		BBTargetBox right = Ship(Thing.HullShapes.FrigateLight1, 22f).GetComponent<BBTargetBox>();
		// Hovering over a box for 0.06 s shows its HP bar and moving off hides it; damage alone
		// also shows it.
		Mouse(left.screenPoint, 0.06f);
		Assert.True(left.showHPBar);
		Mouse(new Vector3(1000f, 600f), 0.06f);
		Assert.False(left.showHPBar || right.showHPBar);
		core.things[right.gameObject].mechanics.takeDamage(10f, 0f, right.transform.position);
		Engine.Step();
		Assert.True(right.showHPBar);

		// An unselected ship's corners (the carrier's) sit at alpha 80/255. The selected left
		// frigate's corners follow core.fx.alphaFloat: 0.3 s after unpausing, that alpha has moved
		// by more than 0.05 and still matches.
		Assert.Equal(80f / 255f, Ship(Thing.HullShapes.CapitalCarrier, 0f).GetComponent<BBTargetBox>().tbCorners[0].color.a, 2);
		float pulse = left.tbCorners[0].color.a;
		Assert.True(left.isSelected);
		Assert.Equal(core.fx.alphaFloat, pulse, 2);
		Tap(KeyCode.Space);
		Engine.Run(0.3f);
		Assert.True(Mathf.Abs(left.tbCorners[0].color.a - pulse) > 0.05f);
		Assert.Equal(core.fx.alphaFloat, left.tbCorners[0].color.a, 1);
	}

	[Fact]
	public void TheBattleGridFollowsTheFleetWithHeightLinesRangeRingsAndOrderLines()
	{
		Core core = AtTheFleet();
		Transform grid = core.ux.grid.transform;
		Transform cruiser = Ship(Thing.HullShapes.CruiserLight1, 0f);
		Transform carrier = Ship(Thing.HullShapes.CapitalCarrier, 0f);
		// Over the carrier's flotilla icon the grid takes its height; off it, the selected cruiser's.
		Mouse(Camera.main.WorldToScreenPoint(carrier.position) + new Vector3(0f, 45f));
		Assert.Equal(carrier.position.y, grid.position.y, 2);
		Mouse(new Vector3(1000f, 600f));
		Assert.Equal(cruiser.position.y, grid.position.y, 2);

		Vector3 drop = new Vector3(carrier.position.x, grid.position.y, carrier.position.z);
		// The height line has exactly two points, from the carrier straight down to the grid
		// plane.
		Assert.Contains(Camera.main.GetComponent<ABLineMaker>().TLLines, l => l.active && l.points.Count == 2 && l.points[0] == carrier.position && l.points[1] == drop);

		Mechanics m = core.things[cruiser.gameObject].mechanics;
		RectTransform ring = core.ux.aagrid.wtransform;
		Assert.True(ring.gameObject.activeSelf);
		// The range ring lies under the cruiser on the grid plane, with a sizeDelta of
		// weaponsRange/2 on each axis.
		Near(new Vector3(cruiser.position.x, grid.position.y, cruiser.position.z), ring.position);
		Near(Vector2.one * m.weaponsRange / 2f, ring.sizeDelta);

		core.orders.MoveOrder();
		// After MoveOrder, a zero-step Drag is a click at (1000,500) that sets a move point and
		// shows the stored route. SetTarget then switches to the attack line. Its two distances
		// sum to the span within 0.01, so every point lies on the straight segment to the station.
		Drag(new Vector3(1000f, 500f), Vector3.zero, 0);
		Engine.Step();
		Assert.True(m.showMovePoint && m.showStoredRoute);
		Transform station = Ship(Thing.HullShapes.MilitaryOutpost, 0f);
		core.orders.SetTarget(station.gameObject);
		Engine.Step();
		Assert.True(m.showAttack && !m.showMovePoint);
		float span = Vector3.Distance(cruiser.position, station.position);
		Assert.All(m.attackLine.points, p => Assert.Equal(span, Vector3.Distance(cruiser.position, p) + Vector3.Distance(p, station.position), 0.01f));
	}

	[Fact]
	public void HoveringAHookedButtonShowsItsTooltipAtTheMouseAndLeavingHidesIt()
	{
		// The menu's fader covers the screen until the mission fades it in (2.75 s).
		Begin(2.8f);
		CoreUX.TooltipUI tip = Core.instance.ux.tooltipUI;
		CanvasGroup cg = tip.rt.GetComponent<CanvasGroup>();
		// This point is 60 from the right edge and 40 up, over the battle grid button. The tooltip
		// shows at full alpha with that title, at the height for a description only, and follows
		// the mouse. Setting shortcut1 on the first tooltip shows G within a second and grows the
		// box to the shortcut height. Off the button the alpha is 0, and with the UITooltipHook
		// disabled, hovering no longer shows it.
		Vector3 button = new Vector3(Screen.width - 60f, 40f);
		Mouse(button);
		Assert.Equal(1f, cg.alpha);
		Assert.Equal("Battle grid", tip.title.text);
		Assert.Equal(tip.heightDescriptionOnly, tip.rt.sizeDelta.y);
		Mouse(button + new Vector3(20f, 5f));
		Near(button + new Vector3(20f, 5f), tip.rt.position);
		Core.instance.ux.tooltips[0].shortcut1 = "G";
		Engine.Run(1f);
		Assert.Equal("G", tip.shortcut1.text);
		Assert.Equal(tip.heightShortcut1, tip.rt.sizeDelta.y);
		Mouse(new Vector3(640f, 360f));
		Assert.Equal(0f, cg.alpha);
		Object.FindObjectOfType<UITooltipHook>().enabled = false;
		Mouse(button);
		Assert.Equal(0f, cg.alpha);
	}

	[Fact]
	public void AnAlertGrowsThenFadesAndHides()
	{
		Begin(1.6f);
		Thing ship = Object.FindObjectsOfType(typeof(Thing)).Cast<Thing>().First(t => t.tacticalAlertIcon != null);
		UIAlert alert = ship.tacticalAlertIcon;
		RectTransform rt = alert.GetComponent<RectTransform>();
		Vector2 size = rt.sizeDelta;
		// Type Yes hides the image. Move shows the Move sprite and grows to stretchBounds within 1
		// s. By 2.05 s it has faded to 0, hidden its image and returned to its first size.
		ship.uiAlert(UIAlert.AlertType.Yes);
		Engine.Step();
		Assert.False(alert.image.enabled);
		ship.uiAlert(UIAlert.AlertType.Move);
		Engine.Step();
		Assert.True(alert.image.enabled);
		Assert.Equal(alert.Move, alert.image.sprite);
		Engine.Run(1f);
		Near(alert.stretchBounds, rt.sizeDelta);
		Engine.Run(1.05f);
		Assert.Equal(0f, alert.GetComponent<CanvasGroup>().alpha, 2);
		Assert.False(alert.image.enabled);
		Assert.Equal(size, rt.sizeDelta);
	}

	[Fact]
	public void FadersFadeAndSlidePanelsAndHideThemAfterTheirTimer()
	{
		Begin(0.1f);
		CoreCarrier carrier = Core.instance.carrier;
		CanvasGroup window = carrier.fader.GetComponent<CanvasGroup>();
		// The carrier window fades fully in within 0.6 s and fully out within 0.35 s.
		carrier.openWindow();
		Engine.Run(0.6f);
		Assert.Equal(1f, window.alpha);
		carrier.closeWindow();
		Engine.Run(0.35f);
		Assert.Equal(0f, window.alpha);

		// Nothing in the scene slides: a panel of one's own.
		GameObject go = new GameObject("Panel", typeof(RectTransform), typeof(CanvasGroup), typeof(UIFader));
		go.transform.SetParent(GameObject.Find("GameUI").transform, false);
		RectTransform panel = (RectTransform)go.transform;
		UIFader fader = go.GetComponent<UIFader>();
		// The start position and shown are both (100,100). Set hidden at once, visible_move still
		// reads false a second later. Set true, the panel reaches shown exactly within 1.5 s; set
		// false, it slides to near hidden within 3.1 s.
		fader.shown = panel.anchoredPosition = new Vector2(100f, 100f);
		fader.hidden = new Vector2(100f, -100f);
		Engine.Step();
		fader.visible_move = false;
		Engine.Run(1f);
		Assert.False(fader.visible_move);
		fader.visible_move = true;
		Engine.Run(1.5f);
		Assert.Equal(fader.shown, panel.anchoredPosition);
		fader.visible_move = false;
		Engine.Run(3.1f);
		Near(fader.hidden, panel.anchoredPosition);
	}

	[Fact]
	public void AFaderHiddenWhileItFadesInEndsHidden()
	{
		// In the menu no ship has told HOTween to let a new tween take a member over from an older one.
		GameScene.Start(0);
		GameObject go = new GameObject("Panel", typeof(RectTransform), typeof(CanvasGroup), typeof(UIFader));
		go.transform.SetParent(GameObject.Find("MessageCanvas").transform, false);
		CanvasGroup panel = go.GetComponent<CanvasGroup>();
		panel.alpha = 0f;
		UIFader fader = go.GetComponent<UIFader>();
		Engine.Step();
		// After fading in for 0.1 s and then being hidden, the panel is back at alpha 0 within 0.7
		// s with visible_fade false, so the later hide wins.
		fader.visible_fade = true;
		Engine.Run(0.1f);
		fader.visible_fade = false;
		Engine.Run(0.7f);
		Assert.Equal(0f, panel.alpha);
		Assert.False(fader.visible_fade);
	}

	[Fact]
	public void WindowsAndTheMessageBoxMoveWithADrag()
	{
		GameScene.Start(0);
		RectTransform window = (RectTransform)new GameObject("Window", typeof(RectTransform), typeof(UnityEngine.UI.Image), typeof(UIWindowBase)).transform;
		window.SetParent(GameObject.Find("MessageCanvas").transform, false);
		// With both anchors at the canvas's bottom left, the window starts at (200,600); five drag
		// steps of (10,-4) move it by (50,-20) to (250,580).
		window.anchorMin = window.anchorMax = Vector2.zero;
		window.sizeDelta = new Vector2(200f, 100f);
		window.anchoredPosition = new Vector2(200f, 600f);
		Engine.Step();
		Drag(new Vector3(200f, 600f), new Vector3(10f, -4f));
		Near(new Vector3(250f, 580f), window.position);

		// START shows the alpha message.
		Drag(new Vector3(640f, 305f), Vector3.zero, 0);
		Engine.Run(0.8f);
		Transform box = Object.FindObjectOfType<AACoreMenu>().alphaMessage.transform;
		Vector3 at = box.position;
		Drag(at + new Vector3(0f, 60f), new Vector3(-10f, 10f));
		Near(at + new Vector3(-50f, 50f), box.position);
	}
}
