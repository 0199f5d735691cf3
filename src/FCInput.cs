/*
 * Polls Unity's keyboard and mouse each frame and turns the results into events. Update first
 * moves the software cursor MousePos by the mouse axes scaled by FC.Config.MouseSpeed and clamps
 * it to the screen. It then dispatches typed text, raw states for every KeyCode value, and virtual
 * keys defined as key-plus-modifier bindings in virtualKeyMap. Each event group is polled only
 * while something subscribes to it, and Init must fill the key list and the map in Awake before
 * the first Update.
 */
using UnityEngine;

using System.Collections.Generic;

public class FCInput : MonoBehaviour
{
    /*************************************************************************/

    [HideInInspector]
    public Vector2 MousePos;

    /// <summary>
    /// Logical actions bound to physical keys in MapVirtualKeys; bindings that share a key differ
    /// only by their modifier flags.
    /// </summary>
    public enum VirtualKey
    {
        VKEY_CONSOLE,
        VKEY_CONSOLE_CARET_LEFT,
        VKEY_CONSOLE_CARET_RIGHT,
        VKEY_CONSOLE_SCROLL_UP,
        VKEY_CONSOLE_SCROLL_DOWN,
        VKEY_CONSOLE_SCROLL_PAGEUP,
        VKEY_CONSOLE_SCROLL_PAGEDOWN,
        VKEY_CONSOLE_SCROLLHOME,
        VKEY_CONSOLE_SCROLLEND,
        VKEY_CONSOLE_CMD_HISTORY_UP,
        VKEY_CONSOLE_CMD_HISTORY_DOWN,
        VKEY_CONSOLE_CMD_AUTO,
        VKEY_FORWARD,
        VKEY_BACK,
        VKEY_LEFT,
        VKEY_RIGHT,
        VKEY_ROLL_LEFT,
        VKEY_ROLL_RIGHT,
    }

    /*************************************************************************/

    class VirtualMap
    {
        /// <summary>
        /// Modifier flags must match the live state exactly: false means the modifier must be up,
        /// not that it is ignored.
        /// </summary>
        public VirtualKey VKey;
        public KeyCode KCKey;
        public bool ModCtrl;
        public bool ModAlt;
        public bool ModShift;

        /// <summary>
        /// Requires Ctrl, Alt and Shift all to be up.
        /// </summary>
        public VirtualMap(VirtualKey vKey, KeyCode key)
        {
            VKey = vKey;
            KCKey = key;
            ModCtrl = ModAlt = ModShift = false;
        }

        public VirtualMap(VirtualKey vKey, KeyCode key, bool ctrl, bool alt, bool shift)
        {
            VKey = vKey;
            KCKey = key;
            ModCtrl = ctrl;
            ModAlt = alt;
            ModShift = shift;
        }

    }

    /// <summary>
    /// Walked in insertion order every frame by DispatchKeyboardEvents.
    /// </summary>
    List<VirtualMap> virtualKeyMap;

    /// <summary>
    /// Every KeyCode value, cached once in Init; while any raw-key handler is attached, all of them
    /// are polled each frame.
    /// </summary>
    KeyCode[] keyCodes;

    /*************************************************************************/

    public delegate void GetKey(KeyCode key);

    /// <summary>
    /// Raised while the key is held, on its press frame, and on its release frame, respectively.
    /// </summary>
    public event GetKey GetKeyHandler;
    public event GetKey GetKeyDownHandler;
    public event GetKey GetKeyUpHandler;

    /*************************************************************************/

    public delegate void GetVirtualKey(VirtualKey key);

    /// <summary>
    /// Same three timings as the raw-key events, but per virtual-key binding.
    /// </summary>
    public event GetVirtualKey GetVirtualKeyHandler;
    public event GetVirtualKey GetVirtualKeyDownHandler;
    public event GetVirtualKey GetVirtualKeyUpHandler;

    /*************************************************************************/

    public delegate void GetInputString(string key);

