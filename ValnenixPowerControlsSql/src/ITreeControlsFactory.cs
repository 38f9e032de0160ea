/*
 * Declares a factory for tree nodes: nodes for objects, a root node, and instance nodes built from
 * text, key and display path.
 */
using System.Runtime.InteropServices;
using Valnenix.PowerControls.Controls;
using Valnenix.PowerControls.Types;

namespace Valnenix.PowerControls.Sql
{
    public interface ITreeControlsFactory
    {
        /// <summary>
        /// name is [Optional] without a default, so a C# caller may omit it and null is passed.
        /// </summary>
        PowerControlsTreeNode CreateTreeNode(IPowerControlsObject obj, [Optional]string name);

        /// <summary>
        /// imageIndex is 0 when omitted.
        /// </summary>
        PowerControlsRootNode CreateRootNode(string text, int imageIndex = 0);

        PowerControlsTreeNode CreateInstanceTreeNode(string text, string key, string displayPath);
    }
}
