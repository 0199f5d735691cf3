/*
 * Drives one ship's movement as a per-frame state machine. LateUpdate reads shipState and
 * dispatches to a move, guard, attack-run, static-attack, rotate or dock handler. Each handler
 * steers the pathfinding agent through movePoint and setSpeed, or moves the transform directly
 * when the agent is out of simulation. Routes are built with clearMovePoints, addMovePoint and
 * initialiseMovePoint, then advanced a point at a time by destinationReached. Three timer-backed
 * flags (autoAttack, isFollowingFL, isFollowingWL) register 1-second FF.Time timers for
 * UpdateAttack, startMovingWingleader and startMovingMember. Wing leaders push states to wingmen
 * through Core's things lookup, and arrivals hand control back to Core.ai via OrderChange.
 */
using Holoville.HOTween;
using System.Collections.Generic;
using UnityEngine;

public class Move : MonoBehaviour
{
	private Vector3 targetPos;

	/// <summary>
	/// Base arrival threshold. UpdateMove scales it per case: 10x (5 units) for WarpOut, 2x (1
	/// unit) for Docking and 0.6x (0.3 units) for MovingToDock.
	/// </summary>
	private float bufferDistance = 0.5f;

	/// <summary>
	/// Route for the current order. initialiseMovePoint starts at index 1, so index 0 is never
	/// targeted from there.
	/// </summary>
	public List<Vector3> movePoints;

	/// <summary>
	/// Index in movePoints that destinationReached advances from. clearMovePoints resets it to 0.
	/// </summary>
	public int movePointCounter;

	private Quaternion moveRotation;

	public float rotationSpeed;

	public bool isWingMember;

	[HideInInspector]
	public Thing _WL_Thing;

	public GameObject wingLeader;

	public float distanceToMovePoint;

	public GameObject currentTarget;

	public Vector3 currentWaypoint;

	[HideInInspector]
	public Transform playerTransform;

	[HideInInspector]
	public Vector3 launchDirection;

	/// <summary>
	/// Units per second the transform advances in WarpOut. enterWarp tweens it up to 1000 and
	/// dropOutOfWarp tweens it down to 10.
	/// </summary>
	public float warpSpeed = 500f;

	public bool destinyReached;

	private bool isFFL;

	private bool isFWL;

	private Core core;

	private AACore aacore;

	private Thing thing;

	[HideInInspector]
	public Vector3 tempMovePoint;

	[HideInInspector]
	public List<Aimer> heavyTurretsAimer;

	public bool isRotated;

	public ShipState shipState;

	private Transform ctransform;

	private float oldDistance;

	/// <summary>
	/// Each timer ID is -1 while no timer is registered. The matching property getter reports that
	/// test, and the setters use it to register at most one timer.
	/// </summary>
	private int attackTimerID = -1;

	private int fFLTimerID = -1;

	private int fWLTimerID = -1;

	private int WCTimerID = -1;

	/// <summary>
	/// Armed by WarpToMovepoint. UpdateMove consumes it and switches to WarpOut once the ship faces
	/// its movePoint.
	/// </summary>
	public bool warpWhenReady;

	/// <summary>
	/// Destination for Launching, MovingToDock and Docking. RotateToDock replaces it with the
	/// carrier's dock position.
	/// </summary>
	public Transform launchPoint;

	/// <summary>
	/// Remembers a non-carrier guard target so SetPassiveGuard can return to it and SetGuard can
	/// leave its escort list.
	/// </summary>
	public GameObject friendlyGuardTarget;

	public bool slowDown;

	/// <summary>
	/// Shared between UpdateRotationVector and UpdateRotation(Vector3). The latter reads
	/// rotationVector, so the two must run in that order.
	/// </summary>
	protected Vector3 relativePos;

	protected Quaternion rotationVector;

	protected Quaternion rotQ;

	protected float yRot;

	/// <summary>
	/// Yaw from the previous rotation step, used to bank non-capital hulls by how much yaw changed
	/// since then.
	/// </summary>
	protected float lastYRot;

	public Vector3 movePoint
	{
		get
		{
			return this.targetPos;
		}
		// Writing the property, not targetPos, also forwards the target to the agent when one
		// exists. Code that needs the agent to follow must use the setter.
		set
		{
			this.targetPos = value;
			if (!this.thing.agent)
			{
				return;
			}
			this.thing.agent.targetPosition = this.targetPos;
		}
	}

	public bool autoAttack
	{
		get
		{
			return this.attackTimerID != -1;
		}
		// Setting true twice registers only one timer, because the existing ID is checked first.
		// Setting false removes the timer and restores the -1 sentinel.
		set
		{
			if (value)
			{
				if (this.attackTimerID == -1)
				{
					this.attackTimerID = FF.Time.AddTimer(1f, this.UpdateAttack);
				}
			}
			else if (this.attackTimerID != -1)
			{
				FF.Time.RemoveTimer(this.attackTimerID);
				this.attackTimerID = -1;
			}
		}
	}

	public bool isFollowingFL
	{
		get
		{
			return this.fFLTimerID != -1;
		}
		set
		{
			this.isFFL = value;
			if (value)
			{
				if (this.fFLTimerID == -1)
				{
					this.fFLTimerID = FF.Time.AddTimer(1f, this.startMovingWingleader);
				}
			}
			else if (this.fFLTimerID != -1)
			{
				FF.Time.RemoveTimer(this.fFLTimerID);
				this.fFLTimerID = -1;
			}
		}
	}

