using System.Collections;
using System.Linq;
using Valnenix.PCConfig;
using Xunit;

namespace Valnenix.Tests.PCConfig
{
    public class PCConfigTests
    {
        [Fact]
        public void ShippedDROfficesLoad_OfficesKeyedByCountryAndTheCountryList()
        {
            // Reads DROffices.dat beside the assembly through 008 with the embedded schema.
            Hashtable offices = PCConfigWrapper.GetDrOffices();
            Assert.NotNull(offices);
            Assert.Equal(3, offices.Count);
            Assert.Equal("Germany", ((DROfficesOffice)offices["Germany"]).Country);

            DROfficesCountry[] countries = PCConfigWrapper.GetCountries();
            Assert.Equal("United States", countries.Single(c => c.Country == "Canada").CountryOffice);
            // Every country points at an office that exists.
            Assert.All(countries, c => Assert.True(offices.ContainsKey(c.CountryOffice)));
        }
    }
}
