/*
 * Serializable axis choice, with X, Y and Z valued 0 to 2.
 */
namespace CyberUI {
    [System.Serializable]
    public enum Axis {
        X = 0,
        Y = 1,
        Z = 2
    }
}