	public bool isFollowingWL
	{
		get
		{
			return this.fWLTimerID != -1;
		}
		set
		{
			this.isFWL = value;
			if (value)
			{
				if (this.fWLTimerID == -1)
				{
					this.fWLTimerID = FF.Time.AddTimer(1f, this.startMovingMember);
				}
			}
			else if (this.fWLTimerID != -1)
			{
				FF.Time.RemoveTimer(this.fWLTimerID);
				this.fWLTimerID = -1;
			}
		}
	}

	/// <summary>
	/// Caches scene singletons and this ship's components. thing, core and ctransform stay null
	/// until this runs, and nearly every other method dereferences them.
	/// </summary>
	private void Start()
	{
		this.core = GameObject.Find("_CoreScripts").GetComponent<Core>();
		this.aacore = GameObject.Find("_AACore").GetComponent<AACore>();
		this.thing = base.GetComponent<Thing>();
		this.rotationSpeed = base.GetComponent<Thing>().shipAttributes.rotationSpeed;
		this.ctransform = base.transform;
	}

	/// <summary>
	/// Moves the transform, and the agent too when it is in simulation, so both report the same
	/// position.
	/// </summary>
	public void setPosition(Vector3 pos)
	{
		this.thing.ctransform.position = pos;
		if (this.thing.agent && this.thing.agent.inSimulation)
		{
			this.thing.agent.setPosition(pos);
		}
	}

	/// <summary>
	/// Called on each arrival. The route ends when it has two or fewer points or when
	/// movePointCounter equals Count-1. For Count 4, it ends on the arrival after the counter
	/// reaches 3. Otherwise the next point is targeted and the wing is re-moved through movePack.
	/// </summary>
	public void destinationReached()
	{
		this.thing.mechanics.showStoredRoute = false;
		this.thing.mechanics.showMovePoint = false;
		if (this.movePoints.Count <= 2 || this.movePoints.Count - 1 == this.movePointCounter)
		{
			this.thing.mechanics.showStoredRoute = false;
			this.thing.mechanics.travelPathLine.points.Clear();
			this.thing.fx.enginesDown();
			this.clearMovePoints();
			// Idle-icon update applies only to wing leaders not docking and not tied to a home
			// carrier. The icon shows aggressive or passive depending on whether autoAttack's
			// timer is running.
			if (this.thing.wingIconContainer && this.thing.formation.position == Formation.Position.Wingleader && this.shipState != ShipState.RotateToDock && !this.thing.formation.homeCarrier)
			{
				if (this.autoAttack)
				{
					this.thing.wingIconContainer.setIcon(CoreUX.IconTypes.NoneAggressive, false);
				}
				else
				{
					this.thing.wingIconContainer.setIcon(CoreUX.IconTypes.NonePassive, false);
				}
			}
			if (this.thing.wingIconContainer && this.shipState == ShipState.RotateToDock)
			{
				this.thing.wingIconContainer.setIcon(CoreUX.IconTypes.Docked, true);
			}
			// Wingmen take their cue from the leader. An idle leader sends them to Rotating to
			// match its heading, and a Moving leader keeps them Moving. Any other leader state
			// leaves theirs unchanged.
			if (this.thing.formation.position == Formation.Position.Wingman)
			{
				ShipState leaderState = this.core.things[this.thing.formation.wingLeader].movement.shipState;
				if (leaderState != ShipState.None)
				{
					if (leaderState == ShipState.Moving)
					{
						this.shipState = ShipState.Moving;
					}
				}
				else
				{
					this.shipState = ShipState.Rotating;
				}
			}
			else if (this.thing.movement.shipState == ShipState.Moving)
			{
				this.shipState = ShipState.None;
			}
		}
		else
		{
			// The counter is read before it is incremented, so the point targeted is always the
			// one after the current index.
			this.movePoint = this.movePoints[this.movePointCounter + 1];
			this.isRotated = false;
			this.movePointCounter++;
			this.thing.mechanics.drawTravelPathLine();
			this.movePack();
		}
	}

	/// <summary>
	/// Tweens the agent's maxSpeed to zero over 3 seconds, with the state reset to None in the step
	/// callback. A ship already at zero is left untouched.
	/// </summary>
	private void stopShipIfMoving()
	{
		if (this.thing.agent.maxSpeed == 0f)
		{
			return;
		}
		HOTween.To(this.thing.agent, 3f, new TweenParms().Prop("maxSpeed", 0f).OnStepComplete(this.setShipStateNone));
	}

	private void setShipStateNone()
	{
		this.shipState = ShipState.None;
	}

