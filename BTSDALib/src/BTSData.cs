/*
 * Holds the state of one opened set of battery test data and exposes it through properties. The
 * data comes from an nda, ndax or ndf file, or from a channel read over MySQL. Setting
 * FilePathName picks the open type from the file extension. That type chooses the branch the
 * static GetChl, GetStep and GetStep9 helpers take to build channel and step plan data, and each
 * helper first returns the cached value the caller passes in. Dispose closes the data, saves the
 * DCIR and GITT settings and deletes temporary nda data older than set ages. RefreshLanguage sets
 * the UI culture of the save-as thread.
 */
namespace BTSDALib
{
    using BTS9;
    using Common;
    using Common.Nda;
    using static Common.Nda.Curve;
    using static Common.Nda.NdaDefine;
    using static Common.Nda.NdaFile;
    using Common.Nda.NdaStep;
    using Common.Ndc;
    using static Common.Ndc.NdcDefine;
    using Common.Ndf;
    using Common.Resource;
    using static Common.SystemDA;
    using static Common.Unit;
    using DBC;
    using NPOI.SS.UserModel;
    using Proto;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.IO.Compression;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Windows.Forms;

    public partial class BTSData : ITestInfo, IStepDownloadStepGuidFile, IProgressParent
    {
        /// <summary>
        /// Channel returned and replaced through the Chl property; the static helpers below take a
        /// channel as an argument rather than reading this field.
        /// </summary>
        private Channel _chl;
        /// <summary>
        /// Starts as OpenFileType.mysql because that is the enum's first member; it changes only
        /// through the FilePathName setter or SetFilePathType.
        /// </summary>
        private OpenFileType _openFileType;
        private NdaFile _nda;
        private NdcFile _ndc;
        private NdfFile _ndf;
        private XmlTestInfo _xmlTestInfo;
        private string _ProductVersion;
        private SysConfigParam _sysConfig;
        private Network.Client _client;
        private NdaVersionInfo _zwjVer;
        private NdaZwjSn _zwjSn;
        private NdaFile.NdaUnitInfo9 _unitInfo9;
        private bool _saveAsExcel;
        private bool _saveAsCsv;
        private ExportType _exportType;
        private CustomReportParam _customReport;
        /// <summary>
        /// Backing value of SaveAsProgress; nothing here bounds or checks it.
        /// </summary>
        private int _progress;
        private SaveAsStatus _saveAsStatus;
        /// <summary>
        /// RefreshLanguage updates this thread's UI culture only when the field is non-null.
        /// </summary>
        private Thread _threadSaveAs;
        private Step _step;
        private Step9 _step9;
        private List<NdaFile.NdaTestInfo29> _listNdaTestInfo;
        private PackTestInfo _ndaTestInfo9;
        private XmlNdaxConfig _ndaxConfig;
        private bool _hasLoadNdaxConfig;
        private bool _isDownloadNdcOnline;
        private int _listDownloadNdcFileIndex;
        private ulong _startPos;
        private Channel _downloadNdcChl;
        private ulong _downloadNdcCurrFilePos;
        private uint[] _allLogSeqID;
        private uint[] _allLogCode;
        private NdcVer[] _allLogNdcVer;
        /// <summary>
        /// Starts empty, so the FilePathName setter has not run and _openFileType keeps its default
        /// until a path is assigned.
        /// </summary>
        private string _filePathName = string.Empty;
        private List<CurveSplit> _listStepDataSplit = new List<CurveSplit>();
        private List<CurveDatas> _listCurveData = new List<CurveDatas>();
        private List<NdaXwjSn> _xwjSn = new List<NdaXwjSn>();
        private string _ClientVersion = string.Empty;
        private List<TreeGridRow> _treeGridRows = new List<TreeGridRow>();
        private List<CycleParam> _allCycleList = new List<CycleParam>();
        private List<StepParam> _allStepList = new List<StepParam>();
        private List<CycleParam> _cycleList = new List<CycleParam>();
        private List<StepParam> _stepList = new List<StepParam>();
        private Dictionary<uint, Tuple<int, List<StepParam>>> _dicStepList = new Dictionary<uint, Tuple<int, List<StepParam>>>();
        private string _errCode = string.Empty;
        /// <summary>
        /// Starts true, so LoadResult reads true until something assigns it.
        /// </summary>
        private bool _loadResult = true;
        private string _saveAsPath = string.Empty;
        /// <summary>
        /// Both aux export switches start true until ExportAux or ExportMainAuxMerge is set.
        /// </summary>
        private bool _exportAux = true;
        private bool _exportMainAuxMerge = true;
        private string _saveAsErrCode = string.Empty;
        private List<string> _listDownloadNdcFileName = new List<string>();
        private List<ulong> _listDownloadNdcFileSize = new List<ulong>();
        private string _downloadNdcDir = string.Empty;
        private string _downloadNdcMainFileName = string.Empty;
        private DateTime _lastRecDF = DateTime.Now;
        private string _downloadNdcCurrFileName = string.Empty;
        private object _lockNdcBuf = new object();
        private List<byte> _downloadNdcBuf = new List<byte>();

