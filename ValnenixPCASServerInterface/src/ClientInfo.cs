using System;
using System.Linq;
using System.Net;
using Valnenix.General;
using System.Globalization; // needed for cultureinfo in writing and reading the connection time

namespace Valnenix.PCAS.ServerInterface
{
    /// <summary>
    /// Contains all the information about specific clients that need to be retained by the server.
    /// </summary>
    public class ClientInfo
    {
        /// <summary>
        /// The index of values contained in the server encoded form of this object.
        /// </summary>
        private enum ValueIndex : int
        {
            /// <summary>
            /// These are the field positions within the ';'-separated encoded form. ToString writes
            /// them in this order, so the string constructor and ToString must change together.
            /// </summary>
            User = 0,
            Address = 1,
            Application = 2,
            ServerUniqueConnectionID = 3,
            MachineName = 4,
            ConnectionDateTime = 5
        }
        /// <summary>
        /// Makes a new clientInfo structure.
        /// </summary>
        /// <param name="user"></param>
        /// <param name="applicationName"></param>
        /// <param name="address"></param>
        /// <param name="serverUniqueConnectionID"></param>
        /// <param name="machineName"></param>
        public ClientInfo(string user, string applicationName, IPAddress address, UInt32 serverUniqueConnectionID, string machineName)
        {
            // Local time is recorded, and ConnectionDuration compares it against local time.
            myConnectionDateTime = System.DateTime.Now;

            // The user name is lower-cased so that users match without regard to case.
            myUser = user.ToLower();
            myApplicationName = applicationName;
            myAddress = address;
            myServerUniqueConnectionID = serverUniqueConnectionID;
            myMachineName = machineName;
        }

        /// <summary>
        /// Creates an instance from its encoded string form.
        /// </summary>
        /// <param name="src"></param>
        public ClientInfo(string src)
        {
            myUser = StringOperations.GetBracketedStringWithIndex(src, Convert.ToInt32(ValueIndex.User), ';').ToLower();
            myApplicationName = StringOperations.GetBracketedStringWithIndex(src, Convert.ToInt32(ValueIndex.Application), ';');
            // IPAddress.Parse throws on a malformed address, so a corrupted encoded string makes
            // the constructor throw.
            myAddress = IPAddress.Parse(StringOperations.GetBracketedStringWithIndex(src, Convert.ToInt32(ValueIndex.Address), ';'));
            myServerUniqueConnectionID = Convert.ToUInt32(StringOperations.GetBracketedStringWithIndex(src, Convert.ToInt32(ValueIndex.ServerUniqueConnectionID), ';'));
            myMachineName = StringOperations.GetBracketedStringWithIndex(src, Convert.ToInt32(ValueIndex.MachineName), ';');

            String dateTime_str = StringOperations.GetBracketedStringWithIndex(src, Convert.ToInt32(ValueIndex.ConnectionDateTime), ';');
            // The invariant culture matches the one ToString writes with. Milliseconds are dropped
            // because the round-trip text does not keep them.
            myConnectionDateTime = Utility.DateTimeWithoutMS(DateTime.Parse(dateTime_str, CultureInfo.InvariantCulture));
        }
        /// <summary>
        /// Checks if this connection was made locally.
        /// </summary>
        /// <returns></returns>
        public Boolean IsALocalConnection()
        {
            return IPAddress.IsLoopback(myAddress);
        }
        /// <summary>
        /// Returns a string version of this object.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The field order here must follow ValueIndex, because the string constructor reads
            // fields by position.
            return StringOperations.BracketString(myUser) + ";" + StringOperations.BracketString(myAddress.ToString()) + ";" + StringOperations.BracketString(myApplicationName) + ";" + StringOperations.BracketString(myServerUniqueConnectionID.ToString()) + ";" + StringOperations.BracketString(myMachineName) + ";" + StringOperations.BracketString(myConnectionDateTime.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Returns the address of this connection.
        /// </summary>
        public IPAddress Address
        {
            get { return myAddress; }
        }
        /// <summary>
        /// Returns the name of the machine connecting.
        /// </summary>
        public string MachineName
        {
            get { return myMachineName; }
        }
        /// <summary>
        /// The application name.
        /// </summary>
        public string ApplicationName
        {
            get { return myApplicationName; }
        }

        /// <summary>
        /// Returns the connection duration.
        /// </summary>
        public TimeSpan ConnectionDuration
        {
            get
            {
                // cut the milliseconds off both times so the difference matches the stored connection time
                DateTime now = Utility.DateTimeWithoutMS(DateTime.Now.Ticks), connectionStarted = Utility.DateTimeWithoutMS(myConnectionDateTime.Ticks);
                // Both times are truncated to whole seconds. For example, a start of 10:00:00.900
                // and a current time of 10:00:05.100 give 5 seconds.
                return new TimeSpan(now.Ticks - connectionStarted.Ticks);
            }
        }
        /// <summary>
        /// Returns the unique index of this connection on the server used to serialise multiple accesses to this machine.
        /// A request to renew is used to generate this index.
        /// </summary>
        public UInt32 ServerConnectionID
        {
            get { return myServerUniqueConnectionID; }
        }
        /// <summary>
        /// The user of this connection.
        /// </summary>
        public String User
        {
            // The value is stored lower-case already; lowering it again keeps the comparison
            // caseless.
            get { return myUser.ToLower(); } // flatten for caseless user matching
        }

        /// <summary>
        /// Stored username of the connected user.
        /// </summary>
        private String myUser;
        /// <summary>
        /// Name of the connecting machine.
        /// </summary>
        private String myMachineName;
        /// <summary>
        /// The name of the application using the connection.
        /// </summary>
        private String myApplicationName;
        /// <summary>
        /// The connection address.
        /// </summary>
        private IPAddress myAddress;
        /// <summary>
        /// Server index for this client connection.
        /// This is used by the server to serialise connections made by multiple clients, but the same machine. No two connections from the same machine can have the
        /// same serverUniqueConnectionID.
        /// </summary>
        private uint myServerUniqueConnectionID;
        /// <summary>
        /// The time this connection was first opened.
        /// </summary>
        private DateTime myConnectionDateTime;
    }
}
