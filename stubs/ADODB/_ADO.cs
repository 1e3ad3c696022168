// Stand-in for the ADODB interop interface _ADO (ADO, COM), the base of Connection15 and Field20.
// WritData uses none of its members, so it declares none.
namespace ADODB;

public interface _ADO
{
}
