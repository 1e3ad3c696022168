// Stand-in for DevComponents.DotNetBar.eDotNetBarStyle (DotNetBar), the visual theme of a bar or
// control; only the value the designer files set.
namespace DevComponents.DotNetBar
{
    public enum eDotNetBarStyle
    {
        OfficeXP
    }
}
