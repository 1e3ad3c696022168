// Stand-in for DevComponents.DotNetBar.eCheckBoxStyle (DotNetBar), the kind of check box a tree
// node shows; only the value ParamSet sets.
namespace DevComponents.DotNetBar
{
    public enum eCheckBoxStyle
    {
        CheckBox
    }
}
