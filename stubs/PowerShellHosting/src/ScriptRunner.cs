// Stand-in for the PowerShell engine and the Exchange cmdlets: parses the script text (statements,
// `$variable =` assignments, pipelines, single-quoted literals with a doubled quote, straight or
// typographic, for a quote, switches) and runs
// ConvertTo-SecureString, Enable-Mailbox, New-Mailbox and Add-MailboxPermission against the
// MailboxStore. Unknown cmdlets and parameters are terminating errors; a cmdlet that fails on the
// store adds a non-terminating error, as Exchange's cmdlets do.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;
using System.Xml.Linq;

namespace System.Management.Automation
{
    internal class ScriptRunner
    {
        private const string Exchange2007 = "Microsoft.Exchange.Management.PowerShell.Admin";
        private const string Exchange2010 = "Microsoft.Exchange.Management.PowerShell.E2010";
        // PowerShell ends a single-quoted literal at any of these, and takes any two of them in a row as one
        private const string SingleQuotes = "'\u2018\u2019\u201A\u201B";

        private static readonly string[] AccessRightNames =
            { "FullAccess", "SendAs", "ExternalAccount", "DeleteItem", "ReadPermission", "ChangePermission", "ChangeOwner" };

        /// <summary>Cmdlet name, then its parameters; a name ending in '!' is a switch.</summary>
        private static readonly Dictionary<string, string[]> Cmdlets = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
        {
            { "ConvertTo-SecureString", new[] { "String", "AsPlainText!", "Force!" } },
            { "Enable-Mailbox", new[] { "Identity", "Alias", "Database", "ManagedFolderMailboxPolicy", "ManagedFolderMailboxPolicyAllowed!",
                "ActiveSyncMailboxPolicy", "ArchiveDatabase", "Archive!" } },
            { "New-Mailbox", new[] { "Name", "Alias", "OrganizationalUnit", "UserPrincipalName", "SamAccountName", "FirstName", "Initials",
                "LastName", "Password", "ResetPasswordOnNextLogon", "Database", "ManagedFolderMailboxPolicy", "ManagedFolderMailboxPolicyAllowed!",
                "ActiveSyncMailboxPolicy", "Archive!", "ArchiveDatabase", "PublicFolder!" } },
            { "Add-MailboxPermission", new[] { "Identity", "User", "AccessRights", "Deny!" } },
        };

        private readonly MailboxStore store;
        private readonly IList<string> snapIns;
        private readonly List<ErrorRecord> errors;
        private readonly Dictionary<string, object> variables = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase)
        {
            { "true", true }, { "false", false }, { "null", null }
        };

        internal ScriptRunner(MailboxStore store, IList<string> snapIns, List<ErrorRecord> errors)
        {
            this.store = store;
            this.snapIns = snapIns;
            this.errors = errors;
        }

        internal IList Run(string script)
        {
            ArrayList output = new ArrayList();
            foreach (List<string> statement in Statements(Tokenize(script)))
            {
                string variable = null;
                if (statement.Count > 2 && statement[0].StartsWith("$") && statement[1] == "=")
                {
                    variable = statement[0].Substring(1);
                    statement.RemoveRange(0, 2);
                }
                List<object> results = RunPipeline(statement);
                // Only the last object of the pipeline is kept in the variable. PowerShell instead
                // stores an array when a pipeline writes several objects.
                if (variable != null)
                    variables[variable] = results.Count == 0 ? null : results[results.Count - 1];
                else
                    output.AddRange(results);
            }
            return output;
        }

        private List<object> RunPipeline(List<string> tokens)
        {
            List<object> input = null;
            List<string> command = new List<string>();
            foreach (string token in tokens.Concat(new[] { "|" }))
            {
                if (token != "|")
                {
                    command.Add(token);
                    continue;
                }
                if (command.Count == 0)
                    throw new RuntimeException("An empty pipe element is not allowed.");
                List<object> results = new List<object>();
                foreach (object item in input ?? new List<object> { null })
                {
                    object result = RunCommand(command, item, input != null);
                    if (result != null)
                        results.Add(result);
                }
                input = results;
                command = new List<string>();
            }
            return input;
        }

