/*
 * Exception that carries a database's connection string and two flags. Only the four-argument
 * constructor sets them, and read-only properties expose them to the handler.
 */
using System;
using System.Data.Common;

namespace Valnenix.PowerControls.SharePoint
{
    public class UnlicensedSharePointDatabaseException : Exception
    {
        private DbConnectionStringBuilder connectionString;

        private bool quotaLicensingEnabled;

        private bool oemEnforcementFailure;

        /// <summary>
        /// Leaves ConnectionString null and both flags false, since only the four-argument
        /// constructor assigns them.
        /// </summary>
        public UnlicensedSharePointDatabaseException()
        {
        }

        public UnlicensedSharePointDatabaseException(
            string message, 
            DbConnectionStringBuilder connectionString, 
            bool quotaLicensingEnabled,
            bool oemEnforcementFailure) : base(message)
        {
            this.connectionString = connectionString;
            this.quotaLicensingEnabled = quotaLicensingEnabled;
            this.oemEnforcementFailure = oemEnforcementFailure;
        }

        /// <summary>
        /// Keeps no connection string or flags: ConnectionString reads null and both flags read
        /// false.
        /// </summary>
        public UnlicensedSharePointDatabaseException(string message, System.Exception innerException) : base(message, innerException)
        {
        }

        public DbConnectionStringBuilder ConnectionString
        {
            // Returns the same builder object passed to the constructor, so later changes to that
            // builder show here.
            get { return this.connectionString; }
        }

        public bool QuotaLicensingEnabled
        {
            get { return this.quotaLicensingEnabled; }
        }

        public bool OemEnforcementFailure
        {
            get { return this.oemEnforcementFailure; }
        }
    }
}
