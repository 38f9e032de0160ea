/*
 * Runs the mailbox tool's non-public static Main by reflection with a command name and positional
 * arguments, then checks its exit code and what it saved in an XML mailbox store. Each test
 * instance writes a fresh store under a unique temporary name, seeded with two databases, one
 * organizational unit, one recipient and a snap-in list. It then points the process-wide
 * EXCHANGE_MAILBOX_STORE variable at that store, and Dispose undoes both. Assertions reload the
 * file after each Run, so they see only what the tool saved.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Xunit;

namespace Valnenix.Tests.Exchange
{
    /// <summary>
    /// Runs the mailbox tool's entry point as the Exchange product starts it, against a mailbox
    /// store file that the PowerShell stand-in reads and writes.
    /// </summary>
    [Collection("Environment")]
    public class ExchangePowerShellTests : IDisposable
    {
        /// <summary>
        /// The unchecked cast lets a hexadecimal literal above int.MaxValue become the negative int
        /// that Main returns.
        /// </summary>
        private const int PowerShellError = unchecked((int)0x80040311);
        /// <summary>
        /// Expected for malformed calls: too few arguments, or a command name in the wrong case.
        /// </summary>
        private const int InvalidArgument = unchecked((int)0x80070057);
        /// <summary>
        /// xUnit builds a new instance per test, so each test gets its own file.
        /// </summary>
        private readonly string storePath = Path.Combine(Path.GetTempPath(), "mbx-" + Guid.NewGuid().ToString("N") + ".xml");

        public ExchangePowerShellTests()
        {
            // Two snap-ins separated by a semicolon; MissingSnapInLeavesItsCmdletsUnknown rewrites
            // the store with only the first.
            WriteStore("Microsoft.Exchange.Management.PowerShell.Admin;Microsoft.Exchange.Management.PowerShell.E2010");
            Environment.SetEnvironmentVariable("EXCHANGE_MAILBOX_STORE", storePath);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("EXCHANGE_MAILBOX_STORE", null);
            // File.Delete does not throw if the file is already gone.
            File.Delete(storePath);
        }

        private void WriteStore(string snapIns)
        {
            // XElement.Save overwrites the whole file, so calling this mid-test discards any
            // earlier changes to the store.
            new XElement("MailboxStore", new XAttribute("snapIns", snapIns),
                new XElement("Database", new XAttribute("name", "DB1")),
                new XElement("Database", new XAttribute("name", "ARCH")),
                new XElement("OrganizationalUnit", new XAttribute("name", "corp.local/Users")),
                new XElement("Recipient", new XAttribute("name", "jdoe"), new XAttribute("samAccountName", "jdoe"))).Save(storePath);
        }

        private static int Run(params string[] args)
        {
            // Main is found with NonPublic and Static flags, so it must stay a static non-public
            // method taking a string array.
            Type commandLine = Assembly.Load("Valnenix.PowerControls.Exchange.PowerShell").GetType("Valnenix.PowerControls.Exchange.PowerShell.CommandLine");
            // Invoke wraps anything Main throws in TargetInvocationException, so a throw fails a
            // test that expects a return code.
            return (int)commandLine.GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { args });
        }

        private XElement Recipient(string name)
        {
            // Gives null when no recipient has the name, which tests use to prove nothing was
            // created; throws if two share it.
            return XDocument.Load(storePath).Root.Elements("Recipient").SingleOrDefault(r => (string)r.Attribute("name") == name);
        }

        [Fact]
        public void EnableMailboxMakesTheUserAMailboxWithItsPolicies()
        {
            // The fourth value fills managedFolderMailboxPolicy, and the empty fifth leaves
            // activeSyncMailboxPolicy absent; the alias keeps its single quote.
            Assert.Equal(0, Run("EnableMailbox", "jdoe", "O'Doe", "DB1", "Managed", ""));
            XElement jdoe = Recipient("jdoe");
            Assert.Equal("true", (string)jdoe.Attribute("mailbox"));
            Assert.Equal("O'Doe", (string)jdoe.Attribute("alias"));
            Assert.Equal("Managed", (string)jdoe.Attribute("managedFolderMailboxPolicy"));
            Assert.Null(jdoe.Attribute("activeSyncMailboxPolicy"));
        }

        [Fact]
        public void EnableMailbox2010PipesIntoAnArchive()
        {
            // The database is left empty, yet the recipient still gets DB1; "TRUE" in capitals
            // enables the archive on ARCH.
            Assert.Equal(0, Run("EnableMailbox2010", "jdoe", "jd", "", "", "", "TRUE", "ARCH"));
            XElement jdoe = Recipient("jdoe");
            Assert.Equal("DB1", (string)jdoe.Attribute("database"));
            Assert.Equal("true", (string)jdoe.Attribute("archive"));
            Assert.Equal("ARCH", (string)jdoe.Attribute("archiveDatabase"));
        }

        [Fact]
        public void NewMailboxCreatesTheAccountAndMailbox()
        {
            // Twelve values; the recipient is then looked up by the fourth, the display name.
            Assert.Equal(0, Run("NewMailbox", "ann@corp.local", "ann", "DB1", "Ann Lee", "corp.local/Users", "pw", "Ann", "Lee", "", "ann", "", "Phones"));
            XElement ann = Recipient("Ann Lee");
            Assert.Equal("true", (string)ann.Attribute("mailbox"));
            Assert.Equal("false", (string)ann.Attribute("resetPasswordOnNextLogon"));
            Assert.Equal("Phones", (string)ann.Attribute("activeSyncMailboxPolicy"));
            Assert.Null(ann.Attribute("archive"));

            // A typographic quote, which PowerShell also takes as a single quote, stays inside its value.
            Assert.Equal(0, Run("NewMailbox", "tim@corp.local", "tim", "DB1", "Tim O\u2019Hara", "corp.local/Users", "pw", "Tim", "O\u2019Hara", "", "tim", "", ""));
            Assert.Equal("true", (string)Recipient("Tim O\u2019Hara").Attribute("mailbox"));
        }

        [Fact]
        public void PermissionAndPublicFolderMailbox()
        {
            // Fourteen values for the 2010 form; this creates the account the permission below is
            // added on.
            Assert.Equal(0, Run("NewMailbox2010", "ann@corp.local", "ann", "", "Ann", "", "pw", "Ann", "Lee", "", "ann", "", "", "no", ""));
            // "True" comes back as deny="true" on the stored permission.
            Assert.Equal(0, Run("AddMailboxPermission2010", "ann", "jdoe", "True", "FullAccess"));
            Assert.Equal(0, Run("AddPublicFolderMailbox2013", "PF1", "", ""));
            // The store starts with no Permission element, so the first one is the one just added.
            XElement permission = XDocument.Load(storePath).Root.Element("Permission");
            Assert.Equal("jdoe", (string)permission.Attribute("user"));
            Assert.Equal("true", (string)permission.Attribute("deny"));
            Assert.Equal("true", (string)Recipient("PF1").Attribute("publicFolder"));
        }

        [Fact]
        public void FailedCmdletsAndBadCallsReturnTheirErrorCodes()
        {
            // Succeeds, so the next call is a repeat enable.
            Assert.Equal(0, Run("EnableMailbox", "jdoe", "jd", "DB1", "", ""));
            // Second enable of the same user: the cmdlet fails and the tool reports the PowerShell error.
            Assert.Equal(PowerShellError, Run("EnableMailbox", "jdoe", "jd2", "DB1", "", ""));
            // A user absent from the store fails the cmdlet.
            Assert.Equal(PowerShellError, Run("AddMailboxPermission", "jdoe", "nobody", "False", "FullAccess"));
            // An unknown database fails the cmdlet, and the next line checks that no recipient was
            // left behind.
            Assert.Equal(PowerShellError, Run("NewMailbox", "x@corp", "x", "NODB", "X", "corp.local/Users", "pw", "", "", "", "x", "", ""));
            Assert.Null(Recipient("X"));
            Assert.Equal(InvalidArgument, Run("EnableMailbox", "jdoe", "jd"));
            // Command names are matched case-sensitively.
            Assert.Equal(InvalidArgument, Run("enablemailbox", "jdoe", "jd", "DB1", "", ""));
        }

        [Fact]
        public void MissingSnapInLeavesItsCmdletsUnknown()
        {
            // Only the first snap-in is listed; the test asserts just a non-zero code, not which
            // one.
            WriteStore("Microsoft.Exchange.Management.PowerShell.Admin");
            Assert.NotEqual(0, Run("AddPublicFolderMailbox2013", "PF1", "", ""));
            Assert.Null(Recipient("PF1"));
        }
    }
}
