/*
 * Checks small value types used by the search code: mapping a build number to a server version,
 * sorting and lookup in search results, splitting search text into word groups, and validating
 * geolocation text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.SharePoint;
using Valnenix.PowerControls.Types.SharePoint.Search_classes;
using Valnenix.PowerControls.Types.SharePoint.SPDeployment;
using Valnenix.PowerControls.Types.SQL;
using Valnenix.PowerControls.Types.Enumerations;
using Xunit;

namespace Valnenix.Tests.Types
{
    public class SharePointTypesTests
    {
        [Fact]
        public void BuildNumbersNameTheSharePointVersion()
        {
            // Major version 15 gives 2013. Under major 16 the build number decides: 4351 gives
            // 2016, 10337 gives 2019 and 14326 gives Subscription Edition. A null version gives
            // Unknown.
            var resolver = new VersionResolver();
            Assert.Equal(SharePointVersion.SharePoint2013, resolver.GetSPVersionForBuild(new Version(15, 0, 4420, 1017)));
            Assert.Equal(SharePointVersion.SharePoint2016, resolver.GetSPVersionForBuild(new Version(16, 0, 4351, 1000)));
            Assert.Equal(SharePointVersion.SharePoint2019, resolver.GetSPVersionForBuild(new Version(16, 0, 10337, 12109)));
            Assert.Equal(SharePointVersion.SharePointSubscriptionEdition, resolver.GetSPVersionForBuild(new Version(16, 0, 14326, 20450)));
            Assert.Equal(SharePointVersion.Unknown, resolver.GetSPVersionForBuild(null));
        }

        [Fact]
        public void SearchResultsSortBySpecialColumnsStably()
        {
            // The delegate tells the results which column names are special: "Source" maps to the
            // source number, "Title" to the title, and any other name to none.
            var results = new SharePointSearchResults(name => name == "Source" ? SearchItemInfo.SearchResultsSpecialColumnID.SourceNo
                                                             : name == "Title" ? SearchItemInfo.SearchResultsSpecialColumnID.Title
                                                             : SearchItemInfo.SearchResultsSpecialColumnID.NotAnIDColumn, "Title");
            // Builds an item whose title is the file name, for example c:\x\b gives "b", with the
            // given source number.
            Func<string, int, SearchItemInfo> item = (name, source) =>
                new SearchItemInfo(new PowerControlsFile("c:\\x\\" + name), source);
            results.Items.AddRange(new[] { item("b", 2), item("A", 1), item("c", 2), item("d", 1) });

            // Sources 1 then 2, with ties kept in insertion order (A before d, b before c), which
            // shows the sort is stable.
            results.Sort("Source", SortOrder.Ascending);
            Assert.Equal(new[] { "A", "d", "b", "c" }, Enumerable.Range(0, results.Count).Select(i => results.GetItem(i).Title));

            results.Sort("Title", SortOrder.Descending);
            Assert.Equal(new[] { "d", "c", "b", "A" }, results.Items.Select(i => i.Title));

            var both = new SharePointSearchCriteriaAndResults(new SearchCriteria(), results);
            // GetItemInfo finds an item by its file path and returns null when none matches.
            Assert.Equal(2, both.GetItemInfo(new PowerControlsFile("c:\\x\\b")).SourceNumber);
            Assert.Null(both.GetItemInfo(new PowerControlsFile("c:\\x\\zz")));
        }

        [Fact]
        public void SearchTextSplitsIntoWordGroups()
        {
            // Commas and semicolons split groups, spaces split words, and quotes keep "annual
            // report" as one word. The third group, "draft draft", yields one word, so a repeated
            // word inside a group collapses.
            var groups = SearchWordGroup.GetWordGroupsFromString("budget 2024, \"annual report\" draft;draft draft", true);
            Assert.Equal(3, groups.Count);
            Assert.Equal(new[] { "budget", "2024" }, groups[0].Words.Select(w => w.TheWord));
            Assert.Equal(new[] { "annual report", "draft" }, groups[1].Words.Select(w => w.TheWord));
            Assert.Equal(new[] { "draft" }, groups[2].Words.Select(w => w.TheWord));
            // Text made only of separators gives no groups.
            Assert.Empty(SearchWordGroup.GetWordGroupsFromString(" ,; ", false));
        }

        [Fact]
        public void GeolocationsMustBeLatitudeCommaLongitude()
        {
            // Latitude comes first, then longitude. 91 is outside the latitude range, and a
            // semicolon is not an accepted separator.
            Assert.True(Geolocation.Validate("47.64, -122.13"));
            Assert.False(Geolocation.Validate("91,0"));
            Assert.False(Geolocation.Validate("10;20"));
            // The search form passes its hidden, empty geolocation box through the same check.
            Assert.True(Geolocation.Validate(""));
        }
    }
}
