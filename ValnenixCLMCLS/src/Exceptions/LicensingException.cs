using System;

namespace Valnenix.CLM.CLS.Exceptions
{
    /// <summary>
    /// A licensing step failed. ErrorCode is numbered like ClientErrorCode (for example 3 when the
    /// user cancelled, 6 for a hardware key failure); 0 when the thrower gave no code.
    /// </summary>
    [Serializable]
    public class LicensingException : Exception
    {
        public LicensingException(string message)
            : base(message)
        {
        }

        public LicensingException(int errorCode, string message)
            : base(message)
        {
            ErrorCode = errorCode;
        }

        public int ErrorCode { get; private set; }
    }
}
