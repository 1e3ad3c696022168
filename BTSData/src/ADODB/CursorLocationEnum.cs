/*
 * Mirrors ADO's cursor location values; adUseClientBatch is an alias with the same value 3 as
 * adUseClient.
 */
namespace ADODB;

using System.Runtime.InteropServices;

[TypeIdentifier(@"2a75196c-d9eb-4129-b803-931327f72d5c", @"ADODB.CursorLocationEnum")]
[Guid("0000052F-0000-0010-8000-00AA006D2EA4")]
public enum CursorLocationEnum : int
{
    adUseNone = 1,

    adUseServer = 2,

    adUseClient = 3,

    adUseClientBatch = adUseClient
}
