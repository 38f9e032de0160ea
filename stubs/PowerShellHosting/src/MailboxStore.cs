// Stand-in for the Exchange organisation behind the management snap-ins: a small mailbox store kept
// as an XML file on this machine. Its path is the setting EXCHANGE_MAILBOX_STORE (an environment
// variable); without it the file is mailbox-store.xml in the temporary folder. A missing file is an
// organisation with both snap-ins installed and no databases, users or mailboxes.
//
// <MailboxStore snapIns="Microsoft.Exchange.Management.PowerShell.Admin;...">
//   <Database name="DB1" />  <OrganizationalUnit name="contoso.local/Users" />
//   <Recipient name="..." samAccountName="..." userPrincipalName="..." mailbox="true" alias="..."
//              database="..." archive="false" ... />
//   <Permission identity="alias" user="..." accessRights="FullAccess" deny="false" />
// </MailboxStore>
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace System.Management.Automation
{
    internal class MailboxStore
    {
        internal const string PathSetting = "EXCHANGE_MAILBOX_STORE";

        private static readonly string[] DefaultSnapIns =
        {
            "Microsoft.Exchange.Management.PowerShell.Admin",
            "Microsoft.Exchange.Management.PowerShell.E2010"
        };

        private readonly string path;
        private readonly XElement root;

        private MailboxStore(string path, XElement root)
        {
            this.path = path;
            this.root = root;
        }

        internal static MailboxStore Open()
        {
            string path = Environment.GetEnvironmentVariable(PathSetting);
            if (String.IsNullOrEmpty(path))
                path = Path.Combine(Path.GetTempPath(), "mailbox-store.xml");
            XElement root = File.Exists(path)
                ? XDocument.Load(path).Root
                : new XElement("MailboxStore", new XAttribute("snapIns", String.Join(";", DefaultSnapIns)));
            return new MailboxStore(path, root);
        }

        internal void Save()
        {
            root.Save(path);
        }

        internal bool IsSnapInInstalled(string name)
        {
            string installed = (string)root.Attribute("snapIns") ?? String.Join(";", DefaultSnapIns);
            return installed.Split(';').Any(s => String.Equals(s.Trim(), name, StringComparison.OrdinalIgnoreCase));
        }

        internal bool HasDatabase(string name)
        {
            return Named("Database", name) != null;
        }

        internal string FirstDatabase()
        {
            XElement db = root.Elements("Database").FirstOrDefault();
            return db == null ? null : (string)db.Attribute("name");
        }

        internal bool HasOrganizationalUnit(string name)
        {
            return Named("OrganizationalUnit", name) != null;
        }

        /// <summary>A recipient found by name, alias, SAM account name or user principal name.</summary>
        internal XElement FindRecipient(string identity)
        {
            return FindRecipients(identity).FirstOrDefault();
        }

        /// <summary>Every recipient with that name, alias, SAM account name or user principal name.</summary>
        internal IEnumerable<XElement> FindRecipients(string identity)
        {
            return root.Elements("Recipient").Where(r =>
                new[] { "name", "alias", "samAccountName", "userPrincipalName" }.Any(a =>
                    String.Equals((string)r.Attribute(a), identity, StringComparison.OrdinalIgnoreCase)));
        }

        internal XElement AddRecipient()
        {
            XElement recipient = new XElement("Recipient");
            root.Add(recipient);
            return recipient;
        }

        internal IEnumerable<XElement> Permissions(string identity)
        {
            return root.Elements("Permission").Where(p => String.Equals((string)p.Attribute("identity"), identity, StringComparison.OrdinalIgnoreCase));
        }

        internal void AddPermission(string identity, string user, string accessRights, bool deny)
        {
            root.Add(new XElement("Permission",
                new XAttribute("identity", identity), new XAttribute("user", user),
                new XAttribute("accessRights", accessRights), new XAttribute("deny", deny ? "true" : "false")));
        }

        private XElement Named(string element, string name)
        {
            return root.Elements(element).FirstOrDefault(e => String.Equals((string)e.Attribute("name"), name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
