/*
 * Runs a hold-the-station mission. Awake arms the first wave and schedules StartGame, which starts
 * a chain of three message boxes. Each box's close callback leads on, from Stage1 to Stage2 to
 * Stage3 and then to Ready. Ready starts a countdown (Tick); at zero it spawns the wave from the
 * selected jump point and hands over to a CheckAvailable poll. Once no generator counts a live
 * flotilla, SetupNextSpawn picks a random jump point and calls Ready again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class AAGameController : MonoBehaviour {
	public UIMessageBox messageBox;
	public int secondsBetweenSpawn;
	public List<AAJumpPoint> spawnPoints;
	public Text secondsCounting;
	private AAJumpPoint selectedSpawnPoint;
	public BBTimedSpawn Stage1Spawn;
	public Image missionBar;
	public Transform Stage1Prop;
	private int seconds;
	private Core bbcore;
	private AACore aacore;
	private int waveCounter;
	private int TimerCountDown = -1;
	private int TimerAvailableCheck = -1;
	void Awake() {
		aacore = GameObject.Find ("_AACore").GetComponent<AACore>();
		bbcore = GameObject.Find("_CoreScripts").GetComponent<Core>();
		// Index 0 and ready=false: the first wave comes from the jump point Stage2 shows the
		// camera, and its countdown waits until the briefing ends in Ready.
		SetupNextSpawn(0,false);
		bbcore.menu.HideGame ();
		FF.Time.AddTimer(2,1,StartGame);
	}
	public void StartGame() {
		Stage1Prop = Stage1Spawn.SUBJECT;
		// EndGame reaches the player only through this MISSION_ACTION entry; nothing in this class
		// calls it directly.
		bbcore.things[Stage1Prop.gameObject].MISSION_ACTION = EndGame;
		bbcore.things[Stage1Prop.gameObject].MISSIONBAR = missionBar;
		bbcore.menu.FadeIn ();
		bbcore.orders.ShowBattleGrid();
		FF.Time.AddTimer(0.5f,1,Stage1);
		secondsCounting.text = "Incoming ETA: HELD";
	}
	public void Stage1() {
		messageBox.show("You are responding to a distress call. \r\n \r\nNova station has suffered a series of devasting attacks over the last week, all of its escorts have been destroyed. The remaining enemy forces are executing hit and run style tactics to test it's remaining defenses.",Stage2,false);
		bbcore.orders.PrepareCameraForMove(Stage1Prop,30,55,true);
	}
	public void Stage2() {
		messageBox.show("The enemies vector of approach will be detected during cooldown periods; a red chevron will mark the direction from which the enemy is coming.\r\n \r\nThe enemy can approach from any one direction at a time.",Stage3,false);
		bbcore.orders.PrepareCameraForMove(spawnPoints[0].transform,90,-185,true);
	}
	public void Stage3() {
		messageBox.show("\r\nMISSION: Hold the station until friendly reinforcements arrive.  \r\n \r\nHINT: Conserve your missile/torpedo ammunition!",Ready,false);
		GameObject g = bbcore.getWLs(Mechanics.Factions.Player)[0].gameObject;
		bbcore.things[g].flotilla.selectFlotilla(true);
		bbcore.orders.PrepareCameraForMove(bbcore.things[g].ctransform,true);
	}
	public void EndGame() {
		messageBox.show("Nova station has been destroyed! \r\n \r\n",BackToMenu,false);
		bbcore.orders.PrepareCameraForMove(Stage1Prop,30,55,true);
		bbcore.camerawork.setEnabled(false);
		bbcore.ux.IGNORE_INPUTS = true;
	}
	public void BackToMenu() {
		bbcore.menu.slideCount = 1;
		bbcore.menu.ChangeSlides();
	}
	public void Ready() {
		bbcore.camerawork.setEnabled(true);
		bbcore.orders.ShowBattleGrid();
		// The id is kept so Tick can remove this timer when the countdown reaches zero; each call
		// starts a fresh countdown.
		TimerCountDown = FF.Time.AddTimer(1,Tick);
	}
	private void SetupNextSpawn(int spawnPointCount = -1, bool ready = true) {
		// waveCounter is bumped here, so Awake's call makes the first wave number 1.
		waveCounter++;
		if (spawnPointCount == -1) {
			selectedSpawnPoint = spawnPoints[Random.Range(0,spawnPoints.Count)];
		} else {
			selectedSpawnPoint = spawnPoints[spawnPointCount];
		}
		selectedSpawnPoint.Arrow.active = true;
		seconds = secondsBetweenSpawn;
		if (ready) {
			Ready();
		}
	}
	private void Tick() {
		// Example: with secondsBetweenSpawn at 30, the first tick shows "Wave 1 Incoming ETA: 29s"
		// and the thirtieth tick spawns the wave.
		seconds--;
		secondsCounting.text = "Wave " + waveCounter + " Incoming ETA: " + seconds + "s";
		if (seconds <= 0) {
			secondsCounting.text = string.Empty;
			F3DAudioController.instance.EnemySpotted();
			selectedSpawnPoint.generateTraffic();
			selectedSpawnPoint.Arrow.active = false;
			FF.Time.RemoveTimer(TimerCountDown);
			TimerAvailableCheck = FF.Time.AddTimer(3,CheckAvailable);
		}
	}
	public void pause() {
		bbcore.ux.pauseTime(true);
	}
	private void CheckAvailable() {
		bool found = false;
		foreach (AAJumpPoint jp in spawnPoints) {
			foreach (AAJumpPoint.TrafficGenerator gen in jp.traffic) {
				if (gen.curNumberOfFlotillas > 0) {
					found = true;
				}
			}
		}
		// The next wave is set up only when every generator on every jump point reports zero
		// flotillas; SetupNextSpawn's Ready starts the new countdown before this poll timer is
		// removed.
		if (!found) {
			SetupNextSpawn();
			FF.Time.RemoveTimer(TimerAvailableCheck);
		}
	}
}
