using System;
using System.Collections.Generic;
using System.Linq;

namespace SharedUtilities
{
  public class RegistrySettings : IRegistrySettings
  {
    private List<Item> Items { get; set; }

    private RegistryInfo RegistryInfo { get; set; }

    //Added new HKCU rwad-write capbilities for DTS PR929642. 
    private CurrentRegistryInfo CurrentRegistryInfo { get; set; }

    /// <summary>
    /// Only a subkey containing "WOW6432Node" gets the HKLM helper; any other gets the HKCU helper.
    /// So set/restore and CurrentUserset/CurrentUserrestore each need the matching kind of subkey.
    /// </summary>
    public RegistrySettings(string subKey)
    {
      //If Else added to differentiate HKCU and HKLM SubKey.
      if (subKey.Contains("WOW6432Node"))
      {
        this.RegistryInfo = new RegistryInfo(subKey);
        Items = new List<Item>();
      }
      else
      {
        this.CurrentRegistryInfo = new CurrentRegistryInfo(subKey);
        Items = new List<Item>();
      }
    }

    public void set(string key, object newValue)
    {
      // Each entry keeps the value from before this write, or null if none existed.
      Items.Add(new Item
      {
        Key = key,
        Value = this.RegistryInfo.write(key, newValue)
      });
    }

    public void restore()
    {
      // The newest old value first, so that a key set twice ends at its first value.
      Items.AsEnumerable().Reverse().ToList().ForEach(r => this.RegistryInfo.write(r.Key, r.Value));
    }

    //Added new HKCU read-write capbilities for DTS PR929642. 
    public void CurrentUserset(string key, object newValue)
    {
      Items.Add(new Item
      {
        Key = key,
        Value = this.CurrentRegistryInfo.CurrentUserwrite(key, newValue)
      });
    }

    //Added new HKCU read-write capbilities for DTS PR929642. 
    public void CurrentUserrestore()
    {
      // Replayed newest first, like restore. Items is never cleared, so a second call writes the
      // same values again.
      Items.AsEnumerable().Reverse().ToList().ForEach(r => this.CurrentRegistryInfo.CurrentUserwrite(r.Key, r.Value));
    }

    private class Item
    {
      public string Key
      {
        get;
        set;
      }

      public object Value
      {
        get;
        set;
      }
    }
  }
}
