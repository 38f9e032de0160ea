/*
 * Runs one Exchange mailbox operation chosen by the first command-line argument and reports the
 * outcome as the process exit code. Main matches that argument against the command-name constants
 * and checks that the total argument count fits that command exactly. It then rejects empty
 * required values and passes the remaining positional strings to the matching ExchangePowerShell
 * method. Any exception on the way, from a bad count, an empty value or a failed cmdlet, is caught
 * and turned into its HRESULT, so callers read 0 as success and any other value as failure.
 */
using System;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using Valnenix.PowerControls.Exchange.PowerShell;

namespace Valnenix.PowerControls.Exchange.PowerShell
{
	/// <summary>
	/// The class that implents the command line execution
	/// </summary>
	internal class CommandLine 
	{
		#region Command
		/// <summary>
		/// Command names are compared with string.Equals, which is ordinal and case-sensitive, so
		/// 'enablemailbox' falls through to the invalid-command branch.
		/// </summary>
		private static string ENABLE_MAILBOX = "EnableMailbox";
		private static string NEW_MAILBOX	 = "NewMailbox";
		private static string ADD_MAILBOXPERMISSION = "AddMailboxPermission";

		/// <summary>
		/// These names route to methods that load the Exchange 2010 snap-in; the public folder
		/// command loads that same snap-in.
		/// </summary>
		private static string ENABLE_MAILBOX_2010 = "EnableMailbox2010";
		private static string NEW_MAILBOX_2010	 = "NewMailbox2010";
		private static string ADD_MAILBOXPERMISSION_2010 = "AddMailboxPermission2010";
		private static string NEW_PUBLICFOLDERMAILBOX_2013 = "AddPublicFolderMailbox2013"; 
		#endregion

