/*
 * Checks that token lists built from an object's properties pair each property name with its
 * value, and that the two-type form keeps only the properties of the requested value type.
 */
using System.Linq;
using Valnenix.Config.ConfigTokens;
using Xunit;

namespace Valnenix.Tests.Config
{
    public class TokensTests
    {
        public class Sample
        {
            public string ProductName { get; set; }
            public string Company { get; set; }
        }

        [Fact]
        public void TokenListResolvesNamesToValues()
        {
            // Each string property becomes one token named after the property, which lets the list
            // convert straight into a name-to-value map.
            var tokens = new Tokens<Sample>(new Sample { ProductName = "Power", Company = "Acme" }).GetTokens();
            var map = tokens.ToDictionary(t => t.TokenName, t => t.TokenValue);
            Assert.Equal("Power", map["ProductName"]);
            Assert.Equal("Acme", map["Company"]);
        }

        public class Mixed
        {
            public bool Enabled { get; set; }
            public string Label { get; set; }
            public double Percentage { get; set; }
        }

        [Fact]
        public void TypedTokenListTakesOnlyPropertiesOfItsValueType()
        {
            var mixed = new Mixed { Enabled = true, Label = "x", Percentage = 12.5 };
            var flags = new Tokens<Mixed, bool>(mixed).GetTokens();
            // Only the bool property qualifies; the string and double properties are skipped.
            Assert.Equal(new[] { "Enabled" }, flags.Select(t => t.TokenName));
            Assert.True(flags[0].TokenValue);
            Assert.Equal(12.5, new Tokens<Mixed, double>(mixed).GetTokens().Single().TokenValue);

            // A null string still yields its pair, holding null.
            var texts = new Tokens<Sample>(new Sample { ProductName = "Power" }).GetTokens();
            // Company was never set, so its token is still present but holds null.
            Assert.Null(texts.Single(t => t.TokenName == "Company").TokenValue);
        }
    }
}
