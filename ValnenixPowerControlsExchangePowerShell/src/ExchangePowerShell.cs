/*
 * Creates and configures Exchange recipients by composing PowerShell command text and running it
 * in a local runspace with an Exchange management snap-in loaded. Each method follows the same
 * path: validate its arguments, create a RunspaceConfiguration and add the Exchange 2007 or 2010
 * snap-in. It then builds the command string with each user value inside single quotes, passed
 * through EscapeSingleQuoted, and invokes it. When the invocation reports errors, the first one
 * plus a count of the rest goes to the Windows event log and a PowerShellException is thrown. The
 * methods keep no state between calls, so they may be called in any order.
 */
using System;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Collections;
using System.Diagnostics;
using Microsoft.Win32;

namespace Valnenix.PowerControls.Exchange.PowerShell
{
	#region Exchange version used to load the correct snap-ins
	/// <summary>
	/// Picks the snap-in AddMailboxPermission loads; that method is the only one taking it, and any
	/// value other than EXCHANGE_2007 loads the 2010 snap-in.
	/// </summary>
	internal enum ExchangeVersion
	{
		EXCHANGE_2007		= 0,
		EXCHANGE_2010		= 1
	}
	#endregion

	/// <summary>
	/// Exchange 2007/2010 Powershell code
	/// </summary>
	sealed internal class ExchangePowerShell 
	{
		/// <summary>
		/// Mail-enables an existing identity with the 2007 snap-in. identity, alias and database
		/// are required; each policy adds its switches only when non-empty. For identity 'user1',
		/// alias 'user1', database 'DB1' and no policies, the command is Enable-Mailbox -Identity
		/// 'user1' -Alias 'user1' -Database 'DB1'.
		/// </summary>
		internal static void EnableMailbox(String identity, String alias, String database, String managedPolicy, String activeSyncPolicy)
		{
			// Validate the parameters
			if (String.IsNullOrEmpty(identity)) 
				throw new ArgumentNullException("identity");
			if (String.IsNullOrEmpty(alias)) 
				throw new ArgumentNullException("alias");
			if (String.IsNullOrEmpty(database)) 
				throw new ArgumentNullException("database");

			// A failure from snap-in loading, invocation or the error check below reaches the
			// caller as an exception; nothing partial is returned.
			try
			{
				RunspaceConfiguration runspaceConfiguration = RunspaceConfiguration.Create();

				// Load Exchange 2007 snap-in
				PSSnapInException snapInException = null;
				// Admin is the Exchange 2007 management snap-in; the 2010 methods load E2010
				// instead.
				runspaceConfiguration.AddPSSnapIn("Microsoft.Exchange.Management.PowerShell.Admin", out snapInException);

				// Create a runspace invoker.
				using (RunspaceInvoke runspaceInvoker = new RunspaceInvoke(runspaceConfiguration))
				{
					// Form the command text
					string commandText = "Enable-Mailbox";
					commandText = commandText + " -Identity '" + EscapeSingleQuoted(identity) + "'";
					commandText = commandText + " -Alias '" + EscapeSingleQuoted(alias) + "'";
					commandText = commandText + " -Database '" + EscapeSingleQuoted(database) + "'";

					if(!String.IsNullOrEmpty(managedPolicy))
						commandText = commandText + " -ManagedFolderMailboxPolicy '" + EscapeSingleQuoted(managedPolicy) + "' -ManagedFolderMailboxPolicyAllowed";

					if(!String.IsNullOrEmpty(activeSyncPolicy))
						commandText = commandText + " -ActiveSyncMailboxPolicy '" + EscapeSingleQuoted(activeSyncPolicy) + "'";

					IList errors;

					// Invoke the cmdlet
					runspaceInvoker.Invoke(commandText, null, out errors);

					// Throw an exception if an error occurred.
					if (errors != null && errors.Count > 0)
					{                        
						// Only the first error's text is kept; alias goes in unescaped because
						// this string is only logged, never executed.
						String errorMessage = @"'enable-mailbox' cmdlet failure for mailbox '" + alias + "'. Error '" + errors[0].ToString() + "'";

						if(errors.Count > 1)
							errorMessage += " (" + (errors.Count - 1) + " additional error(s) not included.)";

						// The log entry is written before the throw, so the error details are
						// recorded even though the exception message is generic.
						EventLog.WriteEntry("PowerShell Invocation", errorMessage, EventLogEntryType.Error);

						throw new PowerShellException("Error occured while running Cmdlet 'enable-mailbox'");
					}
				}
			}
			catch(Exception e)
			{
				throw e;
			}
		}	// End of EnableMailbox()

