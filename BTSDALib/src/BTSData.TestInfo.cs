/*
 * Gathers test metadata for an open test (batch number, barcode, formation name, start and end
 * times, step file name) and packs test, step and version information into a zip stream. Each
 * getter branches on _openFileType: database-backed channels query the MySql helpers (or
 * MySqlHelper9 for 9S devices), ndax files read a TestInfo.xml next to the main ndc file, nda
 * files read their test-info records, and ndf files read their embedded test info. Channel, step,
 * nda test info and XML test info are cached in fields on first load, and later calls reuse them.
 * SaveTestInfoFromService calls SaveSingleTestInfoFromService once for the base test and once per
 * modification, then writes VersionInfo.xml.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using ICSharpCode.SharpZipLib.Zip;
using Common;
using Common.Nda;
using Common.Ndc;
using Common.Ndf;
using System.Data;
using static Common.Nda.Curve;
using System.Data.OleDb;
using System.Threading;
using Network;
using BTS9;
using ICSharpCode.SharpZipLib.Checksum;
using Proto;
using DBC.Net;

namespace BTSDALib
{
    public partial class BTSData : ITestInfo, IStepDownloadStepGuidFile, IProgressParent
    {
        /// <summary>
        /// Fills listCurveData and listCycleCurveData with one entry per distinct axis line named
        /// in listCurve, adding only lines that LookForLineData cannot already find, so calling it
        /// again with the same parameters adds nothing. Curves whose X axis is AuxCycle go to the
        /// cycle list with IsCycleLayer set; all others go to the main list. If any Y line is
        /// Shunt, ShuntTemp or Temp, Step and RelCapt axes are also added to the main list when
        /// missing. For example, X = Time with Y = Temp adds Time, Temp, Step and RelCapt.
        /// </summary>
        public static void GetCurveData(List<CurveDatas> listCurveData, List<CurveDatas> listCycleCurveData,
            List<CurveParam> listCurve)
        {
            // Flags track whether Step or RelCapt already appear as an X or Y axis, and whether a
            // Y line needs the extra axes added after the loop.
            bool bIsCapt = false;
            bool bIsStep = false;
            bool bIsShun = false;
            bool bIsHuaTemp = false;

            foreach (var ssl in listCurve)
            {
                // Aux-cycle curves are matched with the cycle-layer flag set to true, so they
                // never collide with main-list lines of the same axis.
                if (ssl.XType == AxisType.AuxCycle)
                {
                    //循环辅助通道没有曲线则添加
                    if (CurveDatas.LookForLineData(listCycleCurveData, ssl.XType, 0, default(AuxDataType.type), true, "") == null)
                    {
                        CurveLineParam cp = new CurveLineParam();
                        cp.AxisType = ssl.XType;
                        CurveDatas cd = new CurveDatas(cp.Clone());
                        cd.IsCycleLayer = true;
                        listCycleCurveData.Add(cd);
                    }
                    foreach (var ssl2 in ssl.ListYLine)
                    {
                        if (CurveDatas.LookForLineData(listCycleCurveData, ssl2.AxisType, ssl2.AuxKey, ssl2.AuxDataType, true, ssl2.NdfAuxKey) == null)
                        {
                            CurveDatas cd = new CurveDatas(ssl2.Clone());
                            cd.IsCycleLayer = true;
                            listCycleCurveData.Add(cd);
                        }
                    }
                }
                else
                {
                    // The X axis gets its own line entry, built from a fresh CurveLineParam that
                    // carries only the axis type.
                    if (CurveDatas.LookForLineData(listCurveData, ssl.XType) == null)
                    {
                        CurveLineParam cp = new CurveLineParam();
                        cp.AxisType = ssl.XType;
                        listCurveData.Add(new CurveDatas(cp.Clone()));
                    }
                    if (ssl.XType == AxisType.RelCapt)
                    {
                        bIsCapt = true;
                    }
                    else if (ssl.XType == AxisType.Step)
                    {
                        bIsStep = true;
                    }
                    foreach (var ssl2 in ssl.ListYLine)
                    {
                        if (CurveDatas.LookForLineData(listCurveData, ssl2.AxisType, ssl2.AuxKey, ssl2.AuxDataType, false, ssl2.NdfAuxKey) == null)
                        {
                            listCurveData.Add(new CurveDatas(ssl2.Clone()));
                        }
                        if (ssl2.AxisType == AxisType.RelCapt)
                        {
                            bIsCapt = true;
                        }
                        else if (ssl2.AxisType == AxisType.Step)
                        {
                            bIsStep = true;
                        }
                        else if (ssl2.AxisType == AxisType.Shunt || ssl2.AxisType == AxisType.ShuntTemp)
                        {
                            bIsShun = true;
                        }
                        else if (ssl2.AxisType == AxisType.Temp)
                        {
                            bIsHuaTemp = true;
                        }
                    }
                }
            }
            // Shunt and temperature lines need Step and RelCapt data, so those axes are added when
            // no curve named them. The LookForLineData check still guards against duplicates.
            if (bIsShun || bIsHuaTemp)
            {
                if (!bIsStep)
                {
                    if (CurveDatas.LookForLineData(listCurveData, AxisType.Step) == null)
                    {
                        CurveLineParam cp = new CurveLineParam();
                        cp.AxisType = AxisType.Step;
                        listCurveData.Add(new CurveDatas(cp.Clone()));
                    }
                }
                if (!bIsCapt)
                {
                    if (CurveDatas.LookForLineData(listCurveData, AxisType.RelCapt) == null)
                    {
                        CurveLineParam cp = new CurveLineParam();
                        cp.AxisType = AxisType.RelCapt;
                        listCurveData.Add(new CurveDatas(cp.Clone()));
                    }
                }
            }
        }

        /// <summary>
        /// Reloads the channel when none is cached or when its charge current range is zero. The
        /// reload may also fill _xmlTestInfo through the ref argument.
        /// </summary>
        public Channel GetChl()
        {
            if (_chl == null || BTS.IsZero(_chl.ChgCurrRange))
            {
                _chl = GetChl(_chl, File, _openFileType, ref _xmlTestInfo);
            }
            return _chl;
        }

        /// <summary>
        /// Returns the cached step only when it has at least one step. With no file and no channel,
        /// any existing step (even an empty one) is returned as is. Otherwise it loads the channel
        /// first, because the step load needs it, and falls back to an empty Step.
        /// </summary>
        public Step GetStep()
        {
            if (_step != null && _step.ListStep.Count > 0)
            {
                return _step;
            }
            if (File == null)
            {
                if (_chl == null)
                {
                    if (_step != null)
                    {
                        return _step;
                    }
                }
            }
            GetChl();
            GetStep(ref _step, _chl, File, _openFileType, _sysConfig.sysSet);
            if (_step == null)
            {
                _step = new Step();    //针对一个工步都没有的新增测试
            }
            return _step;
        }

        /// <summary>
        /// Unlike GetStep, any non-null cached Step9 is returned even if empty. It does not call
        /// GetChl first, so it uses whatever channel is cached.
        /// </summary>
        public Step9 GetStep9()
        {
            if (_step9 != null)
            {
                return _step9;
            }
            _step9 = GetStep9(ref _step9, _chl, File, _openFileType);
            if (_step9 == null)
            {
                _step9 = new Step9();    //针对一个工步都没有的新增测试
            }
            return _step9;
        }

        /// <summary>
        /// Cached after the first successful read. If no nda file is open, it returns null and
        /// nothing is cached.
        /// </summary>
        public List<NdaFile.NdaTestInfo29> GetNdaTestInfo()
        {
            if (_listNdaTestInfo != null)
            {
                return _listNdaTestInfo;
            }
            if (_nda != null)
            {
                _listNdaTestInfo = _nda.ReadTestInfo();
            }
            return _listNdaTestInfo;
        }

        /// <summary>
        /// Same caching as GetNdaTestInfo, but for the 9S pack test info.
        /// </summary>
        public PackTestInfo GetNdaTestInfo9()
        {
            if (_ndaTestInfo9 != null)
            {
                return _ndaTestInfo9;
            }
            if (_nda != null)
            {
                _ndaTestInfo9 = _nda.ReadTestInfo9();
            }
            return _ndaTestInfo9;
        }

        //获取批号,NDC费时，也要做成属性,NDA 2008开始才有
        public string GetSn()
        {
            // For database tests this works only when a channel is set. 9S devices are looked up
            // by node id and real channel id, others by device, unit and channel id.
            if (_openFileType == OpenFileType.mysql)
            {
                if (_chl != null)
                {
                    if (DevType.Is9S(_chl.DevType))
                    {
                        return MySqlHelper9.GetBatch(_chl.SvrIP, _chl.Zwj.Nuid, _chl.RealChlID, _chl.TestID);
                    }
                    else
                    {
                        return MySql.GetTestNoteChlInfo(_chl.SvrIP, (byte)_chl.DevType, _chl.DevID, _chl.UnitID, _chl.ChlID, _chl.TestID, -1).SN;
                    }
                }
            }
            else if (_openFileType == OpenFileType.ndax)
            {
                // TestInfo.xml is loaded from the main ndc file's folder only once and cached in
                // _xmlTestInfo, which the other ndax getters share.
                if (_ndc != null && !string.IsNullOrWhiteSpace(_ndc.FullFilePathMain))
                {
                    if (_xmlTestInfo == null)
                    {
                        String sPath = Path.GetDirectoryName(_ndc.FullFilePathMain) + "\\TestInfo.xml";
                        _xmlTestInfo = new XmlTestInfo();
                        _xmlTestInfo.LoadFile(sPath);
                    }
                    return _xmlTestInfo.SN;
                }
            }
            else if (_openFileType == OpenFileType.nda)
            {
                if (_nda != null)
                {
                    List<NdaFile.NdaTestInfo29> listNdaTestInfo = GetNdaTestInfo();
                    if (listNdaTestInfo.Count > 0)
                    {
                        // The nda record stores text as a fixed-size byte array, so trailing NUL
                        // padding is trimmed after decoding.
                        return ASCIIEncoding.Default.GetString(listNdaTestInfo[0].chBatchs).TrimEnd('\0');
                    }
                }
            }
            else if (_openFileType == OpenFileType.ndf)
            {
                if (_ndf != null)
                {
                    NdfTestInfo ndfInfo = _ndf.GetTestInfo();
                    if (ndfInfo != null)
                    {
                        return ndfInfo.batch_no;
                    }
                }
            }
            return string.Empty;
        }

        //获取条码
        public string GetBarcode()
        {
            // Follows the same source dispatch as GetSn, but returns the barcode field of each
            // source.
            if (_openFileType == OpenFileType.mysql)
            {
                if (_chl != null)
                {
                    if (DevType.Is9S(_chl.DevType))
                    {
                        return MySqlHelper9.GetBarcode(_chl.SvrIP, (byte)_chl.DevType, _chl.Zwj.Nuid, _chl.RealChlID, _chl.TestID);
                    }
                    else
                    {
                        return MySql.GetBarcode(_chl.SvrIP, (byte)_chl.DevType, _chl.DevID, _chl.UnitID, _chl.ChlID, _chl.TestID);
                    }
                }
                else
                {
                    return string.Empty;
                }
            }
            else if (_openFileType == OpenFileType.ndax)
            {
                if (_ndc != null && !string.IsNullOrWhiteSpace(_ndc.FullFilePathMain))
                {
                    if (_xmlTestInfo == null)
                    {
                        String sPath = Path.GetDirectoryName(_ndc.FullFilePathMain) + "\\TestInfo.xml";
                        _xmlTestInfo = new XmlTestInfo();
                        _xmlTestInfo.LoadFile(sPath);
                    }
                    return _xmlTestInfo.Barcode;
                }

                return string.Empty;
            }
            else if (_openFileType == OpenFileType.nda)
            {
                if (_nda != null)
                {
                    List<NdaFile.NdaTestInfo29> listNdaTestInfo = GetNdaTestInfo();
                    if (listNdaTestInfo.Count > 0)
                    {
                        return ASCIIEncoding.Default.GetString(listNdaTestInfo[0].chBarcode).TrimEnd('\0');
                    }
                }
            }
            else if (_openFileType == OpenFileType.ndf)
            {
                if (_ndf != null)
                {
                    NdfTestInfo ndfInfo = _ndf.GetTestInfo();
                    if (ndfInfo != null)
                    {
                        return ndfInfo.barcode;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Creates and caches an XmlTestInfo on first call, loading TestInfo.xml only when an ndc
        /// file is open. With no ndc the empty instance is still cached, so later calls do not try
        /// to load again.
        /// </summary>
        public XmlTestInfo GetXmlTestInfo()
        {
            if (_xmlTestInfo == null)
            {
                _xmlTestInfo = new XmlTestInfo();
                if (_ndc != null)
                {
                    String sPath = Path.GetDirectoryName(_ndc.FullFilePathMain) + "\\TestInfo.xml";
                    _xmlTestInfo.LoadFile(sPath);
                }
            }
            return _xmlTestInfo;
        }

        /// <summary>
        /// 获取化成名称
        /// </summary>
        /// <returns></returns>
        public string GetFormantionName()
        {
            // The database branch has no 9S special case here and always uses the MySql helper.
            if (_openFileType == OpenFileType.mysql)
            {
                if (_chl != null)
                {
                    return MySql.GetTestNoteChlInfo(_chl.SvrIP, (byte)_chl.DevType, _chl.DevID, _chl.UnitID, _chl.ChlID, _chl.TestID, -1).FormationName;
                }
            }
            else if (_openFileType == OpenFileType.ndax)
            {
                if (_ndc != null && !string.IsNullOrWhiteSpace(_ndc.FullFilePathMain))
                {
                    return GetXmlTestInfo().Formation;
                }
            }
            else if (_openFileType == OpenFileType.nda)
            {
                if (_nda != null)
                {
                    List<NdaFile.NdaTestInfo29> listNdaTestInfo = GetNdaTestInfo();
                    if (listNdaTestInfo.Count > 0)
                    {
                        return ASCIIEncoding.Default.GetString(listNdaTestInfo[0].chTestName).TrimEnd('\0');
                    }
                }
            }
            else if (_openFileType == OpenFileType.ndf)
            {
                //获取化成mToolsName
                if (_ndf != null)
                {
                    NdfTestInfo ndfInfo = _ndf.GetTestInfo();
                    if (ndfInfo != null)
                    {
                        return ndfInfo.test_name;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// 获取开始时间
        /// </summary>
        /// <returns></returns>
        public string GetStartTime()
        {
            // Returns a formatted time string, or an empty string when the source or its record is
            // unavailable.
            if (_openFileType == OpenFileType.mysql)
            {
                if (_chl != null)
                {
                    if (DevType.Is9S(_chl.DevType))
                    {
                        DateTime dt = MySqlHelper9.GetStartTime(_chl.SvrIP, _chl.Zwj.Nuid, _chl.RealChlID, _chl.TestID);
                        return dt.ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    else
                    {
                        return MySql.GetStartTime(_chl.SvrIP, (byte)_chl.DevType, _chl.DevID, _chl.UnitID, _chl.ChlID, _chl.TestID);
                    }
                }
            }
            else if (_openFileType == OpenFileType.ndax)
            {
                if (_ndc != null && !string.IsNullOrWhiteSpace(_ndc.FullFilePathMain))
                {
                    return GetXmlTestInfo().StartTime;
                }
            }
            else if (_openFileType == OpenFileType.nda)
            {
                if (_nda != null)
                {
                    // 9S nda files hold the start time as a number that is divided by 1000 and
                    // added as milliseconds to the Unix epoch converted to local time. For
                    // example, 1,500,000 becomes 1,500 ms after the epoch.
                    if (_nda.Is9s())
                    {
                        PackTestInfo info = GetNdaTestInfo9();
                        DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
                        dtStart = dtStart.AddMilliseconds((double)(info.StartTime / 1000));
                        return dtStart.ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    else
                    {
                        List<NdaFile.NdaTestInfo29> listNdaTestInfo = GetNdaTestInfo();
                        if (listNdaTestInfo.Count > 0)
                        {
                            return ASCIIEncoding.Default.GetString(listNdaTestInfo[0].chStartTimes).TrimEnd('\0');
                        }
                    }
                }
            }
            else if (_openFileType == OpenFileType.ndf)
            {
                if (_ndf != null)
                {
                    NdfTestInfo ndfInfo = _ndf.GetTestInfo();
                    if (ndfInfo != null)
                    {
                        return ndfInfo.start_time;
                    }
                }
            }
            return string.Empty;
        }

        //结束时间
        public string GetEndTime()
        {
            // sEndTime is kept in a variable, not returned directly, only by the non-9S database
            // branch and the ndax branch, so those two can use the fallback below when the stored
            // end time is blank.
            string sEndTime = string.Empty;
            if (_openFileType == OpenFileType.mysql)
            {
                if (_chl != null)
                {
                    if (DevType.Is9S(_chl.DevType))
                    {
                        DateTime dt = MySqlHelper9.GetEndTime(_chl.SvrIP, _chl.Zwj.Nuid, _chl.RealChlID, _chl.TestID);
                        return dt.ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    else
                    {
                        sEndTime = MySql.GetEndTime(_chl.SvrIP, (byte)_chl.DevType, _chl.DevID, _chl.UnitID, _chl.ChlID, _chl.TestID);
                    }
                }
            }
            else if (_openFileType == OpenFileType.ndax)
            {
                if (_ndc != null && !string.IsNullOrWhiteSpace(_ndc.FullFilePathMain))
                {
                    sEndTime = GetXmlTestInfo().EndTime;
                }
            }
            else if (_openFileType == OpenFileType.nda)
            {
                if (_nda != null)
                {
                    if (_nda.Is9s())
                    {
                        PackTestInfo info = GetNdaTestInfo9();
                        DateTime dtStart = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
                        dtStart = dtStart.AddMilliseconds((double)(info.StopTime / 1000));
                        return dtStart.ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    else
                    {
                        List<NdaFile.NdaTestInfo29> listNdaTestInfo = GetNdaTestInfo();
                        if (listNdaTestInfo.Count > 0)
                        {
                            return ASCIIEncoding.Default.GetString(listNdaTestInfo[0].chEndTimes).TrimEnd('\0');
                        }
                    }
                }
            }
            else if (_openFileType == OpenFileType.ndf)
            {
                if (_ndf != null)
                {
                    NdfTestInfo ndfInfo = _ndf.GetTestInfo();
                    if (ndfInfo != null)
                    {
                        return ndfInfo.end_time;
                    }
                }
            }
            // Fallback when no source branch returned a time: the ndc reader is positioned using
            // its data count and, if that read succeeds, the record's absolute time is formatted
            // with the configured time unit.
            if (string.IsNullOrWhiteSpace(sEndTime))
            {
                if (_ndc != null)
                {
                    _ndc.Seek(0, _ndc.DataCount());
                    if (_ndc.IsOK())
                    {
                        sEndTime = _sysConfig.SysUnit.ToAbsTimeStr(_ndc.ATime(), Unit.Time);
                    }
                }
            }
            return sEndTime;
        }

        //附加信息名称
        public string NdaFilePath()
        {
            // Database tests have no file path. Every file-based type returns the stored path.
            if (_openFileType == OpenFileType.mysql)
            {
                return string.Empty;
            }
            if (_openFileType == OpenFileType.ndax)
            {
                return _filePathName;
            }
            if (_openFileType == OpenFileType.nda)
            {
                return _filePathName;
            }
            if (_openFileType == OpenFileType.ndf)
            {
                return _filePathName;
            }
            return string.Empty;
        }

        //附加信息名称
        public string FileName()
        {
            // For database tests the name is the channel text plus the test ID, for example
            // "<channel>-12". A test ID of 0 is first resolved to the channel's current test.
            if (_openFileType == OpenFileType.mysql && _chl != null)
            {
                uint nTestID = _chl.TestID;
                if (nTestID == 0)
                {
                    if (DevType.Is9S(_chl.DevType))
                    {
                        nTestID = MySqlHelper9.GetCurrTestID(_chl.SvrIP, _chl.Zwj.Nuid, _chl.RealChlID, 0);
                    }
                    else
                    {
                        nTestID = MySql.GetCurrTestID(_chl.SvrIP, (byte)_chl.DevType, _chl.DevID, _chl.UnitID, _chl.ChlID);
                    }
                }
                return string.Format("{0}-{1}", _chl.ToString(), nTestID);
            }
            return _filePathName;
        }


        public List<TreeGridRow> GetDisplayRows()
        {
            return _treeGridRows;
        }

        public IBTSFile GetFile()
        {
            return File;
        }

        /// <summary>
        /// A test ID of 0 means the current test, so it is resolved before the step file name is
        /// read. 9S and other devices use different helpers and keys.
        /// </summary>
        public string GetStepFileName()
        {
            if (_openFileType == OpenFileType.mysql)
            {
                if (_chl != null)
                {
                    uint nTestID = _chl.TestID;
                    if (DevType.Is9S(_chl.DevType))
                    {
                        if (nTestID == 0)
                        {
                            nTestID = MySqlHelper9.GetCurrTestID(_chl.SvrIP, _chl.Zwj.Nuid, _chl.RealChlID, 0);
                        }
                        return MySqlHelper9.GetStepFileName(_chl.SvrIP, _chl.Zwj.Nuid, _chl.RealChlID, nTestID);
                    }
                    if (nTestID == 0)
                    {
                        nTestID = MySql.GetCurrTestID(_chl.SvrIP, (byte)_chl.DevType, _chl.DevID, _chl.UnitID, _chl.ChlID);
                    }
                    return MySql.GetTestNoteChlInfo(_chl.SvrIP, (byte)_chl.DevType, _chl.DevID, _chl.UnitID, _chl.ChlID, nTestID, -1).StepName;
                }
            }
            else if (_openFileType == OpenFileType.ndax)
            {
                // No ndc check is needed here, because GetXmlTestInfo returns an empty instance
                // when no ndc file is open.
                return GetXmlTestInfo().StepName;
            }
            else if (_openFileType == OpenFileType.nda)
            {
                if (_nda != null)
                {
                    List<NdaFile.NdaTestInfo29> listNdaTestInfo = GetNdaTestInfo();
                    if (listNdaTestInfo.Count > 0)
                    {
                        return ASCIIEncoding.Default.GetString(listNdaTestInfo[0].chStepName).TrimEnd('\0');
                    }
                }
            }
            else if (_openFileType == OpenFileType.ndf)
            {
                if (_ndf != null)
                {
                    NdfTestInfo ndfInfo = _ndf.GetTestInfo();
                    if (ndfInfo != null)
                    {
                        return ndfInfo.step_name;
                    }
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Requires _chl to be set, since it is dereferenced immediately. Non-9S tests write the
        /// base test entries and one set per modification, then start a version query to the
        /// server. 9S tests write only the base entries and take the server version string
        /// directly. Both paths end by writing VersionInfo.xml.
        /// </summary>
        public void SaveTestInfoFromService(ZipOutputStream zipStream, bool bSaveMoveInfo = true)
        {
            uint nTestID = _chl.TestID;
            if (!DevType.Is9S(_chl.DevType))
            {
                if (nTestID == 0)
                {
                    nTestID = MySql.GetCurrTestID(_chl.SvrIP, (byte)_chl.DevType, _chl.DevID, _chl.UnitID, _chl.ChlID);
                }
                int nModifyCount = MySql.GetModifyCount(_chl.SvrIP, (byte)_chl.DevType, _chl.DevID, _chl.UnitID, _chl.ChlID, nTestID);
                // The base call passes a modify index of -1, which makes
                // SaveSingleTestInfoFromService write unsuffixed entries such as Step.xml and
                // TestInfo.xml.
                SaveSingleTestInfoFromService(zipStream, nTestID, nModifyCount, -1, bSaveMoveInfo);
                if (nModifyCount > 0)
                {
                    for (int i = 1; i <= nModifyCount; i++)
                    {
                        // Modification indexes run from 1 up while the XML modify id runs down.
                        // With 3 modifications the pairs are (1,3), (2,2) and (3,1).
                        SaveSingleTestInfoFromService(zipStream, nTestID, nModifyCount, i, bSaveMoveInfo, nModifyCount - i + 1);
                    }
                }

                GetVersionFromSvr(this);

                // The version holders are replaced with empty objects after the client is created
                // and before the wait below.
                _zwjVer = new NdaDefine.NdaVersionInfo();
                _zwjSn = new NdaDefine.NdaZwjSn();
                _xwjSn = new List<NdaDefine.NdaXwjSn>();
                int nnn = 0;
                // Polls every 100 ms until _client becomes null, giving up after 100 polls (about
                // 10 seconds) and logging a timeout.
                while (_client != null)
                {
                    System.Threading.Thread.Sleep(100);
                    nnn++;
                    if (nnn >= 100)
                    {
                        LogFile.LogErr(string.Format("获取中位机下位机版本信息超时"));
                        break;
                    }
                }
            }
            else
            {
                if (nTestID == 0)
                {
                    nTestID = MySqlHelper9.GetCurrTestID(_chl.SvrIP, _chl.Zwj.Nuid, _chl.RealChlID, 0);
                }
                _zwjVer = new NdaDefine.NdaVersionInfo();
                // 9S servers report their version as a string, and its ASCII bytes are used for
                // both the server and the current server version fields.
                byte[] byteArray = ASCIIEncoding.ASCII.GetBytes(MySqlHelper9.GetSvrVersionStr(_chl.SvrIP, false));
                _zwjVer.btServerVer = byteArray;
                _zwjVer.btCurServerVer = byteArray;
                _zwjSn = new NdaDefine.NdaZwjSn();
                _xwjSn = new List<NdaDefine.NdaXwjSn>();
                SaveSingleTestInfoFromService9(zipStream, nTestID, 0, -1, bSaveMoveInfo);
            }
            // A configured client version string is preferred. Otherwise one is built from the
            // product version. Either way it is converted with StrToByte with a length of 30.
            if(!string.IsNullOrWhiteSpace(_ClientVersion))
            {
                _zwjVer.btCurSClientVer = XmlVersionInfo.StrToByte(_ClientVersion, 30);
            }
            else
            {
                _zwjVer.btCurSClientVer = XmlVersionInfo.StrToByte(string.Format("BTS Client {0}({1})", _ProductVersion, "2023.10.31"), 30);
            }

            XmlVersionInfo xmlVer = new XmlVersionInfo();
            xmlVer.SoftVersion = string.Format("BTSDA {0}({1})(R3)", _ProductVersion, "2023.10.31");
            xmlVer.ZwjVer = _zwjVer;
            xmlVer.ZwjSn = _zwjSn;
            xmlVer.ListXwjSN = _xwjSn;
            xmlVer.Is9s = DevType.Is9S(_chl.DevType);
            xmlVer.UnitInfo9 = _unitInfo9;
            string xmlInfoVersion = xmlVer.ToString();
            ZipHelper.ZipFile(zipStream, "VersionInfo.xml", xmlInfoVersion);
        }
        /// <summary>
        /// Any previous client is disposed before a new one connects to the channel's server, so
        /// only one client and one OnLineMsg subscription are active at a time.
        /// </summary>
        public void GetVersionFromSvr(object parent)
        {
            if (_client != null)
            {
                _client.Dispose();
            }
            _client = new Client(_chl.SvrIP, parent, Common.Version.ClientVersion.Device, true, _sysConfig.Language);
            _client.OnLineMsg += _client_OnLineMsg;
        }
        /// <summary>
        /// 已经脱离了文件绑定创建Chl，只读MySql
        /// </summary>
        /// <param name="zipStream"></param>
        /// <param name="nTestID"></param>
        /// <param name="nModifyCount"></param>
        /// <param name="nModifyIndex"></param>
        private void SaveSingleTestInfoFromService(ZipOutputStream zipStream,
            uint nTestID, int nModifyCount, int nModifyIndex, bool bSaveMoveInfo, int nXmlModifyID = 0)
        {
            // All failures are logged and swallowed, so the zip can be left without some or all of
            // this test's entries.
            try
            {
                // For Plus devices the index is shifted down by one because their internal step
                // count starts at 0. Modification 1 becomes index 0 (Step0.xml), and the base
                // call's -1 becomes -2, which still takes the base-file path.
                if (DevType.IsPlus(_chl.DevType))
                {
                    nModifyIndex--;
                }

                _chl.ListAuxChl = MySql.GetAuxChls(_chl.SvrIP, _chl, nTestID);
                MySql.GetChlRange(_chl.SvrIP, _chl);
                _chl.ListStepRange = MySql.GetCurStepRange(_chl.SvrIP, _chl);

                //获取并联数据
                _chl.ParallChls = MySql.GetParalChls(_chl.SvrIP, _chl);
                // Each parallel channel copies the main channel's current ranges and gets its step
                // ranges appended.
                foreach (var chl in _chl.ParallChls)
                {
                    chl.DchgCurrRange = _chl.DchgCurrRange;
                    chl.ChgCurrRange = _chl.ChgCurrRange;
                    chl.ListStepRange.AddRange(_chl.ListStepRange);
                }

                //这里获取的只是单个工步（都是本地回放的方式，没有机会改变工步）
                //For Plus:nModifyIndex计数从1开始，step内部计数从0开始
                Step step;
                Step stepXml = null;
                // For a modification, the unmerged step is read first. If it carries no XML info
                // it also serves as the exported step; otherwise a second read with default
                // merging supplies the exported step.
                if (nModifyIndex >= 0)
                {
                    step = StepHelper.GetStep(_chl, _chl.SvrIP, _sysConfig.sysSet.HideCtrlStepID, null, nTestID, nModifyIndex, nXmlModifyID, bMerge: false);
                    if (!step.HasXmlInfo())
                    {
                        stepXml = step;
                    }
                    else
                    {
                        stepXml = StepHelper.GetStep(_chl, _chl.SvrIP, _sysConfig.sysSet.HideCtrlStepID, null, nTestID, nModifyIndex, nXmlModifyID);
                    }
                }
                else
                {
                    //第一个.st文件是基础工步文件
                    stepXml = GetStep();
                    // If the cached step is empty, the base step is rebuilt from the database step
                    // rows, then DBC, SMBus and custom-variable data are decoded into it and the
                    // proto conversion fills its steps.
                    if (stepXml.ListStep.Count <= 0)
                    {
                        List<SqlStep> listStepInfo = MySql.GetStepInfo(_chl.SvrIP, (byte)_chl.DevType, _chl.DevID, _chl.UnitID, _chl.ChlID, _chl.TestID);
                        stepXml = MySql.GetStepChlInfo(_chl.SvrIP, (byte)_chl.DevType, _chl.DevID, _chl.UnitID, _chl.ChlID, _chl.TestID);

                        DBCDecode.GetChlDBCdata(_chl.SvrIP, (byte)_chl.DevType, _chl.DevID, _chl.UnitID, _chl.ChlID, stepXml.ListDbc, stepXml.Smbus, stepXml.CusVarGroup, nTestID, nModifyIndex);
                        ProtoStep.StepFromProto(listStepInfo, _chl.ChgParalRange, _chl.DevType, stepXml, _sysConfig.sysSet.HideCtrlStepID);
                    }
                    step = StepHelper.GetStep(_chl, _chl.SvrIP, _sysConfig.sysSet.HideCtrlStepID, null, nTestID, -1, 0, bMerge: false); //还没获取向导文件
                }
                TestNoteChlInfo chlInfo = MySql.GetTestNoteChlInfo(_chl.SvrIP, (byte)_chl.DevType, _chl.DevID, _chl.UnitID, _chl.ChlID, _chl.TestID, nModifyIndex);

                // The manager downloads the guide files referenced by the exported step. The loop
                // polls every 100 ms and stops after 3000 polls (5 minutes), logging a timeout.
                DownloadStepGuidFileManager dm = new DownloadStepGuidFileManager(stepXml, _chl, this as IStepDownloadStepGuidFile, nTestID, true);
                int nnn = 0;
                while (!dm.IsDownloadFinish)
                {
                    System.Threading.Thread.Sleep(100);
                    nnn++;
                    if (nnn * 100 >= 1000 * 60 * 5)
                    {
                        LogFile.LogErr(string.Format("下载GUID文件超时"));
                        break;
                    }
                }
                // Simulation steps that point to a server file are converted to local data: the
                // selected rows are loaded into ListSimData, and the row range is renumbered from
                // 1. For example, rows 5 to 20 become StartRow 1 and EndRow 16.
                foreach (StepItem si in stepXml.ListStep)
                {
                    if (si.StepTypee == StepType.sim && si.Limit.simStep != null && si.Limit.simStep.ResourceTypee == SimStepParam.ResourceType.Server_File)
                    {
                        SimStepParam ssp = si.Limit.simStep;
                        ssp.ListSimData = SimFile.LoadAndCheckTxtSimFile(ssp.SimPath, (int)ssp.StartRow, (int)ssp.EndRow);
                        ssp.ResourceTypee = SimStepParam.ResourceType.Local_File;
                        ssp.SimPath = string.Empty;
                        ssp.EndRow -= ssp.StartRow - 1;
                        ssp.StartRow = 1;
                    }
                }
                // Step转为xml存储
                XmlStep xmlStep = new XmlStep();
                string sAppVersion = string.Format("BTSDA {0}({1})(R3)", _ProductVersion, "2023.10.31");
                string xmlInfoStep = xmlStep.GetStepStr(stepXml, sAppVersion);
                // EditStep and AdvancedPrt entries are written only when the unmerged step carries
                // XML info. A modification gets its index appended to every entry name, and the
                // base test uses plain names.
                if (step.HasXmlInfo())
                {
                    if (nModifyIndex >= 0)
                    {
                        ZipHelper.ZipFile(zipStream, string.Format("EditStep{0}.xml", nModifyIndex), step.XmlInfo.StepXmlInfo);
                        if (!string.IsNullOrWhiteSpace(step.XmlInfo.AdvancedPrtXmlInfo))
                        {
                            ZipHelper.ZipFile(zipStream, string.Format("AdvancedPrt{0}.xml", nModifyIndex), step.XmlInfo.AdvancedPrtXmlInfo);
                        }
                        ZipHelper.ZipFile(zipStream, string.Format("Step{0}.xml", nModifyIndex), xmlInfoStep);
                    }
                    else
                    {
                        ZipHelper.ZipFile(zipStream, "EditStep.xml", step.XmlInfo.StepXmlInfo);
                        if (!string.IsNullOrWhiteSpace(step.XmlInfo.AdvancedPrtXmlInfo))
                        {
                            ZipHelper.ZipFile(zipStream, "AdvancedPrt.xml", step.XmlInfo.AdvancedPrtXmlInfo);
                        }
                        ZipHelper.ZipFile(zipStream, "Step.xml", xmlInfoStep);
                    }
                }
                else
                {
                    if (nModifyIndex >= 0)
                    {
                        ZipHelper.ZipFile(zipStream, string.Format("Step{0}.xml", nModifyIndex), xmlInfoStep);
                    }
                    else
                    {
                        ZipHelper.ZipFile(zipStream, "Step.xml", xmlInfoStep);
                    }
                }

                //TestInfo 一个文件可以存放所有信息
                XmlTestInfo testInfo = new XmlTestInfo();
                testInfo.SoftVersion = sAppVersion;

                testInfo.Chl = _chl;
                testInfo.TestID = nTestID;
                testInfo.TestGuid = chlInfo.TestGuid;
                testInfo.SN = chlInfo.SN;
                testInfo.Formation = chlInfo.FormationName;
                testInfo.StepName = chlInfo.StepName;
                testInfo.StartTime = MySql.GetStartTime(_chl.SvrIP, (byte)_chl.DevType, _chl.DevID, _chl.UnitID, _chl.ChlID, _chl.TestID);
                testInfo.EndTime = MySql.GetEndTime(_chl.SvrIP, (byte)_chl.DevType, _chl.DevID, _chl.UnitID, _chl.ChlID, _chl.TestID);
                testInfo.Barcode = MySql.GetBarcode(_chl.SvrIP, (byte)_chl.DevType, _chl.DevID, _chl.UnitID, _chl.ChlID, _chl.TestID);

                testInfo.ModifyCount = nModifyCount;
                testInfo.ModifyIndex = nModifyIndex;

                // Needs an open ndc when bSaveMoveInfo is true. For each moved ndc file, its
                // tuple's second item (max sequence id) and third item (channel) are recorded, and
                // the channel's test GUID is looked up.
                if (bSaveMoveInfo)
                {
                    foreach (var t in _ndc.ListMoveNdcFile)
                    {
                        testInfo.ListMoveMaxSeqID.Add(t.Item2);
                        testInfo.ListMoveChl.Add(t.Item3);
                        testInfo.ListMoveTestGuid.Add(MySql.GetTestGuid(t.Item3, t.Item3.TestID));
                    }
                }

                // The TestInfo entry follows the same naming as the step entries, so each
                // modification's TestInfo{n}.xml pairs with its Step{n}.xml.
                if (nModifyIndex >= 0)
                {
                    ZipHelper.ZipFile(zipStream, string.Format("TestInfo{0}.xml", nModifyIndex), testInfo.ToString());
                }
                else
                {
                    ZipHelper.ZipFile(zipStream, "TestInfo.xml", testInfo.ToString());
                }
            }
            catch (Exception e)
            {
                LogFile.LogErr(e.ToString());
            }
        }
    }
}