        private object RunCommand(List<string> command, object pipelineInput, bool piped)
        {
            string name = command[0];
            string[] parameters;
            // Either Exchange snap-in makes all three Exchange cmdlets known, with the same
            // parameter lists, including the archive parameters. The Exchange 2007 snap-in's
            // cmdlets have no archive parameters, since archive mailboxes came with Exchange 2010.
            if (!Cmdlets.TryGetValue(name, out parameters)
                || (!name.Equals("ConvertTo-SecureString", StringComparison.OrdinalIgnoreCase) && !snapIns.Contains(Exchange2007) && !snapIns.Contains(Exchange2010)))
            {
                throw new CommandNotFoundException("The term '" + name + "' is not recognized as the name of a cmdlet, function, script file, or operable program.");
            }
            Dictionary<string, object> bound = Bind(name, parameters, command);
            switch (name.ToLowerInvariant())
            {
                case "convertto-securestring": return ConvertToSecureString(bound);
                case "enable-mailbox": return EnableMailbox(bound, pipelineInput as XElement, piped);
                case "new-mailbox": return NewMailbox(bound);
                default: AddMailboxPermission(bound); return null;
            }
        }

        private Dictionary<string, object> Bind(string cmdlet, string[] parameters, List<string> command)
        {
            Dictionary<string, object> bound = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            for (int i = 1; i < command.Count; i++)
            {
                string token = command[i];
                // Only ConvertTo-SecureString's String takes a value by position in this stub. In
                // Exchange, Identity is also positional for Enable-Mailbox and
                // Add-MailboxPermission, so there `Enable-Mailbox 'jdoe'` binds instead of
                // failing.
                if (!token.StartsWith("-") || token.StartsWith("-'"))
                {
                    // Only ConvertTo-SecureString takes a positional value here.
                    if (parameters[0] != "String" || bound.ContainsKey("String"))
                        throw new ParameterBindingException("A positional parameter cannot be found that accepts argument '" + Value(token) + "'.");
                    bound["String"] = Value(token);
                    continue;
                }
                // The name must match a parameter in full, so `-Ident` is refused. PowerShell
                // accepts any unambiguous prefix of a parameter name. The `-Archive:$true` form
                // isn't split here either, so it is refused as an unknown name.
                string parameter = parameters.FirstOrDefault(p => p.TrimEnd('!').Equals(token.Substring(1), StringComparison.OrdinalIgnoreCase));
                if (parameter == null)
                    throw new ParameterBindingException("A parameter cannot be found that matches parameter name '" + token.Substring(1) + "' of " + cmdlet + ".");
                if (parameter.EndsWith("!"))
                {
                    bound[parameter.TrimEnd('!')] = true;
                    continue;
                }
                if (i + 1 >= command.Count || (command[i + 1].StartsWith("-") && !command[i + 1].StartsWith("-'")))
                    throw new ParameterBindingException("Missing an argument for parameter '" + parameter + "'.");
                bound[parameter] = Value(command[++i]);
            }
            return bound;
        }

        private object Value(string token)
        {
            if (token.StartsWith("'"))
                return token.Substring(1);
            if (token.StartsWith("$"))
            {
                object value;
                if (!variables.TryGetValue(token.Substring(1), out value))
                    return null;
                return value;
            }
            return token;
        }

        private object ConvertToSecureString(Dictionary<string, object> bound)
        {
            string text = bound.ContainsKey("String") ? bound["String"] as string : null;
            if (text == null)
                throw new ParameterBindingException("Cannot bind argument to parameter 'String' because it is null.");
            if (!bound.ContainsKey("AsPlainText") || !bound.ContainsKey("Force"))
            {
                errors.Add(new ErrorRecord("ConvertTo-SecureString: a plain text string is converted only with -AsPlainText and -Force."));
                return null;
            }
            SecureString secure = new SecureString();
            foreach (char c in text)
                secure.AppendChar(c);
            secure.MakeReadOnly();
            return secure;
        }