		/// <summary>
		/// Doubles every character PowerShell accepts as a single quote, straight or typographic.
		/// </summary>
		private static String EscapeSingleQuoted(String value)
		{
			// Inside a single-quoted PowerShell string a quote is written by doubling it, and
			// PowerShell treats U+2018, U+2019, U+201A and U+201B as single quotes as well. For
			// example, it's becomes it''s, which the shell reads back as it's. A null value throws
			// NullReferenceException, so callers pass only values that are checked or guarded by
			// IsNullOrEmpty.
			return value.Replace("'", "''").Replace("\u2018", "\u2018\u2018").Replace("\u2019", "\u2019\u2019").Replace("\u201A", "\u201A\u201A").Replace("\u201B", "\u201B\u201B");
		}

		/// <summary>
		/// 2010 variant of EnableMailbox: database is optional and -Database is left out when
		/// empty, and an archive can be requested through enableArchive and archiveDatabase.
		/// </summary>
		internal static void EnableMailbox2010(String identity, String alias, String database, String managedPolicy, String activeSyncPolicy, String enableArchive, String archiveDatabase)
		{
			// Validate the parameters
			if (String.IsNullOrEmpty(identity)) 
				throw new ArgumentNullException("identity");
			if (String.IsNullOrEmpty(alias)) 
				throw new ArgumentNullException("alias");

			try
			{
				RunspaceConfiguration runspaceConfiguration = RunspaceConfiguration.Create();

				// Load Exchange 2010 snap-in
				PSSnapInException snapInException = null;
				runspaceConfiguration.AddPSSnapIn("Microsoft.Exchange.Management.PowerShell.E2010", out snapInException);

				// Create a runspace invoker.
				using (RunspaceInvoke runspaceInvoker = new RunspaceInvoke(runspaceConfiguration))
				{
					// Build the command string.
					string commandText = "Enable-Mailbox";
					commandText = commandText + " -Identity '" + EscapeSingleQuoted(identity) + "'";
					commandText = commandText + " -Alias '" + EscapeSingleQuoted(alias) + "'";

					if(!String.IsNullOrEmpty(database))
						commandText = commandText + " -Database '" + EscapeSingleQuoted(database) + "'";

					if(!String.IsNullOrEmpty(managedPolicy))
						commandText = commandText + " -ManagedFolderMailboxPolicy '" + EscapeSingleQuoted(managedPolicy) + "' -ManagedFolderMailboxPolicyAllowed";

					if(!String.IsNullOrEmpty(activeSyncPolicy))
						commandText = commandText + " -ActiveSyncMailboxPolicy '" + EscapeSingleQuoted(activeSyncPolicy) + "'";

					if(!String.IsNullOrEmpty(archiveDatabase))
						commandText = commandText + " -ArchiveDatabase '" + EscapeSingleQuoted(archiveDatabase) + "'";

					// Pipes the mailbox returned by the first Enable-Mailbox into a second call
					// with -Archive, so the archive goes to that same mailbox in one invocation.
					// This must come after the -ArchiveDatabase append, which belongs to the first
					// command; anything appended after the pipe would go to the second. Example:
					// enableArchive 'true' yields Enable-Mailbox -Identity 'x' -Alias 'x' |
					// Enable-Mailbox -Archive.
					if(!String.IsNullOrEmpty(enableArchive) && String.Equals(enableArchive, "True", StringComparison.CurrentCultureIgnoreCase))
						commandText += " | Enable-Mailbox -Archive";

					IList errors;

					// Invoke the cmdlet
					runspaceInvoker.Invoke(commandText, null, out errors);

					// Throw an exception if an error occurred.
					if (errors != null && errors.Count > 0)
					{
						String errorMessage = @"'Enable-Mailbox' cmdlet failure for mailbox '" + alias + "'. Error '" + errors[0].ToString() + "'";

						if(errors.Count > 1)
							errorMessage += " (" + (errors.Count - 1) + " additional error(s) not included.)";

						EventLog.WriteEntry("PowerShell Invocation", errorMessage, EventLogEntryType.Error);

						throw new PowerShellException("Error occured while running Cmdlet 'enable-mailbox'");
					}
				}
			}
			catch(Exception e)
			{
				throw e;
			}
		}	// End of EnableMailbox2010()

