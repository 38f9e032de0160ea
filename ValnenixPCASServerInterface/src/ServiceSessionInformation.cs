using System;
using System.Linq;
using Valnenix.General;

namespace Valnenix.PCAS.ServerInterface
{
        /// <summary>
        /// Specifies opening config or service session inside a PCAS service.
        /// </summary>
        public enum CommandObjectType
        {
            /// <summary>
            /// The command type is set at construction and is read-only after that.
            /// </summary>
            CommandObject_Config,
            CommandObject_Service,
        }

        /// <summary>
        /// Contains a session information data structure.
        /// </summary>
        [Serializable]
        public struct ServiceSessionInformation
        {

            /// <summary>
            /// The ID of the service.
            /// </summary>
            public UInt32 ID;

            /// <summary>
            /// The unique session handle.
            /// </summary>
            public UInt32 SessionHandle;

            /// <summary>
            /// Session handle returned from the server when any service session is refused to be opened.
            /// </summary>
            public const UInt32 InvalidPCASSessionHandle = 0xFFFFFFFF;

            /// <summary>
            /// Returns a session info structure for opening sessions in the service API.
            /// </summary>
            /// <param name="id"></param>
            /// <param name="sessionHandle"></param>
            /// <param name="commandType"></param>
            public ServiceSessionInformation(UInt32 id, UInt32 sessionHandle, CommandObjectType commandType)
            {
                ID = id;
                SessionHandle = sessionHandle;
                myCommandType = commandType;

            }

            /// <summary>
            /// Returns true if this struct has both a valid service ID and a valid session handle, false otherwise.
            /// </summary>
            /// <returns></returns>
            public Boolean SessionIsOpen()
            {
                // An open session needs both a valid handle and a non-zero service ID.
                return SessionHandleIsValid() && ServiceInformation.ServiceIDIsValid(ID);
            }

            /// <summary>
            /// Checks that the session handle in this instance is a valid entry.
            /// </summary>
            /// <returns></returns>
            public Boolean SessionHandleIsValid()
            {
                return SessionHandleIsValid(SessionHandle);
            }

            /// <summary>
            /// Tests a session handle to see if it is valid.
            /// </summary>
            /// <param name="handle"></param>
            /// <returns></returns>
            public static bool SessionHandleIsValid(UInt32 handle)
            {
                return handle != InvalidPCASSessionHandle;
            }

            private CommandObjectType myCommandType;

            public CommandObjectType CommandType
            {
                get { return myCommandType; }
            }
            /// <summary>
            /// Creates a string representation.
            /// </summary>
            /// <returns></returns>
            public override System.String ToString()
            {
                // The command type is not part of this string, so it cannot be rebuilt from it.
                return StringOperations.BracketString(ID.ToString()) + ";" + StringOperations.BracketString(SessionHandle.ToString());
            }

        }
}
