// Stand-in for the client of a SharePoint farm's web services and of the product's copy service:
// it answers from the farm's file (see TargetFarm) what the program asks of the farm.
using System;
using System.Collections.Generic;
using System.Linq;
using Mono.Data.Sqlite;
using Valnenix.PowerControls.SharePoint.Service.Types;

namespace Valnenix.Data.SharePoint
{
    /// <summary>What the program asks of a target farm.</summary>
    public interface ISharePointWSDataProvider
    {
        HeartbeatResponse Heartbeat();

        TargetInformation TargetInformation();

        /// <summary>The full URL of the site collection the connection points into.</summary>
        string SiteCollectionUrl { get; }

        CreateSiteCollectionResponse CreateSiteCollection(string webApplicationUrl, string path, string title, string description, uint language,
                                                          string compatibilityLevelToken, string ownerLogin, string ownerPassword,
                                                          CreateSiteAuthenticationType authenticationType);

        CreateSiteCollectionResponse CreateSiteCollectionWithVersion(string webApplicationUrl, string path, string title, string description, uint language,
                                                                     int compatibilityLevel, string compatibilityLevelToken, string ownerLogin, string ownerPassword,
                                                                     CreateSiteAuthenticationType authenticationType);
    }

    public class SharePointWSDataStoreDataProvider : ISharePointWSDataProvider, IDisposable
    {
        private SharePointWSConnectionStringBuilder connectionString;
        private SqliteConnection farm;
        private Uri url;

        public SharePointWSConnectionStringBuilder ConnectionString
        {
            get { return connectionString; }
        }

        /// <summary>The farm's file, open while the provider is connected.</summary>
        public SqliteConnection Farm
        {
            get
            {
                if (farm == null)
                {
                    throw new InvalidOperationException("The connection is not open.");
                }
                return farm;
            }
        }

        /// <summary>Connects to the farm of the builder's URL with its credentials.</summary>
        public void OpenConnection(SharePointWSConnectionStringBuilder builder)
        {
            Close();
            url = new Uri(builder.Url, UriKind.Absolute);
            farm = TargetFarm.Connect(builder);
            connectionString = builder;
        }

        public void Close()
        {
            if (farm != null)
            {
                farm.Dispose();
                farm = null;
            }
        }

        public void Dispose()
        {
            Close();
        }

        /// <summary>The site collection (Id and server-relative Url) that holds the connection's URL.</summary>
        public Dictionary<string, object> GetRootLevelSite()
        {
            string path = url.AbsolutePath.TrimEnd('/');
            Dictionary<string, object> best = null;
            foreach (Dictionary<string, object> site in ContentDatabaseSchema.Rows(Farm, "SELECT Id, Url, OwnerLogin, OwnerName FROM Sites"))
            {
                string siteUrl = ContentDatabaseSchema.AsString(site["Url"]).TrimEnd('/');
                bool contains = path.Equals(siteUrl, StringComparison.OrdinalIgnoreCase)
                                || path.StartsWith(siteUrl + "/", StringComparison.OrdinalIgnoreCase);
                if (contains && (best == null || siteUrl.Length > ContentDatabaseSchema.AsString(best["Url"]).TrimEnd('/').Length))
                {
                    best = site;
                }
            }
            if (best == null)
            {
                throw TargetFarm.Fault("There is no Web named \"" + url.AbsolutePath + "\".", "0x82000001");
            }
            return best;
        }

        public string SiteCollectionUrl
        {
            get
            {
                string siteUrl = ContentDatabaseSchema.AsString(GetRootLevelSite()["Url"]).TrimEnd('/');
                return url.GetLeftPart(UriPartial.Authority) + siteUrl;
            }
        }

        /// <summary>The farm's SharePoint major version (14, 15, 16).</summary>
        public short GetSharePointVersion()
        {
            return (short)SharePointBuild.Major;
        }

        private Version SharePointBuild
        {
            get { return new Version(ContentDatabaseSchema.AsString(TargetFarm.ReadFarm(Farm)["SharePointBuild"])); }
        }

