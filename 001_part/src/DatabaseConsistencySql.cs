using System;
using System.Data;
using System.Data.SqlClient;
using Microsoft.SqlServer.Server;

/// <summary>
/// CLR stored procedures comparing reference tables with live tables; each procedure sends two
/// result sets of equal row count, row N of the first pairing with row N of the second.
/// </summary>
public class DatabaseConsistencySql {

	/// <summary>
	/// Reference tables are read first and drive the comparison; live rows with no reference
	/// counterpart are never reported.
	/// </summary>
	private static readonly String etalonTableName = "[dbo].[e_factor]";
	private static readonly String currentTableName = "[dbo].[factor]";
	private static readonly String factorClassEtalonTableName = "[dbo].[e_factor_object_class]";
	private static readonly String factorClassCurrentTableName = "[dbo].[factor_object_class]";
	
    /// <summary>
    /// Метод возвращает набор строк из эталонной таблицы факторов,
    /// отличающихся от соответствующих строк текущей таблицы факторов.
    /// </summary>
    [SqlProcedure]
	public static void FactorTableVerification() {
		DataTable tableEtalon = new DataTable();
        DataTable tableCurrent = new DataTable();
		// The context connection runs inside the calling session, so both reads see that session's
		// transaction and no network connection is opened.
		using (SqlConnection connection = new SqlConnection("context connection=true")) {
            SqlCommand command = connection.CreateCommand();
            // Zero disables the command timeout, so a full read of a large table is never cut off.
            command.CommandTimeout = 0;
			command.CommandText = "SELECT * FROM " + etalonTableName;
			SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
			dataAdapter.Fill(tableEtalon);
            
			command.CommandText = "SELECT * FROM " + currentTableName;
			dataAdapter = new SqlDataAdapter(command);
			dataAdapter.Fill(tableCurrent);
		}

        // Таблицы должны состоять из одинакового кол-ва столбцов
        if (tableEtalon.Columns.Count != tableCurrent.Columns.Count)
            throw new ArgumentException("Количество столбцов в эталонной и текущей таблицах не совпадает.");
        
        // Результирующая таблица, которая будет возвращена функцией
        DataTable tableUpdate = tableCurrent.Clone();
        // Установим столбцы таблицы-результата в режим, 
        // разрешающий вставку строк, в которых одни или несколько столбцов содержат DBNull 
        foreach (DataColumn column in tableUpdate.Columns) 
            column.AllowDBNull = true;
        
        DataTable tableOld = tableEtalon.Clone();
        
        foreach (DataRow etalonRow in tableEtalon.Rows) {
            // The id value is concatenated into a DataTable filter expression, so matching relies
            // on id formatting as a plain numeric literal; a null id yields "id = ", which Select
            // rejects.
            String filter = "id = " + etalonRow["id"];
            // Select scans tableCurrent for each reference row, so the cost grows with the product
            // of the two row counts.
            DataRow[] findRows = tableCurrent.Select(filter);
            if (findRows.Length == 1) {  
                DataRow findedRow = findRows[0];
                
                // Перебираем все совпадаемые стобцы строк и проверяем их на равенство
                Boolean isRowEqual = true;
                // Columns are taken by name from the reference table, so a live table with equal
                // column count but a different column name throws here.
                foreach (DataColumn column in tableEtalon.Columns) {
                    // Object.Equals on boxed values: DBNull equals DBNull, but an Int32 never
                    // equals an Int64 holding the same number, so column types must match between
                    // the two tables.
                    if (!etalonRow[column.ColumnName].Equals(findedRow[column.ColumnName])) {
                        // Пропускаем столбцы, факт соответствия которых зависит не только от значения в текущей строке
                        if (column.ColumnName == "is_user_defined") continue;
                        isRowEqual = false;
                        break;
                    }
                }
                // Если строки не равны, добавляем их в результат
                if (!isRowEqual) {
                    // В таблицу-результат вносим новые данные из текущей таблицы
                    tableUpdate.Rows.Add(findedRow.ItemArray);
                    // В старую таблицу - старые данные из эталонной
                    tableOld.Rows.Add(etalonRow.ItemArray);
                }
            }
            else if (findRows.Length > 1) {
                // Duplicate ids in the live table abort the whole procedure before any result set
                // is sent.
                throw new ApplicationException(
                    "В таблице (" + currentTableName + ") существует несколько строк с однкаовым значением id = " + etalonRow["id"]);
            }
            // Иначе (строка отсутствует в текущей таблице)
            else {
                // Вносим в обновленную таблицу пустую строку, которая говорит о том,
                // что строка с заданным значением id в текущей таблице отсутствует
                DataRow newTableUpdateRow = tableUpdate.NewRow();
                // Все остальные столбцы по умолчанию представляют собой DBNull
                // Добавляем новую строку в таблицу
                tableUpdate.Rows.Add(newTableUpdateRow);
                // В старой таблице представляем строку, которая отсутствует в действительности
                tableOld.Rows.Add(etalonRow.ItemArray);
            }
        }
        
        // Results are sent only after the loop, so an exception above leaves the caller with no
        // partial output.
        ReturnTable(SqlContext.Pipe, tableUpdate);
        ReturnTable(SqlContext.Pipe, tableOld);
	}
    
