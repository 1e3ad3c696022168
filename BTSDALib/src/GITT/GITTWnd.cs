/*
 * Computes GITT results from a battery test file and shows them in a virtual-mode grid and a
 * single LgD-versus-time curve. Load builds the curve and starts a one-shot timer; the timer runs
 * MakeGitt on the UI thread. MakeGitt reads cycle statistics, groups every valid run of three
 * consecutive steps into a GittParam and stores the results in _listGittParam. That list is the
 * single source for the grid, the curve, delete, navigation and export. Each result fills four
 * grid rows, so a row index maps to a result by dividing by 4 and to a point within it by taking
 * the remainder. Style, colour and condition changes go into _config, which is saved when the
 * dialogs finish and when the form closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using BTSGraph;
using Common;
using Common.Nda;
using Curve;

namespace BTSDALib.GITT
{
    /// <summary>
    /// 扩散系数计算
    /// </summary>
    public partial class GITTWnd : Form
    {
        /// <summary>
        /// nda
        /// </summary>
        IBTSFile _file;

        /// <summary>
        /// 试验数据
        /// </summary>
        ITestInfo _testInfo;

        /// <summary>
        /// 系统配置
        /// </summary>
        SysConfigParam _sysConfig;
        /// <summary>
        /// 曲线
        /// </summary>
        MultiYDemo _curve;
        /// <summary>
        /// y轴item
        /// </summary>
        CurverItem _curverItem = new CurverItem();
        /// <summary>
        /// Gitt线item
        /// </summary>
        CurverLineItem _lineGitt = new CurverLineItem();
        /// <summary>
        /// 配置参数
        /// </summary>
        GittConfig _config;
        /// <summary>
        /// GITT结果的数据
        /// </summary>
        List<GittParam> _listGittParam = new List<GittParam>();
        /// <summary>
        /// 允许关闭窗口
        /// </summary>
        public bool EnableClose
        {
            // Defaults to false, so until the owner sets it, closing the form only hides it (see
            // GITTWnd_FormClosing).
            get { return _enableClose; }
            set { _enableClose = value; }
        }
        /// <summary>
        /// 允许关闭窗口
        /// </summary>
        bool _enableClose;
        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="file">nda</param>
        /// <param name="testInfo">试验数据</param>
        /// <param name="sysConfig">系统配置</param>
        /// <param name="gittConfig">gitt配置</param>
        public GITTWnd(IBTSFile file, ITestInfo testInfo, SysConfigParam sysConfig, GittConfig gittConfig)
        {
            // The designer controls must exist before the Icon and the fields are used by Load.
            InitializeComponent();
            Icon = ProgramImage.Icon;
            _file = file;
            _testInfo = testInfo;
            _sysConfig = sysConfig;
            _config = gittConfig;
        }

        /// <summary>
        /// 窗体载入
        /// </summary>
        private void GITTWnd_Load(object sender, EventArgs e)
        {
            // Headers and button texts are set before the curve is built; the D and LgD headers
            // keep their designer text.
            RefreshLanguage();

            // The colour swatch starts with the saved curve colour, the same colour InitCurve
            // gives the LgD line.
            panelDcirLineColor.BackColor = _config.CurveColor;
            // Both fields are passed by ref, so InitCurve replaces _curve and _curverItem
            // themselves, not local copies.
            InitCurve(ref _curve, ref _curverItem);
            panelCurve.Controls.Add(_curve.BTSGraphControl);
            CurvorDrawing(_curve);

            // The timer has AutoReset off, so it fires once, 200 ms after Load. This lets the form
            // appear before the first computation runs. It fires on a pool thread, which is why
            // OnTimer marshals to the UI thread.
            System.Timers.Timer timer = new System.Timers.Timer() { Interval = 200, AutoReset = false };
            timer.Elapsed += new System.Timers.ElapsedEventHandler(OnTimer);
            timer.Start();
        }

        /// <summary>
        /// timer
        /// </summary>
        private void OnTimer(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // The form may be closed and disposed before the 200 ms elapse; Invoke on a
                // disposed form would fail.
                if (IsDisposed)
                    return;

                // The first call arrives on a timer thread, so Invoke re-enters OnTimer on the UI
                // thread, where InvokeRequired is false and MakeGitt can touch the grid and curve.
                if (InvokeRequired)
                {
                    Invoke(new System.Timers.ElapsedEventHandler(OnTimer), new object[] { sender, e });
                }
                else
                {
                    MakeGitt();
                }
            }
            catch (Exception ex)
            {
                // Errors here are only logged at debug level and leave the form empty until the
                // user recalculates.
                LogFile.LogDebug(ex.ToString());
            }
        }

        /// <summary>
        /// 刷新语言
        /// </summary>
        public void RefreshLanguage()
        {
            // Values come from the shared resource strings, so the current UI culture decides the
            // language.
            Text = Common.Resource.Resource.gittComputer;// "扩散系数计算";

            colIndex.HeaderText = Common.Resource.Resource.index;// "序号";
            colCycleID.HeaderText = Common.Resource.Resource.cycleID;// "循环号";
            colSeq.HeaderText = Common.Resource.Resource.seqID;// "记录序号";
            colStepType.HeaderText = Common.Resource.Resource.stepType;// "工步类型";
            colTime.HeaderText = Common.Resource.Resource.totalTime + "(h)";// "总时间(h)";
            colVolt.HeaderText = Common.Resource.Resource.volt + "(V)";// "电压(V)";
            colCapRate.HeaderText = Common.Resource.Resource.capRate + "(mAh/g)";// "比容量(mAh/g)";
            btnCopy.Text = Common.Resource.Resource.copyDataa;// "复制数据";
            btnExport.Text = Common.Resource.Resource.exportReport;// "导出报表";
            btnRefresh.Text = Common.Resource.Resource.refresh;// "刷新";
            btnDelete.Text = Common.Resource.Resource.delete;// "删除";
            btnDelAll.Text = Common.Resource.Resource.deleteAll;// "删除全部";

            btnCancel.Text = Common.Resource.Resource.close;// "关闭";
        }

        /// <summary>
        /// 窗口关闭事件
        /// </summary>
        private void GITTWnd_FormClosing(object sender, FormClosingEventArgs e)
        {
            // While closing is not allowed, the owner link is cut, the form is hidden and the
            // close is cancelled. The instance can then be shown again with its results kept.
            if (!EnableClose)
            {
                Owner = null;
                Hide();
                e.Cancel = true;
            }

            // The configuration is saved on every close attempt, whether the form was hidden or
            // really closed.
            _config.Save();
        }

        /// <summary>
        /// 初始化曲线
        /// </summary>
        /// <param name="curve">曲线实例</param>
        /// <param name="curveItem">曲线指定公共信息（是否显示，标题，等）</param>
        private void InitCurve(ref MultiYDemo curve, ref CurverItem curveItem)
        {
            #region 定义两个y轴
            // curveItem aliases the _curverItem field here, so from this line on _curverItem is
            // the new instance. The GetUnitMag call below therefore reads UnitIndex H.
            curveItem = new CurverItem();

            curveItem.Text = "LgD";
            curveItem.Tooltip = "LgD";
            // X is total time displayed in hours; only Y1 is shown, and it carries the single LgD
            // line.
            curveItem.XType = Common.Nda.Curve.AxisType.TotalTime;
            curveItem.UnitIndex = Common.Unit.UnitIndex.H;
            curveItem.IsShow = true;
            curveItem.Y2Visable = false;
            curveItem.Y3Visable = false;
            curveItem.Y4Visable = false;
            curveItem.TitleVisable = false;
            curveItem.ScaleMagAuto = false;
            curveItem.BackColor = Color.Transparent;
            curveItem.LineTypee = _config.LineTypee;

            // _lineGitt is kept as a field so the colour handler and the copy routine can reach
            // the same line object that the curve draws.
            _lineGitt = new CurverLineItem();
            _lineGitt.YAxisType = "Y1";
            _lineGitt.ParamType = Common.Nda.Curve.AxisType.Other;
            _lineGitt.ForeColor = _config.CurveColor;
            _lineGitt.IsShow = true;
            curveItem.YName.Add(_lineGitt);
            #endregion

            // The graph is configured for selectable points with no tooltips, no border and no
            // print support.
            curve = new MultiYDemo(curveItem, "", false);
            curve.IsCheckModule = false;
            curve.IsShowLabelTitle = false;
            curve.ClickMode = MultiYDemo.enumClickMode.SelectablePoint;
            curve.TipMode = MultiYDemo.enumTipMode.None;
            curve.BTSGraphControl.IsDrawBorder = false;
            curve.BTSGraphControl.BackColor = Color.White;
            curve.BTSGraphControl.GraphPane.TopBorderVisiable = false;
            curve.BTSGraphControl.GraphPane.RightBorderVisiable = false;
            curve.BTSGraphControl.GraphPane.IsDrawGrade = false;
            // Clicking a point raises this event with its X value, which
            // Curve_CurverPointToRelevancyEvent maps back to a grid row.
            curve.CurverPointToRelevancyEvent += new MultiYDemo.CurverPointToRelevancyHnadle(Curve_CurverPointToRelevancyEvent);
            // The X unit scale depends on the battery mass of the test's current step; see
            // GetUnitMag.
            curve.UnitMag = GetUnitMag(_curverItem.UnitIndex, Common.AuxDataType.type.Invalid);
            curve.ScaleCount = 10;
            curve.BTSGraphControl.Dock = System.Windows.Forms.DockStyle.Fill;
            curve.ShowMouseHande = false;
            curve.EnablePrint = false;

            // The curve's own copy command is routed to Curve_OnCopyData, which writes
            // tab-separated X/Y text instead of the grid columns.
            curve.OnCopyData +=new EventHandler(Curve_OnCopyData);
        }

        /// <summary>
        /// 复制数据到剪切板
        /// </summary>
        private void Curve_OnCopyData(object sender, EventArgs e)
        {
            StringBuilder sb = new StringBuilder();
            // The header line has the X axis name with its unit, a tab, then the Y parameter name
            // with cm^2/s.
            sb.Append(Common.Nda.Curve.Text(_curverItem.XType));
            sb.Append("(" + Common.Unit.GetUnit(_curverItem.UnitIndex) + ")");
            sb.Append("\t");

            sb.Append(Common.Nda.Curve.Text(_lineGitt.ParamType));
            sb.Append("(cm^2/s)");
            sb.Append("\n");

            // i is a point index shared by all lines. Each pass writes one text row with the i-th
            // point of every line. The loop ends on the first index where no line has a point.
            int i = 0;
            while(true)
            {
                bool bXEmpty = true;
                bool bEmpty = true;
                // Lines without an i-th point, and items that are not LineItems, write only a tab,
                // so later columns stay aligned.
                foreach (CurveItem item in _curve.GraphPane.CurveList)
                {
                    LineItem lineItem = item as LineItem;
                    if (lineItem == null)
                    {
                        sb.Append("\t");
                    }
                    else if (lineItem.AllPointX.Count > i && lineItem.AllPointY.Count > i)
                    {
                        bEmpty = false;
 
                        // X is written once per row, taken from the first line that has point i;
                        // later lines add only their Y values.
                        if (bXEmpty)
                        {
                            sb.Append(Common.SystemUnit.ToDisplayValueStr(lineItem.AllPointX[i], _curve.XUnitIndex, XUnitMag:1000.0f, addUnit: true, decimals: 0));
                            sb.Append("\t");
                            bXEmpty = false;
                        }

                        // FormatCurveData ends each value with a tab, so rows end with a trailing
                        // tab before the newline.
                        sb.Append(FormatCurveData(dValue: lineItem.AllPointY[i], curve: _curve, strAxisType: lineItem.YAxisType, u: (Common.Unit.UnitIndex)lineItem.UnitIndex));
                    }
                    else
                    {
                        sb.Append("\t");
                    }
                }

                // Example: one line with 3 points writes data rows for i = 0, 1 and 2. At i = 3 no
                // line has a point, so the loop stops.
                if (bEmpty)
                {
                    break;
                }

                i++;
                sb.Append("\n");
            }

            // The whole table, header included, is placed on the clipboard as plain text.
            Clipboard.SetText(sb.ToString());
        }

        /// <summary>
        /// 格式化复制到剪切板的值
        /// </summary>
        /// <param name="dValue">曲线值</param>
        /// <param name="curve">曲线对象</param>
        /// <param name="strAxisType">X/Y1/Y2/Y3/Y4</param>
        /// <param name="u">单位</param>
        private string FormatCurveData(double dValue, MultiYDemo curve, string strAxisType, Common.Unit.UnitIndex u)
        {
            double dUnitMag = 1;
            // The X axis takes the curve's own scale; a Y axis takes the scale of the named axis.
            // If that axis cannot be found, the value is used unscaled with a divisor of 1.
            if (strAxisType.ToUpper() == "X")
            {
                dUnitMag = curve.UnitMag;
            }
            else
            {
                var yscale = curve.GetYScale(strAxisType);
                if (yscale != null)
                {
                    dUnitMag = yscale.UnitMag;
                }
            }

            // The stored value is divided by the axis magnification to get the number as it is
            // displayed.
            double v = dValue / dUnitMag;
            float curverXUnitMag = 1000;
            // The decimal count comes from the unit with a fixed magnification of 1000 and is
            // raised to at least 4. For example, a unit giving 2 decimals is printed with "f4".
            int radio = Common.Unit.GetRadio(u, curverXUnitMag);
            if (radio < 4)
            {
                radio = 4;
            }

            return string.Format("{0}\t", v.ToString("f" + radio.ToString()));
        }

        /// <summary>
        /// 曲线点跳到表格
        /// </summary>
        private void Curve_CurverPointToRelevancyEvent(string xName, double dXValue)
        {
            try
            {
                // The first result whose time span holds the clicked X wins. The span runs from
                // Time0 up to, but not including, Time3.
                for (int i = 0; i < _listGittParam.Count; i++)
                {
                    if (dXValue >= _listGittParam[i].Time0 && dXValue < _listGittParam[i].Time3)
                    {
                        // Each result fills four rows, so result i starts at row i*4. For example,
                        // result 2 selects row 8.
                        dataGridView1.CurrentCell = dataGridView1.Rows[i * 4].Cells[0];
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }


        /// <summary>
        /// 表格到曲线的位置
        /// </summary>
        private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.RowIndex < 0)
                {
                    return;
                }

                // Any of a result's four rows selects it. For example, rows 4 to 7 all give itr 1,
                // and the curve jumps to that result's Time0.
                int itr = e.RowIndex / 4;

                if (itr < _listGittParam.Count)
                {
                    _curve.RelevancyToCurverPos(_listGittParam[itr].Time0);
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// 曲线绘制
        /// </summary>
        /// <param name="curve">曲线实例</param>
        private void CurvorDrawing(MultiYDemo curve)
        {
            // Drawing is skipped when no curve exists; otherwise axes are recomputed, the pane is
            // laid out again and the control repaints.
            BTSGraphDemo graph = curve;
            if (graph == null)
            {
                return;
            }

            graph.BTSGraphControl.AxisChange();
            graph.BTSGraphControl.ResizeMasterPane();
            graph.BTSGraphControl.Refresh();
        }

        /// <summary>
        /// 更新曲线
        /// </summary>
        private void UpdateCurve()
        {
            // Without at least one Y line there is nothing to bind the results to.
            if (_curverItem.YName.Count <= 0)
            {
                return;
            }

            List<double> allXs = new List<double>();
            List<double> values = new List<double>();
            foreach (GittParam gittParam in _listGittParam)
            {
                // Results with an infinite LgD are left out of the plotted series but stay in the
                // grid.
                if (float.IsInfinity(gittParam.LgD))
                {
                    continue;
                }

                // Each result gives one curve point: X is its first time, Time0, and Y is its LgD.
                allXs.Add(gittParam.Time0);
                values.Add(gittParam.LgD);
            }

            // The old series is removed before the new one is added, so repeated calls replace the
            // line instead of stacking copies. With an empty list the line is re-added with no
            // points.
            _curve.RemoveCurver(_curverItem.YName[0], "");
            double dUnitMag = GetUnitMag(_curverItem.YName[0].UnitIndex, _curverItem.YName[0].AuxDataType);
            _curve.AddLineItem(_curverItem.YName[0], allXs, values, _curverItem.BackColor, dUnitMag);

            // The Y margin comes from the line's aux data type. Both scales are then reset so the
            // axes fit the new points.
            double dYAllMargin = Common.AuxDataType.GetAuxDataScale9(_curverItem.YName[0].AuxDataType);
            _curve.UnitMag = GetUnitMag(_curverItem.UnitIndex, Common.AuxDataType.type.Invalid);
            _curve.ResetScale(true, true, YAllMargin:dYAllMargin);

            _curve.BTSGraphControl.ChartCursorType = BTSGraph.BTSGraphControl.enumChartCursorType.CHART_CURSOR_NULL;

            CurvorDrawing(_curve);
        }

        /// <summary>
        /// 获取该参数类型显示时的单位放大系数
        /// </summary>
        /// <param name="u">单位</param>
        /// <param name="t">辅助数据类型</param>
        private double GetUnitMag(Common.Unit.UnitIndex u, Common.AuxDataType.type t)
        {
            return Common.Nda.Curve.GetRateScale(_testInfo.GetBatteryMass(_testInfo.GetStep()), u, t);
        }

        /// <summary>
        /// 配置GITT参数
        /// </summary>
        private void btnGitt_Click(object sender, EventArgs e)
        {
            try
            {
                GittConfigWnd wnd = new GittConfigWnd(_config.Condition);
                if (wnd.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }

                MakeGitt();

                _config.Save();
            }
            catch (Exception ex)
            {                
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// 计算GITT
        /// </summary>
        private void MakeGitt()
        {
            try
            {
                // Nothing is computed until a GITT condition type has been chosen, so the first
                // timer run may leave the grid empty.
                if (_config.Condition.T == GittCondition.type.Undefine)
                {
                    return;
                }

                //获取循环数据
                Common.Ndc.NdcFile.CycleStatisticsCnd cond = new Common.Ndc.NdcFile.CycleStatisticsCnd();
                cond.NdaxConfig = _testInfo.GetNdaxConfig();
                cond.CycleMode = _sysConfig.SysDA.GetCycleMode(_testInfo.GetChl(), cond.NdaxConfig);
                // The cycle mode for the test's channel and configuration decides how the file's
                // records are grouped into cycles.
                List<Common.Nda.Curve.CycleParam> listCycleParam = _file.CycleStatisticsEx(cond);

                //3个连续工步合成一个GITT
                List<GittParam> listGittParamNew = new List<GittParam>();
                List<uint> listSelectCycle = _config.Condition.ListCycle;
                foreach (Common.Nda.Curve.CycleParam cycle in listCycleParam)
                {
                    // An empty cycle selection means every cycle is used; otherwise only the
                    // listed cycle IDs are used.
                    if (listSelectCycle.Count <= 0 || listSelectCycle.Contains(cycle.CycleID))
                    {
                        List<Common.Nda.Curve.StepParam> listStep = cycle.ListStep;
                        // A window of three steps slides one step at a time. For example, with 5
                        // steps, i runs from 0 to 2. Overlapping windows can each yield a result
                        // if IsValidStepTeam accepts them, and cycles with fewer than 3 steps add
                        // nothing.
                        for (int i = 0; i <= listStep.Count - 3; i++)
                        {
                            if (GittParam.IsValidStepTeam(listStep[i].StepTypee, listStep[i + 1].StepTypee, listStep[i + 2].StepTypee))
                            {
                                GittParam param = new GittParam();
                                param.SetStepValue(listStep[i], listStep[i + 1], listStep[i + 2]);
                                listGittParamNew.Add(param);
                            }
                        }
                    }
                }

                //设置背景色
                for (int i = 0; i < listGittParamNew.Count; i++)
                {
                    // Results alternate white and gainsboro. The grid paints all four rows of a
                    // result in its colour, so neighbouring results stand apart.
                    if (i % 2 == 0)
                    {
                        listGittParamNew[i].BackColor = Color.White;
                    }
                    else
                    {
                        listGittParamNew[i].BackColor = Color.Gainsboro;
                    }
                }

                //计算Gitt
                for (int i = 0; i < listGittParamNew.Count; i++)
                {
                    // Each result computes its own D and LgD from the current condition.
                    listGittParamNew[i].MakeGitt(_config.Condition);
                }

                // The new list replaces the old one only after every step succeeded; if an
                // exception is thrown earlier, the grid and curve keep the previous results.
                _listGittParam = listGittParamNew;
                // In virtual mode, setting RowCount only sizes the grid; values are pulled on
                // demand through dataGridView1_CellValueNeeded.
                dataGridView1.RowCount = _listGittParam.Count * 4;
                dataGridView1.Invalidate();

                //Dmax,Dmin
                float dmax = float.MinValue;
                // Starting from the float extremes means any real D replaces them. With no
                // results, the labels show float.MinValue and float.MaxValue.
                float dmin = float.MaxValue;
                foreach (GittParam item in _listGittParam)
                {
                    if (item.D > dmax)
                    {
                        dmax = item.D;
                    }

                    if (item.D < dmin)
                    {
                        dmin = item.D;
                    }
                }

                lblMax.Text = "Dmax=" + dmax.ToString();
                lblMin.Text = "Dmin=" + dmin.ToString();

                // The curve is redrawn from the new list after the grid has been sized.
                UpdateCurve();
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// 表格数据
        /// </summary>
        private void dataGridView1_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
                if (e.ColumnIndex < 0 || e.RowIndex < 0)
                {
                    return;
                }

                // A row maps to result RowIndex/4 and to one of its four points by RowIndex%4. For
                // example, row 6 is result 1, point 2, so it shows SeqID2, StepID2, Time2, Volt2
                // and Cap2.
                int itr = e.RowIndex / 4;
                if (itr >= _listGittParam.Count)
                {
                    return;
                }

                int step = e.RowIndex % 4;

                GittParam item = _listGittParam[itr];
                // The cell style is set here on every request so that all four rows of a result
                // use the colour stored on it.
                dataGridView1.Rows[e.RowIndex].Cells[e.ColumnIndex].Style.BackColor = item.BackColor;

                // The index, D and LgD appear only on a result's first row, while the cycle ID
                // repeats on all four rows.
                if (e.ColumnIndex == colIndex.Index)
                {
                    //序号
                    if (step == 0)
                        e.Value = (itr + 1);
                }
                else if (e.ColumnIndex == colCycleID.Index)
                {
                    //循环ID
                    e.Value = item.CycleID;
                }
                else if (e.ColumnIndex == colSeq.Index)
                {
                    //记录序号
                    if (step == 0)
                        e.Value = item.SeqID0;
                    else if (step == 1)
                        e.Value = item.SeqID1;
                    else if (step == 2)
                        e.Value = item.SeqID2;
                    else if (step == 3)
                        e.Value = item.SeqID3;
                }
                else if (e.ColumnIndex == colStepType.Index)
                {
                    //工步类型
                    if (step == 0)
                        e.Value = item.StepID0.ToString() + Common.StepType.Text(item.StepType0);
                    else if (step == 1)
                        e.Value = item.StepID1.ToString() + Common.StepType.Text(item.StepType1);
                    else if (step == 2)
                        e.Value = item.StepID2.ToString() + Common.StepType.Text(item.StepType2);
                    else if (step == 3)
                        e.Value = item.StepID3.ToString() + Common.StepType.Text(item.StepType3);
                }
                else if (e.ColumnIndex == colTime.Index)
                {
                    //时间
                    if (step == 0)
                        e.Value = Common.SystemUnit.ToDisplayValueStr(item.Time0, Common.Unit.UnitIndex.H, 1000, decimals: 4);
                    else if (step == 1)
                        e.Value = Common.SystemUnit.ToDisplayValueStr(item.Time1, Common.Unit.UnitIndex.H, 1000, decimals: 4);
                    else if (step == 2)
                        e.Value = Common.SystemUnit.ToDisplayValueStr(item.Time2, Common.Unit.UnitIndex.H, 1000, decimals: 4);
                    else if (step == 3)
                        e.Value = Common.SystemUnit.ToDisplayValueStr(item.Time3, Common.Unit.UnitIndex.H, 1000, decimals: 4);
                }
                else if (e.ColumnIndex == colVolt.Index)
                {
                    //电压
                    if (step == 0)
                        e.Value = Common.SystemUnit.ToDisplayValueStr(item.Volt0, Common.Unit.UnitIndex.V, 1000, decimals: 4);
                    else if (step == 1)
                        e.Value = Common.SystemUnit.ToDisplayValueStr(item.Volt1, Common.Unit.UnitIndex.V, 1000, decimals: 4);
                    else if (step == 2)
                        e.Value = Common.SystemUnit.ToDisplayValueStr(item.Volt2, Common.Unit.UnitIndex.V, 1000, decimals: 4);
                    else if (step == 3)
                        e.Value = Common.SystemUnit.ToDisplayValueStr(item.Volt3, Common.Unit.UnitIndex.V, 1000, decimals: 4);
                }
                else if (e.ColumnIndex == colCapRate.Index)
                {
                    //比容量
                    double capRate = 0;
                    // The capacity is first converted to its Ah display value, then turned into a
                    // rate string using the test's current step and unit settings.
                    if (step == 0)
                        capRate = Common.SystemUnit.ToDisplayValue(item.Cap0, Common.Unit.UnitIndex.AH);
                    else if (step == 1)
                        capRate = Common.SystemUnit.ToDisplayValue(item.Cap1, Common.Unit.UnitIndex.AH);
                    else if (step == 2)
                        capRate = Common.SystemUnit.ToDisplayValue(item.Cap2, Common.Unit.UnitIndex.AH);
                    else if (step == 3)
                        capRate = Common.SystemUnit.ToDisplayValue(item.Cap3, Common.Unit.UnitIndex.AH);

                    e.Value = Common.Nda.Curve.GetRateStr(capRate, null, _testInfo.GetStep(), _sysConfig.SysUnit, addUnit: true, bUnitUseMa: false);
                }
                else if (e.ColumnIndex == colD.Index)
                {
                    if (step == 0)
                        e.Value = item.D;
                }
                else if (e.ColumnIndex == colLgD.Index)
                {
                    if (step == 0)
                        e.Value = item.LgD;
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// 直线
        /// </summary>
        private void btnLine_Click(object sender, EventArgs e)
        {
			try
			{
				if (_curve == null)
				{
					return;
				}

				// The style is set on the live curve and in the config, so it survives a restart;
				// UpdateCurve then rebuilds the line.
				_curve.CurverItemm.LineTypee = Common.LineType.type.Line;
				_config.LineTypee = Common.LineType.type.Line;
				UpdateCurve();
			}
			catch (Exception ex)
			{
				LogFile.LogErr(string.Format("btnLine_Click {0}", ex.ToString()));
			}
        }

        /// <summary>
        /// 点
        /// </summary>
        private void btnDot_Click(object sender, EventArgs e)
        {
			try
			{
				if (_curve == null)
				{
					return;
				}

				_curve.CurverItemm.LineTypee = Common.LineType.type.Dot;
				_config.LineTypee = Common.LineType.type.Dot;
				UpdateCurve();
			}
			catch (Exception ex)
			{
				LogFile.LogErr(string.Format("btnDot_Click {0}", ex.ToString()));
			}
        }

        /// <summary>
        /// 线+点
        /// </summary>
        private void btnLineDot_Click(object sender, EventArgs e)
        {
			try
			{
				if (_curve == null)
				{
					return;
				}

				_curve.CurverItemm.LineTypee = Common.LineType.type.LineDot;
				_config.LineTypee = Common.LineType.type.LineDot;
				UpdateCurve();
			}
			catch (Exception ex)
			{
				LogFile.LogErr(string.Format("btnLineDot_Click {0}", ex.ToString()));
			}
        }

        /// <summary>
        /// 曲线颜色
        /// </summary>
        private void panelDcirLineColor_Click(object sender, EventArgs e)
        {
            try
            {
                // The dialog opens on the swatch's current colour. On OK, the config, swatch, line
                // item and Y-axis colour are all updated before the curve is rebuilt.
                ColorDialog color = new ColorDialog();
                color.Color = panelDcirLineColor.BackColor;
                if (color.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    _config.CurveColor = color.Color;

                    panelDcirLineColor.BackColor = color.Color;
                    _lineGitt.ForeColor = color.Color;
                    // The line item's colour alone does not recolour the axis, so the Y axis is
                    // set to the same colour explicitly.
                    _curve.ResetYForeColor(_lineGitt.YAxisType, color.Color);
                    UpdateCurve();
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("panelLineColor_DoubleClick {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// 刷新
        /// </summary>
        private void btnRefresh_Click(object sender, EventArgs e)
        {
			try
			{
				// Dropping to zero rows and back makes the virtual grid request every cell again,
				// even when the count has not changed.
				dataGridView1.RowCount = 0;
				dataGridView1.RowCount = _listGittParam.Count * 4;

				UpdateCurve();
			}
			catch (Exception ex)
			{
				LogFile.LogErr(string.Format("btnRefresh_Click {0}", ex.ToString()));
			}
        }

        /// <summary>
        /// 删除
        /// </summary>
        private void btnDelete_Click(object sender, EventArgs e)
        {
			try
			{
				List<GittParam> listSelecet = new List<GittParam>();
				// Selecting any row of a result selects the whole result. The Contains check stops
				// the same result from being collected once for each of its selected rows.
				foreach (DataGridViewRow row in dataGridView1.SelectedRows)
				{
					int itr = row.Index / 4;
					if (itr >= _listGittParam.Count)
					{
						continue;
					}

					if (!listSelecet.Contains(_listGittParam[itr]))
					{
						listSelecet.Add(_listGittParam[itr]);
					}
				}

				// Results are removed by reference after collecting, so the row-to-result mapping
				// stays valid while the selected rows are being read.
				foreach (GittParam item in listSelecet)
				{
					_listGittParam.Remove(item);
				}

				// The white and gainsboro alternation is recomputed so that the remaining results
				// still alternate after gaps are closed.
				for (int i = 0; i < _listGittParam.Count; i++)
				{
					if (i % 2 == 0)
					{
						_listGittParam[i].BackColor = Color.White;
					}
					else
					{
						_listGittParam[i].BackColor = Color.Gainsboro;
					}
				}

				// The row count is reset to four per remaining result before repainting, so no row
				// points past the end of the list.
				dataGridView1.RowCount = _listGittParam.Count() * 4;
				dataGridView1.Invalidate();

				UpdateCurve();
			}
			catch (Exception ex)
			{
				LogFile.LogErr(string.Format("btnDelete_Click {0}", ex.ToString()));
			}
        }

        /// <summary>
        /// 删除全部
        /// </summary>
        private void btnDelAll_Click(object sender, EventArgs e)
        {
			try
			{
				// With the list empty, UpdateCurve re-adds the line with no points, which clears
				// the plot.
				_listGittParam.Clear();
				dataGridView1.Rows.Clear();
				UpdateCurve();
			}
			catch (Exception ex)
			{
				LogFile.LogErr(string.Format("btnDelAll_Click {0}", ex.ToString()));
			}
        }

        /// <summary>
        /// 复制数据
        /// </summary>
        private void btnCopy_Click(object sender, EventArgs e)
        {
			try
			{
				string strTxt = string.Empty;
				// Only selected rows are copied, in grid order. Every column is included, the
				// empty fill column too, so each row ends in extra tabs.
				if (dataGridView1.SelectedRows.Count > 0)
				{
					foreach (DataGridViewColumn col in dataGridView1.Columns)
					{
						strTxt += col.HeaderText + "\t";
					}

					strTxt += "\n";

					foreach (DataGridViewRow row in dataGridView1.Rows)
					{
						if (row.Selected)
						{
							foreach (DataGridViewCell cell in row.Cells)
							{
								// In virtual mode, reading Value raises CellValueNeeded, so the
								// copied text matches what the grid shows; cells with no value add
								// only a tab.
								if (cell.Value != null)
								{
									strTxt += cell.Value.ToString();
								}
								strTxt += "\t";
							}

							strTxt += "\n";
						}
					}
				}

				Clipboard.SetText(strTxt);
			}
			catch (Exception ex)
			{
				LogFile.LogErr(string.Format("btnDelAll_Click {0}", ex.ToString()));
			}
        }

        /// <summary>
        /// 导出GITT报表
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            // The export dialog receives the current list itself, so deletions made in the grid
            // carry into the report.
            GittExportWnd wnd = new GittExportWnd(_config.ExportConfig, _file, _testInfo, _sysConfig, _listGittParam);
            wnd.ShowDialog();
            // Export settings edited in the dialog are saved whether or not the export was carried
            // out.
            _config.Save();
        }
    }
}
