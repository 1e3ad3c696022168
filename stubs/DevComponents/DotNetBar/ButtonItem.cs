// Stand-in for DevComponents.DotNetBar.ButtonItem (DotNetBar), a button on a Bar. Text, Image,
// Enabled and Click are those of the ToolStripButton beneath BaseItem.
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class ButtonItem : BaseItem
    {
        private bool _beginGroup;

        /// <summary>
        /// Starts a new group of buttons: a gap is left before the button, and the Bar draws a
        /// separator line in it.
        /// </summary>
        public bool BeginGroup
        {
            get
            {
                return _beginGroup;
            }
            set
            {
                _beginGroup = value;
                Margin = new Padding(value ? 7 : 0, 1, 0, 2);
            }
        }
    }
}
