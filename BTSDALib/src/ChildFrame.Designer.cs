using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

using CommonCtrl;
using ICSharpCode.SharpZipLib.Zip;
using event_handle = System.EventHandler;
using System.Text;
using DevComponents.DotNetBar;
using System.Security.Cryptography;
using Common;

namespace BTSDALib
{
    /// <summary>
    /// 数据表单
    /// </summary>
    public partial class ChildFrame : CurveForm
    {
		/// <summary>
		/// Designer layout. The left chart panel stays fixed on resize, and each split side keeps
		/// at least 300 pixels. The log marker strip docks left of the grid.
		/// </summary>
		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ChildFrame));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.panelLeft = new System.Windows.Forms.Panel();
            this.superTabControl1 = new DevComponents.DotNetBar.SuperTabControl();
            this.contextMenuStripCurveTable = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.MenuItemCurveSet = new System.Windows.Forms.ToolStripMenuItem();
            this.panelRight = new System.Windows.Forms.Panel();
            this.dataGridView1 = new BTSDALib.TreeGridView();
            this.panelLight = new PanelEx();
            this.contextMenuStripLogLight = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.MenuItemRecordLight = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemTipLight = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemWarningLight = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemErrorLight = new System.Windows.Forms.ToolStripMenuItem();
            this.panelCycleRange = new CommonCtrl.CycleRange();
            this.circularProgressSaveAs = new DevComponents.DotNetBar.Controls.CircularProgress();
            this.circularProgressCurve = new DevComponents.DotNetBar.Controls.CircularProgress();
            this.btnDeleteTab = new DevComponents.DotNetBar.ButtonItem();
            this.contextMenuStripList = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.MenuItemExpandOrColapse = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemCollapseCycle = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemCollapseStep = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemCollapseDetail = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.MenuItemExpandCycle = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemExpandStep = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemExpandDetail = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemExpendRange = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemCollapseUp = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.MenuItemSystemSet = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.MenuItemCycleStatisttics = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.MenuItemCopy = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemCopyCol = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemCopyColWithRest = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemCopyColByCycle = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemCopyRow = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemCopyRowWithRest = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.MenuItemChlInfo = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemLog = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemFreeData = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.MenuItemMarkingDCIR = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemDCIR = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemDCIRP = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.MenuItemExport = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.MenuItemPrint = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemPrintPreview = new System.Windows.Forms.ToolStripMenuItem();
            this.contextMenuStripCycle = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextMenuStripStep = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.contextMenuStripDetail = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolTipTreeHover = new System.Windows.Forms.ToolTip(this.components);
            this.panelBottom = new System.Windows.Forms.Panel();
            this.btnAdd = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.txtCycleTo = new CommonCtrl.LimitTextBox();
            this.txtCycleFrom = new CommonCtrl.LimitTextBox();
            this.lblCycleRange = new System.Windows.Forms.Label();
            this.MenuItemCopyColByCycleRest = new System.Windows.Forms.ToolStripMenuItem();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.panelLeft.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.superTabControl1)).BeginInit();
            this.contextMenuStripCurveTable.SuspendLayout();
            this.panelRight.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.contextMenuStripLogLight.SuspendLayout();
            this.contextMenuStripList.SuspendLayout();
            this.panelBottom.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.panelLeft);
            this.splitContainer1.Panel1MinSize = 300;
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.panelRight);
            this.splitContainer1.Panel2MinSize = 300;
            this.splitContainer1.Size = new System.Drawing.Size(1184, 535);
            this.splitContainer1.SplitterDistance = 523;
            this.splitContainer1.TabIndex = 0;
            this.splitContainer1.SplitterMoved += new System.Windows.Forms.SplitterEventHandler(this.splitContainer1_SplitterMoved);
            // 
            // panelLeft
            // 
            this.panelLeft.BackColor = System.Drawing.Color.White;
            this.panelLeft.Controls.Add(this.superTabControl1);
            this.panelLeft.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelLeft.Location = new System.Drawing.Point(0, 0);
            this.panelLeft.Name = "panelLeft";
            this.panelLeft.Size = new System.Drawing.Size(523, 535);
            this.panelLeft.TabIndex = 0;
            // 
            // superTabControl1
            // 
            this.superTabControl1.ContextMenuStrip = this.contextMenuStripCurveTable;
            // 
            // 
            // 
            this.superTabControl1.ControlBox.CanCustomize = false;
            // 
            // 
            // 
            this.superTabControl1.ControlBox.CloseBox.CanCustomize = false;
            this.superTabControl1.ControlBox.CloseBox.Name = "";
            // 
            // 
            // 
            this.superTabControl1.ControlBox.MenuBox.CanCustomize = false;
            this.superTabControl1.ControlBox.MenuBox.Name = "";
            this.superTabControl1.ControlBox.Name = "";
            this.superTabControl1.ControlBox.SubItems.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.superTabControl1.ControlBox.MenuBox,
            this.superTabControl1.ControlBox.CloseBox});
            this.superTabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.superTabControl1.Location = new System.Drawing.Point(0, 0);
            this.superTabControl1.Name = "superTabControl1";
            this.superTabControl1.ReorderTabsEnabled = true;
            this.superTabControl1.SelectedTabFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Bold);
            this.superTabControl1.SelectedTabIndex = -1;
            this.superTabControl1.Size = new System.Drawing.Size(523, 535);
            this.superTabControl1.TabFont = new System.Drawing.Font("宋体", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            this.superTabControl1.TabIndex = 2;
            this.superTabControl1.Text = "superTabControl1";
            // 
            // contextMenuStripCurveTable
            // 
            this.contextMenuStripCurveTable.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItemCurveSet});
            this.contextMenuStripCurveTable.Name = "contextMenuStripCurveTable";
            this.contextMenuStripCurveTable.Size = new System.Drawing.Size(125, 26);
            // 
            // MenuItemCurveSet
            // 
            this.MenuItemCurveSet.Name = "MenuItemCurveSet";
            this.MenuItemCurveSet.Size = new System.Drawing.Size(124, 22);
            this.MenuItemCurveSet.Text = "曲线设置";
            this.MenuItemCurveSet.Click += new System.EventHandler(this.MenuItemCurveSet_Click);
            // 
            // panelRight
            // 
            this.panelRight.BackColor = System.Drawing.Color.White;
            this.panelRight.Controls.Add(this.dataGridView1);
            this.panelRight.Controls.Add(this.panelLight);
            this.panelRight.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelRight.Location = new System.Drawing.Point(0, 0);
            this.panelRight.Name = "panelRight";
            this.panelRight.Size = new System.Drawing.Size(657, 535);
            this.panelRight.TabIndex = 0;
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToOrderColumns = true;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.BackgroundColor = System.Drawing.Color.White;
            this.dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("宋体", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.Color.White;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("宋体", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(134)));
            dataGridViewCellStyle2.ForeColor = System.Drawing.SystemColors.ControlText;
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView1.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.EnableHeadersVisualStyles = false;
            this.dataGridView1.InExpandCollapseMouseCapture = false;
            this.dataGridView1.Location = new System.Drawing.Point(19, 0);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowHeight = 17;
            this.dataGridView1.Size = new System.Drawing.Size(638, 535);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.RowPaint += new BTSDALib.RowPaintEventHandler(this.dataGridView1_RowPaint);
            this.dataGridView1.RowMouseDown += new BTSDALib.RowMouseDownEventHandler(this.dataGridView1_RowMouseDown);
            this.dataGridView1.RowMouseDoubleClick += new BTSDALib.RowMouseDownEventHandler(this.dataGridView1_RowMouseDoubleClick);
            this.dataGridView1.CurrDoubleClickRowChanged += new BTSDALib.RowEventHandler(this.dataGridView1_CurrDoubleClickRowChanged);
            this.dataGridView1.AfterPaint += new System.EventHandler(this.dataGridView1_AfterPaint);
            this.dataGridView1.CellMouseDown += new System.Windows.Forms.DataGridViewCellMouseEventHandler(this.dataGridView1_CellMouseDown);
            this.dataGridView1.ColumnDisplayIndexChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.dataGridView1_ColumnDisplayIndexChanged);
            this.dataGridView1.ColumnWidthChanged += new System.Windows.Forms.DataGridViewColumnEventHandler(this.dataGridView1_ColumnWidthChanged);
            this.dataGridView1.MouseEnter += new System.EventHandler(this.dataGridView1_MouseEnter);
            this.dataGridView1.MouseLeave += new System.EventHandler(this.dataGridView1_MouseLeave);
            this.dataGridView1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.dataGridView1_MouseMove);
            // 
            // panelLight
            // 
            this.panelLight.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            this.panelLight.ContextMenuStrip = this.contextMenuStripLogLight;
            this.panelLight.Dock = System.Windows.Forms.DockStyle.Left;
            this.panelLight.ListPosDcir = ((System.Collections.Generic.List<int>)(resources.GetObject("panelLight.ListPosDcir")));
            this.panelLight.ListPosError = ((System.Collections.Generic.List<int>)(resources.GetObject("panelLight.ListPosError")));
            this.panelLight.ListPosRecord = ((System.Collections.Generic.List<int>)(resources.GetObject("panelLight.ListPosRecord")));
            this.panelLight.ListPosTip = ((System.Collections.Generic.List<int>)(resources.GetObject("panelLight.ListPosTip")));
            this.panelLight.ListPosWarning = ((System.Collections.Generic.List<int>)(resources.GetObject("panelLight.ListPosWarning")));
            this.panelLight.Location = new System.Drawing.Point(0, 0);
            this.panelLight.Name = "panelLight";
            this.panelLight.PosThis = -1;
            this.panelLight.Size = new System.Drawing.Size(19, 535);
            this.panelLight.TabIndex = 1;
            // 
            // contextMenuStripLogLight
            // 
            this.contextMenuStripLogLight.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItemRecordLight,
            this.MenuItemTipLight,
            this.MenuItemWarningLight,
            this.MenuItemErrorLight});
            this.contextMenuStripLogLight.Name = "contextMenuStrip1";
            this.contextMenuStripLogLight.Size = new System.Drawing.Size(161, 92);
            // 
            // MenuItemRecordLight
            // 
            this.MenuItemRecordLight.Name = "MenuItemRecordLight";
            this.MenuItemRecordLight.Size = new System.Drawing.Size(160, 22);
            this.MenuItemRecordLight.Text = "显示记录日志灯";
            this.MenuItemRecordLight.Click += new System.EventHandler(this.MenuItemRecordLight_Click);
            // 
            // MenuItemTipLight
            // 
            this.MenuItemTipLight.Name = "MenuItemTipLight";
            this.MenuItemTipLight.Size = new System.Drawing.Size(160, 22);
            this.MenuItemTipLight.Text = "显示提示日志灯";
            this.MenuItemTipLight.Click += new System.EventHandler(this.MenuItemTipLight_Click);
            // 
            // MenuItemWarningLight
            // 
            this.MenuItemWarningLight.Name = "MenuItemWarningLight";
            this.MenuItemWarningLight.Size = new System.Drawing.Size(160, 22);
            this.MenuItemWarningLight.Text = "显示警告日志灯";
            this.MenuItemWarningLight.Click += new System.EventHandler(this.MenuItemWarningLight_Click);
            // 
            // MenuItemErrorLight
            // 
            this.MenuItemErrorLight.Name = "MenuItemErrorLight";
            this.MenuItemErrorLight.Size = new System.Drawing.Size(160, 22);
            this.MenuItemErrorLight.Text = "显示错误日志灯";
            this.MenuItemErrorLight.Click += new System.EventHandler(this.MenuItemErrorLight_Click);
            // 
            // panelCycleRange
            // 
            this.panelCycleRange.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelCycleRange.BackColor = System.Drawing.Color.White;
            this.panelCycleRange.Count = ((uint)(1u));
            this.panelCycleRange.Enable = true;
            this.panelCycleRange.ListRange = ((System.Collections.Generic.List<System.Drawing.Point>)(resources.GetObject("panelCycleRange.ListRange")));
            this.panelCycleRange.Location = new System.Drawing.Point(246, 0);
            this.panelCycleRange.Max = ((uint)(1u));
            this.panelCycleRange.Min = ((uint)(1u));
            this.panelCycleRange.Name = "panelCycleRange";
            this.panelCycleRange.RangeChanged = false;
            this.panelCycleRange.Size = new System.Drawing.Size(938, 26);
            this.panelCycleRange.TabIndex = 2;
            this.panelCycleRange.Text = "Form5";
            this.panelCycleRange.ValueChanged += new System.EventHandler(this.panelCycleRange_ValueChanged);
            this.panelCycleRange.LeftClick += new System.EventHandler(this.panelCycleRange_LeftClick);
            this.panelCycleRange.RightClick += new System.EventHandler(this.panelCycleRange_RightClick);
            this.panelCycleRange.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.panelCycleRange_MouseDoubleClick);
            this.panelCycleRange.MouseUp += new System.Windows.Forms.MouseEventHandler(this.panelCycleRange_MouseUp);
            // 
            // circularProgressSaveAs
            // 
            this.circularProgressSaveAs.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.circularProgressSaveAs.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.circularProgressSaveAs.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.circularProgressSaveAs.Location = new System.Drawing.Point(510, 197);
            this.circularProgressSaveAs.Name = "circularProgressSaveAs";
            this.circularProgressSaveAs.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Donut;
            this.circularProgressSaveAs.ProgressColor = System.Drawing.Color.Silver;
            this.circularProgressSaveAs.ProgressTextVisible = true;
            this.circularProgressSaveAs.Size = new System.Drawing.Size(82, 82);
            this.circularProgressSaveAs.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeXP;
            this.circularProgressSaveAs.TabIndex = 2;
            this.circularProgressSaveAs.Visible = false;
            // 
            // circularProgressCurve
            // 
            this.circularProgressCurve.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.circularProgressCurve.BackColor = System.Drawing.Color.White;
            // 
            // 
            // 
            this.circularProgressCurve.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.circularProgressCurve.Location = new System.Drawing.Point(510, 239);
            this.circularProgressCurve.Name = "circularProgressCurve";
            this.circularProgressCurve.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Donut;
            this.circularProgressCurve.ProgressColor = System.Drawing.Color.Silver;
            this.circularProgressCurve.ProgressTextVisible = true;
            this.circularProgressCurve.Size = new System.Drawing.Size(82, 82);
            this.circularProgressCurve.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeXP;
            this.circularProgressCurve.TabIndex = 1;
            this.circularProgressCurve.Visible = false;
            // 
            // btnDeleteTab
            // 
            this.btnDeleteTab.CanCustomize = false;
            this.btnDeleteTab.Name = "btnDeleteTab";
            this.btnDeleteTab.Text = "删除";
            // 
            // contextMenuStripList
            // 
            this.contextMenuStripList.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItemExpandOrColapse,
            this.MenuItemExpendRange,
            this.MenuItemCollapseUp,
            this.toolStripSeparator1,
            this.MenuItemSystemSet,
            this.toolStripSeparator2,
            this.MenuItemCycleStatisttics,
            this.toolStripSeparator3,
            this.MenuItemCopy,
            this.toolStripSeparator4,
            this.MenuItemChlInfo,
            this.MenuItemLog,
            this.MenuItemFreeData,
            this.toolStripSeparator5,
            this.MenuItemMarkingDCIR,
            this.MenuItemDCIR,
            this.MenuItemDCIRP,
            this.toolStripSeparator6,
            this.MenuItemExport,
            this.toolStripSeparator7,
            this.MenuItemPrint,
            this.MenuItemPrintPreview});
            this.contextMenuStripList.Name = "contextMenuStripList";
            this.contextMenuStripList.Size = new System.Drawing.Size(188, 398);
            this.contextMenuStripList.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripList_Opening);
            // 
            // MenuItemExpandOrColapse
            // 
            this.MenuItemExpandOrColapse.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItemCollapseCycle,
            this.MenuItemCollapseStep,
            this.MenuItemCollapseDetail,
            this.toolStripSeparator8,
            this.MenuItemExpandCycle,
            this.MenuItemExpandStep,
            this.MenuItemExpandDetail});
            this.MenuItemExpandOrColapse.Name = "MenuItemExpandOrColapse";
            this.MenuItemExpandOrColapse.Size = new System.Drawing.Size(187, 22);
            this.MenuItemExpandOrColapse.Text = "折叠/展开";
            // 
            // MenuItemCollapseCycle
            // 
            this.MenuItemCollapseCycle.Name = "MenuItemCollapseCycle";
            this.MenuItemCollapseCycle.Size = new System.Drawing.Size(121, 22);
            this.MenuItemCollapseCycle.Text = "+循环层";
            this.MenuItemCollapseCycle.Click += new System.EventHandler(this.MenuItemCollapseCycle_Click);
            // 
            // MenuItemCollapseStep
            // 
            this.MenuItemCollapseStep.Name = "MenuItemCollapseStep";
            this.MenuItemCollapseStep.Size = new System.Drawing.Size(121, 22);
            this.MenuItemCollapseStep.Text = "+工步层";
            this.MenuItemCollapseStep.Click += new System.EventHandler(this.MenuItemCollapseStep_Click);
            // 
            // MenuItemCollapseDetail
            // 
            this.MenuItemCollapseDetail.Name = "MenuItemCollapseDetail";
            this.MenuItemCollapseDetail.Size = new System.Drawing.Size(121, 22);
            this.MenuItemCollapseDetail.Text = "+记录层";
            this.MenuItemCollapseDetail.Click += new System.EventHandler(this.MenuItemCollapseDetail_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            this.toolStripSeparator8.Size = new System.Drawing.Size(118, 6);
            // 
            // MenuItemExpandCycle
            // 
            this.MenuItemExpandCycle.Name = "MenuItemExpandCycle";
            this.MenuItemExpandCycle.Size = new System.Drawing.Size(121, 22);
            this.MenuItemExpandCycle.Text = "-循环层";
            this.MenuItemExpandCycle.Click += new System.EventHandler(this.MenuItemExpandCycle_Click);
            // 
            // MenuItemExpandStep
            // 
            this.MenuItemExpandStep.Name = "MenuItemExpandStep";
            this.MenuItemExpandStep.Size = new System.Drawing.Size(121, 22);
            this.MenuItemExpandStep.Text = "-工步层";
            this.MenuItemExpandStep.Click += new System.EventHandler(this.MenuItemExpandStep_Click);
            // 
            // MenuItemExpandDetail
            // 
            this.MenuItemExpandDetail.Name = "MenuItemExpandDetail";
            this.MenuItemExpandDetail.Size = new System.Drawing.Size(121, 22);
            this.MenuItemExpandDetail.Text = "-记录层";
            this.MenuItemExpandDetail.Click += new System.EventHandler(this.MenuItemExpandDetail_Click);
            // 
            // MenuItemExpendRange
            // 
            this.MenuItemExpendRange.Name = "MenuItemExpendRange";
            this.MenuItemExpendRange.Size = new System.Drawing.Size(187, 22);
            this.MenuItemExpendRange.Text = "批量展开/折叠";
            this.MenuItemExpendRange.Click += new System.EventHandler(this.MenuItemExpendRange_Click);
            // 
            // MenuItemCollapseUp
            // 
            this.MenuItemCollapseUp.Name = "MenuItemCollapseUp";
            this.MenuItemCollapseUp.Size = new System.Drawing.Size(187, 22);
            this.MenuItemCollapseUp.Text = "向上折叠";
            this.MenuItemCollapseUp.Click += new System.EventHandler(this.MenuItemCollapseUp_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(184, 6);
            // 
            // MenuItemSystemSet
            // 
            this.MenuItemSystemSet.Name = "MenuItemSystemSet";
            this.MenuItemSystemSet.Size = new System.Drawing.Size(187, 22);
            this.MenuItemSystemSet.Text = "参数设置";
            this.MenuItemSystemSet.Click += new System.EventHandler(this.MenuItemSystemSet_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(184, 6);
            // 
            // MenuItemCycleStatisttics
            // 
            this.MenuItemCycleStatisttics.Name = "MenuItemCycleStatisttics";
            this.MenuItemCycleStatisttics.Size = new System.Drawing.Size(187, 22);
            this.MenuItemCycleStatisttics.Text = "循环统计/计算";
            this.MenuItemCycleStatisttics.Click += new System.EventHandler(this.MenuItemCycleStatisttics_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(184, 6);
            // 
            // MenuItemCopy
            // 
            this.MenuItemCopy.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItemCopyCol,
            this.MenuItemCopyColWithRest,
            this.MenuItemCopyColByCycle,
            this.MenuItemCopyColByCycleRest,
            this.MenuItemCopyRow,
            this.MenuItemCopyRowWithRest});
            this.MenuItemCopy.Name = "MenuItemCopy";
            this.MenuItemCopy.Size = new System.Drawing.Size(187, 22);
            this.MenuItemCopy.Text = "复制";
            this.MenuItemCopy.Click += new System.EventHandler(this.MenuItemCopy_Click);
            // 
            // MenuItemCopyCol
            // 
            this.MenuItemCopyCol.Name = "MenuItemCopyCol";
            this.MenuItemCopyCol.Size = new System.Drawing.Size(286, 22);
            this.MenuItemCopyCol.Text = "复制选中列";
            this.MenuItemCopyCol.Click += new System.EventHandler(this.MenuItemCopyCol_Click);
            // 
            // MenuItemCopyColWithRest
            // 
            this.MenuItemCopyColWithRest.Name = "MenuItemCopyColWithRest";
            this.MenuItemCopyColWithRest.Size = new System.Drawing.Size(286, 22);
            this.MenuItemCopyColWithRest.Text = "复制选中列(去除搁置)";
            this.MenuItemCopyColWithRest.Click += new System.EventHandler(this.MenuItemCopyColWithRest_Click);
            // 
            // MenuItemCopyColByCycle
            // 
            this.MenuItemCopyColByCycle.Name = "MenuItemCopyColByCycle";
            this.MenuItemCopyColByCycle.Size = new System.Drawing.Size(286, 22);
            this.MenuItemCopyColByCycle.Text = "复制选中列(各循环独立成列)";
            this.MenuItemCopyColByCycle.Click += new System.EventHandler(this.MenuItemCopyColByCycle_Click);
            // 
            // MenuItemCopyRow
            // 
            this.MenuItemCopyRow.Name = "MenuItemCopyRow";
            this.MenuItemCopyRow.Size = new System.Drawing.Size(286, 22);
            this.MenuItemCopyRow.Text = "复制选中行";
            this.MenuItemCopyRow.Click += new System.EventHandler(this.MenuItemCopyRow_Click);
            // 
            // MenuItemCopyRowWithRest
            // 
            this.MenuItemCopyRowWithRest.Name = "MenuItemCopyRowWithRest";
            this.MenuItemCopyRowWithRest.Size = new System.Drawing.Size(286, 22);
            this.MenuItemCopyRowWithRest.Text = "复制选中行(去除搁置)";
            this.MenuItemCopyRowWithRest.Click += new System.EventHandler(this.MenuItemCopyRowWithRest_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(184, 6);
            // 
            // MenuItemChlInfo
            // 
            this.MenuItemChlInfo.Name = "MenuItemChlInfo";
            this.MenuItemChlInfo.Size = new System.Drawing.Size(187, 22);
            this.MenuItemChlInfo.Text = "通道信息";
            this.MenuItemChlInfo.Click += new System.EventHandler(this.MenuItemChlInfo_Click);
            // 
            // MenuItemLog
            // 
            this.MenuItemLog.Name = "MenuItemLog";
            this.MenuItemLog.Size = new System.Drawing.Size(187, 22);
            this.MenuItemLog.Text = "日志";
            this.MenuItemLog.Click += new System.EventHandler(this.MenuItemLog_Click);
            // 
            // MenuItemFreeData
            // 
            this.MenuItemFreeData.Name = "MenuItemFreeData";
            this.MenuItemFreeData.Size = new System.Drawing.Size(187, 22);
            this.MenuItemFreeData.Text = "闲时数据";
            this.MenuItemFreeData.Click += new System.EventHandler(this.MenuItemFreeData_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(184, 6);
            // 
            // MenuItemMarkingDCIR
            // 
            this.MenuItemMarkingDCIR.Name = "MenuItemMarkingDCIR";
            this.MenuItemMarkingDCIR.Size = new System.Drawing.Size(187, 22);
            this.MenuItemMarkingDCIR.Text = "标记为DCIR(Ctrl+D)";
            this.MenuItemMarkingDCIR.Click += new System.EventHandler(this.MenuItemMarkingDCIR_Click);
            // 
            // MenuItemDCIR
            // 
            this.MenuItemDCIR.Name = "MenuItemDCIR";
            this.MenuItemDCIR.Size = new System.Drawing.Size(187, 22);
            this.MenuItemDCIR.Text = "DCIR";
            this.MenuItemDCIR.Click += new System.EventHandler(this.MenuItemDCIR_Click);
            // 
            // MenuItemDCIRP
            // 
            this.MenuItemDCIRP.Name = "MenuItemDCIRP";
            this.MenuItemDCIRP.Size = new System.Drawing.Size(187, 22);
            this.MenuItemDCIRP.Text = "DCIR-P";
            this.MenuItemDCIRP.Click += new System.EventHandler(this.MenuItemDCIRP_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = "toolStripSeparator6";
            this.toolStripSeparator6.Size = new System.Drawing.Size(184, 6);
            // 
            // MenuItemExport
            // 
            this.MenuItemExport.Name = "MenuItemExport";
            this.MenuItemExport.Size = new System.Drawing.Size(187, 22);
            this.MenuItemExport.Text = "导出";
            this.MenuItemExport.Click += new System.EventHandler(this.MenuItemExport_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            this.toolStripSeparator7.Size = new System.Drawing.Size(184, 6);
            this.toolStripSeparator7.Visible = false;
            // 
            // MenuItemPrint
            // 
            this.MenuItemPrint.Name = "MenuItemPrint";
            this.MenuItemPrint.Size = new System.Drawing.Size(187, 22);
            this.MenuItemPrint.Text = "打印";
            this.MenuItemPrint.Visible = false;
            this.MenuItemPrint.Click += new System.EventHandler(this.MenuItemPrint_Click);
            // 
            // MenuItemPrintPreview
            // 
            this.MenuItemPrintPreview.Name = "MenuItemPrintPreview";
            this.MenuItemPrintPreview.Size = new System.Drawing.Size(187, 22);
            this.MenuItemPrintPreview.Text = "打印预览";
            this.MenuItemPrintPreview.Visible = false;
            this.MenuItemPrintPreview.Click += new System.EventHandler(this.MenuItemPrintPreview_Click);
            // 
            // contextMenuStripCycle
            // 
            this.contextMenuStripCycle.Name = "contextMenuStripListHead";
            this.contextMenuStripCycle.Size = new System.Drawing.Size(61, 4);
            // 
            // contextMenuStripStep
            // 
            this.contextMenuStripStep.Name = "contextMenuStripListHead";
            this.contextMenuStripStep.Size = new System.Drawing.Size(61, 4);
            // 
            // contextMenuStripDetail
            // 
            this.contextMenuStripDetail.Name = "contextMenuStripListHead";
            this.contextMenuStripDetail.Size = new System.Drawing.Size(61, 4);
            // 
            // panelBottom
            // 
            this.panelBottom.BackColor = System.Drawing.Color.White;
            this.panelBottom.Controls.Add(this.btnAdd);
            this.panelBottom.Controls.Add(this.label1);
            this.panelBottom.Controls.Add(this.txtCycleTo);
            this.panelBottom.Controls.Add(this.txtCycleFrom);
            this.panelBottom.Controls.Add(this.lblCycleRange);
            this.panelBottom.Controls.Add(this.panelCycleRange);
            this.panelBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panelBottom.Location = new System.Drawing.Point(0, 535);
            this.panelBottom.Name = "panelBottom";
            this.panelBottom.Size = new System.Drawing.Size(1184, 26);
            this.panelBottom.TabIndex = 3;
            this.panelBottom.Paint += new System.Windows.Forms.PaintEventHandler(this.panelBottom_Paint);
            // 
            // btnAdd
            // 
            this.btnAdd.BackColor = System.Drawing.SystemColors.Control;
            this.btnAdd.Image = ((System.Drawing.Image)(resources.GetObject("btnAdd.Image")));
            this.btnAdd.Location = new System.Drawing.Point(223, 4);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(20, 20);
            this.btnAdd.TabIndex = 13;
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(146, 13);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(11, 12);
            this.label1.TabIndex = 6;
            this.label1.Text = "~";
            // 
            // txtCycleTo
            // 
            this.txtCycleTo.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtCycleTo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtCycleTo.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtCycleTo.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtCycleTo.Location = new System.Drawing.Point(160, 2);
            this.txtCycleTo.Name = "txtCycleTo";
            this.txtCycleTo.Size = new System.Drawing.Size(60, 23);
            this.txtCycleTo.TabIndex = 5;
            this.txtCycleTo.Text = "1";
            this.txtCycleTo.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtCycleTo.TextEncode")));
            this.txtCycleTo.TextInputType = CommonCtrl.LimitTextBox.InputType.Int32;
            this.txtCycleTo.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtCycleTo_KeyDown);
            // 
            // txtCycleFrom
            // 
            this.txtCycleFrom.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtCycleFrom.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtCycleFrom.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtCycleFrom.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtCycleFrom.Location = new System.Drawing.Point(81, 2);
            this.txtCycleFrom.Name = "txtCycleFrom";
            this.txtCycleFrom.Size = new System.Drawing.Size(60, 23);
            this.txtCycleFrom.TabIndex = 4;
            this.txtCycleFrom.Text = "1";
            this.txtCycleFrom.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtCycleFrom.TextEncode")));
            this.txtCycleFrom.TextInputType = CommonCtrl.LimitTextBox.InputType.Int32;
            this.txtCycleFrom.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txtCycleFrom_KeyDown);
            // 
            // lblCycleRange
            // 
            this.lblCycleRange.AutoSize = true;
            this.lblCycleRange.Location = new System.Drawing.Point(8, 7);
            this.lblCycleRange.Name = "lblCycleRange";
            this.lblCycleRange.Size = new System.Drawing.Size(53, 12);
            this.lblCycleRange.TabIndex = 3;
            this.lblCycleRange.Text = "循环范围";
            // 
            // MenuItemCopyColByCycleRest
            // 
            this.MenuItemCopyColByCycleRest.Name = "MenuItemCopyColByCycleRest";
            this.MenuItemCopyColByCycleRest.Size = new System.Drawing.Size(286, 22);
            this.MenuItemCopyColByCycleRest.Text = "复制选中列(各循环独立成列&&去除搁置)";
            this.MenuItemCopyColByCycleRest.Click += new System.EventHandler(this.MenuItemCopyColByCycleRest_Click);
            // 
            // ChildFrame
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1184, 561);
            this.Controls.Add(this.circularProgressSaveAs);
            this.Controls.Add(this.circularProgressCurve);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.panelBottom);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "ChildFrame";
            this.Text = "ChildFrame";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ChildFrame_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.ChildFrame_FormClosed);
            this.Load += new System.EventHandler(this.ChildFrame_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.panelLeft.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.superTabControl1)).EndInit();
            this.contextMenuStripCurveTable.ResumeLayout(false);
            this.panelRight.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.contextMenuStripLogLight.ResumeLayout(false);
            this.contextMenuStripList.ResumeLayout(false);
            this.panelBottom.ResumeLayout(false);
            this.panelBottom.PerformLayout();
            this.ResumeLayout(false);

		}
    }
}
