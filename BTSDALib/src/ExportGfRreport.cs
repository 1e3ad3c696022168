/*
 * Exports battery test data from data files and live device channels into Excel workbooks.
 * StartExportThread runs RunExport on a worker thread. RunExport builds tasks, names and checks
 * the output files, and opens each source into _dicNdc under a path or "channel-testID" key. It
 * then fills _dicCycles with cycle statistics and _dicAttBaseCycle with retention base cycles, and
 * writes each task. Sheets start empty with a write handler, and SheetData_OnWriteSheet streams
 * their rows while BtsExcel saves, so _currTask and the dictionaries must be set first. Record
 * rows past the row limit continue in numbered part files. Task, sheet and row counters fold into
 * the percentage behind OnExportProgress.
 */
using Common;
using Common.Nda;
using Common.Ndc;
using Curve;
using BTSDALib.Export;
using NPOI.OpenXmlFormats.Spreadsheet;
using static NPOIStream.CT_SheetData;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using static BTSDALib.Export.BtsExcel;
using static BTSDALib.Export.ReportBase;
using static Common.Nda.Curve;
using static Common.Nda.NdaDefine;
using static Common.Unit;

namespace BTSDALib
{
    using Curve = Common.Nda.Curve;
    using Step = Common.Step;

    /// <summary>
    /// Exports cycle, step and record data for several channels or files into Excel. Work runs on
    /// one background thread, and progress and completion are reported through events.
    /// </summary>
    public  class ExportGfRreport
    {
        /// <summary>
        /// Pairs an opened data file with the test details shown in the export, plus the previous
        /// record used for dQ/dV.
        /// </summary>
        private class FileInfo
        {
            /// <summary>
            /// The opened source: an NdcFile for .ndax packages and device channels, or an NdaFile
            /// for .nda files. Every writer reads records through it by seeking to sequence
            /// numbers, and RunExport's finally block closes it.
            /// </summary>
            public Common.Nda.IBTSFile BtsFile 
            {
                get; set;
            }
            /// <summary>
            /// Display and scaling details gathered in OpenAllNdc: channel identity, barcode, SN,
            /// step name and definition, custom and aux lists, and the current and voltage ranges
            /// that drive decimals and rate units.
            /// </summary>
            public ExportDataTestInfo TestInfo 
            {
                get; set;
            }
            /// <summary>
            /// Starts null. The record writers fill it with a clone of the file cursor on first
            /// use. They copy the cursor into it again when the sequence number has moved and the
            /// cursor is on the main record. AddDetailCell hands it to GetDQDV as the previous
            /// record.
            /// </summary>
            public Common.Nda.IBTSFile LastData
            {
                get; set;
            }

            /// <summary>
            /// LastData is left null here. It is filled lazily by the first record writer that
            /// reads this source.
            /// </summary>
            public FileInfo(Common.Nda.IBTSFile file, ExportDataTestInfo testInfo)
            {
                BtsFile = file;
                TestInfo = testInfo;
            }
        }

