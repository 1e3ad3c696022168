using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Common;
using Common.Ndc;
using AxisType = Common.Nda.Curve.AxisType;
using DataType = Common.Nda.Curve.DataType;

namespace BTSDALib
{
    public partial class ChildFrame : CurveForm
    {
        #region 记录层列

        /// <summary>
        /// The record-level columns, built like the step columns: the index column, the record
        /// values the file holds, its aux channels, then its DBC signals, SMBus values, custom
        /// variables and device parameters, and the fill column. Each kind is hidden the way its
        /// head menu (InitMenuHead) is unchecked.
        /// </summary>
        private void InitDataColumns()
        {
            _dataCols.Clear();
            _dicColDetail.Clear();
            int i = 0;
            _dataCols.Add(TreeGridColumn.NewColumn(_btsData, string.Format("TreeGridColumn{0}", i++), AxisType.At_Head_Index, DataType.Data));
            List<AxisType> ListAxis = SystemDA.GetAllAxis(_sysConfig.SysDA.ListAllDetailDisplay, Common.Nda.Curve.AllDetailAxis);
            foreach (AxisType at in ListAxis)
            {
                // Only the values the file has data of get a column, as only they get a menu item.
                if (_btsData.File == null || !_btsData.File.DetailExistsType(at))
                {
                    continue;
                }
                TreeGridColumn col = TreeGridColumn.NewColumn(_btsData, string.Format("TreeGridColumn{0}", i++), at, DataType.Data);
                if (!_sysConfig.SysDA.ListDetailDisplay.Contains(at))
                {
                    col.Visible = false;
                }
                AddDataColumn(col);
            }
            if (_btsData.File != null)
            {
                List<AuxDataTypeItem> AllDetailAuxType = AuxDataType.GetAllAuxDataType(_btsData.File);
                List<AuxDataTypeItem> ListDetailAuxData = SystemDA.GetAuxDataType(_sysConfig.SysDA.ListAllAuxData, AllDetailAuxType);
                foreach (AuxDataTypeItem adt in ListDetailAuxData)
                {
                    TreeGridColumn col;
                    if (adt.AuxDataTypee == AuxDataType.TypeNdfParam)
                    {
                        col = TreeGridColumn.NewNdfAuxCol(string.Format("TreeGridColumn{0}", i++), adt);
                    }
                    else
                    {
                        col = TreeGridColumn.NewColumn(_btsData, string.Format("TreeGridColumn{0}", i++), AxisType.At_Head_DetailAuxData, DataType.Data, adt.AuxKey, adt.AuxDataTypee, adt.MapAuxID);
                    }
                    if (SystemDA.Contains(_sysConfig.SysDA.ListHideAuxData, adt))
                    {
                        col.Visible = false;
                    }
                    AddDataColumn(col);
                }

                foreach (Tuple<AxisType, string[], DBCSignal> dbc in GetAllDbcColumn())
                {
                    TreeGridColumn col = NewSignalColumn(ref i, dbc.Item1, AuxKey.GetDBCKey(dbc.Item3.AuxID), dbc.Item2, _sysConfig.SysDA.ListHideDbcSignal);
                    col.DbcInfo = dbc.Item3;
                    AddDataColumn(col);
                }
                foreach (Tuple<AxisType, string[], BitRegister> br in GetAllSmbusColumn())
                {
                    TreeGridColumn col = NewSignalColumn(ref i, br.Item1, AuxKey.GetDBCKey(br.Item3.AuxID), br.Item2, _sysConfig.SysDA.ListHideSmbusData);
                    col.SmbusColumn = br.Item3;
                    AddDataColumn(col);
                }
                foreach (Tuple<AxisType, string[], CustomVar> cv in GetAllCustomVarColumn())
                {
                    TreeGridColumn col = NewSignalColumn(ref i, cv.Item1, AuxKey.GetDBCKey(cv.Item3.AuxID), cv.Item2, _sysConfig.SysDA.ListHideCustomVarData);
                    col.ColCustomVar = cv.Item3;
                    AddDataColumn(col);
                }
                foreach (Tuple<AxisType, string[], DfParam> df in GetAllDfParam9Column())
                {
                    TreeGridColumn col = NewSignalColumn(ref i, df.Item1, AuxKey.GetDfKey(df.Item3.AuxID), df.Item2, _sysConfig.SysDA.ListHideDfParam9);
                    col.DfParam9 = df.Item3;
                    AddDataColumn(col);
                }
            }
            TreeGridColumn col_fill = TreeGridColumn.NewColumn(_btsData, string.Format("TreeGridColumnFill"), AxisType.Undefined, DataType.Data);
            col_fill.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            col_fill.MinimumWidth = 17;
            AddDataColumn(col_fill);
            foreach (TreeGridColumn col in _dataCols)
            {
                col.RefreshTitle(_sysConfig.SysUnit, dataGridView1.ColumnHeadersDefaultCellStyle.Font);
            }
        }

        private void AddDataColumn(TreeGridColumn col)
        {
            _dataCols.Add(col);
            _dicColDetail[col.Key()] = col;
        }

