/*
 * Exception type whose parameterless and message constructors set one fixed HResult, while the
 * inner-exception constructor leaves HResult as the base class sets it.
 */
namespace Valnenix.PowerControls.Exchange.PowerShell {

    internal class PowerShellException : System.ApplicationException {

        public PowerShellException() {
            // unchecked is needed because this code exceeds int.MaxValue.
            this.HResult = unchecked((int)0x80040311);
        }

        public PowerShellException(System.String message)
            : base(message) {
            // Matches the parameterless constructor's value.
            this.HResult = unchecked((int)0x80040311);
        }

        public PowerShellException(System.String message, System.Exception inner)
            : base(message, inner) {
        }

    }

}
