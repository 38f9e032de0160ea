using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using Valnenix.AdminServer.Common.Cam;
using Valnenix.CLM.CLS;
using Valnenix.CLM.CLS.Exceptions;
using Valnenix.Diagnostics;
using Valnenix.General.RAII;
using QuotaErrorCode = Valnenix.CLM.CLS.Definitions.QuotaErrorCode;

namespace Valnenix.CLM
{
    /// <summary>
    /// Wrapper class allowing CAM communication with CLM License Service.
    /// </summary>
    internal class RemoteSharePointQuotaChecker : RemoteChecker
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        internal RemoteSharePointQuotaChecker(ClientAccessModule cam, uint serviceSessionNumber, int moduleID, out bool result)
            : base(cam, serviceSessionNumber, moduleID, out result)
        {
            const string FUNCTION_NAME = "RemoteSharePointQuotaChecker::RemoteSharePointQuotaChecker";
            Logger.MethodStart(FUNCTION_NAME, cam, serviceSessionNumber, moduleID);
            Logger.MethodEnd(FUNCTION_NAME);
        }

        /// <summary>
        /// Central method for calling the database license checking code on the server
        /// </summary>
        /// <param name="databaseName">Name of the SharePoint database</param>
        /// <param name="identifier">Unique identifier for database (or Guid.Empty if unknown)</param>
        /// <param name="vacantSlots">filled with number of available slots (can be zero)</param>
        /// <returns>error code</returns>
        internal QuotaErrorCode IsDatabaseLicensed(string databaseName, Guid identifier, out int vacantSlots)
        {
            const string FUNCTION_NAME = "RemoteSharePointQuotaChecker::IsDatabaseLicensed";
            Logger.MethodStart(FUNCTION_NAME, databaseName, identifier);

            QuotaErrorCode retVal = QuotaErrorCode.DQE_NOT_PRESENT;
            vacantSlots = 0;

            try
            {
                // Package up the arguments into a list
                List<object> securityCommandData = new List<object>();
                securityCommandData.Add(identifier);
                securityCommandData.Add(databaseName);

                // Command 1 is the quota lookup, and its response must hold exactly two items: the
                // error code followed by the slot count.
                CLS.SecurityCommandResponse response = SendSecurityCommand(1, securityCommandData.AsReadOnly());

                // Unpack the response into returned variables filling in vacantSlots as necessary
                ReadOnlyCollection<object> results;
                // Every unpack must succeed. Otherwise the code throws, so a partly read response
                // is never returned as a result, even though retVal or vacantSlots may already
                // hold unpacked values when the exception is raised.
                if (Definitions.CrackTypedValueOutOfGenericObject(response.Results, out results) && 2 == results.Count &&
                    Definitions.CrackTypedValueOutOfGenericObject(results[0], out retVal) &&
                    Definitions.CrackTypedValueOutOfGenericObject(results[1], out vacantSlots))
                {
                    return retVal;
                }

                // Erm? Failed to unpack the data as expected
                string prompt = "IsDbaseLicensed quota command SecurityCommandResponse.Results were unexpected.";
                Logger.Write(prompt, TraceLevel.Error);
                // Throwing a LicensingException here makes the caller's retry loop send the
                // request again rather than treat a malformed response as a denial.
                throw new LicensingException(16, prompt);
            }
            finally
            {
                Logger.MethodEnd(FUNCTION_NAME, retVal);
            }
        }

        /// <summary>
        /// Central method for calling the add database to license code on the server
        /// </summary>
        /// <param name="databaseName">name of the SharePoint database to add</param>
        /// <param name="identifier">Unique identifier for database (or Guid.Empty if unknown)</param>
        /// <returns></returns>
        internal QuotaErrorCode AddDatabaseToLicense(string databaseName, Guid identifier)
        {
            const string FUNCTION_NAME = "RemoteSharePointQuotaChecker::AddDatabaseToLicense";
            Logger.MethodStart(FUNCTION_NAME, databaseName, identifier);

            QuotaErrorCode retVal = QuotaErrorCode.DQE_NOT_PRESENT;

            try
            {
                // Package up the arguments into a list
                List<object> securityCommandData = new List<object>();
                securityCommandData.Add(identifier);
                securityCommandData.Add(databaseName);

                // Wait cursor during actual service operation only in case dialogs appear
                using (new WaitCursor())
                {
                    CLS.SecurityCommandResponse response = SendSecurityCommand(2, securityCommandData.AsReadOnly());

                    // Command 2 returns a single error code, not a list. Any other shape is raised
                    // as a LicensingException so the caller retries.
                    if (!Definitions.CrackTypedValueOutOfGenericObject(response.Results, out retVal))
                    {
                        // Erm? Failed to unpack the data as expected
                        string prompt = "AddDbaseToLicense quota command SecurityCommandResponse.Results were unexpected type.";
                        Logger.Write(prompt, TraceLevel.Error);
                        throw new LicensingException(16, prompt);
                    }
                }

                return retVal;
            }
            finally
            {
                Logger.MethodEnd(FUNCTION_NAME, retVal);
            }
        }

        #region CLM Remote Management code

        /// <summary>
        /// Name of module as published to CLM for identification purposes
        /// and also to allow the TM to know what to do when CAM exits (closing logs).
        /// </summary>
        internal static string ModuleName
        {
            get { return "License Service SharePoint Quota Module"; }
        }
        #endregion

    }
}
