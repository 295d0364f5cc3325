/*
 * Tests the registry helpers on two keys, one in HKLM and one in HKCU, each with a GUID name,
 * created at class start and deleted at class cleanup. RegistryInfo and CurrentRegistryInfo read
 * and write a value and return the one they replaced. RegistrySettings keeps the old value when it
 * sets a new one and writes it back on restore. SetRegistry makes the values in
 * Pcdlrn/Dependencies/Registry.dat appear in the registry.
 */
using System;
using System.IO;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Microsoft.Win32;
using SharedUtilities;

namespace SharedUtilities.Tests
{
  [TestClass]
  public class RegistryTests
  {
    /// <summary>
    /// The GUID suffix keeps the keys of separate runs apart, so cleanup deletes only this run's
    /// own keys.
    /// </summary>
    private static readonly string hklmKey = @"SOFTWARE\WOW6432Node\ATPTests\" + Guid.NewGuid().ToString("N");
    private static readonly string hkcuKey = @"Software\ATPTests\" + Guid.NewGuid().ToString("N");

    [ClassInitialize]
    public static void CreateKeys(TestContext context)
    {
      // Each key starts with Value set to "old", and every test that changes it puts "old" back.
      Registry.LocalMachine.CreateSubKey(hklmKey).SetValue("Value", "old");
      Registry.CurrentUser.CreateSubKey(hkcuKey).SetValue("Value", "old");
    }

    [ClassCleanup]
    public static void DeleteKeys()
    {
      // With false, a key that is already gone is not an error.
      Registry.LocalMachine.DeleteSubKeyTree(hklmKey, false);
      Registry.CurrentUser.DeleteSubKeyTree(hkcuKey, false);
    }

    [TestMethod]
    public void RegistryInfoReadsAndWritesHklmReturningTheOldValue()
    {
      RegistryInfo info = new RegistryInfo(hklmKey);
      // write returns the value it replaced, so the second write both restores "old" and reports
      // "new".
      Assert.AreEqual("old", info.write("Value", "new"));
      Assert.AreEqual("new", info.read("Value"));
      Assert.AreEqual("new", info.write("Value", "old"));
    }

    [TestMethod]
    public void CurrentRegistryInfoReadsAndWritesHkcuReturningTheOldValue()
    {
      CurrentRegistryInfo info = new CurrentRegistryInfo(hkcuKey);
      Assert.AreEqual("old", info.CurrentUserwrite("Value", "new"));
      Assert.AreEqual("new", info.CurrentUserread("Value"));
      Assert.AreEqual("new", info.CurrentUserwrite("Value", "old"));
    }

    [TestMethod]
    public void AMissingSubKeyThrows()
    {
      // A missing subkey throws a plain Exception whose message names the hive and the value name,
      // for a write and for a read alike.
      Exception hklm = Assert.ThrowsException<Exception>(() => new RegistryInfo(hklmKey + @"\Missing").write("Value", 1));
      Assert.AreEqual("HKLM SubKey doesn't exist:Value", hklm.Message);
      Exception hkcu = Assert.ThrowsException<Exception>(() => new CurrentRegistryInfo(hkcuKey + @"\Missing").CurrentUserread("Value"));
      Assert.AreEqual("HKCU SubKey doesn't exist:Value", hkcu.Message);
    }

    [TestMethod]
    public void RegistrySettingsRestoresTheOldValues()
    {
      // set and restore act on HKLM, while CurrentUserset and CurrentUserrestore act on HKCU. Each
      // object here therefore uses only the pair that matches its key's hive.
      IRegistrySettings machine = new RegistrySettings(hklmKey);
      machine.set("Value", "machine");
      Assert.AreEqual("machine", new RegistryInfo(hklmKey).read("Value"));
      machine.restore();
      Assert.AreEqual("old", new RegistryInfo(hklmKey).read("Value"));

      IRegistrySettings user = new RegistrySettings(hkcuKey);
      user.CurrentUserset("Value", "user");
      Assert.AreEqual("user", new CurrentRegistryInfo(hkcuKey).CurrentUserread("Value"));
      user.CurrentUserrestore();
      Assert.AreEqual("old", new CurrentRegistryInfo(hkcuKey).CurrentUserread("Value"));
    }

    [TestMethod]
    public void SetRegistryImportsRegistryDat()
    {
      string folder = TestPaths.NewAutomationTestsPath();
      string name = Guid.NewGuid().ToString("N");
      // In .reg text, a doubled backslash stands for one backslash and a backslash-quote for a
      // quote. The file holds a string value, a DWORD and a default value under HKCU, and one
      // string value under HKLM.
      File.WriteAllText(Path.Combine(folder, "Pcdlrn", "Dependencies", "Registry.dat"),
        "Windows Registry Editor Version 5.00\r\n\r\n" +
        "[HKEY_CURRENT_USER\\Software\\ATPTests\\" + name + "]\r\n\"Text\"=\"C:\\\\PCDMIS \\\"2024\\\"\"\r\n\"Number\"=dword:0000002a\r\n@=\"default\"\r\n\r\n" +
        "[HKEY_LOCAL_MACHINE\\SOFTWARE\\WOW6432Node\\ATPTests\\" + name + "]\r\n\"Text\"=\"machine\"\r\n");

      new SharedUtilitiesClass().SetRegistry();

      CurrentRegistryInfo user = new CurrentRegistryInfo(@"Software\ATPTests\" + name);
      // The escapes are undone: the doubled backslash becomes one and the escaped quotes become
      // plain quotes.
      Assert.AreEqual("C:\\PCDMIS \"2024\"", user.CurrentUserread("Text"));
      // The dword data is hexadecimal, 2a, and reads back as the int 42.
      Assert.AreEqual(42, user.CurrentUserread("Number"));
      // The @= line sets the key's default value, which is read with an empty name.
      Assert.AreEqual("default", user.CurrentUserread(""));
      Assert.AreEqual("machine", new RegistryInfo(@"SOFTWARE\WOW6432Node\ATPTests\" + name).read("Text"));
      // These keys lie outside the two that class cleanup removes, so they are deleted here.
      Registry.CurrentUser.DeleteSubKeyTree(@"Software\ATPTests\" + name);
      Registry.LocalMachine.DeleteSubKeyTree(@"SOFTWARE\WOW6432Node\ATPTests\" + name);
    }
  }
}
