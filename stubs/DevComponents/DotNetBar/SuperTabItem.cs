// Stand-in for DevComponents.DotNetBar.SuperTabItem (DotNetBar), one tab of a SuperTabControl.
// Its Text and Tooltip are shown by the page it is attached to (a TabPage).
namespace DevComponents.DotNetBar
{
    public class SuperTabItem : BaseItem
    {
        private SuperTabControlPanel _attachedControl;

        /// <summary>
        /// The page shown when this tab is selected. It takes over the tab's text and tooltip.
        /// </summary>
        public SuperTabControlPanel AttachedControl
        {
            get
            {
                return _attachedControl;
            }
            set
            {
                _attachedControl = value;
                if (value != null)
                {
                    value.Text = Text;
                    value.ToolTipText = Tooltip;
                }
            }
        }

        /// <summary>
        /// Whether the item is shared between bars; kept only.
        /// </summary>
        public bool GlobalItem { get; set; }

        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
                if (_attachedControl != null)
                {
                    _attachedControl.Text = value;
                }
            }
        }

        public override string Tooltip
        {
            get
            {
                return base.Tooltip;
            }
            set
            {
                base.Tooltip = value;
                if (_attachedControl != null)
                {
                    _attachedControl.ToolTipText = value;
                }
            }
        }
    }
}
