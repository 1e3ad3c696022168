/*
 * A log viewer window that reads log records from a battery-test file, merges in records from the
 * files listed in its moved-file list, and shows them in a virtual-mode grid filtered by severity.
 * RefreshLog builds the full merged list in _listAllLog through GetLogData and FilterLog, and
 * RefreshDisplayLog copies the records whose level is enabled into _listLog. The grid holds no
 * data of its own: CellValueNeeded formats each cell on demand from _listLog, looking up the log
 * code in the DevLog dictionaries. The context menu toggles the four level flags in the shared
 * SysConfigParam and re-filters without re-reading the file. Closing hides the window unless
 * EnableClose is set, so the same instance can be shown and refreshed again.
 */
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;

using CommonCtrl;
using Common;
using Common.Resource;
using Common.Ndc;
using Common.Ndf;
using static Common.Nda.Curve;
using static Common.DevLogItem;
using static Common.SystemSet;

using System;
using System.Linq;
using Common.Nda;

namespace BTSDALib
{
    public partial class ViewLog : Form
    {
        /// <summary>
        /// Starts false, so a user close only hides the window; the owner sets EnableClose to true
        /// when the form must really be disposed.
        /// </summary>
        bool _enableClose = false;
        public bool EnableClose
        {
            get { return _enableClose; }
            set { _enableClose = value; }
        }

        /// <summary>
        /// Records that pass the current level filter; grid row N shows _listLog[N], so it must be
        /// rebuilt, and the row count reset, whenever the filter or _listAllLog changes.
        /// </summary>
        List<LogData> _listLog = new List<LogData>();
        /// <summary>
        /// Every record read from the file and its moved files after de-duplication, in display
        /// order, before level filtering.
        /// </summary>
        List<LogData> _listAllLog = new List<LogData>();
        IBTSFile _file = null;
        SysConfigParam _sysConfig = null;
        /// <summary>
        /// Device type copied into each LogData built by GetLogData; 255 is only the value before
        /// the constructor assigns it.
        /// </summary>
        byte _devType = 255;
        /// <summary>
        /// Designer width of the date column, captured once on Load so RefreshShow can add 25 to a
        /// fixed base instead of growing the column on every call.
        /// </summary>
        int _colWidth;
        /// <summary>
        /// Signal-name cache for GetLogBMS, filled the first time a record needs it and never
        /// cleared, so later refreshes reuse the same names.
        /// </summary>
        List<string> _listChlSignalName = new List<string>();
        
        public delegate void LogDoubleClickEventHandler(object sender, EventLogDoubleClick e);
        /// <summary>
        /// Raised on a row double-click with the SeqID of the displayed record.
        /// </summary>
        public event LogDoubleClickEventHandler OnDoubleClickLog;

        public ViewLog(IBTSFile file, byte devType, SysConfigParam sysConfig)
        {
            // InitializeComponent has to run before RefreshLanguage, which writes the header and
            // menu texts of the controls it creates; _listLog is still empty, so the grid gets
            // zero rows here.
            InitializeComponent();           
            this.Icon = ProgramImage.Icon;
            RefreshLanguage();
            _file = file;
            _sysConfig = sysConfig;
            _devType = devType;
        }

        /// <summary>
        /// Reapplies localized texts and resets the grid row count so visible cells are requested
        /// again in the new language.
        /// </summary>
        public void RefreshLanguage()
        {
            this.Text = Resource.log;
            colIndex.HeaderText = Resource.index;
            colSeqID.HeaderText = Resource.seqID;
            colDateTime.HeaderText = Resource.time;
            colLevel.HeaderText = Resource.grade;           
            colAction.HeaderText = Resource.Event;
            colLogCode.HeaderText = Resource.logCode;
            colDetail.HeaderText = Resource.LogDetail;
            colLogContent.HeaderText = Resource.LogContent;
                        
            MenuItemRecord.Text = Resource.displayRecord;
            MenuItemTip.Text = Resource.displayTip;
            MenuItemWarning.Text = Resource.displayWarning;
            MenuItemError.Text = Resource.displayError;
            // Setting the count to 0 first discards the rows the virtual grid already holds, so
            // the second assignment creates fresh rows whose values are all requested again.
            dataGridView1.RowCount = 0;
            dataGridView1.RowCount = _listLog.Count;
            dataGridView1.Invalidate();
        }

