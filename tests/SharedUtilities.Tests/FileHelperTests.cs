/*
 * Tests three file helpers in a fresh automation folder. The first rewrites a GBK-encoded P2X
 * report file to point at a deploy folder. The second swaps one DLL file for another and then puts
 * both back. The third builds paths under the common application data folder.
 */
using System;
using System.IO;
using System.Text;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using SharedUtilities;

namespace SharedUtilities.Tests
{
  [TestClass]
  public class FileHelperTests
  {
    [TestMethod]
    public void ChangeP2XPointsNameAtTheDeploymentFolder()
    {
      string folder = TestPaths.NewAutomationTestsPath();
      string p2x = Path.Combine(folder, "report.P2X");
      // The file is written and read back in GBK, so the Chinese title line must come through
      // changeP2X's rewrite unchanged.
      Encoding gbk = Encoding.GetEncoding("GBK");
      File.WriteAllLines(p2x, new[] { "[Excel]", "NAME=C:\\old\\report.XLS", "", "TITLE=测量报告" }, gbk);

      Print2Excel.changeP2X(p2x, @"D:\Deploy", "Result");

      // NAME now points at the deploy folder with the new base name and .XLS, the other lines are
      // kept, and the blank line is gone.
      CollectionAssert.AreEqual(new[] { "[Excel]", @"NAME=D:\Deploy\Result.XLS", "TITLE=测量报告" }, File.ReadAllLines(p2x, gbk));
    }

    [TestMethod]
    public void InterfacDllSetupSwapsTheInterfaceDllAndBack()
    {
      // The folder path ends in a separator, as the folder + "Pcdlrn/..." joins elsewhere show, so
      // it is trimmed before Path.Combine.
      string folder = TestPaths.NewAutomationTestsPath().TrimEnd('/');
      File.WriteAllText(Path.Combine(folder, "Interfac.dll"), "original");
      // When the source DLL is missing, set leaves the target file as it was.
      InterfacDllSetup missing = new InterfacDllSetup(folder, "Missing.dll", "Interfac.dll");
      missing.set();
      Assert.AreEqual("original", File.ReadAllText(Path.Combine(folder, "Interfac.dll")));

      File.WriteAllText(Path.Combine(folder, "Ipp.dll"), "ipp");
      InterfacDllSetup setup = new InterfacDllSetup(folder, "Ipp.dll", "Interfac.dll");
      // With the source present, set keeps the old target as Interfac.dllsave and moves the source
      // over the target. Restore undoes both steps.
      setup.set();
      Assert.AreEqual("ipp", File.ReadAllText(Path.Combine(folder, "Interfac.dll")));
      Assert.AreEqual("original", File.ReadAllText(Path.Combine(folder, "Interfac.dllsave")));
      Assert.IsFalse(File.Exists(Path.Combine(folder, "Ipp.dll")));

      setup.restore();
      Assert.AreEqual("ipp", File.ReadAllText(Path.Combine(folder, "Ipp.dll")));
      Assert.AreEqual("original", File.ReadAllText(Path.Combine(folder, "Interfac.dll")));
      Assert.IsFalse(File.Exists(Path.Combine(folder, "Interfac.dllsave")));
    }

    [TestMethod]
    public void HexagonPathGivesTheSharedDataFolder()
    {
      string shared = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
      Assert.AreEqual(shared, HexagonPath.GetSystemVisibleDataPath());
      // The performance path is joined with backslashes and ends in one, whatever the platform.
      Assert.AreEqual(shared + @"\Hexagon\PC-DMIS\PerformanceTestData\", HexagonPath.GetSystemVisiblePerformanceTestDataPath());
    }
  }
}
