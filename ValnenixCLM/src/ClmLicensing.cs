using System;
using System.Windows.Forms;

namespace Valnenix.CLM
{
    /// <summary>
    /// Connection information relevant to OAS
    /// </summary>
    public struct OasConnectInfo
    {
        /// <summary>
        /// A default-constructed struct skips both constructors, so the string fields stay null and
        /// the flags stay false.
        /// </summary>
        private string serverLocation;
        private string connectionProgressAssemblyName;
        private IWin32Window parentWindow;
        private bool consoleMode;
        private bool showManageConnections;
        private bool useAdsToFindServer;
        private bool serverSwitchUsed;

        /// <summary>
        /// Constructor that takes parent window
        /// </summary>
        /// <param name="parentWindow">IWin32Window object</param>
        public OasConnectInfo(IWin32Window parentWindow)
        {
            // Empty rather than null, so this constructor never gives a null ServerLocation.
            this.serverLocation = "";
            this.connectionProgressAssemblyName = "";
            this.parentWindow = parentWindow;
            this.consoleMode = false;
            this.showManageConnections = false;
            this.useAdsToFindServer = false;
            this.serverSwitchUsed = false;
        }                

        /// <summary>
        /// Constructor that takes parent window and the location of the server
        /// </summary>
        /// <param name="parentWindow">IWin32Window object</param>
        /// <param name="locationOfServer">Location of the server. Can be blank, *MANAGE* or the repository path.</param>
        public OasConnectInfo(IWin32Window parentWindow, string locationOfServer)
        {
            this.serverLocation = locationOfServer;
            this.connectionProgressAssemblyName = "";
            this.parentWindow = parentWindow;
            this.consoleMode = false;

            // "*MANAGE*" is a marker and not a path, yet it is still stored in serverLocation.
            if (locationOfServer == "*MANAGE*")
            {
                this.showManageConnections = true;
                this.useAdsToFindServer = false;
                this.serverSwitchUsed = false;
            }
            else
            {
                this.showManageConnections = false;
                this.useAdsToFindServer = false;
                // Any non-empty location other than the marker counts as a server switch. A blank
                // or null location does not.
                this.serverSwitchUsed = !string.IsNullOrEmpty(serverLocation);
            }
        }
        
        /// <summary>
        /// Repository path
        /// </summary>
        public string ServerLocation { get { return serverLocation; } set { serverLocation = value; } }

        /// <summary>
        /// Assembly name of the connection progress window that will be loaded by the connection page
        /// </summary>
        public string ConnectionProgressAssemblyName { get { return connectionProgressAssemblyName; } set { connectionProgressAssemblyName = value; } }
        
        /// <summary>
        /// Parent window object
        /// </summary>
        public IWin32Window ParentWindow
        {
            get
            {
                return parentWindow;
            }
        }
                
        [System.Runtime.InteropServices.DllImport("user32.dll")] 
        private static extern IntPtr GetDesktopWindow();
        /// <summary>
        /// Retrieves the handle to the parent window or the desktop window if the parent window object is null.
        /// </summary>
        public IntPtr ParentWindowHandle
        {
            get
            {
                // With no parent window, dialogs get the desktop window as owner, so a handle is
                // always returned.
                return parentWindow == null ? GetDesktopWindow() : parentWindow.Handle;
            }
        }

        /// <summary>
        /// Get whether this is running in console mode or not.
        /// </summary>
        public bool ConsoleMode
        {
            get 
            {
                return consoleMode;
            }
        }        
                
        /// <summary>
        /// Whether or not to launch the Manage Connections dialog
        /// </summary>
        public bool ShowManageConnections
        {
            get
            {
                return showManageConnections;                
            }
            set
            {
                showManageConnections = value;
            }
        }
                
        /// <summary>
        /// Whether or not to use ADS to locate the server
        /// </summary>
        public bool UseAdsToFindServer
        {
            get
            {
                return useAdsToFindServer;
            }
            set
            {
                useAdsToFindServer = value;
            }
        }
        
        /// <summary>
        /// This connection is part of a switch from one server to another
        /// </summary>
        public bool ServerSwitchUsed
        {
            get
            {
                return serverSwitchUsed;
            }
            set
            {
                serverSwitchUsed = value;
            }
        }                
    }

    /// <summary>
    /// Display size in bytes, KB, MB, GB or TB
    /// </summary>
    public class SizeFormat
    {
        #region Declaration

        ulong _bytes;
        string _value;
        SizeUnit _unit;

        #endregion

        #region Properties

        public string Value { get {return _value;} }
        /// <summary>
        /// Reads the DescriptionAttribute of the current SizeUnit member. A member without that
        /// attribute makes attributes[0] throw.
        /// </summary>
        public string ValueWithUnit
        {
            get
            {
                var attributes = _unit.GetType().GetField(_unit.ToString())
                                .GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);
                string sUnitDescription = ((System.ComponentModel.DescriptionAttribute)attributes[0]).Description;
                return string.Format("{0} {1}", _value, sUnitDescription);
            }
        }
        public ulong RawBytes { get { return _bytes; } }
        public SizeUnit Unit { get { return _unit; } }

        #endregion

        #region Methods
        public override string ToString() { return ValueWithUnit; }
        private SizeFormat(ulong rawBytes, string value, SizeUnit unit)
        {
            _value = value;
            _unit = unit;
            _bytes = rawBytes;
        }
        #endregion

