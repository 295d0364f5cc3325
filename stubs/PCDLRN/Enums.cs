// Stand-in for PC-DMIS's enumerations (COM library PCDLRN), not PC-DMIS's own: the members that the callers in
// src/ use, and OBTYPE.FEATURE_POINT for a point feature in the tests and the example.
namespace PCDLRN
{
  public enum ENUM_FIELD_TYPES
  {
    THEO_X, THEO_Y, THEO_Z, MEAS_X, MEAS_Y, MEAS_Z, MEAS_I, MEAS_J, MEAS_K,
    MODE_TYPE, PRECISION, NORM_RELEARN, USE_THEO
  }

  public enum OBTYPE { MAN_DCC_MODE, DISPLAYPRECISION, FEATURE_POINT }

  public enum UNITTYPE { MM }

  public enum FDATA_TYPES { FDATA_TIPRADIUS }

  public enum FDATA_DATASET { FDATA_ALL, FDATA_THEO, FDATA_MEAS }

  public enum FDATA_COORDSYS { FDATA_PART }

  public enum ENUM_PLANE_TYPE { PLANE_TOP }

  public enum FVECTOR_TYPES { FVECTOR_VECTOR }

  public enum FPOINT_TYPES { FPOINT_BALLCENTER, FPOINT_CENTROID }
}
