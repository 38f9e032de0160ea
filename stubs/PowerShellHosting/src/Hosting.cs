// Stand-in for the Windows PowerShell 1/2 hosting API (System.Management.Automation) with the
// Exchange management snap-ins, which no registry serves and which need an Exchange server. Only the
// members that 015 calls are here. The command text is run against the mailbox store file of
// MailboxStore (its path is the setting EXCHANGE_MAILBOX_STORE), not against Exchange.
using System;
using System.Collections;
using System.Collections.Generic;

namespace System.Management.Automation
{
    /// <summary>A snap-in that could not be added to a runspace configuration.</summary>
    public class PSSnapInException : Exception
    {
        public PSSnapInException(string message) : base(message) { }
    }

    /// <summary>A terminating error: the script stops and Invoke throws it.</summary>
    public class RuntimeException : Exception
    {
        public RuntimeException(string message) : base(message) { }
    }

    /// <summary>The first word of a command names no cmdlet of the loaded snap-ins.</summary>
    public class CommandNotFoundException : RuntimeException
    {
        public CommandNotFoundException(string message) : base(message) { }
    }

    /// <summary>A parameter that the cmdlet doesn't take, or one given without its value.</summary>
    public class ParameterBindingException : RuntimeException
    {
        public ParameterBindingException(string message) : base(message) { }
    }

    /// <summary>A non-terminating error, collected in the error list of Invoke.</summary>
    public class ErrorRecord
    {
        private readonly string message;

        public ErrorRecord(string message)
        {
            this.message = message;
        }

        public override string ToString()
        {
            return message;
        }
    }
}

namespace System.Management.Automation.Runspaces
{
    using System.Management.Automation;

    /// <summary>The snap-ins a runspace is to load.</summary>
    public class RunspaceConfiguration
    {
        private readonly List<string> snapIns = new List<string>();

        private RunspaceConfiguration() { }

        public static RunspaceConfiguration Create()
        {
            return new RunspaceConfiguration();
        }

        internal IList<string> SnapIns { get { return snapIns; } }

        /// <summary>
        /// Adds the snap-in when the store has it installed; otherwise the reason comes back in
        /// <paramref name="warning"/> and the snap-in's cmdlets stay unknown.
        /// </summary>
        public object AddPSSnapIn(string name, out PSSnapInException warning)
        {
            warning = null;
            if (!MailboxStore.Open().IsSnapInInstalled(name))
            {
                warning = new PSSnapInException("The Windows PowerShell snap-in '" + name + "' is not installed on this machine.");
                return null;
            }
            if (!snapIns.Contains(name))
                snapIns.Add(name);
            return name;
        }
    }

    /// <summary>Runs script text in a runspace made from a configuration.</summary>
    public class RunspaceInvoke : IDisposable
    {
        private readonly RunspaceConfiguration configuration;

        public RunspaceInvoke(RunspaceConfiguration configuration)
        {
            this.configuration = configuration;
        }

        /// <summary>
        /// Runs the script. Non-terminating errors are returned in <paramref name="errors"/>; a
        /// terminating one throws. The store is saved after every statement that ran.
        /// </summary>
        public IList Invoke(string script, IEnumerable input, out IList errors)
        {
            MailboxStore store = MailboxStore.Open();
            List<ErrorRecord> errorList = new List<ErrorRecord>();
            errors = errorList;
            try
            {
                return new ScriptRunner(store, configuration.SnapIns, errorList).Run(script);
            }
            finally
            {
                store.Save();
            }
        }

        public void Dispose() { }
    }
}