    /// <summary>
    /// Every column is declared as sql_variant, so callers receive original types wrapped in
    /// variants; a column type sql_variant cannot hold makes SetValue fail.
    /// </summary>
    private static void ReturnTable(SqlPipe pipe, DataTable dataTable) {
        // Описание мета-данных результирующей таблицы
        var metaData = new System.Collections.Generic.List<SqlMetaData>();
        // Column order in the metadata follows dataTable, matching the index-based SetValue below.
        foreach (DataColumn dataColumn in dataTable.Columns) 
            metaData.Add(new SqlMetaData(dataColumn.ColumnName, SqlDbType.Variant));
        // Таблица-запись, принимающая мета-данные и содержимое таблицы
        var record = new SqlDataRecord(metaData.ToArray());
        // Начало передачи таблицы
        pipe.SendResultsStart(record);
        // Перебор строк таблицы
        foreach (DataRow row in dataTable.Rows) {
            // Перебор столбцов
            for (var i = 0; i < dataTable.Columns.Count; ++i)
                record.SetValue(i, row[i]);
            // Передача записи
            pipe.SendResultsRow(record);
        }
        // Окончание передачи таблицы
        pipe.SendResultsEnd();
    }
    
    /// <summary>
    /// Метод возвращает набор строк из эталонной таблицы факторов
    /// для объектов разного объектного класса,
    /// отличающихся от соответствующих строк текущей таблицы факторов.
    /// </summary>
    [SqlProcedure]
    public static void FactorClassVerification() {
        DataTable tableEtalon = new DataTable();
        DataTable tableCurrent = new DataTable();
        using (SqlConnection connection = new SqlConnection("context connection=true")) {
            SqlCommand command = connection.CreateCommand();
            command.CommandTimeout = 0;
            command.CommandText = "SELECT * FROM " + factorClassEtalonTableName;
            SqlDataAdapter dataAdapter = new SqlDataAdapter(command);
            dataAdapter.Fill(tableEtalon);
            
            command.CommandText = "SELECT * FROM " + factorClassCurrentTableName;
            dataAdapter = new SqlDataAdapter(command);
            dataAdapter.Fill(tableCurrent);
        }
        
        // Таблицы должны состоять из одинакового кол-ва столбцов
        if (tableEtalon.Columns.Count != tableCurrent.Columns.Count)
            throw new ArgumentException("Количество столбцов в эталонной и текущей таблицах не совпадает.");
        
        // Результирующая таблица, которая будет возвращена функцией
        DataTable tableUpdate = tableCurrent.Clone();
        // Установим столбцы таблицы-результата в режим,
        // разрешающий вставку строк, в которых одни или несколько столбцов содержат DBNull
        foreach (DataColumn column in tableUpdate.Columns)
            column.AllowDBNull = true;
        
        DataTable tableOld = tableEtalon.Clone();
        
        foreach (DataRow etalonRow in tableEtalon.Rows) {
            // Both key parts are concatenated into the filter; a missing live pair adds an
            // all-DBNull row, including null key columns, to the first result set.
            String filter = "factor_id = " + etalonRow["factor_id"] + " AND object_class_id = " + etalonRow["object_class_id"];
            DataRow[] findRows = tableCurrent.Select(filter);
            if (findRows.Length == 1) {
                DataRow findedRow = findRows[0];
                
                // Перебираем все совпадаемые стобцы строк и проверяем их на равенство
                Boolean isRowEqual = true;
                foreach (DataColumn column in tableEtalon.Columns) {
                    if (!etalonRow[column.ColumnName].Equals(findedRow[column.ColumnName])) {
                        // Пропускаем столбцы, факт соответствия которых зависит не только от значения в текущей строке
                        if (column.ColumnName == "id" || column.ColumnName == "is_required") continue;
                        isRowEqual = false;
                        break;
                    }
                }
                // Если строки не равны, добавляем их в результат
                if (!isRowEqual) {
                    // В таблицу-результат вносим новые данные из текущей таблицы
                    tableUpdate.Rows.Add(findedRow.ItemArray);
                    // В старую таблицу - старые данные из эталонной
                    tableOld.Rows.Add(etalonRow.ItemArray);
                }
            }
            else if (findRows.Length > 1) {
                // Duplicate key pairs in the live table abort the procedure before any output.
                throw new ApplicationException(
                    "В таблице (" + factorClassCurrentTableName + ") существует несколько строк с однковым значением factor_id = " + etalonRow["factor_id"] + " и object_class_id = " + etalonRow["object_class_id"]);
            }
            // Иначе (строка отсутствует в текущей таблице)
            else {
                // Вносим в обновленную таблицу пустую строку, которая говорит о том,
                // что строка с заданными значениями factor_id и object_class_id в текущей таблице отсутствует
                DataRow newTableUpdateRow = tableUpdate.NewRow();
                // Все остальные столбцы по умолчанию представляют собой DBNull
                // Добавляем новую строку в таблицу
                tableUpdate.Rows.Add(newTableUpdateRow);
                // В старой таблице представляем строку, которая отсутствует в действительности
                tableOld.Rows.Add(etalonRow.ItemArray);
            }
        }
        
        ReturnTable(SqlContext.Pipe, tableUpdate);
        ReturnTable(SqlContext.Pipe, tableOld);
    }
}
