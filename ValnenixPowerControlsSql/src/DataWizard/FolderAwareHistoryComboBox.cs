/*
 * A history combo box for entering a folder path: typed characters that fail the path-character
 * check are swallowed, and a folder dragged from outside can replace the text. Drag-over decides
 * whether a drop is offered at all, and the drop then copies the dragged folder into the text and
 * takes focus.
 */
using Valnenix.Controls;
using Valnenix.IO;
using Valnenix.PowerControls.Sql.Help;
using System.Windows.Forms;

namespace Valnenix.PowerControls.Sql.DataWizard
{
    public class FolderAwareHistoryComboBox : HistoryComboBox
    {
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            // Allow only path folder char
            e.Handled = !DirectoryUtilities.IsValidPathFileChar(e.KeyChar);
        }

        protected override void OnDragOver(DragEventArgs drgevent)
        {
            base.OnDragOver(drgevent);

            // Set the drag effect to the drag-and-drop operation
            bool isOnlyFolder = DragDropHelper.IsOnlyOneExistingFolderDragged(drgevent.Data);
            // An effect of None stops Windows Forms from raising the drop, so OnDragDrop only runs
            // after this check passes.
            drgevent.Effect = isOnlyFolder? DragDropEffects.Copy : DragDropEffects.None;
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            base.OnDragDrop(drgevent);

            // Get drag/drop data
            var draggedData = DragDropHelper.GetDraggedFilesAndFolder(drgevent.Data);

            // A null or whitespace-only folder leaves the current text and focus unchanged.
            if (!string.IsNullOrWhiteSpace(draggedData.Folder))
            {
                Text = draggedData.Folder;
                this.Focus();
            }
        }
    }
}
