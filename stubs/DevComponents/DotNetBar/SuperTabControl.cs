// Stand-in for DevComponents.DotNetBar.SuperTabControl (DotNetBar), a tab strip with pages, on a
// TabControl. Pages (SuperTabControlPanel) are TabPages; Tabs lists the SuperTabItems, and adding
// or clearing them adds or removes their pages.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class SuperTabControl : TabControl, ISupportInitialize
    {
        public SuperTabControl()
        {
            Tabs = new SuperTabItemCollection(this);
            ShowToolTips = true;
        }

        /// <summary>
        /// The menu and close boxes at the end of the tab strip; kept only, this tab strip has
        /// neither.
        /// </summary>
        public SuperTabControlBox ControlBox { get; } = new SuperTabControlBox();

        /// <summary>
        /// Whether the user may drag tabs to reorder them; kept only.
        /// </summary>
        public bool ReorderTabsEnabled { get; set; }

        /// <summary>
        /// Font of the selected tab's caption; kept only.
        /// </summary>
        public Font SelectedTabFont { get; set; }

        /// <summary>
        /// Font of the tab captions; kept only, so that it does not reach the pages' controls.
        /// </summary>
        public Font TabFont { get; set; }

        public SuperTabItemCollection Tabs { get; }

        /// <summary>
        /// The item of the selected page, or null when no page is selected.
        /// </summary>
        public new SuperTabItem SelectedTab
        {
            get
            {
                SuperTabControlPanel panel = base.SelectedTab as SuperTabControlPanel;
                return panel == null ? null : panel.TabItem;
            }
        }

        /// <summary>
        /// Index of the selected tab, -1 for none.
        /// </summary>
        public int SelectedTabIndex
        {
            get
            {
                return SelectedIndex;
            }
            set
            {
                SelectedIndex = value;
            }
        }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    /// <summary>
    /// The tabs of a SuperTabControl, in order. Each item's page is added to the control's pages
    /// when the item is added (unless it is there already), and removed when the list is cleared.
    /// </summary>
    public class SuperTabItemCollection : Collection<SuperTabItem>
    {
        private readonly SuperTabControl _owner;

        internal SuperTabItemCollection(SuperTabControl owner)
        {
            _owner = owner;
        }

        protected override void InsertItem(int index, SuperTabItem item)
        {
            base.InsertItem(index, item);
            if (item.AttachedControl != null && !_owner.TabPages.Contains(item.AttachedControl))
            {
                _owner.TabPages.Add(item.AttachedControl);
            }
        }

        protected override void ClearItems()
        {
            foreach (SuperTabItem item in this)
            {
                if (item.AttachedControl != null)
                {
                    _owner.TabPages.Remove(item.AttachedControl);
                }
            }
            base.ClearItems();
        }
    }

    /// <summary>
    /// The item that holds the menu box and close box of a SuperTabControl.
    /// </summary>
    public class SuperTabControlBox : BaseItem
    {
        public BaseItem MenuBox { get; } = new BaseItem();

        public BaseItem CloseBox { get; } = new BaseItem();

        public List<BaseItem> SubItems { get; } = new List<BaseItem>();
    }
}
