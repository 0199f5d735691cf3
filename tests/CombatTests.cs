using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using F = Mechanics.Factions;

// Jobs 8-10: ship set-up, AI and movement, turret combat and damage.
public class CombatTests
{
	static Core core { get { return Core.instance; } }

	static List<Thing> Ships(F faction)
	{
		return core.things.Values.Where(t => t.gameObject.activeInHierarchy && t.faction == faction && !t.mechanics.isDestroyed).ToList();
	}

	static Thing Ship(F faction, Thing.HullShapes shape)
	{
		return Ships(faction).First(t => t.hullShape == shape);
	}

	/// <summary>
	/// The mission's next wave (AAGameController.Tick sends it so) from its first jump point, moved in near the
	/// station and sending its frigate wing (their guns make attack runs), in a new game or the running one;
	/// returns the wave's ships as they enter the system.
	/// </summary>
	static List<Thing> Wave(bool newGame = true)
	{
		if (newGame) {
			GameScene.Start(1);
			Engine.Run(3f);
		}
		AAJumpPoint jp = Object.FindObjectOfType<AAGameController>().spawnPoints[0];
		jp.transform.position = new Vector3(0f, 0f, 150f);
		jp.traffic[0].PossibleFlotillas.RemoveAll(f => f.flotillas[0].wing[0].hullShape != Thing.HullShapes.FrigateLight1);
		jp.setReady();
		jp.generateTraffic();
		Engine.Run(2.2f);
		return Ships(F.AIM);
	}

	[Fact]
	public void AShipIsSetUpWithItsTurretsListsColourIconsAndRechargingEnergy()
	{
		GameScene.Start(1);
		Engine.Run(3f);
		Thing cruiser = Ship(F.Player, Thing.HullShapes.CruiserLight1);
		GameObject go = cruiser.gameObject;
		Assert.Same(cruiser, core.things[go]);
		Assert.Contains(go, core.allShips);
		Assert.Contains(go, core.getFactionList(F.Player));
		Assert.Contains(go, core.getEnemyList(F.AIM));
		Assert.Contains(Ship(F.TCN, Thing.HullShapes.MilitaryOutpost).gameObject, core.factionLists.First(l => l.faction == F.TCN).listStations);

		// Player ships wear TCN's hull and the player's colour; both icons are made on BBCanvas.
		Assert.StartsWith("HullTCN", cruiser.hull.GetComponent<Renderer>().sharedMaterial.name);
		Assert.Equal((Color32)core.playerColour, cruiser.myColour);
		Transform bb = GameObject.Find("BBCanvas").transform;
		Assert.Same(bb.GetChild(0), cruiser._tacticalIcon.transform.parent);
		Assert.Same(bb, cruiser._tacticalAlertIcon.transform.parent);

		// Each mount holds the turret its Targeter names, with that row's stats.
		Assert.Equal(5, cruiser.targeterList.Count);
		foreach (Targeter t in cruiser.targeterList) {
			Transform turret = t.transform.GetChild(0);
			Assert.Equal(t.m_Weapon.ToString(), turret.name);
			Assert.Equal(core.io.weapons[turret.name].maxRange, t.GetComponent<Limiter>().m_maximumRange);
		}
		LaserEffect laser = cruiser.GetComponentsInChildren<LaserEffect>()[0];
		Assert.Equal(14f, laser.sdamage);
		Assert.Equal(3, cruiser.GetComponentsInChildren<PrefabShooter>()[0].burst);
		Assert.Equal(2, cruiser.subsystems.Count);
		Assert.Equal(160f, cruiser.mechanics.weaponsRange);
		// MP: the hull's 300, two lasers at 40, flak and two cannons at 20, one pod on a Large hull 200.
		Assert.Equal(300 + 80 + 20 + 40 + 200, cruiser.shipAttributes.MP);

		// Energy comes back at a 250th of the maximum a second, up to the maximum; the HP bar follows.
		ObjectAttributes a = cruiser.shipAttributes;
		a.curEnergy = 100f;
		a.curShield = 400f;
		Engine.Run(1f);
		Assert.Equal(102f, a.curEnergy);
		Assert.Equal((400f + 1500f) / 2300f, cruiser.targetbox.ebHPimageFill.fillAmount, 3);
		a.curEnergy = 499f;
		Engine.Run(2f);
		Assert.Equal(500f, a.curEnergy);
	}

