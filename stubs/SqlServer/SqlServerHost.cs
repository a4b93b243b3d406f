// Stand-in for SQL Server: runs one of the CLR routines on a database read from a file and prints
// what SQL Server would return to the caller.
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using System.Xml;

public static class SqlServerHost
{
    /// <summary>The stand-in's database, read by the context connection.</summary>
    public static DataSet Database = new DataSet();

    /// <summary>The result sets sent through SqlContext.Pipe, in the order they were sent.</summary>
    public static readonly List<DataTable> ResultSets = new List<DataTable>();

    public static Int32 Main(String[] args) {
        if (args.Length != 2) {
            Console.Error.WriteLine("Usage: SqlServerHost.exe FactorTableVerification|FactorClassVerification|XmlGroupingFunc <file>");
            return 2;
        }
        try {
            if (args[0] == "XmlGroupingFunc") {
                using (XmlReader reader = XmlReader.Create(args[1]))
                    Console.WriteLine(GarveTra.XmlGroupingFunc(new SqlXml(reader)).Value);
                return 0;
            }
            Database.ReadXml(args[1]);
            if (args[0] == "FactorTableVerification")
                DatabaseConsistencySql.FactorTableVerification();
            else if (args[0] == "FactorClassVerification")
                DatabaseConsistencySql.FactorClassVerification();
            else
                throw new ArgumentException("Unknown routine: " + args[0]);
        }
        catch (Exception e) {
            Console.Error.WriteLine(e.Message);
            return 1;
        }
        foreach (DataTable resultSet in ResultSets) {
            var names = new List<String>();
            foreach (DataColumn column in resultSet.Columns)
                names.Add(column.ColumnName);
            Console.WriteLine(String.Join("\t", names));
            foreach (DataRow row in resultSet.Rows)
                Console.WriteLine(String.Join("\t", Array.ConvertAll(row.ItemArray, v => v is DBNull ? "NULL" : v.ToString())));
            Console.WriteLine();
        }
        return 0;
    }
}
