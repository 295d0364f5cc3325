/*
 * Sends one result mail for a finished test script or test set, using an XML settings file found
 * under the folder named by the AutomationTestsPath environment variable. Callers first set the
 * static properties (script name, test set name and path, and the two outcomes), then call
 * SendMail. SendMail reads each setting with ReadXMLElement and finds the owner name from a header
 * line with GetOwner. It then maps that name to an address with GetOwnerEmail and mails only when
 * the outcome passes the configured status filter. Every field is static, so values set for one
 * run stay in place until they are overwritten.
 */
using System.Net.Mail;
using Microsoft.VisualStudio.TestTools.UnitTesting; 
using System.Xml;
using System;
using System.Collections.Generic;
using System.IO;

namespace SharedUtilities
{
    public class EmailNotify
    {
        #region Fields
        // We need this list of owners so that the emailnotify can send email to that people. 
        private static List<string> Owners = new List<string>();
        private static string scriptname = null;
        private static string testsetname = null;
        /// <summary>
        /// Both outcomes start as Unknown, which SendMail treats as neither Failed nor Passed, so
        /// only an "Any" status filter sends mail for them.
        /// </summary>
        private static UnitTestOutcome teststatus = UnitTestOutcome.Unknown;
        private static UnitTestOutcome testsetstatus = UnitTestOutcome.Unknown;
        /// <summary>
        /// SendMail joins this folder with the script name and ".htm". It must be set before
        /// SendMail, because Path.Combine rejects a null part.
        /// </summary>
        private static string testsetpath = null;
        #endregion

        #region Properties
        /// <summary>
        /// Returns the script name
        /// </summary>
        public static string GetScriptname
        {
            get { return scriptname; }
            set { scriptname = value; }
        }


        /// <summary>
        /// Returns the Test Set name
        /// </summary>
        public static string GetTestSetName
        {
            get { return testsetname; }
            set { testsetname = value; }
        }

        /// <summary>
        /// Returns the test status
        /// </summary>
        public static UnitTestOutcome GetTestStatus
        {
            get { return teststatus; }
            set { teststatus = value; }
        }

        /// <summary>
        /// Returns the test set status
        /// </summary>
        public static UnitTestOutcome GetTestSetStatus
        {
            get { return testsetstatus; }
            set { testsetstatus = value; }
        }

        /// <summary>
        /// Returns the test set path
        /// </summary>
        public static string GetTestSetPath
        {
            get { return testsetpath; }
            set { testsetpath = value; }
        }

        /// <summary>
        /// This should be the path where all the new script files will be added
        /// </summary>
        private static string GetAutomationTestsPath
        {
            // Returns null when the variable is unset; Directory.Exists(null) is false, so
            // SendMail then returns without doing anything.
            get { return Environment.GetEnvironmentVariable("AutomationTestsPath"); }
        }
        #endregion
 
