using System;
using System.Data;
using Xunit;

// Runs the stored procedures through the SQL Server stand-in on stubs/SqlServer/factors.xml.
public class DatabaseConsistencyTests
{
    /// <summary>
    /// The host's database and result list are static and shared, so every test starts here. A
    /// freshly read DataSet keeps one test's edits out of the next, and the DataSet is returned so
    /// a test can alter tables before running a procedure.
    /// </summary>
    private static DataSet Factors()
    {
        var database = new DataSet();
        database.ReadXml("factors.xml");
        SqlServerHost.Database = database;
        SqlServerHost.ResultSets.Clear();
        return database;
    }

    /// <summary>
    /// Rows are compared by index, so the order in which rows are sent matters as well as the
    /// count.
    /// </summary>
    private static void AssertRows(DataTable resultSet, params Object[][] rows)
    {
        Assert.Equal(rows.Length, resultSet.Rows.Count);
        for (var i = 0; i < rows.Length; ++i)
            Assert.Equal(rows[i], resultSet.Rows[i].ItemArray);
    }

    [Fact]
    public void FactorTableVerificationSendsChangedAndMissingRows()
    {
        Factors();
        DatabaseConsistencySql.FactorTableVerification();
        // Row 1 is equal, row 3 differs only in the skipped is_user_defined, live row 5 has no reference.
        Assert.Equal(2, SqlServerHost.ResultSets.Count);
        // Missing values are expected as DBNull.Value, the value a DataRow's ItemArray holds for
        // an empty field, not as C# null.
        AssertRows(SqlServerHost.ResultSets[0],
            new Object[] { 2, "length", false },
            new Object[] { DBNull.Value, DBNull.Value, DBNull.Value });
        AssertRows(SqlServerHost.ResultSets[1],
            new Object[] { 2, "height", false },
            new Object[] { 4, "price", true });
    }

    [Fact]
    public void FactorClassVerificationSendsMissingPairsOnly()
    {
        Factors();
        DatabaseConsistencySql.FactorClassVerification();
        // Pair (1, 20) differs only in the skipped id and is_required.
        Assert.Equal(2, SqlServerHost.ResultSets.Count);
        AssertRows(SqlServerHost.ResultSets[0], new Object[] { DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value });
        AssertRows(SqlServerHost.ResultSets[1], new Object[] { 3, 2, 10, true });
    }

    [Fact]
    public void DuplicateLiveKeysThrowBeforeAnyResultSet()
    {
        // This adds a second row with id 2 to the factor table.
        Factors().Tables["factor"].Rows.Add(2, "width", false);
        Assert.Throws<ApplicationException>(() => DatabaseConsistencySql.FactorTableVerification());
        // Factors is called again so the duplicate factor row is gone before the class table gets
        // a second (1, 20) pair.
        Factors().Tables["factor_object_class"].Rows.Add(9, 1, 20, false);
        Assert.Throws<ApplicationException>(() => DatabaseConsistencySql.FactorClassVerification());
        // The list is checked only after both calls, which shows that neither procedure sent a
        // result set before throwing.
        Assert.Empty(SqlServerHost.ResultSets);
    }

    [Fact]
    public void UnequalColumnCountsThrow()
    {
        // Removing a column leaves the table one column short, and the test expects an
        // ArgumentException for that.
        Factors().Tables["factor"].Columns.Remove("name");
        Assert.Throws<ArgumentException>(() => DatabaseConsistencySql.FactorTableVerification());
        Factors().Tables["factor_object_class"].Columns.Remove("is_required");
        Assert.Throws<ArgumentException>(() => DatabaseConsistencySql.FactorClassVerification());
    }
}
