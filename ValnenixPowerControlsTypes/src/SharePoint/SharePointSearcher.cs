using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Valnenix.ContentExtraction.FileContentExtractor;
using Valnenix.Controls;
using Valnenix.PowerControls.SharePoint.RBS.Framework.RBSPluginSystem;
using Valnenix.PowerControls.Types.SharePoint.Search_classes;

namespace Valnenix.PowerControls.Types.SharePoint
{
    /// <summary>
    /// Searches SharePoint objects: each object of its scope that is an item is tested against the
    /// criteria; each other object (data store, site, list, folder) has its items tested, and with
    /// subfolders included its sites, lists and folders are searched in turn. Search within results
    /// uses one over the items found before. The data stores search their scope through it.
    /// </summary>
    public class SharePointSearcher : ISearchProvider
    {
        /// <summary>The internal names of the fields the criteria test.</summary>
        public const string CreatedField = "Created";
        public const string ModifiedField = "Modified";
        public const string AuthorField = "Author";
        public const string EditorField = "Editor";
        public const string ContentTypeField = "ContentType";

        /// <summary>
        /// Child kinds walked below a container, in this order. Items are not among them because
        /// they come from the container's item walk.
        /// </summary>
        private static readonly PowerControlsObjectTypes[] ContainerChildTypes =
        {
            PowerControlsObjectTypes.Sites, PowerControlsObjectTypes.Lists, PowerControlsObjectTypes.Folders
        };

        public SharePointSearcher(IEnumerable<SearchItemInfo> items)
        {
            // The sequence is copied, so later changes to it leave the scope alone. A null
            // sequence gives an empty scope.
            Scope = items != null ? new List<SearchItemInfo>(items) : new List<SearchItemInfo>();
        }

        public List<SearchItemInfo> Scope { get; set; }

        /// <summary>
        /// Whether two objects are the same object of the same source: the same key (their
        /// store's), the same entry id, and for items the same version.
        /// </summary>
        public static bool PCObjectsAreTheSame(IPowerControlsObject first, IPowerControlsObject second)
        {
            if (first == null || second == null)
            {
                return false;
            }
            // Keys are compared ignoring case. Entry ids use object.Equals, so two null ids count
            // as equal.
            if (!string.Equals(first.Key, second.Key, StringComparison.OrdinalIgnoreCase) || !Equals(first.GetEntryId(), second.GetEntryId()))
            {
                return false;
            }
            var firstItem = first as ISharePointItem;
            var secondItem = second as ISharePointItem;
            // Versions are compared only when both are items, so an item and a non-item with the
            // same key and id count as the same.
            return firstItem == null || secondItem == null || firstItem.UIVersion == secondItem.UIVersion;
        }

        /// <summary>
        /// Adds every item of the scope that meets the criteria to the results and counts it in
        /// <paramref name="resultCount"/>. Stops when the progress callback answers false.
        /// </summary>
        public void Search(SearchCriteria criteria, SharePointSearchResults results, ref int resultCount,
                           SearchProgressDelegate progress, AsyncOperationInfo asyncOperationInfo)
        {
            var sharePointCriteria = criteria as SharePointSearchCriteria;
            if (sharePointCriteria == null)
            {
                throw new ArgumentException("The criteria of a SharePoint search must be SharePointSearchCriteria.", "criteria");
            }
            if (results == null)
            {
                throw new ArgumentNullException("results");
            }

            // The run starts counting from the caller's resultCount, so counts add up over several
            // searches through the same variable.
            var run = new SearchRun(new SearchMatcher(sharePointCriteria), results, resultCount, progress, asyncOperationInfo,
                                    sharePointCriteria.IncludeSubFolders);
            List<SearchItemInfo> scope = Scope ?? new List<SearchItemInfo>();
            for (int i = 0; i < scope.Count && !run.Stopped; i++)
            {
                // This is the share of scope objects finished before this one. For example, the
                // fourth of eight gives 100 * 3 / 8 = 37.
                run.Percent = (short)(100 * i / scope.Count);
                run.Walk(scope[i].PowerControlsObject, scope[i].SourceNumber);
            }
            // A stopped search gets no final 100% report, so the callback's last answer stands.
            if (!run.Stopped)
            {
                run.Percent = 100;
                run.Report();
            }
            // Written back even when stopped, so the caller sees the matches found so far.
            resultCount = run.ResultCount;
        }

