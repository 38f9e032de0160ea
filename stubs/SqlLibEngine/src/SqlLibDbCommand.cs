// Stand-in for the SQL Server file engine: a command on an opened source and the reader of its
// results, over SQLite's. The engine reads a datetime2 column as dates, as it does datetime; the
// SQLite client knows only the second type name and gives the first one's values as their text,
// so this reader reads them as dates.
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using Mono.Data.Sqlite;

namespace Valnenix.Data.SqlLib
{
    public class SqlLibDbCommand : DbCommand
    {
        private readonly SqliteCommand command;

        public SqlLibDbCommand(SqliteCommand command)
        {
            this.command = command;
        }

        public override string CommandText { get { return command.CommandText; } set { command.CommandText = value; } }
        public override int CommandTimeout { get { return command.CommandTimeout; } set { command.CommandTimeout = value; } }
        public override CommandType CommandType { get { return command.CommandType; } set { command.CommandType = value; } }
        public override bool DesignTimeVisible { get { return command.DesignTimeVisible; } set { command.DesignTimeVisible = value; } }
        public override UpdateRowSource UpdatedRowSource { get { return command.UpdatedRowSource; } set { command.UpdatedRowSource = value; } }
        protected override DbConnection DbConnection { get { return command.Connection; } set { command.Connection = (SqliteConnection)value; } }
        protected override DbParameterCollection DbParameterCollection { get { return command.Parameters; } }
        protected override DbTransaction DbTransaction { get { return command.Transaction; } set { command.Transaction = (SqliteTransaction)value; } }

        public override void Cancel() { command.Cancel(); }
        public override int ExecuteNonQuery() { return command.ExecuteNonQuery(); }
        public override object ExecuteScalar() { return command.ExecuteScalar(); }
        public override void Prepare() { command.Prepare(); }
        protected override DbParameter CreateDbParameter() { return command.CreateParameter(); }
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) { return new Reader(command.ExecuteReader(behavior)); }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                command.Dispose();
            base.Dispose(disposing);
        }

        private class Reader : DbDataReader
        {
            private readonly DbDataReader reader;

            public Reader(DbDataReader reader)
            {
                this.reader = reader;
            }

            public override object this[int ordinal] { get { return GetValue(ordinal); } }
            public override object this[string name] { get { return GetValue(GetOrdinal(name)); } }
            public override int Depth { get { return reader.Depth; } }
            public override int FieldCount { get { return reader.FieldCount; } }
            public override bool HasRows { get { return reader.HasRows; } }
            public override bool IsClosed { get { return reader.IsClosed; } }
            public override int RecordsAffected { get { return reader.RecordsAffected; } }

            public override object GetValue(int ordinal)
            {
                // Only GetValue, GetValues, the two indexers and GetFieldType turn a datetime2
                // column into dates; GetString, GetDateTime and the other typed getters pass
                // straight to the SQLite reader, so GetString on such a column still gives its
                // text.
                return IsDateTime2(ordinal) && !reader.IsDBNull(ordinal) ? reader.GetDateTime(ordinal) : reader.GetValue(ordinal);
            }

            public override int GetValues(object[] values)
            {
                int count = Math.Min(values.Length, FieldCount);
                for (int i = 0; i < count; i++)
                    values[i] = GetValue(i);
                return count;
            }

            public override Type GetFieldType(int ordinal) { return IsDateTime2(ordinal) ? typeof(DateTime) : reader.GetFieldType(ordinal); }
            public override bool GetBoolean(int ordinal) { return reader.GetBoolean(ordinal); }
            public override byte GetByte(int ordinal) { return reader.GetByte(ordinal); }
            public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) { return reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length); }
            public override char GetChar(int ordinal) { return reader.GetChar(ordinal); }
            public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) { return reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length); }
            public override string GetDataTypeName(int ordinal) { return reader.GetDataTypeName(ordinal); }
            public override DateTime GetDateTime(int ordinal) { return reader.GetDateTime(ordinal); }
            public override decimal GetDecimal(int ordinal) { return reader.GetDecimal(ordinal); }
            public override double GetDouble(int ordinal) { return reader.GetDouble(ordinal); }
            public override IEnumerator GetEnumerator() { return new DbEnumerator(this); }
            public override float GetFloat(int ordinal) { return reader.GetFloat(ordinal); }
            public override Guid GetGuid(int ordinal) { return reader.GetGuid(ordinal); }
            public override short GetInt16(int ordinal) { return reader.GetInt16(ordinal); }
            public override int GetInt32(int ordinal) { return reader.GetInt32(ordinal); }
            public override long GetInt64(int ordinal) { return reader.GetInt64(ordinal); }
            public override string GetName(int ordinal) { return reader.GetName(ordinal); }
            public override int GetOrdinal(string name) { return reader.GetOrdinal(name); }
            public override string GetString(int ordinal) { return reader.GetString(ordinal); }
            public override bool IsDBNull(int ordinal) { return reader.IsDBNull(ordinal); }
            public override bool NextResult() { return reader.NextResult(); }
            public override bool Read() { return reader.Read(); }
            public override void Close() { reader.Close(); }

            private bool IsDateTime2(int ordinal)
            {
                return (reader.GetDataTypeName(ordinal) ?? string.Empty).StartsWith("datetime2", StringComparison.OrdinalIgnoreCase);
            }
        }
    }
}