	private void LateUpdate()
	{
		// A destroyed or unset leader reference clears wing membership. UpdateMove's final arrival
		// check relies on this flag.
		if (this.wingLeader == null)
		{
			this.isWingMember = false;
		}
		if (this.thing.ctransform)
		{
			// Recomputed every frame before dispatch, so all handlers read a distance to the
			// movePoint as it stood at frame start.
			this.distanceToMovePoint = Vector3.Distance(this.movePoint, this.thing.ctransform.position);
		}
		// In states where the agent is not steering the ship, the agent is snapped to the
		// transform so the two stay together. Moving, WarpIn, the guard and attack states,
		// MovingToDock, Mining, BombingRun and AttackStatic are excluded.
		if (this.thing && this.thing.agent && this.shipState != ShipState.Moving && this.shipState != ShipState.WarpIn && this.shipState != ShipState.Guarding && this.shipState != ShipState.Attacking && this.shipState != ShipState.AttackRun && this.shipState != ShipState.MovingToDock && this.shipState != ShipState.Mining && this.shipState != ShipState.BombingRun && this.shipState != ShipState.AttackStatic && this.thing.agent.getPosition() != this.thing.ctransform.position)
		{
			this.thing.agent.setPosition(this.thing.ctransform.position);
		}
		// States with no case here (None, Docked, WarpIn, Invisible) do nothing per frame.
		switch (this.shipState)
		{
		case ShipState.Moving:
		case ShipState.Launching:
		case ShipState.MovingToDock:
		case ShipState.Docking:
		case ShipState.BombingRun:
		case ShipState.Mining:
		case ShipState.WarpOut:
			this.UpdateMove();
			break;
		case ShipState.RotateToDock:
			this.RotateToDock();
			break;
		case ShipState.Guarding:
		case ShipState.Attacking:
			this.UpdateGuard();
			break;
		case ShipState.AttackRun:
			this.UpdateAttackRun();
			break;
		case ShipState.Rotating:
			this.RotateToMatchWingleader();
			break;
		case ShipState.AttackStatic:
			this.UpdateAttackStatic();
			break;
		}
	}

	/// <summary>
	/// States in which the ship accepts new orders from UpdateAttack, the wing helpers and the
	/// timer callbacks. Launch, dock, warp, Invisible and Docked states are excluded.
	/// </summary>
	public bool isAvailable()
	{
		return this.shipState == ShipState.None || this.shipState == ShipState.Guarding || this.shipState == ShipState.Attacking || this.shipState == ShipState.AttackRun || this.shipState == ShipState.AttackStatic || this.shipState == ShipState.Moving || this.shipState == ShipState.BombingRun || this.shipState == ShipState.Mining || this.shipState == ShipState.Rotating;
	}

	/// <summary>
	/// Same as isAvailable but also allows Launching and Docking.
	/// </summary>
	public bool isIconAvailable()
	{
		return this.shipState == ShipState.None || this.shipState == ShipState.Launching || this.shipState == ShipState.Docking || this.shipState == ShipState.Guarding || this.shipState == ShipState.Attacking || this.shipState == ShipState.AttackRun || this.shipState == ShipState.AttackStatic || this.shipState == ShipState.Moving || this.shipState == ShipState.BombingRun || this.shipState == ShipState.Mining || this.shipState == ShipState.Rotating;
	}

	public bool isMoving()
	{
		return this.shipState == ShipState.Launching || this.shipState == ShipState.Docking || this.shipState == ShipState.Moving || this.shipState == ShipState.AttackStatic || this.shipState == ShipState.Guarding || this.shipState == ShipState.Attacking;
	}

	/// <summary>
	/// Runs from the autoAttack timer. It replaces the current target when any test below shows it
	/// is no longer valid.
	/// </summary>
	public void UpdateAttack()
	{
		if (!this.isAvailable())
		{
			return;
		}
		if (this.thing.faction != Mechanics.Factions.Player && this.isFollowingFL)
		{
			return;
		}
		// The tests run left to right and stop at the first true one, so mechanics.target and
		// currentTarget are checked for null before core.things is indexed with them. A target
		// with hull at or below 5 also counts as gone.
		if (this.thing.mechanics.target == null || (this.thing.mechanics.manualTarget && !this.thing.mechanics.targetList.Contains(this.currentTarget)) || (this.thing.mechanics.returnFire && !this.thing.mechanics.targetedByList.Contains(this.currentTarget)) || this.currentTarget == null || this.core.things[this.currentTarget].faction == this.thing.faction || this.core.things[this.thing.mechanics.target].shipAttributes.curHull <= 5f)
		{
			bool enemiesInRange = this.thing.mechanics.targetsInRange(this.thing.ctransform.position);
			// Only a wing leader with enemies in range starts a pack attack, and it stops
			// following the flotilla leader first. Every other ship simply drops its target.
			if (this.thing.isWingLeader && enemiesInRange)
			{
				this.thing.movement.isFollowingFL = false;
				this.thing.mechanics.packAttack();
			}
			else
			{
				this.currentTarget = null;
			}
		}
	}

	public void packFormUp()
	{
		this.gatherWing();
	}

	/// <summary>
	/// Available wingmen are set to follow their leader and move, with auto-attack turned off. Busy
	/// wingmen are skipped.
	/// </summary>
	public void gatherWing()
	{
		foreach (GameObject wingman in this.thing.formation.wing)
		{
			Move wingmanMove = this.core.things[wingman].movement;
			if (wingmanMove.isAvailable())
			{
				wingmanMove.isFollowingWL = true;
				wingmanMove.shipState = Move.ShipState.Moving;
				wingmanMove.autoAttack = false;
			}
		}
	}

	/// <summary>
	/// Heads at full speed to the fixed waypoint chosen by getWaypoint; the waypoint does not
	/// follow the target. Within bufferDistance, control goes back to the AI.
	/// </summary>
	private void UpdateGuard()
	{
		if (this.currentTarget == null)
		{
			this.shipState = ShipState.None;
			return;
		}
		this.movePoint = this.currentWaypoint;
		this.thing.agent.setSpeed(this.thing.shipAttributes.maxSpeed);
		this.Rotate(this.currentWaypoint);
		if (this.distanceToMovePoint < this.bufferDistance)
		{
			this.core.ai.OrderChange(base.gameObject);
		}
	}