        /// <summary>The copy service's answer: whether it takes the copy-service credentials, and the versions it speaks.</summary>
        public HeartbeatResponse Heartbeat()
        {
            Dictionary<string, object> info = TargetFarm.ReadFarm(Farm);
            string login = ContentDatabaseSchema.AsString(info["LoginName"]);
            bool valid = true;
            if (!string.IsNullOrEmpty(login))
            {
                string user = string.IsNullOrEmpty(connectionString.ACTSUserName)
                    ? TargetFarm.WindowsLogin(connectionString.Domain, connectionString.UserName)
                    : TargetFarm.WindowsLogin(connectionString.ACTSDomain, connectionString.ACTSUserName);
                string password = string.IsNullOrEmpty(connectionString.ACTSUserName) ? connectionString.Password : connectionString.ACTSPassword;
                string forms = connectionString.FormsUserName;
                valid = (string.Equals(user, login, StringComparison.OrdinalIgnoreCase) && password == ContentDatabaseSchema.AsString(info["LoginPassword"]))
                        || (string.Equals(forms, login, StringComparison.OrdinalIgnoreCase) && connectionString.FormsPassword == ContentDatabaseSchema.AsString(info["LoginPassword"]));
            }
            return new HeartbeatResponse
            {
                TokenStatus = valid ? TokenStatus.Valid : TokenStatus.Invalid,
                ServiceVersion = (short)ContentDatabaseSchema.AsInt(info["CopyServiceVersion"]),
                ServiceMaxVersion = (short)ContentDatabaseSchema.AsInt(info["CopyServiceMaxVersion"])
            };
        }

        public TargetInformation TargetInformation()
        {
            Dictionary<string, object> info = TargetFarm.ReadFarm(Farm);
            Version build = SharePointBuild;
            List<WebApplicationInformation> webApplications = GetWebApplications();
            string authority = url.GetLeftPart(UriPartial.Authority);
            WebApplicationInformation siteWebApplication = webApplications
                .FirstOrDefault(w => string.Equals(w.Url.TrimEnd('/'), authority, StringComparison.OrdinalIgnoreCase));
            return new TargetInformation
            {
                SharePointBuildVersion = build,
                SharePointVersion = new Version(build.Major, 0),
                CompatibilityLevel = ContentDatabaseSchema.AsInt(info["CompatibilityLevel"]),
                WebApplications = webApplications,
                SiteWebApplication = siteWebApplication,
                siteHasClaimsBasedAuthenticationSupport = siteWebApplication == null ? CBAState.Unknown : siteWebApplication.UsesClaimsAuthentication
            };
        }

        private List<WebApplicationInformation> GetWebApplications()
        {
            var webApplications = new List<WebApplicationInformation>();
            foreach (Dictionary<string, object> row in ContentDatabaseSchema.Rows(Farm, "SELECT Url, UsesClaims FROM WebApplications ORDER BY Url"))
            {
                string webUrl = ContentDatabaseSchema.AsString(row["Url"]);
                var prefixes = new List<ManagedPathInformation>();
                foreach (Dictionary<string, object> path in ContentDatabaseSchema.Rows(Farm,
                             "SELECT Path, Explicit FROM ManagedPaths WHERE WebApplicationUrl = @p0 ORDER BY Path", webUrl))
                {
                    prefixes.Add(new ManagedPathInformation
                    {
                        Path = ContentDatabaseSchema.AsString(path["Path"]),
                        PathType = ContentDatabaseSchema.AsInt(path["Explicit"]) != 0 ? ManagedPathType.ExplicitInclusion : ManagedPathType.WildcardInclusion
                    });
                }
                webApplications.Add(new WebApplicationInformation
                {
                    Url = webUrl,
                    Prefixes = prefixes,
                    UsesClaimsAuthentication = ContentDatabaseSchema.AsInt(row["UsesClaims"]) != 0 ? CBAState.Yes : CBAState.No
                });
            }
            return webApplications;
        }

        public CreateSiteCollectionResponse CreateSiteCollection(string webApplicationUrl, string path, string title, string description, uint language,
                                                                 string compatibilityLevelToken, string ownerLogin, string ownerPassword,
                                                                 CreateSiteAuthenticationType authenticationType)
        {
            return CreateSiteCollectionWithVersion(webApplicationUrl, path, title, description, language, 0, compatibilityLevelToken,
                                                   ownerLogin, ownerPassword, authenticationType);
        }

