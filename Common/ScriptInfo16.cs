using System.Runtime.InteropServices;

namespace Common
{
    /// <summary>
    /// Global part of a script step file in a script .ndc (NdaFile.ReadScriptInfo); shown as it
    /// is by the channel-info window.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ScriptGlbInfo16
    {
    }

    /// <summary>
    /// One step of a script step file (NdaFile.ReadScriptStepInfo).
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ScriptStepInfo16
    {
    }
}
