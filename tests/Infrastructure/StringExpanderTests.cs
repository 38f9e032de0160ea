using Valnenix.Config.ConfigLoader.Types;
using Valnenix.PowerControls.PCSQLBrandConfig;
using Xunit;

namespace Valnenix.Tests.Infrastructure
{
    // StringExpander holds one provider for the whole process: tests that call Init join this
    // collection so that they do not run at the same time.
    [Collection("StringExpander")]
    public class StringExpanderTests
    {
        [Fact]
        public void TokensExpandToBrandValuesAndUnknownOnesStayAsWritten()
        {
            // As the SQL program starts: the expander takes the brand's token provider.
            StringExpander.Init(BrandResourceWrapper.BrandSpecific.TokenProvider);
            string productName = BrandResourceWrapper.BrandSpecific.TextProvider.Texts.ProductName;

            Assert.Equal("About " + productName + ".", StringExpander.ExpandTokenisedString("About %ProductName%."));
            Assert.Equal(productName + "/" + productName, "%ProductName%/%ProductName%".ExpandTokenisedString());

            // A name the brand does not hold, and percent signs that frame no name, are kept.
            Assert.Equal("%NoSuchToken% %ProductName", StringExpander.ExpandTokenisedString("%NoSuchToken% %ProductName"));
            Assert.Equal("50% done, 20% left", StringExpander.ExpandTokenisedString("50% done, 20% left"));
        }
    }
}
