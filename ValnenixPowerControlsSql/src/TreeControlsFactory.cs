/*
 * Creates nodes for the object tree, handing the list provider factory and image index provider
 * received at construction to every tree node. Instance nodes wrap a new SqlDatabaseInstance. Its
 * parent provider is looked up by key in a child container registered in the global Container, and
 * it is null when no such container or provider is registered.
 */
using Valnenix.PowerControls.Controls;
using Valnenix.PowerControls.IocTools.DependencyInjection;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.SQL;

namespace Valnenix.PowerControls.Sql
{
    public class TreeControlsFactory : ITreeControlsFactory
    {
        IListProviderFactory _listProviderFactory;
        IImageListIndexProvider _imageListIndexProvider;

        public TreeControlsFactory(IImageListIndexProvider imageListIndexProvider, IListProviderFactory listProviderFactory)
        {
            _imageListIndexProvider = imageListIndexProvider;
            _listProviderFactory = listProviderFactory;
        }

        public PowerControlsTreeNode CreateTreeNode(IPowerControlsObject obj, string name = null)
        {
            return new PowerControlsTreeNode(obj, _listProviderFactory, _imageListIndexProvider, name);
        }

        public PowerControlsRootNode CreateRootNode(string text, int imageIndex = 0)
        {
            // The root's list provider is created with the image index, which defaults to 0.
            return new PowerControlsRootNode(text, _listProviderFactory.Create(imageIndex));
        }

        public PowerControlsTreeNode CreateInstanceTreeNode(string text, string key, string displayPath)
        {
            // The text serves both as the instance's text and as the node name.
            return CreateTreeNode(CreatePowerControlsObjectProvider(text, key, displayPath), text);
        }

        private IPowerControlsObject CreatePowerControlsObjectProvider(string text, string key, string displayPath)
        {
            IPowerControlsObjectProvider parent = GetPowerControlsObjectProviderIfExists(key);
            return new SqlDatabaseInstance(text, parent, key, displayPath);
        }

        private IPowerControlsObjectProvider GetPowerControlsObjectProviderIfExists(string key)
        {
            // Checking registration first lets an unknown key give a null parent without calling
            // Resolve.
            if (!Container.Instance.IsRegistered<IPcContainer>(key))
                return null;

            IPcContainer instanceContainer = Container.Instance.Resolve<IPcContainer>(key);
            if (instanceContainer == null || !instanceContainer.IsRegistered<IPowerControlsObjectProvider>())
                return null;

            return instanceContainer.Resolve<IPowerControlsObjectProvider>();
        }
    }
}
