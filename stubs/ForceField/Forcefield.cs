// Stand-in for Forge3D's Force Field shield (plain: no shader; the Field shows for a moment where a ship is hit).
using UnityEngine;

public class Forcefield : MonoBehaviour {

	public GameObject Field;
	public float hitAlpha;			// 1 at a hit, fading to 0 over half a second

	bool shownByHit;

	/// <summary>
	/// Shows the Field unless the ship's shields are down; a Field that was already showing stays
	/// so after the flash.
	/// </summary>
	public void OnHit(Vector3 point, float hitPower = 0, float hitAlpha = 1) {
		if (!Field) {
			return;
		}
		Mechanics mechanics = GetComponent<Mechanics>();
		if (mechanics && mechanics.shieldsDown) {
			return;
		}
		this.hitAlpha = hitAlpha;
		if (!Field.activeSelf) {
			Field.SetActive(true);
			shownByHit = true;
		}
	}

	void Update() {
		if (hitAlpha <= 0f) {
			return;
		}
		hitAlpha -= Time.deltaTime * 2f;
		if (hitAlpha <= 0f) {
			hitAlpha = 0f;
			if (shownByHit && Field) {
				Field.SetActive(false);
			}
			shownByHit = false;
		}
	}
}
