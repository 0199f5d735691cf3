// Stand-in for Forge3D's F3DLightning beam (plain: no drawing; like F3DBeam, it deals the laser's damage along its length).
public class F3DLightning : F3DBeam {
}
