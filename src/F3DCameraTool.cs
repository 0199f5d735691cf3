/*
 * Declares only serialized camera references, origin poses, alignment flags and a toggle key, with
 * no behaviour of its own in this class.
 */
using UnityEngine;
using UnityEngine.Serialization;

public class F3DCameraTool : MonoBehaviour
{
	public Camera PrimaryCamera;
	public Camera SecondaryCamera;
	
	public Vector3 PrimaryCameraOriginPos;
	public Quaternion PrimaryCameraOriginRot;
	
	public Vector3 SecondaryCameraOriginPos;
	public Quaternion SecondaryCameraOriginRot;
	
	
	public bool SetPrimaryCameraPosition = false;
	public bool SetPrimaryCameraRotation = false;
	public bool SetSecondaryCameraPosition = false;	
	public bool SetSecondaryCameraRotation = false;
	
	/// <summary>
	/// Both statics are shared by every instance of the component rather than set per object.
	/// </summary>
	public static bool skipEvents;
	
	public static bool Enabled = false;
	
	public KeyCode ToggleKey;
	public bool EnableGameViewCamera = true;
	
	public bool GameViewFocus = false;										
	
	public bool QuietMode = false;
	
	public bool AlignSceneCamOnStart;
	public bool AlignPrimaryGameCamOnStop;
	public bool AlignSecondaryGameCamOnStop;
	
}
