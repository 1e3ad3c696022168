/*
 * Drives the tree grid's right-click menu: it enables items to match the current selection, moves
 * the selection up to a parent row, and rebuilds the grid rows through the expand/fold range
 * dialog. It also opens the settings and cycle statistics dialogs and copies columns or rows. The
 * handlers share `_btsData.TreeGridRows`, `_currRowType`, the three column lists and `_sysConfig`.
 * Settings dialogs take a snapshot of old values before they are shown, so that
 * `OnConfigInfoChanged` or the statistics handler can compare them afterwards and choose between a
 * full reload and a lighter refresh.
 */
using CommonCtrl;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Common;
using BTSDALib.config;
using Common.Ndc;
using static Common.Unit;
using static Common.Nda.Curve;
using Common.Resource;

using System.IO;
using Proto;

namespace BTSDALib
{
    public partial class ChildFrame : CurveForm
    {
        /// <summary>
        /// Sets each menu item's Enabled state from the selection just before the menu shows.
        /// Copying columns by cycle is offered only when the current row type is Data. DCIR marking
        /// needs at least two selected Data rows. Free data needs an NdcFile with at least one aux
        /// free item.
        /// </summary>
        private void OnRightTreeMenuOpening()
        {
            if (dataGridView1.CurrentRowIndex >= 0)
            {
                MenuItemCollapseUp.Enabled = true;
            }
            else
            {
                MenuItemCollapseUp.Enabled = false;
            }
            if (dataGridView1.SelectRows.Count > 0)
            {
                MenuItemCopyRow.Enabled = true;
                MenuItemCopyRowWithRest.Enabled = true;
            }
            else
            {
                MenuItemCopyRow.Enabled = false;
                MenuItemCopyRowWithRest.Enabled = false;
            }
            if (GetSelectedCol().Count > 0)
            {
                MenuItemCopyCol.Enabled = true;
                MenuItemCopyColWithRest.Enabled = true;
                if(_currRowType == DataType.Data)
                {
                    MenuItemCopyColByCycle.Enabled = true;
                    MenuItemCopyColByCycleRest.Enabled = true;
                }
                else
                {
                    MenuItemCopyColByCycle.Enabled = false;
                    MenuItemCopyColByCycleRest.Enabled = false;
                }
            }
            else
            {
                MenuItemCopyCol.Enabled = false;
                MenuItemCopyColWithRest.Enabled = false;
                MenuItemCopyColByCycle.Enabled = false;
                MenuItemCopyColByCycleRest.Enabled = false;
            }
            // Counting stops at two because the check needs nothing more, and selected indices
            // outside `TreeGridRows` are skipped instead of throwing.
            int nSelectedDataCount = 0;
            foreach(int row in dataGridView1.SelectRows)
            {
                if(row >= 0 && row < _btsData.TreeGridRows.Count)
                {
                    if(_btsData.TreeGridRows[row].Type == DataType.Data)
                    {
                        nSelectedDataCount++;
                        if(nSelectedDataCount >= 2)
                        {
                            break;
                        }
                    }
                }
            }
            if(nSelectedDataCount >= 2)
            {
                MenuItemMarkingDCIR.Enabled = true;
                MenuItemMarkingDCIR.ToolTipText = "";
            }
            else
            {
                MenuItemMarkingDCIR.Enabled = false;
                MenuItemMarkingDCIR.ToolTipText = Resource.selectRows2;
            }


            // The `as` cast yields null for any file that is not an NdcFile, and the null check
            // then disables free data with its tooltip.
            NdcFile ndc = _btsData.File as NdcFile;
            if (ndc != null && ndc.GetAuxFreeCount() > 0)
            {
                MenuItemFreeData.Enabled = true;
                MenuItemFreeData.ToolTipText = "";
            }
            else
            {
                MenuItemFreeData.Enabled = false;
                MenuItemFreeData.ToolTipText = Resource.noFreeData;
            }
        }

