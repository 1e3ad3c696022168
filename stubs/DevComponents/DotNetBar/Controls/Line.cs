// Stand-in for DevComponents.DotNetBar.Controls.Line (DotNetBar), a control that draws a
// horizontal divider line across its middle in ForeColor.
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar.Controls
{
    public class Line : Control
    {
        public Line()
        {
            SetStyle(ControlStyles.ResizeRedraw, true);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            using (Pen pen = new Pen(ForeColor))
            {
                int y = ClientSize.Height / 2;
                e.Graphics.DrawLine(pen, 0, y, ClientSize.Width, y);
            }
        }
    }
}
