namespace BTSData.My;

using Microsoft.VisualBasic.Devices;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;

[EditorBrowsable(EditorBrowsableState.Never)]
[GeneratedCode("MyTemplate", "10.0.0.0")]
internal class MyComputer : Computer
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DebuggerHidden]
    public MyComputer() : base()
    {
    }
}
