namespace BTSData.My;

using Microsoft.VisualBasic.ApplicationServices;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

[EditorBrowsable(EditorBrowsableState.Never)]
[GeneratedCode("MyTemplate", "10.0.0.0")]
internal class MyApplication : ApplicationBase
{
    [DebuggerNonUserCode]
    public MyApplication() : base()
    {
    }
}
