/*
 * Tests SharedUtilitiesClass: connecting to or starting PCDLRN, the probe search order setting,
 * comparing field values at a precision, ending processes, the edit window and layout, and
 * rounding numbers. Process arguments are read from /proc, so these tests need Linux. Cleanup
 * clears ATPPcdmisExePath and quits PCDLRN, so each test starts with neither the process nor the
 * variable.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using GDTTests;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using PCDLRN;
using SharedUtilities;

namespace SharedUtilities.Tests
{
  [TestClass]
  public class SharedUtilitiesClassTests
  {
    private readonly SharedUtilitiesClass utilities = new SharedUtilitiesClass();

    [TestCleanup]
    public void QuitPCDMIS()
    {
      // Cleared first, so a path set by one test doesn't steer the StartPCDMIS calls of the next.
      Environment.SetEnvironmentVariable("ATPPcdmisExePath", null);
      GDTSharedUtilities.QuitApplication();
    }

    // The arguments that PCDLRN was started with.
    private static string Arguments(Process process)
    {
      // /proc/<pid>/cmdline holds the program and its arguments separated by NUL characters, and
      // Skip(1) drops the program.
      string[] commandLine = File.ReadAllText("/proc/" + process.Id + "/cmdline").Split(new[] { '\0' }, StringSplitOptions.RemoveEmptyEntries);
      return string.Join(" ", commandLine.Skip(1));
    }

    [TestMethod]
    public void GetPCDAppConnectsOnlyToARunningPCDMIS()
    {
      // GetPCDApp only connects: with no PCDLRN process it returns null instead of starting one.
      Assert.IsNull(SharedUtilitiesClass.GetPCDApp());
      Assert.IsFalse(SharedUtilitiesClass.IsProcessOpen("PCDLRN"));
      Assert.IsNull(SharedUtilitiesClass.GetProcessByName("PCDLRN"));

      Application started = utilities.StartPCDMIS();
      // Visible is static state, so the fresh GetPCDApp below sees it as true.
      started.Visible = true;

      Assert.IsTrue(SharedUtilitiesClass.IsProcessOpen("PCDLRN"));
      Assert.AreEqual("PCDLRN", SharedUtilitiesClass.GetProcessByName("PCDLRN").ProcessName);
      Assert.IsTrue(SharedUtilitiesClass.GetPCDApp().Visible);
    }

    [TestMethod]
    public void StartPCDMISRunsPCDLRNFromATPPcdmisExePathWithTheModesArguments()
    {
      // Points the variable at the folder that holds PCDLRN.exe. OFFLINE mode then shows up as the
      // /f argument.
      Environment.SetEnvironmentVariable("ATPPcdmisExePath", Path.GetDirectoryName(typeof(Application).Assembly.Location));
      Assert.IsNotNull(utilities.StartPCDMIS(true, SharedUtilitiesClass.OpeningMode.OFFLINE));
      Assert.AreEqual("/f", Arguments(SharedUtilitiesClass.GetProcessByName("PCDLRN")));
    }

    [TestMethod]
    public void StartPCDMISFallsBackToTheApplicationForAWrongPath()
    {
      Environment.SetEnvironmentVariable("ATPPcdmisExePath", "/no/such/folder");
      // For a folder without PCDLRN.exe the path start returns null. StartPCDMIS still returns an
      // application, whose process has no arguments.
      Assert.IsNull(utilities.StartPCDMISFromPath("/no/such/folder", SharedUtilitiesClass.OpeningMode.OFFLINE));
      Assert.IsNotNull(utilities.StartPCDMIS(true, SharedUtilitiesClass.OpeningMode.OFFLINE));
      Assert.AreEqual("", Arguments(SharedUtilitiesClass.GetProcessByName("PCDLRN")));
    }

    [TestMethod]
    public void ProbeSearchOrderChangesOnlyTheProbeBitsAndIsRestored()
    {
      // With no PC-DMIS running, the change fails and returns false.
      Assert.IsFalse(utilities.overloadProbeSearchOrderAndPath(SharedUtilitiesClass.SeachOrderOptions.SearchProbeInUserSpecifiedFolder, "/probes"));
      Application app = utilities.StartPCDMIS(false);
      int before = (int)(SharedUtilitiesClass.SeachOrderOptions.SearchAlignmentInCurrentFolder |
                         SharedUtilitiesClass.SeachOrderOptions.SearchProbeInCurrentFolder |
                         SharedUtilitiesClass.SeachOrderOptions.SearchSubroutineInCurrentFolderFirst);
      app.WriteRegistryInt("Option", "SearchOrder", before, true);
      app.WriteRegistryString("Option", "LoadProbeUserSearchDirectory", "/old", true);

      Assert.IsTrue(utilities.overloadProbeSearchOrderAndPath(SharedUtilitiesClass.SeachOrderOptions.SearchProbeInUserSpecifiedFolder, "/probes"));
      // The two flags of before that are not about probes stay set, and the probe flag becomes the
      // user-folder one.
      Assert.AreEqual(0x0001 | 0x0010 | 0x0100, app.GetRegistryInt("Option", "SearchOrder", 0));
      Assert.AreEqual("/probes", app.GetRegistryString("Option", "LoadProbeUserSearchDirectory", ""));

      // Restore returns true once, and false when called again with nothing left to restore.
      Assert.IsTrue(utilities.restoreOverloadProbeSearchOrderAndPath());
      Assert.AreEqual(before, app.GetRegistryInt("Option", "SearchOrder", 0));
      Assert.AreEqual("/old", app.GetRegistryString("Option", "LoadProbeUserSearchDirectory", ""));
      Assert.IsFalse(utilities.restoreOverloadProbeSearchOrderAndPath());
    }

    [TestMethod]
    public void FieldChecksPassAtAnotherPrecisionAndFailForAWrongValue()
    {
      // GetTempFileName creates a new empty file, so each run gets its own program path.
      GDTSharedUtilities.OpenPartProgram(false, Path.GetTempFileName(), "", "CMM1", UNITTYPE.MM);
      Command point = GDTSharedUtilities.AddCommand(OBTYPE.FEATURE_POINT, false);
      GDTSharedUtilities.SetPoint(point, "1.5555555", "2", "3", "0", "0", "1", "1.5", "2.25", "3", "0", "0.6", "0.8", "1");

      // The expected text has two decimals, so 1.5555555 is compared as 1.56. The double overload
      // compares at six decimals.
      utilities.checkFieldValue(point, ENUM_FIELD_TYPES.THEO_X, 0, "1.56");
      utilities.checkFieldValue(point, ENUM_FIELD_TYPES.THEO_X, 1.555556);
      // "2" and "3.0" pass too, because each pair of values is compared at the fewer decimals of
      // the two.
      utilities.checkTheoXyzValues(point, new[] { "1.556", "2", "3.0" });
      utilities.checkMeasXyzValues(point, new[] { 1.5, 2.25, 3 });
      utilities.checkMeasIjkValues(point, new[] { "0", "0.6", "0.80" });
      Assert.ThrowsException<AssertFailedException>(() => utilities.checkFieldValue(point, ENUM_FIELD_TYPES.THEO_X, 0, "1.7"));
      Assert.ThrowsException<AssertFailedException>(() => utilities.checkFieldValue(point, ENUM_FIELD_TYPES.THEO_X, 1.6));
      // MEAS I, J and K were set to 0, 0.6 and 0.8, so 0, 0, 1 fails here.
      Assert.ThrowsException<AssertFailedException>(() => utilities.checkMeasIjkValues(point, new[] { 0, 0, 1.0 }));

      // A value just below a whole number agrees with that whole number.
      Command nearlyWhole = GDTSharedUtilities.AddCommand(OBTYPE.FEATURE_POINT, false);
      GDTSharedUtilities.SetPoint(nearlyWhole, "1", "2", "3", "0", "0", "1", "0.99999", "2", "3", "0", "0", "1", "1");
      utilities.checkMeasXyzValues(nearlyWhole, new[] { 1.0, 2, 3 });

      // The IJK check that failed above passes afterwards, so this call has executed the command,
      // and EXECUTE copies the THEO X, Y, Z, I, J and K into MEAS.
      utilities.checkMeasXyzValuesAfterExecution(point, new[] { 1.555556, 2, 3 });
      utilities.checkMeasIjkValues(point, new[] { 0, 0, 1.0 });
    }

    [TestMethod]
    public void ClosingEndsPCDMISAndCrashSender()
    {
      // A copy of PCDLRN.exe under the CrashSender1403 name, so that a process of that name runs.
      string pcdlrn = Path.Combine(Path.GetDirectoryName(typeof(Application).Assembly.Location), "PCDLRN.exe");
      string crashSender = Path.Combine(TestPaths.NewAutomationTestsPath(), "CrashSender1403.exe");
      File.Copy(pcdlrn, crashSender);
      Process crash = Process.Start(new ProcessStartInfo(crashSender) { UseShellExecute = false });
      Process pcd = Process.Start(new ProcessStartInfo(pcdlrn) { UseShellExecute = false });
      // Waits up to about five seconds, 50 tries of 100 ms, until both processes are seen.
      for (int i = 0; i < 50 && !(SharedUtilitiesClass.IsProcessOpen("CrashSender1403") && SharedUtilitiesClass.IsProcessOpen("PCDLRN")); i++)
      {
        Thread.Sleep(100);
      }

      utilities.KillCrashDump();
      utilities.VerifyPCDMISClosed();

      // With a timeout, WaitForExit returns false if the process is still running after five
      // seconds.
      Assert.IsTrue(crash.WaitForExit(5000));
      Assert.IsTrue(pcd.HasExited);
    }

    [TestMethod]
    public void EditWindowAndLayout()
    {
      string folder = TestPaths.NewAutomationTestsPath();
      GDTSharedUtilities.OpenPartProgram(false, Path.GetTempFileName(), "", "CMM1", UNITTYPE.MM);
      PartProgram program = GDTSharedUtilities.GetProgram();

      utilities.MakeEditWindowVisible(program);
      // A null program is accepted without throwing.
      utilities.MakeEditWindowVisible(null);
      Assert.IsTrue(program.EditWindow.Visible);

      // The layout file is layout1.dat in Pcdlrn/Dependencies, and LoadLayout throws until that
      // file exists.
      Assert.ThrowsException<FileNotFoundException>(() => utilities.SetLayout(program));
      File.WriteAllText(Path.Combine(folder, "Pcdlrn", "Dependencies", "layout1.dat"), "layout");
      utilities.SetLayout(program);
    }

    [TestMethod]
    public void ComparableValuesAreRoundedToTheFewerDecimals()
    {
      // # digits keep at most the given number of decimals and drop trailing zeros. Zero decimals
      // gives {0:0.}.
      Assert.AreEqual("{0:0.##}", utilities.getFormatStringForDoubles(2));
      Assert.AreEqual("{0:0.}", utilities.getFormatStringForDoubles(0));

      double value1 = 1.5, value2 = 1.555555;
      // value1 has 1 decimal and value2 has 6, so value2 is rounded to one decimal: 1.555555
      // becomes 1.6.
      utilities.makeValuesComparable(ref value1, ref value2, 1, 6);
      Assert.AreEqual(1.6, value2);
      value1 = 2.345678;
      // Now value1 has 6 decimals and value2 has 2, so value1 is rounded to two: 2.345678 becomes
      // 2.35.
      utilities.makeValuesComparable(ref value1, ref value2, 6, 2);
      Assert.AreEqual(2.35, value1);
      // Equal counts round both values to three decimals, which leaves 2.35 and 1.6 as they are.
      utilities.makeValuesComparable(ref value1, ref value2, 3, 3);
      Assert.AreEqual(2.35, value1);
      Assert.AreEqual(1.6, value2);
    }

    [TestMethod]
    public void IsAdministratorForRoot()
    {
      // Administrator here means running as the root user.
      Assert.AreEqual(Environment.UserName == "root", SharedUtilitiesClass.IsAdministrator());
    }
  }
}
