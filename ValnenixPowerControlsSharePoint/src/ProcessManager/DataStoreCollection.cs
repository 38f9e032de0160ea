using System;
using System.Collections.Generic;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.SharePoint;
using System.Data.Common;
using Valnenix.Data.SqlLib;
using Valnenix.Data.SharePoint;
using System.Data.SqlClient;
using Valnenix.CLM.SharedTypes.PowerControlsAgents;

namespace Valnenix.PowerControls.SharePoint.ProcessManager
{
  /// <summary>
  /// Collection of PowerControlsDataStore's to allow implement methods to find data stores
  /// </summary>
  /// <remarks>it's not thread safe</remarks>
  internal class DataStoreCollection
  {
    #region data_members

    private Dictionary<string, IPowerControlsDataStore> myCollection = null;
    
    #endregion

    #region constructor

    /// <summary>
    /// Default constructor
    /// </summary>
    public DataStoreCollection()
    {
      this.myCollection = new Dictionary<string, IPowerControlsDataStore>();
    }

    #endregion

    #region Methods

    /// <summary>
    /// Adds a store under the key built from its connection settings. Throws if either argument is
    /// null or a store with that key is already present.
    /// </summary>
    public void Add(DbConnectionStringBuilder csb, IPowerControlsDataStore store)
    {
      //precondition
      if (csb == null || store == null)
        throw new ArgumentNullException();

      // Building the key throws when the settings lack the fields needed to identify the store.
      string key = this.UniqueKeyFromConnectionStringBuilder(csb);
      //can't add key than has been added before
      if (this.myCollection.ContainsKey(key))
        throw new ArgumentException("store already exists");

      // The store keeps its own key so Remove can find its entry without the connection settings.
      store.Key = key;
      this.myCollection.Add(key, store);

    }
    /// <summary>
    /// Remove a data store from collection
    /// </summary>
    /// <param name="store">The data store to remove</param>
    public void Remove(IPowerControlsDataStore store)
    {
      //precondition
      if (store == null)
        throw new ArgumentNullException();

      //if there is store information on the collection then remove it
      if (((store.Key != null)) &&  this.myCollection.ContainsKey(store.Key))
        this.myCollection.Remove(store.Key);

      //free resources
      store.Dispose();
    }

    /// <summary>
    /// Close all data stores on the collection and clears it
    /// </summary>
    public void CloseAllStores()
    {
      if (this.myCollection == null)
        return;

      // Stores are disposed but not removed while the loop runs; the collection is cleared only
      // after the loop, so the enumeration stays valid.
      foreach (IPowerControlsDataStore ds in this.myCollection.Values)
      {
        ds.Dispose();
      }

      //at the end clear the collection
      this.myCollection.Clear();
    }

    /// <summary>
    /// Find data store by connection string object. 
    /// </summary>
    /// <param name="csb">The connection string object associated with a data store</param>
    /// <returns>The data store object associated with the connection string object</returns>
    public IPowerControlsDataStore FindByConnectionString(DbConnectionStringBuilder csb)
    {

      //precondition
      if (csb == null)
        throw new ArgumentNullException();


      IPowerControlsDataStore dsFound = null;
      string uniqueKey = this.UniqueKeyFromConnectionStringBuilder(csb);

      if (this.myCollection.ContainsKey(uniqueKey))
        dsFound = this.myCollection[uniqueKey];

      //if not found there is another chance to search for the data store
      //because webservice data stores may have data store urls with a trailing slash called
      //differently in data base
      object urlValue = null;
      // The url fallback runs only when the key lookup found nothing and the builder has a "Url"
      // value.
      csb.TryGetValue("Url", out urlValue);

      if (dsFound == null && urlValue != null)
      { 
        //search for a web service that is the same
        foreach (KeyValuePair<string, IPowerControlsDataStore> kvp in this.myCollection)
        {
          // Each web service store decides for itself whether it matches the url. When several
          // match, the last one found in the loop is returned.
          if (this.myCollection[kvp.Key].DataStoreType == Valnenix.Data.DataStoreType.WebServices
            && ((SharePointWSDataStore)this.myCollection[kvp.Key]).IsSameStore(urlValue.ToString()))
          {
            dsFound = this.myCollection[kvp.Key];
          }
        }
      }

      //return result
      return dsFound;
    }