        /// <summary>
        /// When true, MakeAllTask and OpenSigleNdc look up each channel's latest test ID instead of
        /// using the TestID already on the channel. Set it before StartExportThread, because the
        /// worker reads it while building tasks.
        /// </summary>
        public bool IsCurrTest 
        { 
            get
            {
                return _isCurrTest;
            }
            set
            {
                _isCurrTest = value;
            }
        }
        /// <summary>
        /// Channels to export, added after the file paths. Order matters: ListCustomName is matched
        /// to them by index, and item order sets the column or row order of every sheet.
        /// </summary>
        public List<Channel> ListChl 
        { 
            get
            {
                return _listChl;
            }
            set
            {
                _listChl = value;
            }
        }
        /// <summary>
        /// Optional display names, matched to ListChl by position. A shorter list leaves later
        /// channels unnamed. When a name is present, it names the DA-mode output file and labels
        /// the item in every layout.
        /// </summary>
        public List<string> ListCustomName
        {
            get
            {
                return _listCustomName;
            }
            set
            {
                _listCustomName = value;
            }
        }
        /// <summary>
        /// Data files to export, added before any channel. OpenAllNdc reads .ndax and .nda
        /// extensions. Other extensions are logged and skipped, and a path that no longer exists is
        /// skipped without a log entry.
        /// </summary>
        public List<string> ListFilePath
        {
            get
            {
                return _listFilePath;
            }
            set
            {
                _listFilePath = value;
            }
        }
        /// <summary>
        /// Output folder, read only in DA mode (no client). With a client, MakeFileNameSuffix
        /// builds paths from _config.Dir and ignores this value.
        /// </summary>
        public string DstDir
        {
            get
            {
                return _dstDir;
            }
            set
            {
                _dstDir = value;
            }
        }
        /// <summary>
        /// Base output name, read only when a client is set. A trailing ".xlsx" in any letter case
        /// is removed before the configured suffixes and the extension are appended.
        /// </summary>
        public string DstFileName
        {
            get
            {
                return _dstFileName;
            }
            set
            {
                _dstFileName = value;
            }
        }
        /// <summary>
        /// A non-null client turns DA mode off. Output names then come from DstFileName plus
        /// configured suffixes, and the user suffix can use the client's user string.
        /// </summary>
        public Network.Client Client
        {
            get
            {
                return _client;
            }
            set
            {
                _client = value;
            }
        }
        /// <summary>
        /// Inserted into the workbook product text by ExportSingleTask through ToString, so it
        /// should hold a string before an export starts.
        /// </summary>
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
        public bool IsBtsDA
        {
            get
            {
                // DA mode means no network client was supplied, which changes how output file
                // names are built.
                return _client == null;
            }
        }
        /// <summary>
        /// Supplies the unit system, decimal counts, the per-file row limit, the step bytecode path
        /// and the absolute-current and custom step-type options. The writers read it throughout a
        /// run.
        /// </summary>
        public SysConfigParam SysConfig
        {
            get
            {
                return _sysConfig;
            }
            set
            {
                _sysConfig = value;
            }
        }
        /// <summary>
        /// True only while the worker thread is alive. It is false before the first
        /// StartExportThread call and again once RunExport has returned.
        /// </summary>
        public bool IsExporting
        {
            get
            {
                if(_threadExport != null && _threadExport.IsAlive)
                {
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Raised once at the end of RunExport, after sources are closed and ResultFilePath is set.
        /// It fires whether the run succeeded, threw or was aborted, so handlers read ErrCode to
        /// tell the cases apart.
        /// </summary>
        public event EventHandler OnExportFinish;
        /// <summary>
        /// Raised from the worker thread each time the whole-percent value of Progress changes.
        /// Handlers read Progress from the sender.
        /// </summary>
        public event EventHandler OnExportProgress;
        /// <summary>
        /// Empty after a clean run. Otherwise it holds the message of the exception that ended
        /// RunExport, such as the repeated-name or file-in-use messages built in
        /// MakeFileNameSuffix.
        /// </summary>
        public string ErrCode
        {
            get
            {
                return _errCode;
            }
        }
        /// <summary>
        /// Holds the single output file when there was one task, the folder of the first task's
        /// file when there were several, and empty when no task was built.
        /// </summary>
        public string ResultFilePath
        {
            get
            {
                return _resultFilePath;
            }
        }
        /// <summary>
        /// The configuration is stored before the thread starts, so every stage of RunExport reads
        /// this object. All run state lives in fields of this instance and is shared by the thread
        /// running RunExport.
        /// </summary>
        public void StartExportThread(GFReportConfig config)
        {
            _config = config;
            _threadExport = new System.Threading.Thread(RunExport);
            // Background thread, so an unfinished export does not keep the process alive at exit.
            _threadExport.IsBackground = true;
            // The worker copies the caller's UI culture so resource strings and titles use the
            // same language.
            _threadExport.CurrentUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture;
            // Start returns at once. Completion is signalled only through OnExportFinish.
            _threadExport.Start();
        }
        /// <summary>
        /// The stages run in a fixed order: tasks, then file names, then opening sources and
        /// computing cycles, then writing each task. Naming may throw before any source is opened,
        /// and every writer depends on the dictionaries that OpenAllNdc fills.
        /// </summary>
        private void RunExport()
        {
            // Cleared first so an error from an earlier run on this instance is not reported
            // again.
            _errCode = string.Empty;
            // Declared outside the try block so the finally block can still derive ResultFilePath
            // when a later stage throws.
            List<ExportTask> listTask = new List<ExportTask>();
            try
            {
                //生成所有的导出任务
                listTask = MakeAllTask();

                // The task count feeds UpdataProgress, which gives each task an equal share of the
                // overall percentage. Example: 4 tasks give 25 % each.
                _taskCount = listTask.Count;
                _taskIndex = 0;

                //生成导出后缀名，并检查要导出的文件是否被打开了
                MakeFileNameSuffix(listTask);

                //打开所有通道或最近测试的ndc文件
                OpenAllNdc(listTask);

                //执行导出
                foreach (ExportTask task in listTask)
                {
                    // Each task creates, fills and saves its own workbook, plus part files when
                    // its record rows exceed the configured row limit.
                    ExportSingleTask(task);

                    // The index is raised before the progress update, so after the last task it
                    // equals _taskCount and the task formula reaches 100.
                    _taskIndex++;
                    // Sheet counters reset so the next task's progress starts clean.
                    // ExportSingleTask sets them again itself.
                    _sheetCount = 0;
                    _sheetIndex = 0;
                    UpdataProgress();
                }
            }
            catch(System.Threading.ThreadAbortException )
            {
                // This is the exception Abort raises in the worker. Only a log entry is made and
                // ErrCode stays empty for an abort.
                LogFile.LogHit($"RunExport 手动中断线程");
            }
            catch (Exception ex)
            {
                // The full exception text, including the stack trace, goes to the log.
                LogFile.LogErr("RunExport " + ex.ToString());
                // Only the message reaches the caller through ErrCode. The full text goes to the
                // log.
                _errCode = ex.Message;
            }
            finally
            {
                // Only sources that opened successfully were added to _dicNdc, so each entry here
                // is open and needs closing.
                foreach (KeyValuePair<string, FileInfo> v in _dicNdc)
                {
                    // Every opened file is closed. Ndax.CloseFile also gets the unpacked ndax
                    // path, and receives null for entries that are not NdcFile.
                    v.Value.BtsFile.CloseFile();

                    Ndax.CloseFile(v.Key, v.Value.BtsFile as NdcFile);
                }
                // Reset so that a run which built no tasks reports an empty path.
                _resultFilePath = string.Empty;
                // The result is the file for a single task, or the folder for several tasks.
                if (listTask.Count == 1)
                {
                    // One task means one file, so its full path is the result.
                    _resultFilePath = listTask[0].FullFileName;
                }
                else if (listTask.Count > 0)
                {
                    // In both naming modes all tasks share one folder, so the first task's folder
                    // stands for all of them.
                    _resultFilePath = System.IO.Path.GetDirectoryName(listTask[0].FullFileName);
                }
                // Emptied so the next run on this instance starts without stale sources,
                // statistics or base cycles.
                _dicNdc.Clear();
                _dicCycles.Clear();
                _dicAttBaseCycle.Clear();

                // Raised on the worker thread, so UI handlers must marshal back to their own
                // thread.
                if (OnExportFinish != null)
                {
                    OnExportFinish(this, new EventArgs());
                }
            }
        }
        /// <summary>
        /// 手动中断线程
        /// </summary>
        public void Abort()
        {
            // Thread.Abort stops the worker at an arbitrary point. Cleanup relies on the finally
            // block in RunExport.
            if(_threadExport != null && _threadExport.IsAlive)
            {
                _threadExport.Abort();
            }
        }
        /// <summary>
        /// 生成所有的导出任务
        /// </summary>
        /// <returns></returns>
        private List<ExportTask> MakeAllTask()
        {
            // With ExportByChl each file or channel becomes its own task and file. Otherwise
            // everything goes into one task, added after the loops.
            List<ExportTask> listTask = new List<ExportTask>();
            // A local that shadows the _currTask field. It collects items until a task is closed
            // and added to the list.
            ExportTask _currTask = new ExportTask();

            //打开nda
            foreach (string filePath in _listFilePath)
            {
                // A file item uses its path as both key and path. That key is what OpenAllNdc
                // later stores in _dicNdc for the file.
                _currTask.ListTaskInfo.Add(new ExportItem(filePath, filePath));
                if (_config.ExportByChl)
                {
                    // With ExportByChl a task is closed after every item, so each task holds
                    // exactly one item. MakeFileNameSuffix relies on this when it reads
                    // ListTaskInfo[0].
                    listTask.Add(_currTask);
                    _currTask = new ExportTask();
                }
            }
            //打开通道数据
            for (int i = 0; i < _listChl.Count; i++)
            {
                // Read by index so that the custom name at the same index can be paired with this
                // channel below.
                Channel tmpChl = _listChl[i];
                Channel chl;
                //当前测试要取最新的TestID
                if (_isCurrTest)
                {
                    // A new Channel is built so the caller's list keeps its own TestID. Only the
                    // identity fields are copied before the latest test ID is looked up.
                    chl = new Channel();
                    chl.SvrIP = tmpChl.SvrIP;
                    chl.DevType = tmpChl.DevType;
                    chl.DevID = tmpChl.DevID;
                    chl.UnitID = tmpChl.UnitID;
                    chl.ChlID = tmpChl.ChlID;
                    chl.TestID = MySql.GetCurrTestID(tmpChl);
                    MySql.GetChlRange(chl.SvrIP, chl);
                }
                else
                {
                    // For history export the caller's Channel object itself becomes the export
                    // item, with the TestID it already carries.
                    chl = tmpChl;
                    MySql.GetChlRange(chl.SvrIP, tmpChl);
                }
                // The key text is "channel-testID". It must match the key built in OpenAllNdc
                // (strKey) or the channel's data is never found.
                ExportItem exportItem = new ExportItem( chl.ToString() + "-" + chl.TestID.ToString(), chl);
                // Custom names pair with channels by position. Channels beyond the list have no
                // custom name.
                if (i < _listCustomName.Count)
                {
                    exportItem.CustomName = _listCustomName[i];
                }
                // Without ExportByChl every file and channel item collects in this one task and
                // shares a single workbook.
                _currTask.ListTaskInfo.Add(exportItem);
                if (_config.ExportByChl)
                {
                    listTask.Add(_currTask);
                    _currTask = new ExportTask();
                }
            }
            //最后未添加的任务，一次性导出
            if(_currTask.ListTaskInfo.Count > 0)
            {
                listTask.Add(_currTask);
            }
            // Example: two files and three channels give five one-item tasks with ExportByChl, or
            // one task holding five items without it. No files and no channels give an empty list.
            return listTask;
        }
        /// <summary>
        /// 生成所有导出文件的名称
        /// </summary>
        /// <param name="listTask"></param>
        private void MakeFileNameSuffix(List<ExportTask> listTask)
        {
            // Collects every output path that is already in use, so one exception can list them
            // all.
            List<string> fileIsUsedList = new List<string>();
            // Without a network client the name comes from the custom name, then the channel and
            // test, then the source file name. Otherwise it is the configured name plus suffixes.
            if (IsBtsDA)
            {
                foreach (ExportTask task in listTask)
                {
                    if (_config.ExportByChl)
                    {
                        // With ExportByChl each task has exactly one item, so that item names the
                        // file.
                        ExportItem exportItem = task.ListTaskInfo[0];
                        // DA-mode name order: custom name first, then channel text and test ID for
                        // channel items, then the source file name. Example: "cellA.nda" with no
                        // custom name gives "cellA.xlsx" in DstDir.
                        if (!string.IsNullOrWhiteSpace(exportItem.CustomName))
                        {
                            task.FullFileName = System.IO.Path.Combine(_dstDir, exportItem.CustomName + ".xlsx");
                        }
                        else if (string.IsNullOrWhiteSpace(exportItem.FilePath))
                        {
                            // Channel items have no file path, so the name is the channel text, a
                            // dash and the test ID.
                            task.FullFileName = System.IO.Path.Combine(_dstDir, string.Format("{0}-{1}.xlsx", exportItem.Chl.ToString(), exportItem.Chl.TestID));
                        }
                        else
                        {
                            // A file item takes the source file name without its extension, placed
                            // in DstDir.
                            task.FullFileName = System.IO.Path.Combine(_dstDir, System.IO.Path.GetFileNameWithoutExtension(exportItem.FilePath) + ".xlsx");
                        }
                    }
                    else
                    {
                        // Combined export uses a timestamp to the second, so two combined exports
                        // in the same second would get the same name.
                        task.FullFileName = System.IO.Path.Combine(_dstDir, Common.Resource.Resource.DataExport + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xlsx");
                    }

                    // Checked per task, so every output file already in use is found before any
                    // workbook is created.
                    if (Common.ValueValidate.IsFileUsed(task.FullFileName))
                    {
                        fileIsUsedList.Add(task.FullFileName);
                    }
                }
            }
            else
            {
                
                if (_config.ExportByChl)
                {
                    foreach (ExportTask task in listTask)
                    {
                        // Suffix parts are appended in a fixed order: device, unit, channel, user,
                        // creator, test ID, barcode, then SN. All parts use a dash except SN,
                        // which uses an underscore. Example: device 3 and channel display 8
                        // selected give "-3-8".
                        string strSuffix = string.Empty;
                        Channel chl = task.ListTaskInfo[0].Chl;
                        if (_config.SuffixDevID)
                        {
                            strSuffix += "-" + chl.DevID.ToString();
                        }
                        if (_config.SuffixUnitID)
                        {
                            strSuffix += "-" + chl.UnitIDDisplay.ToString();
                        }
                        if (_config.SuffixChlID)
                        {
                            strSuffix += "-" + chl.ChlIDDisplay.ToString();
                        }
                        if (_config.SuffixUser && _client != null)
                        {
                            strSuffix += "-" + _client.UserInfo.UserStr;
                        }
                        if (_config.SuffixCreator)
                        {
                            // Creator, barcode and SN are fetched through MySql for each task's
                            // channel.
                            strSuffix += "-" + MySql.GetCreator(chl);
                        }
                        if (_config.SuffixTestID)
                        {
                            strSuffix += "-" + chl.TestID.ToString();
                        }
                        if (_config.SuffixBarcode)
                        {
                            strSuffix += "-" + MySql.GetBarcode(chl);
                        }
                        if (_config.SuffixSn)
                        {
                            // The SN lookup uses the channel's own test ID.
                            strSuffix += "_" + MySql.GetSn(chl, chl.TestID);
                        }
                        // Stored on the task. The full path is built from the base name and this
                        // suffix further below.
                        task.FileNameSuffix = strSuffix;
                    }
                    // File names are built from the suffix alone, so two channels with the same
                    // suffix would write the same file. The whole export is refused before
                    // anything is written.
                    var query = listTask.GroupBy(table => table.FileNameSuffix).Select((IGrouping<string, ExportTask> newTable) => newTable);
                    // Example: two channels that both give suffix "-3" form one group. The group
                    // count 1 differs from the 2 tasks, so the export stops before any file is
                    // touched.
                    if (query.Count<IGrouping<string, ExportTask>>() != listTask.Count)
                    {
                        throw new Exception(Common.Resource.Resource.FileNameRepeat);
                    }
                }
                //开始检查文件名是否正确（是否被打开了等等,列出所有打开的文件，一次提示所有错误）
                string strFileName = _dstFileName;
                if (System.IO.Path.GetExtension(strFileName).ToLower() == ".xlsx")
                {
                    // Strips ".xlsx" (5 characters) so the extension is not doubled when the
                    // suffix is appended.
                    strFileName = strFileName.Substring(0, strFileName.Length - 5);
                }
                foreach (ExportTask task in listTask)
                {
                    // Example: base name "Report" and suffix "-3-8" give "Report-3-8.xlsx" in
                    // _config.Dir.
                    task.FullFileName = System.IO.Path.Combine(_config.Dir, strFileName + task.FileNameSuffix + ".xlsx");
                    if (Common.ValueValidate.IsFileUsed(task.FullFileName))
                    {
                        fileIsUsedList.Add(task.FullFileName);
                    }
                }
            }
            // Every file already in use is collected first and reported together in one message,
            // instead of failing on the first one.
            if (fileIsUsedList.Count > 0)
            {
                string exportList = string.Empty;
                for (int i = 0; i < fileIsUsedList.Count; i++)
                {
                    // Each path is followed by a space, and the joined text is inserted into the
                    // localized message.
                    exportList = exportList + fileIsUsedList[i] + " ";
                }
                // Thrown here, this ends RunExport before any source is opened, and the message
                // becomes ErrCode.
                throw new Exception(string.Format(Common.Resource.Resource1.fileIsUsed, exportList));
            }
        }
        /// <summary>
        /// 打开并加载所要导出的nda文件或ndc文件
        /// </summary>
        /// <param name="listTask"></param>
        /// <exception cref="Exception"></exception>
        private void OpenAllNdc(List<ExportTask> listTask)
        {
            // Fills _dicNdc: file items under their path, channel items under "channel-testID". An
            // item that cannot be opened gets no entry, and the writers that test for its key skip
            // it.
            foreach (ExportTask task in listTask)
            {
                foreach (ExportItem exportItem in task.ListTaskInfo)
                {
                    // A non-blank path marks a file item. Otherwise the item is a device channel
                    // whose data is located through the database.
                    if (!string.IsNullOrWhiteSpace(exportItem.FilePath))
                    {
                        string strPath = exportItem.FilePath;
                        // A path that no longer exists is skipped without a log entry.
                        if (System.IO.File.Exists(strPath))
                        {
                            if (System.IO.Path.GetExtension(strPath).ToLower() == ".ndax")
                            {
                                string pwd = string.Empty;

                                // Ndax.OpenFile returns an NdcFile for the package contents. Null
                                // means the package could not be opened, and the item is skipped.
                                NdcFile ndcFile = Ndax.OpenFile(strPath, null, ref pwd);
                                if (ndcFile != null)
                                {
                                    // A failed open is logged, and the item is skipped like a
                                    // missing path.
                                    if (!ndcFile.OpenFile(true, false))
                                    {
                                        // The failed file is closed before skipping, so nothing
                                        // for it reaches _dicNdc and nothing needs closing later.
                                        ndcFile.CloseFile();
                                        LogFile.LogErr(string.Format("打开ndax文件失败:{0}", strPath));
                                        continue;
                                    }
                                    //导出时用到的需要显示的通道信息
                                    ExportDataTestInfo testInfo = new ExportDataTestInfo();
                                    // TestInfo.xml, Step.xml and NdaxConfig.xml are read from the
                                    // folder the ndax was unpacked to.
                                    string xmlTestInfoFilePath = Path.GetDirectoryName(ndcFile.FullFilePathMain) + "\\TestInfo.xml";
                                    XmlTestInfo xmlTestInfo = new XmlTestInfo();
                                    xmlTestInfo.LoadFile(xmlTestInfoFilePath);
                                    // For an ndax, the channel identity comes from the package's
                                    // own TestInfo.xml rather than from the database.
                                    testInfo.Chl = xmlTestInfo.Chl;
                                    //默认Step.xml为NDAX工步文件
                                    Step stepObj = XmlStep.LoadStepFile(Path.GetDirectoryName(ndcFile.FullFilePathMain) + "\\Step.xml", SysConfig.sysSet.ByteCodePath);
                                    testInfo.Barcode = xmlTestInfo.Barcode;
                                    testInfo.SN = xmlTestInfo.SN;
                                    testInfo.StepFileName = xmlTestInfo.StepName;
                                    // The custom item lists are kept because the aux aggregation
                                    // in the cycle and step writers takes them as input.
                                    testInfo.ListCustomItem = ndcFile.GetAllCustom();
                                    testInfo.ListCustomDItem = ndcFile.GetAllCustomD();
                                    // The aux type list decides how many columns each aux axis
                                    // expands to in titles, widths and data.
                                    testInfo.ListAuxData = Export.ReportBase.GetAllAuxDataTypeBynda(ndcFile);

                                    //导出时会自动进行单位转换后保存的数值中，这两个值先保存着这里备用，计算速率时使用
                                    testInfo.CurrRange = xmlTestInfo.Chl.ChgParalRange;
                                    testInfo.VoltRange = (float)xmlTestInfo.Chl.VoltRange;
                                    testInfo.Step = stepObj;

                                    string ndaxConfigFilePath = Path.GetDirectoryName(ndcFile.FullFilePathMain) + "\\NdaxConfig.xml";
                                    XmlNdaxConfig ndaxConfig = new XmlNdaxConfig();
                                    // A reset ndax configuration is ignored, leaving NdaxConfig
                                    // unset.
                                    if (ndaxConfig.LoadFile(ndaxConfigFilePath) && !ndaxConfig.IsReseted)
                                    {
                                        testInfo.NdaxConfig = ndaxConfig;
                                    }

                                    // Keyed by the full path, the same key MakeAllTask gave the
                                    // file item. A second item with the same path overwrites the
                                    // earlier entry.
                                    _dicNdc[strPath] = new FileInfo(ndcFile, testInfo);
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            else if (System.IO.Path.GetExtension(strPath).ToLower() == ".nda")
                            {
                                // Unlike the ndax branch, a failure here throws from OpenNdaFile,
                                // so one unreadable .nda file stops the whole export.
                                NdaFile ndaFile = OpenNdaFile(strPath);
                                if (ndaFile != null)
                                {
                                    //导出时用到的需要显示的通道信息
                                    ExportDataTestInfo testInfo = new ExportDataTestInfo();
                                    // Device info may be missing. The ranges then keep their
                                    // defaults, and the device type below takes the default struct
                                    // value.
                                    NdaFile.NdaDevInfo? devInfo = ndaFile.ReadDevInfo();
                                    if (devInfo!= null)
                                    {
                                        //导出时会自动进行单位转换后保存的数值中，这两个值先保存着这里备用，计算速率时使用
                                        testInfo.CurrRange = (float)devInfo.Value.stRange.nCur;
                                        testInfo.VoltRange = (float)devInfo.Value.stRange.nVol;
                                    }
                                    List<NdaFile.NdaTestInfo29> listTestInfo = ndaFile.ReadTestInfo();
                                    // An empty test-info list leaves barcode, SN, step name and
                                    // channel identity at their defaults.
                                    if (listTestInfo.Count > 0)
                                    {
                                        // Text fields are fixed-size byte arrays padded with NUL,
                                        // so the padding is trimmed. The last test-info entry is
                                        // used.
                                        testInfo.Barcode = System.Text.Encoding.Default.GetString(listTestInfo[listTestInfo.Count - 1].chBarcode).Trim('\0');
                                        testInfo.SN  = System.Text.Encoding.Default.GetString(listTestInfo[listTestInfo.Count - 1].chBatchs).Trim('\0');
                                        testInfo.StepFileName = System.Text.Encoding.Default.GetString(listTestInfo[listTestInfo.Count - 1].chStepName).Trim('\0');
                                        // A file without device info (checked above) keeps the
                                        // default type.
                                        testInfo.Chl.DevType = (DevType.type)devInfo.GetValueOrDefault().btDevType;
                                        // Device, unit and channel IDs come from the last
                                        // test-info entry, the same entry the texts come from.
                                        testInfo.Chl.DevID = listTestInfo[listTestInfo.Count - 1].btDevID;
                                        testInfo.Chl.UnitID = listTestInfo[listTestInfo.Count - 1].btSubDevID;
                                        testInfo.Chl.ChlID = listTestInfo[listTestInfo.Count - 1].btChlID;
                                    }
                                    testInfo.ListCustomItem = ndaFile.GetAllCustom();
                                    testInfo.ListCustomDItem = ndaFile.GetAllCustomD();
                                    testInfo.ListAuxData = Export.ReportBase.GetAllAuxDataTypeBynda(ndaFile);
                                    // Stored before the step info is read, so a later step-read
                                    // failure still leaves the file exportable.
                                    _dicNdc[strPath] = new FileInfo(ndaFile, testInfo);
                                    //取定容工步里面的工步数据
                                    if (_config.ExportStep && _config.ListStepDataType.Contains(AxisType.TYPE_DCIR_ID))
                                    {
                                        //MRF文件中没有带出工步信息
                                        //工步信息头
                                        if (ndaFile.HeadInfo._Version != (int)NdaFile.FileVer.ID_MRF_VERSION)
                                        {
                                            Dictionary<int, NdaModifyStepHead> dicStepHead;
                                            Dictionary<int, List<Common.Nda.NdaStep.NdaStep.nda_step_N29_9>> dicStepInfo;
                                            // On a read failure the error is logged and
                                            // testInfo.Step is left unchanged.
                                            if (!ndaFile.ReadStepInfo(out dicStepHead, out dicStepInfo))
                                            {
                                                LogFile.LogErr(string.Format("{0}：{1}", Common.Resource.Resource.readStepFileErr, ndaFile.ErrCode));
                                            }
                                            else
                                            {
                                                Dictionary<int, Step> dicStep = new Dictionary<int, Step>();
                                                Common.Nda.NdaStep.NdaStep tmpStep = new Common.Nda.NdaStep.NdaStep();
                                                int index = 0;

                                                // Each step-file entry is visited, but only entry 1
                                                // is converted.
                                                foreach (KeyValuePair<int, List<Common.Nda.NdaStep.NdaStep.nda_step_N29_9>> nda in dicStepInfo)
                                                {
                                                    // Only step-file entry 1 is converted and used as
                                                    // the step definition.
                                                    if (nda.Key == 1)
                                                    {
                                                        dicStep[nda.Key] = tmpStep.ChangeFromNdaStep(nda.Value, index, testInfo.Chl.DevType);
                                                    }
                                                }
                                                // If entry 1 was absent, testInfo.Step stays unset
                                                // by this branch.
                                                if (dicStep.ContainsKey(1))
                                                {
                                                    testInfo.Step = dicStep[1];
                                                    //定容容量以head里面的值为准
                                                    testInfo.Step.BatteryMass = SystemUnit.ToBaseValue(ndaFile.HeadInfo._SetCapG, UnitIndex.g_ID).ToString();
                                                }
                                            }
                                        }
                                    }            
                                }
                                else
                                {
                                    continue;
                                }
                            }
                            else
                            {
                                // Extensions other than .ndax and .nda are logged and the item is
                                // skipped.
                                LogFile.LogErr(string.Format("暂不支持的文件类型:{0}", strPath));
                                continue;
                            }
                        }
                    }
                    else
                    {
                        Channel chl = exportItem.Chl;
                        // A channel with TestID 0 has no test to export and is skipped.
                        if(chl.TestID != 0)
                        {
                            // Built empty, then given its main path and parallel channel files.
                            // All of them must be attached before OpenFile so they are read as one
                            // data set.
                            NdcFile ndcFile = new NdcFile();
                            //先取这个通道数据
                            ndcFile.FilePathMain = MySql.GetNdcPath(chl, chl.TestID);
                            //如果是并联通道，取其它并联通道的数据
                            List<Tuple<Channel, uint>> listMoveChl = MySql.GetMoveChl(chl, chl.TestID);
                            foreach (Tuple<Channel, uint> tmpMoveChl in listMoveChl)
                            {
                                Channel moveChl = tmpMoveChl.Item1;
                                NdcFile moveNdcFile = new NdcFile();
                                // Parallel channel data is read only from the local server. Other
                                // servers are logged and left with no file path.
                                if (moveChl.SvrIP == "127.0.0.1")
                                {
                                    moveNdcFile.FilePathMain = MySql.GetNdcPath(moveChl.SvrIP, (byte)moveChl.DevType, moveChl.DevID, moveChl.UnitID, moveChl.ChlID, moveChl.TestID);
                                }
                                else
                                {
                                    LogFile.LogErr(string.Format($"暂不支持非127.0.0.1服务器数据导出"));
                                }
                                // A parallel channel without a path is logged but still attached,
                                // with an empty path.
                                if (string.IsNullOrWhiteSpace(moveNdcFile.FilePathMain))
                                {
                                    LogFile.LogErr(string.Format("{0}-{1}查找NDC文件失败", moveChl.ToString(), moveChl.TestID));
                                }
                                //取辅助通道
                                List<AuxChl> listAuxChl = MySql.GetAuxChls(moveChl.SvrIP, moveChl, moveChl.TestID);

                                // Each parallel channel is attached with its offset value and aux
                                // channels, so the main file reads it as part of one data set.
                                ndcFile.ListMoveNdcFile.Add(new Tuple<NdcFile, uint, List<AuxChl>>(moveNdcFile, tmpMoveChl.Item2, listAuxChl));
                            }

                            // Same key format as ExportItem's key in MakeAllTask. Channels whose
                            // file fails to open get no entry and are skipped by every sheet
                            // writer.
                            string  strKey = string.Format("{0}-{1}", chl.ToString(), chl.TestID);
                            if (!ndcFile.OpenFile(true, false))
                            {
                                ndcFile.CloseFile();
                                LogFile.LogErr(string.Format("{0}_{1}打开NDC文件失败", chl.ToString(), chl.TestID));
                            }
                            else
                            {
                                //导出时用到的需要显示的通道信息
                                ExportDataTestInfo testInfo = new ExportDataTestInfo();
                                // The channel object on the item is stored as is, including the
                                // ranges used below for decimals and rates.
                                testInfo.Chl = chl;
                                // Barcode, SN and step file name come from MySql lookups keyed by
                                // the channel and its test ID.
                                testInfo.Barcode = MySql.GetBarcode(chl);
                                testInfo.SN = MySql.GetSn(chl, chl.TestID);
                                testInfo.StepFileName = MySql.GetStepFileName(chl, chl.TestID);
                                testInfo.ListCustomItem = ndcFile.GetAllCustom();
                                testInfo.ListCustomDItem = ndcFile.GetAllCustomD();
                                testInfo.ListAuxData = Export.ReportBase.GetAllAuxDataTypeBynda(ndcFile);
                                
                                //导出时会自动进行单位转换后保存的数值中，这两个值先保存着这里备用，计算速率时使用
                                testInfo.CurrRange = chl.ChgParalRange;
                                testInfo.VoltRange = (float)chl.VoltRange;
                                //从数据库取工步定义
                                List<SqlStep> listStep = MySql.GetStepInfo(chl);

                                // StepFromProto fills this step object from the database step
                                // rows, using the channel's parallel charge range and device type.
                                Step stepInfo = MySql.GetStepChlInfo(chl.SvrIP, (byte)chl.DevType, chl.DevID, chl.UnitID, chl.ChlID, 0);
                                Proto.ProtoStep.StepFromProto(listStep, chl.ChgParalRange, chl.DevType, stepInfo, false);
                                testInfo.Step = stepInfo;
                                // Stored under the same key MakeAllTask built, so the writers find
                                // it through the ExportItem key.
                                _dicNdc[strKey] = new FileInfo(ndcFile, testInfo);
                            }
                        }
                    }
                }
            }

            //获取所有循环层信息
            _dicCycles = GetAllCycles(_dicNdc);
            //设置循环层容量保持率的基准循环层
            SetAttBaseCycle();
        }
        /// <summary>
        /// 打开DevNda数据
        /// </summary>
        /// <param name="strPath"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        protected NdaFile OpenNdaFile(string strPath)
        {
            // Returns a file that is open and whose head has been read. Ownership passes to the
            // caller, which stores it in _dicNdc so RunExport can close it.
            NdaFile ndaFileHead = new NdaFile();
            ndaFileHead.FilePath = strPath;

            // The file's own error text becomes the exception message.
            if (!ndaFileHead.OpenFile(true))
            {
                throw new Exception(ndaFileHead.ErrCode);
            }
            if (!ndaFileHead.ReadHead())
            {
                throw new Exception(Common.Resource.Resource.readHeadFailed);
            }
            // Any version outside this list is rejected with an exception, which ends the whole
            // export through RunExport.
            switch ((NdaFile.FileVer)ndaFileHead.HeadInfo._Version)
            {
                case NdaFile.FileVer.ID_NDA_VERSION:
                case NdaFile.FileVer.ID_NDA_VERSION_2:
                case NdaFile.FileVer.ID_NDA_VERSION_7:
                case NdaFile.FileVer.ID_NDA_VERSION_8:
                case NdaFile.FileVer.ID_NDA_VERSION_9:
                case NdaFile.FileVer.ID_NDA_VERSION_10:
                case NdaFile.FileVer.ID_XNDA_VERSION_0:          
                case NdaFile.FileVer.ID_NDC_VERSION: //允许打开带规整数据的文件
                case NdaFile.FileVer.ID_NDC_VERSION_2:
                case NdaFile.FileVer.ID_NDC_VERSION_4:
                case NdaFile.FileVer.ID_NDC_VERSION_5:
                case NdaFile.FileVer.ID_NDC_VERSION_6:
                case NdaFile.FileVer.ID_NDC_VERSION_7:
                case NdaFile.FileVer.ID_NDC_VERSION_8:
                case NdaFile.FileVer.ID_HDR_VERSION:
                case NdaFile.FileVer.ID_NDC_VERSION_11:
                case NdaFile.FileVer.ID_NDC_VERSION_12:

                case NdaFile.FileVer.ID_NDC_VERSION_17:
                case NdaFile.FileVer.ID_NDC_VERSION_19:
                case NdaFile.FileVer.ID_MRF_VERSION:
                case NdaFile.FileVer.ID_MRF_VERSION_2:
                case NdaFile.FileVer.ID_MRF_VERSION_3:
                case NdaFile.FileVer.ID_MRF_VERSION_4:
                case NdaFile.FileVer.ID_MRF_VERSION_5:
                case NdaFile.FileVer.ID_MRF_VERSION_6:
                case NdaFile.FileVer.ID_MRF_VERSION_7:
                case NdaFile.FileVer.ID_MRF_VERSION_8:
                case NdaFile.FileVer.ID_MRF_VERSION_9:
                case NdaFile.FileVer.ID_MRF_VERSION_10:
                case NdaFile.FileVer.ID_MRF_VERSION_11:
                case NdaFile.FileVer.ID_MRF_VERSION_12:
                case NdaFile.FileVer.ID_MRF_VERSION_13:
                case NdaFile.FileVer.ID_MRF_VERSION_14:
                case NdaFile.FileVer.ID_MRF_VERSION_15:
                case NdaFile.FileVer.ID_MRF_VERSION_16:
                case NdaFile.FileVer.ID_MRF_VERSION_17:
                case NdaFile.FileVer.ID_MRF_VERSION_18:
                case NdaFile.FileVer.ID_MRF_VERSION_19:
                case NdaFile.FileVer.ID_MRF_VERSION_20:
                case NdaFile.FileVer.ID_MRF_VERSION_21:
                case NdaFile.FileVer.ID_MRF_VERSION_22:
                case NdaFile.FileVer.ID_MRF_VERSION_23:
                case NdaFile.FileVer.ID_MRF_VERSION_24:
                case NdaFile.FileVer.ID_MRF_VERSION_25:
                case NdaFile.FileVer.ID_MRF_VERSION_26:
                case NdaFile.FileVer.ID_MRF_VERSION_27:
                case NdaFile.FileVer.ID_MRF_VERSION_28:
                case NdaFile.FileVer.ID_MRF_VERSION_29:
                    // Listed versions reach this break and are accepted. The file is returned
                    // still open.
                    break;
                default:
                    throw new Exception(string.Format(Common.Resource.Resource1.invalidFileVer, ndaFileHead.HeadInfo._Version));
            }

            return ndaFileHead;
        }
        /// <summary>
        /// 设置循环层容量保持率的基准循环层
        /// </summary>
        /// <returns></returns>
        private void SetAttBaseCycle()
        {
            //计算每循环充电容量 + 每循环放电容量
            _dicAttBaseCycle.Clear();
            // Auto mode needs all three: the auto option, an exported cycle sheet and the
            // retention column (AUX_TYPE50) in the cycle list.
            bool bAuto = false;
            //自动设置循环层容量保持率的基准循环层
            if (_config.AttCycleAuto && _config.ExportCycle && _config.ListCycleDataType.Contains(AxisType.AUX_TYPE50_ID))
            {
                bAuto = true;
            }
            // One base per entry of _dicCycles, covering every task. WriteSheetCycleData indexes
            // this dictionary by the channel key for the retention column.
            foreach (var v in _dicCycles)
            {
                //取自动设置循环层容量保持率的基准循环层基准
                if (bAuto && v.Value.ListCycle.Count > 0)
                {
                    //默认为未找到
                    bool bFind = false;
                    // The auto base cycle compares each cycle's discharge capacity with the cycle
                    // just before it, not with the first cycle.
                    double dLastCap = v.Value.ListCycle[0].DCap;
                    //取前第n循环的初始容量的百分比，这个值等于或低于达到某个循环容量
                    for (int i = 1; i < Math.Min(_config.AttCycleAutoCount,v.Value.ListCycle.Count); i++)
                    {
                        // Example: capacities 100, 95, 80 with the "at or below" rule and value
                        // 90. Cycle 1 gives 95, which does not match. Cycle 2 gives 80 * 100 / 95
                        // ≈ 84.2, which matches, so index 2 is the base.
                        double dCurCap = v.Value.ListCycle[i].DCap * 100.00 / dLastCap;
                        // Large means the ratio must reach at least AttCycleAutoValue, and any
                        // other symbol means at most that value. Only indices below
                        // AttCycleAutoCount are tested, so a count of 1 tests nothing and the
                        // fallback applies.
                        if (_config.AttCycleAutoSymbol == GFReportConfig.Symbol.Large)
                        {
                            if (dCurCap >= _config.AttCycleAutoValue)
                            {
                                // The stored base is the index of the cycle that met the
                                // condition, and the first match wins.
                                _dicAttBaseCycle[v.Key] = i;
                                bFind = true;
                                break;
                            }
                        }
                        else
                        {
                            if (dCurCap <= _config.AttCycleAutoValue)
                            {
                                _dicAttBaseCycle[v.Key] = i;
                                bFind = true;
                                break;
                            }
                        }
                        dLastCap = v.Value.ListCycle[i].DCap;
                    }
                    //没找到，就取设定的循环数
                    if(!bFind)
                    {
                        // If nothing matches, the configured count is used as the base.
                        _dicAttBaseCycle[v.Key] = _config.AttCycleAutoCount;
                    }
                }
                else
                {
                    // Without auto mode, or for a channel with no cycles, every channel uses the
                    // fixed configured base cycle.
                    _dicAttBaseCycle[v.Key] = _config.AttCycleID;
                }
            }
        }
        //打开单个通道的数据，在排图曲线时会用到，其它地方不会用到
        public Common.Ndc.NdcFile OpenSigleNdc(Channel chl)
        {
            // The returned file is not stored in _dicNdc, so the caller owns it and must close it.
            uint testID = 0;
            //当前测试要取最新的TestID
            if (_isCurrTest)
            {
                // The latest test ID is kept in a local, so the passed channel is left unchanged.
                testID = MySql.GetCurrTestID(chl);
            }
            else
            {
                testID = chl.TestID;
            }
            Common.Ndc.NdcFile ndcFile = new Common.Ndc.NdcFile();
            // The main path is found for the chosen test ID. The parallel channels below use their
            // own TestID values from GetMoveChl.
            ndcFile.FilePathMain = MySql.GetNdcPath(chl, testID);
            //如果是并联通道，以及并联通道，也把本通道加进去, 因为本通道数据也要导出
            List<Tuple<Channel, uint>> listMoveChl = MySql.GetMoveChl(chl, testID);
            foreach (Tuple<Channel, uint> tmpMoveChl in listMoveChl)
            {
                Channel moveChl = tmpMoveChl.Item1;
                Common.Ndc.NdcFile moveNdcFile = new Common.Ndc.NdcFile();
                if (moveChl.SvrIP == "127.0.0.1")
                {
                    moveNdcFile.FilePathMain = MySql.GetNdcPath(moveChl.SvrIP, (byte)moveChl.DevType, moveChl.DevID, moveChl.UnitID, moveChl.ChlID, moveChl.TestID);
                }
                else
                {
                    LogFile.LogErr(string.Format($"暂不支持非127.0.0.1服务器数据导出"));
                }
                if (string.IsNullOrWhiteSpace(moveNdcFile.FilePathMain))
                {
                    LogFile.LogErr(string.Format("{0}-{1}查找NDC文件失败", moveChl.ToString(), moveChl.TestID));
                }
                //取辅助通道
                List<AuxChl> listAuxChl = MySql.GetAuxChls(moveChl.SvrIP, moveChl, moveChl.TestID);

                ndcFile.ListMoveNdcFile.Add(new Tuple<NdcFile, uint, List<AuxChl>>(moveNdcFile, tmpMoveChl.Item2, listAuxChl));
            }

            if (!ndcFile.OpenFile(true, false))
            {
                ndcFile.CloseFile();
                LogFile.LogErr(string.Format("{0}-{1}打开NDC文件失败", chl.ToString(), testID));
                // On failure it closes the file and returns null, so callers must check for null.
                return null;
            }
            return ndcFile;
        }
        private void ExportSingleTask(ExportTask task)
        {
            // The write handlers that run during SaveExcel take their items from this field, so it
            // must point at the task being written.
            _currTask = task;
            string strProductVersion = string.Format("BTSClient {0}({1})(R3)", ProductVersion.ToString(), "2022.12.26");
            string strEquipment = string.Format("{0}", "Multi Chl Report");
            // Every workbook of the task, part files included, is created with the same product
            // and equipment texts.
            XSSFWorkbook workBook = _btsExcel.CreateWorkBook(strProductVersion, strEquipment, NPOI.SS.UserModel.HorizontalAlignment.Right);
            XSSFSheet sheetGraph = null;
            // Counts only data sheets. The graph sheet is created below but not counted, so it
            // does not take a share of progress.
            _sheetCount = 0;

            string strSheetName;
            // Sheets are created in cycle, step, record, graph order. Each DataType value doubles
            // as the sheet index that SheetData_OnWriteSheet switches on.
            if (_config.ExportCycle)
            {
                strSheetName = GetSheetName(Common.Nda.Curve.DataType.DATA_FROM_CYCLE);
                _sheetCycle = CreateSheet(workBook, strSheetName, Common.Nda.Curve.DataType.DATA_FROM_CYCLE , task);
                // The count splits the bar between sheets. Example: cycle and record sheets give
                // 2, so the cycle sheet covers 0–10 % and the record sheet 10–100 %.
                _sheetCount++;
            }
            if (_config.ExportStep)
            {
                strSheetName = GetSheetName(Common.Nda.Curve.DataType.DATA_FROM_STEP);
                _sheetStep = CreateSheet(workBook, strSheetName, Common.Nda.Curve.DataType.DATA_FROM_STEP , task);
                _sheetCount++;
            }
            if (_config.ExportDetail)
            {
                strSheetName = GetSheetName(Common.Nda.Curve.DataType.DATA_FROM_CHANNEL);
                _sheetData = CreateSheet(workBook, strSheetName, Common.Nda.Curve.DataType.DATA_FROM_CHANNEL, task);
                _sheetCount++;
            }
            // The graph sheet is created last, after the sheets whose cell blocks its line charts
            // point at. For picture charts it is filled now with images instead.
            if (_config.ExportCurve)
            {
                strSheetName = GetSheetName(Common.Nda.Curve.DataType.DATA_FROM_CURVE);
                sheetGraph = CreateSheet(workBook, strSheetName, Common.Nda.Curve.DataType.DATA_FROM_CURVE, task);
            }
            // Reset after sheet creation and reported, so the bar sits at the start of this task.
            _sheetIndex = 0;
            UpdataProgress();

            //用新线程导出sheet，速度更快，并且生成sheet的xml只能用一个线程，目前发现用两个会丢失xml一部分内容
            if (sheetGraph != null && _config.GraphTypee == GFReportConfig.GraphType.Picture)
            {
                // Picture charts are drawn and inserted before saving, since they are images
                // rather than streamed rows.
                using (new FuncTime("导出曲线", 10))
                {
                    OnWriteCurve(workBook, sheetGraph, task);
                }
            }

            // Cycle, step and record rows are not filled in beforehand. They are streamed by
            // SheetData_OnWriteSheet while the workbook is being saved, so all state they read
            // (_currTask, _dicNdc, _dicCycles) must already be set.
            _btsExcel.SaveExcel(workBook, task.FullFileName);
            //分表保存明细数据
            if (_config.ExportDetail && _rowCount > _sysConfig.SysDA.ExcelMaxRow)
            {
                // Each extra file holds the next ExcelMaxRow records. Example: 250000 rows with a
                // limit of 100000 runs i = 1 and i = 2, giving name_1.xlsx and name_2.xlsx next to
                // name.xlsx.
                for (int i = 1; i * _sysConfig.SysDA.ExcelMaxRow < _rowCount; i++)
                {
                    // Example: "out\Report.xlsx" with i = 1 gives "out\Report_1.xlsx".
                    string targetFilePath = string.Format(@"{0}\{1}_{2}{3}", Path.GetDirectoryName(task.FullFileName), Path.GetFileNameWithoutExtension(task.FullFileName), i, Path.GetExtension(task.FullFileName));
                    // Each part is a new workbook holding only a record sheet. Cycle, step and
                    // graph sheets are not repeated.
                    workBook = _btsExcel.CreateWorkBook(strProductVersion, strEquipment, NPOI.SS.UserModel.HorizontalAlignment.Right);

                    // The part sheet keeps the configured record sheet name. Its type, passed
                    // below, is what carries the part number.
                    strSheetName = GetSheetName(Common.Nda.Curve.DataType.DATA_FROM_CHANNEL);
                    // The sheet type passed here carries the part number into
                    // SheetData_OnWriteSheet. The rows are produced by the write handler when this
                    // workbook is saved.
                    CreateSheet(workBook, strSheetName, Common.Nda.Curve.DataType.DATA_FROM_CURVE + 1 + i, task);
                    // The loop condition re-reads _rowCount, which the record writer set during
                    // the main save. _rowIndex carries the position reached, so each part resumes
                    // after the previous one.
                    _btsExcel.SaveExcel(workBook, targetFilePath);
                }
            }
        }

        /// <summary>
        /// Maps a sheet type to its configured name, and any other value gives "Sheet1".
        /// LineChartDataChange builds formulas from these names, so they must match the created
        /// sheets.
        /// </summary>
        private string GetSheetName(Common.Nda.Curve.DataType t)
        {
            string strSheetName = "Sheet1";
            if (t == Common.Nda.Curve.DataType.DATA_FROM_CHANNEL)
            {
                strSheetName = _config.RecordSheetName;
            }
            else if (t == Common.Nda.Curve.DataType.DATA_FROM_STEP)
            {
                strSheetName = _config.StepSheetName;
            }
            else if (t == Common.Nda.Curve.DataType.DATA_FROM_CYCLE)
            {
                strSheetName = _config.CycleSheetName;
            }
            else if (t == Common.Nda.Curve.DataType.DATA_FROM_CURVE)
            {
                strSheetName = _config.GraphSheetName;
            }
            return strSheetName;
        }
        /// <summary>
        /// 创建导出表格
        /// </summary>
        /// <param name="workbook"></param>
        /// <param name="strSheetName"></param>
        /// <param name="dt"></param>
        /// <param name="task"></param>
        /// <returns></returns>
        private XSSFSheet CreateSheet(XSSFWorkbook workbook, string strSheetName, Common.Nda.Curve.DataType dt, ExportTask task)
        {
            //保留曲线表格的工作表，用来装图表
            bool bHide = true;
            // Sheets are created hidden, except the graph sheet when pictures are inserted into
            // it.
            if (dt == Common.Nda.Curve.DataType.DATA_FROM_CURVE && _config.GraphTypee == GFReportConfig.GraphType.Picture)
            {
                bHide = false;
            }
            // The numeric DataType becomes the sheet index, which returns as e.SheetIndex in the
            // write handler. Example: DATA_FROM_CYCLE arrives as 0, and part file 1 as 5.
            var ws = _btsExcel.CreateSheet(workbook, strSheetName, (int)dt, bHide);
            //设置列宽
            if (dt == Common.Nda.Curve.DataType.DATA_FROM_CHANNEL || dt > Common.Nda.Curve.DataType.DATA_FROM_CURVE + 1)
            {
                // Record sheets and part sheets (types above DATA_FROM_CURVE + 1) share the record
                // column list.
                SetColWidth(ws, dt, _config.ListDetailDataType);
            }
            else if (dt== Common.Nda.Curve.DataType.DATA_FROM_CYCLE)
            {
                SetColWidth(ws, dt, _config.ListCycleDataType);
            }
            else if(dt== Common.Nda.Curve.DataType.DATA_FROM_STEP)
            {
                SetColWidth(ws, dt, _config.ListStepDataType);
            }
            //创建首列不冻结，冻结首行
            if (_config.ExportStylee == GFReportConfig.ExportStyle.Vertical || dt == Common.Nda.Curve.DataType.DATA_FROM_CURVE)
            {
                // Vertical layout and the graph sheet freeze one header row. Horizontal freezes
                // two, the item-name row and the title row, which matches the two rows
                // WriteTitleRow writes there.
                ws.CreateFreezePane(0, 1);
            }
            else if (_config.ExportStylee == GFReportConfig.ExportStyle.Horizontal)
            {
                ws.CreateFreezePane(0, 2);
            }
            else if (dt == Common.Nda.Curve.DataType.DATA_FROM_CYCLE || dt == Common.Nda.Curve.DataType.DATA_FROM_STEP)
            {
                // Vertical2 freezes one row only on cycle and step sheets. Its record sheets get
                // no frozen pane, since each item there has its own name and title rows.
                ws.CreateFreezePane(0, 1);
            }

            //绑定事件写入数据
            ws.GetCTWorksheet().sheetData.OnWriteSheet += new NPOIStream.CT_SheetData.WriteSheetEventHandle(SheetData_OnWriteSheet);

            // Returned with no rows. Its content appears only when SaveExcel fires the attached
            // handler.
            return ws;
        }

        /// <summary>
        /// Widths are set while the sheet is still empty and follow the same column walk as the
        /// writers, so each width lands on the column its title and data use.
        /// </summary>
        private void SetColWidth(XSSFSheet sheet, Common.Nda.Curve.DataType dt ,List<AxisType> listDataType)
        {
            List<AuxDataTypeWithFlag> listAuxData = new List<AuxDataTypeWithFlag>();
            // Aux column widths are based on the first item's aux list.
            string key = _currTask.ListTaskInfo[0].Key;
            if(_dicCycles.ContainsKey(key))
            {
                listAuxData = _dicCycles[key].TestInfo.ListAuxData;
            }
            if (_config.ExportStylee == GFReportConfig.ExportStyle.Vertical)
            {
                int nColIndex = 1;
                foreach (AxisType t in listDataType)
                {

                    // Vertical keeps the item name in column 0, so data widths start at column 1.
                    // Non-aux titles use the first entry of _dicCycles.
                    SetColWidth(sheet, dt, t, ref nColIndex, listAuxData, _dicCycles.First().Value.TestInfo);
                }
            }
            else if (_config.ExportStylee == GFReportConfig.ExportStyle.Vertical2)
            {
                if (dt == Common.Nda.Curve.DataType.DATA_FROM_CYCLE)
                {
                    // Vertical2 cycle sheet: one column group per cycle of the longest list in
                    // _dicCycles, with the group's widths repeated for each.
                    int nMaxCount = 0;
                    foreach (var v in _dicCycles)
                    {
                        if (v.Value.ListCycle.Count > nMaxCount)
                        {
                            nMaxCount = v.Value.ListCycle.Count;
                        }
                    }

                    int nColIndex = 1;
                    for (int i = 0; i < nMaxCount; i++)
                    {
                        foreach (AxisType t in listDataType)
                        {   
                            // 16384 is the Excel column limit. Width setting stops there.
                            if(nColIndex>=16384)
                            {
                                // At the column limit the inner loop stops, and later outer passes
                                // stop at once.
                                break;
                            }
                            SetColWidth(sheet, dt, t, ref nColIndex, listAuxData, _dicCycles.First().Value.TestInfo);
                        }
                    }
                }
                else if (dt == Common.Nda.Curve.DataType.DATA_FROM_STEP)
                {
                    // Step groups use the largest total step count of any channel, counted before
                    // the cycle and step range filters.
                    int nMaxCount = 0;
                    foreach (var v in _dicCycles)
                    {
                        int _nCount = 0;
                        foreach (CycleParam cycle in v.Value.ListCycle)
                        {
                            _nCount += cycle.ListStep.Count;
                        }
                        if (_nCount > nMaxCount)
                        {
                            nMaxCount = _nCount;
                        }
                    }

                    int nColIndex = 1;
                    for (int i = 0; i < nMaxCount; i++)
                    {
                        foreach (AxisType t in listDataType)
                        {
                            if (nColIndex >= 16384)
                            {
                                break;
                            }
                            SetColWidth(sheet, dt, t, ref nColIndex, listAuxData, _dicCycles.First().Value.TestInfo);
                        }
                    }
                }
                else if (dt == Common.Nda.Curve.DataType.DATA_FROM_CHANNEL)
                {
                    // Record groups use the largest step count among this task's items with an
                    // open source.
                    int nMaxCount = 0;
                    foreach (ExportItem export in _currTask.ListTaskInfo)
                    {
                        int _nCount = 0;
                        // Items without an open source or statistics count as zero steps.
                        if (_dicCycles.ContainsKey(export.Key) && _dicNdc.ContainsKey(export.Key))
                        {
                            foreach (CycleParam cycle in _dicCycles[export.Key].ListCycle)
                            {
                                _nCount += cycle.ListStep.Count;
                            }
                        }
                        if (_nCount > nMaxCount)
                        {
                            nMaxCount = _nCount;
                        }
                    }

                    // Record columns in Vertical2 start at 0 because there is no leading name
                    // column, matching WriteTitleRow.
                    int nColIndex = 0;
                    for (int i = 0; i < nMaxCount; i++)
                    {
                        foreach (AxisType t in listDataType)
                        {    
                            if(nColIndex >= 16384)
                            {
                                break;
                            }
                            SetColWidth(sheet, dt, t, ref nColIndex, listAuxData, _dicCycles.First().Value.TestInfo);
                        }
                    }
                }
            }
            else
            {
                // Horizontal: one group per item with cycle data, starting at column 0.
                int nColIndex = 0;
                foreach (ExportItem export in _currTask.ListTaskInfo)
                {
                    if (_dicCycles.ContainsKey(export.Key))
                    {
                        foreach (AxisType t in listDataType)
                        {
                            // Each item's own test info drives its non-aux title widths here.
                            // Vertical uses the first channel's.
                            SetColWidth(sheet, dt, t, ref nColIndex, listAuxData, _dicCycles[export.Key].TestInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Advances nColIndex by exactly the columns the writers use for this axis: one for a plain
        /// axis, one per matching aux channel, and none when no aux channel matches.
        /// </summary>
        private void SetColWidth(XSSFSheet sheet, Common.Nda.Curve.DataType dt, AxisType t, ref int nColIndex, List<AuxDataTypeWithFlag> listAuxDataType, ExportDataTestInfo testInfo)
        {
            // Columns from 16384 on do not exist in a sheet, so nothing is set and the index is
            // not moved.
            if (nColIndex >= 16384)
            {
                return;
            }
            if (sheet == null)
            {
                return;
            }
            if (IsAuxData(t))
            {
                // Here the unit type is looked up with CAP_PER, the same as in WriteTitleRow.
                Common.Unit.type type = Curve.UnitType(t, Step.RateType.CAP_PER);
                foreach (AuxDataTypeWithFlag auxData in listAuxDataType)
                {
                    Common.Unit.type u = AuxDataType.UnitType(auxData.AuxDataTypee);
                    //需要找到对应项
                    if (type == u)
                    {
                        // An aux axis expands to one column for each aux channel whose unit type
                        // matches it. The same matching rule is used in the titles, the data and
                        // GetAuxDataCount, so column counts line up.
                        int nWidth = ValueValidate.GetUnicodeLength(GetTitle(dt, t, auxData));
                        _btsExcel.SetColWidth(sheet, nColIndex++, nWidth);
                    }
                }
            }
            else
            {
                int nWidth;
                if (IsAbsTimeCol(t))
                {
                    // Date-time text is fixed at 20 characters wide.
                    nWidth = 20;
                }
                else
                {
                    // The width follows the header text, so custom names and unit suffixes widen
                    // the column.
                    nWidth = ValueValidate.GetUnicodeLength(GetTitile(dt, t, testInfo));
                    // Other columns are at least 10 characters wide.
                    if (nWidth < 10)
                    {
                        nWidth = 10;
                    }
                }
                // NPOI column width is in 1/256 of a character. Example: 12 characters gives 3072.
                sheet.SetColumnWidth(nColIndex, nWidth * 256);
                nColIndex++;
            }
        }

        /// <summary>
        /// These axes hold date-time text and get the fixed width in SetColWidth.
        /// </summary>
        private bool IsAbsTimeCol(AxisType t)
        {
            if (t == AxisType.TYPE_ABS_TIME_ID || t == AxisType.TYPE_ID_STIME ||
                t == AxisType.TYPE_ID_ETIME || t == AxisType.AUX_TYPE22_ID || t == AxisType.AUX_TYPE24_ID ||
                t == AxisType.AUX_TYPE39_ID || t == AxisType.AUX_TYPE41_ID)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// 写表格
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SheetData_OnWriteSheet(object sender, NPOIStream.CT_SheetData.EventWriteSheet e)
        {
            // Sheet index here is the DataType cast passed to CreateSheet. 0 is the cycle sheet, 1
            // is the step sheet, 3 is the line-chart sheet, and everything else is record data.
            // Row counters reset after each finished sheet so the next sheet's progress starts
            // from zero.
            if (e.SheetIndex == 0)
            {
                LogFile.LogDebug("导出循环层数据");
                ExportCycleData(e.stream);
                // _sheetIndex moves on only after the cycle and step sheets. The record sheet is
                // the last data sheet, and its rows drive the remaining progress.
                _sheetIndex++;
                _rowCount = 0;
                _rowIndex = 0;
                UpdataProgress();
            }
            else if (e.SheetIndex == 1)
            {
                LogFile.LogDebug("导出工步层数据");
                ExportStepData(e.stream);
                _sheetIndex++;
                _rowCount = 0;
                _rowIndex = 0;
                UpdataProgress();
            }
            else if (e.SheetIndex == 3)
            {
                LogFile.LogDebug("导出折线图");
                // The line-chart sheet leaves the sheet and row counters untouched.
                ExportLineChart(e);
            }
            else
            {
                int nSheetIndex = 0;
                // Extra record files are created with DataType DATA_FROM_CURVE + 1 + i, so an
                // index above 4 is turned back into the part number i. This drives how many rows
                // ExportDetialData skips. Index 2, the first record sheet, maps to part 0.
                if (e.SheetIndex > 4)
                {
                    // Example: part i = 2 is created as DATA_FROM_CURVE + 3, index 6, which gives
                    // 6 - 4 = 2.
                    nSheetIndex = e.SheetIndex - 4;
                }
                LogFile.LogDebug("导出记录层数据" + (nSheetIndex + 1).ToString());
                // The part number tells the record writer where to resume. Part 0 also resets the
                // totals and read cursors.
                ExportDetialData(e.stream, nSheetIndex);
            }
        }
        /// <summary>
        /// 导出循环层
        /// </summary>
        /// <param name="sw"></param>
        private void ExportCycleData(StreamWriter sw)
        {
            // Vertical stacks items down the sheet, and Vertical2 gives each item one row with
            // cycles across. Any other style places items side by side, with one row per cycle
            // position.
            if (_config.ExportStylee == GFReportConfig.ExportStyle.Vertical)
            {
                ExportCycleVertical(sw);
            }
            else if (_config.ExportStylee == GFReportConfig.ExportStyle.Vertical2)
            {
                ExportCycleVertical2(sw);
            }
            else
            {
                ExportCycleHorizontal(sw);
            }
        }

        /// <summary>
        /// Lets the writers skip the aux aggregation when no aux axis is selected.
        /// </summary>
        private bool HasAuxAxis(List<AxisType> listType)
        {
            bool bHasAux = false;
            foreach (AxisType t in listType)
            {
                if (IsAuxData(t))
                {
                    bHasAux = true;
                    break;
                }
            }
            return bHasAux;
        }

        /// <summary>
        /// 导出循环层
        /// </summary>
        /// <param name="sw"></param>
        private void ExportCycleHorizontal(StreamWriter sw)
        {
            int nRowIndex = 0;
            int nColIndex = 0;
            _rowCount = 0;
            _rowIndex = 0;
            // No items means no rows, not even titles.
            if (_currTask.ListTaskInfo.Count <= 0)
            {
                return;
            }
            // Aux columns for every item are laid out from the first item's aux list, as in the
            // titles.
            string strkey = _currTask.ListTaskInfo[0].Key;
            List<AuxDataTypeWithFlag> listAuxData = new List<AuxDataTypeWithFlag>();
            if (_dicNdc.ContainsKey(strkey))
            {
                listAuxData = _dicNdc[strkey].TestInfo.ListAuxData;
            }
            // Horizontal titles take two rows, so data begins at row 2, below the two frozen rows.
            WriteTitleRow(sw, ref nRowIndex, _config.ListCycleDataType, listAuxData, 0, Common.Nda.Curve.DataType.DATA_FROM_CYCLE);
            // The row count is the longest cycle list in _dicCycles, which holds every source
            // opened in this run, not only this task's items.
            int maxCount = 0;
            foreach (KeyValuePair<string, ExportDataItem> v in _dicCycles)
            {
                if (v.Value.ListCycle.Count > maxCount)
                {
                    maxCount = v.Value.ListCycle.Count;
                }
            }
            // Set before the rows so the bar has a total from the first row.
            _rowCount = maxCount;
            _rowIndex = 0;
            UpdataProgress();
            // Computed once per sheet, so each cycle call can skip the aux scan when no aux axis
            // is selected.
            bool hasAux = HasAuxAxis(_config.ListCycleDataType);
            // Row i holds cycle i + 1 for every item side by side. Cycles outside the range
            // produce no row.
            for (int i = 0; i < maxCount; i++)
            {
                int cycleID = i + 1;
                // The range test uses i + 1 as the cycle number, while values come from list
                // position i.
                if (_config.CycleRange.IsValidCycle((uint)cycleID))
                {
                    nColIndex = 0;
                    _btsExcel.AddRowHead(sw, nRowIndex, 0);
                    foreach (ExportItem export in _currTask.ListTaskInfo)
                    {
                        // A cycle is written only when the source is open, statistics exist and
                        // the item has a cycle at this position.
                        if (_dicNdc.ContainsKey(export.Key) && _dicCycles.ContainsKey(export.Key) && _dicCycles[export.Key].ListCycle.Count > i)
                        {
                            var cycle = _dicCycles[export.Key].ListCycle[i];
                            WriteSheetCycleData(sw, nRowIndex, ref nColIndex, cycle, export.Key, listAuxData, hasAux, export.Chl);
                        }
                        else if (_dicCycles.ContainsKey(export.Key))
                        {
                            // Example: items with 5 and 3 cycles. From row index 3 on, the second
                            // item writes nothing but still uses up its column count.
                            nColIndex += GetAuxDataCount(_config.ListCycleDataType, _dicCycles[export.Key].TestInfo.ListAuxData);
                        }
                    }
                    _btsExcel.AddRowTail(sw);
                    nRowIndex++;
                    // Progress counts cycles scanned, including skipped ones, so it reaches 100 %
                    // at the last cycle.
                    _rowIndex = i + 1;
                    UpdataProgress();
                }
            } 
        }

        private void ExportCycleVertical(StreamWriter sw)
        {
            int nRowIndex = 0;
            int nColIndex = 0;
            _rowCount = 0;
            _rowIndex = 0;
            if (_currTask.ListTaskInfo.Count <= 0)
            {
                return;
            }
            string strkey = _currTask.ListTaskInfo[0].Key;
            List<AuxDataTypeWithFlag> listAuxData = new List<AuxDataTypeWithFlag>();
            if (_dicNdc.ContainsKey(strkey))
            {
                listAuxData = _dicNdc[strkey].TestInfo.ListAuxData;
            }
  
            // The row total is the sum of all cycles and is used only for progress.
            foreach (ExportItem export in _currTask.ListTaskInfo)
            {
                if (_dicCycles.ContainsKey(export.Key))
                {
                    _rowCount += _dicCycles[export.Key].ListCycle.Count;
                }
            }
            //条件行
            bool hasAux = HasAuxAxis(_config.ListCycleDataType);
            // Vertical writes one title row shared by all items, leaving column 0 for item names.
            WriteTitleRow(sw, ref nRowIndex, _config.ListCycleDataType, listAuxData, 0, Common.Nda.Curve.DataType.DATA_FROM_CYCLE);
            for (int index = 0; index < _currTask.ListTaskInfo.Count; index++)
            {
                strkey = _currTask.ListTaskInfo[index].Key;
                // Items without an open source or statistics get no rows at all, not even a name.
                if (_dicNdc.ContainsKey(strkey) && _dicCycles.ContainsKey(strkey))
                {
                    _btsExcel.AddRowHead(sw, nRowIndex, 0);
                    CT_Cell cell;
                    // Item labels use the file name without extension first, then the custom name,
                    // then "CH<unit>-<channel>". The same order is used in every layout.
                    if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[index].FilePath))
                    {
                        cell = _btsExcel.GetCellValue(Path.GetFileNameWithoutExtension(_currTask.ListTaskInfo[index].FilePath));
                    }
                    else if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[index].CustomName))
                    {
                        cell = _btsExcel.GetCellValue(_currTask.ListTaskInfo[index].CustomName);
                    }
                    else
                    {
                        cell = _btsExcel.GetCellValue(string.Format("CH{0}-{1}", _currTask.ListTaskInfo[index].Chl.UnitID, _currTask.ListTaskInfo[index].Chl.ChlID));
                    }
                    _btsExcel.AddCell(sw, nRowIndex, 0, cell.v, cell.t, cell.s);
                    // An item with no cycles still gets its name row.
                    if (_dicCycles[strkey].ListCycle.Count <= 0)
                    {
                        _btsExcel.AddRowTail(sw);
                        nRowIndex++;
                        continue;
                    }

                    bool bFirst = true;
                    foreach (CycleParam cycle in _dicCycles[strkey].ListCycle)
                    {
                        if (_config.CycleRange.IsValidCycle(cycle.CycleID))
                        {
                            // The first cycle shares the row that holds the item name, so only
                            // later cycles open a new row.
                            if (!bFirst)
                            {
                                _btsExcel.AddRowHead(sw, nRowIndex, 0);
                            }
                            // Data starts at column 1 because column 0 holds the item name.
                            nColIndex = 1;
                            WriteSheetCycleData(sw, nRowIndex, ref nColIndex, cycle, strkey, listAuxData, hasAux, _currTask.ListTaskInfo[index].Chl);
                            _btsExcel.AddRowTail(sw);
                            nRowIndex++;

                            bFirst = false;
                            // Progress counts only written cycles against a total that includes
                            // filtered ones.
                            _rowIndex++;
                            UpdataProgress();
                        }

                    }
                    // When every cycle was outside the range, the name row opened above is closed
                    // here.
                    if (bFirst)
                    {
                        _btsExcel.AddRowTail(sw);
                        nRowIndex++;
                    }
                }
            }
        }

        private void ExportCycleVertical2(StreamWriter sw)
        {
            int nRowIndex = 0;
            int nColIndex = 0;
            // In Vertical2 each item is one row, so progress counts items.
            _rowCount = _currTask.ListTaskInfo.Count;
            _rowIndex = 0;
            if (_currTask.ListTaskInfo.Count <= 0)
            {
                return;
            }
            string strkey = _currTask.ListTaskInfo[0].Key;
            List<AuxDataTypeWithFlag> listAuxData = new List<AuxDataTypeWithFlag>();
            if (_dicNdc.ContainsKey(strkey))
            {
                listAuxData = _dicNdc[strkey].TestInfo.ListAuxData;
            }
            // The longest cycle list across all of _dicCycles sets the number of column groups.
            int maxCount = 0;
            foreach (var v in _dicCycles)
            {
                if (v.Value.ListCycle.Count > maxCount)
                {
                    maxCount = v.Value.ListCycle.Count;
                }
            }
            int dataCount = 0;
            // The number of column groups is the number of cycles in range, measured on the
            // longest channel.
            for (int i = 0; i < maxCount; i++)
            {
                int cycleID = i + 1;
                if (_config.CycleRange.IsValidCycle((uint)cycleID))
                {
                    dataCount++;
                }
            }
            //条件行
            WriteTitleRow(sw, ref nRowIndex, _config.ListCycleDataType, listAuxData, dataCount, Common.Nda.Curve.DataType.DATA_FROM_CYCLE);
            bool hasAux = HasAuxAxis(_config.ListCycleDataType);
            for (int chlIndex = 0; chlIndex < _currTask.ListTaskInfo.Count; chlIndex++)
            {
                strkey = _currTask.ListTaskInfo[chlIndex].Key;
                if (_dicNdc.ContainsKey(strkey) && _dicCycles.ContainsKey(strkey))
                {
                    _btsExcel.AddRowHead(sw, nRowIndex, 0);
                    //不同通道数据
                    CT_Cell cell;
                    if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[chlIndex].FilePath))
                    {
                        cell = _btsExcel.GetCellValue(Path.GetFileNameWithoutExtension(_currTask.ListTaskInfo[chlIndex].FilePath));
                    }
                    else if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[chlIndex].CustomName))
                    {
                        cell = _btsExcel.GetCellValue(_currTask.ListTaskInfo[chlIndex].CustomName);
                    }
                    else
                    {
                        cell = _btsExcel.GetCellValue(string.Format("CH{0}-{1}", _currTask.ListTaskInfo[chlIndex].Chl.UnitID, _currTask.ListTaskInfo[chlIndex].Chl.ChlID));
                    }
                    _btsExcel.AddCell(sw, nRowIndex, 0, cell.v, cell.t, cell.s);
                    nColIndex = 1;

                    // Indexing by position over the longest list keeps cycle i in the same column
                    // group on every item's row.
                    for (int i = 0; i < maxCount; i++)
                    {
                        int cycleID = i + 1;
                        if (_config.CycleRange.IsValidCycle((uint)cycleID))
                        {
                            // Stops when this item has no more cycles, or when a whole group would
                            // pass the 16384-column limit.
                            if (i >= _dicCycles[strkey].ListCycle.Count || nColIndex + _config.ListCycleDataType.Count>=16384)
                            {
                                break;
                            }
                            var cycle = _dicCycles[strkey].ListCycle[i];
                            WriteSheetCycleData(sw, nRowIndex, ref nColIndex, cycle, strkey, listAuxData, hasAux, _currTask.ListTaskInfo[chlIndex].Chl);
                        }
                    }
                    _btsExcel.AddRowTail(sw);
                    nRowIndex++;
                    _rowIndex++;
                    UpdataProgress();
                }
            }
        }
        /// <summary>
        /// 取循环层数据
        /// </summary>
        /// <param name="dicNdcFile"></param>
        /// <returns></returns>
        private Dictionary<string, ExportDataItem> GetAllCycles(Dictionary<string, FileInfo> dicNdcFile)
        {
            // Computes cycle and step statistics once per opened source. The sheet writers and
            // SetAttBaseCycle read these lists instead of scanning records.
            Dictionary<string, ExportDataItem> dic = new Dictionary<string, ExportDataItem>();
            using (new FuncTime($"加载循环层数据", 10, false))
            {
                foreach (KeyValuePair<string, FileInfo> v in dicNdcFile )
                {
                    ExportDataItem data = new ExportDataItem();
                    NdcFile.CycleStatisticsCnd cnd = new NdcFile.CycleStatisticsCnd();
                    cnd.StatisticsTotalCap = true;
                    // The cycle mode and the charge, discharge and rest settings from the config
                    // are handed to CycleStatisticsEx unchanged.
                    cnd.CycleMode.CycleMode = _config.CycleModee;
                    cnd.CCStep = _config.Chg;
                    cnd.DCStep = _config.DChg;
                    cnd.RestStep = _config.Rest;
                    //非循环层需要的高级选型加进来
                    if (_config.ListCycleDataType.Contains(AxisType.TYPE_STEP_ENDTEMP_ID) ||
                        _config.ListCycleDataType.Contains(AxisType.ID_NDC_SHORT_9) ||
                        _config.ListCycleDataType.Contains(AxisType.TYPE_TEMPERATURE_ID) ||
                        _config.ListStepDataType.Contains(AxisType.TYPE_STEP_ENDTEMP_ID) ||
                        _config.ListStepDataType.Contains(AxisType.ID_NDC_SHORT_9) ||
                        _config.ListStepDataType.Contains(AxisType.TYPE_TEMPERATURE_ID)
                        )
                    {
                        // End temperature is requested only when a temperature column is selected
                        // on the cycle or step sheet.
                        cnd.EndTemp = true;
                    }
                    data.ListCycle = v.Value.BtsFile.CycleStatisticsEx(cnd);
                    data.TestInfo = v.Value.TestInfo;
                    // Stored under the same key as _dicNdc, so the writers can look an item up in
                    // both dictionaries.
                    dic[v.Key] = data;
                }
            }
            return dic;
        }

        /// <summary>
        /// Writes one title row (Vertical, Vertical2) or two rows, names then titles (other
        /// styles). nRowIndex is advanced past them, so callers start data on the next row.
        /// </summary>
        private void WriteTitleRow(StreamWriter sw, ref int nRowIndex, List<AxisType> listDataType, List<AuxDataTypeWithFlag> listAuxData, int nColTeamCount, Common.Nda.Curve.DataType dt)
        {
            if (_config.ExportStylee == GFReportConfig.ExportStyle.Vertical)
            {
                //首行均为列
                int nColIndex = 1;
                _btsExcel.AddRowHead(sw, nRowIndex, 0);
                foreach (AxisType t in listDataType)
                {
                    string strTitle;
                    CT_Cell cell;
                    if (IsAuxData(t))
                    {
                        Common.Unit.type type = Curve.UnitType(t, Step.RateType.CAP_PER);
                        foreach (AuxDataTypeWithFlag auxData in listAuxData)
                        {
                            Common.Unit.type u = AuxDataType.UnitType(auxData.AuxDataTypee);
                            //需要找到对应项
                            if (type == u)
                            {
                                strTitle = GetTitle(dt, t, auxData);
                                cell = _btsExcel.GetCellValue(strTitle);
                                _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, cell.s);
                            }
                        }
                    }
                    else
                    {
                        // Non-aux titles use the first channel's test info, for example for rate
                        // units.
                        strTitle = GetTitile(dt, t, _dicCycles.First().Value.TestInfo);
                        cell = _btsExcel.GetCellValue(strTitle);
                        _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, cell.s);
                    }
                }
                _btsExcel.AddRowTail(sw);
                nRowIndex++;
            }
            else if (_config.ExportStylee == GFReportConfig.ExportStyle.Vertical2)
            {
                //先写一个列类型
                int nColIndex = 1;
                // Record sheets have no leading name column in Vertical2, so titles start at
                // column 0.
                if (dt == Common.Nda.Curve.DataType.DATA_FROM_CHANNEL)
                {
                    nColIndex = 0;
                }

                _btsExcel.AddRowHead(sw, nRowIndex, 0);
                // Titles are repeated once per column group, meaning once per cycle or step.
                for (int i = 0; i < nColTeamCount; i++)
                {
                    // Inside each group, aux titles follow the same unit-type match as the data,
                    // one per matching aux channel.
                    foreach (AxisType t in listDataType)
                    {
                        if (nColIndex >= 16384)
                        {
                            break;
                        }
                        string strTitle;
                        CT_Cell cell;
                        if (IsAuxData(t))
                        {
                            Common.Unit.type type = Curve.UnitType(t, Step.RateType.CAP_PER);
                            foreach (AuxDataTypeWithFlag auxData in listAuxData)
                            {
                                Common.Unit.type u = AuxDataType.UnitType(auxData.AuxDataTypee);
                                //需要找到对应项
                                if (type == u)
                                {
                                    if (nColIndex >= 16384)
                                    {
                                        break;
                                    }
                                    strTitle = GetTitle(dt, t, auxData);
                                    cell = _btsExcel.GetCellValue(strTitle);
                                    _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, cell.s);
                                }
                            }
                        }
                        else
                        {
                            strTitle = GetTitile(dt, t, _dicCycles.First().Value.TestInfo);
                            cell = _btsExcel.GetCellValue(strTitle);
                            _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, cell.s);
                        }
                    }
                }
                _btsExcel.AddRowTail(sw);
                nRowIndex++;
            }
            else
            {
                //首行通道名
                int nColIndex = 0;
                _btsExcel.AddRowHead(sw, nRowIndex, 0);
                // The channel name is placed above the first column of each item's group, and the
                // next name is moved by that group's width.
                for (int i = 0; i < _currTask.ListTaskInfo.Count; i++)
                {
                    CT_Cell cell;
                    if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[i].FilePath))
                    {
                        cell = _btsExcel.GetCellValue(Path.GetFileNameWithoutExtension(_currTask.ListTaskInfo[i].FilePath));
                    }
                    else if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[i].CustomName))
                    {
                        cell = _btsExcel.GetCellValue(_currTask.ListTaskInfo[i].CustomName);
                    }
                    else
                    {
                        cell = _btsExcel.GetCellValue(string.Format("CH{0}-{1}", _currTask.ListTaskInfo[i].Chl.UnitID, _currTask.ListTaskInfo[i].Chl.ChlID));
                    }
                    
