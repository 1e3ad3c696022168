/*
 * Declares the Field20 COM interface that Field extends, holding only a Value property;
 * UnmanagedType.Struct marshals the object as a VARIANT, and dispatch ID 0 makes Value the default
 * member.
 */
namespace ADODB;

using System;
using System.Runtime.InteropServices;
using System.Reflection;

[ComImport, TypeIdentifier, DefaultMember("Value"), Guid("0000054C-0000-0010-8000-00AA006D2EA4")]
public interface Field20 : _ADO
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