        private void ViewLog_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (!EnableClose)
                {
                    // Detaching the owner and cancelling the close keeps this instance alive
                    // hidden; the owner can Show it again and call RefreshLog or RefreshShow.
                    Owner = null;
                    Hide();
                    e.Cancel = true;
                }
            }
            catch (Exception er)
            {
                LogFile.LogErr(string.Format("ViewLog_FormClosing {0}", er.ToString()));
            }
        }

        private void ViewLog_Load(object sender, EventArgs e)
        {
            // Must be read before RefreshShow changes the width.
            _colWidth = colDateTime.Width;
            RefreshShow();
            RefreshLog();
        }

        /// <summary>
        /// Applies file-type and configuration settings: hides the detail columns for Is9s files,
        /// sizes the date column from AbsTime, syncs the menu checks with the stored flags and
        /// re-filters.
        /// </summary>
        public void RefreshShow()
        {
            if (_file.Is9s())
            {
                colDetail.Visible = false;
                colLogContent.Visible = false;
            }

            // With AbsTime equal to 9 the column becomes the loaded width plus 25, for example 130
            // + 25 = 155 with the designer width.
            if (_sysConfig.SysUnit.AbsTime == 9)
            {
                colDateTime.Width = _colWidth + 25;
            }
            else
            {
                colDateTime.Width = _colWidth;
            }
            MenuItemRecord.Checked = _sysConfig.SysDA.IsDisplayRecordLog;
            MenuItemTip.Checked = _sysConfig.SysDA.IsDisplayTipLog;
            MenuItemWarning.Checked = _sysConfig.SysDA.IsDisplayWarningLog;
            MenuItemError.Checked = _sysConfig.SysDA.IsDisplayErrLog;

            RefreshDisplayLog();
        }

        /// <summary>
        /// Creates an empty curve for one axis and adds it to the request list; the caller keeps
        /// the returned object to read its ListData once GetAllLogDataEx has filled it.
        /// </summary>
        private CurveDatas AddLine(List<CurveDatas> listCurveData, AxisType t)
        {
            var cur = new CurveDatas(new CurveLineParam() { AxisType = t });
            listCurveData.Add(cur);
            return cur;
        }

        /// <summary>
        /// Reads every log record of one file into LogData objects. Each field is requested as a
        /// separate curve; the shown loop reads them by the same index as the log-code curve, whose
        /// count sets the number of records.
        /// </summary>
        private List<LogData> GetLogData(IBTSFile file)
        {
            var listLog = new List<LogData>();
            var listCurveData = new List<CurveDatas>();

            // These three axes are requested for every file type; for an NdfFile they are the only
            // ones, so its records carry only DevType, LogCode and SeqID, with no time or values.
            var curLogCodeValue = AddLine(listCurveData, AxisType.LogCode);
            var curSeqIDValue = AddLine(listCurveData, AxisType.SeqID);
            var curTimeValue = AddLine(listCurveData, AxisType.Sec);

            CurveDatas curCEngValue = null;
            CurveDatas curDEngValue = null;
            CurveDatas curVoltValue = null;
            CurveDatas curCurrValue = null;
            CurveDatas curValue5 = null;
            CurveDatas curLogIndexValue = null;

            CurveDatas curWorkTypeValue = null;
            CurveDatas curCCapValue = null;
            CurveDatas curDCapValue = null;

            NdcFile ndc = file as NdcFile;
            // Plus-version NDC files provide five float values and a log index; other non-NDF
            // files provide energies, voltage, current, work type and capacities instead.
            if (ndc != null && NdcDefine.IsPlus(ndc.RealNdcVersion))
            {
                curCEngValue = AddLine(listCurveData, AxisType.PlusCEng);
                curDEngValue = AddLine(listCurveData, AxisType.PlusDEng);
                curVoltValue = AddLine(listCurveData, AxisType.PlusVolt);
                curCurrValue = AddLine(listCurveData, AxisType.PlusCurr);
                curValue5 = AddLine(listCurveData, AxisType.PlusValue5);
                curLogIndexValue = AddLine(listCurveData, AxisType.PlusLogIndex);

            }
            else if (!(file is NdfFile))
            {
                curCEngValue = AddLine(listCurveData, AxisType.CEng);
                curDEngValue = AddLine(listCurveData, AxisType.DEng);
                curVoltValue = AddLine(listCurveData, AxisType.Volt);
                curCurrValue = AddLine(listCurveData, AxisType.Curr);
                curLogIndexValue = AddLine(listCurveData, AxisType.PlusLogIndex);
                curWorkTypeValue = AddLine(listCurveData, AxisType.workType);
                curCCapValue = AddLine(listCurveData, AxisType.CCap);
                curDCapValue = AddLine(listCurveData, AxisType.DCap);

            }
            file.GetAllLogDataEx(listCurveData);
            int iCount = curLogCodeValue.ListData.Count;
            // The 1970-01-01 epoch converted to local time; the time curve holds seconds added to
            // it.
            DateTime iTimeZero = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));

            List<byte> list = new List<byte>();
            int offset = 0;
            for (int i = 0; i < iCount; i++)
            {
                LogData li = new LogData();
                li.DevType = _devType;
                li.LogCode = BTS.ToUInt32(curLogCodeValue.ListData[i]);
                li.SeqID = BTS.ToUInt32(curSeqIDValue.ListData[i]);
                if (ndc != null && NdcDefine.IsPlus(ndc.RealNdcVersion))
                {
                    // The file's time-zone offset is applied: with a machine offset of 480 minutes
                    // and a file offset of 60, the time is moved back by 420 minutes, showing the
                    // clock time of the zone recorded in the file.
                    DateTime dt = iTimeZero.AddSeconds(curTimeValue.ListData[i]);
                    dt = dt.AddMinutes(-(ValueValidate.GetCurrTimeZoneMin() - ndc.TimeZoneAllMin));
                    li.Time = dt;
                    li.Value1 = (float)curCEngValue.ListData[i];
                    li.Value2 = (float)curDEngValue.ListData[i];
                    li.Value3 = (float)curVoltValue.ListData[i];
                    li.Value4 = (float)curCurrValue.ListData[i];
                    li.Value5 = (float)curValue5.ListData[i];
                    li.LogIndex = BTS.ToUInt32(curLogIndexValue.ListData[i]);
                    li.NdcVersion = ndc.RealNdcVersion;
                }
                else if (!(file is NdfFile))
                {
                    DateTime dt = iTimeZero.AddSeconds(curTimeValue.ListData[i]);
                    li.Time = dt;

                    // Each integer field is converted by encoding the curve value into the byte
                    // list and decoding it back at offset 0; list and offset are reset before each
                    // field so the decode starts at the new value's first byte.
                    list.Clear();
                    offset = 0;
                    EncodeDecodeBase.EncodeValue(list, curCEngValue.ListData[i], false);
                    li.CEng = EncodeDecodeBase.DecodeUInt64(list, ref offset, false);

                    list.Clear();
                    offset = 0;
                    EncodeDecodeBase.EncodeValue(list, curDEngValue.ListData[i], false);
                    li.DEng = EncodeDecodeBase.DecodeUInt64(list, ref offset, false);

                    li.Volt = (int)curVoltValue.ListData[i];
                    li.Curr = (int)curCurrValue.ListData[i];

                    list.Clear();
                    offset = 0;
                    EncodeDecodeBase.EncodeValue(list, curWorkTypeValue.ListData[i], false);
                    li.WorkType = EncodeDecodeBase.DecodeUInt32(list, ref offset, false);

                    list.Clear();
                    offset = 0;
                    EncodeDecodeBase.EncodeValue(list, curCCapValue.ListData[i], false);
                    li.CCap = EncodeDecodeBase.DecodeUInt64(list, ref offset, false);

                    list.Clear();
                    offset = 0;
                    EncodeDecodeBase.EncodeValue(list, curDCapValue.ListData[i], false);
                    li.DCap = EncodeDecodeBase.DecodeUInt64(list, ref offset, false);

                    li.LogIndex = BTS.ToUInt32(curLogIndexValue.ListData[i]);
                    // ndc is passed as cast above; GetLogBMS reads its DBC, Smbus and
                    // variable-group data to name the signal.
                    GetLogBMS(li, ndc);
                }
                listLog.Add(li);
            }
            return listLog;
        }

        /// <summary>
        /// Sets SignalName for records that report BMS data, using GetGlobalVariable as an index
        /// into the cached signal-name list. Records without BMS data, or whose index is past the
        /// end of the list, keep the default SignalName; exceptions are logged and swallowed so one
        /// record cannot stop loading.
        /// </summary>
        private void GetLogBMS(LogData LogItem, NdcFile ndc)
        {
            try
            {
                if (!LogItem.HaveLogBMS())
                {
                    return;
                }
                // Built only once, on the first record that needs it, and reused for all later
                // records and refreshes.
                if (_listChlSignalName == null || _listChlSignalName.Count == 0)
                {
                    _listChlSignalName = Grouping.GetDecodeAllIfStr(ndc.ListDbc,ndc.Smbus, ndc.CusVarGroup);
                }

                int SmbusId = (int)LogItem.GetGlobalVariable();
                // An index equal to or greater than the count is rejected with a debug log instead
                // of throwing.
                if(_listChlSignalName == null || _listChlSignalName.Count <= SmbusId)
                {
                    LogFile.LogDebug(string.Format("_listChlSignalName个数异常"));
                    return;
                }
                LogItem.SignalName = _listChlSignalName[(int)LogItem.GetGlobalVariable()];
            }
            catch (Exception es)
            {
                LogFile.LogErr(es.ToString());
            }
        }

        /// <summary>
        /// Rebuilds _listAllLog from the file and its moved files, then re-filters. RealID numbers
        /// records 1, 2, 3 and onward across all files, starting with the current file and then the
        /// moved files from the last list entry to the first; numbers are given before FilterLog,
        /// so dropped duplicates still use up IDs. CellValueNeeded later passes RealID to
        /// SmbusStingValue.
        /// </summary>
        public void RefreshLog()
        {
            try
            {
                _listAllLog.Clear();
                NdcFile ndc = _file as NdcFile;
                uint seqID = 1;

                var listLogCurrent = GetLogData(_file);
                for (int i = 0; i < listLogCurrent.Count; i++)
                {
                    listLogCurrent[i].RealID = seqID++;
                }
                _listAllLog.AddRange(FilterLog(ndc, listLogCurrent));

                if (ndc != null)
                {
                    // Moved files are walked from the last entry back to the first, and each pass
                    // prepends its records, so the file at index 0 ends up first in the list.
                    for (int i = ndc.ListMoveNdcFile.Count - 1; i >= 0; i--)
                    {
                        var listLog = GetLogData(ndc.ListMoveNdcFile[i].Item1);
                        for (int j = 0; j < listLog.Count; j++)
                        {
                            listLog[j].RealID = seqID++;
                        }

                        // Every record already merged is shifted up by the moved file's count in
                        // Item2 so its SeqID follows the prepended ones; for example records 1..3
                        // become 6..8 when Item2 is 5.
                        foreach(var log in _listAllLog)
                        {
                            log.SeqID += ndc.ListMoveNdcFile[i].Item2;
                        }
                        listLog = FilterLog(ndc.ListMoveNdcFile[i].Item1, listLog);
                        // Only records with SeqID up to Item2 are kept; walking backwards while
                        // inserting at index 0 leaves them in their original order in front of the
                        // earlier ones.
                        for (int j = listLog.Count - 1; j >= 0; j--)
                        {
                            if (listLog[j].SeqID <= ndc.ListMoveNdcFile[i].Item2)
                            {
                                _listAllLog.Insert(0, listLog[j]);
                            }
                        }
                    }
                }
                RefreshDisplayLog();
            }
            catch (Exception er)
            {
                LogFile.LogErr(string.Format("ViewLog_Load {0}", er.ToString()));
            }
        }

        /// <summary>
        /// Plus, NDC_V9 and NDC_V11 files are returned unchanged. All other lists, including those
        /// read with a null ndc, keep one record per distinct SeqID, Time and LogCode combination,
        /// the first one met, and come back sorted by SeqID and then Time.
        /// </summary>
        private List<LogData> FilterLog(NdcFile ndc, List<LogData> listLog)
        {
            if (ndc != null)
            {
                if (NdcDefine.IsPlus(ndc.RealNdcVersion) || ndc.RealNdcVersion == NdcDefine.NdcVer.NDC_V9 || ndc.RealNdcVersion == NdcDefine.NdcVer.NDC_V11)
                {
                    return listLog;
                }
            }

            List<LogData> newlist = new List<LogData>();
            foreach (var item in from table in listLog group table by table.SeqID into newTable select newTable)
            {
                foreach (var item1 in from table in item.ToList() group table by table.Time into newTable select newTable)
                {
                    foreach (var item2 in from table in item1.ToList() group table by table.LogCode into newTable select newTable)
                    {
                        newlist.Add(item2.ToList()[0]);
                    }
                }
            }
            return newlist.OrderBy(table => table.SeqID).ThenBy(table => table.Time).ToList();
        }

        /// <summary>
        /// Rebuilds _listLog from _listAllLog using the enabled levels. The level comes from the
        /// Plus, Is9s or general dictionary chosen by file type, else Tip for codes found in the
        /// file's Smbus. A code found nowhere keeps the -100 marker and is always shown, whatever
        /// the menu flags.
        /// </summary>
        private void RefreshDisplayLog()
        {
            _listLog.Clear();
            NdcFile ndc = _file as NdcFile;
            foreach (LogData li in _listAllLog)
            {
                LogLeaver ll = (LogLeaver)(-100);
                if (ndc != null && NdcDefine.IsPlus(ndc.RealNdcVersion))
                {
                    if (DevLog.GetInstance().DicLogsPlus.ContainsKey(li.LogCode))
                    {
                        ll = DevLog.GetInstance().DicLogsPlus[li.LogCode].LogLeaverr;
                    }
                }
                else if (_file.Is9s())
                {
                    if (DevLog.GetInstance().DicLogs9.ContainsKey(li.LogCode))
                    {
                        ll = DevLog.GetInstance().DicLogs9[li.LogCode].LogLeaverr;
                    }
                }
                else if (DevLog.GetInstance().DicLogs.ContainsKey(li.LogCode))
                {
                    ll = DevLog.GetInstance().DicLogs[li.LogCode].LogLeaverr;
                }
                else if (ndc != null && ndc.Smbus.Exists(li.LogCode))
                {
                    ll = LogLeaver.Tip;
                }

                if (ll == LogLeaver.Record && _sysConfig.SysDA.IsDisplayRecordLog)
                {
                    _listLog.Add(li);
                }
                else if (ll == LogLeaver.Tip && _sysConfig.SysDA.IsDisplayTipLog)
                {
                    _listLog.Add(li);
                }
                else if (ll == LogLeaver.Warning && _sysConfig.SysDA.IsDisplayWarningLog)
                {
                    _listLog.Add(li);
                }
                else if (ll >= LogLeaver.Error && _sysConfig.SysDA.IsDisplayErrLog)
                {
                    _listLog.Add(li);
                }
                else if (ll == (LogLeaver)(-100))
                {
                    _listLog.Add(li);
                }
            }
            // Resetting to 0 before the new count makes the virtual grid drop its cached cells and
            // request every visible value again.
            dataGridView1.RowCount = 0;
            dataGridView1.RowCount = _listLog.Count();
            dataGridView1.Invalidate();
        }

        /// <summary>
        /// Supplies each cell of the virtual grid on request from _listLog. The index column is the
        /// 1-based row position, not a stored value; level, action, detail and content texts come
        /// from the DevLog entry for the log code.
        /// </summary>
        private void dataGridView1_CellValueNeeded(object sender, DataGridViewCellValueEventArgs e)
        {
            try
            {
                if (e.RowIndex < 0 || e.ColumnIndex < 0)
                {
                    return;
                }
                // The row count can briefly exceed _listLog while the list is being rebuilt, so
                // out-of-range rows are left empty.
                if (e.RowIndex >= _listLog.Count)
                {
                    return;
                }
                NdcFile ndc = _file as NdcFile;
                LogData li = _listLog[e.RowIndex];
                if (e.ColumnIndex == colIndex.Index)
                {
                    e.Value = e.RowIndex + 1;
                }
                else if (e.ColumnIndex == colSeqID.Index)
                {
                    e.Value = li.SeqID;
                }
                else if (e.ColumnIndex == colDateTime.Index)
                {
                    e.Value = _sysConfig.SysUnit.ToAbsTimeStr(li.Time, Unit.type.TIME_64);
                }
                else if (e.ColumnIndex == colLevel.Index)
                {
                    // Uses the version stored in the record, which GetLogData sets only for Plus
                    // files; other records fall through to the Is9s and general dictionaries.
                    if (NdcDefine.IsPlus(li.NdcVersion))
                    {
                        if (DevLog.GetInstance().DicLogsPlus.ContainsKey(li.LogCode))
                        {
                            e.Value = DevLog.GetInstance().DicLogsPlus[li.LogCode].LogLeaverStr();
                        }
                    }
                    else if (_file.Is9s())
                    {
                        if (DevLog.GetInstance().DicLogs9.ContainsKey(li.LogCode))
                        {
                            e.Value = DevLog.GetInstance().DicLogs9[li.LogCode].LogLeaverStr();
                        }
                    }
                    else if (DevLog.GetInstance().DicLogs.ContainsKey(li.LogCode))
                    {
                        e.Value = DevLog.GetInstance().DicLogs[li.LogCode].LogLeaverStr();
                    }
                    else if (ndc != null && ndc.Smbus.Exists(li.LogCode))
                    {
                        e.Value = "SMBUS";
                    }
                }
                else if (e.ColumnIndex == colLogCode.Index)
                {
                    // Plus codes are shown in decimal, others as eight hex digits, so code 305
                    // shows as 305 or as 0x00000131.
                    if (NdcDefine.IsPlus(li.NdcVersion))
                    {
                        e.Value = string.Format("{0}", li.LogCode);
                    }
                    else
                    {
                        e.Value = string.Format("0x{0:X8}", li.LogCode);
                    }
                }
                else if (e.ColumnIndex == colAction.Index)
                {
                    string temp = string.Empty;
                    uint iLogCode = li.LogCode;
                    if (NdcDefine.IsPlus(li.NdcVersion))
                    {
                        if (DevLog.GetInstance().DicLogsPlus.ContainsKey(iLogCode))
                        {
                            // Plus records are described from their five float values; codes not
                            // in the dictionary show the undefined-log text with the decimal code.
                            temp = DevLog.GetInstance().DicLogsPlus[iLogCode].Text(iLogCode,
                                _sysConfig.Language,
                                li.Value1,
                                li.Value2,
                                li.Value3,
                                li.Value4,
                                li.Value5,
                                StartMode.Manual);
                        }
                        else
                        {
                            temp = string.Format("{0}：{1}", Resource.undefineLog, iLogCode);
                        }
                    }
                    else if (_file.Is9s())
                    {
                        if (DevLog.GetInstance().DicLogs9.ContainsKey(iLogCode))
                        {
                            temp = DevLog.GetInstance().DicLogs9[iLogCode].Text(_sysConfig.Language);
                        }
                        else if (string.IsNullOrWhiteSpace(temp))
                        {
                            temp = string.Format("{0}：0x{1:X}", Resource.undefineLog, iLogCode);
                        }
                    }
                    else if (DevLog.GetInstance().DicLogs.ContainsKey(iLogCode))
                    {
                        // General codes get the record's energies, voltage and current; codes
                        // found nowhere fall back to the Smbus text for this RealID and then to
                        // the undefined-log text with the hex code.
                        temp = DevLog.GetInstance().DicLogs[iLogCode].Text(iLogCode,
                            _sysConfig.Language,
                            li.CEng,
                            li.DEng,
                            li.Volt,
                            li.Curr,
                            true,
                            WorkType.type.NDX_100,
                            StartMode.Manual);
                    }
                    else
                    {
                        if (ndc != null && ndc.Smbus.Exists(li.LogCode))
                        {
                            temp = ndc.SmbusStingValue(li.LogCode, li.RealID);
                        }
                        if (string.IsNullOrWhiteSpace(temp))
                        {
                            temp = string.Format("{0}：0x{1:X}", Resource.undefineLog, iLogCode);
                        }
                    }
                    e.Value = temp;
                }
                else if (e.ColumnIndex == colDetail.Index)
                {
                    string temp = string.Empty;
                    uint iLogCode = li.LogCode;
                    // Detail text stays empty for Is9s files and for codes missing from the
                    // dictionary, which in turn leaves the content column empty.
                    if (NdcDefine.IsPlus(li.NdcVersion))
                    {
                        if (DevLog.GetInstance().DicLogsPlus.ContainsKey(iLogCode))
                        {
                            temp = DevLog.GetInstance().DicLogsPlus[iLogCode].DetailTextPlus(iLogCode,
                                _sysConfig.Language,
                                li.Value1,
                                li.Value2,
                                li.Value3,
                                li.Value4,
                                li.Value5, li.SignalName);
                        }
                    }
                    else if (!_file.Is9s())
                    {
                        if (DevLog.GetInstance().DicLogs.ContainsKey(iLogCode))
                        {
                            temp = DevLog.GetInstance().DicLogs[iLogCode].DetailText(iLogCode,
                                _sysConfig.Language,
                                li.WorkType,
                                li.CCap,
                                li.DCap,
                                li.CEng,
                                li.DEng,
                                li.SignalName);
                        }
                    }
                    e.Value = temp;
                }
                else if (e.ColumnIndex == colLogContent.Index)
                {
                    string temp = string.Empty;
                    // Reading this cell's Value in virtual mode raises CellValueNeeded for the
                    // detail column, so the content column depends on that branch; a blank detail
                    // gives blank content.
                    if (dataGridView1.Rows[e.RowIndex].Cells[colDetail.Index].Value != null)
                    {
                        temp = dataGridView1.Rows[e.RowIndex].Cells[colDetail.Index].Value.ToString();
                    }
                    if (string.IsNullOrWhiteSpace(temp))
                    {
                        e.Value = string.Empty;
                    }
                    else
                    {
                        e.Value = GetLogContentText(li.NdcVersion, li.LogCode);
                    }
                }
            }
            catch(Exception er)
            {
                LogFile.LogErr(string.Format("dataGridView1_CellValueNeeded {0}", er.ToString()));
            }
        }

        /// <summary>
        /// Looks up the content description for a code in the Plus or general dictionary; Is9s
        /// files and unknown codes give an empty string, and so does any exception, which is only
        /// logged.
        /// </summary>
        private string GetLogContentText(NdcDefine.NdcVer ndcVer, uint nLogCode)
        {
            string strContent = string.Empty;
            try
            {
                uint iLogCode = nLogCode;

                if (NdcDefine.IsPlus(ndcVer))
                {
                    if (DevLog.GetInstance().DicLogsPlus.ContainsKey(iLogCode))
                    {
                        strContent = DevLog.GetInstance().DicLogsPlus[iLogCode].LogContentText(_sysConfig.Language);
                    }
                }
                else if (!_file.Is9s())
                {
                    if (DevLog.GetInstance().DicLogs.ContainsKey(iLogCode))
                    {
                        strContent = DevLog.GetInstance().DicLogs[iLogCode].LogContentText(_sysConfig.Language);
                    }
                }
                return strContent;
            }
            catch (Exception er)
            {
                LogFile.LogErr(er.ToString());
                return strContent;
            }
        }


        /// <summary>
        /// A click below the last row or inside the header area clears the current cell, so no row
        /// stays highlighted.
        /// </summary>
        private void dataGridView1_MouseClick(object sender, MouseEventArgs e)
        {
            try
            {
                if (dataGridView1.RowCount > 0)
                {
                    Rectangle rect = dataGridView1.GetRowDisplayRectangle(dataGridView1.RowCount - 1, false);
                    // GetRowDisplayRectangle gives an empty rectangle when the last row is
                    // scrolled out of view; the Bottom > 0 check keeps that case from treating
                    // every click as below the rows.
                    if (rect.Bottom > 0 && e.Y > rect.Bottom)
                    {
                        dataGridView1.CurrentCell = null;
                    }
                    else if (e.Y < dataGridView1.ColumnHeadersHeight)
                    {
                        dataGridView1.CurrentCell = null;
                    }
                }
            }
            catch (Exception er)
            {
                LogFile.LogErr(er.ToString());
            }
        }

        private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (OnDoubleClickLog != null)
                {
                    // Grid rows map to the filtered _listLog, so the SeqID raised is that of the
                    // record shown on the clicked row.
                    OnDoubleClickLog(this, new EventLogDoubleClick(_listLog[e.RowIndex].SeqID));
                }
            }
            catch (Exception er)
            {
                LogFile.LogErr(er.ToString());
            }
        }

        private void MenuItemRecord_Click(object sender, EventArgs e)
        {
            try
            {
                // The menu check is toggled by hand and copied into the shared configuration, so
                // the choice also holds for the next RefreshShow; only the in-memory list is
                // re-filtered and the file is not read again.
                MenuItemRecord.Checked = !MenuItemRecord.Checked;
                _sysConfig.SysDA.IsDisplayRecordLog = MenuItemRecord.Checked;
                RefreshDisplayLog();
            }
            catch (Exception er)
            {
                LogFile.LogErr(string.Format("MenuItemRecord_Click {0}", er.ToString()));
            }
        }

        private void MenuItemTip_Click(object sender, EventArgs e)
        {
            try
            {
                MenuItemTip.Checked = !MenuItemTip.Checked;
                _sysConfig.SysDA.IsDisplayTipLog = MenuItemTip.Checked;
                RefreshDisplayLog();
            }
            catch (Exception er)
            {
                LogFile.LogErr(string.Format("MenuItemRecord_Click {0}", er.ToString()));
            }
        }

        private void MenuItemWarning_Click(object sender, EventArgs e)
        {
            try
            {
                MenuItemWarning.Checked = !MenuItemWarning.Checked;
                _sysConfig.SysDA.IsDisplayWarningLog = MenuItemWarning.Checked;
                RefreshDisplayLog();
            }
            catch (Exception er)
            {
                LogFile.LogErr(string.Format("MenuItemRecord_Click {0}", er.ToString()));
            }
        }

        private void MenuItemError_Click(object sender, EventArgs e)
        {
            try
            {
                MenuItemError.Checked = !MenuItemError.Checked;
                _sysConfig.SysDA.IsDisplayErrLog = MenuItemError.Checked;
                RefreshDisplayLog();
            }
            catch (Exception er)
            {
                LogFile.LogErr(string.Format("MenuItemRecord_Click {0}", er.ToString()));
            }
        }
    }
}