        /// <summary>The content types of the items in the scope, each once, in name order.</summary>
        public IEnumerable<string> GetContentTypesForSearching()
        {
            // Names differing only in case are kept once, in the spelling met first.
            var contentTypes = new SortedSet<string>(StringComparer.CurrentCultureIgnoreCase);
            foreach (SearchItemInfo info in Scope ?? new List<SearchItemInfo>())
            {
                foreach (ISharePointItem item in GetItems(info.PowerControlsObject))
                {
                    object value;
                    // Values that are not strings, or are empty, are skipped.
                    if (item.GetFieldValueFromItemData(ContentTypeField, out value) && !string.IsNullOrEmpty(value as string))
                    {
                        contentTypes.Add((string)value);
                    }
                }
            }
            return contentTypes.ToList();
        }

        /// <summary>The items of an object and of everything below it.</summary>
        private static IEnumerable<ISharePointItem> GetItems(IPowerControlsObject pcObject)
        {
            if (pcObject == null)
            {
                yield break;
            }
            var item = pcObject as ISharePointItem;
            if (item != null)
            {
                yield return item;
                yield break;
            }
            foreach (IPowerControlsObject child in GetDirectItems(pcObject))
            {
                var childItem = child as ISharePointItem;
                if (childItem != null)
                {
                    yield return childItem;
                }
            }
            // Unlike the search walk, this always descends into sites, lists and folders, whatever
            // IncludeSubFolders says.
            foreach (PowerControlsObjectTypes types in ContainerChildTypes)
            {
                foreach (IPowerControlsObject child in pcObject.GetChildren(types))
                {
                    foreach (ISharePointItem childItem in GetItems(child))
                    {
                        yield return childItem;
                    }
                }
            }
        }

        /// <summary>The items directly in a container, walked through its item walk.</summary>
        public static List<IPowerControlsObject> GetDirectItems(IPowerControlsObject container)
        {
            // The items are gathered into a list so the item walk is closed before any caller
            // tests an item or descends into a container.
            var items = new List<IPowerControlsObject>();
            try
            {
                IPowerControlsObject item;
                if (container.GetFirstItem(out item, false))
                {
                    do
                    {
                        items.Add(item);
                    } while (container.GetNextItem(out item));
                }
            }
            finally
            {
                // This runs in finally, so the walk is closed even when GetFirstItem or
                // GetNextItem throws.
                container.CloseItemGet();
            }
            return items;
        }

        /// <summary>One search: walks the objects, counts and reports.</summary>
        private class SearchRun
        {
            private readonly SearchMatcher matcher;
            private readonly SharePointSearchResults results;
            private readonly SearchProgressDelegate progress;
            private readonly AsyncOperationInfo asyncOperationInfo;
            private readonly bool includeSubFolders;
            /// <summary>
            /// Matches PCObjectsAreTheSame for items: the key without case, the entry id and the
            /// version.
            /// </summary>
            private readonly HashSet<Tuple<string, object, int>> seen = new HashSet<Tuple<string, object, int>>();
            private int itemsSearched;

            public SearchRun(SearchMatcher matcher, SharePointSearchResults results, int resultCount, SearchProgressDelegate progress,
                             AsyncOperationInfo asyncOperationInfo, bool includeSubFolders)
            {
                this.matcher = matcher;
                this.results = results;
                ResultCount = resultCount;
                this.progress = progress;
                this.asyncOperationInfo = asyncOperationInfo;
                this.includeSubFolders = includeSubFolders;
            }