        public event EventHandler OnOpenFileFinish;

        public event EventHandler OpenNdcFinished;

        public event ProgressEventHandler ResetProgress;

        public event EventHandler ResetStatus;

        public event EventHandler SaveAsFinished;

        public event EventHandler DownloadNdcSuccess;

        /// <summary>
        /// Stores only the product version; SysConfig, the file objects and the channel stay null
        /// until they are assigned through their properties.
        /// </summary>
        public BTSData(string strProductVersion)
        {
            this._ProductVersion = strProductVersion;
        }

        /// <summary>
        /// SysConfig must be set before a save-as thread exists, because the switch reads its
        /// Language whenever _threadSaveAs is non-null.
        /// </summary>
        public void RefreshLanguage()
        {
            // With no save-as thread there is nothing to update, so the call does nothing.
            if (this._threadSaveAs != null)
            {
                // Each known language maps to one culture name, for example language_Japan sets
                // "ja"; a language not listed leaves the thread's culture as it was.
                switch (this._sysConfig.Language)
                {
                    case SysConfigParam.Language_Tpye.language_ChineseSimplified:
                        this._threadSaveAs.CurrentUICulture = CultureInfo.GetCultureInfo("zh-CN");
                        return;

                    case SysConfigParam.Language_Tpye.language_English:
                        this._threadSaveAs.CurrentUICulture = CultureInfo.GetCultureInfo("en");
                        return;

                    case SysConfigParam.Language_Tpye.language_ChineseTraditional:
                        this._threadSaveAs.CurrentUICulture = CultureInfo.GetCultureInfo("zh-TW");
                        return;

                    case SysConfigParam.Language_Tpye.language_Korea:
                        this._threadSaveAs.CurrentUICulture = CultureInfo.GetCultureInfo("ko");
                        return;

                    case SysConfigParam.Language_Tpye.language_Japan:
                        this._threadSaveAs.CurrentUICulture = CultureInfo.GetCultureInfo("ja");
                        return;
                }
            }
        }

        /// <summary>
        /// Does its cleanup in a fixed order: drop the XML test info, close the file, dispose the
        /// network client, save the DCIR and GITT settings, then delete old temporary data.
        /// </summary>
        public void Dispose()
        {
            // Any exception is logged rather than rethrown, so a failure in one step skips every
            // step after it, for example the settings saves if the client dispose throws.
            try
            {
                this._xmlTestInfo = null;
                // CloseFile runs before the client is disposed and before the settings are saved.
                this.CloseFile();
                if (this._client != null)
                {
                    this._client.Dispose();
                }
                // Clearing the reference means a second Dispose call skips the client dispose.
                this._client = null;
                // Both settings are saved on every Dispose, even when no file was opened.
                BTSDALib.DCIR.DcirConfig.SaveConfig();
                BTSDALib.GITT.GittConfig.SaveConfig();
                this.DelTmpFile();
            }
            catch (Exception exception)
            {
                LogFile.LogErr(exception.ToString());
            }
        }