        /// <summary>
        /// A record column of a DBC signal, SMBus value, custom variable or device parameter: it
        /// is known by its name path (its Key), and hidden when listHide holds that path.
        /// </summary>
        private TreeGridColumn NewSignalColumn(ref int i, AxisType value, long auxKey, string[] names, List<string[]> listHide)
        {
            TreeGridColumn col = TreeGridColumn.NewColumn(_btsData, string.Format("TreeGridColumn{0}", i++), value, DataType.Data, auxKey, AuxDataType.type.none, 0);
            col.ListDataName = names.ToList();
            if (SystemDA.Contains(listHide, names))
            {
                col.Visible = false;
            }
            return col;
        }

        /// <summary>
        /// The DBC signals the NDC file has read, in the user's column order; empty without any.
        /// </summary>
        private List<Tuple<AxisType, string[], DBCSignal>> GetAllDbcColumn()
        {
            NdcFile ndc = _btsData.Ndc;
            if (ndc == null || ndc.GetAuxDBCCount() <= 0 || Grouping.GetAllDbcReadCount(ndc.ListDbc) <= 0)
            {
                return new List<Tuple<AxisType, string[], DBCSignal>>();
            }
            return SystemDA.GetDbcDataType(_sysConfig.SysDA.ListAllDbcSignal, ndc.GetAllDbc());
        }

        /// <summary>
        /// The SMBus values the NDC file has read, in the user's column order.
        /// </summary>
        private List<Tuple<AxisType, string[], BitRegister>> GetAllSmbusColumn()
        {
            NdcFile ndc = _btsData.Ndc;
            if (ndc == null || ndc.GetAuxDBCCount() <= 0 || ndc.Smbus == null || ndc.Smbus.GetReadCount() <= 0)
            {
                return new List<Tuple<AxisType, string[], BitRegister>>();
            }
            return SystemDA.GetSmbusDataType(_sysConfig.SysDA.ListAllSmbusData, ndc.GetAllSmbus());
        }

        /// <summary>
        /// The custom variables of the NDC file, in the user's column order.
        /// </summary>
        private List<Tuple<AxisType, string[], CustomVar>> GetAllCustomVarColumn()
        {
            NdcFile ndc = _btsData.Ndc;
            if (ndc == null || ndc.GetAuxDBCCount() <= 0 || ndc.CusVarGroup == null || ndc.CusVarGroup.ListCusGroup.Count <= 0)
            {
                return new List<Tuple<AxisType, string[], CustomVar>>();
            }
            return SystemDA.GetCustomVarDataType(_sysConfig.SysDA.ListAllCustomVarData, ndc.GetAllCustomVar());
        }

        /// <summary>
        /// The device parameters of a 9-series file, in the user's column order; other files have
        /// none.
        /// </summary>
        private List<Tuple<AxisType, string[], DfParam>> GetAllDfParam9Column()
        {
            if (_btsData.File == null || !_btsData.File.Is9s())
            {
                return new List<Tuple<AxisType, string[], DfParam>>();
            }
            return SystemDA.GetDfParamDataType(_sysConfig.SysDA.ListAllDfParam9, _btsData.File.GetDfParam9s());
        }

        #endregion

        #region 列头

        /// <summary>
        /// Writes the head texts and widths of all levels again, for new units, a new language,
        /// a new font or a new rate type of the test. Before the settings are set (constructor)
        /// there is nothing to do.
        /// </summary>
        private void UpdateTreeGridUnit()
        {
            if (_sysConfig == null)
            {
                return;
            }
            Step.RateType rateType = Step.RateType.Unknow;
            if (_btsData.File != null)
            {
                rateType = _btsData.GetRateType(_btsData.GetStep());
            }
            Font font = dataGridView1.ColumnHeadersDefaultCellStyle.Font;
            foreach (List<TreeGridColumn> cols in new List<TreeGridColumn>[] { _cycleCols, _stepCols, _dataCols })
            {
                foreach (TreeGridColumn col in cols)
                {
                    col.RateType = rateType;
                    col.RefreshTitle(_sysConfig.SysUnit, font);
                }
            }
            dataGridView1.Invalidate();
        }

        /// <summary>
        /// Colours the column heads with the colour of the shown level when the settings ask for
        /// it (BackupColorApplyToHead), and white otherwise.
        /// </summary>
        private void ResetColBackupColor()
        {
            Color color = Color.White;
            if (_sysConfig != null && _sysConfig.SysDA.BackupColorApplyToHead)
            {
                if (_currRowType == DataType.Cycle)
                {
                    color = _sysConfig.SysDA.CycleLayerColor;
                }
                else if (_currRowType == DataType.Step)
                {
                    color = _sysConfig.SysDA.StepLayerColor;
                }
                else if (_currRowType == DataType.Data)
                {
                    color = _sysConfig.SysDA.DetailLayerColor;
                }
                if (color.IsEmpty)
                {
                    color = Color.White;
                }
            }
            dataGridView1.ColumnHeadersDefaultCellStyle.BackColor = color;
            dataGridView1.ColumnHeadersDefaultCellStyle.SelectionBackColor = color;
            dataGridView1.Invalidate();
        }

        #endregion
    }
}
