using System.Configuration;

namespace Valnenix.PowerControls.SharePoint.Properties
{
    internal sealed partial class Settings
    {
        /// <summary>
        /// Writes the settings, including lists changed in place (the history lists and the blob
        /// storage providers' settings). The .NET Framework counts a list as changed once it has
        /// been read; Mono only when it is assigned, so here every list is marked changed (a list
        /// still at its default value counts too, as on a first run).
        /// </summary>
        public override void Save()
        {
            foreach (SettingsPropertyValue value in PropertyValues)
            {
                if ((value.Deserialized || value.UsingDefaultValue) && value.PropertyValue != null && !(value.PropertyValue is string) && !value.Property.PropertyType.IsPrimitive)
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