		/// <summary>
		/// Creates a user and mailbox with the 2007 snap-in. Every value except the two policies is
		/// required. firstName, lastName and initials may be empty but not null, because they are
		/// always written as parameters and EscapeSingleQuoted cannot take null.
		/// </summary>
		internal static void NewMailbox(String userPrincipalName, String alias, String database, String name, String organizationalUnit, String password, String firstName, String lastName, String initials, String samAccountName, String managedPolicy, String activeSyncPolicy)
		{
			// Validate the parameters
			if (String.IsNullOrEmpty(userPrincipalName)) 
				throw new ArgumentNullException("userPrincipalName");
			if (String.IsNullOrEmpty(alias)) 
				throw new ArgumentNullException("alias");
			if (String.IsNullOrEmpty(database)) 
				throw new ArgumentNullException("database");
			if (String.IsNullOrEmpty(name)) 
				throw new ArgumentNullException("name");
			if (String.IsNullOrEmpty(organizationalUnit)) 
				throw new ArgumentNullException("organizationalUnit");
			if (String.IsNullOrEmpty(password)) 
				throw new ArgumentNullException("password");
			if (firstName == null) 
				throw new ArgumentNullException("firstName");
			if (lastName == null) 
				throw new ArgumentNullException("lastName");
			if (initials == null) 
				throw new ArgumentNullException("initials");
			if (String.IsNullOrEmpty(samAccountName)) 
				throw new ArgumentNullException("samAccountName");

			try
			{
				RunspaceConfiguration runspaceConfiguration = RunspaceConfiguration.Create();

				// Load Exchange 2007 snap-in
				PSSnapInException snapInException = null;
				runspaceConfiguration.AddPSSnapIn("Microsoft.Exchange.Management.PowerShell.Admin", out snapInException);

				// Create a runspace invoker.
				using (RunspaceInvoke runspaceInvoker = new RunspaceInvoke(runspaceConfiguration))
				{
					// Build the command string.

					string commandText  = @"$password = ConvertTo-SecureString '" + EscapeSingleQuoted(password) + @"' -asplaintext -force" + "\n";
					// The first statement converts the plain password into a SecureString stored
					// in $password. The newline ends that statement, so New-Mailbox runs as a
					// second statement in the same invocation and can still read $password through
					// -Password.
					commandText = commandText + "New-Mailbox";
					commandText = commandText + " -Name '" + EscapeSingleQuoted(name) + "'";
					commandText = commandText + " -Alias '" + EscapeSingleQuoted(alias) + "'";
					commandText = commandText + " -OrganizationalUnit '" + EscapeSingleQuoted(organizationalUnit) + "'";
					commandText = commandText + " -UserPrincipalName '" + EscapeSingleQuoted(userPrincipalName) + "'";
					commandText = commandText + " -SamAccountName '" + EscapeSingleQuoted(samAccountName) + "'";
					commandText = commandText + " -FirstName '" + EscapeSingleQuoted(firstName) + "'";
					commandText = commandText + " -Initials '" + EscapeSingleQuoted(initials) + "'";
					commandText = commandText + " -LastName '" + EscapeSingleQuoted(lastName) + "'";
					commandText = commandText + " -Password $password";
					// New accounts are not forced to change this password at first logon.
					commandText = commandText + " -ResetPasswordOnNextLogon $false";
					commandText = commandText + " -Database '" + EscapeSingleQuoted(database) + "'";

					if(!String.IsNullOrEmpty(managedPolicy))
						commandText = commandText + " -ManagedFolderMailboxPolicy '" + EscapeSingleQuoted(managedPolicy) + "' -ManagedFolderMailboxPolicyAllowed";

					if(!String.IsNullOrEmpty(activeSyncPolicy))
						commandText = commandText + " -ActiveSyncMailboxPolicy '" + EscapeSingleQuoted(activeSyncPolicy) + "'";

					IList errors;

					// Invoke the cmdlet
					runspaceInvoker.Invoke(commandText, null, out errors);

					// Throw an exception if an error occurred.
					if (errors != null && errors.Count > 0)
					{
						// The mailbox is named by alias in the log message.
						String errorMessage = @"'new-mailbox' cmdlet failure for mailbox '" + alias + "'. Error '" + errors[0].ToString() + "'";

						if(errors.Count > 1)
							errorMessage += " (" + (errors.Count - 1) + " additional error(s) not included.)";

						EventLog.WriteEntry("PowerShell Invocation", errorMessage, EventLogEntryType.Error);

						throw new PowerShellException("Error occured while running Cmdlet 'new-mailbox'");
					}
				}
			}
			catch(Exception e)
			{
				throw e;
			}
		}	// End of NewMailbox()