	/// <summary>
	/// The waypoint tracks the target every frame. Speed is half maxSpeed times the cosine of the
	/// angle off the nose: maxSpeed 20 with the target 60 degrees off gives 10 x 0.5 = 5, and a
	/// target behind gives a negative factor.
	/// </summary>
	private void UpdateAttackRun()
	{
		if (this.currentTarget == null)
		{
			this.shipState = ShipState.None;
			return;
		}
		this.currentWaypoint = this.core.things[this.currentTarget].ctransform.position;
		this.movePoint = this.currentWaypoint;
		float halfSpeed = this.thing.shipAttributes.maxSpeed / 2f;
		Vector3 direction = (this.movePoint - this.thing.ctransform.position).normalized;
		float facing = Vector3.Dot(direction, this.thing.ctransform.forward);
		this.thing.agent.setSpeed(halfSpeed * facing);
		this.Rotate(this.currentWaypoint);
		// The run ends, and the AI picks a new order, once the ship is closer than the fixed
		// weapons' minimum distance.
		if (this.distanceToMovePoint < this.thing.fixedweapons.minDistance)
		{
			this.core.ai.OrderChange(base.gameObject);
		}
	}

	private void UpdateAttackStatic()
	{
		if (this.currentTarget == null)
		{
			this.shipState = ShipState.None;
			return;
		}
		// If the target is no longer registered, the last known waypoint is kept.
		if (this.core.things.ContainsKey(this.currentTarget))
		{
			this.currentWaypoint = this.core.things[this.currentTarget].ctransform.position;
		}
		this.movePoint = this.currentWaypoint;
		// Recomputed because movePoint may have changed this frame after LateUpdate measured the
		// distance.
		this.distanceToMovePoint = Vector3.Distance(this.movePoint, this.thing.ctransform.position);
		// Closes to 75% of weapons range and then holds. With weaponsRange 40, the ship approaches
		// until within 30 units, then sets speed 0.
		if (this.distanceToMovePoint > this.thing.mechanics.weaponsRange * 0.75f)
		{
			float maxSpeed = this.thing.shipAttributes.maxSpeed;
			Vector3 direction = (this.movePoint - this.thing.ctransform.position).normalized;
			float facing = Vector3.Dot(direction, this.thing.ctransform.forward);
			this.thing.agent.setSpeed(maxSpeed * facing);
			this.Rotate(this.currentWaypoint);
		}
		else
		{
			this.thing.agent.setSpeed(0f);
			// Capital ships stay in AttackStatic and keep holding. Other hulls hand back to the AI
			// once in range.
			if (this.thing.hullType != Thing.HullTypes.Capital)
			{
				this.core.ai.OrderChange(base.gameObject);
			}
		}
	}

	public void dropOutOfWarp()
	{
		HOTween.To(this, 1.5f, new TweenParms().Prop("warpSpeed", 10f));
	}

	public void enterWarp()
	{
		HOTween.To(this, 1f, new TweenParms().Prop("warpSpeed", 1000f));
	}

	/// <summary>
	/// Tweens agent maxSpeed to 0 over 1.5 seconds, and ceaseMovement then clears the route and
	/// returns the ship to None.
	/// </summary>
	public void stopShip()
	{
		Debug.Log("STOOOP");
		HOTween.To(this.thing.agent, 1.5f, new TweenParms().Prop("maxSpeed", 0).OnStepComplete(this.ceaseMovement));
	}

	public void ceaseMovement()
	{
		this.clearMovePoints();
		this.destinyReached = false;
		this.shipState = ShipState.None;
	}

