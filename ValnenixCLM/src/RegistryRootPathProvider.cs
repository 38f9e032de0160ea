using System;
using ApplicationId = Valnenix.CLM.SharedTypes.ApplicationIds.ApplicationId;
using Valnenix.CLM.Tokeniser;

namespace Valnenix.CLM
{
    /// <summary>
    /// An object which provides the root registry path for this application, using the tokeniser.
    /// </summary>
    class RegistryRootPathProvider
    {
        #region class members
        private ApplicationId _applicationId;
        #endregion

        public RegistryRootPathProvider(ApplicationId applicationId)
        {            
            _applicationId = applicationId;
        }

        /// <summary>
        /// Builds the path from the tokenised root string. The application id passed in plays no
        /// part in it.
        /// </summary>
        public string GetPath()
        {
            string path = Expander.ExpandTokenisedString(TokenisedStrings.STR_REGISTRY_ROOT_PATH);

            return path;
        }
    }
}
