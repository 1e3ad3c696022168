// Stand-in for DevComponents.DotNetBar.Bar (DotNetBar), a tool bar that holds ButtonItems, on a
// ToolStrip placed where the designer puts it.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class Bar : ToolStrip, ISupportInitialize
    {
        public Bar()
        {
            Dock = DockStyle.None;
            GripStyle = ToolStripGripStyle.Hidden;
            AutoSize = false;
        }

        /// <summary>
        /// Whether the user may change the bar at run time; kept only.
        /// </summary>
        public bool CanCustomize { get; set; } = true;

        /// <summary>
        /// Row of the bar within its dock site; kept only.
        /// </summary>
        public int DockLine { get; set; }

        public eDotNetBarStyle Style { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // A separator line in the gap before each button that begins a group.
            foreach (ToolStripItem item in Items)
            {
                ButtonItem button = item as ButtonItem;
                if (button != null && button.BeginGroup && button.Visible)
                {
                    int x = button.Bounds.Left - 4;
                    e.Graphics.DrawLine(SystemPens.ControlDark, x, button.Bounds.Top + 2, x, button.Bounds.Bottom - 2);
                }
            }
        }
    }
}
