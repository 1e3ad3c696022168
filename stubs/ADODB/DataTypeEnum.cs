// Stand-in for ADODB.DataTypeEnum (ADO, COM); only the value WritData passes, with ADO's number.
namespace ADODB;

public enum DataTypeEnum : int
{
    adVarWChar = 202
}
