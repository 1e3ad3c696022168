// Stand-in for the ADODB interop interface Fields20 (ADO, COM), between Fields15 and Fields.
// WritData uses none of the members it adds, so it declares none.
namespace ADODB;

public interface Fields20 : Fields15
{
}
