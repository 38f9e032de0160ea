// Stand-in engine: the connection-string builders that carry a source content database (its file
// set) and a target farm (its URL and credentials) to the engine.
using System;
using System.Data.Common;
using System.Net;
using Valnenix.Data.SqlLib;

namespace Valnenix.Data.SharePoint
{
    /// <summary>The file set of a SharePoint content database.</summary>
    public class SPSqlLibConnectionStringBuilder : MdfSqlLibConnectionStringBuilder
    {
        public SPSqlLibConnectionStringBuilder()
        {
        }
    }

    /// <summary>A SharePoint farm reached through its web services and the product's copy service.</summary>
    public class SharePointWSConnectionStringBuilder : DbConnectionStringBuilder
    {
        public const string URL = "Url";
        public const string USERNAME = "User Name";
        public const string PASSWORD = "Password";
        public const string DOMAIN = "Domain";
        public const string FORMSUSERNAME = "Forms User Name";
        public const string FORMSPASSWORD = "Forms Password";
        public const string ACTSUSERNAME = "Copy Service User Name";
        public const string ACTSPASSWORD = "Copy Service Password";
        public const string ACTSDOMAIN = "Copy Service Domain";
        public const string PORT = "Port";
        public const string USERPRINCIPALNAME = "User Principal Name";
        public const string LOOKUPTHRESHOLD = "Lookup Threshold";

        public SharePointWSConnectionStringBuilder()
        {
        }

        public SharePointWSConnectionStringBuilder(string url)
        {
            Url = url;
        }

        public SharePointWSConnectionStringBuilder(SharePointWSConnectionStringBuilder other)
        {
            ConnectionString = other.ConnectionString;
            CookieContainer = other.CookieContainer;
        }

        public string Url { get { return Get(URL); } set { Set(URL, value); } }
        public string UserName { get { return Get(USERNAME); } set { Set(USERNAME, value); } }
        public string Password { get { return Get(PASSWORD); } set { Set(PASSWORD, value); } }
        public string Domain { get { return Get(DOMAIN); } set { Set(DOMAIN, value); } }
        public string FormsUserName { get { return Get(FORMSUSERNAME); } set { Set(FORMSUSERNAME, value); } }
        public string FormsPassword { get { return Get(FORMSPASSWORD); } set { Set(FORMSPASSWORD, value); } }
        public string ACTSUserName { get { return Get(ACTSUSERNAME); } set { Set(ACTSUSERNAME, value); } }
        public string ACTSPassword { get { return Get(ACTSPASSWORD); } set { Set(ACTSPASSWORD, value); } }
        public string ACTSDomain { get { return Get(ACTSDOMAIN); } set { Set(ACTSDOMAIN, value); } }
        public string Port { get { return Get(PORT); } set { Set(PORT, value); } }
        public string UserPrincipalName { get { return Get(USERPRINCIPALNAME); } set { Set(USERPRINCIPALNAME, value); } }

        public int LookupThreshold
        {
            get
            {
                int value;
                return int.TryParse(Get(LOOKUPTHRESHOLD), out value) ? value : 0;
            }
            set { Set(LOOKUPTHRESHOLD, value.ToString()); }
        }

        /// <summary>The session cookies of a forms login; not part of the connection string.</summary>
        public CookieContainer CookieContainer { get; set; }

        /// <summary>The host name of the URL, or an empty string when the URL is not valid.</summary>
        public string HostName
        {
            get
            {
                Uri uri;
                return Uri.TryCreate(Url, UriKind.Absolute, out uri) ? uri.Host : string.Empty;
            }
        }

        private string Get(string key)
        {
            object value;
            return TryGetValue(key, out value) && value != null ? value.ToString() : string.Empty;
        }

        private void Set(string key, string value)
        {
            if (value == null)
            {
                Remove(key);
            }
            else
            {
                this[key] = value;
            }
        }
    }
}
