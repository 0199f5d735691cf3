/*
 * Drives an auto-firing beam weapon mounted under an aiming turret. Each frame, Update checks that
 * the parent's Aimer has a target and has aimed and, when a Limiter exists, that the target is
 * viable and the gun is lined up; if any check fails, the beam is despawned. FiringSequence then
 * runs a repeating cycle timed from fireTime: it spawns a pooled beam at the next exit point,
 * hands it the damage, range and energy values, and despawns it when the cycle ends. hasFired
 * records that energy has already been paid in the current cycle.
 */
using System;
using UnityEngine;

using PathologicalGames;


public class LaserEffect : MonoBehaviour {

    Core core;
    LineRenderer lr;

    public float speed = 90f;			// not used.
    public float fireTime;				// time of last shot fired
    int hitLayer;
    public float sdamage;				// shield damage
    public float hdamage;				// hull damage
    public float maxRange;		// max distance beam can travel
    public float energyDrain;			// energy per tick

    public float m_firingPause = 0.5f;
    public GameObject m_bulletPrefab;
    public float m_bulletLifetime = 2.5f;
    GameObject impactFX;

    public bool m_autoFire;
    public bool m_enableGravity;
    Vector3 startPos;
    public  float m_lastShot;
    Aimer m_aimer;
    Limiter m_limiter;
    
    Transform m_shotTransform;
    float fxPosOffset = .99f;

    int m_fireIndex;
    public ExitPoint[] m_exitPoints;
    [System.Serializable]
    public class ExitPoint {
        public Animation firingAnimation;
        public Vector3 firingPoint;
        internal Vector3 calculatedStartPos;
    }

    public Thing thing;
    Transform ctransform;

    public GameObject laserBeam;

    private enum LaserState
    {
        None,
        Init,
        Firing
    }
    private LaserState laserState;

    private bool hitTarget;
    private bool hasFired;
    private float damageTime;
    Transform activeBeam;


    // Use this for initialization
    void Start () {

        thing = transform.root.GetComponent<Thing>();
        core = GameObject.Find("_CoreScripts").GetComponent<Core>();
        ctransform = transform;

        fireTime = Time.time;
        m_lastShot = 0;        
        
        m_aimer = transform.parent.GetComponent<Aimer>();
        m_limiter = transform.parent.GetComponent<Limiter>();

        // Without an Aimer, m_shotTransform stays unset, but Update never reaches FiringSequence
        // in that case because it requires m_aimer.
        if (m_aimer) {
            m_shotTransform = m_aimer.m_gunObject.transform;
            m_enableGravity = (m_aimer.m_projectileType == Aimer.ProjectilePredictionType.Parabolic);
        }

        m_fireIndex = 0;

        foreach (ExitPoint exit in m_exitPoints) {
            exit.calculatedStartPos = new Vector3(exit.firingPoint.x, exit.firingPoint.y, exit.firingPoint.z); 
        }

	}
	
	// Update is called once per frame
	void Update () {

        if (m_autoFire && m_aimer && m_aimer.m_targetObject && m_aimer.m_hasAimed) {

            if (m_limiter) {
                if (!m_limiter.ViableTarget(m_aimer.m_targetClosestPoint())) {
                    DespawnBeam();
                    return;
                } else {
                    // This check runs only when a Limiter exists. A dot product below 0.999 means
                    // the gun points more than about 2.6 degrees off the aim direction, so the
                    // beam is withdrawn until the gun lines up.
                    if (Vector3.Dot(m_aimer.AimDirection, m_shotTransform.forward) < 0.999f) {
                        DespawnBeam();
                        return;
                    }
                }
            }

            FiringSequence();

        }
	}

    void OnEnable() {
        // Puts the last shot one firing pause minus one fixed step in the past; for example, at
        // time 10 with pause 0.5 and step 0.02 it becomes 9.52.
        m_lastShot = Time.time - m_firingPause + Time.fixedDeltaTime;
    }


    Vector3 LerpByPercent(Vector3 start, Vector3 end, float percent) {
        return (start + percent * (end - start));
    }

