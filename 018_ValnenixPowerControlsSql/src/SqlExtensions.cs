using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Valnenix.PowerControls.Controls;

namespace Valnenix.PowerControls.Sql
{
    /// <summary>
    /// Extension forms of the list formatting in SqlStaticFunctions, and the title-bar name of a
    /// tree node.
    /// </summary>
    public static class SqlExtensions
    {
        /// <summary>The number of names listed before the "and other" suffix.</summary>
        private const int ListTruncateLength = 10;

        public static string FormatTablesList(this IEnumerable<string> tables)
        {
            return SqlStaticFunctions.FormatTablesList(tables, ListTruncateLength);
        }

        public static string FormatUnsupportedColumnList(this IEnumerable<string> columns)
        {
            return SqlStaticFunctions.FormatUnsupportedColumnList(columns, ListTruncateLength);
        }

        /// <summary>
        /// The node's path below its root node ("database\table"); a root node gives its own text.
        /// </summary>
        public static string GetFullDataStoreName(this TreeNode node)
        {
            var names = new List<string>();
            for (var current = node; current != null && !(current is PowerControlsRootNode); current = current.Parent)
            {
                names.Insert(0, current.Text);
            }
            return names.Count > 0 ? string.Join("\\", names) : node.Text;
        }
    }
}