    /// <summary>
    /// Raised at most once per frame with all characters typed that frame, and never with an empty
    /// string.
    /// </summary>
    public event GetInputString GetInputStringHandler;

    /*************************************************************************/

    public Vector2 MousePosCursor
    {
        // Cursor position relative to the screen centre: MousePos (0,0) on a 1920x1080 screen
        // gives (-960,-540).
        get { return new Vector2(MousePos.x - Screen.width / 2.0f, MousePos.y - Screen.height / 2.0f); }
        set { }
    }

    /*************************************************************************/

    void Awake()
    {
        Init();
    }

    /*************************************************************************/

    void Init()
    {
        // The software cursor starts at screen centre; it does not follow the OS pointer.
        MousePos = new Vector2(Screen.width / 2.0f, Screen.height / 2.0f);

        // Cached because Enum.GetValues builds a new array on every call.
        keyCodes = (KeyCode[])System.Enum.GetValues(typeof(KeyCode));
        virtualKeyMap = new List<VirtualMap>();

        // The list must exist before MapVirtualKeys fills it.
        MapVirtualKeys();
    }

    /*************************************************************************/

    void MapVirtualKeys()
    {
        /* Console */
        virtualKeyMap.Add(new VirtualMap(VirtualKey.VKEY_CONSOLE, KeyCode.BackQuote));
        virtualKeyMap.Add(new VirtualMap(VirtualKey.VKEY_CONSOLE_CARET_LEFT, KeyCode.LeftArrow));
        virtualKeyMap.Add(new VirtualMap(VirtualKey.VKEY_CONSOLE_CARET_RIGHT, KeyCode.RightArrow));
        // Ctrl+Up scrolls, while the history binding on plain Up needs Ctrl released, so the two
        // UpArrow bindings never fire together.
        virtualKeyMap.Add(new VirtualMap(VirtualKey.VKEY_CONSOLE_SCROLL_UP, KeyCode.UpArrow, true, false, false));
        virtualKeyMap.Add(new VirtualMap(VirtualKey.VKEY_CONSOLE_SCROLL_DOWN, KeyCode.DownArrow, true, false, false));
        virtualKeyMap.Add(new VirtualMap(VirtualKey.VKEY_CONSOLE_SCROLL_PAGEUP, KeyCode.PageUp));
        virtualKeyMap.Add(new VirtualMap(VirtualKey.VKEY_CONSOLE_SCROLL_PAGEDOWN, KeyCode.PageDown));
        virtualKeyMap.Add(new VirtualMap(VirtualKey.VKEY_CONSOLE_SCROLLHOME, KeyCode.Home));
        virtualKeyMap.Add(new VirtualMap(VirtualKey.VKEY_CONSOLE_SCROLLEND, KeyCode.End));
        virtualKeyMap.Add(new VirtualMap(VirtualKey.VKEY_CONSOLE_CMD_HISTORY_UP, KeyCode.UpArrow));
        virtualKeyMap.Add(new VirtualMap(VirtualKey.VKEY_CONSOLE_CMD_HISTORY_DOWN, KeyCode.DownArrow));
        virtualKeyMap.Add(new VirtualMap(VirtualKey.VKEY_CONSOLE_CMD_AUTO, KeyCode.Tab));

        /* Move */
        virtualKeyMap.Add(new VirtualMap(VirtualKey.VKEY_FORWARD, KeyCode.W));
        // Like W above, these movement bindings fire only with Ctrl, Alt and Shift all up, so
        // Shift+S raises no VKEY_BACK.
        virtualKeyMap.Add(new VirtualMap(VirtualKey.VKEY_BACK, KeyCode.S));
        virtualKeyMap.Add(new VirtualMap(VirtualKey.VKEY_LEFT, KeyCode.A));
        virtualKeyMap.Add(new VirtualMap(VirtualKey.VKEY_RIGHT, KeyCode.D));
        virtualKeyMap.Add(new VirtualMap(VirtualKey.VKEY_ROLL_LEFT, KeyCode.Q));
        virtualKeyMap.Add(new VirtualMap(VirtualKey.VKEY_ROLL_RIGHT, KeyCode.E));
    }

