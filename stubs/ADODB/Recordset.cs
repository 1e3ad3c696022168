// Stand-in for the ADODB Recordset object (ADO, COM) with a client cursor, on the SQLite connection
// of the Connection stand-in. Open loads all rows of the query; AddNew and field assignments are
// held as a pending row until Update writes it to the query's table (insert or update by the
// table's key) and reads the row back, so generated and converted values are seen as stored.
namespace ADODB;

using Mono.Data.Sqlite;
using System;
using System.Collections.Generic;
using System.Linq;

public class Recordset
{
    private SqliteConnection _db;
    private string _table;
    private List<string> _names;
    private List<int> _keys;
    private List<object[]> _rows;
    private int _pos;
    private object[] _edit;
    private bool[] _changed;
    private bool _isNew;

    public CursorLocationEnum CursorLocation { get; set; }

    public int RecordCount => _rows.Count;

    public Fields Fields => new RecordsetFields(this);

    /// <summary>
    /// Source is a Command (run on its own connection) or SQL text (run on ActiveConnection).
    /// Cursor and lock types are not needed: every opened recordset can be edited.
    /// </summary>
    public void Open(object Source, object ActiveConnection, CursorTypeEnum CursorType, LockTypeEnum LockType)
    {
        var command = Source as Command;
        var connection = command != null ? command.ActiveConnection : (Connection)ActiveConnection;
        using (var sql = new SqliteCommand(command != null ? command.CommandText : (string)Source, connection.Db))
        {
            if (command != null)
            {
                foreach (var parameter in command.Parameters.Items)
                    sql.Parameters.Add(new SqliteParameter { Value = parameter.Value });
            }

            using (var reader = sql.ExecuteReader())
            {
                var schema = reader.GetSchemaTable();
                _names = new List<string>();
                _keys = new List<int>();
                for (var i = 0; i < reader.FieldCount; i++)
                {
                    _names.Add(reader.GetName(i));
                    if (schema.Rows[i]["IsKey"] is true)
                        _keys.Add(i);
                }

                _table = schema.Rows.Count > 0 ? schema.Rows[0]["BaseTableName"] as string : null;
                _rows = new List<object[]>();
                while (reader.Read())
                    _rows.Add(ReadRow(reader));
            }
        }

        _db = connection.Db;
        _pos = 0;
        _edit = null;
    }

    public void AddNew()
    {
        _edit = Enumerable.Repeat((object)DBNull.Value, _names.Count).ToArray();
        _changed = new bool[_names.Count];
        _isNew = true;
    }

    /// <summary>
    /// Writes the pending row: a new row is inserted and read back by its rowid, an edited one is
    /// updated and read back by the table's key.
    /// </summary>
    public void Update()
    {
        if (_edit == null)
            return;
        var columns = Enumerable.Range(0, _names.Count).Where(i => _changed[i]).ToList();
        using (var sql = new SqliteCommand(_db))
        {
            string where;
            if (_isNew)
            {
                sql.CommandText = "insert into " + Quote(_table) + " (" + string.Join(", ", columns.Select(i => Quote(_names[i])))
                    + ") values (" + string.Join(", ", columns.Select(i => "?")) + ")";
                AddValues(sql, columns, _edit);
                where = "rowid = last_insert_rowid()";
            }
            else
            {
                if (_keys.Count == 0)
                    throw new InvalidOperationException("Insufficient key column information for updating or refreshing.");
                sql.CommandText = "update " + Quote(_table) + " set " + string.Join(", ", columns.Select(i => Quote(_names[i]) + " = ?"))
                    + " where " + KeyCondition();
                AddValues(sql, columns, _edit);
                AddValues(sql, _keys, _rows[_pos]);
                where = KeyCondition();
            }

            sql.ExecuteNonQuery();
            sql.CommandText = "select * from " + Quote(_table) + " where " + where;
            sql.Parameters.Clear();
            if (!_isNew)
                AddValues(sql, _keys, _edit);
            using (var reader = sql.ExecuteReader())
            {
                reader.Read();
                if (_isNew)
                {
                    _rows.Add(ReadRow(reader));
                    _pos = _rows.Count - 1;
                }
                else
                {
                    _rows[_pos] = ReadRow(reader);
                }
            }
        }

        _edit = null;
    }

    /// <summary>
    /// Drops the pending new or edited row; the current row is as it was before.
    /// </summary>
    public void CancelUpdate()
    {
        _edit = null;
    }

    public void Close()
    {
        _db = null;
        _rows = null;
        _edit = null;
    }

    /// <summary>
    /// Column ordinal for a name (case does not matter, as in SQL Server) or an ordinal.
    /// </summary>
    internal int Ordinal(object index)
    {
        var ordinal = index is int i ? i : _names.FindIndex(n => string.Equals(n, index as string, StringComparison.OrdinalIgnoreCase));
        if (ordinal < 0 || ordinal >= _names.Count)
            throw new ArgumentException("Item cannot be found in the collection corresponding to the requested name or ordinal.");
        return ordinal;
    }

    internal object GetValue(int ordinal)
    {
        return (_edit ?? _rows[_pos])[ordinal];
    }

    /// <summary>
    /// The first assignment to a loaded row starts editing a copy of it.
    /// </summary>
    internal void SetValue(int ordinal, object value)
    {
        if (_edit == null)
        {
            _edit = (object[])_rows[_pos].Clone();
            _changed = new bool[_names.Count];
            _isNew = false;
        }

        _edit[ordinal] = value;
        _changed[ordinal] = true;
    }

    private string KeyCondition()
    {
        return string.Join(" and ", _keys.Select(i => Quote(_names[i]) + " = ?"));
    }

    private static void AddValues(SqliteCommand sql, IEnumerable<int> columns, object[] row)
    {
        foreach (var i in columns)
            sql.Parameters.Add(new SqliteParameter { Value = row[i] });
    }

    private static object[] ReadRow(SqliteDataReader reader)
    {
        var row = new object[reader.FieldCount];
        reader.GetValues(row);
        return row;
    }

    private static string Quote(string name)
    {
        return "[" + name.Replace("]", "]]") + "]";
    }
}
