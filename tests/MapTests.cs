/*
 * Drives the astrometrics map in scene 1 and checks what it builds. That covers flotillas made
 * from fleet configs, with icons, hot-bar buttons and pack rows, then repacking as ships die,
 * planets with grids and jump lanes, installations, StationGen, and asteroid fields. Begin must
 * run first in every test: it starts the scene, centres the pointer and caches Core and AACore in
 * static fields that all tests share. Click drives the mouse, Wing reads a live wing's ships as
 * Thing records through core.things, and Kill deals damage far above any hull here. Timing
 * assertions rest on Engine.Run advancing game time by the stated seconds.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Jobs 3 to 6, the astrometrics map: fleets and flotillas, planets with their grids and lanes, stations, asteroid
// fields.
public class MapTests
{
	/// <summary>
	/// Set again by every Begin, so a test always sees the components of the scene it just started.
	/// </summary>
	static Core core;
	static AACore aacore;

	static void Begin()
	{
		GameScene.Start(1);
		// A centred pointer keeps the camera from scrolling during the test, as in
		// MenuMissionTests.Begin.
		Input.SetMousePosition(new Vector3(Screen.width / 2f, Screen.height / 2f));
		core = GameObject.Find("_CoreScripts").GetComponent<Core>();
		aacore = GameObject.Find("_AACore").GetComponent<AACore>();
	}

	// Over it, press, release (following it if it moves).
	static void Click(GameObject go)
	{
		for (int i = 0; i < 3; i++) {
			Input.SetMousePosition(go.transform.position);
			// i == 1 gives the pattern up, down, up, so the UI sees a press on the second step and
			// a release on the third.
			Input.SetMouseButton(0, i == 1);
			Engine.Step();
		}
	}

	static List<Thing> Wing(AAFlotilla f, int i)
	{
		// shipReal is the live ship behind each wing slot, so the list follows the wing's current
		// order and membership.
		return f.flotillaWingsLive[i].wing.Select(s => core.things[s.shipReal.gameObject]).ToList();
	}

	static void Kill(Thing t)
	{
		// 1e6 for both damage amounts dwarfs the largest hull tested (1500), so one call destroys
		// any ship here.
		t.mechanics.takeDamage(1e6f, 1e6f, t.transform.position);
	}

	/// <summary>
	/// An inclusive box test with half-extents per axis: for example, p = (60, 10, -70) against a
	/// zero centre with limits 70, 15, 70 passes.
	/// </summary>
	static bool Within(Vector3 p, Vector3 centre, float x, float y, float z)
	{
		Vector3 d = p - centre;
		return Mathf.Abs(d.x) <= x && Mathf.Abs(d.y) <= y && Mathf.Abs(d.z) <= z;
	}

	[Fact]
	public void FleetConfigsBecomeFlotillasWithIconsButtonsAndRowsAndAClickSelectsOne()
	{
		Begin();
		// 2.2 s is enough for the fleet configs to become flotillas and hot-bar buttons.
		Engine.Run(2.2f);
		AAPlayer player = aacore.GetComponent<AAPlayer>();
		AAFlotilla alpha = player.UIIcons[0].script.flotilla, beta = player.UIIcons[1].script.flotilla;
		// The planet's orbiting list keeps the same order as hot-bar buttons 0 and 1.
		Assert.Equal(new[] { alpha, beta }, aacore.TARGET_PLANET.orbitingFlotillas);
		Assert.Equal(new[] { "α", "β" }, new[] { alpha.flotillaSymbol, beta.flotillaSymbol });

		// Alpha: a cruiser leading two frigates, and a wing of two frigates following it; stats from ships.csv.
		List<Thing> w0 = Wing(alpha, 0), w1 = Wing(alpha, 1);
		Assert.Equal(Thing.HullShapes.CruiserLight1, w0[0].hullShape);
		Assert.Equal(1500, w0[0].shipAttributes.maxHull);
		Assert.True(w0[0].isWingLeader && w1[0].isWingLeader && !w0[1].isWingLeader);
		Assert.Equal(new[] { w0[1].gameObject, w0[2].gameObject }, w0[0].formation.wing);
		Assert.Equal(w1[0].gameObject, w1[1].formation.wingLeader);
		// Wing 1's leader follows wing 0's cruiser as the flotilla leader.
		Assert.Equal(w0[0].gameObject, w1[0].formation.flotillaLeader);

		// Its icon 45 pixels above it with its symbol; a pack row per wing.
		Vector3 sp = Camera.main.WorldToScreenPoint(alpha.transform.position);
		// The icon sits 45 screen pixels above the flotilla's projected position, within 3 pixels.
		Assert.True(Vector2.Distance(sp + new Vector3(0f, 45f), alpha.icon_instance.ctransform.position) < 3f);
		Assert.Equal("α", alpha.icon_instance.script.fiText.text);
		UIPack row = alpha.flotillaWingsLive[1].WICScript;
		Assert.Equal(core.packGrid.transform, row.transform.parent);
		Assert.Equal(w1[0].gameObject, row.ship);
		// Each ship icon is parented under its pack row's wingGridGO, and the row itself sits
		// under core.packGrid.
		Assert.Equal(row.wingGridGO.transform, alpha.flotillaWingsLive[1].wing[1].shipIcon.transform.parent);

		// Once the mission has faded the screen in: the hot-bar button selects its flotilla, the icon too (its
		// wing leaders); a free button selects nothing.
		Engine.Run(0.6f);
		Click(player.UIIcons[1].UIIcons.gameObject);
		Assert.Equal(beta, aacore.shipTargetScript);
		Assert.Equal(Wing(beta, 0)[0].gameObject, core.orders.selectedShip);
		Click(alpha.icon_instance.go);
		Assert.Equal(alpha, aacore.shipTargetScript);
		Assert.Equal(w0[0].gameObject, core.orders.selectedShip);
		// The panel ship is the first wing's leader, and selectedShips holds only the other wing
		// leaders.
		Assert.Equal(new[] { w1[0].gameObject }, core.orders.selectedShips);
		// Button 2 has no flotilla, so the click leaves alpha as the target.
		Click(player.UIIcons[2].UIIcons.gameObject);
		Assert.Equal(alpha, aacore.shipTargetScript);
	}

	[Fact]
	public void LosingShipsRepacksTheWingAndTheLastRemovesTheFlotillaAndFreesItsButton()
	{
		Begin();
		Engine.Run(2.2f);
		UIFlotilla button = aacore.GetComponent<AAPlayer>().UIIcons[0].script;
		AAFlotilla alpha = button.flotilla;
		List<Thing> w0 = Wing(alpha, 0);
		Kill(w0[1]);
		Engine.Run(0.2f);
		// Killing the middle frigate leaves the leader with only the last frigate in its wing, 0.2
		// s later.
		Assert.Equal(new[] { w0[2].gameObject }, w0[0].formation.wing);
		Kill(w0[0]);
		Engine.Run(0.2f);
		Assert.True(w0[2].isWingLeader);
		Assert.Null(w0[2].formation.wingLeader);
		// With the cruiser dead, the remaining frigate leads its wing (it has no wing leader of
		// its own) and becomes the flotilla's leader ship.
		Assert.Equal(w0[2].transform, alpha.flotillaLeader.shipReal);

		foreach (Thing t in Wing(alpha, 0).Concat(Wing(alpha, 1))) Kill(t);
		Engine.Run(0.2f);
		// Unity's bool conversion is false for a destroyed object, so this checks that the
		// flotilla and its icon were destroyed.
		Assert.False(alpha);
		Assert.False(alpha.icon_instance.go);
		Assert.Null(button.flotilla);
		// A freed button drops its flotilla and greys its text.
		Assert.Equal(Color.gray, button.uifText.color);
		Assert.DoesNotContain(alpha, aacore.TARGET_PLANET.getFlotillaList(Mechanics.Factions.Player));
	}

	[Fact]
	public void PlanetsRegisterGetGridsByGravityWellAndLanesShownWithTheBattleGrid()
	{
		Begin();
		// A third planet, of a large well, 250 units from Nova.
		AAPlanet nova = aacore.TARGET_PLANET, moon = GameObject.Find("Nova Moon").GetComponent<AAPlanet>();
		// Built at run time, so registration must also work for planets that were not in the scene
		// at load.
		AAPlanet rock = new GameObject("Rock", typeof(AAPlanet)).GetComponent<AAPlanet>();
		rock.gravityWellSize = AAPlanet.GravityWellSize.Large;
		rock.transform.position = nova.transform.position + new Vector3(250f, 0f, 0f);
		Engine.Run(0.4f);
		// Registration order is scene planets first, then the new one.
		Assert.Equal(new[] { nova.transform, moon.transform, rock.transform }, aacore.planets);
		Assert.Equal(new Vector3(6f, 0f, 6f), nova.aagrid.planetGridGFRG.size);
		Assert.Equal(new Vector2(60f, 60f), moon.aagrid.Mask.rectTransform.sizeDelta);
		// A Large gravity well gives a maxGridDistance of 400.
		Assert.Equal(400f, rock.aagrid.maxGridDistance);
		Assert.Equal(nova.aagrid.planetGridGFRG, core.ux.grid);
		// Jump lanes do not exist yet at 0.4 s; by 1.0 s they do.
		Assert.Empty(nova.jumpLanes);

		Engine.Run(0.6f);
		// Lanes follow the planets' order, skipping Nova itself.
		Assert.Equal(new[] { moon.transform, rock.transform }, nova.jumpLanes.Select(j => j.toPlanet));
		AAPlanet.JumpLane toRock = nova.jumpLanes[1];
		Assert.True(toRock.canJump);
		// Only the Nova-to-Rock lane is jumpable; the Nova and moon lanes are not, in either
		// direction.
		Assert.False(nova.jumpLanes[0].canJump || rock.jumpLanes[0].canJump);
		Assert.False(toRock.vectorLine.active || nova.aagrid.isVisible);

		// The mission shows the battle grid at 2 s; the GRID button hides it.
		Engine.Run(1.8f);
		Vector3 dir = (rock.transform.position - nova.transform.position).normalized;
		Assert.True(toRock.vectorLine.active);
		// The line runs from 800 units out of Nova along the lane direction to 1200 units short of
		// Rock. With Nova at the origin and Rock at (250, 0, 0), that is (800, 0, 0) to (-950, 0,
		// 0).
		Assert.True(Vector3.Distance(nova.transform.position + dir * 800f, toRock.vectorLine.points3[0]) < 0.01f);
		Assert.True(Vector3.Distance(rock.transform.position - dir * 1200f, toRock.vectorLine.points3[1]) < 0.01f);
		// A lane that cannot jump stays hidden even while the battle grid shows.
		Assert.False(nova.jumpLanes[0].vectorLine.active);
		Assert.True(nova.aagrid.isVisible && moon.aagrid.isVisible);
		Click(GameObject.Find("GridButton"));
		// The GRID button hides lanes and grids together, including those of the added planet.
		Assert.False(toRock.vectorLine.active || nova.aagrid.isVisible || rock.aagrid.isVisible);
	}

	[Fact]
	public void StationsSpinOrbitShowTheirIconAndSpawnFlotillasAndStationGenPlacesStations()
	{
		Begin();
		AAPlanet nova = aacore.TARGET_PLANET;
		Transform outpost = GameObject.Find("Stage1Spawn").GetComponent<BBTimedSpawn>().toSpawn;
		AAInstallation station = null, depot = null;
		StationGen gen = null;
		Engine.Build(() => {
			// The icon prefab needs a child named Icon with an Image, which is looked up by name
			// further down to check its colour.
			GameObject icon = new GameObject("StationIcon", typeof(RectTransform), typeof(AAIcon));
			new GameObject("Icon", typeof(RectTransform), typeof(Image)).transform.SetParent(icon.transform, false);
			station = new GameObject("Outpost", typeof(AAInstallation), typeof(AAMiningInstallation)).GetComponent<AAInstallation>();
			// 200 units from Nova along -z, the radius checked after one second of orbit.
			station.transform.position = nova.transform.position + new Vector3(0f, 0f, -200f);
			station.StationIcon = Engine.Prefab(icon);
			station.OrbitPoint = nova.transform;
			station.faction = Mechanics.Factions.TCN;
			station.stationAttributes.rotationSpeed = 20f;
			station.generateNoOfFlotillas = 1;
			// One flotilla from the installation and one from its mining component gives the two
			// TCN flotillas counted below.
			station.GetComponent<AAMiningInstallation>().generateNoOfFlotillas = 1;
			// No orbit point: it only spins.
			depot = new GameObject("Depot", typeof(AAInstallation)).GetComponent<AAInstallation>();
			depot.StationIcon = station.StationIcon;
			depot.stationAttributes.rotationSpeed = 20f;

			gen = new GameObject("Belt", typeof(AsteroidFieldGen), typeof(StationGen)).GetComponent<StationGen>();
			AsteroidFieldGen field = gen.GetComponent<AsteroidFieldGen>();
			field.asteroidField = GameObject.Find("AsteroidField").GetComponent<AsteroidFieldGen>().asteroidField;
			field.xTheatreMax = 100; field.yTheatreMax = 20; field.zTheatreMax = 100;
			field.numberOfFields = 1; field.clustersPerField = 2;
			gen.faction = Mechanics.Factions.TCN;
			// The same outpost prefab serves as both primary and secondary station, and the first
			// ship prefab serves as the weapons platform.
			gen.primaryStations = gen.secondaryStations = new List<Transform> { outpost };
			gen.weaponsPlatforms = new List<Transform> { aacore.shipPrefabs[0].ShipRealPrefab };
			gen.numberOfPrimary = gen.numberOfSecondary = gen.numberOfWeaponsPlats = 1;
		});
		// A single step is enough for StationGen to place everything.
		Engine.Step();
		// StationGen: a station at each cluster of its field, the weapons platform within the field facing out.
		Thing[] placed = Object.FindObjectsOfType<Thing>();
		List<Vector3> clusters = gen.GetComponent<AsteroidFieldGen>().asteroidClusters;
		// Two stations, one per cluster, plus one platform, in the placement order the indices
		// below expect.
		Assert.Equal(3, placed.Length);
		Assert.True(Vector3.Distance(clusters[0], placed[0].transform.position) <= 25f && Vector3.Distance(clusters[1], placed[1].transform.position) <= 25f);
		Assert.True(placed.All(t => t.faction == Mechanics.Factions.TCN && t.shipAttributes.maxHull > 0));
		Thing platform = placed[2];
		// The limits 50, 10, 50 are half of the field's 100, 20, 100 theatre.
		Assert.True(Within(platform.transform.position, gen.transform.position, 50f, 10f, 50f));
		// A positive dot product means the platform's forward points away from the generator's
		// centre.
		Assert.True(Vector3.Dot(platform.transform.forward, platform.transform.position - gen.transform.position) > 0f);

		Vector3 start = station.transform.position - nova.transform.position;
		Engine.Run(1f);
		// 20 degrees a second: its spin and its orbit about the planet.
		Assert.Equal(20f, Quaternion.Angle(Quaternion.identity, station.transform.rotation), 0.5f);
		Vector3 now = station.transform.position - nova.transform.position;
		// Orbiting keeps the 200-unit radius while sweeping 20 degrees in one second at 20 degrees
		// a second.
		Assert.Equal(200f, now.magnitude, 0.01f);
		Assert.Equal(20f, Vector3.Angle(start, now), 0.5f);
		// Without an orbit point the depot never moves from where it was made, yet still spins.
		Assert.Equal(Vector3.zero, depot.transform.position);
		Assert.Equal(20f, Quaternion.Angle(Quaternion.identity, depot.transform.rotation), 0.5f);

		AAIcon icon = GameObject.Find("UIIcons").GetComponentInChildren<AAIcon>();
		Assert.True(Vector2.Distance(Camera.main.WorldToScreenPoint(station.transform.position), icon.transform.position) < 5f);
		// TCN installations are drawn in AACore's friendly colour.
		Assert.Equal((Color)aacore.friendlyColour, icon.transform.Find("Icon").GetComponent<Image>().color);

		// Its flotilla orbits its planet; its mining installation's has it as home.
		List<AAFlotilla> flotillas = Object.FindObjectsOfType<AAFlotilla>().Where(f => f.faction == Mechanics.Factions.TCN).ToList();
		Assert.Equal(2, flotillas.Count);
		Assert.Contains(flotillas.Single(f => f.orbitingPlanet == nova), nova.orbitingFlotillas);
		// The mining installation's flotilla has the station's GameObject as its home; the
		// installation's own flotilla orbits Nova.
		Assert.Equal(station.gameObject, flotillas.Single(f => f.home != null).home);
		Assert.All(flotillas, f => Assert.Equal(3, f.ships.Count));
	}

	[Fact]
	public void AsteroidFieldsAreGeneratedWithinTheirSizesSpacedAndRegistered()
	{
		Begin();
		AsteroidFieldGen field = GameObject.Find("AsteroidField").GetComponent<AsteroidFieldGen>(), spaced = null;
		AAAsteroidFieldGenerator clusters = GameObject.Find("AsteroidClusters").GetComponent<AAAsteroidFieldGenerator>();
		Engine.Build(() => {
			// Four fields of one cluster each (on its field's centre), at least 60 apart.
			spaced = new GameObject("Spaced", typeof(AsteroidFieldGen)).GetComponent<AsteroidFieldGen>();
			spaced.asteroidField = field.asteroidField;
			spaced.xTheatreMax = 200; spaced.zTheatreMax = 200;
			// Four fields of one cluster each within a 200 by 200 theatre; the pairwise check
			// below needs more than 60 units between them.
			spaced.numberOfFields = 4; spaced.clustersPerField = 1; spaced.asteroidsMinimumDistance = 60;
		});
		// 0.1 s lets both the scene field and the new one generate.
		Engine.Run(0.1f);

		Vector3 at = field.transform.position;
		Assert.Equal(2, field.asteroidClusters.Count);
		Assert.All(field.asteroidClusters, c => Assert.True(Within(c, at, 70f, 15f, 70f)));
		Assert.Contains(field, core.asteroidFieldsList);
		Asteroid[] rocks = field.GetComponentsInChildren<Asteroid>();
		// 8 rocks over 2 clusters means four per cluster, named by i / 4: rocks 0-3 in Cluster_0
		// and rocks 4-7 in Cluster_1.
		Assert.Equal(8, rocks.Length);
		Assert.Equal(rocks.Select(r => r.gameObject), core.asteroidList);
		for (int i = 0; i < rocks.Length; i++) {
			Transform cluster = rocks[i].transform.parent;
			Assert.Equal("AsteroidField_0_Cluster_" + (i / 4), cluster.name);
			Assert.True(Within(rocks[i].transform.position, cluster.position, 20f, 5f, 20f));
			// Rocks lie within 20, 5, 20 of their cluster, with a random y scale between 0.45 and
			// 1.65.
			Assert.InRange(rocks[i].transform.localScale.y, 0.45f, 1.65f);
			Assert.Same(rocks[i], core.asteroids[rocks[i].gameObject]);
		}
		for (int i = 0; i < 4; i++)
			for (int j = i + 1; j < 4; j++) Assert.True(Vector3.Distance(spaced.asteroidClusters[i], spaced.asteroidClusters[j]) > 60f);

		Assert.Equal(3, clusters.asteroidClusters.Count);
		// The generator's three clusters lie within 125, 25, 125 of the AsteroidField's position,
		// and one of them is the mine position AACore reports.
		Assert.All(clusters.asteroidClusters, c => Assert.True(Within(c, at, 125f, 25f, 125f)));
		Assert.Contains(aacore.getMinePosition(), clusters.asteroidClusters);
		// Its astrometrics asteroids, four a cluster, on their layer.
		Assert.Equal(12, aacore.asteroids.Count);
		Assert.All(aacore.asteroids, a => Assert.True(a.gameObject.layer == 30 && a.ctransform == a.transform && a.transform.parent == clusters.transform));
	}

	[Fact]
	public void AnAsteroidHitByAMissileDustsAndSoundsOnlyInViewAndOncePerEightSeconds()
	{
		Begin();
		Engine.Run(1f);
		Asteroid rock = core.asteroids[core.asteroidList[0]];
		Transform station = GameObject.Find("_GameController").GetComponent<AAGameController>().Stage1Spawn.SUBJECT;
		F3DAudioController audio = F3DAudioController.instance;
		int hits = 0;
		// Counts each "Hit on asteroid!" log line, so fire can confirm that a hit registered even
		// when no sound plays.
		Application.hostLog = (c, s, t) => { if (c == "Hit on asteroid!") hits++; };
		System.Func<int> dust = () => Object.FindObjectsOfType<ParticleSystem>().Count(p => p.name.StartsWith("AsteroidDustSmall"));
		// Fires a missile (straight on) across the asteroid, put this far ahead of the camera; gives the last sound.
		System.Func<float, string> fire = ahead => {
			hits = 0;
			audio.lastSound = null;
			Transform cam = Camera.main.transform;
			// A negative distance puts the rock behind the camera, where a hit should give neither
			// dust nor sound.
			rock.transform.position = cam.position + cam.forward * ahead;
			// The missile is spawned 6 units to the rock's left and flies toward camera right,
			// straight at 60 units a second with no torque. In 0.4 s it covers 24 units, well past
			// the rock.
			Transform m = PathologicalGames.PoolManager.Pools["Projectiles"].Spawn(core.missileTypes[0].prefab, rock.transform.position - cam.right * 6f, Quaternion.LookRotation(cam.right));
			MissleFire mf = m.GetComponent<MissleFire>();
			mf._target = station;
			mf._velocity = 60f;
			mf._torque = 0f;
			Engine.Run(0.4f);
			Assert.True(hits > 0);
			string sound = audio.lastSound;
			mf.destroyMissile(true);
			return sound;
		};

		Assert.NotEqual("AsteroidHit", fire(-60f));
		Assert.Equal(0, dust());
		Assert.Equal("AsteroidHit", fire(60f));
		Assert.Equal(1, dust());
		// Coarse 0.1 s frames keep the six-second run short.
		Engine.FrameStep = 0.1f;
		Engine.Run(6f);
		Engine.FrameStep = 0.02f;
		// About 0.4 + 6 + 0.4 = 6.8 s after the sounding hit, still inside eight seconds, so this
		// hit is silent and adds no dust.
		Assert.NotEqual("AsteroidHit", fire(60f));
		Assert.Equal(1, dust());
		Engine.Run(2f);
		// 6.8 + 2 = 8.8 s since the first sound; the silent hit did not restart the wait, so this
		// hit sounds and dusts again.
		Assert.Equal("AsteroidHit", fire(60f));
		Assert.Equal(2, dust());

		// DistanceFade: within 500 units of the camera.
		DistanceFade fade = station.gameObject.AddComponent<DistanceFade>();
		// One step lets the new component start before its range is read.
		Engine.Step();
		Camera.main.transform.position = station.position + new Vector3(0f, 0f, -450f);
		Assert.True(fade.withinRangeOfCamera());
		Camera.main.transform.position = station.position + new Vector3(0f, 0f, -550f);
		// 450 units falls inside the 500-unit range and 550 falls outside it.
		Assert.False(fade.withinRangeOfCamera());
	}

	[Fact]
	public void AFlotillaWhoseLeaderDiesIsLedByItsFirstLiveShipAndTheOtherWingLeadersFollowIt()
	{
		Begin();
		Engine.Run(2.2f);
		AAFlotilla alpha = aacore.GetComponent<AAPlayer>().UIIcons[0].script.flotilla;
		List<Thing> w0 = Wing(alpha, 0), w1 = Wing(alpha, 1);
		Kill(w1[0]);
		Engine.Run(0.2f);
		// Losing wing 1's leader leaves its survivor still following the cruiser as flotilla
		// leader.
		Assert.Equal(w0[0].gameObject, w1[1].formation.flotillaLeader);
		Kill(w0[0]);
		Engine.Run(0.2f);
		Assert.Equal(w0[1].transform, alpha.flotillaLeader.shipReal);
		// The flotilla object is reparented under its new leader ship, so it travels with it.
		Assert.Equal(w0[1].transform, alpha.transform.parent);
		Assert.Equal(w0[1].gameObject, w1[1].formation.flotillaLeader);
		Engine.Run(10f);
		// Ten seconds later the flotilla is still active, so the handover holds.
		Assert.True(alpha.gameObject.activeInHierarchy);
	}

	[Fact]
	public void AStationDockedToAndATargetBoxColouredBeforeTheirStartAreSetUpOnce()
	{
		Begin();
		Engine.Run(1.2f);
		AAFlotilla alpha = aacore.GetComponent<AAPlayer>().UIIcons[0].script.flotilla;
		// Baseline counts, so that only the new box's additions are measured.
		int boxes = GameObject.Find("UITargetBoxes").transform.childCount, lines = aacore.linemaker.TLLines.Count;
		alpha.gameObject.AddComponent<AATargetBox>().setNaturalColour(Color.white);
		Engine.Step();
		Assert.Equal(boxes + 1, GameObject.Find("UITargetBoxes").transform.childCount);
		// Colouring a box before its Start still adds exactly one box and three lines after the
		// step, with no second set-up.
		Assert.Equal(lines + 3, aacore.linemaker.TLLines.Count);
		Engine.Build(() => {
			GameObject icon = new GameObject("StationIcon", typeof(RectTransform), typeof(AAIcon));
			new GameObject("Icon", typeof(RectTransform), typeof(Image)).transform.SetParent(icon.transform, false);
			AAInstallation station = new GameObject("Outpost", typeof(AAInstallation)).GetComponent<AAInstallation>();
			station.StationIcon = Engine.Prefab(icon);
			station.OrbitPoint = aacore.TARGET_PLANET.transform;
			station.generateNoOfFlotillas = 1;
			station.Dock(new GameObject("Docked").transform);
		});
		Engine.Step();
		Assert.Single(Object.FindObjectsOfType<AAIcon>());
		// A station docked before its Start still makes just one icon and one non-player flotilla.
		Assert.Single(aacore.TARGET_PLANET.orbitingFlotillas, f => f.faction != Mechanics.Factions.Player);
	}

	[Fact]
	public void AFleetStartingAtARandomPlanetSpawnsAsFarFromItAsItsStartingLocationIsFromItsStartingPlanet()
	{
		Begin();
		AAPlayer player = aacore.GetComponent<AAPlayer>();
		player.randomStartLocation = true;
		player.StartingPlanet = GameObject.Find("Nova Moon").transform;
		// Taken before the run starts, from the configured starting location and planet.
		Vector3 offset = player.StartingLocation.position - player.StartingPlanet.position;
		Engine.Run(1.1f);
		AAFlotilla[] flotillas = player.UIIcons.Take(2).Select(i => i.script.flotilla).ToArray();
		// At least one flotilla orbits a planet other than the configured moon.
		Assert.Contains(flotillas, f => f.orbitingPlanet.name != "Nova Moon");
		for (int i = 0; i < 2; i++)
			Assert.Equal(offset + new Vector3(0f, 15f * i, 0f), flotillas[i].transform.position - flotillas[i].orbitingPlanet.transform.position);
	}
}
