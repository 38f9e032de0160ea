namespace Valnenix.CLM
{
    public sealed partial class Definitions
    {
        /// <summary>
        /// Status of a command answered by the license server.
        /// </summary>
        public enum ServerErrorCode
        {
            NoErrors = 0,
            AgentFailure
        }

        /// <summary>
        /// Takes a value of type T out of a command's untyped result: true and the value when the
        /// object holds a T, false and default(T) otherwise (null included).
        /// </summary>
        public static bool CrackTypedValueOutOfGenericObject<T>(object genericObject, out T value)
        {
            if (genericObject is T)
            {
                value = (T)genericObject;
                return true;
            }
            value = default(T);
            return false;
        }
    }
}
