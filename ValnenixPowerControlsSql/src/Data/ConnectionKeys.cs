using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Valnenix.Data.SqlLib;
using Valnenix.PowerControls.IocTools.DependencyInjection;

namespace Valnenix.Data.Sql
{
    public interface IConnectionKeyGenerator
    {
        string CreateKeyFromConnectionStrBuilder(DbConnectionStringBuilder connectionStringBuilder);

        string CreateShaFromFileList(IEnumerable<string> files);
    }

    /// <summary>
    /// The key of a connection: the server name for a server instance (the partial key its
    /// databases are found by), server and database name (no login) for a database, the hash of
    /// its file set for a source. The same connection always gets the same key.
    /// </summary>
    public class ConnectionKeyGenerator : IConnectionKeyGenerator
    {
        public string CreateKeyFromConnectionStrBuilder(DbConnectionStringBuilder connectionStringBuilder)
        {
            var sqlServer = connectionStringBuilder as SqlConnectionStringBuilder;
            if (sqlServer != null)
                return string.IsNullOrEmpty(sqlServer.InitialCatalog) ? sqlServer.DataSource : sqlServer.DataSource + "|" + sqlServer.InitialCatalog;

            var sqlLib = connectionStringBuilder as SqlLibConnectionStringBuilder;
            if (sqlLib != null)
                return "SqlLib:" + CreateShaFromFileList(sqlLib.DatabaseFilesList);

            throw new NotSupportedException(connectionStringBuilder.GetType().FullName);
        }

        public string CreateShaFromFileList(IEnumerable<string> files)
        {
            var joined = string.Join("|", files.Select(f => Path.GetFullPath(f).ToUpperInvariant()).OrderBy(f => f, StringComparer.Ordinal));
            using (var sha = SHA1.Create())
            {
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(joined)).Select(b => b.ToString("x2")));
            }
        }
    }

    public interface IConnectionContainerProvider
    {
        IPcContainer GetConnectionContainer(DbConnectionStringBuilder connectionStringBuilder);
    }

    /// <summary>
    /// Finds the child container that holds an open connection's services, registered in the
    /// root container under the connection's key.
    /// </summary>
    public class ConnectionContainerProvider : IConnectionContainerProvider
    {
        private readonly IConnectionKeyGenerator keyGenerator;
        private readonly IPcContainer container;

        public ConnectionContainerProvider(IConnectionKeyGenerator keyGenerator, IPcContainer container)
        {
            this.keyGenerator = keyGenerator;
            this.container = container;
        }

        public IPcContainer GetConnectionContainer(DbConnectionStringBuilder connectionStringBuilder)
        {
            return container.Resolve<IPcContainer>(keyGenerator.CreateKeyFromConnectionStrBuilder(connectionStringBuilder));
        }
    }
}
