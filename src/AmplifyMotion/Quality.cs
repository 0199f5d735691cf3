/*
 * Quality levels, numbered 0 for Mobile through 2 for SoftEdge_SM3.
 */
namespace AmplifyMotion {
    public enum Quality {
        Mobile = 0,
        Standard = 1,
        SoftEdge_SM3 = 2
    }
}
