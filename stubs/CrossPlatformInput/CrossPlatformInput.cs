// Stand-in for Unity Sample Assets' CrossPlatformInput (small working replacement): virtual buttons registered by name.
using System.Collections.Generic;

public static class CrossPlatformInput
{
	static readonly Dictionary<string, VirtualButton> buttons = new Dictionary<string, VirtualButton>();

	/// <summary>
	/// True while the virtual button of that name is held.
	/// </summary>
	public static bool GetButton(string name)
	{
		VirtualButton b;
		return buttons.TryGetValue(name, out b) && b.pressed;
	}

	/// <summary>
	/// A button pressed and released by code (a touch or click area) instead of a key. It is registered
	/// under its name until Remove; a newer button of the same name takes the place of an older one.
	/// </summary>
	public class VirtualButton
	{
		public readonly string name;
		internal bool pressed;

		public VirtualButton(string name, bool matchToInputSettings)
		{
			this.name = name;
			buttons[name] = this;
		}

		public void Pressed()
		{
			pressed = true;
		}

		public void Released()
		{
			pressed = false;
		}

		public void Remove()
		{
			VirtualButton b;
			if (buttons.TryGetValue(name, out b) && b == this) buttons.Remove(name);
		}
	}
}
