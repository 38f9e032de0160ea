/*
 * Carries a change flag and a message derived from it; deriving from MarshalByRefObject lets
 * callers in other application domains use it by reference.
 */
using System;
using Valnenix.AdminServer.Common.Tokeniser;

namespace Valnenix.PCAS.ServerInterface
{
    public class RefusalsDelta : MarshalByRefObject, IRefusalsDelta
    {
            private string myMessage;
            private bool myHasChanged;
            public RefusalsDelta(bool hasChanged)
            {
                myHasChanged = hasChanged;
                // A message is expanded only when something changed; otherwise Message is empty.
                myMessage = myHasChanged ? Expander.ExpandTokenisedString(TokenisedStrings.MSG_REFUSALS_CHANGED) : "";
            }
            public string Message
            {
                get { return myMessage; }
            }
            public bool HasChanged
            {
                get { return myHasChanged; }
            }
    }
}
