/*
 * Reads and writes named values under one HKEY_LOCAL_MACHINE subkey fixed at construction. write
 * returns the value it replaces, which is null when the name was unset. Both methods throw when
 * the subkey is absent rather than creating it.
 */
using System;
using Microsoft.Win32;

namespace SharedUtilities
{
  public class RegistryInfo
  {
    private string SubKey { get; set; }

    public RegistryInfo(string subKey)
    {
      SubKey = subKey;
    }

    public object read(string key)
    {
      var rk = Registry.LocalMachine.OpenSubKey(SubKey, false);
      if (rk == null)
      {
        throw new Exception("HKLM SubKey doesn't exist:" + key);
      }

      var value = rk.GetValue(key);
      rk.Close();
      return value;
    }

    public object write(string key, object value)
    {
      //DTS PR700414, preserve the old value and return it to the caller
      var oldValue = read(key);
      var rk = Registry.LocalMachine.OpenSubKey(SubKey, true);
      if (rk == null)
      {
        throw new Exception("HKLM SubKey doesn't exist:" + key);
      }
      rk.SetValue(key, value);
      rk.Close();
      return oldValue;
    }
  }
}
