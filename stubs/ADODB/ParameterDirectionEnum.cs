// Stand-in for ADODB.ParameterDirectionEnum (ADO, COM); only the value WritData passes, with ADO's
// number.
namespace ADODB;

public enum ParameterDirectionEnum : int
{
    adParamInput = 1
}