	[Fact]
	public void ChangingFactionMovesAShipBetweenTheListsAndAMissingMaterialIsLogged()
	{
		GameScene.Start(1);
		Engine.Run(3f);
		Thing frigate = Ship(F.Player, Thing.HullShapes.FrigateLight1);
		GameObject go = frigate.gameObject;
		frigate.setFaction(F.AIM);
		Assert.DoesNotContain(go, core.getFactionList(F.Player));
		Assert.Contains(go, core.getFactionList(F.AIM));
		Assert.Contains(go, core.getEnemyList(F.Player));
		Assert.DoesNotContain(go, core.getEnemyList(F.AIM));
		Assert.Single(core.getEnemyList(F.TCN), go);
		Assert.Equal((Color32)core.enemyColour, frigate.myColour);
		Assert.StartsWith("HullAIM", frigate.hull.GetComponent<Renderer>().sharedMaterial.name);

		var errors = new List<string>();
		Application.hostLog = (c, s, t) => { if (t == LogType.Error) errors.Add(c); };
		frigate.setFaction(F.NA);
		Assert.Contains(errors, e => e.Contains("no material set for NA"));
		Assert.Null(frigate.hull.GetComponent<Renderer>().sharedMaterial);
	}

	[Fact]
	public void AWaveAttacksTheNearestEnemyWithItsWingInFormation()
	{
		List<Thing> wave = Wave();
		Thing leader = wave.First(t => t.formation.position == Formation.Position.Wingleader);
		List<Thing> wingmen = wave.Where(t => t.formation.wingLeader == leader.gameObject).ToList();
		Assert.Equal(wave.Count - 1, wingmen.Count);
		Engine.Run(1f);

		GameObject nearest = core.getEnemyList(F.AIM).OrderBy(g => Vector3.Distance(g.transform.position, leader.transform.position)).First();
		Assert.Same(nearest, leader.movement.currentTarget);
		float toWaypoint = leader.movement.distanceToMovePoint;
		Engine.Run(5f);
		// It closes in on a waypoint within its weapons' reach of the target, its wingmen in their places.
		Assert.True(leader.movement.distanceToMovePoint < toWaypoint / 2f);
		Assert.True(Vector3.Distance(leader.movement.currentWaypoint, nearest.transform.position) <= leader.mechanics.weaponsRange);
		List<Vector3> slots = leader.formation.createWingPositions();
		for (int i = 0; i < wingmen.Count; i++) {
			Assert.True(wingmen[i].movement.isFollowingWL);
			Assert.True(Vector3.Distance(wingmen[i].transform.position, slots[i]) < 15f);
		}
		// At the waypoint its guns are ready: it makes a run at the target.
		float runStart = -1f, runClosest = float.MaxValue;
		for (int f = 0; f < 250 && (runStart < 0f || leader.movement.shipState == Move.ShipState.AttackRun); f++) {
			Engine.Step();
			if (leader.movement.shipState != Move.ShipState.AttackRun) continue;
			float d = Vector3.Distance(leader.transform.position, nearest.transform.position);
			if (runStart < 0f) runStart = d;
			runClosest = Mathf.Min(runClosest, d);
		}
		Assert.True(runStart > 0f && runClosest < runStart - 10f);

		// Its leader lost, the next ship leads the wing and the flotilla: it follows no flotilla leader, itself least.
		leader.mechanics.takeDamage(1e6f, 1e6f, leader.transform.position);
		Thing next = wingmen.Single(t => t.isWingLeader);
		Assert.Same(next.transform, next.flotilla.flotillaLeader.shipReal);
		Assert.False(next.movement.isFollowingFL);
	}

