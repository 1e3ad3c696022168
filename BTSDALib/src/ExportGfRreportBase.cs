/*
 * Exports battery test data from local .ndax or .nda files and from database channels into Excel
 * or CSV reports on a background thread; derived classes supply ExportSingleTask, which writes
 * each output file. StartExportThread fixes the configuration and unit set and then starts
 * RunExport. RunExport builds the tasks, assigns output file names and rejects files already in
 * use, then opens every source into _dicNdc and derives _dicCycles and _dicAttBaseCycle from them.
 * It then hands each task to ExportSingleTask and, whether the export succeeded or not, closes all
 * sources, sets ResultFilePath and raises OnExportFinish. The worker reads the public list,
 * directory, name and config properties, so they are assigned before StartExportThread; subclasses
 * report their work through the sheet and row counters that UpdataProgress turns into a
 * percentage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Common;
using Common.Nda;
using Common.Ndc;
using Common.Resource;
using BTSDALib.Export;

using static Common.Nda.NdaFile;
using static Common.Nda.Curve;
using Step = Common.Step;

namespace BTSDALib
{
    /// <summary>
    /// 导出数据报表基类
    /// </summary>
    public abstract class ExportGfRreportBase
    {
        /// <summary>
        /// 需要导出的配置参数
        /// </summary>
        protected GFReportConfig _config = new GFReportConfig();
        /// <summary>
        /// Worker created by StartExportThread; IsExporting and Abort inspect it, and both treat
        /// null as not exporting.
        /// </summary>
        private Thread _threadExport = null;
        /// <summary>
        /// Selects the naming scheme in MakeFileNameSuffix: names under DstDir built from custom
        /// names, channels or source files, versus DstFileName plus configured suffixes under the
        /// config directory.
        /// </summary>
        private bool _isBtsDa = false;

        /// <summary>
        /// 是否是当前通道的数据
        /// </summary>
        private bool _isCurrTest = true;
        /// <summary>
        /// 需要导出通道的数据
        /// </summary>
        private List<Channel> _listChl = new List<Channel>();
        /// <summary>
        /// 需要导出的各个通道自定义文件名称
        /// </summary>
        private List<string> _listCustomName = new List<string>();
        /// <summary>
        /// 需要导出的文件列表
        /// </summary>
        private List<string> _listFilePath = new List<string>();
        /// <summary>
        /// 导出保存目录
        /// </summary>
        private string _dstDir = string.Empty;
        /// <summary>
        /// 导出文件名称
        /// </summary>
        private string _dstFileName = string.Empty;
        /// <summary>
        /// Appended to the file name suffix when SuffixUser is set in the configuration.
        /// </summary>
        private string _UserName = string.Empty;
        private string _ProductVersion = string.Empty;
        /// <summary>
        /// Supplies the unit set when UnitAsSysset is on, the byte-code path used to load Step.xml
        /// from .ndax folders, and custom step type texts for StepTypeText.
        /// </summary>
        private SysConfigParam _sysConfig = new SysConfigParam();

        /// <summary>
        /// Unit set picked in StartExportThread; GetTitle, GetTitile and GetLgUnitIndex read it, so
        /// it is null until an export has been started.
        /// </summary>
        protected SystemUnit _sysUnit = null;

        /// <summary>
        /// 导出进度
        /// </summary>
        int _progress = 0;
        /// <summary>
        /// 通道数量
        /// </summary>
        int _taskCount = 0;
        /// <summary>
        /// 当前处理的通道
        /// </summary>
        int _taskIndex = 0;
        /// <summary>
        /// Sheet数量
        /// </summary>
        protected int _sheetCount = 0;
        /// <summary>
        /// 当前处理的Sheet
        /// </summary>
        protected int _sheetIndex = 0;
        /// <summary>
        /// 总行数
        /// </summary>
        protected int _rowCount = 0;
        /// <summary>
        /// 当前行数
        /// </summary>
        protected int _rowIndex = 0;
        /// <summary>
        /// Opened sources keyed by local file path, or by channel text plus "-" plus TestID for
        /// database channels; filled by OpenAllNdc and closed and cleared in RunExport's finally
        /// block.
        /// </summary>
        protected Dictionary<string, FileInfo> _dicNdc = new Dictionary<string, FileInfo>();
        /// <summary>
        /// Cycle statistics and test info for each key of _dicNdc, built by GetAllCycles after all
        /// sources are open.
        /// </summary>
        protected Dictionary<string, ExportDataItem> _dicCycles = new Dictionary<string, ExportDataItem>();
        /// <summary>
        /// Base cycle for capacity retention for each key of _dicCycles, computed by
        /// SetAttBaseCycle.
        /// </summary>
        protected Dictionary<string, int> _dicAttBaseCycle = new Dictionary<string, int>();

        /// <summary>
        /// 记录步骤数据分割的列表
        /// </summary>
        protected List<CurveSplit> _listStepDataSplit = new List<CurveSplit>();

        /// <summary>
        /// Empty after a successful or aborted export; otherwise holds the message of the exception
        /// that stopped RunExport.
        /// </summary>
        private string _errCode = string.Empty;
        /// <summary>
        /// Set in RunExport's finally block: the single output file, the directory of the first
        /// output when there are several, or empty when there were no tasks.
        /// </summary>
        private string _resultFilePath = string.Empty;
        /// <summary>
        /// Protected so that only derived exporters can be created; all setup happens through
        /// properties and StartExportThread.
        /// </summary>
        protected ExportGfRreportBase()
        {
            
        }
        /// <summary>
        /// 是否当前通道的数据
        /// </summary>
        public bool IsCurrTest
        {
            get { return _isCurrTest; }
            set { _isCurrTest = value; }
        }
        /// <summary>
        /// 通道列表
        /// </summary>
        public List<Channel> ListChl
        {
            // In current-test mode these channels are only read and copied; otherwise the listed
            // objects themselves are passed to GetChlRange and used as export items.
            get { return _listChl; }
            set { _listChl = value; }
        }
        /// <summary>
        /// 自定义文件名
        /// </summary>
        public List<string> ListCustomName
        {
            // Matched to ListChl by index; a shorter list leaves the remaining channels without a
            // custom name, and extra entries are ignored.
            get { return _listCustomName; }
            set { _listCustomName = value; }
        }
        /// <summary>
        /// 文件路径列表
        /// </summary>
        public List<string> ListFilePath
        {
            // Each path becomes one export item whose key and file path are the path itself; only
            // existing .ndax and .nda files are opened.
            get { return _listFilePath; }
            set { _listFilePath = value; }
        }
        /// <summary>
        /// 导出保存目录
        /// </summary>
        public string DstDir
        {
            // Read only in the IsBtsDa naming branch; the other branch writes under the
            // configuration directory instead.
            get { return _dstDir; }
            set { _dstDir = value; }
        }
        /// <summary>
        /// 导出文件名称
        /// </summary>
        public string DstFileName
        {
            // Base name for the other branch; a trailing extension matching the chosen output type
            // is removed before the suffix is appended.
            get { return _dstFileName; }
            set { _dstFileName = value; }
        }
        public string UserName
        {
            get
            {
                return _UserName;
            }
            set
            {
                _UserName = value;
            }
        }
        public bool IsBtsDa
        {
            get
            {
                return _isBtsDa;

            }
            set
            {
                _isBtsDa = value;
            }
        }
        public string ProductVersion
        {
            get 
            {
                return _ProductVersion; 
            }
            set
            {
                _ProductVersion = value;

            }
        }
        public SysConfigParam SysConfig
        {
            get { return _sysConfig; }
            set { _sysConfig = value; }
        }
        /// <summary>
        /// 开始导出线程
        /// </summary>
        /// <param name="config">导出配置</param>
        public void StartExportThread(GFReportConfig config)
        {
            // The configuration is kept as given and read by the worker for the rest of the
            // export.
            _config = config;
            // UnitAsSysset picks the system-wide unit set; otherwise the unit set carried by this
            // configuration is used for titles and values.
            if (_config.UnitAsSysset)
                _sysUnit = _sysConfig.SysUnit;
            else
                _sysUnit = config.SysUnit;
            // A background thread does not keep the process alive, and copying the UI culture
            // makes resource texts used in file names and error messages match the caller's
            // language.
            _threadExport = new Thread(RunExport);
            _threadExport.IsBackground = true;
            _threadExport.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            _threadExport.Start();
        }
        public bool IsExporting
        {
            get 
            {
                // True only between the thread starting and RunExport returning, including its
                // finally block.
                if (_threadExport != null && _threadExport.IsAlive)
                    return true;
                return false;
            }
        }
        public string ErrCode
        {
            // Read after OnExportFinish; an empty value does not tell a finished export from an
            // aborted one.
            get { return _errCode; }
        }
        /// <summary>
        /// 导出结果文件路径
        /// </summary>
        public string ResultFilePath
        {
            // Read after OnExportFinish to locate the written report or reports.
            get { return _resultFilePath; }
        }
        /// <summary>
        /// Raised on the worker thread from RunExport's finally block, so Windows Forms handlers
        /// marshal to the UI thread before touching controls.
        /// </summary>
        public event EventHandler OnExportFinish;
        /// <summary>
        /// Raised from UpdataProgress on the worker thread, only when the whole-number percentage
        /// changes and a handler is attached.
        /// </summary>
        public event EventHandler OnExportProgress;
        /// <summary>
        /// 导出线程
        /// </summary>
        private void RunExport()
        {
            // Cleared first so a previous export's error does not linger into this run.
            _errCode = string.Empty;
            // Starts as an empty list so the finally block can still read a count when MakeAllTask
            // throws.
            List<ExportTask> listTask = new List<ExportTask>();
            try
            {
                listTask = MakeAllTask();
                _taskCount = listTask.Count;
                _taskIndex = 0;
                // Naming runs before any file is opened, so a repeated suffix or an output file in
                // use throws before sources are touched.
                MakeFileNameSuffix(listTask);
                OpenAllNdc(listTask);
                foreach (ExportTask task in listTask)
                {
                    ExportSingleTask(task);
                    // After each task the sheet counters are reset, so UpdataProgress reports the
                    // task boundary; with four tasks, finishing the second gives 100 / 4 * 2 = 50
                    // percent.
                    _taskIndex++;
                    _sheetCount = 0;
                    _sheetIndex = 0;
                    UpdataProgress();
                }
            }
            catch (ThreadAbortException)
            {
                LogFile.LogHit(string.Format("RunExport 手动中断线程"));
            }
            catch (Exception ex)
            {
                // Any other failure, including the naming exceptions and an .nda that cannot be
                // opened, stops all remaining tasks and is reported through ErrCode.
                LogFile.LogErr("RunExport " + ex.ToString());
                _errCode = ex.Message;
            }
            finally
            {
                // Every entry is closed through its own interface and also passed to
                // Ndax.CloseFile; for .nda entries the "as" cast hands Ndax a null file.
                foreach (var openfile in _dicNdc)
                {
                    openfile.Value.BtsFile.CloseFile();
                    Ndax.CloseFile(openfile.Key, openfile.Value.BtsFile as NdcFile);
                }
                //返回导出结果文件路径
                _resultFilePath = string.Empty;
                // One task yields its file path; several tasks yield the folder of the first one,
                // which the later tasks share when they use the same directory.
                if (listTask.Count == 1)
                {
                    _resultFilePath = listTask[0].FullFileName;
                }
                else if (listTask.Count > 0)
                {
                    _resultFilePath = Path.GetDirectoryName(listTask[0].FullFileName);
                }

                // Clearing the shared dictionaries lets the same instance run another export from
                // a clean state.
                _dicNdc.Clear();
                _dicCycles.Clear();
                _dicAttBaseCycle.Clear();
                if (OnExportFinish != null)
                    OnExportFinish(this, new EventArgs());
            }
        }
        /// <summary>
        /// 中止导出线程
        /// </summary>
        public void Abort()
        {
            // Thread.Abort raises ThreadAbortException inside RunExport, which ends in its catch
            // and finally blocks.
            if (_threadExport != null && _threadExport.IsAlive)
                _threadExport.Abort();
        }
        /// <summary>
        /// 文件任务
        /// </summary>
        private List<ExportTask> MakeAllTask()
        {
            // One task collects items; with ExportByChl every item closes its task so each file or
            // channel gets its own output, otherwise all items share one task. Two paths and one
            // channel give three tasks or a single three-item task.
            List<ExportTask> listTask = new List<ExportTask>();
            ExportTask task = new ExportTask();
            //导出本地文件，一个通道的数据组成一个文件
            for (int i = 0; i < _listFilePath.Count; i++)
            {
                task.ListTaskInfo.Add(new ExportItem(_listFilePath[i], _listFilePath[i]));
                if (_config.ExportByChl)
                {

                    listTask.Add(task);
                    task = new ExportTask();
                }
            }
            //导出当前通道，一个通道的数据组成一个文件
            for (int i = 0; i < _listChl.Count; i++)
            {
                Channel chl;
                // Current-test mode builds a copy holding only the channel identity and looks up
                // its current TestID, so the caller's objects keep their own TestID.
                if (_isCurrTest)
                {
                    chl = new Channel();
                    chl.SvrIP = _listChl[i].SvrIP;
                    chl.DevType = _listChl[i].DevType;
                    chl.DevID = _listChl[i].DevID;
                    chl.UnitID = _listChl[i].UnitID;
                    chl.ChlID = _listChl[i].ChlID;
                    chl.TestID = MySql.GetCurrTestID(_listChl[i]);
                    MySql.GetChlRange(chl.SvrIP, chl);
                }
                else
                {
                    // Historical mode uses the TestID already on the listed channel and loads its
                    // range into that same object.
                    chl = _listChl[i];
                    MySql.GetChlRange(chl.SvrIP, _listChl[i]);
                }

                // The key text uses the same "channel-TestID" form as the _dicNdc key built for
                // database channels in OpenAllNdc.
                ExportItem iteminfo = new ExportItem(chl.ToString() + "-" + chl.TestID, chl);
                if (i < _listCustomName.Count)
                {
                    iteminfo.CustomName = _listCustomName[i];
                }
                task.ListTaskInfo.Add(iteminfo);
                if (_config.ExportByChl)
                {
                    listTask.Add(task);
                    task = new ExportTask();
                }
            }
            //当不需要分成多个文件导出时，将所有通道放在一个文件
            if (task.ListTaskInfo.Count > 0)
            {
                listTask.Add(task);
            }
            return listTask;
        }
        /// <summary>
        /// 制作文件名后缀
        /// </summary>
        private void MakeFileNameSuffix(List<ExportTask> listTask)
        {
            // Collects every output path that is in use so that one exception can name them all.
            List<string> listUsedFile = new List<string>();
            if (_isBtsDa)
            {
                foreach (ExportTask task in listTask)
                {
                    // The name comes from the task's first item: its custom name, else channel
                    // plus TestID for a database channel, else the source file name without
                    // extension, so "cell1.nda" becomes "cell1.xlsx" under DstDir.
                    if (_config.ExportByChl)
                    {
                        ExportItem itemInfo = task.ListTaskInfo[0];
                        if (!string.IsNullOrWhiteSpace(itemInfo.CustomName))
                        {
                            task.FullFileName = Path.Combine(_dstDir, itemInfo.CustomName);
                        }
                        else
                        {
                            if (string.IsNullOrWhiteSpace(itemInfo.FilePath))
                            {
                                task.FullFileName = Path.Combine(_dstDir, itemInfo.Chl.ToString() + "-" + itemInfo.Chl.TestID);
                            }
                            else
                            {
                                task.FullFileName = Path.Combine(_dstDir, Path.GetFileNameWithoutExtension(itemInfo.FilePath));
                            }
                        }

                    }
                    else
                    {
                        // Combined exports get a resource prefix plus a timestamp to the second,
                        // so two exports within the same second get the same name.
                        task.FullFileName = Path.Combine(_dstDir, Resource.DataExport + DateTime.Now.ToString("yyyyMMddHHmmss"));
                    }
                    // Only EXCEL gives .xlsx here; every other type gives .csv.
                    if (_config.ExportFileType == SystemDA.ExportFileType.EXCEL)
                    {
                        task.FullFileName += ".xlsx";
                    }
                    else
                    {
                        task.FullFileName += ".csv";
                    }
                    if (ValueValidate.IsFileUsed(task.FullFileName))
                    {
                        listUsedFile.Add(task.FullFileName);
                    }
                }
            }
            else
            {
                // Each selected field is appended with "-" except the batch, which uses "_"; with
                // DevID 3 and channel display "2" selected, the suffix is "-3-2".
                if (_config.ExportByChl)
                {
                    //获取后缀  不同通道给一下后缀不同
                    foreach (ExportTask task in listTask)
                    {
                        string suffix = String.Empty;
                        Channel chl = task.ListTaskInfo[0].Chl;
                        //设备编号
                        if (_config.SuffixDevID)
                        {
                            suffix = suffix + "-" + chl.DevID;
                        }
                        //分站编号
                        if (_config.SuffixUnitID)
                        {
                            suffix = suffix + "-" + chl.UnitIDDisplay;
                        }
                        //通道编号
                        if (_config.SuffixChlID)
                        {
                            suffix = suffix + "-" + chl.ChlIDDisplay;
                        }
                        //用户名
                        if (_config.SuffixUser)
                        {
                            suffix = suffix + "-" + _UserName;
                        }
                        //创建人
                        if (_config.SuffixCreator)
                        {
                            suffix = suffix + "-" + MySql.GetCreator(chl);
                        }
                        //自动编号
                        if (_config.SuffixTestID)
                        {
                            suffix = suffix + "-" + chl.TestID;
                        }
                        //条码
                        if (_config.SuffixBarcode)
                        {
                            suffix = suffix + "-" + MySql.GetBarcode(chl);
                        }
                        //批次
                        if (_config.SuffixSn)
                        {
                            suffix = suffix + "_" + MySql.GetSn(chl, chl.TestID);
                        }
                        task.FileNameSuffix = suffix;
                    }
                    //判断有没有相同的文件名后缀
                    if (listTask.GroupBy(table => table.FileNameSuffix).Select(newTable => newTable).Count() != listTask.Count)
                    {
                        throw new Exception(Resource.FileNameRepeat);
                    }
                }
                // This branch defaults to .xlsx and switches only for CSV, the reverse of the
                // IsBtsDa branch's test.
                string dstExtension = ".xlsx";
                if (_config.ExportFileType == SystemDA.ExportFileType.CSV)
                {
                    dstExtension = ".csv";
                }
                string fileName = _dstFileName;
                // The comparison ignores case, so "report.XLSX" with Excel output becomes "report"
                // before the suffix and extension are added.
                if (Path.GetExtension(fileName).ToLower() == dstExtension)
                {
                    fileName = fileName.Substring(0, fileName.Length - dstExtension.Length);
                }

                foreach (ExportTask task in listTask)
                {
                    // Output goes under the configuration's Dir; without ExportByChl the suffix is
                    // empty and the single file is just the base name.
                    task.FullFileName = Path.Combine(_config.Dir, fileName + task.FileNameSuffix + dstExtension);
                    if (ValueValidate.IsFileUsed(task.FullFileName))
                    {
                        listUsedFile.Add(task.FullFileName);
                    }
                }
            }
            // Paths are joined with spaces into the resource message, and nothing has been opened
            // or written yet.
            if (listUsedFile.Count > 0)
            {
                string strUsedFile = string.Empty;
                for (int n = 0; n < listUsedFile.Count; n++)
                {
                    strUsedFile += listUsedFile[n] + " ";
                }
                throw new Exception(string.Format(Resource1.fileIsUsed, strUsedFile));
            }
        }
        /// <summary>
        /// 打开本次导出要用到的所有文件
        /// </summary>
        /// <param name="listTask">导出任务列表</param>
        private void OpenAllNdc(List<ExportTask> listTask)
        {
            // Items with a file path are opened from disk; items without one are resolved from the
            // database by channel and TestID.
            foreach (ExportTask task in listTask)
            {
                foreach (ExportItem iteminfo in task.ListTaskInfo)
                {
                    if (!string.IsNullOrWhiteSpace(iteminfo.FilePath))
                    {
                        string strPath = iteminfo.FilePath;
                        // Paths that no longer exist are skipped without logging, so the task
                        // simply has fewer sources.
                        if (File.Exists(strPath))
                        {
                            if (Path.GetExtension(strPath).ToLower() == ".ndax")
                            {
                                string strPassword = string.Empty;
                                // Opened without a password argument; a null result skips the
                                // item.
                                NdcFile file = Ndax.OpenFile(strPath, null, ref strPassword);
                                if (file != null)
                                {
                                    // When opening fails, the file is closed and logged, and the
                                    // item is skipped like a missing path.
                                    if (!file.OpenFile(true, false))
                                    {
                                        file.CloseFile();
                                        LogFile.LogErr(string.Format("打开ndax文件失败:{0}", strPath));
                                        continue;
                                    }
                                    ExportDataTestInfo testInfo = new ExportDataTestInfo();
                                    // TestInfo.xml, Step.xml and NdaxConfig.xml are read from the
                                    // folder of the main data file.
                                    string strTestInfoFilePath = Path.GetDirectoryName(file.FullFilePathMain) + "\\TestInfo.xml";
                                    XmlTestInfo xmlTestInfo = new XmlTestInfo();
                                    xmlTestInfo.LoadFile(strTestInfoFilePath);
                                    testInfo.Chl = xmlTestInfo.Chl;
                                    Step step = XmlStep.LoadStepFile(Path.GetDirectoryName(file.FullFilePathMain) + "\\Step.xml", _sysConfig.sysSet.ByteCodePath);
                                    testInfo.Barcode = xmlTestInfo.Barcode;
                                    testInfo.SN = xmlTestInfo.SN;
                                    testInfo.Remark = step.Remark;
                                    testInfo.StepFileName = xmlTestInfo.StepName;
                                    testInfo.ListCustomItem = file.GetAllCustom();
                                    testInfo.ListCustomDItem = file.GetAllCustomD();
                                    testInfo.AuxParam9 = file.GetAuxDataParam9();
                                    testInfo.ListAuxData = ReportBase.GetAllAuxDataTypeBynda(file);
                                    testInfo.CurrRange = (float)xmlTestInfo.Chl.ChgParalRange;
                                    testInfo.VoltRange = (float)xmlTestInfo.Chl.VoltRange;
                                    testInfo.Step = step;
                                    string strNdaxConfigPath = Path.GetDirectoryName(file.FullFilePathMain) + "\\NdaxConfig.xml";
                                    XmlNdaxConfig xmlNdaxConfig = new XmlNdaxConfig();
                                    // The ndax configuration is kept only when it loads and is not
                                    // marked reset; otherwise the test info keeps its default.
                                    if (xmlNdaxConfig.LoadFile(strNdaxConfigPath) && !xmlNdaxConfig.IsReseted)
                                    {
                                        testInfo.NdaxConfig = xmlNdaxConfig;
                                    }
                                    _dicNdc[strPath] = new FileInfo(file, testInfo);
                                }

                            }
                            else if (Path.GetExtension(strPath).ToLower() == ".nda")
                            {
                                // Unlike the ndax branch, a failed open or header read throws
                                // here, which stops the whole export.
                                NdaFile file = OpenNdaFile(strPath);
                                if (file != null)
                                {
                                    //获取文件信息
                                    ExportDataTestInfo testInfo = new ExportDataTestInfo();
                                    //通道信息
                                    NdaDevInfo? ndaDevInfo = file.ReadDevInfo();
                                    // Voltage and current ranges come from the device info record
                                    // only when the file has one.
                                    if (ndaDevInfo.HasValue)
                                    {
                                        testInfo.CurrRange = (float)ndaDevInfo.Value.stRange.nCur;
                                        testInfo.VoltRange = (float)ndaDevInfo.Value.stRange.nVol;
                                    }
                                    //测试信息
                                    List<NdaTestInfo29> listTest = file.ReadTestInfo();
                                    // The last test info record supplies barcode, batch, step file
                                    // name and channel identity; a file with none keeps defaults.
                                    if (listTest.Count > 0)
                                    {
                                        testInfo.Barcode = Encoding.Default.GetString(listTest[listTest.Count - 1].chBarcode).Trim('\0');
                                        testInfo.SN = Encoding.Default.GetString(listTest[listTest.Count - 1].chBatchs).Trim('\0');
                                        testInfo.StepFileName = Encoding.Default.GetString(listTest[listTest.Count - 1].chStepName).Trim('\0');
                                        // A file without device info (checked above) keeps the default type.
                                        testInfo.Chl.DevType = (DevType.type)ndaDevInfo.GetValueOrDefault().btDevType;
                                        testInfo.Chl.DevID = listTest[listTest.Count - 1].btDevID;
                                        testInfo.Chl.UnitID = listTest[listTest.Count - 1].btSubDevID;
                                        testInfo.Chl.ChlID = listTest[listTest.Count - 1].btChlID;
                                    }
                                    testInfo.ListCustomItem = file.GetAllCustom();
                                    testInfo.ListCustomDItem = file.GetAllCustomD();
                                    testInfo.AuxParam9 = file.GetAuxDataParam9();
                                    testInfo.ListAuxData = ReportBase.GetAllAuxDataTypeBynda(file);
                                    // Stored before the step is rebuilt; the step and remark set
                                    // below land on the same test info object.
                                    _dicNdc[strPath] = new FileInfo(file, testInfo);
                                    //导出的步骤要用到rate和time，需要根据步骤和NDA数据文件重新生成步骤
                                    if ((_config.ExportStep && _config.ListStepDataType.Contains(Curve.AxisType.STEP)
                                     || _config.ExportCycle && _config.ListCycleDataType.Contains(Curve.AxisType.CYCLE)) &&
                                     file.NdaVer != FileVer.ComputerSaveData)
                                    {
                                        Dictionary<int, Common.Nda.NdaDefine.NdaModifyStepHead> changeTypes;
                                        Dictionary<int, List<Common.Nda.NdaStep.NdaStep.nda_step_N29_9>> ndaStep;
                                        // On failure the error is logged and the test info keeps
                                        // no step, and the export carries on.
                                        if (!file.ReadStepInfo(out changeTypes, out ndaStep))
                                        {
                                            LogFile.LogErr(string.Format("{0}：{1}", Resource.readStepFileErr, file.ErrCode));
                                        }
                                        else
                                        {
                                            Dictionary<int, Step> dicStep = new Dictionary<int, Step>();
                                            Common.Nda.NdaStep.NdaStep tnda = new Common.Nda.NdaStep.NdaStep();
                                            int step_num = 0;

                                            foreach (KeyValuePair<int, List<Common.Nda.NdaStep.NdaStep.nda_step_N29_9>> pair in ndaStep)
                                            {
                                                // Only the step list stored under key 1 is
                                                // converted, starting from step number 0 and using
                                                // the channel's device type.
                                                if (pair.Key == 1)
                                                {
                                                    dicStep[pair.Key] = tnda.ChangeFromNdaStep(pair.Value, step_num, testInfo.Chl.DevType);
                                                }
                                            }
                                            if (dicStep.ContainsKey(1))
                                            {
                                                testInfo.Step = dicStep[1];
                                                // Battery mass is converted from grams to the base
                                                // unit and stored as text on the step.
                                                testInfo.Step.BatteryMass = SystemUnit.ToBaseValue(file.BatteryMass, Unit.UnitIndex.UNIT_g).ToString();
                                                if (listTest.Count > 0)
                                                {
                                                    // The remark is taken from the last test record only
                                                    // when a step was rebuilt.
                                                    testInfo.Remark = Encoding.Default.GetString(listTest[listTest.Count - 1].chInfos).Trim('\0');
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            else
                            {
                                // Other extensions are logged and skipped.
                                LogFile.LogErr(string.Format("暂不支持的文件类型:{0}", strPath));
                            }
                        }
                    }
                    else
                    {
                        Channel chl = iteminfo.Chl;
                        // A TestID of 0 means no test was found, so the channel is skipped.
                        if (chl.TestID != 0)
                        {
                            NdcFile file = new NdcFile();
                            file.FilePathMain = MySql.GetNdcPath(chl, chl.TestID);
                            //获取关联通道
                            List<Tuple<Channel, uint>> listMoveChl = MySql.GetMoveChl(chl, chl.TestID);
                            foreach (Tuple<Channel, uint> info in listMoveChl)
                            {
                                Channel chlInfo = info.Item1;
                                NdcFile fileMove = new NdcFile();
                                //获取关联通道的数据
                                if (chlInfo.SvrIP == "127.0.0.1")
                                {
                                    string ndcPath = MySql.GetNdcPath(chlInfo.SvrIP, (byte)chlInfo.DevType, chlInfo.DevID, chlInfo.UnitID, chlInfo.ChlID, chlInfo.TestID);
                                    fileMove.FilePathMain = ndcPath;
                                }
                                else
                                {
                                    LogFile.LogErr(string.Format("暂不支持非127.0.0.1服务器数据导出"));
                                }
                                if (string.IsNullOrWhiteSpace(fileMove.FilePathMain))
                                {
                                    LogFile.LogErr(string.Format("{0}-{1}查找NDC文件失败", chlInfo.ToString(), chlInfo.TestID));
                                }
                                //获取辅助通道
                                chlInfo.ListAuxChl = MySql.GetAuxChls(chlInfo.SvrIP, chlInfo, chlInfo.TestID);
                                file.ListMoveNdcFile.Add(new Tuple<NdcFile, uint, Channel>(fileMove, info.Item2, chlInfo));
                            }
                            string key = string.Format("{0}-{1}", chl.ToString(), chl.TestID);

                            // A file that fails to open is closed, logged and left out of _dicNdc,
                            // so later stages see no entry for that key.
                            if (!file.OpenFile(true, false))
                            {
                                file.CloseFile();
                                LogFile.LogErr(string.Format("{0}_{1}打开NDC文件失败", chl.ToString(), chl.TestID));
                            }
                            else
                            {
                                // For database channels, barcode, batch, remark and step file name
                                // come from database queries instead of files.
                                ExportDataTestInfo testInfo = new ExportDataTestInfo();
                                testInfo.Chl = chl;
                                testInfo.Barcode = MySql.GetBarcode(chl);
                                testInfo.SN = MySql.GetSn(chl, chl.TestID);
                                testInfo.Remark = MySql.GetRemark(chl, chl.TestID);
                                testInfo.StepFileName = MySql.GetStepFileName(chl, chl.TestID);
                                testInfo.ListCustomItem = file.GetAllCustom();
                                testInfo.ListCustomDItem = file.GetAllCustomD();
                                testInfo.AuxParam9 = file.GetAuxDataParam9();
                                testInfo.ListAuxData = ReportBase.GetAllAuxDataTypeBynda(file);
                                testInfo.CurrRange = (float)chl.ChgParalRange;
                                testInfo.VoltRange = (float)chl.VoltRange;
                                Step step = StepHelper.GetStep(chl, chl.SvrIP, false, null);
                                testInfo.Step = step;
                                _dicNdc[key] = new FileInfo(file, testInfo);
                            }
                        }
                    }
                }
            }
            // Runs after all sources are open; SetAttBaseCycle reads the _dicCycles built just
            // before it.
            _dicCycles = GetAllCycles(_dicNdc);
            SetAttBaseCycle();
        }
        /// <summary>
        /// 获取所有需要的数据
        /// </summary>
        private Dictionary<string, ExportDataItem> GetAllCycles(Dictionary<string, FileInfo> dicNdcFile)
        {
            // Builds the cycle statistics for every opened file with one shared condition taken
            // from the configuration.
            Dictionary<string, ExportDataItem> dic = new Dictionary<string, ExportDataItem>();
            using (new FuncTime(string.Format("加载循环层数据"), 10))
            {
                foreach (var pair in dicNdcFile)
                {
                    ExportDataItem di = new ExportDataItem();
                    NdcFile.CycleStatisticsCnd cnd = new NdcFile.CycleStatisticsCnd();
                    cnd.StatisticsTotalCap = true;
                    // Cycle mode and the charge, discharge and rest steps in the configuration
                    // decide how steps are grouped into cycles.
                    cnd.CycleMode.CycleMode = _config.CycleModee;
                    cnd.CCStep = _config.Chg;
                    cnd.DCStep = _config.DChg;
                    cnd.RestStep = _config.Rest;
                    // EndTemp is enabled when any energy or cycle index column is requested for
                    // cycle or step data.
                    if (_config.ListCycleDataType.Contains(Curve.AxisType.CHANGE_ENG)
                        || _config.ListCycleDataType.Contains(Curve.AxisType.DISCHANGE_ENG)
                        || _config.ListCycleDataType.Contains(Curve.AxisType.CYCLE_INDEX)
                        || _config.ListStepDataType.Contains(Curve.AxisType.CHANGE_ENG)
                        || _config.ListStepDataType.Contains(Curve.AxisType.DISCHANGE_ENG)
                        || _config.ListStepDataType.Contains(Curve.AxisType.CYCLE_INDEX))
                    {
                        cnd.EndTemp = true;
                    }
                    di.ListCycle = pair.Value.BtsFile.CycleStatisticsEx(cnd);
                    di.TestInfo = pair.Value.TestInfo;
                    dic[pair.Key] = di;
                }
            }
            return dic;
        }
        /// <summary>
        /// 按指定路径打开NDA文件
        /// </summary>
        /// <param name="strPath">文件路径</param>
        /// <returns>NDA文件数据</returns>
        protected NdaFile OpenNdaFile(string strPath)
        {
            // Returns a file that is open with its header read; the caller closes it. Either
            // failure throws, with the file's error code or a resource message.
            NdaFile file = new NdaFile();
            file.FilePath = strPath;
            if (!file.OpenFile(true))
            {
                throw new Exception(file.ErrCode);
            }
            if (!file.ReadHead())
            {
                throw new Exception(Resource.readHeadFailed);
            }
            return file;
        }
        /// <summary>
        /// 设置容量保持率基础循环
        /// </summary>
        private void SetAttBaseCycle()
        {
            // Automatic mode applies only when AttCycleAuto, ExportCycle and the retention column
            // are all set and the file has cycles; otherwise the fixed AttCycleID is used.
            _dicAttBaseCycle.Clear();
            //需要导出循环容量保持率  且选择了循环容量保持率数据
            bool cycleCapacityRetention = false;
            if (_config.AttCycleAuto && _config.ExportCycle && _config.ListCycleDataType.Contains(Curve.AxisType.CYCLE_CAP_RETENTION))
            {
                cycleCapacityRetention = true;
            }
            foreach (var pair in _dicCycles)
            {
                //循环容量保持率数据按容量保持率来自动设置基础循环数
                if (cycleCapacityRetention && pair.Value.ListCycle.Count > 0)
                {
                    bool hasFind = false;

                    // Each cycle's discharge capacity is compared, as a percentage, with the
                    // previous cycle that failed the test, starting from cycle index 0.
                    double cycleOneCapacity = pair.Value.ListCycle[0].DCap;
                    // Only indexes below the smaller of AttCycleAutoCount and the cycle count are
                    // checked, so a single cycle or a count of 1 checks none.
                    for (int n = 1; n < Math.Min(_config.AttCycleAutoCount, pair.Value.ListCycle.Count); n++)
                    {
                        // A zero reference gives an infinite or NaN ratio rather than an
                        // exception; NaN fails both comparisons, so the scan moves on.
                        double cap_ratio = pair.Value.ListCycle[n].DCap * 100 / cycleOneCapacity;
                        if (_config.AttCycleAutoSymbol == GFReportConfig.Symbol.Large)
                        {
                            if (!(cap_ratio >= _config.AttCycleAutoValue))
                            {
                                cycleOneCapacity = pair.Value.ListCycle[n].DCap;
                                continue;
                            }
                            // With Large and a limit of 98, capacities 100, 95, 99 fail at index 1
                            // (95 percent), then 99 / 95 gives about 104 percent, so index 2
                            // becomes the base.
                            _dicAttBaseCycle[pair.Key] = (int)n;
                            hasFind = true;
                            break;
                        }
                        else
                        {
                            if (!(cap_ratio <= _config.AttCycleAutoValue))
                            {
                                cycleOneCapacity = pair.Value.ListCycle[n].DCap;
                                continue;
                            }
                            _dicAttBaseCycle[pair.Key] = (int)n;
                            hasFind = true;
                            break;
                        }
                    }
                    if (!hasFind)
                    {
                        // When no cycle qualifies, the base is AttCycleAutoCount itself.
                        _dicAttBaseCycle[pair.Key] = _config.AttCycleAutoCount;
                    }
                }
                else
                {
                    _dicAttBaseCycle[pair.Key] = _config.AttCycleID;
                }
            }
        }
        /// <summary>
        /// 打开单个NDC数据
        /// </summary>
        /// <param name="chl">通道号</param>
        /// <param name="bCurrTest">是否是当前试验数据</param>
        public static NdcFile OpenSigleNdc(Channel chl, bool bCurrTest)
        {
            // Opens one channel's data outside an export run; the current test ID is looked up
            // when bCurrTest is set, otherwise chl.TestID is used.
            uint nTestID = 0;
            if (bCurrTest)
            {
                nTestID = MySql.GetCurrTestID(chl);
            }
            else
            {
                nTestID = chl.TestID;
            }
            NdcFile file = new NdcFile();
            file.FilePathMain = MySql.GetNdcPath(chl, nTestID);
            //获取关联通道
            List<Tuple<Channel, uint>> listMoveChl = MySql.GetMoveChl(chl, nTestID);
            // Linked channels are resolved with their own TestID, not nTestID, and only loopback
            // servers get a data path.
            foreach (Tuple<Channel, uint> info in listMoveChl)
            {
                Channel chlInfo = info.Item1;
                NdcFile fileMove = new NdcFile();
                //获取关联通道的数据
                if (chlInfo.SvrIP == "127.0.0.1")
                {
                    string ndcPath = MySql.GetNdcPath(chlInfo.SvrIP, (byte)chlInfo.DevType, chlInfo.DevID, chlInfo.UnitID, chlInfo.ChlID, chlInfo.TestID);
                    fileMove.FilePathMain = ndcPath;
                }
                else
                {
                    LogFile.LogErr(string.Format("暂不支持非127.0.0.1服务器数据导出"));
                }
                if (string.IsNullOrWhiteSpace(fileMove.FilePathMain))
                {
                    LogFile.LogErr(string.Format("{0}-{1}查找NDC文件失败", chlInfo.ToString(), chlInfo.TestID));
                }
                //获取辅助通道
                chlInfo.ListAuxChl = MySql.GetAuxChls(chlInfo.SvrIP, chlInfo, chlInfo.TestID);
                file.ListMoveNdcFile.Add(new Tuple<NdcFile, uint, Channel>(fileMove, info.Item2, chlInfo));
            }
            // On failure the file is closed, logged and null is returned; a returned file is open
            // and owned by the caller.
            if (!file.OpenFile(true, false))
            {
                file.CloseFile();
                LogFile.LogErr(string.Format("{0}-{1}打开NDC文件失败", chl.ToString(), nTestID));
                return null;
            }
            return file;
        }

        /// <summary>
        /// Within this class and its subclasses this nested type hides System.IO.FileInfo, which is
        /// also imported.
        /// </summary>
        protected class FileInfo
        {
            public IBTSFile BtsFile
            {
                get;
                set;
            }
            public ExportDataTestInfo TestInfo
            {
                get;
                set;
            }
            public IBTSFile LastData
            {
                get;
                set;
            }
            /// <summary>
            /// Pairs an opened source with the test info gathered for it when it was opened.
            /// </summary>
            public FileInfo(IBTSFile file, ExportDataTestInfo testInfo)
            {
                BtsFile = file;
                TestInfo = testInfo;
            }
        }
        /// <summary>
        /// 记录上一个步骤的信息
        /// </summary>
        protected class LastStepInfo
        {
            /// <summary>
            /// Running totals of the step before the current one, refreshed by
            /// GetLastStepTotalCapEng.
            /// </summary>
            public double dTotalCap = 0;
            public double dTotalEng = 0;
            public double dTotalTime = 0;
            public double dTotalCCap = 0;
            public double dTotalDCap = 0;
            public double dTotalCEng = 0;
            public double dTotalDEng = 0;
            /// <summary>
            /// Not reset by GetLastStepTotalCapEng, so it keeps its old value when no step contains
            /// the sequence number.
            /// </summary>
            public int nStepIndex = 0;
            /// <summary>
            /// 循环号
            /// </summary>
            public uint nCycleID = 0;
            /// <summary>
            /// 步骤
            /// </summary>
            public StepParam CurrStep = null;
        }
        /// <summary>
        /// 执行单个任务
        /// </summary>
        abstract internal void ExportSingleTask(ExportTask task);
        #region 功能函数
        /// <summary>
        /// 获取单元格标题
        /// </summary>
        protected string GetTitle(Curve.DataType dt, Curve.AxisType axisType, AuxDataTypeWithFlag item)
        {
            // The unit comes from the auxiliary data type rather than from the axis.
            Unit.type unitType = AuxDataType.UnitType(item.AuxDataTypee);
            string text = string.Empty;
            if (dt == Curve.DataType.CYCLE_DATA)
            {
                // A configured custom title replaces the default text even when blank, unlike
                // GetTitile.
                if (_config.DicCycleCustom.ContainsKey(axisType))
                {
                    text = _config.DicCycleCustom[axisType];
                }
                else
                {
                    text = Curve.Text(axisType);
                }
            }
            else if (dt == Curve.DataType.STEP_DATA)
            {
                if (_config.DicStepCustom.ContainsKey(axisType))
                {
                    text = _config.DicStepCustom[axisType];
                }
                else
                {
                    text = Curve.Text(axisType);
                }
            }
            else if (dt == Curve.DataType.COMM_STEP_DATA)
            {
                if (_config.DicDetailCustom.ContainsKey(axisType))
                {
                    text = _config.DicDetailCustom[axisType];
                }
                else
                {
                    text = Curve.Text(axisType);
                }
            }
            else
            {
                text = Curve.Text(axisType);
            }
            // The auxiliary type text is always prefixed, and the unit in brackets is added only
            // when the type has a unit and IsUnit is on.
            text = AuxDataType.Text(item, true) + " " + text;
            if (unitType != Unit.type.UNIT_NULL && _config.IsUnit)
            {
                text += "(" + _sysUnit.GetUnitStr(unitType) + ")";
            }
            return text;
        }
        /// <summary>
        /// 获取单元格标题
        /// </summary>
        protected string GetTitile(Curve.DataType dt, Curve.AxisType axisType, ExportDataTestInfo testInfo)
        {
            // The rate type decides the unit of rate-related columns.
            Step.RateType rateType = testInfo.GetRateType();
            string title = string.Empty;
            if (dt == Curve.DataType.CYCLE_DATA)
            {
                if (_config.DicCycleCustom.ContainsKey(axisType))
                {
                    title = _config.DicCycleCustom[axisType];
                }
            }
            else if (dt == Curve.DataType.STEP_DATA)
            {
                if (_config.DicStepCustom.ContainsKey(axisType))
                {
                    title = _config.DicStepCustom[axisType];
                }
            }
            else if (dt == Curve.DataType.COMM_STEP_DATA)
            {
                if (_config.DicDetailCustom.ContainsKey(axisType))
                {
                    title = _config.DicDetailCustom[axisType];
                }
            }
            // Blank custom titles fall back to the default axis text.
            if (string.IsNullOrWhiteSpace(title))
            {
                title = Curve.Text(axisType);
            }
            if (_config.IsUnit)
            {
                switch (axisType)
                {
                    // Retention, the PRE_DIS_TIMER axis and SOH always show percent and return
                    // early.
                    case Curve.AxisType.CYCLE_CAP_RETENTION:
                    case Curve.AxisType.PRE_DIS_TIMER:
                    case Curve.AxisType.SOH:
                        title += "(%)";
                        return title;
                }
                Unit.type unitType = Curve.UnitType(axisType, rateType);
                Unit.UnitIndex unitIndex = _sysUnit.GetUnitIndex(unitType);
                // UNIT_LGX and UNIT_LGU units depend on the rate type, the second asking
                // Step.GetRateUnit with false; a NULL unit adds no brackets.
                if (unitType == Unit.type.UNIT_LGX)
                {
                    unitIndex = Step.GetRateUnit(_sysUnit, rateType);
                    if (unitIndex != Unit.UnitIndex.NULL)
                    {
                        title += "(" + Unit.GetUnit(unitIndex) + ")";
                    }
                }
                else if (unitType == Unit.type.UNIT_LGU)
                {
                    unitIndex = Step.GetRateUnit(_sysUnit, rateType, false);
                    if (unitIndex != Unit.UnitIndex.NULL)
                    {
                        title += "(" + Unit.GetUnit(unitIndex) + ")";
                    }
                }
                else
                {
                    if (unitIndex != Unit.UnitIndex.NULL)
                    {
                        title += "(" + Unit.GetUnit(unitIndex) + ")";
                    }
                }
            }
            return title;
        }
        /// <summary>
        /// 获取需要的辅助数据数据个数
        /// </summary>
        /// <param name="listDataType">步骤循环数据个数</param>
        /// <param name="listAuxData">需要导出的辅助数据</param>
        protected int GetAuxDataCount(List<Curve.AxisType> listDataType, List<AuxDataTypeWithFlag> listAuxData)
        {
            // Each non-auxiliary axis counts as one column; each auxiliary axis counts once per
            // selected auxiliary entry with the same unit type, so one plain axis and one
            // auxiliary axis matching two entries give 3.
            int count = 0;
            foreach (Curve.AxisType axisType in listDataType)
            {
                if (!Curve.IsAuxData(axisType))
                {
                    count++;
                    continue;
                }
                //取出坐标类型的x轴辅助数据，进行比较
                Unit.type axisUnit = Curve.UnitType(axisType);
                foreach (AuxDataTypeWithFlag info in listAuxData)
                {
                    Unit.type type = AuxDataType.UnitType(info.AuxDataTypee);
                    if (axisUnit == type)
                        count++;
                }
            }
            return count;
        }
        /// <summary>
        /// 是否有辅助坐标
        /// </summary>
        protected bool HasAuxAxis(List<Curve.AxisType> listType)
        {
            // Stops at the first auxiliary axis; an empty list gives false.
            bool HasAux = false;
            foreach (Curve.AxisType axis in listType)
            {
                if (Curve.IsAuxData(axis))
                {
                    HasAux = true;
                    break;
                }
            }
            return HasAux;
        }
        /// <summary>
        /// 返回当前文本
        /// </summary>
        protected string StepTypeText(StepType.type t)
        {
            // A non-blank custom text from the system settings wins over the built-in step type
            // text.
            if (SysConfig.sysSet.DicStepStepTypeCustom.ContainsKey(t) && !string.IsNullOrWhiteSpace(SysConfig.sysSet.DicStepStepTypeCustom[t]))
            {
                return SysConfig.sysSet.DicStepStepTypeCustom[t];
            }
            return StepType.Text(t);
        }
        /// <summary>
        /// 获取容量单位
        /// </summary>
        protected Unit.UnitIndex GetLgUnitIndex(Curve.AxisType t, Step.RateType rateType)
        {
            // Maps the axis and rate type to a unit type, then to the unit chosen in the current
            // unit set.
            return _sysUnit.GetUnitIndex(Curve.UnitType(t, rateType));
        }
        /// <summary>
        /// 获取上个步骤的容量和能量
        /// </summary>
        protected void GetLastStepTotalCapEng(List<CycleParam> listCycle, uint nSeqID, StepType.type stepType, LastStepInfo lastStepInfo, ref CycleParam cycleData)
        {
            // Every output is reset first, so a sequence number found in no step leaves zero
            // totals and null cycle and step.
            cycleData = null;
            lastStepInfo.dTotalCap = 0;
            lastStepInfo.dTotalEng = 0;
            lastStepInfo.dTotalTime = 0;
            lastStepInfo.dTotalCCap = 0;
            lastStepInfo.dTotalDCap = 0;
            lastStepInfo.dTotalCEng = 0;
            lastStepInfo.dTotalDEng = 0;
            lastStepInfo.CurrStep = null;
            foreach (CycleParam data in listCycle)
            {
                for (int nStepIndex = 0; nStepIndex < data.ListStep.Count; nStepIndex++)
                {
                    // A step matches when its start and end sequence range includes nSeqID; the
                    // break ends only the step loop, so a later cycle that also matches overwrites
                    // the result.
                    if (data.ListStep[nStepIndex].StartSeqID <= nSeqID && data.ListStep[nStepIndex].EndSeqID >= nSeqID)
                    {
                        lastStepInfo.dTotalTime = data.ListStep[nStepIndex].LastStepTotalTime;
                        lastStepInfo.nStepIndex = data.ListStep[nStepIndex].StepIndex;
                        lastStepInfo.nCycleID = data.CycleID;
                        // The first step of a cycle has no earlier step in that cycle, so its
                        // totals stay zero.
                        if (nStepIndex > 0)
                        {
                            if (StepType.IsCharge(stepType))
                            {
                                lastStepInfo.dTotalCap = data.ListStep[nStepIndex - 1].TotalCCap;
                                lastStepInfo.dTotalEng = data.ListStep[nStepIndex - 1].TotalCEng;
                            }
                            else if (StepType.IsDisCharge(stepType))
                            {
                                lastStepInfo.dTotalCap = data.ListStep[nStepIndex - 1].TotalDCap;
                                lastStepInfo.dTotalEng = data.ListStep[nStepIndex - 1].TotalDEng;
                            }
                            else
                            {
                                // For non-charge, non-discharge steps the totals are net values: a
                                // previous charge of 5 and discharge of 2 give 3.
                                lastStepInfo.dTotalCap = data.ListStep[nStepIndex - 1].TotalCCap - data.ListStep[nStepIndex - 1].TotalDCap;
                                lastStepInfo.dTotalEng = data.ListStep[nStepIndex - 1].TotalCEng - data.ListStep[nStepIndex - 1].TotalDEng;
                            }
                            lastStepInfo.dTotalCCap = data.ListStep[nStepIndex - 1].TotalCCap;
                            lastStepInfo.dTotalDCap = data.ListStep[nStepIndex - 1].TotalDCap;
                            lastStepInfo.dTotalCEng = data.ListStep[nStepIndex - 1].TotalCEng;
                            lastStepInfo.dTotalDEng = data.ListStep[nStepIndex - 1].TotalDEng;
                        }
                        cycleData = data;
                        lastStepInfo.CurrStep = data.ListStep[nStepIndex];
                        break;
                    }
                }
            }
        }

        #endregion //功能函数
        #region 进度相关
        /// <summary>
        /// 导出进度
        /// </summary>
        public int Progress
        {
            get { return _progress; }
        }
        /// <summary>
        /// 更新进度
        /// </summary>
        protected void UpdataProgress()
        {
            // Rows give the percentage within a sheet; with no rows counted it starts at 0.
            double process = 0;
            if (_rowCount > 0)
            {
                process = _rowIndex * 100.0 / _rowCount;
                if (process > 100.0)
                {
                    process = 100;
                }
            }
            // With one sheet the row percentage stands, and reaching the sheet count forces 100.
            if (_sheetCount == 1)
            {
                if (_sheetIndex >= _sheetCount)
                {
                    process = 100;
                }
            }
            else if (_sheetCount > 0)
            {
                if (_sheetIndex == _sheetCount)
                {
                    process = 100;
                }
                else if (_sheetIndex == _sheetCount - 1)
                {
                    // With several sheets the last one spans 10 to 100: half its rows give 10 + 45
                    // = 55.
                    process = 10 + process * 90 / 100;
                    if (process > 100)
                        process = 100;
                }
                else
                {
                    // The earlier sheets share the first 10 percent; with 3 sheets, v is 5, and
                    // sheet index 1 at half its rows gives 5 + 2.5 = 7.5.
                    double v = 10.0 / (_sheetCount - 1);
                    process = v * _sheetIndex + process * v / 100;
                    if (process > 100.0)
                    {
                        process = 100;
                    }
                }
            }
            else
            {
                process = 0;
            }
            if (_taskCount == 1)
            {
                if (_taskIndex >= _taskCount)
                {
                    process = 100;
                }
            }
            else if (_taskCount > 0)
            {
                // Each task gets an equal share; with 4 tasks, task index 1 at 55 percent gives 25
                // + 13.75 = 38.75.
                process = 100.0 / _taskCount * _taskIndex + process / _taskCount;
                if (process > 100.0)
                {
                    process = 100;
                }
            }
            else
            {
                process = 0;
            }
            // The stored progress changes only when a handler is attached, so without one it stays
            // at its last value.
            if ((int)process != _progress)
            {
                if (OnExportProgress != null)
                {
                    _progress = (int)process;
                    OnExportProgress(this, new EventArgs());
                }
            }
        }
        #endregion //进度相关
    }
}
