// Stand-in for the ADODB Command object (ADO, COM). Recordset.Open runs its text with its parameters
// on its connection.
namespace ADODB;

public class Command
{
    public Connection ActiveConnection { get; set; }

    public string CommandText { get; set; }

    public Parameters Parameters { get; } = new Parameters();

    /// <summary>
    /// Name, type, direction and size are not needed by SQLite, which binds by position and takes
    /// the type from the value.
    /// </summary>
    public Parameter CreateParameter(string Name, DataTypeEnum Type, ParameterDirectionEnum Direction, int Size, object Value)
    {
        return new Parameter { Value = Value };
    }
}
