// Stand-in for Windows' regedit.exe, not regedit itself: `regedit.exe /s file.reg` imports a .reg file (header REGEDIT4
// or "Windows Registry Editor Version 5.00"; [HKEY_CURRENT_USER\...] and [HKEY_LOCAL_MACHINE\...] keys; "name"="text",
// "name"=dword:hex and @= values) into the registry as Mono keeps it.
using System;
using System.IO;
using System.Text;
using Microsoft.Win32;

namespace RegImport
{
  static class Program
  {
    static int Main(string[] args)
    {
      // The file comes last; "/s" before it asks for no questions, and none are asked.
      string[] lines = File.ReadAllLines(args[args.Length - 1]);
      if (lines.Length == 0 || (lines[0].Trim() != "REGEDIT4" && lines[0].Trim() != "Windows Registry Editor Version 5.00"))
      {
        Console.Error.WriteLine("Not a registry file: " + args[args.Length - 1]);
        return 1;
      }

      RegistryKey key = null;
      for (int i = 1; i < lines.Length; i++)
      {
        string line = lines[i].Trim();
        if (line.Length == 0 || line.StartsWith(";"))
        {
          continue;
        }
        if (line.StartsWith("[") && line.EndsWith("]"))
        {
          if (key != null)
          {
            key.Close();
          }
          key = CreateKey(line.Substring(1, line.Length - 2));
          continue;
        }

        int at = 0;
        string name = line.StartsWith("@") ? "" : ReadString(line, ref at);
        string data = line.Substring(line.IndexOf('=', at) + 1).Trim();
        if (data.StartsWith("dword:", StringComparison.OrdinalIgnoreCase))
        {
          key.SetValue(name, unchecked((int)Convert.ToUInt32(data.Substring(6), 16)), RegistryValueKind.DWord);
        }
        else
        {
          int start = 0;
          key.SetValue(name, ReadString(data, ref start));
        }
      }
      if (key != null)
      {
        key.Close();
      }
      return 0;
    }

    private static RegistryKey CreateKey(string path)
    {
      int slash = path.IndexOf('\\');
      string hive = slash < 0 ? path : path.Substring(0, slash);
      string subKey = slash < 0 ? "" : path.Substring(slash + 1);
      switch (hive)
      {
        case "HKEY_CURRENT_USER":
          return Registry.CurrentUser.CreateSubKey(subKey);
        case "HKEY_LOCAL_MACHINE":
          return Registry.LocalMachine.CreateSubKey(subKey);
        // Only these two hives are handled, unlike regedit, which also imports HKEY_CLASSES_ROOT
        // and HKEY_USERS keys and deletes keys written as [-...].
        default:
          throw new NotSupportedException("Hive not handled: " + hive);
      }
    }

    // The quoted string that starts at text[at], its \\ and \" escapes undone; at moves past its closing quote.
    private static string ReadString(string text, ref int at)
    {
      StringBuilder value = new StringBuilder();
      for (at++; text[at] != '"'; at++)
      {
        if (text[at] == '\\')
        {
          at++;
        }
        value.Append(text[at]);
      }
      at++;
      return value.ToString();
    }
  }
}
