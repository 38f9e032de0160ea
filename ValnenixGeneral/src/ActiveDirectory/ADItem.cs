/*
 * Models a directory user, group or wildcard "Any" entry and fetches most of its details lazily
 * through ADCoreProvider, caching each answer in a field so later reads skip the lookup. The UPN
 * and the address book policy link come back from one shared call, and the policy name, domain,
 * organisation and group SIDs are each fetched on first use. Location picks one kind of place for
 * the item by a fixed order of precedence. WriteXML and ReadXML store the item as attributes on an
 * element that the caller positions. Equality treats an Any item as matching every item and
 * otherwise compares SIDs.
 */
using System;
using System.Collections.Generic;

namespace Valnenix.General.ActiveDirectory
{
    public class ADItem
    {
        /// <summary>
        /// Any works as a wildcard: it equals every item under == and gives a Location_Any
        /// location.
        /// </summary>
        public enum ADType { Any, User, Group }
      
        bool myIsWellKnown;
        /// <summary>
        /// Holds the provider's string form of the address book policy list; it stays null when the
        /// provider returns an empty list.
        /// </summary>
        string myABPList;
        string myName;
        string myUPN;
        ADType myType;
        string myDomainName;
        string myDistinguishedName;
        string myAddressBookPolicyLink;
        string myABPName;
        string mySID;
        /// <summary>
        /// Null until GroupSIDs or IsAMemberOf loads it, except in the wildcard constructor, which
        /// sets an empty list.
        /// </summary>
        List<string> myGroupSIDs;
        string myOrganisationName;

        /// <summary>
        /// Every field that GetABPList might read is assigned before it runs, because it passes
        /// this to the provider; the group SIDs and policy name are left null for lazy lookup.
        /// </summary>
        public ADItem(string name, string UPN, string domainName, string sSID, string addressBookPolicyLink, string distinguishedName, ADType type, List<string> groups)
        {
            myUPN = UPN;
            mySID = sSID;
            myName = name;
            myType = type;
            myDomainName = domainName;
            myAddressBookPolicyLink = addressBookPolicyLink;
            myOrganisationName = null;
            myDistinguishedName = distinguishedName;
            myIsWellKnown = false;
            GetABPList();
        }
        /// <summary>
        /// An empty list leaves myABPList as it was, so Location then falls through to the
        /// organisation and domain checks.
        /// </summary>
        private void GetABPList()
        {            
            List<string> abpList = ADCoreProvider.GetABPListForUserOrGroup(this);
            if (abpList.Count != 0)
            {
                myABPList = ADCoreProvider.ABPListToString(abpList);
            }
        }

        /// <summary>
        /// Makes no provider calls; the empty group list lets IsAMemberOf return false without a
        /// lookup, while DomainName would still query the provider.
        /// </summary>
        public ADItem(string anyName)
        {
            mySID = "";
            myUPN = null;
            myAddressBookPolicyLink = null;
            myABPName = null;
            myName = anyName;
            myType = ADType.Any;
            myGroupSIDs = new List<string>();
            myDistinguishedName = "";
        }
        /// <summary>
        /// Leaves every field at its default; ReadXML can fill them afterwards.
        /// </summary>
        public ADItem()
        {
        }

        /// <summary>
        /// A null link first triggers the combined lookup, which also overwrites myUPN, and then
        /// the link is resolved to a name; a null name is not cached, so the next read asks again.
        /// </summary>
        public string AssignedABP
        {
            get
            {
                if (myABPName == null)
                {
                    if (myAddressBookPolicyLink == null)
                    {
                        getUPNAndABPPolicyLink();
                    }
                    myABPName = ADCoreProvider.GetNameOfADObject(myAddressBookPolicyLink);
                }
                return myABPName;
            }
        }

        public string SID
        {
            get { return mySID; }
        }

        public string LDAPPath
        {
            // Rebuilt from the distinguished name on every read; it is not cached.
            get
            {
                return ADCoreProvider.GetFQLDAPPath(myDistinguishedName);
            }
            
        }

