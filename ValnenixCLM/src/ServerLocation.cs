using System.Collections.Generic;

namespace Valnenix.CLM
{
    /// <summary>
    /// Region of the online license service a customer is served from.
    /// </summary>
    public enum ServerLocation
    {
        NorthAmerica,
        Europe,
        AsiaPacific
    }

    /// <summary>
    /// A region as offered to the user; the list order is what the saved location index means.
    /// </summary>
    public class LocationDetail
    {
        private LocationDetail(ServerLocation location, string name)
        {
            Location = location;
            Name = name;
        }

        public ServerLocation Location { get; private set; }

        public string Name { get; private set; }

        public override string ToString()
        {
            return Name;
        }

        public static List<LocationDetail> GetPossibleLocations()
        {
            return new List<LocationDetail>
            {
                new LocationDetail(ServerLocation.NorthAmerica, "North America"),
                new LocationDetail(ServerLocation.Europe, "Europe"),
                new LocationDetail(ServerLocation.AsiaPacific, "Asia Pacific")
            };
        }
    }
}
