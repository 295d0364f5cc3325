using PCDLRN;
using System.Collections.Generic;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace GDTTests
{
    /// <summary>
    /// Test helper that keeps one PC-DMIS session in static fields. Opening, closing or quitting a
    /// program here changes what every later static call works on.
    /// </summary>
    public class GDTSharedUtilities : SharedUtilities.SharedUtilitiesClass
    {
        /// <summary>
        /// QuitApplication sets these to null, and CloseActivePartProgram and QuitPartProgram also
        /// clear prg and commands. Methods that use them directly (AddMode, SetInsertionAtEnd, the
        /// registry writers) need an earlier GetPCDApp or OpenPartProgram.
        /// </summary>
        private static Application app = null;
        private static PartPrograms prgs = null;
        private static PartProgram prg = null;
        private static Commands commands = null;
        private static SharedUtilities.SharedUtilitiesClass sharedUtilities = new SharedUtilities.SharedUtilitiesClass();

        // Set the defaut PCMIDIS minus tolerance to show negative (MinusTolShowNeg == 1, False, No) 
        private static long minusTolShowNeg = 1;

        // Set the defaut of UseISOCalculations to false, and the UseSizeForProfileDimensions to true. 
        private static bool isUseISOCalculations = false;
        /// <summary>
        /// SaveProgramRegistryOptions overwrites these with the live registry values, so the
        /// initial values only matter if a restore runs without a prior save.
        /// </summary>
        private static bool isUseSizeForProfileDimensions = true;

        // Set the defaut of UseLegacyDimensions to false.
        private static bool isUseLegacyDimensions = false;

        /// <summary>
        ///   Gets the version from PCMIDIS. 
        /// </summary>
        ///
        /// <param name="MajorVersion"> The MajorVersion is a return value. </param>
        /// <param name="MinorVersion"> The MinorVersion is a return value. </param>
        public static void GetVersion(ref int MajorVersion, ref int MinorVersion)
        {
            // Get PCMIDISversion.
            if (app != null)
            {
                // If no application has been obtained yet, both ref arguments keep the values the
                // caller passed in.
                MajorVersion = app.MajorVersion;
                MinorVersion = app.MinorVersion;
            }
        }

        // PCMDIS PART Program via the PartProgram COM object

        /// <summary>
        ///   Gets the program from GDT tolerance.
        /// </summary>
        ///
        /// <returns>   The program. </returns>
        public static PartProgram GetProgram()
        {
            // Holds the program cached by the last OpenPartProgram, CloseActivePartProgram or
            // QuitPartProgram call, so it can be null.
            return prg;
        }

        // PCMDIS COMMANDS through the commands collection object

        /// <summary>
        ///   Gets the commands from GDT tolerance.
        /// </summary>
        ///
        /// <returns>   The commands. </returns>
        public static Commands GetCommands()
        {
            return commands;
        }

        /// <summary>
        ///   Controls the visibility of the PC-DMIS application window.
        /// </summary>
        ///
        /// <param name="isVisible">   is the PC-DMIS application window visible or not.
        ///                            True  for PC-DMIS application is visible.
        ///                            False for PC-DMIS application is not visible. </param>
        static void SetApplicationVisible(bool isVisible)
        {
            // app must already be set; GetPCDApp calls this only after its null check.
            if (isVisible != app.Visible)
            {
                app.Visible = isVisible;
            }
        } 

        // Application Related Functions

        /// <summary>
        ///   Creates instance of PCD_LRN application object if there is no any active PC-DMHS instance.
        ///   And connect to an existing instance of PCDLRN if there is a existing active PC-DMHS instance. 
        /// </summary>
        ///
        /// <param name="isVisible">   is the PCDLRN application window visible or not.
        ///                            True  for PCDLRN application is visible.
        ///                            False for PCDLRN application is not visible. </param>
        /// <param name="startOnline"> set the PC-DMIS application Online or not.</param>
        ///
        /// <returns>   null if it fails, else an application-class. </returns>
        public static Application GetPCDApp(bool isVisible = false, bool startOnline = false)
        {
            // A running instance is attached first. A new one is started only when none is found,
            // so startOnline has no effect on an instance that is already running.
            app = SharedUtilities.SharedUtilitiesClass.GetPCDApp();
            if (null == app)
            {
                if (startOnline)
                {
                    app = sharedUtilities.StartPCDMIS(true, SharedUtilities.SharedUtilitiesClass.OpeningMode.LMS);
                }
                else
                {
                    app = sharedUtilities.StartPCDMIS(true, SharedUtilities.SharedUtilitiesClass.OpeningMode.OFFLINE);
                }
            }

            if (null != app)
            {
                // Visibility is applied to attached and newly started instances alike. A call with
                // the default argument hides the window.
                SetApplicationVisible(isVisible);
            }

            return app;
        }

        // PC-DMIS Application exit

        /// <summary>
        ///   Quits the application. 
        /// </summary>
        public static void QuitApplication()
        {
            // The running instance is fetched again instead of trusting the cached app, so an
            // instance started outside this class is also closed.
            app = SharedUtilities.SharedUtilitiesClass.GetPCDApp();
            if (app != null)
            {
                app.UserExit = true;
                app.Quit();
                app = null;
                // app is cleared before the closed check, so later calls attach to or start a
                // fresh instance.
                sharedUtilities.VerifyPCDMISClosed();
            }
            // The cached program objects are cleared even when no instance was running, so the old
            // references are not used again.
            prgs = null;
            prg = null;
            commands = null;
        }

        /// <summary>
        ///   Save the program of PCMIDIS registry options.
        /// </summary>
        ///
        /// <param name="deploymentDirectory">   is the deployment probes directory. </param>
        ///
        public static void SaveProgramRegistryOptions(string deploymentDirectory)
        {
            // Save the profile options of PCMIDIS
            SaveProfileRegistryOptions();

            // Save the legacy options of PCMIDIS
            SaveLegacyRegistryOptions(); 

            // Set the probe search order and path to ATP deployed folder
            sharedUtilities.overloadProbeSearchOrderAndPath(SharedUtilities.SharedUtilitiesClass.SeachOrderOptions.SearchProbeInUserSpecifiedFolder, deploymentDirectory);
        }

        /// <summary>
        ///   Reads the registry information from PCMIDIS registry to get options for
        /// </summary>
        ///     <remarks>
        ///     Profile dimensions
        ///         UseISOCalculations
        ///         UseSizeForProfileDimensions
        /// </remarks>
        public static void ReadProfileRegistryOptions(ref bool useISOCalculations, ref bool useSizeForProfileDimensions)
        {
            // GetPCDApp may start PC-DMIS here and, with its default argument, hides the window.
            app = GetPCDApp();

            // Reads the values from the profile section of the PCDMIS.INI file. 
            string section = "Option";
            string key = "UseISOCalculations";
            // Both options read as false when the key is absent, whatever the caller passed in.
            useISOCalculations = app.GetRegistryBool(section, key, false);
            key = "UseSizeForProfileDimensions";
            useSizeForProfileDimensions = app.GetRegistryBool(section, key, false);
        }

        /// <summary>
        ///   Reads the registry information from PCMIDIS registry to get options for
        /// </summary>
        ///     <remarks>
        ///    Legacy:
        ///         UseLegacyDimensions   
        /// </remarks>
        public static void ReadLegacyRegistryOptions(ref bool isUseLegacyDimensions)
        {
            app = GetPCDApp();

            // Reads the values from the profile section of the PCDMIS.INI file. 
            string section = "Option";
            string key = "UseLegacyDimensions";
            // Reads false when the key is absent.
            isUseLegacyDimensions = app.GetRegistryBool(section, key, false);
        }

        /// <summary>
        ///   Restore the program of PCMIDIS registry options.
        /// </summary>
        public static void RestoreProgramRegistryOptions()
        {
            // Restore the profile options of PCMIDIS
            RestoreProfileRegistryOptions();

            // Restore the legacy options of PCMIDIS
            RestoreLegacyRegistryOptions();   

            // Restore the probe search order and path
            sharedUtilities.restoreOverloadProbeSearchOrderAndPath(null);
        }

        /// <summary>
        ///   Writes the registry information to PCMIDIS registry to set options for UseISOCalculations.
        /// </summary>
        ///
        public static void WriteRegistryForUseISOCalculations(bool useISOCalculations, bool varible)
        {
            // Uses the cached app without fetching it. The last argument goes straight to
            // WriteRegistryBool; ChangeProfileRegistryOptions passes the option value for both.
            string Section = "Option";
            string Key = "UseISOCalculations";

            // Update the new profile settings.
            app.WriteRegistryBool(Section, Key, useISOCalculations, varible);
        }

        /// <summary>
        ///   Writes the registry information to PCMIDIS registry to set options for UseLegacyDimensions.
        /// </summary>
        ///
        public static void WriteRegistryForUseLegacyDimensions(bool UseLegacyDimensions)
        {
            // Uses the cached app without fetching it.
            string Section = "Option";
            string Key = "UseLegacyDimensions";

            // Update the setting.
            app.WriteRegistryBool(Section, Key, UseLegacyDimensions, UseLegacyDimensions);

            // Check the results after changing.
            bool valueNow = app.GetRegistryBool(Section, Key, false);
            // A mismatch fails the calling test, and this also applies when the value is written
            // back during a restore.
            Assert.AreEqual(valueNow, UseLegacyDimensions);
        }

        /// <summary>
        ///   Change  the registry information to PCMIDIS registry to set options for
        /// </summary>
        ///     <remarks>
        ///     Profile  Options
        ///         UseISOCalculations
        ///         UseSizeForProfileDimensions
        /// </remarks>
        ///     
        public static bool ChangeProfileRegistryOptions(bool useISOCalculations, bool useSizeForProfileDimensions)
        {
            // Check if the registry options have been already set.
            bool isChangeRegisteryOptions = IsChangeProfileRegistryOptions(useISOCalculations, useSizeForProfileDimensions);

            // Only if change the global setting, then reselts the registry options.
            if (isChangeRegisteryOptions)
            {
                // Runs only when at least one option differs from the registry. Both options are
                // then written, even if only one changed.
                app = GetPCDApp();
                string section;
                string key;

                // Save the calculation option.
                section = "Option";
                key = "UseISOCalculations";
                // Relies on app having been set just above.
                WriteRegistryForUseISOCalculations(useISOCalculations, useISOCalculations);

                // Check the results after changing.
                bool valueNow = app.GetRegistryBool(section, key, false);
                // If this assertion fails, the test stops here and the second option is never
                // written.
                Assert.AreEqual(valueNow, useISOCalculations);

                // Save the useSizeForProfileDimensions option.
                key = "UseSizeForProfileDimensions";
                app.WriteRegistryBool(section, key, useSizeForProfileDimensions, useSizeForProfileDimensions);

                // Check the results after changing.
                valueNow = app.GetRegistryBool(section, key, false);
                Assert.AreEqual(valueNow, useSizeForProfileDimensions);
            }

            // True means the registry was rewritten.
            return isChangeRegisteryOptions;
        }

        /// <summary>
        ///   Gets the minus tolerance show negative number. 
        /// </summary>
        ///
        /// <returns>   The value of mMinusTolShowNeg. </returns>
        public static long GetMinusTolShowNeg()
        {
            // Stays 1 until ReadMinusTolShowNeg has run.
            return minusTolShowNeg;
        }

        /// <summary>
        ///   Gets the saved UseLegacyDimensions option. 
        /// </summary>
        ///
        /// <returns>   The value of isUseLegacyDimensions. </returns>
        public static bool GetUseLegacyDimensions()
        {
            return isUseLegacyDimensions;
        }

        /// <summary>
        ///   Reads the registry information to PCMIDIS registry to get option for MinusTolShowNeg.
        /// </summary> 
        public static void ReadMinusTolShowNeg()
        {
            // Uses the cached app without fetching it.
            string Section = "Option";
            string Key = "MinusTolShowNeg";

            // Get minus tolerance show negative number.
            int rawMinusTolShowNeg = app.GetRegistryInt(Section, Key, 0);

            // Maps the raw value to a sign. Raw 0 gives -1, and so does a missing key, since the
            // default is 0. Any other value gives 1, e.g. raw 1 or 5 both give 1.
            long result = 1;
            if (rawMinusTolShowNeg == 0)
            {
                result = -1;
            }

            minusTolShowNeg = result;
        }

        /// <summary>
        ///   Opens a part program in the current path. 
        /// </summary>
        ///
        /// <param name="isVisible">     Set the program is visible or not.
        ///                              True  for the program is visible.
        ///                              False for the program is not visible. </param>
        /// <param name="pathProgram">   The path program. </param>
        /// <param name="pathProbe">     The path probe. </param>
        /// <param name="machine">       exactly machine type. </param>
        /// <param name="unit">          The unit type. </param>
        public static void OpenPartProgram(bool isVisible, string pathProgram, string pathProbe, string machine, UNITTYPE unit)
        {
            // Both the application window and the edit window follow isVisible.
            app = GetPCDApp(isVisible);
            prgs = app.PartPrograms;
            // Creates a new program with the given unit, machine and probe path. It replaces the
            // cached prg and commands; the earlier program is not closed here.
            prg = prgs.Add(pathProgram, unit, machine, pathProbe);
            commands = prg.Commands;
            prg.EditWindow.Visible = isVisible;
        }

        /// <summary>
        ///  Opens a part program in the current path. 
        /// </summary>
        ///
        /// <param name="isVisible">     Set the program is visible or not.
        ///                              True  for the program is visible.
        ///                              False for the program is not visible. </param>
        /// <param name="pathProgram">   The path program. </param>
        /// <param name="machine">       exactly machine type. </param>
        public static void OpenPartProgram(bool isVisible, string pathProgram, string machine)
        {
            app = GetPCDApp(isVisible);
            prgs = app.PartPrograms;
            // Opens an existing program file instead of creating a new one.
            prg = prgs.Open(pathProgram, machine);
            prg.EditWindow.Visible = isVisible;
            commands = prg.Commands;
        }

        /// <summary>
        ///   Adds   a mode. 
        /// </summary>
        ///
        /// <param name="mode">   The mode. </param>
        public static void AddMode(string mode)
        {
            // Requires an open program, because commands is null otherwise. Uses AutoPosition
            // false, unlike AddDisplayPrecision. A null command is skipped without error.
            Command command = commands.Add(OBTYPE.MAN_DCC_MODE, false);
            if (null != command)
            {
                command.PutText(mode, ENUM_FIELD_TYPES.MODE_TYPE, 0);
            }
        }

        /// <summary>
        ///   Adds  a display precision. 
        /// </summary>
        ///
        /// <param name="displayPrecision">    The display precision. </param>
        public static void AddDisplayPrecision(string displayPrecision)
        {
            // Uses AutoPosition true. The text is put into the PRECISION field at index 0.
            Command command = commands.Add(OBTYPE.DISPLAYPRECISION, true);
            if (null != command)
            {
                command.PutText(displayPrecision, ENUM_FIELD_TYPES.PRECISION, 0);
            }
        }

        /// <summary>
        ///   Closes the active part program. 
        /// </summary>
        ///
        public static void CloseActivePartProgram()
        {
            // PC-DMIS must already be running, since app is used without a check. Fetching it this
            // way leaves the window visibility unchanged.
            app = SharedUtilities.SharedUtilitiesClass.GetPCDApp();
            // Acts on whichever program is active, which may not be the one OpenPartProgram
            // cached.
            prg = app.ActivePartProgram;
            if (prg != null)
            {
                prg.Close();
            }
            // Cleared even when no program was active.
            prg = null;
            commands = null;
        }

        /// <summary>
        ///   Save the part Program. 
        /// </summary>
        public static void SavePartProgram()
        {
            // GetPCDApp may start PC-DMIS and hides its window. The null check only covers a start
            // that failed.
            app = GetPCDApp();
            if (null == app)
            {
                return;
            }

            // The cached prg is replaced by the active program, but commands is left as it was.
            prg = app.ActivePartProgram;
            if (prg != null)
            {
                prg.Save();
            }
        }

        /// <summary>
        ///   Quits the part program. 
        /// </summary>
        ///
        public static void QuitPartProgram()
        {
            app = GetPCDApp();
            if (null == app)
            {
                return;
            }

            prg = app.ActivePartProgram;
            if (prg != null)
            {
                prg.Quit();
            }
            // Cleared even when no program was active.
            prg = null;
            commands = null;
        }

        /// <summary>
        ///   Saves the registry options for CalculationSetting and ShowSizeDimension.
        /// </summary>
        private static void SaveProfileRegistryOptions()
        {
            // Captures the current registry values into the static fields that the restore writes
            // back.
            ReadProfileRegistryOptions(ref isUseISOCalculations, ref isUseSizeForProfileDimensions);
        }

        /// <summary>
        ///   Saves the registry options for UseLegacyDimensions.
        /// </summary>
        private static void SaveLegacyRegistryOptions()
        {
            ReadLegacyRegistryOptions(ref isUseLegacyDimensions);
        }

        /// <summary>
        ///   Restore the registry options for UseISOCalculations and UseSizeForProfileDimensions.
        /// </summary>
        private static void RestoreProfileRegistryOptions()
        {
            // ChangeProfileRegistryOptions makes the same comparison again, so this outer check
            // only avoids the call.
            bool isChangeRegisteryOptions = IsChangeProfileRegistryOptions(isUseISOCalculations, isUseSizeForProfileDimensions);

            // Only if the registry options saved, then restore them.
            if (isChangeRegisteryOptions) 
            {
                ChangeProfileRegistryOptions(isUseISOCalculations, isUseSizeForProfileDimensions);
            }
        }

        /// <summary>
        ///   Restore the registry options for UseLegacyDimensions.
        /// </summary>
        private static void RestoreLegacyRegistryOptions()
        {
            // Unlike the profile options, this one is always written and checked on restore, even
            // when it is unchanged.
            WriteRegistryForUseLegacyDimensions(isUseLegacyDimensions);
        }

        /// <summary>
        ///   Judge if changed the global registery options for seting profileAlgorithmType and  showSizeDimension.
        /// </summary>
        ///
        /// <param name="useISOCalculations">               if set to <c>true</c> [use iso calculations]. </param>
        /// <param name="useSizeForProfileDimensions">      if set to <c>true</c> [show size dimension]. </param>
        private static bool IsChangeProfileRegistryOptions(bool useISOCalculations, bool useSizeForProfileDimensions)
        {
            // These starting values are always overwritten by the read, so they never act as
            // defaults.
            bool isUseISOCalculationsNow = false;
            bool useSizeForProfileDimensionsNow = true;
            ReadProfileRegistryOptions(ref isUseISOCalculationsNow, ref useSizeForProfileDimensionsNow);
            // True if either option differs from the registry.
            if ((isUseISOCalculationsNow != useISOCalculations) || (useSizeForProfileDimensionsNow != useSizeForProfileDimensions))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        ///   Parse one read line into words.
        /// </summary>
        ///
        /// <param name="strPerLine">      The string word of read line. </param>
        /// <param name="ObjectList">      The list by words. </param>
        public static void ParseLine(string strPerLine, ref List<string> ObjectList)
        {
            // Splits on single spaces only, and tabs stay inside words. Runs of spaces produce
            // empty pieces, which are skipped, e.g. "a  b c" gives a, b, c. Words are appended to
            // a list that must be non-null.
            if (!string.IsNullOrEmpty(strPerLine))
            {
                int intIndexSplit = strPerLine.IndexOf(" ");
                while (intIndexSplit >= 0)
                {
                    string strWord = strPerLine.Substring(0, intIndexSplit);

                    // add the word to list
                    if (!string.IsNullOrEmpty(strWord))
                    {
                        ObjectList.Add(strWord);
                    }

                    // remove the word
                    strPerLine = strPerLine.Substring(intIndexSplit + 1);

                    intIndexSplit = strPerLine.IndexOf(" ");
                }
            }

            // Adds the text after the last space, or the whole line when it has no space.
            if (!string.IsNullOrEmpty(strPerLine))
            {
                ObjectList.Add(strPerLine);
            }
        } 

        /// <summary>
        ///   Reads a file into a list by line of strings. 
        /// </summary>
        ///
        /// <param name="filename">        The file to read. </param>
        /// <param name="ObjectList">      The list by lines. </param>
        /// 
        /// <returns>   true if there is at least one dimension in file, else false. </returns>
        public static bool ReadFile(string filename, ref List<object> ObjectList)
        {
            bool isHaveOneDimension = false;
            // A missing file is not an error; nothing is added.
            if (System.IO.File.Exists(filename))
            {
                // The file is read as UTF-8.
                System.IO.StreamReader sr = new System.IO.StreamReader(filename, System.Text.Encoding.UTF8);

                while (!sr.EndOfStream)
                {
                    string strPerLine = sr.ReadLine();
                    // Only empty lines are skipped; lines holding only whitespace are kept.
                    if (!string.IsNullOrEmpty(strPerLine))
                    {
                        ObjectList.Add(strPerLine);
                    } 
                }
                sr.Close();

            }

            // Entries already in the list before the call count too, so a non-empty list gives
            // true even when the file is missing.
            if (ObjectList.Count > 0)
                isHaveOneDimension = true;

            return isHaveOneDimension;
        }
  
        /// <summary>
        ///   save a file with messages. 
        /// </summary>
        ///
        /// <param name="FileName">      The file to write. </param>
        /// <param name="Message">       The message to write. </param> 
        public static void SaveFile(string FileName, string Message)
        {
            // Overwrites any existing file. WriteLine adds a trailing newline.
            System.IO.StreamWriter sw = new System.IO.StreamWriter(FileName);
            sw.WriteLine(Message);
            sw.Close();
        }
         
        /// <summary>
        /// Sets the  hit  point information  to Hit point.
        /// </summary>
        ///
        /// <param name="hitCommand">    The hit  command. </param>
        /// <param name="X_Theo">        The x coordinate of theo. </param>
        /// <param name="Y_Theo">        The y coordinate of theo. </param>
        /// <param name="Z_Theo">        The z coordinate of theo. </param>
        /// <param name="I_Theo">        The i vector of theo. </param>
        /// <param name="J_Theo">        The j vector  of theo. </param>
        /// <param name="K_Theo">        The k vector of theo. </param>
        /// <param name="X_Meas">        The measued values of meas. </param>
        /// <param name="Y_Meas">        The measued values of meas. </param>
        /// <param name="Z_Meas">        The measued values of meas. </param>
        /// <param name="I_Meas">        The measued values of meas. </param>
        /// <param name="J_Meas">        The measued values of meas. </param>
        /// <param name="K_Meas">        The measued values of meas. </param>
        /// <param name="tipRadius">     The tip radius of feature. </param>
        public static void SetHitPoint(Command hitCommand, string X_Theo, string Y_Theo, string Z_Theo, string I_Theo, string J_Theo, string K_Theo,
                                                        string X_Meas, string Y_Meas, string Z_Meas, string I_Meas, string J_Meas, string K_Meas, string tipRadius)
        {
            // Hit Toggle information 
            hitCommand.SetToggleString(1, ENUM_FIELD_TYPES.NORM_RELEARN, 0);
            // Every string below is parsed with double.Parse in the current culture. A null or
            // non-numeric value throws before the later data is written.
            hitCommand.SetToggleString(2, ENUM_FIELD_TYPES.USE_THEO, 0);

            // Set tip radius.
            PointData sizeTipRadius = new PointData();
            // The radius goes in X, with Y and Z set to 0.
            sizeTipRadius.XYZ(double.Parse(tipRadius), 0, 0);
            hitCommand.FeatureCommand.PutData(ref sizeTipRadius, FDATA_TYPES.FDATA_TIPRADIUS, FDATA_DATASET.FDATA_ALL, FDATA_COORDSYS.FDATA_PART, "", ENUM_PLANE_TYPE.PLANE_TOP);

            // Set theo.
            PointData posTheo = new PointData();
            posTheo.XYZ(double.Parse(X_Theo), double.Parse(Y_Theo), double.Parse(Z_Theo));

            // Set theo.
            PointData AijkTheo = new PointData();
            AijkTheo.XYZ(double.Parse(I_Theo), double.Parse(J_Theo), double.Parse(K_Theo));
            hitCommand.FeatureCommand.PutVector(FVECTOR_TYPES.FVECTOR_VECTOR, FDATA_DATASET.FDATA_THEO, AijkTheo.X, AijkTheo.Y, AijkTheo.Z);
            // The hit position is stored as the ball center. SetPoint uses the centroid instead.
            hitCommand.FeatureCommand.PutPoint(FPOINT_TYPES.FPOINT_BALLCENTER, FDATA_DATASET.FDATA_THEO, posTheo.X, posTheo.Y, posTheo.Z);

            // Set meas.
            PointData posMeas = new PointData();
            posMeas.XYZ(double.Parse(X_Meas), double.Parse(Y_Meas), double.Parse(Z_Meas));

            // Set meas.
            PointData AijkMeas = new PointData();
            AijkMeas.XYZ(double.Parse(I_Meas), double.Parse(J_Meas), double.Parse(K_Meas));
            hitCommand.FeatureCommand.PutVector(FVECTOR_TYPES.FVECTOR_VECTOR, FDATA_DATASET.FDATA_MEAS, AijkMeas.X, AijkMeas.Y, AijkMeas.Z);
            hitCommand.FeatureCommand.PutPoint(FPOINT_TYPES.FPOINT_BALLCENTER, FDATA_DATASET.FDATA_MEAS, posMeas.X, posMeas.Y, posMeas.Z);
        }

        /// <summary>
        ///   Sets the  point information. 
        /// </summary>
        ///
        /// <param name="command">    The feature command. </param>
        /// <param name="X_Theo">        The x coordinate of theo. </param>
        /// <param name="Y_Theo">        The y coordinate of theo. </param>
        /// <param name="Z_Theo">        The z coordinate of theo. </param>
        /// <param name="I_Theo">        The i vector of theo. </param>
        /// <param name="J_Theo">        The j vector  of theo. </param>
        /// <param name="K_Theo">        The k vector of theo. </param>
        /// <param name="X_Meas">        The measued values of meas. </param>
        /// <param name="Y_Meas">        The measued values of meas. </param>
        /// <param name="Z_Meas">        The measued values of meas. </param>
        /// <param name="I_Meas">        The measued values of meas. </param>
        /// <param name="J_Meas">        The measued values of meas. </param>
        /// <param name="K_Meas">        The measued values of meas. </param>
        /// <param name="tipRadius">     The tip radius of feature. </param>
        public static void SetPoint(Command command, string X_Theo, string Y_Theo, string Z_Theo, string I_Theo, string J_Theo, string K_Theo,
                                                  string X_Meas, string Y_Meas, string Z_Meas, string I_Meas, string J_Meas, string K_Meas, string tipRadius)
        {
            // Set tip radius.
            PointData tipSize = new PointData();
            tipSize.XYZ(double.Parse(tipRadius), 0, 0);
            command.FeatureCommand.PutData(ref tipSize, FDATA_TYPES.FDATA_TIPRADIUS, FDATA_DATASET.FDATA_ALL, FDATA_COORDSYS.FDATA_PART, "", ENUM_PLANE_TYPE.PLANE_TOP);

            // Set theo.
            PointData posTheo = new PointData();
            posTheo.XYZ(double.Parse(X_Theo), double.Parse(Y_Theo), double.Parse(Z_Theo));

            // Set theo.
            PointData AijkTheo = new PointData();
            AijkTheo.XYZ(double.Parse(I_Theo), double.Parse(J_Theo), double.Parse(K_Theo));
            command.FeatureCommand.PutVector(FVECTOR_TYPES.FVECTOR_VECTOR, FDATA_DATASET.FDATA_THEO, AijkTheo.X, AijkTheo.Y, AijkTheo.Z);
            // Stored as the centroid, where SetHitPoint uses the ball center.
            command.FeatureCommand.PutPoint(FPOINT_TYPES.FPOINT_CENTROID, FDATA_DATASET.FDATA_THEO, posTheo.X, posTheo.Y, posTheo.Z);

            // Set meas.
            PointData posMeas = new PointData();
            posMeas.XYZ(double.Parse(X_Meas), double.Parse(Y_Meas), double.Parse(Z_Meas));

            // Set meas.
            PointData AijkMeas = new PointData();
            AijkMeas.XYZ(double.Parse(I_Meas), double.Parse(J_Meas), double.Parse(K_Meas));
            command.FeatureCommand.PutVector(FVECTOR_TYPES.FVECTOR_VECTOR, FDATA_DATASET.FDATA_MEAS, AijkMeas.X, AijkMeas.Y, AijkMeas.Z);
            command.FeatureCommand.PutPoint(FPOINT_TYPES.FPOINT_CENTROID, FDATA_DATASET.FDATA_MEAS, posMeas.X, posMeas.Y, posMeas.Z);
        }

        /// <summary>
        /// Se tthe Insertion Point As At End. 
        /// </summary>
        /// 
        public static void SetInsertionAtEnd()
        {
            // Item(Count) is taken as the last command, so the next Add appends at the end.
            commands.InsertionPointAfter(commands.Item(commands.Count));
        }

        /// <summary>
        /// Add a command after insertion point.
        /// </summary>
        /// 
        public static Command AddCommand(OBTYPE Type, bool AutoPosition)
        {
            // Each call moves insertion back to the end, so commands added through here always
            // append.
            SetInsertionAtEnd();
            return commands.Add(Type, AutoPosition);
        }


        /// <summary>
        /// Get the assemble path of method's package.
        /// </summary>
        ///
        /// 
        /// <returns>   assemble path. </returns>
        public static string GetStackTraceModelName()
        {
            // Skips this method's own frame, so frame 0 is the caller. File, line and column come
            // from debug symbols; without them the file is null and line and column are 0.
            System.Diagnostics.StackTrace st = new System.Diagnostics.StackTrace(1, true);
            System.Diagnostics.StackFrame[] stackFrames = st.GetFrames();

            string FormattedString = string.Empty;
            string Method_Name = string.Empty;
            string FinalString = string.Empty;
            if (0 != stackFrames.Length)
            {
                string srcFile = stackFrames[0].GetFileName();
                FormattedString = "Source:" + srcFile;

                string Func = stackFrames[0].GetMethod().Name;
                FormattedString = string.Format("{0}, {1},", FormattedString, Func);

                int line = stackFrames[0].GetFileLineNumber();
                FormattedString = string.Format("{0} Line {1}", FormattedString, line);

                int col = stackFrames[0].GetFileColumnNumber();
                FormattedString = string.Format("{0},  Column {1}\r\n", FormattedString, col);
            }

            // Builds the call chain from the caller outward.
            for (int i = 0; i < stackFrames.Length; ++i)
            {
                // Stops at the first frame with no IL offset, such as a native frame.
                if (-1 == stackFrames[i].GetILOffset())
                {
                    break;
                }

                Method_Name = stackFrames[i].GetMethod().Name;
                // Each name is prepended, so the chain reads outermost first. Frames Test, Run,
                // Main give "Main->Run->Test->".
                FinalString = string.Format("{0}->{1}", Method_Name, FinalString);
            }
            FormattedString = string.Format("{0}{1}", FormattedString, FinalString);

            // Removes the trailing "->", along with any other trailing '-' or '>' characters.
            return FormattedString.TrimEnd('-', '>');
        }
 
    }
}