        public string UserPrincipalName
        {
            // Only users query the directory, and an empty or null answer falls back to the stored
            // name; groups and Any items use the name directly, and the result is cached.
            get
            {
                if (myUPN == null)
                {                                        
                    if (ADType.User == myType)
                    {
                        getUPNAndABPPolicyLink();
                        if (string.IsNullOrEmpty(myUPN))
                        {
                            myUPN = myName;
                        }
                    }
                    else
                    {
                        myUPN = myName;
                    }
                }
                return myUPN;
}
        }

        /// <summary>
        /// The out argument writes straight into myAddressBookPolicyLink, so this call refreshes
        /// both the UPN and the link.
        /// </summary>
        private void getUPNAndABPPolicyLink()
        {
            myUPN = ADCoreProvider.GetUPNAndABPLink(myDistinguishedName, out myAddressBookPolicyLink);
        }

        /// <summary>
        /// Returns the principal name, which may trigger a directory lookup, while DisplayName
        /// returns the stored name unchanged.
        /// </summary>
        public string Name
        {
            get { return UserPrincipalName; }
        }

        public string DisplayName
        {
            get { return myName; }
        }

        public ADType Type
        {
            get { return myType; }
        }

        public ADLocation Location
        {
            // Precedence runs Any, then well-known, then a non-empty policy list, then the
            // organisation taken from the DN, and finally the domain. An empty string cached for a
            // missing DN stops later provider calls, but a null result from the provider is
            // retried on each read.
            get 
            {
                if (ADType.Any == myType)
                {
                    return new ADLocation(ADLocation.LocationType.Location_Any, myName);
                }
                else if (myIsWellKnown)
                {
                    return new ADLocation(ADLocation.LocationType.Location_WellKnownSID, myName);
                }
                else if (!string.IsNullOrEmpty(myABPList))
                {
                    return new ADLocation(ADLocation.LocationType.Location_AddressBookPolicy, myABPList);                                            
                }
                else
                {
                    if (myOrganisationName == null)
                    {
                        if (myDistinguishedName != null)
                        {
                            myOrganisationName = ADCoreProvider.GetOrganisationFromDN(myDistinguishedName);
                        }
                        else
                        {
                            myOrganisationName = "";
                        }
                    }
                    if (!string.IsNullOrEmpty(myOrganisationName))
                    {
                        return new ADLocation(ADLocation.LocationType.Location_Organisation, myOrganisationName);
                    }
                    else if (string.IsNullOrEmpty(DomainName))
                    {
                        return new ADLocation(ADLocation.LocationType.Location_External, DomainName);
                    }
                    else
                    {
                        return new ADLocation(ADLocation.LocationType.Location_Domain, DomainName);
                    }
                }
            }
        }

        public string DomainName
        {
            get 
            {
                if (myDomainName == null)
                {
                    // The provider receives the whole item; a null result is not cached and is
                    // fetched again next time.
                    myDomainName = ADCoreProvider.GetDomainNameForADItem(this);
                }
                return myDomainName;
            }
        }

        /// <summary>
        /// The caller supplies the three labels; "" is returned only for a value outside the three
        /// members.
        /// </summary>
        public string TypeAsString(string user, string group, string any)
        {            
            switch (myType)
            {
                case ADType.User:
                    return user;

                case ADType.Group:
                    return group;

                case ADType.Any:
                    return any;
            }
            return "";
        }

