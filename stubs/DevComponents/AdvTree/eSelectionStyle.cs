// Stand-in for DevComponents.AdvTree.eSelectionStyle (AdvTree), how the selected node is marked;
// only the value the designer sets.
namespace DevComponents.AdvTree
{
    public enum eSelectionStyle
    {
        /// <summary>
        /// The whole row of the selected node is highlighted.
        /// </summary>
        FullRowSelect
    }
}
