/*
 * Creates tree nodes: an item node pairs the object with the SharePoint list-provider and
 * image-index singletons and an empty string, and a root node gets the provider's result for the
 * Farm index.
 */
using Valnenix.PowerControls.Controls;
using Valnenix.PowerControls.Types;

namespace Valnenix.PowerControls.SharePoint
{
  public class ControlsFactory
  {
    public static PowerControlsTreeNode CreateTreeNode(IPowerControlsObject obj)
    {
      return new PowerControlsTreeNode(obj, SharePointListProviderFactory.Instance, SharePointImageListIndexProvider.Instance, string.Empty);
    }

    public static PowerControlsRootNode CreateRootNode(string text)
    {
      return new PowerControlsRootNode(text, SharePointListProviderFactory.Instance.Create((int)SharePointImageListIndex.Farm));
    }
  }
}
