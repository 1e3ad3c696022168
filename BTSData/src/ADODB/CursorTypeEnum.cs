/*
 * Mirrors ADO's cursor type values, from -1 for unspecified to 3 for static; WritData opens keyset
 * cursors.
 */
namespace ADODB;

using System.Runtime.InteropServices;

[TypeIdentifier(@"2a75196c-d9eb-4129-b803-931327f72d5c", @"ADODB.CursorTypeEnum")]
[Guid("0000051B-0000-0010-8000-00AA006D2EA4")]
public enum CursorTypeEnum : int
{
    adOpenUnspecified = -1,

    adOpenForwardOnly = 0,

    adOpenKeyset = 1,

    adOpenDynamic = 2,

    adOpenStatic = 3
}