	[Fact]
	public void AShipBackFromThePoolTakesNewOrdersFiresAndRechargesOnceASecond()
	{
		List<Thing> first = Wave();
		foreach (Thing s in first) s.mechanics.takeDamage(1e6f, 1e6f, s.transform.position);
		Engine.Run(6f);
		// Back in the pool, they are out of the simulation: no agent drifts on to pull them away when they return.
		Assert.All(first, s => Assert.False(s.agent.inSimulation));
		List<Thing> again = Wave(false);
		Engine.Run(1f);
		// The pool hands the same ships out again: they attack, fire, check their range, recharge as new ones.
		Thing ship = again.First(first.Contains);
		Thing leader = again.First(t => t.formation.position == Formation.Position.Wingleader);
		Assert.True(leader.mechanics.isAttacking());
		Assert.All(again.SelectMany(t => t.GetComponentsInChildren<PrefabShooter>()), p => Assert.True(p.m_autoFire));
		ship.enableTurrets(false);
		Engine.Run(2f);
		Assert.Contains(ship.targeterList, t => t.enabled && t.GetComponent<Aimer>().m_targetObject != null);
		ship.mechanics.controlAllTurrets(false);
		ship.shipAttributes.curEnergy = 100f;
		Engine.Run(2f);
		Assert.Equal(102.4f, ship.shipAttributes.curEnergy, 3);
	}

	[Fact]
	public void AShipWithNoAvailableEnemyOrANonShipTargetEngagesNothingAndGoesOn()
	{
		Wave();
		Thing cruiser = Ship(F.Player, Thing.HullShapes.CruiserLight1);
		GameObject target = cruiser.mechanics.target, moveTarget = cruiser.movement.currentTarget;
		// Every listed enemy docked: the random pick has nothing to land on.
		foreach (GameObject e in cruiser.mechanics.getEnemyShipList()) core.things[e].movement.shipState = Move.ShipState.Docked;
		Assert.True(System.Threading.Tasks.Task.Run(() => cruiser.mechanics.engageTarget()).Wait(5000));
		// An asteroid is no ship to attack.
		Assert.Null(cruiser.mechanics.engageTarget(core.asteroidList[0]));
		Assert.Same(target, cruiser.mechanics.target);
		Assert.Same(moveTarget, cruiser.movement.currentTarget);
	}

	[Fact]
	public void AShipLookingForALargeTargetTakesTheNearestInItsScanRange()
	{
		Thing raider = Wave().First();
		raider.mechanics.target = null;
		raider.movement.currentTarget = null;
		GameObject outpost = Ship(F.TCN, Thing.HullShapes.MilitaryOutpost).gameObject;
		Assert.Same(outpost, raider.mechanics.autoEngageTarget(true, Thing.HullTypes.Medium));
		Assert.Same(outpost, raider.movement.currentTarget);
		// A flotilla with no live wing left (its last ship dying in this frame) gathers nobody.
		raider.flotilla.flotillaWingsLive.Clear();
		GameObject cruiser = Ship(F.Player, Thing.HullShapes.CruiserLight1).gameObject;
		Assert.Same(cruiser, raider.mechanics.engageTarget(cruiser));
	}