		/// <summary>
		/// 2010 variant of NewMailbox: organizationalUnit and database become optional and their
		/// parameters are left out when empty, and an archive can be created in the same
		/// New-Mailbox call. enableArchive is not checked here, so null or empty simply means no
		/// archive.
		/// </summary>
		internal static void NewMailbox2010(String userPrincipalName, String alias, String database, String name, String organizationalUnit, String password, String firstName, String lastName, String initials, String samAccountName, String managedPolicy, String activeSyncPolicy, String enableArchive, String archiveDatabase)
		{
			// Validate the parameters
			if (String.IsNullOrEmpty(userPrincipalName)) 
				throw new ArgumentNullException("userPrincipalName");
			if (String.IsNullOrEmpty(alias)) 
				throw new ArgumentNullException("alias");
			if (String.IsNullOrEmpty(name)) 
				throw new ArgumentNullException("name");
			if (String.IsNullOrEmpty(password)) 
				throw new ArgumentNullException("password");
			if (firstName == null) 
				throw new ArgumentNullException("firstName");
			if (lastName == null) 
				throw new ArgumentNullException("lastName");
			if (initials == null) 
				throw new ArgumentNullException("initials");
			if (String.IsNullOrEmpty(samAccountName)) 
				throw new ArgumentNullException("samAccountName");

			try
			{
				RunspaceConfiguration runspaceConfiguration = RunspaceConfiguration.Create();

				// Load Exchange 2010 snap-in
				PSSnapInException snapInException = null;
				runspaceConfiguration.AddPSSnapIn("Microsoft.Exchange.Management.PowerShell.E2010", out snapInException);

				// Create a runspace invoker.
				using (RunspaceInvoke runspaceInvoker = new RunspaceInvoke(runspaceConfiguration))
				{
					// Build the command string.

					string commandText  = @"$password = ConvertTo-SecureString '" + EscapeSingleQuoted(password) + @"' -asplaintext -force" + "\n";

					commandText += "New-Mailbox";
					commandText = commandText + " -Name '" + EscapeSingleQuoted(name) + "'";
					commandText = commandText + " -Alias '" + EscapeSingleQuoted(alias) + "'";

					if(!String.IsNullOrEmpty(organizationalUnit))
						commandText = commandText + " -OrganizationalUnit '" + EscapeSingleQuoted(organizationalUnit) + "'";

					commandText = commandText + " -UserPrincipalName '" + EscapeSingleQuoted(userPrincipalName) + "'";
					commandText = commandText + " -SamAccountName '" + EscapeSingleQuoted(samAccountName) + "'";
					commandText = commandText + " -FirstName '" + EscapeSingleQuoted(firstName) + "'";
					commandText = commandText + " -Initials '" + EscapeSingleQuoted(initials) + "'";
					commandText = commandText + " -LastName '" + EscapeSingleQuoted(lastName) + "'";
					commandText = commandText + " -Password $password";
					commandText = commandText + " -ResetPasswordOnNextLogon $false";

					if(!String.IsNullOrEmpty(database))
						commandText = commandText + " -Database '" + EscapeSingleQuoted(database) + "'";

					if(!String.IsNullOrEmpty(managedPolicy))
						commandText = commandText + " -ManagedFolderMailboxPolicy '" + EscapeSingleQuoted(managedPolicy) + "' -ManagedFolderMailboxPolicyAllowed";

					if(!String.IsNullOrEmpty(activeSyncPolicy))
						commandText = commandText + " -ActiveSyncMailboxPolicy '" + EscapeSingleQuoted(activeSyncPolicy) + "'";

					// Here -Archive is a switch on New-Mailbox itself, unlike EnableMailbox2010,
					// which pipes into a second Enable-Mailbox; -ArchiveDatabase may follow
					// because it belongs to the same command.
					if(!String.IsNullOrEmpty(enableArchive) && String.Equals(enableArchive, "True", StringComparison.CurrentCultureIgnoreCase))
						commandText = commandText + " -Archive";

					if(!String.IsNullOrEmpty(archiveDatabase))
						commandText = commandText + " -ArchiveDatabase '" + EscapeSingleQuoted(archiveDatabase) + "'";

					IList errors;

					// Invoke the cmdlet
					runspaceInvoker.Invoke(commandText, null, out errors);

					// Throw an exception if an error occurred.
					if (errors != null && errors.Count > 0)
					{
						String errorMessage = @"'New-Mailbox' cmdlet failure for mailbox '" + alias + "'. Error '" + errors[0].ToString() + "'";

						if(errors.Count > 1)
							errorMessage += " (" + (errors.Count - 1) + " additional error(s) not included.)";

						EventLog.WriteEntry("PowerShell Invocation", errorMessage, EventLogEntryType.Error);

						throw new PowerShellException("Error occured while running Cmdlet 'new-mailbox'");
					}
				}
			}
			catch(Exception e)
			{
				throw e;
			}
		}	// End of NewMailbox2010()

