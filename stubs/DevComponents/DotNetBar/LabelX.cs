// Stand-in for DevComponents.DotNetBar.LabelX (DotNetBar), a label with a styled background, on a
// Label.
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class LabelX : Label
    {
        /// <summary>
        /// The background style; kept only, the Label paints with its own colours.
        /// </summary>
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
    }
}
