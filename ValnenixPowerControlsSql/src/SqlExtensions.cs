using System.Collections.Generic;

namespace Valnenix.PowerControls.Sql
{
    /// <summary>
    /// Extension forms of the list formatting in SqlStaticFunctions.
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
    }
}
