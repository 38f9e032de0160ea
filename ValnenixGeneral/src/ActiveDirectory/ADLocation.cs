/*
 * Holds a location kind and a name, both fixed at construction with no setters. ADItem.Location
 * fills the name with an organisation, a domain, a policy list string or the item's own name.
 */
using System;

namespace Valnenix.General.ActiveDirectory
{
    public class ADLocation
    {
        public enum LocationType { Location_Organisation, Location_Domain, Location_Forest, Location_External, Location_WellKnownSID, Location_Any, Location_AddressBookPolicy }

        LocationType myLocationType;
        string myLocationName;

        public ADLocation(LocationType locationType, string locationName)
        {
            myLocationType = locationType;
            myLocationName = locationName;
        }

        public string Name
        {
            get { return myLocationName; }
        }

        public LocationType Type
        {
            get { return myLocationType; }
        }
    }
}
