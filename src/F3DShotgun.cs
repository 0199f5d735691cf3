using UnityEngine;

/// <summary>
/// Simple af force applier
/// </summary>
public class F3DShotgun : MonoBehaviour {
    ParticleSystem.CollisionEvent[] collisionEvents = new ParticleSystem.CollisionEvent[16];

    void OnParticleCollision(GameObject other) {

        // Update our collisionEvents buffer if needed
        if (collisionEvents.Length < particleSystem.safeCollisionEventSize) {
            // Grow the buffer to safeCollisionEventSize so GetCollisionEvents can return every
            // event. It never shrinks.
            collisionEvents = new ParticleSystem.CollisionEvent[particleSystem.safeCollisionEventSize];
        }

        int i = 0;
        // Retrieve the collisionevents
        int safeLength = particleSystem.GetCollisionEvents(other, collisionEvents);
        while (i < safeLength) {

            // Try to apply force to a rigidbody
            if (other.rigidbody) {
                Vector3 pos = collisionEvents[i].intersection;
                // Push along the particle's direction with a fixed magnitude of 50, whatever the
                // particle's speed.
                Vector3 force = collisionEvents[i].velocity.normalized * 50;
                other.rigidbody.AddForceAtPosition(force, pos);
            }

            i++;
        }
    }
}
