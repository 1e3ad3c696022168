/*
 * Provides the event-driven side of a child window that loads a data file in the background, draws
 * its configured curves in tabs, and exposes save-as, data filtering, cycle-range selection and
 * curve configuration. LoadData sets the shared _isLoading flag, disables the cycle-range panel
 * and starts a background thread running _btsData.RunOpenFileThread with a LoadCnd. Progress
 * events reach the UI thread through UpdateProgress and BeginInvoke. UpdateCurveAndList takes the
 * load result, refreshes the grid, the curves and the cycle range, and then clears _isLoading,
 * which SaveAs and LoadData both check. _listCurveDisplay pairs each visible curve configuration
 * with its tab and is shared by the tab lookups, drawing and curve reconfiguration.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using CommonCtrl;
using Common;
using Common.Nda;
using Curve;

namespace BTSDALib
{
    public partial class ChildFrame : CurveForm
    {
        /// <summary>
        /// Refuses to start while a load is running or while the target file is in use. Otherwise
        /// it fills a LoadCnd with IsReload false, the current cycle range and the target path, and
        /// hands it to _btsData. The method returns at once; the save indicator is hidden later
        /// through _btsData_SaveAsFinished.
        /// </summary>
        public void SaveAs(string strPath)
        {
            // _isLoading is set in LoadData and cleared only in the finally block of
            // UpdateCurveAndList, so a save cannot start while the loaded data is being replaced.
            if (_isLoading)
            {
                MessageBox.Show(Common.Resource.Resource.fileLoading);
                return;

            }
            // If the target path is held open elsewhere, writing to it would fail, so the user is
            // told before any work starts.
            if (ValueValidate.IsFileUsed(strPath))
            {
                MessageBox.Show(Common.Resource.Resource.fileIsUsed);
                return;
            }
            BTSData.LoadCnd loadCnd = new BTSData.LoadCnd();
            loadCnd.IsReload = false;
            loadCnd.CycleRange = panelCycleRange.GetParam();
            loadCnd.PrgressBar = circularProgressCurve;
            loadCnd.SaveAsPath = strPath;
            // The value is reset to 0 so the indicator does not show the progress left over from
            // an earlier save.
            circularProgressSaveAs.Visible = true;
            circularProgressSaveAs.Value = 0;

            // The save runs on _btsData's own worker; nothing here waits for it to finish.
            _btsData.StartSaveAsThrad(loadCnd);
        }
        /// <summary>
        /// This can be raised from the saving worker, so it goes through OnSaveFinish, which
        /// handles the switch to the UI thread.
        /// </summary>
        private void _btsData_SaveAsFinished(object sender, EventArgs e)
        {
            OnSaveFinish();
        }
        /// <summary>
        /// When called off the UI thread, it posts itself back with BeginInvoke, and the second
        /// call takes the else branch on the UI thread to hide the indicator. Exceptions are logged
        /// rather than rethrown, because an exception on the worker thread would otherwise go
        /// unhandled.
        /// </summary>
        private void OnSaveFinish()
        {
            try
            {
                // A window closed during the save has disposed controls, and touching them would
                // throw.
                if (this.IsDisposed)
                {
                    return;
                }
                // BeginInvoke needs a created window handle, so without one the indicator is
                // simply left as it is.
                if (this.InvokeRequired)
                {
                    //同步到UI线程，执行OnSaveFinish方法(去掉“保存中......”的提示。
                    if (!IsDisposed && IsHandleCreated)
                        this.BeginInvoke(new DelegateSaveFinish(OnSaveFinish));
                }
                else
                {
                    // The null check guards against a call that arrives after the controls have
                    // been torn down.
                    if (circularProgressSaveAs != null)
                        circularProgressSaveAs.Visible = false;
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// Each of the four log-light menu handlers follows the same steps: flip the check mark,
        /// copy it into the matching _sysConfig.SysDA flag, then redraw the lights. Because the
        /// config value is taken from Checked, the menu and the config cannot disagree.
        /// </summary>
        private void MenuItemRecordLight_Click(object sender, EventArgs e)
        {
            try
            {
                MenuItemRecordLight.Checked = !MenuItemRecordLight.Checked;
                _sysConfig.SysDA.IsDisplayRecordLogLight = MenuItemRecordLight.Checked;
                // RefreshLogLight runs after the flag is stored, so it reads the new setting.
                RefreshLogLight();
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("MenuItemRecordLight_Click {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Same toggle as the record light, for the tip-level flag.
        /// </summary>
        private void MenuItemTipLight_Click(object sender, EventArgs e)
        {
            try
            {
                MenuItemTipLight.Checked = !MenuItemTipLight.Checked;
                _sysConfig.SysDA.IsDisplayTipLogLight = MenuItemTipLight.Checked;
                RefreshLogLight();
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("MenuItemTipLight_Click {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Same toggle, for the warning-level flag.
        /// </summary>
        private void MenuItemWarningLight_Click(object sender, EventArgs e)
        {
            try
            {
                MenuItemWarningLight.Checked = !MenuItemWarningLight.Checked;
                _sysConfig.SysDA.IsDisplayWarningLogLight = MenuItemWarningLight.Checked;
                RefreshLogLight();
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("MenuItemWarningLight_Click {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Same toggle, for the error-level flag.
        /// </summary>
        private void MenuItemErrorLight_Click(object sender, EventArgs e)
        {
            try
            {
                MenuItemErrorLight.Checked = !MenuItemErrorLight.Checked;
                _sysConfig.SysDA.IsDisplayErrLogLight = MenuItemErrorLight.Checked;
                RefreshLogLight();
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("MenuItemErrorLight_Click {0}", ex.ToString()));
            }
        }


        /// <summary>
        /// Opens the filter dialog on the current data and file. On OK it asks the listener of
        /// OnOpenNewFile to open the filtered result as a new file. On cancel, or when nothing is
        /// subscribed, nothing happens.
        /// </summary>
        public void OnDataFilter()
        {
            DataFilter dataFilter = new DataFilter(_btsData, _btsData.File);
            if (dataFilter.ShowDialog() == DialogResult.OK)
            {
                if (OnOpenNewFile != null)
                {
                    string path = dataFilter.FilterFilePath;
                    OnOpenNewFile(this, new EventOpenFileArgs() { FilePath = path });
                }
            }
        }

        /// <summary>
        /// The grid's mouse enter, leave and move events are passed to the OnTreeMouse handlers, so
        /// the grid shares the tree's hover handling. Failures are logged so that a mouse event
        /// never throws.
        /// </summary>
        private void dataGridView1_MouseEnter(object sender, EventArgs e)
        {
            try
            {
                OnTreeMouseEnter(sender, e);
            }
            catch (Exception ex)
            {
                LogFile.LogErr("dataGridView1_MouseEnter" + ex.ToString());
            }

        }

        private void dataGridView1_MouseLeave(object sender, EventArgs e)
        {
            try
            {
                OnTreeMouseLeave(sender, e);
            }
            catch (Exception ex)
            {
                LogFile.LogErr("dataGridView1_MouseLeave" + ex.ToString());
            }
        }

        private void dataGridView1_MouseMove(object sender, System.Windows.Forms.MouseEventArgs e)
        {
            try
            {
                OnTreeMouseMove(sender, e);
            }
            catch (Exception ex)
            {
                LogFile.LogErr("dataGridView1_MouseMove" + ex.ToString());
            }
        }

        /// <summary>
        /// Draws a 1-pixel light grey line across the top edge of the bottom panel as a separator.
        /// The pen is disposed by using on every paint.
        /// </summary>
        private void panelBottom_Paint(object sender, PaintEventArgs e)
        {
            try
            {
                using (Pen pen = new Pen(Color.FromArgb(230, 230, 230), 1))
                {
                    e.Graphics.DrawLine(pen, new Point(0, 0), new Point(panelBottom.Width, 0));
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// Copies the panel's Min and Max into the text boxes. Setting the text here does not
        /// reload anything, because a reload only happens when Enter is pressed.
        /// </summary>
        private void panelCycleRange_ValueChanged(object sender, EventArgs e)
        {
            try
            {
                txtCycleFrom.Text = panelCycleRange.Min.ToString();
                txtCycleTo.Text = panelCycleRange.Max.ToString();
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// Only Enter commits the typed bound; other keys just edit the text.
        /// </summary>
        private void txtCycleFrom_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Enter)
                {
                    OnFromOrToEnter();
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// Same as the From box, so Enter in either box applies both bounds together.
        /// </summary>
        private void txtCycleTo_KeyDown(object sender, KeyEventArgs e)
        {
            try
            {
                if (e.KeyCode == Keys.Enter)
                {
                    OnFromOrToEnter();
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// Parses both boxes as uint. Text that fails to parse (empty, negative, non-numeric or
        /// above uint.MaxValue) is replaced by the panel's current bound. Bounds given in reverse
        /// are swapped. The range changes only when a bound differs or when separate ranges are
        /// listed.
        /// </summary>
        private void OnFromOrToEnter()
        {
            uint cycleFrom = 0;
            // For example, "abc" or "-5" fails here, so the box shows the panel's Min again and
            // that value is used.
            if (!UInt32.TryParse(txtCycleFrom.Text, out cycleFrom))
            {
                txtCycleFrom.Text = panelCycleRange.Min.ToString();
                cycleFrom = panelCycleRange.Min;
            }
            uint cycleTo = 0;
            if (!UInt32.TryParse(txtCycleTo.Text, out cycleTo))
            {
                txtCycleTo.Text = panelCycleRange.Max.ToString();
                cycleTo = panelCycleRange.Max;
            }
            // For example, From "50" and To "10" become the range 10 to 50.
            if (cycleFrom > cycleTo)
            {
                uint temp = cycleFrom;
                cycleFrom = cycleTo;
                cycleTo = temp;
            }
            // A non-empty ListRange also counts as a change, because clearing it changes the
            // selection even when Min and Max stay the same.
            if (cycleFrom != panelCycleRange.Min || cycleTo != panelCycleRange.Max || panelCycleRange.ListRange.Count != 0)
            {
                panelCycleRange.ListRange.Clear();
                panelCycleRange.Min = cycleFrom;
                panelCycleRange.Max = cycleTo;
                OnCycleRangeChanged(true);
            }
        }

        /// <summary>
        /// OnCycleRangeSet runs first so that OnCycleRangeChanged, called with false here, sees the
        /// range just set.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            OnCycleRangeSet();
            OnCycleRangeChanged(false);
        }

        /// <summary>
        /// Returns the curve control of the selected tab, or null when no tab is selected or no
        /// display owns it.
        /// </summary>
        public override object FindActiveCurver()
        {
            return GetCurrMultiYDemo();
        }
        /// <summary>
        /// Searches _listCurveDisplay by reference for the entry whose TabItem is the selected tab.
        /// </summary>
        private MultiYDemo GetCurrMultiYDemo()
        {
            DevComponents.DotNetBar.SuperTabItem pageSel = superTabControl1.SelectedTab;
            if (pageSel == null)
            {
                return null;
            }
            foreach (CurveDisplay curveItem in _listCurveDisplay)
            {
                if (curveItem.TabItem == pageSel)
                {
                    return curveItem.Curve;
                }
            }
            return null;
        }
        /// <summary>
        /// Uses the same search as GetCurrMultiYDemo but returns the whole CurveDisplay, which
        /// copying needs.
        /// </summary>
        private CurveDisplay GetCurrCurveDisplay()
        {
            DevComponents.DotNetBar.SuperTabItem pageSel = superTabControl1.SelectedTab;
            if (pageSel == null)
            {
                return null;
            }
            foreach (CurveDisplay curveItem in _listCurveDisplay)
            {
                if (curveItem.TabItem == pageSel)
                {
                    return curveItem;
                }
            }
            return null;
        }
        /// <summary>
        /// Rebuilds _listCurveDisplay from the configured curves that have IsShow set. Each display
        /// starts with rate type I_Both, which UpdateCurveAndList replaces after the first
        /// successful load. Panels and tabs are added only after the list is complete, and
        /// UpdataUnitConfig then applies the unit settings.
        /// </summary>
        void InitCurve()
        {
            _listCurveDisplay.Clear();

            foreach (Common.CurveParam item in _sysConfig.SysDA.ListCurve)
            {
                if (item.IsShow)
                {
                    CurveDisplay displayItem = new CurveDisplay(item, _sysConfig.SysUnit, Common.Step.RateType.I_Both);
                    _listCurveDisplay.Add(displayItem);
                    // Point, zoom and copy events from each curve are routed to this form, so
                    // every tab behaves the same way.
                    displayItem.Curve.CurverPointToRelevancyEvent += new global::Curve.MultiYDemo.CurverPointToRelevancyHnadle(CurverPointToListView);
                    displayItem.Curve.ZoomEvent += Curve_ZoomEvent;
                    displayItem.Curve.OnCopyData += Curve_OnCopyData;
                }
            }
            foreach (CurveDisplay displayItem in _listCurveDisplay)
            {
                superTabControl1.Controls.Add(displayItem.Panel);
                superTabControl1.Tabs.Add(displayItem.TabItem);
            }

            UpdataUnitConfig();
        }
        /// <summary>
        /// Copies from the selected tab's display rather than from the sender. It does nothing when
        /// no tab is selected.
        /// </summary>
        private void Curve_OnCopyData(object sender, EventArgs e)
        {
            try
            {
                CurveDisplay displayItem = GetCurrCurveDisplay();
                if (displayItem == null)
                    return;
                displayItem.CopyDataToClipboard(_btsData,_sysConfig);
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }

        }
        /// <summary>
        /// Passes a zoom on any curve on as a plain form-level event; the old and new zoom states
        /// are not forwarded.
        /// </summary>
        void Curve_ZoomEvent(BTSGraph.BTSGraphControl sender, BTSGraph.ZoomState oldState, BTSGraph.ZoomState newState)
        {
            if (OnCurveZoomChanged != null)
            {
                OnCurveZoomChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Allows only one load at a time: a second call while _isLoading is set is logged and
        /// ignored. The flag is cleared again only in UpdateCurveAndList. The thread is a
        /// background thread, so it does not keep the process alive on exit.
        /// </summary>
        public void LoadData(bool bReload)
        {
            if (_isLoading)
            {
                LogFile.LogErr(string.Format("正在加载中"));
                return;
            }
            _isLoading = true;
            // The range panel is disabled so the range cannot change mid-load; the finally block
            // of UpdateCurveAndList enables it again.
            panelCycleRange.Enable = false;
            // Only a reload of an .ndax file (compared in lower case, so .NDAX also matches) gets
            // a donut with a percentage. Every other load shows a spinning dot with no text.
            if (Path.GetExtension(_btsData.FilePathName).ToLower() == ".ndax" & bReload)
            {
                circularProgressCurve.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Donut;
                circularProgressCurve.ProgressTextFormat = "{0}%";
                circularProgressCurve.Visible = true;
            }
            else
            {
                circularProgressCurve.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Dot;
                circularProgressCurve.ProgressTextFormat = string.Empty;
                circularProgressCurve.IsRunning = true;
                circularProgressCurve.Visible = true;
            }
            // A previous load thread that is still running is aborted before a new one starts.
            if (_threadLoadCurve != null && _threadLoadCurve.IsAlive)
            {
                _threadLoadCurve.Abort();
            }
            BTSData.LoadCnd loadCnd = new BTSData.LoadCnd();
            loadCnd.IsReload = bReload;
            loadCnd.CycleRange = panelCycleRange.GetParam();
            loadCnd.PrgressBar = circularProgressCurve;

            // RunOpenFileThread receives loadCnd as its thread start argument.
            _threadLoadCurve = new Thread(_btsData.RunOpenFileThread);
            _threadLoadCurve.IsBackground = true;
            _threadLoadCurve.Start(loadCnd);
        }
        /// <summary>
        /// Redraws every display in _listCurveDisplay inside a FuncTime scope, which is disposed
        /// when drawing ends.
        /// </summary>
        private void CurvorDrawing()
        {
            using (new FuncTime("CurvorDrawing",100))
            {
                foreach (CurveDisplay curveItem in _listCurveDisplay)
                {
                    curveItem.CurveDrawing();
                }
            }
        }
        /// <summary>
        /// Passes the event's progress value and target bar on to UpdateProgress.
        /// </summary>
        private void _btsData_ResetProgress(object sender, ProgressEventArgs e)
        {
            UpdateProgress(e.CurrProgress, e.ProgressBar);
        }

        /// <summary>
        /// 更新进度条
        /// </summary>
        /// <param name="obj"></param>
        public void UpdateProgress(object obj, object obj2)
        {
            // With a live handle, the update is posted to the UI thread. The delegate takes (int,
            // CircularProgress), so obj must be a boxed int and obj2 a bar or null. Without a
            // handle, only _progress is stored, and it is not clamped. A wrong type throws and is
            // logged.
            try
            {
                if (!IsDisposed && IsHandleCreated)
                {
                    DelegateUpdateProgress deleUpdateProgress = new DelegateUpdateProgress(OnUpdateProgress);
                    this.BeginInvoke(deleUpdateProgress, new object[] { obj, obj2 });
                }
                else
                {
                    _progress = (int)obj;
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }
        /// <summary>
        /// Clamps the value to 0..100, so 130 becomes 100 and -4 becomes 0. It then stores the
        /// value in _progress and applies it to the given bar; a null bar only updates _progress.
        /// </summary>
        private void OnUpdateProgress(int nProgress, DevComponents.DotNetBar.Controls.CircularProgress progressBar)
        {
            try
            {
                if (nProgress > 100)
                {
                    nProgress = 100;
                }
                if (nProgress < 0)
                {
                    nProgress = 0;
                }
                _progress = nProgress;
                if (progressBar != null)
                {
                    progressBar.Value = nProgress;

                }

            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// 更新曲线和列表
        /// </summary>
        /// <param name="objResult"></param>
        private void UpdateCurveAndList(object objResult)
        {
            try
            {
                // The busy indicator is stopped, hidden and reset whether the load succeeded or
                // not.
                circularProgressCurve.IsRunning = false;
                circularProgressCurve.Visible = false;
                circularProgressCurve.Value = 0;
                // objResult must be a boxed bool; any other value throws, the exception is logged,
                // and the finally block still clears the loading state.
                if ((bool)objResult)
                {
                    // The rate type is taken from the current step only on the first successful
                    // load and applied to every display; later reloads keep it.
                    if (_isLoadFirstTime)
                    {
                        Common.Step.RateType rateType = _btsData.GetRateType(_btsData.GetStep());
                        foreach (CurveDisplay curveItem in _listCurveDisplay)
                        {
                            curveItem.SetRateType(_sysConfig.SysUnit, rateType);
                        }
                        _isLoadFirstTime = false;
                    }
                    UpdateTreeGridView();
                    UpdateSignalCurveUnit();


                    using (new Common.FuncTime("UpdateCurve", 100))
                    {
                        UpdateCurve();
                    }

                    // Count covers all cycles in the file, while Min and Max come from the first
                    // and last loaded entries. For example, loaded cycles 3 to 7 give Min 3 and
                    // Max 7; an empty list gives 1 to 1.
                    panelCycleRange.Count = (uint)_btsData.AllCycleList.Count;



                    if (_btsData.CycleList.Count > 0)
                    {
                        panelCycleRange.Min = _btsData.CycleList[0].CycleID;
                        panelCycleRange.Max = _btsData.CycleList[_btsData.CycleList.Count - 1].CycleID;
                    }
                    else
                    {
                        panelCycleRange.Min = 1;
                        panelCycleRange.Max = 1;
                    }
                }
                else if (!string.IsNullOrWhiteSpace(_btsData.ErrCode))
                {
                    // If the data reports an error code, it is shown after the generic failure
                    // text.
                    MessageBox.Show(Common.Resource.Resource.OpenFileFailed + "," + _btsData.ErrCode);
                }
                else
                {
                    MessageBox.Show(Common.Resource.Resource.OpenFileFailed);
                }

                // InitMenuHead runs after both success and failure.
                using (new Common.FuncTime("InitMenuHead", 100))
                {
                    InitMenuHead();
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
            finally
            {
                // Runs even after an exception, so later LoadData and SaveAs calls are not locked
                // out.
                _isLoading = false;
                panelCycleRange.Enable = true;
                LogFile.LogDebug(string.Format("加载数据完成"));
            }


        }
        /// <summary>
        /// 更新曲线
        /// </summary>
        private void UpdateCurve()
        {
            // Without curve data, no line is redrawn and the scales keep their old values.
            if (_btsData.ListCurveData == null)
            {//数据错误
                return;
            }
            // Each display redraws every shown Y line. scaleMag ends up as the aux scale of the
            // last shown line, and stays 1 when no line is shown; ResetScale then uses that value.
            foreach (CurveDisplay item in _listCurveDisplay)
            {//更新每一条曲线
                CurverItem curve = item.CurverItem;
                double scaleMag = 1;
                for (int i = 0; i < item.CurverItem.YName.Count; i++)
                {
                    if (item.CurverItem.YName[i].IsShow)
                    {//显示的线
                        UpdateSingleLine(item, i);
                        scaleMag = AuxDataType.GetAuxDataScale9(item.CurverItem.YName[i].AuxDataType);
                    }
                }

                // The curve-level magnification uses the display's own unit index with no aux
                // type.
                item.Curve.UnitMag = GetUnitMag(curve.UnitIndex, AuxDataType.type.none);
                item.Curve.ResetScale(true, true, -1, scaleMag);
                // The chart cursor is reset to NONE after the redraw.
                item.Curve.BTSGraphControl.ChartCursorType = BTSGraph.BTSGraphControl.enumChartCursorType.NONE;
            }
            // Drawing happens once, after every display's data and scale are set.
            CurvorDrawing();
        }
        /// <summary>
        /// 更新单条曲线
        /// </summary>
        /// <param name="item"></param>
        /// <param name="yIndex"></param>
        private void UpdateSingleLine(CurveDisplay item, int yIndex)
        {
            // The step split is worked out again from the step list and curve data on every call,
            // which means once for each shown line.
            CurveSplit.SplitStepData(_btsData.StepList, _btsData.ListCurveData, _btsData.ListStepDataSplit);

            // Starts from the magnification for the line's unit and aux type. A loss-rate line
            // replaces it with 1 / Q0, so Q0 = 2 gives 0.5; a Q0 of 0 gives infinity in double
            // arithmetic.
            double unitMag = GetUnitMag(item.CurverItem.YName[yIndex].UnitIndex, item.CurverItem.YName[yIndex].AuxDataType);
            // The old series is removed first so the redraw does not add a second copy of the
            // line.
            item.Curve.RemoveCurver(item.CurverItem.YName[yIndex], string.Empty);
            // baseData stays double.MinValue unless the line is a current or voltage line and a
            // channel is available.
            double baseData = double.MinValue;
            Common.Unit.type type = Common.Unit.GetUnitType(item.CurverItem.YName[yIndex].UnitIndex);
            if (item.CurverItem.YName[yIndex].ParamType == Common.Nda.Curve.AxisType.Call_LossRate)
            {
                unitMag = 1.0d / item.CurveParam.Q0;
            }
            else if (type == Common.Unit.type.Current)
            {
                Common.Channel chnl = _btsData.GetChl();
                if (chnl != null)
                {
                    // The channel's current range is converted to base amperes.
                    baseData = Common.SystemUnit.ToBaseValue(chnl.GetCurrRange(), Common.Unit.UnitIndex.A);
                }
            }
            else if (type == Common.Unit.type.Volt)
            {
                Common.Channel chnl = _btsData.GetChl();
                if (chnl != null)
                {
                    // The channel's voltage range is cast to float and converted to base volts.
                    baseData = Common.SystemUnit.ToBaseValue((float)chnl.VoltRange, Common.Unit.UnitIndex.V);
                }
            }
            item.DrawSingleLine(_btsData.ListCurveData,
                _btsData.ListStepDataSplit, yIndex, baseData, unitMag,
                _sysConfig.SysDA.EnableCapAccumulation);

        }
        /// <summary>
        /// Gets the scale from the battery mass of the current step together with the unit and aux
        /// type, so rate-based units follow the loaded data.
        /// </summary>
        private double GetUnitMag(Common.Unit.UnitIndex u, Common.AuxDataType.type t)
        {
            return Common.Nda.Curve.GetRateScale(_btsData.GetBatteryMass(_btsData.GetStep()), u, t);
        }

        /// <summary>
        /// Opens the curve configuration dialog. On OK it stores the new list, rebuilds the
        /// displays and tabs, and tries to keep the selected tab. It then reloads the data if any
        /// shown line is missing from the loaded data, and only redraws otherwise.
        /// </summary>
        private void OnCurveSet()
        {
            try
            {
                Steps.CurverConfigWnd wnd = new Steps.CurverConfigWnd(_btsData.File);
                foreach (Common.CurveParam curveParam in _sysConfig.SysDA.ListCurve)
                {
                    // The dialog edits clones, so cancelling leaves _sysConfig unchanged.
                    wnd.ListCurve.Add(curveParam.Clone() as Common.CurveParam);
                }
                if (wnd.ShowDialog() == DialogResult.OK)
                {
                    _sysConfig.SysDA.ListCurve = wnd.ListCurve;

                    // New displays are built in a temporary list, and _listCurveDisplay is
                    // replaced only after the old tabs are cleared.
                    List<CurveDisplay> listTmp = new List<CurveDisplay>();
                    foreach (Common.CurveParam item in _sysConfig.SysDA.ListCurve)
                    {
                        if (item.IsShow)
                        {
                            CurveDisplay displayItem = new CurveDisplay(item, _sysConfig.SysUnit, Common.Step.RateType.I_Both);
                            listTmp.Add(displayItem);
                            displayItem.Curve.CurverPointToRelevancyEvent += new global::Curve.MultiYDemo.CurverPointToRelevancyHnadle(CurverPointToListView);
                            displayItem.Curve.ZoomEvent += Curve_ZoomEvent;
                            displayItem.Curve.OnCopyData += Curve_OnCopyData;
                        }
                    }
                    //保存当前表，一般默认是第一个表  还原原来的选项卡
                    DevComponents.DotNetBar.SuperTabItem tabItemSel = superTabControl1.SelectedTab;
                    // The index is saved before Clear so the selection can be restored by
                    // position.
                    int iSel = superTabControl1.SelectedTabIndex;
                    superTabControl1.Tabs.Clear();

                    _listCurveDisplay = listTmp;
                    foreach (CurveDisplay displayItem in _listCurveDisplay)
                    {
                        superTabControl1.Controls.Add(displayItem.Panel);
                        superTabControl1.Tabs.Add(displayItem.TabItem);
                    }
                    // If the old tab is no longer present, the same index is selected. If that
                    // index is now past the end, the one before it is used: with 3 tabs and index
                    // 2 selected, a new set of 2 tabs selects index 1.
                    if (!superTabControl1.Tabs.Contains(tabItemSel))
                    {//刷新前保存的表格项不存在
                        if (iSel >= superTabControl1.Tabs.Count)
                        {
                            superTabControl1.SelectedTabIndex = iSel - 1;
                        }
                        else
                        {
                            superTabControl1.SelectedTabIndex = iSel;
                        }
                    }
                    UpdataUnitConfig();
                    //检查当前数据是否能够显示曲线，不能就加载数据
                    bool bNoData = false;
                    //每一条曲线的x，y数据。只要存在不能查询的线数据，就需要重新加载数据
                    foreach (Common.CurveParam item in _sysConfig.SysDA.ListCurve)
                    {
                        if (item.IsShow)
                        {
                            // isSum is true only for an accumulated-capacity X axis, and it is
                            // passed to every lookup for this curve.
                            bool isSum = item.XType == Common.Nda.Curve.AxisType.AccCapacitance;

                            // The X line is looked up with aux key 0, no aux type and an empty aux
                            // key string.
                            Common.Nda.Data.LineF64 line = Common.Nda.Curve.CurveDatas.LookForLineData(
                                _btsData.ListCurveData, item.XType, 0, Common.AuxDataType.type.none, isSum, "");
                            if (line == null)
                            {//没有找到线数据

                                // One missing line is enough to need a reload, so the search stops
                                // here; the outer loop checks bNoData to stop as well.
                                bNoData = true;
                                break;
                            }
                            foreach (Common.CurveLineParam y in item.ListYLine)
                            {
                                if (y.IsShow)
                                {//当前线显示
                                    line = Common.Nda.Curve.CurveDatas.LookForLineData(
                                        _btsData.ListCurveData, y.AxisType, y.AuxKey, y.AuxDataType, isSum, y.NdfAuxKey);
                                    if (line == null)
                                    {//没有找到线数据
                                        bNoData = true;
                                        break;
                                    }
                                }
                            }
                        }
                        if (bNoData)
                        {
                            break;
                        }
                    }
                    // A missing line needs a fresh LoadData(false) to fetch the data. When every
                    // line is present, the loaded data is reused and only redrawn.
                    if (bNoData)
                    {
                        LoadData(false);
                    }
                    else
                    {
                        UpdateCurve();
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// Disposes the components container when disposing is true, then lets the base form
        /// release its resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

    }
}
