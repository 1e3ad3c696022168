/*
 * Implements a child form that shows one loaded data set through a tree grid and a tab control of
 * curves, held in the two panels of a split container. All data access goes through one BTSData
 * object: the constructor creates it, load wiring subscribes to its completion events, and closing
 * disposes it. File-load completion arrives through an event and is marshalled onto the UI thread
 * with Invoke before UpdateCurveAndList runs. Nearly every control handler only wraps a worker
 * method in a try/catch that logs the exception, so a failing action never reaches the message
 * loop. Panel visibility and splitter position persist through the BTSAuto keys DAShowLeft,
 * DAShowRight and SplitterDistance, and RefreshLanguage re-texts menus, curve tabs and any open
 * child windows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using System.Drawing.Imaging;
using static Common.MySql;
using DevComponents.DotNetBar.SuperGrid;
using DevComponents.DotNetBar;
using CommonCtrl;
using Microsoft.WindowsAPICodePack.Dialogs;
using Common.Nda;
using Common.Resource;
using Common;
using System.Drawing;


namespace BTSDALib
{
    public partial class ChildFrame : CurveForm
    {
        #region member

        /// <summary>
        /// Owned by this form for its whole life: created in the constructor, so property getters
        /// can use it without a null check, and disposed in ChildFrame_FormClosed.
        /// </summary>
        private BTSData _btsData = null;
        private int _clientHandle = 0;
        Thread _threadLoadCurve = null;
        private bool _isLoading = false;

        private int _progress = 0;

        private bool _isLoadFirstTime = true;
        private bool _isExpandCycle = true;
        private bool _isExpandStep = false;
        private bool _isExpandData = false;
 
        /// <summary>
        /// Grid columns split by tree level. Cycle-level columns are keyed by curve axis type,
        /// while step-level and detail-level columns are keyed by string name.
        /// </summary>
        List<TreeGridColumn> _cycleCols = new List<TreeGridColumn>();
        List<TreeGridColumn> _stepCols = new List<TreeGridColumn>();
        List<TreeGridColumn> _dataCols = new List<TreeGridColumn>();
        Dictionary<Common.Nda.Curve.AxisType, TreeGridColumn> _dicColCycle = new Dictionary<Common.Nda.Curve.AxisType, TreeGridColumn>();

        Dictionary<string, TreeGridColumn> _dicColStep = new Dictionary<string, TreeGridColumn>();
        Dictionary<string, TreeGridColumn> _dicColDetail = new Dictionary<string, TreeGridColumn>();

        /// <summary>
        /// Column-header menu items for each tree level, keyed the same way as the column
        /// dictionaries. RefreshLanguage walks all three dictionaries and re-texts each item
        /// through RefreshMenuItemLanguage.
        /// </summary>
        Dictionary<Common.Nda.Curve.AxisType, MenuItem> _dicMenuHeadCycle = new Dictionary<Common.Nda.Curve.AxisType, MenuItem>();
        Dictionary<string, MenuItem> _dicMenuHeadStep = new Dictionary<string, MenuItem>();
        Dictionary<string, MenuItem> _dicMenuHeadDetail = new Dictionary<string, MenuItem>();

        Common.Nda.Curve.DataType _currRowType;

        TreeGridRow _currDoubleClickRow = null;

        List<DcirParam> _listDcirParam;

        DcirWnd _currDcirWnd = null;
        bool _isInitMenuHead = false;
        Point _treeMouse;
        ExpandParam _expandParam;
        /// <summary>
        /// Interval of 500 ms. The Elapsed handler is attached only at the end of a successful
        /// ChildFrame_Load. Because no SynchronizingObject is set, a System.Timers.Timer raises
        /// Elapsed on a thread-pool thread, not on the UI thread.
        /// </summary>
        System.Timers.Timer _timerHover = new System.Timers.Timer(500);

        /// <summary>
        /// Secondary windows opened from this frame. Each one may be null. When it is not null,
        /// RefreshLanguage forwards to it, and FormClosing sets its EnableClose flag.
        /// </summary>
        ViewLog _logWnd = null;
        ViewFreeData _freeDataWnd = null;
        DcirWnd _dcirWnd = null;
        DcirWnd _dcirPWnd = null;
        GITT.GITTWnd _gittWnd = null;

        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.Panel panelLeft;
        private System.Windows.Forms.Panel panelRight;
        private DevComponents.DotNetBar.Controls.CircularProgress circularProgressCurve;
        private TreeGridView dataGridView1;
        private PanelEx panelLight;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripList;
        private System.Windows.Forms.ToolStripMenuItem MenuItemExpandOrColapse;
        private System.Windows.Forms.ToolStripMenuItem MenuItemExpandCycle;
        private System.Windows.Forms.ToolStripMenuItem MenuItemExpandStep;
        private System.Windows.Forms.ToolStripMenuItem MenuItemExpandDetail;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem MenuItemCollapseCycle;
        private System.Windows.Forms.ToolStripMenuItem MenuItemCollapseStep;
        private System.Windows.Forms.ToolStripMenuItem MenuItemCollapseDetail;
        private System.Windows.Forms.ToolStripMenuItem MenuItemCollapseUp;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem MenuItemSystemSet;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripMenuItem MenuItemCopy;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripMenuItem MenuItemChlInfo;
        private System.Windows.Forms.ToolStripMenuItem MenuItemLog;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem MenuItemMarkingDCIR;
        private System.Windows.Forms.ToolStripMenuItem MenuItemDCIR;
        private System.Windows.Forms.ToolStripMenuItem MenuItemDCIRP;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripMenuItem MenuItemExport;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripMenuItem MenuItemPrint;
        private System.Windows.Forms.ToolStripMenuItem MenuItemPrintPreview;
        private DevComponents.DotNetBar.ButtonItem btnDeleteTab;
        private DevComponents.DotNetBar.SuperTabControl superTabControl1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripCurveTable;
        private System.Windows.Forms.ToolStripMenuItem MenuItemCurveSet;
        private DevComponents.DotNetBar.Controls.CircularProgress circularProgressSaveAs;
        private CommonCtrl.CycleRange panelCycleRange;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripCycle;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripStep;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripDetail;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripLogLight;
        private System.Windows.Forms.ToolStripMenuItem MenuItemRecordLight;
        private System.Windows.Forms.ToolStripMenuItem MenuItemTipLight;
        private System.Windows.Forms.ToolStripMenuItem MenuItemWarningLight;
        private System.Windows.Forms.ToolStripMenuItem MenuItemErrorLight;
        private System.Windows.Forms.ToolStripMenuItem MenuItemCopyCol;
        private System.Windows.Forms.ToolStripMenuItem MenuItemCopyRow;
        private System.Windows.Forms.ToolStripMenuItem MenuItemCopyRowWithRest;
        private System.Windows.Forms.ToolTip toolTipTreeHover;
        private System.Windows.Forms.ToolStripMenuItem MenuItemFreeData;
        private System.Windows.Forms.ToolStripMenuItem MenuItemCopyColByCycle;
        private System.Windows.Forms.Panel panelBottom;
        private System.Windows.Forms.Label label1;
        private CommonCtrl.LimitTextBox txtCycleTo;
        private CommonCtrl.LimitTextBox txtCycleFrom;
        private System.Windows.Forms.Label lblCycleRange;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem MenuItemCycleStatisttics;
        private System.Windows.Forms.ToolStripMenuItem MenuItemExpendRange;
        private System.Windows.Forms.ToolStripMenuItem MenuItemCopyColWithRest;
        private System.Windows.Forms.ToolStripMenuItem MenuItemCopyColByCycleRest;

        /// <summary>
        /// Events that let the hosting window react to configuration changes, curve zoom, requests
        /// to open another file, and the end of an NDC open. OpenNdcFinished is re-raised from the
        /// BTSData event of the same name.
        /// </summary>
        public event EventConfigHandler OnConfigChanged;
        public event EventHandler OnCurveZoomChanged;
        public event EventOpenFileHandler OnOpenNewFile;
        public event EventHandler OpenNdcFinished;

        /// <summary>
        /// Read-only access to the data object this frame owns.
        /// </summary>
        public BTSData BTSDataa
        {
            get { return _btsData; }
        }
        /// <summary>
        /// Passes straight through to the BTSData instance, so it must not be used after FormClosed
        /// has disposed that object.
        /// </summary>
        public string FilePathName
        {
            get { return _btsData.FilePathName; }
            set { _btsData.FilePathName = value; }
        }
        /// <summary>
        /// Passes straight through to the channel held by the data object.
        /// </summary>
        public Channel Chl
        {
            get { return _btsData.Chl; }
            set { _btsData.Chl = value; }
        }
        public int ClientHandle
        {
            get { return _clientHandle; }
            set { _clientHandle = value; }
        }
        /// <summary>
        /// Reports the left split panel as shown whenever the split container has not collapsed it.
        /// ShowRightPanel does the same for the right panel.
        /// </summary>
        public bool ShowLeftPanel
        {
            get { return !splitContainer1.Panel1Collapsed; }
        }
        public bool ShowRightPanel
        {
            get { return !splitContainer1.Panel2Collapsed; }
        }
        /// <summary>
        /// InitializeComponent must run first because RefreshLanguage writes the Text of the
        /// designer-created menu items and labels. BTSData receives the form's ProductVersion.
        /// </summary>
        public ChildFrame()
        {
            InitializeComponent();
            _btsData = new BTSData(ProductVersion);
            RefreshLanguage();
        }

        /// <summary>
        /// Re-texts everything that shows language-dependent strings. It runs the base refresh,
        /// then each open child window, the fixed context-menu items, the dynamic column-header
        /// items, and the curve tabs. It finishes by redrawing curves, updating grid units and
        /// refreshing the data object.
        /// </summary>
        public override void RefreshLanguage()
        {
            base.RefreshLanguage();

            if (_dcirWnd != null)
            {
                _dcirWnd.RefreshLanguage();
            }
            if (_dcirPWnd != null)
            {
                _dcirPWnd.RefreshLanguage();
            }
            if (_gittWnd != null)
            {
                _gittWnd.RefreshLanguage();
            }
            if (_logWnd != null)
            {
                _logWnd.RefreshLanguage();
            }
            if (_freeDataWnd != null)
            {
                _freeDataWnd.RefreshLanguage();
            }

            // 右键菜单
            MenuItemExpandOrColapse.Text = Common.Resource.Resource.ExpandCol;
            // The Collapse items are titled "+" plus the level name and the Expand items "-" plus
            // the level name. For example, MenuItemCollapseCycle shows "+" followed by the
            // cycleLayer resource text.
            MenuItemCollapseCycle.Text = "+" + Common.Resource.Resource.cycleLayer;
            MenuItemCollapseStep.Text = "+" + Common.Resource.Resource.stepLayer;
            MenuItemCollapseDetail.Text = "+" + Common.Resource.Resource.recordLayer;
            MenuItemExpandCycle.Text = "-" + Common.Resource.Resource.cycleLayer;
            MenuItemExpandStep.Text = "-" + Common.Resource.Resource.stepLayer;
            MenuItemExpandDetail.Text = "-" + Common.Resource.Resource.recordLayer;

            MenuItemCollapseUp.Text = Common.Resource.Resource.CollapseUp;
            this.MenuItemExpendRange.Text = Common.Resource.Resource.expendRange;
            MenuItemSystemSet.Text = Common.Resource.Resource.paramSet;

            MenuItemCopy.Text = Common.Resource.Resource.copy;
            MenuItemCopyRow.Text = Common.Resource.Resource.copySelRow;
            MenuItemCopyCol.Text = Common.Resource.Resource.copySelCol;
            MenuItemCopyColWithRest.Text = Common.Resource.Resource.copySelColRest;
            MenuItemCopyColByCycle.Text = Common.Resource.Resource.copySelColByCycle;
            this.MenuItemCopyColByCycleRest.Text = Common.Resource.Resource.copySelColByCycleRest;
            MenuItemCopyRowWithRest.Text = Common.Resource.Resource.copySelRowWithoutRest;
            MenuItemChlInfo.Text = Common.Resource.Resource.ChlInfo;
            MenuItemFreeData.Text = Common.Resource.Resource.freeData;
            MenuItemLog.Text = Common.Resource.Resource.log;
            MenuItemMarkingDCIR.Text = Common.Resource.Resource.MarkingDCIR;

            MenuItemExport.Text = Common.Resource.Resource.export;
            MenuItemPrint.Text = Common.Resource.Resource.print;
            MenuItemPrintPreview.Text = Common.Resource.Resource.printPreview;
            MenuItemCycleStatisttics.Text = Common.Resource.Resource.cycleStatisticsCount;
            MenuItemCurveSet.Text = Common.Resource.Resource.CurveSet;

            MenuItemRecordLight.Text = Common.Resource.Resource.displayRecordLight;
            MenuItemTipLight.Text = Common.Resource.Resource.displayTipLight;
            MenuItemWarningLight.Text = Common.Resource.Resource.displayWarningLight;
            MenuItemErrorLight.Text = Common.Resource.Resource.displayErrorLight;

            lblCycleRange.Text = Common.Resource.Resource.cycleRange;

            ((BaseItem)btnDeleteTab).Text = Common.Resource.Resource.delete;

            // Dynamic header items carry no fixed resource, so each one is re-titled from its own
            // data by RefreshMenuItemLanguage.
            foreach (KeyValuePair<Common.Nda.Curve.AxisType, MenuItem> value in _dicMenuHeadCycle)
            {
                RefreshMenuItemLanguage(value.Value);
            }

            foreach (KeyValuePair<string, MenuItem> value in _dicMenuHeadStep)
            {
                RefreshMenuItemLanguage(value.Value);
            }

            foreach (KeyValuePair<string, MenuItem> value in _dicMenuHeadDetail)
            {
                RefreshMenuItemLanguage(value.Value);
            }

            // 曲线标题和显示刷新
            foreach (CurveDisplay param in _listCurveDisplay)
            {
                (param.TabItem as BaseItem).Text = param.CurveParam.ToString().Replace("&","&&");
                (param.TabItem as BaseItem).Tooltip = param.CurveParam.ToString().Replace("&",  "&&");

                // The tab item and tooltip above double every "&" so WinForms does not treat it as
                // a mnemonic prefix. The curve item here gets the raw CurveParam text.
                param.CurverItem.Text = param.CurveParam.ToString();
                param.CurverItem.Tooltip = param.CurveParam.ToString();
                param.Curve.RefreshLanguage();
            }

            // Runs after all texts are set, so the redrawn curves and the unit headers in the grid
            // use the new language.
            CurvorDrawing();
            UpdateTreeGridUnit();
            _btsData.RefreshLanguage();
        }

        /// <summary>
        /// Picks the header text in priority order. If ListDataName has entries, the last name
        /// wins: with ["A","B"] the item shows "B". Otherwise an AT_AUX item is named from its
        /// auxiliary type, key and mapped ID. Any other axis type uses the generic axis text.
        /// </summary>
        private void RefreshMenuItemLanguage(MenuItem item)
        {
            if (item.ListDataName.Count > 0)
            {
                item.Text = item.ListDataName.Last();
            }
            else if (item.T == Common.Nda.Curve.AxisType.AT_AUX)
            {
                item.Text = Common.AuxDataType.TextAux(item.AuxDataType, item.AuxKey, item.MapAuxID, true);
            }
            else
            {
                item.Text = Common.Nda.Curve.Text(item.T);
            }
        }

        #region event

        /// <summary>
        /// Form Load handler. It subscribes to the BTSData events before LoadData is called, so a
        /// completion raised during loading is not missed. It then restores the layout, sets up the
        /// grid and curves, and finally loads data.
        /// </summary>
        private void ChildFrame_Load(object sender, EventArgs e)
        {
            try
            {
                // SysConfig is handed to the data object before anything below reads configuration
                // through it.
                _btsData.SysConfig = SysConfig;
                _btsData.OnOpenFileFinish += new EventHandler(_btsData_OnOpenFileFinish);
                _btsData.OpenNdcFinished += new EventHandler(_btsData_OpenNdcFinished);
                _btsData.SaveAsFinished += new EventHandler(_btsData_SaveAsFinished);
                _btsData.ResetProgress += new ProgressEventHandler(_btsData_ResetProgress);

                using (new FuncTime("ChildFrame_Load", 1000, true))
                {
                    try
                    {
                        // Only one layout branch applies. If the saved DAShowLeft is 0, the left
                        // panel is collapsed and neither DAShowRight nor SplitterDistance is read.
                        // A missing key defaults to "1" (shown), and the splitter distance
                        // defaults to 550.
                        if (BTSAuto.ReadInt("DAShowLeft", "1") == 0)
                        {
                            splitContainer1.Panel1Collapsed = true;
                        }
                        else if (BTSAuto.ReadInt("DAShowRight", "1") == 0)
                        {
                            splitContainer1.Panel2Collapsed = true;
                        }
                        else
                        {
                            splitContainer1.SplitterDistance = BTSAuto.ReadInt("SplitterDistance", "550");
                        }
                    }
                    catch (Exception ex)
                    {
                        // The inner try keeps a bad stored layout value from stopping the grid and
                        // curve setup that follows.
                        Common.LogFile.LogErr(string.Format("ChildFrame_Load1 {0}", ex.ToString()));
                    }

                    // Headers and cells share the configured display font. Row height is the font
                    // height plus 3 pixels, so a 17-pixel font gives 20-pixel rows.
                    dataGridView1.ColumnHeadersDefaultCellStyle.Font = _sysConfig.SysDA.DisplayFont;
                    dataGridView1.DefaultCellStyle.Font = _sysConfig.SysDA.DisplayFont;
                    dataGridView1.RowHeight = (_sysConfig.SysDA.DisplayFont.Height + 3);
                    // Curves are initialised and drawn and the grid is built before OnSelectRow
                    // and the first LoadData, so loading works on controls that already exist.
                    InitCurve();                    
                    CurvorDrawing();
                    UpdateTreeGridView();
                    OnSelectRow();

                    // The four log-light menu items start checked or unchecked according to the
                    // stored DA configuration flags.
                    MenuItemRecordLight.Checked = _sysConfig.SysDA.IsDisplayRecordLogLight;
                    MenuItemTipLight.Checked = _sysConfig.SysDA.IsDisplayTipLogLight;
                    MenuItemWarningLight.Checked = _sysConfig.SysDA.IsDisplayWarningLogLight;
                    MenuItemErrorLight.Checked = _sysConfig.SysDA.IsDisplayErrLogLight;

                    using (new FuncTime("LoadData", 1000, true))
                    {
                        // Passes true on this first load; OnCycleRangeChanged calls
                        // LoadData(false) for later range changes.
                        LoadData(true);
                    }
                }

                // Attached last, so if any step above throws, the hover handler is never attached
                // for this form.
                _timerHover.Elapsed += new System.Timers.ElapsedEventHandler(_timerHover_Elapsed);
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("ChildFrame_Load {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Re-raises the data object's event to this form's own subscribers, with the original
        /// sender. Nothing is raised when no one has subscribed.
        /// </summary>
        private void _btsData_OpenNdcFinished(object sender, EventArgs e)
        {
            if (OpenNdcFinished != null)
            {
                OpenNdcFinished(sender, e);
            }
        }

        /// <summary>
        /// Forwards BTSData.LoadResult to OnFinishLoad. The event may fire off the UI thread, and
        /// OnFinishLoad handles the thread switch.
        /// </summary>
        private void _btsData_OnOpenFileFinish(object sender, EventArgs e)
        {
            OnFinishLoad(_btsData.LoadResult);
        }

        /// <summary>
        /// Control.Invoke runs UpdateCurveAndList on the UI thread and blocks the calling thread
        /// until it returns. The IsDisposed and IsHandleCreated check skips the update for a form
        /// that is closed or not yet shown. An exception raised inside the update, or by Invoke
        /// itself, is logged here.
        /// </summary>
        private void OnFinishLoad(object bResult)
        {
            try
            {
                if (!this.IsDisposed && this.IsHandleCreated)
                {
                    DelegateThreadFinish OnDelegateFinish = new DelegateThreadFinish(UpdateCurveAndList);
                    this.Invoke(OnDelegateFinish, new object[] { bResult });
                }
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// Sets EnableClose on each open child window as this frame begins to close, presumably so
        /// those windows can then be closed with it.
        /// </summary>
        private void ChildFrame_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (_dcirWnd != null)
                {
                    _dcirWnd.EnableClose = true;
                }
                if (_dcirPWnd != null)
                {
                    _dcirPWnd.EnableClose = true;
                }
                if (_gittWnd != null)
                {
                    _gittWnd.EnableClose = true;
                }
                if (_logWnd != null)
                {
                    _logWnd.EnableClose = true;
                }
                if (_freeDataWnd != null)
                {
                    _freeDataWnd.EnableClose = true;
                }
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("ChildFrame_FormClosing {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Releases the data object after the form has closed. After this point the FilePathName
        /// and Chl properties operate on a disposed object.
        /// </summary>
        private void ChildFrame_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                _btsData.Dispose();
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("ChildFrame_FormClosed {0}", ex.ToString()));
            }
        }
        
        /// <summary>
        /// The grid handlers from here on share one pattern: delegate to the worker method of the
        /// same name without the underscore, and log any exception instead of letting it reach the
        /// message loop.
        /// </summary>
        private void dataGridView1_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            try
            {
                dataGridView1CellMouseDown(sender, e);
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(ex.ToString());
            }
        }

        private void dataGridView1_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            try
            {
                dataGridView1ColumnWidthChanged(sender, e);
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(ex.ToString());
            }
        }

        private void dataGridView1_RowMouseDoubleClick(object sender, RowMouseDownEventAgrs e)
        {
            try
            {
                dataGridView1RowMouseDoubleClick(sender, e);
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(ex.ToString());
            }
        }

        private void dataGridView1_CurrDoubleClickRowChanged(object sender, RowEventAgrs e)
        {
            try
            {
                dataGridView1CurrDoubleClickRowChanged(sender, e);
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(ex.ToString());
            }
        }

        private void dataGridView1_AfterPaint(object sender, EventArgs e)
        {
            try
            {
                dataGridView1AfterPaint(sender, e);
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(ex.ToString());
            }
        }

        private void dataGridView1_RowMouseDown(object sender, RowMouseDownEventAgrs e)
        {
            try
            {
                dataGridView1RowMouseDown(sender, e);
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(ex.ToString());
            }
        }

        private void dataGridView1_RowPaint(object sender, RowPaintEventArgs e)
        {
            try
            {
                dataGridView1RowPaint(sender, e);
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(ex.ToString());
            }
        }

        #endregion

        #region MenuItem Event

        private void MenuItemCollapseUp_Click(object sender, EventArgs e)
        {
            try
            {
                OnMenuItemCollapseUp_Click(sender, e);
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("MenuItemCollapseUp_Click {0}", ex.ToString()));
            }
        }

        private void MenuItemExpendRange_Click(object sender, EventArgs e)
        {
            try
            {
                OnMenuItemExpendRange(sender, e);
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("MenuItemCollapseUp_Click {0}", ex.ToString()));
            }
        }

        private void MenuItemSystemSet_Click(object sender, EventArgs e)
        {
            try
            {
                OnMenuItemSystemSet_Click(sender, e);
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("MenuItemSystemSet_Click {0}", ex.ToString()));
            }
        }

        private void MenuItemCycleStatisttics_Click(object sender, EventArgs e)
        {
            try
            {
                OnMenuItemCycleStatistics_Click(sender, e);
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(ex.ToString());
            }
        }

        private void MenuItemCopy_Click(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The four column-copy items map to the four combinations of the two OnMenuItemCopyCol
        /// flags. The first flag is set by the two by-cycle items, and the second by the two items
        /// whose handler names end in Rest.
        /// </summary>
        private void MenuItemCopyCol_Click(object sender, EventArgs e)
        {
            try
            {
                OnMenuItemCopyCol(false, false);
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("MenuItemCopyCol_Click {0}", ex.ToString()));
            }
        }

        private void MenuItemCopyColWithRest_Click(object sender, EventArgs e)
        {
            try
            {
                OnMenuItemCopyCol(false, true);
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("MenuItemCopyCol_Click {0}", ex.ToString()));
            }
        }

        private void MenuItemCopyColByCycle_Click(object sender, EventArgs e)
        {
            try
            {
                OnMenuItemCopyCol(true, false);
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("MenuItemCopyCol_Click {0}", ex.ToString()));
            }
        }

        private void MenuItemCopyColByCycleRest_Click(object sender, EventArgs e)
        {
            try
            {
                OnMenuItemCopyCol(true, true);
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("MenuItemCopyCol_Click {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Copy-row passes true, while MenuItemCopyRowWithRest (whose text is the
        /// copySelRowWithoutRest resource) passes false.
        /// </summary>
        private void MenuItemCopyRow_Click(object sender, EventArgs e)
        {
            try
            {
                OnMenuItemCopyRow(true);
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("MenuItemCopyRow_Click {0}", ex.ToString()));
            }
        }

        private void MenuItemCopyRowWithRest_Click(object sender, EventArgs e)
        {
            try
            {
                OnMenuItemCopyRow(false);
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("MenuItemCopyRowWithRest_Click {0}", ex.ToString()));
            }
        }
        
        private void MenuItemChlInfo_Click(object sender, EventArgs e)
        {
            try
            {
                OnMenuItemChlInfo_Click(sender, e);
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("MenuItemChlInfo_Click {0}", ex.ToString()));
            }
        }

        private void MenuItemLog_Click(object sender, EventArgs e)
        {
            try
            {
                OnMenuItemLog_Click(sender, e);
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("MenuItemLog_Click {0}", ex.ToString()));
            }
        }

        private void MenuItemFreeData_Click(object sender, EventArgs e)
        {
            try
            {
                OnMenuItemFreeDataClick(sender, e);
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("MenuItemLog_Click {0}", ex.ToString()));
            }
        }

        private void MenuItemMarkingDCIR_Click(object sender, EventArgs e)
        {
            try
            {
                OnMenuItemMarkingDCIR_Click(sender, e);
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("MenuItemMarkingDCIR_Click {0}", ex.ToString()));
            }
        }

        private void MenuItemDCIR_Click(object sender, EventArgs e)
        {
            try
            {
                OnMenuItemDCIR_Click(sender, e);
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("MenuItemDCIR_Click {0}", ex.ToString()));
            }
        }

        private void MenuItemDCIRP_Click(object sender, EventArgs e)
        {
            try
            {
                OnMenuItemDCIRP_Click(sender, e);
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("MenuItemDCIRP_Click {0}", ex.ToString()));
            }
        }

        private void MenuItemExport_Click(object sender, EventArgs e)
        {
            try
            {
                OnMenuItemExport_Click(sender, e);               
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("MenuItemExport_Click {0}", ex.ToString()));
            }
        }

        private void MenuItemPrint_Click(object sender, EventArgs e)
        {
            try
            {
                OnMenuItemPrint_Click(sender, e);
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("MenuItemPrint_Click {0}", ex.ToString()));
            }
        }

        private void MenuItemPrintPreview_Click(object sender, EventArgs e)
        {
            try
            {
                OnMenuItemPrintPreview_Click(sender, e);
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("MenuItemPrintPreview_Click {0}", ex.ToString()));
            }
        }
        
        #endregion

        #region 刷新
        /// <summary>
        /// Applies a unit configuration change. The grid units are updated first, then each curve
        /// display's units from the current data and configuration, and the curves are redrawn
        /// last.
        /// </summary>
        public void UpdataUnitConfig()
        {
            UpdateTreeGridUnit();

            foreach (CurveDisplay param in _listCurveDisplay)
            {
                param.UpdateUnit(_btsData, _sysConfig);
            }
            
            CurvorDrawing();
        }

        /// <summary>
        /// Updates the system curve list first. If that reports no change through bUpdate, the
        /// method returns before the custom report list or any curve display is touched. If the
        /// system list did change, the custom report list, when one exists, is updated with the
        /// same flag, and then every curve display is updated.
        /// </summary>
        public void UpdateSignalCurveUnit()
        {
            try
            {
                bool bUpdate = false;
                CurveDisplay.UpdateListCurveSignalUnit(_sysConfig.SysDA.ListCurve, ref  bUpdate, _btsData);
                if (!bUpdate)
                {
                    return;
                }

                if (_sysConfig.SysDA.CustomReport != null)
                {
                    CurveDisplay.UpdateListCurveSignalUnit(_sysConfig.SysDA.CustomReport.ListCurve, ref  bUpdate, _btsData);
                }

                foreach (CurveDisplay param in _listCurveDisplay)
                {
                    param.UpdateSignalCurveUnit(_btsData);
                }
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(ex.ToString());
            }
        }

        #endregion 刷新

        /// <summary>
        /// Public so the level expand and collapse actions can also be triggered from outside this
        /// form. Only the cycle-level expand passes a flag (true) to its worker.
        /// </summary>
        public void MenuItemExpandCycle_Click(object sender, EventArgs e)
        {
            try
            {
                OnExpandAllCycleNode(true);
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(ex.ToString());
            }
        }

        public void MenuItemExpandStep_Click(object sender, EventArgs e)
        {
            try
            {
                OnExpandAllStepNode();
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(ex.ToString());
            }
        }

        public void MenuItemExpandDetail_Click(object sender, EventArgs e)
        {
            try
            {
                OnExpandAllDataNode();
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(ex.ToString());
            }
        }

        public void MenuItemCollapseCycle_Click(object sender, EventArgs e)
        {
            try
            {
                OnCollapseAllCycleNode();
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(ex.ToString());
            }
        }

        public void MenuItemCollapseStep_Click(object sender, EventArgs e)
        {
            try
            {
                OnCollapseAllStepNode();
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(ex.ToString());
            }
        }

        public void MenuItemCollapseDetail_Click(object sender, EventArgs e)
        {
            try
            {
                OnCollapseAllDataNode();
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// Lets OnRightTreeMenuOpening adjust the list context menu before it is shown. The Cancel
        /// flag of the event is left untouched here.
        /// </summary>
        private void contextMenuStripList_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                OnRightTreeMenuOpening();
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(ex.ToString());
            }
        }

        private void dataGridView1_ColumnDisplayIndexChanged(object sender, DataGridViewColumnEventArgs e)
        {
            try
            {
                OnColumnDisplayIndexChanged(e);
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// Stores the splitter position on every move. ChildFrame_Load reads it back when both
        /// panels are shown.
        /// </summary>
        private void splitContainer1_SplitterMoved(object sender, SplitterEventArgs e)
        {
            try
            {
                BTSAuto.Write("SplitterDistance", splitContainer1.SplitterDistance.ToString());
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(ex.ToString());
            }
        }

        private void MenuItemCurveSet_Click(object sender, EventArgs e)
        {
            try
            {
                OnCurveSet();
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(ex.ToString());
            }
        }
        #endregion

        #region 界面控制
        
        /// <summary>
        /// Shifts the view one step to the left. If the right panel is collapsed, it is shown again
        /// and DAShowRight is stored as 1. Otherwise the left panel is collapsed and DAShowLeft is
        /// stored as 0. For example, with both panels shown, one call hides the left panel, and a
        /// following MoveRigth call shows it again.
        /// </summary>
        public void MoveLeft()
        {
            if (splitContainer1.Panel2Collapsed)
            {
                this.splitContainer1.Panel2Collapsed = false;
                BTSAuto.Write("DAShowRight", "1");
            }
            else
            {
                this.splitContainer1.Panel1Collapsed = true;
                BTSAuto.Write("DAShowLeft", "0");
            }
        }
        
        /// <summary>
        /// Mirror of MoveLeft. If the left panel is collapsed, it is shown and DAShowLeft becomes
        /// 1. Otherwise the right panel is collapsed and DAShowRight becomes 0. The split container
        /// cannot have both panels collapsed at once, so collapsing one panel leaves the other
        /// visible.
        /// </summary>
        public void MoveRigth()
        {
            if (splitContainer1.Panel1Collapsed)
            {
                this.splitContainer1.Panel1Collapsed = false;
                BTSAuto.Write("DAShowLeft", "1");
            }
            else
            {
                this.splitContainer1.Panel2Collapsed = true;
                BTSAuto.Write("DAShowRight", "0");
            }
        }

        #endregion

        #region 循环区间

        /// <summary>
        /// Mouse-up, left-click and right-click on the cycle range control all run the same check,
        /// with bLoad left false.
        /// </summary>
        private void panelCycleRange_MouseUp(object sender, MouseEventArgs e)
        {
            OnCycleRangeChanged();
        }

        private void panelCycleRange_LeftClick(object sender, EventArgs e)
        {
            OnCycleRangeChanged();
        }

        private void panelCycleRange_RightClick(object sender, EventArgs e)
        {
            OnCycleRangeChanged();
        }

        //bLoad:控件未显示循环区间时load使用
        private void OnCycleRangeChanged(bool bLoad = false)
        {
            // Decides whether the cycle range control's selection requires a reload. With an empty
            // CycleList nothing happens, even when bLoad is true. With bLoad true, the data
            // reloads unconditionally.
            try
            {
                // 刷新

                if (_btsData.CycleList.Count <= 0)
                {
                    return;
                }

                if (bLoad)
                {
                    LoadData(false);
                    return;
                }

                // When the control holds several ranges, it reloads only if RangeChanged is set,
                // and clears the flag after LoadData so the same edit is not reloaded twice. With
                // a single range it compares Min and Max against the first and last loaded cycle
                // IDs. For cycles 1 to 100, Min 1 and Max 100 cause no reload, but Min 5 does, and
                // it does so again on every later click while the range stays narrowed.
                if (panelCycleRange.ListRange.Count > 0)
                {
                    if (panelCycleRange.RangeChanged)
                    {
                        LoadData(false);
                        panelCycleRange.RangeChanged = false;
                    }
                }
                else if (panelCycleRange.Min != _btsData.CycleList[0].CycleID ||
                    panelCycleRange.Max != _btsData.CycleList[_btsData.CycleList.Count - 1].CycleID)
                {
                    LoadData(false);
                }
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("panelCycleRange_MouseUp {0}", ex.ToString()));
            }
        }

        //设置循环段
        private void panelCycleRange_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // Double-clicking a disabled range control does nothing. Otherwise the range editing
            // dialog opens.
            try
            {
                if (!panelCycleRange.Enable)
                {
                    return;
                }

                OnCycleRangeSet();
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("panelCycleRange_MouseDoubleClick {0}", ex.ToString()));
            }
        }

        //设置循环段的弹出框
        private void OnCycleRangeSet()
        {
            // Edits the range selection through a CycleRange dialog that is seeded with the
            // current ranges. The dialog's upper limit is the count of AllCycleList, not of the
            // possibly filtered CycleList. This method only stores the result in the range control
            // and does not call LoadData itself.
            try
            {
                CycleRange fm = new CycleRange();

                // 加载列表
                fm.MaxCycleCount = _btsData.AllCycleList.Count;

                // A multi-range selection is copied into the dialog as is. A single range is
                // passed as one Point whose X is the first cycle and Y the last, for example Min 3
                // and Max 50 become (3, 50).
                if (panelCycleRange.ListRange.Count > 0)
                {
                    fm.ListRange.AddRange(panelCycleRange.ListRange);
                }
                else
                {
                    fm.ListRange.Add(new Point((int)panelCycleRange.Min, (int)panelCycleRange.Max));
                }

                // On OK, a single returned range clears the control's list and goes back to Min
                // and Max form, and several ranges replace the list with the dialog's own list
                // object. If the dialog returns no ranges, the control keeps its previous
                // selection.
                if (fm.ShowDialog() == DialogResult.OK)
                {
                    if (fm.ListRange.Count == 1)
                    {
                        panelCycleRange.ListRange.Clear();
                        panelCycleRange.Min = (uint)fm.ListRange[0].X;
                        panelCycleRange.Max = (uint)fm.ListRange[0].Y;
                    }
                    else if (fm.ListRange.Count > 1)
                    {
                        panelCycleRange.ListRange = fm.ListRange;
                    }                    
                }
                
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(ex.ToString());
            }

        }

        #endregion
    }
}
