// Stand-in for the ADODB Field object (ADO, COM): one column of a Recordset's current row.
namespace ADODB;

internal class RecordsetField : Field
{
    private readonly Recordset _recordset;
    private readonly int _ordinal;

    public RecordsetField(Recordset recordset, int ordinal)
    {
        _recordset = recordset;
        _ordinal = ordinal;
    }

    public object Value
    {
        get => _recordset.GetValue(_ordinal);
        set => _recordset.SetValue(_ordinal, value);
    }
}
