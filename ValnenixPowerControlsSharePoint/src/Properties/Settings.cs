using Valnenix.Data.SharePoint;

namespace Valnenix.PowerControls.SharePoint.Properties
{
    internal sealed partial class Settings
    {
        /// <summary>
        /// The target connection built by the target page and completed by the copy-service page.
        /// It is handed between the wizard pages only and is never written to the user's settings.
        /// </summary>
        public SharePointWSConnectionStringBuilder SetTargetPageConnectionString { get; set; }
    }
}
