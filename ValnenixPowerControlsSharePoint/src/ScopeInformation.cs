/*
 * Bundles a search provider reference with a full path string in one small value type, copied
 * whenever it is assigned.
 */
using Valnenix.Diagnostics;

namespace Valnenix.PowerControls.SharePoint
{
	internal struct ScopeInformation
	{
		internal Types.ISearchProvider SearchProvider;
		internal string fullPath;

		internal ScopeInformation(Types.ISearchProvider theSearchProvider, string theFullPath)
		{
			SearchProvider = theSearchProvider;
			fullPath = theFullPath;
		}
	}
}
