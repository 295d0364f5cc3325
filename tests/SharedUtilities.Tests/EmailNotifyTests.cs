/*
 * Tests EmailNotify's mails against a local SMTP server that netDumbster starts once for the class
 * and that collects what is sent. Each test first writes a fresh settings file and test set under
 * a new automation folder, and fills EmailNotify's static script, set and status details. It then
 * calls SendMail, with false for a per-test mail or true for a per-test-set mail, and inspects the
 * subject, recipients and body the server received. The settings decide whether a mail goes out at
 * all.
 */
using System.IO;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using netDumbster.smtp;

namespace SharedUtilities.Tests
{
  [TestClass]
  public class EmailNotifyTests
  {
    private static SimpleSmtpServer server;
    private string folder;

    [ClassInitialize]
    public static void StartSmtpServer(TestContext context)
    {
      // Started on the standard SMTP port, and the settings written below name localhost as the
      // SMTP host, so the mail code reaches this server.
      server = SimpleSmtpServer.Start(25);
    }

    [ClassCleanup]
    public static void StopSmtpServer()
    {
      server.Stop();
    }

    // A test set MySet owned by Alice Adams, whose script Script1 has failed, and the settings that say which mails go out.
    [TestInitialize]
    public void WriteSettingsAndTestSet()
    {
      // The server lives across all tests of the class, so mail left from an earlier test is
      // dropped before any count.
      server.ClearReceivedEmail();
      folder = TestPaths.NewAutomationTestsPath();
      Directory.CreateDirectory(folder + "Pcdlrn/MySet");
      // The owner line of the set file yields the third recipient that the per-test mail test
      // expects, besides the two configured addresses.
      File.WriteAllText(folder + "Pcdlrn/MySet/MySet", "// Test set\n// Owner : Alice Adams\n");
      // Defaults for every test: both kinds of mail on, per-test mail only on failure, and per-set
      // mail on any outcome. The last test rewrites them.
      WriteSettings("true", "true", "Failure", "Any");
      EmailNotify.GetScriptname = "Script1";
      EmailNotify.GetTestSetName = "MySet";
      EmailNotify.GetTestSetPath = folder + "Pcdlrn/MySet";
      // The script failed and the set passed, so each SendMail mode has its own status to report,
      // as the asserted subject endings show.
      EmailNotify.GetTestStatus = UnitTestOutcome.Failed;
      EmailNotify.GetTestSetStatus = UnitTestOutcome.Passed;
    }

    /// <summary>
    /// Writes the XML settings: two on/off flags, two recipient addresses, the status filter for
    /// each kind of mail, and the SMTP host.
    /// </summary>
    private void WriteSettings(string perTest, string perTestSet, string statusPerTest, string statusPerTestSet)
    {
      File.WriteAllText(folder + "Pcdlrn/EmailSettings.xml",
        "<EmailSettings><PerTest>" + perTest + "</PerTest><PerTestSet>" + perTestSet + "</PerTestSet>" +
        "<Address>qa@mail.example</Address><Address>lead@mail.example</Address>" +
        "<StatusPerTest>" + statusPerTest + "</StatusPerTest><StatusPerTestSet>" + statusPerTestSet + "</StatusPerTestSet>" +
        "<SMTPClient>localhost</SMTPClient></EmailSettings>");
    }

    [TestMethod]
    public void APerTestMailGoesToTheAddressesAndTheOwner()
    {
      EmailNotify.SendMail(false);

      Assert.AreEqual(1, server.ReceivedEmailCount);
      SmtpMessage mail = server.ReceivedEmail[0];
      StringAssert.StartsWith(mail.Headers["Subject"], "ATP - Test script: Script1 (which ran on ");
      StringAssert.EndsWith(mail.Headers["Subject"], ") is Failed");
      // Compared in any order: the two configured addresses plus one built from the owner's name
      // in the set file.
      CollectionAssert.AreEquivalent(new[] { "qa@mail.example", "lead@mail.example", "alice.adams@mail.example" },
                                     mail.ToAddresses.Select(a => a.ToString()).ToArray());
      StringAssert.StartsWith(mail.MessageParts[0].BodyData, "Script1 automated test has FAILED.");
    }

    [TestMethod]
    public void APerTestSetMailSaysHowTheSetRan()
    {
      EmailNotify.SendMail(true);

      Assert.AreEqual(1, server.ReceivedEmailCount);
      SmtpMessage mail = server.ReceivedEmail[0];
      StringAssert.StartsWith(mail.Headers["Subject"], "ATP - Test set: MySet (which ran on ");
      StringAssert.EndsWith(mail.Headers["Subject"], ") has Passed");
      StringAssert.StartsWith(mail.MessageParts[0].BodyData, "MySet automated test set has PASSED.");
    }

    [TestMethod]
    public void NoMailForAnotherStatusOrWithoutSettings()
    {
      // Per-test mail now wants Success, but the script failed, and per-set mail is switched off,
      // so neither call sends anything.
      WriteSettings("true", "false", "Success", "Any");
      EmailNotify.SendMail(false);
      EmailNotify.SendMail(true);
      Assert.AreEqual(0, server.ReceivedEmailCount);

      // Without any settings file, SendMail sends nothing, and it does not throw, since the test
      // goes on.
      File.Delete(folder + "Pcdlrn/EmailSettings.xml");
      EmailNotify.SendMail(false);
      Assert.AreEqual(0, server.ReceivedEmailCount);
    }
  }
}
