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
            var tokens = new Tokens<Sample>(new Sample { ProductName = "Power", Company = "Acme" }).GetTokens();
            var map = tokens.ToDictionary(t => t.TokenName, t => t.TokenValue);
            Assert.Equal("Power", map["ProductName"]);
            Assert.Equal("Acme", map["Company"]);
        }
    }
}
