/*
 * Exercises single scene and effect components, each on a GameObject built through Add, with the
 * shared Engine stepping frames and Input standing in for the mouse. Each test starts with
 * Engine.Reset (or GameScene.Start) so scene state does not carry over between tests. Exceptions
 * hooks Application.hostLog so a test can assert that no script threw while the frames ran.
 * Assertions read the components' public fields and the materials and transforms they drive.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Image = UnityEngine.UI.Image;

// Job 26: the effect and scene components, each put on a GameObject the way Unity users use it.
public class ComponentTests
{
	/// <summary>
	/// Builds a GameObject carrying the companion types in the given order with T appended last, so
	/// the companions already exist when T is added, and returns T.
	/// </summary>
	static T Add<T>(string name, params Type[] with) where T : Component
	{
		return new GameObject(name, with.Append(typeof(T)).ToArray()).GetComponent<T>();
	}

	/// <summary>
	/// Collects each exception's message and stack trace into the returned list as frames run; each
	/// call replaces the previous hook, so only the latest list keeps filling.
	/// </summary>
	static List<string> Exceptions()
	{
		var logged = new List<string>();
		Application.hostLog = (c, s, t) => { if (t == LogType.Exception) logged.Add(c + "\n" + s); };
		return logged;
	}

	[Fact]
	public void TheDemoTurretFollowsTheMouseFiresWhileTheButtonIsDownAndAClickLeavesADecal()
	{
		Engine.Reset();
		Add<F3DRaycast>("Camera", typeof(Camera)).tag = "MainCamera";
		// The wall's box is 1 deep and centred at z 100, so its near face, where the ray lands, is
		// at z 99.5.
		F3DHitDecal decal = Add<F3DHitDecal>("Wall", typeof(BoxCollider));
		decal.GetComponent<BoxCollider>().size = new Vector3(400f, 400f, 1f);
		decal.transform.position = new Vector3(0f, 0f, 100f);
		F3DFXController fx = Add<F3DFXController>("FX");
		F3DTurret turret = Add<F3DTurret>("Turret");
		// The turret sits below and in front of the camera; hub and barrel are children, so
		// turning the hub carries the barrel with it.
		turret.transform.position = new Vector3(0f, -5f, 20f);
		turret.hub = new GameObject("Hub").transform;
		turret.hub.SetParent(turret.transform, false);
		turret.barrel = new GameObject("Barrel").transform;
		turret.barrel.SetParent(turret.hub, false);
		Add<F3DTurretController>("Controller").Turret = turret;

		// Right of the screen's centre: the hub turns right, the barrel up.
		Input.SetMousePosition(new Vector3(960f, 360f, 0f));
		Engine.Run(1f);
		Assert.True(turret.hub.forward.x > 0.5f);
		Assert.Equal(0f, turret.hub.forward.y, 3);
		Assert.True(turret.barrel.forward.y > 0.01f);
		Assert.False(fx.isFiring);

		Input.SetMouseButton(0, true);
		// One left-button frame fires once and leaves one decal, which lands right of centre
		// because the pointer is at x 960.
		Engine.Run(0.1f);
		Assert.True(fx.isFiring);
		Assert.Equal(1, fx.fireCount);
		Assert.Equal(1, decal.hitCount);
		Assert.Equal(99.5f, decal.lastHit.z, 3);
		Assert.True(decal.lastHit.x > 40f && decal.lastHit.w == 1f);
		Input.SetMouseButton(0, false);
		// A single frame after release is enough for firing to stop.
		Engine.Step();
		Assert.False(fx.isFiring);

		// Holding the right button casts every frame.
		Input.SetMouseButton(1, true);
		Engine.Run(0.1f);
		// One hit from the click plus five from the 0.1 s right-button run gives 6, one cast per
		// frame.
		Assert.Equal(6, decal.hitCount);
	}

	[Fact]
	public void ParticleHitsPushRigidbodiesAlongTheParticles()
	{
		Engine.Reset();
		ParticleSystem gun = Add<ParticleSystem>("Shotgun", typeof(F3DShotgun));
		Rigidbody crate = Add<Rigidbody>("Crate", typeof(BoxCollider));
		GameObject rock = new GameObject("Rock", typeof(BoxCollider));
		// Enumerable.Repeat copies the same struct value, so all twenty events carry the same
		// position and a velocity of 30 along z.
		var hits = Enumerable.Repeat(new ParticleSystem.CollisionEvent(Vector3.zero, Vector3.forward * 30f), 20).ToArray();
		gun.Internal_SetCollisionEvents(crate.gameObject, hits);
		gun.Internal_SetCollisionEvents(rock, hits[0]);
		List<string> logged = Exceptions();

		// The frame loop hands the hits to the scripts once: 20 hits (more than the first buffer holds) of force 50
		// for one physics step each; no rigidbody, no push.
		Engine.Run(0.1f);
		Assert.Equal(20f, crate.velocity.z, 3);
		// The events only push along z, so x stays 0.
		Assert.Equal(0f, crate.velocity.x);
		Assert.Empty(logged);
	}

	[Fact]
	public void TheMuzzleShowsItsFramesOnceOnATimerEachTimeItIsEnabled()
	{
		Engine.Reset();
		Texture[] frames = Enumerable.Range(0, 4).Select(i => (Texture)new Texture2D(1, 1)).ToArray();
		F3DMuzzle muzzle = null;
		// The fields are set inside Engine.Build, and the next assertion expects frame 0 to be on
		// the material with no frame run.
		Engine.Build(() => {
			muzzle = Add<F3DMuzzle>("Muzzle", typeof(MeshRenderer));
			muzzle.BeamFrames = frames;
			muzzle.FrameStep = 0.1f;
		});
		// The material is fetched once; later assertions expect the same instance to have its
		// texture swapped.
		Material m = muzzle.renderer.material;
		Assert.Same(frames[0], m.mainTexture);
		// With a step of 0.1 s, 0.15 s is one whole step, so frame 1 is showing.
		Engine.Run(0.15f);
		Assert.Same(frames[1], m.mainTexture);
		// By 0.85 s in total the four frames have run out and the last one stays instead of
		// wrapping around.
		Engine.Run(0.7f);
		Assert.Same(frames[3], m.mainTexture);
		muzzle.gameObject.SetActive(false);
		muzzle.gameObject.SetActive(true);
		// Turning the object off and on again puts frame 0 back at once, with no frame stepped.
		Assert.Same(frames[0], m.mainTexture);
	}

	[Fact]
	public void TheRotatorsAndMoversMoveTheirObjects()
	{
		Engine.Reset();
		Add<BlitHelper>("Camera").tag = "MainCamera";
		List<string> logged = Exceptions();
		Add<F3DRotate>("Light").TimeMult = 1f;
		Transform sun = Add<SunRotate>("Sun").transform;
		Transform sun2 = Add<rotation_sun>("Sun2").transform;
		PanWM_sun pan = Add<PanWM_sun>("Pan");
		pan.range = 0f;
		Transform mover = new GameObject("Mover").transform;
		mover.position = Vector3.up;
		MovementController mc = mover.gameObject.AddComponent<MovementController>();
		mc.moveY = true;
		mc.amplitude = new Vector3(5f, 2f, 5f);
		RotationController rc = Add<RotationController>("Spinner");
		// With X and Z speeds zeroed, only Y turns, reaching 80 degrees after the 2 s run.
		rc.speedX = rc.speedZ = 0f;

		// The pointer at three quarters of the width tilts the sun right (range 0 counts as 0.1).
		Input.SetMousePosition(new Vector3(960f, 360f, 0f));
		Engine.Run(2f);
		// Time.time is read after the run so the expected positions use the same t as the
		// components did.
		float t = Time.time;
		Assert.Equal(new Vector3(Mathf.Sin(t) * 10f, Mathf.Sin(t * 5f), Mathf.Cos(t) * 10f), GameObject.Find("Light").transform.position);
		Assert.Equal(20f, sun.eulerAngles.y, 2);
		Assert.InRange(sun2.eulerAngles.y, 12f, 20f);
		Assert.Equal(0.1f, pan.range);
		Assert.Equal(5f, pan.transform.eulerAngles.y, 2);
		Assert.Equal(0f, Mathf.DeltaAngle(0f, pan.transform.eulerAngles.x), 2);
		// The mover starts at height 1 and moveY alone is set, so it bobs by amplitude 2 on y
		// while x stays 0 even though amplitude.x is 5.
		Assert.Equal(1f + 2f * Mathf.Sin(1.2f * t), mover.position.y, 3);
		Assert.Equal(0f, mover.position.x);
		Assert.Equal(80f, rc.transform.eulerAngles.y, 2);
		Assert.Empty(logged);
	}

	[Fact]
	public void TheGlowingCubeTakesTheInverseOfTheMainCubesColourAndTimedCyclesItsAmount()
	{
		Engine.Reset();
		Add<SENBDLMainCube>("MainCube").glowColor = Color.red;
		Light cube = Add<Light>("Orbiting", typeof(MeshRenderer), typeof(SENBDLGlowingOrbitingCube));
		Timed timed = Add<Timed>("Dissolve", typeof(MeshRenderer));
		timed.m_fDestruktionSpeed = 1f;
		Engine.Run(1f);
		Color c = cube.renderer.material.GetColor("_EmissionColor");
		Assert.Equal(c, cube.color);
		Assert.Equal(c.g, c.b);
		// The emission colour has equal green and blue and a red one tenth of green; the light
		// colour matches it.
		Assert.Equal(0.1f * c.g, c.r, 4);
		Assert.Equal(Vector3.one * 1.5f, cube.transform.localScale);
		// With a speed of 1, _Amount reaches 1 after one second, then 0.6 s later has wrapped back
		// into a low value.
		Assert.Equal(1f, timed.renderer.material.GetFloat("_Amount"), 3);
		Engine.Run(0.6f);
		Assert.InRange(timed.renderer.material.GetFloat("_Amount"), 0.05f, 0.11f);
	}

	[Fact]
	public void TheEnemyManagerHandsOutTargetsFromTheFieldOfTheHull()
	{
		Engine.Reset();
		EnemyManager em = Add<EnemyManager>("Enemies");
		em.transform.position = new Vector3(100f, 0f, 0f);
		em.numberOfNavpoints = 3;
		em.smallFieldWidth = 10;
		em.largeFieldWidth = 1000;
		// Three navpoints per field give three small and three large children, six in all.
		em.CreateFields();
		Assert.Equal(6, em.transform.childCount);
		Assert.All(em.smallTargets, w => Assert.InRange(Vector3.Distance(w.transform.position, em.transform.position), 0f, 10f));

		List<GameObject> large = em.GetTargets(8, Thing.HullTypes.Capital);
		Assert.All(large, w => Assert.Contains(w, em.largeTargets));
		// Consecutive targets handed out are never the same point.
		for (int i = 1; i < large.Count; i++) Assert.NotSame(large[i - 1], large[i]);
		Assert.All(em.GetTargets(8, Thing.HullTypes.Medium), w => Assert.Contains(w, em.smallTargets));

		// A field of one hands out its one point again and again.
		em.largeTargets = new List<GameObject> { em.largeTargets[2] };
		Assert.Equal(Enumerable.Repeat(em.largeTargets[0], 3), em.GetTargets(3, Thing.HullTypes.Tiny));
	}

	[Fact]
	public void TheVirtualButtonIsPressedInsideItsRectAndReleasedOnMouseUp()
	{
		Engine.Reset();
		GameObject go = new GameObject("Fire", typeof(GUITexture));
		// The GUITexture is centred at 0.5 with a size of 0.2, so x 640 lands inside it and x 10
		// lands outside.
		go.transform.position = new Vector3(0.5f, 0.5f, 0f);
		go.transform.localScale = new Vector3(0.2f, 0.2f, 1f);
		go.AddComponent<Button>();

		// Pressed inside, held while dragged out, released on mouse up; a press outside does nothing.
		var pressed = new List<bool>();
		foreach (var (x, down) in new[] { (640f, true), (10f, true), (10f, false), (10f, true) }) {
			Input.SetMousePosition(new Vector3(x, 360f, 0f));
			Input.SetMouseButton(0, down);
			Engine.Step();
			pressed.Add(CrossPlatformInput.GetButton("Fire1"));
		}
		Assert.Equal(new[] { true, true, false, false }, pressed);
	}

	static Image Bar(string name)
	{
		// A UI Image on its own RectTransform, used as a fill bar.
		return Add<Image>(name, typeof(RectTransform));
	}

	[Fact]
	public void ShipAndAbilityBarsShowFractions()
	{
		GameScene.Start(1);
		Engine.Run(2f);
		Core core = Core.instance;
		// A wingman is a player ship whose wing leader is some other ship.
		GameObject wingman = core.getFactionList(Mechanics.Factions.Player).First(s => core.getWingleader(s) != s);
		GameObject leader = core.getWingleader(wingman);
		UIBBShipIcon icon = Add<UIBBShipIcon>("ShipIcon", typeof(RectTransform));
		icon.barHP = Bar("HP");
		icon.barEP = Bar("EP");
		icon.Highlight = Bar("Highlight");
		icon.setupIcon(wingman);
		// 30 of 120 fills a quarter of the HP bar; 60 of 120 fills half the EP bar.
		icon.setHealth(30f, 120f);
		icon.setEnergy(60f, 120f);
		Assert.Equal(0.25f, icon.barHP.fillAmount);
		Assert.Equal(0.5f, icon.barEP.fillAmount);

		// The ability bars fill as fractions (a missing bar is skipped); health goes to the fleet icon.
		UIAbility ability = Add<UIAbility>("Ability", typeof(RectTransform));
		ability.iconScript = core.things[leader].fleetIcon;
		ability.energyBar = icon.barEP;
		// 50 of 200 and 10 of 40 both give 0.25, one on the fleet icon's Bar child and one on the
		// energy bar.
		ability.sethealth(50f, 200f);
		ability.setEnergy(10f, 40f);
		ability.setAbility(1f, 2f);
		Assert.Equal(0.25f, ability.iconScript.transform.Find("Bar").GetComponent<Image>().fillAmount);
		Assert.Equal(0.25f, ability.energyBar.fillAmount);

		// MouseOver finds the hub by name and takes the pointer on the ship quietly.
		List<string> logged = Exceptions();
		leader.AddComponent<MouseOver>();
		// The pointer is placed at the leader's screen position so MouseOver runs on the ship.
		Input.SetMousePosition(Camera.main.WorldToScreenPoint(leader.transform.position));
		Engine.Run(0.1f);
		Assert.DoesNotContain(logged, e => e.Contains("MouseOver"));
	}
}
