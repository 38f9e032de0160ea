namespace Valnenix.CLM
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Reflection;
    using System.ServiceModel;
    using System.Windows.Forms;

    using Valnenix;
    using Valnenix.BrandConfig;
    using BrandResourceWrapper = Valnenix.BrandConfig.BrandResourceWrapper;
    using Valnenix.CLM.CLS;
    using Valnenix.CLM.CLS.Exceptions;
    using Valnenix.CLM.CLS.Interfaces;
    using Valnenix.CLM.Interfaces;
    using Valnenix.Controls;
    using Valnenix.Controls.Licensing;

    using Valnenix.Diagnostics;
    using Valnenix.CLM.SharedTypes;
    using ApplicationId = Valnenix.CLM.SharedTypes.ApplicationIds.ApplicationId;
    using Valnenix.CLM.SharedTypes.ClientErrorCodes;
    using Valnenix.CLM.SharedTypes.PowerControlsAgents;

    using Valnenix.CLM.Tokeniser;
    using Valnenix.OEM.CLM.Core;
    using Valnenix.OEM.CLM.OEM;

    /// <summary>
    /// Implements ILicenseInformationModel.
    /// </summary>
    internal class LicenseInformationModel : ILicenseInformationModel, IHistoryComboBoxProvider
    {
        #region - Data Members                  -

        /// <summary>
        /// Mechanism for interacting with the view.
        /// </summary>
        private ILicenseInformationView _view;

        /// <summary>
        /// Contains the current license information. Either a path to a license file or a license key depending on licensing type.
        /// </summary>
        private string _licenseString;
       
        /// <summary>
        /// Used to retrieve flags and provide faked out flag retrieval.
        /// </summary>
        private readonly IClsAccessor _clsAccessor;

        /// <summary>
        /// Contains the look up data required for enforcing security protocols.
        /// </summary>
        private readonly EnforcementDictionary _flagMap;

        /// <summary>
        /// Contains the look up data required for mapping encryption indexes onto their keys and offsets.
        /// </summary>
        private readonly EncryptionDictionary _encryptionMap;

        /// <summary>
        /// Maintains the combo box history.
        /// </summary>
        private readonly IHistoryComboBoxProvider _historyComboProvider;

        /// <summary>
        /// State of the OAS agent when the display was last updated.
        /// </summary>
        private ClientErrorCode _oasAgentStateOnLastDisplay;

        /// <summary>
        /// Root registry path.
        /// </summary>
        private readonly string _registryRootPath;

        /// <summary>
        /// OEM User Interface.
        /// </summary>
        private IOEMLicensingUI _oemUi;

        /// <summary>
        /// valid OEM agent checker.
        /// </summary>
        private IOemValidAgentChecker _oemValidAgentChecker;

        /// <summary>
        /// Provides the translation of agent flags to process to screen describing text
        /// </summary>
        private readonly IAgentNameProvider _agentNameProvider;

        /// <summary>
        /// Indicates whether Key or File Load is enabled.
        /// </summary>
        private bool _useLicenseKeyCode;

        #endregion

        /// <summary>
        /// Gets a value indicating whether key code load is used
        /// </summary>
        public bool UseLicenseKeyCode
        {
            get { return _useLicenseKeyCode; }
        }

        #region Construction                    -

        /// <summary>
        /// Initialises a new instance of the LicenseInformationModel class.
        /// </summary>
        /// <param name="licenseString">
        /// The string containing license information path/key or license code.
        /// </param>
        /// <param name="encryptionMap">
        /// The map of keys to be used for allowing external files to be de-cyphered.
        /// </param>
        /// <param name="flagMap">
        /// The enforcement map that will be used when a security object needs to be created to verify a license.
        /// </param>
        /// <param name="clsAccessor">
        /// Used for connecting to the license server and getting client connection information.
        /// </param>
        /// <param name="agentNameProvider">
        /// A source for agent supplementement details.
        /// </param>
        /// <param name="clientId">The client id.</param>
        /// <param name="registryRootPathProvider">Enforces mocking of the registry location</param>
        /// <param name="historyComboProvider">The interface that will be used to retrieve the cookied settings for the history combobox.</param>
        internal LicenseInformationModel(
            string licenseString,
            EncryptionDictionary encryptionMap,
            EnforcementDictionary flagMap,
            IClsAccessor clsAccessor,
            IAgentNameProvider agentNameProvider,
            ApplicationId clientId,
            RegistryRootPathProvider registryRootPathProvider,
            IHistoryComboBoxProvider historyComboProvider)
        {
            Logger.MethodStart("LicenseInformationModel::LicenseInformationModel", licenseString, flagMap, clsAccessor, _view);

            // Error is the starting state until the first display refresh has checked the OAS
            // agent.
            _oasAgentStateOnLastDisplay = ClientErrorCode.Fail;

            IConfigFeaturesReader configFeaturesReader = new ConfigFeaturesReader();
            // The key-or-file mode is read once at construction and is then fixed for the life of
            // the model. Every data provider created here follows it, except the remote CLS one.
            _useLicenseKeyCode = configFeaturesReader.UseLicenseKeyCode();

            _licenseString = licenseString;
            _encryptionMap = encryptionMap;
            _flagMap = flagMap;
            _clsAccessor = clsAccessor;
            _agentNameProvider = agentNameProvider;
            ClientId = clientId;
            _registryRootPath = registryRootPathProvider.GetPath();
            _historyComboProvider = historyComboProvider;

            Logger.MethodEnd("LicenseInformationModel::LicenseInformationModel");
        }

        #endregion

        #region - Public Methods                -

        /// <summary>
        /// Updates the presentationary data that represents the security in the model.
        /// </summary>
        private void UpdateDisplay()
        {
            Logger.MethodStart("LicenseInformationModel::UpdateDisplay");
            using (ISecurity security = CreateSecurity(_view.WindowHandle))
            {
                //get the status of the pcAgentManager
                try
                {
                    // The OAS agent state is recorded on every display refresh. A thrown exception
                    // is stored as Error rather than allowed to abort the refresh.
                    if (security.CheckAgentKey(PowerControlsAgent.AdministrativeService, false))
                    {
                        _oasAgentStateOnLastDisplay = ClientErrorCode.Pass;
                    }
                    else
                    {
                        _oasAgentStateOnLastDisplay = ClientErrorCode.AgentNotAvailable;
                    }
                }
                catch
                {
                    _oasAgentStateOnLastDisplay = ClientErrorCode.Fail;
                }

                string clientName = _clsAccessor.ClientIdentifier.UndecoratedApplicationNameAndVersion;

                if (security.IsFreeTrial())
                {
                    // Free-trial builds append the trial marker on a new line below the product
                    // name.
                    clientName += string.Format("{0}{1}", Environment.NewLine, TokenisedStrings.STR_LIC_INFO_PRODUCT_VERSION_FREE);
                }

                _view.SetProductName(clientName);

                // The edition text is always set to empty, which clears any earlier value in the
                // view.
                string versionAndEdition = "";

                _view.SetEdition(versionAndEdition);

                String licenseDetailsTitle = Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_INFO_LICENSE_DETAILS);
                string clsActiveMessage = "";

                // With CLS enabled, both the active message and a server-specific title replace
                // the defaults.
                if (security.IsClsEnabled)
                {
                    clsActiveMessage = Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_INFO_CLS_ACTIVE_MESSAGE);
                    licenseDetailsTitle = Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_INFO_SERVER_LICENSE_DETAILS);
                }

                _view.SetClsActiveMessage(clsActiveMessage);
                _view.SetLicenseDetailsTitle(licenseDetailsTitle);
                List<string> licenseDetails = new List<string>();

                // An unhealthy security object still gets its error message placed first in the
                // list. The builders that check SecurityInfoCanBeViewed then skip their own
                // sections, while the remaining builders still run.
                if (!SecurityInfoCanBeViewed(security))
                {
                    licenseDetails.Add(security.ErrorMessageWithCode + "\r\n");
                }

                BuildLicenseDetails(security, licenseDetails);

                _view.SetLicenseDetails(licenseDetails.AsReadOnly());
            }

            Logger.MethodEnd("LicenseInformationModel::UpdateDisplay");
        }

        /// <summary>
        /// Populates licenseDetails.
        /// </summary>
        /// <param name="security">
        /// Data source.
        /// </param>
        /// <param name="licenseDetails">
        /// Used to build final presentable list of strings.
        /// </param>
        private void BuildLicenseDetails(ISecurity security, List<string> licenseDetails)
        {
            Logger.MethodStart("LicenseInformationModel::BuildLicenseDetails", licenseDetails);

            BuildClsDetails(security, licenseDetails);

            BuildSlnDetails(security, licenseDetails);

            BuildExpiryDetails(security, licenseDetails);

            BuildSeatDetails(security, licenseDetails);

            // Online and local authorization details are mutually exclusive. The local block is
            // added only when BuildOnlineAuthorizationDetails reports the licence is not online.
            if (!BuildOnlineAuthorizationDetails(security, licenseDetails))
            {
                BuildLocalAuthorizationDetails(security, licenseDetails);
            }

            // Each agent section is shown only when the OEM checker says that agent family is
            // included. The SQL check gates both the instance count and the agent list below it.
            if (Valnenix.OEM.CLM.OEM.OEMCheckInformation.OEMIncludesPCSQLAgents(security.LicenseReader.OemValidAgentChecker))
            {
                BuildSqlInstanceCountDetails(security, licenseDetails);
            }

            if (Valnenix.OEM.CLM.OEM.OEMCheckInformation.OEMIncludesPCEXAgents(security.LicenseReader.OemValidAgentChecker))
            {
                BuildPcexAgentDetails(security, licenseDetails);
            }

            if (Valnenix.OEM.CLM.OEM.OEMCheckInformation.OEMIncludesPCSPAgents(security.LicenseReader.OemValidAgentChecker))
            {
                BuildPcspAgentDetails(security, licenseDetails);
            }

            if (Valnenix.OEM.CLM.OEM.OEMCheckInformation.OEMIncludesPCEWAgents(security.LicenseReader.OemValidAgentChecker))
            {
                BuildPcewAgentDetails(licenseDetails);
            }

            if (Valnenix.OEM.CLM.OEM.OEMCheckInformation.OEMIncludesPCSQLAgents(security.LicenseReader.OemValidAgentChecker))
            {
                BuildPcsqlAgentDetails(security, licenseDetails);
            }

            BuildExchangeServerStaticDetails(security, licenseDetails);

            BuildExchangeServerQuotaDetails(security, licenseDetails);

            BuildSharePointDatabaseStaticDetails(security, licenseDetails);

            BuildSharePointDatabaseQuotaDetails(security, licenseDetails);

            Logger.MethodEnd("LicenseInformationModel::BuildLicenseDetails");
        }

        /// <summary>
        /// Populates licenseDetails.
        /// </summary>
        /// <param name="security">
        /// Data source.
        /// </param>
        /// <param name="licenseDetails">
        /// Used to build final presentable list of strings.
        /// </param>
        private void BuildSqlInstanceCountDetails(ISecurity security, List<string> licenseDetails)
        {
            Logger.MethodStart("LicenseInformationModel.BuildSqlInstanceCountDetails");

            int? numberOfSqlInstances;
            // The count is shown only when security is viewable, the call succeeds and a value is
            // actually returned. A null count adds nothing.
            if (SecurityInfoCanBeViewed(security) &&
                security.GetLicensedSqlInstanceCount(out numberOfSqlInstances) == ClientErrorCode.Pass &&
                numberOfSqlInstances.HasValue)
            {
                licenseDetails.Add(string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_INFO_SQL_INSTANCE_COUNT),
                    numberOfSqlInstances));
                licenseDetails.Add("");
            }

            Logger.MethodEnd("LicenseInformationModel.BuildSqlInstanceCountDetails");
        }

        /// <summary>
        /// Populates licenseDetails.
        /// </summary>
        /// <param name="security">
        /// Data source.
        /// </param>
        /// <param name="licenseDetails">
        /// Used to build final presentable list of strings.
        /// </param>
        private static void BuildClsDetails(
            ISecurity security,
            List<string> licenseDetails)
        {
            Logger.MethodStart("LicenseInformationModel::BuildClsDetails", licenseDetails);

            if (security.IsClsEnabled)
            {
                string serverAddress = security.ServerAddress;
                // The server line is skipped when CLS is enabled but no address is known.
                if (!string.IsNullOrEmpty(serverAddress))
                {
                    string connectionString = string.Format(
                        System.Globalization.CultureInfo.CurrentCulture,
                        Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_INFO_CLS_SERVER),
                        serverAddress);

                    licenseDetails.Add(connectionString);
                    licenseDetails.Add("");
                }
            }

            Logger.MethodEnd("LicenseInformationModel::BuildClsDetails");
        }

        /// <summary>
        /// Populates licenseDetails.
        /// </summary>
        /// <param name="security">
        /// Data source.
        /// </param>
        /// <param name="licenseDetails">
        /// Used to build final presentable list of strings.
        /// </param>
        private static void BuildSlnDetails(ISecurity security, List<string> licenseDetails)
        {
            Logger.MethodStart("LicenseInformationModel::BuildSlnDetails", licenseDetails);

            // BMR#135244 - Need to check security healthiness before trying to read SLN
            // At very least also need to not crash out when cannot read the SLN.
            string sln;
            // Security health is checked before reading the SLN, and a failed or empty read simply
            // omits the "licensed to" block.
            if (SecurityInfoCanBeViewed(security) &&
                security.LicenseReader.GetSln(out sln) &&
                !string.IsNullOrEmpty(sln))
            {
                licenseDetails.Add(Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_INFO_LICENSED_TO));
                licenseDetails.Add(sln);
                licenseDetails.Add("");
            }

            Logger.MethodEnd("LicenseInformationModel::BuildSlnDetails");
        }

        /// <summary>
        /// Populates licenseDetails.
        /// </summary>
        /// <param name="security">
        /// Data source.
        /// </param>
        /// <param name="licenseDetails">
        /// Used to build final presentable list of strings.
        /// </param>
        private void BuildExpiryDetails(ISecurity security, List<string> licenseDetails)
        {
            Logger.MethodStart("LicenseInformationModel::BuildExpiryDetails", licenseDetails);
            if (SecurityInfoCanBeViewed(security))
            {
                string expiryText = "";
                string licenseId;
                bool isOnline;

                // BMR#135244 - Need to check security healthiness before trying to read license type (online/offline) and license ID.
                if (security.LicenseReader.GetLicenseId(out licenseId, out isOnline))
                {
                    if (isOnline)
                    {
                        double daysLeft;
                        DateTime? licenseExpirationDate, serverExpirationDate;
                        bool neverExpires;
                        ClientErrorCode clientErrorCode = security.GetOnlineExpirationInfo(
                            out daysLeft,
                            out licenseExpirationDate,
                            out serverExpirationDate,
                            out neverExpires);

                        // A successful call still needs either a server expiry date or the
                        // never-expires flag. A never-expiring licence leaves expiryText empty, so
                        // no expiry line is added at all.
                        if (clientErrorCode == ClientErrorCode.Pass && (serverExpirationDate.HasValue || neverExpires))
                        {
                            if (!neverExpires)
                            {
                                expiryText = Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_INFO_EXPIRY) +
                                             @" " + serverExpirationDate.Value.ToLocalTime();
                            }
                        }
                        else if (clientErrorCode == ClientErrorCode.OnlineLicenseNoCommunication)
                        {
                            expiryText = Expander.ExpandTokenisedString(TokenisedStrings.STR_ERR_LIC_NOCONNECTION);
                        }
                        else if (clientErrorCode == ClientErrorCode.ActivationRequired)
                        {
                            expiryText = Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_INFO_ACTIVATION_REQUIRED);
                        }
                        else
                        {
                            expiryText = Expander.ExpandTokenisedString(TokenisedStrings.STR_ERR_LIC_BAD);
                        }
                    }
                    else
                    {
                        bool notFound, defaultLicense, expired;

                        if (security.IsFreeTrial())
                        {
                            double daysRemaining;
                            // When the remaining days cannot be read, the value is forced to zero
                            // so the expired-trial text is shown rather than an uninitialised
                            // count.
                            if (!security.GetDaysRemaining(out daysRemaining, out notFound, out defaultLicense, out expired))
                            {
                                // Setting to zero so that the default license error will be displayed.
                                daysRemaining = 0;
                            }

                            // Whole and fractional values below or at zero count as expired. Only
                            // exactly 1 uses the singular text, so a value such as 1.5 is passed
                            // to the plural format.
                            if (daysRemaining <= 0)
                            {
                                // The free-trial texts are used as they stand, without token
                                // expansion, unlike the other expiry texts.
                                expiryText = TokenisedStrings.STR_FREE_TRIAL_EXPIRED;
                            }
                            else if (daysRemaining == 1)
                            {
                                expiryText = TokenisedStrings.STR_FREE_TRIAL_ONE_DAY_REMAINING;
                            }
                            else
                            {
                                expiryText = String.Format(TokenisedStrings.STR_FREE_TRIAL_DAYS_REMAINING, daysRemaining);
                            }
                        }
                        else
                        {
                            DateTime expirationDate;
                            if (security.GetExpirationDate(out expirationDate, out notFound, out defaultLicense, out expired))
                            {
                                // A successful read with notFound set means there is no expiry to
                                // show, so the line is omitted.
                                if (!notFound)
                                {
                                    expiryText = Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_INFO_EXPIRY)
                                        + " " + expirationDate.ToShortDateString();
                                }
                            }
                            else if (defaultLicense)
                            {
                                // The default-licence error wording depends on whether the product
                                // is licensed by key or by file.
                                if (UseLicenseKeyCode)
                                {
                                    expiryText = Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_INFO_DEFAULT_LICENSE_KEY_ERROR);
                                }
                                else
                                {
                                    expiryText = Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_INFO_DEFAULT_LICENSE_ERROR);
                                }
                            }
                            else
                            {
                                bool dongleMatchesLocalLicence = false;
                                // Placeholder value that is shown in the error message if
                                // CheckHaspMatchesLocalLicense throws before it sets the out
                                // parameter.
                                int hostKeyCode = -2147442682;
                                try
                                {
                                    dongleMatchesLocalLicence = security.CheckHaspMatchesLocalLicense(out hostKeyCode);
                                }
                                catch (LicensingException)
                                {
                                    Logger.Write("CheckHaspMatchesLocalLicense threw");
                                }

                                // A dongle that does not match the local licence is reported with
                                // its host key code. A matching dongle means the failure lies
                                // elsewhere, so the generic bad-licence text is used instead.
                                if (!dongleMatchesLocalLicence)
                                {
                                    expiryText = string.Format(
                                        System.Globalization.CultureInfo.CurrentCulture,
                                        Expander.ExpandTokenisedString(TokenisedStrings.STR_ERR_HASP_FAIL_CODE),
                                        hostKeyCode);
                                }
                                else
                                {
                                    expiryText = Expander.ExpandTokenisedString(TokenisedStrings.STR_ERR_LIC_BAD);
                                }
                            }
                        }
                    }
                }
                else
                {
                    expiryText = Expander.ExpandTokenisedString(TokenisedStrings.STR_ERR_LIC_BAD);
                }

                // Only non-empty expiry texts are added, each followed by a blank line as a
                // section separator.
                if (!string.IsNullOrEmpty(expiryText))
                {
                    licenseDetails.Add(expiryText);
                    licenseDetails.Add("");
                }
            }

            Logger.MethodEnd("LicenseInformationModel::BuildExpiryDetails");
        }

        /// <summary>
        /// Populates licenseDetails.
        /// </summary>
        /// <param name="security">
        /// Data source.
        /// </param>
        /// <param name="licenseDetails">
        /// Used to build final presentable list of strings.
        /// </param>
        private static void BuildSeatDetails(ISecurity security, List<string> licenseDetails)
        {
            Logger.MethodStart("LicenseInformationModel::BuildSeatDetails", security, licenseDetails);

            int seatLimit;
            bool isSeatLimited;
            // No seat line is added when the limit cannot be read or seats are unlimited.
            if (security.LicenseReader.GetSeatLimit(out seatLimit, out isSeatLimited))
            {
                if (isSeatLimited)
                {
                    licenseDetails.Add(string.Format(
                        System.Globalization.CultureInfo.CurrentCulture,
                        Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_INFO_SEAT_LIMIT),
                        seatLimit));
                    licenseDetails.Add("");
                }
            }

            Logger.MethodEnd("LicenseInformationModel::BuildSeatDetails");
        }

        /// <summary>
        /// Populates licenseDetails with online authorization details.
        /// </summary>
        /// <param name="security">
        /// Data source.
        /// </param>
        /// <param name="licenseDetails">
        /// Used to build final presentable list of strings.
        /// </param>
        /// <returns>
        /// True if the license is an online license, false otherwise.
        /// </returns>
        private static bool BuildOnlineAuthorizationDetails(ISecurity security, List<string> licenseDetails)
        {
            Logger.MethodStart("LicenseInformationModel::BuildOnlineAuthorizationDetails", security, licenseDetails);

            bool isOnline;
            string licenseId;
            if (security.LicenseReader.GetLicenseId(out licenseId, out isOnline) && isOnline)
            {
                licenseDetails.Add(Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_INFO_ONLINE_AUTHORIZATION));

                // Mailbox detail
                int mailboxCount;
                bool isMailboxLimited;
                if (security.GetMailboxLimit(out mailboxCount, out isMailboxLimited) == MailboxEnforcementType.OnlineMailboxEnforcement && isMailboxLimited)
                {
                    // An empty list is passed in, so this call adds no mailboxes. It is only used
                    // to read back the current used and limit totals.
                    List<Guid> mailboxes = new List<Guid>();
                    int mailboxLimit, mailboxesUsed;
                    List<Guid> mailboxesRemaining;
                    bool unknownIdsReceived;
                    ClientErrorCode clientErrorCode = security.CheckOnlineMailboxLimit(
                        mailboxes, out unknownIdsReceived, out mailboxLimit, out mailboxesUsed, out mailboxesRemaining);

                    string mailboxDetail = Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_INFO_LICENSED_MAILBOX_COUNT);
                    // On a failed call, the same mailbox format string is filled with a "no
                    // communication" text instead of the used/limit pair, so a mailbox line always
                    // appears once mailbox limiting is online.
                    if (clientErrorCode == ClientErrorCode.Pass)
                    {
                        string onlineMailboxesTotals = string.Format(
                            Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_INFO_ONLINE_MAILBOX_LIMIT), mailboxesUsed, mailboxLimit);
                        mailboxDetail = string.Format(
                            System.Globalization.CultureInfo.CurrentCulture, mailboxDetail, onlineMailboxesTotals);
                    }
                    else
                    {
                        mailboxDetail = string.Format(
                            System.Globalization.CultureInfo.CurrentCulture,
                            mailboxDetail,
                            Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_INFO_NO_COMMUNICATION));
                    }

                    licenseDetails.Add(mailboxDetail);
                }

                // Terabytes detail
                string capacityDetail = Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_INFO_LICENSED_CAPACITY);
                // GetTerabyteLimit and the online enforcement query can throw
                // CommunicationException. Catching it here drops only the capacity line, while the
                // mailbox line above and the trailing blank separator are still written.
                try
                {
                    decimal terabyteCount;
                    bool isTerabyteLimited;
                    // The capacity line is added only under online terabyte enforcement, so a
                    // licence with another enforcement type shows no capacity line in the online
                    // block. When the query fails, the line is still added with its format
                    // placeholder left unfilled.
                    if (security.GetTerabyteLimit(out terabyteCount, out isTerabyteLimited) == TerabyteEnforcementType.OnlineTerabyteEnforcement)
                    {
                        SizeFormat licenseLimit;
                        SizeFormat sizeProtected;
                        SizeFormat remainingSpace;
                        ClientErrorCode clientErrorCode = security.GetOnlineTerabyteEnforcementInformation(
                            out remainingSpace,
                            out sizeProtected,
                            out licenseLimit);

                        if (clientErrorCode == ClientErrorCode.Pass)
                        {
                            string capacityLimits = string.Format(
                                Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_INFO_ONLINE_CAPACITY_LIMIT),
                                sizeProtected.ValueWithUnit,
                                remainingSpace.ValueWithUnit);
                            capacityDetail = string.Format(
                                System.Globalization.CultureInfo.CurrentCulture,
                                capacityDetail,
                                capacityLimits);
                        }

                        licenseDetails.Add(capacityDetail);
                    }
                }
                catch (CommunicationException)
                {
                    // Thrown when application is cannot communicate with pcAgentManager done this way to not break the api.
                }

                licenseDetails.Add("");
            }

            Logger.MethodEnd("LicenseInformationModel::BuildOnlineAuthorizationDetails");

            // isOnline is false whenever GetLicenseId fails, so a reader that cannot give an ID
            // falls through to the local authorization block.
            return isOnline;
        }

        /// <summary>
        /// Populates licenseDetails with local authorization details.
        /// </summary>
        /// <param name="security">     an ISecurity instance</param>
        /// <param name="licenseDetails">The list to populate.</param>
        private static void BuildLocalAuthorizationDetails(ISecurity security, List<string> licenseDetails)
        {
            licenseDetails.Add(Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_INFO_LOCAL_AUTHORIZATION));

            BuildMailboxLimitDetails(security, licenseDetails);

            BuildTerabyteLimitDetails(security, licenseDetails);

            licenseDetails.Add("");

        }

        /// <summary>
        /// Populates licenseDetails.
        /// </summary>
        /// <param name="security">
        /// Data source.
        /// </param>
        /// <param name="licenseDetails">
        /// Used to build final presentable list of strings.
        /// </param>
        private static void BuildMailboxLimitDetails(ISecurity security, List<string> licenseDetails)
        {
            Logger.MethodStart("LicenseInformationModel::BuildMailboxLimitDetails", security, licenseDetails);

            int mailboxLimit;
            bool isMailboxLimited;
            if (security.LicenseReader.GetExchangeMailboxLimit(out mailboxLimit, out isMailboxLimited))
            {
                if (isMailboxLimited)
                {
                    licenseDetails.Add(string.Format(
                        System.Globalization.CultureInfo.CurrentCulture,
                        Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_INFO_MAILBOX_LIMIT),
                        mailboxLimit));
                }
            }

            Logger.MethodEnd("LicenseInformationModel::BuildMailboxLimitDetails");
        }

        /// <summary>
        /// Populates licenseDetails.
        /// </summary>
        /// <param name="security">
        /// Data source.
        /// </param>
        /// <param name="licenseDetails">
        /// Used to build final presentable list of strings.
        /// </param>
        private static void BuildTerabyteLimitDetails(ISecurity security, List<string> licenseDetails)
        {
            Logger.MethodStart("LicenseInformationModel::BuildTerabyteLimitDetails", security, licenseDetails);

            decimal terabyteLimit;
            bool isTerabyteLimited;
            if (security.LicenseReader.GetSharePointTerabyteLimit(out terabyteLimit, out isTerabyteLimited))
            {
                if (isTerabyteLimited)
                {
                    // The raw terabyte figure is converted to a SizeFormat so that the format
                    // string receives a sized value rather than a bare decimal.
                    SizeFormat limit = SizeFormat.ConvertFromTerabytes(terabyteLimit);
                    licenseDetails.Add(string.Format(
                        System.Globalization.CultureInfo.CurrentCulture,
                        Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_INFO_TERABYTE_LIMIT),
                        limit));
                }
            }

            Logger.MethodEnd("LicenseInformationModel::BuildTerabyteLimitDetails");
        }

        /// <summary>
        /// Populates licenseDetails.
        /// </summary>
        /// <param name="security">
        /// Data source.
        /// </param>
        /// <param name="licenseDetails">
        /// Used to build final presentable list of strings.
        /// </param>
        private static void BuildPcexAgentDetails(ISecurity security, List<string> licenseDetails)
        {
            Logger.MethodStart("LicenseInformationModel::BuildPcexAgentDetails", security, licenseDetails);

            List<string> agentDetailsList = new List<string>(security.GetPcexAgentsDetails());
            licenseDetails.Add(Expander.ExpandTokenisedString(BrandResourceWrapper.BrandSpecific.Texts.IDS_BRAND_LIC_INFO_PCEX_AGENTS));
            licenseDetails.AddRange(agentDetailsList);
            licenseDetails.Add("");

            Logger.MethodEnd("LicenseInformationModel::BuildPcexAgentDetails");
        }

        /// <summary>
        /// Populates licenseDetails.
        /// </summary>
        /// <param name="security">
        /// Data source.
        /// </param>
        /// <param name="licenseDetails">
        /// Used to build final presentable list of strings.
        /// </param>
        private static void BuildPcsqlAgentDetails(ISecurity security, List<string> licenseDetails)
        {
            Logger.MethodStart("LicenseInformationModel::BuildPcsqlAgentDetails", security, licenseDetails);

            List<string> agentDetailsList = new List<string>(security.LicenseReader.GetPcSqlAgentNamesAndStatus());
            licenseDetails.Add(Expander.ExpandTokenisedString(BrandResourceWrapper.BrandSpecific.Texts.IDS_BRAND_LIC_INFO_PCSQL_AGENTS));
            licenseDetails.AddRange(agentDetailsList);
            licenseDetails.Add("");

            Logger.MethodEnd("LicenseInformationModel::BuildPcsqlAgentDetails");
        }

        /// <summary>
        /// Populates license details with pcsp agent details.
        /// </summary>
        /// <param name="security">The security instance.</param>
        /// <param name="licenseDetails">The list to populate.</param>
        private static void BuildPcspAgentDetails(ISecurity security, List<string> licenseDetails)
        {
            Logger.MethodStart("LicenseInformationModel::BuildPcspAgentDetails");

            List<string> agentDetailsList = new List<string>(security.LicenseReader.GetPcspAgentNamesAndStatus());
            licenseDetails.Add(Expander.ExpandTokenisedString(BrandResourceWrapper.BrandSpecific.Texts.IDS_BRAND_LIC_INFO_PCSP_AGENTS));
            licenseDetails.AddRange(agentDetailsList);
            licenseDetails.Add("");

            Logger.MethodEnd("LicenseInformationModel::BuildPcspAgentDetails");
        }

        /// <summary>
        /// Populates license details with pcew agent details.
        /// </summary>
        /// <param name="licenseDetails">The list to populate.</param>
        private static void BuildPcewAgentDetails(List<string> licenseDetails)
        {
            Logger.MethodStart("LicenseInformationModel::BuildPcewAgentDetails", licenseDetails);

            Logger.MethodEnd("LicenseInformationModel::BuildPcewAgentDetails");
        }

        /// <summary>
        /// Populates licenseDetails.
        /// </summary>
        /// <param name="security">
        /// Data source.
        /// </param>
        /// <param name="licenseDetails">
        /// Used to build final presentable list of strings.
        /// </param>
        private static void BuildExchangeServerStaticDetails(ISecurity security, List<string> licenseDetails)
        {
            string methodName = "LicenseInformationModel::BuildExchangeServerStaticDetails";
            Logger.MethodStart(methodName, security, licenseDetails);

            int exchangeServerCount;
            bool exchangeServerLimited;
            if (security.LicenseReader.GetExchangeServerCount(out exchangeServerCount, out exchangeServerLimited))
            {
                if (exchangeServerLimited)
                {
                    licenseDetails.Add(Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_INFO_EXCHANGE_SERVERS));
                    // Names that cannot be read are skipped, so fewer than exchangeServerCount
                    // names may be listed under the heading.
                    for (int i = 0; i < exchangeServerCount; ++i)
                    {
                        string name;
                        if (security.LicenseReader.GetExchangeServerName(i, out name))
                        {
                            licenseDetails.Add(name);
                        }
                    }

                    licenseDetails.Add("");
                }
            }

            Logger.MethodEnd(methodName);
        }

        /// <summary>
        /// Populates licenseDetails.
        /// </summary>
        /// <param name="security">
        /// Data source.
        /// </param>
        /// <param name="licenseDetails">
        /// Used to build final presentable list of strings.
        /// </param>
        private static void BuildExchangeServerQuotaDetails(ISecurity security, List<string> licenseDetails)
        {
            string methodName = "LicenseInformationControlModel::BuildExchangeServerQuotaDetails";
            Logger.MethodStart(methodName, security, licenseDetails);

            int quotaSlot;
            // The quota line appears whenever the slots can be read, whether or not the licence is
            // server-limited.
            if (security.LicenseReader.GetExchangeServerQuotaSlots(out quotaSlot))
            {
                string quotaSlotsMessage = string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_INFO_EXCHANGE_SERVER_QUOTA_SLOTS),
                    quotaSlot);
                licenseDetails.Add(quotaSlotsMessage);
                licenseDetails.Add("");
            }

            Logger.MethodEnd(methodName);
        }

        /// <summary>
        /// Populates licenseDetails.
        /// </summary>
        /// <param name="security">
        /// Data source.
        /// </param>
        /// <param name="licenseDetails">
        /// Used to build final presentable list of strings.
        /// </param>
        /// <remarks>Note that SharePoint licensed databases have GUID identifiers</remarks>
        private static void BuildSharePointDatabaseStaticDetails(ISecurity security, List<string> licenseDetails)
        {
            string methodName = "LicenseInformationModel::BuildSharePointDatabaseStaticDetails";
            Logger.MethodStart(methodName, security, licenseDetails);

            int sharePointDbaseCount;
            bool sharePointDbaseLimited;
            if (security.LicenseReader.GetSharePointDatabaseCount(out sharePointDbaseCount, out sharePointDbaseLimited))
            {
                if (sharePointDbaseLimited)
                {
                    licenseDetails.Add(Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_INFO_SHAREPOINT_DATABASES));
                    // A database's GUID is listed only after its name has been read, and an
                    // unreadable name also hides its GUID.
                    for (int i = 0; i < sharePointDbaseCount; ++i)
                    {
                        string name;
                        if (security.LicenseReader.GetSharePointDatabaseName(i, out name))
                        {
                            licenseDetails.Add(name);
                            string guid;
                            if (security.LicenseReader.GetSharePointDatabaseGuid(i, out guid))
                            {
                                licenseDetails.Add(guid);
                            }
                        }
                    }

                    licenseDetails.Add("");
                }
            }

            Logger.MethodEnd(methodName);
        }

        /// <summary>
        /// Populates licenseDetails.
        /// </summary>
        /// <param name="security">
        /// Data source.
        /// </param>
        /// <param name="licenseDetails">
        /// Used to build final presentable list of strings.
        /// </param>
        private static void BuildSharePointDatabaseQuotaDetails(ISecurity security, List<string> licenseDetails)
        {
            string methodName = "LicenseInformationControlModel::BuildSharePointDatabaseQuotaDetails";
            Logger.MethodStart(methodName, security, licenseDetails);

            int quotaSlot;
            if (security.LicenseReader.GetSharePointDbaseQuotaSlots(out quotaSlot))
            {
                string message = string.Format(
                    System.Globalization.CultureInfo.CurrentCulture,
                    Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_INFO_SHAREPOINT_DATABASE_QUOTA_SLOTS),
                    quotaSlot);
                licenseDetails.Add(message);
                licenseDetails.Add("");
            }

            Logger.MethodEnd(methodName);
        }

        /// <summary>
        /// Returns either a remote or local security object depending on which is applicable.
        /// </summary>
        /// <param name="parentWindow">
        /// Used to establish error displays and user prompt parent.
        /// </param>
        /// <returns>
        /// Either a remote or local security object depending on which is applicable.
        /// </returns>
        private ISecurity CreateSecurity(IWin32Window parentWindow)
        {
            const string MethodName = "LicenseInformationModel::CreateSecurity";
            Logger.MethodStart(MethodName);

            // Create the license reader here.
            ILicenseDataProvider licenseDataProvider = LicenseDataProviderFactory.GetDataProvider(UseLicenseKeyCode, _licenseString, _encryptionMap, _flagMap);

            
            bool clsEnabled = false;
            // A blank or whitespace-only licence string gives a NoLicenseSecurity and never
            // reaches the local or CLS checks. Trim throws if _licenseString is null, so callers
            // must keep it non-null here.
            if (string.IsNullOrEmpty(_licenseString.Trim()))
            {   
                return new NoLicenseSecurity(
                    licenseDataProvider,
                    _agentNameProvider,
                    _oemValidAgentChecker,
                    _clsAccessor.ClientIdentifier,
                    _registryRootPath,
                    Expander.ExpandTokenisedString(TokenisedStrings.STR_REGISTRY_OPTION_VALUE));
            }
            else  // Check to see if the user has OAS or CLS versions of the product installed.
            {
                // Do not look at service server registry key setting. This is wrong!!
                // BMR - 131080.
                // User might have clicked the browse button to obtain a license. In which
                // case we do not want to worry about the actual registry setting for CLS server.
                ServerLocation userSpecifiedLocation = Licensing.TryReadServerLocation(false);

                LocalSecurity localSecurity = new LocalSecurity(
                    licenseDataProvider,
                    _oemValidAgentChecker,
                    ClientId,
                    Expander.ExpandTokenisedString(TokenisedStrings.STR_REGISTRY_OPTION_VALUE),
                    new ServiceFacade(userSpecifiedLocation),
                    UseLicenseKeyCode);
                clsEnabled = localSecurity.IsClsEnabled;

                if (!clsEnabled)
                {
                    Logger.MethodEnd(MethodName);
                    return localSecurity;
                }

                // The local security object was only needed to learn whether CLS is enabled. It is
                // disposed before building the remote object so the two never hold the same
                // licence source at once.
                localSecurity.Dispose();

                // This is forcing useConfigFaileLocationWhenNoPathInformationIsPresent to false as the license folder is empty.
                ILicenseDataProvider remoteLicenseDataProvider = LicenseDataProviderFactory.GetDataProvider(false, _licenseString, _encryptionMap, _flagMap);

                RemoteSecurity remoteSecurity = new RemoteSecurity(
                    parentWindow,
                    remoteLicenseDataProvider,
                    _clsAccessor,
                    false,
                    _agentNameProvider,
                    _oemValidAgentChecker,
                    userSpecifiedLocation);

                // Connecting is optional; when the user answers No, or the connection throws a
                // LicensingException, the remote security object is still returned and the dialog
                // reports the lack of connection itself.
                if (!_clsAccessor.IsReadyForChecks)
                {
                    if (DialogResult.Yes == _view.ShowMessageBox(
                        Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_INFO_CONNECT_SERVER_QUESTION),
                        Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_INFO_CONNECT_SERVER_CAPTION),
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question))
                    {
                        try
                        {
                            _clsAccessor.ConnectAndGetReady();
                        }
                        catch (LicensingException)
                        {
                            // Suppress error messages resulting from inability to connect.
                            // This information is shown on the dialog.
                        }
                    }
                }

                Logger.MethodEnd(MethodName);
                return remoteSecurity;
            }
        }

        /// <summary>
        /// Opens the BuyOnline page.
        /// </summary>
        /// <param name="parent">The parent window.</param>
        public static void LaunchBuyOnline(IWin32Window parent)
        {
            const string MethodName = "LicenseInformationModel::LaunchBuyOnline";
            Logger.MethodStart(MethodName, parent);

            try
            {
                // The shortcut file is looked for next to the executing assembly, not the working
                // directory. When it is missing or cannot be opened, a Win32Exception is logged
                // and shown to the user, and no exception leaves this method.
                System.Diagnostics.Process.Start(
                    System.IO.Path.Combine(
                        System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                        "BuyOnline.url"));
            }
            catch (System.ComponentModel.Win32Exception cex)
            {
                Logger.Fail(
                    String.Format(
                        System.Globalization.CultureInfo.InvariantCulture,
                        "Error opening buy online website. Exception: {0}.",
                        cex.Message),
                    false);
                MessageBox.Show(
                    parent,
                    Expander.ExpandTokenisedString(TokenisedStrings.STR_ERR_BUYONLINE_WEBSITE),
                    Expander.ExpandTokenisedString(TokenisedStrings.STR_ERR_CAPTION_GENERIC),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            finally
            {
                Logger.MethodEnd(MethodName);
            }
        }

        /// <summary>
        /// Checks whether the supplied security object can have its information viewed.
        /// </summary>
        /// <param name="security">
        /// The security object to check.
        /// </param>
        /// <returns>
        /// True if view is okay, false otherwisw.
        /// </returns>
        private static bool SecurityInfoCanBeViewed(ISecurity security)
        {
            var status = security.Status;
            // LocalHaspFail counts as viewable so the expiry section can still explain the dongle
            // mismatch. Any other non-healthy status hides the licence details.
            return
                status == SecurityStatus.Healthy ||
                status == SecurityStatus.LocalHaspFail;
        }

        /// <summary>
        /// Impliments ILicenseInformationModel.
        /// </summary>
        /// <param name="view">
        /// Provides for interaction with the view.
        /// </param>
        public void Initialise(ILicenseInformationView view)
        {
            Logger.MethodStart("LicenseInformationModel::Initialise", view);

            // _view is stored first because CreateSecurity and UpdateDisplay both use it for
            // message boxes and the window handle.
            _view = view;

            view.SetLicenseString(_licenseString);

            // The security object is needed only to reach the licence data provider for the OEM
            // check. It is disposed before UpdateDisplay creates its own.
            using (ISecurity security = CreateSecurity(view.WindowHandle))
            {
                OEMCheckInformation oemCheckInformation = new OEMCheckInformation(
                    view.WindowHandle,
                    System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location),
                    security.LicenseReader.LicenseDataProvider);

                IOEMLicenseChecker oemLicensee = oemCheckInformation.GetOEMLicensee(_agentNameProvider.OemDict);
                // This assignment must come before UpdateDisplay, because CreateSecurity passes
                // _oemValidAgentChecker into every security object it builds. Before this point
                // that field is still unset.
                _oemValidAgentChecker = oemLicensee;

                _oemUi = oemLicensee.GetUserInterface(oemCheckInformation);

                view.InsertOEMUI(_oemUi.CreateControls(view.AccleratorOrganisers));

                LicensingWrapperFactory factory = new LicensingWrapperFactory();
                IClmLicensing licensing = factory.Create();

                view.ShowBuyNowButton = licensing.ShouldBuyNowButtonBeVisible();
                // The view's key-code flag comes from the licensing wrapper, separately from the
                // model's own UseLicenseKeyCode read at construction.
                view.UseLicenseKeyCode = licensing.UseLicenseKeyCode();
                view.ShowLocationDropDown = licensing.ShouldLocationDropDownBeVisible();
            }

            UpdateDisplay();

            Logger.MethodEnd("LicenseInformationModel::Initialise");
        }

        /// <summary>
        /// Implements ILicenseInformationModel.BuyNowClicked.
        /// </summary>
        public void BuyNowClicked()
        {
            Logger.MethodStart("LicenseInformationModel::BuyNowClicked");

            LaunchBuyOnline(_view.WindowHandle);

            Logger.MethodEnd("LicenseInformationModel::BuyNowClicked");
        }

        /// <summary>
        /// Gets the state of the OAS agent on last display updated.
        /// </summary>
        /// <value>The state of the OAS agent on last display updated.</value>
        public ClientErrorCode OASAgentStateOnLastDisplay
        {
            get { return _oasAgentStateOnLastDisplay; }
        }

        /// <summary>
        /// Implements ILicenseInformationModel.LicenseFilePath_TextChanged.
        /// </summary>
        /// <param name="licenseStringFromTexBox">
        /// The license path.
        /// </param>
        public void LicenseFilePath_TextChanged(string licenseStringFromTexBox)
        {
            Logger.MethodStart("LicenseInformationModel::LicenseFilePath_TextChanged", licenseStringFromTexBox);

            // An unchanged value is ignored so that retyping the same text does not rebuild the
            // security object.
            if (_licenseString == licenseStringFromTexBox)
            {
                return;
            }

            if (string.IsNullOrEmpty(licenseStringFromTexBox))
            {
                _licenseString = licenseStringFromTexBox;
                UpdateDisplay();
            }

            // A candidate is adopted only once its data provider reports healthy. Invalid text
            // typed into the box leaves the previous licence in effect and on screen. In file mode
            // only paths ending in .INI, matched case-insensitively, are tried.
            if (UseLicenseKeyCode || licenseStringFromTexBox.EndsWith(".INI", true, null))
            {
                using (ILicenseDataProvider data = LicenseDataProviderFactory.GetDataProvider(UseLicenseKeyCode, licenseStringFromTexBox, _encryptionMap, _flagMap))
                {
                    if (data.IsHealthy)
                    {
                        _licenseString = licenseStringFromTexBox;
                        UpdateDisplay();
                    }
                }
            }
            Logger.MethodEnd("LicenseInformationModel::LicenseFilePath_TextChanged");
        }

        /// <summary>
        /// Impliments ILicenseInformationModel.GetBrowseDialogSettings.
        /// </summary>
        /// <param name="licenseFilePath">
        /// The existing license file path, used to work out the display directory for the dialog and the default file name.
        /// </param>
        /// <param name="title">
        /// Will be populated with the file browser window title.
        /// </param>
        /// <param name="filter">
        /// Will be populated with an expression describing the which files should be visible in the file browser.
        /// </param>
        /// <param name="initalDirectory">
        /// Will be populated with the initial directory the file browser should start in.
        /// </param>
        /// <param name="fileName">
        /// Will be populated with the initial file name that should occupy the file name field of the file browser.
        /// </param>
        public void GetBrowseDialogSettings(
            string licenseFilePath,
            out string title,
            out string filter,
            out string initalDirectory,
            out string fileName)
        {
            Logger.MethodStart("LicenseInformationModel::GetBrowseDialogSettings", licenseFilePath);

            // Defaults
            title = Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_FILE_DIALOG_TITLE);
            filter = Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_FILE_DIALOG_FILTER);
            initalDirectory = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            LicenseFilePathParser licenseFilePathParser = new LicenseFilePathParser();
            LicenseFilePathInfo licenseFilePathInfo = licenseFilePathParser.GetLicenseFilePathInfo(licenseFilePath);
            fileName = licenseFilePathInfo.FileName;
            // The assembly directory is kept as the starting folder unless the parser finds a
            // directory in the current path.
            if (!String.IsNullOrEmpty(licenseFilePathInfo.InitialDirectory))
            {
                initalDirectory = licenseFilePathInfo.InitialDirectory;
            }

            Logger.MethodEnd(initalDirectory, licenseFilePathInfo.FileName);
        }

        /// <summary>
        /// Impliments ILicenseInformationModel.BrowsedToFile.
        /// </summary>
        /// <param name="licenseFilePath">
        /// The newly selected license file path.
        /// </param>
        /// <returns>
        /// True if the give file is a valid license store, false otherwise.
        /// </returns>
        public bool BrowsedToFile(string licenseFilePath)
        {
            Logger.MethodStart("LicenseInformationModel::BrowsedToFile", licenseFilePath);

            try
            {
                // The finally block makes sure the end of the method is logged even when
                // validation throws.
                return CheckLicenseIsValid(licenseFilePath);
            }
            finally
            {
                Logger.MethodEnd("LicenseInformationModel::BrowsedToFile");
            }
        }

        /// <summary>
        /// Verify that the licenseString is valid.
        /// </summary>
        /// <param name="licenseString">License string to test.</param>
        /// <returns>True if string works.</returns>
        public bool CheckLicenseIsValid(string licenseString)
        {
            using (ILicenseDataProvider licenseDataProvider = LicenseDataProviderFactory.GetDataProvider(UseLicenseKeyCode, licenseString, _encryptionMap, _flagMap))
            {
                if (licenseDataProvider.IsHealthy)
                {
                    return true;
                }

                // An unhealthy licence triggers a prompt to reselect and returns false. A healthy
                // one returns true without any message.
                _view.ShowMessageBox(
                    Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_INFO_RESELECT),
                    Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_INFO_CAPTION_BAD_LIC_SELECT),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
                Logger.Write("User selected invalid license.", System.Diagnostics.TraceLevel.Warning);
            }

            return false;
        }

        /// <summary>
        /// Implements ILicenseInformationModel.ViewClosing().
        /// </summary>
        /// <param name="licenseString">
        /// The value of the text in the input combobox at the time the user hit the ok button.
        /// </param>
        /// <returns>
        /// True if the form is okay to close, false otherwise.
        /// </returns>
        public bool ViewClosing(string licenseString)
        {
            Logger.MethodStart("LicenseInformationModel::ViewClosing", licenseString);
            try
            {
                // An empty string is always accepted, so the user can leave with no local licence
                // and fall back to OEM or CLS.
                if (string.IsNullOrEmpty(licenseString))
                {
                    // If license string is empty then want them to have the option of using the OEM or CLS.
                    // OK button was disabled for non local clients so now always fine for them to leave.

                    return true;
                }

                using (LocalSecurity localSecurity = new LocalSecurity(
                       LicenseDataProviderFactory.GetDataProvider(UseLicenseKeyCode, licenseString, _encryptionMap, _flagMap),
                       _oemValidAgentChecker,
                       ClientId,
                       Expander.ExpandTokenisedString(TokenisedStrings.STR_REGISTRY_OPTION_VALUE),
                       new ServiceFacade(Licensing.TryReadServerLocation(false)),
                       UseLicenseKeyCode))
                {
                    if (!localSecurity.IsLocalLicenseAbleToBeQueried)
                    {
                        _view.ShowMessageBox(
                            Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_INFO_INVALID_LIC_FILE),
                            Expander.ExpandTokenisedString(TokenisedStrings.STR_LIC_INFO_INVALID_FIELD),
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                        Logger.Write("Invalid file selected.", System.Diagnostics.TraceLevel.Info);
                        return false;
                    }

                    // Accepting a local, non-CLS licence disconnects from the licence server so
                    // the local licence takes effect.
                    if (!localSecurity.IsClsEnabled)
                    {
                        // User has selected a local license and clicked the ok button, therefore we now need to disconnect
                        // from the CLS server, so that they will be using the local license.
                        Logger.Write("Local license selected.", System.Diagnostics.TraceLevel.Info);
                        Logger.Write(TokenisedStrings.STR_OAS_DISCONNECTION_INFO, System.Diagnostics.TraceLevel.Info);
                        _clsAccessor.Disconnect();
                    }

                    // The final decision belongs to the OEM UI. This assumes Initialise has
                    // already set _oemUi.
                    return _oemUi.IsOkayToClose();
                }
            }
            finally
            {
                Logger.MethodEnd("LicenseInformationModel::ViewClosing");
            }
        }

        /// <summary>
        /// Implements ILicenseInformationModel.ViewClosed().
        /// </summary>
        public void ViewClosed()
        {
            // Requires Initialise to have run, since _oemUi is set only there.
            _oemUi.PersistStatus();
        }
        #endregion

        #region IHistoryComboBoxProvider Members

        /// <summary>
        /// The interface of the history combo box.
        /// </summary>
        StringCollection IHistoryComboBoxProvider.Strings
        {
            get { return _historyComboProvider.Strings; }
        }

        /// <summary>
        /// Saves the history combo box.
        /// </summary>
        void IHistoryComboBoxProvider.Save()
        {
            _historyComboProvider.Save();
        }

        #endregion

        #region Class Properties
        
        /// <summary>
        /// Gets the client application Id we are acting on behalf of.
        /// </summary>
        public ApplicationId ClientId { get; private set; }

        #endregion
    }
}
