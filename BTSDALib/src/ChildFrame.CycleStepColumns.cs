/*
 * Builds the checkable column-header context menus and the tree-grid columns for the three row
 * levels of this view (cycle, step and detail data), and keeps column visibility in step with the
 * display and hide lists held in _sysConfig.SysDA. InitMenuHead fills the menus and indexes each
 * item in a per-level dictionary. Item_CheckedChanged then edits the matching config list and
 * shows or hides the column found in _dicColCycle, _dicColStep or _dicColDetail. The column is
 * looked up by the same key the column builders use. InitColumns rebuilds the column lists,
 * UpdateColumnsVisible reapplies the config lists to existing columns, and the _isInitMenuHead
 * flag keeps handler work off while items are being checked during construction.
 */
using BTSGraph;
using Common;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Printing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using AxisType = Common.Nda.Curve.AxisType;
using DataType = Common.Nda.Curve.DataType;
using Nda = Common.Nda;

namespace BTSDALib
{
    public partial class ChildFrame : CurveForm
    {
        /// <summary>
        /// Plain pass-through over the backing flag; setting it has no side effect of its own.
        /// </summary>
        public bool IsExpandCycle
        {
            get { return _isExpandCycle; }
            set { _isExpandCycle = value; }
        }
        public bool IsExpandStep
        {
            get { return _isExpandStep; }
            set { _isExpandStep = value; }
        }
        public bool IsExpandData
        {
            get { return _isExpandData; }
            set { _isExpandData = value; }
        }
        /// <summary>
        /// Recreates the cycle, step and detail context menus from scratch on each call, clearing
        /// the menu-item dictionaries first, so it can be called again after a file or
        /// configuration change without leaving stale items behind.
        /// </summary>
        private void InitMenuHead()
        {
            try
            {
                // Set before any item is checked, because assigning item.Checked raises
                // CheckedChanged, and without this guard the handler would re-add entries to the
                // config lists while the menus are only being built.
                _isInitMenuHead = true;
                contextMenuStripDetail = new ContextMenuStrip();
                contextMenuStripStep = new ContextMenuStrip();
                contextMenuStripCycle = new ContextMenuStrip();

                // Layout is suspended while dozens of items may be added and resumed at the end
                // with ResumeLayout(false), so the menus lay out once rather than after each
                // addition.
                contextMenuStripDetail.SuspendLayout();
                contextMenuStripStep.SuspendLayout();
                contextMenuStripCycle.SuspendLayout();

                // The cycle dictionary is keyed by the axis value itself, while the step and
                // detail dictionaries use item.Key(), because those menus also hold aux-data, DBC,
                // SMBus, custom-variable and device-parameter items.
                _dicMenuHeadCycle.Clear();
                this.contextMenuStripCycle.Items.Clear();
                // The offered axes come from SystemDA.GetAllAxis over the configured full-list and
                // the complete cycle axis set; whether each starts checked comes separately from
                // ListCycleDisplay.
                List<AxisType> ListCycleAxis = SystemDA.GetAllAxis(_sysConfig.SysDA.ListAllCycleDisplay, Nda.Curve.AllCycleAxis);
                foreach (AxisType at in ListCycleAxis)
                {
                    MenuItem item = MenuItem.NewMenuItem(at);
                    item.CheckedChanged += Item_CheckedChanged;
                    if (_sysConfig.SysDA.ListCycleDisplay.Contains(at)) item.Checked = true;
                    _dicMenuHeadCycle[at] = item;
                    this.contextMenuStripCycle.Items.Add(item);
                }

                _dicMenuHeadStep.Clear();
                this.contextMenuStripStep.Items.Clear();
                List<AxisType> ListStepAxis = SystemDA.GetAllAxis(_sysConfig.SysDA.ListAllStepDisplay, Nda.Curve.AllStepAxis);
                foreach (AxisType at in ListStepAxis)
                {
                    // The two inter-step axes are offered only when an Ndc is loaded and at least
                    // one of NdcVersion or RealNdcVersion reaches Ndc_13; for example NdcVersion
                    // below 13 with RealNdcVersion 13 still shows them, while a null Ndc always
                    // skips them.
                    if (at == AxisType.At_Step_InterV 
                        || at == AxisType.At_Step_InterC)
                    {
                        if (_btsData.Ndc == null || (_btsData.Ndc.NdcVersion < NdcVersion.Ndc_13 
                            && _btsData.Ndc.RealNdcVersion < NdcVersion.Ndc_13))
                            continue;
                    }
                    MenuItem item = MenuItem.NewMenuItem(at);
                    item.CheckedChanged += Item_CheckedChanged;
                    if (_sysConfig.SysDA.ListStepDisplay.Contains(at)) item.Checked = true;
                    // Stored under Key() so Item_CheckedChanged can find the matching column in
                    // _dicColStep, which InitStepColumns fills with the same Key() values.
                    _dicMenuHeadStep[item.Key()] = item;
                    this.contextMenuStripStep.Items.Add(item);
                }

                _dicMenuHeadDetail.Clear();
                this.contextMenuStripDetail.Items.Clear();
                List<AxisType> ListDetailAxis = SystemDA.GetAllAxis(_sysConfig.SysDA.ListAllDetailDisplay, Nda.Curve.AllDetailAxis);
                foreach (AxisType at in ListDetailAxis)
                {
                    // A detail axis is listed only if a file is loaded and reports data of that
                    // type, so with no file the detail menu gets no axis items at all.
                    if (_btsData.File != null && _btsData.File.DetailExistsType(at))
                    {
                        MenuItem item = MenuItem.NewMenuItem(at);
                        item.CheckedChanged += Item_CheckedChanged;
                        if (_sysConfig.SysDA.ListDetailDisplay.Contains(at)) item.Checked = true;
                        _dicMenuHeadDetail[item.Key()] = item;
                        this.contextMenuStripDetail.Items.Add(item);
                    }
                }

                // Every aux, bus-signal, custom-variable and device-parameter entry below depends
                // on the loaded file; with a null file the step menu holds only plain axes and the
                // detail menu stays empty.
                if (_btsData.File != null)
                {
                    //Step-AuxData
                    List<AuxDataTypeItem> AllStepAuxType = AuxDataType.GetAllStepAuxDataType(_btsData.File);
                    List<AuxDataTypeItem> ListStepAuxData = SystemDA.GetAuxDataType(_sysConfig.SysDA.ListAllStepAuxData, AllStepAuxType);
                    foreach (AuxDataTypeItem adt in ListStepAuxData)
                    {
                        MenuItem item = MenuItem.NewMenuItem(adt);
                        item.CheckedChanged += Item_CheckedChanged;
                        // Aux items use the opposite sense from axes: they start checked unless
                        // listed in the hide list, so a channel never seen before appears visible
                        // by default.
                        if (!SystemDA.Contains(_sysConfig.SysDA.ListHideStepAuxData, adt))
                            item.Checked = true;
                        _dicMenuHeadStep[item.Key()] = item;
                        this.contextMenuStripStep.Items.Add(item);
                    }

                    //Detail-AuxData
                    List<AuxDataTypeItem> AllDetailAuxType = AuxDataType.GetAllAuxDataType(_btsData.File);
                    List<AuxDataTypeItem> ListDetailAuxData = SystemDA.GetAuxDataType(_sysConfig.SysDA.ListAllAuxData, AllDetailAuxType);
                    foreach (AuxDataTypeItem adt in ListDetailAuxData)
                    {
                        MenuItem item = MenuItem.NewMenuItem(adt);
                        item.CheckedChanged += Item_CheckedChanged;
                        if (!SystemDA.Contains(_sysConfig.SysDA.ListHideAuxData, adt))
                            item.Checked = true;
                        _dicMenuHeadDetail[item.Key()] = item;
                        this.contextMenuStripDetail.Items.Add(item);
                    }

                    //Detail-DBC
                    if (_btsData.Ndc != null && _btsData.Ndc.GetAuxDBCCount() > 0)
                    {
                        bool HasDbcRead = false;
                        bool HasSmbsRead = false;
                        if (Grouping.GetAllDbcReadCount(_btsData.Ndc.ListDbc) > 0)
                        {
                            HasDbcRead = true;
                        }
                        if (_btsData.Ndc.Smbus != null && _btsData.Ndc.Smbus.GetReadCount() > 0)
                        {
                            HasSmbsRead = true;
                        }
                        if (HasDbcRead)
                        {
                            List<Tuple<AxisType, string[], DBCSignal>> ListDbc = this.GetAllDbcColumn();
                            foreach (Tuple<AxisType, string[], DBCSignal> dbc in ListDbc)
                            {
                                // The name array in Item2 is what the hide lists store, so it
                                // identifies the signal; the aux id is cast to int for the menu
                                // item.
                                MenuItem item = MenuItem.NewMenuItem(dbc.Item1, (int)dbc.Item3.AuxID, dbc.Item2);
                                item.CheckedChanged += Item_CheckedChanged;
                                if (!SystemDA.Contains(_sysConfig.SysDA.ListHideDbcSignal, dbc.Item2))
                                    item.Checked = true;
                                _dicMenuHeadDetail[item.Key()] = item;
                                this.contextMenuStripDetail.Items.Add(item);
                            }
                        }
                        if (HasSmbsRead)
                        {
                            List<Tuple<AxisType, string[], BitRegister>> ListBr = this.GetAllSmbusColumn();
                            foreach (Tuple<AxisType, string[], BitRegister> br in ListBr)
                            {
                                MenuItem item = MenuItem.NewMenuItem(br.Item1, (int)br.Item3.AuxID, br.Item2);
                                item.CheckedChanged += Item_CheckedChanged;
                                if (!SystemDA.Contains(_sysConfig.SysDA.ListHideSmbusData, br.Item2))
                                    item.Checked = true;
                                _dicMenuHeadDetail[item.Key()] = item;
                                this.contextMenuStripDetail.Items.Add(item);
                            }
                        }
                        // Custom-variable items need a non-null group holder with at least one
                        // group and a non-empty column list.
                        if(_btsData.Ndc.CusVarGroup!=null && _btsData.Ndc.CusVarGroup.ListCusGroup.Count > 0)
                        {
                            List<Tuple<AxisType, string[], CustomVar>> ListCusVar = this.GetAllCustomVarColumn();
                            if(ListCusVar.Count>0)
                            {
                                foreach (Tuple<AxisType, string[], CustomVar> cv in ListCusVar)
                                {
                                    MenuItem item = MenuItem.NewMenuItem(cv.Item1, (int)cv.Item3.AuxID, cv.Item2);
                                    item.CheckedChanged += Item_CheckedChanged;
                                    if (!SystemDA.Contains(_sysConfig.SysDA.ListHideCustomVarData, cv.Item2))
                                        item.Checked = true;
                                    _dicMenuHeadDetail[item.Key()] = item;
                                    this.contextMenuStripDetail.Items.Add(item);
                                }
                            }
                        }
                    }
                    
                    // 设备参数
                    List<Tuple<AxisType, string[], DfParam>> ListCusVar9 = this.GetAllDfParam9Column();
                    // Device-parameter items are added whenever a file is loaded, outside the DBC
                    // test above, and also carry the parameter's type name into the menu item.
                    foreach (Tuple<AxisType, string[], DfParam> cv in ListCusVar9)
                    {
                        MenuItem item = MenuItem.NewMenuItemDfParam(cv.Item1, (int)cv.Item3.AuxID, cv.Item2, cv.Item3.TypeName);
                        item.CheckedChanged += Item_CheckedChanged;
                        if (!SystemDA.Contains(_sysConfig.SysDA.ListHideDfParam9, cv.Item2))
                            item.Checked = true;
                        _dicMenuHeadDetail[item.Key()] = item;
                        this.contextMenuStripDetail.Items.Add(item);
                    }
                }


                // ResumeLayout(false) resumes layout logic without forcing an immediate layout
                // pass.
                contextMenuStripDetail.ResumeLayout(false);
                contextMenuStripStep.ResumeLayout(false);
                contextMenuStripCycle.ResumeLayout(false);
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so the menus can be left partly filled; the
                // caller is not told.
                LogFile.LogErr(string.Format("ChildFrame.InitMenuHead {0}", ex.ToString()));
            }
            finally
            {
                // Cleared in finally so a failed build does not leave the handler permanently
                // disabled.
                _isInitMenuHead = false;
            }
        }

