/*
 * Declares the Fields15 COM collection interface, derived from _Collection, whose indexer takes a
 * VARIANT name or position and returns a Field interface pointer; Fields redeclares the same
 * indexer.
 */
namespace ADODB;

using System;
using System.Runtime.InteropServices;

[ComImport, Guid("00000506-0000-0010-8000-00AA006D2EA4"), TypeIdentifier]
public interface Fields15 : _Collection
{
    #region Property
        
    #pragma warning disable 0108
    /// <summary>
    /// Get this -  Item
    /// </summary>
    [DispId(0)]
    Field this[[In, MarshalAs(UnmanagedType.Struct)] object Index]
    {
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Interface)]
        get;
    }
    #pragma warning restore 0108

    #endregion
}
