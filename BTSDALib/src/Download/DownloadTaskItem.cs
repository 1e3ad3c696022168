/*
 * Downloads one test channel's data into a local NDA file, then copies, opens or exports it.
 * InitTaskSql loads test, range, note, parallel-channel and step information from the SQL server.
 * StartDownLoad writes the file head and info sections and starts a staged pipeline tracked in
 * _progress: version and SN info over Client, GUID files through DownloadStepGuidFileManager, then
 * main and auxiliary records, either from DownloadClient80 in compressed blocks or directly from
 * local NDC files. Network replies arrive through _downLoadClient_OnLineMsg and advance the stage.
 * _lastActionTime feeds the OnTimer watchdog, which calls ContinueOrOnTime to resume a stalled
 * stage from _currSeqID and _ndaExist.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using Common;
using System.IO;
using Common.Nda;
using NdaStep = Common.Nda.NdaStep;
using Network;
using ICSharpCode.SharpZipLib.Zip;

namespace BTSDALib.Download
{
    /// <summary>
    /// Implements IStepDownloadGuidFile so the GUID file manager, which DownloadGuidFile creates
    /// and hands this object, can call back. IDisposable releases the network clients, the output
    /// file and that manager. Events run synchronously on whichever thread runs the triggering
    /// method: ResetStatus follows most status changes, and ResetProgress follows every size
    /// assignment.
    /// </summary>
    public class DownloadTaskItem : IDisposable, IStepDownloadGuidFile
    {
        #region 实现IStepDownloadGuidFile接口
        /// <summary>
        /// Only refreshes the watchdog timestamp, so OnTimer does not treat a slow GUID transfer as
        /// stalled and restart the GUID stage after 20 seconds.
        /// </summary>
        public void DownloadHeartBeat()
        {
            _lastActionTime = DateTime.Now;
        }

        /// <summary>
        /// Completion callback for the GUID stage. It needs _listGuidFile as DownloadGuidFile built
        /// it, writes the simulation and GUID lists into the output file, then moves the job into
        /// the data-length stage.
        /// </summary>
        public void DownloadGuidFinish()
        {
            LogFile.LogDebug("下载GUID文件");
            // Runs only in the GUID stage, so a late callback from an earlier manager does
            // nothing.
            if (_progress == Progress.GUID)
            {
                //分拣出SIM图谱和GUID文件
                List<NdaFile.GuidFile> listGuid = new List<NdaFile.GuidFile>();
                // The name lsitSim is kept as it stands. Entries typed sim go here, and every
                // other type (temp and cmpt from GetGuidFile) goes into listGuid.
                List<NdaFile.GuidFile> lsitSim = new List<NdaFile.GuidFile>();
                foreach (NdaFile.GuidFile item in _listGuidFile)
                {
                    if (item.T == NdaFile.GuidFile.Type.sim)
                    {
                        lsitSim.Add(item);
                    }
                    else
                    {
                        listGuid.Add(item);
                    }
                }
                LogFile.LogDebug("加载SIM文件");
                foreach (NdaFile.GuidFile item in lsitSim)
                {
                    // Each simulation entry carries the step's simStep object as SimParam, set in
                    // GetGuidFile, and it is passed to SimFile.LoadSimFile before the list is
                    // saved.
                    SimFile.LoadSimFile(item.SimParam);
                }
                LogFile.LogDebug("保存SIM文件");
                NdaFilee.SaveSimFile(lsitSim);
                LogFile.LogDebug("保存GUID文件");
                NdaFilee.SaveGuidFile(listGuid);

                // Steps are written after the curve files, and then the data length is fetched.
                DownloadStep();
                GetDfInfoFromSvr();
            }
            else
            {
                // Logs the stage the job is actually in, so a completion that arrives after a
                // stage change is visible in the log but changes nothing.
                LogFile.LogErr(string.Format("当前流程为:{0}", _progress.ToString()));
            }
        }
        #endregion

        #region 常量与变量
        /// <summary>
        /// Compared against the loopback address in GetDfInfoFromSvr, ContinueOrOnTime and
        /// StartDownLoad. That value switches the job to reading data files locally and keeping an
        /// existing output file in place.
        /// </summary>
        private string _svrIP = string.Empty;
        /// <summary>
        /// 服务器IP
        /// </summary>
        public string SvrIP
        {
            get { return _svrIP; }
            set { _svrIP = value; }
        }
        private string _devRemark = string.Empty;
        public string DevRemark
        {
            get { return _devRemark; }
            set { _devRemark = value; }
        }
        private DevType.type _devType;
        public DevType.type DeviceType
        {
            get { return _devType; }
            set { _devType = value; }
        }
        private int _devID;
        public int DevID
        {
            get { return _devID; }
            set { _devID = value; }
        }
        private int _unitID;
        public int UnitID
        {
            get { return _unitID; }
            set { _unitID = value; }
        }
        private int _chlID;
        public int ChlID
        {
            get { return _chlID; }
            set { _chlID = value; }
        }
        private uint _testID;
        public uint TestID
        {
            get { return _testID; }
            set { _testID = value; }
        }
        private bool _isCurrTest;
        public bool IsCurrTest
        {
            get { return _isCurrTest; }
            set { _isCurrTest = value; }
        }
        private bool _exportExcel;
        public bool ExportExcel
        {
            get { return _exportExcel; }
            set { _exportExcel = value; }
        }
        /// <summary>
        /// Output file for the current run. StartDownLoad replaces it, the Status setter closes it
        /// when the job leaves running or continueWait, and Dispose closes it and sets it to null.
        /// </summary>
        private NdaFile _ndaFile;
        public NdaFile NdaFilee
        {
            get { return _ndaFile; }
            set { _ndaFile = value; }
        }
        /// <summary>
        /// 断点续传时原有的NDA文件
        /// </summary>
        private NdaFile _ndaExist = null;
        /// <summary>
        /// Assigned only through Status, apart from its default, so every change passes through the
        /// closing and deletion logic in the setter.
        /// </summary>
        private DownloadStatus.type _status;
        /// <summary>
        /// 下载状态，切换到非运行状态时关闭NDA文件
        /// </summary>
        public DownloadStatus.type Status
        {
            get { return _status; }
            set
            {
                // Setting the same state again is a no-op, so closing and deletion do not repeat.
                if (_status == value)
                    return;
                // Leaving running or continueWait closes the data file. Failure also waits for the
                // export process, kills it, and deletes the partial file.
                if (value != DownloadStatus.type.running && value != DownloadStatus.type.continueWait)
                {
                    if (_ndaFile != null)
                    {
                        _ndaFile.CloseFile();
                        if (value == DownloadStatus.type.failed)
                        {
                            LogFile.LogHit("延时5秒给BTSDAExport退出时间");
                            // This pause and the process search run on the thread that set Status,
                            // so any path that sets failed while a file is open blocks its caller
                            // for five seconds.
                            System.Threading.Thread.Sleep(5000);
                            // Only the first process returned by that name is killed. The partial
                            // file is deleted afterwards whether or not a process was found.
                            System.Diagnostics.Process[] myProcess = System.Diagnostics.Process.GetProcessesByName("BTSDAExport");
                            if (myProcess.Length > 0)
                            {
                                myProcess[0].Kill();
                                LogFile.LogHit("关闭进程BTSDAExport.exe");
                            }
                            // A failed delete is logged and not rethrown, so the status still
                            // becomes failed and the log line below still reports the deletion.
                            try
                            {
                                if (File.Exists(_ndaFile.FilePath))
                                {
                                    File.Delete(_ndaFile.FilePath);
                                }
                            }
                            catch (Exception ex)
                            {
                                LogFile.LogErr(string.Format("删除文件失败{0}", ex.ToString()));
                            }
                            LogFile.LogHit(string.Format("导出失败,删除NDA文件{0}", _ndaFile.FilePath));
                        }
                    }
                    else if (value == DownloadStatus.type.failed)
                    {
                        // With no output file there is nothing to close or delete, so failure is
                        // only logged with the task description from ToString.
                        LogFile.LogErr(string.Format("{0}下载失败", ToString()));
                    }
                }
                // The new value is stored only after the side effects, so a handler reading Status
                // during them still sees the old state.
                _status = value;
            }
        }
        private string _fileDirectory = string.Empty;
        public string FileDirectory
        {
            get { return _fileDirectory; }
            set { _fileDirectory = value; }
        }
        private string _customFileName = string.Empty;
        public string CustomFileName
        {
            get { return _customFileName; }
            set { _customFileName = value; }
        }

        public uint DevUid
        {
            // Combined id: device type × 10000 + device id. For example, type 3 with id 12 gives
            // 30012.
            get { return (uint)_devType * 10000 + (uint)_devID; }
        }
        private string _ndaPath = string.Empty;
        public string NdaPath
        {
            get { return _ndaPath; }
            // StartDownLoad later cuts the last four characters of this path off as the extension
            // before adding a timestamp, so the value is expected to end in .nda.
            set { _ndaPath = StrChg.TrimPath(value); }
        }
        private string _saveAsPath = string.Empty;
        public string SaveAsPath
        {
            get { return _saveAsPath; }
            set { _saveAsPath = StrChg.TrimPath(value); }
        }
        private string _remoteDirectory = string.Empty;
        public string RemoteDirectory
        {
            get { return _remoteDirectory; }
            set { _remoteDirectory = value; }
        }
        /// <summary>
        /// 得到文件全路径
        /// </summary>
        public string FilePath
        {
            // SetDownloadFinish compares this with NdaPath to decide whether a copy is needed.
            // With SaveAsPath out\a and ExportExcel false, this returns out\a.nda. With SaveAsPath
            // blank, it returns NdaPath itself.
            get
            {
                if (!string.IsNullOrWhiteSpace(SaveAsPath))
                {
                    if (this.ExportExcel)
                        return SaveAsPath + ".xls";
                    else
                        return SaveAsPath + ".nda";
                }
                else
                {
                    return this.NdaPath;
                }
            }
        }
        private bool _openWhenFinished = false;
        public bool OpenWhenFinished
        {
            get { return _openWhenFinished; }
            set { _openWhenFinished = value; }
        }
        private bool _isSaveAs = false;
        public bool IsSaveAs
        {
            get { return _isSaveAs; }
            set { _isSaveAs = value; }
        }
        private SystemSet.SaveAsNdaType _saveAsNdaType;
        public SystemSet.SaveAsNdaType SaveAsNdaTypee
        {
            get { return _saveAsNdaType; }
            set { _saveAsNdaType = value; }
        }
        private bool _renameIfNdaExist = false;
        public bool RenameIfNdaExist
        {
            get { return _renameIfNdaExist; }
            set { _renameIfNdaExist = value; }
        }
        /// <summary>
        /// 是否导出辅助通道
        /// </summary>
        private bool _isExportAux = true;
        public bool IsExportAux
        {
            get { return _isExportAux; }
            set { _isExportAux = value; }
        }
        /// <summary>
        /// Codes set through SetDownloadFaild or directly. Text maps every value except undefine to
        /// a resource string.
        /// </summary>
        public enum ErrType
        {
            undefine,
            noAnswer,		    //无应答
            noData,			    //不存在该测试
            openDataFailed,	    //打开数据库失败
            DataNotUploaded,	//数据尚未上传服务器或者未完全传送
            svrDisconnect,		//服务器断开连接
            cannotFindFile,     //服务器上没有找到数据文件
            offsetErr,			//数据偏移错误
            dbErr,              //服务器数据库操作错误
            noNewData,          //服务器无新数据
            networkErr,         //服务器端网络错误
            ndcVerErr,          //服务器端NDC文件版本错误
            unknowErr,          //服务器未知类型错误
            decompressFailed,//解压失败
            packetDecompressFailed, //数据包解包失败
            fileDonotOpen,      //文件尚未打开
            exportExcelFailed,  //导出Excel失败
            fileOpenedExist     //文件已打开正在使用中
        };
        private ErrType _errCode = ErrType.undefine;
        public ErrType ErrCode
        {
            get { return _errCode; }
            // ErrCode and ErrCodeStr are mutually exclusive. Setting either one clears the other.
            set { _errCode = value; _errCodeStr = string.Empty; }
        }
        /// <summary>
        /// Returns an empty string for undefine, since the switch has no case for it.
        /// </summary>
        public static string Text(ErrType t)
        {
            string text = string.Empty;
            switch (t)
            {
                case ErrType.noAnswer: text = Common.Resource.Resource.noAnswer; break;
                case ErrType.noData: text = Common.Resource.Resource.noData; break;
                case ErrType.openDataFailed: text = Common.Resource.Resource.openDataFailed; break;
                case ErrType.DataNotUploaded: text = Common.Resource.Resource.DataNotUploaded; break;
                case ErrType.svrDisconnect: text = Common.Resource.Resource.svrDisconnect; break;
                case ErrType.cannotFindFile: text = Common.Resource.Resource.cannotFindFile; break;
                case ErrType.offsetErr: text = Common.Resource.Resource.offsetErr; break;
                case ErrType.dbErr: text = Common.Resource.Resource.dbErr; break;
                case ErrType.noNewData: text = Common.Resource.Resource.noNewData; break;
                case ErrType.networkErr: text = Common.Resource.Resource.networkErr; break;
                case ErrType.ndcVerErr: text = Common.Resource.Resource.ndcVerErr; break;
                case ErrType.unknowErr: text = Common.Resource.Resource.unknowErr; break;
                case ErrType.decompressFailed: text = Common.Resource.Resource.decompressFailed; break;
                case ErrType.packetDecompressFailed: text = Common.Resource.Resource.packetDecompressFailed; break;
                case ErrType.fileDonotOpen: text = Common.Resource.Resource.fileDonotOpen; break;
                case ErrType.exportExcelFailed: text = Common.Resource.Resource.exportExcelFailed; break;
                case ErrType.fileOpenedExist: text = Common.Resource.Resource.fileOpenedExist; break;
                default:
                    break;
            }
            return text;
        }
        private string _errCodeStr = string.Empty;
        /// <summary>
        /// Holds error text from NdaFile.ErrCode or an exception message when no ErrType fits.
        /// StartDownLoad clears both this and ErrCode at each start.
        /// </summary>
        public string ErrCodeStr
        {
            get { return _errCodeStr; }
            set { _errCodeStr = value; _errCode = ErrType.undefine; }
        }
        private string _startTime = string.Empty;
        public string StartTime
        {
            get { return _startTime; }
            set { _startTime = value; }
        }
        private string _endTime = string.Empty;
        public string EndTime
        {
            get { return _endTime; }
            set { _endTime = value; }
        }
        /// <summary>
        /// Read from h_test rng_cur and multiplied by the parallel channel count in GetTestInfo. It
        /// is then passed to step conversion, to Unit.GetCurrScale, and, truncated to an integer,
        /// to the device info.
        /// </summary>
        private float _chgRange;
        public float ChgRange
        {
            get { return _chgRange; }
            set { _chgRange = value; }
        }
        private float _dchgRange;
        public float DChgRange
        {
            get { return _dchgRange; }
            set { _dchgRange = value; }
        }
        private int _voltRange;
        public int VoltRange
        {
            get { return _voltRange; }
            set { _voltRange = value; }
        }
        private int _auxVoltRange;
        public int AuxVoltRange
        {
            get { return _auxVoltRange; }
            set { _auxVoltRange = value; }
        }
        private int _auxTempRange;
        public int AuxTempRange
        {
            get { return _auxTempRange; }
            set { _auxTempRange = value; }
        }
        private string _barcode = string.Empty;
        public string Barcode
        {
            get { return _barcode; }
            set { _barcode = value; }
        }
        /// <summary>
        /// Filled by GetTestInfo with one entry per channel-map row. Index 0 is treated as the main
        /// channel: the local path starts its auxiliary loop at 1, and OnRespGetData advances the
        /// index from 0.
        /// </summary>
        private List<AuxType> _listAuxID = new List<AuxType>();
        public List<AuxType> ListAuxID
        {
            get { return _listAuxID; }
            set { _listAuxID = value; }
        }
        /// <summary>
        /// Base step set used for GUID lookup and step writing. GetStepInfo85 replaces it with the
        /// newest modification's steps.
        /// </summary>
        private Common.Step _currStep = new Common.Step();
        public Common.Step CurrStep
        {
            get { return _currStep; }
            set { _currStep = value; }
        }
        /// <summary>
        /// Earlier step modifications, written after the base steps by DownloadStep. Both step
        /// loaders fill this newest first.
        /// </summary>
        private List<ModifyStep> _listModifyStep = new List<ModifyStep>();
        public List<ModifyStep> ListModifyStep
        {
            get { return _listModifyStep; }
            set { _listModifyStep = value; }
        }
        /// <summary>
        /// One entry per note row. Indexes matter: the last row supplies the start-up battery mass,
        /// and row n supplies the mass for modification n.
        /// </summary>
        private List<TestNodeInfo> _listTestNoteInfo = new List<TestNodeInfo>();
        public List<TestNodeInfo> ListTestNodeInfo
        {
            get { return _listTestNoteInfo; }
            set { _listTestNoteInfo = value; }
        }
        private List<MultChl> _listMultChl = new List<MultChl>();
        public List<MultChl> ListMultChl
        {
            get { return _listMultChl; }
            set { _listMultChl = value; }
        }
        private string _productVersion = string.Empty;
        public string ProductVersion
        {
            get { return _productVersion; }
            set { _productVersion = value; }
        }
        private DateTime _lastHeartBeatTime = DateTime.Now;
        /// <summary>
        /// Watchdog timestamp. Server messages, extraction events, export progress and block reads
        /// all refresh it, and OnTimer measures the gap from it.
        /// </summary>
        private DateTime _lastActionTime = DateTime.Now;

        /// <summary>
        /// Raised without a lock right after the state changes they report, so handlers run on the
        /// same thread as the download logic.
        /// </summary>
        public event EventHandler ResetStatus;
        public event EventHandler ResetProgress;
        public event EventHandler StartDownloadEvent;
        public event EventHandler DownloadFailed;
        public event EventHandler DownloadFinished;
        public event EventHandler RefreshImage;
        #endregion

        #region ToString
        public override string ToString()
        {
            // Used in log lines. Device type 3, device 5, unit 2, channel 1 and test 77 with path
            // a.nda gives the enum name of type 3 followed by -5-2-1-77(a.nda).
            return string.Format("{0}-{1}-{2}-{3}-{4}({5})", _devType, _devID, _unitID, _chlID, _testID, NdaPath);
        }
        #endregion

        #region 下载状态变量
        /// <summary>
        /// 从服务器下载的数据总大小
        /// </summary>
        public ulong FileSize
        {
            get { return _fileSize; }
            // Every assignment raises ResetProgress, even when the value is unchanged, so bulk
            // loops that update ExistSize per block notify the listener each time.
            set
            {
                _fileSize = value;
                if (ResetProgress != null)
                    ResetProgress(this, new EventArgs());
            }
        }
        private ulong _fileSize;
        /// <summary>
        /// 已下载数据文件大小
        /// </summary>
        public ulong ExistSize
        {
            get { return _existSize; }
            set
            {
                _existSize = value;
                if (ResetProgress != null)
                    ResetProgress(this, new EventArgs());
            }
        }
        private ulong _existSize;
        /// <summary>
        /// Cleared at every start and set when a finished download switches to waiting for export.
        /// </summary>
        private bool _hasReport = false;
        public bool HasReport
        {
            get { return _hasReport; }
            set 
            {
                _hasReport = value;
            }
        }

        /// <summary>
        /// Connection for the data-length, main and auxiliary stages. _client below serves the
        /// version and SN stages, and GetDfInfoFromSvr drops it before the data client is made.
        /// </summary>
        private DownloadClient80 _downLoadClient = null;
        private Client _client = null;

        /// <summary>
        /// Updated from OnExportProgress and reset to 0 by StartExport.
        /// </summary>
        private int _exportProgress = 0;
        /// <summary>
        /// 导出进度，0~100，-1-已完成
        /// </summary>
        public int ExportProgress
        {
            get { return _exportProgress; }
            set { _exportProgress = value; }
        }

        /// <summary>
        /// 辅助通道下载时的索引
        /// </summary>
        private int _auxIndex;

        /// <summary>
        /// Resume point sent with every SendGetData. It comes from the old file on resume, advances
        /// in SaveDf80 after a successful write, and returns to 0 at each new auxiliary channel.
        /// </summary>
        private uint _currSeqID = 0;
        /// <summary>
        /// Highest sequence of a main record carrying a real sequence number, as seen by SaveDf80,
        /// DownloadNdc or the resume scan.
        /// </summary>
        private uint _maxSeqID = 0;
        /// <summary>
        /// Current pipeline stage. Watchdog recovery and the network callbacks branch on it, so it
        /// must be set before the action that leads to the next reply.
        /// </summary>
        private Progress _progress = Progress.sql;
        /// <summary>
        /// Consecutive export failures reported by OnExportProgress. It resets on success or on the
        /// third failure.
        /// </summary>
        private int iFailedCount = 0;
        /// <summary>
        /// Recreated by each DownloadGuidFile call and disposed by Dispose.
        /// </summary>
        DownloadStepGuidFileManager _guidManager = null;
        /// <summary>
        /// Built by DownloadGuidFile and read by DownloadGuidFinish, so the finish callback sees
        /// the list of the most recent GUID stage.
        /// </summary>
        List<NdaFile.GuidFile> _listGuidFile = new List<NdaFile.GuidFile>();
        #region 数据获取
        /// <summary>
        /// Members are declared in pipeline order, and OnContinueDownload relies on that with a
        /// range test from version to Aux.
        /// </summary>
        public enum Progress
        {
            /// <summary>
            /// 获取SQL信息中
            /// </summary>
            sql,
            version,
            sn,
            GUID,
            GetDataLen,
            /// <summary>
            /// Main
            /// </summary>
            Main,
            /// <summary>
            /// 辅助通道
            /// </summary>
            Aux,
            /// <summary>
            /// 等待导出
            /// </summary>
            WaitExport,
            /// <summary>
            /// 导出中
            /// </summary>
            Export,
            finish
        }

        #region 变量成属性
        public DateTime LastActionTime
        {
            get { return _lastActionTime; }
        }
        /// <summary>
        /// 当前已最大数据序号
        /// </summary>
        public uint MaxSeqID
        {
            get { return _maxSeqID; }
        }
        public Progress CurrProgress
        {
            get { return _progress; }
            set { _progress = value; }
        }


        /// <summary>
        /// Window handle handed to the viewer and export programs. A zero handle is logged on get
        /// and set but still accepted; StartExport and SetDownloadFinish read the field directly.
        /// </summary>
        public IntPtr ReceiveHandle
        {
            get
            {
                if (_receiveHandle == IntPtr.Zero)
                {
                    LogFile.LogErr("ReceiveHandle = 0");
                }
                return _receiveHandle;
            }
            set
            {
                _receiveHandle = value;
                if (_receiveHandle == IntPtr.Zero)
                {
                    LogFile.LogErr("ReceiveHandle = 0");
                }
            }
        }
        #endregion
        #endregion

        /// <summary>
        /// Passed to every Client created for the version and SN stages.
        /// </summary>
        private SysConfigParam.Language_Tpye _language;
        public SysConfigParam.Language_Tpye Language
        {
            get { return _language; }
            set { _language = value; }
        }
        #endregion
     
        #region 数据库初始化
        /// <summary>
        /// 当从数据库刷新这个任务时做的操作
        /// </summary>
        public void InitTaskSql()
        {
            // A zero test id means the running test is wanted. IsCurrTest is set so DownloadSnInfo
            // can send id 0 to older servers.
            if (TestID == 0)
            {
                IsCurrTest = true;
                int tryCount = 0;
                // Tries the current test id up to 4 times. It stays 0 if none is found, and
                // StartDownLoad then fails with noData.
                while (TestID == 0)
                {
                    TestID = MySql.GetCurrTestID(SvrIP, (byte)DeviceType, DevID, UnitID, ChlID);
                    if (++tryCount > 3)
                        break;
                }
            }
            // Order matters: GetStepInfo reads ListTestNodeInfo for battery mass and ChgRange for
            // step conversion, and both are filled by GetTestInfo.
            GetTestInfo();
            GetStepInfo();
        }
        #endregion

        #region 设置为等待下载，终止下载，继续下载，重新下载，开始下载
        /// <summary>
        /// 终止下载
        /// </summary>
        public void OnStopDownload()
        {
            // Finished, failed, exporting and stopped jobs are left alone. Every other state,
            // including wait, becomes stop.
            try
            {
                if (Status == DownloadStatus.type.finish || Status == DownloadStatus.type.failed ||
                    Status == DownloadStatus.type.exporting || Status == DownloadStatus.type.stop)
                {
                    return;
                }
                // Status turns stop before the clients are closed, so a disconnect notice handled
                // afterwards by OnSvrOffline no longer sees running and does not fail the job.
                Status = DownloadStatus.type.stop;
                DisposeClient();
                if (ResetStatus != null)
                    ResetStatus(this, new EventArgs());
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// 继续下载
        /// </summary>
        public void OnContinueDownload()
        {
            // Only a stopped job can resume. Any exception is logged and swallowed, leaving the
            // status as it was at the point of failure.
            try
            {
                if (Status != DownloadStatus.type.stop)
                {
                    return;
                }
                LogFile.LogHit(string.Format("接续下载任务:{0}", ToString()));
                // Resume depends on the stage. The data stages need the existing file opened and
                // its head readable, and continueWait is used in place of a fresh start.
                if (_progress == Progress.sql)
                {
                    // In the sql stage the job goes back to wait instead of continueWait.
                    Status = DownloadStatus.type.wait;
                }
                else if (_progress >= Progress.version && _progress <= Progress.Aux)
                {
                    // The output file object can be missing if the job was stopped before
                    // StartDownLoad created one or after Dispose cleared it.
                    if (NdaFilee == null)
                    {
                        NdaFilee = new NdaFile();
                        NdaFilee.FilePath = NdaPath;
                    }
                    if (File.Exists(NdaPath))
                    {
                        // A file locked by another process is treated as finished, not
                        // overwritten.
                        if (MyFile.IsFileInUse(NdaPath))
                        {
                            LogFile.LogHit(string.Format("文件{0}已经打开，终止下载", NdaPath));
                            FileSize = (ulong)MyFile.GetFileLength(NdaPath);
                            SetDownloadFinish();
                            return;
                        }
                        else if (NdaFilee.OpenFile(false) == false || NdaFilee.ReadHead() == false)
                        {
                            LogFile.LogErr(string.Format("打开NDA文件{0}失败或读取Head失败", NdaFilee.FilePath));
                            Status = DownloadStatus.type.failed;
                            // Stores NdaFile's own error text. Setting failed above has already
                            // closed the file and deleted it.
                            ErrCodeStr = NdaFilee.ErrCode;
                        }
                        else
                            Status = DownloadStatus.type.continueWait;
                    }
                    else
                    {
                        Status = DownloadStatus.type.wait;
                        LogFile.LogErr(string.Format("任务{0}文件不存在，重新下载", ToString()));
                    }
                }
                else if (_progress == Progress.WaitExport)
                {
                    // Export and finish stages match no branch here, so the status stays stop
                    // while ResetStatus is still raised.
                    Status = DownloadStatus.type.waitExport;
                }
                if (ResetStatus != null)
                    ResetStatus(this, new EventArgs());
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// 重新下载
        /// </summary>
        public void RestartDownload()
        {
            // The state is reset only when a data client existed. StartDownLoad resets the
            // progress fields again in any case.
            if (_downLoadClient != null)
            {
                _downLoadClient.Disconnect();
                _downLoadClient.Dispose();
                _downLoadClient = null;
                NdaFilee.CloseFile();
                OpenWhenFinished = false;
                ExistSize = 0;
                _currSeqID = 0;
                _maxSeqID = 0;
                _progress = Progress.sql;
            }
            // Runs whether or not a client existed; StartDownLoad performs the full reset of
            // progress fields.
            LogFile.LogHit(string.Format("重新下载任务:{0}", ToString()));
            StartDownLoad();
        }

        /// <summary>
        /// 开始下载
        /// </summary>
        public void StartDownLoad()
        {
            // Raised before the test id check, so listeners see every start attempt, including one
            // that fails at once with noData.
            if(StartDownloadEvent != null)
                StartDownloadEvent(this,new EventArgs());
            if (TestID == 0)
            {
                SetDownloadFaild(ErrType.noData);
                return;
            }
            // Set to running before anything is written. The Status setter then keeps the file
            // open, and OnSvrOffline treats disconnects as failures.
            _hasReport = false;
            Status = DownloadStatus.type.running;
            if (ResetStatus != null)
                ResetStatus(this, new EventArgs());
            _progress = Progress.sql;
            _currSeqID = 0;
            _maxSeqID = 0;
            _auxIndex = 0;
            // Both error fields are cleared. Each setter clears the other, so after these two
            // lines both are empty.
            ErrCode = ErrType.undefine;
            ErrCodeStr = string.Empty;
            // A new file object is made at each start, pointing at NdaPath. Any earlier resume
            // state is replaced only when CheckExistFile succeeds.
            NdaFilee = new NdaFile();
            NdaFilee.FilePath = NdaPath;
            if (System.IO.File.Exists(NdaPath))
            {
                // A file held by another process ends the job as finished, with FileSize taken
                // from the existing file's length.
                if (MyFile.IsFileInUse(NdaPath))
                {
                    LogFile.LogHit(string.Format("文件{0}已经打开，终止下载", NdaPath));
                    FileSize = (ulong)MyFile.GetFileLength(NdaPath);
                    SetDownloadFinish();
                    return;
                }
                else
                {
                    if (SvrIP != "127.0.0.1")
                    {
                        // Renames the existing file with a timestamp suffix and then checks it for
                        // resume. The local-store path keeps the file as it is.
                        string newNdaPath = System.IO.Path.GetFullPath(NdaPath).Substring(0, NdaPath.Length - 4) + DateTime.Now.ToString("_yyyyMMddHHmmssms") + ".nda";
                        LogFile.LogHit(string.Format("将原有文件{0}更改为{1}", NdaPath, newNdaPath));
                        System.IO.File.Move(NdaPath, newNdaPath);
                        // When the renamed file is unusable for resume, this deletes NdaPath, not
                        // the renamed file.
                        if (CheckExistFile(newNdaPath) == false)
                        {
                            LogFile.LogHit(string.Format("删除原有文件{0}", newNdaPath));
                            System.IO.File.Delete(NdaPath);
                        }
                    }
                    else
                    {
                        LogFile.LogHit(string.Format("删除原有文件{0}", NdaPath));
                    }
                }
            }
            // Failure here sets failed directly, which closes the file and deletes it. Unlike
            // SetDownloadFaild, this path raises no DownloadFailed event.
            if (NdaFilee.OpenFile(false) == false)
            {
                LogFile.LogErr(string.Format("NDA文件:{0}打开失败!", NdaFilee.FilePath));
                Status = DownloadStatus.type.failed;
                ErrCodeStr = NdaFilee.ErrCode;
                if (ResetStatus != null)
                    ResetStatus(this, new EventArgs());
                return;
            }
            // Sizes are cleared before the head is written, so the progress listener starts from
            // zero for this run.
            FileSize = 0;
            ExistSize = 0;
            // Auxiliary ranges come from GetTestInfo and are written before the head.
            NdaFilee.SetAuxRange(AuxVoltRange, AuxTempRange);
            // Takes battery mass from the last note row when a step with a valid rate type exists.
            // Otherwise the default mass is one base unit.
            if (CurrStep != null && CurrStep.RateTypee <= Common.Step.RateType.Quit && ListTestNodeInfo.Count > 0)
            {
                NdaFilee.SetBatteryMass((uint)ListTestNodeInfo[ListTestNodeInfo.Count - 1].BatteryMass);
            }
            else
            {
                NdaFilee.SetBatteryMass((uint)SystemUnit.ToBaseValue(1, Unit.UnitIndex.Mass));
            }
            // Write order is head, device info, auxiliary channel list, then test info. FileSize
            // afterwards measures all four sections.
            NdaFilee.WriteHead();
            DownloadDevInfo();
            DownloadAuxChlInfo();
            DownloadTestInfo();
            // ExistSize equals FileSize here. The data stage later adds an estimate to FileSize,
            // so progress starts from the header length.
            FileSize = NdaFilee.FileSize;
            ExistSize = FileSize;
            LogFile.LogDebug(string.Format("下载完工步后文件长度:{0}", FileSize));
            
            // Version download starts only while still running, so a failure in the earlier writes
            // stops the job here.
            if (Status == DownloadStatus.type.running)
            {
                // The watchdog is reset before connecting, so the 20-second limit counts from the
                // version request.
                _lastActionTime = DateTime.Now;
                DownloadVersionInfo();
            }
        }

        /// <summary>
        /// Checks whether a renamed earlier file can seed a resume. Any mismatch or exception
        /// returns false. On success the file stays open in _ndaExist for OnRespGetData and
        /// GetExistAuxPos to read.
        /// </summary>
        private bool CheckExistFile(string strExitFilePath)
        {
            NdaFile ndaFile = new NdaFile();
            try
            {
                ndaFile.FilePath = strExitFilePath;
                if (ndaFile.OpenFile(true) == false)
                    return false;
                if (ndaFile.ReadHead() == false)
                    return false;
                // Record size comes from the native layout of NdaData29. The same size divides
                // lengths in every resume calculation.
                uint ndaDataSize = (uint)Marshal.SizeOf(typeof(NdaFile.NdaData29));
                // The old file must hold at least one main or auxiliary record to be reused.
                if (ndaFile.MainDataLen / ndaDataSize + ndaFile.AuxDataLen / ndaDataSize <= 0)
                {
                    LogFile.LogErr(string.Format("原有文件数据条数为0"));
                    return false;
                }
                List<NdaFile.NdaTestInfo29> listTestInfo = ndaFile.ReadTestInfo();
                if (listTestInfo == null || listTestInfo.Count <= 0)
                {
                    LogFile.LogErr(string.Format("读取原有文件的测试信息失败:{0}", ndaFile.ErrCode));
                    return false;
                }
                // Resume is allowed only when the device, unit, channel, test and start time all
                // match the current test.
                if (listTestInfo[0].btDevID != DevID ||
                    listTestInfo[0].btSubDevID != UnitID ||
                    listTestInfo[0].btChlID != ChlID ||
                    listTestInfo[0].nTestID != (long)TestID)
                {
                    LogFile.LogErr(string.Format("原有文件的测试信息与当前文件不一致"));
                    return false;
                }
                // Start time is compared as text: the file bytes go through StrChg.ByteToStr and
                // are checked against StartTime from h_test.
                if (StrChg.ByteToStr(listTestInfo[0].chStartTimes, true) != StartTime)
                {
                    LogFile.LogErr(string.Format("原有文件的启动时间与当前文件不一致"));
                    return false;
                }
                LogFile.LogHit(string.Format("测试{0}-{1}-{2}-{3}已存在，断点续传下载数据", DevUid, UnitID, ChlID, TestID));
                // The opened file is kept for reading during the resume. SetDownloadFinish closes
                // and deletes it.
                _ndaExist = ndaFile;
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("读取原有文件的测试信息失败:{0}", ex.Message));
                return false;
            }

            return true;
        }

        /// <summary>
        /// 设置下载失败
        /// </summary>
        /// <param name="errType"></param>
        private void SetDownloadFaild(ErrType errType)
        {
            // Goes through the Status setter, so an open output file is closed and the partial
            // file deleted, with the five-second pause, before any event fires.
            Status = DownloadStatus.type.failed;
            // Marks the pipeline as finished, so OnTimer's stage branches no longer resume any
            // download step.
            _progress = Progress.finish;
            ErrCode = errType;
            if (ResetStatus != null)
                ResetStatus(this, new EventArgs());
            if (DownloadFailed != null)
                DownloadFailed(this, new EventArgs());
            // Frame 1 is the caller, so the log names the method that reported the failure.
            System.Diagnostics.StackTrace stackTrace = new System.Diagnostics.StackTrace();
            System.Diagnostics.StackFrame stackFrame = stackTrace.GetFrame(1);
            LogFile.GetInstance().WriteLine(Common.Log.Leaver.Error,
                string.Format("{0}.{1} {2}",
                    stackFrame.GetMethod().DeclaringType.FullName,
                    stackFrame.GetMethod().Name, Text(errType)));
            // Clients are released after the events, so handlers still see the job's clients in
            // place.
            DisposeClient();
            System.GC.Collect();
        }

        /// <summary>
        /// 设置下载完成
        /// </summary>
        private void SetDownloadFinish()
        {
            // Clients are released first, so no further reply can write into the file while it is
            // being closed and copied.
            DisposeClient();
            // _ndaExist is the renamed earlier file opened by CheckExistFile. Its records have
            // been copied, so it is closed and removed.
            if (_ndaExist != null)
            {
                _ndaExist.CloseFile();
                LogFile.LogHit(string.Format("删除原有文件{0}", _ndaExist.FilePath));
                File.Delete(_ndaExist.FilePath);
                _ndaExist = null;
            }
            // RealFileSize is read only while the file is open, so FileSize shows the true final
            // length.
            if (NdaFilee.IsOpened)
            {
                FileSize = (ulong)NdaFilee.RealFileSize;
            }
            // The file must be closed before File.Copy can read it and File.Delete can remove it.
            NdaFilee.CloseFile();
            // A save-as target gets a copy of the finished file, and the work file is deleted. The
            // Excel export writes its own output file.
            if (!this.ExportExcel && this.NdaPath != this.FilePath)
            {
                try
                {
                    _progress = Progress.finish;
                    Status = DownloadStatus.type.finish;
                    // Overwrites an existing target. Status and stage are already finish here, so
                    // a copy failure is only logged and the job still ends as finished.
                    File.Copy(NdaPath, this.FilePath, true);
                    File.Delete(NdaPath);
                }
                catch (Exception ex)
                {
                    LogFile.LogErr(ex.ToString());
                }
            }
            // Excel jobs stop at WaitExport. The export itself is launched elsewhere.
            if (ExportExcel)
            {
                // Excel jobs end the download in waitExport. StartExport, called from elsewhere,
                // turns the NDA work file into FilePath.
                _hasReport = true;
                Status = DownloadStatus.type.waitExport;
                _progress = Progress.WaitExport;
                if (RefreshImage != null)
                    RefreshImage(this, new EventArgs());
            }
            else
            {
                _progress = Progress.finish;
                Status = DownloadStatus.type.finish;
                // The viewer opens only when asked and when the final file exists, so a failed
                // save-as copy opens nothing.
                if (OpenWhenFinished && System.IO.File.Exists(FilePath))
                {
                    string MyApp = "\"" + System.Windows.Forms.Application.StartupPath + "\\BTSDA.exe\"";
                    // For a.nda and handle 1234 this produces "a.nda"####HANDLE=1234, with the
                    // quotes included.
                    string strCmd = string.Format("\"{0}\"####HANDLE={1}", FilePath, _receiveHandle);
                    LogFile.LogHit(strCmd);
                    System.Diagnostics.Process.Start(MyApp, strCmd);
                }
                if(!string.IsNullOrWhiteSpace(RemoteDirectory))
                {
                    // Keeps the leading backslash of the file name so it can be appended straight
                    // onto RemoteDirectory.
                    string remoteFilePath = FilePath.Substring(FilePath.LastIndexOf('\\'));
                    // FilePath out\a.nda yields \a.nda, and RemoteDirectory share then gives
                    // share\a.nda.
                    remoteFilePath = RemoteDirectory + remoteFilePath;
                    try
                    {
                        if (System.IO.Directory.Exists(RemoteDirectory))
                        {
                            using (new FuncTime("远程拷贝", 10, true))
                            {
                                System.IO.File.Copy(FilePath, remoteFilePath, true);
                            }
                        }
                        else
                        {
                            LogFile.LogErr("远程路径不存在,远程路径拷贝失败！");
                        }
                    }
                    catch (Exception ex)
                    {
                        LogFile.LogErr(string.Format("远程路径拷贝失败！{0}", ex.Message));
                    }
                }
                // DownloadFinished fires only for non-Excel jobs. An Excel job reports completion
                // through RefreshImage and later export progress.
                if (DownloadFinished != null)
                    DownloadFinished(this, new EventArgs());
            }
            // Raised on both paths, after all state has been set.
            if (ResetStatus != null)
                ResetStatus(this, new EventArgs());
            System.GC.Collect();
        }
        #endregion

        #region 获取SQL测试信息
        /// <summary>
        /// 获取测试信息
        /// </summary>
        private void GetTestInfo()
        {
            // Server version selects both the table naming and where the ranges are read from.
            Common.Version.ServerVersion ver = MySql.GetSvrVersion(SvrIP, false);
            string strTableName = string.Empty;
            // From sv_2048 onward, tables carry a per-test suffix. When no table is found, test
            // info is left unset.
            if (ver >= Common.Version.ServerVersion.sv_2048)
            {
                strTableName = MySql.LookForTableName(SvrIP, DeviceType, DevID, UnitID, ChlID, TestID);
                if (string.IsNullOrWhiteSpace(strTableName))
                    return;
            }
            // For older servers the suffix is empty and the table is plain h_test. Only row 0 of
            // the result is read below.
            string strSql = "select step_id,rng_cur,rng_cur_d,start_time,end_time from h_test" + strTableName +
                " where dev_uid = " + ValueValidate.MakeDevUid((byte)DeviceType, DevID) +
                " and unit_id = " + UnitID +
                " and chl_id = " + ChlID +
                " and test_id = " + TestID;
            DataView dataView = MySqlHelper.Execute(SvrIP, strSql, false);

            CurrStep.StartStepID = Sql.ParseByte(dataView, 0, "step_id");
            ChgRange = (float)Sql.ParseDouble(dataView, 0, "rng_cur");
            DChgRange = (float)Sql.ParseDouble(dataView, 0, "rng_cur_d");
            StartTime = Sql.ParseStr(dataView, 0, "start_time");
            EndTime = Sql.ParseStr(dataView, 0, "end_time");
            // Older servers keep the voltage range per channel in the channel table. Newer ones
            // keep it in the per-test channel map row with auxiliary id 0.
            if (ver < Common.Version.ServerVersion.sv_2048)
            {
                strSql = "select rng_vol from channel where dev_uid = " + ValueValidate.MakeDevUid((byte)DeviceType, DevID) +
                    " and unit_id = " + UnitID + " and chl_id = " + ChlID;
                dataView = MySqlHelper.Execute(SvrIP, strSql, false);
                VoltRange = Sql.ParseByte(dataView, 0, "rng_vol");
            }
            else
            {
                strSql = "select * from h_bts612_chlmap" + strTableName +
                " where dev_uid = " + ValueValidate.MakeDevUid((byte)DeviceType, DevID) +
                " and unit_id = " + UnitID +
                " and chl_map_id = " + ChlID +
                " and test_id = " + TestID + " and aux_chl_map_id = 0";
                dataView = MySqlHelper.Execute(SvrIP, strSql, false);
                VoltRange = Sql.ParseByte(dataView, 0, "rng_vol");
            }
            // Fetches every channel-map row for this channel, including the main row. Its
            // aux_chl_map_id values feed ListAuxID.
            strSql = "select * from h_bts612_chlmap" + strTableName +
                " where dev_uid = " + ValueValidate.MakeDevUid((byte)DeviceType, DevID) +
                " and unit_id = " + UnitID +
                " and chl_map_id = " + ChlID +
                " and test_id = " + TestID + " and chl_map_id != 0";
            dataView = MySqlHelper.Execute(SvrIP, strSql, false);
            if (dataView != null && dataView.Count > 0)
            {
                for (int i = 0; i < dataView.Count; i++)
                {
                    // Each returned row adds an entry, including the one with auxiliary id 0,
                    // which DownloadAuxChlInfo skips.
                    AuxType item = new AuxType();
                    item.AuxChlID = Sql.ParseByte(dataView, i, "aux_chl_map_id");
                    item.AuxChlType = Sql.ParseByte(dataView, i, "chl_type");
                    ListAuxID.Add(item);
                }
                // Row 1 is read because row 0 is the main channel entry. Auxiliary ranges exist
                // only when at least two rows are returned.
                if (ver >= Common.Version.ServerVersion.sv_2048 && dataView.Count > 1)
                {
                    AuxVoltRange = Sql.ParseInt32(dataView, 1, "rng_vol");
                    AuxTempRange = Sql.ParseInt32(dataView, 1, "rng_temp");
                }
            }
            if (ver < Common.Version.ServerVersion.sv_2048)
            {
                // On older servers the auxiliary ranges come from row 0 of the auxiliary channel
                // table and are left unchanged when no row exists.
                strSql = "select rng_vol,rng_temp from bts612_auxchannel where dev_uid = " + ValueValidate.MakeDevUid((byte)DeviceType, DevID) +
                    " and unit_id = " + UnitID + " and chl_id = " + ChlID;
                dataView = MySqlHelper.Execute(SvrIP, strSql, false);
                if (dataView != null && dataView.Count != 0)
                {
                    AuxVoltRange = Sql.ParseInt32(dataView, 0, "rng_vol");
                    AuxTempRange = Sql.ParseInt32(dataView, 0, "rng_temp");
                }
            }
            //barcode初始化
            Barcode = MySql.GetBarcode(SvrIP, (byte)DeviceType, DevID, UnitID, ChlID, TestID);
            //note_info初始化
            if (ver < Common.Version.ServerVersion.sv_2048)
            {
                // Newer servers append the modification notes first and the h_test row after them,
                // which decides which note index each modification reads.
                GetTestNodeInfo("test_note", ver);
            }
            else
            {
                GetTestNodeInfo("test_modify", ver);
                GetTestNodeInfo("h_test" + strTableName, ver);
            }
            //mult_chl初始化
            strSql = "select unit_id,mulchl_id from h_multichl where dev_uid = " + ValueValidate.MakeDevUid((byte)DeviceType, DevID) +
                " and unit_id = " + UnitID +
                " and chl_id = " + ChlID +
                " and test_id = " + TestID;
            // Parallel channels are cleared before each refill, so rerunning this method does not
            // stack entries.
            ListMultChl.Clear();
            dataView = MySqlHelper.Execute(SvrIP, strSql, false);
            if (dataView != null)
            {
                for (int i = 0; i < dataView.Count; i++)
                {
                    MultChl item = new MultChl();
                    item.UnitID = Sql.ParseByte(dataView, i, "unit_id");
                    item.ChlID = Sql.ParseInt32(dataView, i, "mulchl_id");
                    ListMultChl.Add(item);
                }
            }
            // The unscaled value is kept so the sign check below can compare before and after.
            float tempRange = ChgRange;
            if (ListMultChl.Count > 0)
            {
                // Parallel channels scale the range by their count. For example, 10 with 3
                // channels gives 30.
                ChgRange = ChgRange * ListMultChl.Count;
            }
            // Restores a positive range when scaling flipped its sign below the offset while the
            // original was above it.
            if (ChgRange <= Unit.tbOffset && tempRange > Unit.tbOffset)
            {
                ChgRange = Math.Abs(ChgRange);
            }
            tempRange = DChgRange;
            if (ListMultChl.Count > 0)
            {
                DChgRange = DChgRange * ListMultChl.Count;
            }
            if (DChgRange <= Unit.tbOffset && tempRange > Unit.tbOffset)
            {
                DChgRange = Math.Abs(DChgRange);
            }
        }

        /// <summary>
        /// Appends one TestNodeInfo per row of the given table and does not clear the list first.
        /// </summary>
        private void GetTestNodeInfo(string strTableName, Common.Version.ServerVersion svrVer)
        {
            string strSql = "select batch_no,test_name,step_name,creator,info,battery_mass from " + strTableName +
                " where dev_uid = " + ValueValidate.MakeDevUid((byte)DeviceType, DevID) +
                " and unit_id = " + UnitID +
                " and chl_id = " + ChlID +
                " and test_id = " + TestID;
            // test_note is ordered by pair_id and test_modify by modify_index. Other tables get no
            // order clause.
            if (strTableName == "test_note")
            {
                strSql += " order by pair_id asc";
            }
            else if (strTableName == "test_modify")
            {
                strSql += " order by modify_index asc";
            }
            DataView dataView = MySqlHelper.Execute(SvrIP, strSql, false);
            if (dataView != null)
            {
                for (int i = 0; i < dataView.Count; i++)
                {
                    TestNodeInfo noteInfo = new TestNodeInfo();
                    // Batch number, creator and info go through MySql.Utf8ToUnicode with the
                    // server version, while the test name is kept as read.
                    noteInfo.BatchNo = MySql.Utf8ToUnicode(Sql.ParseStr(dataView, i, "batch_no"), svrVer);
                    noteInfo.TestName = Sql.ParseStr(dataView, i, "test_name");
                    string strStepName = Sql.ParseStr(dataView, i, "step_name");
                    // Step names that refer to an xml file are stored as UTF-8. Other names are
                    // stored as GBK.
                    if (strStepName.ToLower().IndexOf(".xml") >= 0)
                        noteInfo.StepName = MySql.Utf8ToUnicode(strStepName, svrVer);
                    else
                        noteInfo.StepName = StrChg.GbkToUnicode(strStepName);
                    string strTemp = Sql.ParseStr(dataView, i, "creator");
                    noteInfo.Creator = MySql.Utf8ToUnicode(strTemp, svrVer);
                    strTemp = Sql.ParseStr(dataView, i, "info");
                    noteInfo.Info = MySql.Utf8ToUnicode(strTemp, svrVer);
                    noteInfo.BatteryMass = Sql.ParseDouble(dataView, i, "battery_mass");
                    ListTestNodeInfo.Add(noteInfo);
                }
            }
        }

        /// <summary>
        /// Loader for devices where DevType.IsPlus holds. The base query filters by device and test
        /// only, and the modification query also filters by channel.
        /// </summary>
        private void GetStepInfo85()
        {
            Dictionary<int, ModifyStep> dic = new Dictionary<int, ModifyStep>();
            Dictionary<int, List<SqlStep>> dicStep = new Dictionary<int, List<SqlStep>>();
            int nCurrModify = 0;
            string strTableName = MySql.LookForTableName(SvrIP, DeviceType, DevID, UnitID, ChlID, TestID);
            if (string.IsNullOrWhiteSpace(strTableName))
                return;
            //1.得到基础工步
            string strSql = "select * from h_bts85_step" + strTableName +
                " where dev_uid = " + ValueValidate.MakeDevUid((byte)DeviceType, DevID) +
                " and test_id = " + TestID;
            DataView dataView = MySqlHelper.Execute(SvrIP, strSql, false);
            if (dataView != null)
            {
                // Key 0 exists only when the base query returned a view. Without it, a zero
                // nCurrModify leaves CurrStep unchanged.
                dicStep[0] = new List<SqlStep>();
                dic[0] = new ModifyStep();
                dic[0].ModifyIndex = 0;
                for (int i = 0; i < dataView.Count; i++)
                {
                    SqlStep step = new SqlStep();
                    byte[] bt = Sql.ParseBytes(dataView, i, "step_data");
                    if (bt != null)
                        step.StepData = StrChg.ByteToStr(bt, true);
                    dicStep[0].Add(step);
                }
            }
            //2.得到修改工步的信息
            strSql = "select * from bts_step_modify85 where dev_uid = " + ValueValidate.MakeDevUid((byte)DeviceType, DevID) +
                " and chl_id = " + ChlID +
                " and test_id = " + TestID;
            // Each row is one step of some modification. Rows are grouped by modify_index, and the
            // highest index seen becomes the current step set.
            dataView = MySqlHelper.Execute(SvrIP, strSql, false);
            if (dataView != null)
            {
                for (int j = 0; j < dataView.Count; j++)
                {
                    int modifyIndex = Sql.ParseInt32(dataView, j, "modify_index");
                    if (modifyIndex > nCurrModify)
                        nCurrModify = modifyIndex;
                    SqlStep step = new SqlStep();
                    byte[] bt = Sql.ParseBytes(dataView, j, "step_data");
                    if (bt != null)
                        step.StepData = StrChg.ByteToStr(bt, true);
                    // Header fields of a modification are taken from its first row; later rows
                    // only add steps.
                    if (!dicStep.ContainsKey(modifyIndex))
                    {
                        dicStep[modifyIndex] = new List<SqlStep>();
                        dic[modifyIndex] = new ModifyStep();
                        dic[modifyIndex].ModifyIndex = modifyIndex;
                        dic[modifyIndex].ModifyStepID = Sql.ParseUInt16(dataView, j, "modify_step_id");
                        dic[modifyIndex].MaxSeqID = Sql.ParseUInt32(dataView, j, "max_seq_id");
                    }
                    dicStep[modifyIndex].Add(step);
                }
            }
            //3.修改工步转换
            foreach (KeyValuePair<int, List<SqlStep>> item in dicStep)
            {
                // Note rows are indexed by modify index, so row n supplies the mass and step file
                // for modification n.
                if (ListTestNodeInfo.Count > item.Key)
                {
                    dic[item.Key].BatteryMass = SystemUnit.ToBaseValueStr(ListTestNodeInfo[item.Key].BatteryMass.ToString(), Unit.UnitIndex.Mass);
                    dic[item.Key].StepFileName = ListTestNodeInfo[item.Key].StepName;
                }
                // Converts each group's raw step data into its ModifyStep, using the already
                // scaled ChgRange.
                Proto.ProtoStep.StepFromProto(item.Value, ChgRange, DeviceType, dic[item.Key], false);
            }
            //4.赋值到Step和Modify
            if (dic.ContainsKey(nCurrModify))
                CurrStep = dic[nCurrModify];
            // With modification indices 0, 1 and 2, CurrStep becomes set 2 and ListModifyStep
            // becomes [1, 0].
            for (int i = nCurrModify - 1; i >= 0; i--)
            {
                if (dic.ContainsKey(i))
                {
                    ListModifyStep.Add(dic[i]);
                }
            }
        }

        /// <summary>
        /// Devices that pass DevType.IsPlus use GetStepInfo85. Others read per-channel base and
        /// modification tables, with a table suffix on newer servers.
        /// </summary>
        private void GetStepInfo()
        {
            if (DevType.IsPlus(DeviceType))
            {
                GetStepInfo85();
                return;
            }
            Common.Version.ServerVersion ver = MySql.GetSvrVersion(SvrIP, false);
            string strTableName = string.Empty;
            if (ver >= Common.Version.ServerVersion.sv_2048)
            {
                strTableName = MySql.LookForTableName(SvrIP, DeviceType, DevID, UnitID, ChlID, TestID);
                if (string.IsNullOrWhiteSpace(strTableName))
                    return;
            }
            //1.得到基础工步
            string strSql = "select step_id,step_type,bitmap_data,step_data from h_bts613_step" + strTableName + " where dev_uid = " + ValueValidate.MakeDevUid((byte)DeviceType, DevID) +
                " and unit_id = " + UnitID +
                " and chl_id = " + ChlID +
                " and test_id = " + TestID;
            DataView dataView = MySqlHelper.Execute(SvrIP, strSql, false);
            if (dataView != null)
            {
                if (ListTestNodeInfo.Count > 0)
                {
                    // The base steps take their battery mass from note row 0, converted to base
                    // mass units as text.
                    CurrStep.BatteryMass = SystemUnit.ToBaseValueStr(ListTestNodeInfo[0].BatteryMass.ToString(), Unit.UnitIndex.Mass);
                }
                List<SqlStep> list = new List<SqlStep>();
                for (int i = 0; i < dataView.Count; i++)
                {
                    SqlStep step = new SqlStep();
                    step.StepType = Sql.ParseByte(dataView, i, "step_type");
                    step.StepID = Sql.ParseUInt16(dataView, i, "step_id");
                    byte[] bt = Sql.ParseBytes(dataView, i, "bitmap_data");
                    if (bt != null)
                        step.BitMap = StrChg.ByteToStr(bt, true);
                    bt = Sql.ParseBytes(dataView, i, "step_data");
                    if (bt != null)
                        step.StepData = StrChg.ByteToStr(bt, true);
                    list.Add(step);
                }
                // Base steps are converted into CurrStep itself, not into a new object.
                Proto.ProtoStep.StepFromProto(list, ChgRange, DeviceType, CurrStep, false);
            }
            //2.得到修改工步的信息
            strSql = "select modify_index,modify_step_id,max_seq_id,step_id,step_type,bitmap_data,step_data from bts_step_modify" + strTableName +
                " where dev_uid = " + ValueValidate.MakeDevUid((byte)DeviceType, DevID) +
                " and unit_id = " + UnitID +
                " and chl_id = " + ChlID +
                " and test_id = " + TestID;
            // A modification's header fields come from the first row seen for its index, as in
            // GetStepInfo85.
            dataView = MySqlHelper.Execute(SvrIP, strSql, false);
            if (dataView != null)
            {
                Dictionary<int, ModifyStep> modifyStep = new Dictionary<int, ModifyStep>();
                Dictionary<int, List<SqlStep>> modifyStepList = new Dictionary<int, List<SqlStep>>();
                for (int i = 0; i < dataView.Count; i++)
                {
                    int modifyIndex = Sql.ParseInt32(dataView, i, "modify_index");
                    SqlStep step = new SqlStep();
                    step.StepType = Sql.ParseByte(dataView, i, "step_type");
                    step.StepID = Sql.ParseUInt16(dataView, i, "step_id");
                    byte[] bt = Sql.ParseBytes(dataView, i, "bitmap_data");
                    if (bt != null)
                        step.BitMap = StrChg.ByteToStr(bt, true);
                    bt = Sql.ParseBytes(dataView, i, "step_data");
                    if (bt != null)
                        step.StepData = StrChg.ByteToStr(bt, true);
                    if (!modifyStepList.ContainsKey(modifyIndex))
                    {
                        modifyStepList[modifyIndex] = new List<SqlStep>();
                        modifyStep[modifyIndex] = new ModifyStep();
                        modifyStep[modifyIndex].ModifyIndex = modifyIndex;
                        modifyStep[modifyIndex].ModifyStepID = Sql.ParseUInt16(dataView, i, "modify_step_id");
                        modifyStep[modifyIndex].MaxSeqID = Sql.ParseUInt32(dataView, i, "max_seq_id");
                    }
                    modifyStepList[modifyIndex].Add(step);
                }
                foreach (KeyValuePair<int, List<SqlStep>> item in modifyStepList)
                {
                    // Modification n takes its mass from note row n when that row exists.
                    // Otherwise its mass stays at the ModifyStep default.
                    if (ListTestNodeInfo.Count > item.Key)
                    {
                        modifyStep[item.Key].BatteryMass = SystemUnit.ToBaseValueStr(ListTestNodeInfo[item.Key].BatteryMass.ToString(), Unit.UnitIndex.Mass);
                    }
                    Proto.ProtoStep.StepFromProto(item.Value, ChgRange, DeviceType, modifyStep[item.Key], false);
                }
                // Each entry is inserted at the front, so the list ends up in reverse of
                // dictionary enumeration order.
                foreach (KeyValuePair<int, ModifyStep> item in modifyStep)
                {
                    // If enumeration yields indices 1, 2 and 3, the list ends as [3, 2, 1].
                    ListModifyStep.Insert(0, item.Value);
                }
            }
        }
        #endregion

        #region 超时判断
        /// <summary>
        /// 每个间隔定时超过20秒调用
        /// </summary>
        public void OnTimer()
        {
            // Any server message, export progress or block read updates _lastActionTime. A gap of
            // more than 20 seconds triggers recovery.
            double timeSpan = (DateTime.Now - _lastActionTime).TotalSeconds;
            //20秒没有接收到服务器数据，自动重连
            if (timeSpan > 20)
            {
                //特殊情况：导出数据
                if (_progress == Progress.Export)
                {
                    // In the export stage the timeout is judged by whether the export program is
                    // still running, not only by elapsed time.
                    System.Diagnostics.Process[] myProcess = System.Diagnostics.Process.GetProcessesByName("BTSDAExport");
                    if (myProcess.Length > 0)
                    {
                        //导出进程超过5分钟，终止它
                        if (timeSpan > 5 * 60)
                        {
                            // After the kill, the next tick finds no process, and ContinueOrOnTime
                            // launches the export again.
                            myProcess[0].Kill();
                            LogFile.LogHit(string.Format("执行导出数据时间为{0}s,关闭进程BTSDAExport.exe", timeSpan));
                        }
                    }
                    else
                    {
                        ContinueOrOnTime();
                    }
                }
                else
                {
                    // Waiting for export is allowed 60 seconds before it is retried.
                    if (_progress == Progress.WaitExport)
                    {
                        if (timeSpan > 60)
                        {
                            LogFile.LogErr(string.Format("任务{0},WaitExport时间为{1}", ToString(), timeSpan));
                            ContinueOrOnTime();
                        }
                        return;
                    }
                    // Every other stage, finish included, goes to ContinueOrOnTime after 20 silent
                    // seconds.
                    LogFile.LogErr(string.Format("任务{0},进度{1}长时间无反应，重新建立连接下载", ToString(), _progress.ToString()));
                    ContinueOrOnTime();
                }
            }
        }

        /// <summary>
        /// Resumes from the current stage. The Main and Aux stages reconnect, and the server then
        /// resends from _currSeqID.
        /// </summary>
        public void ContinueOrOnTime()
        {
            // Each branch restarts only its own stage. The sql stage has no partial state to keep,
            // so the whole download restarts.
            if (_progress == Progress.sql)
            {
                RestartDownload();
            }
            else if (_progress == Progress.version)
            {
                DownloadVersionInfo();
            }
            else if (_progress == Progress.sn)
            {
                // Reuses the Client when it is still connected; otherwise a new connection is
                // made.
                DownloadSnInfo();
            }
            else if (_progress == Progress.GUID)
            {
                // Rebuilds the GUID list and replaces the manager, so files from the stalled
                // attempt are requested again.
                DownloadGuidFile();
            }
            else if (_progress == Progress.GetDataLen)
            {
                // The old data client is dropped before GetDfInfoFromSvr makes a new one, whose
                // connect reply asks for the data length again.
                if (_downLoadClient != null)
                {
                    _downLoadClient.Disconnect();
                    _downLoadClient.Dispose();
                    _downLoadClient = null;
                }
                Status = DownloadStatus.type.running;
                GetDfInfoFromSvr();
            }
            else if (_progress == Progress.Export)
            {
                // Launches the export program again with the same arguments.
                StartExport();
            }
            else if (_progress == Progress.Main || _progress == Progress.Aux)
            {
                // The old connection is closed first. The new client's connect event makes
                // OnSvrOnLine request data from _currSeqID for the current stage.
                if (_downLoadClient != null)
                {
                    _downLoadClient.Disconnect();
                    _downLoadClient.Dispose();
                    _downLoadClient = null;
                }
                _lastActionTime = DateTime.Now;
                Status = DownloadStatus.type.running;
                if(SvrIP=="127.0.0.1")
                {
                    // The local path reruns the whole file read synchronously instead of resuming
                    // from _currSeqID.
                    DownLoadFromNdc();
                }
                else
                {
                    _downLoadClient = new DownloadClient80(SvrIP, this, 264);
                    _downLoadClient.OnLineMsg += new Network.NetMsg(_downLoadClient_OnLineMsg);
                }
            }
            else
            {
                // Stages with no resume action end here, WaitExport and finish among them, and the
                // job fails with noAnswer.
                SetDownloadFaild(ErrType.noAnswer);
            }
            
            // Raised after every branch, including the failure branch, which has already raised it
            // once.
            if (ResetStatus != null)
                ResetStatus(this, new EventArgs());
        }
        #endregion

        #region UI导出
        /// <summary>
        /// Messages outside the export stage are ignored, so late reports from a killed export
        /// change nothing.
        /// </summary>
        public void OnExportProgress(int nMsgType, int nProgress)
        {
            try
            {
                if (_progress == Progress.Export)
                {
                    _lastActionTime = DateTime.Now;
                    // Stored for every message type. Types other than 0 and 2 only update progress
                    // and the watchdog.
                    _exportProgress = nProgress;
                    // Message type 0 means the export completed and type 2 means it failed. The
                    // third failure in a row fails the job.
                    if (nMsgType == 0)
                    {
                        iFailedCount = 0;

                        _progress = Progress.finish;
                        Status = DownloadStatus.type.finish;
                        LogFile.LogHit(string.Format("{0}导出完成", FilePath));
                        if (!string.IsNullOrWhiteSpace(RemoteDirectory))
                        {
                            // Same remote copy as in SetDownloadFinish, applied here to the
                            // exported file.
                            string remoteFilePath = FilePath.Substring(FilePath.LastIndexOf('\\'));
                            remoteFilePath = RemoteDirectory + remoteFilePath;
                            try
                            {
                                if (System.IO.Directory.Exists(RemoteDirectory))
                                {
                                    using (new FuncTime("远程拷贝", 10, true))
                                    {
                                        System.IO.File.Copy(FilePath, remoteFilePath, true);
                                    }
                                }
                                else
                                {
                                    LogFile.LogErr("远程路径不存在,远程路径拷贝失败！");
                                }
                            }
                            catch (Exception ex)
                            {
                                LogFile.LogErr(string.Format("远程路径拷贝失败！{0}", ex.Message));
                            }
                        }
                    }
                    else if (nMsgType == 2)
                    {
                        iFailedCount++;
                        // The three-second pause blocks the calling thread on every failure
                        // report.
                        System.Threading.Thread.Sleep(3000);
                        LogFile.LogHit(string.Format("{0}导出第{1}次失败", FilePath, iFailedCount));
                        // The first two failures leave the stage at Export. The export is
                        // restarted only when OnTimer later finds no running export process.
                        if (iFailedCount == 3)
                        {
                            _progress = Progress.finish;
                            Status = DownloadStatus.type.failed;
                            ErrCode = ErrType.exportExcelFailed;
                            iFailedCount = 0;
                        }
                    }
                    if (ResetStatus != null)
                        ResetStatus(this, new EventArgs());
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }
        #endregion

        #region IDispose接口实现
        
        bool disposedValue = false;
        IntPtr _receiveHandle = IntPtr.Zero;

        /// <summary>
        /// The disposing argument is not examined. Each step checks for null and clears its field,
        /// so a second call does nothing more.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            DisposeClient();
            
            if(NdaFilee != null)
            {
                NdaFilee.CloseFile();
                NdaFilee = null;
            }
            if (!disposedValue)
            {
                disposedValue = true;
            }
            if(_guidManager != null)
            {
                _guidManager.Dispose();
                _guidManager = null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }
        
        /// <summary>
        /// Called on stop, failure, finish and disposal. Each client is disconnected, disposed and
        /// cleared, and exceptions are logged.
        /// </summary>
        public void DisposeClient()
        {
            try
            {
                if (_downLoadClient != null)
                {
                    _downLoadClient.Disconnect();
                    _downLoadClient.Dispose();
                    _downLoadClient = null;
                }
                if (_client != null)
                {
                    _client.Disconnect();
                    _client.Dispose();
                    _client = null;
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }
        #endregion

        #region 下载数据
        /// <summary>
        /// 写入设备信息
        /// </summary>
        private void DownloadDevInfo()
        {
            // Writes the device block. Both voltage fields use VoltRange, and both current fields
            // use the scaled charge range.
            NdaFile.NdaDevInfo devInfo = new NdaFile.NdaDevInfo();
            devInfo.wColID = (ushort)ChlID;
            // Tank id packs device and unit as DevID × 100 + UnitID. For example, device 5, unit 2
            // gives 502.
            devInfo.wTankID = (ushort)(DevID * 100 + UnitID);
            devInfo.btDevType = (byte)DeviceType;
            // The version byte gets the same value as the device type.
            devInfo.btDevVer = (byte)DeviceType;
            devInfo.nScale = BTS.ToInt32(Unit.GetCurrScale(ChgRange, DeviceType));
            devInfo.stRange.nVol = (uint)VoltRange;
            devInfo.stRange.nVol_d = (uint)VoltRange;
            // The float range is truncated to an integer before widening, so 12.7 is written as
            // 12.
            devInfo.stRange.nCur = (uint)(int)ChgRange;
            devInfo.stRange.nCur_d = (uint)(int)ChgRange;
            NdaFilee.SaveDevInfo(devInfo);
        }

        /// <summary>
        /// 写入辅助通道信息
        /// </summary>
        private void DownloadAuxChlInfo()
        {
            // Writes the list even when it is empty.
            List<NdaFile.NdaAuxInfo> listAuxInfo = new List<NdaFile.NdaAuxInfo>();
            for (int i = 0; i < ListAuxID.Count; i++)
            {
                // Aux id 0 is the main channel row and is not written as an auxiliary channel.
                if (ListAuxID[i].AuxChlID != 0)
                {
                    NdaFile.NdaAuxInfo auxInfo = new NdaFile.NdaAuxInfo();
                    auxInfo.btAuxChannelID = ListAuxID[i].AuxChlID;
                    auxInfo.btAuxChannelType = ListAuxID[i].AuxChlType;
                    listAuxInfo.Add(auxInfo);
                }
            }
            NdaFilee.SaveAuxChlInfo(listAuxInfo);
        }

        /// <summary>
        /// 写入测试信息
        /// </summary>
        private void DownloadTestInfo()
        {
            // Writes one test record per note row. All records share the device ids, start and end
            // times, parallel list and barcode, and only note fields differ.
            List<NdaFile.NdaTestInfo29> listTestInfo = new List<NdaFile.NdaTestInfo29>();
            for (int i = 0; i < ListTestNodeInfo.Count; i++)
            {
                NdaFile.NdaTestInfo29 testInfo = new NdaFile.NdaTestInfo29();
                testInfo.btDevID = (byte)DevID;
                testInfo.btSubDevID = (byte)UnitID;
                testInfo.btChlID = (byte)ChlID;
                testInfo.nTestID = TestID;
                testInfo.sStepID = (ushort)CurrStep.StartStepID;
                // Each text field is allocated at its fixed length, and SetValue truncates longer
                // text to fit.
                testInfo.chStartTimes = new byte[20];
                SetValue(ref testInfo.chStartTimes, StartTime);
                testInfo.chEndTimes = new byte[20];
                SetValue(ref testInfo.chEndTimes, EndTime);
                testInfo.chCreators = new byte[60];
                SetValue(ref testInfo.chCreators, ListTestNodeInfo[i].Creator);
                testInfo.chBatchs = new byte[90];
                SetValue(ref testInfo.chBatchs, ListTestNodeInfo[i].BatchNo);
                testInfo.chInfos = new byte[100];
                SetValue(ref testInfo.chInfos, ListTestNodeInfo[i].Info);
                // Sixteen bytes hold up to eight unit/channel pairs.
                testInfo.btParalChl = new byte[16];
                if (ListMultChl.Count > 0)
                {
                    // The parallel field holds up to 8 unit/channel byte pairs. Without parallel
                    // channels, only this channel is listed.
                    for (int j = 0; j < Math.Min(8, ListMultChl.Count); j++)
                    {
                        testInfo.btParalChl[j * 2] = ListMultChl[j].UnitID;
                        testInfo.btParalChl[j * 2 + 1] = (byte)ListMultChl[j].ChlID;
                    }
                }
                else
                {
                    testInfo.btParalChl[0] = (byte)UnitID;
                    testInfo.btParalChl[1] = (byte)ChlID;
                }
                testInfo.chBarcode = new byte[40];
                SetValue(ref testInfo.chBarcode, Barcode);
                testInfo.chTestName = new byte[60];
                SetValue(ref testInfo.chTestName, ListTestNodeInfo[i].TestName);
                testInfo.chStepName = new byte[60];
                SetValue(ref testInfo.chStepName, ListTestNodeInfo[i].StepName);
                listTestInfo.Add(testInfo);
            }
            NdaFilee.SaveTestInfo(listTestInfo);
        }

        /// <summary>
        /// Encodes to UTF-8 and copies as many bytes as fit, so longer text is cut mid-sequence.
        /// </summary>
        private void SetValueUtf8(ref byte[] chValue, string strSource)
        {
            byte[] bt = StrChg.UnicodeToUtf8(strSource);
            for (int i = 0; i < Math.Min(chValue.Count(), bt.Count()); i++)
            {
                chValue[i] = bt[i];
            }
        }

        /// <summary>
        /// Encoding comes from StrChg.StrToByte.
        /// </summary>
        private void SetValue(ref byte[] chValue, string strSource)
        {
            // Copies at most the field's length and truncates longer text. Bytes not copied stay
            // zero.
            byte[] bt = StrChg.StrToByte(strSource);
            for (int i = 0; i < Math.Min(chValue.Count(), bt.Count()); i++)
            {
                chValue[i] = bt[i];
            }
        }

        /// <summary>
        /// 下载测试中产生的钢壳图谱
        /// </summary>
        private void DownloadStep()
        {
            // Builds the step section, with one header and one converted step list per key.
            Dictionary<int, Common.Nda.NdaDefine.NdaModifyStepHead> listStepHead = new Dictionary<int, Common.Nda.NdaDefine.NdaModifyStepHead>();
            Dictionary<int, List<NdaStep.NdaStep.nda_step_N29_9>> listStepCenter = new Dictionary<int, List<NdaStep.NdaStep.nda_step_N29_9>>();
            //基础图谱
            Common.Nda.NdaDefine.NdaModifyStepHead head = new NdaDefine.NdaModifyStepHead();
            // The base header sets only the step count. Its other fields keep their defaults.
            head.nStepCount = CurrStep.ListStep.Count;
            // Key 1 is the base steps and keys 2 onward are the modifications, in ListModifyStep
            // order.
            listStepHead[1] = head;
            NdaStep.NdaStep nda = new NdaStep.NdaStep();
            // The charge range is passed truncated to an integer, as in the device block.
            List<NdaStep.NdaStep.nda_step_N29_9> list = nda.ChangeToNdaStepStruct(CurrStep, (int)ChgRange, DeviceType);
            listStepCenter[1] = list;

            //修改图谱
            for (int i = 0; i < ListModifyStep.Count; i++)
            {
                head = new NdaDefine.NdaModifyStepHead();
                head.nStepCount = ListModifyStep[i].ListStep.Count;
                head.btStepType = (byte)(1);  //修改的时候默认为单一类型
                head.nMidify_Index = ListModifyStep[i].ModifyIndex;
                head.nMidify_Step_ID = ListModifyStep[i].ModifyStepID;
                // Each modification header keeps its index, the step it changed and its MaxSeqID
                // value from the database.
                head.dwMax_Seq = ListModifyStep[i].MaxSeqID;
                listStepHead[i + 2] = head;
                list = nda.ChangeToNdaStepStruct(ListModifyStep[i], (int)ChgRange, DeviceType);
                listStepCenter[i + 2] = list;
            }
            // Both dictionaries share keys, so each header lines up with its step list.
            NdaFilee.SaveStepInfo(listStepHead, listStepCenter);
        }

        /// <summary>
        /// 下载所有一般版本信息
        /// </summary>
        private void DownloadVersionInfo()
        {
            // Stage is set before connecting, because OnSvrOnLine reads it to decide that this
            // connection must request version info.
            _progress = Progress.version;
            if (_client != null)
            {
                _client.Disconnect();
                _client.Dispose();
                _client = null;
            }
            _client = new Client(SvrIP, this, Common.Version.ClientVersion.cv_BTSDA, true, _language);
            _client.OnLineMsg += new NetMsg(_downLoadClient_OnLineMsg);
        }
        /// <summary>
        /// Reply to the version request. The client version field is filled in before the block is
        /// saved.
        /// </summary>
        private void OnGetVersionInfo(NetEvent e)
        {
            NdaDefine.NdaVersionInfo versionInfo = (NdaDefine.NdaVersionInfo)e.Msg1;
            // Combines ProductVersion with a fixed build label and is written into a 56-byte
            // field.
            string strClientVersion = string.Format("BTS Client {0}({1})", ProductVersion, "2023.10.31");
            versionInfo.btCurSClientVer = new byte[56];
            SetValueUtf8(ref versionInfo.btCurSClientVer, strClientVersion);
            NdaFilee.SaveVersionInfo(versionInfo);
            // Only 4S normal devices fetch serial numbers. Other devices stop after the version
            // info.
            if(DevType.Is4SNormal(DeviceType))
                DownloadSnInfo();
        }
        /// <summary>
        /// 下载SN号
        /// </summary>
        private void DownloadSnInfo()
        {
            // Leaves _progress unchanged, so a new connection is answered in OnSvrOnLine by the
            // current stage. In the version stage that sends a fresh version request, whose reply
            // calls back here with a connected client.
            if (_client == null || _client.Connected == false)
            {
                if (_client != null)
                {
                    _client.Disconnect();
                    _client.Dispose();
                    _client = null;
                }
                _client = new Client(SvrIP, this, Common.Version.ClientVersion.cv_BTSDA, true, _language);
                _client.OnLineMsg += new NetMsg(_downLoadClient_OnLineMsg);
            }
            else
            {
                uint testID = TestID;
                // Older servers expect test id 0 when the running test is requested.
                if (IsCurrTest && _client.SvrVersion < Common.Version.ServerVersion.sv_1888)
                    testID = 0;
                // Both requests go out on one connection. Only the Xwj reply advances the
                // pipeline, so the Zwj reply just saves its block when it arrives.
                _client.SendGetZwjSnEx(DeviceType, DevID, UnitID, ChlID, testID, this);
                _client.SendGetXwjSn(DeviceType, DevID, UnitID, ChlID, testID, this);
            }
        }

        private void OnGetZwjSnInfo(NetEvent e)
        {
            Common.Nda.NdaDefine.NdaZwjSn nda = (Common.Nda.NdaDefine.NdaZwjSn)e.Msg1;
            NdaFilee.SaveZwjSNInfo(nda);
        }

        private void OnGetXwjSnInfo(NetEvent e)
        {
            // The as cast yields null when Msg1 is of another type. The GUID stage starts even
            // when no list is saved.
            List<NdaDefine.NdaXwjSn> listNdaXwjSn = e.Msg1 as List<NdaDefine.NdaXwjSn>;
            if (listNdaXwjSn != null && listNdaXwjSn.Count > 0)
            {
                NdaFilee.SaveXwjSNInfo(listNdaXwjSn);
            }
            DownloadGuidFile();
        }
        private void DownloadGuidFile()
        {
            // Stage GUID makes DownloadGuidFinish accept the manager's completion call and tells
            // the watchdog which stage to restart.
            _progress = Progress.GUID;
            if (_guidManager != null)
            {
                _guidManager.Dispose();
                _guidManager = null;
            }
            _listGuidFile = new List<NdaFile.GuidFile>();
            List<string> listGuid = new List<string>();
            //查找所有的GUID
            GetGuidFile(CurrStep.ListStep,listGuid,_listGuidFile);
            foreach (var item in ListModifyStep)
            {
                GetGuidFile(item.ListStep, listGuid, _listGuidFile);
            }

            // Channel descriptor for the manager, narrowed to the manager's field types (device id
            // to UInt16, unit to byte).
            Common.Channel chl = new Common.Channel();
            chl.SvrIP = _svrIP;
            chl.DevType = _devType;
            chl.DevID = (UInt16)_devID;
            chl.UnitID = (byte)_unitID;
            chl.ChlID = _chlID;
            // This object is passed as the IStepDownloadGuidFile callback that receives heartbeat
            // and finish calls.
            _guidManager = new DownloadStepGuidFileManager(_listGuidFile, this,chl,this.TestID);
        }

        /// <summary>
        /// Collects GUID file requests from a step list into listGuidFile, recording checked curve
        /// GUIDs in listGuid.
        /// </summary>
        private void GetGuidFile(List<StepItem> listStep, List<string> listGuid, List<NdaFile.GuidFile> listGuidFile)
        {
            foreach (StepItem stepItem in listStep)
            {
                foreach (ConditionStep conditionItem in stepItem.Limit.ListCondition)
                {
                    string strGuid = conditionItem.GUID.ToString();
                    // Duplicate GUIDs are skipped only for condition curves. Expression and
                    // simulation files are added even when repeated.
                    if (listGuid.Contains(strGuid) == false)
                    {
                        // TempCurve gives a temp entry. Curve, global CurveFind and global
                        // Curve485Find give cmpt entries. Non-global find conditions add nothing.
                        if (conditionItem.ConditionType == ConditionStep.type.TempCurve)
                        {
                            listGuid.Add(strGuid);
                            listGuidFile.Add(new NdaFile.GuidFile(conditionItem.GUID, NdaFile.GuidFile.Type.temp));
                        }
                        else if (conditionItem.ConditionType == ConditionStep.type.Curve)
                        {
                            listGuid.Add(strGuid);
                            listGuidFile.Add(new NdaFile.GuidFile(conditionItem.GUID, NdaFile.GuidFile.Type.cmpt));
                        }
                        else if (conditionItem.ConditionType == ConditionStep.type.CurveFind && conditionItem.GlobleType == ConditionStep.SetType.Global)
                        {
                            listGuid.Add(strGuid);
                            listGuidFile.Add(new NdaFile.GuidFile(conditionItem.GUID, NdaFile.GuidFile.Type.cmpt));
                        }
                        else if (conditionItem.ConditionType == ConditionStep.type.Curve485Find && conditionItem.GlobleType == ConditionStep.SetType.Global)
                        {
                            listGuid.Add(strGuid);
                            listGuidFile.Add(new NdaFile.GuidFile(conditionItem.GUID, NdaFile.GuidFile.Type.cmpt));
                        }
                    }
                }
                // Limit expressions are requested as cmpt files.
                if (stepItem.Limit.LimitExpression1 != null)
                {
                    string strGuid = stepItem.Limit.LimitExpression1.GUID.ToString();
                    {
                        listGuid.Add(strGuid);
                        listGuidFile.Add(new NdaFile.GuidFile(stepItem.Limit.LimitExpression1.GUID, NdaFile.GuidFile.Type.cmpt));
                    }
                }
                if (stepItem.Limit.LimitExpression2 != null)
                {
                    string strGuid = stepItem.Limit.LimitExpression2.GUID.ToString();
                    {
                        listGuid.Add(strGuid);
                        listGuidFile.Add(new NdaFile.GuidFile(stepItem.Limit.LimitExpression2.GUID, NdaFile.GuidFile.Type.cmpt));
                    }
                }
                if (stepItem.StepTypee == StepType.type.Simulate && stepItem.Limit.simStep != null)
                {
                    // Simulation entries are never recorded in listGuid and carry the step id and
                    // parameters that DownloadGuidFinish passes to SimFile.
                    NdaFile.GuidFile gfile = new NdaFile.GuidFile(stepItem.Limit.simStep.GUID, NdaFile.GuidFile.Type.sim);
                    gfile.StepID = stepItem.StepID;
                    gfile.SimParam = stepItem.Limit.simStep;
                    listGuidFile.Add(gfile);
                }
            }
        }
        #endregion

        #region Network通讯

        /// <summary>
        /// Shared handler for both clients. Unlisted message types do nothing except refresh the
        /// watchdog below.
        /// </summary>
        private void _downLoadClient_OnLineMsg(Network.NetEvent e)
        {
            switch (e.MsgType)
            {
                case Network.NetEvent.type.PacketConnectSucceed:
                    OnSvrOnLine(e);
                    break;
                case Network.NetEvent.type.PacketConnectLost:
                    OnSvrOffline(e);
                    break;

                // A decode failure and a get-data failure both end the job through the same
                // handler.
                case NetEvent.type.PacketDecodeFailed:
                    OnDecodePacketFailed();
                    break;
                case NetEvent.type.PacketGetDataInfoResp:
                    OnRespGetDataInfo(e);
                    break;

                case NetEvent.type.PacketGetDataFailed:
                    OnDecodePacketFailed();
                    break;
                case NetEvent.type.PacketGetDataResp:
                    OnRespGetData(e);
                    break;

                case NetEvent.type.PacketGetVersionInfoResp:
                    OnGetVersionInfo(e);
                    break;
                case NetEvent.type.PacketGetZwjSnInfoResp:
                    OnGetZwjSnInfo(e);
                    break;
                case NetEvent.type.PacketGetXwjSnInfoResp:
                    OnGetXwjSnInfo(e);
                    break;
            }
            // Any message, including one of an unlisted type, counts as activity for OnTimer.
            _lastActionTime = DateTime.Now;
        }

        #region GetDataInfo
        /// <summary>
        /// Entry to the data stage, called from DownloadGuidFinish or the watchdog. The version
        /// client is no longer needed and is closed first.
        /// </summary>
        private void GetDfInfoFromSvr()
        {
            if (_client != null)
            {
                _client.Disconnect();
                _client.Dispose();
                _client = null;
            }
            LogFile.LogDebug(string.Format("下载DF数据前文件长度:{0}", FileSize));
            // OnSvrOnLine reads this stage and requests the data length once the new client
            // connects.
            _progress = Progress.GetDataLen;
            _lastActionTime = DateTime.Now;
            // The local address reads the data files directly, without the download client.
            if(SvrIP == "127.0.0.1")
            {
                // The local path runs the whole data stage synchronously inside this call.
                DownLoadFromNdc();
            }
            else
            {
                InitClient();
            }
        }

        /// <summary>
        /// One NDC file in a move chain, with the MaxSeqID from its move row. Extraction events are
        /// forwarded to the parent to refresh its watchdog.
        /// </summary>
        private class ParalNdcItem
        {
            private Common.Ndc.NdcFile _ndcFile = null;
            public Common.Ndc.NdcFile NdcFile
            {
                get { return _ndcFile; }
            }
            private uint _maxSeqID = 0;
            public uint MaxSeqID
            {
                get { return _maxSeqID; }
                set { _maxSeqID = value; }
            }

            private DownloadTaskItem _parent = null;
            public ParalNdcItem(DownloadTaskItem parent)
            {
                _parent = parent;
            }

            public void Dispose()
            {
                if (_ndcFile != null)
                {
                    _ndcFile.CloseFile();
                    _ndcFile = null;
                }
            }

            /// <summary>
            /// Closes any previous file first. On failure, NdcFile stays null, which later loops
            /// treat as a file to skip.
            /// </summary>
            public bool OpenNdc(string strSvrRoot, string strMainPath)
            {
                if (_ndcFile != null)
                {
                    _ndcFile.CloseFile();
                    _ndcFile = null;
                }
                _ndcFile = new Common.Ndc.NdcFile();
                _ndcFile.FilePathMain = strMainPath;
                _ndcFile.Extraction += new EventHandler(_ndcFile_Extraction);
                if (_ndcFile.OpenFile(true, false) == false)
                {
                    LogFile.LogErr(string.Format("打开文件{0}失败", strMainPath));
                    _ndcFile.CloseFile();
                    _ndcFile = null;
                    return false;
                }
                return true;
            }

            void _ndcFile_Extraction(object sender, EventArgs e)
            {
                // Keeps the parent's watchdog fresh while a data file is extracted.
                _parent.extr_ExtractionFinished(sender, e);
            }
        }

        /// <summary>
        /// Data files of a moved test, ordered oldest to newest, whose sequence offsets add up
        /// across the list.
        /// </summary>
        private class ParalNdc : IDisposable
        {
            #region Dispose相关
            public void Dispose()
            {
                Dispose(true);
            }
            protected virtual void Dispose(Boolean disposing)
            {
                if (disposing)
                {
                    foreach (ParalNdcItem item in _listNdc)
                    {
                        item.Dispose();
                    }
                    _listNdc.Clear();
                }
            }
            #endregion

            private List<ParalNdcItem> _listNdc = new List<ParalNdcItem>();
            public List<ParalNdcItem> ListNdc
            {
                get { return _listNdc; }
                set { _listNdc = value; }
            }

            /// <summary>
            /// 指定第几个Ndc的开始偏移号
            /// </summary>
            /// <param name="nParalIndex"></param>
            /// <returns></returns>
            public uint ParalSeqID(int nParalIndex)
            {
                // Sums the maximum sequence numbers of all earlier files, which gives the offset
                // added to file nParalIndex. For example, maxima 500 and 300 give an offset of 800
                // for index 2.
                uint seqID = 0;
                for (int i = 0; i < nParalIndex; i++)
                {
                    seqID += _listNdc[i].MaxSeqID;
                }
                return seqID;
            }

            /// <summary>
            /// With files whose maxima are 500 and 300, and a last file holding 200 records, this
            /// returns 500 plus 200, which is 700.
            /// </summary>
            public uint DataCount(int nAuxID)
            {
                uint nMax = 0;
                if (_listNdc.Count > 1)
                {
                    // Counts the offsets of all files before the last two, then adds the last
                    // file's own record count. The second-to-last file's own maximum is not
                    // included in this total.
                    nMax = ParalSeqID(_listNdc.Count - 2);
                    if (_listNdc[_listNdc.Count - 1].NdcFile != null)
                    {
                        nMax += _listNdc[_listNdc.Count - 1].NdcFile.DataCount(nAuxID);
                    }
                }
                else if (_listNdc.Count > 0)
                {
                    if (_listNdc[0].NdcFile != null)
                        nMax += _listNdc[0].NdcFile.DataCount(nAuxID);
                }
                return nMax;
            }
        }

        /// <summary>
        /// Follows move records backwards from this channel, inserting each earlier channel's data
        /// file at the front of paralNdc.
        /// </summary>
        private void GetParalInfo(ParalNdc paralNdc)
        {
            string strSql = "select * from h_bts_step_move where move_dev_uid = " + ValueValidate.MakeDevUid((byte)DeviceType, DevID) +
                " and move_unit_id = " + UnitID +
                " and move_chl_id = " + ChlID +
                " and move_test_id = " + TestID;
            DataView dataView = MySqlHelper.Execute(SvrIP, strSql, false);
            // No move record means the test never moved, and only its own data file is used.
            if (dataView.Count <= 0)
                return;
            // first_test_index stays fixed for the whole chain and is added to every later lookup.
            UInt64 firstTestIndex = Sql.ParseUInt64(dataView, 0, "first_test_index");
            byte devType = (byte)DeviceType;
            int devID = DevID;
            int unitID = UnitID;
            int chlID = ChlID;
            uint testID = TestID;
            uint curMoveIndex = Sql.ParseUInt32(dataView, 0, "cur_move_index");
            // Each pass finds the move row for the current ids, switches to the row's source ids,
            // and stops after a row with cur_move_index of 1 or less. A row with value 2 therefore
            // adds two earlier files.
            do
            {
                strSql = "select * from h_bts_step_move where first_test_index = " + firstTestIndex +
                    " and move_dev_uid = " + ValueValidate.MakeDevUid(devType, devID) +
                    " and move_unit_id = " + unitID +
                    " and move_chl_id = " + chlID +
                    " and move_test_id = " + testID;
                dataView = MySqlHelper.Execute(SvrIP, strSql, false);
                if (dataView.Count <= 0)
                    break;
                curMoveIndex = Sql.ParseUInt32(dataView, 0, "cur_move_index");
                uint nDevUid = Sql.ParseUInt32(dataView, 0, "dev_uid");
                devType = ValueValidate.GetDevTypeFromDevUid(nDevUid);
                devID = ValueValidate.GetDevIDFromDevUid(nDevUid);
                unitID = Sql.ParseByte(dataView, 0, "unit_id");
                chlID = Sql.ParseByte(dataView, 0, "chl_id");
                testID = Sql.ParseUInt32(dataView, 0, "test_id");
                ParalNdcItem ndcFile = new ParalNdcItem(this);
                // An item is inserted even when no path is found or opening fails. Its MaxSeqID
                // still shifts later files, although its data is skipped.
                ndcFile.MaxSeqID = Sql.ParseUInt32(dataView, 0, "max_seq_id");
                paralNdc.ListNdc.Insert(0, ndcFile);
                string strPath = MySql.GetNdcPath(SvrIP, devType, devID, unitID, chlID, testID);
                if (!string.IsNullOrWhiteSpace(strPath))
                {
                    if (ndcFile.OpenNdc(BTS.GetWindowsServiceInstallPath("BtsServer"), strPath) == false)
                    {
                        LogFile.LogErr(string.Format("打开NDC文件{0}失败", strPath));
                    }
                }
            } while (curMoveIndex > 1);
        }
        /// <summary>
        /// 从服务器本地读取数据到NDA文件
        /// </summary>
        private void DownLoadFromNdc()
        {
            // The using block closes every NDC file when the read ends or fails.
            using (ParalNdc paralNdc = new ParalNdc())
            {
                string strNdcPath = MySql.GetNdcPath(SvrIP, (byte)DeviceType, DevID, UnitID, ChlID, TestID);
                if (string.IsNullOrWhiteSpace(strNdcPath))
                {
                    SetDownloadFaild(ErrType.noData);
                    return;
                }
                ParalNdcItem ndcItem = new ParalNdcItem(this);
                // The channel's own data file goes first. GetParalInfo then inserts earlier files
                // of the move chain in front of it, so the list runs oldest to newest.
                paralNdc.ListNdc.Insert(0, ndcItem);
                // The open result is not checked. A failed open leaves NdcFile null, and DataCount
                // then counts only the files that did open.
                ndcItem.OpenNdc(BTS.GetWindowsServiceInstallPath("BtsServer"), strNdcPath);
                GetParalInfo(paralNdc);

                // Aux id 0 counts main records across the chain, and a zero total ends the job as
                // not uploaded.
                uint nMax = paralNdc.DataCount(0);
                if (nMax == 0)
                {
                    SetDownloadFaild(ErrType.DataNotUploaded);
                    return;
                }
                int dataSize = Marshal.SizeOf(typeof(NdaFile.NdaData29));
                FileSize = NdaFilee.FileSize;
                ExistSize = FileSize;
                LogFile.LogDebug(string.Format("要下载的数据条数为:{0}，每条数据大小:{1},辅助通道个数:{2}, 当前文件大小:{3}",
                    nMax, dataSize, ListAuxID.Count, ExistSize));
                // Same estimate for the local path, using the record count from the combined data
                // files.
                FileSize += (nMax * (ulong)dataSize * (ulong)ListAuxID.Count);
                _progress = Progress.Main;
                for(int i = 0; i < paralNdc.ListNdc.Count; i++)
                {
                    // Pass -1 reads the log file and pass 0 reads the main file, both written as
                    // main data. Each data file in the chain is offset by the maximum sequence
                    // numbers of the files before it.
                    if (paralNdc.ListNdc[i].NdcFile != null)
                        DownloadNdcC(paralNdc.ListNdc[i].NdcFile, -1, paralNdc.ParalSeqID(i));
                }
                for (int i = 0; i < paralNdc.ListNdc.Count; i++)
                {
                    if (paralNdc.ListNdc[i].NdcFile != null)
                        DownloadNdcC(paralNdc.ListNdc[i].NdcFile, 0, paralNdc.ParalSeqID(i));
                }
                _progress = Progress.Aux;
                // Index 0 of ListAuxID is the main channel row, so auxiliary channels start at
                // index 1.
                _auxIndex = 1;
                while (_auxIndex < ListAuxID.Count)
                {
                    // The auxiliary position is saved before that channel's data from all files,
                    // matching the layout that GetExistAuxPos reads back.
                    NdaFilee.SaveAuxDataPos(ListAuxID[_auxIndex].AuxChlID);
                    for (int i = 0; i < paralNdc.ListNdc.Count; i++)
                    {
                        if (paralNdc.ListNdc[i].NdcFile != null)
                            DownloadNdcC(paralNdc.ListNdc[i].NdcFile, ListAuxID[_auxIndex].AuxChlID, paralNdc.ParalSeqID(i));
                    }
                    _auxIndex++;
                }
                // Local reads have no _ok reply, so completion is called here directly.
                SetDownloadFinish();
            }
        }

        /// <summary>
        /// 开始解压NDC
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void extr_ExtractionFinished(object sender, EventArgs e)
        {
            // These handlers only refresh the watchdog, so a long extraction is not mistaken for a
            // stalled download.
            _lastActionTime = DateTime.Now;
        }

        /// <summary>
        /// 文件已存在是否覆盖
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void extr_FileExists(object sender, BTSZip.FileOverwriteEventArgs e)
        {
            _lastActionTime = DateTime.Now;
        }

        /// <summary>
        /// 开始解压某个文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void extr_FileExtractionStarted(object sender, BTSZip.FileInfoEventArgs e)
        {
            _lastActionTime = DateTime.Now;
        }

        /// <summary>
        /// 解压进度条
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        internal void extr_Extracting(object sender, BTSZip.ProgressEventArgs e)
        {
            _lastActionTime = DateTime.Now;
        }

        /// <summary>
        /// Native reader used by DownloadNdcC: it fills the buffer with up to dwMaxDataCount
        /// records from dwFirstSeqID, adds dwSeqAdd to sequences and returns the number read.
        /// </summary>
        [DllImport("NdcReader.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int NdcToNda(IntPtr pSrcPath, UInt32 dwFirstSeqID, IntPtr pDataBuf, UInt32 dwMaxDataCount, UInt32 dwSeqAdd, byte btAuxID);

        /// <summary>
        /// Used by DecodeDataBuf. The output size goes in by reference, and a return of 0 is
        /// treated as failure.
        /// </summary>
        [DllImport("zippack.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern int UnCompressAndWriteFile(IntPtr pCompressBuffer, UInt32 nOriginalFileSize, IntPtr pUnCompressBuffer, ref UInt32 nUnCompressBufferSize);

        /// <summary>
        /// 服务器
        /// </summary>
        /// <param name="ndcFile"></param>
        /// <param name="nAuxID"></param>
        /// <returns></returns>
        private bool DownloadNdcC(Common.Ndc.NdcFile ndcFile, int nAuxID, uint nAdd)
        {
            // Copies one data file into the output through the native reader. It returns false
            // only for a missing file object or an exception, such as an aux id absent from
            // DicFullPathAux.
            try
            {
                if (ndcFile == null)
                {
                    ErrCode = ErrType.fileDonotOpen;
                    return false;
                }
                // A file with no records for this channel counts as success, so a missing
                // auxiliary file does not fail the whole job.
                if (ndcFile.DataCount(nAuxID) <= 0)//不存在辅通道文件
                    return true;
                string filePath;
                // Aux id 0 reads the main file, positive ids their auxiliary file, and -1 the log
                // file. Any other negative value is skipped as success.
                if (nAuxID == 0)
                {
                    filePath = ndcFile.FullFilePathMain;
                }

                else if (nAuxID > 0)
                {
                    filePath = ndcFile.DicFullPathAux[nAuxID];
                }
                else if (nAuxID == -1)
                {
                    filePath = ndcFile.FullFilePathLog;
                }
                else
                {
                    return true;
                }
                IntPtr fName = Marshal.StringToHGlobalUni(filePath);
                // Reads in blocks of at most 50000 records, so a single pinned buffer is reused
                // for every call. Sequence numbers start at 1.
                uint oneBlockCount = Math.Min(50000, ndcFile.DataCount(nAuxID));
                // One buffer of oneBlockCount records is allocated and pinned, so the native
                // reader can write into it on every pass.
                var dataBuf = Common.Nda.NdaMemory.NewNdaData29((int)oneBlockCount);
                GCHandle gch = GCHandle.Alloc(dataBuf, GCHandleType.Pinned);
                var pDataBuf = gch.AddrOfPinnedObject();
                // For 120000 records the passes start at 1, 50001 and 100001, and the last asks
                // for 50000 while the reader returns what remains.
                for (uint i = 1; i <= ndcFile.DataCount(nAuxID); i += oneBlockCount)
                {
                    _lastActionTime = DateTime.Now;
                    // nAdd shifts every sequence number by the total of the earlier data files, so
                    // the combined file keeps increasing numbers.
                    var nRead = NdcToNda(fName, i, pDataBuf, oneBlockCount, nAdd, (byte)nAuxID);
                    // A zero read is logged, and the save below is still called with a count of 0.
                    if (nRead == 0)
                    {
                        LogFile.LogHit(string.Format("文件{0}读取数据条数为0，起始序号:{1}",
                            filePath, i));
                    }
                    LogFile.LogHit(string.Format("文件{0}起始序号:{1},读取数据条数:{2}",
                            filePath, i, nRead));
                    bool ret = false;
                    // Log records (aux id -1) are stored as main data along with aux id 0.
                    if (nAuxID <= 0)
                    {
                        ret = NdaFilee.SaveMainData(dataBuf, (int)nRead);
                    }
                    else
                    {
                        ret = NdaFilee.SaveAuxData(dataBuf, (int)nRead);
                    }
                    // A failed write stops this file's remaining blocks, but the method still
                    // returns true.
                    if (!ret)
                        break;
                    ExistSize = NdaFilee.FileSize;
                }
                Common.Nda.NdaMemory.FreeNdaData29(dataBuf);
                gch.Free();
                return true;
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
                ErrCodeStr = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Managed reader that seeks record by record, scales values itself, and flushes whenever
        /// the block fills.
        /// </summary>
        private bool DownloadNdc(Common.Ndc.NdcFile ndcFile, int nAuxID, uint nAdd)
        {
            try
            {
                if (ndcFile == null)
                {
                    ErrCode = ErrType.fileDonotOpen;
                    return false;
                }
                if (ndcFile.DataCount(nAuxID) <= 0)//不存在辅通道文件
                    return true;
                int nElement = 0;
                uint oneBlockCount = Math.Min(50000, ndcFile.DataCount(nAuxID));
                NdaFile.NdaData29[] newData = new NdaFile.NdaData29[oneBlockCount];
                for (uint i = 0; i < ndcFile.DataCount(nAuxID); i++)
                {
                    _lastActionTime = DateTime.Now;
                    // Sequence numbers are 1-based, so loop index i reads record i + 1. Records
                    // for which IsOK fails are skipped without taking a buffer slot.
                    ndcFile.Seek(nAuxID, i + 1);
                    if (ndcFile.IsOK())
                    {
                        // Only records with flag 85, or flag 0 with a nonzero sequence, move
                        // _maxSeqID.
                        if (ndcFile.DataFlag() == 85 ||
                            (ndcFile.DataFlag() == 0 && ndcFile.SeqID(true) != 0))
                        {
                            _maxSeqID = ndcFile.SeqID(true);
                        }
                        newData[nElement].btFlag = ndcFile.DataFlag();
                        newData[nElement].btAuxChlID = (byte)nAuxID;
                        newData[nElement].nSeq = ndcFile.SeqID(true) + nAdd;
                        newData[nElement].nCycleID = ndcFile.CycleID();
                        newData[nElement].btStepID = (byte)ndcFile.StepID();
                        newData[nElement].btStepType = (byte)ndcFile.StepType();
                        newData[nElement].btStepChgCount = (byte)ndcFile.StepChgCount();
                        newData[nElement].dwTime = ndcFile.TestTime();
                        newData[nElement].nIR = ndcFile.IR();
                        newData[nElement].iTemp = ndcFile.Temp();
                        newData[nElement].wATimeYear = ndcFile.ATimeYear();
                        newData[nElement].btATimeMon = (byte)ndcFile.ATimeMonth();
                        newData[nElement].btATimeDay = (byte)ndcFile.ATimeDay();
                        newData[nElement].btATimeHour = (byte)ndcFile.ATimeHour();
                        newData[nElement].btATimeMin = (byte)ndcFile.ATimeMin();
                        newData[nElement].btATimeSec = (byte)ndcFile.ATimeSec();
                        newData[nElement].btPlaceholder = 0;
                        newData[nElement].dwCurStepRange = ndcFile.CurStepRange();
                        newData[nElement].dwCRC32 = 0;
                        // Scales to the file's fixed-point units: values are multiplied by 10, and
                        // capacity and energy by a further 3600. For example, 1.5 becomes 15 and
                        // 1.5 in capacity becomes 54000.
                        newData[nElement].iVol = (int)(ndcFile.Volt(Unit.UnitIndex.Volt) * 10);
                        newData[nElement].iCur = (int)(ndcFile.Curr(Unit.UnitIndex.Curr) * 10);
                        newData[nElement].nCCap = (Int64)(ndcFile.CCap(Unit.UnitIndex.Cap) * 10 * 3600);
                        newData[nElement].nDCCap = (Int64)(ndcFile.DCap(Unit.UnitIndex.Cap) * 10 * 3600);
                        newData[nElement].nCEng = (Int64)(ndcFile.CEng(Unit.UnitIndex.Engy) * 10 * 3600);
                        newData[nElement].nDCEng = (Int64)(ndcFile.DEng(Unit.UnitIndex.Engy) * 10 * 3600);
                        nElement++;
                        // A full block is written with its full length, and nElement restarts so
                        // the array is reused.
                        if (nElement >= oneBlockCount)
                        {
                            // A full buffer is flushed and reused. The remainder is flushed after
                            // the loop.
                            if (nAuxID <= 0)
                            {
                                NdaFilee.SaveMainData(newData, newData.Count());
                            }
                            else
                            {
                                NdaFilee.SaveAuxData(newData, newData.Count());
                            }
                            ExistSize = NdaFilee.FileSize;
                            nElement = 0;
                        }
                    }
                }
                // Writes the partly filled last block, using only the first nElement entries.
                if (nElement > 0)
                {

                    if (nAuxID <= 0)
                    {
                        NdaFilee.SaveMainData(newData, nElement);
                    }
                    else
                    {
                        NdaFilee.SaveAuxData(newData, nElement);
                    }
                }
                ExistSize = NdaFilee.FileSize;
                return true;
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
                ErrCodeStr = ex.Message;
                return false;
            }
        }

        /// <summary>
        /// Replaces the data client. Its connect event reaches OnSvrOnLine, which sends the request
        /// for the current stage.
        /// </summary>
        private void InitClient()
        {
            if (this._downLoadClient != null)
            {
                this._downLoadClient.Disconnect();
                this._downLoadClient.Dispose();
                this._downLoadClient = null;
            }
            this._downLoadClient = new DownloadClient80(SvrIP, this, 264);
            _downLoadClient.OnLineMsg += new NetMsg(_downLoadClient_OnLineMsg);
        }

        /// <summary>
        /// Picks the request to send after a connect from the client type and the current stage.
        /// </summary>
        private void OnSvrOnLine(NetEvent e)
        {
            LogFile.LogHit(string.Format("服务器{0}连接成功", e.SvrIP));
            if (e.Client is DownloadClient80)
            {
                if (_progress == Progress.GetDataLen)
                {
                    // The data-length reply arrives in OnRespGetDataInfo.
                    _downLoadClient.SendGetDataInfo((byte)DeviceType, (ushort)DevID, (byte)UnitID, ChlID, TestID, 0);
                }
                else if (_progress == Progress.Main)
                {
                    // Device types below BTS610 are not downloaded through this client.
                    if (DeviceType >= DevType.type.BTS610)
                    {
                        // Drops any compressed bytes left from the previous connection, so a
                        // reconnect starts a clean block.
                        ClearDataBuf();
                        _downLoadClient.SendGetData((byte)DeviceType, (ushort)DevID, (byte)UnitID, ChlID, 0, TestID, _currSeqID);
                    }
                    else
                    {
                        LogFile.LogErr(string.Format("暂不支持的设备类型:{0}", DeviceType.ToString()));
                    }
                }
                else if (_progress == Progress.Aux)
                {
                    // When the index has passed the last auxiliary entry, there is nothing left to
                    // request, and the job completes.
                    if (_auxIndex < ListAuxID.Count)
                    {
                        if (DeviceType >= DevType.type.BTS610)
                        {
                            ClearDataBuf();
                            _downLoadClient.SendGetData((byte)DeviceType, (ushort)DevID, (byte)UnitID, ChlID, ListAuxID[_auxIndex].AuxChlID, TestID, _currSeqID);
                        }
                        else
                        {
                            LogFile.LogErr(string.Format("暂不支持的设备类型:{0}", DeviceType.ToString()));
                        }
                    }
                    else
                    {
                        SetDownloadFinish();
                    }
                }
                else
                {
                    LogFile.LogErr(string.Format("当前流程错误:{0}", _progress.ToString()));
                }
            }
            else if (e.Client is Client)
            {
                if (_progress == Progress.version)
                {
                    // Version request for the connection opened by DownloadVersionInfo or
                    // DownloadSnInfo.
                    _client.SendGetVersionInfo(DeviceType, (ushort)DevID, (byte)UnitID, ChlID, TestID, this);
                }
                else if (_progress == Progress.sn)
                {
                    DownloadSnInfo();
                }
                else
                {
                    LogFile.LogErr(string.Format("当前流程错误:{0}", _progress.ToString()));
                }
            }
            else
            {
                LogFile.LogErr(string.Format("客户端类型错误:{0}", e.Client.GetType().ToString()));
            }
        }

        /// <summary>
        /// Only data-client disconnects are handled. A Client disconnect during the version or SN
        /// stage is logged and left to the watchdog.
        /// </summary>
        private void OnSvrOffline(NetEvent e)
        {
            LogFile.LogHit(string.Format("服务器{0}断开连接", e.SvrIP));
            if (e.Client is DownloadClient80)
            {
                // A disconnect fails the job only while it is running. A stopped job ignores it.
                if (Status == DownloadStatus.type.running)
                {
                    LogFile.LogErr("服务器断开连接，下载数据失败");
                    SetDownloadFaild(ErrType.svrDisconnect);
                }
            }
        }


        /// <summary>
        /// 下载到的数据总条数
        /// </summary>
        private ushort _packageCount;

        /// <summary>
        /// Handles the data-length reply. On _ok, it starts the main stage, copying usable records
        /// from an earlier file first when one exists.
        /// </summary>
        private void OnRespGetDataInfo(NetEvent e)
        {
            MISC.PacketGetDfDataInfoResp.ResultType result = (MISC.PacketGetDfDataInfoResp.ResultType)(byte)e.Msg1;
            // Msg2 is the record count on the server, and Msg3 the packet count.
            uint dfCount = (uint)e.Msg2;
            int dataSize = Marshal.SizeOf(typeof(NdaFile.NdaData29));
            FileSize = NdaFilee.FileSize;
            ExistSize = FileSize;
            LogFile.LogDebug(string.Format("要下载的数据条数为:{0}，每条数据大小:{1},辅助通道个数:{2}, 当前文件大小:{3}",
                dfCount, dataSize, ListAuxID.Count, ExistSize));
            // The total size is estimated as the current file length plus count × record size ×
            // the number of ListAuxID entries. Those entries include the main channel row, so with
            // 1000 records, 120-byte records and 3 entries this adds 360000 bytes.
            FileSize += (dfCount * (ulong)dataSize * (ulong)ListAuxID.Count);
            // Provisional packet count. A later payload header may replace it.
            _packageCount = (ushort)e.Msg3;
            if (result == MISC.PacketGetDfDataInfoResp.ResultType._ok)
            {
                _progress = Progress.Main;
                // Clears leftover compressed bytes before the main request.
                ClearDataBuf();
                if (_ndaExist != null)
                {
                    uint dataExistSize = (uint)Marshal.SizeOf(typeof(Common.Nda.NdaFile.NdaData29));
                    ulong testCountExist = _ndaExist.MainDataLen / dataExistSize;
                    // An old file with 20 records or fewer is not reused, and the main data is
                    // requested from sequence 0.
                    if (testCountExist > 20)//不够20条，不能作为Nda文件存在
                    {
                        // Keeps back the last 20 records of the old file, because an interrupted
                        // write may have left the tail incomplete; those records are fetched again
                        // from the server. With 1000 old records, 980 are copied.
                        testCountExist -= 20;//考虑断开最后一条不是一个完整的数据
                        ulong pos = 0;
                        while (pos < testCountExist)
                        {
                            // Byte offset of the chunk inside the old file's main data area.
                            ulong posBegin = pos * dataExistSize;
                            // Copying moves in chunks of at most 100000 records, so 250000 records
                            // go as 100000, 100000 and 50000.
                            ulong oneCount = 100000;
                            if (oneCount > testCountExist - pos)
                                oneCount = testCountExist - pos;
                            _ndaExist.SeekMainRead(posBegin);
                            byte[] aryByte = _ndaExist.ReadNdaBuf((int)oneCount);
                            // Raw record bytes are appended unchanged; the old and new files share
                            // the NdaData29 layout.
                            NdaFilee.SaveMainData(aryByte);
                            ExistSize = NdaFilee.FileSize;
                            int dataLength = aryByte.Count() / (int)dataExistSize;
                            // Scans each copied chunk backwards for the last record that carries a
                            // real sequence number (flag 85, or flag 0 with a nonzero sequence).
                            // The server request then resumes after that number.
                            for (int i = dataLength - 1; i >= 0; i--)
                            {
                                byte[] tmpData = new byte[dataExistSize];
                                Array.Copy(aryByte, i * (int)dataExistSize, tmpData, 0, (int)dataExistSize);
                                Common.Nda.NdaFile.NdaData29 data = (Common.Nda.NdaFile.NdaData29)Common.StructChange.BytesToStruct(tmpData, typeof(Common.Nda.NdaFile.NdaData29));
                                if (data.btFlag == 85 || (data.btFlag == 0 && data.nSeq != 0))
                                {
                                    _currSeqID = data.nSeq;
                                    _maxSeqID = _currSeqID;
                                    break;
                                }
                            }
                            pos += oneCount;
                        }
                        LogFile.LogDebug(string.Format("从原有文件获取{0}条主通道数据,最大数据序号:{1}", testCountExist, _currSeqID));
                        // The server resumes from the last real sequence found. _maxSeqID was set
                        // to the same value during the scan.
                        _downLoadClient.SendGetData((byte)DeviceType, (ushort)DevID, (byte)UnitID, ChlID, 0, TestID, _currSeqID);

                    }
                    else
                    {
                        _downLoadClient.SendGetData((byte)DeviceType, (ushort)DevID, (byte)UnitID, ChlID, 0, TestID, 0);
                    }
                }
                else
                {
                    _downLoadClient.SendGetData((byte)DeviceType, (ushort)DevID, (byte)UnitID, ChlID, 0, TestID, 0);
                }
            }
            else if (result == MISC.PacketGetDfDataInfoResp.ResultType.cannnotFindFile)
            {
                // Each server result maps to its matching ErrType, and any other result becomes
                // unknowErr.
                SetDownloadFaild(ErrType.cannotFindFile);
            }
            else if (result == MISC.PacketGetDfDataInfoResp.ResultType.offsetErr)
            {
                SetDownloadFaild(ErrType.offsetErr);
            }
            else if (result == MISC.PacketGetDfDataInfoResp.ResultType.dbErr)
            {
                SetDownloadFaild(ErrType.dbErr);
            }
            else if (result == MISC.PacketGetDfDataInfoResp.ResultType.noNewData)
            {
                SetDownloadFaild(ErrType.noNewData);
            }
            else if (result == MISC.PacketGetDfDataInfoResp.ResultType.networkErr)
            {
                SetDownloadFaild(ErrType.networkErr);
            }
            else if (result == MISC.PacketGetDfDataInfoResp.ResultType.ndcVerErr)
            {
                SetDownloadFaild(ErrType.ndcVerErr);
            }
            else
            {
                SetDownloadFaild(ErrType.unknowErr);
            }
        }

        /// <summary>
        /// 当前解压数据大小
        /// </summary>
        private int _currDataBufLen = 0;
        /// <summary>
        /// 压缩体数据总长度
        /// </summary>
        private int _dataBufLen = 0;
        /// <summary>
        /// Compressed bytes of the current block. Only the first _dataBufLen entries are valid.
        /// </summary>
        private List<byte> _listCurrDataBuf = new List<byte>();
        /// <summary>
        /// With 500 stored bytes and _dataBufLen 0, adding 300 overwrites indices 0 to 299. A
        /// further 300 overwrites indices 300 to 499 and appends 100, leaving _dataBufLen at 600.
        /// </summary>
        private void AddDataBuf(List<byte> listData)
        {
            for (int i = 0; i < listData.Count; i++)
            {
                // The backing list is reused and never shrinks. ClearDataBuf only resets
                // _dataBufLen, so later writes overwrite older bytes in place and grow the list
                // only past its current size.
                if (_dataBufLen + i >= _listCurrDataBuf.Count)
                {
                    _listCurrDataBuf.Add(listData[i]);
                }
                else
                {
                    _listCurrDataBuf[_dataBufLen + i] = listData[i];
                }
            }
            _dataBufLen += listData.Count;
        }
        /// <summary>
        /// Only the length is reset, and the stored bytes stay for reuse.
        /// </summary>
        private void ClearDataBuf()
        {
            _dataBufLen = 0;
        }

        /// <summary>
        /// 获取辅助通道在原文件中的位置及大小
        /// </summary>
        /// <param name="btAuxID">辅助通道ID</param>
        /// <param name="nPos">起始位置</param>
        /// <param name="nLen">长度</param>
        private void GetExistAuxPos(byte btAuxID, ref uint nPos, ref uint nLen)
        {
            // Zero outputs mean there is nothing to reuse. The caller copies old data only when
            // both outputs are nonzero.
            nPos = 0;
            nLen = 0;
            if (_ndaExist == null)
                return;
            // A channel's length runs to the next entry's position, or for the last entry to the
            // end of the auxiliary area.
            List<NdaFile.NdaAuxDataPos> listPos = _ndaExist.ReadAuxDataPos();
            // The loop does not stop at a match, so a repeated channel id takes the last entry.
            // With entries at 1000 and 2200 and an auxiliary end of 3400, both lengths are 1200.
            for (int i = 0; i < listPos.Count; i++)
            {
                if (listPos[i].btAuxChannelID == btAuxID)
                {
                    nPos = listPos[i].nPos;
                    if (i < listPos.Count - 1)  //有下一个
                    {
                        nLen = listPos[i + 1].nPos - listPos[i].nPos;
                    }
                    else    //无下一个
                    {
                        if (_ndaExist.AuxDataPos > listPos[i].nPos)
                            nLen = (uint)(_ndaExist.AuxDataPos - listPos[i].nPos);
                    }
                }
            }
        }

        /// <summary>
        /// Handles one data reply. _continue and _finishData add compressed bytes, _pauload sets
        /// block sizes, and _ok closes the channel and moves on.
        /// </summary>
        private void OnRespGetData(NetEvent e)
        {
            MISC.PacketGetDfDataResp.ResultType result = (MISC.PacketGetDfDataResp.ResultType)(byte)e.Msg1;
            List<byte> listByte = e.Msg2 as List<byte>;
            if (result == MISC.PacketGetDfDataResp.ResultType._ok)  //所有数据结束
            {
                // Flushes any buffered block before the channel index advances, so its records are
                // stored under the channel they belong to.
                DecodeDataBuf();
                // A _ok result ends the current channel. Index 0 is the main channel and each
                // later index is one auxiliary channel in ListAuxID order.
                _auxIndex++;
                if (_auxIndex >= ListAuxID.Count)
                {
                    SetDownloadFinish();
                }
                else
                {
                    _progress = Progress.Aux;
                    // The auxiliary position is recorded before any of that channel's data is
                    // written, so the file knows where each channel starts.
                    NdaFilee.SaveAuxDataPos(ListAuxID[_auxIndex].AuxChlID);
                    ClearDataBuf();
                    // Sequence numbers restart per auxiliary channel, so the resume point is
                    // cleared before any old data is read.
                    _currSeqID = 0;
                    uint nPos = 0;
                    uint nLen = 0;
                    GetExistAuxPos(ListAuxID[_auxIndex].AuxChlID, ref nPos, ref nLen);
                    if (nPos != 0 && nLen != 0)//已经存在当前通道辅助数据
                    {
                        uint dataExistSize = (uint)Marshal.SizeOf(typeof(Common.Nda.NdaFile.NdaData29));
                        // Turns the channel's byte offset in the old file into a record index from
                        // the start of the auxiliary area. For example, a 2080-byte offset with a
                        // 1000-byte base and 120-byte records gives index 9.
                        ulong testCountExist = (nPos - _ndaExist.AuxDataBeginPos) / dataExistSize;
                        uint pos = 0;

                        // Whole records in the old channel. For example, 3000 bytes of 120-byte
                        // records gives 25, of which 5 are copied.
                        uint testCount = nLen / dataExistSize;
                        if (testCount > 20)
                        {
                            // Same 20-record margin as for the main data. Each auxiliary channel's
                            // old data is copied except its tail, and the download resumes from
                            // the last copied sequence number.
                            testCount -= 20;//考虑断开最后一条不是一个完整的数据
                            while (pos < testCount)
                            {
                                // Read position is the record index times the record size, and it
                                // moves forward by each chunk's count.
                                ulong posBegin = testCountExist * dataExistSize;
                                uint oneCount = 100000;
                                if (oneCount > testCount - pos)
                                    oneCount = testCount - pos;
                                _ndaExist.SeekAuxRead(posBegin);
                                byte[] aryByte = _ndaExist.ReadNdaBuf((int)oneCount);
                                NdaFilee.SaveAuxData(aryByte);
                                ExistSize = NdaFilee.FileSize;
                                int dataLength = aryByte.Count() / (int)dataExistSize;
                                if (dataLength > 0)
                                {
                                    byte[] tmpData = new byte[dataExistSize];
                                    // Unlike the main-data resume, only the last record of each
                                    // chunk sets _currSeqID, whatever its flag.
                                    Array.Copy(aryByte, (dataLength - 1) * (int)dataExistSize, tmpData, 0, (int)dataExistSize);
                                    Common.Nda.NdaFile.NdaData29 data = (Common.Nda.NdaFile.NdaData29)Common.StructChange.BytesToStruct(tmpData, typeof(Common.Nda.NdaFile.NdaData29));
                                    _currSeqID = data.nSeq;
                                }
                                testCountExist += oneCount;
                                pos += oneCount;

                            }
                            // Requests the rest of this auxiliary channel from the last copied
                            // sequence.
                            _downLoadClient.SendGetData((byte)DeviceType, (ushort)DevID, (byte)UnitID, ChlID, ListAuxID[_auxIndex].AuxChlID, TestID, _currSeqID);
                        }
                        else
                        {
                            _downLoadClient.SendGetData((byte)DeviceType, (ushort)DevID, (byte)UnitID, ChlID, ListAuxID[_auxIndex].AuxChlID, TestID, 0);
                        }
                    }
                    else
                    {
                        _downLoadClient.SendGetData((byte)DeviceType, (ushort)DevID, (byte)UnitID, ChlID, ListAuxID[_auxIndex].AuxChlID, TestID, 0);
                    }
                }
            }
            else if (result == MISC.PacketGetDfDataResp.ResultType._continue)
            {
                // Empty payloads are ignored, and the block stays open until _finishData or _ok.
                if (listByte != null && listByte.Count > 0)
                {
                    AddDataBuf(listByte);
                }
            }
            else if (result == MISC.PacketGetDfDataResp.ResultType._pauload)
            {
                // A _pauload result carries a header with the packet count and the size of the
                // unpacked data, which DecodeDataBuf uses as the output size.
                if (listByte != null && listByte.Count > 0)
                {
                    int nPos = 0;
                    _packageCount = EncodeDecodeBase.DecodeUInt16(listByte, ref nPos, false);
                    _currDataBufLen = EncodeDecodeBase.DecodeInt32(listByte, ref nPos, false);
                }
            }
            else if (result == MISC.PacketGetDfDataResp.ResultType._finishData)
            {
                // A _finishData result ends one compressed block, which is decoded at once. A _ok
                // result ends the whole channel.
                if (listByte != null && listByte.Count > 0)
                {
                    AddDataBuf(listByte);
                }
                DecodeDataBuf();
            }
        }

        /// <summary>
        /// Inflates the buffered block and stores its records. The buffer and the expected size are
        /// cleared afterwards, including after a failure.
        /// </summary>
        private void DecodeDataBuf()
        {
            // Nothing is decoded until a payload header has set _currDataBufLen and at least one
            // chunk has arrived.
            if (_dataBufLen <= 0 || _currDataBufLen <= 0)
                return;
            // Fixed 2 MB output buffer. A block that inflates beyond this cannot be unpacked here.
            byte[] dfByte = Common.Nda.NdaMemory.NewByte(2 * 1024 * 1024);
            GCHandle gch = GCHandle.Alloc(dfByte, GCHandleType.Pinned);
            IntPtr pUnCompressBuffer = gch.AddrOfPinnedObject();

            // ToArray copies the whole backing list, including stale bytes past _dataBufLen from
            // an earlier, longer block. Only the first _dataBufLen bytes are passed as the
            // compressed length.
            GCHandle gchCompressBuffer = GCHandle.Alloc(_listCurrDataBuf.ToArray(), GCHandleType.Pinned);
            IntPtr pCompressBuffer = gchCompressBuffer.AddrOfPinnedObject();
            // Goes in as the size from the payload header and comes back from the native call as
            // the bytes actually written.
            UInt32 dfByteLen = (UInt32)_currDataBufLen;
            if (UnCompressAndWriteFile(pCompressBuffer, (uint)_dataBufLen, pUnCompressBuffer, ref dfByteLen) == 0)
            {
                LogFile.LogErr("解压失败");
                SetDownloadFaild(ErrType.decompressFailed);
            }
            else if (DeviceType == DevType.type.BTS612 || DeviceType == DevType.type.BTS622 || DeviceType == DevType.type.BTS63X ||
                DeviceType == DevType.type.BTS650)
            {
                // Only the listed device types are stored. Blocks for other types are inflated and
                // then discarded.
                SaveDf80(dfByte, dfByteLen);
            }
            Common.Nda.NdaMemory.FreeByte(dfByte);
            ExistSize = NdaFilee.FileSize;
            gch.Free();
            gchCompressBuffer.Free();
            // Clearing _currDataBufLen means the next block needs its own payload header before it
            // can be decoded.
            ClearDataBuf();
            _currDataBufLen = 0;
        }

        /// <summary>
        /// Converts inflated server records to the file's record layout and saves them as one
        /// batch.
        /// </summary>
        private void SaveDf80(byte[] data, UInt32 nLen)
        {
            uint dfSeq = 0;
            int dfSize = Marshal.SizeOf(typeof(NdaFile.SvrDF80));
            // Trailing bytes that do not fill a whole record are ignored. With 1000 bytes and
            // 96-byte records, 10 records are read and 40 bytes dropped.
            int dfCount = (int)nLen / dfSize;
            List<NdaFile.SvrDF80> listSvrDF = Common.StructChange.BytesToStruct<NdaFile.SvrDF80>(data, dfCount);
            NdaFile.NdaData29[] newData = new NdaFile.NdaData29[dfCount];
            int nNewDataCount = 0;
            for (int i = 0; i < dfCount; i++)
            {
                #region 异常数据和预留数据不要
                // Flag 170 records below the current resume point are dropped so data already
                // written is not written twice.
                if (listSvrDF[i].btDataFlag == 170 && listSvrDF[i].dwTestSn < _currSeqID)
                {
                    continue;
                }
                #endregion

                // dfSeq marks the last record written in this batch, including auxiliary rows.
                // _maxSeqID tracks only main records that carry a real sequence number.
                if (listSvrDF[i].btDataFlag == 0x55 ||
                    ((listSvrDF[i].btDataFlag == 0 && listSvrDF[i].dwTestSn != 0) || listSvrDF[i].btAuxChlID != 0))
                {
                    dfSeq = listSvrDF[i].dwTestSn;
                }
                if (listSvrDF[i].btDataFlag == 0x55 ||
                    (listSvrDF[i].btDataFlag == 0 && listSvrDF[i].dwTestSn != 0))
                {
                    _maxSeqID = listSvrDF[i].dwTestSn;
                }
                // Fields are copied without scaling, unlike DownloadNdc, so the server already
                // uses the file's units.
                newData[nNewDataCount].btFlag = listSvrDF[i].btDataFlag;
                newData[nNewDataCount].btAuxChlID = listSvrDF[i].btAuxChlID;
                newData[nNewDataCount].nSeq = listSvrDF[i].dwTestSn;
                newData[nNewDataCount].nCycleID = listSvrDF[i].dwCycle;
                newData[nNewDataCount].btStepID = listSvrDF[i].wStepID;
                newData[nNewDataCount].btStepType = listSvrDF[i].btStepType;
                newData[nNewDataCount].btStepChgCount = listSvrDF[i].btStepChgCount;
                newData[nNewDataCount].dwTime = listSvrDF[i].dwTestTime;
                newData[nNewDataCount].iVol = (int)listSvrDF[i].dwVolt;
                newData[nNewDataCount].iCur = (int)listSvrDF[i].dwCurr;
                newData[nNewDataCount].nIR = (uint)listSvrDF[i].wInterRes;
                newData[nNewDataCount].iTemp = (Int16)listSvrDF[i].wTempature;
                newData[nNewDataCount].nCCap = listSvrDF[i].nCCap;
                newData[nNewDataCount].nDCCap = listSvrDF[i].nDCCap;
                newData[nNewDataCount].nCEng = listSvrDF[i].nCEng;
                newData[nNewDataCount].nDCEng = listSvrDF[i].nDCEng;
                newData[nNewDataCount].wATimeYear = listSvrDF[i].wATimeYear;
                newData[nNewDataCount].btATimeMon = listSvrDF[i].btATimeMon;
                newData[nNewDataCount].btATimeDay = listSvrDF[i].btATimeDay;
                newData[nNewDataCount].btATimeHour = listSvrDF[i].btATimeHour;
                newData[nNewDataCount].btATimeMin = listSvrDF[i].btATimeMin;
                newData[nNewDataCount].btATimeSec = listSvrDF[i].btATimeSec;
                newData[nNewDataCount].btPlaceholder = 0;
                newData[nNewDataCount].dwCurStepRange = listSvrDF[i].dwCurStepRange;
                newData[nNewDataCount].dwCRC32 = 0;
                nNewDataCount++;
            }
            bool ret = false;
            if (nNewDataCount > 0)
            {
                // The first record's aux id decides the target for the whole batch, so one batch
                // must never mix main and auxiliary rows.
                if (newData[0].btAuxChlID == 0)
                {
                    ret = NdaFilee.SaveMainData(newData, nNewDataCount);
                }
                else
                {
                    ret = NdaFilee.SaveAuxData(newData, nNewDataCount);
                }
            }
            if (ret)
            {
                // _currSeqID moves forward only after a successful write. A failed save therefore
                // leaves the resume point where it was.
                if (dfSeq != 0) //保证为一条完整的数据
                    _currSeqID = dfSeq;
            }
        }

        /// <summary>
        /// Ends the job through SetDownloadFaild, which closes the clients.
        /// </summary>
        private void OnDecodePacketFailed()
        {
            LogFile.LogErr("数据包解包失败");
            SetDownloadFaild(ErrType.packetDecompressFailed);
        }

        #endregion
        #endregion

        #region  导出Excel
        /// <summary>
        /// 开始导出Excel
        /// </summary>
        public void StartExport()
        {
            // The watchdog is reset before launching, so the 20-second check counts from now.
            _lastActionTime = DateTime.Now;
            string strFileName = System.Windows.Forms.Application.StartupPath + "\\BTSDAExport.exe";
            // With NdaPath w.nda, FilePath r.xls and handle 0, the arguments are -export "w.nda"
            // -layer -auto "r.xls" "0" -nobox -progress, and -unaux is added when IsExportAux is
            // false.
            string strParam = "-export";
            //向进程传递参数 先输入文件名，再输出文件名
            strParam = strParam + " \"" + NdaPath + "\"";
            strParam += " -layer";
            strParam += " -auto";
            strParam = strParam + " \"" + FilePath + "\"";
            

            // The window handle is passed so the export can send progress back through
            // OnExportProgress.
            strParam += string.Format(" \"{0}\"", _receiveHandle);
            strParam += " -nobox";
            strParam += " -progress";
            if (this.IsExportAux == false)
            {
                strParam += " -unaux";
            }
            LogFile.LogHit(strParam);
            // A failed launch is only logged. Status and stage stay as they were, so nothing moves
            // the job into the export stage.
            if (System.Diagnostics.Process.Start(strFileName, strParam) == null)
            {
                LogFile.LogErr("调用BTSDA导出Excel失败");
                return;
            }
            else
            {
                // exporting is not a running state, so the Status setter closes the output file
                // again, and OnStopDownload ignores the job from now on.
                Status = DownloadStatus.type.exporting;
                // Moving to Export makes OnExportProgress accept messages and makes OnTimer watch
                // the export process.
                _progress = Progress.Export;
                _exportProgress = 0;
                _lastActionTime = DateTime.Now;
            }
        }
        #endregion
    }
}
