/*
 * Checks Expander on %NAME% tokens after Init: a known brand token is replaced by its brand text,
 * while an unknown token comes back unchanged and null comes back as null.
 */
using Valnenix.BrandConfig.BrandResourceWrapper;
using Valnenix.CLM.Tokeniser;
using Xunit;

namespace Valnenix.Tests.Tokeniser
{
    public class ExpanderTests
    {
        [Fact]
        public void ExpandTokenisedString_FillsTheBrandTextsFromCLMdat()
        {
            Expander.Init();
            string texts = BrandSpecific.Texts.IDS_BRAND_CURRENTBRAND;

            Assert.Equal("Brand " + texts + ".", Expander.ExpandTokenisedString("Brand %IDS_BRAND_CURRENTBRAND%."));
            string root = Expander.ExpandTokenisedString(TokenisedStrings.STR_REGISTRY_BRAND_ROOT_PATH);
            Assert.DoesNotContain("%", root);
            // The expanded registry root path has no token left and ends with a backslash followed
            // by the current brand text.
            Assert.EndsWith(@"\" + texts, root);
        }

        [Fact]
        public void ExpandTokenisedString_LeavesAnUnknownTokenAsWritten()
        {
            Expander.Init();
            Assert.Equal("a %NO_SUCH_TOKEN% b", Expander.ExpandTokenisedString("a %NO_SUCH_TOKEN% b"));
            Assert.Null(Expander.ExpandTokenisedString(null));
        }
    }
}