        /// <summary>
        /// Moves the selection to the parent of the current row and expands it there. Cycle rows
        /// have no parent, so the handler returns without change. The backward scan relies on a
        /// smaller `DataType` value meaning a higher level, as the inline comment states. For
        /// example, with rows Cycle, Step, Data, Data and the current row at index 3, a
        /// non-expandable row 2 is passed over and row 1 (Step) becomes the target.
        /// </summary>
        private void OnMenuItemCollapseUp_Click(object sender, EventArgs e)
        {
            if (dataGridView1.CurrentRowIndex < 0)
            {
                return;
            }
            if(dataGridView1.CurrentRowIndex >= _btsData.TreeGridRows.Count)
            {
                return;
            }

            DataType dtType = _btsData.TreeGridRows[dataGridView1.CurrentRowIndex].Type;
            if(dtType == DataType.Cycle)
            {
                return;
            }
            // `bLastRow` is true when the current row is the grid's final row or the last of a run
            // of its own type. It decides whether an expandable Data row above can serve as the
            // target.
            bool bLastRow = false;
            if(_btsData.TreeGridRows.Count > dataGridView1.CurrentRowIndex)
            {
                if(_btsData.TreeGridRows.Count == dataGridView1.CurrentRowIndex + 1)//当前选择行是最后1行
                {
                    bLastRow = true;
                }
                else if(_btsData.TreeGridRows.Count > dataGridView1.CurrentRowIndex + 1 && _btsData.TreeGridRows[dataGridView1.CurrentRowIndex + 1].Type != dtType)//当前选择行的同类型的最后1行
                {
                    bLastRow = true;
                }
            }
            for(int row = dataGridView1.CurrentRowIndex - 1; row >= 0; row--)
            {
                if(_btsData.TreeGridRows[row].Type < dtType)//当前行的类型小于要找的类型(如当前是DcirData,则返回上级类型Step,Cycle; 如当前是Step,则返回Cycle)
                {
                    OnExpanded(row);
                    SetCurrRow(row);
                    break;
                }
                else if(_btsData.TreeGridRows[row].IsEnableExpand)//可展开
                {
                    if(!bLastRow && _btsData.TreeGridRows[row].Type == DataType.Data)
                    {
                        OnExpanded(row);
                        SetCurrRow(row);
                        break;
                    }
                    // An expandable row whose type differs from the row above marks the start of a
                    // run, so that neighbouring row is taken as the parent.
                    if(row > 0 && _btsData.TreeGridRows[row].Type != _btsData.TreeGridRows[row - 1].Type)//上面有相邻的非同类型的
                    {
                        OnExpanded(row - 1);
                        SetCurrRow(row - 1);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Expand/Fold range
        /// </summary>
        private void OnMenuItemExpendRange(object sender, EventArgs e)
        {
            // Fills the dialog from the current expand parameters, step, cycle count, cycle
            // ranges, units and channel current range. On OK it rebuilds `TreeGridRows` from a
            // snapshot of the old rows. Exceptions are logged and not rethrown, so the grid keeps
            // whatever state the failing step left.
            try
            {
                ExpendRange expendRangeDialog = new ExpendRange();
                expendRangeDialog.ExpandParamm = _expandParam;
                expendRangeDialog.Step = _btsData.GetStep();
                expendRangeDialog.CycleCount = _btsData.AllCycleList.Count;
                if (panelCycleRange.ListRange.Count > 0)
                {
                    expendRangeDialog.ListCycleRange.AddRange(panelCycleRange.ListRange);
                }
                else
                {
                    // With no explicit ranges, the panel's Min..Max window is passed as a single
                    // Point, with X as the first cycle and Y as the last.
                    expendRangeDialog.ListCycleRange.Add(new Point((int)panelCycleRange.Min, (int)panelCycleRange.Max));
                }
                expendRangeDialog.SysUnit = _sysConfig.SysUnit;
                Channel chl = _btsData.GetChl();
                if (chl != null)
                {
                    expendRangeDialog.CurrRange = chl.ChgParalRange;
                }
                if (expendRangeDialog.ShowDialog() == DialogResult.OK)
                {
                    _expandParam = expendRangeDialog.GetExpandParam();

                    // Selection status is switched off around the rebuild and switched back on
                    // only after `ResetRowCount` matches the grid to the new row count.
                    UpdateSelectStatus(false);
                    // The rows are copied before `Clear` because the expand/fold methods read the
                    // old list while they refill `TreeGridRows`. Without the copy they would see
                    // an empty list.
                    List<TreeGridRow> oldRowList = new List<TreeGridRow>();
                    oldRowList.AddRange(_btsData.TreeGridRows);
                    _btsData.TreeGridRows.Clear();
                    if (expendRangeDialog.IsExpand)
                    {
                        if (_expandParam.ActionTypee == ExpandParam.ActionType.Cycle)
                        {
                            _btsData.OnExpandCycleRange(oldRowList, _expandParam);
                        }
                        else
                        {
                            _btsData.OnExpandStepRange(oldRowList, _expandParam);
                        }
                    }
                    else
                    {
                        if (_expandParam.ActionTypee == ExpandParam.ActionType.Cycle)
                        {
                            _btsData.OnFoldCycleRange(oldRowList, _expandParam);
                        }
                        else
                        {
                            _btsData.OnFoldStepRange(oldRowList, _expandParam);
                        }
                    }
                    ResetRowCount(_btsData.TreeGridRows.Count);

                    UpdateSelectStatus(true);
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        private void OnMenuItemSystemSet_Click(object sender, EventArgs e)
        {
            // The old settings are recorded before `ConfigWnd` can change `_sysConfig`, so that
            // `OnConfigChanged` receivers can compare old with new. The event is raised only on OK
            // and only when it has subscribers.
            EventConfigArgs eventConfigArgs = new EventConfigArgs();
            eventConfigArgs.OldCycleMode = _sysConfig.SysDA.CycleMode;
            eventConfigArgs.IsSimAdDC = _sysConfig.SysDA.IsSimAsDC;
            // Each cycle-mode entry is written into the args' own dictionary under the same key.
            foreach(KeyValuePair<string, SysCycleMode> pair in _sysConfig.SysDA.DicCycleMode)
            {
                eventConfigArgs.DicOldCycleMode[pair.Key] = pair.Value;
            }
            eventConfigArgs.OldDisplayCycleCount = _sysConfig.SysDA.DisplayCycleCount;
            eventConfigArgs.EnableCapAccumulation = _sysConfig.SysDA.EnableCapAccumulation;
            ConfigWnd configWnd = new ConfigWnd(_sysConfig, _btsData.GetChl(), _btsData.File);
            if (configWnd.ShowDialog() == DialogResult.OK)
            {
                if (OnConfigChanged != null)
                {
                    OnConfigChanged(this, eventConfigArgs);
                }
            }
        }

        /// <summary>
        /// Prepares and shows the cycle statistics window. The handler returns before anything is
        /// shown when there is no current step. When `Nda` is present, its battery mass is
        /// converted to the base unit and overwrites the step's mass string before that string is
        /// handed to the window.
        /// </summary>
        private void OnMenuItemCycleStatistics_Click(object sender, EventArgs e)
        {
            CycleStatisticsWnd cycleStatisticsWnd = new CycleStatisticsWnd();
            cycleStatisticsWnd.SysConfig = _sysConfig;
            cycleStatisticsWnd.NdaxConfig = _btsData.GetNdaxConfig();
            SysCycleMode currCycleMode;
            bool bSimAsDC;

            Step currStep = _btsData.GetStep();
            if (currStep == null)
            {
                return;
            }
            if (_btsData.Nda != null)
            {
                currStep.BatteryMass = SystemUnit.ToBaseValue((double)_btsData.Nda.BatteryMass, UnitIndex.MASS).ToString();
            }
            cycleStatisticsWnd.BatteryMass = currStep.BatteryMass;
            cycleStatisticsWnd.RateType = currStep.RateTypee;
            // `paral` stays 0 when there is no channel. It is passed to the capacity display
            // conversions below.
            float paral = 0.0f;
            Channel chl = _btsData.GetChl();
            if(chl != null)
            {
                paral = chl.ChgParalRange;
            }
            if(Step.IsSpecificCap(currStep.RateTypee))
            {
                if (!string.IsNullOrWhiteSpace(currStep.SpecificCap))
                {
                    // Specific-capacity rate types up to `SpecificCurrBasedMax` are converted from
                    // a SPEC_CURR base value into a display capacity string. Other specific types
                    // pass the stored string through unchanged.
                    if(currStep.RateTypee <= Step.RateType.SpecificCurrBasedMax)
                    {
                        cycleStatisticsWnd.CapMult = _sysConfig.SysUnit.ToDisplayValueStr(SystemUnit.ToBaseValue(currStep.SpecificCap, UnitIndex.SPEC_CURR), Unit.type.CAP, paral, true, 0);
                    }
                    else
                    {
                        cycleStatisticsWnd.CapMult = currStep.SpecificCap;
                    }
                }
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(currStep.MultCap))
                {
                    cycleStatisticsWnd.CapMult = _sysConfig.SysUnit.ToDisplayCapStr(currStep.MultCap, paral, true);
                }
            }
            
            // The cycle mode and the simulate-as-DC flag are captured before the dialog so that,
            // after OK, a full reload happens only if either one changed.
            currCycleMode = _sysConfig.SysDA.GetCycleMode(_btsData.GetChl(), _btsData.GetNdaxConfig());
            bSimAsDC = _sysConfig.SysDA.IsSimAsDC;
            if (cycleStatisticsWnd.ShowDialog() == DialogResult.OK)
            {
                XmlNdaxConfig ndaxConfig = null;
                // A reset passes null to `SaveNdaxConfig` in place of the window's configuration.
                if(!cycleStatisticsWnd.IsReseted)
                {
                    ndaxConfig = cycleStatisticsWnd.GetNdaxConfig();
                }
                _btsData.SaveNdaxConfig(ndaxConfig);
                RefreshLanguage();
                dataGridView1.Invalidate();
                // The rate type is read again after saving and pushed to every curve display, so
                // axis units follow the new statistics settings.
                Step.RateType rateType = _btsData.GetRateType(_btsData.GetStep());
                foreach (CurveDisplay curveDisplay in _listCurveDisplay)
                {
                    curveDisplay.SetRateType(_sysConfig.SysUnit, rateType);
                }

                UpdataUnitConfig();
                SysCycleMode cycleMode = _sysConfig.SysDA.GetCycleMode(_btsData.GetChl(), _btsData.GetNdaxConfig());
                if (!currCycleMode.Equal(cycleMode) || bSimAsDC != _sysConfig.SysDA.IsSimAsDC)
                {
                    LoadData(true);
                }
            }
        }

        /// <summary>
        /// Applies changed settings, where `e` holds the values from before the dialog. Plateau and
        /// supplementary capacity flags are cleared on every step of every cycle, and the grid font
        /// and row height (font height + 3) are reapplied. Then exactly one branch runs: a full
        /// reload when the cycle mode or the simulate-as-DC flag changed, a recomputed cycle window
        /// when only the display count changed and no explicit ranges are set, or otherwise a
        /// lighter column and menu refresh.
        /// </summary>
        public void OnConfigInfoChanged(EventConfigArgs e)
        {
            foreach(CycleParam cycle in _btsData.AllCycleList)
            {
                foreach(StepParam step in cycle.ListStep)
                {
                    step.HavePlat = false;
                    step.HaveSupCap = false;
                }
            }
            dataGridView1.ColumnHeadersDefaultCellStyle.Font = _sysConfig.SysDA.DisplayFont;
            dataGridView1.DefaultCellStyle.Font = _sysConfig.SysDA.DisplayFont;
            dataGridView1.RowHeight = _sysConfig.SysDA.DisplayFont.Height + 3;

            UpdataUnitConfig();

            ResetColBackupColor();

            if ((!e.GetCycleMode(_btsData.GetChl()).Equal(_sysConfig.SysDA.GetCycleMode(_btsData.GetChl(), _btsData.GetNdaxConfig()))) || e.IsSimAdDC != _sysConfig.SysDA.IsSimAsDC)
            {
                LoadData(true);
            }
            else if (e.OldDisplayCycleCount != _sysConfig.SysDA.DisplayCycleCount && panelCycleRange.ListRange.Count == 0)
            {
                // The window always ends at the last cycle. `LoadData(false)` then reloads with
                // the new Min.
                panelCycleRange.Max = (uint)_btsData.AllCycleList.Count;
                int min = 1;
                // With a count of 0 all cycles from 1 are shown. Otherwise the window covers the
                // last N cycles: 100 cycles with a count of 20 gives Min 81 and Max 100. The
                // minimum is held at 1 when the count is larger.
                if (_sysConfig.SysDA.DisplayCycleCount != 0)
                {
                    min = _btsData.AllCycleList.Count - _sysConfig.SysDA.DisplayCycleCount + 1;
                    if (min <= 0)
                    {
                        min = 1;
                    }
                }

                panelCycleRange.Min = (uint)min;
                LoadData(false);
            }
            else
            {
                // Curves are redrawn only when the capacity accumulation setting was toggled.
                if (e.EnableCapAccumulation != _sysConfig.SysDA.EnableCapAccumulation)
                {
                    UpdateCurve();
                }
                UpdateColumnsVisible();
                InitMenuHead();
            }

            // Whichever branch ran, each auxiliary window that is open picks up the new units or
            // data.
            if(_dcirWnd != null)
            {
                _dcirWnd.ResetUnit();
            }

            if(_dcirPWnd != null)
            {
                _dcirPWnd.ResetUnit();
            }

            if(_logWnd != null)
            {
                _logWnd.RefreshShow();
            }
            if(_freeDataWnd != null)
            {
                _freeDataWnd.RefreshData(_btsData.File);
            }
        }

        /// <summary>
        /// Chooses the column list that matches `_currRowType` and returns the columns that are
        /// both visible and selected, in list order. Any other row type yields an empty list.
        /// </summary>
        private List<TreeGridColumn> GetSelectedCol()
        {
            List<TreeGridColumn> cols = null;
            List<TreeGridColumn> pickCols = new List<TreeGridColumn>();
            switch (_currRowType)
            {
                case DataType.Cycle:
                    cols = _cycleCols;
                    break;
                case DataType.Step:
                    cols = _stepCols;
                    break;
                case DataType.Data:
                    cols = _dataCols;
                    break;
                default:
                    return pickCols;
            }
            foreach (TreeGridColumn tableCol in cols)
            {
                if (tableCol.Visible && tableCol.IsSelected)
                {
                    pickCols.Add(tableCol);
                }
            }
            return pickCols;
        }

        /// <summary>
        /// Does nothing when no column is selected. Each parameter is stamped with its column's
        /// current grid `Index` before the parameters are passed on, so the copy sees the columns'
        /// present positions. The by-cycle and ignore-rest flags are passed through unchanged.
        /// </summary>
        private void OnMenuItemCopyCol(bool bByCycle, bool bIgnoreRest)
        {
            List<TreeGridColumn> selectCols = GetSelectedCol();
            if (selectCols.Count <= 0)
            {
                return;
            }
            foreach(TreeGridColumn col in selectCols)
            {
                col.Param.Index = col.Index;
            }

            IEnumerable<TreeGridColumnParam> query = selectCols.Select(table => table.Param);
            _btsData.CopySelectedCols(query.ToList(), _currRowType, bByCycle, bIgnoreRest);
        }

        /// <summary>
        /// Collects the visible column parameters for all three row levels, because a selection may
        /// mix cycle, step and data rows. Each parameter's `Index` is refreshed from its grid
        /// column before `CopySelectedRows` formats the selected rows.
        /// </summary>
        private void OnMenuItemCopyRow(bool bRest)
        {
            List<TreeGridColumnParam> cycleCols = new List<TreeGridColumnParam>();
            List<TreeGridColumnParam> stepCols = new List<TreeGridColumnParam>();
            List<TreeGridColumnParam> dataCols = new List<TreeGridColumnParam>();
            foreach (TreeGridColumn col in _cycleCols)
            {
                if (col.Visible)
                {
                    col.Param.Index = col.Index;
                    cycleCols.Add(col.Param);
                }
            }
            foreach (TreeGridColumn col in _stepCols)
            {
                if (col.Visible)
                {
                    col.Param.Index = col.Index;
                    stepCols.Add(col.Param);
                }
            }
            foreach (TreeGridColumn col in _dataCols)
            {
                if (col.Visible)
                {
                    col.Param.Index = col.Index;
                    dataCols.Add(col.Param);
                }
            }
            _btsData.CopySelectedRows(dataGridView1.SelectRows, bRest, cycleCols, stepCols, dataCols);
        }
    }
}