	[Fact]
	public void ShipsSentThroughEachOtherTurnBankAndPassWithoutOverlapping()
	{
		GameScene.Start(1);
		Engine.Run(3f);
		Thing a = Ships(F.Player).First(t => t.formation.flotillaLeader != null);
		Thing b = core.things[a.formation.wing[0]];
		Vector3 pa = a.transform.position, pb = b.transform.position;
		b.movement.isFollowingWL = false;
		a.movement.movePoint = pb;
		a.movement.shipState = Move.ShipState.Moving;
		b.movement.movePoint = pa;
		b.movement.shipState = Move.ShipState.Moving;
		// The agents keep apart; the ships follow their agents.
		float closest = float.MaxValue, roll = 0f;
		for (int f = 0; f < 300; f++) {
			Engine.Step();
			closest = Mathf.Min(closest, Vector3.Distance(a.agent.getPosition(), b.agent.getPosition()));
			roll = Mathf.Max(roll, Mathf.Abs(Mathf.DeltaAngle(0f, a.transform.eulerAngles.z)));
		}
		Assert.True(closest > 0.9f * (a.agent.radius + b.agent.radius));
		Assert.True(roll > 0.5f);
		Assert.True(Vector3.Distance(a.transform.position, pb) < 8f && Vector3.Distance(b.transform.position, pa) < 8f);
	}

	[Fact]
	public void EnteringShipsTakeOrdersByTheirPlaceAndEachOrderChangeGivesTheNext()
	{
		GameScene.Start(1);
		Engine.Run(13.6f);
		// The carrier's mining wing leader entered the system on launching: it mines, each order change a new point.
		AsteroidFieldGen field = core.asteroidFieldsList[0];
		List<Thing> miners = Ships(F.Player).Where(t => t.hullShape == Thing.HullShapes.FrigateSupport1).ToList();
		Thing minerLead = miners.First(t => t.formation.position == Formation.Position.Wingleader);
		Assert.Equal(Move.ShipState.Mining, minerLead.movement.shipState);
		Vector3 mp = minerLead.movement.movePoint;
		core.ai.OrderChange(minerLead.gameObject);
		Assert.NotEqual(mp, minerLead.movement.movePoint);
		Assert.True(Vector3.Distance(minerLead.movement.movePoint, field.transform.position) <= field.xTheatreMax);

		// Behind a flotilla leader: follow it; behind an available wing leader: follow that.
		Thing cruiser = Ship(F.Player, Thing.HullShapes.CruiserLight1);
		Thing wing2 = Ships(F.Player).First(t => t.formation.flotillaLeader == cruiser.gameObject);
		wing2.mechanics.mentality = Mechanics.Mentality.Attack;
		core.ai.EnteredSystem(wing2.gameObject);
		Assert.True(wing2.movement.isFollowingFL);
		Assert.True(wing2.movement.autoAttack);
		Thing wingman = core.things[cruiser.formation.wing[0]];
		core.ai.EnteredSystem(wingman.gameObject);
		Assert.Equal(Move.ShipState.Moving, wingman.movement.shipState);
		Assert.True(wingman.movement.isFollowingWL);

		// Not set to mine, behind a leader that cannot lead: guard the home carrier, each order change a new
		// waypoint by it.
		Thing carrier = Ship(F.Player, Thing.HullShapes.CapitalCarrier);
		Thing miner = miners.First(t => t != minerLead);
		miner.abilities.activeAbility = Abilities.AbilitiesList.None;
		minerLead.movement.shipState = Move.ShipState.Launching;
		core.ai.EnteredSystem(miner.gameObject);
		Assert.Equal(Move.ShipState.Guarding, miner.movement.shipState);
		Assert.Same(carrier.gameObject, miner.movement.currentTarget);
		Vector3 wp = miner.movement.currentWaypoint;
		core.ai.OrderChange(miner.gameObject);
		Assert.NotEqual(wp, miner.movement.currentWaypoint);
		Assert.True(Vector3.Distance(miner.movement.currentWaypoint, carrier.transform.position) <= miner.mechanics.weaponsRange);

		// A lost target: an attacker with no home carrier stops.
		wingman.movement.currentTarget = carrier.gameObject;
		wingman.movement.shipState = Move.ShipState.Attacking;
		core.ai.TargetDestroyed(wingman.gameObject);
		Assert.Null(wingman.movement.currentTarget);
		Assert.Equal(Move.ShipState.None, wingman.movement.shipState);
	}