        /// <summary>
        /// Deletes two kinds of temporary data under the executable's NdaData folder: subfolders of
        /// tmp judged by last write time, and loose nda/ndax files judged by last access time.
        /// </summary>
        private void DelTmpFile()
        {
            // The path ends with a separator, so a subfolder name is appended directly in the
            // loop.
            string path = BTS.ExePath() + @"\NdaData\tmp\";
            DirectoryInfo info = new DirectoryInfo(path);
            if (info.Exists)
            {
                DirectoryInfo[] directories = info.GetDirectories();
                foreach (DirectoryInfo info2 in directories)
                {
                    // A subfolder last written 3.5 days ago has TotalDays 3.5, which reaches the
                    // fixed limit of 3.0, so it is removed.
                    TimeSpan span = (TimeSpan)(DateTime.Now - info2.LastWriteTime);
                    if (span.TotalDays >= 3.0)
                    {
                        string str2 = path + info2.Name;
                        LogFile.LogHit(string.Format("删除临时NDA文件夹:{0}", str2));
                        // Recursive delete removes the folder with everything inside it; an error
                        // here leaves the loop and reaches the catch in Dispose.
                        Directory.Delete(str2, true);
                    }
                }
            }
            // Loose files sit in NdaData itself, one level above tmp.
            DirectoryInfo info3 = new DirectoryInfo(BTS.ExePath() + @"\NdaData");
            if (info3.Exists)
            {
                FileInfo[] files = info3.GetFiles("*.nda");
                foreach (FileInfo info4 in files)
                {
                    // Loose files are aged by last access time rather than write time, so a file
                    // that is still read keeps surviving.
                    TimeSpan span2 = (TimeSpan)(DateTime.Now - info4.LastAccessTime);
                    // The limit comes from TestSimuIni for each file; with a limit of 7, a file
                    // last accessed 7.2 days ago is deleted and one accessed 6.9 days ago stays.
                    if (span2.TotalDays >= ((double)TestSimuIni.GetTempFileDays()))
                    {
                        LogFile.LogHit(string.Format("删除长时间未访问的临时NDA文件:{0}", info4.FullName));
                        System.IO.File.Delete(info4.FullName);
                    }
                }
                FileInfo[] infoArray3 = info3.GetFiles("*.ndax");
                foreach (FileInfo info5 in infoArray3)
                {
                    TimeSpan span3 = (TimeSpan)(DateTime.Now - info5.LastAccessTime);
                    if (span3.TotalDays >= ((double)TestSimuIni.GetTempFileDays()))
                    {
                        LogFile.LogHit(string.Format("删除长时间未访问的临时NDA文件:{0}", info5.FullName));
                        System.IO.File.Delete(info5.FullName);
                    }
                }
            }
        }