		/// <summary>
		/// The main entry point for the application
		/// 
		/// The first parameter is the command, followed by its arguments. The allowed commands are:
		/// 
		///		EnableMailbox
		///		NewMailbox
		///		AddMailboxPermission
		///		EnableMailbox2010
		///		NewMailbox2010
		///		AddMailboxPermission2010
		///		AddPublicFolderMailbox2013
		/// </summary>
		private static int Main(string[] args)
		{
			// Stays 0 unless the catch below stores an HRESULT, and becomes the process exit code.
			int returnResult = 0;

			// Store the HRESULT if any exception occured
            try
            {
                // With no arguments at all, args[0] throws IndexOutOfRangeException, which the
                // catch also converts to a nonzero HRESULT.
                if (string.IsNullOrEmpty(args[0])) throw new System.ArgumentException("Invalid parameter.");

				if(args[0].Equals(ENABLE_MAILBOX))
				{
					// The count includes the command name: one command plus five values, so both
					// policy slots must be present even when they are empty.
					if(args.Length != 6) throw new System.ArgumentException("Invalid parameter.");

					// ENABLE MAILBOX
					String identity 		 = args[1];
					String alias			 = args[2];
					String database			 = args[3];
					// Both policies may be empty; the callee then leaves out their switches.
					String managedPolicy	 = args[4];
					String activeSyncPolicy	 = args[5];

                    if (string.IsNullOrEmpty(identity) || string.IsNullOrEmpty(alias) || string.IsNullOrEmpty(database))
                        throw new System.ArgumentException("Invalid parameter.");

						// Call the method
					ExchangePowerShell.EnableMailbox(identity, alias, database, managedPolicy, activeSyncPolicy);
				}
					// NEW MAILBOX
				else if(args[0].Equals(NEW_MAILBOX))
				{
					// Twelve positional values follow the command; firstName, lastName and
					// initials may be empty but must still occupy their slots.
					if(args.Length != 13) throw new System.ArgumentException("Invalid parameter.");

					String userPrincipalName 	= args[1];
					String alias				= args[2];
					String database				= args[3];
					String name					= args[4];
					String organizationalUnit	= args[5];
					String password				= args[6];
					String firstName			= args[7];
					String lastName				= args[8];
					String initials				= args[9];
					String samAccountName		= args[10];
					String managedPolicy		= args[11];
					String activeSyncPolicy		= args[12];

                    if (string.IsNullOrEmpty(userPrincipalName) || string.IsNullOrEmpty(alias) || string.IsNullOrEmpty(database) ||
                        string.IsNullOrEmpty(name) || string.IsNullOrEmpty(organizationalUnit) || string.IsNullOrEmpty(password) ||
                        string.IsNullOrEmpty(samAccountName))
                        throw new System.ArgumentException("Invalid parameter.");

						// Call the method
					ExchangePowerShell.NewMailbox(userPrincipalName, alias, database, name, organizationalUnit, password, firstName, lastName, initials, samAccountName, managedPolicy, activeSyncPolicy);
				}
				else if(args[0].Equals(ENABLE_MAILBOX_2010))
				{
					// Seven values follow the command; unlike EnableMailbox, database may be empty
					// here and the callee then omits -Database.
					if(args.Length != 8) throw new System.ArgumentException("Invalid parameter.");

					// ENABLE MAILBOX 2010
					String identity 		 = args[1];
					String alias			 = args[2];
					String database			 = args[3];
					String managedPolicy	 = args[4];
					String activeSyncPolicy	 = args[5];
					String enableArchive	 = args[6];
					String archiveDatabase	 = args[7];

                    // enableArchive and archiveDatabase are optional; only a value equal to
                    // 'True', ignoring case, turns archiving on.
                    if (string.IsNullOrEmpty(identity) || string.IsNullOrEmpty(alias))
                        throw new System.ArgumentException("Invalid parameter.");

						// Call the method
					ExchangePowerShell.EnableMailbox2010(identity, alias, database, managedPolicy, activeSyncPolicy, enableArchive, archiveDatabase);
				}
					// NEW MAILBOX 2010
				else if(args[0].Equals(NEW_MAILBOX_2010))
				{
					// Fourteen values follow the command name.
					if(args.Length != 15) throw new System.ArgumentException("Invalid parameter.");

					String userPrincipalName 	= args[1];
					String alias				= args[2];
					String database				= args[3];
					String name					= args[4];
					String organizationalUnit	= args[5];
					String password				= args[6];
					String firstName			= args[7];
					String lastName				= args[8];
					String initials				= args[9];
					String samAccountName		= args[10];
					String managedPolicy		= args[11];
					String activeSyncPolicy		= args[12];
					String enableArchive		= args[13];
					String archiveDatabase		= args[14];

                    // database and organizationalUnit are optional for 2010, but enableArchive
                    // must be non-empty here even though only 'True' enables the archive.
                    if (string.IsNullOrEmpty(userPrincipalName) || string.IsNullOrEmpty(alias) ||
                        string.IsNullOrEmpty(name) || string.IsNullOrEmpty(password) ||
                        string.IsNullOrEmpty(samAccountName) || string.IsNullOrEmpty(enableArchive))
                        throw new System.ArgumentException("Invalid parameter.");

						// Call the method
					ExchangePowerShell.NewMailbox2010(userPrincipalName, alias, database, name, organizationalUnit, password, firstName, lastName, initials, samAccountName, managedPolicy, activeSyncPolicy, enableArchive, archiveDatabase);
				}
					// ADD MAILBOXPERMISSION
				else if(args[0].Equals(ADD_MAILBOXPERMISSION) || args[0].Equals(ADD_MAILBOXPERMISSION_2010))
				{
					// Both permission commands share the same four-value layout and differ only in
					// the version passed below, which picks the snap-in.
					if(args.Length != 5) throw new System.ArgumentException("Invalid parameter.");

					String identity		= args[1];
					String user			= args[2];
					String deny			= args[3];
					String accessRights	= args[4];

                    // deny must be present, yet any value other than 'True' ignoring case, such as
                    // 'False' or 'no', grants rather than denies.
                    if (string.IsNullOrEmpty(identity) || string.IsNullOrEmpty(user) || string.IsNullOrEmpty(deny) || string.IsNullOrEmpty(accessRights))
                        throw new System.ArgumentException("Invalid parameter.");

					if(args[0].Equals(ADD_MAILBOXPERMISSION))
					{
							// Call the method
						ExchangePowerShell.AddMailboxPermission(identity, user, deny, accessRights, ExchangeVersion.EXCHANGE_2007);
					}
					else
					{
							// Call the method
						ExchangePowerShell.AddMailboxPermission(identity, user, deny, accessRights, ExchangeVersion.EXCHANGE_2010);
					}
				}
                else if (args[0].Equals(NEW_PUBLICFOLDERMAILBOX_2013))
                {
                    // Three values follow the command; only name is required, so database and
                    // organizationalUnit may be empty.
                    if (args.Length != 4)
                        throw new System.ArgumentException("Invalid parameter.");

                    // NEW PUBLICFOLDERMAILBOX 2013
                    String name = args[1];
                    String database = args[2];
                    String organizationalUnit = args[3];

                    if (string.IsNullOrEmpty(name))
                        throw new System.ArgumentException("Invalid parameter.");

                    // Call the method
                    ExchangePowerShell.NewPublicFolderMailbox2013(name, database, organizationalUnit);
                }
				else // INVALID COMMAND
				{
					throw new System.ArgumentException("Invalid parameter.");
				}
					// END
			}
			catch(Exception e)
			{
                // GetHRForException yields the exception's HRESULT, so different failure kinds
                // give different exit codes; Main itself never rethrows.
                returnResult = Marshal.GetHRForException(e);
			}

			return returnResult;
		}	// End of main(...)
	}	// End of CommandLine()

	/// <summary>
	/// PowerShell exceptions
	/// </summary>
    internal enum DSErrorCodes : uint
	{
		/// <summary>
		/// The enum is typed uint because this value has its high bit set and would not fit a
		/// signed int enum.
		/// </summary>
		E_POWERSHELL_ERROR		= 0x80040311
	}

}	// End of namespace