	[Fact]
	public void TurretsOnBothSidesTakeTargetsInRangeAndHitShieldsFirst()
	{
		List<Thing> wave = Wave();
		Thing station = Ship(F.TCN, Thing.HullShapes.MilitaryOutpost);
		bool aimed = false, flak = false, field = false, drained = false;
		for (int f = 0; f < 700 && !(aimed && flak && field && drained); f++) {
			Engine.Step();
			foreach (Targeter t in station.targeterList) {
				Aimer aim = t.GetComponent<Aimer>();
				if (aim.m_targetObject == null || !aim.m_hasAimed) continue;
				Assert.Contains(wave, s => s.gameObject == aim.m_targetObject);
				aimed |= t.GetComponent<Limiter>().ViableTarget(aim.m_targetClosestPoint());
				FlakEffect fl = t.GetComponentInChildren<FlakEffect>();
				flak |= fl != null && fl.flakFire.GetComponent<ParticleSystem>().isPlaying;
			}
			field |= wave.Any(s => s.GetComponent<Forcefield>().Field.activeSelf);
			drained |= wave.Any(s => s.shipAttributes.curEnergy < s.shipAttributes.maxEnergy) && station.shipAttributes.curEnergy < station.shipAttributes.maxEnergy;
		}
		Assert.True(aimed);
		Assert.True(flak);
		Assert.True(field);
		Assert.True(drained);
		ObjectAttributes st = station.shipAttributes;
		Assert.True(st.curShield < st.maxShield);
		Assert.Equal(st.maxHull, st.curHull);
		Assert.Contains(wave, s => s.shipAttributes.curShield < s.shipAttributes.maxShield && s.shipAttributes.curHull == s.shipAttributes.maxHull);
	}

	[Fact]
	public void BeamsLeaveFromTheTurretsExitPointAndFlakPlaysAtTheMuzzleThoughTheAimersWereOffAtFirst()
	{
		GameScene.Start(1);
		Engine.Run(3f);
		var errors = new List<string>();
		Application.hostLog = (c, s, t) => { if (t == LogType.Exception) errors.Add(c); };
		core.turretPrefabs[0].GetComponent<LaserEffect>().m_exitPoints = new[] { new LaserEffect.ExitPoint { firingPoint = new Vector3(0.3f, 0f, 0f) } };
		Thing station = Ship(F.TCN, Thing.HullShapes.MilitaryOutpost);
		Transform prefab = core.flotilla.shipPrefabs.First(s => s.hullShape == Thing.HullShapes.CruiserLight1).ShipRealPrefab;
		Thing cruiser = core.things[core.generateShips(new List<Transform> { prefab }, 1, station.transform.position + new Vector3(0f, 0f, 80f), Quaternion.identity, F.AIM)[0]];
		Aimer[] aimers = cruiser.GetComponentsInChildren<Aimer>();
		foreach (Aimer a in aimers) a.enabled = false;
		Engine.Step();
		foreach (Aimer a in aimers) a.enabled = true;
		cruiser.mechanics.controlAllTurrets(true);
		LaserEffect laser = cruiser.GetComponentInChildren<LaserEffect>();
		FlakEffect flak = cruiser.GetComponentInChildren<FlakEffect>();
		bool beamed = false, flakked = false;
		for (int f = 0; f < 500 && !(beamed && flakked); f++) {
			Engine.Step();
			F3DBeam beam = laser.GetComponentInChildren<F3DBeam>();
			if (beam && !beamed) {
				Assert.Equal(0.3f, Vector3.Distance(beam.transform.position, laser.transform.Find("Body/Barrel").position), 3);
				beamed = true;
			}
			if (flak.flakFire.GetComponent<ParticleSystem>().isPlaying) {
				Assert.Equal(flak.transform.Find("Body/Barrel").position, flak.flakFire.transform.position);
				flakked = true;
			}
		}
		Assert.True(beamed && flakked);
		Assert.Empty(errors);
	}

