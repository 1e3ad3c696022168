/*
 * Opens a channel's test data and turns it into the cycle, step and curve lists used for display,
 * and also packages 9S test information into a zip archive. RunOpenFileThread is the entry point:
 * it hands nda and ndf files to their own loaders, and for ndc data it calls OpenNdcFile.
 * OpenNdcFile closes whatever was open, finds a local path, downloads the file or opens an ndax
 * archive, then attaches moved-channel files and DBC or Df parameters. Per-test settings from
 * NdaxConfig.xml are cached by GetNdaxConfig and replaced by SaveNdaxConfig. Network events fill
 * version and serial-number fields. Fields such as _openFileType, _chl and _filePathName must be
 * set before a load starts.
 */
using Common;
using Common.Nda;
using static Common.Nda.Curve;
using static Common.Nda.NdaDefine;
using Common.Ndc;
using Common.Ndf;
using Common.Resource;
using CommonCtrl;
using ICSharpCode.SharpZipLib.Zip;
using DBC.Net;
using Network;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace BTSDALib
{
    public partial class BTSData : ITestInfo, Common.IStepDownloadStepGuidFile, IProgressParent
    {
        /// <summary>
        /// Writes Step.xmlx and a TestInfo entry for a 9S channel into the open zip stream. Any
        /// other device type returns at once. Exceptions are logged and swallowed, so Step.xmlx may
        /// already be in the archive when TestInfo writing fails.
        /// </summary>
        private void SaveSingleTestInfoFromService9(ZipOutputStream zipStream, uint nTestID, int nModifyCount, int nModifyIndex, bool bSaveMoveInfo, int nXmlModifyID = 0)
        {
            try
            {
                if (!Common.DevType.Is9S(_chl.DevType))
                {
                    return;
                }

                // The start record read from the server supplies the batch, step name, times and
                // battery model used below, plus the reserved bytes decoded into unit info.
                BTS9.SqlStartInfo9 info = Common.MySqlHelper9.GetStartInfo(_chl.SvrIP, _chl.Zwj.Nuid, _chl.RealChlID, _chl.TestID);

                NdaFile.NdaUnitInfo9 _unitInfo9 = new NdaFile.NdaUnitInfo9();
                int nPos = 0;
                // Decoding starts at offset zero of the reserved data, and the decoded unit info
                // is then kept on the instance in _unitInfo9.
                _unitInfo9.Decode(info.ListReservedData1, ref nPos, true);
                this._unitInfo9 = _unitInfo9;

                Step9 mStep = GetStep9();

                XmlStep9 xmlStep = new XmlStep9();
                // The same version string is stamped into Step.xmlx and into TestInfo.SoftVersion,
                // so the two entries carry matching versions.
                string s = string.Format("BTSDA {0}({1})(R3)", _ProductVersion, "2023.10.31");
                string sStep = xmlStep.GetStepStr(mStep, s);
                // Uses the .xmlx name that OpenNdcFile falls back to for 9S archives when Step.xml
                // is absent.
                ZipHelper.ZipFile(zipStream, string.Format("Step.xmlx"), sStep);

                XmlTestInfo xmlTestInfo = new XmlTestInfo();
                xmlTestInfo.SoftVersion = s;

                //通道
                xmlTestInfo.Chl = _chl;
                //试验编号
                xmlTestInfo.TestID = nTestID;
                //工步guid
                xmlTestInfo.TestGuid = string.Empty;
                //nda和ndc封装时，TestInfo中没有SN
                xmlTestInfo.SN = info.batch;
                xmlTestInfo.Formation = string.Empty;
                xmlTestInfo.StepName = info.stepname;
                xmlTestInfo.StartTime = info.BgnTime.ToString("yyyy-MM-dd HH:mm:ss.fff");
                xmlTestInfo.EndTime = info.EndTime.ToString("yyyy-MM-dd HH:mm:ss.fff");
                //nda和ndc封装时，TestInfo中没有Barcode
                xmlTestInfo.Barcode = Common.MySqlHelper9.GetBarcode(_chl);
                xmlTestInfo.BatteryModel = info.battery_model;
                // The modify count and index in the XML are always written as 0 and -1, whatever
                // values were passed in.
                xmlTestInfo.ModifyCount = 0;
                xmlTestInfo.ModifyIndex = -1;

                //分盘也保存已移动的信息，modify3时需要加载移动后的数据
                if (bSaveMoveInfo)
                {
                    // Each moved-file tuple stores the NdcFile, a uint and the Channel; only the
                    // uint (as a max sequence ID) and the Channel are recorded.
                    foreach (var item in _ndc.ListMoveNdcFile)
                    {
                        xmlTestInfo.ListMoveMaxSeqID.Add(item.Item2);
                        xmlTestInfo.ListMoveChl.Add(item.Item3);
                    }
                }

                // A non-negative index picks an indexed entry name, so nModifyIndex 2 gives
                // "TestInfo2.xml"; any negative value writes plain "TestInfo.xml".
                if (nModifyIndex >= 0)
                {
                    ZipHelper.ZipFile(zipStream, string.Format("TestInfo{0}.xml", nModifyIndex), xmlTestInfo.ToString());
                }
                else
                {
                    ZipHelper.ZipFile(zipStream, string.Format("TestInfo.xml"), xmlTestInfo.ToString());
                }
            }
            catch (Exception err)
            {
                LogFile.LogErr(err.ToString());
            }
        }

        public void RefreshDisplayStep(object step) { }


        /// <summary>
        /// Returns the per-test settings and loads them at most once per opened file. Only ndax
        /// archives read NdaxConfig.xml. For other file types, the method returns whatever
        /// SaveNdaxConfig last stored, which may be null.
        /// </summary>
        public XmlNdaxConfig GetNdaxConfig()
        {
            try
            {
                // Once a file has been opened and loaded, the cached value is returned even when
                // it is null, so a missing or reset config is not looked up again.
                if (_hasLoadNdaxConfig)
                {
                    return _ndaxConfig;
                }

                if (_openFileType == OpenFileType.none)
                {
                    return _ndaxConfig;
                }
                if (_openFileType == OpenFileType.ndax)
                {
                    // The config file is expected beside the extracted main data file, in the same
                    // directory.
                    if (File != null && !string.IsNullOrWhiteSpace(((NdcFile)File).FullFilePathMain))
                    {
                        string fullFilename = Path.GetDirectoryName(((NdcFile)File).FullFilePathMain) + "\\NdaxConfig.xml";
                        _ndaxConfig = new XmlNdaxConfig();
                        if (!_ndaxConfig.LoadFile(fullFilename))
                        {
                            // A failed load and a file marked IsReseted both give null, so a reset
                            // written by SaveNdaxConfig reads back as "no config".
                            _ndaxConfig = null;
                        }
                        else
                        {
                            if (_ndaxConfig.IsReseted)
                            {
                                _ndaxConfig = null;
                            }
                        }

                    }
                    return _ndaxConfig;
                }
                else
                {
                    return _ndaxConfig;
                }
            }
            catch (Exception err)
            {
                LogFile.LogErr(err.ToString());
                return _ndaxConfig;
            }
            finally
            {
                // The cache flag is set only when File exists, so calls made before any file is
                // opened keep retrying the load. It is set in finally, so it also covers the
                // exception path.
                if (File != null)
                {
                    _hasLoadNdaxConfig = true;
                }
            }
        }

        /// <summary>
        /// The in-memory value is replaced first and for every file type, so later GetNdaxConfig
        /// calls return it without reading from disk. Only ndax archives are also written back.
        /// </summary>
        public void SaveNdaxConfig(XmlNdaxConfig config)
        {
            _ndaxConfig = config;
            if (_openFileType == OpenFileType.none)
            {
                return;
            }
            if (_openFileType == OpenFileType.ndax)
            {
                if (File != null && !string.IsNullOrWhiteSpace(((NdcFile)File).FullFilePathMain))
                {
                    // A null config is saved as a new object with IsReseted set. GetNdaxConfig
                    // turns that back into null, which matches the null already stored in
                    // _ndaxConfig above.
                    if (config == null)
                    {
                        config = new XmlNdaxConfig();
                        config.IsReseted = true;
                    }

                    // The XML is written next to the main data file and then passed, together with
                    // the opened archive path _filePathName, to Common.BTS.UseCmdCompress.
                    string fullFilename = Path.Combine(Path.GetDirectoryName(_ndc.FullFilePathMain), "NdaxConfig.xml");
                    config.Save(fullFilename);
                    Common.BTS.UseCmdCompress(fullFilename, _filePathName);
                }
            }
        }

        /// <summary>
        /// Each of these per-step lookups goes through GetNdaxConfig, so the first one triggers the
        /// config load. The config may be null when passed to the static XmlNdaxConfig helper.
        /// </summary>
        public string GetBatteryMass(Step step)
        {
            return XmlNdaxConfig.GetBatteryMass(GetNdaxConfig(), step);
        }

        public Step.RateType GetRateType(Step step)
        {
            return XmlNdaxConfig.GetRateType(GetNdaxConfig(), step);
        }

        public string GetMultCap(Step step)
        {
            return XmlNdaxConfig.GetMultCap(GetNdaxConfig(), step);
        }

        public string GetSpecificCap(Step step)
        {
            return XmlNdaxConfig.GetSpecificCap(GetNdaxConfig(), step);
        }

        /// <summary>
        /// Routes network replies to their handlers by message type. Any other type is ignored.
        /// </summary>
        private void _client_OnLineMsg(NetEvent e)
        {
            switch (e.MsgType)
            {
                case NetEvent.type.blsOnLine:
                    {
                        OnClientOnline(e);
                    }
                    break;
                case NetEvent.type.bls_offline:
                    {
                        OnClientOffline(e);
                    }
                    break;
                case NetEvent.type.bls_getversioninfo:
                    {
                        OnGetVersionInfo(e);
                    }
                    break;
                case NetEvent.type.bls_getzwjsn_ex:
                    {
                        OnGetZwjSnEx(e);
                    }
                    break;
                case NetEvent.type.bls_getxwjsn:
                    {
                        OnGetXwjSn(e);
                    }
                    break;
            }
        }

        private void OnClientOffline(NetEvent e)
        {
            // After going offline, the client is disposed and the field cleared, so a new
            // connection has to be created for further queries.
            e.Client.Dispose();
            _client = null;
        }

        private void OnClientOnline(NetEvent e)
        {
            if (_chl == null)
            {
                return;
            }
            // When the channel has no test ID yet, the current one is read from the database so
            // that the requests below refer to a real test.
            uint testid = _chl.TestID;
            if (testid == 0)
            {
                testid = Common.MySql.GetCurrTestID(_chl.SvrIP, (byte)_chl.DevType, (int)_chl.DevID, (int)_chl.UnitID, _chl.ChlID);
            }

            Client client = e.Client as Client;
            if (client == null)
            {
                return;
            }
            // Sends three requests on the same connection: zwj SN, xwj SN and version info. Of
            // their reply handlers, only OnGetVersionInfo disposes the client.
            client.SendGetZwjSnEx(_chl.DevType, (int)_chl.DevID, (int)_chl.UnitID, _chl.ChlID, testid, e.Client.Parent);
            client.SendGetXwjSn(_chl.DevType, (int)_chl.DevID, (int)_chl.UnitID, _chl.ChlID, testid, e.Client.Parent);
            client.SendGetVersionInfo(_chl.DevType, _chl.DevID, _chl.UnitID, _chl.ChlID, testid, e.Client.Parent);
        }

        private void OnGetVersionInfo(NetEvent e)
        {
            // When the reply's Msg2 is a StepHead, the result is forwarded to that object and not
            // stored in _zwjVer. In both cases the connection is closed afterwards.
            if (e.Msg2 is StepHead)
            {
                ((StepHead)e.Msg2).OnGetVersionInfo(e);
            }
            else
            {
                _zwjVer = (Common.Nda.NdaDefine.NdaVersionInfo)e.Msg1;
            }

            // Version info is the only reply here that ends the connection. The SN handlers leave
            // the client open.
            e.Client.Dispose();
            _client = null;
        }

        private void OnGetZwjSnEx(NetEvent e)
        {
            // A StepHead in Msg2 receives the zwj serial number; otherwise it is stored on this
            // object.
            if (e.Msg2 is StepHead)
            {
                ((StepHead)e.Msg2).OnGetZwjSn((Common.Nda.NdaDefine.NdaZwjSn)e.Msg1);
            }
            else
            {
                _zwjSn = (Common.Nda.NdaDefine.NdaZwjSn)e.Msg1;
            }
        }

        private void OnGetXwjSn(NetEvent e)
        {
            // The xwj serial list is routed the same way: to a StepHead when one is given,
            // otherwise into _xwjSn.
            if (e.Msg2 is StepHead)
            {
                ((StepHead)e.Msg2).OnGetXwjSn((List<NdaXwjSn>)e.Msg1);
            }
            else
            {
                _xwjSn = (List<Common.Nda.NdaDefine.NdaXwjSn>)e.Msg1;
            }
        }

        /// <summary>
        /// Releases the archive and all loaded file objects. If an exception occurs, it is logged,
        /// and any references not yet cleared at that point stay set.
        /// </summary>
        private void CloseFile()
        {
            try
            {
                // The ndax archive is closed with the current path and ndc object before the
                // references to them are dropped.
                Ndax.CloseFile(_filePathName, _ndc);
                _ndc = null;
                _step = null;
                _xmlTestInfo = null;
                _listNdaTestInfo = null;
                // The nda and ndf readers are closed only when they are open.
                if (_nda != null)
                {
                    _nda.CloseFile();
                    _nda = null;
                }
                if (_ndf != null)
                {
                    _ndf.CloseFile();
                    _ndf = null;
                }
            }
            catch (Exception err)
            {
                LogFile.LogErr(string.Format("ChildFrame.CloseFile {0}", err.ToString()));
            }
        }

        //串行打开
        public void RunOpenFileThread(object objLoadCnd)
        {
            // Stays null until ndc curve loading starts, or until the nda or ndf loader fills it
            // through ref. The finally block publishes it only when it is non-null.
            List<CurveDatas> listCurveData = null;
            try
            {
                // The parameter is typed object so the method can be started as a thread entry
                // point. It must be a LoadCnd.
                LoadCnd cnd = (LoadCnd)objLoadCnd;
                _errCode = string.Empty;
                _loadResult = false;

                //打开nda
                if (_openFileType == OpenFileType.nda)
                {
                    // The nda and ndf branches return early, but the finally block still runs, so
                    // OnOpenFileFinish fires for every file type.
                    _loadResult = RunOpenNdaThread(cnd.IsReload, ref listCurveData, cnd.CycleRange);
                    return;
                }

                //打开ndf
                if (_openFileType == OpenFileType.ndf)
                {
                    _loadResult = RunOpenNdfThread(cnd.IsReload, ref listCurveData, cnd.CycleRange);
                    return;
                }

                // If the ndc file cannot be opened, _loadResult stays false and the previous
                // _listCurveData is kept, because listCurveData is still null.
                if (!OpenNdcFile(cnd.IsReload, cnd.PrgressBar))
                {
                    return;
                }

                using (new FuncTime(string.Format("加载数据{0}", FileName())))
                {
                    listCurveData = new List<CurveDatas>();
                    List<CurveDatas> listCycleCurveData = new List<CurveDatas>();

                    //曲线列表
                    NdcFile.CycleStatisticsCnd cnd2 = new NdcFile.CycleStatisticsCnd();

                    GetCurveData(listCurveData, listCycleCurveData, _sysConfig.SysDA.ListCurve);

                    var dataArrange = new CurveDatas(new CurveLineParam { AxisType = AxisType.ArrangeCnt });
                    // A curve for the ArrangeCnt axis is always placed first, ahead of the
                    // configured curves.
                    listCurveData.Insert(0, dataArrange);

                    using (new FuncTime("CycleStatistics"))
                    {
                        cnd2.CycleMode = _sysConfig.SysDA.GetCycleMode(GetChl(), GetNdaxConfig());
                        cnd2.Aux = false;
                        cnd2.SysDa = _sysConfig.SysDA;
                        cnd2.Step = GetStep();
                        var chl = GetChl();
                        if (chl != null)
                        {
                            cnd2.VoltRange = chl.VoltRange;
                            cnd2.CurrRange = chl.ChgParalRange;
                        }
                        CycleRangeParam cycleRange;

                        //只在打开文件、刷新及修改定制层参数时执行
                        if (cnd.IsReload || _allCycleList.Count <= 0)
                        {
                            using (new FuncTime("获取工步信息"))
                            {
                                var list = _ndc.CycleStatisticsEx(cnd2);
                                _allCycleList = list;
                                _allStepList.Clear();
                                foreach (var cycle in _allCycleList)
                                {
                                    _allStepList.AddRange(cycle.ListStep);
                                }
                            }
                        }
                        cycleRange = cnd.CycleRange;

                        if (_allCycleList.Count > 0)
                        {
                            double seekTime = 0;
                            int cycleStartIdx = 0;

                            //曲线范围内
                            if (cycleRange.ListRange.Count > 0)
                            {
                                _cycleList.Clear();
                                foreach (var item in cycleRange.ListRange)
                                {
                                    for (int i = item.X; i <= item.Y; i++)
                                    {
                                        if (_allCycleList.Count >= i)
                                        {
                                            _cycleList.Add(_allCycleList[i - 1]);
                                        }
                                    }
                                }
                            }
                            //整个曲线
                            else
                            {
                                // When not reloading, the Min..Max window is used. Min=3 and Max=5
                                // give cycleStartIdx 2 and three cycles (indices 2 to 4). The seek
                                // time is then the TotalTime of cycle index 1.
                                if (!cnd.IsReload)
                                {
                                    cycleStartIdx = (int)(cycleRange.Min - 1);
                                    int cycleCount = (int)(cycleRange.Max - cycleRange.Min + 1);
                                    if (cycleStartIdx > 0)
                                    {
                                        seekTime = _allCycleList[cycleStartIdx - 1].TotalTime;
                                    }
                                    _cycleList = _allCycleList.GetRange(cycleStartIdx, cycleCount);
                                }
                                else if (_sysConfig.SysDA.DisplayCycleCount > 0 && _sysConfig.SysDA.DisplayCycleCount < _allCycleList.Count)
                                {
                                    cycleStartIdx = _allCycleList.Count - _sysConfig.SysDA.DisplayCycleCount;
                                    seekTime = _allCycleList[cycleStartIdx - 1].TotalTime;
                                    _cycleList = _allCycleList.GetRange(cycleStartIdx, _sysConfig.SysDA.DisplayCycleCount);
                                }
                                else
                                {
                                    // Without a window or limit, all cycles are shown, and
                                    // seekTime and cycleStartIdx stay 0.
                                    _cycleList.Clear();
                                    _cycleList.AddRange(_allCycleList);
                                }
                            }

                            //曲线范围内
                            if (cycleRange.ListRange.Count > 0)
                            {
                                foreach (var item in cycleRange.ListRange)
                                {
                                    // Each range fetches its own detail data. A range that starts
                                    // beyond the last cycle is skipped, and its end is clamped to
                                    // the last cycle.
                                    if (item.X <= _allCycleList.Count)
                                    {
                                        int index = item.X - 1;

                                        int index2 = item.Y - 1;
                                        if (index2 >= _allCycleList.Count)
                                        {
                                            index2 = _allCycleList.Count - 1;
                                        }

                                        uint itemSeqId = _allCycleList[index].StartSeqID;
                                        // The record count spans from the first cycle's start to
                                        // the last cycle's end, inclusive. StartSeqID 100 and
                                        // EndSeqID 250 give 151 records.
                                        uint itemCount = _allCycleList[index2].EndSeqID - itemSeqId + 1;
                                        // The time offset for this range is the first step's
                                        // LastStepTotalTime, not seekTime.
                                        ulong t_total = (ulong)_allCycleList[index].ListStep[0].LastStepTotalTime;
                                        using (new FuncTime("获取曲线数据"))
                                        {
                                            _ndc.GetCurveDetailDataEx(listCurveData, itemSeqId, itemCount, t_total);
                                        }

                                        using (new FuncTime("获取循环层曲线数据"))
                                        {
                                            CycleParam.GetCycleCurveData(_ndc, GetChl(), cnd2, _allCycleList, index, index2 - index + 1, listCycleCurveData);
                                        }
                                    }
                                }
                            }
                            //整个曲线
                            else
                            {
                                // The whole-curve path reads one contiguous block from the first
                                // to the last selected cycle, offset by the seekTime computed
                                // above.
                                uint seekSeqId = _cycleList[0].StartSeqID;
                                uint count = _cycleList[_cycleList.Count - 1].EndSeqID - seekSeqId + 1;
                                using (new FuncTime("获取曲线数据"))
                                {
                                    _ndc.GetCurveDetailDataEx(listCurveData, seekSeqId, count, seekTime);
                                }

                                using (new FuncTime("获取循环层曲线数据"))
                                {
                                    CycleParam.GetCycleCurveData(_ndc, GetChl(), cnd2, _allCycleList, cycleStartIdx, _cycleList.Count, listCycleCurveData);
                                }
                            }

                        }
                        else
                        {
                            // With no cycles, nothing is fetched, and only the ArrangeCnt curve
                            // and any cycle curves remain.
                            _cycleList.Clear();
                            _cycleList.AddRange(_allCycleList);
                        }
                        // Cycle-level curves are appended after all detail curves.
                        listCurveData.AddRange(listCycleCurveData);
                    }

                    using (new FuncTime("StepStatistics"))
                    {
                        _listStepDataSplit.Clear();
                        _stepList.Clear();
                        _dicStepList.Clear();
                        foreach (var item in _cycleList)
                        {
                            // Each cycle maps to its offset in the flat step list and its steps.
                            // Cycles with 4 and 3 steps get offsets 0 and 4.
                            _dicStepList[item.CycleID] = new Tuple<int, List<StepParam>>(_stepList.Count, item.ListStep);
                            _stepList.AddRange(item.ListStep);
                        }
                    }
                }
                // Reached only when the ndc path completes without an exception.
                _loadResult = true;
            }
            catch (Exception err)
            {
                LogFile.LogErr(err.ToString());
                // Exceptions are not rethrown. Callers see the failure through _loadResult and
                // _errCode in the finish event.
                _errCode = err.Message;
            }
            finally
            {
                if (listCurveData != null)
                {
                    // Replaces the published curve list only when a new one was built, so a failed
                    // open keeps the old curves.
                    _listCurveData = listCurveData;
                }
                if (OnOpenFileFinish != null)
                {
                    OnOpenFileFinish(this, new EventArgs());
                }
                ClearMemory.Clear();
            }
        }

        //打开NdcFile
        private bool OpenNdcFile(bool bRelead, object objPrgressBar)
        {
            // Reuses the open ndc file unless a reload is asked for. Otherwise it closes
            // everything and opens the file again.
            using (new FuncTime("OpenNdcFile"))
            {
                if (!bRelead && _ndc != null)
                {
                    return true;
                }
                _xmlTestInfo = null;
                CloseFile();

                // For a local server and a non-9S device, an empty path is filled from the
                // database before opening.
                if (string.IsNullOrWhiteSpace(_filePathName) && _chl != null && _chl.SvrIP == "127.0.0.1" && !Common.DevType.Is9S(_chl.DevType))
                {
                    _filePathName = Common.MySql.GetNdcPath(_chl, _chl.TestID);
                }
                _ndc = OpenNdcFile(_filePathName, _chl, new ZipProgress(this, objPrgressBar, 0, 1, 100, 0));
                if (_ndc == null)
                {
                    return false;
                }

                // OpenNdcFinished is raised only after a successful open, before any curve data is
                // loaded.
                if (OpenNdcFinished != null)
                {
                    OpenNdcFinished(this, new EventArgs());
                }
                return true;
            }
        }

        //打开NdcFile
        //strPath:主通道nda的绝对路径名
        //chl:主通道
        public NdcFile OpenNdcFile(string strPath, Channel chl, ZipHelper.LoadDataProgress progress)
        {
            // The path is recorded before it is resolved, so FilePathName keeps the caller's value
            // even when a download replaces strPath below.
            FilePathName = strPath;

            NdcFile ndcFile = new NdcFile();

            if (_openFileType == OpenFileType.ndax)
            {
                // An ndax archive is opened as a whole. Errors are reported through _errCode.
                ndcFile = Ndax.OpenFile(strPath, progress, ref _errCode);
                if (ndcFile == null)
                {
                    return null;
                }
            }
            else
            {
                //载入主通道数据
                if (chl != null && chl.SvrIP != "127.0.0.1" && !Common.DevType.Is9S(chl.DevType))
                {
                    // For a remote server and a non-9S device, the file is always downloaded, and
                    // any given path is ignored.
                    strPath = DownloadNdc(chl);
                }
                else if (string.IsNullOrWhiteSpace(strPath) && chl != null)
                {
                    //9S的放到DL去
                    if (Common.DevType.Is9S(chl.DevType))
                    {
                        using (new FuncTime(string.Format("DownloadNdc9{0}", chl.ToString())))
                        {
                            strPath = DownloadNdc9(chl);
                        }
                    }
                    else
                    {
                        strPath = Common.MySql.GetNdcPath(chl.SvrIP, (byte)chl.DevType, (int)chl.DevID, (int)chl.UnitID, chl.ChlID, chl.TestID);
                    }
                }
                // If no path can be resolved, the error is logged, _errCode is set to the
                // data-not-exist message, and null is returned.
                if (string.IsNullOrWhiteSpace(strPath))
                {
                    LogFile.LogErr(string.Format("{0}-{1}查找NDC文件失败", chl.ToString(), chl.TestID));
                    _errCode = Common.Resource.Resource.dataNotExist;
                    return null;
                }
                ndcFile.FilePathMain = strPath;
            }

            //打开主通道
            if (chl != null)
            {
                //移动通道数据
                ndcFile.ListMoveNdcFile.Clear();
                List<Tuple<Channel, uint>> listChl = new List<Tuple<Channel, uint>>();
                if (Common.DevType.Is9S(chl.DevType))
                {
                    //9S执板暂时认为不需要移动功能
                    listChl = new List<Tuple<Channel, uint>>();
                }
                else
                {
                    // Moved-channel data is looked up only for non-9S devices. Each entry pairs a
                    // channel with a uint that SaveSingleTestInfoFromService9 later writes as a
                    // max sequence ID.
                    listChl = Common.MySql.GetMoveChl(chl, chl.TestID);
                }
                foreach (Tuple<Channel, uint> item in listChl)
                {
                    Channel newChl = item.Item1;
                    NdcFile newNdcFile = new NdcFile();
                    if (newChl.SvrIP == "127.0.0.1" && !Common.DevType.Is9S(newChl.DevType))
                    {
                        newNdcFile.FilePathMain = Common.MySql.GetNdcPath(newChl.SvrIP, (byte)newChl.DevType, (int)newChl.DevID, (int)newChl.UnitID, newChl.ChlID, newChl.TestID);
                    }
                    else
                    {
                        // A moved channel that is not local is downloaded. When no path results,
                        // the error is logged, but the entry is still added with an empty path.
                        newNdcFile.FilePathMain = DownloadNdc(newChl);
                    }
                    if (string.IsNullOrWhiteSpace(newNdcFile.FilePathMain))
                    {
                        LogFile.LogErr(string.Format("{0}-{1}查找NDC文件失败", newChl.ToString(), newChl.TestID));
                        _errCode = Common.Resource.Resource.dataNotExist;
                    }
                    // The moved channel's aux channels are loaded before its tuple is stored.
                    newChl.ListAuxChl = Common.MySql.GetAuxChls(newChl.SvrIP, newChl, newChl.TestID);
                    ndcFile.ListMoveNdcFile.Add(new Tuple<NdcFile, uint, Channel>(newNdcFile, item.Item2, newChl));
                }
            }

            // When OpenFile fails, the file's own error code is copied out and the partly opened
            // object is closed before null is returned.
            if (!ndcFile.OpenFile())
                {
                _errCode = ndcFile.ErrCode;
                ndcFile.CloseFile();
                ndcFile = null;
                return null;
            }

            //打开DBC文件
            using (new FuncTime("GetChlDBCdata"))
            {
                if (_openFileType == OpenFileType.ndax)
                {
                    // For ndax archives, DBC, SMBus and custom-variable definitions come from the
                    // Step.xml stored beside the main data file.
                    string stepPath = Path.GetDirectoryName(ndcFile.FullFilePathMain) + "\\Step.xml";
                    if (ndcFile.Is9s())
                    {
                        if (!System.IO.File.Exists(stepPath))
                        {
                            //兼容老格式xmlx
                            stepPath = Path.GetDirectoryName(ndcFile.FullFilePathMain) + "\\Step.xmlx";
                        }
                        // For 9S files, only the Df parameters are taken from the step file.
                        Step9 step = XmlStep9.LoadStepFile(stepPath);
                        if (step != null)
                        {
                            ndcFile.SetDfParam9(step.Df.ListAllDfParam);
                        }
                    }
                    else
                    {
                        Step step = XmlStep.LoadStepFile(stepPath, _sysConfig.sysSet.ByteCodePath);
                        if (step != null)
                        {
                            ndcFile.ListDbc = step.ListDbc;
                            ndcFile.Smbus = step.Smbus;
                            ndcFile.CusVarGroup = step.CusVarGroup;
                            // After the lists are replaced, the signal, SMBus-bit and
                            // custom-variable lookups are rebuilt from them.
                            ndcFile.SetDBCSignal();
                            ndcFile.SetDicSmbusBit();
                            ndcFile.SetDicCustomVar();
                        }
                    }
                }
                else
                {
                    // For non-archive files, DBC data is fetched from the server only when the
                    // file reports aux DBC entries. It fills the file's existing lists, and the
                    // lookups are rebuilt afterwards.
                    if (chl != null && ndcFile.GetAuxDBCCount() > 0)
                    {
                        DBCDecode.GetChlDBCdata(chl.SvrIP, (byte)chl.DevType, chl.DevID, chl.UnitID, chl.ChlID, ndcFile.ListDbc, ndcFile.Smbus, ndcFile.CusVarGroup, chl.TestID);
                        ndcFile.SetDBCSignal();
                        ndcFile.SetDicSmbusBit();
                        ndcFile.SetDicCustomVar();
                    }
                    //9S的，将data层参数放入ndcfile
                    if (ndcFile.Is9s())
                    {
                        Step9 s9 = GetStep9();
                        if (s9 != null)
                        {
                            ndcFile.SetDfParam9(s9.Df.ListAllDfParam);
                        }
                    }
                }
            }
            return ndcFile;
        }

        //下载NDC文件
        //服务器和客户端ip一样时，则直接打开NDC文件，不用下载，在MySql.GetNdcPath中实现
        //chl:acitive=true
        protected string DownloadNdc(Common.Channel chl)
        {
            // Returns the local path of the downloaded main file, or an empty string on any
            // failure. A local-server channel returns empty at once, because it needs no download.
            try
            {
                if (chl.SvrIP == "127.0.0.1")
                {
                    LogFile.LogErr(string.Format("通道{0} NDC文件下载，本机IP不需下载", chl.ToString()));
                    return string.Empty;
                }

                // These fields are shared state for RunDownload. The name and size lists are
                // cleared and the index is set to -1 before each session.
                _downloadNdcChl = chl;
                _downloadNdcDir = BTS.ExePath() + @"\NdaData\tmp\" + chl.SvrIP;
                DirectoryInfo floder = new DirectoryInfo(_downloadNdcDir);
                floder.Create();

                _listDownloadNdcFileName.Clear();
                _listDownloadNdcFileSize.Clear();
                _listDownloadNdcFileIndex = -1;
                int nFailCnt = 0;
                // Downloads are retried until one succeeds, for at most 10 attempts. Failures 1 to
                // 9 are logged as retries, and the 10th is logged as final and stops the loop.
                while (!RunDownload(chl))
                {
                    nFailCnt++;
                    if (nFailCnt < 10)
                    {
                        LogFile.LogErr(string.Format("通道{0}第{1}次下载NDC文件失败", chl.ToString(), nFailCnt));
                    }
                    else
                    {
                        LogFile.LogErr(string.Format("通道{0}下载NDC文件{1}次失败,不再下载", chl.ToString(), nFailCnt));
                        break;
                    }
                }
                // The index starts at -1. Unless it has reached the number of listed file names
                // when the loop ends, the download is treated as incomplete.
                if (_listDownloadNdcFileIndex < _listDownloadNdcFileName.Count)
                {
                    LogFile.LogErr(string.Format("通道{0} NDC文件下载未完成，连接断开", chl.ToString()));
                    return string.Empty;
                }
                if (string.IsNullOrWhiteSpace(_downloadNdcMainFileName))
                {
                    LogFile.LogErr(string.Format("通道{0} NDC文件下载主通道数据文件为空", chl.ToString()));
                    return string.Empty;
                }
                // The result is the per-server temp directory plus the main file name recorded
                // during the download.
                return _downloadNdcDir + "\\" + _downloadNdcMainFileName;
            }
            catch (Exception err)
            {
                LogFile.LogErr(string.Format("ChildFrame.DownloadNdc {0}", err.ToString()));
                return string.Empty;
            }
            finally
            {
                // Runs on every exit path, including the early local-server return and exceptions.
                // It starts a background thread running RunThreadDelOutTimeTmpFile, which does not
                // keep the process alive.
                new Thread(RunThreadDelOutTimeTmpFile) { IsBackground = true }.Start();
            }
        }
    }
}
