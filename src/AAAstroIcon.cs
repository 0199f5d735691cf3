/*
 * A clickable label for one flotilla in the astrometrics view. Clicking selects the flotilla only
 * when the player owns it. Hovering passes the flotilla to the orders panel and shows the battle
 * grid for as long as the pointer stays. The colour comes from the faction or from the selection
 * colour, and while selected, Update pulses only the alpha.
 */
using UnityEngine;
using UnityEngine.UI;

public class AAAstroIcon : MonoBehaviour {

	private AACore aacore;
	private Core bbcore;

	public AAFlotilla flotilla;
	private Image fiIcon;  
	public Text fiText;
	bool wasOn;
	private Color factionColour;

	void Start () {
		aacore = GameObject.Find("_AACore").GetComponent<AACore>(); 
		bbcore = GameObject.Find("_CoreScripts").GetComponent<Core>();
		fiIcon = transform.FindChild("Icon").GetComponent<Image>();
		fiText = transform.FindChild("Text").GetComponent<Text>();
	}

	/// <summary>
	/// This may run before Start, so it finds the Text child itself.
	/// </summary>
	public void setupIcon(string t) {
		if (!fiText) {
			fiText = transform.FindChild("Text").GetComponent<Text>(); 
		}
		fiText.text = t;
	}

	public void OnClick() {
		if (flotilla.faction==Mechanics.Factions.Player) {
			flotilla.selectFlotilla(true);
		}
	}

  	public void EntersIcon() {
		bbcore.orders.entersPanel(flotilla);
		// wasOn records whether the grid was already showing before the hover, so LeaveIcon only
		// calls ShowBattleGrid again when this hover was what turned it on.
		if (!bbcore.orders.showBattleGrid) {
			wasOn = false;
			bbcore.orders.ShowBattleGrid();
		} else {
			wasOn = true;
		} 
	}
	
	public void LeaveIcon() {
		bbcore.orders.leavesPanel();
		if (bbcore.orders.showBattleGrid && !wasOn) {
			bbcore.orders.ShowBattleGrid(); 
		} 
	}

	 public void setColour(bool highlight) {
		// The selected setter can reach this before Start has run, so Start is called here to
		// resolve the references.
		if (!aacore) Start();
		if (!highlight) {
			factionColour = aacore.getColour(flotilla.faction);
			fiIcon.color = factionColour;
		} else {
			fiIcon.color = bbcore.selectedColour;
		} 
	}

	bool s;
	public bool selected {
		set {
			s = value;
			setColour(s);
		} 
		get {
			return s;
		}
	}

	public void Update() {
		if (selected && fiIcon) fiIcon.color = new Color(fiIcon.color.r,fiIcon.color.g, fiIcon.color.b,bbcore.fx.alphaFloat);
	} 
}
