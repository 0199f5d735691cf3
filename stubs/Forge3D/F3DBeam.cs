// Stand-in for Forge3D's F3DBeam laser beam (plain: no drawing; it deals the laser's damage along its length).
using UnityEngine;

public class F3DBeam : MonoBehaviour {

    public Thing thing;
    public float sdamage;
    public float hdamage;
    public float maxBeamLength;
    public float edrain;            // LaserEffect already took it when it spawned this beam
    public LaserEffect lasereffect;

    bool struck;

    void OnEnable() {
        struck = false;
    }

    void OnSpawned() {
        struck = false;
    }

    /// <summary>
    /// Like LaserEffect's own FireLaser: one hit per firing, until the pool hands the beam out again.
    /// </summary>
    void Update() {
        if (!struck) {
            struck = Strike(transform, maxBeamLength, sdamage, hdamage);
        }
    }

    /// <summary>
    /// Casts along from.forward, testing only the layer of the target of the turret mount's Aimer
    /// (as LaserEffect does), and damages what it meets the way LaserEffect would. True on a hit.
    /// </summary>
    internal static bool Strike(Transform from, float length, float sdamage, float hdamage) {
        Aimer aimer = null;
        for (Transform p = from.parent; p != null && !aimer; p = p.parent) {
            aimer = p.GetComponent<Aimer>();
        }
        if (!aimer || !aimer.m_targetObject || Core.instance == null) {
            return false;
        }
        int hitLayer = 1 << aimer.m_targetObject.layer;
        RaycastHit hit;
        if (!Physics.Raycast(from.position, from.forward, out hit, length, hitLayer)) {
            return false;
        }
        Thing t;
        if (Core.instance.things.TryGetValue(hit.collider.transform.root.gameObject, out t)) {
            TurretThing turret = null;
            if (hit.collider.CompareTag("SubSystem") && hit.collider.transform.parent) {
                t.turretThings.TryGetValue(hit.collider.transform.parent.gameObject, out turret);
            }
            if (t.getHull() > 0f) {
                if (turret) {
                    turret.takeDamage(sdamage, hdamage, hit.point);
                } else {
                    t.mechanics.takeDamage(sdamage, hdamage, hit.point);
                }
            }
            return true;
        }
        Asteroid asteroid = hit.collider.GetComponent<Asteroid>();
        if (asteroid) {
            asteroid.OnHit(hit.point);
        }
        return true;
    }
}
