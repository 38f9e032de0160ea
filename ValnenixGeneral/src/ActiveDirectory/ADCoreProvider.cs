/*
 * Wraps Active Directory lookups over the current forest for users, groups, mailboxes and address
 * book policies, turning directory entries into ADItem, MailboxItem and ABPInfo objects. Most
 * searches go through a global catalog searcher with 100-entry paging, and each hit is rebound and
 * passed to GetADItemFromDirectoryEntry or UpdateMailboxItemList. Binary objectSid values become
 * SID strings through the advapi32 conversion calls on a temporary unmanaged buffer. ADCache is
 * shared state: items are cached under their distinguished name or SID string, and policy lists
 * under fixed keys, so later calls get the cached objects back without another directory query.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.DirectoryServices;
using System.Security.Principal;
using System.Runtime.InteropServices;
using System.IO;
using Valnenix.General;

namespace Valnenix.General.ActiveDirectory
{
    public class ADCoreProvider
    {
        /// <summary>
        /// Progress callback given the running number of collected items after each addition;
        /// returning false makes the search stop and return what it has so far.
        /// </summary>
        public delegate bool UpdateProgress(int totalSoFar);

        /// <summary>
        /// Turns the binary SID at pSID into its string form, written back through the ref string;
        /// every caller here first copies the objectSid bytes into an AllocHGlobal buffer and frees
        /// it afterwards.
        /// </summary>
        [DllImport(@"advapi32", CharSet = CharSet.Auto)]
        public static extern bool ConvertSidToStringSid(IntPtr pSID, [In, Out, MarshalAs(UnmanagedType.LPTStr)] ref string pStringSid);

        /// <summary>
        /// Parses a string SID into a newly allocated binary SID returned through ptrSid;
        /// GetADItemFromSID releases that buffer once the bytes are copied out.
        /// </summary>
        [DllImport(@"advapi32", CharSet = CharSet.Auto)]
        public static extern bool ConvertStringSidToSid(string StringSid, out IntPtr ptrSid);

        /// <summary>
        /// Gives the byte length of the binary SID at pSID, which sizes the managed copy in
        /// GetADItemFromSID.
        /// </summary>
        [DllImport(@"advapi32.dll", CharSet = CharSet.Auto)]
        private static extern Int32 GetLengthSid(IntPtr pSID);

        /// <summary>
        /// Turns typed text into an LDAP wildcard pattern: "" becomes "*", text already holding "*"
        /// or "?" is kept as typed, and anything else is wrapped, so "bob" becomes "*bob*". A null
        /// argument is not equal to string.Empty, so it reaches Contains, which throws.
        /// </summary>
        public static string GetWildFilter(string originalFilter)
        {
            if (string.Empty == originalFilter)
            {
                return "*";
            }
            if ((originalFilter.Contains("*")) || (originalFilter.Contains("?")))
            {
                return (originalFilter);
            }
            return ("*" + originalFilter + "*");
        }

        /// <summary>
        /// Copies the current forest's domain collection into a list, querying the forest on every
        /// call.
        /// </summary>
        private static List<System.DirectoryServices.ActiveDirectory.Domain> GetDomains()
        {
            List<System.DirectoryServices.ActiveDirectory.Domain> retVal = new List<System.DirectoryServices.ActiveDirectory.Domain>();
            foreach (System.DirectoryServices.ActiveDirectory.Domain currDomain in System.DirectoryServices.ActiveDirectory.Forest.GetCurrentForest().Domains)
            {
                retVal.Add(currDomain);
            }
            return retVal;
        }

        /// <summary>
        /// Looks up the directory object for the Windows identity running the process by its user
        /// SID string, so it shares GetADItemFromSID's SID cache and error reporting.
        /// </summary>
        public static ADItem ADItemForCurrentUser(out string error)
        {
            return (GetADItemFromSID(System.Security.Principal.WindowsIdentity.GetCurrent().User.ToString(), out error));
        }

        /// <summary>
        /// Read from the directory on each access; nothing is stored.
        /// </summary>
        internal static string ForestName
        {
            get { return (System.DirectoryServices.ActiveDirectory.Forest.GetCurrentForest().Name); }
        }

        /// <summary>
        /// Resolves a domain name through a domain DirectoryContext and returns the name the
        /// directory reports for it.
        /// </summary>
        private static string GetDomainFullName(string friendlyName)
        {
            return (System.DirectoryServices.ActiveDirectory.Domain.GetDomain(new System.DirectoryServices.ActiveDirectory.DirectoryContext(System.DirectoryServices.ActiveDirectory.DirectoryContextType.Domain, friendlyName)).Name);
        }

        /// <summary>
        /// Derives an item's DNS domain from the DC= components of its DN. Items without a DN are
        /// first looked up by SID in the global catalog, and the first match's ADsPath is parsed
        /// instead. Returns an empty string when nothing matches or when any step throws.
        /// </summary>
        public static string GetDomainNameForADItem(ADItem item)
        {
            try
            {
                if (string.IsNullOrEmpty(item.DistinguishedName))
                {
                    using (DirectorySearcher globalCatalogSearcher = System.DirectoryServices.ActiveDirectory.Forest.GetCurrentForest().FindGlobalCatalog().GetDirectorySearcher())
                    {
                        globalCatalogSearcher.PageSize = 100;
                        globalCatalogSearcher.SearchScope = System.DirectoryServices.SearchScope.Subtree;
                        globalCatalogSearcher.Filter = string.Format("(&(objectSid={0}))", item.SID);

                        using (SearchResultCollection results = globalCatalogSearcher.FindAll())
                        {
                            foreach (SearchResult result in results)
                            {
                                using (System.DirectoryServices.DirectoryEntry de = result.GetDirectoryEntry())
                                {
                                    // The ADsPath has a server prefix before the DN, but
                                    // getDomainStrFromDN reads only the ",DC=" parts, so the
                                    // prefix does not matter. Only the first result is used.
                                    return (getDomainStrFromDN(de.Path));
                                }
                            }
                        }
                    }
                }
                else
                {
                    return (getDomainStrFromDN(item.DistinguishedName));
                }
            }
            catch (Exception)
            {
            }
            return (string.Empty);
        }

        /// <summary>
        /// Searches the global catalog for users and/or groups and converts each hit into an
        /// ADItem. With useFilterAsIs the caller's filter is applied unchanged and the type flags
        /// play no part. Otherwise the text is escaped, matched against cn or displayName,
        /// restricted by type, and computers are excluded. Passing false for both flags still
        /// searches groups, because only usersWanted is tested first. Failures are logged through
        /// D.E and reported in error, and the items gathered before the failure are returned.
        /// </summary>
        public static List<ADItem> GetUsersAndOrGroupsInDomain(bool usersWanted, bool groupsWanted, 
                                                                string filter, bool useFilterAsIs, UpdateProgress updateTotalOrNULL, bool convertDuplicateGroupsToWellknownSID, out string error)
        {
            List<ADItem> users = new List<ADItem>();
            error = null;
            try
            {
                using (DirectorySearcher globalCatalogSearcher = System.DirectoryServices.ActiveDirectory.Forest.GetCurrentForest().FindGlobalCatalog().GetDirectorySearcher())
                {
                    // Paging is what lets FindAll return more entries than the server's per-query
                    // size limit.
                    globalCatalogSearcher.PageSize = 100; 
                    // Only cn is requested, but every hit is rebound with GetDirectoryEntry below,
                    // so the other properties are read from that entry rather than from the search
                    // result.
                    globalCatalogSearcher.PropertiesToLoad.Add("cn");

                    string usersOrGroupsFilter = "";

                    if (usersWanted)
                    {
                        if (groupsWanted)
                        {
                            usersOrGroupsFilter = "(|(objectclass=user)(objectclass=group))";
                        }
                        else
                        {
                            usersOrGroupsFilter = "(objectclass=user)";
                        }
                    }
                    else
                    {
                        usersOrGroupsFilter = "(objectClass=group)";
                    }

                    if (useFilterAsIs == true)
                    {
                        globalCatalogSearcher.Filter = filter;
                    }
                    else
                    {
                        // The escaping leaves "*" alone, so wildcards added by GetWildFilter still
                        // work, while brackets and backslashes in the text cannot change the
                        // filter's structure.
                        string safeFilter = EscapeLdapFilterValue(filter);
                        globalCatalogSearcher.Filter = "(&" + usersOrGroupsFilter + "(|(cn=" + safeFilter + ")(displayname=" + safeFilter + "))(!objectcategory=computer))";
                    }

                    using (SearchResultCollection results = globalCatalogSearcher.FindAll())
                    {
                        if (results != null)
                        {
                            foreach (SearchResult result in results)
                            {
                                using (System.DirectoryServices.DirectoryEntry de = result.GetDirectoryEntry())
                                {
                                    ADItem newItem = GetADItemFromDirectoryEntry(de);

                                    bool itemAlreadyAdded = false;

                                    // A group whose SID matches an item already collected is not
                                    // added again; the earlier item is flagged IsWellKnown
                                    // instead. The scan is linear, so each group hit costs one
                                    // pass over the list so far.
                                    if (convertDuplicateGroupsToWellknownSID == true)
                                    {
                                        if (ADItem.ADType.Group == newItem.Type)
                                        {
                                            foreach (ADItem currentItem in users)
                                            {
                                                if (currentItem.SID == newItem.SID)
                                                {
                                                    currentItem.IsWellKnown = true;
                                                    itemAlreadyAdded = true;
                                                    break;
                                                }
                                            }
                                        }
                                    }

                                    if (false == itemAlreadyAdded)
                                    {
                                        users.Add(newItem);
                                    }

                                    // The callback sees the count after this hit; false ends the
                                    // search with the partial list. A null callback never stops
                                    // it.
                                    if ((updateTotalOrNULL != null) && (false == updateTotalOrNULL(users.Count)))
                                    {
                                        return users;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                D.E(e.Message);
                error = e.Message;
            }
            return (users);
        }

        /// <summary>
        /// Escapes the LDAP filter special characters backslash, "(", ")" and NUL as \5c, \28, \29
        /// and \00. Backslash is replaced first so the backslashes added by the later replacements
        /// are not escaped a second time; for example "a(b" becomes "a\28b". Null or empty input is
        /// returned as is.
        /// </summary>
        private static string EscapeLdapFilterValue(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return (value);
            }
            return (value.Replace("\\", "\\5c").Replace("(", "\\28").Replace(")", "\\29").Replace("\0", "\\00"));
        }

        /// <summary>
        /// Builds an ADItem from a bound entry, or returns null when the entry has no cn or the
        /// conversion throws. The DN is the cache key, so an entry already seen returns the same
        /// cached object and nothing else is read.
        /// </summary>
        public static ADItem GetADItemFromDirectoryEntry(System.DirectoryServices.DirectoryEntry de)
        {
            string nameStr;
            string upnStr;

            nameStr = de.Properties["cn"].Value as string;
            if (nameStr != null)
            {
                string dnStr = de.Properties["distinguishedName"].Value as string;

                ADItem cachedItem = ADCache.GetCachedObject(dnStr) as ADItem;
                if (null != cachedItem)
                {
                    return (cachedItem);
                }

                // The UPN falls back to the cn when the entry has no userPrincipalName.
                upnStr = stringOrAlternateString(de.Properties["userPrincipalName"].Value, nameStr);

                ADItem.ADType type;
                List<string> groupsOfWhichMember = null;

                // Schema classes other than user and group map to ADType.Any.
                switch (de.SchemaClassName.ToLower())
                {
                    case "user": type = ADItem.ADType.User; break;
                    case "group":
                        type = ADItem.ADType.Group;
                        break;
                    default: type = ADItem.ADType.Any; break;
                }


                // The SID is converted inside the try: if objectSid is missing, the array is null,
                // the length access throws, and the method returns null without caching anything.
                byte[] SIDByteArray = de.Properties["objectSid"].Value as byte[];


                try
                {
                    string SIDStr = null;
                    IntPtr ptrSid = Marshal.AllocHGlobal(SIDByteArray.Length);
                    Marshal.Copy(SIDByteArray, 0, ptrSid, SIDByteArray.Length);
                    ConvertSidToStringSid(ptrSid, ref SIDStr);

                    // The group list is passed as null, so membership is not read here. The domain
                    // is derived from the DN's DC= parts.
                    cachedItem = new ADItem(nameStr,
                                            upnStr,
                                            getDomainStrFromDN(dnStr),
                                            SIDStr,
                                            de.Properties["msExchAddressBookPolicyLink"].Value as string,
                                            dnStr,
                                            type,
                                            groupsOfWhichMember);

                    Marshal.FreeHGlobal(ptrSid);

                    // The item is stored only after a successful build, so entries that failed are
                    // read again on the next call.
                    ADCache.PutCachedObject(dnStr, cachedItem);

                    return cachedItem;
                }
                catch
                {
                }
            }

            return null;
        }

        /// <summary>
        /// Returns value when it is a string and alternateValue otherwise, which covers both a
        /// missing property (null) and a non-string value.
        /// </summary>
        private static string stringOrAlternateString(object value, string alternateValue)
        {
            string result = value as string;
            if (null == result) { return alternateValue; }
            return result;
        }

        /// <summary>
        /// Rebuilds the DNS domain from a DN by peeling DC= components off the end. For
        /// "CN=Bob,OU=Staff,DC=corp,DC=example,DC=com" the passes give ".com", ".example.com" and
        /// ".corp.example.com", each cutting the DN at its last ",DC=". order is the length of
        /// ",DC=", so the Substring skips the marker, and order - 3 is 1, so the final Substring
        /// drops the leading dot to give "corp.example.com". A DN with no ",DC=" leaves retVal
        /// empty, and Substring(1) on it throws.
        /// </summary>
        private static string getDomainStrFromDN(string dnStr)
        {
            string retVal = string.Empty;
            int order = 4;
            while (true)
            {
                int posOfLastInstanceOfDC = dnStr.LastIndexOf(",DC=");
                if (-1 == posOfLastInstanceOfDC)
                {
                    break;
                }
                retVal = "." + dnStr.Substring(posOfLastInstanceOfDC + order) + retVal;
                dnStr = dnStr.Remove(posOfLastInstanceOfDC);
            }
            return (retVal.Substring(order - 3));
        }

        /// <summary>
        /// Returns the cn-based name of the object at the DN, or null when GetADItemFromDN yields
        /// no item.
        /// </summary>
        public static string GetNameFromDN(string distinguishedName)
        {
            ADItem item = GetADItemFromDN(distinguishedName);
            if(null != item)
            {
                return (item.Name);
            }
            return(null);
        }

        /// <summary>
        /// Builds an LDAP path for a DN, bound to the PDC role owner of the forest domain the DN
        /// belongs to. Each domain name is put in DC= form, so "corp.example.com" becomes
        /// "DC=corp,DC=example,DC=com", and compared with the DN text from its first "DC=" onward.
        /// With no match the path has no server, and binding uses the default domain. A DN without
        /// "DC=" makes Substring(-1) throw.
        /// </summary>
        public static string GetFQLDAPPath(string distinguishedName)
        {
            foreach (System.DirectoryServices.ActiveDirectory.Domain domainLoopObj in System.DirectoryServices.ActiveDirectory.Forest.GetCurrentForest().Domains)
            {                
                string domainName = domainLoopObj.Name;

                domainName = "DC=" + domainName.Replace(".", ",DC=");

                int dcIndex = distinguishedName.IndexOf("DC=");

                string distinguishedNameEnd = distinguishedName.Substring(dcIndex);

                // String equality is ordinal and case-sensitive, so a DN written with "dc=" or
                // with different casing falls through to the serverless path.
                if (distinguishedNameEnd == domainName)
                {
                    // PdcRoleOwner looks up that domain's PDC emulator, which costs one lookup per
                    // matching call.
                    string pdcName = domainLoopObj.PdcRoleOwner.Name;
                    return ("LDAP://" + pdcName + "/" + distinguishedName);
                }
            }
            // default to our current domain
            return ("LDAP://" + distinguishedName);        
        }

        /// <summary>
        /// Binds the DN through GetFQLDAPPath and converts the entry, so a DN already cached
        /// returns its ADItem without a fresh read. DirectoryEntry binds lazily, so a bad DN throws
        /// from the first property read in GetADItemFromDirectoryEntry, which is outside its try,
        /// and the exception reaches the caller.
        /// </summary>
        public static ADItem GetADItemFromDN(string distinguishedName)
        {
            using (System.DirectoryServices.DirectoryEntry de = new System.DirectoryServices.DirectoryEntry(GetFQLDAPPath(distinguishedName)))
            {
                return (GetADItemFromDirectoryEntry(de));
            }
        }

        /// <summary>
        /// Finds the user or group whose SID string is sid, checking the cache first and then
        /// searching the global catalog by binary SID. A null or empty sid, an unparsable SID
        /// string or no hit gives null; search errors come back in error.
        /// </summary>
        public static ADItem GetADItemFromSID(string sid, out string error)
        {
            error = null;

            if (false == string.IsNullOrEmpty(sid))
            {
                IntPtr ptrSid;

                ADItem cachedObj = ADCache.GetCachedObject(sid) as ADItem;
                if (null != cachedObj)
                {
                    return (cachedObj);
                }

                ptrSid = new System.IntPtr(0);

                // The string form is converted to binary so it can be matched as escaped bytes;
                // ByteArrayToString writes each byte as \xx, so bytes 01 05 become "\01\05".
                if (ConvertStringSidToSid(sid, out ptrSid))
                {
                    int lenSID = GetLengthSid(ptrSid);
                    byte[] bArrSID = new byte[lenSID];

                    Marshal.Copy(ptrSid, bArrSID, 0, lenSID);
                    Marshal.FreeHGlobal(ptrSid);

                    // The filter is used as is, so no user/group restriction applies;
                    // convertDuplicateGroupsToWellknownSID folds repeated group hits into the
                    // first one.
                    List<ADItem> items = ADCoreProvider.GetUsersAndOrGroupsInDomain(true, true, "(objectSid=" +
                                                                                    ByteArrayToString(bArrSID) + ")", true, null, true, out error);
                    if (items.Count >= 1)
                    {
                        ADItem retVal = items[0];
                        // When more than one object shares the SID, the first item is returned and
                        // marked as well known.
                        if (items.Count > 1)
                        {
                            retVal.IsWellKnown = true;
                        }

                        // Only found items are cached, under the SID string, so a miss is searched
                        // again on the next call.
                        ADCache.PutCachedObject(sid, retVal);

                        return (retVal);
                    }
                }
            }
            return (null);
        }

        /// <summary>
        /// Lists the current forest's domains by name; the FQDN and forest FQDN values are left
        /// empty.
        /// </summary>
        public static List<ADDomain> GetForestMembers()
        {
            System.DirectoryServices.ActiveDirectory.Forest forest = System.DirectoryServices.ActiveDirectory.Forest.GetCurrentForest(); 
            List<ADDomain> result = new List<ADDomain>();

            foreach (System.DirectoryServices.ActiveDirectory.Domain domain in forest.Domains)
            {
                result.Add(new ADDomain(domain.Name, "", ""));
            }
            
            return (result);
        }

        /// <summary>
        /// Finds the single mailbox or archive whose GUID is mailboxGuid. The GUID bytes are
        /// escaped into a filter that matches either GUID attribute. One entry can yield both a
        /// mailbox item and an archive item, so only items whose own Guid equals the one requested
        /// are counted. Exactly one such item is returned; none or several give null.
        /// </summary>
        public static MailboxItem GetMailboxFromDomain(Guid mailboxGuid, out string error)
        {
            MailboxItem result = null;
            string byteString = ByteArrayToString(mailboxGuid.ToByteArray());

            List<MailboxItem> mailboxes = GetMailboxesInDomain("(|(msExchMailboxGuid=" + byteString + ")" +
                                                               "(msExchArchiveGUID=" + byteString + "))", true, null, out error);

            if (mailboxes.Count > 0)
            {
                int guidFoundCount = 0;
                foreach (MailboxItem item in mailboxes)
                {
                    if (item.Guid == mailboxGuid)
                    {
                        if (0 == guidFoundCount)
                        {
                            result = item;
                        }
                        guidFoundCount++;
                    }
                }
                if (1 != guidFoundCount)
                {
                    result = null;
                }
            }
            return (result);
        }

        /// <summary>
        /// Searches the global catalog for mail-enabled person accounts and turns each into up to
        /// two MailboxItems: one named by cn and read from msExchMailboxGuid, and one named by
        /// msExchArchiveName and read from msExchArchiveGUID. A caller filter used as is replaces
        /// the whole default filter. Errors are returned in error together with the list gathered
        /// so far.
        /// </summary>
        public static List<MailboxItem> GetMailboxesInDomain(string filter, bool useFilterAsIs, UpdateProgress updateProgressOrNULL, out string error)
        {
            List<MailboxItem> mailboxes = new List<MailboxItem>();
            error = null;

            try
            {
                using (DirectorySearcher globalCatalogSearcher = System.DirectoryServices.ActiveDirectory.Forest.GetCurrentForest().FindGlobalCatalog().GetDirectorySearcher())
                {
                    globalCatalogSearcher.PageSize = 100;
                    globalCatalogSearcher.PropertiesToLoad.Add("cn");

                    if (true == useFilterAsIs)
                    {
                        globalCatalogSearcher.Filter = filter;
                    }
                    else
                    {
                        string safeFilter = EscapeLdapFilterValue(filter);
                        globalCatalogSearcher.Filter = "(&(objectclass=user)" +
                                                        "(objectcategory=person)" +
                                                        "(|(mailnickname=" + safeFilter + ")" +
                                                           "(cn=" + safeFilter + ")" +
                                                           "(displayname=" + safeFilter + "))" +
                                                        "(|(msExchMailboxGuid=*)" +
                                                          "(msExchArchiveGUID=*)))";
                    }
                    
                    using (SearchResultCollection results = globalCatalogSearcher.FindAll())
                    {
                        if (results != null)
                        {
                            foreach (SearchResult result in results)
                            {
                                using (System.DirectoryServices.DirectoryEntry de = result.GetDirectoryEntry())
                                {
                                    string mailboxNameStr = de.Properties["cn"].Value as string;
                                    string archiveNameStr = de.Properties["msExchArchiveName"].Value as string;

                                    if (null != mailboxNameStr)
                                    {
                                        bool continueProcessing;
                                        UpdateMailboxItemList(mailboxNameStr, "msExchMailboxGuid",  de, updateProgressOrNULL, ref mailboxes, out continueProcessing);
                                        if (false == continueProcessing)
                                        {
                                            return (mailboxes);
                                        }
                                    }
                                    // This check does not depend on the cn check above, so an
                                    // archive item is still added when cn is absent.
                                    if (null != archiveNameStr)
                                    {
                                        bool continueProcessing;
                                        UpdateMailboxItemList(archiveNameStr, "msExchArchiveGUID", de, updateProgressOrNULL, ref mailboxes, out continueProcessing);
                                        if (false == continueProcessing)
                                        {
                                            // A stop while adding an archive returns the partial
                                            // list.
                                            return (mailboxes);
                                        }
                                    }
                               }
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
            return (mailboxes);
        }

        /// <summary>
        /// Adds one MailboxItem from the GUID attribute named by adGuidPropertyName. An entry
        /// without that attribute adds nothing and leaves continueProcessing true.
        /// </summary>
        private static void UpdateMailboxItemList(string mailboxName, string adGuidPropertyName, System.DirectoryServices.DirectoryEntry de, UpdateProgress updateProgressOrNULL,
                                                        ref List<MailboxItem> results, out bool continueProcessing)
        {
            continueProcessing = true;
                  
            byte[] gdBArr = de.Properties[adGuidPropertyName].Value as byte[];
            if (null != gdBArr)
            {
                string sSID = null;
                // SidBytesToString reads objectSid itself; sSID only seeds the ref argument.
                sSID = SidBytesToString(de, sSID);

                // The recipient type defaults to 1 when the entry has no
                // msExchRecipientTypeDetails.
                ulong recipientType = 1;
                object recipientTypeAsObj = de.Properties["msExchRecipientTypeDetails"].Value;
                if (null != recipientTypeAsObj)
                {
                    ActiveDs.IADsLargeInteger largeInt = (ActiveDs.IADsLargeInteger)recipientTypeAsObj;
                    // The 64-bit value is rebuilt from its two 32-bit halves: HighPart 1 and
                    // LowPart 2 give 4294967298.
                    recipientType =  ((ulong) largeInt.LowPart) + (((ulong) largeInt.HighPart) << 32);
                }

                results.Add(new MailboxItem(mailboxName, new Guid(gdBArr), de.Properties["distinguishedName"].Value as string, sSID, de.Properties["userPrincipalName"].Value as string,
                                            recipientType));

                // Progress is reported for each added item, so one entry can trigger the callback
                // twice.
                if ((updateProgressOrNULL != null) && (false == updateProgressOrNULL(results.Count)))
                {
                    continueProcessing = false;
                    return;
                }
            }
        }

        /// <summary>
        /// Converts the entry's objectSid bytes to a SID string through an unmanaged copy; an entry
        /// without objectSid throws on the null array.
        /// </summary>
        private static string SidBytesToString(System.DirectoryServices.DirectoryEntry de, string sSID)
        {
            byte[] bArr = de.Properties["objectSid"].Value as byte[];
            IntPtr ptrSid = Marshal.AllocHGlobal(bArr.Length);
            Marshal.Copy(bArr, 0, ptrSid, bArr.Length);
            ConvertSidToStringSid(ptrSid, ref sSID);
            Marshal.FreeHGlobal(ptrSid);
            return sSID;
        }

        /// <summary>
        /// Returns the names of the address book mailbox policies found in the global catalog and
        /// caches them for later calls. Each entry's Name has the form "CN=...", so Substring(3)
        /// strips the three-character prefix. Search failures are swallowed, and the list built so
        /// far, possibly empty, is still cached, so later calls return it without searching again.
        /// </summary>
        public static List<string> GetListOfAddressBookPolicies()
        {
            List<string> result = ADCache.GetCachedObject("GetListOfAddressBookPolicies.addressBookPolicies") as List<string>;

            if (null != result)
            {
                return (result);
            }

            result = new List<string>();
            using (DirectorySearcher globalCatalogSearcher = System.DirectoryServices.ActiveDirectory.Forest.GetCurrentForest().FindGlobalCatalog().GetDirectorySearcher())
            {
                globalCatalogSearcher.Filter = "(objectClass=msExchAddressBookMailboxPolicy)";

                try
                {
                    using (SearchResultCollection results = globalCatalogSearcher.FindAll())
                    {
                        if (results != null)
                        {
                            foreach (SearchResult result2 in results)
                            {
                                using (System.DirectoryServices.DirectoryEntry de = result2.GetDirectoryEntry())
                                {
                                    result.Add(de.Name.Substring(3));
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            ADCache.PutCachedObject("GetListOfAddressBookPolicies.addressBookPolicies", result);

            return (result);
        }


        /// <summary>
        /// True only when the GAL has a query and its member SID list holds the item's SID; an
        /// empty query or any exception gives false.
        /// </summary>
        public static bool LookForADItemInQuery(ADGALObject galInfo, ADItem adItem)
        {
            if (string.IsNullOrEmpty(galInfo.Query))
            {
                return (false);
            }

            try
            {
                return (galInfo.ContainsADItem(adItem.SID));
            }
            catch (Exception)
            {
            }
            return (false);
        }

        /// <summary>
        /// Lists the names of the policies whose GAL contains the mailbox with this GUID. The chain
        /// is: policy list, then the mailbox by GUID, then the ADItem from the mailbox DN, then a
        /// SID membership test for each policy. A missing mailbox or item gives an empty list. The
        /// policy list is checked first, so no mailbox search runs when there are no policies.
        /// </summary>
        public static List<string> GetABPListForMailboxItem(Guid guid)
        {
            List<string> result = new List<string>();

            List<ABPInfo> abpList = GetAddressBookPolicyInfoList();

            if (0 == abpList.Count)
            {
                return (result);
            }

            string error;
            MailboxItem mailboxItem = GetMailboxFromDomain(guid, out error);
            if (null != mailboxItem)
            {
                ADItem adItem = GetADItemFromDN(mailboxItem.DistinguishedName);
                if (null != adItem)
                {
                    foreach (ABPInfo abpInfo in abpList)
                    {
                        if (true == LookForADItemInQuery(abpInfo.GALObject, adItem))
                        {
                            result.Add(abpInfo.Name);
                        }
                    }
                }
            }
            return (result);
        }

        /// <summary>
        /// Joins names with ", ", so ["A", "B"] gives "A, B". The separator is added only once
        /// result is non-empty, so leading empty names leave no stray comma.
        /// </summary>
        public static string ABPListToString (List<string> abpNameList)
        {
            string result = string.Empty;

            foreach (string currAbpName in abpNameList)
            {
                if (false == string.IsNullOrEmpty(result))
                {
                    result += ", ";
                }
                result += currAbpName;

            }
            return (result);
        }

        /// <summary>
        /// Runs the same per-policy membership test as GetABPListForMailboxItem, but for an ADItem
        /// already in hand.
        /// </summary>
        public static List<string> GetABPListForUserOrGroup(ADItem userOrGroup)
        {
            List<string> result = new List<string>();

            List<ABPInfo> abpList = GetAddressBookPolicyInfoList();

            if (0 == abpList.Count)
            {
                return (result);
            }

            foreach (ABPInfo abpInfo in abpList)
            {
                if (true == LookForADItemInQuery(abpInfo.GALObject, userOrGroup))
                {
                    result.Add(abpInfo.Name);
                }
            }
            return (result);
        }


        /// <summary>
        /// To be called only in demand circumstances because this is the list of address
        /// book policies for the Exchange Server
        /// </summary>
        public static List<ABPInfo> GetAddressBookPolicyInfoList()
        {
            // Cached under its own key, separately from the name list in
            // GetListOfAddressBookPolicies.
            List<ABPInfo> result = ADCache.GetCachedObject("GetAddressBookPolicyInfoList") as List<ABPInfo>;

            if(null != result)
            {
                return (result);
            }
            
            result = new List<ABPInfo>();
            // The policies live in the configuration partition, so the search is rooted at the
            // configurationNamingContext read from rootDSE rather than at the global catalog.
            System.DirectoryServices.DirectoryEntry rootDSE = new System.DirectoryServices.DirectoryEntry("LDAP://rootDSE");
            string configurationNamingContext =  rootDSE.Properties["configurationNamingContext"].Value.ToString();
            using (DirectorySearcher globalCatalogSearcher = new DirectorySearcher(new System.DirectoryServices.DirectoryEntry("LDAP://" + configurationNamingContext)))
            {
                globalCatalogSearcher.Filter = "(objectClass=msExchAddressBookMailboxPolicy)";

                try
                {
                    using (SearchResultCollection results = globalCatalogSearcher.FindAll())
                    {
                        if (results != null)
                        {
                            foreach (SearchResult result2 in results)
                            {
                                using (System.DirectoryServices.DirectoryEntry de = result2.GetDirectoryEntry())
                                {
                                    string globalAddressListDNStr = de.Properties["msExchGlobalAddressListLink"].Value as string;

                                    if (false == string.IsNullOrEmpty(globalAddressListDNStr))
                                    {
                                        // Creating the ADGALObject binds the GAL entry and reads
                                        // its search base and query; its member list is fetched
                                        // later, on the first ContainsADItem call.
                                        ADGALObject gal = new ADGALObject("LDAP://" + globalAddressListDNStr);
                                        if (null != gal)
                                        {
                                            // de.Name is passed here without stripping, unlike in
                                            // GetListOfAddressBookPolicies, which cuts the first
                                            // three characters.
                                            result.Add(new ABPInfo(de.Name, gal));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
            }

            // As with the name list, a failed search still caches the partial result.
            ADCache.PutCachedObject("GetAddressBookPolicyInfoList", result);

            return (result);
        }

        /// <summary>
        /// Returns the names of organizational units that carry msExchConfigurationUnitBL, with the
        /// "OU=" prefix cut by Substring(3). The result is not cached, and a search error returns
        /// the partial list.
        /// </summary>
        public static List<string> GetListOfOrganisations()
        {
            List<string> result = new List<string>();
            using (DirectorySearcher globalCatalogSearcher = System.DirectoryServices.ActiveDirectory.Forest.GetCurrentForest().FindGlobalCatalog().GetDirectorySearcher())
            {
                globalCatalogSearcher.Filter = "(&(objectClass=organizationalUnit)(msExchConfigurationUnitBL=*))";
                
                try
                {
                    using (SearchResultCollection results = globalCatalogSearcher.FindAll())
                    {
                        if (results != null)
                        {
                            foreach (SearchResult result2 in results)
                            {
                                using (System.DirectoryServices.DirectoryEntry de = result2.GetDirectoryEntry())
                                {
                                    result.Add(de.Name.Substring(3));
                                }
                            }
                        }
                    }
                }
                catch
                {
                }
            }
            return (result);
        }

        /// <summary>
        /// Starts from the Windows user domain name and uses the forest name instead whenever the
        /// forest has at least one domain.
        /// </summary>
        public static string ForestOrDomainName
        {
            get
            {
                // try forest first
                string result = Environment.UserDomainName;
                if (ADCoreProvider.GetForestMembers().Count > 0)
                {
                    result = System.DirectoryServices.ActiveDirectory.Forest.GetCurrentForest().Name;
                }
        
                return (result);
            }
        }

        /// <summary>
        /// Reads the UPN and the address book policy link of the DN's object through its PDC-bound
        /// path. Absent attributes come back as null; any exception is logged through D.E, and both
        /// outputs become empty strings.
        /// </summary>
        internal static string GetUPNAndABPLink(string distinguishedName, out string abpLink)
        {
            try
            {
                string fqLdapPath = GetFQLDAPPath(distinguishedName);
                using (System.DirectoryServices.DirectoryEntry de = new System.DirectoryServices.DirectoryEntry(fqLdapPath))
                {
                    abpLink = de.Properties["msExchAddressBookPolicyLink"].Value as string;
                    return (de.Properties["userPrincipalName"].Value as string);
                }
            }
            catch (Exception e)
            {
                D.E(e.Message);
            }
            abpLink = string.Empty;
            return (string.Empty);
        }

        public static string GetCurrentDomain()
        {
            return (System.DirectoryServices.ActiveDirectory.Domain.GetCurrentDomain().ToString());
        }

        /// <summary>
        /// Gives the current domain in DC= form through DomainToDCPath.
        /// </summary>
        public static string GetCurrentDomainAsDCPath()
        {
            return (DomainToDCPath(GetCurrentDomain()));
        }

        /// <summary>
        /// Builds a DC= path from a dotted domain name: each field fetched by
        /// GetIndexedFieldFromString with '.' gets a "DC=" prefix, and the fields are joined with
        /// commas. The loop ends when the fetch returns null, and an empty result means no field
        /// was found.
        /// </summary>
        public static string DomainToDCPath(string domainName)
        {
            string fieldEndPos = "";
            int fieldNum = 0;
            while (true)
            {
                string Result = StringOperations.GetIndexedFieldFromString(domainName, fieldNum, '.');
                fieldNum++;
                if (null == Result)
                {
                    break;
                }
                if ("" != fieldEndPos)
                {
                    fieldEndPos += ",";
                } 
                fieldEndPos += "DC=" + Result;
            }
            return (fieldEndPos);
        }

        /// <summary>
        /// Returns the first component's value of a DN whose next component is a CN, so
        /// "CN=Alice,CN=Users,DC=corp" gives "Alice". The first three characters are dropped
        /// without being checked. A DN with no ",CN" after the first component makes Substring(0,
        /// -1) throw, and null or empty input gives an empty string.
        /// </summary>
        internal static string GetNameOfADObject(string distinguishedName)
        {
            if (string.IsNullOrEmpty(distinguishedName))
            {
                return (string.Empty);
            }

            string dnStr = distinguishedName.Substring(3);

            int firstEndPos = dnStr.IndexOf(",CN");
            return (dnStr.Substring(0, firstEndPos));
        }

        /// <summary>
        /// This function may take considerable time to run and should not be called on the UI thread
        /// Do not call if you dont have to... write an SID specific function in its place
        /// </summary>
        public static List<string> GetGroupSIDsForADItem(ADItem adItem)
        {
            List<string> ret = new List<string>();

            // The lookup runs only for DNs that have a DC= part; any other DN gets the empty list.
            if (adItem.DistinguishedName.IndexOf(",DC") != -1)
            {
                System.DirectoryServices.DirectoryEntry de = new System.DirectoryServices.DirectoryEntry(adItem.LDAPPath);
                // tokenGroups is a constructed attribute that the directory computes on request,
                // so it must be loaded explicitly with RefreshCache before it can be read. It
                // holds the SIDs of the groups in the object's token, nested groups included.
                de.RefreshCache(new string[] { "tokenGroups" });

                foreach (byte[] sidBlob in de.Properties["tokenGroups"])
                {
                    string sidString = "";
                    IntPtr ptrSid = Marshal.AllocHGlobal(sidBlob.Length);
                    Marshal.Copy(sidBlob, 0, ptrSid, sidBlob.Length);
                    ConvertSidToStringSid(ptrSid, ref sidString);
                    Marshal.FreeHGlobal(ptrSid);
 
                    ret.Add(sidString);
                }

                de.Close();
            }

            return ret;
        }


        /// <summary>
        /// Copies list1 and, for each item of list2, removes the first item that == matches, so
        /// only one occurrence is removed per list2 entry: [a, a, b] minus [a] gives [a, b]. list1
        /// itself is not changed.
        /// </summary>
        public static List<ADItem> ItemsFromList1ExcludingThoseInList2(List<ADItem> list1, List<ADItem> list2)
        {
            List<ADItem> result = new List<ADItem>(list1);
            foreach (ADItem item in list2)
            {
                ADItem match = result.Find(new Predicate<ADItem>(
                    delegate(ADItem item2) 
                    {
                        return (item == item2);
                    }));

                if (null != match)
                {
                    result.Remove(match);
                }
            }

            return (result);
        }

        /// <summary>
        /// Appends the source items that have no == match in targetList. Matches are checked only
        /// against the original target, so duplicates within sourceList are all appended: target
        /// [a] with source [b, b] gives [a, b, b].
        /// </summary>
        public static void AddUsersAndGroupsToListWithoutDuplication(List<ADItem> targetList, List<ADItem> sourceList)
        {
            List<ADItem> list = new List<ADItem>();
            foreach (ADItem adItem in sourceList)
            {
                if (-1 == targetList.FindIndex(new Predicate<ADItem>(
                    delegate(ADItem targetItem)
                    {
                        return (adItem == targetItem);
                    })))
                {
                    list.Add(adItem);
                }
            }
            targetList.AddRange(list);
        }

        /// <summary>
        /// Writes bytes as LDAP binary filter escapes, a backslash and two lowercase hex digits per
        /// byte; it is used for both SIDs and GUIDs.
        /// </summary>
        private static string ByteArrayToString(byte[] SID)
        {
            StringBuilder strBuff = new StringBuilder(SID.Length * 2);
            foreach (byte sidByte in SID)
            {
                strBuff.Append('\\');
                strBuff.AppendFormat("{0:x2}", sidByte);
            }
            return (strBuff.ToString());
        }

        /// <summary>
        /// Extracts the tenant OU from a DN that sits under the hosted organizations container by
        /// returning the text between the first ",OU=" and that container's marker.
        /// CN=Bob,OU=Tenant1 followed by the marker gives "Tenant1", while
        /// CN=Bob,OU=Sales,OU=Tenant1 before it gives "Sales,OU=Tenant1". With no marker, or with
        /// the marker as the first OU, the result is an empty string.
        /// </summary>
        internal static string GetOrganisationFromDN(string distinguishedName)
        {
            string possibleExchangeMatchStr = ",OU=Microsoft Exchange Hosted Organizations,";
            int posOfExchangeMachOrZero = distinguishedName.IndexOf(possibleExchangeMatchStr);
            if (-1 == posOfExchangeMachOrZero)
            {
                return ("");
            }

            int posOfPossibleOrg = distinguishedName.IndexOf(",OU=");
            if (posOfPossibleOrg == posOfExchangeMachOrZero)
            {
                return ("");
            }

            return (distinguishedName.Substring(posOfPossibleOrg + 4, posOfExchangeMachOrZero - posOfPossibleOrg - 4));
        }

        /// <summary>
        /// Binds the DN through a serverless LDAP path, not GetFQLDAPPath, and returns the object's
        /// SID string. Returns null when binding, a missing objectSid or the conversion throws.
        /// </summary>
        internal static string GetSIDFromDistinguishedName(string str)
        {
            try
            {
                using (System.DirectoryServices.DirectoryEntry de = new System.DirectoryServices.DirectoryEntry("LDAP://" + str))
                {
                    string sSID = null;
                    byte[] bArr = de.Properties["objectSid"].Value as byte[];
                    IntPtr ptrSid = Marshal.AllocHGlobal(bArr.Length);
                    Marshal.Copy(bArr, 0, ptrSid, bArr.Length);
                    ConvertSidToStringSid(ptrSid, ref sSID);
                    Marshal.FreeHGlobal(ptrSid);
                    return (sSID);
                }
            }
            catch (Exception)
            {
            }
            return (null);
        }
    }
}