        /// <summary>
        /// Chooses the branch from _currRowType, the level of the rows currently shown, not from
        /// which menu raised the event. Checking an item takes it off a hide list or onto a display
        /// list and shows its column; unchecking does the reverse. The grid is repainted in either
        /// case.
        /// </summary>
        private void Item_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Ignores the CheckedChanged events raised while InitMenuHead sets initial check
                // states.
                if (_isInitMenuHead) return;
                if (!(sender is MenuItem)) return;
                MenuItem menu = (MenuItem)sender;
                if (_currRowType == DataType.Cycle)
                {
                    if (menu.Checked)
                    {
                        // Undefined is never recorded and duplicates are avoided on add; the
                        // removal below needs no guard because List.Remove simply returns false
                        // when the axis is absent.
                        if (menu.T != AxisType.Undefined && !_sysConfig.SysDA.ListCycleDisplay.Contains(menu.T))
                            _sysConfig.SysDA.ListCycleDisplay.Add(menu.T);
                        // The column lookup is guarded because the menu can offer axes for which
                        // no column was built.
                        if (_dicColCycle.ContainsKey(menu.T))
                            _dicColCycle[menu.T].Visible = true;
                    }
                    else
                    {
                        _sysConfig.SysDA.ListCycleDisplay.Remove(menu.T);
                        if (_dicColCycle.ContainsKey(menu.T))
                            _dicColCycle[menu.T].Visible = false;
                    }
                }
                else if (_currRowType == DataType.Step)
                {
                    if (menu.Checked)
                    {
                        // Step aux-data items are tracked through the hide list, not the display
                        // list, so checking one means removing its hidden entries.
                        if (menu.T == AxisType.At_Head_StepAuxData)
                        {
                            if (SystemDA.Contains(_sysConfig.SysDA.ListHideStepAuxData
                               , new AuxDataTypeItem(menu.AuxDataType, menu.AuxKey, menu.MapAuxID)))
                            {
                                // An item with AuxType 0 clears every hidden entry of the same aux
                                // data type, for example unhiding all channels of that type at
                                // once; any other AuxType clears only entries matching both type
                                // and key.
                                if (menu.AuxType == 0)
                                {
                                    // ToList copies the matches first, so entries can be removed
                                    // from the list being filtered without breaking the
                                    // enumeration.
                                    foreach (AuxDataTypeItem adt in _sysConfig.SysDA.ListHideStepAuxData
                                    .Where(m => m.AuxDataTypee == menu.AuxDataType).ToList())
                                    {
                                        _sysConfig.SysDA.ListHideStepAuxData.Remove(adt);
                                    }
                                }
                                else
                                {
                                    foreach (AuxDataTypeItem adt in _sysConfig.SysDA.ListHideStepAuxData
                                    .Where(m => m.AuxDataTypee == menu.AuxDataType && m.AuxKey == menu.AuxKey).ToList())
                                    {
                                        _sysConfig.SysDA.ListHideStepAuxData.Remove(adt);
                                    }
                                }
                            }
                        }
                        else if (menu.T != AxisType.Undefined && !_sysConfig.SysDA.ListStepDisplay.Contains(menu.T))
                            _sysConfig.SysDA.ListStepDisplay.Add(menu.T);

                        // Matched by Key() so each aux column is toggled individually even though
                        // they share one header axis.
                        if (_dicColStep.ContainsKey(menu.Key()))
                            _dicColStep[menu.Key()].Visible = true;
                    }
                    else
                    {
                        if (menu.T == AxisType.At_Head_StepAuxData)
                        {
                            // Unchecking appends a new entry without checking for an equal one;
                            // the check path removes every matching entry, so repeats are cleared
                            // together.
                            _sysConfig.SysDA.ListHideStepAuxData.Add(new AuxDataTypeItem(menu.AuxDataType, menu.AuxKey, menu.MapAuxID));
                        }
                        else if (menu.T != AxisType.Undefined)
                            _sysConfig.SysDA.ListStepDisplay.Remove(menu.T);

                        if (_dicColStep.ContainsKey(menu.Key()))
                            _dicColStep[menu.Key()].Visible = false;
                    }
                }
                else if (_currRowType == DataType.Data)
                {
                    if (menu.Checked)
                    {
                        if (menu.T == AxisType.At_Head_DetailAuxData)
                        {
                            // Device-parameter aux items match hidden entries by NdfAuxKey only,
                            // so checking removes every hidden entry with that key whatever its
                            // unit index; unchecking stores key and unit index together.
                            if (menu.AuxDataType == AuxDataType.TypeNdfParam)
                            {
                                foreach (AuxDataTypeItem adt in _sysConfig.SysDA.ListHideAuxData
                                .Where(m => m.NdfAuxKey == menu.NdfAuxKey).ToList())
                                {
                                    _sysConfig.SysDA.ListHideAuxData.Remove(adt);
                                }
                            }
                            else if (SystemDA.Contains(_sysConfig.SysDA.ListHideAuxData
                                , new AuxDataTypeItem(menu.AuxDataType, menu.AuxKey, menu.MapAuxID)))
                            {
                                if (menu.AuxType == 0)
                                {
                                    foreach (AuxDataTypeItem adt in _sysConfig.SysDA.ListHideAuxData
                                    .Where(m => m.AuxDataTypee == menu.AuxDataType).ToList())
                                    {
                                        _sysConfig.SysDA.ListHideAuxData.Remove(adt);
                                    }
                                }
                                else
                                {
                                    foreach (AuxDataTypeItem adt in _sysConfig.SysDA.ListHideAuxData
                                    .Where(m => m.AuxDataTypee == menu.AuxDataType && m.AuxKey == menu.AuxKey).ToList())
                                    {
                                        _sysConfig.SysDA.ListHideAuxData.Remove(adt);
                                    }
                                }
                            }
                        }
                        else if (menu.T >= AxisType.Dbc_Column_Min && menu.T <= AxisType.Dbc_Column_Max)
                        {
                            // Hidden signals are stored as name arrays and compared with
                            // SystemDA.IsEqual, so every array equal to this item's names is
                            // removed, not just the first.
                            if (SystemDA.Contains(_sysConfig.SysDA.ListHideDbcSignal, menu.ListDataName.ToArray()))
                            {
                                foreach (string[] dns in _sysConfig.SysDA.ListHideDbcSignal
                                    .Where(m => SystemDA.IsEqual(m, menu.ListDataName.ToArray())).ToList())
                                {
                                    _sysConfig.SysDA.ListHideDbcSignal.Remove(dns);
                                }
                            }
                        }
                        else if (menu.T >= AxisType.Smbus_Column_Min && menu.T <= AxisType.Smbus_Column_Max)
                        {
                            // Same removal as for DBC signals, against the SMBus hide list.
                            if (SystemDA.Contains(_sysConfig.SysDA.ListHideSmbusData, menu.ListDataName.ToArray()))
                            {
                                foreach (string[] dns in _sysConfig.SysDA.ListHideSmbusData
                                    .Where(m => SystemDA.IsEqual(m, menu.ListDataName.ToArray())).ToList())
                                {
                                    _sysConfig.SysDA.ListHideSmbusData.Remove(dns);
                                }
                            }
                        }
                        else if (menu.T >= AxisType.CustomVar_Column_Min && menu.T <= AxisType.CustomVar_Column_Max)
                        {
                            // Same removal as for DBC signals, against the custom-variable hide
                            // list.
                            if (SystemDA.Contains(_sysConfig.SysDA.ListHideCustomVarData, menu.ListDataName.ToArray()))
                            {
                                foreach (string[] dns in _sysConfig.SysDA.ListHideCustomVarData
                                    .Where(m => SystemDA.IsEqual(m, menu.ListDataName.ToArray())).ToList())
                                {
                                    _sysConfig.SysDA.ListHideCustomVarData.Remove(dns);
                                }
                            }
                        }
                         //DfParam9
                        else if (menu.T >= AxisType.DfParam9_Column_Min && menu.T <= AxisType.DfParam9_Column_Max)
                        {
                            // Same removal as for DBC signals, against the device-parameter hide
                            // list.
                            if (SystemDA.Contains(_sysConfig.SysDA.ListHideDfParam9, menu.ListDataName.ToArray()))
                            {
                                foreach (string[] dns in _sysConfig.SysDA.ListHideDfParam9
                                    .Where(m => SystemDA.IsEqual(m, menu.ListDataName.ToArray())).ToList())
                                {
                                    _sysConfig.SysDA.ListHideDfParam9.Remove(dns);
                                }
                            }
                        }
                        else if (menu.T != AxisType.Undefined && !_sysConfig.SysDA.ListDetailDisplay.Contains(menu.T))
                            _sysConfig.SysDA.ListDetailDisplay.Add(menu.T);

                        if (_dicColDetail.ContainsKey(menu.Key()))
                            _dicColDetail[menu.Key()].Visible = true;
                    }
                    else
                    {
                        if (menu.T == AxisType.At_Head_DetailAuxData)
                        {
                            if (menu.AuxDataType == AuxDataType.TypeNdfParam)
                            {
                                // Device-parameter entries are built from NdfAuxKey and
                                // NdfAuxUnitIndex rather than type, key and map id, matching the
                                // key-only removal used when rechecking.
                                _sysConfig.SysDA.ListHideAuxData.Add(
                                    new AuxDataTypeItem(menu.NdfAuxKey, menu.NdfAuxUnitIndex));
                            }
                            else
                            {
                                _sysConfig.SysDA.ListHideAuxData.Add(
                                    new AuxDataTypeItem(menu.AuxDataType, menu.AuxKey, menu.MapAuxID));
                            }
                        }
                        else if (menu.T >= AxisType.Dbc_Column_Min && menu.T <= AxisType.Dbc_Column_Max)
                        {
                            // Stores a fresh array copy of the item's names, which the check path
                            // later matches by content.
                            _sysConfig.SysDA.ListHideDbcSignal.Add(menu.ListDataName.ToArray());
                        }
                        else if (menu.T >= AxisType.Smbus_Column_Min && menu.T <= AxisType.Smbus_Column_Max)
                        {
                            _sysConfig.SysDA.ListHideSmbusData.Add(menu.ListDataName.ToArray());
                        }
                        else if (menu.T >= AxisType.CustomVar_Column_Min && menu.T <= AxisType.CustomVar_Column_Max)
                        {
                            _sysConfig.SysDA.ListHideCustomVarData.Add(menu.ListDataName.ToArray());
                        }
                        //DfParam9
                        else if (menu.T >= AxisType.DfParam9_Column_Min && menu.T <= AxisType.DfParam9_Column_Max)
                        {
                            _sysConfig.SysDA.ListHideDfParam9.Add(menu.ListDataName.ToArray());
                        }
                        else if (menu.T != AxisType.Undefined)
                            _sysConfig.SysDA.ListDetailDisplay.Remove(menu.T);

                        // Hidden through the same Key() lookup as the show path, so an item
                        // without a built column changes only the config lists.
                        if (_dicColDetail.ContainsKey(menu.Key()))
                            _dicColDetail[menu.Key()].Visible = false;
                    }
                }
                // Invalidate forces a repaint so the grid reflects the changed column visibility.
                dataGridView1.Invalidate();
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("ChildFrame.Item_CheckedChanged {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Rebuilds columns, then rows, then sets _currRowType to Undefined before selecting row 0,
        /// so the stored row type matches no level when that selection is handled, and finally
        /// scrolls the grid to the top.
        /// </summary>
        private void UpdateTreeGridView()
        {
            InitColumns();
            InitRows();
            _currRowType = DataType.Undefined;
            OnSelectRowChange(0);
            dataGridView1.SeekToTop();
        }

        /// <summary>
        /// Reapplies the current config lists to the already-built columns of all three levels
        /// without rebuilding them, which suits a configuration change made elsewhere.
        /// </summary>
        public void UpdateColumnsVisible()
        {
            foreach (TreeGridColumn col in _cycleCols)
            {
                // The fill column (Undefined) and the index column are skipped, so their
                // visibility is never changed here.
                if (col.Value == AxisType.Undefined) continue;
                if (col.Value == AxisType.At_Head_Index) continue;
                if (_sysConfig.SysDA.ListCycleDisplay.Contains(col.Value))
                    col.Visible = true;
                else
                    col.Visible = false;
            }
            foreach (TreeGridColumn col in _stepCols)
            {
                if (col.Value == AxisType.Undefined) continue;
                if (col.Value == AxisType.At_Head_Index) continue;
                if (_sysConfig.SysDA.ListStepDisplay.Contains(col.Value))
                    col.Visible = true;
                else
                    col.Visible = false;
            }
            foreach (TreeGridColumn col in _dataCols)
            {
                if (col.Value == AxisType.Undefined) continue;
                if (col.Value == AxisType.At_Head_Index) continue;
                if (col.Value == AxisType.At_Head_DetailAuxData)
                {
                    // The hide-list probe is built from type and key only, with no map id, unlike
                    // the entries Item_CheckedChanged adds.
                    AuxDataTypeItem item = new AuxDataTypeItem(col.AuxDataType, col.AuxKey);
                    if (SystemDA.Contains(_sysConfig.SysDA.ListHideAuxData, item))
                        col.Visible = false;
                    else
                        col.Visible = true;
                }
                else if (col.Value > AxisType.Dbc_Column_Min && col.Value < AxisType.Dbc_Column_Max)
                {
                    if (SystemDA.Contains(_sysConfig.SysDA.ListHideDbcSignal, col.ListDataName.ToArray()))
                        col.Visible = false;
                    else
                        col.Visible = true;
                }
                else if (col.Value > AxisType.Smbus_Column_Min && col.Value <= AxisType.Smbus_Column_Max)
                {
                    if (SystemDA.Contains(_sysConfig.SysDA.ListHideSmbusData, col.ListDataName.ToArray()))
                        col.Visible = false;
                    else
                        col.Visible = true;
                }
                else if (col.Value > AxisType.CustomVar_Column_Min && col.Value <= AxisType.CustomVar_Column_Max)
                {
                    if (SystemDA.Contains(_sysConfig.SysDA.ListHideCustomVarData, col.ListDataName.ToArray()))
                        col.Visible = false;
                    else
                        col.Visible = true;
                }
                // DfParam9
                else if (col.Value > AxisType.DfParam9_Column_Min && col.Value < AxisType.DfParam9_Column_Max)
                {
                    if (SystemDA.Contains(_sysConfig.SysDA.ListHideDfParam9, col.ListDataName.ToArray()))
                        col.Visible = false;
                    else
                        col.Visible = true;
                }
                else if (_sysConfig.SysDA.ListDetailDisplay.Contains(col.Value))
                    col.Visible = true;
                else
                    col.Visible = false;
            }
        }

        /// <summary>
        /// Clears every grid column and drops the remembered double-clicked row, which may refer to
        /// rows of the old layout, then rebuilds the cycle, step and data column lists in that
        /// order.
        /// </summary>
        private void InitColumns()
        {
            this.dataGridView1.Columns.Clear();
            this._currDoubleClickRow = null;
            this.InitCycleColumns();
            this.InitStepColumns();
            this.InitDataColumns();
        }

        /// <summary>
        /// The cycle list always starts with the index column and ends with the fill column, with
        /// one column per offered axis in between; for three axes the names run TreeGridColumn0 for
        /// the index, TreeGridColumn1 to TreeGridColumn3, then TreeGridColumnFill.
        /// </summary>
        private void InitCycleColumns()
        {
            _cycleCols.Clear();
            _dicColCycle.Clear();
            int i = 0;
            // The index column goes into the list but not into _dicColCycle, so menu toggles can
            // never hide it.
            _cycleCols.Add(TreeGridColumn.NewColumn(_btsData, string.Format("TreeGridColumn{0}", i++), AxisType.At_Head_Index, DataType.Cycle));
            List<AxisType> ListAxis = SystemDA.GetAllAxis(_sysConfig.SysDA.ListAllCycleDisplay, Nda.Curve.AllCycleAxis);
            foreach (AxisType at in ListAxis)
            {
                TreeGridColumn col = TreeGridColumn.NewColumn(_btsData, string.Format("TreeGridColumn{0}", i++), at, DataType.Cycle);
                // Columns for axes outside ListCycleDisplay are still created, only hidden, so
                // checking the item later can show them without a rebuild.
                if (!_sysConfig.SysDA.ListCycleDisplay.Contains(at)) col.Visible = false;
                _cycleCols.Add(col);
                _dicColCycle[col.Value] = col;
            }
            TreeGridColumn col_fill = TreeGridColumn.NewColumn(_btsData, string.Format("TreeGridColumnFill"), AxisType.Undefined, DataType.Cycle);
            // The fill column absorbs leftover width, and its minimum of 17 pixels keeps it from
            // collapsing entirely.
            col_fill.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            col_fill.MinimumWidth = 17;
            _cycleCols.Add(col_fill);
            // The fill column is stored under Undefined; Item_CheckedChanged never acts on that
            // value because menu items for Undefined are not built here.
            _dicColCycle[AxisType.Undefined] = col_fill;
            foreach (TreeGridColumn col in _cycleCols)
            {
                // Titles are set after all columns exist, using the configured units and the
                // grid's header font.
                col.RefreshTitle(_sysConfig.SysUnit, dataGridView1.ColumnHeadersDefaultCellStyle.Font);
            }
        }
        /// <summary>
        /// Builds the step column list like the cycle list, adding one column per step aux-data
        /// channel before the fill column, all keyed by Key() to match the step menu items.
        /// </summary>
        private void InitStepColumns()
        {
            _stepCols.Clear();
            _dicColStep.Clear();
            int i = 0;
            _stepCols.Add(TreeGridColumn.NewColumn(_btsData, string.Format("TreeGridColumn{0}", i++), AxisType.At_Head_Index, DataType.Step));
            List<AxisType> ListAxis = SystemDA.GetAllAxis(_sysConfig.SysDA.ListAllStepDisplay, Nda.Curve.AllStepAxis);
            foreach (AxisType at in ListAxis)
            {
                TreeGridColumn col = TreeGridColumn.NewColumn(_btsData, string.Format("TreeGridColumn{0}", i++), at, DataType.Step);
                // An axis outside ListStepDisplay is added hidden without the version test; the
                // Ndc_13 test below only drops the two inter-step columns when they would be
                // shown.
                if (!_sysConfig.SysDA.ListStepDisplay.Contains(at))
                {
                    col.Visible = false;
                }
                else if (at == AxisType.At_Step_InterV
                        || at == AxisType.At_Step_InterC)
                {
                    // A skipped column has already consumed its counter value, so names can have
                    // gaps; skipping at index 5 makes the next column TreeGridColumn6.
                    if (_btsData.Ndc == null || (_btsData.Ndc.NdcVersion < NdcVersion.Ndc_13
                        && _btsData.Ndc.RealNdcVersion < NdcVersion.Ndc_13))
                        continue;
                }
                _stepCols.Add(col);
                _dicColStep[col.Key()] = col;
            }
            if (_btsData.File != null)
            {
                List<AuxDataTypeItem> AllDetailAuxType = AuxDataType.GetAllStepAuxDataType(_btsData.File);
                List<AuxDataTypeItem> ListDetailAuxData = SystemDA.GetAuxDataType(_sysConfig.SysDA.ListAllStepAuxData, AllDetailAuxType);
                foreach (AuxDataTypeItem adt in ListDetailAuxData)
                {
                    // Each aux channel becomes a column on the shared step aux header axis,
                    // carrying its key, data type and map id so Key() tells the channels apart.
                    TreeGridColumn col = TreeGridColumn.NewColumn(_btsData, string.Format("TreeGridColumn{0}", i++), AxisType.At_Head_StepAuxData, DataType.Step, adt.AuxKey, adt.AuxDataTypee, adt.MapAuxID);
                    // Aux columns are hidden only when their entry is in ListHideStepAuxData, the
                    // same default-visible rule the menu uses.
                    if (SystemDA.Contains(_sysConfig.SysDA.ListHideStepAuxData, adt)) col.Visible = false;
                    _stepCols.Add(col);
                    _dicColStep[col.Key()] = col;
                }
            }
            TreeGridColumn col_fill = TreeGridColumn.NewColumn(_btsData, string.Format("TreeGridColumnFill"), AxisType.Undefined, DataType.Step);
            col_fill.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            col_fill.MinimumWidth = 17;
            _stepCols.Add(col_fill);
            // Unlike the cycle list, the fill column is indexed by Key(), consistent with the rest
            // of _dicColStep.
            _dicColStep[col_fill.Key()] = col_fill;
            foreach (TreeGridColumn col in _stepCols)
            {
                // Titles are refreshed last, once the list is complete, with the configured units
                // and the header font.
                col.RefreshTitle(_sysConfig.SysUnit, dataGridView1.ColumnHeadersDefaultCellStyle.Font);
            }
        }
    }
}
