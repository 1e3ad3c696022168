// Stand-in for the ADODB Connection object (ADO, COM), which WritData opens against the factory's
// SQL Server. This one opens a SQLite database file on this machine instead: the file named by the
// environment variable ADODB_SQLITE, or BTSData.db in the program folder when it is not set. The
// connection string, user and password given to Open are not used. SQL runs as written: SQLite
// reads [bracketed] names and ? parameters, and getdate() is added as a function below.
namespace ADODB;

using Mono.Data.Sqlite;
using System;
using System.IO;

public class Connection : Connection15
{
    private SqliteConnection _db;

    static Connection()
    {
        SqliteFunction.RegisterFunction(typeof(GetDateFunction));
    }

    public string ConnectionString { get; set; }

    /// <summary>
    /// The open SQLite connection, for Recordset.
    /// </summary>
    internal SqliteConnection Db => _db;

    public void Open(string ConnectionString, string UserID, string Password)
    {
        // As in ADO, an open connection must be closed before it is opened again.
        if (_db != null)
            throw new InvalidOperationException("Operation is not allowed when the object is open.");
        var file = Environment.GetEnvironmentVariable("ADODB_SQLITE");
        if (string.IsNullOrEmpty(file))
            file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "BTSData.db");
        var db = new SqliteConnection("Data Source=" + file);
        db.Open();
        this.ConnectionString = ConnectionString;
        _db = db;
    }

    public void Close()
    {
        _db.Close();
        _db = null;
    }

    /// <summary>
    /// SQL Server's getdate(): the local date and time of the machine that holds the database.
    /// </summary>
    [SqliteFunction(Name = "getdate", Arguments = 0, FuncType = FunctionType.Scalar)]
    private class GetDateFunction : SqliteFunction
    {
        public override object Invoke(object[] args)
        {
            return DateTime.Now;
        }
    }
}
