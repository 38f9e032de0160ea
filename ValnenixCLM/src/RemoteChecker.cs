/*
 * Issues license-service commands over a ClientAccessModule session and turns each reply into a
 * SecurityCommandResponse or a LicensingException. The constructor stores the session and module
 * index, then sends FindLicenseModule; it reports failure through the out flag instead of
 * throwing. SendCommand is the single path to the service. SendSecurityCommand wraps a security
 * command id and parameters together with the stored module index and sends them as CommandInvoke.
 */
using System;
using System.Globalization;
using Valnenix.AdminServer.Common.Cam;
using Valnenix.CLM.CLS;
using Valnenix.CLM.CLS.Exceptions;
using Valnenix.Diagnostics;

namespace Valnenix.CLM
{
    class RemoteChecker
    {
        private ClientAccessModule clientAccessModule;
        private UInt32 serviceSessionNumber;
        private Int32 licenseModuleIndex;

        internal RemoteChecker(ClientAccessModule cam, UInt32 serviceSessionNumber, Int32 licenseModuleIndex, out bool result)
        {
            string methodName = "RemoteChecker::RemoteChecker";
            Logger.MethodStart(methodName, serviceSessionNumber, licenseModuleIndex);

            // Stays false unless the FindLicenseModule command completes without throwing.
            result = false;

            clientAccessModule = cam;
            this.serviceSessionNumber = serviceSessionNumber;
            this.licenseModuleIndex = licenseModuleIndex;

            // The module index is boxed because the service command takes an untyped parameter.
            Object command = licenseModuleIndex;

            try
            {
                SendCommand((UInt32)eSecurityServantCommands.FindLicenseModule, command);
                result = true;
            }
            catch (LicensingException)
            {
                result = false;
                Logger.Write("Construction of RemoteChecker failed", System.Diagnostics.TraceLevel.Error);
            }

            Logger.MethodEnd(methodName);
        }

        protected Int32 LicenseModuleIndex
        {
            get
            {
                return this.licenseModuleIndex;
            }
        }

        /// <summary>
        /// Throws LicensingException when the call fails, when the reply is not a
        /// SecurityCommandResponse, or when the reply carries an error.
        /// </summary>
        protected SecurityCommandResponse SendCommand(UInt32 commandID, Object commandParameters)
        {
            Logger.MethodStart("RemoteChecker::SendCommand", commandID, commandParameters);

            Object response;
            // A transport-level failure is reported as AgentFailure.
            if (false == this.clientAccessModule.DoServiceCommand(this.serviceSessionNumber, commandID, commandParameters, out response))
            {
                string errorMessage = String.Format(CultureInfo.InvariantCulture, "License service command id: {0} failed", commandID);
                Logger.Write(errorMessage, System.Diagnostics.TraceLevel.Error);
                throw new LicensingException((Int32)Definitions.ServerErrorCode.AgentFailure, errorMessage);
            }

            SecurityCommandResponse securityCommandResponse;
            if (false == Definitions.CrackTypedValueOutOfGenericObject<SecurityCommandResponse>(response, out securityCommandResponse))
            {
                string errorMessage = "License service command did not return SecurityCommandResponse.";
                Logger.Write(errorMessage, System.Diagnostics.TraceLevel.Error);
                throw new LicensingException((Int32)Definitions.ServerErrorCode.AgentFailure, errorMessage);
            }

            // Here the server's own error code becomes the exception code, unlike the two earlier
            // checks, which report AgentFailure.
            if (Definitions.ServerErrorCode.NoErrors != securityCommandResponse.ErrorCode)
            {
                string errorMessage = "License service command returned error.";
                Logger.Write(errorMessage, System.Diagnostics.TraceLevel.Error);
                throw new LicensingException((Int32)securityCommandResponse.ErrorCode, errorMessage);
            }

            return securityCommandResponse;
        }

        protected SecurityCommandResponse SendSecurityCommand(Int32 securityCommandID, Object securityCommandParameters)
        {
            Logger.MethodStart("RemoteChecker::SendCommand", securityCommandID, securityCommandParameters);

            // Every security command is addressed to the license module index given at
            // construction.
            SecurityCommandInvoke securityCommandInvoke = new SecurityCommandInvoke(this.licenseModuleIndex, securityCommandID, securityCommandParameters);
            return SendCommand((UInt32)eSecurityServantCommands.CommandInvoke, securityCommandInvoke);
        }
    }
}
