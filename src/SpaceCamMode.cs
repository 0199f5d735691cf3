/// <summary>
/// Camera modes valued 0 to 4, from Flight through Transition.
/// </summary>
public enum SpaceCamMode {
    Flight = 0,
    Orbit = 1,
    Track = 2,
    Attach = 3,
    Transition = 4
}
