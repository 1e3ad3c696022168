/*
 * Declares the ADO Field COM interface with only its Value property, redeclared over Field20's
 * with warning 0108 suppressed; the value crosses COM as a VARIANT at dispatch ID 0.
 */
namespace ADODB;

using System;
using System.Runtime.InteropServices;
using System.Reflection;

[ComImport, Guid("00000569-0000-0010-8000-00AA006D2EA4"), DefaultMember("Value"), TypeIdentifier]
public interface Field : Field20
{
    #region Property
        
    #pragma warning disable 0108
    /// <summary>
    /// Get Value
    /// </summary>
    [DispId(0)]
    object Value
    {
        [DispId(0)]
        [return: MarshalAs(UnmanagedType.Struct)]
        get;
        [DispId(0)]
        [param:In]
        [param: MarshalAs(UnmanagedType.Struct)]
        set;
    }
    #pragma warning restore 0108

    #endregion
}
