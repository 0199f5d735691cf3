// Stand-in for Unity Sample Assets' AbstractButton (small working replacement): a screen area that drives a virtual button.
using UnityEngine;

public abstract class AbstractButton
{
	protected Rect m_Rect;
	protected CrossPlatformInput.VirtualButton m_Button;

	/// <summary>
	/// Registers the virtual button buttonName, pressed through the screen area rect.
	/// </summary>
	public void Enable(string buttonName, bool pairedWithInputManager, Rect rect)
	{
		m_Button = new CrossPlatformInput.VirtualButton(buttonName, pairedWithInputManager);
		m_Rect = rect;
	}

	public void Disable()
	{
		m_Button.Remove();
	}

	public abstract void Update();
}
