/*
 * Declares a selector with a settable SourceType that raises SourceTypeChanged when the selection
 * changes.
 */
using System;
using Valnenix.Diagnostics.AOP.Aspects;
using Valnenix.PowerControls.Sql.Enumerations;

namespace Valnenix.PowerControls.Sql.DataWizard
{
    interface ISourceTypeSelector
    {
        event EventHandler SourceTypeChanged;

        SourceType SelectedSourceType { get; set; }
    }
}