            public int ResultCount { get; private set; }
            public bool Stopped { get; private set; }
            public short Percent { get; set; }

            public void Walk(IPowerControlsObject pcObject, int sourceNumber)
            {
                if (pcObject == null || Stopped)
                {
                    return;
                }
                var item = pcObject as ISharePointItem;
                if (item != null)
                {
                    Test(item, sourceNumber);
                    return;
                }
                // The container's own items are tested before its sites, lists and folders.
                foreach (IPowerControlsObject child in GetDirectItems(pcObject))
                {
                    Walk(child, sourceNumber);
                    if (Stopped)
                    {
                        return;
                    }
                }
                // Without subfolders only the items directly in each scope object are tested.
                if (!includeSubFolders)
                {
                    return;
                }
                foreach (PowerControlsObjectTypes types in ContainerChildTypes)
                {
                    foreach (IPowerControlsObject child in pcObject.GetChildren(types))
                    {
                        Walk(child, sourceNumber);
                        if (Stopped)
                        {
                            return;
                        }
                    }
                }
            }

            private void Test(ISharePointItem item, int sourceNumber)
            {
                if (asyncOperationInfo != null)
                {
                    asyncOperationInfo.CheckHold();
                }
                // An item reached through two scope objects is tested once.
                if (!seen.Add(Tuple.Create(item.Key.ToLowerInvariant(), (object)item.GetEntryId(), item.UIVersion)))
                {
                    return;
                }
                itemsSearched++;
                if (matcher.Matches(item))
                {
                    results.Items.Add(new SearchItemInfo(item, sourceNumber));
                    ResultCount++;
                }
                // Progress is reported after every tested item, matching or not, so the callback
                // can stop a search inside a container. A duplicate item is skipped without a
                // report.
                Report();
            }

            public void Report()
            {
                // Cancellation is looked at only when there is no callback or the callback answers
                // true.
                if (progress != null && !progress(Percent, itemsSearched, ResultCount, asyncOperationInfo))
                {
                    Stopped = true;
                }
                else if (asyncOperationInfo != null && asyncOperationInfo.Canceled)
                {
                    Stopped = true;
                }
            }
        }

        /// <summary>
        /// Tests items against criteria. Words: groups separated by commas or semicolons are
        /// alternatives, and all the words of a group must be found; "single words" content search
        /// takes each word as an alternative of its own. A word is found in the item's field
        /// values (any case), and with content search in its document's text as well. No excluded
        /// word may be found. Created by / modified by are found in the author / editor; the item
        /// type is one of the comma-separated content types; dates are compared by day.
        /// </summary>
        private class SearchMatcher
        {
            private readonly SharePointSearchCriteria criteria;
            private readonly List<List<string>> wordGroups;
            private readonly List<string> excludeWords;
            private readonly List<string> itemTypes;
            private readonly bool searchContent;

            public SearchMatcher(SharePointSearchCriteria criteria)
            {
                this.criteria = criteria;
                // Every SearchIn value except PropertiesOnly also reads document text.
                searchContent = criteria.SearchIn != FieldsToSearch.PropertiesOnly;
                wordGroups = SearchWordGroup.GetWordGroupsFromString(criteria.SearchForWordsText, true)
                                            .Select(g => g.Words.Select(w => w.TheWord).ToList())
                                            .Where(g => g.Count > 0)
                                            .ToList();
                if (criteria.SearchIn == FieldsToSearch.PropertiesAndContentSingle)
                {
                    // Each word becomes its own group, so any one word is enough. For example,
                    // groups {red, blue} and {green} become {red}, {blue} and {green}.
                    wordGroups = wordGroups.SelectMany(g => g).Select(w => new List<string> { w }).ToList();
                }
                // Exclusions ignore grouping: any excluded word rejects the item.
                excludeWords = SearchWordGroup.GetWordGroupsFromString(criteria.ExcludeWordsText, true)
                                              .SelectMany(g => g.Words).Select(w => w.TheWord).ToList();
                // A group's words are rejoined with one space to form one content type name.
                itemTypes = SearchWordGroup.GetWordGroupsFromString(criteria.ItemTypeText, true)
                                           .Select(g => string.Join(" ", g.Words.Select(w => w.TheWord)))
                                           .Where(s => s.Length > 0)
                                           .ToList();
            }

