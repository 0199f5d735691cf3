/*
 * Drives a pooled homing missile. Each frame it moves forward by its speed, steers toward _target
 * once it has flown far enough, and raycasts just ahead to find hits. Ship hits deal damage
 * through that ship's mechanics. Asteroid hits go to the asteroid's handler, and any other
 * non-missile hit ends the flight. Both OnProjectileDestroy overloads share the destroyed flag, so
 * the explosion and despawn happen at most once per spawn. OnSpawned resets that per-flight state,
 * because pooled instances are reused.
 */
using UnityEngine;

public class MissleFire : MonoBehaviour {
    public Transform _target;
    public Thing tthing;
    private Rigidbody _rigidbody;
    private Vector3 startPos;
    public Transform explosion;
    public Transform explosionImpact;
    public float _velocity = 100.0f;
    public float _torque = 10.0f;

    public int _sdamage;
    public int _hdamage;

    public float _maxRange;

    public MissileLauncher launcher_script;
    public Core.MissileType missile_type;
    private Core core;
    private bool destroyed = false;

    private RaycastHit hitPoint;
    private float RaycastAdvance = 2.0f;
    private bool isHit;

    private Transform ctransform;

    public float distanceTraveled;
    public float distanceToTarget;    

    // Use this for initialization
    void Start() {
        core = GameObject.Find("_CoreScripts").GetComponent<Core>();
        _rigidbody = transform.rigidbody;
        startPos = transform.position;
        ctransform = transform;
    }

    void OnSpawned() {
        destroyed = false;
        isHit = false;
        startPos = transform.position;
        distanceTraveled = 0;
        distanceToTarget = 0;
    }

    void Fire() {
        float Speed = 10000;
    }
    void Update() {

        Vector3 dest = transform.forward * Time.deltaTime * _velocity; //We forward to the forward position of the projectile and multiply it by time
        Vector3 targetDirection = _target.transform.position - transform.position;
        Quaternion targetRotation = Quaternion.LookRotation(targetDirection);
        // Lerp factor is _torque times frame time, e.g. 10 * 0.02 = 0.2, so the missile closes a
        // fifth of the angle per frame; a factor of 1 or more snaps it straight onto the target.
        Quaternion turnedRotation = Quaternion.Lerp(transform.rotation, targetRotation, _torque * Time.deltaTime);
        
        transform.position += dest;

        distanceTraveled = Vector3.Distance(startPos, ctransform.position);
        distanceToTarget = Vector3.Distance(core.things[_target.gameObject].ctransform.position, ctransform.position);

        // Below 30 units of travel the turn is discarded, so the missile first flies along its
        // launch rotation before homing.
        if (distanceTraveled > 30) {
            transform.rotation = turnedRotation;
        }
		// The ray is cast from the already moved position and reaches twice this frame's step,
		// e.g. speed 100 at 0.02 s gives a 2-unit step and a 4-unit ray.
		if (dest.magnitude*RaycastAdvance > 0.0f) {
			if(Physics.Raycast(ctransform.position, transform.forward, out hitPoint, dest.magnitude*RaycastAdvance)) {
				if(hitPoint.transform != null) {
					if(core.things.ContainsKey(hitPoint.transform.root.gameObject)) {
						Mechanics mechanics = core.things[hitPoint.transform.root.gameObject].mechanics;
						mechanics.takeDamage(_sdamage, _hdamage, hitPoint.point);
                        // Execution continues into the checks below, where a second destroyMissile
                        // call returns early on the destroyed flag.
                        destroyMissile(true);
					}

					if(core.asteroidList.Contains(hitPoint.transform.gameObject)) {
						print ("Hit on asteroid!");
						hitPoint.transform.GetComponent<Asteroid>().OnHit(hitPoint.point);
					}
					else if(!hitPoint.transform.GetComponent<MissleFire>()) {
                        destroyMissile(true);
					}
				}
			}
		}

	}

	public void setTimer(float lifeTime) {
		// The timer calls the parameterless overload, which spawns the plain explosion and plays
		// no sound.
		FF.Time.AddTimer(lifeTime, 1, OnProjectileDestroy);
	}

    public void destroyMissile(bool impact = true) {
        if(!impact) {
            // Non-impact endings also end every live missile within 4 units. Those missiles go
            // straight to OnProjectileDestroy, so they do not spread the chain further.
            foreach(MissleFire missile in core.allMissiles.ToArray()) {
                if(missile == null || missile.ctransform == null) {
                    continue;
                }

                float distance = Vector3.Distance(ctransform.position, missile.ctransform.position);
                if(distance < 4f) {
                    missile.OnProjectileDestroy(false);
                }
            }
        }

        OnProjectileDestroy(impact);
    }

    public void OnProjectileDestroy() {
		if(destroyed) {
			return;
		}
		destroyed = true;
		
		//EXPLOSION PARTICLES
		PathologicalGames.PoolManager.Pools["Projectiles"].Spawn(explosion, ctransform.position, ctransform.rotation);
		
        core.removeMissile(gameObject);
        PathologicalGames.PoolManager.Pools["Projectiles"].Despawn(ctransform);
	}

	public void OnProjectileDestroy(bool impact) {
		if(destroyed) {
			return;
		}
		destroyed = true;

		//EXPLOSION SOUND
		if(UnityEngine.Random.Range(0, 10) > 7) {
			F3DAudioController.instance.Explosion(ctransform.position);
		}
		
		//EXPLOSION PARTICLES
		if(impact == false) {
			PathologicalGames.PoolManager.Pools["Projectiles"].Spawn(explosion, ctransform.position, ctransform.rotation);
		}
		else {
			PathologicalGames.PoolManager.Pools["Projectiles"].Spawn(explosionImpact, ctransform.position, ctransform.rotation);
		}
		
        core.removeMissile(gameObject);
        PathologicalGames.PoolManager.Pools["Projectiles"].Despawn(ctransform);
	}
}
