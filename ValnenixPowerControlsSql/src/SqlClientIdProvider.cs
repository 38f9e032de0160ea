/*
 * Builds the identity the licensing layer asks for: the product name from the resources with its
 * tokens expanded, a space and the short file version, tagged with the Pcsql application id and
 * logged at verbose level.
 */
using Valnenix.CLM.CLS;
using Valnenix.CLM.SharedTypes.ApplicationIds;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.Logging;
using Valnenix.PowerControls.Sql.Properties;

namespace Valnenix.PowerControls.Sql
{
    /// <summary>
    /// Tells the licensing layer which program asks: the SQL program and its version.
    /// </summary>
    public class SqlClientIdProvider : IClientIdProvider
    {
        private readonly ILog logger;

        public SqlClientIdProvider(ILog logger)
        {
            this.logger = logger;
        }

        public ClientIdentifier GetClientId()
        {
            // The text is rebuilt on each call and not cached, so it reflects the resources and
            // file version at call time.
            var nameAndVersion = StringExpander.ExpandTokenisedString(Resources.STR_SQL_PRODUCT_NAME) + " " + FileVersionData.GetShortVersionInfo();
            logger.Verbose("Client identifier: " + nameAndVersion);
            return new ClientIdentifier { ApplicationId = ApplicationId.Pcsql, UndecoratedApplicationNameAndVersion = nameAndVersion };
        }
    }
}