        #region static source

        /// <summary>
        /// Goes through bytes, so it picks the display unit and throws like
        /// ConvertTerabytesToBytes.
        /// </summary>
        public static SizeFormat ConvertFromTerabytes(decimal terabytes)
        {
            return ConvertFromBytes(ConvertTerabytesToBytes(terabytes));
        }

        /// <summary>
        /// Each limit is 1% above the unit boundary, so a value just over a boundary stays in the
        /// smaller unit. For example, 1034 bytes shows as bytes, while 1035 shows as "1.0" KB,
        /// since ceiling(1024 * 1.01) is 1035.
        /// </summary>
        public static SizeFormat ConvertFromBytes(ulong bytes)
        {           
            if (bytes < Math.Ceiling(1024 * 1.01))
            {
                return new SizeFormat(bytes, bytes.ToString(), SizeUnit.Bytes);
            }
            else if (bytes < Math.Ceiling(1024 * 1024 * 1.01))
            {
                // KB uses one decimal place, while MB and up use two.
                decimal KB = (decimal)bytes / 1024.0m;
                return new SizeFormat(bytes, KB.ToString("N1"), SizeUnit.Kilobytes);
            }
            else if (bytes < Math.Ceiling(1024 * 1024 * 1024 * 1.01))
            {
                decimal MB = (decimal)bytes / 1024.0m / 1024.0m;
                return new SizeFormat(bytes, MB.ToString("N2"), SizeUnit.Megabytes);
            }
            else if (bytes < Math.Ceiling(1024L * 1024 * 1024 * 1024 * 1.01))
            {
                decimal GB = (decimal)bytes / 1024.0m / 1024.0m / 1024.0m;
                return new SizeFormat(bytes, GB.ToString("N2"), SizeUnit.Gigabytes);
            }
            else
            {
                // Everything from about 1.01 TB upward is in TB. There is no larger unit.
                decimal TB = (decimal)bytes / 1024.0m / 1024.0m / 1024.0m / 1024.0m;
                return new SizeFormat(bytes, TB.ToString("N2"), SizeUnit.Terabytes);
            }
        }


        public static decimal ConvertBytesToTerabytes(ulong bytes)
        {
            return Convert.ToDecimal(bytes) / 1024.0m / 1024.0m / 1024.0m / 1024.0m;
        }

        public static ulong ConvertTerabytesToBytes(decimal terabytes)
        {
            // Convert.ToUInt64 rounds the decimal to the nearest whole byte. It throws
            // OverflowException for negative input or for results above ulong.MaxValue.
            return Convert.ToUInt64(terabytes * 1024.0m * 1024.0m * 1024.0m * 1024.0m);
        }
    }
    #endregion

    public sealed partial class Definitions
    {
        public enum CommandId
        {
            CheckGeneralLicensing = 0,          //Check general non-server sensitive licensing details
            CheckAgentKey,                      //Perform an Agent Key licensing check                        
            CheckMailboxCount,                  //Perform an mailbox count licensing check
            CheckServerName,                      //Perform an Server name licensing check
            CheckDatabaseGuid,                  //Perform an Database GUID licensing check
            DisplayLicenseInfo                  //Display the license information dialog
        }

        /// <summary>
        /// ManageConnectionSwitch is a prefix of SpecifyServerSwitch, so check for the longer form
        /// first when matching arguments.
        /// </summary>
        public const string ManageConnectionSwitch = "-SERVER";
        public const string SpecifyServerSwitch = "-SERVER=";
        
        /// <summary>
        /// The private constructor stops instances. Only the static members are used.
        /// </summary>
        private Definitions()
        {
        }

        /// <param name="clientIdentifier">Full identifier of this licensed client (app-id, serial numbers, etc.).</param>
        /// <param name="oasConnectInfo">General options to for server comms.</param>
        /// <param name="parentWindow">Parent window handle if OAS to display modal dialogs.</param>
        /// <param name="executableDirectoryPath">Root path for client (directory of OAS etc.).</param>
        /// <param name="encryptionMap">Map for confidential data such as usernames and passwords.</param>
        /// <param name="enforcementMap">Map for license enforcement modes; enables/disables various features.</param>
        public static IClmLicensing GetClmLicensing(
            CLS.ClientIdentifier clientIdentifier,
            OasConnectInfo oasConnectInfo,
            IWin32Window parentWindow,
            string executableDirectoryPath,
            CLS.EncryptionDictionary encryptionMap,
            CLS.EnforcementDictionary enforcementMap)
        {
            // A null path throws NullReferenceException here, not ArgumentException.
            if (!executableDirectoryPath.EndsWith(@"\"))
                throw new ArgumentException("Executable path must end with backslash.", "executableDirectoryPath");

            // Both module initialisers run before the wrapper is built, on every call.
            Tokeniser.Expander.Init();
            global::BrandSpecificServices.AssemblyInit.InitializeModule();

            var factory = new LicensingWrapperFactory();
            // The agent name provider shares the same encryption map that is passed to the
            // wrapper.
            return factory.Create(clientIdentifier, oasConnectInfo, parentWindow, executableDirectoryPath, encryptionMap, enforcementMap, new CLS.AgentNameProvider(encryptionMap));
        }
    }
}