            public bool Matches(ISharePointItem item)
            {
                // Field tests come first so metadata and documents are read only for items that
                // pass them. An item with no content type fails any type list.
                if (itemTypes.Count > 0 && !itemTypes.Any(t => string.Equals(t, FieldText(item, ContentTypeField), StringComparison.CurrentCultureIgnoreCase)))
                {
                    return false;
                }
                // A blank created-by or modified-by text passes, because Contains accepts a blank
                // word.
                if (!Contains(FieldText(item, AuthorField), criteria.CreatedByText) ||
                    !Contains(FieldText(item, EditorField), criteria.ModifiedByText))
                {
                    return false;
                }
                if (!InRange(FieldDate(item, CreatedField), criteria.CreatedOnOrAfter, criteria.CreatedOnOrBefore) ||
                    !InRange(FieldDate(item, ModifiedField), criteria.ModifiedOnOrAfter, criteria.ModifiedOnOrBefore))
                {
                    return false;
                }
                // With no word or location criteria, neither the metadata nor the document is
                // read.
                if (wordGroups.Count == 0 && excludeWords.Count == 0 && string.IsNullOrWhiteSpace(criteria.GeolocationString))
                {
                    return true;
                }

                string text = PropertiesText(item);
                if (!string.IsNullOrWhiteSpace(criteria.GeolocationString) && !HasLocation(text, criteria.GeolocationString))
                {
                    return false;
                }
                // The document is exported and read only when there are words to test.
                if (searchContent && (wordGroups.Count > 0 || excludeWords.Count > 0))
                {
                    text += Environment.NewLine + DocumentText(item);
                }
                // One excluded word rejects the item even when a group matches.
                if (excludeWords.Any(w => Contains(text, w)))
                {
                    return false;
                }
                return wordGroups.Count == 0 || wordGroups.Any(group => group.All(w => Contains(text, w)));
            }

            private static bool Contains(string text, string word)
            {
                // A null or blank word is found in any text. Other words are trimmed and searched
                // for ignoring case in the current culture.
                return string.IsNullOrWhiteSpace(word) ||
                       (text ?? string.Empty).IndexOf(word.Trim(), StringComparison.CurrentCultureIgnoreCase) >= 0;
            }

            private static string FieldText(ISharePointItem item, string fieldName)
            {
                object value;
                // A missing, null or DBNull value gives an empty string.
                return item.GetFieldValueFromItemData(fieldName, out value) && value != null && !(value is DBNull)
                           ? Convert.ToString(value, CultureInfo.CurrentCulture)
                           : string.Empty;
            }

            private static DateTime? FieldDate(ISharePointItem item, string fieldName)
            {
                object value;
                if (!item.GetFieldValueFromItemData(fieldName, out value) || value == null || value is DBNull)
                {
                    return null;
                }
                // Values that are not DateTime are parsed with the invariant culture and taken as
                // UTC when they name no zone. Text that can't be parsed gives null.
                if (value is DateTime)
                {
                    return (DateTime)value;
                }
                DateTime parsed;
                return DateTime.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture,
                                         DateTimeStyles.AssumeUniversal, out parsed)
                           ? parsed
                           : (DateTime?)null;
            }

            private static bool InRange(DateTime? value, DateTime? onOrAfter, DateTime? onOrBefore)
            {
                if (!onOrAfter.HasValue && !onOrBefore.HasValue)
                {
                    return true;
                }
                // A missing or unparsable date fails any bound, but passes when no bound is set.
                if (!value.HasValue)
                {
                    return false;
                }
                // A UTC value is compared by its local day, and bounds are compared by date only.
                // So an on-or-before bound takes in its whole day, and a value late in the UTC day
                // can fall on the next local day.
                DateTime day = (value.Value.Kind == DateTimeKind.Utc ? value.Value.ToLocalTime() : value.Value).Date;
                return (!onOrAfter.HasValue || day >= onOrAfter.Value.Date) && (!onOrBefore.HasValue || day <= onOrBefore.Value.Date);
            }

