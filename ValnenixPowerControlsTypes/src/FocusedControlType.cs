namespace Valnenix.PowerControls.Types
{
    /// <summary>
    /// The control of the main window that has the focus; the Allow* rules of the main form decide on it.
    /// </summary>
    public enum FocusedControlType
    {
        NotYetDefined,
        None,
        InActive,
        SourceTree,
        TargetTree,
        SourceGrid,
        TargetGrid,
        OpenFileDialog
    }
}
