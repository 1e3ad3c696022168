// Stand-in for DevComponents.DotNetBar.ElementStyle (DotNetBar), a named set of colours and
// corners that DotNetBar controls paint with. The WinForms controls under these stand-ins paint
// themselves, so the values are only kept.
using System.Drawing;

namespace DevComponents.DotNetBar
{
    public class ElementStyle
    {
        public string Name { get; set; }

        /// <summary>
        /// Name of a predefined style this one is based on.
        /// </summary>
        public string Class { get; set; }

        public eCornerType CornerType { get; set; }

        public Color BackColor { get; set; }

        /// <summary>
        /// End colour of a gradient that starts at BackColor.
        /// </summary>
        public Color BackColor2 { get; set; }

        public int BackColorGradientAngle { get; set; }

        public Color TextColor { get; set; }
    }
}
