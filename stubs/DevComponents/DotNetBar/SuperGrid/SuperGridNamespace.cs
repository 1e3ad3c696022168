// Stand-in for the namespace DevComponents.DotNetBar.SuperGrid (DotNetBar's grid control).
// ChildFrame.cs names it in a using directive but uses none of its types; this empty internal
// class only makes the namespace exist so that the directive compiles.
namespace DevComponents.DotNetBar.SuperGrid
{
    internal static class SuperGridNamespace
    {
    }
}
