/// <summary>
/// Shadowmap mode for light shafts: Dynamic is 0, Static is 1.
/// </summary>
public enum LightShaftsShadowmapMode {
    Dynamic = 0,
    Static = 1
}
