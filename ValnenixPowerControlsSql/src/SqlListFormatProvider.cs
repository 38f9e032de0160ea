using System;
using System.Globalization;
using System.Linq;
using Valnenix.Controls;

namespace Valnenix.PowerControls.Sql
{
    /// <summary>
    /// How the grids show a value: NULL for a missing value, binary as 0x and hex digits (the
    /// first 32 bytes), dates and numbers in the user's culture.
    /// </summary>
    public class SqlListFormatProvider : ICellFormatProvider
    {
        private const string NullText = "NULL";
        private const int MaxBytesShown = 32;

        public object FormatValue(IListColumn column, object value)
        {
            if (value == null || value is DBNull)
                return NullText;
            var bytes = value as byte[];
            if (bytes != null)
                return "0x" + string.Concat(bytes.Take(MaxBytesShown).Select(b => b.ToString("X2"))) + (bytes.Length > MaxBytesShown ? "..." : string.Empty);
            var formattable = value as IFormattable;
            return formattable != null ? formattable.ToString(null, CultureInfo.CurrentCulture) : value.ToString();
        }
    }
}