        private XElement EnableMailbox(Dictionary<string, object> bound, XElement input, bool piped)
        {
            string identity = Text(bound, "Identity") ?? (input == null ? null : (string)input.Attribute("name"));
            if (identity == null)
            {
                if (!piped)
                    throw new ParameterBindingException("Cannot process command because of one or more missing mandatory parameters: Identity.");
                return null;    // the earlier command of the pipe failed; its error is already listed
            }
            XElement recipient = store.FindRecipient(identity);
            if (recipient == null)
                return Fail("The operation couldn't be performed because object '" + identity + "' couldn't be found.");

            if (bound.ContainsKey("Archive"))
            {
                if ((string)recipient.Attribute("mailbox") != "true")
                    return Fail("'" + identity + "' is not a mailbox; an archive can only be added to a mailbox.");
                if ((string)recipient.Attribute("archive") == "true")
                    return Fail("The mailbox '" + identity + "' already has an archive.");
                string archiveDatabase = Text(bound, "ArchiveDatabase") ?? (string)recipient.Attribute("archiveDatabase") ?? (string)recipient.Attribute("database");
                if (!store.HasDatabase(archiveDatabase))
                    return Fail("Couldn't find database '" + archiveDatabase + "'.");
                recipient.SetAttributeValue("archive", "true");
                recipient.SetAttributeValue("archiveDatabase", archiveDatabase);
                return recipient;
            }

            if ((string)recipient.Attribute("mailbox") == "true")
                return Fail("The user '" + identity + "' is already mailbox-enabled.");
            string alias = Text(bound, "Alias");
            string database = Text(bound, "Database") ?? store.FirstDatabase();
            if (database == null || !store.HasDatabase(database))
                return Fail("Couldn't find database '" + database + "'.");
            if (!CheckAliasAndArchive(alias, bound, recipient))
                return null;
            recipient.SetAttributeValue("mailbox", "true");
            recipient.SetAttributeValue("alias", alias);
            recipient.SetAttributeValue("database", database);
            recipient.SetAttributeValue("archiveDatabase", Text(bound, "ArchiveDatabase"));
            SetPolicies(recipient, bound);
            return recipient;
        }

        private XElement NewMailbox(Dictionary<string, object> bound)
        {
            string name = Text(bound, "Name");
            if (name == null)
                throw new ParameterBindingException("Cannot process command because of one or more missing mandatory parameters: Name.");
            if (store.FindRecipient(name) != null)
                return Fail("The name '" + name + "' is already being used.");
            string database = Text(bound, "Database") ?? store.FirstDatabase();
            if (database == null || !store.HasDatabase(database))
                return Fail("Couldn't find database '" + database + "'.");
            string unit = Text(bound, "OrganizationalUnit");
            if (unit != null && !store.HasOrganizationalUnit(unit))
                return Fail("The organizational unit '" + unit + "' was not found.");

            XElement recipient;
            if (bound.ContainsKey("PublicFolder"))
            {
                recipient = store.AddRecipient();
                recipient.SetAttributeValue("name", name);
                recipient.SetAttributeValue("publicFolder", "true");
            }
            else
            {
                if (!(bound.ContainsKey("Password") && bound["Password"] is SecureString))
                    return Fail("Cannot bind parameter 'Password': a SecureString is required.");
                string alias = Text(bound, "Alias") ?? name;
                foreach (string key in new[] { "UserPrincipalName", "SamAccountName" })
                {
                    if (Text(bound, key) != null && store.FindRecipient(Text(bound, key)) != null)
                        return Fail("The " + key + " '" + Text(bound, key) + "' is already being used.");
                }
                if (!CheckAliasAndArchive(alias, bound))
                    return null;
                recipient = store.AddRecipient();
                recipient.SetAttributeValue("name", name);
                recipient.SetAttributeValue("alias", alias);
                foreach (string key in new[] { "UserPrincipalName", "SamAccountName", "FirstName", "Initials", "LastName" })
                    recipient.SetAttributeValue(Char.ToLowerInvariant(key[0]) + key.Substring(1), Text(bound, key));
                recipient.SetAttributeValue("resetPasswordOnNextLogon", Equals(bound.ContainsKey("ResetPasswordOnNextLogon") ? bound["ResetPasswordOnNextLogon"] : false, true) ? "true" : "false");
                SetPolicies(recipient, bound);
                if (bound.ContainsKey("Archive"))
                {
                    recipient.SetAttributeValue("archive", "true");
                    recipient.SetAttributeValue("archiveDatabase", Text(bound, "ArchiveDatabase") ?? database);
                }
            }
            recipient.SetAttributeValue("mailbox", "true");
            recipient.SetAttributeValue("database", database);
            recipient.SetAttributeValue("organizationalUnit", unit);
            return recipient;
        }