    /// <summary>
    /// Finds datastore by key
    /// </summary>
    /// <param name="key">The key to look for</param>
    /// <returns>The datastore associated with the key</returns>
    public IPowerControlsDataStore FindByKey(string key)
    {
      IPowerControlsDataStore ds = null;
      // A null key makes ContainsKey throw. A key that is not present gives null.
      if (this.myCollection.ContainsKey(key))
      {
        ds = this.myCollection[key];
      }
      return ds;
    }
    /// <summary>
    /// Gets the key of any type of connection string
    /// </summary>
    /// <param name="csb">The connection string to get the key from</param>
    /// <returns>The key of the connection string</returns>
    private string UniqueKeyFromConnectionStringBuilder(DbConnectionStringBuilder csb)
    {
      if (csb == null)
        throw new ArgumentNullException();


      string uniqueKey = null;
      if (csb is SPSqlLibConnectionStringBuilder || csb is SqlLibConnectionStringBuilder)
      {
        // The check above admits SPSqlLib and SqlLib builders, but only an MdfSqlLib builder gets
        // through this cast; any other builder leaves mdfCsb null and its values are read by keyword.
        MdfSqlLibConnectionStringBuilder mdfCsb = csb as MdfSqlLibConnectionStringBuilder;
        object guidValue = null;
        object fileValue = null;
        csb.TryGetValue("Database Guid", out guidValue);
        csb.TryGetValue("Primary File", out fileValue);
        string databaseGuid = mdfCsb != null ? mdfCsb.DatabaseGuid : Convert.ToString(guidValue);
        string primaryFile = mdfCsb != null ? mdfCsb.PrimaryFile : Convert.ToString(fileValue);
        //We need a database guid and a primary file to identify a database uniquely
        if (!csb.ContainsKey("Database Guid")
          || string.IsNullOrEmpty(databaseGuid)
          || !csb.ContainsKey("Primary File")
          || string.IsNullOrEmpty(primaryFile))
        {
          throw new ArgumentException("Missing database Guid on connection string.");
        }

        // Key is the primary file plus the database guid, both lowercased and trimmed, so the same
        // store given with different case or padding finds the same entry. For example
        // "C:\Data\A.MDF " and "AB12" give "c:\data\a.mdfab12".
        uniqueKey = string.Format("{0}{1}", primaryFile.ToLowerInvariant().Trim(), databaseGuid.ToLowerInvariant().Trim());

      }
      else if (csb is SqlConnectionStringBuilder)
      {
        //Key for sql connection string is DataSource + InitialCatalog

        SqlConnectionStringBuilder sqlCsb = csb as SqlConnectionStringBuilder;

        if (sqlCsb.InitialCatalog == null || sqlCsb.DataSource == null
          || string.Empty == sqlCsb.DataSource || string.Empty == sqlCsb.InitialCatalog)
          throw new ArgumentException("Missing DataSource or InitialCatalog parameter");


        // Server and catalog are lowercased and trimmed and then joined with no separator, for
        // example "Srv" + "Db" gives "srvdb".
        uniqueKey = sqlCsb.DataSource.ToLowerInvariant().Trim() + sqlCsb.InitialCatalog.ToLowerInvariant().Trim();

      }
      else
      {
        // Any builder that is neither SQL kind is treated as a web service builder.
        SharePointWSConnectionStringBuilder wsCsb = null;
        wsCsb = csb as SharePointWSConnectionStringBuilder;
        
        //If the agent is running with shared services enabled then even if we have the same url, 
        //the port will be different so the key should take that into account
        if (SharePointClmSecurity.CheckAgentStatus(null, PowerControlsAgent.ScheduledActions))
        {
          // With shared services on, the port is part of the key, so one url on two ports gives
          // two entries: "Url=" + url + ";Port=" + port.
          uniqueKey = string.Format("{0}{1}{2}{3}", "Url=", wsCsb.Url, ";Port=",wsCsb.Port);
        }
        else
        {
          // Without shared services only the url is used, so one url always maps to one store.
          uniqueKey = string.Format("{0}{1}", "Url=", wsCsb.Url);
        }
      }

      return uniqueKey;
    }
    
    #endregion

    #region Synchro helping methods

    /// <summary>
    /// Synchonization object to ensure thread-safe access to the object.
    /// </summary>
    public object SyncLock
    {
      get
      {
        // The lock object is static, so every collection shares one lock.
        return DataStoreCollection.mySyncObject;
      }
    }

    private static object mySyncObject = new object();

    #endregion

  }
}
