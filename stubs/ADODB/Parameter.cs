// Stand-in for the ADODB Parameter object (ADO, COM), made by Command.CreateParameter.
namespace ADODB;

/// <summary>
/// Only the value is kept: SQLite binds it to the next ? placeholder and takes its type from it.
/// </summary>
public class Parameter
{
    public object Value { get; set; }
}
