/*
 * Represents a global address list entry. The constructor reads the entry's search base and the
 * LDAP filter held in its purported-search UI value, and ContainsADItem reports whether a SID is
 * among the objects that filter selects. The member SIDs are fetched once, on the first
 * ContainsADItem call, and kept for the object's lifetime, so later directory changes are not
 * seen.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Valnenix.General.ActiveDirectory
{
    public class ADGALObject
    {
        private string myQueryBase;
        private string myQuery;
        private List<string> mySIDList;

        internal ADGALObject(string distinguishedName)
        {
            using (System.DirectoryServices.DirectoryEntry de = new System.DirectoryServices.DirectoryEntry(distinguishedName))
            {
                if(de.Properties.Contains("msExchSearchBase"))
                {
                    myQueryBase =  de.Properties["msExchSearchBase"][0] as string;
                }

                if(de.Properties.Contains("msExchPurportedSearchUI"))
                {
                    for(int i = 0; i < de.Properties["msExchPurportedSearchUI"].Count; ++i)
                    {
                        string query = de.Properties["msExchPurportedSearchUI"][i] as string;
                        int queryMatch = query.IndexOf("Well_QueryString=");
                        if (queryMatch > -1)
                        {
                            myQuery = query.Substring(queryMatch + "Well_QueryString=".Length);
                            return;
                        }
                    }
                }
            }
        }

        public string Query { get { return (myQuery); } }
        /// <summary>
        /// Null is replaced by an empty string on the first read, so callers can test for emptiness
        /// without a null check.
        /// </summary>
        public string QueryBase { 
            get
            {
                if (null == myQueryBase)
                {
                    myQueryBase = string.Empty;
                }
                return (myQueryBase); 
            }
        }

        /// <summary>
        /// On the first call, loads every SID that Query matches, converting each objectSid through
        /// an unmanaged buffer; entries without a SID, or whose conversion throws, are skipped.
        /// Each lookup is a linear scan of the list.
        /// </summary>
        internal bool ContainsADItem(string sidToCheck)
        {
            if(null == mySIDList)
            {
                // The list is assigned before the search runs, so if the search throws, later
                // calls find an empty list and return false without searching again.
                mySIDList = new List<string>();
                using (System.DirectoryServices.DirectorySearcher globalCatalogSearcher = SearchBaseOrDefaultContextSearch(this))
                {
                    globalCatalogSearcher.PageSize = 1000;
                    globalCatalogSearcher.PropertiesToLoad.Add("objectSid");

                    using (System.DirectoryServices.SearchResultCollection results = globalCatalogSearcher.FindAll())
                    {
                        foreach (System.DirectoryServices.SearchResult result in results)
                        {
                            byte[] bArr = result.Properties["objectSid"].Count > 0 ? result.Properties["objectSid"][0] as byte[] : null;
                            if(null != bArr)
                            {
                                try
                                {
                                    string sSID = null;
                                    IntPtr ptrSid = System.Runtime.InteropServices.Marshal.AllocHGlobal(bArr.Length);
                                    System.Runtime.InteropServices.Marshal.Copy(bArr, 0, ptrSid, bArr.Length);
                                    ADCoreProvider.ConvertSidToStringSid(ptrSid, ref sSID);
                                    System.Runtime.InteropServices.Marshal.FreeHGlobal(ptrSid);
                                    mySIDList.Add(sSID);
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                }
            }
            foreach (string sid in mySIDList)
            {
                if(sid == sidToCheck)
                {
                    return(true);
                }
            }
            return(false);
        }

        private static System.DirectoryServices.DirectorySearcher SearchBaseOrDefaultContextSearch(ADGALObject galInfo)
        {
            if (string.IsNullOrEmpty(galInfo.QueryBase))
            {
                System.DirectoryServices.DirectorySearcher searchBase = System.DirectoryServices.ActiveDirectory.Forest.GetCurrentForest().FindGlobalCatalog().GetDirectorySearcher();
                searchBase.Filter = galInfo.Query;
                searchBase.SearchScope = System.DirectoryServices.SearchScope.Subtree;
                return (searchBase);
            }
            return (new System.DirectoryServices.DirectorySearcher(new System.DirectoryServices.DirectoryEntry("GC://" + galInfo.QueryBase), galInfo.Query));
        }
    }
}
