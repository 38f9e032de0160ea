using System.Configuration;

namespace Valnenix.PowerControls.SharePoint.Properties
{
    internal sealed partial class Settings
    {
        /// <summary>
        /// Writes the settings, including lists changed in place (the history lists and the blob
        /// storage providers' settings). The .NET Framework counts a list as changed once it has
        /// been read; Mono only when it is assigned, so here every list read is marked changed.
        /// </summary>
        public override void Save()
        {
            foreach (SettingsPropertyValue value in PropertyValues)
            {
                if (value.Deserialized && value.PropertyValue != null && !(value.PropertyValue is string) && !value.Property.PropertyType.IsPrimitive)
                {
                    value.IsDirty = true;
                }
            }
            base.Save();
        }
    }
}