        #region Methods
        /// <summary>
        /// Send a mail to the owners if Email is "true" in the config file
        /// </summary>
        /// <param name="blnFromTestSet"></param>
        public static void SendMail(bool blnFromTestSet)
        {
            // Stays Unknown until a branch below picks an outcome, so the default subject built at
            // the first assignment always ends in "Unknown". That subject is replaced only when a
            // branch decides to send.
            UnitTestOutcome varTestStatus = UnitTestOutcome.Unknown;
            bool blnSendMail = false;
            string strOwnerMail = null;
            string testResultPath = Path.Combine(GetTestSetPath, GetScriptname + ".htm");

            if (!Directory.Exists(GetAutomationTestsPath))
            {
                return;
            }

            string configFile = Path.Combine(GetAutomationTestsPath, @"Pcdlrn\EmailSettings.xml");

            // Splitting on backslashes, separators and dots turns C:\Tests\SetA\Probe1.htm into
            // C:, Tests, SetA, Probe1, htm. Index Length-2 is then the script name (Probe1) and
            // Length-3 is its folder (SetA), which is treated as the test set name. A dot anywhere
            // else in the path adds segments and shifts both indices.
            string[] fullName = testResultPath.Split('\\', Path.DirectorySeparatorChar, '.');
            bool blnFromTestSetLevel = false;

            if (!File.Exists(configFile))
            {
                return; //nothing to do.
            }

            EmailNotify emlSettings = new EmailNotify();

            // Each single-valued setting takes element [0], so PerTest, PerTestSet, StatusPerTest,
            // StatusPerTestSet and SMTPClient must each appear at least once or indexing throws.
            // Address may appear any number of times, including none. Each call reopens and
            // rescans the whole file.
            string strTestLevel = emlSettings.ReadXMLElement("PerTest", configFile)[0];
            string strTestSetLevel = emlSettings.ReadXMLElement("PerTestSet", configFile)[0];
            List<string> addresses = emlSettings.ReadXMLElement("Address", configFile);
            string strTestStatus = emlSettings.ReadXMLElement("StatusPerTest", configFile)[0];
            string strTestSetStatus = emlSettings.ReadXMLElement("StatusPerTestSet", configFile)[0];
            string SMTPClient = emlSettings.ReadXMLElement("SMTPClient", configFile)[0];

            MailMessage mail = new MailMessage();

            string ScriptOwner = "";
            mail.Subject = "ATP - Test script: " + fullName[fullName.Length - 2] + " (which ran on " + Environment.GetEnvironmentVariable("COMPUTERNAME") + ") has " + varTestStatus.ToString();

            // The header file path is the tests folder, then the test set folder segment, then the
            // test set name. If that file is missing, GetOwner returns an empty string, which
            // GetOwnerEmail sends to its default case.
            string ScriptPath = Path.Combine(GetAutomationTestsPath, @"Pcdlrn\", fullName[fullName.Length - 3], GetTestSetName);
            ScriptOwner = emlSettings.GetOwner(ScriptPath);

            strOwnerMail = emlSettings.GetOwnerEmail(ScriptOwner);
            Owners.Add(strOwnerMail);

            // The test-set branch needs all three of these: the call came from a test set,
            // PerTestSet is "true" in any letter case, and the folder segment contains the test
            // set name. For example, Failed with StatusPerTestSet "failure" sends mail, while
            // Passed with "Failure" does not, and "Any" sends mail for every outcome.
            if ((fullName[fullName.Length - 3].Contains(GetTestSetName) && strTestSetLevel.Equals("true", StringComparison.InvariantCultureIgnoreCase))
                && blnFromTestSet)
            {
                varTestStatus = GetTestSetStatus;

                if (((varTestStatus == UnitTestOutcome.Failed) && strTestSetStatus.Equals("Failure", StringComparison.InvariantCultureIgnoreCase))
                     || ((varTestStatus == UnitTestOutcome.Passed) && strTestSetStatus.Equals("Success", StringComparison.InvariantCultureIgnoreCase))
                       || (strTestSetStatus.Equals("Any", StringComparison.InvariantCultureIgnoreCase)))
                {
                    mail.Subject = "ATP - Test set: " + fullName[fullName.Length - 3] + " (which ran on " + Environment.GetEnvironmentVariable("COMPUTERNAME") + ") has " + varTestStatus.ToString();
                    blnSendMail = true;
                    blnFromTestSetLevel = true;
                }
            }
            else if (fullName[fullName.Length - 2].Contains(GetScriptname) && strTestLevel.Equals("true", StringComparison.InvariantCultureIgnoreCase) && !blnFromTestSet)
            {
                varTestStatus = GetTestStatus;
                if (((varTestStatus == UnitTestOutcome.Failed) && strTestStatus.Equals("Failure", StringComparison.InvariantCultureIgnoreCase))
                     || ((varTestStatus == UnitTestOutcome.Passed) && strTestStatus.Equals("Success", StringComparison.InvariantCultureIgnoreCase))
                       || strTestStatus.Equals("Any", StringComparison.InvariantCultureIgnoreCase))
                {
                    mail.Subject = "ATP - Test script: " + fullName[fullName.Length - 2] + " (which ran on " + Environment.GetEnvironmentVariable("COMPUTERNAME") + ") is " + varTestStatus.ToString();
                    blnSendMail = true;
                }
            }


            // When neither branch matched, nothing is sent, but the message is still disposed
            // below.
            if (blnSendMail)
            {
                mail.From = new MailAddress("atp-execution@mail.example", "ATP-Tester");

                foreach (string address in addresses)
                {
                    mail.To.Add(new MailAddress(address));
                }


                // Because of the default case, GetOwnerEmail never returns null. The Contains
                // check stops the owner being listed twice when the configured addresses already
                // include them.
                if (strOwnerMail != null)
                {
                    MailAddress ownerMail = new MailAddress(strOwnerMail);
                    if (!mail.To.Contains(ownerMail))
                    {
                        mail.To.Add(ownerMail);
                    }
                }

                // Test-set mails name the folder segment (Length-3), and per-script mails name the
                // script segment (Length-2).
                if (blnFromTestSetLevel)
                {
                    if (varTestStatus == UnitTestOutcome.Failed)
                    {
                        mail.Body = fullName[fullName.Length - 3] + " automated test set has FAILED." + Environment.NewLine + Environment.NewLine;
                    }
                    else if (varTestStatus == UnitTestOutcome.Passed)
                    {
                        mail.Body = fullName[fullName.Length - 3] + " automated test set has PASSED." + Environment.NewLine + Environment.NewLine;
                    }
                    else
                    {
                        mail.Body = fullName[fullName.Length - 3] + " automated test set result is UNDETERMINED." + Environment.NewLine + Environment.NewLine;
                    }

                    mail.Body += "This is an auto-generated message. Please do not reply to this e-mail.  In case of any queries please mail at automated-testing@mail.example";
                }
                else
                {
                    if (varTestStatus == UnitTestOutcome.Failed)
                    {
                        mail.Body = fullName[fullName.Length - 2] + " automated test has FAILED." + Environment.NewLine + Environment.NewLine;
                    }
                    else if (varTestStatus == UnitTestOutcome.Passed)
                    {
                        mail.Body = fullName[fullName.Length - 2] + " automated test has PASSED." + Environment.NewLine + Environment.NewLine;
                    }
                    else
                    {
                        mail.Body = fullName[fullName.Length - 2] + " automated test result is UNDETERMINED." + Environment.NewLine + Environment.NewLine;
                    }

                    mail.Body += "This is an auto-generated message. Please do not reply to this e-mail.  In case of any queries please mail at automated-testing@mail.example";
                }

                // SMTPClient holds the host name. Send blocks until the host accepts the message
                // and throws on failure.
                SmtpClient client = new SmtpClient(SMTPClient);
                client.Send(mail);
            }

            mail.Dispose();

        }

        /// <summary>
        /// Read the parameters given by the user in the config file
        /// </summary>
        /// <param name="XMLnodeName"></param>
        /// <returns></returns>
        private List<string> ReadXMLElement(string XMLnodeName, string xmlPath)
        {
            // Collects the text of every element with this name anywhere in the file, in document
            // order. A name that never occurs gives an empty list.
            List<string> sreturn = new List<string>();
            using (XmlReader reader = XmlReader.Create(xmlPath))
            {
                while (reader.Read())
                {
                    if (reader.IsStartElement(XMLnodeName))
                    {
                        sreturn.Add(reader.ReadString());
                    }
                }
            }
            return sreturn;
        }

        /// <summary>
        /// Read the attributes of each element given by the user in the config file
        /// </summary>
        /// <param name="Attribute"></param>
        /// <param name="Element"></param>
        /// <returns></returns>
        private string ReadXMLElementAttribute(string Attribute, string Element, string xmlPath)
        {
            // Returns the attribute from the first element with this name only, or null when the
            // element or the attribute is missing.
            string sreturn = null;
            using (XmlReader reader = XmlReader.Create(xmlPath))
            {
                while (reader.Read())
                {
                    if (reader.IsStartElement(Element))
                    {
                        sreturn = reader.GetAttribute(Attribute);
                        break;
                    }
                }
            }
            return sreturn;
        }

        /// <summary>
        /// Read the owner's name that is in the header of the test script or test set
        /// </summary>
        /// <param name="ScriptPath"></param>
        /// <returns></returns>
        private string GetOwner(string ScriptPath)
        {
            // Scans line by line until the first line containing the owner marker. It then removes
            // the marker, lowercases and trims the rest, so "// Owner : Some Name " becomes "some
            // name". A missing file or a missing marker both give an empty string.
            string owner = string.Empty;

            if (File.Exists(ScriptPath))
            {
                StreamReader reader = new StreamReader(ScriptPath);
                while (true)
                {
                    owner = reader.ReadLine();
                    if (owner == null)
                    {
                        owner = string.Empty;
                        break;
                    }
                    if (owner.Contains("// Owner : "))
                    {
                        owner = owner.Replace("// Owner : ", "");
                        owner = owner.ToLower().Trim();
                        break;
                    }
                }
                reader.Close();
                reader.Dispose();
            }

            return owner;
        }

        /// <summary>
        /// Assign the release manager mail id to the owner of the test script or test set for Direct_Release application.
        /// </summary>
        /// <param name="OwnerName"></param>
        /// <returns></returns>
        private string GetOwnerEmail(string OwnerName)
        {
            // Matches only the exact lowercase forms that GetOwner produces, with several
            // spellings per owner. Any other name, including an empty one, falls to the default
            // case, so the result is never null.
            string sMailID = null;

            switch (OwnerName)
            {
                case "alice adams":
                case "alice":
                    sMailID = "alice.adams@mail.example";
                    break;
                case "brenda baker":
                case "brenda":
                    sMailID = "brenda.baker@mail.example";
                    break;
                case "carl cole":
                    sMailID = "carl.cole@mail.example";
                    break;
                case "dan dunn":
                case "dan":
                    sMailID = "dan.dunn@mail.example";
                    break;
                case "evan ellis":
                case "evan":
                    sMailID = "evan.ellis@personal.example";
                    break;
                case "fay ford":
                    sMailID = "fay.ford@mail.example";
                    break;
                case "gina":
                    sMailID = "gina.green@mail.example";
                    break;
                case "hank":
                case "hankhill":
                case "hank hill":
                    sMailID = "ivan.irwin@mail.example";
                    break;
                case "jackjones":
                    sMailID = "jack.jones@mail.example";
                    break;
                case "kate king":
                case "kate":
                    sMailID = "kate.king@mail.example";
                    break;
                case "liam lane":
                case "liam":
                    sMailID = "liam.lane@mail.example";
                    break;
                case "mona mills":
                case "mona":
                    sMailID = "mona.mills@mail.example";
                    break;
                case "nina nash":
                case "nina":
                case "nash nina":
                    sMailID = "nina.nash@mail.example";
                    break;
                case "oscar owens":
                case "oscar":
                    sMailID = "oscar.owens@mail.example";
                    break;
                case "paul price":
                case "paul":
                    sMailID = "paul.price@mail.example";
                    break;
                case "quinn quade":
                case "quinn":
                    sMailID = "quinn.quade@mail.example";
                    break;
                default:
                    sMailID = "evan.ellis@mail.example";
                    break;
            }

            return sMailID;
        }
        #endregion
    }
}
