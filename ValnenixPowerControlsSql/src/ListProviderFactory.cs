using Valnenix.Controls;
using Valnenix.PowerControls.Controls;
using Valnenix.PowerControls.Types;

namespace Valnenix.PowerControls.Sql
{
    /// <summary>
    /// Gives the grid its list of an object of the tree, or of a root node.
    /// </summary>
    public class ListProviderFactory : IListProviderFactory
    {
        public IListProvider Create(IPowerControlsObject pcObj)
        {
            return new SqlListProvider(pcObj);
        }

        public IListProvider Create(int storeIndex)
        {
            return new SqlListProvider(null, storeIndex);
        }
    }
}
