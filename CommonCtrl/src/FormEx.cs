/*
 * Turns a borderless Windows Forms window into a base form with its own title bar, made of an
 * icon, a title label and Set, Min, Max and Close picture-box buttons, and does the dragging, edge
 * resizing and maximize toggling itself. The title panel, its child controls and the form body
 * share one drag state. Mouse-move hit tests near an edge set the cursor and a MoveType.
 * Mouse-down records the start size, location and screen point, and later left-button moves resize
 * from those via ResizeForm, which checks MinimumSize and MaximumSize. Window creation picks a
 * class drop shadow or a DWM frame extension depending on composition. Certain WM_NCACTIVATE
 * messages start a short background thread that flashes the title, buttons and border through the
 * UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using System.Threading;

namespace CommonCtrl
{
    /// <summary>
    /// 带阴影的通用父窗口
    /// </summary>
    public class FormEx : Form
    {
        /// <summary>
        /// The MaximumSize cap is taken from the primary screen's working area before the controls
        /// are built, so a maximized window stays within that area.
        /// </summary>
        public FormEx()
        {
            this.MaximumSize = new System.Drawing.Size(Screen.PrimaryScreen.WorkingArea.Width, Screen.PrimaryScreen.WorkingArea.Height);
            InitializeComponent();

            // ResizeRedraw matters because OnPaint draws a border sized from the whole form;
            // without it, the old border lines would stay on screen after a resize.
            this.SetStyle(ControlStyles.ResizeRedraw   //控件大小发生变化时，重绘控件
                 | ControlStyles.AllPaintingInWmPaint   //控件忽略擦出Windows消息以减少闪烁
                 | ControlStyles.OptimizedDoubleBuffer, //在缓冲区上绘制，绘制完成后再一次性输出，减少闪烁
                true);
            // This is only the starting value; the CreateParams getter overwrites it when the
            // window handle is created, and WndProc reads it on every WM_NCPAINT.
            m_aeroEnabled = false;
        }

        #region DllImports
        /// <summary>
        /// The fields are sequential ints in left, right, top, bottom order, as
        /// DwmExtendFrameIntoClientArea expects them.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        public struct MARGINS
        {
            public int leftWidth;
            public int rightWidth;
            public int topHeight;
            public int bottomHeight;
        }
        /// <summary>
        /// SetForm uses this pair to read the window style at index -16, add bits to it and write
        /// it back.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern int GetWindowLong(HandleRef hWnd, int nIndex);
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern IntPtr SetWindowLong(HandleRef hWnd, int nIndex, int dwNewLong);
        /// <summary>
        /// Called from WndProc on WM_NCPAINT, and only while composition was found enabled.
        /// </summary>
        [DllImport("dwmapi.dll")]
        public static extern int DwmExtendFrameIntoClientArea(IntPtr hWnd,
ref MARGINS pMarInset);
        [DllImport("dwmapi.dll")]
        public static extern int DwmSetWindowAttribute(IntPtr hwnd, int attr, ref int attrValue, int attrSize);
        /// <summary>
        /// CheckAeroEnabled treats a written value of exactly 1 as enabled.
        /// </summary>
        [DllImport("dwmapi.dll")]
        public static extern int DwmIsCompositionEnabled(ref int pfEnabled);
        #endregion

        /// <summary>
        /// The getter reads the base Form text, and the setter also copies the value to lblTitle,
        /// so the drawn title bar shows the same caption.
        /// </summary>
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
                lblTitle.Text = value;
            }
        }

        /// <summary>
        /// The image has no field of its own: it is the title icon box's background image, so
        /// setting null clears the icon.
        /// </summary>
        [Browsable(true), Description("标题拦图标"), DefaultValue(null)]
        public Image Image
        {
            get
            {
                return pictureBoxTitle.BackgroundImage;
            }
            set
            {
                pictureBoxTitle.BackgroundImage = value;
            }
        }

        /// <summary>
        /// Each of the three button-visibility setters also calls ResetMinBoxLocation, so the
        /// visible buttons close the gap left by a hidden one.
        /// </summary>
        private bool _maxBox = true;
        [Browsable(true), Description("最大图标"), DefaultValue(true)]
        public bool MaxBox
        {
            get
            {
                return _maxBox;
            }
            set
            {
                _maxBox = value;
                pictureBox_Max.Visible = _maxBox;
                ResetMinBoxLocation();
            }
        }

        private bool _minBox = true;
        [Browsable(true), Description("最小图标"), DefaultValue(true)]
        public bool MinBox
        {
            get
            {
                return _minBox;
            }
            set
            {
                _minBox = value;
                pictureBox_Min.Visible = _minBox;
                ResetMinBoxLocation();
            }
        }

        private bool _closeBox = true;
        [Browsable(true), Description("关闭图标"), DefaultValue(true)]
        public bool CloseBox
        {
            get
            {
                return _closeBox;
            }
            set
            {
                _closeBox = value;
                pictureBox_Close.Visible = _closeBox;
                ResetMinBoxLocation();
            }
        }

        /// <summary>
        /// Reads and writes the title panel's height directly; the panel is docked to the top, so
        /// its height decides where the body area starts.
        /// </summary>
        [Browsable(true), Description("标题栏高度"), DefaultValue(44)]
        public int HeadHeight
        {
            get
            {
                return PanleTitle.Height;
            }
            set
            {
                PanleTitle.Height = value;
            }
        }

        /// <summary>
        /// Checked when a drag is armed and when edge cursors are chosen; ResizeWhenMouseMove does
        /// not read it, so changing it in the middle of a drag does not stop that drag.
        /// </summary>
        private bool _enableResize = true;
        [Browsable(true), Description("是否允许改变窗体大小"), DefaultValue(true)]
        public bool EnableResize
        {
            get
            {
                return _enableResize;
            }
            set
            {
                _enableResize = value;
            }
        }

        /// <summary>
        /// Read-only access to the title panel; HeadHeight goes through it.
        /// </summary>
        public Panel PanleTitle
        {
            get
            {
                return this.panelTitle;
            }
        }

        /// <summary>
        /// The Transparent default matches the panel's own starting BackColor, so the getter and
        /// the panel agree before any set.
        /// </summary>
        private Color _titleColor = Color.Transparent;
        public Color TitleColor
        {
            get
            {
                return _titleColor;
            }
            set
            {
                _titleColor = value;
                panelTitle.BackColor = value;
            }
        }

        /// <summary>
        /// Lets a derived form keep the Set button highlighted while its menu is open;
        /// RefreshSetButton combines this flag with the hover state.
        /// </summary>
        private bool _setMenuOpened = false;
        public bool SetMenuOpened
        {
            get
            {
                return _setMenuOpened;
            }
            set
            {
                _setMenuOpened = value;
                RefreshSetButton();
            }
        }

        /// <summary>
        /// Exposed to derived forms; the button starts hidden and nothing in this class makes it
        /// visible.
        /// </summary>
        protected PictureBox PictureBox_Set
        {
            get
            {
                return pictureBox_Set;
            }
        }

        /// <summary>
        /// 重新定位最大化，最小化按钮
        /// </summary>
        private void ResetMinBoxLocation()
        {
            // Buttons sit in 30-pixel slots counted from the panel's right edge, with Close in the
            // rightmost slot, and temp counts the hidden buttons to the right of each slot. For
            // example, with width 368 and all buttons shown, Max goes to 308, Min to 278 and Set
            // to 248. With CloseBox off, they go to 338, 308 and 278. The Close button itself is
            // never moved here.
            int temp = 0;
            if (!CloseBox)
            {
                temp += 1;
            }
            this.pictureBox_Max.Location = new Point(panelTitle.Width - (2 - temp) * 30, pictureBox_Max.Location.Y);
            if (!MaxBox)
            {
                temp += 1;
            }
            this.pictureBox_Min.Location = new Point(panelTitle.Width - (3 - temp) * 30, pictureBox_Min.Location.Y);
            if (!MinBox)
            {
                temp += 1;
            }
            pictureBox_Set.Location = new Point(panelTitle.Width - (4 - temp) * 30, pictureBox_Set.Location.Y);
        }

        /// <summary>
        /// The Skin form is placed this many pixels left of and above the form, so its shadow
        /// extends past the form on those sides.
        /// </summary>
        internal int ShadowWidth = 8;

        /// <summary>
        /// Follows WM_ENABLE in WndProc; while it is false, WM_NCACTIVATE does not start the flash
        /// thread.
        /// </summary>
        private bool _enable = true;

        /// <summary>
        /// Applies the stored Min and Max flags to the buttons, which start hidden, then lays out
        /// the slots. SetForm runs here because it needs the window handle.
        /// </summary>
        private void FormEx_Load(object sender, EventArgs e)
        {
            pictureBox_Min.Visible = _minBox;
            pictureBox_Max.Visible = _maxBox;
            ResetMinBoxLocation();
            SetForm(); //设置向Form，解决最大化只能自动隐藏任务栏的问题
        }

        #region 处理皮肤窗口

        /// <summary>
        /// Exceptions are written to the console and swallowed, so a failure in the companion skin
        /// does not break the Visible change.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            try
            {
                base.OnVisibleChanged(e);
                Visibility(this.Visible);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Does nothing while there is no Skin; otherwise it shows or hides this form and the skin
        /// together, this form first.
        /// </summary>
        public void Visibility(bool value)
        {
            try
            {
                if (Skin != null)
                {
                    //不阻塞线程
                    if (value)
                    {
                        this.Show();
                        this.Skin.Show();
                    }
                    else
                    {
                        this.Hide();
                        this.Skin.Hide();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Keeps the skin offset by ShadowWidth on both axes: a form at Left 100, Top 50 puts the
        /// skin at (92, 42). The shadow is then redrawn.
        /// </summary>
        private void ShadowForm_LocationChanged(object sender, EventArgs e)
        {
            try
            {
                if (Skin != null)
                {
                    Skin.Location = new Point(this.Left - ShadowWidth, this.Top - ShadowWidth);
                    Skin.DrawShadow();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// The skin is resized before it is moved and redrawn, so the shadow is drawn at the new
        /// size.
        /// </summary>
        private void FormEx_Resize(object sender, EventArgs e)
        {
            try
            {
                if (Skin != null)
                {
                    Skin.ResizeWnd();
                    Skin.Location = new Point(this.Left - ShadowWidth, this.Top - ShadowWidth);
                    Skin.DrawShadow();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        #endregion

        #region Fields_Private
        /// <summary>
        /// Optional companion shadow form; every handler that touches it checks it for null first.
        /// </summary>
        private ShadowFormSkin Skin;

        /// <summary>
        /// The grab point in title-panel coordinates; during a drag it is subtracted from the
        /// screen cursor to get the new window location.
        /// </summary>
        public Point _pointTitle;

        /// <summary>
        /// 是否按下最大化
        /// </summary>
        private bool _MaxMouseIn;
        /// <summary>
        /// 最小按钮状态
        /// </summary>
        private bool _MinMouseIn;
        /// <summary>
        /// 关闭按钮
        /// </summary>
        private bool _CloseMouseIn;
        /// <summary>
        /// Set by the move handlers' hit tests. Mouse-down reads it to arm a resize, and
        /// ResizeWhenMouseMove reads it to choose which edges move.
        /// </summary>
        private MoveType _moveType = MoveType.none;

        /// <summary>
        /// Armed at mouse-down when resizing is allowed and an edge is under the cursor, and
        /// cleared on mouse-up. While it is set, move events resize instead of hit-testing, so the
        /// edge and cursor stay fixed for the whole drag.
        /// </summary>
        private bool _mouseDownWhenMoveTypeValid;

        /// <summary>
        /// Set while the window is being dragged by the title panel. It stops the title edge zones
        /// from switching to resize cursors mid-drag, and is cleared only by a title mouse-up.
        /// </summary>
        private bool _moving = false;

        /// <summary>
        /// Snapshots taken at mouse-down. Resize deltas are always measured from these start
        /// values, not from the last move event, so rounding errors do not build up.
        /// </summary>
        private Point _pointMouseDown;
        private Point _pointBody;
        private Point _location;
        private Size _size;

        /// <summary>
        /// Tells which dimension ResizeForm actually applied, so callers move the window's origin
        /// only for that dimension and the opposite edge stays in place.
        /// </summary>
        private enum ResizeResult
        {
            none,
            width,
            heigth,
            both
        }

        /// <summary>
        /// The edge or corner a resize drag works on; none means a plain click or a title drag.
        /// </summary>
        private enum MoveType
        {
            none,
            left,
            right,
            top,
            bottom,
            leftTop,
            leftBottom,
            rightTop,
            rightBottom
        }

        #endregion

        /// <summary>
        /// Shared by the panel and all of its child controls. A child's local point is shifted by
        /// the child's location into panel coordinates: a press at (5, 3) on lblTitle at (21, 2)
        /// gives (26, 5). It then takes the same snapshots as panelBody_MouseDown and arms a resize
        /// if an edge was selected.
        /// </summary>
        private void panel_Title_MouseDown(object sender, MouseEventArgs e)
        {
            _pointTitle = new Point(e.X, e.Y);
            if (sender != this.panelTitle)
            {
                Control control = sender as Control;
                if (control != null)
                {
                    if (control.Parent == this.panelTitle)
                    {
                        _pointTitle = new Point(e.X + control.Location.X, e.Y + control.Location.Y);
                    }
                }
            }
            _location = this.DesktopLocation;
            _size = this.Size;
            _pointBody = new Point(e.X, e.Y);
            _pointMouseDown = Control.MousePosition;

            if (_enableResize && _moveType != MoveType.none)
            {
                _mouseDownWhenMoveTypeValid = true;
            }
        }

        /// <summary>
        /// While a resize is armed, every move goes to ResizeWhenMouseMove and the cursor is not
        /// hit-tested again.
        /// </summary>
        private void panel_Title_MouseMove(object sender, MouseEventArgs e)
        {
            #region 与拖拉的方向

            if (_mouseDownWhenMoveTypeValid)
            {
                ResizeWhenMouseMove(e);
                return;
            }

            #endregion

            #region 与光标的样式

            // When not maximized, moves over child controls reset the cursor, and only lblTitle
            // among them drags the window. On the panel itself, the corner zones are tested before
            // the edge strips because they overlap them.
            if (WindowState != FormWindowState.Maximized)
            {
                if (sender != panelTitle)
                {
                    this.Cursor = Cursors.Default;
                    _moveType = MoveType.none;

                    if (sender == lblTitle && e.Button == MouseButtons.Left)
                    {
                        Point mousePoit = Control.MousePosition;

                        mousePoit.Offset(-_pointTitle.X, -_pointTitle.Y);
                        this.DesktopLocation = mousePoit;
                    }
                }
                else if (ContainsNWSE(panelTitle.Right, 0, new Point(e.X, e.Y)))
                {
                    if (_enableResize && !_moving)
                    {
                        this.Cursor = Cursors.SizeNESW;
                        _moveType = MoveType.rightTop;
                    }
                }
                else if (ContainsNWSE(0, 0, new Point(e.X, e.Y)))
                {
                    if (_enableResize && !_moving)
                    {
                        this.Cursor = Cursors.SizeNWSE;
                        _moveType = MoveType.leftTop;
                    }
                }
                else if (ContainsWE(0, 0, panelTitle.Height, new Point(e.X, e.Y)))
                {
                    if (_enableResize && !_moving)
                    {
                        this.Cursor = Cursors.SizeWE;
                        _moveType = MoveType.left;
                    }
                }
                else if (ContainsWE(panelTitle.Right, 0, panelTitle.Height, new Point(e.X, e.Y)))
                {
                    if (_enableResize && !_moving)
                    {
                        this.Cursor = Cursors.SizeWE;
                        _moveType = MoveType.right;
                    }
                }
                else if (ContainsNS(0, 0, panelTitle.Width, new Point(e.X, e.Y)))
                {
                    if (_enableResize && !_moving)
                    {
                        this.Cursor = Cursors.SizeNS;
                        _moveType = MoveType.top;
                    }
                }
                else
                {
                    // Worked example of the drag: with grab point (100, 10) and the cursor at
                    // (500, 300), the window moves to (400, 290).
                    this.Cursor = Cursors.Default;
                    _moveType = MoveType.none;
                    //如果是按住标题栏拖拉，控制窗口移动
                    if (e.Button == MouseButtons.Left)
                    {
                        _moving = true;
                        Point mousePoit = Control.MousePosition;

                        mousePoit.Offset(-_pointTitle.X, -_pointTitle.Y);
                        this.DesktopLocation = mousePoit;
                    }
                }
            }
            else
            {
                //最大化
                //when maximize,mouse down move is to resume
                if (e.Button == MouseButtons.Left)
                {
                    // Dragging a maximized window restores it and puts the grab point at the
                    // middle of the restored width. If that would push the window past the
                    // screen's right edge, the grab X is moved so the right edge lines up. With
                    // width 400, screen 1920 and cursor X 1800, 200 + 1800 > 1920, so the grab X
                    // becomes 280 and the window lands at X 1520. The actual move happens on the
                    // next move event.
                    this.WindowState = FormWindowState.Normal;
                    _pointTitle = new Point(this.Width / 2, e.Y);
                    if (_pointTitle.X + Control.MousePosition.X > Screen.PrimaryScreen.Bounds.Width)
                    {
                        _pointTitle.X = Control.MousePosition.X - (Screen.PrimaryScreen.Bounds.Width - this.Width);
                    }
                }
            }

            #endregion
        }

        /// <summary>
        /// Ends both a title drag and an armed resize.
        /// </summary>
        private void panelTitle_MouseUp(object sender, MouseEventArgs e)
        {
            _moving = false;
            _mouseDownWhenMoveTypeValid = false;
        }

        /// <summary>
        /// Toggles maximize only when the cursor is not showing a resize shape and the Max button
        /// is enabled.
        /// </summary>
        private void panel_Title_DoubleClick(object sender, EventArgs e)
        {
            //双击最大，最小化
            if (this.Cursor == Cursors.Default && this.MaxBox)
            {
                OnMaxClick();
            }
        }
        /// <summary>
        /// Also wired to the context menu's Minimize item; the Max and Close handlers are shared
        /// the same way.
        /// </summary>
        private void pictureBox_Min_Click(object sender, EventArgs e)
        {
            OnMinPictureClick();
        }

        /// <summary>
        /// 最小化
        /// </summary>
        protected virtual void OnMinPictureClick()
        {
            if (this.Cursor == Cursors.Default)
            {
                this.WindowState = FormWindowState.Minimized;
            }
        }

        private void pictureBox_Max_Click(object sender, EventArgs e)
        {
            OnMaxPictureClick();
        }

        /// <summary>
        /// 最大化
        /// </summary>
        protected virtual void OnMaxPictureClick()
        {
            if (this.Cursor == Cursors.Default)
            {
                OnMaxClick();
            }
        }

        private void pictureBox_Close_Click(object sender, EventArgs e)
        {
            OnClosePictureClick();
        }

        /// <summary>
        /// 关闭
        /// </summary>
        protected virtual void OnClosePictureClick()
        {
            if (this.Cursor == Cursors.Default)
            {
                this.Close();
            }
        }

        /// <summary>
        /// OnSetClick is empty here, so derived forms override it to react to the Set button.
        /// </summary>
        private void pictureBox_Set_Click(object sender, EventArgs e)
        {
            if (this.Cursor != Cursors.Default)
            {
                return;
            }
            OnSetClick(sender, e);
        }

        protected virtual void OnSetClick(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 最大化子程序
        /// </summary>
        private void OnMaxClick()
        {
            // Works out the cap again from the current working area, so a change since
            // construction is picked up. Any state other than Normal, including Minimized, goes to
            // Normal.
            this.MaximumSize = new System.Drawing.Size(Screen.PrimaryScreen.WorkingArea.Width, Screen.PrimaryScreen.WorkingArea.Height);
            if (this.WindowState == FormWindowState.Normal)
            {
                this.WindowState = FormWindowState.Maximized;
            }
            else
            {
                this.WindowState = FormWindowState.Normal;
            }
        }

        private void pictureBox_Max_MouseEnter(object sender, EventArgs e)
        {
            // The MouseIn flags tell OnNcActivate to leave a hovered button's image alone while
            // flashing.
            _MaxMouseIn = true;
            pictureBox_Max.BackgroundImage = this.imageListMaxMin.Images["max_mousein"];
        }

        private void pictureBox_Max_MouseLeave(object sender, EventArgs e)
        {
            _MaxMouseIn = false;
            pictureBox_Max.BackgroundImage = this.imageListMaxMin.Images["max"];
        }

        private void pictureBox_Min_MouseEnter(object sender, EventArgs e)
        {
            _MinMouseIn = true;
            pictureBox_Min.BackgroundImage = this.imageListMaxMin.Images["min_mousein"];
        }

        private void pictureBox_Min_MouseLeave(object sender, EventArgs e)
        {
            _MinMouseIn = false;
            pictureBox_Min.BackgroundImage = this.imageListMaxMin.Images["min"];
        }

        private void pictureBox_Close_MouseEnter(object sender, EventArgs e)
        {
            _CloseMouseIn = true;
            pictureBox_Close.BackgroundImage = this.imageListMaxMin.Images["close_mousein"];
        }

        private void pictureBox_Close_MouseLeave(object sender, EventArgs e)
        {
            _CloseMouseIn = false;
            pictureBox_Close.BackgroundImage = this.imageListMaxMin.Images["close"];
        }

        private bool _mouseEnterSetMenu = false;

        private void pictureBox_Set_MouseEnter(object sender, EventArgs e)
        {
            _mouseEnterSetMenu = true;
            RefreshSetButton();
        }

        private void pictureBox_Set_MouseLeave(object sender, EventArgs e)
        {
            _mouseEnterSetMenu = false;
            RefreshSetButton();
        }

        /// <summary>
        /// The button stays highlighted while the mouse is over it or while SetMenuOpened is set,
        /// so leaving it with the menu open keeps the highlight.
        /// </summary>
        private void RefreshSetButton()
        {
            if (_setMenuOpened || _mouseEnterSetMenu)
            {
                pictureBox_Set.BackgroundImage = this.imageListMaxMin.Images["set_mousein"];
            }
            else
            {
                pictureBox_Set.BackgroundImage = this.imageListMaxMin.Images["set"];
            }
        }

        private void pictureBoxTitle_Click(object sender, EventArgs e)
        {
            // The menu's position is the cursor converted into this form's client coordinates.
            this.contextMenuStrip1.Show(this, this.PointToClient(Control.MousePosition));
        }

        private void contextMenuStrip1_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // The Maximize item's state is set again each time the menu opens, so it follows the
            // current window state.
            if (this.WindowState == FormWindowState.Maximized)
            {
                this.btnMax.Enabled = false;
            }
            else
            {
                this.btnMax.Enabled = true;
            }
        }

        #region 与拖动窗口调整大小相关的事件

        /// <summary>
        /// Handles the body's bottom corners and the left, right and bottom edges in client
        /// coordinates; the top edge belongs to the title panel. When maximized, no cursor or edge
        /// is chosen. If resizing is disabled inside an edge zone, the previous cursor and MoveType
        /// stay as they were.
        /// </summary>
        private void panelBody_MouseMove(object sender, MouseEventArgs e)
        {
            if (_mouseDownWhenMoveTypeValid)
            {
                ResizeWhenMouseMove(e);
                return;
            }

            #region 与光标的样式

            if (WindowState != FormWindowState.Maximized)
            {
                if (ContainsNWSE(0, this.ClientRectangle.Bottom, new Point(e.X, e.Y)))
                {
                    if (_enableResize)
                    {
                        this.Cursor = Cursors.SizeNESW;
                        _moveType = MoveType.leftBottom;
                    }
                }
                else if (ContainsNWSE(this.ClientRectangle.Right, this.ClientRectangle.Bottom, new Point(e.X, e.Y)))
                {
                    if (_enableResize)
                    {
                        this.Cursor = Cursors.SizeNWSE;
                        _moveType = MoveType.rightBottom;
                    }
                }
                else if (ContainsWE(0, 0, this.ClientRectangle.Height, new Point(e.X, e.Y)))
                {
                    if (_enableResize)
                    {
                        this.Cursor = Cursors.SizeWE;
                        _moveType = MoveType.left;
                    }
                }
                else if (ContainsWE(this.ClientRectangle.Right, 0, this.ClientRectangle.Height, new Point(e.X, e.Y)))
                {
                    if (_enableResize)
                    {
                        this.Cursor = Cursors.SizeWE;
                        _moveType = MoveType.right;
                    }
                }
                else if (ContainsNS(0, this.ClientRectangle.Bottom, this.ClientRectangle.Width, new Point(e.X, e.Y)))
                {
                    if (_enableResize)
                    {
                        this.Cursor = Cursors.SizeNS;
                        _moveType = MoveType.bottom;
                    }
                }
                else
                {
                    this.Cursor = Cursors.Default;
                    _moveType = MoveType.none;
                }
            }

            #endregion
        }

        /// <summary>
        /// An 8×8 square centred on (X, Y). Rectangle.Contains includes the left and top sides and
        /// excludes the right and bottom, so at (368, 0) it covers x 364–367 and y -4–3.
        /// </summary>
        private bool ContainsNWSE(int X, int Y, Point p)
        {
            Rectangle r = new Rectangle(X - 4, Y - 4, 8, 8);
            if (r.Contains(p))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A vertical strip 8 pixels wide, centred on X, starting 4 pixels above Y and running
        /// height pixels down.
        /// </summary>
        private bool ContainsWE(int X, int Y, int height, Point p)
        {
            Rectangle r = new Rectangle(X - 4, Y - 4, 8, height);
            if (r.Contains(p))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// A horizontal strip 8 pixels high, centred on Y, starting 4 pixels left of X and running
        /// width pixels across.
        /// </summary>
        private bool ContainsNS(int X, int Y, int width, Point p)
        {
            Rectangle r = new Rectangle(X - 4, Y - 4, width, 8);
            if (r.Contains(p))
            {
                return true;
            }
            return false;
        }

        private void ResizeWhenMouseMove(MouseEventArgs e)
        {
            // Works only with the left button held. dx and dy are the cursor's move from the
            // mouse-down point. Left and top edges shrink by the delta and shift the origin by the
            // same amount, so the opposite edge stays put. Example: left edge, start width 400 at
            // X 100, cursor from 100 to 70 gives dx -30, width 430 and X 70. Right and bottom
            // edges change only the size.
            if (e.Button == MouseButtons.Left)
            {
                if (_moveType == MoveType.leftBottom)
                {
                    ResizeResult result = ResizeForm(new Size(_size.Width - (Control.MousePosition.X - _pointMouseDown.X), _size.Height + (Control.MousePosition.Y - _pointMouseDown.Y)));
                    if (result == ResizeResult.width || result == ResizeResult.both)
                    {
                        this.DesktopLocation = new Point(_location.X + (Control.MousePosition.X - _pointMouseDown.X), _location.Y);
                    }

                }
                else if (_moveType == MoveType.rightBottom)
                {
                    ResizeResult result = ResizeForm(new Size(_size.Width + (Control.MousePosition.X - _pointMouseDown.X), _size.Height + (Control.MousePosition.Y - _pointMouseDown.Y)));
                }
                else if (_moveType == MoveType.leftTop)
                {
                    ResizeResult result = ResizeForm(new Size(_size.Width - (Control.MousePosition.X - _pointMouseDown.X), _size.Height - (Control.MousePosition.Y - _pointMouseDown.Y)));

                    if (result == ResizeResult.both)
                    {
                        this.DesktopLocation = new Point(_location.X + (Control.MousePosition.X - _pointMouseDown.X), _location.Y + (Control.MousePosition.Y - _pointMouseDown.Y));
                    }
                    else if (result == ResizeResult.heigth)
                    {
                        this.DesktopLocation = new Point(_location.X, _location.Y + (Control.MousePosition.Y - _pointMouseDown.Y));
                    }
                    else if (result == ResizeResult.width)
                    {
                        this.DesktopLocation = new Point(_location.X + (Control.MousePosition.X - _pointMouseDown.X), _location.Y);
                    }
                }
                else if (_moveType == MoveType.rightTop)
                {
                    ResizeResult result = ResizeForm(new Size(_size.Width + (Control.MousePosition.X - _pointMouseDown.X), _size.Height - (Control.MousePosition.Y - _pointMouseDown.Y)));
                    if (result == ResizeResult.heigth || result == ResizeResult.both)
                    {
                        this.DesktopLocation = new Point(_location.X, _location.Y + (Control.MousePosition.Y - _pointMouseDown.Y));
                    }
                }
                else if (_moveType == MoveType.left)
                {
                    ResizeResult result = ResizeForm(new Size(_size.Width - (Control.MousePosition.X - _pointMouseDown.X), _size.Height));
                    if (result == ResizeResult.width || result == ResizeResult.both)
                    {
                        this.DesktopLocation = new Point(_location.X + (Control.MousePosition.X - _pointMouseDown.X), _location.Y);
                    }
                }
                else if (_moveType == MoveType.right)
                {
                    ResizeResult result = ResizeForm(new Size(_size.Width + (Control.MousePosition.X - _pointMouseDown.X), _size.Height));
                }
                else if (_moveType == MoveType.bottom)
                {
                    ResizeResult result = ResizeForm(new Size(_size.Width, _size.Height + (Control.MousePosition.Y - _pointMouseDown.Y)));
                }
                else if (_moveType == MoveType.top)
                {
                    ResizeResult result = ResizeForm(new Size(_size.Width, _size.Height - (Control.MousePosition.Y - _pointMouseDown.Y)));
                    if (result == ResizeResult.heigth || result == ResizeResult.both)
                    {
                        this.DesktopLocation = new Point(_location.X, _location.Y + (Control.MousePosition.Y - _pointMouseDown.Y));
                    }
                }
            }
        }

        private ResizeResult ResizeForm(Size size)
        {
            // MaximumSize 0 means that dimension has no upper limit. A dimension outside the
            // limits keeps its current value rather than snapping to the limit. With MinimumSize
            // 200×150, a request of 180×300 applies only the height and returns heigth.
            bool enableWidth = true;
            if (size.Width < this.MinimumSize.Width)
            {
                enableWidth = false;
            }
            if (this.MaximumSize.Width != 0)
            {
                if (size.Width > this.MaximumSize.Width)
                {
                    enableWidth = false;
                }
            }
            bool enableHeight = true;
            if (size.Height < this.MinimumSize.Height)
            {
                enableHeight = false;
            }
            if (this.MaximumSize.Height != 0)
            {
                if (size.Height > this.MaximumSize.Height)
                {
                    enableHeight = false;
                }
            }

            // Both dimensions valid applies both; otherwise width is tried before height, and the
            // other side keeps its current size.
            if (enableWidth && enableHeight)
            {
                this.Size = size;
                return ResizeResult.both;
            }

            if (enableWidth)
            {
                this.Size = new Size(size.Width, this.Size.Height);
                return ResizeResult.width;
            }

            if (enableHeight)
            {
                this.Size = new Size(this.Size.Width, size.Height);
                return ResizeResult.heigth;
            }
            return ResizeResult.none;
        }

        /// <summary>
        /// Same snapshots as the title mouse-down, but the title grab point is left unchanged.
        /// </summary>
        private void panelBody_MouseDown(object sender, MouseEventArgs e)
        {
            _location = this.DesktopLocation;
            _size = this.Size;
            _pointBody = new Point(e.X, e.Y);

            _pointMouseDown = Control.MousePosition;
            if (_enableResize && _moveType != MoveType.none)
            {
                _mouseDownWhenMoveTypeValid = true;
            }
        }

        /// <summary>
        /// Ends only the resize; _moving is cleared by the title panel's mouse-up.
        /// </summary>
        private void FormEx_MouseUp(object sender, MouseEventArgs e)
        {
            _mouseDownWhenMoveTypeValid = false;
        }

        /// <summary>
        /// While a resize is armed, the cursor and edge are kept, so a drag that outruns the border
        /// keeps working.
        /// </summary>
        private void FormEx_MouseLeave(object sender, EventArgs e)
        {
            if (!_mouseDownWhenMoveTypeValid)
            {
                this.Cursor = Cursors.Default;
                _moveType = MoveType.none;
            }
        }

        private void panelTitle_MouseLeave(object sender, EventArgs e)
        {
            if (!_mouseDownWhenMoveTypeValid)
            {
                this.Cursor = Cursors.Default;
                _moveType = MoveType.none;
            }
        }

        #endregion

        /// <summary>
        /// 向父窗口中设置阴影
        /// </summary>
        public void SetForm()
        {
            // Must run after the handle exists, which is why it is called from the Load handler;
            // it ORs the listed bits into the style at index -16 and writes the result back.
            const int CS_DROPSHADOW = 131072;  //设置 窗口边框阴影效果 

            int cstyle = 0x00080000;   //WS_THICKFRAME 设置窗口带边框且允许用户改变大小
            int nStyle = GetWindowLong(new HandleRef(this, this.Handle), -16);//GWL_STYLE 

            SetWindowLong(new HandleRef(this, this.Handle), -16, nStyle | cstyle | CS_DROPSHADOW);// -16   
        }

        #region create params
        /// <summary>
        /// True when DWM composition was on when the handle was last created.
        /// </summary>
        private bool m_aeroEnabled;

        /// <summary>
        /// Composition is checked again each time a handle is created. The class drop shadow is
        /// added only when composition is off; when it is on, the WM_NCPAINT handling extends the
        /// DWM frame instead.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                const int CS_DROPSHADOW = 131072;
                CreateParams cp = base.CreateParams;
                cp.Style |= CS_DROPSHADOW;
                m_aeroEnabled = CheckAeroEnabled();

                if (!m_aeroEnabled)
                {
                    cp.ClassStyle |= CS_DROPSHADOW;
                }
                return cp;
            }
        }

        /// <summary>
        /// Window message ids tested in WndProc; this CS_DROPSHADOW has the same value as the local
        /// 131072 constants.
        /// </summary>
        private const int CS_DROPSHADOW = 0x20000;
        private const int WM_NCPAINT = 0x85;
        private const int WM_ENABLE = 0xA;
        private const int WM_SETTEXT = 0xC;
        private const int WM_NCACTIVATE = 0x86;
        private bool CheckAeroEnabled()
        {
            // The DWM library exists from Windows version 6 on, so older systems return false
            // without calling it.
            if (Environment.OSVersion.Version.Major >= 6)
            {
                int enabled = 0;
                DwmIsCompositionEnabled(ref enabled);
                return (enabled == 1) ? true : false;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// At most one flash thread runs at a time; messages that arrive while it is alive start no
        /// new one.
        /// </summary>
        private Thread _threadNcActivate;
        /// <summary>
        /// Read by OnPaint to choose the border colour and flipped by the flash sequence; it starts
        /// true, so the first border is LightGray.
        /// </summary>
        private bool _isNcActivate = true;

        protected override void WndProc(ref Message m)
        {
            // Every case falls through to base.WndProc, so default message handling always runs
            // after these checks.
            switch (m.Msg)
            {
                case WM_NCPAINT:
                    // On each non-client paint with composition on, sets attribute 2 to 2 and
                    // extends the frame by 1 pixel on each side.
                    if (m_aeroEnabled)
                    {
                        var v = 2;
                        DwmSetWindowAttribute(this.Handle, 2, ref v, 4);
                        MARGINS margins = new MARGINS()
                        {
                            bottomHeight = 1,
                            leftWidth = 1,
                            rightWidth = 1,
                            topHeight = 1
                        };
                        DwmExtendFrameIntoClientArea(this.Handle, ref margins);
                    }
                    break;
                case WM_NCACTIVATE:
                    // A zero wParam marks the non-client area as inactive; the flash starts only
                    // when both parameters are zero and the window is enabled.
                    if (_enable && IntPtr.Zero == m.LParam && IntPtr.Zero == m.WParam)
                    {
                        if (_threadNcActivate == null || !_threadNcActivate.IsAlive)
                        {
                            _threadNcActivate = new Thread(RunThreadNcActivate);
                            _threadNcActivate.IsBackground = true;
                            _threadNcActivate.Start();
                        }
                    }
                    break;
                case WM_ENABLE:
                    // Only messages with lParam zero are tracked; a nonzero wParam means enabled.
                    if (m.LParam == IntPtr.Zero)
                    {
                        if (m.WParam == IntPtr.Zero)
                        {
                            //wm_enable false
                            _enable = false;
                        }
                        else
                        {
                            //wm_enable ture
                            _enable = true;
                        }
                    }
                    break;

            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Makes six alternating calls 80 ms apart, about 400 ms in all, ending on false. The
        /// thread is a background thread, so it does not keep the process alive.
        /// </summary>
        private void RunThreadNcActivate()
        {
            try
            {
                this.OnNcActivate(true);
                Thread.Sleep(80);
                this.OnNcActivate(false);
                Thread.Sleep(80);
                this.OnNcActivate(true);
                Thread.Sleep(80);
                this.OnNcActivate(false);
                Thread.Sleep(80);
                this.OnNcActivate(true);
                Thread.Sleep(80);
                this.OnNcActivate(false);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        /// <summary>
        /// Has the same signature as OnNcActivate, so the method can pass itself to BeginInvoke.
        /// </summary>
        private delegate void DelegateNcActivate(object obj);

        /// <summary>
        /// Can be called from any thread. Off the UI thread it queues itself with BeginInvoke and
        /// returns at once, so the caller's sleeps set the pace. true paints the title LightGray
        /// and clears the button images; false paints it Black and restores the normal images. A
        /// hovered button keeps its image.
        /// </summary>
        private void OnNcActivate(object obj)
        {
            try
            {
                if (!this.IsDisposed && this.IsHandleCreated)
                {
                    if (this.InvokeRequired)
                    {
                        DelegateNcActivate delegateFunc = new DelegateNcActivate(OnNcActivate);
                        this.BeginInvoke(delegateFunc, new object[] { obj });
                    }
                    else
                    {
                        // The argument must be a boxed bool; RunThreadNcActivate only passes true
                        // or false.
                        _isNcActivate = (bool)obj;

                        if (_isNcActivate)
                        {
                            lblTitle.ForeColor = Color.LightGray;
                        }
                        else
                        {
                            lblTitle.ForeColor = Color.Black;
                        }

                        if (!_MaxMouseIn)
                        {
                            if (_isNcActivate)
                            {
                                pictureBox_Max.BackgroundImage = null;
                            }
                            else
                            {
                                pictureBox_Max.BackgroundImage = this.imageListMaxMin.Images["max"];
                            }
                        }
                        if (!_MinMouseIn)
                        {
                            if (_isNcActivate)
                            {
                                pictureBox_Min.BackgroundImage = null;
                            }
                            else
                            {
                                pictureBox_Min.BackgroundImage = this.imageListMaxMin.Images["min"];
                            }
                        }
                        if (!_CloseMouseIn)
                        {
                            if (_isNcActivate)
                            {
                                pictureBox_Close.BackgroundImage = null;
                            }
                            else
                            {
                                pictureBox_Close.BackgroundImage = this.imageListMaxMin.Images["close"];
                            }
                        }
                        if (!this._mouseEnterSetMenu)
                        {
                            if (_isNcActivate)
                            {
                                pictureBox_Set.BackgroundImage = null;
                            }
                            else
                            {
                                pictureBox_Set.BackgroundImage = this.imageListMaxMin.Images["set"];
                            }
                        }

                        // Invalidate makes OnPaint redraw the border in the new colour.
                        this.Invalidate();
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.ToString());
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            // The rectangle is one pixel smaller than the form so the right and bottom lines stay
            // inside it: at 368×400 the lines are at x 367 and y 399.
            Rectangle rect = new Rectangle(0, 0, this.Size.Width - 1, this.Size.Height - 1);
            if (_isNcActivate)
            {
                using (Brush b = new SolidBrush(Color.LightGray))
                {
                    g.DrawRectangle(new Pen(b), rect);
                }
            }
            else
            {
                using (Brush b = new SolidBrush(Color.DarkGray))
                {
                    g.DrawRectangle(new Pen(b), rect);
                }
            }
        }

        #region Component Designer generated code - modified
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The title panel, label and icon are protected for derived forms; the buttons, image list
        /// and menu stay private.
        /// </summary>
        protected Panel panelTitle;
        protected Label lblTitle;
        protected PictureBox pictureBoxTitle;
        private PictureBox pictureBox_Close;
        private PictureBox pictureBox_Min;
        private PictureBox pictureBox_Max;
        private System.Windows.Forms.ImageList imageListMaxMin;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem btnMax;
        private System.Windows.Forms.ToolStripMenuItem btnMin;
        private System.Windows.Forms.ToolStripMenuItem btnClose;
        private System.Windows.Forms.PictureBox pictureBox_Set;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the container that owns the image list and context menu, then lets the form
            // dispose its child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormEx));
            this.panelTitle = new System.Windows.Forms.Panel();
            this.pictureBox_Set = new System.Windows.Forms.PictureBox();
            this.lblTitle = new System.Windows.Forms.Label();
            this.pictureBoxTitle = new System.Windows.Forms.PictureBox();
            this.pictureBox_Close = new System.Windows.Forms.PictureBox();
            this.pictureBox_Min = new System.Windows.Forms.PictureBox();
            this.pictureBox_Max = new System.Windows.Forms.PictureBox();
            this.imageListMaxMin = new System.Windows.Forms.ImageList(this.components);
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.btnMax = new System.Windows.Forms.ToolStripMenuItem();
            this.btnMin = new System.Windows.Forms.ToolStripMenuItem();
            this.btnClose = new System.Windows.Forms.ToolStripMenuItem();
            this.panelTitle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Set)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTitle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Close)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Min)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Max)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTitle
            // 
            this.panelTitle.BackColor = System.Drawing.Color.Transparent;
            this.panelTitle.Controls.Add(this.pictureBox_Set);
            this.panelTitle.Controls.Add(this.lblTitle);
            this.panelTitle.Controls.Add(this.pictureBoxTitle);
            this.panelTitle.Controls.Add(this.pictureBox_Close);
            this.panelTitle.Controls.Add(this.pictureBox_Min);
            this.panelTitle.Controls.Add(this.pictureBox_Max);
            this.panelTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelTitle.Location = new System.Drawing.Point(0, 0);
            this.panelTitle.Name = "panelTitle";
            this.panelTitle.Size = new System.Drawing.Size(368, 44);
            this.panelTitle.TabIndex = 5;
            this.panelTitle.DoubleClick += new System.EventHandler(this.panel_Title_DoubleClick);
            this.panelTitle.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel_Title_MouseDown);
            this.panelTitle.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel_Title_MouseMove);
            this.panelTitle.MouseLeave += new System.EventHandler(this.panelTitle_MouseLeave);
            this.panelTitle.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelTitle_MouseUp);
            // 
            // pictureBox_Set
            // 
            this.pictureBox_Set.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox_Set.BackgroundImage")));
            this.pictureBox_Set.ErrorImage = null;
            this.pictureBox_Set.InitialImage = null;
            this.pictureBox_Set.Location = new System.Drawing.Point(244, 0);
            this.pictureBox_Set.Name = "pictureBox_Set";
            this.pictureBox_Set.Size = new System.Drawing.Size(30, 18);
            this.pictureBox_Set.TabIndex = 7;
            this.pictureBox_Set.TabStop = false;
            this.pictureBox_Set.Tag = "0";
            this.pictureBox_Set.Visible = false;
            this.pictureBox_Set.Click += new System.EventHandler(this.pictureBox_Set_Click);
            this.pictureBox_Set.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel_Title_MouseDown);
            this.pictureBox_Set.MouseEnter += new System.EventHandler(this.pictureBox_Set_MouseEnter);
            this.pictureBox_Set.MouseLeave += new System.EventHandler(this.pictureBox_Set_MouseLeave);
            this.pictureBox_Set.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel_Title_MouseMove);
            this.pictureBox_Set.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelTitle_MouseUp);
            this.pictureBox_Set.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Location = new System.Drawing.Point(21, 2);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(29, 12);
            this.lblTitle.TabIndex = 5;
            this.lblTitle.Text = "Form";
            this.lblTitle.DoubleClick += new System.EventHandler(this.panel_Title_DoubleClick);
            this.lblTitle.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel_Title_MouseDown);
            this.lblTitle.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel_Title_MouseMove);
            this.lblTitle.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelTitle_MouseUp);
            // 
            // pictureBoxTitle
            // 
            this.pictureBoxTitle.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBoxTitle.BackgroundImage")));
            this.pictureBoxTitle.ErrorImage = null;
            this.pictureBoxTitle.InitialImage = null;
            this.pictureBoxTitle.Location = new System.Drawing.Point(2, 0);
            this.pictureBoxTitle.Name = "pictureBoxTitle";
            this.pictureBoxTitle.Size = new System.Drawing.Size(16, 16);
            this.pictureBoxTitle.TabIndex = 4;
            this.pictureBoxTitle.TabStop = false;
            this.pictureBoxTitle.Tag = "0";
            this.pictureBoxTitle.Click += new System.EventHandler(this.pictureBoxTitle_Click);
            this.pictureBoxTitle.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel_Title_MouseDown);
            this.pictureBoxTitle.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel_Title_MouseMove);
            this.pictureBoxTitle.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelTitle_MouseUp);
            // 
            // pictureBox_Close
            // 
            this.pictureBox_Close.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox_Close.BackgroundImage")));
            this.pictureBox_Close.ErrorImage = null;
            this.pictureBox_Close.InitialImage = null;
            this.pictureBox_Close.Location = new System.Drawing.Point(337, 0);
            this.pictureBox_Close.Name = "pictureBox_Close";
            this.pictureBox_Close.Size = new System.Drawing.Size(30, 18);
            this.pictureBox_Close.TabIndex = 3;
            this.pictureBox_Close.TabStop = false;
            this.pictureBox_Close.Tag = "2";
            this.pictureBox_Close.Click += new System.EventHandler(this.pictureBox_Close_Click);
            this.pictureBox_Close.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel_Title_MouseDown);
            this.pictureBox_Close.MouseEnter += new System.EventHandler(this.pictureBox_Close_MouseEnter);
            this.pictureBox_Close.MouseLeave += new System.EventHandler(this.pictureBox_Close_MouseLeave);
            this.pictureBox_Close.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel_Title_MouseMove);
            this.pictureBox_Close.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelTitle_MouseUp);
            this.pictureBox_Close.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            // 
            // pictureBox_Min
            // 
            this.pictureBox_Min.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox_Min.BackgroundImage")));
            this.pictureBox_Min.ErrorImage = null;
            this.pictureBox_Min.InitialImage = null;
            this.pictureBox_Min.Location = new System.Drawing.Point(275, 0);
            this.pictureBox_Min.Name = "pictureBox_Min";
            this.pictureBox_Min.Size = new System.Drawing.Size(30, 18);
            this.pictureBox_Min.TabIndex = 2;
            this.pictureBox_Min.TabStop = false;
            this.pictureBox_Min.Tag = "0";
            this.pictureBox_Min.Visible = false;
            this.pictureBox_Min.Click += new System.EventHandler(this.pictureBox_Min_Click);
            this.pictureBox_Min.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel_Title_MouseDown);
            this.pictureBox_Min.MouseEnter += new System.EventHandler(this.pictureBox_Min_MouseEnter);
            this.pictureBox_Min.MouseLeave += new System.EventHandler(this.pictureBox_Min_MouseLeave);
            this.pictureBox_Min.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel_Title_MouseMove);
            this.pictureBox_Min.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelTitle_MouseUp);
            this.pictureBox_Min.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            // 
            // pictureBox_Max
            // 
            this.pictureBox_Max.BackgroundImage = ((System.Drawing.Image)(resources.GetObject("pictureBox_Max.BackgroundImage")));
            this.pictureBox_Max.ErrorImage = null;
            this.pictureBox_Max.InitialImage = null;
            this.pictureBox_Max.Location = new System.Drawing.Point(306, 0);
            this.pictureBox_Max.Name = "pictureBox_Max";
            this.pictureBox_Max.Size = new System.Drawing.Size(30, 18);
            this.pictureBox_Max.TabIndex = 0;
            this.pictureBox_Max.TabStop = false;
            this.pictureBox_Max.Tag = "1";
            this.pictureBox_Max.Visible = false;
            this.pictureBox_Max.Click += new System.EventHandler(this.pictureBox_Max_Click);
            this.pictureBox_Max.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panel_Title_MouseDown);
            this.pictureBox_Max.MouseEnter += new System.EventHandler(this.pictureBox_Max_MouseEnter);
            this.pictureBox_Max.MouseLeave += new System.EventHandler(this.pictureBox_Max_MouseLeave);
            this.pictureBox_Max.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panel_Title_MouseMove);
            this.pictureBox_Max.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelTitle_MouseUp);
            this.pictureBox_Max.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            // 
            // imageListMaxMin
            // 
            this.imageListMaxMin.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListMaxMin.ImageStream")));
            this.imageListMaxMin.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListMaxMin.Images.SetKeyName(0, "close_mousein");
            this.imageListMaxMin.Images.SetKeyName(1, "close");
            this.imageListMaxMin.Images.SetKeyName(2, "max_mousein");
            this.imageListMaxMin.Images.SetKeyName(3, "max");
            this.imageListMaxMin.Images.SetKeyName(4, "min_mousein");
            this.imageListMaxMin.Images.SetKeyName(5, "min");
            this.imageListMaxMin.Images.SetKeyName(6, "set_mousein");
            this.imageListMaxMin.Images.SetKeyName(7, "set");
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[]{
            this.btnMax,
            this.btnMin,
            this.btnClose});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(113, 70);
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // btnMax
            // 
            this.btnMax.Name = "btnMax";
            this.btnMax.Size = new System.Drawing.Size(112, 22);
            this.btnMax.Text = "最大化";
            this.btnMax.Click += new System.EventHandler(this.pictureBox_Max_Click);
            // 
            // btnMin
            // 
            this.btnMin.Name = "btnMin";
            this.btnMin.Size = new System.Drawing.Size(112, 22);
            this.btnMin.Text = "最小化";
            this.btnMin.Click += new System.EventHandler(this.pictureBox_Min_Click);
            // 
            // btnClose
            // 
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(112, 22);
            this.btnClose.Text = "关闭";
            this.btnClose.Click += new System.EventHandler(this.pictureBox_Close_Click);
            // 
            // FormEx
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(368, 356);
            this.Controls.Add(this.panelTitle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "FormEx";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "FormEx";
            this.Load += new System.EventHandler(this.FormEx_Load);
            this.LocationChanged += new System.EventHandler(this.ShadowForm_LocationChanged);
            this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.panelBody_MouseDown);
            this.MouseLeave += new System.EventHandler(this.FormEx_MouseLeave);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.panelBody_MouseMove);
            this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.FormEx_MouseUp);
            this.Resize += new System.EventHandler(this.FormEx_Resize);
            this.panelTitle.ResumeLayout(false);
            this.panelTitle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Set)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTitle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Close)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Min)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox_Max)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion
        #endregion
    }
}
