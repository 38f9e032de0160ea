using System.Windows.Forms;

namespace Valnenix.Controls
{
    /// <summary>
    /// Rows and columns that a ValnenixDataGridView shows. Rows are read by index on demand.
    /// </summary>
    public interface IListProvider
    {
        void Init();
        void Clear();
        int GetCount();
        void Sort(string columnName, SortOrder sortOrder);
        ListProviderColumns GetCurrentColumns();
        ListProviderColumns GetDefaultColumns();
        void SetCurrentColumns(ListProviderColumns columns);
        object GetValue(int rowIndex, string columnName);
        object GetItem(int rowIndex);
        bool IsDataLimited { get; }
        string SortedColumnName { get; }
        SortOrder SortedOrder { get; }
    }

    /// <summary>
    /// Turns a provider's raw cell value into what the grid shows.
    /// </summary>
    public interface ICellFormatProvider
    {
        object FormatValue(IListColumn column, object value);
    }
}
