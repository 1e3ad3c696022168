/*
 * Exposes the ADO Connection15 COM interface with only its ConnectionString property, marshalled
 * as a BSTR for get and set at dispatch ID 0, which COM treats as the default member.
 */
namespace ADODB;

using System;
using System.Runtime.InteropServices;
using System.Reflection;

[ComImport, Guid("00000515-0000-0010-8000-00AA006D2EA4"), TypeIdentifier, DefaultMember("ConnectionString")]
public interface Connection15 : _ADO
{
    #region Property
        
    #pragma warning disable 0108
    /// <summary>
    /// Get ConnectionString
    /// </summary>
    [DispId(0)]
    string ConnectionString
    {
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.BStr)]
        get;
        [DispId(0)]
        [param:In]
        [param: MarshalAs(UnmanagedType.BStr)]
        set;
    }
    #pragma warning restore 0108

    #endregion
}
