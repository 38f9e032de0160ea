/*
 * Builds LicensingWrapper instances as IClmLicensing, either from caller-supplied settings or with
 * defaults.
 */
using System.Windows.Forms;

namespace Valnenix.CLM
{
    public class LicensingWrapperFactory
    {
        /// <summary>
        /// Uses a default ClientIdentifier, a zero-initialised OasConnectInfo whose strings are
        /// null rather than empty, and null for the window, directory, maps and agent name
        /// provider.
        /// </summary>
        public IClmLicensing Create()
        {
            return new LicensingWrapper(new CLS.ClientIdentifier(), 
                new OasConnectInfo(),
                null, 
                null,
                null, 
                null,
                null);
        }

        /// <summary>
        /// Passes each argument straight through to LicensingWrapper.
        /// </summary>
        public IClmLicensing Create(
            CLS.ClientIdentifier clientIdentifier,
            OasConnectInfo oasConnectInfo,
            IWin32Window parentWindow,
            string executableDirectoryPath,
            CLS.EncryptionDictionary encryptionMap,
            CLS.EnforcementDictionary enforcementMap,
            CLS.Interfaces.IAgentNameProvider agentNameProvider)
        {
            return new LicensingWrapper(clientIdentifier, 
                oasConnectInfo, 
                parentWindow, 
                executableDirectoryPath, 
                encryptionMap, 
                enforcementMap, 
                agentNameProvider);
        }        
    }
}
