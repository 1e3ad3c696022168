// Stand-in for DevComponents.DotNetBar.eCornerType (DotNetBar), the corner shape of an
// ElementStyle; only the value the designer files set.
namespace DevComponents.DotNetBar
{
    public enum eCornerType
    {
        Square
    }
}
