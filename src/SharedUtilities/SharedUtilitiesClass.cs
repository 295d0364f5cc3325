using System;
using System.Diagnostics;
using System.Linq;

using System.Security.Principal;
using System.IO;
using PCDLRN;
using System.Threading;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace SharedUtilities
{
  public class SharedUtilitiesClass
  {
    public enum OpeningMode { OFFLINE, PORTABLE, LASER, PORTABLELASER, LMS, NOCRASHDUMP }
    public enum PortableInterface { NONE, ROMER, AXILA, ROMERRDS, FARO, LEICA, LEICARIO, LEICATPS, SMXLASER }
    public enum LaserInterface { NONE, PERCEPTRON, CMS, ROMERINTEGRATED }
    public enum PortableLaserInterface { NONE, ROMERRDS_ROMERINTEGRATED, ROMERRDS_CMS }
    
    // Flags controlling the search order, these flags correspond to the DTS
    // PR921361 and PR922185, which might be useful in Test Automation.
    [Flags]
    public enum SeachOrderOptions
    {
      SearchAlignmentInCurrentFolder = 0x0001,
      SearchAlignmentInUserSpecifiedFolder = 0x0002,
      SearchAlignmentInCurrentFolderFirst = 0x0004,
      SearchProbeInCurrentFolder = 0x0008,
      SearchProbeInUserSpecifiedFolder = 0x0010,
      SearchProbeInCurrentFolderFirst = 0x0020,
      SearchSubroutineInCurrentFolder = 0x0040,
      SearchSubroutineInUserSpecifiedFolder = 0x0080,
      SearchSubroutineInCurrentFolderFirst = 0x0100,
    }

    private SeachOrderOptions globalSearchOrder = 0;
    /// <summary>
    /// Set on the first overload and cleared by the restore. While it is set, later overloads keep
    /// the first saved values, so the restore goes back to the state before any overload.
    /// </summary>
    private Boolean needsToRestoreProbePath = false;
    private string SectionName = "Option";
    private string SearchOrderEntryName = "SearchOrder";
    private string LoadProbeUserSearchDirectoryEntryName = "LoadProbeUserSearchDirectory";
    private SeachOrderOptions saveGlobalSearchOrder = 0;
    private string saveLoadProbeUserSearchDirectoryEntryName = null;
    /// <summary>
    /// Equals 0x0038, the three probe bits.
    /// </summary>
    private SeachOrderOptions probeMask = SeachOrderOptions.SearchProbeInCurrentFolder |
                                         SeachOrderOptions.SearchProbeInUserSpecifiedFolder |
                                         SeachOrderOptions.SearchProbeInCurrentFolderFirst;

    public static Application GetPCDApp()
    {
      Application pcdLrn = null;

      // Only attaches to a running process and never starts one. If no process name contains
      // "PCDLRN", this returns null.
      if (IsProcessOpen("PCDLRN"))
      {
        Type appType = GetAppType(() => Type.GetTypeFromProgID("PCDLRN.Application"));
        pcdLrn = (Application)Activator.CreateInstance(appType);
      }

      return pcdLrn;
    }

    // The type of PC-DMIS's Application: the one that the setting ATPPcdmisAppType names (an assembly-qualified
    // type name) when it is set, else the COM look-up.
    private static Type GetAppType(Func<Type> comLookUp)
    {
      string appType = Environment.GetEnvironmentVariable("ATPPcdmisAppType");
      // With throwOnError set to true, a name that cannot be loaded throws instead of returning
      // null.
      return String.IsNullOrEmpty(appType) ? comLookUp() : Type.GetType(appType, true);
    }

    public static bool IsProcessOpen(string name)
    {
      foreach (Process clsProcess in Process.GetProcesses())
      {
        // A case-sensitive substring match, so any process whose name contains the text counts.
        if (clsProcess.ProcessName.Contains(name))
        {
          return true;
        }
      }

      return false;
    }
    /// <summary>
    /// Returns the first match in enumeration order, or null when there is none.
    /// </summary>
    public static Process GetProcessByName(string name)
    {
        foreach (Process clsProcess in Process.GetProcesses())
        {
            if (clsProcess.ProcessName.Contains(name))
            {
                return clsProcess;
            }
        }

        return null;
    }

    // DTS PR922185 : In previous releases the user could only specify the single search order path to locate both alignent and subroutine.
    // with new modification in the PC-DMIS, tester can specify individual search .
    // overloaded function for SearchOrder Setting.
    public Boolean overloadProbeSearchOrderAndPath(SeachOrderOptions probeSearchOrder, string probeSearchPath)
    {
      Application theApp = GetPCDApp();

      if (theApp == null)
        return false;
      // 0x0001 | 0x0008 | 0x0040 = 0x0049, used when the entry is not stored yet.
      int defValForRegistryInt = (int)(SeachOrderOptions.SearchAlignmentInCurrentFolder | SeachOrderOptions.SearchProbeInCurrentFolder | SeachOrderOptions.SearchSubroutineInCurrentFolder);
      globalSearchOrder = (SeachOrderOptions)theApp.GetRegistryInt(this.SectionName, this.SearchOrderEntryName, defValForRegistryInt);

      if (!needsToRestoreProbePath)
      {
        saveGlobalSearchOrder = globalSearchOrder;
        saveLoadProbeUserSearchDirectoryEntryName = theApp.GetRegistryString(this.SectionName, this.LoadProbeUserSearchDirectoryEntryName, "");
        needsToRestoreProbePath = true;
      }
      // For searching Probe so clear the Probe bits
      globalSearchOrder = globalSearchOrder & ~probeMask;
      globalSearchOrder = globalSearchOrder | (probeSearchOrder & probeMask);
      // Now change the search order
      theApp.WriteRegistryInt(SectionName, SearchOrderEntryName, (int)globalSearchOrder, true);
      // The directory is written only when the user-specified-folder bit is requested and the path
      // is non-empty. Otherwise the stored directory stays as it is.
      if ((probeSearchOrder & SeachOrderOptions.SearchProbeInUserSpecifiedFolder) != 0 && probeSearchPath != null && probeSearchPath != "")
      // Will need to save and restore this if previously saved
      {
        theApp.WriteRegistryString(SectionName, LoadProbeUserSearchDirectoryEntryName, probeSearchPath, true);
      }
      return true;
    }

    public Boolean restoreOverloadProbeSearchOrderAndPath(Application theApp = null)
    {
      if (!needsToRestoreProbePath)
      {
        return false;
      }

      // A caller that already holds the application can pass it. Otherwise this attaches to a
      // running PC-DMIS, and nothing is restored if none runs.
      Application pcdLrn = theApp != null ? theApp : SharedUtilitiesClass.GetPCDApp();

      if (pcdLrn == null)
        return false;

      // The flag is cleared before writing, so if a write throws, a later call (such as the
      // finalizer) does not try again.
      needsToRestoreProbePath = false;

      pcdLrn.WriteRegistryString(SectionName, LoadProbeUserSearchDirectoryEntryName, saveLoadProbeUserSearchDirectoryEntryName, true);
      pcdLrn.WriteRegistryInt(SectionName, SearchOrderEntryName, (int)saveGlobalSearchOrder, true);
      return true;
    }

    // Double value extracted from GetText has default precision of 6. Compose a format string with a precision mentioned.
    // e.g., "{0:0.######}" for a precision of 6. When the precision is mentioned as 0, it formats without decimal place.
    // e.g., "{0:0.}" which removes the decimal point altogether.
    public string getFormatStringForDoubles(int decimals)
    {
      // The # placeholders drop trailing zeros. For example, decimals 3 gives "{0:0.###}", and
      // 1.500 prints as "1.5". Zero or a negative count gives "{0:0.}".
      string formatString = "{0:0.";

      // Appending #'s for specified number of decimals.
      for (int i = 0; i < decimals; i++)
      {
        formatString += "#";
      }

      // Finally append "}" to complete the format string.
      formatString += "}";
      return formatString;
    }


    // Ensures that values are comparable for comparison by using the same number of decimals in both. The value
    // with the larger number of decimals is rounded to the smaller number of decimals.
    // e.g., value1 = 1.5, value2 = 1.555555, decimals1 = 1; decimals2 = 6
    // Same as: 1.555555 is rounded into 1.6
    // After conversion: value1 = 1.5, value2 = 1.6
    public void makeValuesComparable(ref double value1, ref double value2, int decimals1, int decimals2)
    {
      // No conversion is needed, if the two values have same precision.
      if (decimals1 == decimals2)
      {
        return;
      }

      // Copy the value with a higher precision value into srcValue. decimals is the lowest precision of two values.
      double srcValue = (decimals1 > decimals2 ? value1 : value2);
      int decimals = (decimals1 > decimals2 ? decimals2 : decimals1);

      // Formatting and parsing both use the current culture, so the rounded text converts back.
      string convertedValueString = String.Format(getFormatStringForDoubles(decimals), srcValue);

      // Convert the successful conversion into double.
      if (decimals1 > decimals2)
      {
        value1 = Convert.ToDouble(convertedValueString);
      }
      else
      {
        value2 = Convert.ToDouble(convertedValueString);
      }
    }

    // Verifying field value with rounding off and all decimals does not work. GetText value double has fixed precision of 6, but the target 
    // value could have a lower precision. So to perform a comparable check, this function rounds the higher precision value to the lower precision.
    // e.g., double value = 1.5555555535 with precision of 10 decimal places. OM.DimMeas.GetText(0) returns 1.555556. System.Math.Round((Double)1.555556, 6);
    // returns 1.555556, but the actual value had a very small difference with rounded off value and previously it was failing, with this 
    // function call fix, it works with comparing values of the same precision.
    public void checkFieldValue(Command theCommand, ENUM_FIELD_TYPES fieldType, int typeIndex, string expectedValue)
    {
      double tolerance = 0.0001;
      string resultValueString = theCommand.GetText(fieldType, typeIndex);
      string resultValueStringForComparison = expectedValue;
      string[] valueArrayResult = new string[] { resultValueString, "" };
      string[] valueArrayExpected = new string[] { resultValueStringForComparison, "" };

      int decimalPosition = resultValueString.LastIndexOf(".");
      if (decimalPosition >= 0)
      {
        valueArrayResult = resultValueString.Split(char.Parse("."));
      }

      decimalPosition = resultValueStringForComparison.LastIndexOf(".");
      if (decimalPosition > 0)
      {
        valueArrayExpected = resultValueStringForComparison.Split(char.Parse("."));
      }

      double resultValue = Convert.ToDouble(valueArrayResult[0]);
      double resultValueForCompare = Convert.ToDouble(valueArrayExpected[0]);

      // The integer parts differ by one when a value lies just below a whole number, e.g., 4.999999 and 5.
      Assert.AreEqual(resultValue, resultValueForCompare, 1);

      // Decimals are counted from the text, so "0.30" counts 2 and "0.3" counts 1. For example,
      // GetText "1.555556" against expected "1.56" rounds the result to 1.56 before the 0.0001
      // comparison. A value without a point counts 0, and the other value is rounded to a whole
      // number.
      int decimals1 = valueArrayResult[1].Length;
      int decimals2 = valueArrayExpected[1].Length;

      resultValue = Convert.ToDouble(resultValueString);
      resultValueForCompare = Convert.ToDouble(expectedValue);

      // makeValuesComparable rounds the value with more decimals to the smaller number of decimals,
      // so both values are compared with the same precision.
      makeValuesComparable(ref resultValue, ref resultValueForCompare, decimals1, decimals2);
      // 0.3 != 0.30 to take care against the DTS PR973464. 
      Assert.AreEqual(resultValue, resultValueForCompare, tolerance);
    }

    //This is an overloaded function for comparing a double value with value returned from GetText.
    public void checkFieldValue(Command theCommand, ENUM_FIELD_TYPES fieldType, double expectedValue, int typeIndex = 0)
    {
      // The tolerance is absolute: 0.0001 whatever the size of the value.
      double tolerance = 0.0001;
      string resultValueString = theCommand.GetText(fieldType, typeIndex);
      double resultValue = Convert.ToDouble(resultValueString);

      Assert.AreEqual(expectedValue, resultValue, tolerance);
    }

    //Check Theo value in Dimensional command
    //Theo values are string format
    public void checkTheoXyzValues(Command theCommand, string[] expectedTheoXYZ, int typeIndex = 0)
    {
      // The array needs at least three entries, used as X, Y and Z. The first failing assert stops
      // the checks after it.
      checkFieldValue(theCommand, ENUM_FIELD_TYPES.THEO_X, typeIndex, expectedTheoXYZ[0]);
      checkFieldValue(theCommand, ENUM_FIELD_TYPES.THEO_Y, typeIndex, expectedTheoXYZ[1]);
      checkFieldValue(theCommand, ENUM_FIELD_TYPES.THEO_Z, typeIndex, expectedTheoXYZ[2]);
    }

    //Theo values are double format
    public void checkTheoXyzValues(Command theCommand, double[] expectedTheoXYZ, int typeIndex = 0)
    {
      // Each double becomes text first, so its decimal count comes from that text. For example,
      // 1.50 becomes "1.5" and is compared to one decimal.
      string[] expectedTheoXYZ_str = Array.ConvertAll(expectedTheoXYZ, Convert.ToString);
      checkTheoXyzValues(theCommand, expectedTheoXYZ_str, typeIndex);
    }

    //Check measured values in Dimensional command
    //Measured values are string format
    public void checkMeasXyzValues(Command theCommand, string[] expectedMeasXYZ, int typeIndex = 0)
    {
      checkFieldValue(theCommand, ENUM_FIELD_TYPES.MEAS_X, typeIndex, expectedMeasXYZ[0]);
      checkFieldValue(theCommand, ENUM_FIELD_TYPES.MEAS_Y, typeIndex, expectedMeasXYZ[1]);
      checkFieldValue(theCommand, ENUM_FIELD_TYPES.MEAS_Z, typeIndex, expectedMeasXYZ[2]);
    }
    //Measured values are double format
    public void checkMeasXyzValues(Command theCommand, double[] expectedMeasXYZ, int typeIndex = 0)
    {
      //Convert double values to string for comparison
      string[] expectedMeasXYZ_str = Array.ConvertAll(expectedMeasXYZ, Convert.ToString);
      checkMeasXyzValues(theCommand, expectedMeasXYZ_str, typeIndex);
    }

    //Check measured IJK values in Dimensional command
    //Measured IJK values are string format
    public void checkMeasIjkValues(Command theCommand, string[] expectedMeasIJK, int typeIndex = 0)
    {
      checkFieldValue(theCommand, ENUM_FIELD_TYPES.MEAS_I, typeIndex, expectedMeasIJK[0]);
      checkFieldValue(theCommand, ENUM_FIELD_TYPES.MEAS_J, typeIndex, expectedMeasIJK[1]);
      checkFieldValue(theCommand, ENUM_FIELD_TYPES.MEAS_K, typeIndex, expectedMeasIJK[2]);
    }
    //Measured IJK values are double format
    public void checkMeasIjkValues(Command theCommand, double[] expectedMeasIJK, int typeIndex = 0)
    {
      //Convert double values to string for comparison
      string[] expectedMeasIJK_str = Array.ConvertAll(expectedMeasIJK, Convert.ToString);
      checkMeasIjkValues(theCommand, expectedMeasIJK_str, typeIndex);
    }

    //Check measured values after PCD_COMMAND_EXECUTE
    public void checkMeasXyzValuesAfterExecution(Command theCommand, string[] expectedMeasXYZ, int typeIndex = 0)
    {
      // EXECUTE runs first so the measured fields hold the values of this run before they are
      // read.
      theCommand.EXECUTE();
      checkMeasXyzValues(theCommand, expectedMeasXYZ, typeIndex);
    }
    public void checkMeasXyzValuesAfterExecution(Command theCommand, double[] expectedMeasXYZ, int typeIndex = 0)
    {
      theCommand.EXECUTE();
      checkMeasXyzValues(theCommand, expectedMeasXYZ, typeIndex);
    }

    public Application StartPCDMIS(bool bUsePath = true, OpeningMode openingMode = OpeningMode.OFFLINE)
    {
      Application theApp = null;
      string path = Environment.GetEnvironmentVariable("ATPPcdmisExePath");

      // The path is used only when bUsePath is true and ATPPcdmisExePath is set. Otherwise the
      // instance comes from ATPPcdmisAppType or the CLSID look-up.
      if (bUsePath && path != null)
      {
        theApp = StartPCDMISFromPath(path, openingMode);
      }
      else
      {
        Type appType = GetAppType(() => Type.GetTypeFromCLSID(new Guid("0BDDF1EE-D4B0-4E83-8512-C77CAE3FCB65")));
        theApp = (Application)Activator.CreateInstance(appType);
      }

      //If the given Application path doesn't exist or is wrong, the "StartPCDMISFromPath()" returns null.If this case  
      //is possible in the test suite, StartPCDMIS should handle this case.
      //Two cases will return false:
      //1. Failed to start PCDMIS from the path given; this is the first executable of PCDMIS as well as the second one.
      //2. PCDMIS not responsive and not ready yet
      if (theApp == null || !theApp.WaitUntilReady(30))
      {
        Type appType = GetAppType(() => Type.GetTypeFromCLSID(new Guid("0BDDF1EE-D4B0-4E83-8512-C77CAE3FCB65")));
        theApp = (Application)Activator.CreateInstance(appType);
      }

      return theApp;
    }

    public Application StartPCDMISFromPath(string strPath, OpeningMode strOpeningMode, PortableInterface portableInterface = PortableInterface.NONE, LaserInterface laserInterface = LaserInterface.NONE, PortableLaserInterface portLaserInterface = PortableLaserInterface.NONE)
    {
      try
      {
        Application theApp = null;
        bool validityExe = false;

        strPath = strPath + "\\PCDLRN.exe";
        if (File.Exists(strPath))
        {
          validityExe = true;
        }
        else
        {
          Debug.WriteLine(strPath + " path does not exist.  Can not start PC-DMIS.");
          return theApp;
        }
        if(validityExe)
        {          
          ProcessStartInfo startupInfo = new ProcessStartInfo();
          startupInfo.FileName = strPath;

          // The OpeningMode name is matched in lower case. LMS matches no case and starts with no
          // arguments.
          switch (strOpeningMode.ToString().ToLower())
          {
            case "operator":
              startupInfo.Arguments = "/o";
              break;
            case "offline":
              startupInfo.Arguments = "/f";
              break;
            case "nocrashdump":
              startupInfo.Arguments = "/nocrashdump";
              break;
            case "portable":
              if (!String.IsNullOrEmpty(portableInterface.ToString()))
              {
                // NONE is still passed, as "/portable:NONE".
                startupInfo.Arguments = "/f /portable:" + portableInterface.ToString().ToUpper();
              }
              else
              {
                Debug.WriteLine("Value for the Parameter Portable_Interface is expected.");
                return theApp;
              }
              break;
            case "laser":
              if (!String.IsNullOrEmpty(laserInterface.ToString()))
              {
                startupInfo.Arguments = "/f /laser:" + laserInterface.ToString().ToUpper();
              }
              else
              {
                Debug.WriteLine("Value for the Parameter Laser_Interface is expected.");
                return theApp;
              }
              break;
            case "portablelaser":
              if (!String.IsNullOrEmpty(portLaserInterface.ToString()))
              {
                // The enum name is split at '_'. For example, ROMERRDS_CMS gives "/f
                // /portable:ROMERRDS /laser:CMS".
                startupInfo.Arguments = "/f /portable:" + portLaserInterface.ToString().Split('_')[0].ToUpper() + " /laser:" + portLaserInterface.ToString().Split('_')[1].ToUpper();
              }
              else
              {
                Debug.WriteLine("Value for the Parameter PortableLaser_Interface is expected.");
                return theApp;
              }
              break;
          }
          Debug.WriteLine(startupInfo.Arguments);
          Process.Start(startupInfo);
          if (strOpeningMode.ToString().ToLower() == "offline")
          {
            // Fixed waits before attaching: 13 s offline, 15 s in the other modes. If no PCDLRN
            // process exists by then, GetPCDApp returns null.
            Thread.Sleep(13000);
          }
          else
          {
            Thread.Sleep(15000);
          }
        }

        // Attaching goes through GetPCDApp, so any running process whose name contains "PCDLRN" is
        // used, not only the one just started.
        return GetPCDApp();
      }
      catch (Exception e)
      {
        // Any exception becomes a null return, which StartPCDMIS treats as a failed start and
        // answers with a new instance.
        Debug.WriteLine("Failed because of unexpected error. " + e.Message);
        return null;
      }
    }

    /// <summary>
    /// Restores only when an overload is still pending, and only while PC-DMIS is running, since no
    /// application is passed to the restore.
    /// </summary>
    ~SharedUtilitiesClass()
    {
      // An exception thrown on the finalizer thread would end the process.
      try
      {
        restoreOverloadProbeSearchOrderAndPath();
      }
      catch (Exception e)
      {
        Debug.WriteLine("Failed to restore the probe search order and path. " + e.Message);
      }
    }

    #region Additional shared methods
    /// <summary>
    /// Checks the current token. Under UAC, an administrator account that is not elevated returns
    /// false.
    /// </summary>
    public static bool IsAdministrator()
    {
      WindowsPrincipal principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());
      return principal.IsInRole(WindowsBuiltInRole.Administrator);
    }

    //Verify PC-DMIS is already closed
    public void VerifyPCDMISClosed()
    {
      //Checking PCD Process
      Process[] pcd = Process.GetProcessesByName("PCDLRN");
      // PCDLRN is checked three times, with waits of 3 s and then 5 s between the checks. Only
      // processes still present at the third check are killed.
      if (pcd.Length > 0)
      {
        Thread.Sleep(3000);
      }
      else
      {
        return;
      }

      //Checking PCD Process
      pcd = Process.GetProcessesByName("PCDLRN");
      if (pcd.Length > 0)
      {
        Thread.Sleep(5000);
      }
      else
      {
        return;
      }

      //Kill PCD Process if still not closed
      pcd = Process.GetProcessesByName("PCDLRN");
      if (pcd.Length > 0)
      {
        for (int i = 0; i < pcd.Length; i++)
        {
          pcd[i].Kill();
          // Waiting after Kill ensures each process has ended before this method returns.
          pcd[i].WaitForExit();
        }
      }
    }

    public void MakeEditWindowVisible(PartProgram prg)
    {
      if (prg != null)
      {
        prg.EditWindow.Visible = true;
        Thread.Sleep(800);
      }
    }

    public void KillCrashDump()
    {
      // An exact, case-sensitive name match, unlike the substring match in IsProcessOpen.
      foreach (Process process in Process.GetProcesses())
        if (process.ProcessName.Equals("CrashSender1403"))
        {
          process.Kill();
        }
    }

    public void SetLayout(PartProgram prg)
    {
      // AutomationTestsPath is joined without a separator, so it must end with one. If it is
      // unset, the path becomes relative.
      string path = Environment.GetEnvironmentVariable("AutomationTestsPath") + "Pcdlrn\\Dependencies\\layout1.dat";

      prg.LoadLayout(path);

    }

    #region Setting Registry
    public void SetRegistry()
    {
      string subPath = Environment.GetEnvironmentVariable("AutomationTestsPath") + "Pcdlrn\\Dependencies\\Registry.dat";
      // The /s switch imports the file without prompts, and the quotes keep a path with spaces
      // intact. The same separator rule applies to AutomationTestsPath here.
      Process s = Process.Start("regedit.exe", "/s " + "\"" + subPath + "\"");
      s.WaitForExit(); Thread.Sleep(2500);
    }
    #endregion

    public void WaitTime(int millisecondsTimeout)
    {
      Thread.Sleep(millisecondsTimeout);
    }

    public enum Searchfor { DefaultExportDirectory, DefaultImportDirectory, DefaultPartProgramDirectory, DefaultPartProgramDirectory2012, ProbeDirectory, RecallDirectory, SubroutineDirectory };
    #endregion
  }
}
