/*
 * Holds the result of validating a server: its version string, whether a SQL exception occurred,
 * and any other exception's message.
 */
namespace Valnenix.PowerControls.Sql.DataWizard
{
    internal class ServerValidationResult
    {
        public ServerValidationResult()
        {
            ServerVersion = "";
            IsSqlException = false;
            NonSqlExceptionMessage = "";
        }

        public string ServerVersion { get; set; }
        public bool IsSqlException { get; set; }
        public string NonSqlExceptionMessage { get; set; }
    }
}