        /// <summary>
        /// Writes attributes only, so the caller must already have opened the element; the UPN,
        /// policy link and policy list are left out while they are null.
        /// </summary>
        public void WriteXML(System.Xml.XmlWriter xmlWriter)
        {
            xmlWriter.WriteAttributeString("ObjectName", myName);
            xmlWriter.WriteAttributeString("ObjectSID", mySID);
            xmlWriter.WriteAttributeString("ObjectType", this.TypeAsString("User", "Group", "Any"));
            xmlWriter.WriteAttributeString("ObjectDN", myDistinguishedName);
            xmlWriter.WriteAttributeString("IsWellKnown", myIsWellKnown.ToString());
            if (myUPN != null)
            {
                xmlWriter.WriteAttributeString("UserPrincipalName", myUPN);
            }
            if (myAddressBookPolicyLink != null)
            {
                xmlWriter.WriteAttributeString("AddressPolicyLink", myAddressBookPolicyLink);
            }
            if (myABPList != null)
            {
                xmlWriter.WriteAttributeString("ABPList", myABPList);
            }
        }

        public bool ReadXML(System.Xml.XmlReader xmlReader)
        {
            // A missing or unknown type returns false before any other field is changed.
            string typeString = xmlReader.GetAttribute("ObjectType");
            if (typeString == null)
            {
                return false;
            }

            switch (typeString)
            {
                case "User":
                    myType = ADType.User;
                    break;

                case "Group":
                    myType = ADType.Group;
                    break;
                    
                case "Any":
                    myType = ADType.Any;
                    break;

                default:
                    return false;
            }

            myName = xmlReader.GetAttribute("ObjectName");
            mySID = xmlReader.GetAttribute("ObjectSID");
            myDistinguishedName = xmlReader.GetAttribute("ObjectDN");
            // Compares against "True", which is what bool.ToString produces in WriteXML.
            myIsWellKnown = xmlReader.GetAttribute("IsWellKnown") == "True";
            

            myUPN = xmlReader.GetAttribute("UserPrincipalName");
            myAddressBookPolicyLink = xmlReader.GetAttribute("AddressPolicyLink");
            myABPList = xmlReader.GetAttribute("ABPList");
            // A missing ABPList attribute makes a provider call, so reading can reach the
            // directory.
            if (myABPList == null)
            {
                GetABPList();
            }
            // True only when both SID and name were present; other attributes may still have been
            // missing and left null.
            return (mySID != null && myName != null);
        }

        public List<string> GroupSIDs
        {
            get
            {
                if (myGroupSIDs == null)
                {
                    myGroupSIDs = ADCoreProvider.GetGroupSIDsForADItem(this);
                }
                return myGroupSIDs;
            }
        }

        /// <summary>
        /// Loads and caches the group SIDs on first use, then does an exact, case-sensitive match
        /// of each one against the other item's SID.
        /// </summary>
        public bool IsAMemberOf(ADItem adItem)
        {
            if (myGroupSIDs == null)
            {
                myGroupSIDs = ADCoreProvider.GetGroupSIDsForADItem(this);
            }
            foreach (string sid in myGroupSIDs)
            {
                if (sid == adItem.SID)
                {
                    return true;
                }
            }
            return false;
        }
        
        public override bool Equals(object obj)
        {
            // Delegates to the == operator, so the wildcard rule for Any applies here too.
            return this == (ADItem)obj;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static bool operator !=(ADItem lhs, ADItem rhs)
        {
            return !(lhs == rhs);
        }

        /// <summary>
        /// Any on either side returns true, so equality is not transitive: A == Any and Any == B
        /// both hold even when A and B have different SIDs.
        /// </summary>
        public static bool operator ==(ADItem lhs, ADItem rhs)
        {
            bool isEqual;
            // Null operands are settled by the helper, which reports its answer through isEqual.
            if (Utility.operatorEqualsAreNull(lhs, rhs, out isEqual))
            {
                return isEqual;
            }

            if (lhs.Type == ADType.Any)
            {
                return true;
            }

            if (rhs.Type == ADType.Any)
            {
                return true;
            }

            return lhs.SID == rhs.SID;
        }

        public string DistinguishedName
        {
            get { return myDistinguishedName; }
        }

        /// <summary>
        /// Setting this changes Location, since well-known is checked ahead of the policy list.
        /// </summary>
        public bool IsWellKnown
        {
            get { return myIsWellKnown; }
            set { myIsWellKnown = value; }
        }
    }
}
