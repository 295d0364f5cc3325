/*
 * Tests GDTSharedUtilities' static helpers against PCDLRN's Application, whose state is static and
 * so shared by every Application object in the process. Each test ends with QuitApplication, after
 * which no PCDLRN process runs. Settings written with the WriteRegistry methods live in a static
 * dictionary that Quit does not clear, so values from one test remain visible to later ones. Part
 * programs are built, saved to a temp file as one tab-separated line per command, and read back
 * through PartPrograms.Open.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GDTTests;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using PCDLRN;

namespace SharedUtilities.Tests
{
  [TestClass]
  public class GDTSharedUtilitiesTests
  {
    [TestCleanup]
    public void QuitPCDMIS()
    {
      // Runs after every test so that a PCDLRN process left by one test doesn't carry into the
      // next.
      GDTSharedUtilities.QuitApplication();
    }

    [TestMethod]
    public void GetPCDAppStartsPCDMISAndQuitApplicationEndsIt()
    {
      int major = -1, minor = -1;
      // Passing true makes the application visible. Creating an Application starts PCDLRN.exe from
      // the assembly's folder when no PCDLRN process runs.
      Application app = GDTSharedUtilities.GetPCDApp(true);
      Assert.IsTrue(app.Visible);
      Assert.IsTrue(SharedUtilitiesClass.IsProcessOpen("PCDLRN"));
      GDTSharedUtilities.GetVersion(ref major, ref minor);
      // The major and minor numbers are those of the PCDLRN assembly's version.
      Assert.AreEqual(app.MajorVersion, major);
      Assert.AreEqual(app.MinorVersion, minor);

      GDTSharedUtilities.QuitApplication();
      Assert.IsFalse(SharedUtilitiesClass.IsProcessOpen("PCDLRN"));
      major = -1;
      GDTSharedUtilities.GetVersion(ref major, ref minor);
      // After quitting, GetVersion leaves its refs untouched, which is why major is reset to the
      // -1 sentinel first.
      Assert.AreEqual(-1, major);
      Assert.IsNotNull(GDTSharedUtilities.GetPCDApp(false, true));
    }

    [TestMethod]
    public void ProgramRegistryOptionsAreChangedAndRestored()
    {
      Application app = GDTSharedUtilities.GetPCDApp();
      // Known values are seeded first, because the settings persist across tests in a static
      // dictionary.
      app.WriteRegistryBool("Option", "UseISOCalculations", false, false);
      app.WriteRegistryBool("Option", "UseSizeForProfileDimensions", true, true);
      app.WriteRegistryBool("Option", "UseLegacyDimensions", true, true);
      app.WriteRegistryInt("Option", "SearchOrder", 0x0008, true);
      // Saving changes SearchOrder from 0x0008 to 0x0010 and sets the probe search folder. It also
      // keeps the old values for the restore further down.
      GDTSharedUtilities.SaveProgramRegistryOptions("/deploy/probes");
      Assert.AreEqual(0x0010, app.GetRegistryInt("Option", "SearchOrder", 0));
      Assert.AreEqual("/deploy/probes", app.GetRegistryString("Option", "LoadProbeUserSearchDirectory", ""));
      Assert.IsTrue(GDTSharedUtilities.GetUseLegacyDimensions());

      // Returns true the first time, and false when called again with the same values.
      Assert.IsTrue(GDTSharedUtilities.ChangeProfileRegistryOptions(true, false));
      Assert.IsFalse(GDTSharedUtilities.ChangeProfileRegistryOptions(true, false));
      GDTSharedUtilities.WriteRegistryForUseLegacyDimensions(false);
      // The refs start out opposite to the expected results, so each assertion proves that the
      // read really wrote them.
      bool iso = false, size = true, legacy = true;
      GDTSharedUtilities.ReadProfileRegistryOptions(ref iso, ref size);
      GDTSharedUtilities.ReadLegacyRegistryOptions(ref legacy);
      Assert.IsTrue(iso);
      Assert.IsFalse(size);
      Assert.IsFalse(legacy);

      // Restore brings back the values from before the changes: ISO off, size and legacy on, and
      // SearchOrder 0x0008.
      GDTSharedUtilities.RestoreProgramRegistryOptions();
      GDTSharedUtilities.ReadProfileRegistryOptions(ref iso, ref size);
      GDTSharedUtilities.ReadLegacyRegistryOptions(ref legacy);
      Assert.IsFalse(iso);
      Assert.IsTrue(size);
      Assert.IsTrue(legacy);
      Assert.AreEqual(0x0008, app.GetRegistryInt("Option", "SearchOrder", 0));

      // Each write is followed by ReadMinusTolShowNeg before the getter is used. A stored 0 gives
      // -1, and a stored 1 gives 1.
      app.WriteRegistryInt("Option", "MinusTolShowNeg", 0, true);
      GDTSharedUtilities.ReadMinusTolShowNeg();
      Assert.AreEqual(-1, GDTSharedUtilities.GetMinusTolShowNeg());
      app.WriteRegistryInt("Option", "MinusTolShowNeg", 1, true);
      GDTSharedUtilities.ReadMinusTolShowNeg();
      Assert.AreEqual(1, GDTSharedUtilities.GetMinusTolShowNeg());
    }

    [TestMethod]
    public void APartProgramIsBuiltSavedAndOpenedAgain()
    {
      // A unique name in the temp folder, so that no run reuses a program saved by another.
      string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".PRG");
      GDTSharedUtilities.OpenPartProgram(true, file, "", "CMM1", UNITTYPE.MM);
      GDTSharedUtilities.AddMode("DCC");
      GDTSharedUtilities.AddDisplayPrecision("4");
      Command hit = GDTSharedUtilities.AddCommand(OBTYPE.FEATURE_POINT, false);
      // Besides the point data, SetHitPoint sets the NORM_RELEARN and USE_THEO fields checked
      // below.
      GDTSharedUtilities.SetHitPoint(hit, "1", "2", "3", "0", "0", "1", "1.1", "2.1", "3.1", "0", "1", "0", "2");
      Assert.AreEqual("1", hit.GetText(ENUM_FIELD_TYPES.NORM_RELEARN, 0));
      Assert.AreEqual("2", hit.GetText(ENUM_FIELD_TYPES.USE_THEO, 0));
      // Save writes one line per command, its type and then FIELD:index=text pairs joined by tabs.
      // Open reads these lines back in the same order.
      GDTSharedUtilities.SavePartProgram();
      GDTSharedUtilities.CloseActivePartProgram();
      Assert.IsNull(GDTSharedUtilities.GetPCDApp().ActivePartProgram);

      // Opening with false reads the saved file: three commands come back in the order they were
      // added, with their field text.
      GDTSharedUtilities.OpenPartProgram(false, file, "CMM1");
      Commands commands = GDTSharedUtilities.GetCommands();
      Assert.AreEqual(3, commands.Count);
      Assert.AreEqual("DCC", commands.Item(1).GetText(ENUM_FIELD_TYPES.MODE_TYPE, 0));
      Assert.AreEqual("4", commands.Item(2).GetText(ENUM_FIELD_TYPES.PRECISION, 0));
      new SharedUtilitiesClass().checkMeasXyzValues(commands.Item(3), new[] { 1.1, 2.1, 3.1 });
      Assert.IsFalse(GDTSharedUtilities.GetProgram().EditWindow.Visible);

      GDTSharedUtilities.QuitPartProgram();
      Assert.IsNull(GDTSharedUtilities.GetProgram());
      Assert.IsNull(GDTSharedUtilities.GetCommands());
      // PartPrograms.Open reads the file with File.ReadAllLines, so a missing file throws
      // FileNotFoundException.
      Assert.ThrowsException<FileNotFoundException>(() => GDTSharedUtilities.OpenPartProgram(false, file + ".missing", "CMM1"));
    }

    [TestMethod]
    public void FilesAreReadSavedAndParsed()
    {
      string file = Path.Combine(TestPaths.NewAutomationTestsPath(), "dims.txt");
      List<object> lines = new List<object>();
      // ReadFile gives false both for a missing file and for an empty one.
      Assert.IsFalse(GDTSharedUtilities.ReadFile(file, ref lines));
      GDTSharedUtilities.SaveFile(file, "");
      Assert.IsFalse(GDTSharedUtilities.ReadFile(file, ref lines));

      GDTSharedUtilities.SaveFile(file, "DIM1  LOC1 \n\nDIM2");
      Assert.IsTrue(GDTSharedUtilities.ReadFile(file, ref lines));
      // Blank lines are dropped, and the others are kept exactly as written, trailing spaces
      // included.
      CollectionAssert.AreEqual(new object[] { "DIM1  LOC1 ", "DIM2" }, lines);

      List<string> words = new List<string>();
      GDTSharedUtilities.ParseLine((string)lines[0], ref words);
      // Runs of spaces separate words and empty words are dropped, so "DIM1  LOC1 " gives two
      // words.
      CollectionAssert.AreEqual(new[] { "DIM1", "LOC1" }, words);
    }

    [TestMethod]
    public void GetStackTraceModelNameNamesItsCaller()
    {
      // The name returned includes that of the calling test method.
      StringAssert.Contains(GDTSharedUtilities.GetStackTraceModelName(), "GetStackTraceModelNameNamesItsCaller");
    }
  }
}
