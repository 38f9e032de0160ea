/*
 * Maps a tree view object's type to an image list index for the sql extension, picking the
 * TreeViewImages member that matches each recognised PowerControlsObjectType and casting it to
 * int.
 */
namespace Valnenix.PowerControls.Sql
{
    using Valnenix.Diagnostics;
    using Valnenix.PowerControls.Controls;
    using Valnenix.PowerControls.Types;
    using Valnenix.PowerControls.Types.Enumerations;

    /// <summary>
    /// Provides image list index values for the sql extension.
    /// </summary>
    internal class SqlImageListIndexProvider : IImageListIndexProvider
    {
        /// <summary>
        /// Gets the image list index for a tree view object.
        /// </summary>
        [PowerControlsTracing]
        public int GetListImageIndex(IPowerControlsObject pcObject)
        {
            // Stays 0 for any object type the switch does not list, so unlisted types get whatever
            // image sits at index 0.
            int result = 0;

            // A null pcObject throws here, since ObjectType is read without a check.
            switch (pcObject.ObjectType)
            {
                case PowerControlsObjectType.TreeViewBrokenDatabase:
                    {
                        result = (int)TreeViewImages.BrokenDatabase;
                    }
                    break;

                case PowerControlsObjectType.SqlDatabaseInstance:
                    {
                        result = (int)TreeViewImages.OpenFolder;
                    }
                    break;

                case PowerControlsObjectType.Table:
                // Views share the table image through the stacked case labels.
                case PowerControlsObjectType.SqlView:
                    {
                        result = (int)TreeViewImages.Table;
                    }
                    break;

                case PowerControlsObjectType.DataStore:
                    {
                        result = (int)TreeViewImages.Database;
                    }
                    break;
            }

            return result;
        }
    }
}