    /*************************************************************************/

    void DispatchKeyboardEvents()
    {
        /* key input */
        if (GetInputStringHandler != null)
        {
            // Input.inputString holds this frame's typed characters; nothing is sent on frames
            // without any.
            if (Input.inputString.Length > 0)
                GetInputStringHandler(Input.inputString);
        }

        /* keycodes */
        foreach (KeyCode key in keyCodes)
        {
            // The null check sits inside the loop, so it is repeated for every KeyCode.
            if (GetKeyHandler != null)
            {
                if (Input.GetKey(key))
                    GetKeyHandler(key);
            }

            if (GetKeyDownHandler != null)
            {
                if (Input.GetKeyDown(key))
                    GetKeyDownHandler(key);
            }

            if (GetKeyUpHandler != null)
            {
                if (Input.GetKeyUp(key))
                    GetKeyUpHandler(key);
            }
        }

        /* keystrokes */
        foreach (VirtualMap map in virtualKeyMap)
        {
            if (GetVirtualKeyHandler != null)
            {
                // A binding is pressed only if its key is down and each modifier's state equals
                // its flag; the left and right keys count as the same modifier.
                bool pressed = Input.GetKey(map.KCKey);

                // Example for VKEY_CONSOLE_SCROLL_UP, which has ModCtrl true: Up with RightControl
                // gives true == true and passes, while Up alone gives true == false and fails.
                pressed &= map.ModCtrl == (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl));
                pressed &= map.ModAlt == (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt));
                pressed &= map.ModShift == (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift));

                if (pressed)
                    GetVirtualKeyHandler(map.VKey);
            }

            if (GetVirtualKeyDownHandler != null)
            {
                // Down and up events test the main key's edge but the held state of the modifiers,
                // so Ctrl must already be down when Up is pressed.
                bool pressed = Input.GetKeyDown(map.KCKey);

                pressed &= map.ModCtrl == (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl));
                pressed &= map.ModAlt == (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt));
                pressed &= map.ModShift == (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift));

                if (pressed)
                    GetVirtualKeyDownHandler(map.VKey);
            }

            if (GetVirtualKeyUpHandler != null)
            {
                // Modifiers are still checked on release, so letting go of Ctrl before Up sends no
                // up event for the Ctrl+Up binding.
                bool pressed = Input.GetKeyUp(map.KCKey);

                pressed &= map.ModCtrl == (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.RightControl));
                pressed &= map.ModAlt == (Input.GetKey(KeyCode.LeftAlt) || Input.GetKey(KeyCode.RightAlt));
                pressed &= map.ModShift == (Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift));

                if (pressed)
                    GetVirtualKeyUpHandler(map.VKey);
            }
        }
    }

    /*************************************************************************/

    void UpdateMousePosition()
    {
        // The axis delta is scaled by MouseSpeed and clamped to 0..Screen.width. For example, x
        // 100 with axis 0.5 and speed 20 gives 110.
        MousePos.x = Mathf.Clamp(MousePos.x + Input.GetAxis("Mouse X") * FC.Config.MouseSpeed, 0.0f, Screen.width);
        // Y is clamped to 0..Screen.height and ignores MouseInvert.
        MousePos.y = Mathf.Clamp(MousePos.y + Input.GetAxis("Mouse Y") * FC.Config.MouseSpeed, 0.0f, Screen.height);
    }

    /*************************************************************************/

    public Vector2 GetMouse()
    {
        // Raw axes, not scaled by MouseSpeed. Y is negated unless MouseInvert is true, so by
        // default moving the mouse up gives a negative Y.
        return new Vector2(Input.GetAxis("Mouse X"), Input.GetAxis("Mouse Y") * ((FC.Config.MouseInvert) ? 1.0f : -1.0f));
    }

    /*************************************************************************/

    void Update()
    {
        // The cursor moves before key events go out, so handlers see this frame's MousePos.
        UpdateMousePosition();

        DispatchKeyboardEvents();
    }
}
