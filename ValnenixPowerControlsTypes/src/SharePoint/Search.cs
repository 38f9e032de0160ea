/*
 * Defines what a SharePoint search works with: its criteria, the list of results it fills, and
 * helpers that split search text into word groups and check a geolocation string. An
 * ISearchProvider holds a scope of SearchItemInfo entries. Its Search method receives the
 * criteria, a SharePointSearchResults, a result count passed by reference, a progress callback and
 * the async operation info. SharePointSearchResults keeps its items in a public list and sorts
 * that list in place. A caller-supplied delegate decides whether a column name means a special
 * column or an item field. SharePointSearchCriteriaAndResults pairs criteria with their results
 * and finds the result entry for a given object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Valnenix.Controls;
using Valnenix.PowerControls.Types.SharePoint.Search_classes;

namespace Valnenix.PowerControls.Types
{
    /// <summary>
    /// What a search looks for (the SharePoint criteria derive from it).
    /// </summary>
    public class SearchCriteria
    {
    }

    /// <summary>
    /// An object in a search scope or a search result, with the number of the source it is in.
    /// </summary>
    public class SearchItemInfo
    {
        /// <summary>
        /// The result columns that are not item fields.
        /// </summary>
        public enum SearchResultsSpecialColumnID
        {
            /// <summary>
            /// The column mapping returns this for any column that is not special, and Sort then
            /// compares the item's field values for that column.
            /// </summary>
            NotAnIDColumn,
            ItemPath,
            SourceNo,
            Title
        }

        /// <summary>
        /// The object may be null; DisplayPath and Title then return empty strings instead of
        /// throwing.
        /// </summary>
        public SearchItemInfo(IPowerControlsObject powerControlsObject, int sourceNumber)
        {
            PowerControlsObject = powerControlsObject;
            SourceNumber = sourceNumber;
        }

        public IPowerControlsObject PowerControlsObject { get; private set; }
        public int SourceNumber { get; private set; }
        /// <summary>
        /// Falls back to an empty string when there is no object, so sorting by path or title
        /// compares empty text rather than null.
        /// </summary>
        public string DisplayPath { get { return PowerControlsObject != null ? PowerControlsObject.DisplayPath : string.Empty; } }
        public string Title { get { return PowerControlsObject != null ? PowerControlsObject.DisplayName : string.Empty; } }
    }

    /// <summary>
    /// The items a search found.
    /// </summary>
    public interface ISearchResults
    {
        int Count { get; }
        SearchItemInfo GetItem(int index);
        void Sort(string columnName, SortOrder order);
    }

    /// <summary>
    /// Called while a search runs; returning false stops it.
    /// </summary>
    public delegate bool SearchProgressDelegate(short progress, int itemsSearchedSoFar, int itemsFoundSoFar, object asyncOperationInfo);

    /// <summary>
    /// Searches the objects of its scope. Implemented by the program's search engine.
    /// </summary>
    public interface ISearchProvider
    {
        /// <summary>
        /// The objects the provider searches, each tagged with the number of the source it belongs
        /// to.
        /// </summary>
        List<SearchItemInfo> Scope { get; set; }
        void Search(SearchCriteria criteria, SharePointSearchResults results, ref int resultCount,
                    SearchProgressDelegate progress, AsyncOperationInfo asyncOperationInfo);
        IEnumerable<string> GetContentTypesForSearching();
    }
}

namespace Valnenix.PowerControls.Types.SharePoint.Search_classes
{
    /// <summary>
    /// Which fields a search looks in.
    /// </summary>
    public enum FieldsToSearch
    {
        PropertiesOnly,
        PropertiesAndContentSingle,
        PropertiesAndContentMultiple
    }

    /// <summary>
    /// Gives where a search keeps its temporary files.
    /// </summary>
    public interface ISearchTempPathProvider
    {
        string GetSearchTempPath();
    }

    /// <summary>
    /// The criteria of a SharePoint search.
    /// </summary>
    public class SharePointSearchCriteria : SearchCriteria
    {
        /// <summary>
        /// Stores each value exactly as given; nothing is validated, trimmed or copied here.
        /// </summary>
        public SharePointSearchCriteria(string searchForWordsText, string excludeWordsText, bool includeSubFolders,
                                        string createdByText, string modifiedByText, string itemTypeText,
                                        FieldsToSearch searchIn, DateTime? createdOnOrAfter, DateTime? createdOnOrBefore,
                                        DateTime? modifiedOnOrAfter, DateTime? modifiedOnOrBefore, string geolocationString,
                                        object scopeInformation, bool searchInResults, ISearchTempPathProvider tempPathProvider)
        {
            SearchForWordsText = searchForWordsText;
            ExcludeWordsText = excludeWordsText;
            SearchInResults = searchInResults;
            CreatedByText = createdByText;
            ModifiedByText = modifiedByText;
            ItemTypeText = itemTypeText;
            SearchIn = searchIn;
            CreatedOnOrAfter = createdOnOrAfter;
            CreatedOnOrBefore = createdOnOrBefore;
            ModifiedOnOrAfter = modifiedOnOrAfter;
            ModifiedOnOrBefore = modifiedOnOrBefore;
            GeolocationString = geolocationString;
            ScopeInformation = scopeInformation;
            IncludeSubFolders = includeSubFolders;
            TempPathProvider = tempPathProvider;
        }

        public string SearchForWordsText { get; private set; }
        public string ExcludeWordsText { get; private set; }
        public bool SearchInResults { get; private set; }
        public string CreatedByText { get; private set; }
        public string ModifiedByText { get; private set; }
        public string ItemTypeText { get; private set; }
        public FieldsToSearch SearchIn { get; private set; }
        /// <summary>
        /// Returns the same stored value as SearchIn; the two names read one field.
        /// </summary>
        public FieldsToSearch SearchInFields { get { return SearchIn; } }
        public DateTime? CreatedOnOrAfter { get; private set; }
        public DateTime? CreatedOnOrBefore { get; private set; }
        public DateTime? ModifiedOnOrAfter { get; private set; }
        public DateTime? ModifiedOnOrBefore { get; private set; }
        public string GeolocationString { get; private set; }
        public object ScopeInformation { get; private set; }
        public bool IncludeSubFolders { get; private set; }
        public ISearchTempPathProvider TempPathProvider { get; private set; }
    }

    /// <summary>
    /// The results of a SharePoint search. Sorting by a special column (path, source number,
    /// title) orders by that value; any other column orders by the item's field value.
    /// </summary>
    public class SharePointSearchResults : ISearchResults
    {
        /// <summary>
        /// Maps a column name to SourceNo, ItemPath or Title, or to NotAnIDColumn when the column
        /// is an item field.
        /// </summary>
        public delegate SearchItemInfo.SearchResultsSpecialColumnID GetSpecialColumnIDDelegate(string columnName);

        /// <summary>
        /// May be null; Sort then treats every column name as an item field.
        /// </summary>
        private readonly GetSpecialColumnIDDelegate getSpecialColumnID;

        public SharePointSearchResults(GetSpecialColumnIDDelegate getSpecialColumnID, string titleColumn)
        {
            this.getSpecialColumnID = getSpecialColumnID;
            TitleColumn = titleColumn;
            // Starts empty; callers add to the public list directly, and Sort reorders that same
            // list in place.
            Items = new List<SearchItemInfo>();
        }

        public string TitleColumn { get; private set; }
        public List<SearchItemInfo> Items { get; private set; }
        public int Count { get { return Items.Count; } }

        public SearchItemInfo GetItem(int index)
        {
            // Plain list indexing, so an index outside 0..Count-1 throws
            // ArgumentOutOfRangeException.
            return Items[index];
        }

        public void Sort(string columnName, SortOrder order)
        {
            // SortOrder.None leaves the current order untouched and never calls the column
            // mapping.
            if (order == SortOrder.None)
            {
                return;
            }
            var column = getSpecialColumnID != null ? getSpecialColumnID(columnName) : SearchItemInfo.SearchResultsSpecialColumnID.NotAnIDColumn;
            Comparison<SearchItemInfo> compare;
            switch (column)
            {
                case SearchItemInfo.SearchResultsSpecialColumnID.SourceNo:
                    compare = (a, b) => a.SourceNumber.CompareTo(b.SourceNumber);
                    break;
                case SearchItemInfo.SearchResultsSpecialColumnID.ItemPath:
                    // Path and title compare by current culture ignoring case, so 'alpha' and
                    // 'Alpha' tie and fall through to the index tiebreak.
                    compare = (a, b) => string.Compare(a.DisplayPath, b.DisplayPath, StringComparison.CurrentCultureIgnoreCase);
                    break;
                case SearchItemInfo.SearchResultsSpecialColumnID.Title:
                    compare = (a, b) => string.Compare(a.Title, b.Title, StringComparison.CurrentCultureIgnoreCase);
                    break;
                default:
                    // Field values are looked up again on every comparison and are not cached.
                    compare = (a, b) => CompareValues(FieldValue(a, columnName), FieldValue(b, columnName));
                    break;
            }
            // Equal values keep their order.
            var indexed = Items.Select((item, index) => Tuple.Create(item, index)).ToList();
            // List.Sort is not a stable sort, so each item carries its original position, and a
            // tie on the column value is settled by comparing those positions.
            indexed.Sort((x, y) =>
            {
                int c = compare(x.Item1, y.Item1);
                if (order == SortOrder.Descending)
                {
                    // Only the value comparison is negated, not the index tiebreak, so ties keep
                    // their original order even when descending. Example: A(2), B(1), C(2) sorted
                    // descending by source number gives A, C, B.
                    c = -c;
                }
                return c != 0 ? c : x.Item2.CompareTo(y.Item2);
            });
            // Clears and refills the existing list instead of replacing it, so anyone holding the
            // Items reference sees the new order.
            var sorted = indexed.Select(x => x.Item1).ToList();
            Items.Clear();
            Items.AddRange(sorted);
        }

        private static object FieldValue(SearchItemInfo info, string columnName)
        {
            object value = null;
            // Only ISharePointItem objects have field values; a null object, any other object, or
            // a field the item does not report gives null.
            var item = info.PowerControlsObject as Valnenix.PowerControls.Types.SharePoint.ISharePointItem;
            return item != null && item.GetFieldValueFromItemData(columnName, out value) ? value : null;
        }

        private static int CompareValues(object a, object b)
        {
            // Null and DBNull count as equal to each other and sort before any real value in
            // ascending order.
            if (a == null || a is DBNull)
            {
                return b == null || b is DBNull ? 0 : -1;
            }
            if (b == null || b is DBNull)
            {
                return 1;
            }
            // Values of the same IComparable type use their own ordering, so numbers and dates
            // sort by value and 10 comes after 9.
            if (a.GetType() == b.GetType() && a is IComparable)
            {
                return ((IComparable)a).CompareTo(b);
            }
            // Mixed or non-comparable types compare as current-culture text ignoring case.
            // Example: int 10 against string "9" compares "10" with "9", so 10 sorts first.
            return string.Compare(Convert.ToString(a, CultureInfo.CurrentCulture), Convert.ToString(b, CultureInfo.CurrentCulture),
                                  StringComparison.CurrentCultureIgnoreCase);
        }
    }

    /// <summary>
    /// A search's criteria with its results.
    /// </summary>
    public class SharePointSearchCriteriaAndResults
    {
        public SharePointSearchCriteriaAndResults(SearchCriteria criteria, SharePointSearchResults searchResults)
        {
            Criteria = criteria;
            SearchResults = searchResults;
        }

        public SearchCriteria Criteria { get; private set; }
        public SharePointSearchResults SearchResults { get; private set; }

        /// <summary>
        /// The result entry of an item (the same object, see SharePointSearcher.PCObjectsAreTheSame); null when the item is not a result.
        /// </summary>
        public SearchItemInfo GetItemInfo(IPowerControlsObject item)
        {
            // Returns null for a null item or when no results are attached.
            if (item == null || SearchResults == null)
            {
                return null;
            }
            // Scans linearly with PCObjectsAreTheSame; if several entries match, the first one in
            // the current order is returned.
            return SearchResults.Items.FirstOrDefault(info => SharePointSearcher.PCObjectsAreTheSame(info.PowerControlsObject, item));
        }
    }

    /// <summary>
    /// A search scope as it was stored with a search.
    /// </summary>
    public class StoredScopeInformation
    {
        public StoredScopeInformation(object scopeInformation, List<SearchItemInfo> searchItems)
        {
            ScopeInformation = scopeInformation;
            // Copies the list but not its entries, so later adds or removes on the passed list
            // leave the stored scope unchanged; null becomes an empty list.
            SearchItems = searchItems != null ? new List<SearchItemInfo>(searchItems) : new List<SearchItemInfo>();
        }

        public object ScopeInformation { get; private set; }
        public List<SearchItemInfo> SearchItems { get; private set; }
    }

    /// <summary>
    /// One word (or quoted phrase) of a word group.
    /// </summary>
    public class SearchWordGroupMember
    {
        public SearchWordGroupMember(string word)
        {
            TheWord = word;
        }

        public string TheWord { get; private set; }
    }

    /// <summary>
    /// Words that belong together in a search text. Groups are separated by commas or semicolons;
    /// within a group the words are separated by blanks, and a quoted phrase is one word.
    /// </summary>
    public class SearchWordGroup
    {
        public SearchWordGroup()
        {
            Words = new List<SearchWordGroupMember>();
        }

        public List<SearchWordGroupMember> Words { get; private set; }

        /// <summary>
        /// Null or empty text gives an empty list. Example: 'a b, "c d";a a' with removeDuplicates
        /// gives three groups: [a, b], [c d] and [a].
        /// </summary>
        public static List<SearchWordGroup> GetWordGroupsFromString(string text, bool removeDuplicates)
        {
            var groups = new List<SearchWordGroup>();
            if (string.IsNullOrEmpty(text))
            {
                return groups;
            }

            var group = new SearchWordGroup();
            var word = new System.Text.StringBuilder();
            bool inQuotes = false;

            // Trims and clears the buffer. The word is added unless it is empty or, with
            // removeDuplicates, already present in the current group. The duplicate check is per
            // group and case-sensitive.
            Action endWord = () =>
            {
                string w = word.ToString().Trim();
                word.Length = 0;
                if (w.Length > 0 && !(removeDuplicates && group.Words.Any(m => m.TheWord == w)))
                {
                    group.Words.Add(new SearchWordGroupMember(w));
                }
            };
            // Drops a group left empty, as ',,' produces, and always starts a fresh group
            // afterwards.
            Action endGroup = () =>
            {
                endWord();
                if (group.Words.Count > 0)
                {
                    groups.Add(group);
                }
                group = new SearchWordGroup();
            };

            foreach (char c in text)
            {
                if (c == '"')
                {
                    // A closing quote ends the word at once, so '"ab"cd' yields ab and cd. An
                    // opening quote does not end the word, so 'x"y z"' yields the single word 'xy
                    // z'.
                    inQuotes = !inQuotes;
                    if (!inQuotes)
                    {
                        endWord();
                    }
                }
                else if (!inQuotes && (c == ',' || c == ';'))
                {
                    // Commas and semicolons inside quotes stay part of the phrase and do not split
                    // groups.
                    endGroup();
                }
                else if (!inQuotes && char.IsWhiteSpace(c))
                {
                    endWord();
                }
                else
                {
                    word.Append(c);
                }
            }
            // Closes the last word and group. With an unclosed quote, everything after it becomes
            // the final word, blanks and separators included.
            endGroup();
            return groups;
        }
    }

    /// <summary>
    /// Checks a geolocation search text: "latitude,longitude" in decimal degrees, or empty (no
    /// location searched for).
    /// </summary>
    public static class Geolocation
    {
        public static bool Validate(string text)
        {
            // Blank text means no location is searched for, so it counts as valid.
            if (string.IsNullOrWhiteSpace(text))
            {
                return true;
            }
            // Exactly one comma is allowed, and numbers are parsed in the invariant culture with a
            // period as decimal separator. Example: '47.6, -122.3' is valid, but '47,6,-122,3'
            // gives four parts and fails.
            string[] parts = text.Split(',');
            double latitude, longitude;
            // Both ranges include their ends; NaN and infinities parse but fail the range checks.
            return parts.Length == 2 &&
                   double.TryParse(parts[0].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out latitude) &&
                   double.TryParse(parts[1].Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out longitude) &&
                   latitude >= -90 && latitude <= 90 && longitude >= -180 && longitude <= 180;
        }
    }
}
