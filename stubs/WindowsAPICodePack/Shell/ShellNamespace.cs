// Stand-in for the namespace Microsoft.WindowsAPICodePack.Shell (Windows API Code Pack).
// Export/ExportGeneralCsv.cs names it in a using directive but uses none of its types; this empty
// internal class only makes the namespace exist so that the directive compiles.
namespace Microsoft.WindowsAPICodePack.Shell
{
    internal static class ShellNamespace
    {
    }
}
