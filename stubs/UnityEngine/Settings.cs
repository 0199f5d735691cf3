// Stand-in for Unity's QualitySettings and RenderSettings (plain static state; quality levels carry Unity's default presets).
using System;

namespace UnityEngine {

	public enum AnisotropicFiltering { Disable = 0, Enable = 1, ForceEnable = 2 }

	public sealed class QualitySettings {
		// The levels of a new project; switching level applies the level's preset, as in Unity.
		static readonly string[] levelNames = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static readonly float[] presetShadowDistance = { 15f, 20f, 20f, 40f, 70f, 150f };
		static readonly int[] presetTextureLimit = { 1, 0, 0, 0, 0, 0 };
		static readonly AnisotropicFiltering[] presetAniso = { AnisotropicFiltering.Disable, AnisotropicFiltering.Disable, AnisotropicFiltering.Enable, AnisotropicFiltering.Enable, AnisotropicFiltering.ForceEnable, AnisotropicFiltering.ForceEnable };
		static readonly int[] presetVSync = { 0, 0, 0, 1, 1, 1 };
		static readonly float[] presetLodBias = { 0.3f, 0.4f, 0.7f, 1f, 1.5f, 2f };
		const int defaultLevel = 5;

		static int level;
		public static float shadowDistance;
		public static int masterTextureLimit;
		public static AnisotropicFiltering anisotropicFiltering;
		public static int vSyncCount;
		public static float lodBias;
		public static int maximumLODLevel;

		static QualitySettings() {
			Internal_Reset();
		}

		public static int GetQualityLevel() {
			return level;
		}

		/// <summary>Switches level (clamped to the valid range) and applies that level's preset.</summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) {
			level = Mathf.Clamp(index, 0, levelNames.Length - 1);
			shadowDistance = presetShadowDistance[level];
			masterTextureLimit = presetTextureLimit[level];
			anisotropicFiltering = presetAniso[level];
			vSyncCount = presetVSync[level];
			lodBias = presetLodBias[level];
			maximumLODLevel = 0;
		}

		internal static void Internal_Reset() {
			SetQualityLevel(defaultLevel, true);
		}
	}

	public sealed class RenderSettings {
		public static bool fog;

		static RenderSettings() {
			Internal_Reset();
		}

		internal static void Internal_Reset() {
			fog = false;
		}
	}

	/// <summary>Puts the static state of the rendering, GUI and sound stand-ins back to start (for Engine.Reset).</summary>
	internal static class RenderStandIns {
		internal static void Reset() {
			QualitySettings.Internal_Reset();
			RenderSettings.Internal_Reset();
			GUI.Internal_Reset();
			GUIUtility.Internal_Reset();
		}
	}
}
