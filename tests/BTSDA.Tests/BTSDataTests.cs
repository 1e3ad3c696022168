/*
 * Tests BTSData.WritData against a real SQLite file. The constructor builds the schema in an empty
 * temporary file and points ADODB_SQLITE at it, so that WritData writes there. Each test then
 * reads the rows back through Query, and Dispose clears the variable and deletes the file. xUnit
 * makes a new instance for each test, so every test starts from an empty schema.
 */
using System;
using System.IO;
using Mono.Data.Sqlite;
using Xunit;

namespace BTSDA.Tests
{
    /// <summary>
    /// Each test writes to its own database file made from BTSData/schema.sql, which the ADODB
    /// stand-in opens through ADODB_SQLITE.
    /// </summary>
    public class BTSDataTests : IDisposable
    {
        private readonly string _file = Path.GetTempFileName();

        public BTSDataTests()
        {
            // The schema goes in before the variable is set; SQLite takes the zero-length file
            // from GetTempFileName as an empty database.
            Query(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "schema.sql")));
            Environment.SetEnvironmentVariable("ADODB_SQLITE", _file);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("ADODB_SQLITE", null);
            File.Delete(_file);
        }

        /// <summary>
        /// Opens a fresh connection on each call and returns the first column of the first row:
        /// group_concat and text come back as strings, count(*) as a long (hence 1L).
        /// </summary>
        private object Query(string sql)
        {
            using (var db = new SqliteConnection("Data Source=" + _file))
            {
                db.Open();
                using (var cmd = new SqliteCommand(sql, db))
                    return cmd.ExecuteScalar();
            }
        }

        [Fact]
        public void OkResultsNumberTheBarcodesRowsAndPassTheSummary()
        {
            var data = new BTSData.BTSData();
            Assert.Equal("OK", data.WritData("XXW123", "1", "PC-01", "B1", "OK", "1", "2", "3", "3.1;3.2;"));
            // The same barcode and station written twice gives two step rows, numbered 1 and 2,
            // while the summary still has one row for the barcode.
            Assert.Equal("OK", data.WritData("XXW123", "1", "PC-01", "B1", "OK", "1", "2", "3", "3.3;"));

            Assert.Equal("1,2", Query("select group_concat(No) from WCP123001_05A"));
            // The summary points at the latest step row by its read-back number and date.
            Assert.Equal("0|2|0", Query("select result || '|' || 自動編號5 || '|' || Result5 from WCP123001_00A"));
            Assert.Equal(1L, Query("select count(*) from WCP123001_00A s join WCP123001_05A r on r.自動編號5 = s.自動編號5 and r.date = s.Date5"));
        }

        /// <summary>
        /// Station 1 writes table _05A and step 5; station 2 writes _06A and step 6, and the
        /// summary's result column names that step.
        /// </summary>
        [Theory]
        [InlineData("1", "WCP123001_05A", "5")]
        [InlineData("2", "WCP123001_06A", "6")]
        public void NgResultNamesTheStationsStepInTheSummary(string station, string table, string step)
        {
            Assert.Equal("OK", new BTSData.BTSData().WritData("XXW123", station, "PC-01", "B1", "NG", "1", "2", "3", "3.1;"));

            Assert.Equal("1", Query("select Result from " + table));
            Assert.Equal(step + "|1", Query("select result || '|' || Result" + step + " from WCP123001_00A"));
        }

        [Fact]
        public void UnknownTypeLetterReturnsTheDatabaseErrorAndClosesTheConnection()
        {
            var data = new BTSData.BTSData();
            // With the letter A in place of W the table name loses its WCP123 prefix, so the
            // insert hits a table the schema lacks.
            var ret = data.WritData("XXA123", "1", "PC-01", "B1", "OK", "1", "2", "3", "3.1;");

            Assert.StartsWith("NG;", ret);
            Assert.Contains("no such table: 001_05A", ret);
            // The connection opens again only if the error path closed it.
            Assert.Equal("OK", data.WritData("XXW123", "1", "PC-01", "B1", "OK", "1", "2", "3", "3.1;"));
        }

        [Fact]
        public void MoreCapacitiesThanCapColumnsFailsThatWriteOnly()
        {
            var data = new BTSData.BTSData();
            // Eleven capacity values, separated by ';', go into one write.
            Assert.StartsWith("NG;", data.WritData("XXW123", "1", "PC-01", "B1", "OK", "1", "2", "3", "1;2;3;4;5;6;7;8;9;10;11;"));

            // The failed row is not kept, and the next write opens the connection again.
            Assert.Equal("OK", data.WritData("XXW123", "1", "PC-01", "B1", "OK", "1", "2", "3", "3.1;"));
            Assert.Equal("1", Query("select group_concat(No) from WCP123001_05A"));
        }
    }
}