        /// <summary>
        /// Builds or fetches the channel for a data source; a non-null chl is returned unchanged
        /// for the ndax and nda types and is the one filled in for mysql, while ndf always builds a
        /// new one.
        /// </summary>
        public static Channel GetChl(Channel chl, IBTSFile file, OpenFileType openFileType, ref XmlTestInfo xmlTestInfo)
        {
            // With no file the incoming chl is returned as is, whatever the open type.
            if (file != null)
            {
                int num;
                if (openFileType == OpenFileType.ndax)
                {
                    // An already resolved channel is reused and no XML is read.
                    if (chl != null)
                    {
                        return chl;
                    }
                    if (file != null)
                    {
                        // xmlTestInfo is a cache owned by the caller; when it is already loaded,
                        // its Chl is returned without reading TestInfo.xml again.
                        if (xmlTestInfo == null)
                        {
                            string xmlFilename = Path.GetDirectoryName(((NdcFile) file).FullFilePathMain) + @"\TestInfo.xml";
                            xmlTestInfo = new XmlTestInfo();
                            // On a failed load the caller's cache is reset to null and no channel
                            // is returned, so the next call tries to load again.
                            if (!xmlTestInfo.LoadFile(xmlFilename))
                            {
                                xmlTestInfo = null;
                                return null;
                            }
                            // 9-series data keeps its firmware, hardware and range details in
                            // VersionInfo.xml beside TestInfo.xml.
                            if (file.Is9s())
                            {
                                string fileName = Path.GetDirectoryName(((NdcFile) file).FullFilePathMain) + @"\VersionInfo.xml";
                                XmlVersionInfo info3 = new XmlVersionInfo();
                                // The LoadFile result is not checked; when the file gives no
                                // UnitInfo9, the channel keeps only what TestInfo.xml set, apart
                                // from the empty Zwj created below.
                                info3.LoadFile(fileName);
                                // Zwj is created before the version fields are written into it, so
                                // it is never null after this branch.
                                if (xmlTestInfo.Chl.Zwj == null)
                                {
                                    xmlTestInfo.Chl.Zwj = new ZwjItem();
                                }
                                if (info3.UnitInfo9 != null)
                                {
                                    xmlTestInfo.Chl.Zwj.FirewareVer = info3.UnitInfo9.m_wUnitFirmWareVer;
                                    xmlTestInfo.Chl.Zwj.HardwareVer = info3.UnitInfo9.m_wUnitHardWareVer;
                                    if (info3.UnitInfo9.m_Range != null)
                                    {
                                        // All charge current ranges are appended to the step range
                                        // list, and the first entry of each list becomes the
                                        // default; with charge ranges [10, 1, 0.1] ChgCurrRange
                                        // becomes 10 and all three are added.
                                        xmlTestInfo.Chl.ListStepRange.AddRange(info3.UnitInfo9.m_Range.ListCCurrRange);
                                        if (info3.UnitInfo9.m_Range.ListCCurrRange.Count > 0)
                                        {
                                            xmlTestInfo.Chl.ChgCurrRange = info3.UnitInfo9.m_Range.ListCCurrRange[0];
                                        }
                                        if (info3.UnitInfo9.m_Range.ListDCurrRange.Count > 0)
                                        {
                                            xmlTestInfo.Chl.DchgCurrRange = info3.UnitInfo9.m_Range.ListDCurrRange[0];
                                        }
                                        if (info3.UnitInfo9.m_Range.ListVoltRange.Count > 0)
                                        {
                                            xmlTestInfo.Chl.VoltRange = (uint) info3.UnitInfo9.m_Range.ListVoltRange[0];
                                        }
                                    }
                                }
                            }
                        }
                        return xmlTestInfo.Chl;
                    }
                }
                else if (openFileType == OpenFileType.nda)
                {
                    // A channel passed in wins, and the nda file is not read again.
                    if (chl != null)
                    {
                        return chl;
                    }
                    if (file != null)
                    {
                        // A fresh channel is built from the file headers on each call that has no
                        // channel passed in.
                        chl = new Channel();
                        // 9-series nda files take device, unit, channel and test IDs from the
                        // packed test info instead of the older test info list.
                        if (file.Is9sNda())
                        {
                            // When the packed test info is missing, the IDs and DevType stay at
                            // their Channel defaults.
                            PackTestInfo info4 = ((NdaFile) file).ReadTestInfo9();
                            if (info4 != null)
                            {
                                chl.DevType = Common.DevType.type.bts_9_system;
                                chl.DevID = (ushort) info4.DevID;
                                chl.UnitID = info4.ChlRow;
                                chl.ChlID = (int) info4.ChlCol;
                                chl.TestID = info4.TestID;
                            }
                            // Range data comes from a separate device-info read and is applied the
                            // same way as for ndax.
                            NdaFile.NdaDevInfo9 info5 = ((NdaFile) file).ReadNdaDevInfo9();
                            if (chl.Zwj == null)
                            {
                                chl.Zwj = new ZwjItem();
                            }
                            if ((info5 != null) && (info5.UnitRng != null))
                            {
                                chl.Zwj.FirewareVer = info5.UnitRng.m_wUnitFirmWareVer;
                                chl.Zwj.HardwareVer = info5.UnitRng.m_wUnitHardWareVer;
                                if (info5.UnitRng.m_Range != null)
                                {
                                    chl.ListStepRange.AddRange(info5.UnitRng.m_Range.ListCCurrRange);
                                    if (info5.UnitRng.m_Range.ListCCurrRange.Count > 0)
                                    {
                                        chl.ChgCurrRange = info5.UnitRng.m_Range.ListCCurrRange[0];
                                    }
                                    if (info5.UnitRng.m_Range.ListDCurrRange.Count > 0)
                                    {
                                        chl.DchgCurrRange = info5.UnitRng.m_Range.ListDCurrRange[0];
                                    }
                                    if (info5.UnitRng.m_Range.ListVoltRange.Count > 0)
                                    {
                                        chl.VoltRange = (uint) info5.UnitRng.m_Range.ListVoltRange[0];
                                    }
                                }
                            }
                            return chl;
                        }
                        // Older nda files read only the first test info entry for the channel
                        // identity.
                        List<NdaFile.NdaTestInfo29> list = ((NdaFile) file).ReadTestInfo();
                        // An empty list leaves a default Channel that is still returned to the
                        // caller.
                        if (list.Count > 0)
                        {
                            chl.DevID = (ushort) list[0].btDevID;
                            chl.UnitID = list[0].btSubDevID;
                            chl.ChlID = list[0].btChlID;
                            // When device info is absent, DevType and the ranges keep their
                            // defaults for the main and the parallel channels.
                            NdaFile.NdaDevInfo? nullable2 = ((NdaFile) file).ReadDevInfo();
                            if (nullable2.HasValue)
                            {
                                chl.DevType = (Common.DevType.type) nullable2.Value.btDevType;
                                chl.ChgCurrRange = nullable2.Value.stRange.nCur;
                                chl.DchgCurrRange = nullable2.Value.stRange.nCur_d;
                                chl.VoltRange = nullable2.Value.stRange.nVol;
                            }
                            // btParalChl is read as byte pairs (unit, channel) at indices 2 and 3
                            // up to 14 and 15, so at most seven parallel channels are added; the
                            // pair at indices 0 and 1 is never read.
                            for (num = 1; num < 8; num++)
                            {
                                // The first pair with a zero unit or a zero channel ends the list;
                                // for example with pairs (1,2),(1,3),(0,0) two parallel channels
                                // are added.
                                if ((list[0].btParalChl[num * 2] == 0) || (list[0].btParalChl[(num * 2) + 1] == 0))
                                {
                                    break;
                                }
                                Channel item = new Channel {
                                    DevID = (ushort) list[0].btDevID,
                                    UnitID = list[0].btParalChl[num * 2],
                                    ChlID = list[0].btParalChl[(num * 2) + 1]
                                };
                                // Each parallel channel copies the same device type and ranges as
                                // the main channel.
                                if (nullable2.HasValue)
                                {
                                    item.DevType = (Common.DevType.type) nullable2.Value.btDevType;
                                    item.ChgCurrRange = nullable2.Value.stRange.nCur;
                                    item.DchgCurrRange = nullable2.Value.stRange.nCur_d;
                                    item.VoltRange = nullable2.Value.stRange.nVol;
                                }
                                chl.ParallChls.Add(item);
                            }
                        }
                        return chl;
                    }
                }
                else if (openFileType == OpenFileType.ndc)
                {
                    // The ndc type yields no channel here.
                    return null;
                }
                if (openFileType == OpenFileType.mysql)
                {
                    // Ranges are fetched only while the charge range is still zero, so later calls
                    // with the same filled-in channel skip the database.
                    if ((chl != null) && BTS.IsZero((double) chl.ChgCurrRange))
                    {
                        // 9-series units read one unit-info record keyed by server IP, unit Nuid,
                        // real channel ID and test ID, then apply the same first-entry range rule
                        // as the file branches.
                        if (Common.DevType.Is9S(chl.DevType))
                        {
                            NdaFile.NdaUnitInfo9 info6 = MySqlHelper9.GetUnitInfo(chl.SvrIP, chl.Zwj.Nuid, chl.RealChlID, chl.TestID);
                            if (info6 != null)
                            {
                                chl.Zwj.FirewareVer = info6.m_wUnitFirmWareVer;
                                chl.Zwj.HardwareVer = info6.m_wUnitHardWareVer;
                                if (info6.m_Range != null)
                                {
                                    chl.ListStepRange.AddRange(info6.m_Range.ListCCurrRange);
                                    if (info6.m_Range.ListCCurrRange.Count > 0)
                                    {
                                        chl.ChgCurrRange = info6.m_Range.ListCCurrRange[0];
                                    }
                                    if (info6.m_Range.ListDCurrRange.Count > 0)
                                    {
                                        chl.DchgCurrRange = info6.m_Range.ListDCurrRange[0];
                                    }
                                    if (info6.m_Range.ListVoltRange.Count > 0)
                                    {
                                        chl.VoltRange = (uint) info6.m_Range.ListVoltRange[0];
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Other device types fill the ranges, step ranges and parallel
                            // channels with three separate queries.
                            MySql.GetChlRange(chl.SvrIP, chl);
                            chl.ListStepRange = MySql.GetCurStepRange(chl.SvrIP, chl);
                            chl.ParallChls = MySql.GetParalChls(chl.SvrIP, chl);
                            // Parallel channels inherit the main channel's charge and discharge
                            // ranges and step range list; VoltRange is not copied.
                            foreach (Channel channel2 in chl.ParallChls)
                            {
                                channel2.ChgCurrRange = chl.ChgCurrRange;
                                channel2.DchgCurrRange = chl.DchgCurrRange;
                                channel2.ListStepRange.AddRange(chl.ListStepRange);
                            }
                        }
                    }
                    // The passed channel is returned even when it is null, since only a non-null
                    // one is filled in.
                    return chl;
                }
                // ndf files always build a new channel from their device info and ignore the chl
                // passed in.
                if (openFileType == OpenFileType.ndf)
                {
                    NdfDevInfo info7 = ((NdfFile) file).GetDevInfo();
                    if (info7 != null)
                    {
                        // The cast to uint comes before the division, so the division by 1000 is
                        // an integer one and drops the remainder: RangVol 5500 gives VoltRange 5.
                        chl = new Channel {
                            DevUid = info7.dev_uid,
                            UnitID = info7.unit_id,
                            ChlID = (int) info7.chl_id,
                            TestID = info7.test_id,
                            VoltRange = (uint) info7.RangVol / 0x3e8
                        };
                        // Charge and discharge both take the first range; with RangInfo [20, 5]
                        // both become 20.
                        if (info7.RangInfo.Count > 0)
                        {
                            chl.ChgCurrRange = chl.DchgCurrRange = (float) info7.RangInfo[0];
                        }
                        // Every range, the first included, is also added to the step range list.
                        foreach (double num2 in info7.RangInfo)
                        {
                            chl.ListStepRange.Add((float) num2);
                        }
                        return chl;
                    }
                }
                // Reached for the none type and for ndf files without device info.
                return null;
            }
            // Reached only when file is null.
            return chl;
        }

        /// <summary>
        /// Returns the 9-series step plan for the source; step is a cache owned by the caller,
        /// reused when already set.
        /// </summary>
        public static Step9 GetStep9(ref Step9 step, Channel chl, IBTSFile file, OpenFileType openFileType)
        {
            if (step != null)
            {
                return step;
            }
            // ndax data reads the step plan from an XML file beside the main data file.
            if (openFileType == OpenFileType.ndax)
            {
                if (file == null)
                {
                    return null;
                }
                if (!file.Is9s())
                {
                    return null;
                }
                // Without a main file path there is no folder to look in.
                if (string.IsNullOrWhiteSpace(((NdcFile) file).FullFilePathMain))
                {
                    return null;
                }
                // Step.xml is tried first and Step.xmlx second; when neither exists the result is
                // null and step stays null.
                string xmlFile = Path.GetDirectoryName(((NdcFile) file).FullFilePathMain) + @"\Step.xml";
                if (!System.IO.File.Exists(xmlFile))
                {
                    xmlFile = Path.GetDirectoryName(((NdcFile) file).FullFilePathMain) + @"\Step.xmlx";
                    if (!System.IO.File.Exists(xmlFile))
                    {
                        return null;
                    }
                }
                // The loaded plan is stored into the caller's cache as well as returned.
                step = XmlStep9.LoadStepFile(xmlFile);
                return step;
            }
            if (openFileType == OpenFileType.nda)
            {
                if (file == null)
                {
                    return null;
                }
                if (!file.Is9s())
                {
                    return null;
                }
                NdaFile file2 = (NdaFile) file;
                // Only a 9-series nda gives a result; it is returned without being stored in step,
                // so the nda branch reads the file on each call.
                if (file2.Is9sNda())
                {
                    return file2.ReadStep9();
                }
            }
            else if (openFileType == OpenFileType.mysql)
            {
                // The mysql branch needs no file and caches the queried plan in step.
                step = StepHelper.GetStep9(chl, chl.SvrIP, chl.TestID, -1, 0, false, true);
                return step;
            }
            // Reached for nda files that are not 9-series nda and for the ndf, ndc and none types.
            return null;
        }

        /// <summary>
        /// Returns the non-9-series step plan; like GetStep9 it reuses a step the caller already
        /// holds.
        /// </summary>
        public static Step GetStep(ref Step step, Channel chl, IBTSFile file, OpenFileType openFileType, SystemSet sysSet)
        {
            if (step != null)
            {
                return step;
            }
            // A null file returns null for every open type, mysql included, so a database channel
            // still needs a file object to reach its branch.
            if (file == null)
            {
                return null;
            }
            // 9-series data always yields null here; its plan comes from GetStep9.
            if (file.Is9s())
            {
                return null;
            }
            if (openFileType == OpenFileType.ndax)
            {
                // When no main path is known, step stays null and that null is returned.
                if ((file != null) && !string.IsNullOrWhiteSpace(((NdcFile) file).FullFilePathMain))
                {
                    string xmlFile = Path.GetDirectoryName(((NdcFile) file).FullFilePathMain) + @"\Step.xml";
                    step = XmlStep.LoadStepFile(xmlFile, sysSet.ByteCodePath);
                }
                return step;
            }
            // nda files hold several step plans keyed by number; they are rebuilt from raw records
            // and the plan with key 1 is returned.
            if (openFileType == OpenFileType.nda)
            {
                if (file != null)
                {
                    NdaFile file2 = (NdaFile) file;
                    if (file2.Is9sNda())
                    {
                        return null;
                    }
                    List<NdaFile.NdaTestInfo29> list = file2.ReadTestInfo();
                    Dictionary<int, NdaModifyStepHead> dicSimuInfo = null;
                    Dictionary<int, List<NdaStep.nda_step_N29_9>> dicStepInfo = null;
                    // On a read failure the file's error code is written to the debug log and no
                    // step is returned.
                    if (!file2.ReadStepInfo(out dicSimuInfo, out dicStepInfo))
                    {
                        LogFile.LogDebug(string.Format("{0}：{1}", Common.Resource.Resource.readStepFileErr, file2.ErrCode));
                        return null;
                    }
                    // Device info supplies the device type and the largest charge current used
                    // when converting each plan.
                    NdaFile.NdaDevInfo? nullable = file2.ReadDevInfo();
                    XmlTestInfo info = null;
                    // The channel is rebuilt from the file, replacing the argument only inside
                    // this method, and is used when reading each plan's guid file.
                    chl = GetChl(null, file, openFileType, ref info);
                    Dictionary<int, Step> dictionary3 = new Dictionary<int, Step>();
                    foreach (KeyValuePair<int, List<NdaStep.nda_step_N29_9>> pair in dicStepInfo)
                    {
                        NdaStep step2 = new NdaStep();
                        // Without device info the conversion gets a current limit of 0 and the
                        // NdaStep's default device type.
                        int maxCurrRange = 0;
                        if (nullable.HasValue)
                        {
                            maxCurrRange = (int)nullable.Value.stRange.nCur;
                            step2.DevType = (Common.DevType.type) nullable.Value.btDevType;
                        }
                        // Each raw step list is converted into one Step stored under the same key.
                        dictionary3[pair.Key] = step2.ChangeFromNdaStep(pair.Value, maxCurrRange, step2.DevType);
                        // The sim file is read into a plan before its guid file, for every plan.
                        file2.ReadSimFile(dictionary3[pair.Key]);
                        file2.ReadGuidFile(dictionary3[pair.Key], chl);
                    }
                    // Test info entry i gives the start step of the plan with key i+1; with two
                    // entries, plan 1 takes entry 0's sStepID and plan 2 entry 1's, and keys with
                    // no entry keep their default.
                    for (int i = 0; i < list.Count; i++)
                    {
                        if (dictionary3.ContainsKey(i + 1))
                        {
                            dictionary3[i + 1].StartStepID = list[i].sStepID;
                        }
                    }
                    // Only plan 1 is cached and returned; other converted plans are dropped, and a
                    // file with no key 1 returns null.
                    if (dictionary3.ContainsKey(1))
                    {
                        step = dictionary3[1];
                        // The file's battery mass is converted from the Unit_Mg unit to the base
                        // value and kept as a string.
                        step.BatteryMass = SystemUnit.ToBaseValue((double) file2.BatteryMass, Common.Unit.UnitIndex.Unit_Mg).ToString();
                        return step;
                    }
                }
                return null;
            }
            if (openFileType == OpenFileType.mysql)
            {
                // The query passes the HideCtrlStepID setting, the channel's test ID and the
                // server IP, and the result is cached in step.
                step = StepHelper.GetStep(chl, chl.SvrIP, sysSet.HideCtrlStepID, null, chl.TestID, -1, 0, true, true);
                return step;
            }
            if (openFileType == OpenFileType.ndf)
            {
                // Creator, remark and battery mass are copied from the test info only when both
                // the plan and the test info exist.
                step = ((NdfFile) file).GetStepInfo();
                NdfTestInfo info2 = ((NdfFile) file).GetTestInfo();
                if ((info2 != null) && (step != null))
                {
                    step.Creator = info2.creator;
                    step.Remark = info2.info;
                    // A battery mass of exactly zero is skipped, so the plan keeps whatever mass
                    // it already had.
                    if (info2.battery_mass != 0f)
                    {
                        step.BatteryMass = SystemUnit.ToBaseValueStr(info2.battery_mass.ToString(), Common.Unit.UnitIndex.Unit_Mg);
                    }
                }
                return step;
            }
            // Reached for the ndc and none types.
            return null;
        }

        /// <summary>
        /// Always queries the database, with no cache; chl and its Zwj must be non-null because the
        /// query reads Zwj.Nuid.
        /// </summary>
        public static Step9 GetStep9FromSql(Channel chl)
        {
            return MySqlHelper9.GetStepInfo(chl.SvrIP, chl.Zwj.Nuid, chl.RealChlID, chl.TestID);
        }

        public Channel Chl
        {
            get
            {
                return this._chl;
            }
            set
            {
                this._chl = value;
            }
        }

        /// <summary>
        /// Setting a path also sets the open type from its extension, so GetChl and the step
        /// helpers branch to match it.
        /// </summary>
        public string FilePathName
        {
            get
            {
                return this._filePathName;
            }
            set
            {
                this._filePathName = value;
                // The extension is compared in lower case, so "Run.NDAX" selects ndax; any other
                // extension leaves the type unchanged. A null path makes ToLower throw, since
                // GetExtension returns null for it.
                string str = Path.GetExtension(value).ToLower();
                if (str == ".nda")
                {
                    this._openFileType = OpenFileType.nda;
                }
                else if (str == ".ndax")
                {
                    this._openFileType = OpenFileType.ndax;
                }
                else if (str == ".ndf")
                {
                    this._openFileType = OpenFileType.ndf;
                }
            }
        }

        /// <summary>
        /// Callers outside the assembly can read the type but must change it through
        /// SetFilePathType or FilePathName.
        /// </summary>
        public OpenFileType OpenFileTypee
        {
            get
            {
                return this._openFileType;
            }
            internal set
            {
                this._openFileType = value;
            }
        }

        /// <summary>
        /// Public way to set the open type without a path, for example mysql for database channels.
        /// </summary>
        public void SetFilePathType(OpenFileType type)
        {
            this.OpenFileTypee = type;
        }

        public NdaFile Nda
        {
            get
            {
                return this._nda;
            }
            set
            {
                this._nda = value;
            }
        }

        public NdcFile Ndc
        {
            get
            {
                return this._ndc;
            }
            set
            {
                this._ndc = value;
            }
        }

        public NdfFile Ndf
        {
            get
            {
                return this._ndf;
            }
            set
            {
                this._ndf = value;
            }
        }

        /// <summary>
        /// When more than one file object is set, nda wins over ndc and ndc over ndf.
        /// </summary>
        public IBTSFile File
        {
            get
            {
                if (this._nda != null)
                {
                    return this._nda;
                }
                if (this._ndc != null)
                {
                    return this._ndc;
                }
                if (this._ndf != null)
                {
                    return this._ndf;
                }
                return null;
            }
        }

        /// <summary>
        /// The live list is returned, so callers change it in place; there is no setter to replace
        /// it.
        /// </summary>
        public List<CurveSplit> ListStepDataSplit
        {
            get
            {
                return this._listStepDataSplit;
            }
        }

        public List<CurveDatas> ListCurveData
        {
            get
            {
                return this._listCurveData;
            }
        }

        public SysConfigParam SysConfig
        {
            get
            {
                return this._sysConfig;
            }
            set
            {
                this._sysConfig = value;
            }
        }

        public NdaVersionInfo ZwjVer
        {
            get
            {
                return this._zwjVer;
            }
        }

        public NdaZwjSn ZwjSn
        {
            get
            {
                return this._zwjSn;
            }
        }

        public List<NdaXwjSn> XwjSn
        {
            get
            {
                return this._xwjSn;
            }
        }

        public uint MaxSeqID { get; set; }

        public uint ExportMinSeqID { get; set; }

        public string ClientVersion
        {
            get
            {
                return this._ClientVersion;
            }
            set
            {
                this._ClientVersion = value;
            }
        }

        public List<TreeGridRow> TreeGridRows
        {
            get
            {
                return this._treeGridRows;
            }
            set
            {
                this._treeGridRows = value;
            }
        }

        public List<CycleParam> AllCycleList
        {
            get
            {
                return this._allCycleList;
            }
        }

        public List<StepParam> AllStepList
        {
            get
            {
                return this._allStepList;
            }
        }

        public List<CycleParam> CycleList
        {
            get
            {
                return this._cycleList;
            }
        }

        public List<StepParam> StepList
        {
            get
            {
                return this._stepList;
            }
        }

        public Dictionary<uint, Tuple<int, List<StepParam>>> DicStepList
        {
            get
            {
                return this._dicStepList;
            }
        }

        public string ErrCode
        {
            get
            {
                return this._errCode;
            }
        }

        public bool LoadResult
        {
            get
            {
                return this._loadResult;
            }
            set
            {
                this._loadResult = value;
            }
        }

        public string SaveAsPath
        {
            get
            {
                return this._saveAsPath;
            }
            set
            {
                this._saveAsPath = value;
            }
        }

        public bool SaveAsExcel
        {
            get
            {
                return this._saveAsExcel;
            }
            set
            {
                this._saveAsExcel = value;
            }
        }

        public bool SaveAsCsv
        {
            get
            {
                return this._saveAsCsv;
            }
            set
            {
                this._saveAsCsv = value;
            }
        }

        public ExportType ExportType
        {
            get
            {
                return this._exportType;
            }
            set
            {
                this._exportType = value;
            }
        }

        public CustomReportParam CustomReport
        {
            get
            {
                return this._customReport;
            }
            set
            {
                this._customReport = value;
            }
        }

        public bool ExportAux
        {
            get
            {
                return this._exportAux;
            }
            set
            {
                this._exportAux = value;
            }
        }

        public bool ExportMainAuxMerge
        {
            get
            {
                return this._exportMainAuxMerge;
            }
            set
            {
                this._exportMainAuxMerge = value;
            }
        }

        public int SaveAsProgress
        {
            get
            {
                return this._progress;
            }
            set
            {
                this._progress = value;
            }
        }

        public SaveAsStatus SaveAsStatuss
        {
            get
            {
                return this._saveAsStatus;
            }
            set
            {
                this._saveAsStatus = value;
            }
        }

        public string SaveAsErrCode
        {
            get
            {
                return this._saveAsErrCode;
            }
            set
            {
                this._saveAsErrCode = value;
            }
        }

        /// <summary>
        /// mysql is the first member, so default(OpenFileType) and a new BTSData's open type are
        /// both mysql, not none.
        /// </summary>
        public enum OpenFileType
        {
            mysql,
            none,
            nda,
            ndc,
            ndf,
            ndax
        }

    }
}
