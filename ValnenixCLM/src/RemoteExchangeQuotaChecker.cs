/*
 * Sends quota commands for a named server through the licensing channel inherited from
 * RemoteChecker and unpacks the untyped replies. Each method sends one command with
 * SendSecurityCommand and cracks response.Results into the expected types with
 * CrackTypedValueOutOfGenericObject. When the reply has a different shape, the method throws a
 * LicensingException carrying NotLicensed. Each method logs its end in a finally block, so the end
 * entry is written on both return and throw.
 */
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.ServiceModel.Channels;

using Valnenix.AdminServer.Common.Cam;
using Valnenix.CLM.CLS;
using Valnenix.CLM.CLS.Definitions;
using Valnenix.CLM.CLS.Exceptions;
using Valnenix.Diagnostics;
using Valnenix.General.RAII;
using static Valnenix.CLM.Definitions;

namespace Valnenix.CLM
{
    /// <summary>
    /// A quota checker which can access the quota software licensing module.
    /// </summary>
	internal class RemoteExchangeQuotaChecker : RemoteChecker 
    {
        /// <summary>
        /// The RemoteChecker base constructor does the setup and sets the success flag in result;
        /// this body only adds trace logging.
        /// </summary>
        internal RemoteExchangeQuotaChecker (ClientAccessModule cam, uint serviceSessionNumber, int moduleID, out bool result) 
            : base (cam, serviceSessionNumber, moduleID, out result)
        {
            const string THIS_METHOD = "RemoteExchangeQuotaChecker::RemoteExchangeQuotaChecker";
            Logger.MethodStart (THIS_METHOD, cam, serviceSessionNumber, moduleID);
            Logger.MethodEnd (THIS_METHOD);
        }

        /// <summary>
        /// Returns only when Results is a collection of exactly two items, a QuotaErrorCode
        /// followed by an int; a three-item collection, or an int where the code should be, reaches
        /// the throw below instead.
        /// </summary>
        internal QuotaErrorCode IsServerLicensed (string serverName, out int vacantSlots)
        {
            const string THIS_METHOD = "RemoteExchangeQuotaChecker::IsServerLicensed";
            Logger.MethodStart (THIS_METHOD, serverName);
            QuotaErrorCode result = QuotaErrorCode.NoError;
            // Gives vacantSlots a definite value before the short-circuiting checks, since the int
            // crack may never run.
            vacantSlots = 0;
            try
            {
                SecurityCommandResponse response = SendSecurityCommand (
                    (int) QuotaSecurityCommands.CheckServerLicensed, serverName);
                ReadOnlyCollection<object> results;
                if (CrackTypedValueOutOfGenericObject<ReadOnlyCollection<object>> (response.Results, out results)
                    && 2 == results.Count
                    && CrackTypedValueOutOfGenericObject<QuotaErrorCode> (results[0], out result)
                    && CrackTypedValueOutOfGenericObject<int> (results[1], out vacantSlots))
                {
                    return result;
                }

                const string EXMESS = 
                    "IsServerLicensed quota command SecurityCommandResponse.Results were unexpected.";
                Logger.Write (EXMESS, TraceLevel.Error);
                throw new LicensingException ((int)LicenseCheckResults.NotLicensed, EXMESS);
            }
            finally
            {
                // Runs on both return and throw, so the logged value is whatever result held at
                // that moment.
                Logger.MethodEnd (THIS_METHOD, result);
            }
        }

        internal QuotaErrorCode AddServerToLicense (string serverName)
        {
            const string THIS_METHOD = "RemoteExchangeQuotaChecker::AddServerToLicense";
            Logger.MethodStart (THIS_METHOD, serverName);
            QuotaErrorCode result = QuotaErrorCode.NoError;
            try
            {
                // The WaitCursor covers the send and the type check, and the using block disposes
                // it whether they return or throw.
                using (new WaitCursor())
                {
                    SecurityCommandResponse response = SendSecurityCommand (
                        (int) QuotaSecurityCommands.AddServerToLicense, serverName);
                    // Here Results must crack to a single QuotaErrorCode, unlike the two-item
                    // collection that IsServerLicensed expects.
                    if (!CrackTypedValueOutOfGenericObject<QuotaErrorCode> (response.Results, out result))
                    {
                        const string EXMESS = "AddServerToLicense quota command SecurityCommandResponse.Results were unexpected type.";
                        Logger.Write (EXMESS, TraceLevel.Error);
                        throw new LicensingException ((int)LicenseCheckResults.NotLicensed, EXMESS);
                    }
                }
                return result;
            }
            finally
            {
                Logger.MethodEnd (THIS_METHOD, result);
            }
        }

        #region statics
        /// <summary>
        /// A fixed descriptive name for the quota module, shared by all instances.
        /// </summary>
        internal static string ModuleName
        {
            get { return "License Service Exchange Quota Module"; }
        }
        #endregion
    }
}
