// Stand-in for Unity's QualitySettings and RenderSettings (plain static state; quality levels carry Unity's default presets).
using System;

namespace UnityEngine {

	public enum AnisotropicFiltering { Disable = 0, Enable = 1, ForceEnable = 2 }

	public enum ShadowProjection { CloseFit = 0, StableFit = 1 }

	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

	public sealed class QualitySettings {
		// The levels of a new project; switching level applies the level's preset, as in Unity.
		static readonly string[] levelNames = { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
		static readonly int[] presetPixelLights = { 0, 0, 1, 2, 3, 4 };
		static readonly float[] presetShadowDistance = { 15f, 20f, 20f, 40f, 70f, 150f };
		static readonly int[] presetShadowCascades = { 1, 1, 1, 2, 2, 4 };
		static readonly int[] presetTextureLimit = { 1, 0, 0, 0, 0, 0 };
		static readonly AnisotropicFiltering[] presetAniso = { AnisotropicFiltering.Disable, AnisotropicFiltering.Disable, AnisotropicFiltering.Enable, AnisotropicFiltering.Enable, AnisotropicFiltering.ForceEnable, AnisotropicFiltering.ForceEnable };
		static readonly int[] presetAntiAliasing = { 0, 0, 0, 0, 2, 2 };
		static readonly int[] presetVSync = { 0, 0, 0, 1, 1, 1 };
		static readonly float[] presetLodBias = { 0.3f, 0.4f, 0.7f, 1f, 1.5f, 2f };
		const int defaultLevel = 5;

		static int level;

		public static int pixelLightCount;
		public static ShadowProjection shadowProjection;
		public static int shadowCascades;
		public static float shadowDistance;
		public static int masterTextureLimit;
		public static AnisotropicFiltering anisotropicFiltering;
		public static int antiAliasing;
		public static int vSyncCount;
		public static float lodBias;
		public static int maximumLODLevel;

		static QualitySettings() {
			Internal_Reset();
		}

		public static string[] names {
			get { return (string[])levelNames.Clone(); }
		}

		public static int GetQualityLevel() {
			return level;
		}

		public static void SetQualityLevel(int index) {
			SetQualityLevel(index, true);
		}

		/// <summary>Switches level (clamped to the valid range) and applies that level's preset.</summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) {
			level = Mathf.Clamp(index, 0, levelNames.Length - 1);
			pixelLightCount = presetPixelLights[level];
			shadowProjection = ShadowProjection.StableFit;
			shadowCascades = presetShadowCascades[level];
			shadowDistance = presetShadowDistance[level];
			masterTextureLimit = presetTextureLimit[level];
			anisotropicFiltering = presetAniso[level];
			antiAliasing = presetAntiAliasing[level];
			vSyncCount = presetVSync[level];
			lodBias = presetLodBias[level];
			maximumLODLevel = 0;
		}

		public static void IncreaseLevel() {
			SetQualityLevel(level + 1, false);
		}

		public static void DecreaseLevel() {
			SetQualityLevel(level - 1, false);
		}

		internal static void Internal_Reset() {
			SetQualityLevel(defaultLevel, true);
		}
	}

	public sealed class RenderSettings {
		public static bool fog;
		public static Color fogColor;
		public static FogMode fogMode;
		public static float fogDensity;
		public static float fogStartDistance;
		public static float fogEndDistance;
		public static Color ambientLight;
		public static Material skybox;
		public static float haloStrength;
		public static float flareStrength;

		static RenderSettings() {
			Internal_Reset();
		}

		internal static void Internal_Reset() {
			fog = false;
			fogColor = new Color(0.5f, 0.5f, 0.5f, 1f);
			fogMode = FogMode.ExponentialSquared;
			fogDensity = 0.01f;
			fogStartDistance = 0f;
			fogEndDistance = 300f;
			ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
			skybox = null;
			haloStrength = 0.5f;
			flareStrength = 1f;
		}
	}

	/// <summary>Puts the static state of the rendering, GUI and sound stand-ins back to start (for Engine.Reset).</summary>
	internal static class RenderStandIns {
		internal static void Reset() {
			QualitySettings.Internal_Reset();
			RenderSettings.Internal_Reset();
			RenderTexture.Internal_Reset();
			Gizmos.Internal_Reset();
			GUI.Internal_Reset();
			GUIUtility.Internal_Reset();
			AudioListener.Internal_Reset();
		}
	}
}
