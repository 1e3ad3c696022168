/*
 * Builds the custom Excel report as NPOI XSSF workbooks. Run first calls the base Run. When the
 * report has curves, it loads detail and cycle curve data for the selected cycle range into
 * _listCurveData. It then creates one workbook with a sheet for each enabled section and a curve
 * sheet last, and saves it to ReportPath. When the main record count exceeds ExcelMaxRow, it saves
 * extra numbered workbooks holding record and aux sheets. InitStyle must run on every new workbook
 * before its sheets are created, because the style fields it sets belong to that workbook.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using Common;
using Common.Ndc;
using Common.Nda;
using static Common.Nda.Curve;
using static BTSDALib.Export.ReportBase;
using static Common.SystemDA;
using NPOI.XSSF.UserModel;
using ExcelHorizontalAlignment = NPOI.SS.UserModel.HorizontalAlignment;


namespace BTSDALib.Export
{
    public partial class ExportCustomExcel : ExportCustomBase
    {
        
        /// <summary>
        /// Count of workbooks the main records need: the record count divided by ExcelMaxRow,
        /// rounded up, and 1 when the records fit in one sheet.
        /// </summary>
        private int _WorkBookCount = 1;
        
        private BtsExcel _btsExcel = new BtsExcel();

        /// <summary>
        /// 0 for the file at ReportPath; raised by one for each extra file, and used as the "_N"
        /// suffix of that file's name.
        /// </summary>
        private int _workBookIndex; //工作薄索引,当数据总量超出Excel设定值时需要开新的文件保存

        /// <summary>
        /// Starts at 1 for the record sheet; Run adds one when free data gets its own progress, and
        /// one for each aux data type listed.
        /// </summary>
        private int _DetailSheetCount = 1;
        /// <summary>
        /// Reset to 0 before each workbook is filled.
        /// </summary>
        private int _currDetailSheetIndex;
        private bool _hasFreeProgress; //是否进度
        /// <summary>
        /// Set by InitStyle and valid only for the workbook passed to it, so InitStyle runs again
        /// for each extra workbook.
        /// </summary>
        private uint _styleDetailDateTime;      //单元格日期格样式
        private uint _styleDetailTime;          //单元格时间格样式
        private uint _styleDetailTimeMs;        //单元格时间格样式
#pragma warning disable CS0414
        private double max_temp_cycle; //循环层温度最大值
        private double min_temp_cycle = 999;//循环层温度最小值
        private double left_temp_cycle;//循环层左温度最大值
        private double right_temp_cycle;//循环层右温度最大值
        private double max_temp_step; //工步层温度最大值
        private double min_temp_step = 999;//工步层温度最小值
        private double left_temp_step;//工步层左温度最大值
        private double right_temp_step;//工步层右温度最大值

        private SysConfigParam _sysConfig; //系统配置, ABS需要用到

        

        private List<DataTypeItem> _listFreeData = new List<DataTypeItem>(); //自定义数据Excel并也可以只导出自定义数据

        /// <summary>
        /// 大数据拆表导出, 创建ExportCustomExcel对象时需要
        /// </summary>
        /// <param name="sysConfig"></param>
        public ExportCustomExcel(SysConfigParam sysConfig = null)
        {
            // Kept separately from the sysConfig that Run receives and passes to the base Run.
            _sysConfig = sysConfig;
        }

        /// <summary>
        /// 开始导出
        /// 步骤为：0:初始化
        ///         1.创建workbook
        ///         2.执行初初化步骤
        ///         3.执行初次输出
        ///         4.执行每次输出
        ///         5.执行最后输出
        ///         6.清除临时数据
        ///         7.保存excel
        /// </summary>
        public override void Run(SysConfigParam sysConfig, IBTSFile file, string strProductVersion, ITestInfo testInfo, IProgress progress)
        {
            // Any exception is logged and its message is kept in _errCode, and Run still returns
            // normally; the finally block runs on both paths.
            try
            {
                LogFile.LogDebug("启动导出");
                // Stays false for the whole export; the finally block sets it back to true even
                // after an exception.
                file.EnableTmpBuf = false; //加载临时数据
                // _file, _listCycle, _testInfo and CustomReport are read only after this call
                // returns.
                base.Run(sysConfig, file, strProductVersion, testInfo, progress);
                if (CustomReport.HasCurve)
                {
                    List<CurveDatas> lineDataTypes = GetAllLineDataType();

					List<CurveDatas> cycleLineDataTypes = GetAllCycleLineDataType();
					CurveDatas timeTag = new CurveDatas(new CurveLineParam { AxisType = AxisType.HostTime });
					// The host-time column goes at index 0, so it comes before every detail curve.
					lineDataTypes.Insert(0, timeTag);

					//首先需要加载曲线数据才能创建象相应曲线
					if (_listCycle.Count > 0 && CustomReport.HasCurve)
                    {
                        uint seqFrom;
                        uint seqcount;

                        //如果是所有循环, 或者外层无记录, 重新创建起始序列
                        
                        double tolCyC = 0;

                        // With all cycles selected, seqFrom is the first cycle's StartSeqID and
                        // seqcount is the last cycle's EndSeqID itself, not a difference, and
                        // tolCyC stays 0.
                        if (CustomReport.AllCycleInRecord)
                        {
                            seqFrom = _listCycle[0].StartSeqID;
                            seqcount = _listCycle[_listCycle.Count - 1].EndSeqID;
                        }
                        else
                        {
                            // CycleFromInRecord is 1-based. A negative value starts at the first
                            // cycle; zero or a value past the list starts at the last cycle.
                            if (CustomReport.CycleFromInRecord > 0 && CustomReport.CycleFromInRecord <= _listCycle.Count)
                            {
                                seqFrom = _listCycle[CustomReport.CycleFromInRecord - 1].StartSeqID;
                            }
                            else if(CustomReport.CycleFromInRecord < 0)
                            {
                                seqFrom = _listCycle[0].StartSeqID;
                            }
                            else
                            {
                                seqFrom = _listCycle[_listCycle.Count - 1].StartSeqID;
                            }

                            // Example with 5 cycles, CycleFromInRecord 2 and CycleToInRecord 4:
                            // seqFrom is cycle[1].StartSeqID and seqcount is cycle[3].EndSeqID -
                            // seqFrom. When CycleTo is 0 or less, the range runs to the last
                            // cycle.
                            if (CustomReport.CycleTo > 0 && CustomReport.CycleToInRecord > 0 && CustomReport.CycleToInRecord <= _listCycle.Count)
                            {
                                seqcount = _listCycle[CustomReport.CycleToInRecord - 1].EndSeqID - seqFrom;
                            }
                            else
                            {
                                seqcount = _listCycle[_listCycle.Count - 1].EndSeqID - seqFrom;
                            }

                            // tolCyC is the TotalTime of the cycle just before the start; in the
                            // example above it is cycle[0].TotalTime. A start of 1 or less leaves
                            // it at 0, and a start past the list uses the second-to-last cycle
                            // when there are at least two.
                            if (CustomReport.CycleFromInRecord > 1 && CustomReport.CycleFromInRecord <= _listCycle.Count)
                            {
                                tolCyC = _listCycle[CustomReport.CycleFromInRecord - 2].TotalTime;
                            }
                            else if (CustomReport.CycleFromInRecord > _listCycle.Count && _listCycle.Count >= 2)
                            {
                                tolCyC = _listCycle[_listCycle.Count - 2].TotalTime;
                            }
                        }

                        using (new FuncTime("获取曲线数据", 100d, true))
                        {
                            // tolCyC is passed along with the sequence range, so the detail curves
                            // get the time that came before the range.
                            _file.GetCurveDetailDataEx(lineDataTypes, seqFrom, seqcount, tolCyC);
                        }
						List<CycleParam> cycles;
                        // This filter uses CycleID against CycleFrom and CycleTo, both inclusive,
                        // not the InRecord positions used for the sequence range.
                        if(CustomReport.AllCycle)
                        {
                            cycles = _listCycle;
                        }
                        else
                        {
                            cycles = new List<CycleParam>();
                            foreach (CycleParam cp in _listCycle)
                            {
                                if (cp.CycleID >= CustomReport.CycleFrom && cp.CycleID <= CustomReport.CycleTo)
                                {
                                    cycles.Add(cp);
                                }
                            }
                        }

                        using (new FuncTime("获取循环层曲线数据", 100d, true))
                        {
                            // Fills cycleLineDataTypes with cycle-layer curve data for the
                            // filtered cycles.
                            CycleParam.GetCycleCurveData(_file, _testInfo.GetChl(), _cnd, cycles, 0, 0, cycleLineDataTypes );
                        }


					}
					// Runs even when there are no cycles. The final list holds the time tag, then
					// the detail curves, then the cycle curves, and it replaces whatever
					// _listCurveData held before.
					lineDataTypes.AddRange(cycleLineDataTypes);

					_listCurveData.Clear();
					_listCurveData = lineDataTypes;
                }
                
                #region 拆表处理

                //开始拆分数据分表输出
                LogFile.LogDebug("创建表");

                _workBookIndex = 0;
                // The first workbook; its index 0 means no file-name suffix.
                XSSFWorkbook workbook = _btsExcel.CreateWorkBook(_productVersion, "Custom Report", ExcelHorizontalAlignment.Right);
                // Has to come before CreateSheet so the style fields point at this workbook.
                InitStyle(workbook);

                #region 1.导出屏蔽项处理

                // Sheets are added in this order, each only when its report flag is set.
                if (CustomReport.HasUnit)
                {
                    CreateSheet(workbook, CustomSheet.IDX_ABNORMAL, true);
                }


                if (CustomReport.HasChlInfo)
                {
                    CreateSheet(workbook, CustomSheet.IDX_CHL, true);
                }

                if (CustomReport.HasCycle)
                {
                    CreateSheet(workbook, CustomSheet.IDX_CYCLE, true);
                }

                if (CustomReport.HasStep)
                {
                    CreateSheet(workbook, CustomSheet.IDX_STEP, true);
                }

                if (CustomReport.HasRecord)
                {
                    CreateSheet(workbook, CustomSheet.IDX_RECORD, true);
                }

                if (CustomReport.HasLog)
                {
                    CreateSheet(workbook, CustomSheet.IDX_LOG, true);
                }


                if (CustomReport.HasFree)
                {
                    CreateSheet(workbook, CustomSheet.IDX_FREE, true);
                }

                #endregion 1.导出屏蔽项处理

                #region 2.辅助通道导处理

                // Counters are reset here because the aux and free-data logic below builds them up
                // from scratch.
                _currDetailSheetIndex = 0;
                _DetailSheetCount = 1;
                _hasFreeProgress = false;

                //写数据进度条
                if (CustomReport.HasFree)
                {
                    // Free data counts as a separate detail job when it has over 100000 rows or at
                    // least a fifth of the main rows. For example, 400000 main rows and 80000 free
                    // rows: 80000 >= 80000, so the flag is set.
                    if (_file.DataCount(AuxKey.GetFreeKey(0,0,0), 0) > 100000 ||
                        _file.DataCount(AuxKey.GetFreeKey(0,0,0), 0) >= _file.DataCount(0, 0) / 5)
                    {
                        _hasFreeProgress = true;
                        _DetailSheetCount++;
                    }
                }
                
                _workBookIndex = 0;
                //写辅助通道，必须在写数据进度条初始化完进行
                List<AuxDataType.DataType> listType = new List<AuxDataType.DataType>();
                // Aux sheets are written separately only when they are not merged into the main
                // record sheet.
                if (CustomReport.HasAux && !ExportMainAuxMerge)
                {
                    listType = AuxDataType.GetAllDisplayAuxDataType(_file, CustomReport);

                    //写辅助通道实际会写几个Sheet
                    foreach (AuxDataType.DataType dt in listType)
                    {
                        // DBC, SMBus, SNV and Rspro get a sheet only when their type is also in
                        // ListAuxDataType; any other type maps to IDX_AUX_TITLE plus its enum
                        // value. _DetailSheetCount grows for every listed type, whether or not a
                        // sheet was made.
                        switch (dt)
                        {
                            case AuxDataType.DataType.DBC:
                                if (CustomReport.ListAuxDataType.Contains(AuxDataType.DataType.DBC))
                                {
                                    CreateSheet(workbook, CustomSheet.IDX_AUX_DBC_TITLE, true);
                                }
                                break;

                            case AuxDataType.DataType.SMBus:
                                if (CustomReport.ListAuxDataType.Contains(AuxDataType.DataType.SMBus))
                                {
                                    CreateSheet(workbook, CustomSheet.IDX_AUX_SMBUS_TITLE_DEFAULT, true);
                                }
                                break;

                            case AuxDataType.DataType.SNV:
                                if (CustomReport.ListAuxDataType.Contains(AuxDataType.DataType.SNV))
                                {
                                    CreateSheet(workbook, CustomSheet.IDX_AUX_SNV_ABS, true);
                                }
                                break;

                            case AuxDataType.DataType.Rspro:
                                if (CustomReport.ListAuxDataType.Contains(AuxDataType.DataType.Rspro))
                                {
                                    CreateSheet(workbook, CustomSheet.IDX_AUX_RSPRO_DEFAULT, true);
                                }
                                break;
                            default:
                                CreateSheet(workbook, CustomSheet.IDX_AUX_TITLE + (int)dt, true);
                                break;
                        }

                        _DetailSheetCount++;
                    }
                }

                #endregion 2.辅助通道导处理

                #region 3.主记录导出分表处理

                _WorkBookCount = 1;
                if (_file.DataCount(0, 0) > _sysDA.ExcelMaxRow && CustomReport.HasRecord)
                {
                    // Example: 2500000 rows with ExcelMaxRow 1000000 gives 2, and the remainder
                    // raises it to 3.
                    _WorkBookCount = (int)_file.DataCount(0, 0) / _sysDA.ExcelMaxRow;
                    if ((_file.DataCount(0, 0) % _sysDA.ExcelMaxRow) != 0)
                    {
                        _WorkBookCount++;
                    }

                    #endregion 3.主记录导出分表处理
                }
                #endregion 拆表处理

                #region 每一张表的导出过程

                //创建曲线的Sheet
                if (CustomReport.HasCurve)
                {
                    // The curve sheet is created last, with false instead of true, and
                    // OnWriteCurve then fills it from _listCurveData.
                    XSSFSheet sheet = CreateSheet(workbook, CustomSheet.IDX_CURVE, false);

                    LogFile.LogDebug("导出曲线");
                    OnWriteCurve(workbook, sheet);
                }

                string fileName = ReportPath;
                // The first file is saved before any extra workbooks are built.
                _btsExcel.SaveExcel(workbook, fileName);
                //如果记录Sheet需要拆分，换一个文件保存
                if (_file.DataCount(0, 0) > _sysDA.ExcelMaxRow && CustomReport.HasRecord)
                {
                    // Example: 2500000 rows with ExcelMaxRow 1000000. Index 1 is written, then
                    // 2*1000000 < 2500000 continues the loop; index 2 is written, and 3000000 <
                    // 2500000 stops it. That makes three files in all.
                    do
                    {
                        _currDetailSheetIndex = 0;
                        _workBookIndex++;

                        // For example, "D:\out\rep.xlsx" with index 1 becomes "D:\out\rep_1.xlsx";
                        // the parts are joined with a backslash.
                        string workBookFileName = string.Format("{0}\\{1}_{2}{3}", Path.GetDirectoryName(fileName),
                            Path.GetFileNameWithoutExtension(fileName),
                            _workBookIndex, Path.GetExtension(fileName));
                        workbook = _btsExcel.CreateWorkBook(_productVersion, "Custom Report", ExcelHorizontalAlignment.Right);
                        // Rebuilds the style fields for this new workbook before any of its sheets
                        // are created.
                        InitStyle(workbook);

                        // Extra workbooks get only the record sheet and aux sheets, with no unit,
                        // channel, cycle, step, log, free or curve sheets.
                        CreateSheet(workbook, CustomSheet.IDX_RECORD, true);
                        if (CustomReport.HasAux && !ExportMainAuxMerge)
                        {
                            foreach (AuxDataType.DataType dt in listType)
                            {
                                // DBC and SMBus are skipped in this loop; they are added after it,
                                // and only for an NdcFile whose read counts are above zero.
                                if (dt == AuxDataType.DataType.DBC || dt == AuxDataType.DataType.SMBus)
                                {
                                    continue;
                                }
                                // SNV and Rspro still need their type in ListAuxDataType; the
                                // continue keeps them from also getting the generic aux title
                                // sheet.
                                if (dt == AuxDataType.DataType.SNV || dt == AuxDataType.DataType.Rspro)
                                {
                                    if (CustomReport.ListAuxDataType.Contains(dt))
                                    {
                                        CreateSheet(workbook, dt == AuxDataType.DataType.SNV ? CustomSheet.IDX_AUX_SNV_ABS : CustomSheet.IDX_AUX_RSPRO_DEFAULT, true);
                                    }
                                    continue;
                                }
                                CreateSheet(workbook, CustomSheet.IDX_AUX_TITLE + (int)dt, true);
                            }
                            if (_file is NdcFile)
                            {
                                if (Grouping.GetAllDbcReadCount(((NdcFile)_file).ListDbc) > 0 && CustomReport.ListAuxDataType.Contains(AuxDataType.DataType.DBC))
                                {
                                    CreateSheet(workbook, CustomSheet.IDX_AUX_DBC_TITLE, true);
                                }
                                if (((NdcFile)_file).Smbus!= null && ((NdcFile)_file).Smbus.GetReadCount() > 0 && CustomReport.ListAuxDataType.Contains(AuxDataType.DataType.SMBus))
                                {
                                    CreateSheet(workbook, CustomSheet.IDX_AUX_SMBUS_TITLE_DEFAULT, true);
                                }
                            }
                        }
                        _btsExcel.SaveExcel(workbook, workBookFileName);
                    }
                    while ((_workBookIndex + 1) * _sysDA.ExcelMaxRow < _file.DataCount(0, 0));
                }

                #endregion 每一张表的导出过程

                return;
            }
            catch (Exception e)
            {
                LogFile.LogErr(string.Format("ExportCustomExcel {0}", e.ToString()));
                // Only the first error message is kept; a message already in _errCode is not
                // overwritten.
                if (string.IsNullOrEmpty(_errCode))
                {
                    _errCode = e.Message;
                }
                return;
            }
            finally
            {
                // Clears the curve data on every path, so it is not kept after the export ends.
                _listCurveData.Clear();
                file.EnableTmpBuf = true;
            }
        }


        /// <summary>
        /// 初始化固定的颜色格式
        /// </summary>
        /// <param name="workbook"></param>
        private void InitStyle(XSSFWorkbook workbook)
        {
            // Full date and time in the detail-layer colour, right aligned.
            _styleDetailDateTime = _btsExcel.AddTimeStyle("yyyy-mm-dd hh:mm:ss", _sysDA.DetailLayerColor, workbook, ExcelHorizontalAlignment.Right);
            // In Excel formats, [hh] lets hours run past 24; for example, 30 hours shows as
            // 30:00:00 rather than 06:00:00.
            _styleDetailTime = _btsExcel.AddTimeStyle("[hh]:mm:ss", _sysDA.DetailLayerColor, workbook, ExcelHorizontalAlignment.Right);
            // Same elapsed-hours format with milliseconds, for example 30:00:00.250.
            _styleDetailTimeMs = _btsExcel.AddTimeStyle("[hh]:mm:ss.000", _sysDA.DetailLayerColor, workbook, ExcelHorizontalAlignment.Right);
        }

        
    }
}
