/*
 * Tests searching over a content store built by TeamSiteContentFile, and the search form's and
 * scope dialog's own checks. xUnit makes a new instance of this class for each test, so each test
 * opens a fresh database file in the constructor and disposes it afterwards. Search starts the
 * process manager's asynchronous search, blocks on an event until the completion handler delivers
 * the results, and returns the hits' leaf names sorted. SearchStore first points the store's own
 * search scope at the whole store. The form tests reach private fields and methods by reflection,
 * feed them input or results, and check what the form accepts or shows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Valnenix.Config.ConfigLoader.Types;
using Valnenix.ContentExtraction.FileContentExtractor;
using Valnenix.Controls;
using Valnenix.PowerControls.Controls;
using Valnenix.PowerControls.SharePoint;
using Valnenix.PowerControls.SharePoint.ProcessManager;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.SharePoint;
using Valnenix.PowerControls.Types.SharePoint.Search_classes;
using Xunit;
using PCSPBrandConfig = Valnenix.Branding.PCSPBrandConfig;
using SPResources = Valnenix.PowerControls.SharePoint.Properties.Resources;

namespace Valnenix.Tests.SharePointFeatures
{
    /// <summary>Searching the opened stores through the process manager, and the search form's own checks.</summary>
    [Collection("StringExpander")]
    public class SearchTests : IDisposable
    {
        /// <summary>
        /// Created per test instance, so each test gets its own database file in its own temporary
        /// folder.
        /// </summary>
        private readonly TeamSiteContentFile file = new TeamSiteContentFile();
        private readonly IPowerControlsDataStore store;

        public SearchTests()
        {
            // StringExpander.Init is a static call, and the class shares the "StringExpander"
            // xUnit collection with other classes that call it, so xUnit runs them one at a time.
            // It runs before Open so that the tokenised resource strings the form tests compare
            // against expand with the brand's tokens.
            StringExpander.Init(PCSPBrandConfig.BrandResourceWrapper.BrandSpecific.TokenProvider);
            store = file.Open();
        }

        public void Dispose()
        {
            // The store is disposed before the file because the file's Dispose deletes the folder
            // that holds both the database and the store's temporary folder. Releasing the store
            // first lets that delete succeed. An IOException from the delete is swallowed there.
            store.Dispose();
            file.Dispose();
        }

        /// <summary>
        /// Builds criteria from the search words, item types, created-date range and the fields to
        /// search in; every other argument stays fixed. The temp path provider is passed here,
        /// while the criteria built inline in the tests pass null.
        /// </summary>
        private SharePointSearchCriteria Criteria(string words, string itemTypes = "", DateTime? createdAfter = null, DateTime? createdBefore = null,
                                                  FieldsToSearch searchIn = FieldsToSearch.PropertiesOnly)
        {
            return new SharePointSearchCriteria(words, "", true, "", "", itemTypes, searchIn, createdAfter, createdBefore, null, null, "",
                                                null, false, new SearchTempPathProvider(new AppTempPathProvider()));
        }

        /// <summary>Runs a search through the process manager, as the search form starts it, and waits for its results.</summary>
        internal static List<string> Search(List<ScopeInformation> scopes, SearchCriteria criteria, out SharePointSearchResults results)
        {
            // Written by the completion handler, which may run on another thread. It is read only
            // after WaitOne returns, and the event's signal orders that read after the write.
            SharePointSearchResults found = null;
            var completed = new ManualResetEvent(false);
            SharePointProcessManager.RunSearchCompletedEvent onCompleted = e =>
            {
                found = (SharePointSearchResults)e.SearchResults;
                completed.Set();
            };
            SharePointProcessManager manager = SharePointProcessManager.GetInstance();
            SynchronizationContext previousContext = SynchronizationContext.Current;
            // A plain SynchronizationContext is current while the search starts, and the previous
            // one is restored in the finally block. The base class runs posted callbacks on the
            // thread pool, so a completion sent through the captured context can still arrive
            // while this thread blocks without pumping messages.
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            // The handler is attached before the search starts so that a fast completion can't be
            // missed.
            manager.RunSearchCompleted += onCompleted;
            try
            {
                // The last argument maps every column to NotAnIDColumn, so no result column is
                // treated as an ID column.
                manager.RunSearchASync(scopes, criteria, null, column => SearchItemInfo.SearchResultsSpecialColumnID.NotAnIDColumn);
                // Waits at most 30 seconds; a timeout fails the assertion, and the finally block
                // still detaches the handler.
                Assert.True(completed.WaitOne(30000));
            }
            finally
            {
                // The manager comes from GetInstance and is used again by later calls. A handler
                // left attached would also run for their searches and set this call's event.
                manager.RunSearchCompleted -= onCompleted;
                SynchronizationContext.SetSynchronizationContext(previousContext);
            }
            results = found;
            // Names are sorted with the default string comparer so that the assertions don't
            // depend on the order of the hits. This is why "2_.000" comes before "Budget.txt".
            return found.Items.Select(i => ((ISharePointItem)i.PowerControlsObject).LeafName).OrderBy(n => n).ToList();
        }

        private List<string> SearchStore(SearchCriteria criteria)
        {
            SharePointSearchResults results;
            return SearchStore(criteria, out results);
        }

        private List<string> SearchStore(SearchCriteria criteria, out SharePointSearchResults results)
        {
            // The store is also the search provider. Its Scope is state the search reads, so it is
            // set to one entry for the whole store before each search.
            var provider = (ISearchProvider)store;
            provider.Scope = new List<SearchItemInfo> { new SearchItemInfo(store, 1) };
            return Search(new List<ScopeInformation> { new ScopeInformation(provider, store.DisplayName) }, criteria, out results);
        }

        /// <summary>
        /// Each assertion runs a separate search over the same store. For "BUDGET", the task
        /// matches on its title field and the document matches on its title and name, which shows
        /// that matching ignores case.
        /// </summary>
        [Fact]
        public void WordsAreFoundInTitlesFieldsAndDocumentsWithinTheItemTypeAndDates()
        {
            // In titles (and names), in any case.
            Assert.Equal(new[] { "2_.000", "Budget.txt" }, SearchStore(Criteria("BUDGET")));
            // In a field of the item.
            Assert.Equal(new[] { "2_.000" }, SearchStore(Criteria("done")));
            // Limited to an item type.
            Assert.Equal(new[] { "2_.000" }, SearchStore(Criteria("budget", "Task")));
            // Limited to a created date range, by day.
            Assert.Equal(new[] { "Budget.txt" }, SearchStore(Criteria("budget", "", new DateTime(2024, 3, 5), new DateTime(2024, 3, 31))));
            // Excluded words and the author.
            Assert.Equal(new[] { "Budget.txt" }, SearchStore(new SharePointSearchCriteria("budget", "review", true, "", "", "", FieldsToSearch.PropertiesOnly,
                                                                                          null, null, null, null, "", null, false, null)));
            // No search words, only an author given in capitals. The two documents in "Reports"
            // have that author, so the author match also ignores case.
            Assert.Equal(new[] { "Forecast.docx", "Minutes.txt" }, SearchStore(new SharePointSearchCriteria("", "", true, "CAROL", "", "", FieldsToSearch.PropertiesOnly,
                                                                                                           null, null, null, null, "", null, false, null)));
            // Groups are alternatives; the words of a group must all be found.
            Assert.Equal(new[] { "1_.000", "Minutes.txt" }, SearchStore(Criteria("meeting minutes, write")));
            // A document's text only with "properties and content".
            Assert.Empty(SearchStore(Criteria("planning")));
            // The word occurs only in the document's text, so it is found once content is included
            // in the search.
            Assert.Equal(new[] { "Minutes.txt" }, SearchStore(Criteria("planning", "", null, null, FieldsToSearch.PropertiesAndContentMultiple)));
            // The Word document's paragraph is read from its XML body, and the single-content
            // option finds it as well.
            Assert.Equal(new[] { "Forecast.docx" }, SearchStore(Criteria("board", "", null, null, FieldsToSearch.PropertiesAndContentSingle)));
        }

        [Fact]
        public void SearchWithinResultsNarrowsThem()
        {
            SharePointSearchResults first;
            // The first search's result items are kept so they can serve as the scope of the
            // second search.
            Assert.Equal(new[] { "2_.000", "Budget.txt" }, SearchStore(Criteria("budget"), out first));

            // As the search form searches within results: the results are the only scope.
            var within = new List<ScopeInformation> { new ScopeInformation(new SharePointSearcher(first.Items), "") };
            SharePointSearchResults second;
            // "review" occurs only in the task's title, so narrowing the two budget hits leaves
            // the task.
            Assert.Equal(new[] { "2_.000" }, Search(within, Criteria("review"), out second));
            // The hit that remains reports source number 1.
            Assert.Equal(1, second.Items[0].SourceNumber);
        }

        [Fact]
        public void TheSearchFormRefusesADateRangeEndingBeforeItStartsAndReportsAnEmptyResult()
        {
            // The form needs a tree whose root holds the store's node, built as the main form
            // builds it.
            var tree = new ValnenixTreeView();
            var root = new PowerControlsRootNode("Sources", null);
            tree.AddNode(root, null);
            root.AddNode(ControlsFactory.CreateTreeNode(store));
            // As the main form opens its one search window.
            var type = typeof(SharePointSearchForm);
            // DoSearching is given no owner and callbacks that do nothing. It creates the form and
            // keeps it in a private static field, which the next line reads by reflection.
            SharePointSearchForm.DoSearching(null, root, (item, index, columns, images) => { }, (owner, grid, index, isTarget) => { }, null,
                                             new ImageList(), new HelpProviderFactory().Create());
            var form = (SharePointSearchForm)type.GetField("ourExistingSearchForm", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            try
            {
                // Reads a private instance field of the form by name, for its child controls.
                Func<string, object> field = name => type.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);

                // The root node's scope is the whole store.
                Assert.Equal(store, ((ISearchProvider)store).Scope.Single().PowerControlsObject);

                ((CheckBox)field("cbCreatedAfter")).Checked = true;
                ((DateTimePicker)field("dtpCreatedAfter")).Value = new DateTime(2024, 5, 1);
                ((CheckBox)field("cbCreatedBefore")).Checked = true;
                ((DateTimePicker)field("dtpCreatedBefore")).Value = new DateTime(2024, 4, 1);
                // Holds GetSearchCriteria's three arguments. Reflection copies out and ref values
                // back into this array, so after the call the third slot holds the criteria it
                // produced.
                var arguments = new object[] { null, false, null };
                bool accepted = true;
                // The call runs inside ModalBoxes.CloseWhile, because refusing the date range may
                // show a modal message that would otherwise block the test.
                ModalBoxes.CloseWhile(() =>
                    accepted = (bool)type.GetMethod("GetSearchCriteria", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, arguments));
                Assert.False(accepted);
                // The end date lies before the start date, so the form returns false and gives
                // back no criteria.
                Assert.Null(arguments[2]);

                // A search that finds nothing, handed back to the form as the process manager does.
                SharePointSearchResults none;
                // A real search that finds nothing supplies a genuine empty result object.
                Assert.Empty(SearchStore(Criteria("nothing-like-this"), out none));
                // The form's private completion handler is called directly, with arguments shaped
                // as the process manager raises them.
                type.GetMethod("manager_RunSearchCompleted", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(form, new object[] { new RunSearchCompletedEventArgs(none, Criteria("nothing-like-this")) });
                // The progress label shows the results message formatted with a count of 0.
                Assert.Equal(string.Format(StringExpander.ExpandTokenisedString(SPResources.STR_SEARCH_PROG_LBL_RESULTS), 0),
                             ((ToolStripStatusLabel)field("lblSearchProgress")).Text);
            }
            finally
            {
                // The form is disposed in a finally block so that a failed assertion doesn't leave
                // its window open.
                form.Dispose();
            }
        }

        [Fact]
        public void TheScopeDialogGivesEachStoreTheObjectsTickedUnderItAndItemTypesComeFromTheScope()
        {
            var tree = new ValnenixTreeView();
            var root = new PowerControlsRootNode("Sources", null);
            tree.AddNode(root, null);
            root.AddNode(ControlsFactory.CreateTreeNode(store));
            var provider = (ISearchProvider)store;
            // The scope starts empty, so after OK it holds only what the dialog put there.
            provider.Scope = new List<SearchItemInfo>();
            var scopes = new List<ScopeInformation> { new ScopeInformation(provider, store.DisplayName) };

            using (var dialog = new SharePointSearchScopeSelectionForm(root, scopes, true, new ImageList()))
            {
                // The dialog is shown so that its controls and scope tree are created before the
                // test reads them.
                dialog.Show();
                var scopeTree = (ValnenixTreeView)typeof(SharePointSearchScopeSelectionForm)
                    .GetField("tvScope", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dialog);
                // Searches the dialog's tree for the library node; the search loads child nodes as
                // it goes.
                PowerControlsTreeNode documents = FindNode(scopeTree, (ValnenixTreeNode)scopeTree.Nodes[0], "Documents");
                documents.Checked = true;
                // Clicking OK writes the ticked objects into each store's scope.
                dialog.Controls.OfType<Button>().Single(b => b.Name == "btnOk").PerformClick();

                Assert.Equal(DialogResult.OK, dialog.DialogResult);
                Assert.Equal("Documents", provider.Scope.Single().PowerControlsObject.DisplayName);
            }

            // The search and the item types cover the ticked list only.
            SharePointSearchResults results;
            // Only the ticked library is searched. The task whose title mentions the word is in
            // another list, so it is left out.
            Assert.Equal(new[] { "Budget.txt" }, Search(scopes, Criteria("budget"), out results));

            IEnumerable<string> contentTypes = null;
            var completed = new ManualResetEvent(false);
            // Same wait pattern as Search, this time for the item types found in the scopes.
            SharePointProcessManager.GetContentTypesCompletedEvent onCompleted = e =>
            {
                contentTypes = e.ContentTypes;
                completed.Set();
            };
            SharePointProcessManager manager = SharePointProcessManager.GetInstance();
            SynchronizationContext previousContext = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            manager.GetContentTypesCompleted += onCompleted;
            try
            {
                // The scopes are passed read-only. The call returns at once, and the results
                // arrive through the completion event.
                manager.GetContentTypesAsync(scopes.AsReadOnly(), null);
                Assert.True(completed.WaitOne(30000));
            }
            finally
            {
                manager.GetContentTypesCompleted -= onCompleted;
                SynchronizationContext.SetSynchronizationContext(previousContext);
            }
            // The ticked library holds only documents, so the task type from the other list
            // doesn't appear.
            Assert.Equal(new[] { "Document" }, contentTypes.ToArray());
        }

        /// <summary>
        /// Depth-first search by display name that returns the first match or null. A node's
        /// children are loaded just before they are visited, so every branch it passes through is
        /// loaded, and branches after a match are not.
        /// </summary>
        private static PowerControlsTreeNode FindNode(ValnenixTreeView tree, ValnenixTreeNode node, string displayName)
        {
            var pcNode = node as PowerControlsTreeNode;
            if (pcNode != null && pcNode.PcObject.DisplayName == displayName)
            {
                return pcNode;
            }
            ValnenixTreeView.LoadChildNodes(node, tree, null);
            foreach (TreeNode child in node.Nodes)
            {
                PowerControlsTreeNode found = FindNode(tree, (ValnenixTreeNode)child, displayName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
