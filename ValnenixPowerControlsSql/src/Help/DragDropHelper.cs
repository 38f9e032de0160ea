/*
 * Static helpers that read the FileDrop paths of a drag's data object and test them against the
 * file system. Each method reads the paths anew. Data without that format, or not a string array,
 * yields no paths, so every check is false and GetDraggedFilesAndFolder returns an empty list and
 * a null folder.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Valnenix.PowerControls.Sql.Help
{
    /// <summary>
    /// Reads the files and folders that a drag from the file manager carries.
    /// </summary>
    public static class DragDropHelper
    {
        public class DragDropFilesOrFolder
        {
            public IEnumerable<string> Files { get; set; }
            public string Folder { get; set; }
        }

        /// <summary>
        /// An empty drag is false, and one missing path among several makes it false.
        /// </summary>
        public static bool AreOnlyExistingFilesDragged(IDataObject data)
        {
            var paths = GetDraggedPaths(data);
            return paths.Length > 0 && paths.All(File.Exists);
        }

        public static bool IsOnlyOneExistingFolderDragged(IDataObject data)
        {
            var paths = GetDraggedPaths(data);
            // True only for exactly one path that is a directory; a folder dragged with a file is
            // false.
            return paths.Length == 1 && Directory.Exists(paths[0]);
        }

        public static bool IsFileOrFolderDragged(IDataObject data)
        {
            var paths = GetDraggedPaths(data);
            return paths.Length > 0 && paths.All(p => File.Exists(p) || Directory.Exists(p));
        }

        /// <summary>
        /// The existing files of the drag, and its first existing folder (null when there is none).
        /// </summary>
        public static DragDropFilesOrFolder GetDraggedFilesAndFolder(IDataObject data)
        {
            // In a mixed drag, paths that are neither an existing file nor an existing folder are
            // dropped, and only the first folder is kept.
            var paths = GetDraggedPaths(data);
            return new DragDropFilesOrFolder
            {
                Files = paths.Where(File.Exists).ToList(),
                Folder = paths.FirstOrDefault(Directory.Exists)
            };
        }

        private static string[] GetDraggedPaths(IDataObject data)
        {
            if (data == null || !data.GetDataPresent(DataFormats.FileDrop))
                return new string[0];
            // Data in this format that is not a string array gives no paths.
            return data.GetData(DataFormats.FileDrop) as string[] ?? new string[0];
        }
    }
}