        /// <summary>
        /// Creates a public folder mailbox with New-Mailbox -PublicFolder using the 2010 snap-in,
        /// and only name is required. For name 'PF1' with nothing else, the command is New-Mailbox
        /// -PublicFolder -Name 'PF1'.
        /// </summary>
        internal static void NewPublicFolderMailbox2013(String name, String database, String organizationalUnit)
        {
            // Validate the parameters
            if (String.IsNullOrEmpty(name))
                throw new ArgumentNullException("name");

            try
            {
                RunspaceConfiguration runspaceConfiguration = RunspaceConfiguration.Create();

                // Load Exchange 2010 snap-in
                PSSnapInException snapInException = null;
                runspaceConfiguration.AddPSSnapIn("Microsoft.Exchange.Management.PowerShell.E2010", out snapInException);

                // Create a runspace invoker.
                using (RunspaceInvoke runspaceInvoker = new RunspaceInvoke(runspaceConfiguration))
                {
                    // Build the command string.
                    string commandText = "";
                    
                    commandText += "New-Mailbox -PublicFolder";
                    commandText = commandText + " -Name '" + EscapeSingleQuoted(name) + "'";
                    if(!String.IsNullOrEmpty(organizationalUnit))
                        commandText = commandText + " -OrganizationalUnit '" + EscapeSingleQuoted(organizationalUnit) + "'";
                    if (!String.IsNullOrEmpty(database))
                        commandText = commandText + " -Database '" + EscapeSingleQuoted(database) + "'";
                    
                    IList errors;

                    // Invoke the cmdlet
                    runspaceInvoker.Invoke(commandText, null, out errors);

                    // Throw an exception if an error occurred.
                    if (errors != null && errors.Count > 0)
                    {
                        // The mailbox is named by name here, because this method has no alias.
                        String errorMessage = @"'New-Mailbox' cmdlet failure for Public Folder mailbox '" + name + "'. Error '" + errors[0].ToString() + "'";

                        if (errors.Count > 1)
                            errorMessage += " (" + (errors.Count - 1) + " additional error(s) not included.)";

                        EventLog.WriteEntry("PowerShell Invocation", errorMessage, EventLogEntryType.Error);

                        throw new PowerShellException("Error occured while running Cmdlet 'new-mailbox'");
                    }
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }   // End of NewPublicFolderMailbox2013()

		/// <summary>
		/// Grants accessRights to user on the identity mailbox, or denies them when deny is 'True'.
		/// deny is not validated here, so null or empty simply means grant. accessRights is sent as
		/// one quoted string, for example 'FullAccess'.
		/// </summary>
		internal static void AddMailboxPermission(String identity, String user, String deny, String accessRights, ExchangeVersion exchangeVersion)
		{
			// Validate the parameters
			if (String.IsNullOrEmpty(identity)) 
				throw new ArgumentNullException("identity");
			if (String.IsNullOrEmpty(user)) 
				throw new ArgumentNullException("user");
			if (String.IsNullOrEmpty(accessRights)) 
				throw new ArgumentNullException("accessRights");

			try
			{
				RunspaceConfiguration runspaceConfiguration = RunspaceConfiguration.Create();

				// Load Exchange 2007/2010 snap-in
				PSSnapInException snapInException = null;

				// Only EXCHANGE_2007 loads the Admin snap-in; every other enum value takes the
				// E2010 branch.
				if(exchangeVersion == ExchangeVersion.EXCHANGE_2007)
				{
					runspaceConfiguration.AddPSSnapIn("Microsoft.Exchange.Management.PowerShell.Admin", out snapInException);
				}
				else
				{
					runspaceConfiguration.AddPSSnapIn("Microsoft.Exchange.Management.PowerShell.E2010", out snapInException);
				}
                
				// Create a runspace invoker.
				using (RunspaceInvoke runspaceInvoker = new RunspaceInvoke(runspaceConfiguration))
				{
					// Form the command text
					string commandText = "Add-MailboxPermission";
					commandText = commandText + " -Identity '" + EscapeSingleQuoted(identity) + "'";
					commandText = commandText + " -User '" + EscapeSingleQuoted(user) + "'";

					// CurrentCultureIgnoreCase makes 'TRUE' and 'true' both add -Deny.
					if(!String.IsNullOrEmpty(deny) && String.Equals(deny, "True", StringComparison.CurrentCultureIgnoreCase))
						commandText += " -Deny";

					// Appended after the optional -Deny; because the parameters are named, their
					// order does not matter to the cmdlet.
					commandText = commandText + " -AccessRights '" + EscapeSingleQuoted(accessRights) + "'";

					IList errors;

					// Invoke the cmdlet
					runspaceInvoker.Invoke(commandText, null, out errors);

					// Throw an exception if an error occurred.
					if (errors != null && errors.Count > 0)
					{
						// Identity stands in for alias in this message, since this method has no
						// alias.
						String errorMessage = @"'add-mailboxPermission' cmdlet failure for mailbox '" + identity + "'. Error '" + errors[0].ToString() + "'";

						if(errors.Count > 1)
							errorMessage += " (" + (errors.Count - 1) + " additional error(s) not included.)";

						EventLog.WriteEntry("PowerShell Invocation", errorMessage, EventLogEntryType.Error);

						throw new PowerShellException("Error occured while running Cmdlet 'add-mailboxpermission'");
					}
				}
			}
			catch(Exception e)
			{
				throw e;
			}
		}	// End of AddMailboxPermission()
	}
} // End of namespace
