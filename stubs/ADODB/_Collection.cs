// Stand-in for the ADODB interop interface _Collection (ADO, COM), the base of Fields15.
// WritData uses none of its members, so it declares none.
namespace ADODB;

public interface _Collection
{
}
