// Stand-in for Forge3D's F3DAudioController (plain: sound is a device; it records what would play).
using UnityEngine;

public class F3DAudioController : MonoBehaviour {

    public enum EngineNoise { Medium, High, Max }

    static F3DAudioController current;

    /// <summary>
    /// The controller in the scene. Null until one has been added, so the scene must carry one.
    /// </summary>
    public static F3DAudioController instance {
        get {
            if (!current) {
                current = (F3DAudioController)FindObjectOfType(typeof(F3DAudioController));
            }
            return current;
        }
    }

    public string lastSound;
    public int soundCount;

    void Awake() {
        current = this;
    }

    void Play(string sound, Vector3 pos) {
        lastSound = sound;
        soundCount++;
    }

    public void VulcanShot(Vector3 pos) { Play("VulcanShot", pos); }
    public void Explosion(Vector3 pos) { Play("Explosion", pos); }
    public void WarpIn(Vector3 pos) { Play("WarpIn", pos); }
    public void AsteroidHit(Vector3 pos) { Play("AsteroidHit", pos); }
    public void CarrierDoorsOpen(Vector3 pos) { Play("CarrierDoorsOpen", pos); }
    public void LaunchMissile(Vector3 pos) { Play("LaunchMissile", pos); }

    public void WingleaderDestroyed() { Play("WingleaderDestroyed", Vector3.zero); }
    public void WingmanDestroyed() { Play("WingmanDestroyed", Vector3.zero); }
    public void EnemySpotted() { Play("EnemySpotted", Vector3.zero); }
    public void EnemyDestroyed() { Play("EnemyDestroyed", Vector3.zero); }

    /// <summary>
    /// A looping source on its own object under parent; the caller gives it back through
    /// F3DPool.instance.Despawn.
    /// </summary>
    public AudioSource setEngineNoise(Vector3 pos, Transform parent, Thing.HullTypes hullType, EngineNoise noise) {
        GameObject go = new GameObject("EngineNoise");
        go.transform.position = pos;
        go.transform.parent = parent;
        AudioSource source = go.AddComponent<AudioSource>();
        source.loop = true;
        source.volume = noise == EngineNoise.Max ? 1f : (noise == EngineNoise.High ? 0.75f : 0.5f);
        source.Play();
        Play("EngineNoise" + noise, pos);
        return source;
    }
}
