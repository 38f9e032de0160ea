using System;
using System.Globalization;
using Valnenix.Controls;

namespace Valnenix.PowerControls.SharePoint
{
    /// <summary>
    /// How the SharePoint grids show a value: nothing for a missing value, dates in local time
    /// and the user's culture, numbers in the user's culture; image columns get the value as it is.
    /// </summary>
    public class SharePointListFormatProvider : ICellFormatProvider
    {
        public object FormatValue(IListColumn column, object value)
        {
            if (value == null || value is DBNull)
            {
                return string.Empty;
            }
            if (column != null && column.ColumnType != ListColumnType.String)
            {
                return value;
            }
            if (value is DateTime)
            {
                DateTime date = (DateTime)value;
                return (date.Kind == DateTimeKind.Local ? date : date.ToLocalTime()).ToString(CultureInfo.CurrentCulture);
            }
            IFormattable formattable = value as IFormattable;
            return formattable != null ? formattable.ToString(null, CultureInfo.CurrentCulture) : value.ToString();
        }
    }
}
