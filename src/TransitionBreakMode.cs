/// <summary>
/// Serializable enum of three break modes, FastComplete, Instant and SwitchToFlight, valued 0 to 2.
/// </summary>
[System.Serializable]
public enum TransitionBreakMode {
    FastComplete = 0,
    Instant = 1,
    SwitchToFlight = 2
}
