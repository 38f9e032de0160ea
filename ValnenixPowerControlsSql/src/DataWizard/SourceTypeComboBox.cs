/*
 * A combo box locked to drop-down-list style that lists every SourceType enum value, showing each
 * entry's Caption and using its Value as the selected value. It raises SourceTypeChanged after
 * each selected-value change.
 */
using Valnenix.PowerControls.Sql.Enumerations;
using System;
using System.Linq;
using System.Windows.Forms;

namespace Valnenix.PowerControls.Sql.DataWizard
{
    public class SourceTypeComboBox : ComboBox, ISourceTypeSelector
    {
        public event EventHandler SourceTypeChanged;

        private const ComboBoxStyle comboBoxStyle = ComboBoxStyle.DropDownList;

        public SourceType SelectedSourceType
        {
            // When nothing is selected, SelectedValue is null and unboxing it to the enum throws.
            get { return (SourceType)SelectedValue; }
            set { SelectedValue = value; }
        }

        /// <summary>
        /// Hides the base property so any assigned style is ignored; code holding the control as a
        /// plain ComboBox still reaches the base setter.
        /// </summary>
        public new ComboBoxStyle DropDownStyle
        {
            get { return ComboBoxStyle.DropDownList; }
            set { base.DropDownStyle = ComboBoxStyle.DropDownList; }
        }

        public SourceTypeComboBox()
        {
            Init();
        }

        private void Init()
        {
            DropDownStyle = ComboBoxStyle.DropDownList;
            this.DisplayMember = "Caption";
            this.ValueMember = "Value";
            SourceTypeEntity[] data = (from SourceType t in Enum.GetValues(typeof(SourceType))
                                       select new SourceTypeEntity(t)).ToArray();
            this.DataSource = data;
        }

        protected override void OnSelectedValueChanged(EventArgs e)
        {
            base.OnSelectedValueChanged(e);
            if (SourceTypeChanged != null)
                SourceTypeChanged(this, EventArgs.Empty);
        }
    }
}