            /// <summary>The item's name and field values, one to a line.</summary>
            private static string PropertiesText(ISharePointItem item)
            {
                var text = new StringBuilder();
                // Names and values go one to a line, because HasLocation tests each line on its
                // own.
                text.AppendLine(item.DisplayName).AppendLine(item.LeafName);
                using (DataTable metadata = item.GetMetadataForItem(new Dictionary<string, string>()))
                {
                    foreach (DataRow row in metadata.Rows)
                    {
                        object value = row["value"];
                        if (value != null && !(value is DBNull))
                        {
                            text.AppendLine(Convert.ToString(value, CultureInfo.CurrentCulture));
                        }
                    }
                }
                return text.ToString();
            }

            /// <summary>
            /// A field value holding the location: "latitude,longitude" or a "POINT (longitude
            /// latitude)" value, within a millionth of a degree.
            /// </summary>
            private static bool HasLocation(string text, string location)
            {
                // The criterion must be two comma-separated numbers in invariant format, latitude
                // first. Otherwise Parse or the index throws.
                string[] wanted = location.Split(',');
                double latitude = double.Parse(wanted[0].Trim(), CultureInfo.InvariantCulture);
                double longitude = double.Parse(wanted[1].Trim(), CultureInfo.InvariantCulture);
                foreach (string line in text.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string value = line.Trim();
                    double lat, lon;
                    if (value.StartsWith("POINT", StringComparison.OrdinalIgnoreCase))
                    {
                        // A POINT puts longitude first. For example, "POINT (-122.1 47.6)" gives
                        // longitude -122.1 and latitude 47.6.
                        string[] parts = value.Substring(5).Trim().Trim('(', ')').Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                        if (parts.Length >= 2 && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out lon) &&
                            double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out lat) &&
                            Math.Abs(lat - latitude) < 1e-6 && Math.Abs(lon - longitude) < 1e-6)
                        {
                            return true;
                        }
                    }
                    else if (Geolocation.Validate(value))
                    {
                        string[] parts = value.Split(',');
                        lat = double.Parse(parts[0].Trim(), CultureInfo.InvariantCulture);
                        lon = double.Parse(parts[1].Trim(), CultureInfo.InvariantCulture);
                        if (Math.Abs(lat - latitude) < 1e-6 && Math.Abs(lon - longitude) < 1e-6)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }

            /// <summary>
            /// The text of the item's document, read from a copy written to the search's temporary
            /// folder; empty when the item has no document, its format is not read or its blob
            /// can't be read.
            /// </summary>
            private string DocumentText(ISharePointItem item)
            {
                if (!item.HasStream || !FileContentExtractor.IsSupported(item.LeafName) || criteria.TempPathProvider == null)
                {
                    return string.Empty;
                }
                string folder = criteria.TempPathProvider.GetSearchTempPath();
                Directory.CreateDirectory(folder);
                // A new GUID name per export keeps copies apart. The leaf name's extension is kept
                // on the copy.
                string path = Path.Combine(folder, Guid.NewGuid().ToString("N") + Path.GetExtension(item.LeafName));
                try
                {
                    item.ExportNativeFile(path);
                    return FileContentExtractor.ExtractText(path);
                }
                catch (Exception e) when (e is InvalidDataException || e is ERBSException)
                {
                    // A document whose contents do not match its format, or whose blob can't be
                    // read (missing, or its blob store not set up), gives no text.
                    return string.Empty;
                }
                finally
                {
                    // The copy is deleted whether extraction succeeds, gives no text or throws.
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }
            }
        }
    }
}
