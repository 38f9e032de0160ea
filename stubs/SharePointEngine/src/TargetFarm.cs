// Stand-in for a SharePoint farm reached over the network (its web services and the product's
// copy service): each farm is a SQLite file "Farm.db" in a folder named after the host name of
// its URL, under a root folder that the setting "TargetFarmRoot" names. The file holds the farm's
// description (tables Farm, WebApplications, ManagedPaths) and its content in the tables of a
// content database (ContentDatabaseSchema). A host without a folder does not answer.
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Net;
using System.Security.Authentication;
using System.Web.Services.Protocols;
using System.Xml;
using Mono.Data.Sqlite;
using Valnenix.PowerControls.SharePoint.Service.Types;

namespace Valnenix.Data.SharePoint
{
    public static class TargetFarm
    {
        public const string FarmFileName = "Farm.db";

        public const string FarmScript = @"
CREATE TABLE IF NOT EXISTS Farm (SharePointBuild TEXT NOT NULL, CompatibilityLevel INTEGER NOT NULL DEFAULT 15, CopyServiceVersion INTEGER NOT NULL DEFAULT 1, CopyServiceMaxVersion INTEGER NOT NULL DEFAULT 2, LoginName TEXT, LoginPassword TEXT, LoginDomain TEXT);
CREATE TABLE IF NOT EXISTS WebApplications (Url TEXT PRIMARY KEY, UsesClaims INTEGER NOT NULL DEFAULT 1);
CREATE TABLE IF NOT EXISTS ManagedPaths (WebApplicationUrl TEXT NOT NULL, Path TEXT NOT NULL, Explicit INTEGER NOT NULL DEFAULT 0, PRIMARY KEY (WebApplicationUrl, Path));
";

        private static string rootFolder;

        /// <summary>The folder holding one folder per farm host; the setting TargetFarmRoot, else a folder under the user's local data.</summary>
        public static string RootFolder
        {
            get
            {
                if (!string.IsNullOrEmpty(rootFolder))
                {
                    return rootFolder;
                }
                string configured = ConfigurationManager.AppSettings["TargetFarmRoot"];
                return !string.IsNullOrEmpty(configured)
                    ? configured
                    : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Valnenix", "Farms");
            }
            set { rootFolder = value; }
        }

        public static string GetFarmFile(string hostName)
        {
            return Path.Combine(Path.Combine(RootFolder, hostName.ToLowerInvariant()), FarmFileName);
        }

        /// <summary>Creates (or opens) the farm of a host, with its description tables and content tables.</summary>
        public static SqliteConnection CreateFarm(string hostName)
        {
            string file = GetFarmFile(hostName);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            SqliteConnection connection = ContentDatabaseSchema.Open(file, false, true);
            ContentDatabaseSchema.Execute(connection, FarmScript);
            return connection;
        }

        /// <summary>Opens the farm of the builder's URL after checking the credentials it keeps.</summary>
        public static SqliteConnection Connect(SharePointWSConnectionStringBuilder builder)
        {
            Uri uri = new Uri(builder.Url, UriKind.Absolute);
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps)
            {
                throw new NotSupportedException("The URI prefix is not recognized.");
            }
            string file = GetFarmFile(uri.Host);
            if (!File.Exists(file))
            {
                throw new WebException("The remote name could not be resolved: '" + uri.Host + "'", WebExceptionStatus.NameResolutionFailure);
            }
            SqliteConnection connection = ContentDatabaseSchema.Open(file, false);
            try
            {
                Dictionary<string, object> farm = ReadFarm(connection);
                string login = ContentDatabaseSchema.AsString(farm["LoginName"]);
                if (!string.IsNullOrEmpty(login))
                {
                    bool windows = string.Equals(WindowsLogin(builder.Domain, builder.UserName), login, StringComparison.OrdinalIgnoreCase)
                                   && builder.Password == ContentDatabaseSchema.AsString(farm["LoginPassword"]);
                    bool forms = string.Equals(builder.FormsUserName, login, StringComparison.OrdinalIgnoreCase)
                                 && builder.FormsPassword == ContentDatabaseSchema.AsString(farm["LoginPassword"]);
                    if (!windows && !forms)
                    {
                        throw new AuthenticationException("The farm refused the credentials.");
                    }
                }
                return connection;
            }
            catch
            {
                connection.Dispose();
                throw;
            }
        }

        /// <summary>A Windows login as the farm knows it: "domain\\user", or the user name alone when no domain is given apart.</summary>
        public static string WindowsLogin(string domain, string userName)
        {
            return string.IsNullOrEmpty(domain) ? userName : domain + "\\" + userName;
        }

        public static Dictionary<string, object> ReadFarm(SqliteConnection connection)
        {
            List<Dictionary<string, object>> rows = ContentDatabaseSchema.Rows(connection, "SELECT * FROM Farm");
            if (rows.Count == 0)
            {
                throw new WebException("The farm is not configured.", WebExceptionStatus.ProtocolError);
            }
            return rows[0];
        }

        /// <summary>A SOAP fault as the farm's web services raise it, with the SharePoint error code in its detail.</summary>
        public static SoapException Fault(string message, string errorCode)
        {
            XmlDocument document = new XmlDocument();
            XmlNode detail = document.CreateNode(XmlNodeType.Element, SoapException.DetailElementName.Name, SoapException.DetailElementName.Namespace);
            XmlNode code = document.CreateElement("errorcode");
            code.InnerText = errorCode;
            detail.AppendChild(code);
            return new SoapException(message, SoapException.ClientFaultCode, string.Empty, detail);
        }
    }
}
