using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Valnenix.PowerControls.Types;
using Valnenix.PowerControls.Types.Enumerations;
using Valnenix.PowerControls.Types.SQL;
using Valnenix.PowerControls.Types.SQL.Enumerations;
using Valnenix.PowerControls.Types.SQL.Export.CSV;

namespace Valnenix.Data.Sql
{
    /// <summary>
    /// Writes one table of an open source as CSV into a stream: a header line with the column
    /// names (when the options ask for it), then a line per row in the order the store gives them.
    /// Columns whose type can't be written are written as a placeholder naming the type.
    /// </summary>
    public class DatabaseTableExportProcess : TableProcessBase
    {
        private readonly TableName tableName;
        private readonly Stream stream;
        private readonly IDbTableColumnProvider columnProvider;
        private readonly IDbPerformActionOnTableProvider rowProvider;
        private readonly CsvOptions csvOptions;

        public DatabaseTableExportProcess(TableName tableName, Stream stream, SQLCopyDataOptions options,
                                          IDbTableColumnProvider columnProvider, IDbPerformActionOnTableProvider rowProvider,
                                          CsvOptions csvOptions)
        {
            this.tableName = tableName;
            this.stream = stream;
            this.columnProvider = columnProvider;
            this.rowProvider = rowProvider;
            this.csvOptions = csvOptions ?? new CsvOptions();
        }

        protected override ProcessType ProcessType
        {
            get { return ProcessType.Export; }
        }

        protected override void Run()
        {
            var columns = columnProvider.GetColumns(tableName).ToList();
            RaiseBegin(rowProvider.GetRowCount(tableName));
            if (columns.Any(c => !c.IsSupported()))
                ReportTableStatus(SqlProcessStatus.ColumnsCopiedAsBinary, tableName.ToString());

            // UTF-8 with a byte order mark, lines ended by CR LF; the stream stays open for its
            // owner to close.
            using (var writer = new StreamWriter(stream, new UTF8Encoding(true), 65536, true) { NewLine = "\r\n" })
            {
                if (csvOptions.IncludeHeader)
                    writer.WriteLine(csvOptions.FormatLine(columns.Select(c => c.Name)));

                int pending = 0;
                bool canceled = false;
                rowProvider.PerformActionOnRows(tableName, columns, values =>
                {
                    writer.WriteLine(csvOptions.FormatLine(values.Select((v, i) => FormatValue(columns[i], v))));
                    if (++pending < BatchSize)
                        return true;
                    writer.Flush();
                    RaiseUpdate(SqlProcessStatus.RowsCopied, PowerControlsObjectType.TableRow, tableName.ToString(), pending);
                    pending = 0;
                    canceled = !GoOn();
                    return !canceled;
                });
                writer.Flush();
                if (pending > 0)
                    RaiseUpdate(SqlProcessStatus.RowsCopied, PowerControlsObjectType.TableRow, tableName.ToString(), pending);
            }
            RaiseUpdate(SqlProcessStatus.SuccessfulCopy, PowerControlsObjectType.Table, tableName.ToString());
        }

        /// <summary>
        /// A value as text: null stays null (an empty field), binary as 0x and hex digits, dates
        /// as yyyy-MM-dd HH:mm:ss.fff, everything else in the invariant culture.
        /// </summary>
        private static string FormatValue(ColumnInformation column, object value)
        {
            if (!column.IsSupported())
                return "<" + column.SqlTypeName + ">";
            if (value == null || value is DBNull)
                return null;
            var bytes = value as byte[];
            if (bytes != null)
                return "0x" + BitConverter.ToString(bytes).Replace("-", string.Empty);
            if (value is DateTime)
                return ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
