// Stand-in for PC-DMIS's automation object Application (COM library PCDLRN), not PC-DMIS itself; written from
// the callers in src/. One PC-DMIS per process: every Application object sees the same state, as every COM
// client of one running PC-DMIS does. Creating one starts the program PCDLRN.exe beside this assembly when no
// PCDLRN process runs, as COM activation starts PC-DMIS; Quit ends it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace PCDLRN
{
  public class Application
  {
    private static readonly Dictionary<string, object> settings = new Dictionary<string, object>();
    private static readonly PartPrograms partPrograms = new PartPrograms();
    private static bool visible = false;

    public Application()
    {
      if (Process.GetProcessesByName("PCDLRN").Length == 0)
      {
        string exe = Path.Combine(Path.GetDirectoryName(typeof(Application).Assembly.Location), "PCDLRN.exe");
        Process.Start(new ProcessStartInfo(exe) { UseShellExecute = false }).Dispose();
      }
    }

    public int MajorVersion
    {
      // Here the version is this assembly's own, where PC-DMIS gives its own version.
      get { return typeof(Application).Assembly.GetName().Version.Major; }
    }

    public int MinorVersion
    {
      get { return typeof(Application).Assembly.GetName().Version.Minor; }
    }

    public bool Visible
    {
      get { return visible; }
      set { visible = value; }
    }

    public bool UserExit { get; set; }

    public PartPrograms PartPrograms
    {
      get { return partPrograms; }
    }

    public PartProgram ActivePartProgram
    {
      get { return partPrograms.Active; }
    }

    // Whether PC-DMIS runs, waiting up to the given number of seconds for it.
    public bool WaitUntilReady(int seconds)
    {
      for (int waited = 0; Process.GetProcessesByName("PCDLRN").Length == 0; waited += 100)
      {
        if (waited >= seconds * 1000)
          return false;
        Thread.Sleep(100);
      }
      return true;
    }

    public void Quit()
    {
      partPrograms.CloseAll();
      foreach (Process process in Process.GetProcessesByName("PCDLRN"))
      {
        process.Kill();
        process.WaitForExit();
      }
    }

    // PC-DMIS's settings, by section and entry. The last argument of the Write methods is taken and not used.
    public int GetRegistryInt(string section, string entry, int defaultValue)
    {
      return Convert.ToInt32(GetSetting(section, entry, defaultValue));
    }

    public string GetRegistryString(string section, string entry, string defaultValue)
    {
      return Convert.ToString(GetSetting(section, entry, defaultValue));
    }

    public bool GetRegistryBool(string section, string entry, bool defaultValue)
    {
      return Convert.ToBoolean(GetSetting(section, entry, defaultValue));
    }

    public void WriteRegistryInt(string section, string entry, int value, bool flag)
    {
      settings[section + "\\" + entry] = value;
    }

    public void WriteRegistryString(string section, string entry, string value, bool flag)
    {
      settings[section + "\\" + entry] = value;
    }

    public void WriteRegistryBool(string section, string entry, bool value, bool flag)
    {
      settings[section + "\\" + entry] = value;
    }

    private static object GetSetting(string section, string entry, object defaultValue)
    {
      object value;
      return settings.TryGetValue(section + "\\" + entry, out value) ? value : defaultValue;
    }
  }
}
