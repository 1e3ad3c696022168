// Stand-in for DevComponents.DotNetBar.BaseItem (DotNetBar), the base of the items that bars and
// tab strips hold. Here it is a ToolStripButton, so that a Bar (a ToolStrip) can hold it.
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class BaseItem : ToolStripButton
    {
        /// <summary>
        /// Whether the user may change the item at run time; kept only.
        /// </summary>
        public bool CanCustomize { get; set; } = true;

        public virtual string Tooltip
        {
            get
            {
                return ToolTipText;
            }
            set
            {
                ToolTipText = value;
            }
        }
    }
}
