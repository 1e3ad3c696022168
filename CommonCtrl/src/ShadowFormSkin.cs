using System.Drawing;
using System.Windows.Forms;

namespace CommonCtrl
{
    /// <summary>
    /// Translucent window that lies behind its owner, a FormEx, as its shadow; FormEx moves,
    /// resizes and redraws it with itself.
    /// </summary>
    public class ShadowFormSkin : Form
    {
        private const int ShadowWidth = 8;

        public ShadowFormSkin()
        {
            this.FormBorderStyle = FormBorderStyle.None;
            this.ShowInTaskbar = false;
            this.BackColor = Color.Black;
            this.Opacity = 0.3;
        }

        /// <summary>
        /// Takes the owner's size plus the shadow's width on every side.
        /// </summary>
        public void ResizeWnd()
        {
            if (Owner != null)
            {
                this.Size = new Size(Owner.Width + 2 * ShadowWidth, Owner.Height + 2 * ShadowWidth);
            }
        }

        public void DrawShadow()
        {
            this.Invalidate();
        }
    }
}
