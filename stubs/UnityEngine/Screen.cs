// Stand-in for Unity's Screen and Resolution (a virtual screen of fixed pixels, no window).
using System;

namespace UnityEngine {

	public struct Resolution {
		public int width;
		public int height;
		public int refreshRate;

		public override string ToString() {
			return width + " x " + height + " @ " + refreshRate + "Hz";
		}
	}

	public static class Screen {
		// The virtual monitor: its modes in ascending order, the last one being the desktop mode.
		static readonly Resolution[] modes = {
			new Resolution { width = 800, height = 600, refreshRate = 60 },
			new Resolution { width = 1024, height = 768, refreshRate = 60 },
			new Resolution { width = 1280, height = 720, refreshRate = 60 },
			new Resolution { width = 1920, height = 1080, refreshRate = 60 }
		};

		static int w = 1280;
		static int h = 720;

		public static int width { get { return w; } }
		public static int height { get { return h; } }

		public static bool fullScreen = false;

		// Fullscreen: the current mode. Windowed: the desktop's mode, as in Unity.
		public static Resolution currentResolution {
			get {
				if (fullScreen) return new Resolution { width = w, height = h, refreshRate = 60 };
				return modes[modes.Length - 1];
			}
		}

		public static Resolution[] resolutions { get { return (Resolution[])modes.Clone(); } }

		[Obsolete("Use Screen.resolutions")]
		public static Resolution[] GetResolution { get { return resolutions; } }

		public static void SetResolution(int width, int height, bool fullscreen) {
			SetResolution(width, height, fullscreen, 0);
		}

		public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate) {
			if (width > 0) w = width;
			if (height > 0) h = height;
			fullScreen = fullscreen;
		}

		[Obsolete("Use Cursor.lockState")]
		public static bool lockCursor = false;

		[Obsolete("Use Cursor.visible")]
		public static bool showCursor = true;

		// Host: back to the defaults (1280 x 720, windowed).
		public static void ResetAll() {
			w = 1280;
			h = 720;
			fullScreen = false;
#pragma warning disable 618
			lockCursor = false;
			showCursor = true;
#pragma warning restore 618
		}
	}
}
