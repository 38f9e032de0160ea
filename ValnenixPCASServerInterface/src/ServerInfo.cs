using System;
using Valnenix.General;
using Valnenix.AdminServer.Common.Tokeniser;

namespace Valnenix.PCAS.ServerInterface
{
    /// <summary>
    /// A structure that holds information on a server and can also return/set its information in use by the address, port, and also it has a ToString method
    /// and a constructor from the string version.
    /// </summary>
    public class ServerInfo
    {
        public enum ServerLocationSource
        {
            /// <summary>
            /// The numeric values of this enum are fixed, but the registry stores the source as
            /// text through StringFromLocationSource.
            /// </summary>
            ManuallyEntered = 0,
            Registry,
            ActiveDirectoryServices,
            Unknown,
        }

        private String myAddress;
        private UInt16 myPort;
        private ServerLocationSource myLocationSource;

        /// <summary>
        /// Constructor from strings.
        /// </summary>
        /// <param name="address"></param>
        /// <param name="port"></param>
        public ServerInfo(String address, UInt16 port, ServerLocationSource locationSource)
        {
            myAddress = address;
            myPort = port;
            myLocationSource = locationSource;
        }
        /// <summary>
        /// Constructor of this structure from a string encoded like:
        /// 
        ///     [Address=hostname][port=1000]
        /// 
        /// (this assumes a class imposed order)
        /// 
        /// </summary>
        /// <param name="encoded">An encoded string.</param>
        public ServerInfo(String encoded, ServerLocationSource locationSource)
        {
            String first, second;

            // The first field holds the address and the second holds the port. Their keys are
            // ignored, so the fields must be in this order.
            first = StringOperations.GetBracketedStringWithIndex(encoded, 0, ';');

            myAddress = StringOperations.StringKeyValuePair(first).Value;

            // order is important in encoded string (it doesn't have keys for each entry in server info)
            second = StringOperations.GetBracketedStringWithIndex(encoded, 1, ';');
            // The port must be a number from 0 to 65535; any other value makes Convert throw.
            myPort = Convert.ToUInt16(StringOperations.StringKeyValuePair(second).Value);
            myLocationSource = locationSource;
        }
        /// <summary>
        /// Returns a string that encodes the server structure in the form:
        /// 
        /// [Address=localhost][Port=80]
        /// </summary>
        /// <returns>Encoded string.</returns>
        public override String ToString()
        {
            // The registry uses this output as an identity key when it looks for duplicates, so
            // any change to the format produces new entries for known servers.
            return StringOperations.BracketString("Address=" + myAddress) + ";" + StringOperations.BracketString("Port=" + myPort.ToString());
        }

        public string AddressAndPort()
        {
            return myAddress + ":" + myPort.ToString();
        }

        /// <summary>
        /// For decapsulating the info from a string encoding.
        /// </summary>
        /// <param name="locationSource"></param>
        /// <returns></returns>
        public static ServerLocationSource LocationSourceFromString(String locationSource)
        {
            // Labels are matched against the expanded caption tokens, so entries written under a
            // different expansion read back as Unknown.
            if (locationSource == Expander.ExpandTokenisedString(TokenisedStrings.CAP_CONNECTION_MANUAL))
                return ServerLocationSource.ManuallyEntered;
            else if (locationSource == Expander.ExpandTokenisedString(TokenisedStrings.CAP_CONNECTION_ADS))
                return ServerLocationSource.ActiveDirectoryServices;
            else if (locationSource == Expander.ExpandTokenisedString(TokenisedStrings.CAP_CONNECTION_REGISTRY))
                return ServerLocationSource.Registry;
            else
                return ServerLocationSource.Unknown;
        }
        /// <summary>
        /// Fro encapsulating the info from an enumerated type.
        /// </summary>
        /// <param name="locationSource"></param>
        /// <returns></returns>
        public static String StringFromLocationSource(ServerLocationSource locationSource)
        {
            switch (locationSource)
            {
                case ServerLocationSource.ManuallyEntered:
                    return Expander.ExpandTokenisedString(TokenisedStrings.CAP_CONNECTION_MANUAL);
                case ServerLocationSource.ActiveDirectoryServices:
                    return Expander.ExpandTokenisedString(TokenisedStrings.CAP_CONNECTION_ADS);
                case ServerLocationSource.Registry:
                    return Expander.ExpandTokenisedString(TokenisedStrings.CAP_CONNECTION_REGISTRY);
                default:
                    // Unknown, and any value outside the enum, map to the Unknown caption.
                    return Expander.ExpandTokenisedString(TokenisedStrings.CAP_CONNECTION_UNKNOWN);
            }
        }

        /// <summary>
        /// Getter.
        /// </summary>
        public String Address
        {
            get { return myAddress; }
            set { myAddress = value; }
        }
        /// <summary>
        /// Getter.
        /// </summary>
        public UInt16 Port
        {
            get { return myPort; }
            set { myPort = value; }
        }
        /// <summary>
        /// Getter.
        /// </summary>
        public ServerLocationSource LocationSource
        {
            get { return myLocationSource; }
        }
        /// <summary>
        /// Tests an encoded string to see if the machine name matches the servers machine name in its encoded form.
        /// </summary>
        /// <param name="serverInfoString"></param>
        /// <param name="machineName"></param>
        /// <returns></returns>
        public static Boolean MachineNameMatches(String serverInfoString, String machineName)
        {
            // The location source is not needed for comparing names. The match is exact and
            // case-sensitive.
            ServerInfo info = new ServerInfo(serverInfoString, ServerInfo.ServerLocationSource.Unknown);

            return info.Address == machineName;
        }
    }
}
