// Example: a GD&T test's steps through GDTSharedUtilities against PC-DMIS (on Linux, the stand-in in stubs/PCDLRN).
using System;
using System.IO;
using GDTTests;
using PCDLRN;

namespace GDTExample
{
  class Program : GDTSharedUtilities
  {
    static void Main()
    {
      // An instance is needed only for the check methods, which are instance members. The other
      // calls are static members of the base class.
      Program test = new Program();
      int major = 0, minor = 0;
      GetPCDApp();
      GetVersion(ref major, ref minor);
      Console.WriteLine("PC-DMIS " + major + "." + minor + " running: " + IsProcessOpen("PCDLRN"));

      string file = Path.Combine(Path.GetTempPath(), "GDTExample.PRG");
      OpenPartProgram(false, file, "", "CMM1", UNITTYPE.MM);
      AddDisplayPrecision("4");
      Command point = AddCommand(OBTYPE.FEATURE_POINT, true);
      // The first three strings are the theoretical X, Y and Z, and the seventh to ninth are the
      // measured ones, as the checks below read them back.
      SetPoint(point, "10", "20", "5", "0", "0", "1", "10.002", "19.998", "5.001", "0", "0", "1", "1");
      // A mismatch fails an MSTest assertion, and each value is compared at the fewer decimals of
      // the two.
      test.checkTheoXyzValues(point, new[] { 10.0, 20, 5 });
      test.checkMeasXyzValues(point, new[] { "10.002", "19.998", "5.001" });
      Console.WriteLine("Point THEO " + point.GetText(ENUM_FIELD_TYPES.THEO_X, 0) + " " + point.GetText(ENUM_FIELD_TYPES.THEO_Y, 0) + " " + point.GetText(ENUM_FIELD_TYPES.THEO_Z, 0) +
                        ", MEAS " + point.GetText(ENUM_FIELD_TYPES.MEAS_X, 0) + " " + point.GetText(ENUM_FIELD_TYPES.MEAS_Y, 0) + " " + point.GetText(ENUM_FIELD_TYPES.MEAS_Z, 0) + ": checked");

      SavePartProgram();
      Console.WriteLine("Saved " + file + " with " + GetCommands().Count + " commands");
      // As the tests check, no PCDLRN process is left after QuitApplication, so the next line
      // prints False.
      QuitApplication();
      Console.WriteLine("PC-DMIS running: " + IsProcessOpen("PCDLRN"));
    }
  }
}
