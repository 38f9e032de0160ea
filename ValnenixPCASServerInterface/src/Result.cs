using System;
using Valnenix.AdminServer.Common.Tokeniser;
using System.Globalization; // cultureinfo cast
using Valnenix.General;
using System.Diagnostics; // for the event log

namespace Valnenix.PCAS.ServerInterface
{
    /// <summary>
    /// 
    /// This is the base of all return capabilities when an action is performed that can succeed or fail and you need to know the reason for a failure,
    /// the thing used by all results depending on which ClientServicesProvider routine you test the success of..
    /// 
    /// </summary>
    public class Result : MarshalByRefObject, IResult
    {
        private Int64 myErrorCode;
        private UInt64 myEventNumber;
        private string myErrorMessage;

        /// <summary>
        /// A code of zero with an empty message is the only state that IsSuccessful treats as
        /// success.
        /// </summary>
        public Result()
        {
            myEventNumber = 0;
            myErrorCode = 0;
            myErrorMessage = "";
        }
        /// <summary>
        /// For constructing an error result. This has error code 0 but an error message is supplied. The message is written to the diagnostic log.
        /// </summary>
        /// <param name="errorMessage"></param>
        public Result(string errorMessage)
        {
            // The message is written to the diagnostic log before it is stored.
            using (Diag dg = new Diag("Result() error construction"))
            {
                dg.Wl(errorMessage);
                myErrorMessage = errorMessage;
            }
        }

        /// <summary>
        /// Used for failure results with a reasoning message.  This one can also write to the eventlog.
        /// </summary>
        /// <param name="errorMessage"></param>
        /// <param name="writeToEventlog"></param>
        public Result(String errorMessage, Boolean writeToEventlog)
        {
            // Only a non-empty message is written to the event log. The source name is "Error:"
            // followed by the title and version.
            if (writeToEventlog && !String.IsNullOrEmpty(errorMessage))
                EventLog.WriteEntry("Error:" + (new ApplicationInfo()).TitleAndVersion, errorMessage);
            
            myErrorMessage = errorMessage;
        }
        /// <summary>
        /// An event number on its own, with error code zero, still counts as success.
        /// </summary>
        public Result(UInt64 eventNumber, Int64 errorCode)
        {
            myEventNumber = eventNumber;
            myErrorCode = errorCode;
            myErrorMessage = "";
        }

        public override String ToString()
        {
            // A null message also gives "OK" here, but IsSuccessful compares against "" and so
            // reports a null message as a failure.
            if (myErrorCode == 0 && String.IsNullOrEmpty(myErrorMessage))
                return "OK";
            else
                return String.Format(CultureInfo.InvariantCulture, "Error code: {0}, Message: {1}", myErrorCode, myErrorMessage);
        }

        /// <summary>
        /// Use to return a quick, created OK struct.
        /// </summary>
        public static Result OK
        {
            get { return new Result(); }
        }

        /// <summary>
        /// Use to dispatch a quick, created undefined failure struct, deprecated usage (its bad to not have a specifc failure)
        /// </summary>
        [Obsolete("Result objects should always have a specific error message.")]
        public static Result Failure
        {
            // A new instance is created on each access, so callers never share a result.
            get { return new Result { myErrorMessage = Expander.ExpandTokenisedString(TokenisedStrings.ERR_OPERATION_FAILED) }; }
        }


        /// <summary>
        /// If we have an error code or error message, successful are flagged as not being there.
        /// </summary>
        public Boolean IsSuccessful
        {
            get { return myErrorCode == 0 && myErrorMessage == ""; }
        }
        /// <summary>
        /// Logical negation of 'IsSuccessful'
        /// </summary>
        public Boolean Failed
        {
            get { return !IsSuccessful; }
        }
        /// <summary>
        /// Returns any error code we can find, the error code is not reliable (sometimes absent, whereas the result desciprtion is not)
        /// </summary>
        /// <returns></returns>
        public Int64 GetErrorCode()
        {
            return myErrorCode;
        }
        /// <summary>
        /// Returns any error message we can find. This is the reliable error scheme to use to work out what a failure means (rather than the error codes).
        /// </summary>
        /// <returns></returns>
        public string GetErrorDescription()
        {
            Int64 code = myErrorCode;

            // A non-zero code replaces the message with a generic text, so the stored message is
            // not returned.
            if (code == 0)
                return myErrorMessage;
            else
                return "Unknown error code:" + myErrorCode.ToString();
        }
        public UInt64 GetEventNumber()
        {
            return myEventNumber;
        }

    }
}