        private void AddMailboxPermission(Dictionary<string, object> bound)
        {
            string identity = Text(bound, "Identity");
            string user = Text(bound, "User");
            string rights = Text(bound, "AccessRights");
            if (identity == null || user == null || rights == null)
                throw new ParameterBindingException("Cannot process command because of one or more missing mandatory parameters: Identity User AccessRights.");
            XElement mailbox = store.FindRecipient(identity);
            if (mailbox == null || (string)mailbox.Attribute("mailbox") != "true")
            {
                Fail("The operation couldn't be performed because object '" + identity + "' couldn't be found.");
                return;
            }
            if (store.FindRecipient(user) == null)
            {
                Fail("The user '" + user + "' couldn't be found.");
                return;
            }
            string[] rightList = rights.Split(',').Select(r => r.Trim()).ToArray();
            string wrong = rightList.FirstOrDefault(r => !AccessRightNames.Contains(r, StringComparer.OrdinalIgnoreCase));
            if (wrong != null)
            {
                Fail("Cannot convert value '" + wrong + "' to type MailboxRights.");
                return;
            }
            store.AddPermission((string)mailbox.Attribute("alias") ?? identity, user, String.Join(",", rightList), bound.ContainsKey("Deny"));
        }

        /// <param name="enabled">the recipient being enabled, whose own names don't count as used</param>
        private bool CheckAliasAndArchive(string alias, Dictionary<string, object> bound, XElement enabled = null)
        {
            XElement user = alias == null ? null : store.FindRecipients(alias).FirstOrDefault(r => r != enabled);
            if (user != null)
            {
                Fail("The alias '" + alias + "' is already being used.");
                return false;
            }
            string archiveDatabase = Text(bound, "ArchiveDatabase");
            if (archiveDatabase != null && !store.HasDatabase(archiveDatabase))
            {
                Fail("Couldn't find database '" + archiveDatabase + "'.");
                return false;
            }
            return true;
        }

        private static void SetPolicies(XElement recipient, Dictionary<string, object> bound)
        {
            recipient.SetAttributeValue("managedFolderMailboxPolicy", Text(bound, "ManagedFolderMailboxPolicy"));
            recipient.SetAttributeValue("activeSyncMailboxPolicy", Text(bound, "ActiveSyncMailboxPolicy"));
        }

        private XElement Fail(string message)
        {
            errors.Add(new ErrorRecord(message));
            return null;
        }

        private static string Text(Dictionary<string, object> bound, string name)
        {
            object value;
            return bound.TryGetValue(name, out value) ? value as string : null;
        }

        /// <summary>Words, `$names`, `|`, `=` and newlines; a quoted literal keeps a leading quote.</summary>
        private static List<string> Tokenize(string script)
        {
            List<string> tokens = new List<string>();
            int i = 0;
            while (i < script.Length)
            {
                char c = script[i];
                if (c == '\n' || c == ';' || c == '|' || c == '=')
                {
                    tokens.Add(c == ';' ? "\n" : c.ToString());
                    i++;
                }
                else if (Char.IsWhiteSpace(c))
                {
                    i++;
                }
                else if (c == '\'')
                {
                    // A literal opens only at a straight quote. PowerShell also opens a
                    // single-quoted string at a typographic single quote, which this stub takes as
                    // part of a bare word instead.
                    StringBuilder literal = new StringBuilder("'");
                    for (i++; ; i++)
                    {
                        if (i >= script.Length)
                            throw new RuntimeException("The string is missing the terminator: '.");
                        if (SingleQuotes.IndexOf(script[i]) >= 0 && i + 1 < script.Length && SingleQuotes.IndexOf(script[i + 1]) >= 0)
                        {
                            literal.Append(script[i]);
                            i++;
                        }
                        else if (SingleQuotes.IndexOf(script[i]) >= 0)
                        {
                            i++;
                            break;
                        }
                        else
                        {
                            literal.Append(script[i]);
                        }
                    }
                    tokens.Add(literal.ToString());
                }
                else
                {
                    // Double quotes and # have no special meaning here, so `"a b"` becomes two
                    // words that keep their quote marks. PowerShell reads a double-quoted string
                    // as one value, expanding variables in it, and takes a # that starts a token
                    // as the start of a comment.
                    int start = i;
                    while (i < script.Length && !Char.IsWhiteSpace(script[i]) && "|;='".IndexOf(script[i]) < 0)
                        i++;
                    tokens.Add(script.Substring(start, i - start));
                }
            }
            return tokens;
        }

        private static IEnumerable<List<string>> Statements(List<string> tokens)
        {
            List<string> statement = new List<string>();
            foreach (string token in tokens.Concat(new[] { "\n" }))
            {
                if (token != "\n")
                {
                    statement.Add(token);
                }
                else if (statement.Count > 0)
                {
                    yield return statement;
                    statement = new List<string>();
                }
            }
        }
    }
}
