/*
 * Computes DCIR results from a test data file, lists them in a virtual grid, plots them and
 * exports them to an Excel workbook through NPOI. The Step and Pulse buttons open a settings
 * dialog over the shared DcirConfig and, when it is accepted, rebuild _listDcirParam from the
 * cycles named in ListCycleID, while AddDcir inserts or removes results picked by the caller.
 * Every rebuild takes the same path: the list is replaced or edited, the grid's RowCount is reset
 * to two rows per result, and RefreshResult updates the max/min labels and then calls UpdateCurve.
 * All sample reads share the one _file cursor, so each value is read right after the Seek that
 * positioned it. With IsDcirP set ("DCIR-P mode") the window also computes and shows power beside
 * DCIR, and this flag must be set before the form loads.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BTSDALib.DCIR;
using Common;
using Common.Ndc;
using Common.Nda;
using Common.Resource;
using Common.SysSet;
using Curve;
using BTSGraph;
using CommonCtrl;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using ICell = NPOI.SS.UserModel.ICell;
using ISheet = NPOI.SS.UserModel.ISheet;
using BorderStyle = NPOI.SS.UserModel.BorderStyle;
using HorizontalAlignment = NPOI.SS.UserModel.HorizontalAlignment;
using AxisType = Common.Nda.Curve.AxisType;
using CycleParam = Common.Nda.Curve.CycleParam;
using StepParam = Common.Nda.Curve.StepParam;

namespace BTSDALib
{
    public partial class DcirWnd : Form
    {
        #region 成员变量
        /// <summary>
        /// 是否允许关闭
        /// </summary>
        private bool _enableClose;

        /// <summary>
        /// 曲线
        /// </summary>
        private MultiYDemo _curve;

        /// <summary>
        /// 曲线参数
        /// </summary>
        private CurverItem _curverItem = new CurverItem();

        /// <summary>
        /// 曲线参数
        /// </summary>
        private CurverLineItem _lineDICR = new CurverLineItem();

        /// <summary>
        /// 曲线参数
        /// </summary>
        private CurverLineItem _lineDICRP = new CurverLineItem();

        /// <summary>
        /// 系统配置
        /// </summary>
        private SysConfigParam _sysConfig;
        
        /// <summary>
        /// 测试数据
        /// </summary>
        private IBTSFile _file;

        /// <summary>
        /// Supplies the channel, step plan, battery mass, file name and start time used by the
        /// calculations, the curve scaling and the channel-info export.
        /// </summary>
        private ITestInfo _testInfo;

        /// <summary>
        /// Dcir配置
        /// </summary>
        private DcirConfig _dcirConfig;

        /// <summary>
        /// Holds 1-based cycle numbers chosen by the caller. The Make methods turn each number n
        /// into entry n-1 of the cycle statistics and skip numbers outside 1..cycle count.
        /// </summary>
        private List<int> _listCycleID = new List<int>();

        /// <summary>
        /// 工况DCIR下DCIR表格
        /// </summary>
        private List<DcirParam> _listDcirParam = new List<DcirParam>();

        /// <summary>
        /// Number styles made by InitCellStyle for the workbook being exported and applied by
        /// SaveSingleDcirParam. They belong to that workbook, so they are rebuilt on every export.
        /// </summary>
        private XSSFCellStyle _styleDcir;
        private XSSFCellStyle _styleVolt;
        private XSSFCellStyle _styleCurr;
        private XSSFCellStyle _stylePow;

        #endregion

        #region 界面属性

        /// <summary>
        /// When false, closing the window only hides it (see DcirWnd_FormClosing), so the computed
        /// results survive until the window is shown again.
        /// </summary>
        public bool EnableClose
        {
            get { return _enableClose; }
            set { _enableClose = value; }
        }

        /// <summary>
        /// Setting this recomputes nothing; the new cycles are used the next time a Step or Pulse
        /// calculation runs.
        /// </summary>
        public List<int> ListCycleID
        {
            get { return _listCycleID; }
            set { _listCycleID = value; }
        }

        /// <summary>
        /// Returns the live list rather than a copy, so a caller sees later edits, and anything it
        /// changes shows in the grid after the next refresh.
        /// </summary>
        public List<DcirParam> ListDcirParam
        {
            get { return _listDcirParam; }
        }

        /// <summary>
        /// Switches between plain DCIR and DCIR-P mode. It is read by Load, InitCurve and every
        /// calculation, so it has to be set before the form is first shown.
        /// </summary>
        public bool IsDcirP { get; set; }

        /// <summary>
        /// Raised after a Step or Pulse button action, a delete, a delete-all or AddDcir, so the
        /// owner can re-read ListDcirParam.
        /// </summary>
        public event EventHandler DcirParamChanged;

        #endregion

        #region 构造和初始化
        /// <summary>
        /// Keeps the configuration, data file and test info for later use; nothing is read from
        /// them until the form loads.
        /// </summary>
        public DcirWnd(SysConfigParam sysConfig, DcirConfig dcirConfig, IBTSFile file,ITestInfo testInfo)
        {
            InitializeComponent();

            Icon = ProgramImage.Icon;

            _sysConfig = sysConfig;
            _dcirConfig = dcirConfig;
            _file = file;
            _testInfo = testInfo;
        }

        /// <summary>
        /// Lays out the optional power controls, fills in the texts and colors, then builds the
        /// curve and places it in panelCurve.
        /// </summary>
        private void DcirWnd_Load(object sender, EventArgs e)
        {
            if (!IsDcirP)
            {
                colP.Visible = false;
                lblP.Visible = false;
                panelPowLineColor.Visible = false;

                // Without the power label and color box, the three list buttons are right-aligned
                // to the curve panel 5 pixels apart. With the designer sizes (panel right edge 12
                // + 699 = 711, buttons 75 wide) they land at 636, 556 and 476. btnDelete's offset
                // uses btnDelAll.Width, so the two buttons must stay the same width to keep the 5
                // pixel gap.
                btnDelAll.Location = new Point(panelCurve.Right - btnDelAll.Width, btnDelAll.Top);
                btnDelete.Location = new Point(btnDelAll.Left - btnDelAll.Width - 5, btnDelete.Top);
                btnRefresh.Location = new Point(btnDelete.Left - btnRefresh.Width - 5, btnRefresh.Top);
            }

            // RefreshLanguage runs first so the grid headers and labels carry the configured
            // units. The curve is then built with the saved DCIR and power colors and placed in
            // its panel.
            RefreshLanguage();
            panelDcirLineColor.BackColor = _dcirConfig.DcirCurveColor;
            panelPowLineColor.BackColor = _dcirConfig.DcirPCurveColor;
            InitCurve(ref _curve,ref _curverItem);
            CurvorDrawing(panelCurve, _curve);
        }

        /// <summary>
        /// 刷新语言
        /// </summary>
        public void RefreshLanguage()
        {
            if (IsDcirP)
            {
                Text = "DCIR-P";
            }
            else
            {
                Text = "DCIR";
            }

            colIndex.HeaderText = Resource.index;
            colSeq.HeaderText = Resource.seqID;
            colStepID.HeaderText = Resource.stepID;
            colTime.HeaderText = Resource.time;
            // The time unit is appended to the header only for the h and hms display units; any
            // other time unit leaves the plain resource text.
            Unit.UnitIndex timeUnitIndex = _sysConfig.SysUnit.GetUnitIndex(Unit.type.t_ms);
            if (timeUnitIndex == Unit.UnitIndex.h || timeUnitIndex == Unit.UnitIndex.hms)
            {
                colTime.HeaderText += string.Format("({0})", _sysConfig.SysUnit.GetUnitStr(Unit.type.t_ms));
            }
            colVolt.HeaderText = Resource.volt + string.Format("({0})", _sysConfig.SysUnit.GetUnitStr(Unit.type.u_Volt));
            colCurr.HeaderText = Resource.curr + string.Format("({0})", _sysConfig.SysUnit.GetUnitStr(Unit.type.u_Curr));
            colDcir.HeaderText = "DCIR" + string.Format("({0})", _sysConfig.SysUnit.GetUnitStr(Unit.type.Dcir));
            colP.HeaderText = "P" + string.Format("({0})", _sysConfig.SysUnit.GetUnitStr(Unit.type.ui_Power));

            lblDCIR.Text = "DCIR" + string.Format("({0})", _sysConfig.SysUnit.GetUnitStr(Unit.type.Dcir));
            lblP.Text = "P" + string.Format("({0})", _sysConfig.SysUnit.GetUnitStr(Unit.type.ui_Power));

            btnRefresh.Text = Resource.refresh;
            btnDelete.Text = Resource.delete;
            btnDelAll.Text = Resource.deleteAll;

            if (IsDcirP)
            {
                btnStepDcir.Text = Resource.stepDcir_P;
                btnPulseDcir.Text = Resource.pulseDcir_P;
            }
            else
            {
                btnStepDcir.Text = Resource.stepDcir;
                btnPulseDcir.Text = Resource.pulseDcir;
            }

            btnCopy.Text = Resource.copyDataa;
            btnReportSet.Text = Resource.reportSet;
            btnExport.Text = Resource.makeExport;

            // Rewrites the max/min/range labels in the current language and units, and this also
            // redraws the curve.
            RefreshResult();

            btnCancel.Text = Resource.close;
        }

        /// <summary>
        /// Scans the DCIR of every result for the largest and smallest values, with the first
        /// result seeding both. For DCIR 0.012, 0.010 and 0.015 this gives max 0.015, min 0.010 and
        /// a range of 0.005. An empty list leaves all three at 0.
        /// </summary>
        private void RefreshResult()
        {
            double dMaxIr = 0, dMinIr = 0;
            for (int i = 0; i < _listDcirParam.Count; i++)
            {
                if (i == 0)
                {
                    dMaxIr = _listDcirParam[i].DCIR;
                    dMinIr = _listDcirParam[i].DCIR;
                }
                else
                {
                    if (_listDcirParam[i].DCIR > dMaxIr)
                    {
                        dMaxIr = _listDcirParam[i].DCIR;
                    }
                    if (_listDcirParam[i].DCIR < dMinIr)
                    {
                        dMinIr = _listDcirParam[i].DCIR;
                    }
                }
            }

            // Each value is converted to the configured DCIR display unit and the unit text is
            // appended. The range label is max minus min in the same unit.
            lblMax.Text = Resource.maxIr + "=" + _sysConfig.SysUnit.ToDisplayValueStr(dMaxIr, Unit.type.Dcir) + _sysConfig.SysUnit.GetUnitStr(Unit.type.Dcir);
            lblMin.Text = Resource.minIr + "=" + _sysConfig.SysUnit.ToDisplayValueStr(dMinIr, Unit.type.Dcir) + _sysConfig.SysUnit.GetUnitStr(Unit.type.Dcir);
            lblDiff.Text = Resource.DiffIr + "=" + _sysConfig.SysUnit.ToDisplayValueStr(dMaxIr - dMinIr, Unit.type.Dcir) + _sysConfig.SysUnit.GetUnitStr(Unit.type.Dcir);

            UpdateCurve();
        }

        /// <summary>
        /// 重置单位显示
        /// </summary>
        public void ResetUnit()
        {
            RefreshLanguage();

            // Index 0 is always the DCIR line, and index 1 is the power line, which InitCurve adds
            // only in DCIR-P mode. YName[0] is indexed directly, so InitCurve must have run first.
            this._curverItem.YName[0].UnitIndex
                = _sysConfig.SysUnit.GetUnitIndex(Unit.type.Dcir);
            
            if (_curverItem.YName.Count > 1)
            {
                _curverItem.YName[1].UnitIndex 
                    = _sysConfig.SysUnit.GetUnitIndex(Unit.type.ui_Power);
            }

            UpdateCurve();

            // In virtual mode the grid stores no values, so invalidating it makes CellValueNeeded
            // reformat every visible cell in the new units.
            dataGridView1.Invalidate();
        }

        /// <summary>
        /// Unless EnableClose is set, a user close becomes a hide: the owner link is cleared, the
        /// form is hidden and the close is cancelled, so the instance and its results stay alive.
        /// </summary>
        private void DcirWnd_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!EnableClose)
            {
                this.Owner = null;
                this.Hide();
                e.Cancel = true;
            }
        }

        #endregion

        #region 界面显示
        /// <summary>
        /// Replaces the curve and its item through the ref parameters. Load passes the _curve and
        /// _curverItem fields, so the fields point at the new objects as soon as they are assigned,
        /// and that is what lets the later GetUnitMag call read _curverItem.UnitIndex from the new
        /// item. The X axis uses t_second with the hms unit index.
        /// </summary>
        private void InitCurve(ref MultiYDemo curve,ref CurverItem curverItem)
        {
            curverItem = new CurverItem();
            curverItem.Text = "DICR";
            curverItem.Tooltip = "DCIR";
            curverItem.XType = AxisType.t_second;
            curverItem.UnitIndex = Unit.UnitIndex.hms;
            curverItem.IsShow = true;
            // The second Y axis carries the power line, so it is shown only in DCIR-P mode. The
            // third and fourth axes and the title are always off.
            if (!IsDcirP)
            {
                curverItem.Y2Visable = false;
            }
            curverItem.Y3Visable = false;
            curverItem.Y4Visable = false;
            curverItem.TitleVisable = false;
            curverItem.ScaleMagAuto = false;
            curverItem.BackColor = Color.Transparent;
            curverItem.LineTypee = _dcirConfig.LineTypee;

            // The DCIR line sits on Y1 in the configured DCIR unit and color. panelLineColor_Click
            // later recolors this same object.
            this._lineDICR = new CurverLineItem();
            this._lineDICR.YAxisType = "Y1";
            this._lineDICR.ParamType = AxisType.Dcir;
            this._lineDICR.UnitIndex = _sysConfig.SysUnit.GetUnitIndex(Unit.type.Dcir);
            this._lineDICR.ForeColor = _dcirConfig.DcirCurveColor;
            this._lineDICR.IsShow = true;
            curverItem.YName.Add(this._lineDICR);

            // Only DCIR-P mode adds a second line, on Y2, for power. UpdateCurve and ResetUnit
            // rely on this to decide whether YName[1] exists.
            if (IsDcirP)
            {
                this._lineDICRP = new CurverLineItem();
                this._lineDICRP.YAxisType = "Y2";
                this._lineDICRP.ParamType = AxisType.Power;
                this._lineDICRP.UnitIndex = _sysConfig.SysUnit.GetUnitIndex(Unit.type.ui_Power);
                this._lineDICRP.ForeColor = _dcirConfig.DcirPCurveColor;
                this._lineDICRP.IsShow = true;
                curverItem.YName.Add(this._lineDICRP);
            }

            // The curve is set up for select clicks with no tooltips. The top border is always
            // hidden, and the right border only when there is no second axis.
            curve = new MultiYDemo(curverItem, "", false);
            curve.IsCheckModule = false;
            curve.IsShowLabelTitle = false;
            curve.ClickMode = MultiYDemo.enumClickMode.cm_Select;
            curve.TipMode = MultiYDemo.enumTipMode.cs_none;
            curve.BTSGraphControl.IsDrawBorder = false;
            curve.BTSGraphControl.BackColor = Color.Transparent;
            curve.BTSGraphControl.GraphPane.TopBorderVisiable = false;
            if (!IsDcirP)
            {
                curve.BTSGraphControl.GraphPane.RightBorderVisiable = false;
            }
            curve.BTSGraphControl.GraphPane.IsDrawGrade = false;
            // GetUnitMag takes the battery mass from the test's step plan, so the magnification
            // depends on that plan being available when the form loads. The literal 0 converts to
            // the aux type enum's zero value.
            curve.UnitMag = GetUnitMag(_curverItem.UnitIndex, 0);
            curve.ScaleCount = 0.4;
        }

        /// <summary>
        /// Hosts the curve's graph control in the panel. The panel is emptied so that only one
        /// graph control is ever inside, then the control is docked to fill it, the axes are
        /// recalculated and the panel and form are repainted. A null curve does nothing.
        /// </summary>
        private void CurvorDrawing(Panel panel,MultiYDemo curve)
        {
            var demo = curve as MultiYDemo;
            if (demo == null)
            {
                return;
            }

            panel.Controls.Clear();

            panel.Controls.Add(demo.BTSGraphControl);
            demo.BTSGraphControl.AxisChange();
            demo.BTSGraphControl.Dock = DockStyle.Fill;
            demo.BTSGraphControl.ResizeMasterPane();
            panel.Invalidate();
            Invalidate();
        }

        /// <summary>
        /// Rebuilds the plotted lines from _listDcirParam, with each result giving one DCIR point
        /// at its Time1. In DCIR-P mode each result also gives two power points, (Time1, P1) and
        /// (Time2, P2). For example, results with times 10/20 and 30/40 give power points at 10,
        /// 20, 30 and 40.
        /// </summary>
        private void UpdateCurve()
        {
            // Until InitCurve has added the DCIR line there is nothing to plot.
            if (_curverItem.YName.Count <=0)
            {
                return;
            }

            List<double> timeList = new List<double>();
            List<double> dcirList = new List<double>();

            foreach (var dcirParam in _listDcirParam)
            {
                timeList.Add(dcirParam.Time1);
                dcirList.Add(dcirParam.DCIR);
            }

            // The old line is removed first so that repeated calls replace the data instead of
            // stacking extra lines. The magnification is recomputed from the line's current unit,
            // which ResetUnit may have changed.
            _curve.RemoveCurver(this._curverItem.YName[0], "");
            double dMag = GetUnitMag(_curverItem.YName[0].UnitIndex,_curverItem.YName[0].AuxDataType);
            _curve.AddLineItem(this._curverItem.YName[0], timeList, dcirList, _curverItem.BackColor, dMag, "", -1d, double.MinValue);

            if (IsDcirP)
            {
                List<double> listP_Time1 = new List<double>();
                List<double> listP_P1 = new List<double>();
                foreach (var dcirParam in _listDcirParam)
                {
                    listP_Time1.Add(dcirParam.Time1);
                    listP_P1.Add(dcirParam.P1);
                    listP_Time1.Add(dcirParam.Time2);
                    listP_P1.Add(dcirParam.P2);
                }

                _curve.RemoveCurver(this._curverItem.YName[1], "");
                dMag = GetUnitMag(_curverItem.YName[1].UnitIndex,_curverItem.YName[1].AuxDataType);
                _curve.AddLineItem(this._curverItem.YName[1], listP_Time1, listP_P1, _curverItem.BackColor, dMag, "", -1d, double.MinValue);
            }

            // The scale is reset from the aux data type of the DCIR line, and the chart cursor is
            // turned off before the graph control is re-hosted in panelCurve.
            double dScale9 = AuxDataType.GetAuxDataScale9(_curverItem.YName[0].AuxDataType);
            _curve.ResetScale(true, true, -1d, dScale9);

            _curve.BTSGraphControl.ChartCursorType = BTSGraphControl.enumChartCursorType.CT_None;

            CurvorDrawing(panelCurve, _curve);
        }
        #endregion

        #region 按键响应

        /// <summary>
        /// Returns the rate scale for the given unit and aux type, based on the battery mass that
        /// the test info reports for its step plan.
        /// </summary>
        private double GetUnitMag(Unit.UnitIndex u, AuxDataType.type t)
        {
            return Common.Nda.Curve.GetRateScale(_testInfo.GetBatteryMass(_testInfo.GetStep()),u, t);
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// 工步DCIR按键
        /// </summary>
        private void btnStepDcir_Click(object sender, EventArgs e)
        {
            // On OK the dialog's settings are used to recompute the list: DcirPStepSet then
            // MackDcirP in DCIR-P mode, or DcirStepSet then MakeDcir otherwise. Refresh is enabled
            // once a calculation has run. The change event is raised even when the dialog is
            // cancelled. Errors are logged, not shown.
            try
            {
                if (IsDcirP)
                {
                    DcirPStepSet dlg = new DcirPStepSet(_sysConfig,_dcirConfig);
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        btnRefresh.Enabled = true;
                        MackDcirP();
                    }
                }
                else
                {
                    DcirStepSet dlg = new DcirStepSet(_dcirConfig);
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        btnRefresh.Enabled = true;
                        MakeDcir();
                    }
                }

                if (DcirParamChanged!=null)
                {
                    DcirParamChanged.Invoke(this,new EventArgs());
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("btnStepDcir_Click {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Both modes end in MackPulseDcir, which reads IsDcirP itself to pick the DCIR or DCIR-P
        /// pulse settings; only the settings dialog differs.
        /// </summary>
        private void btnPulseDcir_Click(object sender, EventArgs e)
        {
            try
            {
                if (IsDcirP)
                {
                    DcirPPulseSet dlg = new DcirPPulseSet(_sysConfig, _dcirConfig);
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        btnRefresh.Enabled = true;
                        MackPulseDcir();
                    }
                }
                else
                {
                    DcirPulseSet dlg = new DcirPulseSet(_sysConfig,_dcirConfig);
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        btnRefresh.Enabled = true;
                        MackPulseDcir();
                    }
                }

                if (DcirParamChanged != null)
                {
                    DcirParamChanged.Invoke(this, new EventArgs());
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("btnStepDcir_Click {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Reloads the grid and curve from the current list without recomputing. Zeroing RowCount
        /// first makes the grid drop its rows, so every cell is requested again.
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
            try
            {
                dataGridView1.RowCount = 0;
                dataGridView1.RowCount = (_listDcirParam.Count) * 2;
                UpdateCurve();
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("btnRefresh_Click {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Builds step-pair DCIR results for the selected cycles. Every pair of consecutive steps
        /// whose types EnableStepTeam accepts yields one result from
        /// DcirCalculation.MackSingleDcir, using the Dcr1 and Dcr2 settings.
        /// </summary>
        private void MakeDcir()
        {
            List<DcirParam> listDcirParams = new List<DcirParam>();

            // Cycle statistics are gathered with the cycle mode configured for this channel and
            // test, so cycle numbering follows that mode.
            var cnd = new NdcFile.CycleStatisticsCnd();
            cnd.CycleMode = _sysConfig.SysDA.GetCycleMode(_testInfo.GetChl(), _testInfo.GetNdaxConfig());
            var cycleList = new List<CycleParam>();
            List<CycleParam> listCycle = _file.CycleStatisticsEx(cnd);
            // Cycle numbers are 1-based. With 5 cycles in the file and ListCycleID {0, 2, 7}, only
            // cycle 2 (list entry 1) is kept. A repeated number adds the same cycle twice, and the
            // order of ListCycleID is kept.
            for (int i = 0; i < _listCycleID.Count; i++)
            {
                if (_listCycleID[i] > 0 && _listCycleID[i] <= listCycle.Count)
                {
                    cycleList.Add(listCycle[_listCycleID[i] - 1]);
                }
            }

            // prveStepParam is not reset between cycles, so the last step of one selected cycle is
            // paired with the first step of the next selected cycle, even when the two are not
            // adjacent in the file.
            StepParam prveStepParam = null;
            int nIndex = 0;
            var step = _testInfo.GetStep();
            foreach (var cycle in cycleList)
            {
                foreach (var stepParam in cycle.ListStep)
                {
                    if (prveStepParam!=null && EnableStepTeam(prveStepParam.StepTypee,stepParam.StepTypee))
                    {
                        var dcirParam = DcirCalculation.MackSingleDcir(_file, prveStepParam, stepParam, _dcirConfig.Dcr1, _dcirConfig.Dcr2,step);
                        dcirParam.Index = nIndex++;
                        // Odd indexes get a Gainsboro background so the grid shows alternating
                        // stripes. Even indexes keep whatever BackColor a new DcirParam starts
                        // with.
                        if (dcirParam.Index % 2 == 1)
                        {
                            dcirParam.BackColor = Color.Gainsboro;
                        }
                        listDcirParams.Add(dcirParam);
                    }

                    prveStepParam = stepParam;
                }
            }

            // The new list replaces the old one outright, so results added through AddDcir are
            // dropped.
            this._listDcirParam = listDcirParams;

            // Zeroing RowCount before setting it to two rows per result makes the grid request
            // every cell again, even when the count is unchanged.
            dataGridView1.RowCount = 0;
            dataGridView1.RowCount = (_listDcirParam.Count) * 2;
            dataGridView1.Invalidate();

            RefreshResult();
        }

        /// <summary>
        /// Uses the same cycle selection and step pairing as MakeDcir, but each accepted step pair
        /// yields one result for every combination of a DcirP1 point and a DcirP2 point. With 2
        /// entries in DcirP1 and 3 in DcirP2, each pair gives 6 results, numbered consecutively.
        /// </summary>
        private void MackDcirP()
        {
            List<DcirParam> listDcirParams = new List<DcirParam>();

            var cnd = new NdcFile.CycleStatisticsCnd();
            cnd.CycleMode = _sysConfig.SysDA.GetCycleMode(_testInfo.GetChl(), _testInfo.GetNdaxConfig());
            var cycleList = new List<CycleParam>();
            List<CycleParam> listCycle = _file.CycleStatisticsEx(cnd);
            for (int i = 0; i < _listCycleID.Count; i++)
            {
                if (_listCycleID[i] > 0 && _listCycleID[i] <= listCycle.Count)
                {
                    cycleList.Add(listCycle[_listCycleID[i] - 1]);
                }
            }

            StepParam prveStepParam = null;
            var step = _testInfo.GetStep();
            int nIndex = 0;
            foreach (var cycle in cycleList)
            {
                foreach (var stepParam in cycle.ListStep)
                {
                    if (prveStepParam != null && EnableStepTeam(prveStepParam.StepTypee, stepParam.StepTypee))
                    {
                        foreach (var DcirP1 in _dcirConfig.DcirP1)
                        {
                            foreach (var DcirP2 in _dcirConfig.DcirP2)
                            {
                                var dcirParam = DcirCalculation.MackSingleDcir(_file, prveStepParam, stepParam, DcirP1,
                                    DcirP2,step);
                                dcirParam.Index = nIndex++;
                                if (dcirParam.Index % 2 == 1)
                                {
                                    dcirParam.BackColor = Color.Gainsboro;
                                }
                                listDcirParams.Add(dcirParam);
                            }
                        }
                    }

                    prveStepParam = stepParam;
                }
            }

            this._listDcirParam = listDcirParams;

            dataGridView1.RowCount = 0;
            dataGridView1.RowCount = (_listDcirParam.Count) * 2;
            dataGridView1.Invalidate();

            RefreshResult();
        }

        /// <summary>
        /// Builds pulse DCIR results. It collects the pulse steps from the selected cycles, chooses
        /// which of them to analyse by the pulse step mode, and appends the results that
        /// GetPulseDcirInStep finds inside each chosen step.
        /// </summary>
        private void MackPulseDcir()
        {
            List<DcirParam> listDcirParams = new List<DcirParam>();

            var cnd = new NdcFile.CycleStatisticsCnd();
            cnd.CycleMode = _sysConfig.SysDA.GetCycleMode(_testInfo.GetChl(), _testInfo.GetNdaxConfig());
            var cycleList = new List<CycleParam>();
            List<CycleParam> listCycle = _file.CycleStatisticsEx(cnd);
            for (int i = 0; i < _listCycleID.Count; i++)
            {
                if (_listCycleID[i]>0 && _listCycleID[i]<=listCycle.Count)
                {
                    cycleList.Add(listCycle[_listCycleID[i] - 1]);
                }
            }

            int nIndex = 0;
            List<StepParam> listPulse = new List<StepParam>();
            // Only t_StepPulse and t_StepPulseE steps are kept, in cycle and step order.
            foreach (var cycleParam in cycleList)
            {
                foreach (var stepParam in cycleParam.ListStep)
                {
                    if (stepParam.StepTypee==StepType.type.t_StepPulse
                        || stepParam.StepTypee == StepType.type.t_StepPulseE)
                    {
                        listPulse.Add(stepParam);
                    }
                }
            }

            // Head analyses only the first pulse step found, Tail only the last, and any other
            // mode every pulse step in order. The DCIR-P setting replaces the DCIR one in DCIR-P
            // mode. With no pulse steps the list ends up empty and the grid is cleared.
            var eptdt = _dcirConfig.PulseDcirStepModee;
            if (IsDcirP)
            {
                eptdt = _dcirConfig.PulseDcirPStepModee;
            }

            if (listPulse.Count>0)
            {
                if (eptdt==SystemDA.PulseDcirStepMode.Head)
                {
                    List<DcirParam> list = GetPulseDcirInStep(listPulse[0]);
                    foreach (var dcirParam in list)
                    {
                        dcirParam.Index = nIndex++;
                        if (dcirParam.Index % 2 == 1)
                        {
                            dcirParam.BackColor = Color.Gainsboro;
                        }
                        listDcirParams.Add(dcirParam);
                    }
                }
                else if (eptdt == SystemDA.PulseDcirStepMode.Tail)
                {
                    List<DcirParam> list = GetPulseDcirInStep(listPulse[listPulse.Count - 1]);
                    foreach (var dcirParam in list)
                    {
                        dcirParam.Index = nIndex++;
                        if (dcirParam.Index % 2 == 1)
                        {
                            dcirParam.BackColor = Color.Gainsboro;
                        }
                        listDcirParams.Add(dcirParam);
                    }
                }
                else
                {
                    foreach (var stepParam in listPulse)
                    {
                        List<DcirParam> list = GetPulseDcirInStep(stepParam);
                        foreach (var dcirParam in list)
                        {
                            dcirParam.Index = nIndex++;
                            if (dcirParam.Index % 2 == 1)
                            {
                                dcirParam.BackColor = Color.Gainsboro;
                            }
                            listDcirParams.Add(dcirParam);
                        }
                    }
                }
            }

            this._listDcirParam = listDcirParams;
            dataGridView1.RowCount = 0;
            dataGridView1.RowCount = (_listDcirParam.Count) * 2;
            dataGridView1.Invalidate();

            RefreshResult();
        }

        /// <summary>
        /// Splits one pulse step into constant-current plateaus and pairs plateaus into DCIR
        /// results. It returns an empty list when the step plan or channel is missing, the step ID
        /// is outside the plan, the planned step is not a pulse step, or the step has no pulse
        /// values.
        /// </summary>
        private List<DcirParam> GetPulseDcirInStep(StepParam stepParam)
        {
            List<DcirParam> listDcirParams = new List<DcirParam>();

            // The accuracy, filter flag, range mode, the two plateau numbers and the custom
            // direction pairs come from the DCIR settings, or from their DCIR-P counterparts in
            // DCIR-P mode.
            var ptdt = _dcirConfig.PulseDcirAccuracy;
            var bool1 = _dcirConfig.PulseDcirEnableFilter;
            var ptdt2 = _dcirConfig.PulseDcirRangeModee;
            var num = _dcirConfig.PulseDcirRangeNo1;
            var num2 = _dcirConfig.PulseDcirRangeNo2;
            var t_Chg_DchgModes = _dcirConfig.ListCustomPulseDcirTeam;
            if (IsDcirP)
            {
                ptdt = _dcirConfig.PulseDcirPAccuracy;
                bool1 = _dcirConfig.PulseDcirPEnableFilter;
                ptdt2 = _dcirConfig.PulseDcirPRangeMode;
                num = _dcirConfig.PulseDcirPRangeNo1;
                num2 = _dcirConfig.PulseDcirPRangeNo2;
                t_Chg_DchgModes = _dcirConfig.ListCustomPulseDcirPTeam;
            }

            var step = _testInfo.GetStep();
            if (step == null)
            {
                return listDcirParams;
            }

            // StepID is 1-based into step.ListStep, so 0 or anything above the plan's step count
            // is rejected before indexing.
            if (stepParam.StepID <= 0 || stepParam.StepID > step.ListStep.Count)
            {
                return listDcirParams;
            }

            var stepItem = step.ListStep[(int) stepParam.StepID - 1];
            if (stepItem.StepTypee != StepType.type.t_StepPulse && stepItem.StepTypee != StepType.type.t_StepPulseE)
            {
                return listDcirParams;
            }

            if (stepItem.Limit.pulseValue == null)
            {
                return listDcirParams;
            }

            var channel = _testInfo.GetChl();
            if (channel == null)
            {
                return listDcirParams;
            }

            // num3 is the current tolerance: the channel's charge current range in mA times the
            // accuracy. For a range of 1000 mA and an accuracy of 0.01 it is 10 mA. Two samples
            // whose currents differ by no more than this count as the same level.
            var num3 = 
                SystemUnit.ToDisplayValue(Unit.GetCurrRange(channel.ChgCurrRange), Unit.UnitIndex.mA)
                * ptdt;
            // ndcPulseRecord collects closed plateaus in order, and pulseRecord is the plateau
            // being extended. num4 and num5 are the previous readable sample's current in mA and
            // its sequence ID; num5 == 0 means no sample has been read yet.
            var ndcPulseRecord = new List<PulseDicrLineItem>();
            PulseDicrLineItem pulseRecord = null;
            double num4 = 0.0;
            uint num5 = 0u;
            // Each record in the step's range is visited in turn. Records for which IsOK is false
            // are skipped and leave the previous-sample state unchanged.
            for (uint seqID = stepParam.StartSeqID; seqID <= stepParam.EndSeqID; seqID += 1u)
            {
                _file.Seek(0L, seqID);
                if (_file.IsOK())
                {
                    var num6 = _file.Curr(Unit.UnitIndex.mA);
                    // The first readable sample only primes the previous-sample state.
                    if (num5 == 0u)
                    {
                        num5 = _file.SeqID(true);
                        num4 = num6;
                    }
                    else if (num6 * num4 < 0.0)
                    {
                        // A change of current sign between two samples marks a direction change.
                        // The new sample becomes the previous one, and nothing is joined across
                        // it.
                        num5 = _file.SeqID(true);
                        num4 = num6;
                    }
                    else
                    {
                        // A jump larger than the tolerance is a transition. It only moves the
                        // previous sample forward and neither opens nor closes a plateau.
                        if (Math.Abs(num6 - num4) <= (double)num3)
                        {
                            // The first steady pair opens a plateau spanning the previous and
                            // current samples, with their average as its running level.
                            if (pulseRecord == null)
                            {
                                pulseRecord = new PulseDicrLineItem
                                {
                                    Curr1 = num4,
                                    SeqID1 = num5,
                                    Curr2 = num6,
                                    SeqID2 = _file.SeqID(true),
                                    LastAvgCurr = (num4 + num6) / 2.0
                                };
                            }
                            else if (pulseRecord.LastAvgCurr * num6 >= 0.0
                                     && Math.Abs(pulseRecord.LastAvgCurr - (num6 + num4) / 2.0) <= (double) num3)
                            {
                                // The pair extends the open plateau if the pair's average has the
                                // same sign as the running level and is within tolerance of it.
                                // The level then becomes the average of the old end current and
                                // the new one, so it follows slow drift. Example, tolerance 10 mA:
                                // a plateau at 1000 to 1002 mA (level 1001) meets the sample 1001,
                                // the pair average 1001.5 is close enough, and the new level is
                                // 1001.5.
                                pulseRecord.LastAvgCurr = (pulseRecord.Curr2 + num6) / 2.0;
                                pulseRecord.Curr2 = num6;
                                pulseRecord.SeqID2 = _file.SeqID(true);
                            }
                            else
                            {
                                // A steady pair at a different level closes the open plateau and
                                // starts a new one from that pair. With the filter off, the closed
                                // plateau's start is pulled back to just after the previous
                                // plateau's end, or to the step's first record, so plateaus cover
                                // the step without gaps and transition samples belong to the later
                                // plateau. With the filter on, the start stays at its first steady
                                // sample.
                                if (!bool1)
                                {
                                    if (ndcPulseRecord.Count > 0)
                                    {
                                        pulseRecord.SeqID1 = ndcPulseRecord[ndcPulseRecord.Count - 1].SeqID2 + 1u;
                                    }
                                    else
                                    {
                                        pulseRecord.SeqID1 = stepParam.StartSeqID;
                                    }
                                }
                                // Example, tolerance 10 mA, records 1 to 6 at 1000, 1002, 1001,
                                // -2000, -1998 and -1999 mA. Records 1 to 3 form a plateau and
                                // record 4 flips the sign. Records 4 and 5 then form a steady pair
                                // whose level has the other sign, so the first plateau is closed
                                // (its start reset to record 1 with the filter off), and a second
                                // one opens at 4 to 5 and grows to 6.
                                ndcPulseRecord.Add(pulseRecord);
                                pulseRecord = new PulseDicrLineItem();
                                pulseRecord.Curr1 = num4;
                                pulseRecord.SeqID1 = num5;
                                pulseRecord.Curr2 = num6;
                                pulseRecord.SeqID2 = _file.SeqID(true);
                                pulseRecord.LastAvgCurr = (num4 + num6) / 2.0;
                            }
                        }
                        // Steady samples and transitions alike become the previous sample here.
                        num5 = _file.SeqID(true);
                        num4 = num6;
                    }
                }
            }
            // The plateau still open when the step ends is closed with the same start rule, so any
            // step with at least one steady pair yields at least one plateau.
            if (pulseRecord != null)
            {
                if (!bool1)
                {
                    if (ndcPulseRecord.Count > 0)
                    {
                        pulseRecord.SeqID1 = ndcPulseRecord[ndcPulseRecord.Count - 1].SeqID2 + 1u;
                    }
                    else
                    {
                        pulseRecord.SeqID1 = stepParam.StartSeqID;
                    }
                }
                ndcPulseRecord.Add(pulseRecord);
            }

            // Plateaus are turned into results according to the range mode. OddEven pairs them as
            // 1-2, 3-4 and so on, and ignores a trailing odd one.
            PulseDicrLineItem item = null;
            int index = 1;
            foreach (var ndcPulseRecord2 in ndcPulseRecord)
            {
                if (ptdt2 == SystemDA.PulseDcirRangeMode.OddEven)
                {
                    if (item != null)
                    {
                        listDcirParams.AddRange(GetDcir(stepParam, item, ndcPulseRecord2));
                        item = null;
                    }
                    else
                    {
                        item = ndcPulseRecord2;
                    }
                }
                else if (ptdt2 == SystemDA.PulseDcirRangeMode.One)
                {
                    // One uses only the plateaus at 1-based positions num and num2, takes
                    // whichever comes first as point 1, and stops after that single pair. With num
                    // 3 and num2 1, plateau 1 is point 1 and plateau 3 is point 2. Equal numbers,
                    // or a position past the last plateau, give no result.
                    if (index == num || index == num2)
                    {
                        if (item == null)
                        {
                            item = ndcPulseRecord2;
                        }
                        else
                        {
                            listDcirParams.AddRange(GetDcir(stepParam, item, ndcPulseRecord2));
                            break;
                        }
                    }
                    index++;
                }
                else if (ptdt2 == SystemDA.PulseDcirRangeMode.Custom)
                {
                    // Custom checks every neighbouring pair, overlapping (1-2, 2-3, 3-4), and
                    // keeps those whose current directions match one of the configured pairs.
                    if (item != null && Equal(t_Chg_DchgModes, item.Curr1, ndcPulseRecord2.Curr1))
                    {
                        listDcirParams.AddRange(GetDcir(stepParam, item, ndcPulseRecord2));
                    }
                    item = ndcPulseRecord2;
                }
            }

            return listDcirParams;
        }

        /// <summary>
        /// Returns true when any configured pair accepts the first value's direction as its first
        /// mode and the second value's as its second; an empty list never matches. A
        /// (ChgDchgMode_Chg, ChgDchgMode_DChg) pair accepts +500 followed by -500 but not the
        /// reverse.
        /// </summary>
        private bool Equal(List<Tuple<SystemDA.ChgDchgMode, SystemDA.ChgDchgMode>> listTeam, double dValue1, double dValue2)
        {
            foreach (var team in listTeam)
            {
                if (Equal(team.Item1, dValue1) && Equal(team.Item2, dValue2))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// ChgDchgMode_Chg matches a positive current, ChgDchgMode_DChg a negative one, and
        /// ChgDchgMode_Bal a current that BTS.IsZero treats as zero. Any other mode never matches.
        /// </summary>
        private bool Equal(SystemDA.ChgDchgMode chgDchgMode, double dValue)
        {
            if (chgDchgMode == SystemDA.ChgDchgMode.ChgDchgMode_Chg && dValue > 0)
            {
                return true;
            }

            if (chgDchgMode == SystemDA.ChgDchgMode.ChgDchgMode_DChg && dValue < 0)
            {
                return true;
            }

            if (chgDchgMode == SystemDA.ChgDchgMode.ChgDchgMode_Bal && Common.BTS.IsZero(dValue))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Reads the two DCIR points from two plateaus of the same step, point 1 from item1 and
        /// point 2 from item2. DCIR-P mode produces one result for each PulseDcirP1 and PulseDcirP2
        /// combination, and plain mode produces one result from PulseDcr1 and PulseDcr2.
        /// </summary>
        private List<DcirParam> GetDcir(StepParam stepParam, PulseDicrLineItem item1, PulseDicrLineItem item2)
        {
            List<DcirParam> listDcirParams = new List<DcirParam>();
            if (IsDcirP)
            {
                foreach (var DcirP1 in _dcirConfig.PulseDcirP1)
                {
                    foreach (var DcirP2 in _dcirConfig.PulseDcirP2)
                    {
                        var dcirParam = new DcirParam();
                        dcirParam.StepID1 = stepParam.StepIndex;
                        dcirParam.StepType1 = stepParam.StepTypee;
                        // The point setting picks the record. t_No takes the plateau's first
                        // record, and t_PulseWidth its last, because the offset equals the width
                        // (records 100 to 109 give offset 10, which is record 109). t_Vaule takes
                        // the Nth record, and t_Time the record nearest N time after the plateau
                        // start. Any other type leaves the file where it was.
                        if (DcirP1.T == DcrCndParam.type.t_No)
                        {
                            SeekNo(item1.SeqID1, item1.SeqID2, 1);
                        }
                        else if (DcirP1.T == DcrCndParam.type.t_PulseWidth)
                        {
                            SeekNo(item1.SeqID1, item1.SeqID2, item1.SeqID2 - item1.SeqID1 + 1);
                        }
                        else if (DcirP1.T == DcrCndParam.type.t_Vaule)
                        {
                            SeekNo(item1.SeqID1, item1.SeqID2, DcirP1.N);
                        }
                        else if (DcirP1.T == DcrCndParam.type.t_Time)
                        {
                            SeekTime(item1.SeqID1, item1.SeqID2, DcirP1.N);
                        }
                        dcirParam.SeqID1 = _file.SeqID(true);
                        // Time comes from TotalTime when the file reports Is9s. Otherwise the
                        // record's TestTime is offset by the step's LastStepTotalTime.
                        if (_file.Is9s())
                        {
                            dcirParam.Time1 = _file.TotalTime();
                        }
                        else
                        {
                            dcirParam.Time1 = _file.TestTime() + stepParam.LastStepTotalTime;
                        }
                        // Voltage is read in mV and current in uA, and both are stored in base
                        // units, which the grid and export later convert to display units.
                        dcirParam.Volt1 = SystemUnit.ToBaseValue(_file.Volt(Unit.UnitIndex.mV), Unit.UnitIndex.mV);
                        dcirParam.Curr1 = SystemUnit.ToBaseValue(_file.Curr(Unit.UnitIndex.uA), Unit.UnitIndex.uA);

                        dcirParam.StepID2 = stepParam.StepIndex;
                        dcirParam.StepType2 = stepParam.StepTypee;
                        if (DcirP2.T == DcrCndParam.type.t_No)
                        {
                            SeekNo(item2.SeqID1, item2.SeqID2, 1);
                        }
                        else if (DcirP2.T == DcrCndParam.type.t_PulseWidth)
                        {
                            SeekNo(item2.SeqID1, item2.SeqID2, item2.SeqID2 - item2.SeqID1 + 1);
                        }
                        else if (DcirP2.T == DcrCndParam.type.t_Vaule)
                        {
                            SeekNo(item2.SeqID1, item2.SeqID2, DcirP2.N);
                        }
                        else if (DcirP2.T == DcrCndParam.type.t_Time)
                        {
                            SeekTime(item2.SeqID1, item2.SeqID2, DcirP2.N);
                        }

                        dcirParam.SeqID2 = _file.SeqID(true);
                        if (_file.Is9s())
                        {
                            dcirParam.Time2 = _file.TotalTime();
                        }
                        else
                        {
                            dcirParam.Time2 = _file.TestTime() + stepParam.LastStepTotalTime;
                        }
                        dcirParam.Volt2 = SystemUnit.ToBaseValue(_file.Volt(Unit.UnitIndex.mV), Unit.UnitIndex.mV);
                        dcirParam.Curr2 = SystemUnit.ToBaseValue(_file.Curr(Unit.UnitIndex.uA), Unit.UnitIndex.uA);

                        listDcirParams.Add(dcirParam);
                    }
                }
            }
            else
            {
                // Plain mode uses the same seek rules, with the point settings taken from
                // PulseDcr1 and PulseDcr2.
                var dcirParam = new DcirParam();
                dcirParam.StepID1 = stepParam.StepIndex;
                dcirParam.StepType1 = stepParam.StepTypee;
                if (_dcirConfig.PulseDcr1.T == DcrCndParam.type.t_No)
                {
                    SeekNo(item1.SeqID1, item1.SeqID2, 1);
                }
                else if (_dcirConfig.PulseDcr1.T == DcrCndParam.type.t_PulseWidth)
                {
                    SeekNo(item1.SeqID1, item1.SeqID2, item1.SeqID2 - item1.SeqID1 + 1);
                }
                else if (_dcirConfig.PulseDcr1.T == DcrCndParam.type.t_Vaule)
                {
                    SeekNo(item1.SeqID1, item1.SeqID2, _dcirConfig.PulseDcr1.N);
                }
                else if (_dcirConfig.PulseDcr1.T == DcrCndParam.type.t_Time)
                {
                    SeekTime(item1.SeqID1, item1.SeqID2, _dcirConfig.PulseDcr1.N);
                }
                dcirParam.SeqID1 = _file.SeqID(true);
                if (_file.Is9s())
                {
                    dcirParam.Time1 = _file.TotalTime();
                }
                else
                {
                    dcirParam.Time1 = _file.TestTime() + stepParam.LastStepTotalTime;
                }
                dcirParam.Volt1 = SystemUnit.ToBaseValue(_file.Volt(Unit.UnitIndex.mV), Unit.UnitIndex.mV);
                dcirParam.Curr1 = SystemUnit.ToBaseValue(_file.Curr(Unit.UnitIndex.uA), Unit.UnitIndex.uA);

                dcirParam.StepID2 = stepParam.StepIndex;
                dcirParam.StepType2 = stepParam.StepTypee;
                if (_dcirConfig.PulseDcr2.T == DcrCndParam.type.t_No)
                {
                    SeekNo(item2.SeqID1, item2.SeqID2, 1);
                }
                else if (_dcirConfig.PulseDcr2.T == DcrCndParam.type.t_PulseWidth)
                {
                    SeekNo(item2.SeqID1, item2.SeqID2, item2.SeqID2 - item2.SeqID1 + 1);
                }
                else if (_dcirConfig.PulseDcr2.T == DcrCndParam.type.t_Vaule)
                {
                    SeekNo(item2.SeqID1, item2.SeqID2, _dcirConfig.PulseDcr2.N);
                }
                else if (_dcirConfig.PulseDcr2.T == DcrCndParam.type.t_Time)
                {
                    SeekTime(item2.SeqID1, item2.SeqID2, _dcirConfig.PulseDcr2.N);
                }
                dcirParam.SeqID2 = _file.SeqID(true);
                if (_file.Is9s())
                {
                    dcirParam.Time2 = _file.TotalTime();
                }
                else
                {
                    dcirParam.Time2 = _file.TestTime() + stepParam.LastStepTotalTime;
                }
                dcirParam.Volt2 = SystemUnit.ToBaseValue(_file.Volt(Unit.UnitIndex.mV), Unit.UnitIndex.mV);
                dcirParam.Curr2 = SystemUnit.ToBaseValue(_file.Curr(Unit.UnitIndex.uA), Unit.UnitIndex.uA);

                listDcirParams.Add(dcirParam);
            }

            return listDcirParams;

        }

        /// <summary>
        /// Positions the file on the nSeqID-th record (1-based) of the range nFirstSeq..nEndSeq. A
        /// target past the range goes to nEndSeq, so range 100 to 109 with nSeqID 15 seeks 109.
        /// </summary>
        private void SeekNo(uint nFirstSeq, uint nEndSeq, uint nSeqID)
        {
            if (nFirstSeq + nSeqID - 1 > nEndSeq)
            {
                _file.Seek(0, nEndSeq);
                return;
            }

            _file.Seek(0, nFirstSeq + nSeqID - 1);
            // If the target record is unreadable, later records are tried one by one. The search
            // stops once the offset passes nEndSeq, leaving the file on that last attempted
            // record.
            while (!_file.IsOK())
            {
                if (nFirstSeq + nSeqID - 1 > nEndSeq)
                {
                    break;
                }
                nSeqID++;
                _file.Seek(0, nFirstSeq + nSeqID - 1);
            }
        }

        /// <summary>
        /// Positions the file on the record whose elapsed time from nFirstSeq is nearest nTime. An
        /// nTime at or beyond the whole span goes straight to nEndSeq.
        /// </summary>
        private void SeekTime(uint nFirstSeq, uint nEndSeq, uint nTime)
        {
            _file.Seek(0, nFirstSeq);
            var nStartTime = _file.TestTime();
            _file.Seek(0, nEndSeq);
            var nEndTime = _file.TestTime() - nStartTime;
            if (nTime >= nEndTime)
            {
                _file.Seek(0, nEndSeq);
                return;
            }

            uint nLastSpan = 0;
            uint nLastSeq = 0;
            // Scans forward and stops on the first readable record at or past nTime. nLastSeq and
            // nLastSpan remember the last readable record before it.
            for (var i = nFirstSeq; i <= nEndSeq; i++)
            {
                _file.Seek(0, i);
                if (_file.IsOK())
                {
                    if (_file.TestTime() - nStartTime>=nTime)
                    {
                        break;
                    }

                    nLastSeq = _file.SeqID(true);
                    nLastSpan = (uint)(_file.TestTime() - nStartTime);
                }
            }

            // The earlier record wins only when it is strictly closer. Example, records at elapsed
            // 0, 1000 and 2000 with nTime 1400: the scan stops at 2000 (600 away), the record at
            // 1000 is 400 away, so the file seeks back to it. With nTime 1500 the later record is
            // kept. nLastSeq 0 means there was no earlier readable record.
            if (nLastSeq != 0 && nTime - nLastSpan < _file.TestTime() - nStartTime - nTime)
            {
                _file.Seek(0, nLastSeq);
            }
        }

        /// <summary>
        /// Decides whether two consecutive steps form a DCIR pair. With IsNearStepDcir every
        /// neighbouring pair qualifies. Otherwise the exact ordered type pair must be in
        /// ListCustomDcrStepTeam, so a pair (A, B) does not admit (B, A).
        /// </summary>
        private bool EnableStepTeam(StepType.type t1,StepType.type t2)
        {
            if (_dcirConfig.IsNearStepDcir)
            {
                return true;
            }

            foreach (var team in _dcirConfig.ListCustomDcrStepTeam)
            {
                if (team.Item1 == t1 && team.Item2 == t2)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion

        #region 数据读取
        /// <summary>
        /// Supplies values for the virtual grid. Result i occupies rows 2i and 2i+1, with point 1
        /// on the even row and point 2 on the odd row, so row 5 shows point 2 of result 2. Both
        /// rows take the result's BackColor, so each pair is striped as a unit.
        /// </summary>
        private void dataGridView1_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
                if (e.RowIndex < 0 || e.ColumnIndex < 0)
                {
                    return;
                }
                // Rows at or beyond twice the list size have no result and stay blank.
                if (e.RowIndex >= _listDcirParam.Count * 2)
                {
                    return;
                }

                DcirParam dcirParam = _listDcirParam[e.RowIndex / 2];
                dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = dcirParam.BackColor;

                // The index column shows Index + 1 on the odd row only, so each result's number
                // appears once.
                if (e.ColumnIndex == colIndex.Index)
                {
                    if (e.RowIndex % 2 != 0)
                    {
                        e.Value = dcirParam.Index + 1;
                    }
                }
                else if (e.ColumnIndex == colSeq.Index)
                {
                    if (e.RowIndex % 2 == 0)
                    {
                        e.Value = dcirParam.SeqID1;
                    }
                    else
                    {
                        e.Value = dcirParam.SeqID2;
                    }
                }
                else if (e.ColumnIndex == colStepID.Index)
                {
                    if (e.RowIndex % 2 == 0)
                    {
                        e.Value = dcirParam.StepID1 + StepType.Text(dcirParam.StepType1);
                    }
                    else
                    {
                        e.Value = dcirParam.StepID2 + StepType.Text(dcirParam.StepType2);
                    }
                }
                else if (e.ColumnIndex == colTime.Index)
                {
                    if (e.RowIndex % 2 == 0)
                    {
                        e.Value = _sysConfig.SysUnit.ToDisplayValueStr(dcirParam.Time1, Unit.type.t_ms);
                    }
                    else
                    {
                        e.Value = _sysConfig.SysUnit.ToDisplayValueStr(dcirParam.Time2, Unit.type.t_ms);
                    }
                }
                else if (e.ColumnIndex == colVolt.Index)
                {
                    if (e.RowIndex % 2 == 0)
                    {
                        e.Value = _sysConfig.SysUnit.ToDisplayValueStr(dcirParam.Volt1, Unit.type.u_Volt);
                    }
                    else
                    {
                        e.Value = _sysConfig.SysUnit.ToDisplayValueStr(dcirParam.Volt2, Unit.type.u_Volt);
                    }
                }
                else if (e.ColumnIndex == colCurr.Index)
                {
                    if (e.RowIndex % 2 == 0)
                    {
                        e.Value = _sysConfig.SysUnit.ToDisplayValueStr(dcirParam.Curr1, Unit.type.u_Curr);
                    }
                    else
                    {
                        e.Value = _sysConfig.SysUnit.ToDisplayValueStr(dcirParam.Curr2, Unit.type.u_Curr);
                    }
                }
                else if (e.ColumnIndex == colDcir.Index)
                {
                    // DCIR belongs to the pair as a whole, so it is shown once, on the second row.
                    if (e.RowIndex % 2 != 0)
                    {
                        e.Value = _sysConfig.SysUnit.ToDisplayValueStr(dcirParam.DCIR, Unit.type.Dcir);
                    }
                }
                else if (e.ColumnIndex == colP.Index)
                {
                    // Power is per point, P1 on the first row and P2 on the second. The column is
                    // hidden outside DCIR-P mode.
                    if (e.RowIndex % 2 != 0)
                    {
                        e.Value = _sysConfig.SysUnit.ToDisplayValueStr(dcirParam.P2, Unit.type.ui_Power);
                    }
                    else
                    {
                        e.Value = _sysConfig.SysUnit.ToDisplayValueStr(dcirParam.P1, Unit.type.ui_Power);
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("dataGridView1_CellValueNeeded {0}", ex.ToString()));
            }
        }

        #endregion

        #region 界面按键

        /// <summary>
        /// Lets the user pick the DCIR line color. The choice is written into the shared
        /// DcirConfig, the color box, the line item and the Y1 axis, and then the curve is redrawn.
        /// </summary>
        private void panelLineColor_Click(object sender, EventArgs e)
        {
            try
            {
                ColorDialog dlg = new ColorDialog();
                dlg.Color = panelDcirLineColor.BackColor;

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    _dcirConfig.DcirCurveColor = dlg.Color;
                    panelDcirLineColor.BackColor = dlg.Color;
                    this._lineDICR.ForeColor = dlg.Color;
                    _curve.ResetYForeColor(this._lineDICR.YAxisType, dlg.Color);
                    UpdateCurve();
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("panelLineColor_DoubleClick {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Does the same for the power line and its Y2 axis; its color box is visible only in
        /// DCIR-P mode.
        /// </summary>
        private void panelPowLineColor_Click(object sender, EventArgs e)
        {
            try
            {
                ColorDialog dlg = new ColorDialog();
                dlg.Color = panelPowLineColor.BackColor;

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    _dcirConfig.DcirPCurveColor = dlg.Color;
                    panelPowLineColor.BackColor = dlg.Color;
                    this._lineDICRP.ForeColor = dlg.Color;
                    _curve.ResetYForeColor(this._lineDICRP.YAxisType, dlg.Color);
                    UpdateCurve();
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("panelLineColor_DoubleClick {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Changes the curve's line style and stores it in DcirConfig, which InitCurve reads the
        /// next time the curve is built. btnDot and btnLineDot do the same with Dot and LineDot.
        /// </summary>
        private void btnLine_Click(object sender, EventArgs e)
        {
            try
            {
                if (_curve == null)
                {
                    return;
                }
                _curve.CurverItemm.LineTypee = LineType.type.Line;
                _dcirConfig.LineTypee = LineType.type.Line;
                UpdateCurve();
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("btnLine_Click {0}", ex.ToString()));
            }
        }

        private void btnDot_Click(object sender, EventArgs e)
        {
            try
            {
                if (_curve == null)
                {
                    return;
                }
                _curve.CurverItemm.LineTypee = LineType.type.Dot;
                _dcirConfig.LineTypee = LineType.type.Dot;
                UpdateCurve();
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("btnDot_Click {0}", ex.ToString()));
            }
        }

        private void btnLineDot_Click(object sender, EventArgs e)
        {
            try
            {
                if (_curve == null)
                {
                    return;
                }
                _curve.CurverItemm.LineTypee = LineType.type.LineDot;
                _dcirConfig.LineTypee = LineType.type.LineDot;
                UpdateCurve();
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("btnLineDot_Click {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Deletes the results behind the selected rows. Both rows of a result map to the same
        /// entry, so duplicates are skipped.
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
            try
            {
                List<DcirParam> listDelParams = new List<DcirParam>();
                foreach (DataGridViewRow row in dataGridView1.SelectedRows)
                {
                    int nIndex = row.Index / 2;
                    if (nIndex < _listDcirParam.Count)
                    {
                        if (!listDelParams.Contains(_listDcirParam[nIndex]))
                        {
                            listDelParams.Add(_listDcirParam[nIndex]);
                        }
                    }
                }
                // Removal happens after collecting, because removing inside the row loop would
                // shift which result each later row index points to. The remaining results keep
                // their Index and stripe color.
                foreach (var delParam in listDelParams)
                {
                    _listDcirParam.Remove(delParam);
                }

                // The grid is sized to the remaining results and the curve is redrawn.
                dataGridView1.RowCount = _listDcirParam.Count() * 2;
                dataGridView1.Invalidate();

                UpdateCurve();

                if (DcirParamChanged != null)
                {
                    DcirParamChanged.Invoke(this, new EventArgs());
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("btnDelete_Click {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Empties the result list, the grid and the curve, then notifies the owner.
        /// </summary>
        private void btnDelAll_Click(object sender, EventArgs e)
        {
            try
            {
                _listDcirParam.Clear();
                dataGridView1.Rows.Clear();
                UpdateCurve();

                if (DcirParamChanged != null)
                {
                    DcirParamChanged.Invoke(this, new EventArgs());
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("btnDelAll_Click {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Copies the selected rows as tab-separated text: a header line with every column's
        /// header, then one line per selected row in grid order. Every cell, even an empty one, is
        /// followed by a tab, so the columns stay aligned.
        /// </summary>
        private void btnCopy_Click(object sender, EventArgs e)
        {
            try
            {
                string strClipboard = string.Empty;
                if (dataGridView1.SelectedRows.Count > 0)
                {
                    foreach (DataGridViewColumn col in this.dataGridView1.Columns)
                    {
                        strClipboard = strClipboard + col.HeaderText + "\t";
                    }

                    strClipboard += "\n";
                    foreach (DataGridViewRow dr in dataGridView1.Rows)
                    {
                        if (dr.Selected)
                        {
                            // Reading Value in virtual mode raises CellValueNeeded, so the copied
                            // text is the formatted display text.
                            foreach (DataGridViewCell dc in dr.Cells)
                            {
                                if (dc.Value != null)
                                {
                                    strClipboard += dc.Value.ToString();
                                }
                                strClipboard += "\t";
                            }

                            strClipboard += "\n";
                        }

                    }
                }

                Clipboard.SetText(strClipboard);
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("btnDelAll_Click {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Opens the report layout dialog on the shared DcirConfig. Its sheet, row and column
        /// settings are what SaveSingleParam reads at export.
        /// </summary>
        private void btnReportSet_Click(object sender, EventArgs e)
        {
            try
            {
                var wnd = new DcirPortConfig(_dcirConfig);
                wnd.IsDcirP = this.IsDcirP;
                wnd.ShowDialog();
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("btnReportSet_Click {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Writes the results to an .xlsx file named after the test file inside DcirExportDir. A
        /// template workbook is used when one is configured, each parameter is written at its
        /// configured place, and the user may open the file afterwards. Failures are logged and
        /// shown.
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(_dcirConfig.DcirExportDir))
                {
                    MessageBox.Show(Resource.exportPathEmpty);
                    return;
                }

                // Create makes the export folder if it is missing and leaves an existing one
                // alone.
                DirectoryInfo dirInfo = new DirectoryInfo(_dcirConfig.DcirExportDir);
                dirInfo.Create();

                string strFileName = Path.GetFileNameWithoutExtension(_testInfo.FileName());
                string strNewPath = Path.Combine(_dcirConfig.DcirExportDir,strFileName) + ".xlsx";

                // The export stops if the target file is in use, and asks before replacing an
                // existing file; only Yes continues.
                if (ValueValidate.IsFileUsed(strNewPath))
                {
                    MessageBox.Show(string.Format(Resource1.fileIsUsed,strNewPath));
                    return;
                }

                if (File.Exists(strNewPath))
                {
                    if (MessageBox.Show(Resource.fileExist, Resource.ask, MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) != DialogResult.Yes)
                    {
                        return;
                    }
                }

                // The template is opened read-only with ReadWrite sharing, so it can stay open
                // elsewhere, and the result is always written to the new path rather than into the
                // template. Without a template an empty workbook is used.
                XSSFWorkbook workbook = null;
                if (!string.IsNullOrWhiteSpace(_dcirConfig.DcirTemplatePath))
                {
                    using (FileStream fs = new FileStream(_dcirConfig.DcirTemplatePath, FileMode.Open,
                        FileAccess.Read, FileShare.ReadWrite))
                    {
                        workbook = new XSSFWorkbook(fs);
                    }
                }
                if (workbook == null)
                {
                    workbook = new XSSFWorkbook();
                }


                // The first sheet is created if the workbook has none.
                ISheet sheet = null;
                if (workbook.Count > 0)
                {
                    sheet = workbook.GetSheetAt(0);
                }

                if (sheet == null)
                {
                    sheet = workbook.CreateSheet(string.Format("sheet{0}", 1));
                }

                // The number styles must exist before any parameter is written, because
                // SaveSingleDcirParam assigns them.
                InitCellStyle(workbook);

                // Every parameter type from StepID1 to ChlInfo is written in enum order, so the
                // loop relies on those enum values being contiguous.
                for (SystemDA.DcirParamType t = SystemDA.DcirParamType.StepID1;
                    t <= SystemDA.DcirParamType.ChlInfo;
                    t++)
                {
                    SaveSingleParam(workbook, t);
                }

                // FileMode.Create replaces any existing file at the path.
                using (FileStream fs = new FileStream(strNewPath, FileMode.Create, FileAccess.Write,
                    FileShare.Read))
                {
                    workbook.Write(fs);
                    fs.Close();
                }

                if (MessageBox.Show(
                        Resource.exportFinish,
                        Resource.ask,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    System.Diagnostics.Process.Start(strNewPath);
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("btnReportSet_Click {0}", ex.ToString()));
                MessageBox.Show(string.Format("{0}:{1}", Resource.exportFailed, ex.Message));
            }
        }

        /// <summary>
        /// Creates four right-aligned numeric styles, one each for DCIR, voltage, current and
        /// power. The DCIR style also gets a solid fill and thin borders on all sides.
        /// </summary>
        private void InitCellStyle(XSSFWorkbook workbook)
        {
            var su = _sysConfig.SysUnit;
            var stylesTable = workbook.GetStylesSource();
            _styleDcir = stylesTable.CreateCellStyle();
            _styleDcir.Alignment = HorizontalAlignment.Right;
            _styleDcir.FillPattern = FillPattern.SolidForeground;
            _styleDcir.SetFillForegroundColor(new XSSFColor(new byte[] { 220, 232, 255 }));
            _styleDcir.BorderBottom = BorderStyle.Thin;
            _styleDcir.BorderLeft = BorderStyle.Thin;
            _styleDcir.BorderRight = BorderStyle.Thin;
            _styleDcir.BorderTop = BorderStyle.Thin;
            _styleDcir.BottomBorderColor = 22;
            _styleDcir.LeftBorderColor = 22;
            _styleDcir.RightBorderColor = 22;
            _styleDcir.TopBorderColor = 22;
            // GetRadio gives the number of decimals for the unit, so 3 builds the format "0.000".
            // A count of 0 or less leaves the style's default number format.
            var num = su.GetRadio(Unit.type.Dcir, 0f);
            if (num > 0)
            {
                string text = "0.";
                for (int i = 0; i < num; i++)
                {
                    text += "0";
                }

                _styleDcir.DataFormat = (short)stylesTable.PutNumberFormat(text);
            }

            _styleVolt = stylesTable.CreateCellStyle();
            _styleVolt.Alignment = HorizontalAlignment.Right;
            num = su.GetRadio(Unit.type.u_Volt, 0f);
            if (num > 0)
            {
                string text = "0.";
                for (int i = 0; i < num; i++)
                {
                    text += "0";
                }

                _styleVolt.DataFormat = (short)stylesTable.PutNumberFormat(text);
            }

            _styleCurr = stylesTable.CreateCellStyle();
            _styleCurr.Alignment = HorizontalAlignment.Right;
            num = su.GetRadio(Unit.type.u_Curr, 0f);
            if (num > 0)
            {
                string text = "0.";
                for (int i = 0; i < num; i++)
                {
                    text += "0";
                }

                _styleCurr.DataFormat = (short)stylesTable.PutNumberFormat(text);
            }

            _stylePow = stylesTable.CreateCellStyle();
            _stylePow.Alignment = HorizontalAlignment.Right;
            num = su.GetRadio(Unit.type.ui_Power, 0f);
            if (num > 0)
            {
                string text = "0.";
                for (int i = 0; i < num; i++)
                {
                    text += "0";
                }

                _stylePow.DataFormat = (short)stylesTable.PutNumberFormat(text);
            }
        }

        /// <summary>
        /// Writes one parameter type at the sheet, row and column configured for it, indexed by the
        /// enum's integer value. A type missing from any of the three lists is logged and skipped.
        /// </summary>
        private void SaveSingleParam(XSSFWorkbook workbook, SystemDA.DcirParamType t)
        {
            if (_dcirConfig.DcirParamSheet.Count <= (int) t)
            {
                LogFile.LogErr(string.Format("SaveSingleParam 参数{0}未配置导出sheet", t));
                return;
            }

            if (_dcirConfig.DcirParamRow.Count <= (int)t)
            {
                LogFile.LogErr(string.Format("SaveSingleParam 参数{0}未配置导出row", t));
                return;
            }

            if (_dcirConfig.DcirParamCol.Count <= (int)t)
            {
                LogFile.LogErr(string.Format("SaveSingleParam 参数{0}未配置导出col", t));
                return;
            }

            int nSheetIndex = _dcirConfig.DcirParamSheet[(int) t];
            int nBeginRow = _dcirConfig.DcirParamRow[(int) t];
            int nCol = _dcirConfig.DcirParamCol[(int) t];

            ISheet sheet = null;
            // A sheet index past the workbook's sheets creates a new sheet named after the index,
            // so index 2 gives "sheet3". New sheets are appended, so its position can differ from
            // the configured index.
            if (workbook.Count > nSheetIndex)
            {
                sheet = workbook.GetSheetAt(nSheetIndex);
            }

            if (sheet == null)
            {
                sheet = workbook.CreateSheet(string.Format("sheet{0}", nSheetIndex + 1));
            }

            if (t == SystemDA.DcirParamType.ChlInfo)
            {
                SaveChlInfo(sheet, nBeginRow, nCol);
            }
            else if (t == SystemDA.DcirParamType.Picture)
            {
                SaveCurve(workbook,sheet, nBeginRow, nCol);
            }
            else
            {
                SaveSingleDcirParam(sheet, t,nBeginRow,nCol);
            }
        }

        /// <summary>
        /// Writes a block of channel information at the configured place. An optional title goes in
        /// the row above, then label/value rows for file name, device-unit-channel, start time,
        /// record condition, voltage range and current range, followed by the step table.
        /// </summary>
        private void SaveChlInfo(ISheet sheet, int nBeginRow, int nBeginCol)
        {
            if (nBeginRow > 0)
            {
                ICell cell = GetCell(sheet, nBeginRow - 1, nBeginCol);
                cell.SetCellValue(Common.Resource.Resource.ChlInfo);
            }
            int nRow = nBeginRow;
            int nCol = nBeginCol;
            ICell cell1 = GetCell(sheet, nRow, nCol);
            cell1.SetCellValue(Common.Resource.Resource.fileName + ":");
            ICell cell2 = GetCell(sheet, nRow, nCol + 1);
            cell2.SetCellValue(_testInfo.FileName());
            nRow++;
            Channel chl = _testInfo.GetChl();
            cell1 = GetCell(sheet, nRow, nCol);
            cell1.SetCellValue(Common.Resource.Resource.devUnitChl + ":");
            cell2 = GetCell(sheet, nRow, nCol + 1);
            if (chl != null)
            {
                // The device ID is zero-padded to three digits, so device 7 with display unit 2
                // and display channel 5 gives "007-2-5".
                cell2.SetCellValue(string.Format("{0:D3}-{1}-{2}",  chl.DevID, chl.UnitIDDisplay,chl.ChlIDDisplay));
            }
            nRow++;
            cell1 = GetCell(sheet, nRow, nCol);
            cell1.SetCellValue(Common.Resource.Resource.StartTime + ":");
            cell2 = GetCell(sheet, nRow, nCol + 1);
            cell2.SetCellValue(_testInfo.GetStartTime());
            nRow++;

            cell1 = GetCell(sheet, nRow, nCol);
            cell1.SetCellValue(Common.Resource.Resource.record + ":");
            // The record condition comes from the first step of the plan as time/voltage/current,
            // each with its unit, and a missing part shows as the display value of 0. With no
            // steps the value cell stays empty.
            var step = _testInfo.GetStep();
            string strTemp = string.Empty;
            if (step!=null && step.ListStep.Count>0)
            {
                if (!string.IsNullOrWhiteSpace(step.ListStep[0].Prt.recordTime))
                {
                    strTemp += 
                        _sysConfig.SysUnit.ToDisplayTimeStr(step.ListStep[0].Prt.recordTime, true);
                }
                else
                {
                    strTemp += _sysConfig.SysUnit.ToDisplayValue(0,Unit.type.t_Time);
                }
                strTemp += _sysConfig.SysUnit.GetUnitStr(Unit.type.t_Time) + "/";

                if (!string.IsNullOrWhiteSpace(step.ListStep[0].Prt.recordVolt))
                {
                    strTemp +=
                        _sysConfig.SysUnit.ToDisplayVoltStr(step.ListStep[0].Prt.recordVolt, true);
                }
                else
                {
                    strTemp += _sysConfig.SysUnit.ToDisplayValue(0, Unit.type.u_Volt);
                }
                strTemp += _sysConfig.SysUnit.GetUnitStr(Unit.type.u_Volt) + "/";

                float fCurrRange = 0;
                if (chl != null)
                {
                    fCurrRange = chl.ChgCurrRange;
                }

                if (!string.IsNullOrWhiteSpace(step.ListStep[0].Prt.recordCurr))
                {
                    strTemp +=
                        _sysConfig.SysUnit.ToDisplayCurrStr(step.ListStep[0].Prt.recordCurr,fCurrRange, true);
                }
                else
                {
                    strTemp += _sysConfig.SysUnit.ToDisplayValue(0, Unit.type.u_Curr);
                }
                strTemp += _sysConfig.SysUnit.GetUnitStr(Unit.type.u_Curr);
            }
            cell2 = GetCell(sheet, nRow, nCol + 1);
            cell2.SetCellValue(strTemp);
            nRow++;
            cell1 = GetCell(sheet, nRow, nCol);
            cell1.SetCellValue(Common.Resource.Resource.VoltageRange + ":");
            if (chl!=null)
            {
                cell2 = GetCell(sheet, nRow, nCol + 1);
                string strVoltRang=_sysConfig.SysUnit.ToDisplayValueStr(chl.VoltRange * 10000,Unit.type.u_Volt, 0f, true, 0);
                strVoltRang += _sysConfig.SysUnit.GetUnitStr(Unit.type.u_Volt);
                cell2.SetCellValue(strVoltRang);
            }
            nRow++;
            cell1 = GetCell(sheet, nRow, nCol);
            cell1.SetCellValue(Common.Resource.Resource.currRange + ":");
            if (chl!=null)
            {
                cell2 = GetCell(sheet, nRow, nCol + 1);
                // With more than one step range, the text gives the summed range of the main and
                // parallel channels as +X/-X, then lists every range in parentheses separated by
                // "/". Parallel channels' ranges are added only to the last entry.
                if (chl.ListStepRange.Count > 1)
                {
                    float fCurrRang = chl.ChgCurrRange;
                    foreach (var parallChl in chl.ParallChls)
                    {
                        fCurrRang += parallChl.ChgCurrRange;
                    }

                    string strCurrRange =
                        string.Format("+{0}/-{0}{1}(",
                            _sysConfig.SysUnit.ToDisplayCurrStr(Unit.GetCurrRange(fCurrRang).ToString(), -1f, true),
                            _sysConfig.SysUnit.GetUnitStr(Unit.type.u_Curr));

                    for (int j = 0; j < chl.ListStepRange.Count; j++)
                    {
                        if (j != 0)
                            strCurrRange += "/";

                        float curr = float.Parse(Unit.GetCurrRange(chl.ListStepRange[j]).ToString());

                       //末尾相加 
                        if (j == chl.ListStepRange.Count - 1)
                        {
                            foreach (var parallChl in chl.ParallChls)
                            {
                                if (parallChl.ListStepRange.Count > j)
                                {
                                    curr += float.Parse(Unit.GetCurrRange(parallChl.ListStepRange[j]).ToString());
                                }
                            }
                        }

                        strCurrRange += _sysConfig.SysUnit.ToDisplayCurrStr(Unit.GetCurrRange(curr).ToString(), -1f, true);

                        strCurrRange += _sysConfig.SysUnit.GetUnitStr(Unit.type.u_Curr);
                    }

                    strCurrRange += ")";
                    cell2.SetCellValue(strCurrRange);

                }
                else
                {
                    //相加 
                    float curr = chl.ChgCurrRange;
                    // With a single range the text is the main channel's charge range plus those
                    // of all parallel channels, as +X/-X.
                    foreach (var parallChl in chl.ParallChls )
                    {
                        curr += parallChl.ChgCurrRange;
                    }

                    string strCurrRange =
                         string.Format("+{0}/-{0}{1}",
                                        _sysConfig.SysUnit.ToDisplayCurrStr(Unit.GetCurrRange(curr).ToString(), -1f, true),
                                        _sysConfig.SysUnit.GetUnitStr(Unit.type.u_Curr));
                       
                          cell2.SetCellValue(strCurrRange);

                }
            }
            nRow++;
            OnWriteStepInfo(sheet, nRow, nCol);
        }
        /// <summary>
        /// Writes a step table: a header row naming each report column, then one row per step of
        /// the plan, with columns in SysStepLimit.ReportType order. The header is placed one row
        /// below nBeginRow, which leaves an empty row after the channel information.
        /// </summary>
        private void OnWriteStepInfo(ISheet sheet, int nBeginRow, int nBeginCol)
        {
            int nCol = nBeginCol;
            string strTemp;

            int nRow = nBeginRow + 1;
            foreach (var type in SysStepLimit.ReportType)
            {
                strTemp = SysStepLimit.Text(type);
                if (SysStepLimit.UnitType(type) != Unit.type.Non)
                {
                    // Columns with a unit get it in brackets, and the two CV rate columns get
                    // "(C)" instead.
                    strTemp += "(" + _sysConfig.SysUnit.GetUnitStr(SysStepLimit.UnitType(type)) + ")";
                }
                else if (type == SysStepLimit.type.capTransCV_LimitRate || type == SysStepLimit.type.capTransCV_CutoffRate)
                {
                    strTemp += "(C)";
                }

                ICell cell;
                cell = GetCell(sheet, nRow, nCol++);
                cell.SetCellValue(strTemp);
            }

            // Without a step plan only the header row is written.
            var step = _testInfo.GetStep();
            if (step == null)
            {
                return;
            }

            foreach (var stepItem in step.ListStep)
            {
                //取量程 2014-12-23
                float fCurrRange = 1000;
                // The current range used to convert current values defaults to 1000, is replaced
                // by the channel's charge range, and is replaced again by the step's own CurrRange
                // when the step sets one.
                var chl = _testInfo.GetChl();
                if (chl != null)
                {
                    fCurrRange = chl.ChgCurrRange;
                }

                if (!string.IsNullOrWhiteSpace(stepItem.Prt.CurrRange))
                {
                    fCurrRange = float.Parse(stepItem.Prt.CurrRange);
                }

                nCol = nBeginCol;
                nRow++;
                foreach (var type in SysStepLimit.ReportType)
                {
                    Unit.type unitType = SysStepLimit.UnitType(type);
                    strTemp = string.Empty;

                    switch (type)
                    {
                        case SysStepLimit.type.Id:
                            strTemp = stepItem.StepID.ToString();
                            break;
                        case SysStepLimit.type.StepType:
                            strTemp = StepType.Text(stepItem.StepTypee);
                            break;
                        case SysStepLimit.type.limitTime:
                            strTemp = ToDisplayValue(stepItem.Limit.limitTime, unitType, fCurrRange);
                            break;
                        // When both are set, the cutoff voltage overwrites the limit voltage, so
                        // the column shows cutoffVolt.
                        case SysStepLimit.type.voltLimit:
                            if (!string.IsNullOrWhiteSpace(stepItem.Limit.limitVolt))
                            {
                                strTemp = ToDisplayValue(stepItem.Limit.limitVolt, Unit.type.u_Volt, fCurrRange);
                            }
                            if (!string.IsNullOrWhiteSpace(stepItem.Limit.cutoffVolt))
                            {
                                strTemp = ToDisplayValue(stepItem.Limit.cutoffVolt, Unit.type.u_Volt, fCurrRange);
                            }
                            break;
                        case SysStepLimit.type.capTransCV_LimitRate:
                            strTemp = step.GetRate(stepItem.Limit.limitCurr);
                            break;
                        case SysStepLimit.type.currLimit:
                            strTemp = ToDisplayValue(stepItem.Limit.limitCurr, unitType, fCurrRange);
                            break;
                        case SysStepLimit.type.capTransCV_CutoffRate:
                            strTemp = step.GetRate(stepItem.Limit.cutoffCurr);
                            break;
                        case SysStepLimit.type.cutoffCurr:
                            strTemp = ToDisplayValue(stepItem.Limit.cutoffCurr, unitType, fCurrRange);
                            break;
                        case SysStepLimit.type.limitEng:
                            strTemp = ToDisplayValue(stepItem.Limit.limitEng, unitType, fCurrRange);
                            break;
                        case SysStepLimit.type.cutoffDV:
                            strTemp = ToDisplayValue(stepItem.Limit.cutoffDV, unitType, fCurrRange);
                            break;
                        case SysStepLimit.type.limitPow:
                            strTemp = ToDisplayValue(stepItem.Limit.limitPow, unitType, fCurrRange);
                            break;
                        case SysStepLimit.type.limitIr:
                            strTemp = ToDisplayValue(stepItem.Limit.limitIr, unitType, fCurrRange);
                            break;
                        case SysStepLimit.type.limitCap:
                            strTemp = ToDisplayValue(stepItem.Limit.limitCap, unitType, fCurrRange);
                            break;
                        // The cell is blank when none of time, voltage and current is set.
                        // Otherwise each part shows its value or "0", joined by "/" and followed
                        // by its unit.
                        case SysStepLimit.type.recordValue:
                            if (string.IsNullOrWhiteSpace(stepItem.Prt.recordTime) &&
                                string.IsNullOrWhiteSpace(stepItem.Prt.recordVolt) &&
                                string.IsNullOrWhiteSpace(stepItem.Prt.recordCurr))
                            {
                                strTemp = string.Empty;
                                break;
                            }
                            if (!string.IsNullOrWhiteSpace(stepItem.Prt.recordTime))
                            {
                                strTemp +=
                                  _sysConfig.SysUnit.ToDisplayTimeStr(stepItem.Prt.recordTime, true);
                            }
                            else
                            {
                                strTemp += "0";
                            }
                            strTemp += _sysConfig.SysUnit.GetUnitStr(Unit.type.t_Time);
                            strTemp += "/";

                            if (!string.IsNullOrWhiteSpace(stepItem.Prt.recordVolt))
                            {
                                strTemp +=
                                    _sysConfig.SysUnit.ToDisplayVoltStr(stepItem.Prt.recordVolt, true);
                            }
                            else
                            {
                                strTemp += "0";
                            }
                            strTemp += _sysConfig.SysUnit.GetUnitStr(Unit.type.u_Volt);
                            strTemp += "/";

                            if (!string.IsNullOrWhiteSpace(stepItem.Prt.recordCurr))
                            {
                                strTemp +=
                                    _sysConfig.SysUnit.ToDisplayCurrStr(stepItem.Prt.recordCurr,fCurrRange, true);
                            }
                            else
                            {
                                strTemp += "0";
                            }
                            strTemp += _sysConfig.SysUnit.GetUnitStr(Unit.type.u_Curr);
                            break;

                        // Uses the same layout as the record value, built from the aux time,
                        // voltage and temperature.
                        case SysStepLimit.type.auxRecord:
                            if (string.IsNullOrWhiteSpace(stepItem.Prt.auxRecordTime) &&
                                string.IsNullOrWhiteSpace(stepItem.Prt.auxRecordVolt) &&
                                string.IsNullOrWhiteSpace(stepItem.Prt.auxRecordCurr))
                            {
                                strTemp = string.Empty;
                                break;
                            }
                            if (!string.IsNullOrWhiteSpace(stepItem.Prt.auxRecordTime))
                            {
                                strTemp +=
                                    _sysConfig.SysUnit.ToDisplayTimeStr(stepItem.Prt.auxRecordTime, true);
                            }
                            else
                            {
                                strTemp += "0";
                            }
                            strTemp += _sysConfig.SysUnit.GetUnitStr(Unit.type.t_Time);
                            strTemp += "/";

                            if (!string.IsNullOrWhiteSpace(stepItem.Prt.auxRecordVolt))
                            {
                                strTemp +=
                                    _sysConfig.SysUnit.ToDisplayVoltStr(stepItem.Prt.auxRecordVolt, true);
                            }
                            else
                            {
                                strTemp += "0";
                            }
                            strTemp += _sysConfig.SysUnit.GetUnitStr(Unit.type.u_Volt);
                            strTemp += "/";

                            if (!string.IsNullOrWhiteSpace(stepItem.Prt.auxRecordTemp))
                            {
                                strTemp +=
                                    _sysConfig.SysUnit.ToDisplayTempStr(stepItem.Prt.auxRecordTemp, true);
                            }
                            else
                            {
                                strTemp += "0";
                            }
                            strTemp += _sysConfig.SysUnit.GetUnitStr(Unit.type.t_Temp);
                            break;

                        case SysStepLimit.type.auxVHLimit:
                            strTemp = ToDisplayValue(stepItem.Limit.auxLimitVoltH, unitType, fCurrRange);
                            break;

                        case SysStepLimit.type.auxVLLimit:
                            strTemp = ToDisplayValue(stepItem.Limit.auxLimitVoltL, unitType, fCurrRange);
                            break;

                        case SysStepLimit.type.auxTHLimit:
                            strTemp = ToDisplayValue(stepItem.Limit.auxLimitTempH, unitType, fCurrRange);
                            break;

                        case SysStepLimit.type.auxTLLimit:
                            strTemp = ToDisplayValue(stepItem.Limit.auxLimitTempL, unitType, fCurrRange);
                            break;

                        // The reserved columns show record1 and record2 as text when they are
                        // present.
                        case SysStepLimit.type.ReservedInt:
                            if (stepItem.Limit.record1 != null)
                            {
                                strTemp = stepItem.Limit.record1.ToString();
                            }
                            break;

                        case SysStepLimit.type.ReservedStr:
                            if (stepItem.Limit.record2 != null)
                            {
                                strTemp = stepItem.Limit.record2.ToString();
                            }
                            break;
                    }

                    ICell cell = GetCell(sheet, nRow, nCol++);
                    cell.SetCellValue(strTemp);
                }

            }
        }

        /// <summary>
        /// 取500000/这格式字符串的显示值
        /// </summary>
        private string ToDisplayValue(string strValue, Unit.type t, float fCurrRange)
        {
            // Empty or whitespace input yields an empty cell text instead of a converted zero.
            if (string.IsNullOrWhiteSpace(strValue))
            {
                return string.Empty;
            }

            return _sysConfig.SysUnit.ToDisplayValueStr(strValue, t, fCurrRange, true, 0);
        }

        /// <summary>
        /// Adds a picture of the curve. A title and the DCIR unit go in the row above when there is
        /// room. A bitmap of the graph control at panel size is then anchored one column right of
        /// nBeginCol, spanning 9 columns and 11 rows from nBeginRow. The image is taken from the
        /// graph control as it stands, so it shows the results last plotted.
        /// </summary>
        private void SaveCurve(XSSFWorkbook workbook, ISheet sheet, int nBeginRow, int nBeginCol)
        {
            int nCol = nBeginCol;
            if (nBeginRow > 0)
            {
                int nRow = nBeginRow - 1;
                GetCell(sheet, nRow, nCol).SetCellValue(Resource.graph + ":");
                GetCell(sheet, nRow, nCol + 1).SetCellValue(string.Format("DCIR({0})", _sysConfig.SysUnit.GetUnitStr(Unit.type.Dcir)));
            }

            nCol++;
            int nHeight = panelCurve.Height;
            int nWidth = panelCurve.Width;

            Bitmap bitmap = new Bitmap(nWidth, nHeight);
            _curve.BTSGraphControl.DrawToBitmap(bitmap, new Rectangle(0, 0, nWidth, nHeight));

            var drawing = sheet.CreateDrawingPatriarch();

            IClientAnchor a = drawing.CreateAnchor(0, 0, 0, 0, nCol, nBeginRow, nCol + 9,
                nBeginRow + 11);
            byte[] bytes = BitmapToXXX.BitmapToBytes(bitmap);
            int pictureIdx = workbook.AddPicture(bytes, PictureType.JPEG);
            drawing.CreatePicture(a, pictureIdx);
        }

        /// <summary>
        /// Writes one column for a parameter type: a header one row above nBeginRow when nBeginRow
        /// &gt; 0, then one row per result in list order, starting at nBeginRow. Numbers are stored
        /// as numeric display values with the matching style.
        /// </summary>
        private void SaveSingleDcirParam(ISheet sheet, SystemDA.DcirParamType t, int nBeginRow, int nCol)
        {
            sheet.SetColumnWidth(nCol, 2816);
            if (nBeginRow > 0)
            {
                ICell cell = GetCell(sheet, nBeginRow - 1, nCol);
                switch (t)
                {
                    case SystemDA.DcirParamType.StepID1:
                        cell.SetCellValue(string.Format("{0}1", Resource.stepID));
                        break;
                    case SystemDA.DcirParamType.StepID2:
                        cell.SetCellValue(string.Format("{0}2", Resource.stepID));
                        break;
                    case SystemDA.DcirParamType.Volt1:
                        cell.SetCellValue("V1(" + _sysConfig.SysUnit.GetUnitStr(Unit.type.u_Volt) + ")");
                        break;
                    case SystemDA.DcirParamType.Volt2:
                        cell.SetCellValue("V2(" + _sysConfig.SysUnit.GetUnitStr(Unit.type.u_Volt) + ")");
                        break;
                    case SystemDA.DcirParamType.Curr1:
                        cell.SetCellValue("I1(" + _sysConfig.SysUnit.GetUnitStr(Unit.type.u_Curr) + ")");
                        break;
                    case SystemDA.DcirParamType.Curr2:
                        cell.SetCellValue("I2(" + _sysConfig.SysUnit.GetUnitStr(Unit.type.u_Curr) + ")");
                        break;
                    case SystemDA.DcirParamType.Dcir:
                        cell.SetCellValue("DCIR(" + _sysConfig.SysUnit.GetUnitStr(Unit.type.Dcir) + ")");
                        break;
                    case SystemDA.DcirParamType.P:
                        if (IsDcirP)
                        {
                            cell.SetCellValue("P(" + _sysConfig.SysUnit.GetUnitStr(Unit.type.ui_Power) + ")");
                        }
                        break;
                }
            }

            for (int i = 0; i < _listDcirParam.Count; i++)
            {
                int nRow = i + nBeginRow;
                ICell cell = GetCell(sheet, nRow, nCol);
                var dcirParam = _listDcirParam[i];
                switch (t)
                {
                    case SystemDA.DcirParamType.StepID1:
                        cell.SetCellValue(dcirParam.StepID1 + " " + StepType.Text(dcirParam.StepType1));
                        break;
                    case SystemDA.DcirParamType.StepID2:
                        cell.SetCellValue(dcirParam.StepID2 + " " + StepType.Text(dcirParam.StepType2));
                        break;
                    case SystemDA.DcirParamType.Volt1:
                        cell.SetCellValue(_sysConfig.SysUnit.ToDisplayVolt(dcirParam.Volt1));
                        cell.CellStyle = _styleVolt;
                        break;
                    case SystemDA.DcirParamType.Volt2:
                        cell.SetCellValue(_sysConfig.SysUnit.ToDisplayVolt(dcirParam.Volt2));
                        cell.CellStyle = _styleVolt;
                        break;
                    case SystemDA.DcirParamType.Curr1:
                        cell.SetCellValue(_sysConfig.SysUnit.ToDisplayCurr(dcirParam.Curr1));
                        cell.CellStyle = _styleCurr;
                        break;
                    case SystemDA.DcirParamType.Curr2:
                        cell.SetCellValue(_sysConfig.SysUnit.ToDisplayCurr(dcirParam.Curr2));
                        cell.CellStyle = _styleCurr;
                        break;
                    case SystemDA.DcirParamType.Dcir:
                        cell.SetCellValue(_sysConfig.SysUnit.ToDisplayValue(dcirParam.DCIR, Unit.type.Dcir));
                        cell.CellStyle = _styleDcir;
                        break;
                    // The power column is filled only in DCIR-P mode and uses P2, the second
                    // point's power. Otherwise its cells are created empty.
                    case SystemDA.DcirParamType.P:
                        if (IsDcirP)
                        {
                            cell.SetCellValue(_sysConfig.SysUnit.ToDisplayValue(dcirParam.P2, Unit.type.ui_Power));
                            cell.CellStyle = _stylePow;
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Returns the cell at the given row and column, creating the row or cell only when it is
        /// missing, so content and styles already in a template are kept.
        /// </summary>
        private ICell GetCell(ISheet sheet, int nRow, int nCol)
        {
            var rowItem = sheet.GetRow(nRow);
            if (rowItem == null)
            {
                rowItem = sheet.CreateRow(nRow);
            }

            var cell = rowItem.GetCell(nCol);
            if (cell == null)
            {
                cell = rowItem.CreateCell(nCol);
            }

            return cell;
        }
        #endregion

        #region curve左右双击
        /// <summary>
        /// Adds or removes manually picked DCIR results. listSeq holds (sequence ID, step ID, time
        /// offset) entries; after sorting by sequence ID, entries 0-1, 2-3 and so on each form one
        /// candidate pair. Afterwards the list is renumbered, restriped and redisplayed, and the
        /// owner is notified.
        /// </summary>
        public void AddDcir(List<Tuple<uint, int,double>> listSeq)
        {
            listSeq = listSeq.OrderBy(table => table.Item1).ToList();
            int index = -1;
            int indexCover = -1;
            // Integer division drops an unpaired last entry. index and indexCover are reset for
            // each pair, so one pair's outcome never carries into the next.
            for (var i = 0; i < listSeq.Count / 2; i++)
            {
                index = -1;
                indexCover = -1;
                uint nFirstSeqID = listSeq[i * 2].Item1;
                uint nEndSeqID = listSeq[i * 2 + 1].Item1;
                // The list is treated as ordered by sequence ID. A pair goes first if the list is
                // empty or the pair ends before the first result starts, and last if it starts
                // after the last result ends.
                if (_listDcirParam.Count == 0)
                {
                    index = 0;
                }
                else if (_listDcirParam[0].SeqID1 > nEndSeqID)
                {
                    index = 0;
                }
                else if (_listDcirParam[_listDcirParam.Count - 1].SeqID2 < nFirstSeqID)
                {
                    index = _listDcirParam.Count;
                }
                else
                {
                    // Otherwise the pair must fit a gap. If it starts strictly between result
                    // j-1's end and result j's start and ends no later than j's start, it is
                    // inserted at j; ending past j's start counts as an overlap and nothing is
                    // inserted. With results (10,20) and (40,50), (25,35) is inserted at 1 and
                    // (25,45) is dropped.
                    for (int j = 0; j < _listDcirParam.Count; j++)
                    {
                        if (j > 0 && nFirstSeqID > _listDcirParam[j-1].SeqID2 && nFirstSeqID < _listDcirParam[j].SeqID1)
                        {
                            if (nEndSeqID> _listDcirParam[j].SeqID1)
                            {
                                index = -1;
                            }
                            else
                            {
                                index = j;
                            }
                            break;
                        }
                        // Once the pair ends before result j starts, no later result can match.
                        if (nEndSeqID<_listDcirParam[j].SeqID1)
                        {
                            break;
                        }

                        // A pair that shares an endpoint with result j removes j instead of adding
                        // anything, so picking an existing point again deletes that result. With
                        // results (10,20) and (40,50), the pair (20,30) removes (10,20).
                        if (nFirstSeqID == _listDcirParam[j].SeqID1 ||
                            nFirstSeqID == _listDcirParam[j].SeqID2 ||
                            nEndSeqID == _listDcirParam[j].SeqID1 ||
                            nEndSeqID == _listDcirParam[j].SeqID2)
                        {
                            indexCover = j;
                            break;
                        }
                    }
                }

                if (index >= 0)
                {
                    DcirParam dcirParam = new DcirParam();
                    dcirParam.SeqID1 = nFirstSeqID;
                    dcirParam.SeqID2 = nEndSeqID;

                    dcirParam.StepID1 = listSeq[i * 2].Item2;
                    dcirParam.StepID2 = listSeq[i * 2 + 1].Item2;

                    // Each point is read from the file at its sequence ID. If either record is
                    // unreadable, the pair is skipped and the list is left unchanged for it.
                    _file.Seek(0, nFirstSeqID);
                    if (!_file.IsOK())
                    {
                        continue;
                    }
                    dcirParam.StepType1 = (StepType.type) _file.StepType();
                    // The record's TestTime is shifted by the time offset supplied with that
                    // entry.
                    dcirParam.Time1 = _file.TestTime() + listSeq[i * 2].Item3;
                    dcirParam.Volt1 = SystemUnit.ToBaseValue(_file.Volt(Unit.UnitIndex.mV), Unit.UnitIndex.mV);
                    dcirParam.Curr1 = SystemUnit.ToBaseValue(_file.Curr(Unit.UnitIndex.uA), Unit.UnitIndex.uA);

                    _file.Seek(0, nEndSeqID);
                    if (!_file.IsOK())
                    {
                        continue;
                    }

                    dcirParam.StepType2 = (StepType.type) _file.StepType();
                    dcirParam.Time2 = _file.TestTime() + listSeq[i * 2 + 1].Item3;
                    dcirParam.Volt2 = SystemUnit.ToBaseValue(_file.Volt(Unit.UnitIndex.mV), Unit.UnitIndex.mV);
                    dcirParam.Curr2 = SystemUnit.ToBaseValue(_file.Curr(Unit.UnitIndex.uA), Unit.UnitIndex.uA);

                    _listDcirParam.Insert(index, dcirParam);
                }
                
                if (indexCover>=0)
                {
                    _listDcirParam.RemoveAt(indexCover);
                }
            }

            // Renumbering and restriping every result keeps Index and the grid stripes in step
            // after inserts and removals. Here even rows are set to White explicitly.
            for (var i = 0; i < _listDcirParam.Count; i++)
            {
                var dcirParam = _listDcirParam[i];
                dcirParam.Index = i;
                if (dcirParam.Index % 2 == 1)
                {
                    dcirParam.BackColor = Color.Gainsboro;
                }
                else
                {
                    dcirParam.BackColor = Color.White;
                }
            }

            dataGridView1.RowCount = 0;
            dataGridView1.RowCount = (_listDcirParam.Count) * 2;
            dataGridView1.Invalidate();

            RefreshResult();

            // Notifies the owner once, after all pairs are processed.
            if (DcirParamChanged != null)
            {
                DcirParamChanged.Invoke(this, new EventArgs());
            }
        }

        #endregion
    }
}