	/// <summary>
	/// The state sections are separate ifs, so a state set in one section is seen by later ones in
	/// the same frame. For example, WarpOut turns to Invisible and then reaches the final arrival
	/// check.
	/// </summary>
	private void UpdateMove()
	{
		if (this.shipState == Move.ShipState.WarpOut)
		{
			// WarpOut moves the transform directly along its forward axis, bypassing the agent.
			this.thing.ctransform.position += base.transform.forward * Time.deltaTime * this.warpSpeed;
			if (this.distanceToMovePoint < this.bufferDistance * 10f)
			{
				// On arrival the agent is re-enabled at the current position and the ship is
				// hidden as Invisible. A pending short-range jump then teleports it to the point
				// stored by WarpToMovepoint and makes it appear.
				this.destinationReached();
				this.thing.agent.enabled = true;
				this.thing.agent.setPosition(this.thing.ctransform.position);
				this.thing.isInvincible = false;
				this.thing.mechanics.setShipVisible(false);
				this.shipState = Move.ShipState.Invisible;
				if (this.thing.fx.shortRangeJump)
				{
					this.ctransform.position = this.thing.fx.warpToPoint;
					this.thing.fx.shortRangeJump = false;
					this.thing.fx.Appear();
				}
			}
			else
			{
				this.thing.ctransform.LookAt(this.movePoint);
			}
		}
		if (this.shipState == Move.ShipState.Launching)
		{
			// The direction is recomputed each frame at a fixed 0.7 units per second. The distance
			// is measured before this frame's step.
			this.launchDirection = (this.launchPoint.position - this.thing.ctransform.position).normalized;
			float distanceToLaunchPoint = Vector3.Distance(this.launchPoint.position, this.ctransform.position);
			this.thing.ctransform.position += this.launchDirection * Time.deltaTime * 0.7f;
			// Launch done: the ship joins the simulation, the agent is synced, the carrier parent
			// is dropped and the AI is told the ship entered the system.
			if (distanceToLaunchPoint < this.bufferDistance)
			{
				this.shipState = ShipState.None;
				this.thing.isInvincible = false;
				this.thing.agent.inSimulation = true;
				this.thing.movement.setPosition(this.thing.ctransform.position);
				this.thing.mechanics.setTrailActive(true);
				this.thing.tacticalIcon.setVisible(true);
				this.thing.ctransform.parent = null;
				this.core.ai.EnteredSystem(base.gameObject);
				return;
			}
		}
		if (this.shipState == ShipState.Docking)
		{
			// Runs once, on the first Docking frame, because it disables the agent that it tests.
			if (this.thing.agent.enabled)
			{
				this.thing.isInvincible = true;
				this.thing.agent.enabled = false;
				this.thing.mechanics.controlAllTurrets(false);
			}
			Vector3 direction = (this.launchPoint.position - this.thing.ctransform.position).normalized;
			float distanceToDock = Vector3.Distance(this.launchPoint.position, this.ctransform.position);
			this.thing.ctransform.position += direction * Time.deltaTime * 0.7f;
			if (distanceToDock < this.bufferDistance * 2f)
			{
				// Within 1 unit of the dock position, the home carrier takes over through
				// setDocked, and the method returns before later sections.
				this.core.things[this.thing.formation.homeCarrier].carrier.setDocked(base.gameObject, true);
				return;
			}
		}
		if (this.shipState == ShipState.Moving || this.shipState == ShipState.MovingToDock || this.shipState == ShipState.Mining)
		{
			if (this.shipState == ShipState.MovingToDock)
			{
				this.movePoint = this.launchPoint.position;
			}
			Vector3 direction = (this.movePoint - this.thing.ctransform.position).normalized;
			// Cosine between facing and direction: 1 dead ahead, 0 at 90 degrees, negative behind,
			// so the ship slows while it turns.
			float speedFactor = Vector3.Dot(direction, this.thing.ctransform.forward);
			// Inside the ship's own buffer distance, turning stops and the ship creeps at 0.2 of
			// its speed.
			if (this.distanceToMovePoint < this.thing.shipAttributes.bufferDistance)
			{
				speedFactor = 0.2f;
			}
			else
			{
				this.Rotate(this.movePoint);
			}
			float speed = this.thing.shipAttributes.maxSpeed;
			if (this.thing.formation.position == Formation.Position.Wingman)
			{
				// Wingmen get ten times their max speed. With maxSpeed 5, a wingman aligned with
				// its point moves at 50.
				speed *= 10f;
			}
			// Out of simulation, for example while parented to a carrier, the transform is moved
			// directly instead of through the agent.
			if (this.thing.agent.inSimulation)
			{
				this.thing.agent.setSpeed(speed * speedFactor);
			}
			else
			{
				this.thing.ctransform.position += base.transform.forward * Time.deltaTime * (speed * speedFactor);
			}
			// Engines spin up only when nearly aligned (factor above 0.9) and never while Mining.
			// They spin down once the factor drops to 0.9 or less.
			if (speedFactor > 0.9f && !this.thing.fx.isEngineRunning && this.shipState != ShipState.Mining)
			{
				this.thing.fx.enginesUp();
			}
			else if (speedFactor <= 0.9f && this.thing.fx.isEngineRunning)
			{
				this.thing.fx.enginesDown();
			}
			// Warp starts only when almost exactly aligned, a factor above 0.99, which is within
			// about 8 degrees.
			if (speedFactor > 0.99f && this.warpWhenReady)
			{
				Debug.Log("READY FOR WARP!");
				this.thing.movement.warpWhenReady = false;
				this.shipState = ShipState.WarpOut;
			}
			switch (this.shipState)
			{
			case ShipState.Moving:
				if (this.distanceToMovePoint < this.bufferDistance || (this.distanceToMovePoint < this.bufferDistance && !this.isFollowingFL))
				{
					this.core.ai.OrderChange(base.gameObject);
					this.destinationReached();
				}
				break;
			case ShipState.Mining:
				if (this.distanceToMovePoint < this.bufferDistance)
				{
					// Mining never finishes by itself: each arrival asks the AI for the next
					// mining waypoint.
					this.movePoint = this.core.ai.GetMiningWaypoint(base.gameObject);
				}
				break;
			case ShipState.MovingToDock:
				if (this.distanceToMovePoint < this.bufferDistance * 0.6f)
				{
					// Parenting to the carrier before leaving the simulation keeps the ship with
					// the carrier while RotateToDock aligns it.
					this.thing.ctransform.parent = this.thing.formation.homeCarrier.transform;
					this.destinationReached();
					this.thing.mechanics.setTrailActive(false);
					this.thing.agent.inSimulation = false;
					this.shipState = ShipState.RotateToDock;
				}
				break;
			}
		}
		// Independent ships, and wingmen whose leader is idle, return control to the AI on
		// arrival. Wingmen of a busy leader do not.
		if (!this.isWingMember || (this.isWingMember && this.core.things[this.thing.formation.wingLeader].movement.shipState == ShipState.None))
		{
			if (this.distanceToMovePoint < this.bufferDistance)
			{
				this.core.ai.OrderChange(base.gameObject);
			}
		}
	}

