/*
 * Holds a set of search results together with the search criteria, both given once through the
 * constructor.
 */
namespace Valnenix.PowerControls.SharePoint.ProcessManager
{ 

  using Types;

  internal class RunSearchCompletedEventArgs
  {
    ISearchResults mySearchResults;
    SearchCriteria mySearchCriteria;

    public RunSearchCompletedEventArgs( ISearchResults searchResults, SearchCriteria searchCriteria )
    {
      mySearchResults = searchResults;
      mySearchCriteria = searchCriteria;
    }

    /// <summary>
    /// Unlike the results, the criteria can be replaced after construction by any code holding this
    /// object.
    /// </summary>
    public SearchCriteria SearchCriteria
    {
      get { return mySearchCriteria; }
      set { mySearchCriteria = value; }
    }

    public ISearchResults SearchResults
    {
      get { return mySearchResults; }
    }
  }
}