        /// <summary>
        /// Creates a site collection (with its root site) under a managed path of a web
        /// application of this farm. The web application must be this farm's, the path must lie
        /// under one of its managed paths and the owner must be given, with the farm's login.
        /// </summary>
        public CreateSiteCollectionResponse CreateSiteCollectionWithVersion(string webApplicationUrl, string path, string title, string description, uint language,
                                                                            int compatibilityLevel, string compatibilityLevelToken, string ownerLogin, string ownerPassword,
                                                                            CreateSiteAuthenticationType authenticationType)
        {
            WebApplicationInformation webApplication = GetWebApplications()
                .FirstOrDefault(w => string.Equals(w.Url.TrimEnd('/'), (webApplicationUrl ?? string.Empty).TrimEnd('/'), StringComparison.OrdinalIgnoreCase));
            string relative = "/" + (path ?? string.Empty).Trim('/');
            if (webApplication == null || relative == "/")
            {
                return new CreateSiteCollectionResponse { Result = CreateSiteCollectionError.BadURL };
            }
            if (authenticationType == CreateSiteAuthenticationType.Claims && webApplication.UsesClaimsAuthentication != CBAState.Yes)
            {
                return new CreateSiteCollectionResponse { Result = CreateSiteCollectionError.UnsupportedAuthenticationMode };
            }
            bool underManagedPath = webApplication.Prefixes.Any(p =>
                p.PathType == ManagedPathType.ExplicitInclusion
                    ? string.Equals("/" + p.Path.Trim('/'), relative, StringComparison.OrdinalIgnoreCase)
                    : relative.StartsWith("/" + p.Path.Trim('/') + "/", StringComparison.OrdinalIgnoreCase)
                      && relative.IndexOf('/', p.Path.Trim('/').Length + 2) < 0);
            if (!underManagedPath)
            {
                return new CreateSiteCollectionResponse { Result = CreateSiteCollectionError.BadURL };
            }
            if (string.IsNullOrEmpty(ownerLogin))
            {
                return new CreateSiteCollectionResponse { Result = CreateSiteCollectionError.UserNotFound };
            }
            // The owner signs in to the new site collection with these credentials (a claims login
            // names the account after its "|"): those the farm refuses create nothing.
            Dictionary<string, object> farm = TargetFarm.ReadFarm(Farm);
            string login = ContentDatabaseSchema.AsString(farm["LoginName"]);
            if (!string.IsNullOrEmpty(login) && !(string.Equals(ownerLogin.Substring(ownerLogin.IndexOf('|') + 1), login, StringComparison.OrdinalIgnoreCase)
                                                  && ownerPassword == ContentDatabaseSchema.AsString(farm["LoginPassword"])))
            {
                return new CreateSiteCollectionResponse { Result = CreateSiteCollectionError.AuthenticationFailed };
            }

            string siteCollectionUrl = webApplication.Url.TrimEnd('/') + relative;
            if (ContentDatabaseSchema.Scalar(Farm, "SELECT Id FROM Sites WHERE lower(Url) = lower(@p0)", relative) != null)
            {
                return new CreateSiteCollectionResponse { Result = CreateSiteCollectionError.TargetSiteExists, SiteCollectionUrl = siteCollectionUrl };
            }

            // In this stub the compatibility level and its token are never stored, so every site
            // collection is created the same whatever level is asked for, whereas SharePoint
            // creates a site collection at the compatibility level it is given.
            string siteId = Guid.NewGuid().ToString();
            using (SqliteTransaction transaction = Farm.BeginTransaction())
            {
                ContentDatabaseSchema.Execute(Farm, "INSERT INTO Sites (Id, Url, OwnerLogin, OwnerName) VALUES (@p0, @p1, @p2, @p2)", siteId, relative, ownerLogin);
                ContentDatabaseSchema.Execute(Farm, "INSERT INTO Webs (Id, SiteId, ParentWebId, FullUrl, Title, Description, LanguageId) VALUES (@p0, @p1, NULL, @p2, @p3, @p4, @p5)",
                                              Guid.NewGuid().ToString(), siteId, relative, title, description, (long)language);
                transaction.Commit();
            }
            return new CreateSiteCollectionResponse { Result = CreateSiteCollectionError.Success, SiteCollectionUrl = siteCollectionUrl };
        }
    }
}
