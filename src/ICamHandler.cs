/// <summary>
/// Contract for a camera controller: a per-frame update, activation toggles, and additive movement,
/// rotation, tilt and zoom inputs.
/// </summary>
public interface ICamHandler {
    void UpdateCamera(float deltaTime);
    void ActivateHandler();
    void DeactivateHandler();
    void AddForward(float amount);
    void AddStrafe(float amount);
    void AddHeight(float amount);
    void AddRotation(float amount);
    void AddTilt(float amount);
    void AddZoom(float amount);
}