    /// <summary>
    /// Draws the line from startPos to coords and, while hasFired is false, linecasts against the
    /// target's layer alone to apply damage; after a hit, later calls only move the line and the
    /// impact effect.
    /// </summary>
    void FireLaser(Vector3 coords) {

        // shorten laser end coords by using weighted offset
        Vector3 endpos = LerpByPercent(startPos, coords, fxPosOffset);

        if (impactFX && hasFired) {
            if (!impactFX.active)
                impactFX.SetActive(true);

            impactFX.transform.position = endpos;
        }

        lr.SetPosition(0, startPos);
        lr.SetPosition(1, coords);
        lr.enabled = true;

        if (!hasFired) {
            // The mask holds only the target's layer bit, so layer 9 gives 512.
            hitLayer = 1 << m_aimer.m_targetObject.layer;

            RaycastHit hit;
            if (Physics.Linecast(startPos, coords, out hit, hitLayer)) {

                if (hit.collider.CompareTag("Hull") || hit.collider.CompareTag("Shields")) {
                    Thing t = core.things[hit.collider.transform.root.gameObject];
                    if (t.getHull() > 0f) t.mechanics.takeDamage(sdamage, hdamage, hit.point);

                    if (t.getHull() <= 1f) {
                        if (impactFX) impactFX.SetActive(false);
                        lr.enabled = false;
                    }
                }
                if(hit.collider.CompareTag("SubSystem")) {
                    Thing t = core.things[hit.collider.transform.root.gameObject];
                    // Subsystem hits damage the turret entry keyed by the collider's parent, while
                    // the hull check still reads the ship itself.
                    if (t.getHull() > 0f) t.turretThings[hit.collider.transform.parent.gameObject].takeDamage(sdamage, hdamage, hit.point);

                    if (t.mechanics.getHull() <= 1f) {
                        if (impactFX) impactFX.SetActive(false);
                        lr.enabled = false;
                    }

                }
                hasFired = true;
            }
            damageTime = Time.time;
        }
    }

    void FiringSequence() {
        float timeFired = Time.time - fireTime;

        if (m_autoFire && thing.movement.isAvailable()) {

            float targetDist = (m_aimer.m_targetObject.transform.position - m_shotTransform.position).magnitude;


            Vector3 aimPoint = (m_shotTransform.forward * targetDist) + m_shotTransform.position;
            RaycastHit aimhit;

            // If something other than the target lies along the barrel out to the target's
            // distance, the method returns before spawning or despawning, and the beam keeps its
            // current state this frame.
            if (Physics.Linecast(m_shotTransform.position, aimPoint, out aimhit)) {
                if (aimhit.collider.transform.root.gameObject != m_aimer.m_targetObject) {
                    return;
                }
            }

            // With the defaults of 2.5 s lifetime and 0.5 s pause, the pause check below ends each
            // cycle first, so the beam is despawned about every half second and spawned again on
            // the next frame.
            if (timeFired < m_bulletLifetime) {
                Quaternion initRotation = m_shotTransform.rotation;

                startPos = m_shotTransform.position;

                if (m_exitPoints.Length > 0) {
                    ExitPoint exit = m_exitPoints[m_fireIndex];
                    startPos = m_shotTransform.TransformPoint(exit.calculatedStartPos);
                    if (exit.firingAnimation) {
                        exit.firingAnimation.Play();
                    }
                    // Exit points are used in turn, so three points fire in the order 0, 1, 2, 0.
                    m_fireIndex = (m_fireIndex + 1) % m_exitPoints.Length;
                }

                damageTime = Time.time;
                SpawnBeam(startPos, initRotation);
            }
            else
            {
                DespawnBeam();
                hasFired = false;
            }

            if (timeFired > m_firingPause) {
                hitTarget = false;
                fireTime = Time.time;
                DespawnBeam();
                hasFired = false;
            }

        } else {
            DespawnBeam();
            hasFired = false;
        }
    }


    void SpawnBeam(Vector3 coords, Quaternion rot) {
        // Energy is drained only while hasFired is false, which is once per cycle; if the drain
        // fails, no beam is spawned.
        if (!hasFired && !thing.drainEnergy(energyDrain)) return;
        hasFired = true;

        if (activeBeam == null)
            activeBeam = PoolManager.Pools["Projectiles"].Spawn(m_bulletPrefab.transform, coords, rot, transform);

        F3DLightning lightning = activeBeam.GetComponent<F3DLightning>();
        F3DBeam beam = activeBeam.GetComponent<F3DBeam>();

        // Whichever of the two components the prefab carries receives the damage and range values;
        // only the beam also gets the energy drain and a link back to this weapon.
        if (beam) {
            beam.thing = thing;
            beam.sdamage = sdamage;
            beam.hdamage = hdamage;
            beam.maxBeamLength = maxRange;
            beam.edrain = energyDrain;
            beam.lasereffect = this;
        }

        if (lightning) {
            lightning.sdamage = sdamage;
            lightning.hdamage = hdamage;
            lightning.maxBeamLength = maxRange;
        }
    }

    void DespawnBeam() {
        // Any held beam is moved under the core transform before it returns to the pool, and
        // clearing hasFired makes the next spawn drain energy again.
        if (activeBeam != null || (activeBeam != null && activeBeam.active)) {
            activeBeam.parent = Core.instance.ctransform;
            PoolManager.Pools["Projectiles"].Despawn(activeBeam);
            activeBeam = null;
            hasFired = false;
        }
    }
}
