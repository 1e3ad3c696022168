// Stand-in for the ADODB Fields collection (ADO, COM) of a Recordset: each item reads and writes
// the recordset's current row.
namespace ADODB;

internal class RecordsetFields : Fields
{
    private readonly Recordset _recordset;

    public RecordsetFields(Recordset recordset)
    {
        _recordset = recordset;
    }

    public Field this[object Index] => new RecordsetField(_recordset, _recordset.Ordinal(Index));
}