	/// <summary>
	/// Timer callback while following the flotilla leader. Non-player ships on auto-attack stop
	/// following when enemies come in range, which also removes this timer. Otherwise the ship
	/// turns to Moving while its leader moves, and the wing is re-moved on every call.
	/// </summary>
	public void startMovingWingleader()
	{
		if (!this.isAvailable())
		{
			return;
		}
		if (!this.thing.formation.flotillaLeader)
		{
			return;
		}
		if (this.thing.faction != Mechanics.Factions.Player && this.thing.movement.autoAttack)
		{
			this.isFollowingFL = !this.thing.mechanics.targetsInRange(this.thing.ctransform.position);
		}
		Thing leader = Core.instance.things[this.thing.formation.flotillaLeader];
		if (leader.movement.isMoving() && this.shipState != ShipState.Moving)
		{
			this.shipState = ShipState.Moving;
		}
		this.core.moveWing(base.gameObject);
	}

	/// <summary>
	/// Timer callback for wingmen: it only switches to Moving while the wing leader is moving and
	/// the ship is available.
	/// </summary>
	public void startMovingMember()
	{
		if (!this.isAvailable())
		{
			return;
		}
		if (!this.thing.formation.wingLeader)
		{
			return;
		}
		Thing leader = Core.instance.things[this.thing.formation.wingLeader];
		if (leader.movement.isMoving() && this.shipState != ShipState.Moving)
		{
			this.shipState = ShipState.Moving;
		}
	}

	public void movePack()
	{
		this.core.moveWing(base.gameObject);
	}

	/// <summary>
	/// Arms a short jump to the current movePoint. The jump itself happens in UpdateMove when the
	/// ship aligns and warps out.
	/// </summary>
	public void WarpToMovepoint()
	{
		this.thing.fx.shortRangeJump = true;
		this.thing.fx.warpToPoint = this.movePoint;
		this.thing.movement.warpWhenReady = true;
	}

	/// <summary>
	/// Unlike gatherWing, every wingman is set to follow and move, without an isAvailable check.
	/// Components are read with GetComponent rather than through Core.
	/// </summary>
	public void wingReturnHome()
	{
		this.SetPackGuard(base.GetComponent<Formation>().homeCarrier, ShipState.Guarding);
		foreach (GameObject wingman in base.GetComponent<Formation>().wing)
		{
			Move wingmanMove = wingman.GetComponent<Move>();
			wingmanMove.isFollowingWL = true;
			wingmanMove.shipState = ShipState.Moving;
		}
	}

	/// <summary>
	/// Clears the route, the counter and the drawn path together so they stay in step. addMovePoint
	/// appends to both lists for the same reason.
	/// </summary>
	public void clearMovePoints()
	{
		this.movePoints.Clear();
		this.movePoints.TrimExcess();
		this.movePointCounter = 0;
		this.thing.mechanics.travelPathLine.points.Clear();
	}

	public void addMovePoint(Vector3 mPoint)
	{
		this.movePoints.Add(mPoint);
		this.thing.mechanics.travelPathLine.points.Add(mPoint);
	}

	/// <summary>
	/// Needs at least two points; with fewer, movePoint is left unchanged. Only player ships get
	/// the path line drawn.
	/// </summary>
	public void initialiseMovePoint()
	{
		if (this.movePoints.Count > 1)
		{
			this.movePoint = this.movePoints[1];
		}
		if (this.thing.faction == Mechanics.Factions.Player)
		{
			this.thing.mechanics.drawTravelPathLine();
		}
	}

	/// <summary>
	/// The ship itself always becomes Guarding; ss applies only to available wingmen. Each wingman
	/// picks its own waypoint around the target.
	/// </summary>
	public void SetPackGuard(GameObject target, ShipState ss)
	{
		this.getWaypoint(target);
		this.shipState = ShipState.Guarding;
		this.thing.mechanics.setWingMentality(Mechanics.Mentality.Guard);
		this.isFollowingWL = false;
		if (this.thing.isWingLeader)
		{
			foreach (GameObject wingman in this.thing.formation.wing)
			{
				Move wingmanMove = this.core.things[wingman].movement;
				if (wingmanMove.isAvailable())
				{
					wingmanMove.getWaypoint(target);
					wingmanMove.shipState = ss;
				}
			}
		}
	}

