// Stand-in for SQL Server's pipe to the caller: each result set sent is kept in
// SqlServerHost.ResultSets.
using System;
using System.Data;

namespace Microsoft.SqlServer.Server
{
    public static class SqlContext
    {
        public static SqlPipe Pipe { get; } = new SqlPipe();
    }

    public class SqlPipe
    {
        private DataTable resultSet;

        public void SendResultsStart(SqlDataRecord record) {
            resultSet = new DataTable();
            // Columns are typed Object; SQL Server sends each field's declared type.
            for (var i = 0; i < record.FieldCount; ++i)
                resultSet.Columns.Add(record.GetName(i), typeof(Object));
        }

        public void SendResultsRow(SqlDataRecord record) {
            var values = new Object[record.FieldCount];
            record.GetValues(values);
            resultSet.Rows.Add(values);
        }

        public void SendResultsEnd() {
            SqlServerHost.ResultSets.Add(resultSet);
        }
    }
}
