using System;
using System.Collections.Generic;

namespace Valnenix.PowerControls.SharePoint.RBS.Framework.RBSCommon
{
    /// <summary>
    /// Command-line and configuration support shared by the remote blob storage providers.
    /// Provider options given on the command line ("-rbs &lt;configId&gt;=&lt;value&gt;") are taken
    /// out of the argument list by the pre-scan and kept here for the providers to read.
    /// </summary>
    public static class RBSCommonSupport
    {
        public enum RBSConfigurationResult
        {
            OK,
            Resumable,
            UserCanceled
        }

        public delegate void DisplayErrorInvalidContainer(string filePath, int reason);

        public delegate bool ContinueOpeningWithUnsupportedProviders(List<string> providerList);

        public delegate void DisplayConfigurationHelp(string rbsProviderName);

        private const string RbsOption = "-rbs";

        private static readonly Dictionary<string, string> commandLineOptions =
            new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Provider configuration values given on the command line, by configuration id.</summary>
        public static IDictionary<string, string> CommandLineOptions
        {
            get { return commandLineOptions; }
        }

        public static void ClearCommandLineOptions()
        {
            commandLineOptions.Clear();
        }

        /// <summary>
        /// Takes the RBS provider options out and returns the remaining arguments in their order.
        /// </summary>
        public static List<string> CommandLineArgumentPrescan(string[] args)
        {
            List<string> result = new List<string>();
            for (int i = 0; i < args.Length; i++)
            {
                string arg = args[i];
                if (string.Equals(arg, RbsOption, StringComparison.OrdinalIgnoreCase) && i + 1 < args.Length)
                {
                    string setting = args[++i];
                    int separator = setting.IndexOf('=');
                    if (separator > 0)
                    {
                        commandLineOptions[setting.Substring(0, separator)] = setting.Substring(separator + 1);
                        continue;
                    }
                    // Not a configId=value pair: handed on so the parser reports it.
                    result.Add(arg);
                    result.Add(setting);
                    continue;
                }
                result.Add(arg);
            }
            return result;
        }
    }

    /// <summary>What a provider configurator asks of the program's user interface.</summary>
    public interface IRBSConfiguratorUIHelper
    {
        void FileStream_DisplayInvalidContainer(string filePath, int reason);
        bool ContinueOpeningWithUnsupportedProviders(List<string> providerList);
        string STR_RBS_UI_GROUPBOX { get; }
        string STR_RBS_UI_GROUPBOX_NO_X_OF_Y { get; }
        string[] GetConfigurationData(string configId);
        bool SetConfigurationData(string configId, string[] newValue);
        string ButtonNextCaption { get; }
        string ButtonFinishCaption { get; }
        void DisplayHelp(string rbsProviderName);
        bool ValidateLicensing(string rbsProviderName);
    }

    /// <summary>A data store whose content may live in remote blob storage providers.</summary>
    public interface IRBSDataStore
    {
        RBSCommonSupport.RBSConfigurationResult ConfigureRBSProviders(IRBSConfiguratorUIHelper uiHelper);
    }

    /// <summary>Providers that this program can not read were found in the database.</summary>
    public class ERBSUnsupportedProviders : Exception
    {
        public ERBSUnsupportedProviders(string providerIDs)
            : base(providerIDs)
        {
            ProviderIDs = providerIDs;
        }

        public string ProviderIDs { get; private set; }
    }

    /// <summary>More than one provider is configured for the database.</summary>
    public class ERBSMultipleProviders : Exception
    {
        public ERBSMultipleProviders(string providerNames)
            : base(providerNames)
        {
            ProviderNames = providerNames;
        }

        public string ProviderNames { get; private set; }
    }
}

namespace Valnenix.PowerControls.SharePoint.RBS.Framework.RBSPluginSystem
{
    /// <summary>A provider could not be set up.</summary>
    public class ERBSException : Exception
    {
        public ERBSException(string rbsDiagnosticsMessage)
            : base(rbsDiagnosticsMessage)
        {
            RBSDiagnosticsMessage = rbsDiagnosticsMessage;
        }

        public string RBSDiagnosticsMessage { get; private set; }
    }

    /// <summary>A blob could not be read from its provider.</summary>
    public class ERBSIOError : ERBSException
    {
        public ERBSIOError(string blobStreamIdentifier, string error)
            : base(error)
        {
            BlobStreamIdentifier = blobStreamIdentifier;
            Error = error;
        }

        public string BlobStreamIdentifier { get; private set; }

        public string Error { get; private set; }
    }
}