	/// <summary>
	/// A null target changes nothing. Icon and mentality updates need a wing icon container, but
	/// the waypoint and state are set either way.
	/// </summary>
	public void SetGuard(GameObject target, ShipState ss)
	{
		if (target == null)
		{
			return;
		}
		if (this.thing.wingIconContainer)
		{
			switch (ss)
			{
			case ShipState.Attacking:
				this.thing.wingIconContainer.setIcon(CoreUX.IconTypes.Attack, false);
				this.thing.mechanics.setWingMentality(Mechanics.Mentality.Attack);
				break;
			case ShipState.Guarding:
				// Before the new escort list gains this ship, it is removed from its previous
				// guard target's list and from its home carrier's list.
				if (this.friendlyGuardTarget)
				{
					this.core.things[this.friendlyGuardTarget].formation.escorts.Remove(base.gameObject);
				}
				if (this.thing.formation.homeCarrier)
				{
					this.core.things[this.thing.formation.homeCarrier].formation.escorts.Remove(base.gameObject);
				}
				if (target != this.thing.formation.homeCarrier)
				{
					this.friendlyGuardTarget = target;
				}
				else
				{
					this.friendlyGuardTarget = null;
				}
				this.core.things[target].formation.escorts.Add(base.gameObject);
				if (this.autoAttack)
				{
					this.thing.wingIconContainer.setIcon(CoreUX.IconTypes.GuardAggressive, false);
				}
				else
				{
					this.thing.wingIconContainer.setIcon(CoreUX.IconTypes.GuardPassive, false);
				}
				this.thing.mechanics.setWingMentality(Mechanics.Mentality.Guard);
				break;
			}
		}
		this.getWaypoint(target);
		this.shipState = ss;
	}

	/// <summary>
	/// Sets no waypoint; UpdateAttackStatic tracks the target's position each frame.
	/// </summary>
	public void SetAttack(GameObject target)
	{
		this.thing.mechanics.setWingMentality(Mechanics.Mentality.Attack);
		this.currentTarget = target;
		this.shipState = ShipState.AttackStatic;
	}

	/// <summary>
	/// Prefers the remembered friendly guard target unless backToCarrier is set. Mentality changes
	/// even when no target is found and the method returns early.
	/// </summary>
	public void SetPassiveGuard(bool backToCarrier = false)
	{
		GameObject guardTarget = this.thing.formation.homeCarrier;
		if (this.friendlyGuardTarget && !backToCarrier)
		{
			guardTarget = this.friendlyGuardTarget;
		}
		this.thing.mechanics.setWingMentality(Mechanics.Mentality.Guard);
		if (guardTarget == null)
		{
			return;
		}
		if (this.thing.wingIconContainer)
		{
			this.thing.wingIconContainer.setIcon(CoreUX.IconTypes.GuardPassive, false);
		}
		this.getWaypoint(guardTarget);
		this.shipState = ShipState.Guarding;
		this.gatherWing();
	}

	/// <summary>
	/// Also sets currentTarget. The candidates come from the target's own Move with this ship's
	/// weapons range, so they lie around the target, and each is checked by a raycast from this
	/// ship limited to its distance and layer mask.
	/// </summary>
	public void getWaypoint(GameObject target)
	{
		if (target == null)
		{
			return;
		}
		this.currentTarget = target;
		List<Vector3> candidates = new List<Vector3>();
		Vector3 waypoint;
		RaycastHit hit;
		int layerMask = 16384;
		// Draws 25 random candidates around the target and keeps the first one with a clear
		// straight line from this ship. If all 25 are blocked, the first candidate is kept.
		for (int i = 0; i < 25; i++)
		{
			candidates.Add(this.core.things[target].movement.getWaypoint(this.thing.mechanics.weaponsRange));
		}
		waypoint = candidates[0];
		foreach (Vector3 candidate in candidates)
		{
			float distance = Vector3.Distance(this.thing.ctransform.position, candidate);
			Vector3 direction = (candidate - this.thing.ctransform.position).normalized;
			if (!Physics.Raycast(this.thing.ctransform.position, direction, out hit, distance, layerMask))
			{
				waypoint = candidate;
				break;
			}
		}
		this.currentWaypoint = waypoint;
	}

	public Vector3 getWaypoint(float range)
	{
		// The point lies within a sphere of the given range around this ship. With weaponsRange
		// 40, it is at most 40 units from the ship, so guards stay within weapon reach of whatever
		// they protect.
		// A range at or below the agent radius leaves no point outside it, so the point goes on the
		// radius.
		if (range <= this.thing.agent.radius)
		{
			return base.transform.position + UnityEngine.Random.onUnitSphere * this.thing.agent.radius;
		}
		Vector3 point = base.transform.position + UnityEngine.Random.insideUnitSphere * range;
		// Resamples until the point lies at least the agent radius from the ship's centre.
		while (Vector3.Distance(this.thing.ctransform.position, point) < this.thing.agent.radius)
		{
			point = base.transform.position + UnityEngine.Random.insideUnitSphere * range;
		}
		return point;
	}

	/// <summary>
	/// Clicks over a UI panel are ignored. The Ctrl checks do not return, so a Ctrl-click also goes
	/// on to the selection logic.
	/// </summary>
	public void OnMouseDown()
	{
		if (this.core.orders.isMouseOverPanel)
		{
			return;
		}
		if (Input.GetMouseButtonDown(0) && Input.GetKey(KeyCode.LeftControl))
		{
			this.thing.setCamera();
		}
		if (Input.GetMouseButtonDown(0) && Input.GetKey(KeyCode.RightControl))
		{
			this.thing.mechanics.destroyShip();
		}
		if (this.thing.faction == Mechanics.Factions.Player)
		{
			if (Input.GetMouseButtonDown(0))
			{
				// With a Guard order pending, a click on a player ship makes it the guard target,
				// clears the order and stamps the time.
				if (this.core.orders.activeOrderInstruction != ABCoreOrders.ActiveOrderInstruction.Guard)
				{
					this.selectShip();
				}
				else
				{
					this.core.orders.SetGuard(base.gameObject);
					this.core.orders.activeOrderInstruction = ABCoreOrders.ActiveOrderInstruction.None;
					this.core.orders.afterOrderTime = Time.time;
				}
			}
		}
		else if (Input.GetMouseButtonDown(0) && this.core.orders.activeOrderInstruction == ABCoreOrders.ActiveOrderInstruction.Attack)
		{
			this.thing.mechanics.setPlayerTarget();
		}
	}

