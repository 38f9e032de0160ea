/*
 * Hands out SharePointListProvider objects through one shared factory instance, which the static
 * constructor creates and Instance exposes. The private constructor prevents other code from
 * creating more factories.
 */
using JetBrains.Annotations;
using Valnenix.PowerControls.Controls;
using System.Diagnostics.CodeAnalysis;
using Valnenix.PowerControls.Types;
using Valnenix.Controls;
using Valnenix.Diagnostics;

namespace Valnenix.PowerControls.SharePoint
{
    /// <summary>
    /// PCSP implementation of IListProviderFactory
    /// </summary>
    public class SharePointListProviderFactory : IListProviderFactory
    {
        #region Fields

        private static SharePointListProviderFactory _instance;

        #endregion

        #region Properties

        [NotNull]
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "int")]
        public static SharePointListProviderFactory Instance => _instance;

        #endregion

        #region Construction

        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline")]
        static SharePointListProviderFactory()
        {
            _instance = new SharePointListProviderFactory();
        }

        private SharePointListProviderFactory()
        {
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Each call builds a new provider around the given object; nothing is cached.
        /// </summary>
        public IListProvider Create(IPowerControlsObject pcObj)
        {
            return new SharePointListProvider(pcObj);
        }

        public IListProvider Create(int storeIndex)
        {
            // The provider receives a null object together with the store index, in place of an
            // object.
            return new SharePointListProvider(null, storeIndex);
        }

        #endregion
    }
}
