/*
 * Defines the messages passed between the client and the copy service. A heartbeat carries the
 * token status and the range of protocol versions the service speaks. The target information
 * describes the farm and its web applications, along with their managed paths. The rest covers the
 * result of creating a site collection and the options that govern how copied content is written.
 * Only members marked DataMember are serialized; the helper methods and overrides work on the
 * values after they arrive.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Valnenix.PowerControls.SharePoint.Service.Types
{
    // Data contracts exchanged with the product's copy service on the SharePoint farm.

    /// <summary>Whether the service accepted the caller's credentials.</summary>
    public enum TokenStatus
    {
        Valid,
        Invalid,
        Expired
    }

    /// <summary>Whether a site or web application uses claims-based authentication.</summary>
    public enum CBAState
    {
        No,
        Yes,
        Unknown
    }

    [DataContract]
    public class HeartbeatResponse
    {
        [DataMember] public TokenStatus TokenStatus { get; set; }
        /// <summary>The oldest protocol version the service speaks.</summary>
        [DataMember] public short ServiceVersion { get; set; }
        /// <summary>The newest protocol version the service speaks.</summary>
        [DataMember] public short ServiceMaxVersion { get; set; }

        /// <summary>
        /// True when the version lies in the inclusive range from ServiceVersion to
        /// ServiceMaxVersion: with 3 and 5, versions 3, 4 and 5 pass and 6 fails. If
        /// ServiceMaxVersion is below ServiceVersion, no version passes.
        /// </summary>
        public bool SupportedVersion(short version)
        {
            return version >= ServiceVersion && version <= ServiceMaxVersion;
        }
    }

    public enum ManagedPathType
    {
        WildcardInclusion,
        ExplicitInclusion
    }

    /// <summary>A managed path ("sites/", or an explicit "projects/alpha") of a web application.</summary>
    [DataContract]
    public class ManagedPathInformation
    {
        [DataMember] public string Path { get; set; }
        [DataMember] public ManagedPathType PathType { get; set; }

        /// <summary>The folder part of the path (all for a wildcard path).</summary>
        public string GetPathDirName()
        {
            // A null Path counts as empty and slashes are trimmed from both ends first, so
            // "/sites/" is handled as "sites".
            string path = (Path ?? string.Empty).Trim('/');
            // A wildcard path is all folder, so "sites/" returns "sites".
            if (PathType == ManagedPathType.WildcardInclusion)
            {
                return path;
            }
            // An explicit "projects/alpha" splits at its last slash into "projects"; a single
            // segment such as "alpha" has no folder and gives an empty string.
            int slash = path.LastIndexOf('/');
            return slash < 0 ? string.Empty : path.Substring(0, slash);
        }

        /// <summary>The last part of an explicit path (empty for a wildcard path).</summary>
        public string GetPathLeafName()
        {
            // Mirrors GetPathDirName: after trimming, the leaf is whatever follows the last slash,
            // so "projects/alpha" gives "alpha" and a one-segment "alpha" gives the whole string.
            string path = (Path ?? string.Empty).Trim('/');
            if (PathType == ManagedPathType.WildcardInclusion)
            {
                // A wildcard path has no leaf of its own, so nothing is returned.
                return string.Empty;
            }
            int slash = path.LastIndexOf('/');
            return slash < 0 ? path : path.Substring(slash + 1);
        }

        public override string ToString()
        {
            // Returns the raw, untrimmed Path, which may be null.
            return Path;
        }
    }

    [DataContract]
    public class WebApplicationInformation
    {
        [DataMember] public string Url { get; set; }
        [DataMember] public List<ManagedPathInformation> Prefixes { get; set; }
        [DataMember] public CBAState UsesClaimsAuthentication { get; set; }

        public override string ToString()
        {
            return Url;
        }

        public override bool Equals(object obj)
        {
            WebApplicationInformation other = obj as WebApplicationInformation;
            // Web applications match by Url alone, ignoring letter case, whatever their prefixes
            // or claims state; two null Urls also match.
            return other != null && string.Equals(Url, other.Url, StringComparison.OrdinalIgnoreCase);
        }

        public override int GetHashCode()
        {
            // Hashes the lower-cased Url, so Urls that differ only in ASCII letter case, which
            // Equals treats as equal, share a hash. A null Url hashes like an empty one.
            return (Url ?? string.Empty).ToLowerInvariant().GetHashCode();
        }
    }

    /// <summary>The farm and site collection a copy goes into.</summary>
    [DataContract]
    public class TargetInformation
    {
        [DataMember] public Version SharePointBuildVersion { get; set; }
        [DataMember] public Version SharePointVersion { get; set; }
        [DataMember] public int CompatibilityLevel { get; set; }
        [DataMember] public List<WebApplicationInformation> WebApplications { get; set; }
        [DataMember] public WebApplicationInformation SiteWebApplication { get; set; }
        /// <summary>
        /// The claims support of the target site itself, kept apart from UsesClaimsAuthentication
        /// on each web application.
        /// </summary>
        [DataMember] public CBAState siteHasClaimsBasedAuthenticationSupport { get; set; }
        [DataMember] public bool siteLockReadLocked { get; set; }
        [DataMember] public bool siteLockReadOnly { get; set; }
        [DataMember] public bool siteLockWriteLocked { get; set; }
    }

    public enum CreateSiteAuthenticationType
    {
        classic,
        Claims
    }

    public enum CreateSiteCollectionError
    {
        Success,
        TargetSiteExists,
        MaxSitesExceeded,
        BadURL,
        UserNotFound,
        AuthenticationFailed,
        UnsupportedAuthenticationMode,
        UnexpectedError,
        LanguageNotSupported
    }

    [DataContract]
    public class CreateSiteCollectionResponse
    {
        [DataMember] public CreateSiteCollectionError Result { get; set; }
        [DataMember] public string SiteCollectionUrl { get; set; }
    }

    public enum SPXIncludeSecurity
    {
        None,
        Internal,
        All
    }

    public enum SPXUpdateVersions
    {
        Append,
        OverwriteAllWithAll,
        OverwriteAllWithOne,
        Ignore
    }

    public enum SPXImportUserInfoDateTimeOption
    {
        Original,
        CurrentUserCurrentDateTime,
        SystemAccountCurrentDateTime,
        ImportAll
    }

    /// <summary>How content is written by the copy service: security, versions, authors and web parts.</summary>
    [DataContract]
    public class CopyOptions
    {
        /// <summary>
        /// Without arguments, web parts are kept, all security is included, versions are appended,
        /// and all user info and dates are imported.
        /// </summary>
        public CopyOptions()
            : this(false, SPXIncludeSecurity.All, SPXUpdateVersions.Append, SPXImportUserInfoDateTimeOption.ImportAll)
        {
        }

        public CopyOptions(bool ignoreWebParts, SPXIncludeSecurity includeSecurity, SPXUpdateVersions updateVersions,
                           SPXImportUserInfoDateTimeOption userInfoDateTime)
        {
            IgnoreWebParts = ignoreWebParts;
            IncludeSecurity = includeSecurity;
            UpdateVersions = updateVersions;
            UserInfoDateTime = userInfoDateTime;
        }

        [DataMember] public bool IgnoreWebParts { get; set; }
        [DataMember] public SPXIncludeSecurity IncludeSecurity { get; set; }
        [DataMember] public SPXUpdateVersions UpdateVersions { get; set; }
        [DataMember] public SPXImportUserInfoDateTimeOption UserInfoDateTime { get; set; }
    }
}
