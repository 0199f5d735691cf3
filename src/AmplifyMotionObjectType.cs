/// <summary>
/// Internal object categories: none, solid, skinned or cloth, valued 0 to 3.
/// </summary>
internal enum AmplifyMotionObjectType {
    None = 0,
    Solid = 1,
    Skinned = 2,
    Cloth = 3
}
