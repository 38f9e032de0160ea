using System.Configuration;

namespace Valnenix.PowerControls.SharePoint.Properties
{
    internal sealed partial class Settings
    {
        /// <summary>
        /// Writes the settings, including lists changed in place (the history lists and the blob
        /// storage providers' settings). Mono writes every setting but gives a value only to those
        /// assigned (a setting read, or never read, is written empty and reads back empty), so here
        /// every value is assigned to itself and marked changed (one still at its default value
        /// too, as on a first run).
        /// </summary>
        public override void Save()
        {
            foreach (SettingsPropertyValue value in PropertyValues)
            {
                if (value.PropertyValue != null)
                {
                    // Assigning it also ends its use of the default value, which Mono doesn't write.
                    value.PropertyValue = value.PropertyValue;
                    value.IsDirty = true;
                }
            }
            base.Save();
        }
    }
}
