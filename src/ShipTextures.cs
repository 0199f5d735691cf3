/*
 * Holds public Material fields, one per ship class under a TCN and a Merc prefix, which Unity
 * serializes and shows in the inspector; Start and Update do nothing.
 */
using UnityEngine;

public class ShipTextures : MonoBehaviour {

	/// <summary>
	/// The seven TCN materials mirror the seven Merc ones below, ship class for ship class.
	/// </summary>
	public Material TCNBattlecruiser;
	public Material TCNBattleShip;
	public Material TCNMotherShip1;
	public Material TCNMotherShip2;
	public Material TCNLightCruiser;
	public Material TCNLightFrigate;
	public Material TCNHeavyCruiser;
	public Material MercBattlecruiser;
	public Material MercBattleShip;
	public Material MercMotherShip1;
	public Material MercMotherShip2;
	public Material MercLightCruiser;
	public Material MercLightFrigate;
	public Material MercHeavyCruiser;

	// Use this for initialization
	void Start () {
	
	
	}
	
	// Update is called once per frame
	void Update () {
	
	
	}
}
