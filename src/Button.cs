using UnityEngine;

[RequireComponent (typeof (GUIElement))]
public class Button : MonoBehaviour {

	private AbstractButton m_Button;

	//enables the touch button to auto map when keyboard buttons are used and smooth the change
	public bool pairedWithInputManager = false;
	
	public string buttonName = "Fire1";

	/// <summary>
	/// The screen rect is read once per enable, so a moved element needs re-enabling.
	/// </summary>
	void OnEnable()
	{
	    // A new implementation is created on each enable.
	    m_Button = ButtonFactory.GetPlatformSpecificButtonImplementation();
        m_Button.Enable(buttonName, pairedWithInputManager, GetComponent<GUIElement>().GetScreenRect());
    }

	void OnDisable()
	{
        m_Button.Disable();
    }

	// Update is called once per frame
	void Update ()
	{
        m_Button.Update();
	}
}
