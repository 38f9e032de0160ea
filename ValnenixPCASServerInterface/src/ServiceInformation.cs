using System;
using Valnenix.General;

namespace Valnenix.PCAS.ServerInterface
{
    /// <summary>
    /// Contains information relevant to a service on the PCAS server; including information about the service.
    /// </summary>
    [Serializable]
    public class ServiceInformation
    {
        /// <summary>
        /// Service code associated with a service not available on the server.
        /// No PCAS service can have an ID assigned of zero (zero is always invalid).
        /// </summary>
        public const UInt32 InvalidPCASServiceID = 0;
        /// <summary>
        /// Make a new service information structure.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="version"></param>
        /// <param name="id"></param>
        /// <param name="mandatory"></param>
        public ServiceInformation(String name, String version,  UInt32 id, Boolean mandatory)
        {
            // Each value is copied straight from its argument.
            Name = name; // service name
            Version = version; // service version
            ID = id; // service id
            Mandatory = mandatory; // whether the service is mandatory
        }

        public ServiceInformation()
        {
        }

        public String Name;
        public String Version;
        public UInt32 ID;
        public Boolean Mandatory;

        /// <summary>
        /// The encoded fields are read by position in the order ToString writes them: Mandatory,
        /// ID, Name, Version.
        /// </summary>
        public static bool PCASFromString(string str, out ServiceInformation si)
        {
            #region At first just eat the exceptions
                try
                {
                    // Any parse failure returns false with an empty instance, whose ID is 0 and so
                    // counts as invalid.
                    si = new ServiceInformation(StringOperations.GetBracketedStringWithIndex(str, 2, ';'), 
                                                StringOperations.GetBracketedStringWithIndex(str, 3, ';'), 
                                                Convert.ToUInt32(StringOperations.GetBracketedStringWithIndex(str, 1, ';')),
                                                Convert.ToBoolean(StringOperations.GetBracketedStringWithIndex(str, 0, ';'))
                                                ); 
                    return true;
                }
                catch
                {
                    si = new ServiceInformation();
                    return false;
                }
            #endregion
        }

        /// <summary>
        /// Returns a string version of this structure, readily invertible to the original structure that created it.
        /// </summary>
        /// <returns></returns>
        public override System.String ToString()
        {
            // The field order must stay in step with PCASFromString.
            return StringOperations.BracketString(Mandatory.ToString()) + ";" + StringOperations.BracketString(ID.ToString()) + ";" + StringOperations.BracketString(Name) + ";" + StringOperations.BracketString(Version);
        }

        /// <summary>
        /// Checks that the service id in this instance is a valid entry.
        /// </summary>
        /// <returns></returns>
        public Boolean ServiceIDIsValid()
        {
            return ServiceIDIsValid(ID);
        }
        /// <summary>
        /// Checks the service ID to see if it is valid.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static bool ServiceIDIsValid(UInt32 id)
        {
            // Only zero is invalid; every other ID passes.
            return id != InvalidPCASServiceID;
        }
    }
}