	/// <summary>
	/// Drops targets and the current selection, then opens the orders panel of the wing leader of
	/// this ship's flotilla ship.
	/// </summary>
	public void selectShip()
	{
		this.aacore.dropTargets();
		this.core.orders.clearSelectedShips(false);
		if (this.core.camerawork.isCamLocked)
		{
			this.thing.setCamera();
		}
		this.core.things[this.core.getWingleader(this.thing.flotillaShip.shipReal.gameObject)].showOrdersPanel();
	}

	/// <summary>
	/// Skips the lerp when the ship already has the look rotation.
	/// </summary>
	private void Rotate(Vector3 mp)
	{
		this.UpdateRotationVector(mp);
		if (this.rotationVector != this.thing.ctransform.rotation)
		{
			this.UpdateRotation(mp);
		}
	}

	private void RotateToMatchWingleader()
	{
		if (!this.thing.formation.wingLeader)
		{
			return;
		}
		Thing leader = this.core.things[this.thing.formation.wingLeader];
		// Eases toward the leader's rotation until within 1.1 degrees. The state is not changed
		// once the ship is aligned.
		float angle = Quaternion.Angle(this.thing.ctransform.rotation, leader.ctransform.rotation);
		if (this.thing.formation.wingLeader != null)
		{
			if (angle > 1.1f)
			{
				this.UpdateRotation(leader.ctransform.rotation);
			}
		}
		else
		{
			this.shipState = ShipState.None;
		}
	}

	private void RotateToDock()
	{
		Thing homeCarrier = this.core.things[this.thing.formation.homeCarrier];
		// Always uses bay index 1. Once within 1.6 degrees of the dock rotation, the bay is opened
		// and Docking heads for the dock position.
		float angle = Quaternion.Angle(this.ctransform.rotation, homeCarrier.carrier.bays[1].dockPos.transform.rotation);
		if (angle > 1.6f)
		{
			this.UpdateRotation(homeCarrier.carrier.bays[1].dockPos.transform.rotation);
			return;
		}
		homeCarrier.carrier.dockBusy = false;
		homeCarrier.carrier.bays[1].bayAnimator.open(homeCarrier.carrier.bays[1]);
		this.shipState = ShipState.Docking;
		this.launchPoint = homeCarrier.carrier.bays[1].dockPos.transform;
	}

	protected void UpdateRotationVector(Vector3 targetPoint)
	{
		this.relativePos = targetPoint - this.thing.ctransform.position;
		this.rotationVector = Quaternion.LookRotation(this.relativePos);
	}

	/// <summary>
	/// The argument is not read; the method uses the rotationVector field, so UpdateRotationVector
	/// must run first. Lerp weight rotationSpeed x deltaTime, for example 2 x 0.016 = 0.032, closes
	/// about 3% of the remaining angle each frame.
	/// </summary>
	protected void UpdateRotation(Vector3 targetPoint)
	{
		this.rotQ = Quaternion.Lerp(this.ctransform.rotation, this.rotationVector, this.thing.shipAttributes.rotationSpeed * Time.deltaTime);
		this.ctransform.rotation = this.rotQ;
		if (this.thing.hullType != Thing.HullTypes.Capital)
		{
			// Non-capital hulls roll about local z by the yaw change since the last step, clamped
			// to 3 degrees. A yaw drop from 10 to 7 gives a roll of +3.
			this.yRot = this.lastYRot - this.thing.ctransform.localEulerAngles.y;
			this.yRot = Mathf.Clamp(this.yRot, -3f, 3f);
			this.ctransform.Rotate(0f, 0f, this.yRot, Space.Self);
			this.lastYRot = this.ctransform.localEulerAngles.y;
		}
	}

	/// <summary>
	/// Same easing and banking as the Vector3 overload, but toward an explicit rotation; used for
	/// wing-leader and dock alignment.
	/// </summary>
	protected void UpdateRotation(Quaternion rotationVector)
	{
		this.rotQ = Quaternion.Lerp(this.ctransform.rotation, rotationVector, this.thing.shipAttributes.rotationSpeed * Time.deltaTime);
		this.ctransform.rotation = this.rotQ;
		if (this.thing.hullType != Thing.HullTypes.Capital)
		{
			this.yRot = this.lastYRot - this.thing.ctransform.localEulerAngles.y;
			this.yRot = Mathf.Clamp(this.yRot, -3f, 3f);
			this.ctransform.Rotate(0f, 0f, this.yRot, Space.Self);
			this.lastYRot = this.ctransform.localEulerAngles.y;
		}
	}

	public enum ShipState
	{
		None,
		Guarding,
		Attacking,
		AttackRun,
		Moving,
		Launching,
		MovingToDock,
		RotateToDock,
		Docking,
		Docked,
		Rotating,
		WarpIn,
		Invisible,
		BombingRun,
		Mining,
		WarpOut,
		AttackStatic
	}
}
