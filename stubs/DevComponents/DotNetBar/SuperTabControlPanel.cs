// Stand-in for DevComponents.DotNetBar.SuperTabControlPanel (DotNetBar), the page that a
// SuperTabItem shows, on a TabPage.
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class SuperTabControlPanel : TabPage
    {
        /// <summary>
        /// The tab item whose page this is.
        /// </summary>
        public SuperTabItem TabItem { get; set; }
    }
}
