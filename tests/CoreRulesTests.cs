/*
 * Checks the rules Core and its helpers keep for timers, packs, faction and enemy lists, missile
 * threats and ship selection. Each test drives the shared test engine and then asserts on Core's
 * own calls. StartGame loads scene 1 and runs three seconds of game time, so that Core.instance
 * and the player's ships exist before a test reads them. The timer test only resets the engine and
 * needs no scene.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The rules of the game's own hub classes that the jobs rest on: timers, packs, faction lists, missile threats, selection.
public class CoreRulesTests
{
	/// <summary>
	/// Three seconds of game time give the scene time to set up Core and spawn the fleets that the
	/// pack, faction and selection tests index into.
	/// </summary>
	static Core StartGame()
	{
		GameScene.Start(1);
		Engine.Run(3f);
		return Core.instance;
	}

	[Fact]
	public void TimersFireTheirCountInGameTimeAndStopWhenRemoved()
	{
		Engine.Reset();
		int thrice = 0, repeating = 0, removed = 0;
		int a = FF.Time.AddTimer(0.1f, 3, () => thrice++);
		int b = FF.Time.AddTimer(0.1f, () => repeating++);
		int c = FF.Time.AddTimer(0.1f, () => removed++);
		// Timer ids are never 0 or -1 and are distinct, so a caller can keep either value as an
		// "unset" marker.
		Assert.DoesNotContain(0, new[] { a, b, c });
		Assert.DoesNotContain(-1, new[] { a, b, c });
		Assert.Equal(3, new HashSet<int> { a, b, c }.Count);
		FF.Time.RemoveTimer(c);
		// Removing an id that was never issued must not throw or disturb the live timers.
		FF.Time.RemoveTimer(12345);
		Engine.Run(1f);
		Assert.Equal(3, thrice);
		// At a 0.1 s interval, one second of game time gives 1 / 0.1 = 10 firings of the repeating
		// timer, while the counted one stops at its 3.
		Assert.Equal(10, repeating);
		Assert.Equal(0, removed);
		// With timeScale at 0, game time stands still, so the repeating timer stays at 10; timers
		// count scaled time, not frames.
		Time.timeScale = 0;
		Engine.Run(1f);
		Assert.Equal(10, repeating);
	}

	[Fact]
	public void APackIsLedByItsFirstShip()
	{
		Core core = StartGame();
		List<GameObject> ships = core.getFactionList(Mechanics.Factions.Player).GetRange(0, 3);
		// The first ship in the list becomes the leader, and the rest become its Formation.wing in
		// list order.
		GameObject leader = core.createPack(ships);
		Assert.Same(ships[0], leader);
		Assert.True(core.things[leader].isWingLeader);
		Assert.Equal(new[] { ships[1], ships[2] }, leader.GetComponent<Formation>().wing);
		Assert.False(core.things[ships[1]].isWingLeader);
		// getWingleader gives the leader for a wingmate and for the leader itself.
		Assert.Same(leader, core.getWingleader(ships[2]));
		Assert.Same(leader, core.getWingleader(leader));
		// An empty list gives no pack and returns null.
		Assert.Null(core.createPack(new List<GameObject>()));
	}

	[Fact]
	public void FactionListsFollowTheEnemiesOfEachFactionAndMissileThreatsTheirTargets()
	{
		Core core = StartGame();
		GameObject player = core.getFactionList(Mechanics.Factions.Player)[0];
		Assert.Contains(Mechanics.Factions.AIM, core.getEnemyListENUM(Mechanics.Factions.Player));
		Assert.DoesNotContain(Mechanics.Factions.Player, core.getEnemyListENUM(Mechanics.Factions.Player));
		Assert.DoesNotContain(player, core.getEnemyList(Mechanics.Factions.Player));
		// Every ship in the player's enemy list belongs to some other faction.
		Assert.All(core.getEnemyList(Mechanics.Factions.Player), s => Assert.NotEqual(Mechanics.Factions.Player, core.things[s].faction));

		GameObject missile = new GameObject("missile");
		Assert.False(core.enemyMissileLaunchDetected(Mechanics.Factions.Player));
		// The first argument is the ship the missile threatens, so the missile is listed under the
		// player's faction and not under AIM's.
		core.addMissile(player, missile);
		Assert.Equal(new[] { missile }, core.getMissiles(Mechanics.Factions.Player));
		Assert.Empty(core.getMissiles(Mechanics.Factions.AIM));
		Assert.True(core.enemyMissileLaunchDetected(Mechanics.Factions.Player));
		// Removing the missile clears the threat, so detection goes back to false.
		core.removeMissile(missile);
		Assert.False(core.enemyMissileLaunchDetected(Mechanics.Factions.Player));
	}

	[Fact]
	public void SelectionKeepsThePanelShipAndCoversWingmates()
	{
		Core core = StartGame();
		ABCoreOrders orders = core.orders;
		List<Transform> leaders = core.getWLs(Mechanics.Factions.Player);
		GameObject first = leaders[0].gameObject, second = leaders[1].gameObject;
		orders.clearSelectedShips();
		orders.addSelectedShip(first);
		orders.addSelectedShip(second);
		Assert.Same(first, orders.selectedShip);
		Assert.True(orders.isSelectedShip(second));
		foreach (GameObject mate in first.GetComponent<Formation>().wing) Assert.True(orders.isSelectedShip(mate));
		orders.removeSelectedShip(first);
		Assert.Same(second, orders.selectedShip);
		Assert.False(orders.isSelectedShip(first));
		orders.clearSelectedShips();
		Assert.Null(orders.selectedShip);
		Assert.False(orders.isSelectedShip(second));
	}
}
