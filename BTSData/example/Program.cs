namespace BTSDataExample;

using Mono.Data.Sqlite;
using System;
using System.IO;

/// <summary>
/// Writes one passed and one failed result for barcode B0001 through BTSData.WritData and prints
/// both returns. The database is the file the ADODB stand-in opens (ADODB_SQLITE, or BTSData.db
/// beside this program); it is made from schema.sql when missing.
/// </summary>
internal static class Program
{
    private static void Main()
    {
        var file = Environment.GetEnvironmentVariable("ADODB_SQLITE");
        if (string.IsNullOrEmpty(file))
            file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BTSData.db");
        if (!File.Exists(file))
        {
            using (var db = new SqliteConnection("Data Source=" + file))
            {
                db.Open();
                using (var sql = new SqliteCommand(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")), db))
                    sql.ExecuteNonQuery();
            }
        }

        var data = new BTSData.BTSData();
        // Type XXW123 writes the WCP123 tables; station 1 writes step 5.
        Console.WriteLine("Writing result OK: " + data.WritData("XXW123", "1", "PC-01", "B0001", "OK", "1", "2", "3", "3.10;3.20;"));
        Console.WriteLine("Writing result NG: " + data.WritData("XXW123", "1", "PC-01", "B0001", "NG", "1", "2", "3", "2.90;3.00;"));
    }
}
