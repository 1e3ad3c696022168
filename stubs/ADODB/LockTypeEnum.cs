// Stand-in for ADODB.LockTypeEnum (ADO, COM); only the value WritData passes, with ADO's number.
namespace ADODB;

public enum LockTypeEnum : int
{
    adLockOptimistic = 3
}
