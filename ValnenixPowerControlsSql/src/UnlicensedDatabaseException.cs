using System;

namespace Valnenix.PowerControls.Sql
{
    /// <summary>
    /// Thrown by the per-database licence (OEM) check when the opened database is not covered by
    /// the licence; the message says why.
    /// </summary>
    public class UnlicensedDatabaseException : Exception
    {
        public UnlicensedDatabaseException(string message) : base(message)
        {
        }
    }
}
