/*
 * Declares the ADO Fields collection with only its indexer; the index is a VARIANT, so WritData
 * looks fields up by name, as "PCM_BarCode", or by position 0.
 */
namespace ADODB;

using System;
using System.Runtime.InteropServices;

[ComImport, Guid("00000564-0000-0010-8000-00AA006D2EA4"), TypeIdentifier]
public interface Fields : Fields20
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
