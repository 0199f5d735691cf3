/*
 * Plays out combat in a started scene and checks fixed guns, missile launchers, and a ship's death
 * or docking. StartGame runs the scene for 3 seconds and stores Core in a static field that Spawn,
 * PlayerShip and Station read, so it must come first in every test. Spawn builds one ship of a
 * given hull and returns its Thing, which may be one handed back from the pool. AttackRun sets up
 * a frigate's run at a cruiser and samples projectiles and bursts each frame. Damage equal to a
 * ship's current shield and hull is used throughout to destroy it at once.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

// Jobs 11-13: fixed forward weapons on attack runs, missile salvos, and the end of a ship (destroyed or docked).
public class WeaponsTests
{
	/// <summary>
	/// Set by StartGame and read by every helper; it holds the Core of the current test's scene.
	/// </summary>
	static Core core;

	static Core StartGame()
	{
		GameScene.Start(1);
		Engine.Run(3f);
		return core = Core.instance;
	}

	static Thing Spawn(Thing.HullShapes shape, Vector3 at, Quaternion rotation, Mechanics.Factions faction)
	{
		// Takes the prefab from the first flotilla entry whose hullShape matches, asks
		// generateShips for one ship, and looks up its object in core.things.
		Transform prefab = core.flotilla.shipPrefabs.First(s => s.hullShape == shape).ShipRealPrefab;
		return core.things[core.generateShips(new List<Transform> { prefab }, 1, at, rotation, faction)[0]];
	}

	static Thing PlayerShip(Thing.HullShapes shape, bool leader)
	{
		// Takes the first Player ship with this hull whose isWingLeader matches, so passing false
		// gives a wingman.
		return core.getFactionList(Mechanics.Factions.Player).Select(g => core.things[g]).First(t => t.hullShape == shape && t.isWingLeader == leader);
	}

	static Thing Station()
	{
		// Takes the first entry in the TCN list as the station.
		return core.things[core.getFactionList(Mechanics.Factions.TCN)[0]];
	}

	/// <summary>
	/// A wingman frigate (it leads no one into the run) makes an attack run at an enemy cruiser spawned ahead of it,
	/// with every turret in the scene silenced so that only its guns deal damage. Returns the most rounds in flight;
	/// mostInBurst is the most shots a barrel fired in one burst.
	/// </summary>
	static int mostInBurst;

	/// <summary>
	/// The target sits 70 units straight ahead. With blocked set, a second enemy frigate sits
	/// halfway, 35 units ahead, in the line of fire. The loop allows at most 250 frames and stops
	/// as soon as the ship leaves AttackRun.
	/// </summary>
	static int AttackRun(out Thing ship, out Thing target, bool blocked)
	{
		StartGame();
		ship = PlayerShip(Thing.HullShapes.FrigateLight1, false);
		Vector3 ahead = ship.ctransform.forward;
		target = Spawn(Thing.HullShapes.CruiserLight1, ship.ctransform.position + ahead * 70f, Quaternion.identity, Mechanics.Factions.AIM);
		if (blocked) Spawn(Thing.HullShapes.FrigateLight1, ship.ctransform.position + ahead * 35f, Quaternion.identity, Mechanics.Factions.AIM);
		// One step registers the spawned ships, so the turret silencing below reaches them too.
		Engine.Step();
		foreach (GameObject s in core.allShips) core.things[s].mechanics.controlAllTurrets(false);
		ship.movement.currentTarget = target.gameObject;
		ship.movement.shipState = Move.ShipState.Attacking;
		// Setting a target and the Attacking state, then calling OrderChange, is what turns the
		// order into an attack run.
		core.ai.OrderChange(ship.gameObject);
		Assert.Equal(Move.ShipState.AttackRun, ship.movement.shipState);
		int rounds = mostInBurst = 0;
		for (int i = 0; i < 250 && ship.movement.shipState == Move.ShipState.AttackRun; i++) {
			Engine.Step();
			// Counts every Projectile in the scene; with all turrets off, they can only come from
			// this ship's barrels.
			rounds = Mathf.Max(rounds, Object.FindObjectsOfType(typeof(Projectile)).Length);
			mostInBurst = Mathf.Max(mostInBurst, ship.fixedweapons.barrels.Max(b => b.burstCounter));
		}
		return rounds;
	}

	/// <summary>
	/// The frigate starts with 300 energy, so ending below 290 means the shots drained more than
	/// 10. The shield damage dealt must be a whole multiple of one shot's s_damage.
	/// </summary>
	[Fact]
	public void AnAttackRunFiresBurstsFromEachBarrelThatDrainEnergyAndHitThenHandsTheShipBackToTheAI()
	{
		Thing ship, target;
		int rounds = AttackRun(out ship, out target, false);
		FixedWeapons guns = ship.fixedweapons;
		Assert.True(rounds > 1);
		Assert.Equal(guns.barrels[0].burst, mostInBurst);
		Assert.All(guns.barrels, b => Assert.True(b.m_lastShot > 3f));
		Assert.True(ship.shipAttributes.curEnergy < 290f);
		float dealt = target.shipAttributes.maxShield - target.shipAttributes.curShield;
		Assert.True(dealt > 0f && dealt % guns.barrels[0].s_damage == 0f);
		// When the run ends, the ship is back in Attacking and its guns are no longer ready.
		Assert.Equal(Move.ShipState.Attacking, ship.movement.shipState);
		Assert.False(guns.readyToFire);
	}

	[Fact]
	public void GunsHoldFireWhenAnotherShipIsInTheLineOfFireYetTheRunStillEnds()
	{
		Thing ship, target;
		// No projectile in any frame, full energy and a full target shield show the guns never
		// fired, yet the run still ended.
		Assert.Equal(0, AttackRun(out ship, out target, true));
		Assert.Equal(ship.shipAttributes.maxEnergy, ship.shipAttributes.curEnergy);
		Assert.Equal(target.shipAttributes.maxShield, target.shipAttributes.curShield);
		Assert.Equal(Move.ShipState.Attacking, ship.movement.shipState);
		Assert.False(ship.fixedweapons.readyToFire);
	}

	/// <summary>
	/// The frigate at (150, 0, 0) with no rotation fires its salvo within 4 seconds. Ammo drops
	/// from 8, the count a launcher that has not fired keeps, to 5, and three missiles are listed
	/// under TCN, the faction they fly at.
	/// </summary>
	[Fact]
	public void AnAIShipFiresASalvoOfHomingMissilesAtTheNearestTargetThenCoolsDown()
	{
		StartGame();
		Thing station = Station();
		// Side on to the station: the missiles leave straight ahead and must turn to it.
		Thing ship = Spawn(Thing.HullShapes.FrigateLight1, new Vector3(150f, 0f, 0f), Quaternion.identity, Mechanics.Factions.AIM);
		MissileLauncher launcher = ship.mlauncherList[0];
		Engine.Run(4f);
		Assert.Equal(station.gameObject, launcher.target);
		Assert.Equal(5, launcher.loadedMissile.ammo);
		Assert.False(launcher.readyToFire);
		Assert.Equal(3, core.getMissiles(Mechanics.Factions.TCN).Count);
		Assert.Empty(core.getMissiles(Mechanics.Factions.Player));
		// The attacker is entered in the TCN entry's listReturn.
		Assert.Contains(ship.gameObject, core.factionLists.First(f => f.faction == Mechanics.Factions.TCN).listReturn);
		float shield = station.shipAttributes.curShield;
		Engine.Run(4f);
		Assert.Empty(core.allMissiles);
		// All three missiles hit, so the shield drops by 3 × sDamage; ammo still at 5 shows there
		// was no second salvo in the next 4 seconds.
		Assert.Equal(shield - 3 * launcher.loadedMissile.missileType.sDamage, station.shipAttributes.curShield);
		Assert.Equal(5, launcher.loadedMissile.ammo);
	}

	[Fact]
	public void LaunchersPassOverHullsTheyCannotHitAndTargetsTooCloseAndADudSetsOffTheMissilesBesideIt()
	{
		StartGame();
		Thing station = Station();
		// This launcher sits 25 units from the station along Z.
		Thing nearStation = Spawn(Thing.HullShapes.FrigateLight1, station.ctransform.position + new Vector3(0f, 0f, 25f), Quaternion.identity, Mechanics.Factions.AIM);
		Thing frigate = PlayerShip(Thing.HullShapes.FrigateLight1, true);
		// Sits 31 units above the player's leading frigate, which is the nearest enemy to launcher
		// b, as checked below.
		Thing overFrigate = Spawn(Thing.HullShapes.FrigateLight1, frigate.ctransform.position + new Vector3(0f, 31f, 0f), Quaternion.identity, Mechanics.Factions.AIM);
		Engine.Step();
		MissileLauncher a = nearStation.mlauncherList[0], b = overFrigate.mlauncherList[0];
		GameObject nearest = core.getEnemyList(Mechanics.Factions.AIM).OrderBy(g => Vector3.Distance(g.transform.position, b.transform.position)).First();
		Assert.Equal(frigate.gameObject, nearest);
		// Neither launcher picks the enemy it sits beside, and whatever it picks has a hull its
		// missile type lists.
		foreach (MissileLauncher ml in new[] { a, b }) {
			GameObject target = ml.getTarget();
			Assert.NotEqual(station.gameObject, target);
			Assert.NotEqual(frigate.gameObject, target);
			Assert.Contains(core.things[target].hullType, ml.loadedMissile.missileType.TargetHullType);
		}

		// Two calls on one ship and one call on the other put three missiles in flight.
		nearStation.launchMissiles();
		nearStation.launchMissiles();
		overFrigate.launchMissiles();
		Engine.Step();
		Assert.Equal(3, core.allMissiles.Count);
		MissleFire dud = core.allMissiles.First(m => m.launcher_script == a);
		MissleFire far = core.allMissiles.First(m => m.launcher_script == b);
		// Calling destroyMissile(false) on one of a's missiles removes the missile beside it as
		// well, leaving only b's.
		dud.destroyMissile(false);
		Assert.Equal(new[] { far }, core.allMissiles);

		// With no ammo left, a launch call adds no missile but still clears readyToFire.
		a.loadedMissile.ammo = 0;
		a.readyToFire = true;
		nearStation.launchMissiles();
		Assert.Equal(1, core.allMissiles.Count);
		Assert.False(a.readyToFire);
	}

	/// <summary>
	/// The frigate 150 units behind is the Player's only enemy. getTarget returns null because the
	/// cruiser's missile type does not list the frigate's hull.
	/// </summary>
	[Fact]
	public void ALauncherPassesOverTheOnlyEnemyWhenItsHullIsNotOneItCanHit()
	{
		StartGame();
		Thing cruiser = PlayerShip(Thing.HullShapes.CruiserLight1, true);
		Thing frigate = Spawn(Thing.HullShapes.FrigateLight1, cruiser.ctransform.position + new Vector3(0f, 0f, -150f), Quaternion.identity, Mechanics.Factions.AIM);
		Engine.Step();
		Assert.Equal(new[] { frigate.gameObject }, core.getEnemyList(Mechanics.Factions.Player));
		Assert.Null(cruiser.mlauncherList[0].getTarget());
	}

	[Fact]
	public void AShipAndItsMissilesBackFromThePoolFireAfresh()
	{
		StartGame();
		Thing ship = Spawn(Thing.HullShapes.FrigateLight1, new Vector3(150f, 0f, 0f), Quaternion.identity, Mechanics.Factions.AIM);
		// Eight seconds let the first salvo fly and end. The ship is then destroyed, and 5 seconds
		// later Spawn returns the same Thing.
		Engine.Run(8f);
		Assert.Empty(core.allMissiles);
		ship.mechanics.takeDamage(ship.shipAttributes.curShield, ship.shipAttributes.curHull, ship.ctransform.position);
		Engine.Run(5f);
		Assert.Same(ship, Spawn(Thing.HullShapes.FrigateLight1, new Vector3(0f, 0f, 150f), Quaternion.identity, Mechanics.Factions.AIM));
		ship.mlauncherList[0].readyToFire = true;
		ship.mechanics.autoLaunchMissiles = true;
		for (int i = 0; i < 250 && core.allMissiles.Count == 0; i++) Engine.Step();
		// The missile measures its flight from its new launch, not its first one.
		Assert.Single(core.allMissiles);
		// Less than 30 units shows that distanceTraveled was reset at the new launch.
		Assert.True(core.allMissiles[0].distanceTraveled < 30f);
	}

	[Fact]
	public void AShipWithNoHullLeftGivesBackItsTurretsRepacksItsWingExplodesDissolvesAndReturnsToThePool()
	{
		StartGame();
		Thing leader = PlayerShip(Thing.HullShapes.CruiserLight1, true);
		List<GameObject> wing = new List<GameObject>(leader.formation.wing);
		AAFlotilla.FlotillaWing fw = leader.flotillaWing;
		Assert.Contains(leader.flotillaShip, fw.wing);
		List<Transform> turrets = new List<Transform>(leader.turretTransforms);
		// The cruiser carries 5 turrets, and all of them must be switched off once it dies.
		Assert.Equal(5, turrets.Count);

		leader.mechanics.takeDamage(leader.shipAttributes.curShield, leader.shipAttributes.curHull, leader.ctransform.position);
		Engine.Step();
		Assert.True(leader.mechanics.isDestroyed);
		Assert.DoesNotContain(leader.gameObject, core.allShips);
		Assert.DoesNotContain(leader.gameObject, leader.flotilla.ships);
		Assert.All(turrets, t => Assert.False(t.gameObject.activeSelf));
		// Compared with == so that a destroyed Unity object counts as null.
		Assert.True(leader._fleetIcon == null);
		// The first wingman becomes leader. Its formation takes the rest of the wing, and it
		// becomes the ship of the wing's WICScript.
		Thing heir = core.things[wing[0]];
		Assert.True(heir.isWingLeader);
		Assert.Equal(wing.Skip(1), heir.formation.wing);
		Assert.Equal(wing[0], fw.WICScript.ship);
		Assert.DoesNotContain(leader.flotillaShip, fw.wing);
		// The new leader flies on: its engines spool up, with one engine sound at a time.
		heir.movement.addMovePoint(heir.ctransform.position);
		heir.movement.addMovePoint(heir.ctransform.position + heir.ctransform.forward * 150f);
		heir.movement.initialiseMovePoint();
		heir.movement.shipState = Move.ShipState.Moving;

		Engine.Run(6.5f);
		// The heir holds a single AudioSource, counting inactive ones, after flying for 6.5
		// seconds.
		Assert.Single(heir.GetComponentsInChildren<AudioSource>(true));
		Assert.False(leader.gameObject.activeSelf);
		List<ParticleSystem> booms = leader.GetComponentsInChildren<ParticleSystem>(true).Where(p => p.name.StartsWith("ShipExplosion")).ToList();
		// Three explosion systems lie within 6 units of the wreck, and every renderer's _BurnOut
		// has reached 1.
		Assert.Equal(3, booms.Count);
		Assert.All(booms, p => Assert.True(Vector3.Distance(p.transform.position, leader.ctransform.position) < 6f));
		Assert.All(leader.meshRenderers, r => Assert.Equal(1f, r.material.GetFloat("_BurnOut")));

		// The pool hands the same ship out again, and it can die again.
		var errors = new List<string>();
		// Any exception logged during the second death is collected and fails the test.
		Application.hostLog = (c, s, t) => { if (t == LogType.Exception) errors.Add(c); };
		Thing again = Spawn(leader.hullShape, new Vector3(0f, 0f, 200f), Quaternion.identity, Mechanics.Factions.AIM);
		// Getting the same instance back shows the pool reused the dead ship.
		Assert.Same(leader, again);
		again.mechanics.takeDamage(again.shipAttributes.curShield, again.shipAttributes.curHull, again.ctransform.position);
		Engine.Run(4f);
		Assert.Empty(errors);
	}

	/// <summary>
	/// The ship is destroyed at 2 seconds, before its salvo. It keeps all 8 missiles, and none fly
	/// in the next 3 seconds.
	/// </summary>
	[Fact]
	public void ADestroyedShipsLaunchersFireNoMore()
	{
		StartGame();
		Thing ship = Spawn(Thing.HullShapes.FrigateLight1, new Vector3(150f, 0f, 0f), Quaternion.identity, Mechanics.Factions.AIM);
		Engine.Run(2f);
		ship.mechanics.takeDamage(ship.shipAttributes.curShield, ship.shipAttributes.curHull, ship.ctransform.position);
		Engine.Run(3f);
		Assert.Equal(8, ship.mlauncherList[0].loadedMissile.ammo);
		Assert.Empty(core.allMissiles);
	}

	[Fact]
	public void DestroyingTheStationRunsTheMissionActionTellsItsAttackersAndClearsTheMissilesAimedAtIt()
	{
		StartGame();
		Thing station = Station();
		// The raider sits 150 units out on Z, turned 180 degrees. By 3.9 seconds plus
		// engageKeyTarget, 3 missiles are aimed at TCN.
		Thing raider = Spawn(Thing.HullShapes.FrigateLight1, new Vector3(0f, 0f, 150f), Quaternion.Euler(0f, 180f, 0f), Mechanics.Factions.AIM);
		Engine.Run(3.9f);
		raider.mechanics.engageKeyTarget();
		Assert.Equal(3, core.getMissiles(Mechanics.Factions.TCN).Count);

		// Right Control and a click on a ship destroy it.
		Input.SetKey(KeyCode.RightControl, true);
		// The click lands on the station's screen position while RightControl is held, and both
		// are released after one step.
		Input.SetMousePosition(Camera.main.WorldToScreenPoint(station.ctransform.position));
		Input.SetMouseButton(0, true);
		Engine.Step();
		Input.SetMouseButton(0, false);
		Input.SetKey(KeyCode.RightControl, false);
		Assert.True(station.mechanics.isDestroyed);
		Assert.Empty(core.allMissiles);
		// The station's attacker loses it as a target, and the missiles aimed at it are gone in
		// the same frame.
		Assert.Null(raider.movement.currentTarget);
		Engine.Run(5f);
		Assert.Contains(GameScene.TextsOnScreen(), t => t.StartsWith("Nova station has been destroyed!"));
	}

	[Fact]
	public void ADockedShipGoesBackToThePoolQuietlyWithItsFlotillaData()
	{
		StartGame();
		Thing ship = PlayerShip(Thing.HullShapes.FrigateLight1, false);
		// Shield damage equal to the shield plus 100 hull damage leaves the ship at maxHull minus
		// 100, and the flotilla record keeps that after docking.
		ship.mechanics.takeDamage(ship.shipAttributes.curShield, 100f, ship.ctransform.position);
		AAFlotilla.FlotillaShip fs = ship.flotillaShip;
		List<Transform> turrets = new List<Transform>(ship.turretTransforms);
		int sounds = F3DAudioController.instance.soundCount;
		bool missionAction = false;
		ship.MISSION_ACTION = () => missionAction = true;
		ship.movement.autoAttack = true;

		// despawnShip returns the ship's FlotillaShip, which stays in the wing with shipReal
		// cleared.
		Assert.Same(fs, ship.mechanics.despawnShip());
		Assert.False(ship.movement.autoAttack);
		Assert.False(ship.gameObject.activeSelf);
		Assert.All(turrets, t => Assert.False(t.gameObject.activeSelf));
		Assert.DoesNotContain(ship.gameObject, core.allShips);
		Assert.Null(fs.shipReal);
		Assert.Contains(fs, ship.flotillaWing.wing);
		Assert.Equal(ship.shipAttributes.maxHull - 100f, fs.shipAttributes.curHull);
		// Docking plays no sound, runs no MISSION_ACTION and, a second later, shows no explosion.
		Assert.Equal(sounds, F3DAudioController.instance.soundCount);
		Assert.False(missionAction);
		Engine.Run(1f);
		Assert.DoesNotContain(ship.GetComponentsInChildren<ParticleSystem>(true), p => p.name.StartsWith("ShipExplosion"));
	}

	[Fact]
	public void TheOrdersPanelsMissileButtonFiresTheSelectedWingsLaunchersAndTheCountGoesDown()
	{
		StartGame();
		Thing cruiser = PlayerShip(Thing.HullShapes.CruiserLight1, true);
		Spawn(Thing.HullShapes.CruiserLight1, cruiser.ctransform.position + new Vector3(0f, 0f, -150f), Quaternion.identity, Mechanics.Factions.AIM);
		Engine.Step();
		UnityEngine.UI.Button button = GameObject.Find("OrdersPanel").transform.Find("MissileButton").GetComponent<UnityEngine.UI.Button>();
		// With nothing selected yet, this click fires nothing.
		button.onClick.Invoke();
		Assert.Empty(core.getMissiles(Mechanics.Factions.AIM));
		core.orders.updatePanel(cruiser.gameObject);
		// After updatePanel selects the cruiser the label reads 46, and one click fires a salvo of
		// 3, bringing it to 43.
		Assert.Equal("MISSILES 46", core.orders.missileStats.text);
		button.onClick.Invoke();
		Assert.Equal(3, core.getMissiles(Mechanics.Factions.AIM).Count);
		Assert.Equal("MISSILES 43", core.orders.missileStats.text);
	}
}
