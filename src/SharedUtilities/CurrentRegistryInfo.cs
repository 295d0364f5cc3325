/*
 * Reads and writes named values under one subkey of HKEY_CURRENT_USER, given once at construction.
 * CurrentUserwrite reads the present value before setting the new one and returns it, so a caller
 * can later write it back; neither method creates the subkey.
 */
using System;
using Microsoft.Win32;

namespace SharedUtilities
{
  /// <summary>
  /// CurentRegistryInfo helps to write/read HKEY_CURRENT_USER in the regitsry. DTS PR929642
  /// </summary>
  public class CurrentRegistryInfo
  {
    private string SubKey
    {
      get;
      set;
    }

    public CurrentRegistryInfo(string subKey)
    {
      SubKey = subKey;
    }

    public object CurrentUserread(string key)
    {
      var rk = Registry.CurrentUser.OpenSubKey(SubKey, false);
      if (rk == null)
      {
        throw new Exception("HKCU SubKey doesn't exist:" + key);
      }

      var value = rk.GetValue(key);
      rk.Close();
      return value;
    }

    public object CurrentUserwrite(string key, object value)
    {
      // Reading first means a missing subkey already throws here, and a name not yet set comes
      // back as null.
      var oldValue = CurrentUserread(key);
      var rk = Registry.CurrentUser.OpenSubKey(SubKey, true);
      if (rk == null)
      {
        throw new Exception("HKCU SubKey doesn't exist:" + key);
      }
      rk.SetValue(key, value);
      rk.Close();
      return oldValue;
    }
  }
}
