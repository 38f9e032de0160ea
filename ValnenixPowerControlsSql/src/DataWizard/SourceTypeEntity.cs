using Valnenix.Config.ConfigLoader.Types;
using Valnenix.PowerControls.Sql.Enumerations;
using Valnenix.PowerControls.Sql.Properties;

namespace Valnenix.PowerControls.Sql.DataWizard
{
    /// <summary>
    /// One entry of the source type combo: the text shown and the source type it stands for.
    /// </summary>
    public class SourceTypeEntity
    {
        public SourceTypeEntity(SourceType value)
        {
            Value = value;
            Caption = StringExpander.ExpandTokenisedString(value == SourceType.Folder ? Resources.STR_CAPTION_SOURCEFOLDER : Resources.STR_CAPTION_SOURCEFILES);
        }

        public string Caption { get; private set; }

        public SourceType Value { get; private set; }
    }
}
