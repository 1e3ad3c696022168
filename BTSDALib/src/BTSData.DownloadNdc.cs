/*
 * Builds a local NDC data file for a test channel from database rows, and separately fetches a
 * channel's NDC files from a server over a network client. DownloadNdc9 creates the file, or
 * resumes one already in the per-server temp directory. It copies DF data in batches of 3000 rows,
 * then log data, and can merge in channels the test moved from. RunDownload connects, requests the
 * file list and then polls, while Client_OnLineMsg dispatches server events to handlers. Those
 * handlers page through the list, request each file from a resume offset, and buffer the chunks
 * until SaveBufToFile writes them at their offsets. Both paths share _downloadNdcDir, the
 * file-name and size lists with their index, the byte buffer guarded by _lockNdcBuf, and the
 * _lastRecDF timestamp.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.IO;
using System.Windows.Forms;
using Common;
using BTS9;

namespace BTSDALib
{
    public partial class BTSData : ITestInfo, IStepDownloadStepGuidFile, IProgressParent
    {
        #region 下载NDC相关函数

        /// <summary>
        /// Returns the full path of the main NDC file on success, or an empty string on any failure
        /// or exception. When the main file already exists and opens, its record count becomes the
        /// start sequence, so only rows not yet stored are fetched.
        /// </summary>
        protected string DownloadNdc9(Channel chl)
        {            
            Common.Ndc.NdcFile ts = new Common.Ndc.NdcFile();
            try
            {
                // Kept so UzipFile can check that an .ndax file belongs to this same channel and
                // test.
                _downloadNdcChl = chl;                
                // One temp directory per server IP under the program folder; _downloadNdcDir also
                // decides where the network download and the cleanup thread work.
                _downloadNdcDir = Common.BTS.ExePath() + "\\NdaData\\tmp\\" + chl.SvrIP;
                DirectoryInfo dir = new DirectoryInfo(_downloadNdcDir);
                if (!dir.Exists)
                    dir.Create();              
                // The network-download list is reset to empty with index -1 because
                // SendGetNextNdcFile increments the index before reading it.
                _listDownloadNdcFileName.Clear();
                _listDownloadNdcFileSize.Clear();
                _listDownloadNdcFileIndex = -1;
                // The name joins the device type text, the device type in hex, device ID, Nuid,
                // real channel ID and test ID. A device type of 10 gives "A" in the second part.
                string strMainFileName = string.Format("{0}-{1:X}-{2}-{3}-{4}-{5}-Data", DevType.Text(Chl.DevType),
                    (int)Chl.Zwj.DevType, Chl.DevID, Chl.Zwj.Nuid, Chl.RealChlID, chl.TestID);
                ts.NdcVersion = Common.Ndc.NdcDefine.NdcVer.Version_320;
                ts.FilePathMain = _downloadNdcDir + "\\" + strMainFileName;
                UInt32 startSeqID = 0;
                UInt32 dfStartSeqID = 0;
                if (System.IO.File.Exists(ts.FullFilePathMain))
                {
                    // If the existing file fails to open, its error code is kept and the object is
                    // dropped. The block below then builds a fresh one, and startSeqID stays 0, so
                    // a new file is created.
                    if (!ts.OpenFile(true, false))
                    {
                        this._errCode = ts.ErrCode;
                        ts.CloseFile();
                        ts = null;
                    }
                    else
                    {                        
                        // Both resume points come from the existing file: the record count and the
                        // DF start sequence saved in it.
                        startSeqID = ts.DataCount();
                        dfStartSeqID = ts.GetSaveDfStartSeqID();
                    }
                }
                else
                    Common.LogFile.LogHit(string.Format("通道{0}-{1}下载NDC", chl.ToString(), chl.TestID));
                if (ts == null)
                {
                    ts = new Common.Ndc.NdcFile();
                    ts.NdcVersion = Common.Ndc.NdcDefine.NdcVer.Version_320;
                    ts.FilePathMain = _downloadNdcDir + "\\" + strMainFileName;
                }
                // The step data is loaded before CreateFile9, which takes it as input.
                _step9 = GetStep9();
                // A new file is created only when no records were found, which includes an
                // existing file that opened but holds zero records.
                if (startSeqID <= 0)
                {
                    //创建NDC文件
                    if (!ts.CreateFile9(_step9, startSeqID))
                    {
                        Common.LogFile.LogErr(string.Format("通道{0}创建NDC文件失败", chl.ToString()));
                        return string.Empty;
                    }
                    Common.LogFile.LogHit(string.Format("通道{0}-{1}创建NDC文件", chl.ToString(), chl.TestID));
                }             
                bool bFind = true;
                if (startSeqID > 0)
                {
                    // If the local count already reaches the database maximum, the DF download is
                    // skipped, but log data below is still fetched and saved. For example, 5000
                    // local records against a maximum of 5000 skips it.
                    int dataCount = MySqlHelper9.GetChlTestDataSnMax(Chl.SvrIP, Chl.Zwj.Nuid, Chl.RealChlID, chl.TestID);
                    if (dataCount > 0 && startSeqID >= dataCount)
                    {
                        bFind = false;
                    } 
                }
                // 联动通道集合
                List<SqlChlInfo> moveChls = MySqlHelper9.GetMoveFromChls(Chl.SvrIP, Chl.Zwj.Nuid, (uint)Chl.UnitID, Chl.RealChlID, chl.TestID);
                if (bFind)
                {
                    // 非联动
                    if(moveChls == null || moveChls.Count == 0)
                    {
                        // The count runs from dfStartSeqID onward; zero or a failed query both
                        // count as failure here.
                        int dfCount = MySqlHelper9.GetChlDfTableDataCount(Chl.SvrIP, Chl.Zwj.Nuid, Chl.RealChlID, chl.TestID, dfStartSeqID);
                        if (dfCount <= 0)
                        {
                            Common.LogFile.LogErr(string.Format("通道{0}从数据库表bts902_data_df_blob获取数据条数失败!", chl.ToString()));
                            return string.Empty;
                        }
                        Common.LogFile.LogHit(string.Format("通道{0}-{1}获取bts902_data_df_blob表数据条数{2}", chl.ToString(), chl.TestID, dfCount));
                        //3000条下载任务,进行分割提高下载简体工作加载
                        int nDownloadTask = (dfCount - 1) / 3000 + 1;
                        Common.Ndc.NdcFile.DownloadDfTask parentTask = null;
                        Common.Ndc.NdcFile.BlockDfData preBlock = null;
                        for (int i = 0; i < nDownloadTask; i++)
                        {
                            // Each later batch starts one past the Max of the last subtask of the
                            // batch before it.
                            if (i > 0 && parentTask != null)
                                dfStartSeqID = parentTask.Max + 1;
                            List<Common.Ndc.NdcFile.DownloadDfTask> listTask;
                            uint maxTestDataRID;
                            int dfCountByStartSeq;
                            // Returns the subtasks covering up to 3000 rows from dfStartSeqID,
                            // plus maxTestDataRID, which every SaveDfData9 call in this batch
                            // receives.
                            if (!MySqlHelper9.GetChlDownloadDfTask(Chl.SvrIP, Chl.Zwj.Nuid, Chl.RealChlID, chl.TestID, dfStartSeqID, 3000, out listTask, out maxTestDataRID, out dfCountByStartSeq))
                            {
                                Common.LogFile.LogErr(string.Format("通道{0}从数据库获取下载DF数据任务失败!", chl.ToString()));
                                return string.Empty;
                            }
                            int subCount = listTask.Count;
                            for (int task = 0; task < subCount; task++)
                            {
                                Common.Ndc.NdcFile.DownloadDfTask subTask = listTask[task];
                                // preBlock hands in the last block saved so far, which is null for
                                // the very first subtask.
                                Dictionary<uint, Common.Ndc.NdcFile.BlockDfData> dicDfData = MySqlHelper9.GetChlDfData(Chl.SvrIP, chl.TestID, subTask, preBlock, dfStartSeqID);
                                if (dicDfData == null || dicDfData.Count <= 0)
                                {
                                    Common.LogFile.LogErr(string.Format("通道{0}-{1}从数据库获取DF数据({2}~{3})失败!", chl.ToString(), chl.TestID, subTask.Min, subTask.Max));
                                    return string.Empty;
                                }
                                bool bLastTask = false;
                                // Only the final subtask of the final batch is flagged as the last
                                // write to SaveDfData9.
                                if (i == nDownloadTask - 1 && task == subCount - 1)
                                {
                                    bLastTask = true;
                                }
                                if (!ts.SaveDfData9(dicDfData.Values.ToList(), maxTestDataRID, bLastTask))
                                {
                                    Common.LogFile.LogErr(string.Format("通道{0}-{1}保存NDC测试数据({2}~{3})失败!", chl.ToString(), chl.TestID, subTask.Min, subTask.Max));
                                    return string.Empty;
                                }
                                Common.LogFile.LogHit(string.Format("通道{0}-{1}保存NDC测试数据({2}~{3})", chl.ToString(), chl.TestID, subTask.Min, subTask.Max));
                                preBlock = dicDfData.Values.Last();
                            }
                            // An empty task list leaves parentTask unchanged, so the next batch
                            // repeats the same start sequence.
                            if(listTask.Count > 0)
                            {
                                parentTask = listTask.Last();
                            }
                        }
                    }
                    else
                    {                        
                        // The source channels come first and the current channel is appended last.
                        // Its data is therefore written after theirs, and the last-write flag can
                        // only fall on it.
                        List<SqlChlInfo> listChlInfo = new List<SqlChlInfo>();
                        listChlInfo.AddRange(moveChls);
                        listChlInfo.Add(new SqlChlInfo()
                        {
                            ZwjNuid = chl.Zwj.Nuid,
                            UnitID = (uint)Chl.UnitID,
                            ChlID = (uint)Chl.RealChlID,
                            TestID = chl.TestID
                        });
                        // parentTask and preBlock are shared across all channels, so each
                        // channel's reads continue after the Max reached by the channel before it.
                        Common.Ndc.NdcFile.DownloadDfTask parentTask = null;
                        Common.Ndc.NdcFile.BlockDfData preBlock = null;
                        for (int dataDf = 0; dataDf < listChlInfo.Count; dataDf++)
                        {
                            var spec = listChlInfo[dataDf];
                            int dfCount = MySqlHelper9.GetChlDfTableDataCount(Chl.SvrIP, spec.ZwjNuid, (int)spec.ChlID, spec.TestID, dfStartSeqID);
                            // A missing count skips an earlier source channel but is fatal for the
                            // final entry, which is the current channel.
                            if (dfCount <= 0)
                            {
                                if (dataDf == listChlInfo.Count - 1)
                                {
                                    Common.LogFile.LogErr(string.Format("通道{0}从数据库表bts902_data_df_blob获取数据条数失败!", spec.ToString()));
                                    return string.Empty;
                                }
                                else
                                    continue;
                            }
                            Common.LogFile.LogHit(string.Format("通道{0}-{1}获取bts902_data_df_blob表数据条数{2}", spec.ToString(), spec.TestID, dfCount));
                            int nDownloadTask = (dfCount - 1) / 3000 + 1;
                            for (int i = 0; i < nDownloadTask; i++)
                            {
                                // Unlike the single-channel loop, this also applies to batch 0
                                // once any earlier channel has set parentTask.
                                if (parentTask != null)
                                    dfStartSeqID = parentTask.Max + 1;
                                List<Common.Ndc.NdcFile.DownloadDfTask> listTask;
                                uint maxTestDataRID;
                                int dfCountByStartSeq;
                                if (!MySqlHelper9.GetChlDownloadDfTask(Chl.SvrIP, spec.ZwjNuid, (int)spec.ChlID, spec.TestID, dfStartSeqID, 3000,
                                    out listTask, out maxTestDataRID, out dfCountByStartSeq))
                                {
                                    // For an earlier channel, continue moves to that channel's
                                    // next batch, not to the next channel.
                                    if (dataDf == listChlInfo.Count - 1)
                                    {
                                        Common.LogFile.LogErr(string.Format("通道{0}从数据库获取下载DF数据任务失败!", spec.ToString()));
                                        return string.Empty;
                                    }
                                    else
                                        continue;
                                }
                                int subCount = listTask.Count;
                                for (int task = 0; task < subCount; task++)
                                {
                                    Common.Ndc.NdcFile.DownloadDfTask subTask = listTask[task];
                                    Dictionary<uint, Common.Ndc.NdcFile.BlockDfData> dicDfData = MySqlHelper9.GetChlDfData(Chl.SvrIP, spec.TestID, subTask, preBlock, dfStartSeqID);
                                    if (dicDfData == null || dicDfData.Count <= 0)
                                    {
                                        Common.LogFile.LogErr(string.Format("通道{0}-{1}从数据库获取DF数据({2}~{3})失败!", spec.ToString(), spec.TestID, subTask.Min, subTask.Max));
                                        return string.Empty;
                                    }
                                    bool bLastTask = false;
                                    // The last-write flag here also requires the current channel,
                                    // which is the final entry in the list.
                                    if (i == nDownloadTask - 1 && task == subCount - 1 && dataDf == listChlInfo.Count - 1)
                                    {
                                        bLastTask = true;
                                    }
                                    if (!ts.SaveDfData9(dicDfData.Values.ToList(), maxTestDataRID, bLastTask))
                                    {
                                        Common.LogFile.LogErr(string.Format("通道{0}-{1}保存NDC测试数据({2}~{3})失败!", spec.ToString(), spec.TestID, subTask.Min, subTask.Max));
                                        return string.Empty;
                                    }
                                    Common.LogFile.LogHit(string.Format("通道{0}-{1}保存NDC测试数据({2}~{3})", spec.ToString(), spec.TestID, subTask.Min, subTask.Max));
                                    preBlock = dicDfData.Values.Last();
                                }
                                if (listTask.Count > 0)
                                {
                                    parentTask = listTask.Last();
                                }
                            }
                        }
                    }
                }
                // 日志数据
                if (moveChls == null || moveChls.Count == 0)
                {
                    UInt64 startTime_ms, endTime_ms;
                    // The test's start and end times bound the log query that follows.
                    if (!MySqlHelper9.GetStartEndTime(_chl.SvrIP, 
                        this._chl.Zwj.Nuid,
                        this._chl.RealChlID, 
                        this._chl.TestID, 
                        out startTime_ms, 
                        out endTime_ms))
                    {
                        Common.LogFile.LogErr(string.Format("通道{0}获取开始结束时间失败!", chl.ToString()));
                        return string.Empty;
                    }
                    List<Common.Nda.NdaFile.NdaLog9> listLog;
                    if (!MySqlHelper9.GetChlAllLogData(this.Chl.SvrIP, (UInt16)chl.Zwj.DevType,
                        chl.DevID, chl.Zwj.Nuid, chl.UnitIDDisplay, this.Chl.RealChlID, chl.TestID
                        , startTime_ms, endTime_ms, out listLog))
                    {
                        Common.LogFile.LogErr(string.Format("通道{0}从数据库获取日志数据失败!", chl.ToString()));
                        return string.Empty;
                    }
                    if (!ts.SaveLogData9(listLog))
                    {
                        Common.LogFile.LogErr(string.Format("通道{0}保存NDC的LOG数据失败!", chl.ToString()));
                        return string.Empty;
                    }
                    Common.LogFile.LogHit(string.Format("通道{0}-{1}保存NDC日志数据", chl.ToString(), chl.TestID));
                }
                else
                {
                    // Logs from every channel are joined in list order. Channels whose time range
                    // or log query fails are only logged and skipped, and SaveLogData9 still runs
                    // even if nothing was gathered.
                    List<Common.Nda.NdaFile.NdaLog9> listAllLog = new List<Common.Nda.NdaFile.NdaLog9>();
                    List<SqlChlInfo> listChlInfo = new List<SqlChlInfo>();
                    listChlInfo.AddRange(moveChls);
                    listChlInfo.Add(new SqlChlInfo()
                    {
                        ZwjNuid = chl.Zwj.Nuid,
                        UnitID = (uint)Chl.UnitID,
                        ChlID = (uint)Chl.RealChlID,
                        TestID = chl.TestID
                    });
                    for (int dataLog = 0; dataLog < listChlInfo.Count; dataLog++)
                    {
                        var specChl = listChlInfo[dataLog];
                        UInt64 startTime_ms, endTime_ms;
                        if (!MySqlHelper9.GetStartEndTime(_chl.SvrIP,
                            specChl.ZwjNuid,
                            (int)specChl.ChlID,
                            specChl.TestID,
                            out startTime_ms,
                            out endTime_ms))
                        {
                            Common.LogFile.LogErr(string.Format("通道{0}获取开始结束时间失败!", specChl.ToString()));
                            continue;
                        }
                        List<Common.Nda.NdaFile.NdaLog9> listLog;
                        if (!MySqlHelper9.GetChlAllLogData(this.Chl.SvrIP, (UInt16)chl.Zwj.DevType,
                            chl.DevID, specChl.ZwjNuid, (int)specChl.UnitID, (int)specChl.ChlID, specChl.TestID
                            , startTime_ms, endTime_ms, out listLog))
                        {
                            Common.LogFile.LogErr(string.Format("通道{0}从数据库获取日志数据失败!", chl.ToString()));
                            continue;
                        }
                        listAllLog.AddRange(listLog);
                    }
                    if (!ts.SaveLogData9(listAllLog))
                    {
                        Common.LogFile.LogErr(string.Format("通道{0}保存NDC的LOG数据失败!", chl.ToString()));
                        return string.Empty;
                    }
                    Common.LogFile.LogHit(string.Format("通道{0}-{1}保存NDC日志数据", chl.ToString(), chl.TestID));
                }
                 
                // The bare name is stored in the shared field; OnNdcInfoSuccess also overwrites
                // this field with the server's name.
                _downloadNdcMainFileName = strMainFileName;  
        
                return _downloadNdcDir + "\\" + _downloadNdcMainFileName;                
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("ChildFrame.DownloadNdc {0}", ex.ToString()));
                return string.Empty;
            }
            finally
            {
                // Runs on every exit, including the early empty-string returns, so the NDC file is
                // always closed once built.
                if (ts != null)
                    ts.CloseFile();
                // A cleanup thread starts on every exit. IsBackground keeps it from holding the
                // process open.
                new Thread(new ThreadStart(RunThreadDelOutTimeTmpFile)) { IsBackground = true }.Start();
            }
        }   

        /// <summary>
        /// Returns true only once the client reports IsDisported. It returns false on connect
        /// timeout, a dropped connection, 10 seconds without a data event, or an exception. The
        /// real work happens in the event handlers, which update the shared fields this loop polls.
        /// </summary>
        private bool RunDownload(Channel chl)
        {
            Network.DownloadClientNdc client = null;
            try
            {
                _isDownloadNdcOnline = false;
                client = new Network.DownloadClientNdc(chl.SvrIP, this, Network.Client.DownloadNdcPort);
                client.OnLineMsg += new Network.NetMsg(Client_OnLineMsg);
                // The configured timeout, in seconds, becomes 100 ms polls. A 5 s setting gives 50
                // polls, ending early once CONNECTOK sets _isDownloadNdcOnline.
                for (int i = 0; i < Common.TestSimuIni.GetConnectNetTimeout() * 10; i++)
                {
                    Thread.Sleep(100);
                    if (_isDownloadNdcOnline)
                        break;
                }
                if (!_isDownloadNdcOnline)
                {
                    Common.LogFile.LogErr(string.Format("通道{0} NDC文件下载网络连接失败", chl.ToString()));
                    return false;
                }
                // A list left by an earlier attempt means bytes may still be buffered. They are
                // flushed so each local file's length reflects them before resume offsets are
                // worked out.
                if (_listDownloadNdcFileName.Count > 0)
                {
                    SaveBufToFile();
                    if (_listDownloadNdcFileIndex >= 0)
                        _listDownloadNdcFileIndex--;
                    _downloadNdcCurrFilePos = 0;
                    lock (_lockNdcBuf)
                    {
                        _downloadNdcBuf.Clear();
                    }
                }
                // The file list is requested from index 0; OnNdcInfoSuccess requests any further
                // pages.
                client.SendGetNdcInfo((byte)chl.DevType, chl.DevID, chl.UnitID, chl.ChlID, chl.TestID, 0);
                // This is the watchdog baseline; the info and data handlers refresh it whenever a
                // response arrives.
                _lastRecDF = DateTime.Now;
                while (true)
                {
                    if (client.IsDisported)
                    {
                        return true;
                    }
                    if (!client.Connected)
                    {
                        Common.LogFile.LogErr(string.Format("通道{0} NDC下载过程中连接断开，下载异常", chl.ToString()));
                        return false;
                    }
                    // The 10-second limit is measured from the last handler update, not from the
                    // start of the download.
                    if ((DateTime.Now - _lastRecDF).TotalSeconds > 10)
                    {
                        Common.LogFile.LogErr(string.Format("通道{0} NDC下载连接长时间未收到DF数据包，下载异常", chl.ToString()));
                        return false;
                    }
                    Thread.Sleep(100);
                }
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("{0}", ex.ToString()));
                return false;
            }
            finally
            {
                if (client != null)
                {
                    // A new delegate with the same target and method compares equal, so this
                    // removes the handler added above before the client is disposed.
                    client.OnLineMsg -= new Network.NetMsg(Client_OnLineMsg);
                    client.Dispose();
                }
            }
        }

        /// <summary>
        /// Deletes .ndc files in the temp directory whose last write is at least the configured
        /// number of days old. A failure on one file is logged and the loop goes on to the next.
        /// </summary>
        private void RunThreadDelOutTimeTmpFile()
        {
            try
            {
                // Nothing is set until DownloadNdc9 has assigned the directory.
                if (string.IsNullOrWhiteSpace(_downloadNdcDir))
                    return;
                DirectoryInfo dir = new DirectoryInfo(_downloadNdcDir);
                foreach (FileInfo file in dir.GetFiles("*.ndc"))
                {
                    if ((DateTime.Now - file.LastWriteTime).TotalDays >= TestSimuIni.GetTempFileDays())
                    {
                        try
                        {
                            Common.LogFile.LogHit(string.Format("删除长时间未访问临时文件:{0}", file.FullName));
                            System.IO.File.Delete(file.FullName);
                        }
                        catch (Exception ex)
                        {
                            Common.LogFile.LogErr(string.Format("RunThreadDelOutTimeTmpFile1 {0}", ex.ToString()));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("RunThreadDelOutTimeTmpFile {0}", ex.ToString()));
            }
        }
        /// <summary>
        /// Routes each network event to its handler. All exceptions are caught and logged, so a
        /// failing handler does not propagate out of the event.
        /// </summary>
        private void Client_OnLineMsg(Network.NetEvent e)
        {
            try
            {
                using (FuncTime func = new FuncTime(string.Format("ChildFrame.Client_OnLineMsg {0}", e.MsgType)))
                {
                    switch (e.MsgType)
                    {
                        case Network.NetEvent.type.CONNECTOK:
                            this._isDownloadNdcOnline = true;
                            break;
                        // Buffered bytes are flushed when the connection closes, so received
                        // chunks still reach disk.
                        case Network.NetEvent.type.CONNECTCLOSE:
                            this._isDownloadNdcOnline = false;
                            SaveBufToFile();
                            break;
                        case Network.NetEvent.type.DOWNLOADNDCINFO_SUCCESS:
                            OnNdcInfoSuccess(e);
                            break;
                        case Network.NetEvent.type.DOWNLOADNDCINFO_FAILED:
                            OnNdcInfoFailed(e);
                            break;
                        case Network.NetEvent.type.DOWNLOADNDC_SUCCESS:
                            OnNdcDataSuccess(e);
                            break;
                        case Network.NetEvent.type.DOWNLOADNDC_FAILED:
                            OnNdcDataFailed(e);
                            break;
                    }
                }
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("ChildFrame.Client_OnLineMsg {0}", ex.ToString()));
            }
        }                

        /// <summary>
        /// Collects the server's file list one page at a time. With FileCount 25 and ten names per
        /// page, requests go out at index 10 and then 20. The page at 20 reaches 25, and
        /// downloading begins.
        /// </summary>
        private void OnNdcInfoSuccess(Network.NetEvent e)
        {
            _lastRecDF = DateTime.Now;
            MISC.ProtocGetNdcInfoResp resp = (MISC.ProtocGetNdcInfoResp)e.Msg2;
            // A failed result disposes the client; RunDownload then notices the client has ended.
            if (!Network.Client.ResultSuccess(resp.Result))
            {
                Common.LogFile.LogErr(string.Format("{0}-{1}-{2}-{3}-{4}获取NDC信息失败：{5}", resp.DevType, resp.DevID, resp.UnitID,
                    resp.ChlID, resp.TestID, resp.Result));
                e.Client.Dispose();
                return;
            }
            bool isFirstSeg = false;
            // A page at index 0 starts a new list. isFirstSeg reflects only the page that
            // completes the list, so the progress baseline is reset only when one page held every
            // name.
            if (resp.FileIndex == 0)
            {
                _listDownloadNdcFileName.Clear();
                _listDownloadNdcFileSize.Clear();
                _listDownloadNdcFileIndex = -1;
                isFirstSeg = true;
            }
            _downloadNdcMainFileName = resp.MainNdcFileName;
            _listDownloadNdcFileName.AddRange(resp.NdcFilesList);
            _listDownloadNdcFileSize.AddRange(resp.NdcFileSizeList);
            if (resp.FileIndex + resp.NdcFilesList.Count < resp.FileCount)
            {
                Network.DownloadClientNdc client = e.Client as Network.DownloadClientNdc;
                client.SendGetNdcInfo((byte)resp.DevType, (UInt16)resp.DevID, (byte)resp.UnitID, resp.ChlID, resp.TestID,
                    resp.FileIndex + (UInt32)resp.NdcFilesList.Count);
            }
            else
            {
                // May seed the temp directory from an .ndax file, so the offset check below
                // resumes from those copies.
                this.UzipFile();                
                // Refreshed again so time spent copying files does not count toward RunDownload's
                // 10-second limit.
                _lastRecDF = DateTime.Now;
                SendGetNextNdcFile(e.Client as Network.DownloadClientNdc, e.DevType, e.DevID, isFirstSeg);
            }            
        }

        /// <summary>
        /// Copies .ndc files out of the .ndax at SaveAsPath into the temp directory. This happens
        /// only when that file exists, the main file is not yet in the temp directory, and the
        /// TestInfo.xml beside the opened data matches the downloading channel and test.
        /// </summary>
        private void UzipFile()
        {
            Common.Ndc.NdcFile file9990 = null;
            try
            {
                if (this._downloadNdcChl == null)
                    return;
                if (Path.GetExtension(SaveAsPath).ToUpper() != ".NDAX" ||
                    !System.IO.File.Exists(SaveAsPath))
                    return;
                if (System.IO.File.Exists(_downloadNdcDir + "\\" + _downloadNdcMainFileName))
                    return;
                string errCode = string.Empty;
                file9990 = Ndax.OpenFile(SaveAsPath, null, ref errCode);
                if (file9990 == null)
                    return;
                string testInfoPath = Path.GetDirectoryName(file9990.FullFilePathMain) + "\\TestInfo.xml";
                XmlTestInfo testInfo = new XmlTestInfo();
                testInfo.LoadFile(testInfoPath);
                // Any mismatch in server, device, unit, channel or test ID leaves the temp
                // directory untouched.
                if (this._downloadNdcChl.SvrIP != testInfo.Chl.SvrIP ||
                    this._downloadNdcChl.DevType != testInfo.Chl.DevType ||
                    this._downloadNdcChl.DevID != testInfo.Chl.DevID ||
                    this._downloadNdcChl.UnitID != testInfo.Chl.UnitID ||
                    this._downloadNdcChl.ChlID != testInfo.Chl.ChlID ||
                    this._downloadNdcChl.TestID != testInfo.TestID)
                    return;
                DirectoryInfo dirInfo9990 = new DirectoryInfo(Path.GetDirectoryName(file9990.FullFilePathMain));
                if (!dirInfo9990.Exists)
                    return;
                Common.LogFile.LogHit("从ndax文件获取数据断点续传");
                string old = Path.GetFileNameWithoutExtension(_downloadNdcMainFileName);
                foreach (FileInfo info9990 in dirInfo9990.GetFiles("*.ndc"))
                {
                    // Every case-sensitive "data" in the path is replaced by the main file's name
                    // without its extension, and the file name is then taken. With main name "M",
                    // "data_1.ndc" becomes "M_1.ndc".
                    string fileName = Path.GetFileName(info9990.FullName.Replace("data", old));
                    string strPath = _downloadNdcDir + "\\" + fileName;
                    // File.Copy does not overwrite. If a target exists, the exception ends the
                    // loop, and the catch below logs it.
                    System.IO.File.Copy(info9990.FullName, strPath);
                }
                return;
            }
            catch (Exception exp)
            {
                Common.LogFile.LogErr(exp.ToString());
                return;
            }
            finally
            {
                // Runs on every exit, including the early returns that happen before the file is
                // opened.
                Ndax.CloseFile(SaveAsPath, file9990);                
            }            
        }

        /// <summary>
        /// Advances to the next listed file and asks the server for it from a resume offset.
        /// Running past the end of the list disposes the client, which ends the session.
        /// </summary>
        private void SendGetNextNdcFile(Network.DownloadClientNdc client, byte btDevType, UInt16 sDevID, bool bResetStartPos = true)
        {
            _listDownloadNdcFileIndex++;
            if (_listDownloadNdcFileIndex >= _listDownloadNdcFileName.Count)
            {
                Common.LogFile.LogHit("NDC文件下载完成");
                client.Dispose();
                return;
            }
            string fileName = _listDownloadNdcFileName[_listDownloadNdcFileIndex];
            long startPos = 0;
            string fullPath = _downloadNdcDir + "\\" + fileName;
            // An existing local file, other than one whose name contains "_es", resumes 8 KiB
            // before its end. A 100 KiB file restarts at 92 KiB, while a 12 KiB file gives 4 KiB,
            // which falls back to 0.
            if (IsPathInsideDir(_downloadNdcDir, fullPath) && System.IO.File.Exists(fullPath) && fileName.IndexOf("_es") < 0)
            {
                using (FileStream fs = new FileStream(fullPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    startPos = fs.Length;
                    startPos -= 8 * 1024;
                    if (startPos <= 4 * 1024)
                        startPos = 0;
                }
            }
            //更新最开始的信息
            if (bResetStartPos)
            {
                this._startPos = (UInt64)startPos;
            }            
            client.SendGetNdcData(btDevType, sDevID, fileName, (ulong)startPos);
        }

        private void OnNdcInfoFailed(Network.NetEvent e)
        {
            Common.LogFile.LogErr("下载NDC失败");
            e.Client.Dispose();
        }

        /// <summary>
        /// Handles one data chunk. A failed result or empty file name skips to the next file.
        /// Contiguous chunks of the same file collect in _downloadNdcBuf, which is keyed by
        /// _downloadNdcCurrFileName and based at _downloadNdcCurrFilePos.
        /// </summary>
        private void OnNdcDataSuccess(Network.NetEvent e)
        {
            _lastRecDF = DateTime.Now;
            MISC.ProtocGetNdcDataResp resp = (MISC.ProtocGetNdcDataResp)e.Msg2;
            if (!Network.Client.ResultSuccess(resp.Result))
            {
                Common.LogFile.LogErr(string.Format("{0}获取NDC数据失败：{1}", resp.NdcFileName, resp.Result));                
                SendGetNextNdcFile(e.Client as Network.DownloadClientNdc, e.DevType, e.DevID);
                return;
            }
            if (string.IsNullOrWhiteSpace(resp.NdcFileName))
            {
                Common.LogFile.LogErr(string.Format("获取NDC数据文件名为空"));                
                SendGetNextNdcFile(e.Client as Network.DownloadClientNdc, e.DevType, e.DevID);
                return;
            }
            byte[] data = resp.DataBuf.ToArray();
            // Progress uses the end of this chunk: its LocalPos plus its length.
            UpdateDownloadNdcProgress(_startPos, resp.LocalPos + (ulong)data.Count());
            // The lock keeps SaveBufToFile calls from the close event or RunDownload away from a
            // half-updated buffer. C# locks are reentrant, so the nested SaveBufToFile calls below
            // take the same lock safely.
            lock (_lockNdcBuf)
            {
                if (resp.EndFlag != 0)
                {
                    // A final chunk that does not extend the buffer first flushes the old bytes
                    // under their old name and base. It then rebases to this chunk so the chunk
                    // lands at its own offset.
                    if (_downloadNdcCurrFileName != resp.NdcFileName ||
                        (_downloadNdcCurrFilePos + (ulong)_downloadNdcBuf.Count != resp.LocalPos))
                    {
                        SaveBufToFile();
                        _downloadNdcCurrFileName = resp.NdcFileName;
                        _downloadNdcCurrFilePos = resp.LocalPos;
                    }
                    _downloadNdcBuf.AddRange(data);
                    SaveBufToFile();
                    _downloadNdcBuf.Clear();
                    // After the flush, the fields point at the final chunk's start, not its end;
                    // the next file's first chunk will rebase them anyway.
                    _downloadNdcCurrFileName = resp.NdcFileName;
                    _downloadNdcCurrFilePos = resp.LocalPos;
                    //读到一个文件尾部，下载下一个文件
                    SendGetNextNdcFile(e.Client as Network.DownloadClientNdc, e.DevType, e.DevID);
                }
                else if (_downloadNdcCurrFileName != resp.NdcFileName ||
                    (_downloadNdcCurrFilePos + (ulong)_downloadNdcBuf.Count != resp.LocalPos) ||
                    _downloadNdcBuf.Count >= 10 * 1024 * 1024)
                {
                    SaveBufToFile();
                    _downloadNdcBuf.Clear();
                    _downloadNdcCurrFileName = resp.NdcFileName;
                    _downloadNdcCurrFilePos = resp.LocalPos;
                    _downloadNdcBuf.AddRange(data);
                }
                else
                {
                    _downloadNdcBuf.AddRange(data);
                }
            }
            _lastRecDF = DateTime.Now;
        }

        /// <summary>
        /// Scales progress to at most 96, shared evenly among the listed files. With 4 files each
        /// gets 24. Index 2, baseline 0, size 1000 and position 500 gives 48 + 12 = 60.
        /// </summary>
        private void UpdateDownloadNdcProgress(UInt64 nStartFilePos, UInt64 nCurrFilePos)
        {
            double d_progress = 0;
            int nBeginProgress = 96;

            // Once the index passes the size list, progress is held at 96.
            if (_listDownloadNdcFileIndex >= _listDownloadNdcFileSize.Count)
            {
                d_progress = nBeginProgress;
            }
            else
            {
                double nAllFileProgress = (double)nBeginProgress / _listDownloadNdcFileSize.Count;
                double nCurrFileProgress = nAllFileProgress * _listDownloadNdcFileIndex + nAllFileProgress * (double)(nCurrFilePos - nStartFilePos) / (double)(_listDownloadNdcFileSize[_listDownloadNdcFileIndex] - nStartFilePos);
                d_progress = nCurrFileProgress;
            }
            _progress = (int)d_progress;
            if (this.ResetProgress != null)
            {
                this.ResetProgress(this, new ProgressEventArgs() { CurrProgress = _progress });                
            }
        }
            
        /// <summary>
        /// Writes the buffered bytes into the current file at _downloadNdcCurrFilePos. OpenOrCreate
        /// keeps any content already in the file, so writing at an offset does not shorten the
        /// file.
        /// </summary>
        private void SaveBufToFile()
        {
            lock (_lockNdcBuf)
            {
                try
                {
                    if (_downloadNdcBuf.Count <= 0)
                        return;             
                    string fullFilePath = _downloadNdcDir + "\\" + _downloadNdcCurrFileName;
                    // File names come from the server. A name whose resolved path leaves the
                    // download directory is refused.
                    if (!IsPathInsideDir(_downloadNdcDir, fullFilePath))
                    {
                        Common.LogFile.LogErr(string.Format("NDC文件路径不在下载目录内：{0}", _downloadNdcCurrFileName));
                        return;
                    }
                    Common.LogFile.LogDebug(string.Format("保存NDC文件：{0}", fullFilePath));
                    using (FileStream fs = new FileStream(fullFilePath, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.Read))
                    {
                        using (MyBinaryWriter writer = new MyBinaryWriter(fs))
                        {
                            writer.Seek((long)_downloadNdcCurrFilePos, SeekOrigin.Begin);
                            writer.Write(_downloadNdcBuf.ToArray());
                        }
                    }
                }
                catch (Exception ex)
                {
                    Common.LogFile.LogErr(string.Format("SaveBufToFile {0}", ex.ToString()));
                }
                finally
                {
                    // The buffer is cleared on every path, including a refused path or a failed
                    // write.
                    _downloadNdcBuf.Clear();                    
                }
            }
        }

        /// <summary>
        /// A failed transfer leaves that file as far as it got and moves on to the next one in the
        /// list.
        /// </summary>
        private void OnNdcDataFailed(Network.NetEvent e)
        {
            SendGetNextNdcFile(e.Client as Network.DownloadClientNdc, e.DevType, e.DevID);
        }

        /// <summary>
        /// Both paths are resolved to full form, so ".." segments are resolved before comparing. An
        /// empty or null input returns false.
        /// </summary>
        private static bool IsPathInsideDir(string dir, string path)
        {
            if (string.IsNullOrEmpty(dir) || string.IsNullOrEmpty(path))
                return false;
            // Adding a separator stops "C:\\x\\tmp" from matching "C:\\x\\tmp2\\f". Trimming first
            // prevents a doubled separator when the directory already ends with one.
            string baseFull = Path.GetFullPath(dir).TrimEnd('\\', '/') + Path.DirectorySeparatorChar;
            string full = Path.GetFullPath(path);
            // The comparison ignores case.
            return full.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }

        #endregion
    }
}