	[Fact]
	public void ShieldsSoakHitsUntilDownASubsystemTakesItsShareAndEnergyIsNeverEmptied()
	{
		GameScene.Start(1);
		Engine.Run(3f);
		Thing cruiser = Ship(F.Player, Thing.HullShapes.CruiserLight1);
		ObjectAttributes a = cruiser.shipAttributes;
		a.curShield = 10f;
		Assert.False(cruiser.damageShip(5f, 100f));
		Assert.Equal(5f, a.curShield);
		Assert.Equal(1500f, a.curHull);
		cruiser.damageShip(8f, 100f);
		Assert.Equal(-3f, a.curShield);
		Assert.Equal(1400f, a.curHull);
		cruiser.isInvincible = true;
		cruiser.damageShip(50f, 50f);
		Assert.Equal(1400f, a.curHull);
		cruiser.isInvincible = false;

		// A subsystem hit: the ship takes a third (the shield flashes); the turret loses hull only once the
		// shields are down, and when it has none left it stops targeting.
		TurretThing laser = cruiser.turretThings.Values.First(t => t.turretSize == TurretThing.TurretSize.Large);
		GameObject shields = cruiser.GetComponent<Forcefield>().Field;
		a.curShield = 300f;
		a.curHull = 1500f;
		laser.takeDamage(30f, 60f, laser.transform.position);
		Assert.Equal(290f, a.curShield);
		Assert.Equal(250f, laser.curHull);
		Assert.True(shields.activeSelf);
		a.curShield = 0f;
		laser.takeDamage(30f, 60f, laser.transform.position);
		Assert.Equal(1480f, a.curHull);
		Assert.Equal(190f, laser.curHull);
		Assert.True(cruiser.mechanics.shieldsDown);
		Assert.False(shields.activeSelf);
		laser.takeDamage(0f, 200f, laser.transform.position);
		Targeter targeter = laser.transform.parent.GetComponent<Targeter>();
		Assert.False(targeter.isAble);
		Assert.Null(targeter.GetComponent<Aimer>().m_targetObject);

		// A weapon's drain that would empty the ship is refused.
		a.curEnergy = 10f;
		Assert.False(cruiser.drainEnergy(10f));
		Assert.Equal(10f, a.curEnergy);
		Assert.True(cruiser.drainEnergy(4f));
		Assert.Equal(6f, a.curEnergy);
	}

	[Fact]
	public void AGuardWhoseWeaponsReachLessThanItsTargetsRadiusWaitsAtItsEdge()
	{
		GameScene.Start(1);
		Engine.Run(3f);
		Thing frigate = Ship(F.Player, Thing.HullShapes.FrigateLight1), station = Ship(F.TCN, Thing.HullShapes.MilitaryOutpost);
		frigate.mechanics.weaponsRange = station.agent.radius / 2f;
		// Run aside, so that a guard order that never ends fails the test instead of hanging it.
		var guard = System.Threading.Tasks.Task.Run(() => frigate.movement.SetGuard(station.gameObject, Move.ShipState.Guarding));
		Assert.True(guard.Wait(5000));
		Assert.Equal(station.agent.radius, Vector3.Distance(frigate.movement.currentWaypoint, station.transform.position), 3);
	}

	[Fact]
	public void TheSimulatorKeepsTheTimeStepItIsMadeWithAndMovesItsAgentsByIt()
	{
		RVOSimulator sim = new RVOSimulator(0.5f, 10f, 10, 2f, 1f, 5f, Vector3.zero);
		int id = sim.AddAgent(Vector3.zero, 1f, 5f);
		sim.SetAgentPrefVelocity(id, new Vector3(2f, 0f, 0f));
		sim.Tick();
		Assert.Equal(0.5f, sim.GetGlobalTime());
		Assert.Equal(new Vector3(1f, 0f, 0f), sim.GetAgentPosition(id));
	}
}
