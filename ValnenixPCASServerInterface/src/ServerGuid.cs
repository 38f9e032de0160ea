/*
 * Supplies one fixed Guid: each instance parses the same literal, and TheGuid builds a new
 * instance just to read it.
 */
using System;

namespace Valnenix.PCAS.ServerInterface
{
    public class ServerGuid
    {
        private Guid myGuid;

        public ServerGuid()
        {
            myGuid = new Guid("{F669465F-E5B9-4577-BFA6-CC54716367FF}");
        }

        public Guid AGuid
        {
            get { return myGuid; }
        }

        public static Guid TheGuid
        {
            get { return new ServerGuid().AGuid; }
        }
    }
}