                    _btsExcel.AddCell(sw, nRowIndex, nColIndex, cell.v, cell.t, cell.s);
                    // Each name moves by the width computed from the first item's aux list.
                    nColIndex += GetAuxDataCount(listDataType, listAuxData);
                }
                _btsExcel.AddRowTail(sw);
                nRowIndex++;

                //第二行数据列
                nColIndex = 0;
                // Second row: titles for each item's group, in the same order as that item's data
                // columns.
                _btsExcel.AddRowHead(sw, nRowIndex, 0);
                foreach (ExportItem export in _currTask.ListTaskInfo)
                {
                    // Only items with cycle data add titles to this row.
                    if (_dicCycles.ContainsKey(export.Key))
                    {
                        foreach (AxisType t in listDataType)
                        {
                            string strTitle;
                            CT_Cell cell;
                            if (IsAuxData(t))
                            {
                                Common.Unit.type type = Curve.UnitType(t, Step.RateType.CAP_PER);
                                foreach (AuxDataTypeWithFlag auxData in listAuxData)
                                {
                                    Common.Unit.type u = AuxDataType.UnitType(auxData.AuxDataTypee);
                                    //需要找到对应项
                                    if (type == u)
                                    {
                                        strTitle = GetTitle(dt, t, auxData);
                                        cell = _btsExcel.GetCellValue(strTitle);
                                        _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, cell.s);
                                    }
                                }
                            }
                            else
                            {
                                strTitle = GetTitile(dt, t, _dicCycles[export.Key].TestInfo);
                                cell = _btsExcel.GetCellValue(strTitle);
                                _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, cell.s);
                            }
                        }
                    }
                }
                _btsExcel.AddRowTail(sw);
                nRowIndex++;
            }
        }
        /// <summary>
        /// Returns how many columns one item takes for this axis list. Writers add it to skip an
        /// item with no data, so the columns of later items stay aligned.
        /// </summary>
        private int GetAuxDataCount(List<AxisType> listDataType, List<AuxDataTypeWithFlag> listAuxData)
        {
            int nColIndex = 0;
            foreach (AxisType t in listDataType)
            {
                if (!IsAuxData(t))
                {
                    // A plain axis always takes exactly one column.
                    nColIndex++;
                    continue;
                }
                Common.Unit.type type = Curve.UnitType(t, Step.RateType.CAP_PER);
                foreach (AuxDataTypeWithFlag auxData in listAuxData)
                {
                    Common.Unit.type u = AuxDataType.UnitType(auxData.AuxDataTypee);
                    //需要找到对应项
                    if (type == u)
                    {
                        // An aux axis takes one column per aux channel with the same unit type.
                        // Example: two plain axes plus one temperature axis with three temperature
                        // channels give 5.
                        nColIndex++;
                    }
                }
            }
            return nColIndex;
        }

        /// <summary>
        /// Builds an aux column title: a custom or built-in axis text, prefixed with the aux
        /// channel text, plus a unit suffix when units are shown.
        /// </summary>
        protected string GetTitle(Common.Nda.Curve.DataType dt, AxisType t, AuxDataTypeWithFlag item)
        {
            Common.Unit.type type = AuxDataType.UnitType(item.AuxDataTypee);
            string title = string.Empty;
            if(dt == Common.Nda.Curve.DataType.DATA_FROM_CYCLE)
            {
                // Custom titles are looked up per sheet type, so the same axis can carry a
                // different name on each sheet.
                if(_config.DicCycleCustom.ContainsKey(t))
                {
                    title = _config.DicCycleCustom[t];
                }
                else
                {
                    title = Curve.Text(t);
                }
            }
            else if (dt == Common.Nda.Curve.DataType.DATA_FROM_STEP)
            {
                if (_config.DicStepCustom.ContainsKey(t))
                {
                    title = _config.DicStepCustom[t];
                }
                else
                {
                    title = Curve.Text(t);
                }
            }
            else if (dt == Common.Nda.Curve.DataType.DATA_FROM_CHANNEL)
            {
                if (_config.DicDetailCustom.ContainsKey(t))
                {
                    title = _config.DicDetailCustom[t];
                }
                else
                {
                    title = Curve.Text(t);
                }
            }
            else
            {
                // Other sheet types, such as the part types passed by SetColWidth, get the
                // built-in text.
                title = Curve.Text(t);
            }
                // Aux titles are prefixed with the aux channel text so columns for different aux
                // channels can be told apart.
                title = AuxDataType.Text(item) + " " + title;
            // The unit comes from the aux type, not the axis. Unitless aux types get no suffix.
            if (type != Common.Unit.type.TYPE_NOUNIT && _config.IsUnit)
            {
                title += "(" + _sysConfig.SysUnit.GetUnitStr(type) + ")";
            }
            return title;
        }

        /// <summary>
        /// Builds a non-aux title: a non-blank custom name for this sheet type, otherwise the axis
        /// text, then a unit suffix when IsUnit is set.
        /// </summary>
        private string GetTitile(Common.Nda.Curve.DataType dt, AxisType t, ExportDataTestInfo testInfo)
        {
            // The channel's rate type decides the unit of rate axes.
            Step.RateType rateType = testInfo.GetRateType();
            string title = string.Empty;
            if (dt == Common.Nda.Curve.DataType.DATA_FROM_CYCLE)
            {
                if (_config.DicCycleCustom.ContainsKey(t))
                {
                    title = _config.DicCycleCustom[t];
                }
            }
            else if (dt == Common.Nda.Curve.DataType.DATA_FROM_STEP)
            {
                if (_config.DicStepCustom.ContainsKey(t))
                {
                    title = _config.DicStepCustom[t];
                }
            }
            else if (dt == Common.Nda.Curve.DataType.DATA_FROM_CHANNEL)
            {
                if (_config.DicDetailCustom.ContainsKey(t))
                {
                    title = _config.DicDetailCustom[t];
                }
            }
            if (string.IsNullOrWhiteSpace(title))
            {
                title = Curve.Text(t);
            }
            if (_config.IsUnit)
            {
                // These three are percentages and always get "(%)", whatever the unit settings.
                if (t == AxisType.AUX_TYPE50_ID || t == AxisType.TYPE_CYCLE_CHG_DCHG_ENG_EFF_ID || t == AxisType.TYPE_INTERVALED_CAPCITY_ID)
                {
                    title += "(%)";
                }
                else
                {
                    Common.Unit.type type = Curve.UnitType(t, rateType);
                    UnitIndex u = _sysConfig.SysUnit.GetUnitIndex(type);
                    if (type == Common.Unit.type.TYPE_RATE_C)
                    {
                        // Rate columns take their unit from the rate type (capacity or energy),
                        // not from the plain unit table.
                        u = Step.GetRateUnit(_sysConfig.SysUnit, rateType, true);
                        if (u != UnitIndex.NO_UNIT_ID)
                        {
                            title += "(" + Unit.GetUnit(u) + ")";
                        }
                    }
                    else if (type == Common.Unit.type.TYPE_RATE_EN)
                    {
                        u = Step.GetRateUnit(_sysConfig.SysUnit, rateType, false);
                        if (u != UnitIndex.NO_UNIT_ID)
                        {
                            title += "(" + Unit.GetUnit(u) + ")";
                        }
                    }
                    else if (u != UnitIndex.NO_UNIT_ID)
                    {
                        title += "(" + Unit.GetUnit(u) + ")";
                    }
                }
            }
            return title;
        }

        private uint GetStyle(UnitIndex u, float fCurrRange)
        {
            // The decimal count depends on the unit and, for current-scaled units, on the
            // channel's current range.
            int nStyle = _sysConfig.SysUnit.GetRadio(u, fCurrRange);
            return _btsExcel.GetStyle(nStyle);
        }
        /// <summary>
        /// 导出循环层
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="nRowIndex"></param>
        /// <param name="nColIndex"></param>
        /// <param name="cycle"></param>
        /// <param name="chl"></param>
        private void WriteSheetCycleData(StreamWriter sw, int nRowIndex, ref int nColIndex, CycleParam cycle, string strChlKey, List<AuxDataTypeWithFlag> listAuxData, bool bAux, Channel chl)
        {
            // The whole cycle list is needed because the retention column compares this cycle with
            // the base cycle.
            List<CycleParam> listCycle = _dicCycles[strChlKey].ListCycle;
            ExportDataTestInfo testInfo = _dicCycles[strChlKey].TestInfo; 
            Common.Nda.IBTSFile ndc = _dicNdc[strChlKey].BtsFile;
            // Creating the chart-data entry here makes sure every channel has one, even when no
            // line chart is requested.
            ChlLineData chlLineData = _allChlLineData.AddChl(strChlKey);

            // Stays empty without aux columns. Otherwise its keys are aux IDs or composite keys,
            // as looked up below.
            Dictionary<long, AuxStepParam> dicAux = new Dictionary<long, AuxStepParam>();
            if (bAux)
            {
                // Aux values are aggregated over this cycle's sequence range, and only when an aux
                // column is present, since the scan is costly.
                dicAux = BTSDALib.Export.ReportBase.GetAuxData(ndc, _dicCycles[strChlKey].TestInfo.ListCustomItem, _dicCycles[strChlKey].TestInfo.ListCustomDItem, cycle.StartSeqID, cycle.EndSeqID);
            }
            #region 写数据
            CT_Cell cell;
            foreach (AxisType t in _config.ListCycleDataType)
            {
                // Unit, style and decimal count are found per column from the axis, the channel's
                // rate type and its current range.
                Common.Unit.type type = Curve.UnitType(t, testInfo.GetRateType());
                UnitIndex u = _sysConfig.SysUnit.GetUnitIndex(type);
                // The style sets the shown decimals, and the value is also rounded with strRadio,
                // so both come from the same count.
                uint nStyle = GetStyle(u, _dicNdc[strChlKey].TestInfo.CurrRange);
                // The decimal count as text, passed to SetPointCount for rounding.
                string strRadio = _sysConfig.SysUnit.GetRadioStr(u, _dicNdc[strChlKey].TestInfo.CurrRange);

                if (IsAuxData(t))
                {
                    foreach (AuxDataTypeWithFlag auxData in listAuxData)
                    {
                        Common.Unit.type u2 = AuxDataType.UnitType(auxData.AuxDataTypee);

                        //需要找到对应项
                        if (type == u2)
                        {
                            AuxStepParam auxStepData = null;
                            // Custom-type aux values are nested by data type under the aux ID.
                            // Type codes above 1000 use a composite key. Others are keyed by aux
                            // ID alone.
                            if(auxData.AuxDataTypee == AuxDataType.type.LOOPOV || auxData.AuxDataTypee == AuxDataType.type.OPT|| auxData.AuxDataTypee == AuxDataType.type.READNDA)
                            {
                                // Custom aux values are found in two levels, aux ID and then data
                                // type. A missing level leaves the value at 0.
                                if(dicAux.ContainsKey(auxData.AuxID))
                                {
                                    if(dicAux[auxData.AuxID].DicCustomValue.ContainsKey(auxData.NdcDataType))
                                    {
                                        auxStepData = dicAux[auxData.AuxID].DicCustomValue[auxData.NdcDataType];
                                    }
                                }
                            }
                            else
                            {
                                if ((int)auxData.AuxDataTypee >1000)
                                {
                                    long lKey = AuxKey.GetKey(auxData.AuxID, auxData.AuxType, auxData.TypeID, Common.Ndc.NdcDefine.NDC_DATA_TYPE.NDC_DATA_TYPE_UNSIGNED);
                                    if (dicAux.ContainsKey(lKey))
                                    {
                                        auxStepData = dicAux[lKey];
                                    }
                                }
                                else if (dicAux.ContainsKey(auxData.AuxID))
                                {
                                    auxStepData = dicAux[auxData.AuxID];
                                }
                            }

                            // 0 is written when no aggregate exists for this aux channel or the
                            // axis is not one of the listed aux values.
                            double dValue = 0;
                            if (auxStepData != null)
                            {
                                if (t == AxisType.AUX_TYPE35_ID)
                                {
                                    dValue = auxStepData.MaxVolt;
                                }
                                else if (t == AxisType.AUX_TYPE36_ID)
                                {
                                    dValue = auxStepData.MinVolt;
                                }
                                else if (t == AxisType.AUX_TYPE33_ID)
                                {
                                    dValue = auxStepData.StartVolt;
                                }
                                else if (t == AxisType.AUX_TYPE34_ID)
                                {
                                    dValue = auxStepData.EndVolt;
                                }
                                else if (t == AxisType.AUX_TYPE31_ID)
                                {
                                    dValue = auxStepData.MaxTemp;
                                }
                                else if (t == AxisType.AUX_TYPE32_ID)
                                {
                                    dValue = auxStepData.MinTemp;
                                }
                                else if (t == AxisType.AUX_TYPE29_ID)
                                {
                                    dValue = auxStepData.StartTemp;
                                }
                                else if (t == AxisType.AUX_TYPE30_ID)
                                {
                                    dValue = auxStepData.EndTemp;
                                }
                                else if (t == AxisType.AUX_TYPE43_ID)
                                {
                                    dValue = auxStepData.ChgMaxTemp;
                                }
                                else if (t == AxisType.AUX_TYPE44_ID)
                                {
                                    dValue = auxStepData.ChgMinTemp;
                                }
                                else if (t == AxisType.AUX_TYPE45_ID)
                                {
                                    dValue = auxStepData.DChgMaxTemp;
                                }
                                else if (t == AxisType.AUX_TYPE46_ID)
                                {
                                    dValue = auxStepData.DChgMinTemp;
                                }
                                else if (t == AxisType.AUX_TYPE52_ID)
                                {
                                    dValue = auxStepData.EndIR;
                                }
                            }

                            //防止出现无效值
                            if (dValue == double.MaxValue || dValue == double.MinValue)
                            {
                                dValue = 0;
                            }
                            //转换单位后字符串
                            dValue = _sysConfig.SysUnit.ToDisplayValue(dValue, type);
                            dValue = _btsExcel.SetPointCount(dValue, strRadio);
                            cell = _btsExcel.GetCellValue(dValue);
                            // Unitless columns use the cell's own style instead of a number
                            // format.
                            if (u <= UnitIndex.NO_UNIT_ID)
                            {
                                nStyle = cell.s;
                            }

                            _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, nStyle);
                        }
                    }
                    // Aux axes are fully handled above, so the plain-axis chain below is skipped
                    // for them.
                    continue;
                }

                // The cycle number is written with style 0, as a whole number.
                if (t == AxisType.AUX_TYPE49_ID)
                {
                    nStyle = _btsExcel.GetStyle(0);
                    cell = _btsExcel.GetCellValue(Convert.ToDouble(cycle.CycleID));
                }
                else if (t == AxisType.AUX_TYPE5_ID)
                {
                    // Capacity, energy and voltage columns go through MakeCell, which converts
                    // from the base unit to the column unit and rounds.
                    cell = MakeCell(cycle.CCap, u, strRadio);
                }
                else if (t == AxisType.AUX_TYPE6_ID)
                {
                    cell = MakeCell(cycle.DCap, u, strRadio);
                }
                else if (t == AxisType.AUX_TYPE8_ID)
                {
                    cell = MakeCell(cycle.CEng, u, strRadio);
                }
                else if (t == AxisType.AUX_TYPE9_ID)
                {
                    cell = MakeCell(cycle.DEng, u, strRadio);
                }
                else if (t == AxisType.TYPE_CCVOL_ID)
                {
                    cell = MakeCell(cycle.ChgStartVolt, u, strRadio);
                }
                else if (t == AxisType.TYPE_DCVOL_ID)
                {
                    cell = MakeCell(cycle.DChgStartVolt, u, strRadio);
                }
                else if (t == AxisType.Type_CCVOLE_ID)
                {
                    cell = MakeCell(cycle.ChgEndVolt, u, strRadio);
                }
                else if (t == AxisType.Type_DCVOLE_ID)
                {
                    cell = MakeCell(cycle.DChgEndVolt, u, strRadio);
                }
                else if (t == AxisType.TYPE_CHGTIME_ID)
                {
                    // Times go through GetTimeCell, which writes clock formats as text and other
                    // units as numbers.
                    cell = GetTimeCell(cycle.ChgTime, u, strRadio);
                }
                else if (t == AxisType.TYPE_DCHGTIME_ID)
                {
                    cell = GetTimeCell(cycle.DChgTime, u, strRadio);
                }
                else if (t == AxisType.TYPE_AVGDVOL_ID)
                {
                    cell = MakeCell(cycle.ChgAvgVolt, u, strRadio);
                }
                else if (t == AxisType.AUX_TYPE14_ID)
                {
                    cell = MakeCell(cycle.DisAvgVolt, u, strRadio);
                }
                else if (t == AxisType.TYPE_CHG_END_CURR_ID)
                {
                    cell = MakeCell(cycle.ChgEndCurr, u, strRadio);
                }
                else if (t == AxisType.TYPE_DCHG_END_CURR_ID)
                {
                    cell = MakeCell(cycle.DChgEndCurr, u, strRadio);
                }
                else if (t == AxisType.TYPE_TOTALTIME_ID)
                {
                    cell = GetTimeCell(cycle.TotalTime, u, strRadio);
                }
                else if (t == AxisType.TYPE_ENDTEMP_ID)
                {
                    cell = MakeCell(cycle.EndTemp, u, strRadio);
                }
                else if (t == AxisType.TYPE_CHG_DCHG_EFF_ID)
                {
                    nStyle = _btsExcel.GetStyle(2);
                    // Rounded to 2 decimals. IsChgDchgEff is passed to GetChgDchgEff unchanged.
                    cell = _btsExcel.GetCellValue(_btsExcel.SetPointCount(cycle.GetChgDchgEff(_config.IsChgDchgEff), "2"));
                }
                else if (t == AxisType.AUX_TYPE37_ID)
                {
                    // Rates take capacity in mAh and energy in mWh, because GetRate divides by the
                    // battery mass in those units.
                    cell = GetRate(testInfo, SystemUnit.ToDisplayValue(cycle.CCap, UnitIndex.MAh_ID), true, _dicNdc[strChlKey].TestInfo.CurrRange, ref nStyle);
                }
                else if (t == AxisType.AUX_TYPE38_ID)
                {
                    cell = GetRate(testInfo, SystemUnit.ToDisplayValue(cycle.DCap, UnitIndex.MAh_ID), true, _dicNdc[strChlKey].TestInfo.CurrRange, ref nStyle);
                }
                else if (t == AxisType.AUX_TYPE56_ID)
                {
                    cell = GetRate(testInfo, SystemUnit.ToDisplayValue(cycle.CEng, UnitIndex.MWh_ID), false, _dicNdc[strChlKey].TestInfo.CurrRange, ref nStyle);
                }
                else if (t == AxisType.AUX_TYPE57_ID)
                {
                    cell = GetRate(testInfo, SystemUnit.ToDisplayValue(cycle.DEng, UnitIndex.MWh_ID), false, _dicNdc[strChlKey].TestInfo.CurrRange, ref nStyle);
                }
                else if (t == AxisType.AUX_TYPE28_ID)
                {
                    // Barcode and SN are the same on every cycle row of an item.
                    cell = _btsExcel.GetCellValue(testInfo.Barcode);
                }
                else if (t == AxisType.AUX_TYPE65_ID)
                {
                    cell = _btsExcel.GetCellValue(testInfo.SN);
                }
                else if (t == AxisType.AUX_TYPE50_ID)
                {
                    nStyle = _btsExcel.GetStyle(2);
                    string strRadio2 = "2";
                    // Retention is computed against the per-channel base chosen in
                    // SetAttBaseCycle, so every key in _dicCycles must be present in
                    // _dicAttBaseCycle.
                    double dResult = cycle.GetDChgFadingRate(listCycle, _dicAttBaseCycle[strChlKey]);
                    cell = _btsExcel.GetCellValue(_btsExcel.SetPointCount(dResult, strRadio2));
                }
                else if (t == AxisType.TYPE_ID_STIME)
                {
                    // Times are written as text in a fixed format, not as Excel dates.
                    cell = _btsExcel.GetCellValue(cycle.StartATime.ToString("yyyy-MM-dd HH:mm:ss"));
                }
                else if (t == AxisType.TYPE_ID_ETIME)
                {
                    cell = _btsExcel.GetCellValue(cycle.EndATime.ToString("yyyy-MM-dd HH:mm:ss"));
                }
                else if (t == AxisType.AUX_TYPE54_ID)
                {
                    // Example: DCap 980 and CCap 1000 give -20 before unit conversion.
                    cell = MakeCell(cycle.DCap - cycle.CCap, u, strRadio);
                }
                else if (t == AxisType.AUX_TYPE55_ID)
                {
                    cell = MakeCell(cycle.DEng - cycle.CEng, u, strRadio);
                }
                else if (t == AxisType.AUX_TYPE51_ID)
                {
                    cell = MakeCell(cycle.GetMidVolt(ndc), u, strRadio);
                }
                else if (t == AxisType.TYPE_CYCLE_CHG_DCHG_ENG_EFF_ID)
                {
                    nStyle = _btsExcel.GetStyle(2);
                    strRadio = "2";
                    // Energy efficiency uses the fixed two-decimal style and rounding instead of
                    // the column's unit settings.
                    cell = MakeCell(cycle.GetEngEff(_config.IsChgDchgEff), u,strRadio);
                }
                else if (t == AxisType.AUX_TYPE40_ID)//平台
                {
                    // Plateau time and capacity use the configured plateau step, voltage and
                    // voltage range.
                    cell = GetTimeCell(cycle.GetPlatPlatTime(ndc, _config.PlatStepID, _config.PlatVolt, _config.PlatRange), u, strRadio);
                }
                else if (t == AxisType.AUX_TYPE23_ID)
                {
                    cell = MakeCell(cycle.GetPlatCap(ndc, _config.PlatStepID, _config.PlatVolt, _config.PlatRange), u, strRadio);
                }
                else if (t == AxisType.AUX_TYPE60_ID)
                {
                    cell = MakeCell(cycle.GetMidVoltChg(ndc), u, strRadio);
                }
                else if (t == AxisType.AUX_TYPE51_ID)
                {
                    cell = MakeCell(cycle.GetMidVoltDChg(ndc), u, strRadio);
                }
                else if (t == AxisType.TYPE_DCIR_ID)
                {
                    // Cycle DCIR uses the configured step pair. "-" is written when either step is
                    // missing from this cycle.
                    Curve.StepParam tmpStep1 = null;
                    Curve.StepParam tmpStep2 = null;
                    foreach (var v in cycle.ListStep)
                    {
                        if (v.StepID == _config.CycleDcirStep1)
                        {
                            // If a step ID appears more than once in the cycle, the last
                            // occurrence is used.
                            tmpStep1 = v;
                        }
                        if (v.StepID == _config.CycleDcirStep2)
                        {
                            tmpStep2 = v;
                        }
                    }
                    if (tmpStep1 != null && tmpStep2 != null)
                    {
                        // Uses the two steps found in this cycle, the Dcr1Cycle and Dcr2Cycle
                        // settings and the item's step definition.
                        DcirParam param = DcirCalculation.MackSingleDcir(ndc, tmpStep1, tmpStep2, _config.Dcr1Cycle, _config.Dcr2Cycle, testInfo.Step);
                        cell = MakeCell(param.DCIR, u, strRadio);
                    }
                    else
                    {
                        cell = _btsExcel.GetCellValue("-");
                    }
                }
                else if (t == AxisType.TYPE_REST_END_VOLT_DCHG_ID)
                {
                    // Written only when the cycle has that rest value. Otherwise a dash keeps the
                    // column filled.
                    if (cycle.HaveRestEndVoltDchg)
                    {
                        cell = MakeCell(cycle.RestEndVoltDchg, u, strRadio);
                    }
                    else
                    {
                        cell = _btsExcel.GetCellValue("-");
                    }
                }
                else if (t == AxisType.AUX_TYPE58_ID)
                {
                    strRadio = "2";
                    // The CC share is always written as a two-decimal percentage.
                    nStyle = _btsExcel.Style2;
                    double dResult = 0;
                    //不支持循环层恒流，如果需要支持，对每个循环层的CCCap进行汇总
                    if (chl != null)
                    {
                        // The CC share is the constant-current capacity as a percentage of cycle
                        // charge capacity. Example: 800 of 1000 gives 80.00. Zero charge capacity
                        // gives 0.
                        double dCCCap = cycle.GetCCCap(testInfo.Step, ndc, chl.VoltRange);
                        double dCCCap2 = cycle.CCap;
                        if (!BTS.IsZero(dCCCap2))
                        {
                            dResult = dCCCap * 100.0 / dCCCap2;
                        }
                        //设置小数点
                        dResult = _btsExcel.SetPointCount(dResult, strRadio);
                    }
                    cell = MakeCell(dResult, u, strRadio);
                }
                else if (t == AxisType.AUX_TYPE59_ID)
                {
                    double dCCCap = 0;
                    if (chl != null)
                    {
                        dCCCap = cycle.GetCCCap(testInfo.Step, ndc, chl.VoltRange);
                    }
                    cell = MakeCell(dCCCap, u, strRadio);
                }
                else
                {
                    // Unknown types still use up a column so later columns stay aligned with the
                    // titles.
                    LogFile.LogErr(string.Format($"暂不支持的类型:{t}"));
                    nColIndex++;
                    continue;
                }
                //曲线需要DataReplace，循环层需要DataSurface
                if (_config.ExportCurve && _config.GraphTypee == GFReportConfig.GraphType.LineChart)
                {
                    // Records which rows of which column hold this axis, so the line-chart sheet
                    // can point a chart series at them.
                    LineData lineData = chlLineData.AddCycleAxis(t);
                    LineRect rect = null;
                    // A block is looked up by column, and later rows in the same column extend its
                    // EndRow.
                    if (lineData.ListRect.Count > 0 && lineData.DicRect.ContainsKey(nColIndex))
                    {
                        rect = lineData.DicRect[nColIndex];
                    }
                    if (rect == null)
                    {
                        rect = new LineRect();
                        rect.Col = nColIndex;
                        rect.StartRow = nRowIndex;
                        lineData.ListRect.Add(rect);
                        lineData.DicRect[nColIndex] = rect;
                    }
                    rect.EndRow = nRowIndex;
                }
                _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, nStyle);
            }
            #endregion
        }

        private CT_Cell GetTimeCell(double dValue, UnitIndex u, string strRadio )
        {
            CT_Cell cell;
            // Clock formats are written as text. Other time units are written as numbers.
            if (u == UnitIndex.HH_MM_SS_ID || u == UnitIndex.HH_MM_SS_SS_ID)
            {
                bool bUs = u == UnitIndex.HH_MM_SS_SS_ID ? true : false;
                cell = _btsExcel.GetCellValue(SystemUnit.SetTimeDispaly(dValue, bUs, true));
            }
            else
            {
                cell = MakeCell(dValue, u, strRadio);
            }
            return cell;
        }
        /// <summary>
        /// 导出工步层
        /// </summary>
        /// <param name="sw"></param>
        private void ExportStepData(StreamWriter sw)
        {
            // Same dispatch as the cycle sheet, except that Horizontal is tested explicitly and
            // the fallback is Vertical2.
            if (_config.ExportStylee == GFReportConfig.ExportStyle.Vertical)
            {
                ExportStepVertical(sw);
            }
            else if (_config.ExportStylee == GFReportConfig.ExportStyle.Horizontal)
            {
                ExportStepHorizontal(sw);
            }
            else
            {
                ExportStepVertical2(sw);
            }
        }
        /// <summary>
        /// 横向单侧循环
        /// </summary>
        /// <param name="sw"></param>
        private void ExportStepHorizontal(StreamWriter sw)
        {
            if (_currTask.ListTaskInfo.Count <= 0)
            {
                return;
            }
            string strkey = _currTask.ListTaskInfo[0].Key;
            List<AuxDataTypeWithFlag> listAuxData = new List<AuxDataTypeWithFlag>();
            if (_dicNdc.ContainsKey(strkey))
            {
                listAuxData = _dicNdc[strkey].TestInfo.ListAuxData;
            }
            int nRowIndex = 0;
            int nColIndex = 0;

            //先取出每循环层最大的工步数量
            Dictionary<uint, int> dicCycleMaxStepCount = new Dictionary<uint, int>();
            //所有循环层的最多的工步数量
            int nMaxCycleStepCount = 0;
            int cycleCount = 0;
            // Steps from every cycle in range are flattened per item. Row i then holds the i-th
            // step of each item.
            Dictionary<string, System.Collections.Generic.List<Curve.StepParam>> dicAllStep = new Dictionary<string, List<Curve.StepParam>>();
            // Covers every entry in _dicCycles, so the row count can come from channels outside
            // this task.
            foreach (KeyValuePair<string, ExportDataItem> v in _dicCycles)
            {
                if(!dicAllStep.ContainsKey(v.Key))
                {
                    dicAllStep[v.Key] = new List<Curve.StepParam>();
                }
                // Counts are taken after both the cycle and the step range filters.
                int nStepCount = 0;
                foreach (Curve.CycleParam cycle in v.Value.ListCycle)
                {
                    if (!_config.CycleRange.IsValidCycle(cycle.CycleID))
                    {
                        continue;
                    }
                    int nStepCountInCycle = 0;
                    foreach (Curve.StepParam step in cycle.ListStep)
                    {
                        if (!_config.StepRange.IsValidCycle(step.StepID))
                        {
                            continue;
                        }
                        nStepCountInCycle++;
                    }
                    nStepCount += nStepCountInCycle;
                    if (dicCycleMaxStepCount.ContainsKey(cycle.CycleID))
                    {
                        if (nStepCountInCycle > dicCycleMaxStepCount[cycle.CycleID])
                        {
                            dicCycleMaxStepCount[cycle.CycleID] = nStepCountInCycle;
                        }
                    }
                    else
                    {
                        dicCycleMaxStepCount[cycle.CycleID] = nStepCountInCycle;
                    }
                    // Only the steps inside the step range are added here, matching the counts
                    // above.
                    dicAllStep[v.Key].AddRange(cycle.ListStep.Where(s => _config.StepRange.IsValidCycle(s.StepID)));
                }
                //求出各个循环层最大的总共的工步数量
                if (nStepCount > nMaxCycleStepCount)
                {
                    nMaxCycleStepCount = nStepCount;
                }
                //求各个通道最大的循环层数
                if (v.Value.ListCycle.Count > cycleCount)
                {
                    cycleCount = v.Value.ListCycle.Count;
                }
            }
            //写标题行
            _rowCount = nMaxCycleStepCount;
            _rowIndex = 0;
            UpdataProgress();
            WriteTitleRow(sw, ref nRowIndex, _config.ListStepDataType, listAuxData, 0, Common.Nda.Curve.DataType.DATA_FROM_STEP);
            bool hasAux = HasAuxAxis(_config.ListStepDataType);
            //写数据
            for (int i = 0; i < nMaxCycleStepCount; i++)
            {
                // Example: items with 7 and 4 steps in range give 7 rows, and rows 4 to 6 leave
                // the second item's columns blank.
                nColIndex = 0;
                _btsExcel.AddRowHead(sw, nRowIndex, 0);
                for (int j = 0; j < _currTask.ListTaskInfo.Count; j++)
                {
                    strkey = _currTask.ListTaskInfo[j].Key;
                    // An item without a step at this position leaves its columns blank. An item
                    // without statistics adds no columns at all.
                    if (dicAllStep.ContainsKey(strkey) && dicAllStep[strkey].Count > i)
                    {
                        Curve.StepParam step = dicAllStep[strkey][i];

                        //前一个步骤参数供，供有些算法用到，例如前1步放电截至
                        Curve.StepParam lastStep = null;
                        // The previous step in the flattened list feeds calculations such as DCIR,
                        // which need the step before.
                        if(i > 0)
                        {
                            lastStep = dicAllStep[strkey][i - 1];
                        }
                        // Each item's own step definition is passed for the DCIR and CC-capacity
                        // columns.
                        WriteSheetStepData(sw, nRowIndex, ref nColIndex, step, lastStep, _dicCycles[strkey].TestInfo.Step, strkey, listAuxData, hasAux, _currTask.ListTaskInfo[j].Chl);
                    }
                    else if (_dicCycles.ContainsKey(strkey))
                    {
                        nColIndex += GetAuxDataCount(_config.ListStepDataType, _dicCycles[strkey].TestInfo.ListAuxData);
                    }
                }
                _btsExcel.AddRowTail(sw);
                nRowIndex++;
                _rowIndex = i + 1;
                UpdataProgress();
            }
        }

        private void ExportStepVertical(StreamWriter sw)
        {
            int nRowIndex = 0;
            int nColIndex = 0;
            if (_currTask.ListTaskInfo.Count <= 0)
            {
                return;
            }
            string strkey = _currTask.ListTaskInfo[0].Key;
            List<AuxDataTypeWithFlag> listAuxData = new List<AuxDataTypeWithFlag>();
            if (_dicNdc.ContainsKey(strkey))
            {
                listAuxData = _dicNdc[strkey].TestInfo.ListAuxData;
            }
            _rowCount = 0;
            _rowIndex = 0;
            foreach (ExportItem export in _currTask.ListTaskInfo)
            {
                if(_dicCycles.ContainsKey(export.Key))
                {
                    foreach(Curve.CycleParam cycle in _dicCycles[export.Key].ListCycle)
                    {
                        // The row total counts all steps, including those filtered out, and is
                        // used only for progress.
                        _rowCount += cycle.ListStep.Count;
                    }
                }
            }
            //先更新行数，这样进度条才能正确 
            UpdataProgress();
            WriteTitleRow(sw, ref nRowIndex, _config.ListStepDataType, listAuxData, 0, Common.Nda.Curve.DataType.DATA_FROM_STEP);
            bool hasAux = HasAuxAxis(_config.ListStepDataType);

            for (int index = 0; index < _currTask.ListTaskInfo.Count; index++)
            {
                strkey = _currTask.ListTaskInfo[index].Key;
                // Only statistics are checked here, not an open source.
                if (_dicCycles.ContainsKey(strkey))
                {
                    _btsExcel.AddRowHead(sw, nRowIndex, 0);
                    CT_Cell cell;
                    if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[index].FilePath))
                    {
                        cell = _btsExcel.GetCellValue(Path.GetFileNameWithoutExtension(_currTask.ListTaskInfo[index].FilePath));
                    }
                    else if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[index].CustomName))
                    {
                        cell = _btsExcel.GetCellValue(_currTask.ListTaskInfo[index].CustomName);
                    }
                    else
                    {
                        cell = _btsExcel.GetCellValue(string.Format("CH{0}-{1}", _currTask.ListTaskInfo[index].Chl.UnitID, _currTask.ListTaskInfo[index].Chl.ChlID));
                    }
                    _btsExcel.AddCell(sw, nRowIndex, 0, cell.v, cell.t, cell.s);
                    // An item with no cycles writes only its name row.
                    if (_dicCycles[strkey].ListCycle.Count <= 0)
                    {
                        _btsExcel.AddRowTail(sw);
                        nRowIndex++;
                        continue;
                    }

                    bool bFirst = true;

                    // Reset per item but carried across cycles, so the first step of a cycle sees
                    // the last written step of the previous cycle.
                    Curve.StepParam lastStep = null;
                    foreach (CycleParam cycle in _dicCycles[strkey].ListCycle)
                    {
                        if (!_config.CycleRange.IsValidCycle(cycle.CycleID))
                        {
                            continue;
                        }
                        foreach (Curve.StepParam step in cycle.ListStep)
                        {
                            if (!_config.StepRange.IsValidCycle(step.StepID))
                            {
                                continue;
                            }
                            // The first written step shares the row that holds the item name.
                            if (!bFirst)
                            {
                                _btsExcel.AddRowHead(sw, nRowIndex, 0);
                            }
                            nColIndex = 1;
                           
                            WriteSheetStepData(sw, nRowIndex, ref nColIndex, step, lastStep, _dicCycles[strkey].TestInfo.Step, strkey, listAuxData, hasAux, _currTask.ListTaskInfo[index].Chl);
                            _btsExcel.AddRowTail(sw);
                            nRowIndex++;

                            bFirst = false;
                            _rowIndex++;
                            UpdataProgress();

                            //记录上一个工步信息，某些算法会用到
                            lastStep = step;
                        }
                    }
                    if (bFirst)
                    {
                        _btsExcel.AddRowTail(sw);
                        nRowIndex++;
                    }
                }
            }
        }

        private void ExportStepVertical2(StreamWriter sw)
        {
            int nRowIndex = 0;
            int nColIndex = 0;
            if (_currTask.ListTaskInfo.Count <= 0)
            {
                return;
            }
            string strkey = _currTask.ListTaskInfo[0].Key;
            List<AuxDataTypeWithFlag> listAuxData = new List<AuxDataTypeWithFlag>();
            if (_dicNdc.ContainsKey(strkey))
            {
                listAuxData = _dicNdc[strkey].TestInfo.ListAuxData;
            }
            // Vertical2 writes one row per item, so progress counts items.
            _rowCount =_currTask.ListTaskInfo.Count;
            _rowIndex = 0;
            UpdataProgress();

            //先取出每循环层最大的工步数量
            Dictionary<uint, int> dicCycleMaxStepCount = new Dictionary<uint, int>();
            //所有循环层的最多的工步数量
            int nMaxCycleStepCount = 0;
            int cycleCount = 0;
            // Scans every entry of _dicCycles, so the group layout can come from channels outside
            // this task.
            foreach (KeyValuePair<string, ExportDataItem> v in _dicCycles)
            {
                int nStepCount = 0;
                foreach (Curve.CycleParam cycle in v.Value.ListCycle)
                {
                    if (!_config.CycleRange.IsValidCycle(cycle.CycleID))
                    {
                        continue;
                    }
                    int nStepCountInCycle = 0;
                    foreach (Curve.StepParam step in cycle.ListStep)
                    {
                        if (!_config.StepRange.IsValidCycle(step.StepID))
                        {
                            continue;
                        }
                        nStepCountInCycle++;
                    }
                    nStepCount += nStepCountInCycle;
                    if (dicCycleMaxStepCount.ContainsKey(cycle.CycleID))
                    {
                        if (nStepCountInCycle > dicCycleMaxStepCount[cycle.CycleID])
                        {
                            dicCycleMaxStepCount[cycle.CycleID] = nStepCountInCycle;
                        }
                    }
                    else
                    {
                        dicCycleMaxStepCount[cycle.CycleID] = nStepCountInCycle;
                    }
                }
                //求出各个循环层最大的总共的工步数量
                if (nStepCount > nMaxCycleStepCount)
                {
                    nMaxCycleStepCount = nStepCount;
                }
                //求各个通道最大的循环层数
                if (v.Value.ListCycle.Count > cycleCount)
                {
                    cycleCount = v.Value.ListCycle.Count;
                }
            }
            //每个工步占用的列数
            int nStepColCount = GetAuxDataCount(_config.ListStepDataType, _dicCycles[strkey].TestInfo.ListAuxData);
            //写标题行
            WriteTitleRow(sw, ref nRowIndex, _config.ListStepDataType, listAuxData, nMaxCycleStepCount, Common.Nda.Curve.DataType.DATA_FROM_STEP);
            bool hasAux = HasAuxAxis(_config.ListStepDataType);
            //写数据
            Dictionary<string, Curve.StepParam> dicLastStep = new Dictionary<string, Curve.StepParam>();
            // Each item gets a row even without cycle data, so rows follow item order exactly.
            for (int chlIndex = 0; chlIndex < _currTask.ListTaskInfo.Count; chlIndex++)
            {
                _btsExcel.AddRowHead(sw, nRowIndex, 0);
                nColIndex = 1;
                strkey = _currTask.ListTaskInfo[chlIndex].Key;
                if (_dicCycles.ContainsKey(strkey))
                {
                    //不同通道数据
                    CT_Cell cell;
                    if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[chlIndex].FilePath))
                    {
                        cell = _btsExcel.GetCellValue(Path.GetFileNameWithoutExtension(_currTask.ListTaskInfo[chlIndex].FilePath));
                    }
                    else if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[chlIndex].CustomName))
                    {
                        cell = _btsExcel.GetCellValue(_currTask.ListTaskInfo[chlIndex].CustomName);
                    }
                    else
                    {
                        cell = _btsExcel.GetCellValue(string.Format("CH{0}-{1}", _currTask.ListTaskInfo[chlIndex].Chl.UnitID, _currTask.ListTaskInfo[chlIndex].Chl.ChlID));
                    }
                    _btsExcel.AddCell(sw, nRowIndex, 0, cell.v, cell.t, cell.s);
                    // cycle counts from 0, and the range check uses cycle + 1.
                    for (int cycle = 0; cycle < cycleCount; cycle++)
                    {
                        if (_config.CycleRange.IsValidCycle((uint)(cycle+1)))
                        {
                            // Stops at this item's last cycle, so later column groups stay empty.
                            if (cycle >= _dicCycles[strkey].ListCycle.Count)
                            {
                                break;
                            }
                            Curve.CycleParam cycleData = _dicCycles[strkey].ListCycle[cycle];
                            // Steps are filtered by the step range before matching by position, so
                            // step k means the k-th in-range step of this cycle.
                            List<Curve.StepParam> listValidStep = cycleData.ListStep.Where(s => _config.StepRange.IsValidCycle(s.StepID)).ToList();
                            int nStepGroupCount = 0;
                            // The widest in-range step count for this cycle number across all
                            // channels. It stays 0 when the number is missing.
                            dicCycleMaxStepCount.TryGetValue(cycleData.CycleID, out nStepGroupCount);
                            // Every item reserves the widest step count seen for this cycle
                            // number, so a given step lines up in the same columns on every row.
                            for (int step = 0; step < nStepGroupCount; step++)
                            {                          
                                if (step >= listValidStep.Count)
                                {
                                    // Groups past this item's in-range steps still use up their
                                    // columns to keep alignment.
                                    nColIndex += nStepColCount;
                                    continue;
                                }
                                // Stops this cycle's steps once a group would pass the column
                                // limit.
                                if ((nColIndex + _config.ListCycleDataType.Count) >= 16384)
                                {
                                    break;
                                }
                                

                                //前一个步骤参数供，供有些算法用到，例如前1步放电截至
                                Curve.StepParam lastStep = null;
                                if(dicLastStep.ContainsKey(strkey))
                                {
                                    lastStep = dicLastStep[strkey];
                                }
                                WriteSheetStepData(sw, nRowIndex, ref nColIndex, listValidStep[step], lastStep, _dicCycles[strkey].TestInfo.Step, strkey, listAuxData, hasAux, _currTask.ListTaskInfo[chlIndex].Chl);
                                // The previous step is kept per item across cycles for the DCIR
                                // column.
                                dicLastStep[strkey] = listValidStep[step];
                            }
                        }
                    }
                }
                _btsExcel.AddRowTail(sw);
                nRowIndex++;

                _rowIndex++;
                UpdataProgress();
            }
        }

        /// <summary>
        /// Converts a base value to unit u, rounds it to strRadio decimals and wraps it as a
        /// numeric cell.
        /// </summary>
        private CT_Cell MakeCell(double dValue, UnitIndex u, string strRadio)
        {
            return _btsExcel.GetCellValue(_btsExcel.SetPointCount(SystemUnit.ToDisplayValue(dValue, u), strRadio));
        }
        /// <summary>
        /// 导出工步层
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="nRowIndex"></param>
        /// <param name="nColIndex"></param>
        /// <param name="step"></param>
        /// <param name="chl"></param>
        private void WriteSheetStepData(StreamWriter sw, int nRowIndex, ref int nColIndex, Curve.StepParam step, Curve.StepParam stepLast, Step stepInfo, string strChlKey, List<AuxDataTypeWithFlag> listAuxData, bool bAux, Channel chl)
        {
            // Same column walk as the cycle writer, but values come from one step and aux values
            // cover that step's sequence range.
            ExportDataTestInfo testInfo = _dicCycles[strChlKey].TestInfo;
            Common.Nda.IBTSFile ndc = _dicNdc[strChlKey].BtsFile;
         
            Dictionary<long, AuxStepParam> dicAux = new Dictionary<long, AuxStepParam>();
            if (bAux)
            {
                // Aggregates are built per step from its start and end sequence numbers.
                dicAux = BTSDALib.Export.ReportBase.GetAuxData(ndc, _dicCycles[strChlKey].TestInfo.ListCustomItem, _dicCycles[strChlKey].TestInfo.ListCustomDItem, step.StartSeqID, step.EndSeqID);
            }
            #region 写数据
            CT_Cell cell;
            foreach (AxisType t in _config.ListStepDataType)
            {
                Common.Unit.type type = Curve.UnitType(t, testInfo.GetRateType());
                UnitIndex u = _sysConfig.SysUnit.GetUnitIndex(type);
                uint nStyle = GetStyle(u, _dicNdc[strChlKey].TestInfo.CurrRange);
                string strRadio = _sysConfig.SysUnit.GetRadioStr(u, _dicNdc[strChlKey].TestInfo.CurrRange);

                if (IsAuxData(t))
                {
                    foreach (AuxDataTypeWithFlag auxData in listAuxData)
                    {
                        Common.Unit.type u2 = AuxDataType.UnitType(auxData.AuxDataTypee);
                        //需要找到对应项
                        if (type == u2)
                        {
                            AuxStepParam auxStepData = null;
                            if (auxData.AuxDataTypee == AuxDataType.type.LOOPOV || auxData.AuxDataTypee == AuxDataType.type.OPT || auxData.AuxDataTypee == AuxDataType.type.READNDA)
                            {
                                if (dicAux.ContainsKey(auxData.AuxID))
                                {
                                    if (dicAux[auxData.AuxID].DicCustomValue.ContainsKey(auxData.NdcDataType))
                                    {
                                        auxStepData = dicAux[auxData.AuxID].DicCustomValue[auxData.NdcDataType];
                                    }
                                }
                            }
                            else
                            {
                                if ((int)auxData.AuxDataTypee > 1000)
                                {
                                    long lKey = AuxKey.GetKey(auxData.AuxID, auxData.AuxType, auxData.TypeID, Common.Ndc.NdcDefine.NDC_DATA_TYPE.NDC_DATA_TYPE_UNSIGNED);
                                    if (dicAux.ContainsKey(lKey))
                                    {
                                        auxStepData = dicAux[lKey];
                                    }
                                }
                                else if (dicAux.ContainsKey(auxData.AuxID))
                                {
                                    auxStepData = dicAux[auxData.AuxID];
                                }
                            }

                            double dValue = 0;
                            if (auxStepData != null)
                            {
                                if (t == AxisType.AUX_TYPE35_ID)
                                {
                                    dValue = auxStepData.MaxVolt;
                                }
                                else if (t == AxisType.AUX_TYPE36_ID)
                                {
                                    dValue = auxStepData.MinVolt;
                                }
                                else if (t == AxisType.AUX_TYPE33_ID)
                                {
                                    dValue = auxStepData.StartVolt;
                                }
                                else if (t == AxisType.AUX_TYPE34_ID)
                                {
                                    dValue = auxStepData.EndVolt;
                                }
                                else if (t == AxisType.AUX_TYPE31_ID)
                                {
                                    dValue = auxStepData.MaxTemp;
                                }
                                else if (t == AxisType.AUX_TYPE32_ID)
                                {
                                    dValue = auxStepData.MinTemp;
                                }
                                else if (t == AxisType.AUX_TYPE29_ID)
                                {
                                    dValue = auxStepData.StartTemp;
                                }
                                else if (t == AxisType.AUX_TYPE30_ID)
                                {
                                    dValue = auxStepData.EndTemp;
                                }
                                else if (t == AxisType.AUX_TYPE52_ID)
                                {
                                    dValue = auxStepData.EndIR;
                                }
                            }

                            //转换单位后字符串
                            dValue = _sysConfig.SysUnit.ToDisplayValue(dValue, type);
                            dValue = _btsExcel.SetPointCount(dValue, strRadio);
                            cell = _btsExcel.GetCellValue(dValue);
                            if (u <= UnitIndex.NO_UNIT_ID)
                            {
                                nStyle = cell.s;
                            }

                            _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, nStyle);
                        }
                    }
                    continue;
                }

                if (t == AxisType.AUX_TYPE49_ID)
                {
                    //循环数
                    nStyle = _btsExcel.GetStyle(0);
                    cell = _btsExcel.GetCellValue(Convert.ToDouble(step.CycleID));
                }
                else if (t == AxisType.AUX_TYPE48_ID)
                {
                    //工步ID
                    nStyle = _btsExcel.GetStyle(0);
                    cell = _btsExcel.GetCellValue(Convert.ToDouble(step.StepID));
                }
                else if (t == AxisType.TYPE_ID_STEPNUM)
                {
                    //工步序号
                    nStyle = _btsExcel.GetStyle(0);
                    cell = _btsExcel.GetCellValue(Convert.ToDouble(step.StepIndex));
                }
                else if (t == AxisType.TYPE_STEP_TYPE_ID)
                {
                    //工步类型
                    cell = _btsExcel.GetCellValue(StepTypeText(step.StepTypee));
                }
                else if (t == AxisType.TYPE_STEP_TIME_ID)
                {
                    //工步时间时间
                    cell = GetTimeCell(step.TestTime, u, strRadio);
                }
                else if (t == AxisType.AUX_TYPE4_ID)
                {
                    cell = MakeCell(step.Cap, u, strRadio);
                }
                else if (t == AxisType.TYPE_RATE_CAP_ID)
                {
                    // Step rates take capacity in mAh and energy in mWh, like the cycle rates.
                    cell = GetRate(testInfo, SystemUnit.ToDisplayValue(step.Cap, UnitIndex.MAh_ID), true, _dicNdc[strChlKey].TestInfo.CurrRange, ref nStyle);
                }
                else if (t == AxisType.AUX_TYPE5_ID)
                {
                    // Charge-only columns show "-" on steps without capacity and on discharge
                    // steps. The discharge-only columns mirror this.
                    if (!StepType.HaveCap(step.StepTypee) || StepType.IsDisCharge(step.StepTypee))
                    {
                        cell = _btsExcel.GetCellValue("-");
                    }
                    else
                    {
                        cell = MakeCell(step.CCap, u, strRadio);
                    } 
                }
                else if (t == AxisType.AUX_TYPE37_ID)
                {
                    if (!StepType.HaveCap(step.StepTypee) || StepType.IsDisCharge(step.StepTypee))
                    {
                        cell = _btsExcel.GetCellValue("-");
                    }
                    else
                    {
                        cell = GetRate(testInfo, SystemUnit.ToDisplayValue(step.CCap, UnitIndex.MAh_ID), true, _dicNdc[strChlKey].TestInfo.CurrRange, ref nStyle);
                    } 
                }
                else if (t == AxisType.AUX_TYPE6_ID)
                {
                    if (!StepType.HaveCap(step.StepTypee) || StepType.IsCharge(step.StepTypee))
                    {
                        cell = _btsExcel.GetCellValue("-");
                    }
                    else
                    {
                        cell = MakeCell(step.DCap, u, strRadio);
                    }
                }
                else if (t == AxisType.AUX_TYPE38_ID)
                {
                    if (!StepType.HaveCap(step.StepTypee) || StepType.IsCharge(step.StepTypee))
                    {
                        cell = _btsExcel.GetCellValue("-");
                    }
                    else
                    {
                        cell = GetRate(testInfo, SystemUnit.ToDisplayValue(step.DCap, UnitIndex.MAh_ID), true, _dicNdc[strChlKey].TestInfo.CurrRange, ref nStyle);
                    }
                }
                else if (t == AxisType.AUX_TYPE7_ID)
                {
                    // Step energy has no charge or discharge filter, unlike the split energy
                    // columns.
                    cell = MakeCell(step.Eng, u, strRadio);
                }
                else if (t == AxisType.TYPE_RATE_ENG_ID)
                {
                    cell = GetRate(testInfo, SystemUnit.ToDisplayValue(step.Eng, UnitIndex.MWh_ID), false, _dicNdc[strChlKey].TestInfo.CurrRange, ref nStyle);
                }
                else if (t == AxisType.AUX_TYPE8_ID)
                {
                    if (!StepType.HaveCap(step.StepTypee) || StepType.IsDisCharge(step.StepTypee))
                    {
                        cell = _btsExcel.GetCellValue("-");
                    }
                    else
                    {
                        cell = MakeCell(step.CEng, u, strRadio);
                    }
                }
                else if (t == AxisType.AUX_TYPE56_ID)
                {
                    if (!StepType.HaveCap(step.StepTypee) || StepType.IsDisCharge(step.StepTypee))
                    {
                        cell = _btsExcel.GetCellValue("-");
                    }
                    else
                    {
                        cell = GetRate(testInfo, SystemUnit.ToDisplayValue(step.CEng, UnitIndex.MWh_ID), false, _dicNdc[strChlKey].TestInfo.CurrRange, ref nStyle);
                    }
                }
                else if (t == AxisType.AUX_TYPE9_ID)
                {
                    if (!StepType.HaveCap(step.StepTypee) || StepType.IsCharge(step.StepTypee))
                    {
                        cell = _btsExcel.GetCellValue("-");
                    }
                    else
                    {
                        cell = MakeCell(step.DEng, u, strRadio);
                    }
                }
                else if (t == AxisType.AUX_TYPE57_ID)
                {
                    if (!StepType.HaveCap(step.StepTypee) || StepType.IsCharge(step.StepTypee))
                    {
                        cell = _btsExcel.GetCellValue("-");
                    }
                    else
                    {
                        cell = GetRate(testInfo, SystemUnit.ToDisplayValue(step.DEng, UnitIndex.MWh_ID), false, _dicNdc[strChlKey].TestInfo.CurrRange, ref nStyle);
                    }
                }
                else if (t == AxisType.AUX_TYPE17_ID)
                {
                    cell = MakeCell(step.TotalCCap, u, strRadio);
                }
                else if (t == AxisType.AUX_TYPE18_ID)
                {
                    cell = MakeCell(step.TotalDCap, u, strRadio);
                }
                else if (t == AxisType.AUX_TYPE19_ID)
                {
                    cell = MakeCell(step.TotalCEng, u, strRadio);
                }
                else if (t == AxisType.AUX_TYPE20_ID)
                {
                    cell = MakeCell(step.TotalDEng, u, strRadio);
                }
                else if (t == AxisType.TYPE_CCVOL_ID)
                {
                    // Charge start and end voltages show only on charge steps, and discharge ones
                    // only on discharge steps. Other steps show a dash.
                    if (!StepType.IsCharge(step.StepTypee))
                    {
                        cell = _btsExcel.GetCellValue("-");
                    }
                    else
                    {
                        cell = MakeCell(step.ChgStartVolt, u, strRadio);
                    }
                }
                else if (t == AxisType.TYPE_DCVOL_ID)
                {
                    if (!StepType.IsDisCharge(step.StepTypee))
                    {
                        cell = _btsExcel.GetCellValue("-");
                    }
                    else
                    {
                        cell = MakeCell(step.DChgStartVolt, u, strRadio);
                    }
                }
                else if (t == AxisType.Type_CCVOLE_ID)
                {
                    if (!StepType.IsCharge(step.StepTypee))
                    {
                        cell = _btsExcel.GetCellValue("-");
                    }
                    else
                    {
                        cell = MakeCell(step.ChgEndVolt, u, strRadio);
                    }
                }
                else if (t == AxisType.Type_DCVOLE_ID)
                {
                    if (!StepType.IsDisCharge(step.StepTypee))
                    {
                        cell = _btsExcel.GetCellValue("-");
                    }
                    else
                    {
                        cell = MakeCell(step.DChgEndVolt, u, strRadio);
                    }
                }
                else if (t == AxisType.TYPE_CHGTIME_ID)
                {
                    // Charge and discharge times follow the same rule, with GetTimeCell choosing
                    // the format.
                    if (!StepType.IsCharge(step.StepTypee))
                    {
                        cell = _btsExcel.GetCellValue("-");
                    }
                    else
                    {
                        cell = GetTimeCell(step.ChgTime, u, strRadio);
                    }
                }
                else if (t == AxisType.TYPE_DCHGTIME_ID)
                {
                    if (!StepType.IsDisCharge(step.StepTypee))
                    {
                        cell = _btsExcel.GetCellValue("-");
                    }
                    else
                    {
                        cell = GetTimeCell(step.DChgTime, u, strRadio);
                    }
                }
                else if (t == AxisType.AUX_TYPE14_ID)
                {
                    if (!StepType.IsDisCharge(step.StepTypee))
                    {
                        cell = _btsExcel.GetCellValue("-");
                    }
                    else
                    {
                        cell = MakeCell(step.DisAvgVolt, u, strRadio);
                    }
                }
                else if (t == AxisType.TYPE_AVGDVOL_ID)
                {
                    if (!StepType.IsCharge(step.StepTypee))
                    {
                        cell = _btsExcel.GetCellValue("-");
                    }
                    else
                    {
                        cell = MakeCell(step.ChgAvgVolt, u, strRadio);
                    }
                }
                else if (t == AxisType.TYPE_CHG_END_CURR_ID)
                {
                    if (!StepType.IsCharge(step.StepTypee))
                    {
                        cell = _btsExcel.GetCellValue("-");
                    }
                    else
                    {
                        // The absolute-current option removes the sign after rounding, so a
                        // negative current is not written as "-0.000".
                        double dValue = _btsExcel.SetPointCount(SystemUnit.ToDisplayValue(step.ChgEndCurr, u), strRadio);
                        if (_sysConfig.sysSet.ExportCurrAbs)
                        {
                            dValue = Math.Abs(dValue);
                        }
                        cell = _btsExcel.GetCellValue(dValue);
                    }
                }
                else if (t == AxisType.TYPE_DCHG_END_CURR_ID)
                {
                    if (!StepType.IsDisCharge(step.StepTypee))
                    {
                        cell = _btsExcel.GetCellValue("-");
                    }
                    else
                    {
                        double dValue = _btsExcel.SetPointCount(SystemUnit.ToDisplayValue(step.DChgEndCurr, u), strRadio);
                        if (_sysConfig.sysSet.ExportCurrAbs)
                        {
                            dValue = Math.Abs(dValue);
                        }
                        cell = _btsExcel.GetCellValue(dValue);
                    }
                }
                else if (t == AxisType.TYPE_ENDTEMP_ID)
                {
                    cell = MakeCell(step.EndTemp, u, strRadio);
                }
                else if (t == AxisType.TYPE_ID_STARTVOL)
                {
                    // Start and end voltage have no step-type filter.
                    cell = MakeCell(step.StartVolt, u, strRadio);
                }
                else if (t == AxisType.TYPE_ID_ENDVOL)
                {
                    cell = MakeCell(step.EndVolt, u, strRadio);
                }
                else if (t == AxisType.TYPE_STEP_MID_VOLT_ID)
                {
                    cell = MakeCell(step.GetMidVolt(ndc), u, strRadio);
                }
                else if (t == AxisType.AUX_TYPE26_ID)
                {
                    cell = MakeCell(step.StartCurr, u, strRadio);
                }
                else if (t == AxisType.AUX_TYPE27_ID)
                {
                    cell = MakeCell(step.EndCurr, u, strRadio);
                }
                else if (t == AxisType.TYPE_ID_STIME)
                {
                    cell = _btsExcel.GetCellValue(step.StartATime.ToString("yyyy-MM-dd HH:mm:ss"));
                }
                else if (t == AxisType.TYPE_ID_ETIME)
                {
                    cell = _btsExcel.GetCellValue(step.EndATime.ToString("yyyy-MM-dd HH:mm:ss"));
                }
                else if (t == AxisType.TYPE_DCIR_ID)
                {
                    bool isDCIR = false;
                    // A step gets DCIR only when there is a previous step, and either any
                    // neighbouring pair counts or the (previous type, current type) pair is in the
                    // configured list.
                    if (stepLast != null)
                    {
                        if (_config.IsNearStepDcir)
                        {
                            isDCIR = true;
                        }
                        else
                        {
                            // Pairs are compared as (previous step type, current step type), and
                            // the first match is enough.
                            foreach (var v in _config.ListCustomDcrStepTeam)
                            {
                                if (stepLast.StepTypee == v.Item1 && step.StepTypee == v.Item2)
                                {
                                    isDCIR = true;
                                    break;
                                }
                            }
                        }
                    }
                    if (isDCIR)
                    {
                        // Unlike the cycle DCIR, this uses the Dcr1 and Dcr2 settings and the step
                        // definition passed in by the caller.
                        DcirParam param = DcirCalculation.MackSingleDcir(ndc, stepLast, step, _config.Dcr1, _config.Dcr2, stepInfo);
                        cell = MakeCell(param.DCIR, u, strRadio);
                    }
                    else
                    {
                        cell = _btsExcel.GetCellValue("-");
                    }
                }
                else if (t == AxisType.TYPE_STEP_VMAX_ID)
                {
                    cell = MakeCell(step.MaxVolt, u, strRadio);
                }
                else if (t == AxisType.TYPE_STEP_VMIN_ID)
                {
                    cell = MakeCell(step.MinVolt, u, strRadio);
                }
                else if (t == AxisType.TYPE_CHL_NAME_ID)
                {
                    // Shown as device, unit and channel IDs joined by underscores, taken from the
                    // test info.
                    cell = _btsExcel.GetCellValue(string.Format("{0}_{1}_{2}", testInfo.Chl.DevID, testInfo.Chl.UnitID, testInfo.Chl.ChlID));
                }
                else if (t == AxisType.AUX_TYPE65_ID)
                {
                    cell = _btsExcel.GetCellValue(testInfo.SN);
                }
                else if (t == AxisType.AUX_TYPE28_ID)
                {
                    cell = _btsExcel.GetCellValue(testInfo.Barcode);
                }
                else if (t == AxisType.AUX_TYPE47_ID || t == AxisType.AUX_TYPE58_ID)
                {
                    nStyle = _btsExcel.GetStyle(2);
                    double dResult = 0;
                    // CC share for charge steps is the CC capacity as a percentage of step
                    // capacity. Constant-current discharge steps are always 100 %. Other steps are
                    // 0.
                    if (step.StepTypee == StepType.type.CC_CHG || step.StepTypee == StepType.type.STATICCUR_CHG || step.StepTypee == StepType.type.CVV_CHG )
                    {
                        // CC capacity here uses the test-info voltage range, while the AUX_TYPE59
                        // column below uses the channel's range.
                        double dCCCap = step.GetCCCap(stepInfo,ndc,testInfo.VoltRange);
                        double dCCCap2 = step.Cap;
                        if (dCCCap2 != 0)
                        {
                            dResult = dCCCap * 100.0 / dCCCap2;
                        }
                    }
                    else if (step.StepTypee == StepType.type.CC_DCHG || step.StepTypee == StepType.type.STATICCUR_DCHG)
                    {
                        dResult = 100.0;
                    }
                    cell = _btsExcel.GetCellValue(_btsExcel.SetPointCount(dResult, "2"));
                }
                else if (t == AxisType.AUX_TYPE64_ID)
                {
                    //工步名称
                    cell = _btsExcel.GetCellValue(testInfo.StepFileName);
                }
                else if (t == AxisType.AUX_TYPE59_ID)
                {
                    //恒流时间
                    double dCCCap = 0;
                    if (chl != null)
                    {
                        dCCCap = step.GetCCCap(testInfo.Step, ndc, chl.VoltRange); 
                    }
                    // When chl is null the column shows 0.
                    cell = MakeCell(dCCCap, u, strRadio);
                }
                else
                {
                    LogFile.LogErr(string.Format($"暂不支持的类型:{t}"));
                    nColIndex++;
                    // Unknown axes still use up a column, as in the cycle writer.
                    continue;
                }
                _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, nStyle);
            }
            #endregion
        }

        private string StepTypeText(StepType.type t)
        {
            // A non-blank custom step-type name overrides the built-in text.
            if(_sysConfig.sysSet.DicStepStepTypeCustom.ContainsKey(t) && !string.IsNullOrWhiteSpace(_sysConfig.sysSet.DicStepStepTypeCustom[t]))
            {
                return _sysConfig.sysSet.DicStepStepTypeCustom[t];
            }
            return StepType.Text(t);
        }
        /// <summary>
        /// 导出记录层
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="nSheetIndex"></param>
        private void ExportDetialData(StreamWriter sw, int nSheetIndex)
        {
            // Vertical stacks items, and Vertical2 gives each step its own column group. The
            // fallback places items side by side, one record of each per row.
            if (_config.ExportStylee == GFReportConfig.ExportStyle.Vertical)
            {
                ExportDetailVertical(sw, nSheetIndex);
            }
            else if (_config.ExportStylee == GFReportConfig.ExportStyle.Vertical2)
            {
                ExportDetailVertical2(sw, nSheetIndex);
            }
            else
            {
                ExportDetailHorizontal(sw, nSheetIndex);
            }
        }
        /// <summary>
        /// 导出横版单列式记录层
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="nSheetIndex"></param>
        private void ExportDetailHorizontal(StreamWriter sw, int nSheetIndex)
        {
            if (_currTask.ListTaskInfo.Count <= 0)
            {
                return;
            }
            string strkey = _currTask.ListTaskInfo[0].Key;
            List<AuxDataTypeWithFlag> listAuxData = new List<AuxDataTypeWithFlag>();
            if (_dicNdc.ContainsKey(strkey))
            {
                listAuxData = _dicNdc[strkey].TestInfo.ListAuxData;
            }
            int nRowIndex = 0;
            int nColIndex = 0;

            // The title rows are written again in every part file.
            WriteTitleRow(sw, ref nRowIndex, _config.ListDetailDataType, listAuxData, 0, Common.Nda.Curve.DataType.DATA_FROM_CHANNEL);

            Dictionary<string, LastStepInfo> dicLastStepInfo;
            Dictionary<string, uint> dicLastCycleID;
            Dictionary<string, uint> dicLastStepID;
            Dictionary<string, uint> dicLastStepIndex;
            Dictionary<string, Common.Nda.Curve.CycleParam> dicTotalCap;
            Dictionary<string, uint> dicLastStepChgNum;
            Dictionary<string, byte> dicLastChgCount;
            int To;
            uint dataCount;
            // Totals and read cursors are set only for the first part. Later parts keep _rowCount,
            // _rowIndex and _dicSeqID from the part before.
            if (nSheetIndex == 0)
            {
                _rowCount = 0;
                foreach (ExportItem export in _currTask.ListTaskInfo)
                {
                    uint dataCountTmp = 0;
                    if (!_dicCycles.ContainsKey(export.Key))
                    {
                        continue;
                    }
                    foreach (Common.Nda.Curve.CycleParam cycle in _dicCycles[export.Key].ListCycle)
                    {
                        if (!_config.CycleRange.IsValidCycle(cycle.CycleID))
                        {
                            continue;
                        }
                        foreach (Common.Nda.Curve.StepParam step in cycle.ListStep)
                        {
                            if (!_config.StepRange.IsValidCycle(step.StepID))
                            {
                                continue;
                            }
                            // Row count is the largest per-channel total of records inside the
                            // selected ranges, because channels are laid side by side and the
                            // longest one sets the row count.
                            dataCountTmp += step.EndSeqID-step.StartSeqID + 1;
                        }
                    }
                    if(dataCountTmp > _rowCount)
                    {
                        _rowCount = (int)dataCountTmp;
                    }
                }
                _rowIndex = 0;
 
                // Cursors start at sequence 1 only for the first part. Later parts reuse the
                // positions left by the previous one.
                _dicSeqID.Clear();
                foreach (ExportItem export in _currTask.ListTaskInfo)
                {
                    _dicSeqID[export.Key] = 1;
                }
                UpdataProgress();
            }

            // Step tracking restarts in each part, so the first record of a part always looks its
            // step up again.
            dicLastStepInfo = new Dictionary<string, LastStepInfo>();
            dicLastCycleID = new Dictionary<string, uint>();
            dicLastStepID = new Dictionary<string, uint>();
            dicLastStepIndex = new Dictionary<string, uint>();
            dicTotalCap = new Dictionary<string, CycleParam>();
            dicLastStepChgNum = new Dictionary<string, uint>();
            dicLastChgCount = new Dictionary<string, byte>();
            foreach (ExportItem export in _currTask.ListTaskInfo)
            {
                string st = export.Key;
                dicLastStepInfo[st] = new LastStepInfo();
                dicLastCycleID[st] = 0;
                dicLastStepID[st] = 0;
                dicLastStepIndex[st] = 0;
                dicLastStepChgNum[st] = 0;
                dicLastChgCount[st] = 0;
                dicTotalCap[st] = new Common.Nda.Curve.CycleParam();
            }

            // One file holds at most ExcelMaxRow rows. _rowIndex carries over from the previous
            // part, so each part continues where the last stopped. Example: limit 100000,
            // _rowIndex 100000 writes rows 100001–200000.
            To = Math.Min(_rowCount, _rowIndex + _sysConfig.SysDA.ExcelMaxRow);
            for (uint i = (uint)_rowIndex + 1; i <= To; ++i)
            {
                nColIndex = 0;
                // Each sheet row holds one record from each item, taken at that item's own read
                // position.
                _btsExcel.AddRowHead(sw, nRowIndex, 0);
                foreach (ExportItem export in _currTask.ListTaskInfo)
                {
                    string strChlkey = export.Key;

                    //把要绘制曲线的汇总先初始化
                    _allChlLineData.AddChl(export.Key);
                    if (_dicCycles.ContainsKey(strChlkey) && _dicNdc.ContainsKey(strChlkey))
                    {
                        Common.Nda.IBTSFile ndc = _dicNdc[strChlkey].BtsFile;
                        // LastData keeps a copy of the previous record for values that compare two
                        // records, such as dQ/dV. It is refreshed only when the position moved and
                        // the cursor is on the main (aux key 0) record.
                        if (_dicNdc[strChlkey].LastData == null)
                        {
                            _dicNdc[strChlkey].LastData = ndc.Clone();
                        }
                        else if (_dicNdc[strChlkey].LastData.SeqID(true) != ndc.SeqID(true))
                        {
                            if (ndc.CurrAuxKey() == 0)
                            {
                                ndc.Clone(_dicNdc[strChlkey].LastData);
                            }
                        }
                        // _dicSeqID keeps each channel's read position across parts, so a later
                        // file resumes from the next record instead of rescanning from the start.
                        dataCount = _dicSeqID[strChlkey];
                        // Skips records outside the selected cycle and step ranges. It stops at
                        // the first record that passes, or runs past DataCount, and then IsOK
                        // fails below.
                        for (; dataCount <= ndc.DataCount(); ++dataCount)
                        {
                            // Key 0 is the main record, and IsOK tells whether a record exists at
                            // this sequence number.
                            ndc.Seek(0, dataCount);
                            if (ndc.IsOK())
                            {
                                StepType.type stepType = (StepType.type)ndc.StepType();
                                if (stepType == StepType.type.CVSTANDBY || stepType == StepType.type.CURSTANDBY || stepType == StepType.type.VOLSTANDBY)
                                {
                                    // On standby steps the charge-count change is ignored when
                                    // deciding whether a new step started. Other steps also treat
                                    // a charge-count change as a new segment.
                                    if (dicLastCycleID[strChlkey] != ndc.CycleID() || dicLastStepID[strChlkey] != ndc.StepID() || dicLastStepIndex[strChlkey] != ndc.StepIndex())
                                    {
                                        Common.Nda.Curve.CycleParam cycle = null;
                                        // GetLastStepTotalCapEng finds the step holding this
                                        // record and fills its base totals and cycle.
                                        GetLastStepTotalCapEng(_dicCycles[strChlkey].ListCycle, ndc.SeqID(true), stepType, dicLastStepInfo[strChlkey], ref cycle);
                                        dicTotalCap[strChlkey] = cycle;
                                    }
                                }
                                else if (dicLastCycleID[strChlkey] != ndc.CycleID() || dicLastStepID[strChlkey] != ndc.StepID() || dicLastStepIndex[strChlkey] != ndc.StepIndex() || dicLastChgCount[strChlkey] != ndc.StepChgCount())
                                {
                                    Common.Nda.Curve.CycleParam cycle = null;
                                    GetLastStepTotalCapEng(_dicCycles[strChlkey].ListCycle, ndc.SeqID(true), stepType, dicLastStepInfo[strChlkey], ref cycle);
                                    dicTotalCap[strChlkey] = cycle;
                                }


                                // The cycle found for the record's step is tested against the
                                // cycle range, and the record's step ID against the step range.
                                if (_config.CycleRange.IsValidCycle(dicTotalCap[strChlkey].CycleID) && _config.StepRange.IsValidCycle(ndc.StepID()))
                                {
                                    // The first record inside both ranges stops the scan and is
                                    // written on this row.
                                    break;
                                }
                            }
                        }
                        //开始遍历的位置增加1，这样在下面两个sheet的时候是一样的
                        _dicSeqID[strChlkey] = dataCount + 1;
                        //防止越界，下面的循环会执行到这里，不过不满足条件，不会导出数据
                        if (!ndc.IsOK())
                        {
                            nColIndex += GetAuxDataCount(_config.ListDetailDataType, _dicCycles[strChlkey].TestInfo.ListAuxData);
                            continue;
                        }
                        foreach (AxisType t in _config.ListDetailDataType)
                        {
                            // Each axis writes one or more cells for the record at dataCount.
                            AddDetailCell(sw, t, dicLastStepInfo[strChlkey], _dicNdc[strChlkey], dataCount, nRowIndex, ref nColIndex, _dicNdc[strChlkey].TestInfo, strChlkey);
                        }

                        //记录遍历的坐标
                        ndc.Seek(0, dataCount);
                        // IDs are read after seeking back to the main record, since aux columns
                        // may have moved the cursor.
                        dicLastCycleID[strChlkey] = ndc.CycleID();
                        dicLastStepID[strChlkey] = ndc.StepID();
                        dicLastStepIndex[strChlkey] = ndc.StepIndex();
                        dicLastChgCount[strChlkey] = ndc.StepChgCount();
                    }
                    else if (_dicCycles.ContainsKey(strChlkey))
                    {
                        nColIndex += GetAuxDataCount(_config.ListDetailDataType, _dicCycles[strChlkey].TestInfo.ListAuxData);
                        continue;
                    }
                }
                _btsExcel.AddRowTail(sw);
                nRowIndex++;
                // _rowIndex keeps the last row reached across parts and becomes the start of the
                // next part.
                _rowIndex = (int)i;
                UpdataProgress();
            }
        }
        /// <summary>
        /// 导出纵向单列式记录层
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="nSheetIndex"></param>
        private void ExportDetailVertical(StreamWriter sw, int nSheetIndex)
        {
            if (_currTask.ListTaskInfo.Count <= 0)
            {
                return;
            }
            string strkey = _currTask.ListTaskInfo[0].Key;
            List<AuxDataTypeWithFlag> listAuxData = new List<AuxDataTypeWithFlag>();
            if (_dicNdc.ContainsKey(strkey))
            {
                listAuxData = _dicNdc[strkey].TestInfo.ListAuxData;
            }
            int nRowIndex = 0;
            int nColIndex = 0;
            // The progress total is the sum of all records of the task's items, including those
            // outside the ranges.
            if (nSheetIndex == 0)
            {
                _rowCount = 0;
                _rowIndex = 0;
                foreach (ExportItem export in _currTask.ListTaskInfo)
                {
                    if (_dicCycles.ContainsKey(export.Key) && _dicNdc.ContainsKey(export.Key))
                    {
                        _rowCount += (int)_dicNdc[export.Key].BtsFile.DataCount();
                    }
                }
                UpdataProgress();
            }

            WriteTitleRow(sw, ref nRowIndex, _config.ListDetailDataType, listAuxData, 0, Common.Nda.Curve.DataType.DATA_FROM_CHANNEL);

            // The running record total of items already passed. It is compared with _rowIndex to
            // find where this part resumes.
            uint dataCount = 0;
            for (int i = 0; i < _currTask.ListTaskInfo.Count; i++)
            {
                // Stops once the file reaches the row limit. The remaining rows go to the next
                // part file.
                if (nRowIndex > _sysConfig.SysDA.ExcelMaxRow)
                {
                    break;
                }

                strkey = _currTask.ListTaskInfo[i].Key;
                _allChlLineData.AddChl(strkey);
                if (_dicCycles.ContainsKey(strkey) && _dicNdc.ContainsKey(strkey))
                {
                    Common.Nda.IBTSFile ndc = _dicNdc[strkey].BtsFile;

                    // For a later file part, whole channels already written in earlier parts are
                    // skipped by comparing cumulative record counts with _rowIndex.
                    if (dataCount + ndc.DataCount() < _rowIndex)
                    {
                        //跳过本通道数据
                        dataCount += ndc.DataCount();
                        // A skipped item still adds its record count, so later offsets stay right.
                        continue;
                    }

                    _btsExcel.AddRowHead(sw, nRowIndex, 0);
                    //第一行为通道名
                    CT_Cell cell;
                    if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[i].FilePath))
                    {
                        cell = _btsExcel.GetCellValue(Path.GetFileNameWithoutExtension(_currTask.ListTaskInfo[i].FilePath));
                    }
                    else if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[i].CustomName))
                    {
                        cell = _btsExcel.GetCellValue(_currTask.ListTaskInfo[i].CustomName);
                    }
                    else
                    {
                        cell = _btsExcel.GetCellValue(string.Format("CH{0}-{1}", _currTask.ListTaskInfo[i].Chl.UnitID, _currTask.ListTaskInfo[i].Chl.ChlID));
                    }
                    _btsExcel.AddCell(sw, nRowIndex, 0, cell.v, cell.t, cell.s);
                    // An item without cycles writes only its name row and counts all its records
                    // as done.
                    if (_dicCycles[strkey].ListCycle.Count <= 0)
                    {
                        _btsExcel.AddRowTail(sw);
                        nRowIndex++;
                        dataCount += ndc.DataCount();
                        // _rowIndex moves by the whole item, so the next part's offset test skips
                        // it.
                        _rowIndex += (int)ndc.DataCount();
                        continue;
                    }
                    bool bFirst = true;
                    // Step tracking starts fresh for each item in each part.
                    LastStepInfo lastStepInfo = new LastStepInfo();

                    uint lastCycleID = 0;
                    uint lastStepID = 0;
                    uint nStepIndex = 0;
                    byte lastChgCount = 0;
                    Common.Nda.Curve.CycleParam cycleData = null;
                    // Starts from the record after the last one written in earlier parts, offset
                    // by the records of channels already passed. Example: _rowIndex 100000 and
                    // 60000 records in earlier channels starts this channel at record 40001.
                    for (uint i2 = (uint)_rowIndex - dataCount + 1; i2 <= ndc.DataCount(); ++i2)
                    {
                        // Checked per record, so a part can stop in the middle of an item.
                        if (nRowIndex > _sysConfig.SysDA.ExcelMaxRow)
                        {
                            break;
                        }
                        if (_dicNdc[strkey].LastData == null)
                        {
                            _dicNdc[strkey].LastData = ndc.Clone();
                        }
                        else if (_dicNdc[strkey].LastData.SeqID(true) != ndc.SeqID(true))
                        {
                            if (ndc.CurrAuxKey() == 0)
                            {
                                ndc.Clone(_dicNdc[strkey].LastData);
                            }
                        }
                        ndc.Seek(0, i2);

                        if (!ndc.IsOK())
                        {
                            // Unreadable records still count toward progress and the resume
                            // position.
                            _rowIndex++;
                            continue;
                        }

                        StepType.type stepType = (StepType.type)ndc.StepType();

                        if (stepType == StepType.type.CVSTANDBY || stepType == StepType.type.CURSTANDBY || stepType == StepType.type.VOLSTANDBY)
                        {
                            if (lastCycleID != ndc.CycleID() || lastStepID != ndc.StepID() || nStepIndex != ndc.StepIndex())
                            {
                                // The step lookup runs only when the record's cycle, step or index
                                // changes, so most records reuse the previous totals.
                                GetLastStepTotalCapEng(_dicCycles[strkey].ListCycle, ndc.SeqID(true), stepType, lastStepInfo, ref cycleData);
                            }
                        }
                        else if (lastCycleID != ndc.CycleID() || lastStepID != ndc.StepID() || nStepIndex != ndc.StepIndex() || lastChgCount != ndc.StepChgCount())
                        {
                            GetLastStepTotalCapEng(_dicCycles[strkey].ListCycle, ndc.SeqID(true), stepType, lastStepInfo, ref cycleData);
                        }
                        
                        // cycleData stays null until a record falls inside a known step, so
                        // records before the first step are not written.
                        if (cycleData != null && _config.CycleRange.IsValidCycle(cycleData.CycleID) && _config.StepRange.IsValidCycle(ndc.StepID()))
                        {
                            if (!bFirst)
                            {
                                _btsExcel.AddRowHead(sw, nRowIndex, 0);
                            }
                            nColIndex = 1;

                            foreach (AxisType t in _config.ListDetailDataType)
                            {
                                AddDetailCell(sw, t, lastStepInfo, _dicNdc[strkey], i2, nRowIndex, ref nColIndex, _dicNdc[strkey].TestInfo, strkey);
                            }

                            _btsExcel.AddRowTail(sw);

                            bFirst = false;

                            nRowIndex++;
                        }
                        // Counts every record scanned, written or filtered out, so it doubles as
                        // the resume position.
                        _rowIndex++;
                        UpdataProgress();

                        // Aux columns may have moved the cursor, so the main record is sought
                        // again before reading its IDs for the next comparison.
                        ndc.Seek(0, i2);
                        lastCycleID = ndc.CycleID();
                        lastStepID = ndc.StepID();
                        nStepIndex = ndc.StepIndex();
                        lastChgCount = ndc.StepChgCount();
                    }
                    if (bFirst)
                    {
                        _btsExcel.AddRowTail(sw);
                        nRowIndex++;
                    }
                    // Added after a full pass over the item.
                    dataCount += ndc.DataCount();
                }
            }
        }
        /// <summary>
        /// 导出纵向循环式记录层
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="nSheetIndex"></param>
        private void ExportDetailVertical2(StreamWriter sw, int nSheetIndex)
        {
            int nRowIndex = 0;
            // The progress total sums each item's longest step, since one row is written per
            // record index.
            if (nSheetIndex == 0)
            {
                _rowCount = 0;
                _rowIndex = 0;
                foreach (ExportItem export in _currTask.ListTaskInfo)
                {
                    string strkey = export.Key;
                    _allChlLineData.AddChl(strkey);
                    if (_dicCycles.ContainsKey(strkey) && _dicNdc.ContainsKey(strkey))
                    {
                        uint nMaxDataCount = 0;
                        foreach (Curve.CycleParam cycle in _dicCycles[strkey].ListCycle)
                        {
                            foreach (Curve.StepParam step in cycle.ListStep)
                            {
                                if (step.DataCount > nMaxDataCount)
                                {
                                    nMaxDataCount = step.DataCount;
                                }
                            }
                        }
                        _rowCount += (int)nMaxDataCount;
                    }
                }
                UpdataProgress();
            }
            // Items are written one after another, each with its own name row, title row and data
            // block.
            for (int i = 0; i < _currTask.ListTaskInfo.Count; i++)
            {
                ExportDetailVertical2SingleChl(sw, ref nRowIndex, _currTask.ListTaskInfo[i]);
            }
        }
        /// <summary>
        /// 导出单个通道纵向循环式记录层
        /// </summary>
        /// <param name="sw"></param>
        /// <param name="nRowIndex"></param>
        /// <param name="exportItem"></param>
        private void ExportDetailVertical2SingleChl(StreamWriter sw, ref int nRowIndex, ExportItem exportItem)
        {
            // Aux column layout is always taken from the first item in the task, the same as in
            // the title row.
            string strkey = _currTask.ListTaskInfo[0].Key;
            List<AuxDataTypeWithFlag> listAuxData = new List<AuxDataTypeWithFlag>();
            if (_dicNdc.ContainsKey(strkey))
            {
                listAuxData = _dicNdc[strkey].TestInfo.ListAuxData;
            }
            //先取有效数量最多的行数
            uint maxDataRow = 0;
            // listStep and listInfo are filled together, so index k in one matches index k in the
            // other.
            List<Common.Nda.Curve.StepParam> listStep = new List<Common.Nda.Curve.StepParam>();
            List<LastStepInfo> listInfo = new List<LastStepInfo>();
            // Items without statistics or an open source leave both lists empty and write nothing.
            if (_dicCycles.ContainsKey(exportItem.Key) && _dicNdc.ContainsKey(exportItem.Key))
            {
                foreach (Common.Nda.Curve.CycleParam cycle in _dicCycles[exportItem.Key].ListCycle)
                {
                    if (!_config.CycleRange.IsValidCycle(cycle.CycleID))
                    {
                        continue;
                    }
                    // Reset at each cycle, so the first step of every cycle has zero base totals.
                    Common.Nda.Curve.StepParam lastStep = null;
                    foreach (Common.Nda.Curve.StepParam step in cycle.ListStep)
                    {
                        if (!_config.StepRange.IsValidCycle(step.StepID))
                        {
                            continue;
                        }
                        listStep.Add(step);
                        if (step.DataCount > maxDataRow)
                        {
                            maxDataRow = step.DataCount;
                        }

                        LastStepInfo lastInfo = new LastStepInfo();
                        // Per-step totals are fixed in advance here because each column group
                        // belongs to one step, unlike the row-by-row lookup in the other layouts.
                        lastInfo.dTotalTime = step.LastStepTotalTime;
                        lastInfo.nStepIndex = step.StepIndex;
                        lastInfo.nCycleID = cycle.CycleID;
                        lastInfo.CurrStep = step;
                        if (lastStep != null)
                        {
                            // The previous step's running totals are used as the base when
                            // capacity accumulation is on. Charge steps carry charge totals, and
                            // other steps carry discharge totals.
                            if (StepType.IsCharge(lastStep.StepTypee))
                            {
                                lastInfo.dTotalCap = lastStep.TotalCCap;
                                lastInfo.dTotalEng = lastStep.TotalCEng;
                            }
                            else
                            {
                                lastInfo.dTotalCap = lastStep.TotalDCap;
                                lastInfo.dTotalEng = lastStep.TotalDEng;
                            }
                            lastInfo.dTotalCCap = lastStep.TotalCCap;
                            lastInfo.dTotalDCap = lastStep.TotalDCap;
                            lastInfo.dTotalCEng = lastStep.TotalCEng;
                            lastInfo.dTotalDEng = lastStep.TotalDEng;
                        }
                        listInfo.Add(lastInfo);

                        lastStep = step;
                    }
                }
            }
            // An item with no records in range writes nothing, not even its name.
            if (maxDataRow <= 0)
            {
                return;
            }
            //通道名
            _btsExcel.AddRowHead(sw, nRowIndex, 0);
            CT_Cell cell;
            if (!string.IsNullOrWhiteSpace(exportItem.FilePath))
            {
                cell = _btsExcel.GetCellValue(Path.GetFileNameWithoutExtension(exportItem.FilePath));
            }
            else if (!string.IsNullOrWhiteSpace(exportItem.CustomName))
            {
                cell = _btsExcel.GetCellValue(exportItem.CustomName);
            }
            else
            {
                cell = _btsExcel.GetCellValue(string.Format("CH{0}-{1}", exportItem.Chl.UnitID, exportItem.Chl.ChlID));
            }
            _btsExcel.AddCell(sw, nRowIndex, 0, cell.v, cell.t, cell.s);
            _btsExcel.AddRowTail(sw);
            nRowIndex++;

            // Titles repeat once per step in range.
            WriteTitleRow(sw, ref nRowIndex, _config.ListDetailDataType, listAuxData, listStep.Count, Common.Nda.Curve.DataType.DATA_FROM_CHANNEL);
            // Example: steps of 5, 3 and 4 records give 5 rows. On rows 3 and 4 the second step's
            // group is blank.
            for (int r = 0; r < maxDataRow; r++)
            {
                _btsExcel.AddRowHead(sw, nRowIndex, 0);
                // Every row starts at column 0, since Vertical2 record sheets have no name column.
                int nColIndex = 0;

                for (int k = 0; k < listStep.Count; k++)
                {
                    // 16384 is the Excel column limit. Steps that would not fit are dropped from
                    // the row.
                    if ((nColIndex + _config.ListDetailDataType.Count) >= 16384)
                    {
                        break;
                    }
                    Common.Nda.Curve.StepParam step = listStep[k];
                    LastStepInfo lastInfo = listInfo[k];
                    // Steps have different lengths. A step that has run out leaves its column
                    // group blank so later steps stay in their own columns.
                    if (step.StartSeqID + r > step.EndSeqID)
                    {
                        nColIndex += GetAuxDataCount(_config.ListDetailDataType, _dicCycles[exportItem.Key].TestInfo.ListAuxData);
                        continue;
                    }
                    Common.Nda.IBTSFile ndc = _dicNdc[exportItem.Key].BtsFile;
                    if (_dicNdc[exportItem.Key].LastData == null)
                    {
                        _dicNdc[exportItem.Key].LastData = ndc.Clone();
                    }
                    else if (_dicNdc[exportItem.Key].LastData.SeqID(true) != ndc.SeqID(true))
                    {
                        if (ndc.CurrAuxKey() == 0)
                        {
                            ndc.Clone(_dicNdc[exportItem.Key].LastData);
                        }
                    }
                    // Row r reads the r-th record of each step, counted from the step's start
                    // sequence.
                    ndc.Seek(0, (uint)(step.StartSeqID + r));
                    if (!ndc.IsOK())
                    {
                        // An unreadable record leaves its group blank but keeps the columns
                        // aligned.
                        nColIndex += GetAuxDataCount(_config.ListDetailDataType, _dicCycles[exportItem.Key].TestInfo.ListAuxData);
                        continue;
                    }
                    foreach (AxisType t in _config.ListDetailDataType)
                    {
                        AddDetailCell(sw, t, lastInfo, _dicNdc[exportItem.Key], (uint)(step.StartSeqID + r), nRowIndex, ref nColIndex, _dicNdc[exportItem.Key].TestInfo, exportItem.Key);
                    }
                }
                _btsExcel.AddRowTail(sw);
                nRowIndex++;
                _rowIndex++;
                UpdataProgress();
            }
        }

        /// <summary>
        /// Writes one axis of one record, which is several cells for aux axes, and advances
        /// nColIndex by the cells written.
        /// </summary>
        private void AddDetailCell(StreamWriter sw, AxisType axisType, LastStepInfo lastStepInfo, FileInfo fileInfo, uint nSeqID, int nRowIndex, ref int nColIndex, ExportDataTestInfo testInfo, string strChlKey)
        {
            // Makes sure a chart entry exists for the item even when no line chart is exported.
            ChlLineData chlLineData = _allChlLineData.AddChl(strChlKey);
            List<AuxDataTypeWithFlag> listAuxData = _dicCycles[strChlKey].TestInfo.ListAuxData;
            Common.Nda.IBTSFile ndc = fileInfo.BtsFile;
            CT_Cell cell;
            // The display unit comes from the axis and the channel's rate type.
            UnitIndex u = GetLgUnitIndex(axisType, testInfo.GetRateType());
            if (IsAuxData(axisType))
            {
                // Aux matching here uses the channel's rate type for the axis unit type.
                Common.Unit.type type = Curve.UnitType(axisType, testInfo.GetRateType());
                foreach (AuxDataTypeWithFlag auxData in listAuxData)
                {
                    Common.Unit.type u2 = AuxDataType.UnitType(auxData.AuxDataTypee);
                    //需要找到对应项
                    if (type == u2)
                    {
                        // Aux values are read by moving the cursor to that aux key at the same
                        // sequence number. Later columns seek back to the main record themselves.
                        ndc.Seek(auxData.AuxKey, nSeqID);
                        // An unreadable aux record still uses up its column.
                        if (!ndc.IsOK())
                        {
                            nColIndex++;
                            continue;
                        }
                        // The decimal count depends on the record's current range from
                        // CurStepRangeF.
                        string strRadio = _sysConfig.SysUnit.GetRadioStr(GetLgUnitIndex(axisType, testInfo.GetRateType()), ndc.CurStepRangeF());
                        uint nStyle = GetStyle(GetLgUnitIndex(axisType, testInfo.GetRateType()), ndc.CurStepRangeF());
                        if (axisType == AxisType.TYPE_TEMPERATURE_ID)
                        {
                            double dValue = Curve.ToDisplayValue(ndc, AxisType.TYPE_TEMPERATURE_ID, u);
                            dValue = _btsExcel.SetPointCount(dValue, strRadio);
                            cell = _btsExcel.GetCellValue(dValue);
                        }
                        else if (axisType == AxisType.TYPE_NDC_GET_AND_ERROR_V_ID)
                        {
                            double dValue = Curve.ToDisplayValue(ndc, AxisType.TYPE_NDC_GET_AND_ERROR_V_ID, u);
                            dValue = _btsExcel.SetPointCount(dValue, strRadio);
                            cell = _btsExcel.GetCellValue(dValue);
                        }
                        else
                        {
                            // Other aux axes write an empty cell so the column stays in place.
                            cell = new CT_Cell();
                        }
                        _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, nStyle);
                    }
                }
            }
            else
            {
                uint nStyle;
                if (axisType == AxisType.TYPE_DELTA_V_ID)
                {
                    nStyle = GetStyle(u, ndc.CurStepRangeF());
                    ndc.Seek(0, nSeqID);
                    if (!ndc.IsOK())
                    {
                        // A blank cell still advances the column.
                        cell = _btsExcel.GetCellValue("");
                        _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, nStyle);
                        return;
                    }
                    // ΔV is the gap between the main voltage (key 0) and the value under key 1 at
                    // the same record. Example: 3.650 and 3.642 give 0.008. If either record is
                    // unreadable, the cell is left blank.
                    double dValue2 = Curve.ToDisplayValue(ndc, AxisType.TYPE_DETAIL_VOLTAGE_ID, u);
                    ndc.Seek(1, nSeqID);
                    if (!ndc.IsOK())
                    {
                        cell = _btsExcel.GetCellValue("");
                        _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, nStyle);
                        return;
                    }
                    // The second value is read as the TYPE_NDC_GET_AND_ERROR_V axis under key 1.
                    double dValue3 = Curve.ToDisplayValue(ndc, AxisType.TYPE_NDC_GET_AND_ERROR_V_ID, u);
                    double dValue = Math.Abs(dValue2 - dValue3);
                    string strRadio = _sysConfig.SysUnit.GetRadioStr(u, ndc.CurStepRangeF());
                    dValue = _btsExcel.SetPointCount(dValue, strRadio);
                    cell = _btsExcel.GetCellValue(dValue);
                    _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, nStyle);
                    return;
                }
                if (axisType == AxisType.TYPE_ACIR2_ID)
                {
                    double dValue = Curve.GetContactIR(ndc);//接触内阻与放电倍率无关，不会出现直流内阻
                    // Converted to the display unit before rounding.
                    dValue = SystemUnit.ToDisplayValue(dValue, u);
                    nStyle = GetStyle(u, ndc.CurStepRangeF());
                    string strRadio = _sysConfig.SysUnit.GetRadioStr(u, ndc.CurStepRangeF());
                    dValue = _btsExcel.SetPointCount(dValue, strRadio);
                    cell = _btsExcel.GetCellValue(dValue);
                    _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, nStyle);
                    return;
                }
                if (axisType == AxisType.TYPE_DQDV_ID)
                {
                    // dQ/dV needs the previous record, which LastData holds.
                    double dValue = Curve.GetDQDV(ndc, fileInfo.LastData);
                    nStyle = GetStyle(u, ndc.CurStepRangeF());
                    string strRadio = _sysConfig.SysUnit.GetRadioStr(u, ndc.CurStepRangeF());
                    dValue = _btsExcel.SetPointCount(dValue, strRadio);
                    cell = _btsExcel.GetCellValue(dValue);
                    _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, nStyle);
                    return;
                }
                // The barcode is the same on every record row and comes from the test info.
                if (axisType == AxisType.AUX_TYPE28_ID)
                {
                    cell = _btsExcel.GetCellValue(testInfo.Barcode);
                    nStyle = GetStyle(u, ndc.CurStepRangeF());
                    _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, nStyle);
                    return;
                }
                // Seeks the main record again because earlier columns may have left the cursor on
                // an aux key.
                ndc.Seek(0, nSeqID);
                nStyle = GetStyle(GetLgUnitIndex(axisType, testInfo.GetRateType()), ndc.CurStepRangeF());
                if (!ndc.IsOK())
                {
                    cell = _btsExcel.GetCellValue("");
                    _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, nStyle);
                    return;
                }
                string strRadio2 = _sysConfig.SysUnit.GetRadioStr(GetLgUnitIndex(axisType, testInfo.GetRateType()), ndc.CurStepRangeF());
                if (axisType == AxisType.TYPE_ABS_TIME_ID)
                {
                    // A bad timestamp is logged and written as an empty cell instead of stopping
                    // the export.
                    try
                    {
                        cell = _btsExcel.GetCellValue(ndc.ATime().ToString("yyyy-MM-dd HH:mm:ss"));
                    }
                    catch(Exception ex)
                    {
                        LogFile.LogErr($"AddDetailCell {ex.Message} {ndc.ATime()}, seqID:{ndc.SeqID(true) }");
                        cell = _btsExcel.GetCellValue("");
                    }
                }
                else if (axisType == AxisType.TYPE_TOTALTIME_ID)
                {
                    // Example: a total of 3600 before the step and 120 into it gives 3720.
                    cell = GetTimeCell(lastStepInfo.dTotalTime + ndc.TestTime(), u, strRadio2);
                }
                else if (axisType == AxisType.TYPE_RECORD_TIME_ID)
                {
                    // Record time alone, without the step's starting total.
                    cell = GetTimeCell(ndc.TestTime(), u, strRadio2);
                }
                else if (axisType == AxisType.AUX_TYPE4_ID)
                {
                    //容量支持累计
                    double dValue;
                    // With accumulation on, the previous step's running total is added to this
                    // record's value. Example: 500 mAh earlier and 120 mAh now gives 620.
                    if (_config.EnableCapAccumulation)
                    {
                        dValue = SystemUnit.ToDisplayValue(lastStepInfo.dTotalCap, u) + Curve.ToDisplayValue(ndc, AxisType.AUX_TYPE4_ID, u);
                    }
                    else
                    {
                        dValue = Curve.ToDisplayValue(ndc, AxisType.AUX_TYPE4_ID, u);
                    }
                    //设置小数点
                    dValue = _btsExcel.SetPointCount(dValue, strRadio2);
                    cell = _btsExcel.GetCellValue(dValue);
                }
                else if (axisType == AxisType.TYPE_RATE_CAP_ID)
                {
                    if (_config.EnableCapAccumulation)
                    {
                        // The base total is added before the rate is computed, in mAh.
                        cell = GetCapRateCell(testInfo, ndc, lastStepInfo.dTotalCap, AxisType.AUX_TYPE4_ID, ref nStyle);
                    }
                    else
                    {
                        cell = GetCapRateCell(testInfo, ndc, 0, AxisType.AUX_TYPE4_ID, ref nStyle);
                    }
                }
                else if (axisType == AxisType.AUX_TYPE5_ID)
                {
                    // Charge columns show a dash on steps without capacity and on discharge steps,
                    // and discharge columns mirror this, as on the step sheet.
                    if (!StepType.HaveCap((StepType.type)ndc.StepType()) || StepType.IsDisCharge((StepType.type)ndc.StepType()))
                    {
                        cell = _btsExcel.GetCellValue("-");
                    }
                    else
                    {
                        double dValue;
                        if (_config.EnableCapAccumulation)
                        {
                            // The base here is the previous step's charge total, not the
                            // direction-based total.
                            dValue = SystemUnit.ToDisplayValue(lastStepInfo.dTotalCCap, u) + Curve.ToDisplayValue(ndc, AxisType.AUX_TYPE5_ID, u);
                        }
                        else
                        {
                            dValue = Curve.ToDisplayValue(ndc, AxisType.AUX_TYPE5_ID, u);
                        }
                        //设置小数点
                        dValue = _btsExcel.SetPointCount(dValue, strRadio2);
                        cell = _btsExcel.GetCellValue(dValue);
                    }
                }
                else if (axisType == AxisType.AUX_TYPE37_ID)
                {
                    if (!StepType.HaveCap((StepType.type)ndc.StepType()) || StepType.IsDisCharge((StepType.type)ndc.StepType()))
                    {
                        cell = _btsExcel.GetCellValue("-");
                    }
                    else
                    {
                        if (_config.EnableCapAccumulation)
                        {
                            cell = GetCapRateCell(testInfo, ndc, lastStepInfo.dTotalCCap, AxisType.AUX_TYPE5_ID, ref nStyle);
                        }
                        else
                        {
                            cell = GetCapRateCell(testInfo, ndc, 0, AxisType.AUX_TYPE5_ID, ref nStyle);
                        }
                    }
                }
                else if (axisType == AxisType.AUX_TYPE6_ID)
                {
                    if (!StepType.HaveCap((StepType.type)ndc.StepType()) || StepType.IsCharge((StepType.type)ndc.StepType()))
                    {
                        cell = _btsExcel.GetCellValue("-");
                    }
                    else
                    {
                        double dValue;
                        if (_config.EnableCapAccumulation)
                        {
                            dValue = SystemUnit.ToDisplayValue(lastStepInfo.dTotalDCap, u) + Curve.ToDisplayValue(ndc, AxisType.AUX_TYPE6_ID, u);
                        }
                        else
                        {
                            dValue = Curve.ToDisplayValue(ndc, AxisType.AUX_TYPE6_ID, u);
                        }
                        //设置小数点
                        dValue = _btsExcel.SetPointCount(dValue, strRadio2);
                        cell = _btsExcel.GetCellValue(dValue);
                    }
                }
                else if (axisType == AxisType.AUX_TYPE38_ID)
                {
                    if (!StepType.HaveCap((StepType.type)ndc.StepType()) || StepType.IsCharge((StepType.type)ndc.StepType()))
                    {
                        cell = _btsExcel.GetCellValue("-");
                    }
                    else
                    {
                        if (_config.EnableCapAccumulation)
                        {
                            cell = GetCapRateCell(testInfo, ndc, lastStepInfo.dTotalDCap, AxisType.AUX_TYPE6_ID, ref nStyle);
                        }
                        else
                        {
                            cell = GetCapRateCell(testInfo, ndc, 0, AxisType.AUX_TYPE6_ID, ref nStyle);
                        }
                    }
                }
                else if (axisType == AxisType.TYPE_RATE_ENG_ID)
                {
                    if (_config.EnableCapAccumulation)
                    {
                        cell = GetEngRateCell(testInfo, ndc, lastStepInfo.dTotalEng, AxisType.AUX_TYPE7_ID, ref nStyle);
                    }
                    else
                    {
                        cell = GetEngRateCell(testInfo, ndc, 0, AxisType.AUX_TYPE7_ID, ref nStyle);
                    }
                }
                else if (axisType == AxisType.AUX_TYPE8_ID)
                {
                    if (!StepType.HaveCap((StepType.type)ndc.StepType()) || StepType.IsDisCharge((StepType.type)ndc.StepType()))
                    {
                        cell = _btsExcel.GetCellValue("-");
                    }
                    else
                    {
                        double dValue;
                        if (_config.EnableCapAccumulation)
                        {
                            dValue = SystemUnit.ToDisplayValue(lastStepInfo.dTotalCEng, u) + Curve.ToDisplayValue(ndc, AxisType.AUX_TYPE8_ID, u);
                        }
                        else
                        {
                            dValue = Curve.ToDisplayValue(ndc, AxisType.AUX_TYPE8_ID, u);
                        }
                        //设置小数点
                        dValue = _btsExcel.SetPointCount(dValue, strRadio2);
                        cell = _btsExcel.GetCellValue(dValue);
                    }
                }
                else if (axisType == AxisType.AUX_TYPE7_ID)
                {
                    //容量支持累计
                    double dValue;
                    if (_config.EnableCapAccumulation)
                    {
                        dValue = SystemUnit.ToDisplayValue(lastStepInfo.dTotalEng, u) + Curve.ToDisplayValue(ndc, AxisType.AUX_TYPE7_ID, u);
                    }
                    else
                    {
                        dValue = Curve.ToDisplayValue(ndc, AxisType.AUX_TYPE7_ID, u);
                    }
                    //设置小数点
                    dValue = _btsExcel.SetPointCount(dValue, strRadio2);
                    cell = _btsExcel.GetCellValue(dValue);
                }
                else if (axisType == AxisType.AUX_TYPE56_ID)
                {
                    if (!StepType.HaveCap((StepType.type)ndc.StepType()) || StepType.IsDisCharge((StepType.type)ndc.StepType()))
                    {
                        cell = _btsExcel.GetCellValue("-");
                    }
                    else
                    {
                        if (_config.EnableCapAccumulation)
                        {
                            cell = GetEngRateCell(testInfo, ndc, lastStepInfo.dTotalCEng, AxisType.AUX_TYPE8_ID, ref nStyle);
                        }
                        else
                        {
                            cell = GetEngRateCell(testInfo, ndc, 0, AxisType.AUX_TYPE8_ID, ref nStyle);
                        }
                    }
                }
                else if (axisType == AxisType.AUX_TYPE9_ID)
                {
                    if (!StepType.HaveCap((StepType.type)ndc.StepType()) || StepType.IsCharge((StepType.type)ndc.StepType()))
                    {
                        cell = _btsExcel.GetCellValue("-");
                    }
                    else
                    {
                        double dValue;
                        if (_config.EnableCapAccumulation)
                        {
                            dValue = SystemUnit.ToDisplayValue(lastStepInfo.dTotalDEng, u) + Curve.ToDisplayValue(ndc, AxisType.AUX_TYPE9_ID, u);
                        }
                        else
                        {
                            dValue = Curve.ToDisplayValue(ndc, AxisType.AUX_TYPE9_ID, u);
                        }
                        //设置小数点
                        dValue = _btsExcel.SetPointCount(dValue, strRadio2);
                        cell = _btsExcel.GetCellValue(dValue);
                    }
                }
                else if (axisType == AxisType.AUX_TYPE57_ID)
                {
                    if (!StepType.HaveCap((StepType.type)ndc.StepType()) || StepType.IsCharge((StepType.type)ndc.StepType()))
                    {
                        cell = _btsExcel.GetCellValue("-");
                    }
                    else
                    {
                        if (_config.EnableCapAccumulation)
                        {
                            cell = GetEngRateCell(testInfo, ndc, lastStepInfo.dTotalDEng, AxisType.AUX_TYPE9_ID, ref nStyle);
                        }
                        else
                        {
                            cell = GetEngRateCell(testInfo, ndc, 0, AxisType.AUX_TYPE9_ID, ref nStyle);
                        }
                    }
                }
                else if (axisType == AxisType.TYPE_ID_STEPNUM)
                {
                    //工步序号
                    cell = _btsExcel.GetCellValue((double)(lastStepInfo.nStepIndex));
                    // The step index comes from the looked-up step, not from the record.
                    nStyle = _btsExcel.Style0;
                }
                else if (axisType == AxisType.AUX_TYPE48_ID)
                {
                    //工步ID
                    cell = _btsExcel.GetCellValue((double)(ndc.StepID()));
                    nStyle = _btsExcel.Style0;
                }
                else if (axisType == AxisType.TYPE_SEQ_ID)
                {
                    cell = _btsExcel.GetCellValue((double)(ndc.SeqID(true)));
                    nStyle = _btsExcel.Style0;
                }
                //添加循环数
                else if (axisType == AxisType.AUX_TYPE49_ID)
                {
                    cell = _btsExcel.GetCellValue((double)(lastStepInfo.nCycleID));
                    nStyle = _btsExcel.Style0;
                }
                else if (axisType == AxisType.TYPE_STEP_TYPE_ID)
                {
                    //添加工步类型
                    cell = _btsExcel.GetCellValue(StepTypeText((StepType.type)ndc.StepType()));
                    nStyle = _btsExcel.Style0;
                }
                else if (axisType == AxisType.TYPE_DETAIL_VOLTAGE_ID || axisType == AxisType.AUX_TYPE3_ID || axisType == AxisType.TYPE_NDC_REC_GET_V_ID)
                {
                    double dValue = Curve.ToDisplayValue(ndc, axisType, u);
                    dValue = _btsExcel.SetPointCount(dValue, strRadio2);

                    //以防万一-0.000
                    if (axisType == AxisType.AUX_TYPE3_ID && _sysConfig.sysSet.ExportCurrAbs)
                    {
                        dValue = Math.Abs(dValue);
                    }
                    cell = _btsExcel.GetCellValue(dValue);
                }
                else if (axisType == AxisType.TYPE_INTERVALED_CAPCITY_ID)
                {
                    double dProcess = 0;
                    // CurrStep is set by GetLastStepTotalCapEng or by the Vertical2 preparation.
                    // Without it the value is 0.
                    Curve.StepParam tmpStep = lastStepInfo.CurrStep;
                    if (_config.EnableCapAccumulation)
                    {
                        if (tmpStep != null && !BTS.IsZero(tmpStep.AccumulationCapInCycle))
                        {
                            double dValue;
                            // In accumulation mode, a step that is neither charge nor discharge
                            // shows only the capacity before it.
                            if (StepType.IsCharge((StepType.type)ndc.StepType()))
                            {
                                // The record capacity already comes in display units through
                                // SysUnit, and the step's earlier capacity is converted to match.
                                dValue = ndc.CCap(_sysConfig.SysUnit) + _sysConfig.SysUnit.ToDisplayCap(tmpStep.LastStepCap);
                            }
                            else if (StepType.IsDisCharge((StepType.type)ndc.StepType()))
                            {
                                dValue = ndc.DCap(_sysConfig.SysUnit) + _sysConfig.SysUnit.ToDisplayCap(tmpStep.LastStepCap);
                            }
                            else
                            {
                                dValue = _sysConfig.SysUnit.ToDisplayCap(tmpStep.LastStepCap);
                            }
                            // Progress within a cycle with accumulation: capacity so far over the
                            // cycle's accumulated capacity. Example: 300 + 200 of 1000 gives 50 %.
                            dProcess = dValue * 100.0 / _sysConfig.SysUnit.ToDisplayCap(tmpStep.AccumulationCapInCycle);
                        }
                    }
                    else if (tmpStep != null && !BTS.IsZero(tmpStep.Cap))
                    {
                        if (StepType.IsCharge((StepType.type)ndc.StepType()))
                        {
                            // Without accumulation it is this record's capacity over the step's
                            // own charge or discharge capacity. A step with zero capacity gives 0.
                            dProcess = ndc.CCap(_sysConfig.SysUnit) * 100.0 / _sysConfig.SysUnit.ToDisplayCap(tmpStep.CCap);
                        }
                        else if (StepType.IsDisCharge((StepType.type)ndc.StepType()))
                        {
                            dProcess = ndc.DCap(_sysConfig.SysUnit) * 100.0 / _sysConfig.SysUnit.ToDisplayCap(tmpStep.DCap);
                        }
                    }
                    cell = _btsExcel.GetCellValue(dProcess);
                    // Written as a two-decimal percentage.
                    nStyle = _btsExcel.GetStyle(2);
                }
                else
                {
                    // Unsupported types write an empty cell but still use up their column.
                    cell = new CT_Cell();
                }
                //曲线需要DataReplace，循环层需要DataSurface
                if (_config.ExportCurve && _config.GraphTypee == GFReportConfig.GraphType.LineChart)
                {
                    // Record-sheet blocks are kept apart from cycle-sheet blocks in ChlLineData.
                    LineData lineData = chlLineData.AddDetailAxis(axisType);
                    LineRect rect = null;
                    if (lineData.ListRect.Count > 0 && lineData.DicRect.ContainsKey(nColIndex))
                    {
                        rect = lineData.DicRect[nColIndex];
                    }
                    if (rect == null)
                    {
                        rect = new LineRect();
                        rect.Col = nColIndex;
                        rect.StartRow = nRowIndex;
                        lineData.ListRect.Add(rect);
                        lineData.DicRect[nColIndex] = rect;
                    }
                    rect.EndRow = nRowIndex;
                }
                _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cell.v, cell.t, nStyle);
            }
        }

        /// <summary>
        /// Adds the base capacity to the record's value, both in mAh, then computes the rate with
        /// the record's current range for decimals.
        /// </summary>
        private CT_Cell GetCapRateCell(ExportDataTestInfo testInfo, Common.Nda.IBTSFile ndc, double dBaseCap, AxisType t, ref uint nStyle)
        {
            double dValue = SystemUnit.ToDisplayValue(dBaseCap,UnitIndex.MAh_ID) + Curve.ToDisplayValue(ndc, t, UnitIndex.MAh_ID);

            return GetRate(testInfo, dValue, true, ndc.CurStepRangeF(), ref nStyle);
        }

        /// <summary>
        /// Same as GetCapRateCell but in mWh, for energy rates.
        /// </summary>
        private CT_Cell GetEngRateCell(ExportDataTestInfo testInfo, Common.Nda.IBTSFile ndc, double dBaseEng, AxisType t, ref uint nStyle)
        {
            double dValue = SystemUnit.ToDisplayValue(dBaseEng, UnitIndex.MWh_ID) + Curve.ToDisplayValue(ndc, t, Common.Unit.UnitIndex.MWh_ID);

            return GetRate(testInfo, dValue, false, ndc.CurStepRangeF(), ref nStyle);
        }

        /// <summary>
        /// Divides a capacity or energy by the battery mass field, converted with a unit that
        /// depends on the rate type. Rate types are tested as ordered groups.
        /// </summary>
        private CT_Cell GetRate(ExportDataTestInfo testInfo, double dValue, bool bCap, float fCurrRange, ref uint nStyle)
        {
            CT_Cell cell;
            double dBatteryMass = 0.0;
            // Rates need a numeric battery mass. A missing or non-numeric mass writes "-".
            if (double.TryParse(testInfo.GetBatteryMass(), out dBatteryMass))
            {
                // The rate unit and decimals come from the rate type and from whether a capacity
                // or an energy is given.
                Common.Unit.UnitIndex u = Step.GetRateUnit(_sysConfig.SysUnit, testInfo.GetRateType(), bCap);
                Common.Unit.type type = Common.Unit.GetUnitType(u);
                string strRadio = _sysConfig.SysUnit.GetRadioStr(u, fCurrRange);
                // The style follows the rate unit's decimal count.
                nStyle = _btsExcel.GetStyle(int.Parse(strRadio));
                
                //Step.RateType_gALL可能划到流速，实际测试数据是流速，所以按照流速计算，只能按记录层的倍率类型早无效
                if(testInfo.GetRateType() <= Step.RateType.C_RATE_PER_WITHOUT_V)
                {
                    dBatteryMass = SystemUnit.ToDisplayValue(dBatteryMass, UnitIndex.mL_ID);
                    double dRate = dValue / dBatteryMass;
                    //倍率单位均为小时，时间*倍率单位，得1/time,时间单位转成小时并取倒数，就是倍率
                    double dResult = _sysConfig.SysUnit.ToDisplayValue(SystemUnit.ToBaseValue(dRate, Common.Unit.UnitIndex.HOUR_ID), type);

                    dValue = _btsExcel.SetPointCount(dResult, strRadio);

                    cell = _btsExcel.GetCellValue(dValue);
                }
                else if(testInfo.GetRateType() <= Step.RateType.ELEC_DENSE_PER_WITHOUT_V)
                {
                    dBatteryMass = SystemUnit.ToDisplayValue(dBatteryMass, UnitIndex.A_m2_ID);
                    double dRate = dValue / dBatteryMass;
                    // Here the value per converted mass is rounded directly, with no hour
                    // conversion.
                    dValue = _btsExcel.SetPointCount(dRate, strRadio);

                    cell = _btsExcel.GetCellValue(dValue);
                }
                else if(testInfo.GetRateType() <= Step.RateType.CUR_PER_WITHOUT_V)
                {
                    dBatteryMass = SystemUnit.ToDisplayValue(dBatteryMass, UnitIndex.A_ID);
                    double dRate = dValue / dBatteryMass;
                    dValue = _btsExcel.SetPointCount(dRate, strRadio);

                    cell = _btsExcel.GetCellValue(dValue);
                }
                else if(testInfo.GetRateType() <= Step.RateType.VOLT_PER_WITHOUT_V)
                {
                    dBatteryMass = SystemUnit.ToDisplayValue(dBatteryMass, UnitIndex.V_RATE_ID);
                    double dRate = dValue / dBatteryMass;
                    dValue = _btsExcel.SetPointCount(dRate, strRadio);

                    cell = _btsExcel.GetCellValue(dValue);
                }
                else
                {
                    // Rate types past the listed groups write a dash.
                    cell = _btsExcel.GetCellValue("-");
                }
            }
            else
            {
                cell = _btsExcel.GetCellValue("-");
            }
            return cell;
        }
        /// <summary>
        /// 取指定类型的单位
        /// </summary>
        /// <param name="t"></param>
        /// <param name="rateType"></param>
        /// <returns></returns>
        private UnitIndex GetLgUnitIndex(AxisType t, Step.RateType rateType)
        {
            return _sysConfig.SysUnit.GetUnitIndex(Curve.UnitType(t, rateType));
        }
        /// <summary>
        /// 获取上一个工步的累计容量、能量以及总时间
        /// </summary>
        /// <param name="listCycle"></param>
        /// <param name="nSeqID"></param>
        /// <param name="stepType"></param>
        /// <param name="lastStepInfo"></param>
        /// <param name="cycleData"></param>
        private void GetLastStepTotalCapEng(List<Common.Nda.Curve.CycleParam> listCycle, uint nSeqID, StepType.type stepType, LastStepInfo lastStepInfo, ref Common.Nda.Curve.CycleParam cycleData)
        {
            // Results are reset first, so a sequence number outside every step leaves cycleData
            // null and all totals zero.
            cycleData = null;
            lastStepInfo.dTotalCap = 0;
            lastStepInfo.dTotalEng = 0;
            lastStepInfo.dTotalTime = 0;
            lastStepInfo.dTotalCCap = 0;
            lastStepInfo.dTotalDCap = 0;
            lastStepInfo.dTotalCEng = 0;
            lastStepInfo.dTotalDEng = 0;
            lastStepInfo.CurrStep = null;
            // The break only leaves the step loop, so later cycles are still scanned.
            foreach (Common.Nda.Curve.CycleParam cycle in listCycle)
            {
                for (int i = 0; i < cycle.ListStep.Count; i++)
                {
                    // Steps are matched by sequence-number range, inclusive at both ends.
                    if (cycle.ListStep[i].StartSeqID <= nSeqID && cycle.ListStep[i].EndSeqID >= nSeqID)
                    {
                        // Total time, step index and cycle come from the matched step itself.
                        lastStepInfo.dTotalTime = cycle.ListStep[i].LastStepTotalTime;
                        lastStepInfo.nStepIndex = cycle.ListStep[i].StepIndex;
                        lastStepInfo.nCycleID = cycle.CycleID;
                        // The first step of a cycle has no predecessor, so its base totals stay
                        // zero.
                        if (i > 0)
                        {
                            // The base direction follows the record's step type passed in, not the
                            // previous step's type.
                            if (StepType.IsCharge(stepType))
                            {
                                lastStepInfo.dTotalCap = cycle.ListStep[i - 1].TotalCCap;
                                lastStepInfo.dTotalEng = cycle.ListStep[i - 1].TotalCEng;
                            }
                            else if (StepType.IsDisCharge(stepType))
                            {
                                lastStepInfo.dTotalCap = cycle.ListStep[i - 1].TotalDCap;
                                lastStepInfo.dTotalEng = cycle.ListStep[i - 1].TotalDEng;
                            }
                            else
                            {
                                // For steps that are neither charge nor discharge, the base is net
                                // charge minus discharge. Example: 120 charged and 100 discharged
                                // gives 20.
                                lastStepInfo.dTotalCap = cycle.ListStep[i - 1].TotalCCap - cycle.ListStep[i - 1].TotalDCap;
                                lastStepInfo.dTotalEng = cycle.ListStep[i - 1].TotalCEng - cycle.ListStep[i - 1].TotalDEng;
                            }
                            // The split totals are always copied, whatever the direction.
                            lastStepInfo.dTotalCCap = cycle.ListStep[i - 1].TotalCCap;
                            lastStepInfo.dTotalDCap = cycle.ListStep[i - 1].TotalDCap;
                            lastStepInfo.dTotalCEng = cycle.ListStep[i - 1].TotalCEng;
                            lastStepInfo.dTotalDEng = cycle.ListStep[i - 1].TotalDEng;
                        }
                        cycleData = cycle;
                        lastStepInfo.CurrStep = cycle.ListStep[i];
                        break;
                    }
                }
            }
        }
        #region 导出曲线
        private void OnWriteCurve(XSSFWorkbook workbook, XSSFSheet sheet, ExportTask task)
        {
            LogFile.LogDebug("导出图表数据");
            // Single mode draws one image row per item. The other mode puts every item on each
            // chart.
            if(_config.GraphModee == GFReportConfig.GraphMode.Single)
            {
                int nChlIndex = 0;
                // One picture row per item. Each item's images start nHeight + 1 rows below the
                // previous one.
                for (int i = 0; i < task.ListTaskInfo.Count; i++)
                {
                    // _listCycle and _listCurveData are shared scratch state for the curve
                    // helpers, reset for each item.
                    _listCycle = null;
                    _listCurveData.Clear();
                    WriteSingleChlCurve(workbook, sheet, task.ListTaskInfo[i], nChlIndex++);
                }
            }
            else
            {
                //单纯通道不同的数据画到一个图表上
                WriteCompareChlCurve(workbook, sheet, task);
            }
        }
        /// <summary>
        /// 在一行写一个通道的数据
        /// </summary>
        /// <param name="workbook"></param>
        /// <param name="sheet"></param>
        /// <param name="exportItem"></param>
        /// <param name="nChlIndex"></param>
        private void WriteSingleChlCurve(XSSFWorkbook workbook, XSSFSheet sheet, ExportItem exportItem, int nChlIndex)
        {
            int nHeight = 9;
            int nWidth = 36;
            // Row 0 is created once and shared by all items' name cells.
            if (sheet.GetRow(0) == null)
            {
                sheet.CreateRow(0);
            }
            // The channel name goes in row 0, in the column where that item's block starts.
            NPOI.SS.UserModel.ICell cell = sheet.GetRow(0).CreateCell(nChlIndex * (nHeight + 1));
            // Example: item 2 has its name in column 20 of row 0, and its images are placed at
            // offset 20.
            if (!string.IsNullOrWhiteSpace(exportItem.FilePath))
            {
                cell.SetCellValue(Path.GetFileName(exportItem.FilePath));
            }
            else if (!string.IsNullOrWhiteSpace(exportItem.CustomName))
            {
                cell.SetCellValue(exportItem.CustomName);
            }
            else
            {
                cell.SetCellValue(string.Format("CH{0}-{1}", exportItem.Chl.UnitID, exportItem.Chl.ChlID));
            }
            
            //第2行放图
            Common.Nda.IBTSFile ndc = null;
            Step.RateType rateType = Step.RateType.CAP_PER;
            if(_dicNdc.ContainsKey(exportItem.Key))
            {
                ndc = _dicNdc[exportItem.Key].BtsFile;
                rateType = _dicNdc[exportItem.Key].TestInfo.GetRateType();
            }
            else
            {
                // An item whose source did not open gets a name but no images.
                return;
            }
            List<Tuple<Bitmap, string>> listBmp = new List<Tuple<Bitmap, string>>();
            // Curves are drawn at 648 × 648 pixels and inserted as images.
            int nCurveWidth = 216 * 3;
            int nCurveHeight = 216 * 3;
            foreach (CurveParam param in _config.ListCurve)
            {
                // A fresh condition per curve, with aux off and a new SystemDA carrying the
                // retention base, plateau and efficiency settings from the config.
                NdcFile.CycleStatisticsCnd cnd = new NdcFile.CycleStatisticsCnd();
                cnd.StatisticsTotalCap = true;
                cnd.Aux = false;
                cnd.CycleMode = new SysCycleMode();
                cnd.CycleMode.CycleMode = _config.CycleModee;
                cnd.SysDa = new SystemDA();
                cnd.SysDa.Init();

                cnd.SysDa.AttCycleID = _config.AttCycleID;
                cnd.SysDa.PlatVolt = _config.PlatVolt;
                cnd.SysDa.PlatVoltRange = _config.PlatRange;
                cnd.SysDa.PlatVoltStepID = _config.PlatStepID;

                cnd.SysDa.IsChgDchgEff = _config.IsChgDchgEff;
                cnd.SysDa.EnableCapAccumulation = _config.EnableCapAccumulation;
                cnd.VoltRange = (uint)_dicNdc[exportItem.Key].TestInfo.VoltRange;
                cnd.CurrRange = _dicNdc[exportItem.Key].TestInfo.CurrRange;
                //数据有最高最低电压
                if (_config.ListStepDataType.Contains(AxisType.TYPE_STEP_VMAX_ID) || _config.ListStepDataType.Contains(AxisType.TYPE_STEP_VMIN_ID))
                {
                    // Cumulative statistics are requested when a step maximum or minimum voltage
                    // column is selected.
                    cnd.IsCumnlate = 1;
                }
                //不是老循环就要统计充放电的平均电压
                _listCycle = ndc.CycleStatisticsEx(cnd);

    


                CurverItem curverItem;
                MultiYDemo curve;
                InitCurve(param, nCurveWidth, nCurveHeight, rateType, out curverItem, out curve);
                CurveDisplay display = new CurveDisplay(param, curve, curverItem);

                // Each Y line reloads the curve data through UpdateSingleLine.
                for (int yIndex = 0; yIndex < param.ListYLine.Count; yIndex++)
                {
                    UpdateSingleLine(display, yIndex, exportItem.Key, ndc, cnd);
                }
                // The unit scale uses the battery mass from the item's test info.
                curve.UnitMag = GetUnitMag(_dicNdc[exportItem.Key].TestInfo, curverItem.UnitIndex);
                // Scale and axes are recomputed after all lines are added, before drawing.
                curve.ResetScale();
                curve.BTSGraphControl.AxisChange();
                curve.BTSGraphControl.ResizeMasterPane();
                curve.BTSGraphControl.Invalidate();

                // The chart control is drawn off screen into a bitmap of the curve size.
                Bitmap bmp = new Bitmap(nCurveWidth, nCurveHeight);
                curve.BTSGraphControl.DrawToBitmap(bmp, new Rectangle(0, 0, nCurveWidth, nCurveHeight));
                //防止标题里面有"&"不显示
                listBmp.Add(new Tuple<Bitmap, string>(bmp, $"{param}".Replace("&", "&&")));
            }

            //在一列绘制图表
            _btsExcel.InsertBmp(workbook, sheet, listBmp, nWidth, nHeight, 1, (nHeight +1) * nChlIndex);
        }

        private void WriteCompareChlCurve(XSSFWorkbook workbook, XSSFSheet sheet, ExportTask task)
        {
            int nHeight = 9;
            int nWidth = 36;
            if (sheet.GetRow(0) == null)
            {
                sheet.CreateRow(0);
            }
            List<Tuple<Bitmap, string>> listBmp = new List<Tuple<Bitmap, string>>();
            int nCurveWidth = 216 * 3;
            int nCurveHeight = 216 * 3;
            foreach (CurveParam param in _config.ListCurve)
            {
                NdcFile.CycleStatisticsCnd cnd = new NdcFile.CycleStatisticsCnd();
                cnd.StatisticsTotalCap = true;
                cnd.Aux = false;
                cnd.CycleMode = new SysCycleMode();
                cnd.CycleMode.CycleMode = _config.CycleModee;
                cnd.SysDa = new SystemDA();
                cnd.SysDa.Init();

                cnd.SysDa.AttCycleID = _config.AttCycleID;
                cnd.SysDa.PlatVolt = _config.PlatVolt;
                cnd.SysDa.PlatVoltRange = _config.PlatRange;
                cnd.SysDa.PlatVoltStepID = _config.PlatStepID;

                cnd.SysDa.IsChgDchgEff = _config.IsChgDchgEff;
                cnd.SysDa.EnableCapAccumulation = _config.EnableCapAccumulation;
                //数据有最高最低电压
                if (_config.ListStepDataType.Contains(AxisType.TYPE_STEP_VMAX_ID) || _config.ListStepDataType.Contains(AxisType.TYPE_STEP_VMIN_ID))
                {
                    cnd.IsCumnlate = 1;
                }
                //不是老循环就要统计充放电的平均电压
                CurverItem curverItem;
                MultiYDemo curve;
                // The shared chart uses CAP_PER as its rate type.
                InitCurve(param, nCurveWidth, nCurveHeight, Step.RateType.CAP_PER, out curverItem, out curve);
                CurveDisplay display = new CurveDisplay(param, curve, curverItem);
                // Every item's lines are added to the same chart. The unit scale left after the
                // loop is the last item's.
                for (int chlIndex = 0; chlIndex < _currTask.ListTaskInfo.Count; chlIndex++)
                {
                    Common.Nda.IBTSFile ndc = null;
                    string strkey = _currTask.ListTaskInfo[chlIndex].Key;
                    // Items without an open source are left out of the chart.
                    if (_dicNdc.ContainsKey(strkey))
                    {
                        ndc = _dicNdc[strkey].BtsFile;

                        cnd.VoltRange = (uint)_dicNdc[strkey].TestInfo.VoltRange;
                        cnd.CurrRange = _dicNdc[strkey].TestInfo.CurrRange;
                        _listCycle = ndc.CycleStatisticsEx(cnd);
                        
                        for(int yIndex = 0; yIndex < param.ListYLine.Count; yIndex++)
                        {
                            UpdateSingleLine(display, yIndex, strkey, ndc, cnd);
                        }
                        curve.UnitMag = GetUnitMag(_dicNdc[strkey].TestInfo, curverItem.UnitIndex);
                    }
                }
                curve.ResetScale();
                curve.BTSGraphControl.AxisChange();
                curve.BTSGraphControl.ResizeMasterPane();
                curve.BTSGraphControl.Invalidate();

                Bitmap bmp = new Bitmap(nCurveWidth, nCurveHeight);
                curve.BTSGraphControl.DrawToBitmap(bmp, new Rectangle(0, 0, nCurveWidth, nCurveHeight));

                //防止标题里面有"&"不显示
                listBmp.Add(new Tuple<Bitmap, string>(bmp, $"{param}".Replace("&", "&&")));
            }
            // All images go in one row starting at offset 0.
            _btsExcel.InsertBmp(workbook, sheet, listBmp, nWidth, nHeight, 1, 0);
        }

        protected void InitCurve(CurveParam item, int nWidth, int nHeight  , Common.Step.RateType rateType, out CurverItem curverItem, out MultiYDemo curve)
        {
            // Sets up an off-screen chart control of fixed size, with border, resizing, titles,
            // clicks and tips off and a white background.
            curverItem = new CurverItem(item, _sysConfig.SysUnit, rateType);
            curve = new MultiYDemo(curverItem, "", false);
            curve.BTSGraphControl.Dock = System.Windows.Forms.DockStyle.Fill;

            curve.BTSGraphControl.Width = nWidth;
            curve.BTSGraphControl.Height = nHeight;

            curve.BTSGraphControl.IsDrawBorder = false;
            //取消控件大小修改，曲线的大小是动态的
            curve.BTSGraphControl.AllowUserResize = false;

            curve.IsShowLabelTitle = false;
            curve.IsCheckModule = false;
            curve.IsShowLabelTitle = false;
            curve.ClickMode = MultiYDemo.enumClickMode.ClickNull;
            curve.TipMode = MultiYDemo.enumTipMode.TIPNull;
            curve.BTSGraphControl.BackColor = Color.White;
        }

        protected double GetUnitMag(ExportDataTestInfo testInfo, Common.Unit.UnitIndex u)
        {
            return Curve.GetRateScale(testInfo.GetBatteryMass(), u);
        }

        private void InitCurveData(Common.Nda.IBTSFile ndc, Common.Ndc.NdcFile.CycleStatisticsCnd cnd)
        {
            // Gathers record-level and cycle-level curve data for the current file into
            // _listCurveData. _listCycle must already be set.
            List<Common.Nda.Curve.CurveDatas> listData = GetAllLineDataType();
            List<Common.Nda.Curve.CurveDatas> listCycleLayerData = GetAllCycleLineDataType();

            Common.Nda.Curve.CurveDatas cycleId = new Common.Nda.Curve.CurveDatas(new Common.CurveLineParam() { AxisType = AxisType.TYPE_SEQ_ID });
            //插入序号，才能画图
            listData.Insert(0, cycleId);

            // With no cycles nothing is fetched, and only the sequence column and empty series
            // remain.
            if (_listCycle.Count > 0)
            {
                // Without a cycle filter, the whole span is read in one call when no step filter
                // is set either. Otherwise it is read step by step.
                if (_config.CycleRange.IsEmpty())
                {
                    using (new FuncTime($"获取曲线数据", 100, true))
                    {
                        if (_config.StepRange.IsEmpty())
                        {
                            ndc.GetCurveDetailDataEx(listData, _listCycle[0].StartSeqID, _listCycle[_listCycle.Count - 1].EndSeqID, _listCycle[0].ListStep[0].LastStepTotalTime);
                        }
                        else
                        {
                            foreach (CycleParam cycle in _listCycle)
                            {
                                foreach (var step in cycle.ListStep)
                                {
                                    if (_config.StepRange.IsValidCycle(step.StepID))
                                    {
                                        // Each in-range step is read as its start plus a record
                                        // count, with its starting total time.
                                        ndc.GetCurveDetailDataEx(listData, step.StartSeqID, step.EndSeqID - step.StartSeqID + 1, step.LastStepTotalTime);
                                    }
                                }
                            }
                        }
                    }
                    using (new FuncTime($"获取循环层曲线数据", 100, true))
                    {
                        // All cycles are fed in one call when no cycle filter is set.
                        Common.Nda.Curve.CycleParam.GetCycleCurveData(ndc, null, cnd, _listCycle, 0, 0, listCycleLayerData);
                    }
                }
                else
                {
                    //没找到高效的方式取工步曲线数据，都是逐步取数据，没有其它接口可以使用
                    foreach (var v in _listCycle)
                    {
                        if (!_config.CycleRange.IsValidCycle((uint)v.CycleID))
                        {
                            continue;
                        }
                        foreach (var step in v.ListStep)
                        {
                            if (_config.StepRange.IsValidCycle(step.StepID))
                            {
                                ndc.GetCurveDetailDataEx(listData, step.StartSeqID, step.EndSeqID - step.StartSeqID + 1, step.LastStepTotalTime);
                            }
                        }
                        // Cycle-level points are fetched one cycle at a time, indexed by CycleID -
                        // 1.
                        Common.Nda.Curve.CycleParam.GetCycleCurveData(ndc, null, cnd, _listCycle, (int)v.CycleID - 1, 1, listCycleLayerData);
                    }
                }
            }

            // Cycle-layer curves are appended after the record-level ones in one list.
            listData.AddRange(listCycleLayerData);

            //初始化数组
            _listCurveData.Clear();
            _listCurveData = listData;
        }

        protected List<Common.Nda.Curve.CurveDatas> GetAllLineDataType()
        {
            // Collects each distinct X and Y axis across the configured curves once, so every
            // series is read in one pass.
            List<Common.Nda.Curve.CurveDatas> list = new List<Common.Nda.Curve.CurveDatas>();
            foreach (CurveParam param in _config.ListCurve)
            {
                // Curves with the cycle number as X are cycle-level and are gathered in
                // GetAllCycleLineDataType instead.
                if (param.XType == AxisType.AUX_TYPE49_ID)
                {
                    continue;
                }
                //查找X轴
                if (Common.Nda.Curve.CurveDatas.LookForLineData(list, param.XType, 0, AuxDataType.type.NONE ) == null)
                {
                    Common.CurveLineParam tmp = new Common.CurveLineParam();
                    tmp.AxisType = param.XType;
                    list.Add(new Common.Nda.Curve.CurveDatas(tmp.Clone()));
                }
                foreach (Common.CurveLineParam py in param.ListYLine)
                {
                    // Aux Y lines are told apart by aux key and type, so two channels of one axis
                    // are read separately.
                    if (Common.Nda.Curve.CurveDatas.LookForLineData(list, py.AxisType, py.AuxKey, py.AuxDataType ) == null)
                    {
                        list.Add(new Common.Nda.Curve.CurveDatas(py.Clone()));
                    }
                }
            }
            return list;
        }

        protected List<Common.Nda.Curve.CurveDatas> GetAllCycleLineDataType()
        {
            // Same as GetAllLineDataType, but for curves whose X is the cycle number. The entries
            // are marked as cycle layer.
            List<Common.Nda.Curve.CurveDatas> list = new List<Common.Nda.Curve.CurveDatas>();
            foreach (CurveParam param in _config.ListCurve)
            {
                if (param.XType != AxisType.AUX_TYPE49_ID)
                {
                    continue;
                }
                //查找X轴
                if (Common.Nda.Curve.CurveDatas.LookForLineData(list, param.XType, 0, AuxDataType.type.NONE, true) == null)
                {
                    Common.CurveLineParam tmp = new CurveLineParam() { AxisType = param.XType };
                    Common.Nda.Curve.CurveDatas tmp2 = new Common.Nda.Curve.CurveDatas(tmp.Clone());
                    tmp2.IsCycleLayer = true;
                    list.Add(tmp2);
                }
                foreach (Common.CurveLineParam py in param.ListYLine)
                {
                    if (Common.Nda.Curve.CurveDatas.LookForLineData(list, py.AxisType, py.AuxKey, py.AuxDataType, true) == null)
                    {
                        Common.Nda.Curve.CurveDatas tmp3 = new Common.Nda.Curve.CurveDatas(py.Clone());
                        tmp3.IsCycleLayer = true;
                        list.Add(tmp3);
                    }
                }
            }
            return list;
        }

        protected void UpdateSingleLine(CurveDisplay curve, int yIndex, string strKey, Common.Nda.IBTSFile ndc, Common.Ndc.NdcFile.CycleStatisticsCnd cnd)
        {
            /*获取曲线数据*/
            InitCurveData(ndc, cnd);

            /*拆分步骤、修改段时间*/
            CurveSplit.SplitStepData(_listCycle, _listCurveData, _listStepDataSplit);


            // The unit scale for this line's unit.
            double dResult = GetUnitMag(_dicNdc[strKey].TestInfo, curve.CurverItem.YName[yIndex].UnitIndex);
            //如果是倍率，就要把电流或是电压乘以这个电流或电压才是真正的值
            double dExtra = double.MinValue;
            Common.Unit.type type = Unit.GetUnitType(curve.CurverItem.YName[yIndex].UnitIndex);
            if (type == Common.Unit.type.TYPE_CURRENT)
            {
                // The current range is given in mA and converted to the base unit.
                dExtra = SystemUnit.ToBaseValue(_dicNdc[strKey].TestInfo.CurrRange, UnitIndex.mA_ID);
            }
            else if (type == Common.Unit.type.TYPE_VOLT)
            {
                dExtra = SystemUnit.ToBaseValue(_dicNdc[strKey].TestInfo.VoltRange, UnitIndex.V_ID);
            }

            curve.DrawSingleLine(_listCurveData, _listStepDataSplit, yIndex, dExtra, dResult, _config.EnableCapAccumulation);
        }

        #endregion
        #region 导出折线图
        /// <summary>
        /// 导出折线图
        /// </summary>
        /// <param name="e"></param>
        private void ExportLineChart(NPOIStream.CT_SheetData.EventWriteSheet e)
        {
            // Errors are logged and swallowed, so a chart failure does not stop the save.
            try
            {
                // Each chart covers 8 columns by 20 rows.
                int nGraphWidth = 8;
                int nGraphHeight = 20;
                // Helper data rows start below the name row in each save.
                _lineChartRow = 1;

                if (_config.GraphModee == GFReportConfig.GraphMode.CompareLine)
                {
                    ExportCompareLineChart(e, nGraphWidth, nGraphHeight);
                }
                else
                {
                    StreamWriter fileWriter = e.stream;

                    int rowIndex = 0;
                    _btsExcel.AddRowHead(fileWriter, rowIndex, 0);
                    for (int index = 0; index < _currTask.ListTaskInfo.Count; index++)
                    {
                        CT_Cell cell;
                        if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[index].FilePath))
                        {
                            cell = _btsExcel.GetCellValue(Path.GetFileNameWithoutExtension(_currTask.ListTaskInfo[index].FilePath));
                        }
                        else if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[index].CustomName))
                        {
                            cell = _btsExcel.GetCellValue(_currTask.ListTaskInfo[index].CustomName);
                        }
                        else
                        {
                            string strName = string.Format("CH{0}-{1}", _currTask.ListTaskInfo[index].Chl.UnitID, _currTask.ListTaskInfo[index].Chl.ChlID);
                            cell = _btsExcel.GetCellValue(strName);
                        }
                        // Item names sit in row 0, above each item's column band.
                        _btsExcel.AddCell(fileWriter, rowIndex, index * nGraphWidth, cell.v, cell.t, cell.s);
                    }
                    _btsExcel.AddRowTail(fileWriter);

                    // Helper columns for copied chart data start 30 columns past the last chart
                    // block, so they stay clear of the charts.
                    int nLineChartIndex = nGraphWidth * _currTask.ListTaskInfo.Count + 30;
                    for (int index = 0; index < _currTask.ListTaskInfo.Count; index++)
                    {
                        // nLineChartIndex moves by two per chart across all items, so no two
                        // series share helper columns.
                        ExportSingleLineChart(e, _currTask.ListTaskInfo[index], index, nGraphWidth, nGraphHeight, ref nLineChartIndex);
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        private void ExportSingleLineChart(NPOIStream.CT_SheetData.EventWriteSheet e, ExportItem exportItem, int nChlIndex, int nGraphWidth, int nGraphHeight, ref int nLineChartIndex)
        {
            //画曲线数据
            string strChl;
            if (!string.IsNullOrWhiteSpace(exportItem.FilePath))
            {
                strChl = Path.GetFileNameWithoutExtension(exportItem.FilePath);
            }
            else if (!string.IsNullOrWhiteSpace(exportItem.CustomName))
            {
                strChl = exportItem.CustomName;
            }
            else
            {
                strChl = string.Format("CH{0}-{1}", exportItem.Chl.UnitID, exportItem.Chl.ChlID);
            }
            // No chart entry means no cells were recorded for the item.
            if (!_allChlLineData.DicLineData.ContainsKey(exportItem.Key))
            {
                return;
            }
            ChlLineData lineData = _allChlLineData.DicLineData[exportItem.Key];
            //在最后时间单位可能是小时
            Step.RateType rateType = Step.RateType.CAP_PER;
            if (_dicNdc.ContainsKey(exportItem.Key))
            {
                rateType = _dicNdc[exportItem.Key].TestInfo.GetRateType();
            }
            int index = 0;
            foreach (CurveParam line in _config.ListLineChart)
            {
                // Hidden charts are skipped and use no helper columns.
                if (!line.IsShow)
                {
                    continue;
                }
                BtsExcel.ChartParam chartParam = new ChartParam();
                SetLineChart(e, chartParam, line, lineData, strChl, nLineChartIndex);
                // Each chart series uses two helper columns (X and Y).
                nLineChartIndex += 2;
                string strTitle = line.LabelName;
                chartParam.sheet = e.Sheet;
                chartParam.col1 = nChlIndex * nGraphWidth;
                // Charts for one item are stacked vertically in that item's column band,
                // nGraphHeight rows each, below the name row.
                chartParam.row1 = index * nGraphHeight + 1;
                // Example: item 1 with width 8 spans columns 8 to 16, and its second chart spans
                // rows 21 to 41.
                chartParam.col2 = (nChlIndex + 1) * nGraphWidth;
                chartParam.row2 = (index + 1) * nGraphHeight +1;
                //图表宽按文件10个字符算，插入位置为从左至右，列宽为10
                chartParam.Title = strTitle;

                // Axis names get a unit suffix, except for unitless and clock-format time units.
                chartParam.XAxisName = Curve.Text(line.XType);
                UnitIndex u = GetLgUnitIndex(line.XType, rateType);
                if (u != UnitIndex.NO_UNIT_ID && u != UnitIndex.HH_MM_SS_ID && u != UnitIndex.HH_MM_SS_SS_ID)
                {
                    chartParam.XAxisName += "(" + Unit.GetUnit(u) + ")";
                }
                chartParam.YAxisName = Curve.Text(line.ListYLine[0].AxisType);
                u = GetLgUnitIndex(line.ListYLine[0].AxisType, rateType);
                if (u != UnitIndex.NO_UNIT_ID && u != UnitIndex.HH_MM_SS_ID && u != UnitIndex.HH_MM_SS_SS_ID)
                {
                    chartParam.YAxisName += "(" + Unit.GetUnit(u) + ")";
                }
                chartParam.dYAxisValue = 0;
                chartParam.Horizontal = false;
                _btsExcel.CreateChart(chartParam);
                index++;
            }
        }
        /// <summary>
        /// 将工步完整数据存在LineData，需要从新导出，建立新的折线图
        /// </summary>
        /// <param name="e"></param>
        /// <param name="t"></param>
        private void LineChartDataChange(NPOIStream.CT_SheetData.EventWriteSheet e, int nLineChartIndex, string strChl, BtsExcel.ChartParam chartParam, List<LineRect> rtX, List<LineRect> rtY, Common.Nda.Curve.DataType t)
        {
            // When a series spans several non-adjacent cell blocks, formulas copy them into two
            // contiguous helper columns, because a chart series needs one range. Rows start at 1
            // under the names row, and each series continues below the rows of the one before.
            int nRow = _lineChartRow;
            int nStartRow = nRow;

            int nColX = nLineChartIndex;
            int nColY = nLineChartIndex + 1;
            string strSheetName = GetSheetName(t);

            // Example: X blocks of 3 and 2 rows write 5 helper rows, and DataCount becomes 5
            // unless it is already larger.
            for (int i = 0; i < Math.Min(rtX.Count, rtY.Count); i++)
            {
                // Only as many rows as both blocks have are copied.
                for (int j = 0; j < Math.Min(rtX[i].RowCount, rtY[i].RowCount); j++)
                {
                    _btsExcel.AddRowHead(e.stream, nRow, 0);
                    // Formula rows are 1-based, so StartRow + j + 1.
                    string strFormula = "=" + strSheetName + "!" + BtsExcel.ExcelColToName(rtX[i].Col) + (rtX[i].StartRow + j + 1).ToString();
                    CT_Cell cell = _btsExcel.GetCellValue(string.Empty);
                    cell.f = new NPOI.OpenXmlFormats.Spreadsheet.CT_CellFormula();
                    cell.f.Value = strFormula;
                    _btsExcel.AddCell(e.stream, nRow, nColX, cell.v, cell.t, cell.s, cell.f);

                    strFormula = "=" + strSheetName + "!" + BtsExcel.ExcelColToName(rtY[i].Col) + (rtY[i].StartRow + j + 1).ToString();
                    cell = _btsExcel.GetCellValue(string.Empty);
                    cell.f = new NPOI.OpenXmlFormats.Spreadsheet.CT_CellFormula();
                    cell.f.Value = strFormula;
                    _btsExcel.AddCell(e.stream, nRow, nColY, cell.v, cell.t, cell.s, cell.f);
                    _btsExcel.AddRowTail(e.stream);
                    nRow++;
                }
            }

            _lineChartRow = nRow;
            // The series points at the helper columns on the chart sheet instead of the source
            // sheet.
            chartParam.listLines.Add(new Tuple<string, Point, Point>(strChl, new Point(nColX, nStartRow), new Point(nColY, nStartRow)));
            chartParam.DataCount = Math.Max(nRow - nStartRow, chartParam.DataCount); 
            // SheetData is switched to the chart sheet because the series now reads the helper
            // cells.
            chartParam.SheetData = e.Sheet;
        }

        private void SetLineChart(NPOIStream.CT_SheetData.EventWriteSheet e, BtsExcel.ChartParam chartParam, CurveParam line, ChlLineData lineData, string strChl, int nLineChartIndex)
        {
            AxisType t = line.XType;
            // Record-time X is plotted as total time, since record time restarts at each step.
            if (t == AxisType.TYPE_RECORD_TIME_ID)
            {
                t = AxisType.TYPE_TOTALTIME_ID;
            }
            // A cycle-number X reads from cycle-sheet blocks, and any other X reads from
            // record-sheet blocks.
            if (t == AxisType.AUX_TYPE49_ID)
            {
                chartParam.SheetData = _sheetCycle;
                // Only the first Y line of the curve is charted.
                if (lineData.DicCycleRect.ContainsKey(t) && lineData.DicCycleRect.ContainsKey(line.ListYLine[0].AxisType))
                {
                    List<LineRect> listX =lineData.DicCycleRect[t].ListRect;
                    List<LineRect> listY = lineData.DicCycleRect[line.ListYLine[0].AxisType].ListRect;

                    // A single block can be referenced directly. Several blocks are copied first.
                    if (listX.Count == 1)
                    {
                        // With one block, the series refers to the source cells directly, using
                        // the first X and Y blocks.
                        chartParam.listLines.Add(new Tuple<string, Point, Point>(strChl, new Point(listX[0].Col, listX[0].StartRow), new Point(listY[0].Col, listY[0].StartRow)));
                        chartParam.DataCount = Math.Max(chartParam.DataCount, listY[0].EndRow - listY[0].StartRow + 1);
                    }
                    else
                    {
                        LineChartDataChange(e, nLineChartIndex, strChl, chartParam, listX, listY, Common.Nda.Curve.DataType.DATA_FROM_CYCLE);
                    }
                }
            }
            else
            {
                chartParam.SheetData = _sheetData;
                if (lineData.DicDetailRect.ContainsKey(t) && lineData.DicDetailRect.ContainsKey(line.ListYLine[0].AxisType))
                {
                    List<LineRect> listX = lineData.DicDetailRect[t].ListRect;
                    List<LineRect> listY = lineData.DicDetailRect[line.ListYLine[0].AxisType].ListRect;

                    if (listX.Count == 1)
                    {
                        chartParam.listLines.Add(new Tuple<string, Point, Point>(strChl, new Point(listX[0].Col, listX[0].StartRow), new Point(listY[0].Col, listY[0].StartRow)));
                        chartParam.DataCount = Math.Max(chartParam.DataCount, listY[0].EndRow - listY[0].StartRow + 1);
                    }
                    else
                    {
                        LineChartDataChange(e, nLineChartIndex, strChl, chartParam, listX, listY, Common.Nda.Curve.DataType.DATA_FROM_CHANNEL);
                    }
                }
            }
        }
        /// <summary>
        /// 多通道数据在一个图表中绘制,设定图表所在的行
        /// </summary>
        /// <param name="e"></param>
        /// <param name="nGraphWidth"></param>
        /// <param name="nGraphHeight"></param>
        private void ExportCompareLineChart(NPOIStream.CT_SheetData.EventWriteSheet e, int nGraphWidth, int nGraphHeight)
        {
            int index = 0;

            int nLineChartIndex = nGraphWidth * _currTask.ListTaskInfo.Count + 30;
            foreach (CurveParam line in _config.ListLineChart)
            {
                if (!line.IsShow)
                {
                    continue;
                }
                BtsExcel.ChartParam chartParam = new ChartParam();
                // Every item adds one series to the same chart, each with its own pair of helper
                // columns.
                for (int i = 0; i < _currTask.ListTaskInfo.Count; i++)
                {
                    string strChlKey = _currTask.ListTaskInfo[i].Key;
                    // The label falls back to the key when there is no custom name and no channel.
                    string strChl = strChlKey;
                    if (!string.IsNullOrWhiteSpace(_currTask.ListTaskInfo[i].CustomName))
                    {
                        strChl = _currTask.ListTaskInfo[i].CustomName;
                    }
                    else if(_currTask.ListTaskInfo[i].Chl != null)
                    {
                        strChl = string.Format("CH{0}-{1}", _currTask.ListTaskInfo[i].Chl.UnitID, _currTask.ListTaskInfo[i].Chl.ChlID);
                    }
                    if (!_allChlLineData.DicLineData.ContainsKey(strChlKey))
                    {
                        // If any item lacks chart data, the remaining charts are not created.
                        return;
                    }
                    ChlLineData lineData = _allChlLineData.DicLineData[strChlKey];

                    SetLineChart(e, chartParam, line, lineData, strChl, nLineChartIndex);
                    nLineChartIndex += 2;
                }
                string strTitle = line.LabelName;
                chartParam.sheet = e.Sheet;
                // All compare charts share columns 0 to nGraphWidth and stack downward.
                chartParam.col1 = 0;
                chartParam.row1 = index * nGraphHeight + 1;
                chartParam.col2 = nGraphWidth;
                chartParam.row2 = (index + 1) * nGraphHeight + 1;
                //图表宽按文件10个字符算，插入位置为从左至右，列宽为10
                chartParam.Title = strTitle;
           
                chartParam.XAxisName = Curve.Text(line.XType);
                // Compare charts use CAP_PER for the axis units.
                UnitIndex u = GetLgUnitIndex(line.XType, Step.RateType.CAP_PER);
                if (u != UnitIndex.NO_UNIT_ID && u != UnitIndex.HH_MM_SS_ID && u != UnitIndex.HH_MM_SS_SS_ID)
                {
                    chartParam.XAxisName += "(" + Unit.GetUnit(u) + ")";
                }
                chartParam.YAxisName = Curve.Text(line.ListYLine[0].AxisType);
                u = GetLgUnitIndex(line.ListYLine[0].AxisType, Step.RateType.CAP_PER);
                if (u != UnitIndex.NO_UNIT_ID && u != UnitIndex.HH_MM_SS_ID && u != UnitIndex.HH_MM_SS_SS_ID)
                {
                    chartParam.YAxisName += "(" + Unit.GetUnit(u) + ")";
                }
                chartParam.dYAxisValue = 0;
                chartParam.Horizontal = false;
                _btsExcel.CreateChart(chartParam);
                index++;
            }
        }
        #endregion
        #region 进度条
        protected int _progress = 0;
        /// <summary>
        /// The last reported whole percent, 0 to 100.
        /// </summary>
        public int Progress
        {
            get
            {
                return _progress;
            }
        }
        #endregion

        /// <summary>
        /// Folds row, sheet and task progress into one 0–100 value. Sheets before the last share
        /// the first 10 %, the last sheet gets the other 90 %, and the result is scaled into this
        /// task's share. Example: 3 sheets, sheet index 1, half its rows done: step = 10 / 2 = 5,
        /// so 5 * 1 + 50 * 5 / 100 = 7.5. With 4 tasks at task index 1 that becomes 25 + 7.5 / 4 ≈
        /// 26.9.
        /// </summary>
        private void UpdataProgress()
        {
            double dProgress = 0;
            //每个表内进度
            if (_rowCount > 0)
            {
                // Row progress is clamped to 100 % when the index runs past the total.
                dProgress = _rowIndex * 100.0 / _rowCount;
                if (dProgress > 100.0)
                {
                    dProgress = 100;
                }
            }
            //跟表格函数
    
            if (_sheetCount == 1)
            {
                // With one data sheet, row progress is used as is until the sheet is marked done.
                if (_sheetIndex >= _sheetCount)
                {
                    dProgress = 100;
                }
            }
            else
            {
                if (_sheetCount > 0)
                {
                    if (_sheetIndex == _sheetCount)
                    {
                        dProgress = 100;
                    }
                    else if (_sheetIndex == _sheetCount - 1)
                    {
                        // The last sheet is usually the record sheet, the largest one, so it is
                        // mapped onto 10–100. Example: 40 % of its rows done gives 10 + 40 * 0.9 =
                        // 46.
                        dProgress = 10 + dProgress * 90.0 / 100 ;
                        if (dProgress > 100.0)
                        {
                            dProgress = 100;
                        }
                    }
                    else
                    {
                        // The earlier sheets split the first 10 % evenly. Example: 3 sheets gives
                        // 5 % each.
                        double dStep = 10.0 / (_sheetCount - 1);
                        dProgress = dStep * _sheetIndex + dProgress * dStep / 100;
                        if (dProgress > 100.0)
                        {
                            dProgress = 100;
                        }
                    }
                }
                else
                {
                    dProgress = 0;
                } 
            }
            //根据任务个数算
            if(_taskCount == 1)
            {
                if(_taskIndex >= _taskCount)
                {
                    dProgress = 100;
                }
            }
            else
            {
                if (_taskCount > 0)
                {
                    // Each task owns an equal slice. Example: 4 tasks, index 2, inner 60 % gives
                    // 50 + 15 = 65.
                    dProgress = (100.0 / _taskCount) * _taskIndex + dProgress / _taskCount;
                    if (dProgress > 100.0)
                    {
                        dProgress = 100;
                    }
                }
                else
                {
                    dProgress = 0;
                }
            }

            // Progress is stored and the event raised only when the whole-percent value changes,
            // so row loops do not flood the listener. If no handler is attached, _progress is
            // never updated.
            if ((int)dProgress != _progress )
            {
                if(OnExportProgress != null)
                {
                    _progress = (int)dProgress;
                    OnExportProgress(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// One Excel helper per instance, shared by all tasks.
        /// </summary>
        private BtsExcel _btsExcel = new BtsExcel();
        /// <summary>
        /// Replaced by StartExportThread, so this default is used only until then.
        /// </summary>
        private GFReportConfig _config = new GFReportConfig();
        /// <summary>
        /// 是当前测试
        /// </summary>
        private bool _isCurrTest = true;
        /// <summary>
        /// 设备通道，可以是历史测试的通道，_isCurrTest决定取哪个测试的数据
        /// </summary>
        private List< Channel> _listChl = new List< Channel>();
        /// <summary>
        /// 自定义名称
        /// </summary>
        private List<string> _listCustomName = new List< string>();
        /// <summary>
        /// 要导出的数据文件路径
        /// </summary>
        private List<string> _listFilePath = new List<string>();
        /// <summary>
        /// [位置]
        /// </summary>
        private string _dstDir = string.Empty;
        /// <summary>
        /// [前缀]
        /// </summary>
        private string _dstFileName = string.Empty;
        private Network.Client _client = null;
        private string _ProductVersion = string.Empty;
        private SysConfigParam _sysConfig = new SysConfigParam();

        private System.Threading.Thread _threadExport = null;
        /// <summary>
        /// The task being written, read by the write handlers during saving.
        /// </summary>
        private ExportTask _currTask;

        /// <summary>
        /// The cycle and record sheets are kept for line charts, which point their series at these
        /// sheets.
        /// </summary>
        private XSSFSheet _sheetCycle;
        private XSSFSheet _sheetStep;
        private XSSFSheet _sheetData;
        /// <summary>
        /// 绑定表格的NDC文件
        /// </summary>
        private Dictionary<string, FileInfo> _dicNdc = new Dictionary<string, FileInfo>();
        /// <summary>
        /// 每个通道的循环记录，用来取循环容量、初始/结束循环等信息
        /// </summary>
        private Dictionary< string, ExportDataItem > _dicCycles = new Dictionary<string, ExportDataItem>();
        /// <summary>
        /// 每个通道容量保持率的基准循环层
        /// </summary>
        private Dictionary<string, int> _dicAttBaseCycle = new Dictionary<string, int>();
        /// <summary>
        /// Output of CurveSplit.SplitStepData, reused across lines.
        /// </summary>
        protected List<CurveSplit> _listStepDataSplit = new List<CurveSplit>();
        /// <summary>
        /// Cycle statistics of the file currently being drawn, set by the curve writers before
        /// UpdateSingleLine.
        /// </summary>
        protected List<Common.Nda.Curve.CycleParam> _listCycle;


        private string _errCode = string.Empty;
        private string _resultFilePath = string.Empty;
        #region 进度条状态变量
        /// <summary>
        /// 任务总数
        /// </summary>
        protected int _taskCount = 0;
        /// <summary>
        /// 当前任务
        /// </summary>
        protected int _taskIndex = 0;
        /// <summary>
        /// 导出内容总数
        /// </summary>
        private int _sheetCount = 0;
        /// <summary>
        /// 当前进度
        /// </summary>
        private int _sheetIndex = 0;
        /// <summary>
        /// 导出总数
        /// </summary>
        private int _rowCount = 0;
        /// <summary>
        /// 当前进度
        /// </summary>
        private int _rowIndex = 0;
        #endregion
        //按序号记录分段导出记录层执行的位置
        private Dictionary<string, uint> _dicSeqID = new Dictionary<string, uint>();

        #region 图表数据
        /// <summary>
        /// Curve data for the file being drawn, replaced on each InitCurveData call.
        /// </summary>
        protected List<Common.Nda.Curve.CurveDatas> _listCurveData = new List<Common.Nda.Curve.CurveDatas>();

        /// <summary>
        /// Running totals carried from the previous step, the base added when capacity and energy
        /// accumulate across steps.
        /// </summary>
        private class LastStepInfo
        {
            /// <summary>
            /// Base capacity in the same direction as the current step, or net charge minus
            /// discharge for other steps.
            /// </summary>
            public double dTotalCap;
            public double dTotalEng;
            /// <summary>
            /// Total test time at the start of the step. Record time is added to it.
            /// </summary>
            public double dTotalTime;
            /// <summary>
            /// Split totals from the previous step, used by the charge-only and discharge-only
            /// accumulation columns.
            /// </summary>
            public double dTotalCCap;
            public double dTotalDCap;
            public double dTotalCEng;
            public double dTotalDEng;
            /// <summary>
            /// Step index of the step holding the record, written in the record sheet.
            /// </summary>
            public int nStepIndex;
            /// <summary>
            /// Cycle ID of the step holding the record, written in the cycle column.
            /// </summary>
            public uint nCycleID;
            /// <summary>
            /// The step holding the record, used for the progress-within-cycle column.
            /// </summary>
            public Common.Nda.Curve.StepParam CurrStep;
        }
        /// <summary>
        /// 折线图行列信息
        /// </summary>
        private class LineRect
        { 
            /// <summary>
            /// Sheet row of the first cell in the block (0-based). LineChartDataChange adds 1 for
            /// formulas.
            /// </summary>
            public int StartRow { get; set; }
            /// <summary>
            /// The last row written, extended as rows are added.
            /// </summary>
            public int EndRow { get; set; }
            /// <summary>
            /// Sheet column index (0-based).
            /// </summary>
            public int Col { get; set; }
            public int RowCount
            {
                get
                {
                    // Both ends are inclusive. Example: rows 3–7 give 5.
                    return EndRow - StartRow + 1;
                }
            }
        }
        /// <summary>
        /// 不同工步的行列信息
        /// </summary>
        private class LineData
        {
            /// <summary>
            /// Cell blocks written for one axis. DicRect finds a block by column so consecutive
            /// rows extend it.
            /// </summary>
            public List<LineRect> ListRect
            {
                get
                {
                    return _listRect;
                }
                set
                {
                    _listRect = value;
                }
            }
            private List<LineRect> _listRect = new List<LineRect>();
            public Dictionary<int, LineRect> DicRect
            {
                get
                {
                    return _dicRect;
                }
                set
                {
                    _dicRect = value;
                }
            }
            private Dictionary<int, LineRect> _dicRect = new Dictionary<int, LineRect>();
        }

        /// <summary>
        /// 不同通道中不同坐标的行列信息
        /// </summary>
        private class ChlLineData
        {
            /// <summary>
            /// Blocks for cycle-sheet columns and record-sheet columns are kept apart because
            /// charts refer to different sheets.
            /// </summary>
            public Dictionary<AxisType, LineData> DicCycleRect
            {
                get
                {
                    return _dicCycleRect;
                }
                set
                {
                    _dicCycleRect = value;
                }
            }
            /// <summary>
            /// 通道及坐标轴名称加AxisType
            /// </summary>
            private Dictionary<AxisType, LineData> _dicCycleRect = new Dictionary<AxisType, LineData>();
            public Dictionary<AxisType, LineData> DicDetailRect
            {
                get
                {
                    return _dicDetailRect;
                }
                set
                {
                    _dicDetailRect = value;
                }
            }
            private Dictionary<AxisType, LineData> _dicDetailRect = new Dictionary<AxisType, LineData>();

            /// <summary>
            /// Returns the existing block list for the axis or creates one. It is called on every
            /// cycle cell.
            /// </summary>
            public LineData AddCycleAxis(AxisType t)
            {
                if (!_dicCycleRect.ContainsKey(t))
                {
                    _dicCycleRect[t] = new LineData();
                }
                return _dicCycleRect[t];
            }

            /// <summary>
            /// Same as AddCycleAxis, for record cells.
            /// </summary>
            public LineData AddDetailAxis(AxisType t)
            {
                if (!_dicDetailRect.ContainsKey(t))
                {
                    _dicDetailRect[t] = new LineData();
                }
                return _dicDetailRect[t];
            }
        }

        /// <summary>
        /// 所有通道中不同坐标的行列信息
        /// </summary>
        private class AllChlLineData
        {
            public Dictionary<string, ChlLineData> DicLineData
            {
                get
                {
                    return _dicLineData;
                }
                set
                {
                    _dicLineData = value;
                }
            }
            private Dictionary<string, ChlLineData> _dicLineData = new Dictionary<string, ChlLineData>();

            /// <summary>
            /// Returns the existing entry or creates it, so it can be called on every row.
            /// </summary>
            public ChlLineData AddChl(string strChlKey)
            {
                if (!_dicLineData.ContainsKey(strChlKey))
                {
                    _dicLineData[strChlKey] = new ChlLineData();
                }
                return _dicLineData[strChlKey];
            }
        }

        /// <summary>
        /// Shared by the cycle and record writers, which record blocks, and by the line-chart
        /// writers, which read them.
        /// </summary>
        private AllChlLineData _allChlLineData = new AllChlLineData();
        /// <summary>
        /// Next free row for helper chart data on the line-chart sheet.
        /// </summary>
        private int _lineChartRow = 1;
        #endregion

    }
}
