using System;
using System.IO;

namespace SharedUtilities.Tests
{
  // A new AutomationTestsPath (with its Pcdlrn\Dependencies folder) for a test, set in the environment as the code reads it.
  internal static class TestPaths
  {
    public static string NewAutomationTestsPath()
    {
      // A fresh GUID gives each call its own folder; the trailing slash is kept in the stored
      // value.
      string folder = Path.Combine(Path.GetTempPath(), "atp-" + Guid.NewGuid().ToString("N")) + "/";
      Directory.CreateDirectory(Path.Combine(folder, "Pcdlrn", "Dependencies"));
      // Process-wide setting: the most recent call wins for every test.
      Environment.SetEnvironmentVariable("AutomationTestsPath", folder);
      return folder;
    }
  }
}
