// Stand-in for the remote blob storage (RBS) of a SharePoint content database as the content-database
// engine reads it: the database lists its blob stores (table RbsBlobStores: the store's name, the
// provider that keeps it and the configuration ids the provider needs) and, for each document
// version kept outside the database, the blob that holds its content (table RbsBlobs). The one
// provider read here is FILESTREAM: a blob is a file in one of the store's container folders, which
// the provider's configuration values name.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Valnenix.PowerControls.SharePoint.RBS.Framework.RBSCommon;
using Valnenix.PowerControls.SharePoint.RBS.Framework.RBSPluginSystem;

namespace Valnenix.Data.SharePoint
{
    /// <summary>A blob store of a content database.</summary>
    public class RbsBlobStore
    {
        public string Name { get; set; }

        public string Provider { get; set; }

        /// <summary>The configuration ids the provider needs, as the database lists them (separated by ';').</summary>
        public string[] ConfigurationIds { get; set; }
    }

    public partial class ContentDatabaseStore : IRBSDataStore
    {
        /// <summary>The provider whose blobs this engine reads.</summary>
        public const string FilestreamProvider = "Filestream";

        /// <summary>Reason given for a container that can't be read (STR_RBS_ERR_FILESTREAM_IOERROR).</summary>
        private const int ContainerIOError = 1;

        private string configuredBlobStore;

        private List<string> containers;

        public List<RbsBlobStore> GetRbsBlobStores()
        {
            return Database.Rows("SELECT Name, Provider, ConfigurationIds FROM RbsBlobStores ORDER BY Name")
                           .Select(r => new RbsBlobStore
                           {
                               Name = ContentDatabaseSchema.AsString(r["Name"]),
                               Provider = ContentDatabaseSchema.AsString(r["Provider"]),
                               ConfigurationIds = ContentDatabaseSchema.AsString(r["ConfigurationIds"]).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                           }).ToList();
        }

        /// <summary>
        /// Sets up the blob store the database keeps content in. Stores of providers this engine
        /// can't read are reported (alone, as unsupported; beside a FILESTREAM store, as a question
        /// whether to go on); more than one FILESTREAM store is refused. Each configuration value
        /// comes from the command line's -rbs options, else from the program's settings, and names
        /// a container folder. The provider's licence is checked last.
        /// </summary>
        public RBSCommonSupport.RBSConfigurationResult ConfigureRBSProviders(IRBSConfiguratorUIHelper uiHelper)
        {
            List<RbsBlobStore> stores = GetRbsBlobStores();
            if (stores.Count == 0)
            {
                return RBSCommonSupport.RBSConfigurationResult.OK;
            }
            List<RbsBlobStore> readable = stores.Where(s => string.Equals(s.Provider, FilestreamProvider, StringComparison.OrdinalIgnoreCase)).ToList();
            List<string> unsupported = stores.Except(readable).Select(s => s.Provider).Distinct(StringComparer.OrdinalIgnoreCase).ToList();
            if (readable.Count == 0)
            {
                throw new ERBSUnsupportedProviders(string.Join(", ", unsupported));
            }
            if (unsupported.Count > 0 && !uiHelper.ContinueOpeningWithUnsupportedProviders(unsupported))
            {
                return RBSCommonSupport.RBSConfigurationResult.UserCanceled;
            }
            if (readable.Count > 1)
            {
                throw new ERBSMultipleProviders(string.Join(", ", readable.Select(s => s.Name)));
            }

            RbsBlobStore store = readable[0];
            var values = new List<string>();
            foreach (string configId in store.ConfigurationIds)
            {
                string commandLineValue;
                string[] configured = RBSCommonSupport.CommandLineOptions.TryGetValue(configId, out commandLineValue)
                    ? new[] { commandLineValue }
                    : uiHelper.GetConfigurationData(configId);
                if (configured == null || !configured.Any(v => !string.IsNullOrEmpty(v)))
                {
                    return RBSCommonSupport.RBSConfigurationResult.Resumable;
                }
                values.AddRange(configured.Where(v => !string.IsNullOrEmpty(v)));
            }
            foreach (string container in values)
            {
                if (!Directory.Exists(container))
                {
                    uiHelper.FileStream_DisplayInvalidContainer(container, ContainerIOError);
                    return RBSCommonSupport.RBSConfigurationResult.Resumable;
                }
            }
            if (!uiHelper.ValidateLicensing(store.Provider))
            {
                return RBSCommonSupport.RBSConfigurationResult.UserCanceled;
            }
            UseRbsBlobStore(store.Name, values);
            return RBSCommonSupport.RBSConfigurationResult.OK;
        }

        /// <summary>Reads the blobs of the named store from the given container folders.</summary>
        public void UseRbsBlobStore(string blobStore, IEnumerable<string> containerFolders)
        {
            configuredBlobStore = blobStore;
            containers = containerFolders.ToList();
        }

        private Dictionary<string, object> BlobOf(ContentItem version)
        {
            return Database.Rows("SELECT BlobStore, BlobId FROM RbsBlobs WHERE ListId = @p0 AND ItemId = @p1 AND UIVersion = @p2",
                                 version.ParentList.Id.ToString(), version.ItemId, version.UIVersion).FirstOrDefault();
        }

        /// <summary>Whether the version's content is kept in a blob store.</summary>
        public bool HasBlob(ContentItem version)
        {
            return BlobOf(version) != null;
        }

        /// <summary>
        /// The content of a version kept in a blob store (null when it has none): ERBSException
        /// when its store is not set up, ERBSIOError when the blob is in none of its containers.
        /// </summary>
        public byte[] ReadBlob(ContentItem version)
        {
            Dictionary<string, object> blob = BlobOf(version);
            if (blob == null)
            {
                return null;
            }
            string store = ContentDatabaseSchema.AsString(blob["BlobStore"]);
            string blobId = ContentDatabaseSchema.AsString(blob["BlobId"]);
            if (containers == null || store != configuredBlobStore)
            {
                throw new ERBSException("The blob store " + store + " is not set up.");
            }
            string path = BlobPath(blobId);
            if (path == null)
            {
                throw new ERBSIOError(blobId, "The blob is in no container of the blob store " + store + ".");
            }
            return File.ReadAllBytes(path);
        }

        private string BlobPath(string blobId)
        {
            return containers.Select(c => Path.Combine(c, blobId)).FirstOrDefault(File.Exists);
        }

        /// <summary>The size of the blobs of the store that is set up.</summary>
        private ulong BlobContentSize()
        {
            ulong size = 0;
            if (containers == null)
            {
                return size;
            }
            foreach (Dictionary<string, object> blob in Database.Rows("SELECT BlobId FROM RbsBlobs WHERE BlobStore = @p0", configuredBlobStore))
            {
                string path = BlobPath(ContentDatabaseSchema.AsString(blob["BlobId"]));
                if (path != null)
                {
                    size += (ulong)new FileInfo(path).Length;
                }
            }
            return size;
        }
    }
}
