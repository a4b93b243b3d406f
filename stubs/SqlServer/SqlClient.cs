// Stand-in for SQL Server's context connection: only the members the stored procedures call.
// The tables come from the stand-in's database, SqlServerHost.Database.
namespace System.Data.SqlClient
{
    public class SqlConnection : IDisposable
    {
        public SqlConnection(String connectionString) {
        }

        public SqlCommand CreateCommand() {
            return new SqlCommand();
        }

        public void Dispose() {
        }
    }

    public class SqlCommand
    {
        public String CommandText { get; set; }

        public Int32 CommandTimeout { get; set; }
    }

    public class SqlDataAdapter
    {
        private readonly String commandText;

        public SqlDataAdapter(SqlCommand command) {
            commandText = command.CommandText;
        }

        /// <summary>
        /// Runs "SELECT * FROM [dbo].[name]": the table's columns by name and type, then its rows.
        /// </summary>
        public Int32 Fill(DataTable dataTable) {
            String name = commandText.Substring(commandText.LastIndexOf('[') + 1).TrimEnd(']');
            DataTable source = SqlServerHost.Database.Tables[name];
            if (source == null)
                throw new InvalidOperationException("Invalid object name '" + name + "'.");
            foreach (DataColumn column in source.Columns)
                dataTable.Columns.Add(column.ColumnName, column.DataType);
            foreach (DataRow row in source.Rows)
                dataTable.Rows.Add(row.ItemArray);
            return source.Rows.Count;
        }
    }
}
