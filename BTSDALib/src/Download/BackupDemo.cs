/*
 * Runs scheduled automatic backups of channel test data on three background threads that share one
 * current download item. RunThread takes every task from BackupManager on each pass and checks the
 * finish, idle, fixed-hour and interval triggers in that order. It runs at most one backup per
 * task per pass, through either a BTSData export or a legacy DownloadTaskItem download, and each
 * backup blocks RunThread for up to an hour until a completion handler interrupts it. For legacy
 * downloads, a second thread starts the export once the item waits for it, a third ticks timeouts
 * and refreshes the UI, and progress arrives through OnExportMsg. Tasks that end as finished or
 * failed move to history and, when FTP settings are present, are uploaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Common;
using Ndc = Common.Ndc;
using System.IO;
using System.Windows.Forms;

namespace BTSDALib.Download
{
    /// <summary>
    /// Owns the three worker threads. Backups happen only after Start, and Close aborts the
    /// threads. Subscribers to the two refresh events must expect them to be raised from the worker
    /// threads as well as from any caller of RefreshRunningTask.
    /// </summary>
    public class BackupDemo
    {
        //临时线程
        System.Threading.Thread _thread = null;

        // 阻塞超时线程
        System.Threading.Thread _threadOnTime = null;

        // 导出进度线程
        System.Threading.Thread _threadOnTimerExport = null;

        /// <summary>
        /// Window handle given to each legacy export as its ReceiveHandle in RunExport, and
        /// otherwise unused here.
        /// </summary>
        private IntPtr _handle;

        /// <summary>
        /// Supplies the start mode, the aux export flag, the default file-name type and the
        /// language that backups read, and is also handed to every BTSData export.
        /// </summary>
        private SysConfigParam _sysConfig = null;

        /// <summary>
        /// FTP settings for uploading finished tasks. When this is null, RefreshRunningTask only
        /// moves tasks to history and uploads nothing.
        /// </summary>
        private FtpUploadParam _ftpParam = null;

        /// <summary>
        /// Connections to non-9s servers, keyed by server IP. The field keeps a reference to the
        /// caller's dictionary, so entries its owner adds or removes later are visible here.
        /// </summary>
        private Dictionary<String, Network.Client> _dicClient = null;

        /// <summary>
        /// Connections to 9s servers, also keyed by server IP, and consulted only for tasks whose
        /// Is9s is set.
        /// </summary>
        private Dictionary<String, Network.Client9> _dicClient9 = null;

        /// <summary>
        /// Product version written into the legacy download item and into the BTSData client
        /// version string.
        /// </summary>
        private string _ProductVersion = "";//本程序的版本

        #region 进度

        //导出成功
        public const int ExportBaseSuccess = 10;

        //导出单位方案成功
        public const int ExportUnitSuccess = 20;

        //导出测试信息成功
        public const int ExportTestSuccess = 35;

        //导出工步层成功
        public const int ExportStepSuccess = 50;

        //导出循环层成功
        public const int ExportCycleSuccess = 60;

        //导出记录层成功
        public const int ExportRecordSuccess = 80;

        //导出辅助通道电压数据成功
        public const int ExportAuxVOlSuccess = 87;

        //导出辅助通道温度数据成功
        public const int ExportAuxTempSuccess = 91;

        //导出辅助通道压力数据
        public const int ExportAuxPressSuccess = 96;

        //导出曲线信息成功
        public const int ExportCurveSuccess = 99;

        //数据导出并保存成功
        public const int ExportSaveSuccess = 100;

        //数据导出并保存失败
        public const int ExportSavefailed = 101;

        #endregion

        /// <summary>
        /// Legacy download in progress, shared by all three threads. BackupSingleTask creates and
        /// clears it, RunOnTimeThread and RunOnTimerExportThread poll it, and OnExportMsg feeds it
        /// progress. It stays null while no legacy download runs, including during every BTSData
        /// export.
        /// </summary>
        DownloadTaskItem _downloadItem;

        #region EVENT
        /// <summary>
        /// Raised whenever task states may have changed: every second by the timer thread, and
        /// before and after each backup attempt.
        /// </summary>
        public event EventHandler RefreshCurrStatus;

        /// <summary>
        /// Raised only after at least one finished or failed task has been moved to the history
        /// list.
        /// </summary>
        public event EventHandler RefreshHisStatus;
        #endregion

        /// <summary>
        /// Only stores references; no thread starts until Start is called. Leaving ftpParam null
        /// turns off the FTP upload of finished tasks.
        /// </summary>
        public BackupDemo(IntPtr parent, Dictionary<String, Network.Client> dicClient, Dictionary<String, Network.Client9> dicClient9, SysConfigParam sysConfig, string strProductVersion, FtpUploadParam ftpParam = null)
        {
            _handle = parent;

            _dicClient = dicClient;

            _dicClient9 = dicClient9;

            _sysConfig = sysConfig;

            _ftpParam = ftpParam;

            _ProductVersion = strProductVersion;
        }

        /// <summary>
        /// Abort raises ThreadAbortException in each worker so its catch block logs the exit;
        /// RunThread also saves the current task list there.
        /// </summary>
        public void Close()
        {
            // The null checks let Close run before Start without touching any thread.
            if (_thread != null
                && _thread.IsAlive)
            {
                _thread.Abort();
            }

            if (_threadOnTime != null
                && _threadOnTime.IsAlive)
            {
                _threadOnTime.Abort();
            }

            if (_threadOnTimerExport != null
                && _threadOnTimerExport.IsAlive)
            {
                _threadOnTimerExport.Abort();
            }
        }

        // 打印消息
        private string ExportExcelMsg(Message m)
        {
            String s = String.Empty;
            // LParam carries either a progress percent from the constants above or a 100xx
            // diagnostic code; any other value is logged with the raw message fields.
            switch ((int)m.LParam)
            {
                // Each progress constant maps to fixed text. The result is only written to the log
                // by OnExportMsg and never steers control flow.
                case ExportBaseSuccess:
                    {
                        s = "导出基本信息成功";
                    }
                    break;
                case ExportUnitSuccess:
                    {
                        s = "导出单位方案成功";
                    }
                    break;
                case ExportTestSuccess:
                    {
                        s = "导出测试信息成功";
                    }
                    break;
                case ExportStepSuccess:
                    {
                        s = "导出工步层数据成功";
                    }
                    break;
                case ExportCycleSuccess:
                    {
                        s = "导出循环层数据成功";
                    }
                    break;
                case ExportRecordSuccess:
                    {
                        s = "导出记录层数据成功";
                    }
                    break;
                case ExportAuxVOlSuccess:
                    {
                        s = "导出辅助通道数据电压成功";
                    }
                    break;
                case ExportAuxTempSuccess:
                    {
                        s = "导出辅助通道数据温度成功";
                    }
                    break;
                case ExportAuxPressSuccess:
                    {
                        s = "导出辅助通道数据压力成功";
                    }
                    break;
                case ExportCurveSuccess:
                    {
                        s = "导出曲线成功";
                    }
                    break;
                case ExportSaveSuccess:
                    {
                        s = "保存文件成功";
                    }
                    break;
                // Codes from 10001 to 10017 name individual steps of the curve and sheet export.
                // This method only turns them into log text.
                case 10001:
                    {
                        s = "导出曲线失败";
                    }
                    break;
                case 10002:
                    {
                        s = "解析出0个曲线组合";
                    }
                    break;
                case 10003:
                    {
                        s = "曲线组字符串解析出错";
                    }
                    break;
                case 10004:
                    {
                        s = "Y1轴";
                    }
                    break;
                case 10005:
                    {
                        s = "curveGroups.size() == 0";
                    }
                    break;
                case 10006:
                    {
                        s = "m_progressHelper.ReStart()";
                    }
                    break;
                case 10007:
                    {
                        s = "更改窗口大小";
                    }
                    break;
                case 10008:
                    {
                        s = "恢复窗口大小";
                    }
                    break;
                case 10009:
                    {
                        s = "关闭剪切板";
                    }
                    break;
                case 10010:
                    {
                        s = "InsertSheet 曲线成功";
                    }
                    break;
                case 10011:
                    {
                        s = "曲线标题";
                    }
                    break;
                case 10012:
                    {
                        s = "数据写入工作表";
                    }
                    break;
                case 10013:
                    {
                        s = "SetStrTabName";
                    }
                    break;
                case 10014:
                    {
                        s = "绘制";
                    }
                    break;
                case 10015:
                    {
                        s = "InsertOneBmp";
                    }
                    break;
                case 10016:
                    {
                        s = "绘制完成";
                    }
                    break;
                case 10017:
                    {
                        s = "添加数据";
                    }
                    break;
                case ExportSavefailed:
                    {
                        s = "保存文件失败";
                    }
                    break;
                default:
                    // Any LParam outside the listed codes, for example a progress step with no
                    // constant, yields this generic text built from all message fields instead of
                    // an empty string.
                    s = string.Format("BTSDA消息SendMessage(hWnd = {0}, Msg = {1}, wparam = {2}, lparam = {3}, result = {4})", m.HWnd, m.Msg, m.WParam, m.LParam, m.Result);
                    break;
            }
            return s;
        }

        /// <summary>
        /// Creates and starts all three threads. If creating one throws, the exception is logged
        /// and any threads already started keep running.
        /// </summary>
        public void Start()
        {
            try
            {
                // Three cooperating threads: RunThread runs the tasks, RunOnTimeThread ticks
                // timeouts and the UI, RunOnTimerExportThread starts exports; they signal each
                // other with Interrupt.
                _thread = new Thread(RunThread);
                // Background threads do not keep the process alive, so the application can exit
                // even if Close was never called.
                _thread.IsBackground = true;
                _thread.Start();

                _threadOnTime = new Thread(RunOnTimeThread);
                _threadOnTime.IsBackground = true;
                _threadOnTime.Start();

                _threadOnTimerExport = new Thread(RunOnTimerExportThread);
                _threadOnTimerExport.IsBackground = true;
                _threadOnTimerExport.Start();
            }
            catch (Exception e)
            {
                LogFile.LogErr(e.ToString());
            }
        }

        /// <summary>
        /// Scheduler loop on _thread. The completion handlers and RunExport interrupt exactly this
        /// thread, so a backup only wakes correctly when it runs from this loop.
        /// </summary>
        private void RunThread()
        {
            try
            {
                // The first pass waits 5 s after Start, and every pass after that waits 1 s.
                Thread.Sleep(5 * 1000);

                while (true)
                {
                    Thread.Sleep(1000);

                    List<BackupParam> listTask = new List<BackupParam>();
                    // A fresh snapshot on every pass means tasks added or deleted through
                    // BackupManager are seen on the next pass.
                    listTask.AddRange(BackupManager.GetAllTask());

                    // Tasks never backed up (LastBackupTime at MinValue) sort first, then least
                    // recently backed up, so one busy task cannot starve the others.
                    listTask = listTask.OrderBy(table => table.LastBackupTime).ThenBy(table => table.CreateTime).ToList();

                    // bCalcRefresh records whether any backup was attempted in this pass, and
                    // dtCurr starts the 30-minute budget for the pass.
                    bool bCalcRefresh = false;
                    DateTime dtCurr = DateTime.Now;
                    foreach (BackupParam task in listTask)
                    {
                        try
                        {
                            // RunSingleTask returns true only after BackupSingleTask has run, so a
                            // skipped task costs no extra pause.
                            if (RunSingleTask(task))
                            {
                                bCalcRefresh = true;
                                Thread.Sleep(1000);
                                // Each task that ran can hold this thread for up to an hour, so
                                // after 30 minutes the pass stops and the list is rebuilt,
                                // re-sorting by LastBackupTime.
                                if ((DateTime.Now - dtCurr).TotalMinutes >= 30)
                                {
                                    break;
                                }
                            }
                        }
                        catch (ThreadInterruptedException)
                        {
                            // Also absorbs an interrupt that lands outside the backup wait, for
                            // example during the one-second pause, and the loop then moves on to
                            // the next task.
                            LogFile.LogHit(string.Format("自动备份正在执行任务{0},中断休眠", task));
                        }
                    }

                    // Removal of finished or failed tasks and the save happen only when something
                    // ran; otherwise the loop idles 10 s more before polling again.
                    if (bCalcRefresh)
                    {
                        // Works on this pass's snapshot, so a task added during the pass is not
                        // examined until the next one.
                        RefreshRunningTask(listTask);
                    }
                    else
                    {
                        Thread.Sleep(10 * 1000);
                    }
                }
            }
            catch (ThreadAbortException)
            {
                LogFile.LogHit("退出自动备份线程");
                // On Abort the current task states are still saved and finished ones moved to
                // history before the thread ends.
                RefreshRunningTask(BackupManager.GetAllTask());
            }
            catch (Exception e)
            {
                // Any other exception leaves the loop, so the thread ends after logging it.
                LogFile.LogErr("自动备份线程异常");
                LogFile.LogErr(e.ToString());
            }
        }

        // 执行单个任务
        private bool RunSingleTask(BackupParam task)
        {
            try
            {
                // The checks run in this order: paused, finished, server reachable, test ID known,
                // then the triggers. Each failed check returns false, so RunThread neither pauses
                // nor refreshes for this task.
                if (task.IsPaused)
                {
                    return false;
                }

                if (task.TaskStatuss == BackupParam.TaskStatus.finished)
                {
                    return false;
                }

                // 检查服务器是否连接
                if (task.Is9s)
                {
                    // A 9s task needs its server registered in _dicClient9 and connected.
                    // Otherwise nothing can be read, and the task is skipped for this pass.
                    if (!this._dicClient9.ContainsKey(task.SvrIP))
                    {
                        LogFile.LogErr(string.Format("RunSingleTask 服务器{0}不存在，备份{1}无法判定是否达到条件", task.SvrIP, task));
                        return false;
                    }

                    if (!this._dicClient9[task.SvrIP].Connected)
                    {
                        LogFile.LogErr(string.Format("RunSingleTask 服务器{0}离线，备份{1}无法判定是否达到条件", task.SvrIP, task));
                        return false;
                    }
                }
                else
                {
                    if (!this._dicClient.ContainsKey(task.SvrIP))
                    {
                        LogFile.LogErr(string.Format("RunSingleTask 服务器{0}不存在，备份{1}无法判定是否达到条件", task.SvrIP, task));
                        return false;
                    }

                    if (!this._dicClient[task.SvrIP].Connected)
                    {
                        LogFile.LogErr(string.Format("RunSingleTask 服务器{0}离线，备份{1}无法判定是否达到条件",
                        task.SvrIP, task));
                        return false;
                    }
                }


                // 判断测试ID是否正确
                if (task.TestID == 0)
                {
                    // A zero TestID is filled in from the database and the task then stops for
                    // this pass, so the triggers are first evaluated on the next pass with the
                    // resolved ID. If the ID is still 0, the same thing happens again next time.
                    if (task.Is9s)
                    {
                        task.TestID = MySqlHelper9.GetCurrTestID(task.SvrIP, (UInt32)task.Nuid, task.RealChlID, (UInt32)task.DevID);
                    }
                    else
                    {
                        task.TestID = MySql.GetCurrTestID(task.SvrIP, (byte)task.DeviceType, task.DevID, task.UnitID, task.ChlID);
                    }
                    LogFile.LogHit(string.Format("自动备份任务{0}测试ID为0，从数据库获取当前测试ID：{1}", task, task.TestID));
                    return false;
                }


                // 判断可执行条件

                // 测试完成
                if (CheckTestFinish(task))
                {
                    // The triggers are tried in priority order and the first that fires wins, so
                    // one call never runs two backups. Only the finish trigger passes finished as
                    // the success status, and that status later removes the task from the active
                    // list.
                    BackupSingleTask(task, BackupParam.TaskStatus.finished);
                    return true;
                }

                // 空闲之后一定时间
                if (CheckTestFree(task))
                {
                    // The idle, fixed-time and interval triggers pass waiting, so after a
                    // successful backup the task stays active for further backups.
                    BackupSingleTask(task, BackupParam.TaskStatus.waiting);
                    return true;
                }

                // 每天固定时间
                if (CheckTestFixedTime(task))
                {
                    BackupSingleTask(task, BackupParam.TaskStatus.waiting);
                    return true;
                }

                // 测试过程中定时备份
                if (CheckTestOnTime(task))
                {
                    BackupSingleTask(task, BackupParam.TaskStatus.waiting);
                    return true;
                }

            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
                return false;
            }
            // Reached when no trigger fires. The task stays unchanged until the next pass.
            return false;
        }

        // 校验完成条件
        private bool CheckTestFinish(BackupParam task)
        {
            try
            {
                // 无完成条件
                if (0 == (task.BackupTypee & BackupParam.BackupType.finished))
                {
                    // Tasks without the finish trigger return here before any database query runs.
                    return false;
                }

                UInt32 testID = task.TestID;

                // 判断最新测试ID
                if (task.Is9s)
                {
                    // 9s tasks rely only on this database check. The newer-test, finish-table and
                    // work-state tests below apply only to non-9s tasks.
                    return MySqlHelper9.CheckFinish(task.SvrIP, task.DeviceType, task.DevID, task.Nuid, task.UnitID, task.RealChlID, task.TestID);
                }
                else
                {

                    // A test ID newer than the one stored means the channel started a new test, so
                    // the stored test is treated as finished.
                    testID = MySql.GetCurrTestID(task.SvrIP, (byte)task.DeviceType, task.DevID, task.UnitID, task.ChlID);

                    // Example: the stored TestID is 12 and the database now reports 13, so test 12
                    // counts as finished and one last backup captures its data.
                    if (testID > task.TestID)
                    {
                        LogFile.LogHit(string.Format("自动备份任务{0}，当前表中测试ID为{1}，判断为测试完成", task, testID));
                        return true;
                    }

                    // 找到完成标记
                    if (MySql.CheckFinishTable(task.SvrIP, (byte)task.DeviceType, task.DevID, task.UnitID, task.ChlID, task.TestID))
                    {
                        LogFile.LogHit(string.Format("自动备份任务{0}，查询到完成标志，判断为测试完成", task));
                        return true;
                    }

                    // The channel's live work state is consulted only in this start mode, and a
                    // protection or wait-protect state counts as finished.
                    if (_sysConfig.sysSet.StartModee == SystemSet.StartMode.firstCLass)
                    {
                        Network.Client client = LookForClient(task.SvrIP);
                        Channel chl = client.LookForChl(task.DeviceType, task.DevID, task.UnitID, task.ChlID);
                        if (chl != null)
                        {
                            if (WorkType.ToType(chl.WorkType) == WorkType.type.protection
                                || WorkType.ToType(chl.WorkType) == WorkType.type.waitProtect)
                            {
                                LogFile.LogHit(string.Format("自动备份任务{0}，查询到保护，判断为测试完成", task));
                                return true;
                            }
                        }
                    }
                }
                // None of the finish signals matched, so RunSingleTask goes on to the other
                // triggers.
                return false;
            }
            catch (Exception e)
            {
                LogFile.LogErr(e.ToString());
                return false;
            }
        }

        /// <summary>
        /// Returns the non-9s connection for a server IP, or null when none is registered.
        /// </summary>
        public Network.Client LookForClient(string strIP)
        {
            if (this._dicClient.ContainsKey(strIP))
            {
                return this._dicClient[strIP];
            }

            return null;
        }

        /// <summary>
        /// Same lookup for 9s servers. It also returns null when the 9s dictionary itself is null.
        /// </summary>
        public Network.Client9 LookForClient9(string strIP)
        {
            if (this._dicClient9 != null && this._dicClient9.ContainsKey(strIP))
            {
                return this._dicClient9[strIP];
            }

            return null;
        }

        // 校验空闲条件
        private bool CheckTestFree(BackupParam task)
        {
            // 空闲后一段时间之后
            bool isOnline = false;
            try
            {
                // 无空闲条件
                if (0 == (task.BackupTypee & BackupParam.BackupType.free))
                {
                    return false;
                }

                Channel chl = null;
                if (task.Is9s)
                {
                    var client = LookForClient9(task.SvrIP);
                    if (client == null || (!client.Connected))
                    {
                        return false;
                    }

                    chl = client.LookForChl(task.Nuid, task.UnitID, task.ChlID);
                }
                else
                {
                    var client = LookForClient(task.SvrIP);
                    if (client == null || (!client.Connected))
                    {
                        return false;
                    }

                    chl = client.LookForChl(task.DeviceType, task.DevID, task.UnitID, task.ChlID);
                }
                
                // An unknown or offline channel returns before isOnline is set, so the finally
                // block resets the idle state. A channel must therefore stay online and idle for
                // the whole FreeTime.
                if (chl == null || (!chl.IsOnline))
                {
                    return false;
                }

                // A running channel is not idle. Returning here leaves isOnline false, so finally
                // clears LastFreeTime and the idle clock restarts from zero.
                if (chl.IsRunning)
                {
                    return false;
                }

                isOnline = true;

                // 第一次发现空闲或上次已备份完成之后重新计时
                if (!task.FreeBackupAlready && task.LastFreeTime != DateTime.MinValue)
                {
                    // Example: FreeTime is 30 and the channel is first seen idle at 10:00. That
                    // call only records LastFreeTime in finally. A call at 10:30 or later fires
                    // once and sets FreeBackupAlready, which blocks more idle backups until the
                    // channel runs or goes offline.
                    if ((DateTime.Now - task.LastFreeTime).TotalMinutes >= task.FreeTime)
                    {
                        LogFile.LogHit(string.Format("自动备份任务{0}，空闲备份条件达到", task));
                        task.FreeBackupAlready = true;
                        return true;
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                LogFile.LogErr(e.ToString());
                return false;
            }
            finally
            {
                // finally runs on every return path, including the early false returns. Because
                // the clock starts here, the first idle sighting can never fire by itself.
                if (isOnline)
                {
                    if (task.LastFreeTime == DateTime.MinValue)
                    {
                        task.LastFreeTime = DateTime.Now;
                    }
                }
                else
                {
                    // Tasks without the idle trigger also end up here, which keeps their idle
                    // fields cleared.
                    task.FreeBackupAlready = false;
                    task.LastFreeTime = DateTime.MinValue;
                }
            }
        }

        // 刷新运行任务
        public void RefreshRunningTask(List<BackupParam> listTask)
        {
            try
            {
                List<BackupParam> listFinished = new List<BackupParam>();

                List<BackupParam> listWaitList = new List<BackupParam>();
                // Iterates a copy, so removing tasks through DelTask cannot change a collection
                // that is being enumerated.
                listWaitList.AddRange(listTask);

                // 判断是否可删除任务
                foreach (BackupParam task in listWaitList)
                {
                    // Both finished and backupFailed are final: the task leaves the active list
                    // and goes to history, where only these are uploaded to FTP.
                    if (task.TaskStatuss == BackupParam.TaskStatus.backupFailed
                        || task.TaskStatuss == BackupParam.TaskStatus.finished)
                    {
                        LogFile.LogHit(string.Format("自动备份任务{0}状态为{1}", task, BackupParam.Text(task.TaskStatuss)));
                        listFinished.Add(task);
                        BackupManager.DelTask(task);
                    }
                }

                if (listFinished.Count > 0)
                {
                    // All removed tasks go to history in one call before any upload, so a slow or
                    // failing upload does not keep them out of history.
                    BackupManagerHis.AddTaskRange(listFinished);

                    #region 备份数据上传FTP
                    if (_ftpParam != null)
                    {
                        foreach (var item in listFinished)
                        {
                            // The upload looks up the barcode with the non-9s query for every
                            // item, and the file name must match the xlsx that path expects.
                            string barcode = MySql.GetBarcode(item.SvrIP, (byte)item.DeviceType, item.DevID, item.UnitID, item.ChlID, item.TestID);
                            // Example: DevID 3, UnitID 1 and ChlID 5 give the remark 3-1-5, so the
                            // uploaded file is named with the barcode followed by -3-1-5.xlsx.
                            string remark = $"{item.DevID}-{item.UnitID}-{item.ChlID}";

                            // A failed upload is logged inside UploadDataToFTP and does not stop
                            // the remaining items.
                            if (UploadDataToFTP(item.CreateTime, barcode, _ftpParam, remark, item.DevID))
                                LogFile.LogHit("成功上传数据到Shorting FTP： Lineid" + _ftpParam.Lineid_Shorting + "   Procedure " + _ftpParam.Procedure_Shorting);
                        }
                    }
                    #endregion

                    // 刷新显示
                    if (this.RefreshCurrStatus != null)
                    {
                        // Both events fire only when at least one task was removed in this call.
                        this.RefreshCurrStatus(this, new EventArgs());
                    }

                    if (this.RefreshHisStatus != null)
                    {
                        this.RefreshHisStatus(this, new EventArgs());
                    }
                }

                // Saving with an empty list is skipped.
                if (listTask.Count > 0)
                {
                    BackupManager.SaveBackupSet("");
                }
            }
            catch (Exception e)
            {
                LogFile.LogErr(string.Format("RefreshTask() {0}", e.ToString()));
            }
        }
       
        // 备份数据上传FTP
        public bool UploadDataToFTP(DateTime Starttime, string barcode, FtpUploadParam ftpParam, string chlid, int fixid)
        {
            try
            {
                string process = string.Empty;
                // The process folder comes from the FixDevProcessMap entry whose fixture id
                // matches DevID and whose process type matches the ini value; with no match it is
                // empty, giving a doubled slash in the paths; the last match wins.
                string Processtype = ReadIniStr("ProcessType_SBD_Shorting" + fixid.ToString(), "");
                for (int i = 0; i < ftpParam.FixDevProcessMap.Count; i++)
                {
                    if (ftpParam.FixDevProcessMap[i].Item1 == fixid && ftpParam.FixDevProcessMap[i].Item3 == Processtype)
                        process = ftpParam.FixDevProcessMap[i].Item2;
                }


                // The local path mirrors the FTP layout: line, procedure, year, month, day,
                // process and fixture. Month and day are written without zero padding, so a start
                // in March gives folder 3, not 03.
                string localfilepath = @"D:\MES本地数据保存\" + ftpParam.Lineid_SBD_Shorting + @"\" + ftpParam.Procedure_SBD_Shorting +
                                        @"\" + Starttime.Year + @"\" + Starttime.Month + @"\" + Starttime.Day +
                                        @"\" + process + @"\" + fixid.ToString() + @"\" + barcode + @"-" + chlid + @".xlsx";

                // FtpFolder and FtpFile name the upload target relative to the server. The dirlist
                // entries below spell out the same levels as full addresses that begin with
                // FTPserverIP.
                string FtpFolder = "user1" + "/" + ftpParam.Lineid_SBD_Shorting + @"/" + ftpParam.Procedure_SBD_Shorting +
                    @"/" + Starttime.Year + @"/" + Starttime.Month + @"/" + Starttime.Day + @"/" + process + @"/" + fixid;

                string FtpFile = barcode + @"-" + chlid + @".xlsx";

                var ftpifno = ftpParam.FTPserverIP + @"/user1" + @"/";
                var levelinfo = ftpifno + ftpParam.Lineid_SBD_Shorting + @"/";
                var processinfo = levelinfo + ftpParam.Procedure_SBD_Shorting + @"/";
                var Yinfo = processinfo + Starttime.Year.ToString() + @"/";
                var Minfo = Yinfo + Starttime.Month.ToString() + @"/";
                var Dinfo = Minfo + Starttime.Day.ToString() + @"/";
                var Prinfo = Dinfo + process + @"/";
                var Fixinfo = Prinfo + fixid.ToString() + @"/";
                // The directory levels from root to fixture; each list entry extends the one
                // before.
                List<string> dirlist = new List<string>() { ftpifno, levelinfo, processinfo, Yinfo, Minfo, Dinfo, Prinfo, Fixinfo };

                int n = 0;
                // Finds how many leading levels already exist so only the missing deeper ones are
                // created, in order from parent to child.
                n = IsFtpDirExists(dirlist, dirlist.Count(), ftpParam.FTPUserName, ftpParam.FTPPwd);
                // MakeDir must go shallow to deep because an FTP server creates one level per
                // request.
                for (int i = n; i < dirlist.Count(); i++)
                {
                    FtpHelper.MakeDir(dirlist[i], ftpParam.FTPUserName, ftpParam.FTPPwd);
                }

                // Returns true only when FileUpLoad reports success. An exception anywhere above
                // is logged and also returns false.
                if (FtpHelper.FileUpLoad(localfilepath, ftpParam.FTPserverIP,
                    FtpFolder, FtpFile, ftpParam.FTPUserName, ftpParam.FTPPwd) == false)
                {
                    LogFile.LogErr(string.Format("上传数据{0}到FTP失败！", localfilepath));
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("UploadDataToFTP函数异常:{0}", ex.ToString()));
                return false;
            }
        }
        //指定上传文件目录和FTP文件目录
        public string ReadIniStr(string strKey, string strDefault)
        {
            // Reads the key from section BTS of SBD_Shorting.ini under BTS.ConfigDir(), falling
            // back to strDefault.
            return IniFile.Read(BTS.ConfigDir() + "\\" + "SBD_Shorting" + ".ini", "BTS", strKey, strDefault, 1024);
        }

        //判断文件目录树哪个没有，并返回index
        private int IsFtpDirExists(List<string> listobjPath, int count, string FTPUserName, string FTPPwd)
        {
            // At the root, returns 1 if it exists, or 0 if it does not.
            if (count == 0)
            {
                if (FtpHelper.RemoteFtpDirExists(listobjPath[0], FTPUserName, FTPPwd))
                    return count + 1;
                else
                    return count;
            }
            else
            {
                // Walks from the deepest level upward and stops at the first one that exists,
                // treating every parent of an existing folder as present. The returned count is
                // the first index that still has to be created. If the root check fails when count
                // is 1, the call with count 0 checks the root a second time.
                if (FtpHelper.RemoteFtpDirExists(listobjPath[count - 1], FTPUserName, FTPPwd))   //判断dirlist[count-1]是否存在
                {
                    return count;
                }
                else
                {
                    return IsFtpDirExists(listobjPath, count - 1, FTPUserName, FTPPwd);
                }
            }
        }

        // 校验每日固定时间
        private bool CheckTestFixedTime(BackupParam task)
        {
            // 无每日固定时间
            if (0 == (task.BackupTypee & BackupParam.BackupType.fixedTime))
            {
                return false;
            }

            // 判断时间
            if ((uint)DateTime.Now.Hour != task.FixedTime)
            {
                return false;
            }

            // 距离上次测试不一天
            if (task.LastBackupTime != DateTime.MinValue)
            {
                // A backup already made during today's fixed hour blocks a second one.
                // BackupSingleTask sets LastBackupTime on every attempt, so a failed attempt
                // counts too. Only the day of the year is compared, not the year.
                if (task.LastBackupTime.DayOfYear == DateTime.Now.DayOfYear)
                {
                    if (task.LastBackupTime.Hour == task.FixedTime)
                    {
                        return false;
                    }
                }
            }
            else
            {
                // A task created during its fixed hour waits until the next day's hour.
                if (task.CreateTime.DayOfYear == DateTime.Now.DayOfYear)
                {
                    if (task.CreateTime.Hour == task.FixedTime)
                    {
                        return false;
                    }
                }
            }

            // 指定上次备份数据最大序号，表明备份软件停止后发送新数据
            // 本地数据，对比上次备份数据最大序号，如果没有大于，不进行备份，等待下次发现后进行
            if (task.SvrIP == "127.0.0.1")
            {
                using (Ndc.NdcFile ndc = new Ndc.NdcFile())
                {
                    if (task.Is9s)
                    {
                        string tmpDir = string.Format(@"{0}\NdaData\tmp\{1}", BTS.ExePath(), task.SvrIP);
                        // 9s data files sit under NdaData\tmp\<server IP> beside the executable.
                        // The name joins the device type text, the middle type in hex, the device
                        // ID, Nuid, the real channel ID and the test ID.
                        string ndcFile = string.Format(@"{0}-{1:X}-{2}-{3}-{4}-{5}-Data", Common.DevType.Text(task.DeviceType), task.MidType9,
                            task.DevID, task.Nuid, task.RealChlID, task.TestID);
                        ndc.FilePathMain = string.Format(@"{0}\{1}", tmpDir, ndcFile);
                    }
                    else
                    {
                        ndc.FilePathMain = MySql.GetNdcPath(task.SvrIP, (byte)task.DeviceType,
                            task.DevID, (byte)task.UnitID, (byte)task.ChlID, task.TestID);
                    }

                    // If the file cannot be opened, the new-data check is skipped and the backup
                    // goes ahead.
                    if (ndc.OpenFile(true, false))
                    {
                        // Example: LastSeqID 5000 and DataCount 5000 mean no new records.
                        // LastBackupTime is set to now, which also blocks the rest of this fixed
                        // hour, and no backup runs.
                        if (task.LastSeqID == ndc.DataCount(0, 0))
                        {
                            LogFile.LogHit(string.Format("自动备份任务{0}上次备份最大数据序号为{1},当前数据序号为{2},不执行备份，等待下一次定时备份",
                                    task, task.LastSeqID, ndc.DataCount(0, 0)));

                            task.LastBackupTime = DateTime.Now;
                            return false;
                        }
                        else if (task.LastSeqID > ndc.DataCount(0, 0))
                        {
                            LogFile.LogHit(string.Format("自动备份任务{0}上次备份最大数据序号为{1},当前数据序号为{2},不执行备份，序号异常",
                                   task, task.LastSeqID, ndc.DataCount(0, 0)));
                        }
                    }
                }
            }

            return true;
        }

        // 校验测试过程中定时备份
        private bool CheckTestOnTime(BackupParam task)
        {
            // 无备份过程中定时备份
            if (0 == (task.BackupTypee & BackupParam.BackupType.onTime))
            {
                return false;
            }

            // 距离上次测试 大于规定时间
            if (task.LastBackupTime != DateTime.MinValue)
            {
                // Abs lets a LastBackupTime later than now, such as after a clock change, still
                // wait the interval. Example: OnTimeInterval 60 fires 60 minutes after the last
                // attempt.
                if (Math.Abs((DateTime.Now - task.LastBackupTime).TotalMinutes) < task.OnTimeInterval)
                {
                    return false;
                }
            }
            else
            {
                // With no previous backup the interval is measured from task creation.
                if ((DateTime.Now - task.CreateTime).TotalMinutes < task.OnTimeInterval)
                {
                    return false;
                }
            }

            // 指定上次备份数据最大序号，表明备份软件停止后发送新数据
            // 本地数据，对比上次备份数据最大序号，如果没有大于，不进行备份，等待下次发现后进行
            if (task.SvrIP == "127.0.0.1")
            {
                using (Ndc.NdcFile ndc = new Ndc.NdcFile())
                {
                    if (task.Is9s)
                    {
                        string tmpDir = string.Format(@"{0}\NdaData\tmp\{1}", BTS.ExePath(), task.SvrIP);
                        string ndcFile = string.Format(@"{0}-{1:X}-{2}-{3}-{4}-{5}-Data", Common.DevType.Text(task.DeviceType), task.MidType9,
                            task.DevID, task.Nuid, task.RealChlID, task.TestID);
                        ndc.FilePathMain = string.Format(@"{0}\{1}", tmpDir, ndcFile);
                    }
                    else
                    {
                        ndc.FilePathMain = MySql.GetNdcPath(task.SvrIP, (byte)task.DeviceType,
                            task.DevID, (byte)task.UnitID, (byte)task.ChlID, task.TestID);
                    }

                    if (ndc.OpenFile(true, false))
                    {
                        if (task.LastSeqID == ndc.DataCount(0, 0))
                        {
                            LogFile.LogHit(string.Format("自动备份任务{0}上次备份最大数据序号为{1},当前数据序号为{2},不执行备份，等待下一次定时备份",
                                    task, task.LastSeqID, ndc.DataCount(0, 0)));

                            // Setting LastBackupTime here restarts the interval without making a
                            // backup, so the next new-data check comes one OnTimeInterval later.
                            task.LastBackupTime = DateTime.Now;
                            return false;
                        }
                        else if (task.LastSeqID > ndc.DataCount(0, 0))
                        {
                            LogFile.LogHit(string.Format("自动备份任务{0}上次备份最大数据序号为{1},当前数据序号为{2},不执行备份，序号异常",
                                   task, task.LastSeqID, ndc.DataCount(0, 0)));
                        }
                    }
                }
            }

            return true;
        }

        // 开启单个任务的备份
        private void BackupSingleTask(BackupParam task, BackupParam.TaskStatus statusWhenSuccess)
        {
            try
            {
                // Marked exporting before anything else so the UI refresh shows the task busy;
                // every failure path below must reset this status.
                task.TaskStatuss = BackupParam.TaskStatus.exporting;

                // Raised on this thread before any server check, so subscribers see the exporting
                // status while the backup is prepared.
                if (this.RefreshCurrStatus != null)
                {
                    this.RefreshCurrStatus(this, new EventArgs());
                }

                // 旧版NDA处理
                if (task.Is9s)
                {
                    // 9s tasks always take the BTSData path. All they need here is a registered
                    // server.
                    if (!this._dicClient9.ContainsKey(task.SvrIP))
                    {
                        LogFile.LogErr(string.Format("BackupSingleTask 服务器{0}不存在，备份{1}失败",
                            task.SvrIP, task));
                        task.TaskStatuss = BackupParam.TaskStatus.backupFailed;
                        task.LastBackupResult = false;
                        return;
                    }

                    // BackupBtsDaEx does its own waiting. When it returns, this method's finally
                    // still stamps LastBackupTime and refreshes the UI, while _downloadItem stays
                    // null.
                    BackupBtsDaEx(task, statusWhenSuccess);
                    return;
                }

                Network.Client client = null;

                // 判断NDA文件是否支持带曲线加密 （7.8.0.0之后支持）带曲线的NDC文件必须支持，不然导出曲线报错
                // BTS8011主机采样频率较高，必须支持
                if (this._dicClient.ContainsKey(task.SvrIP))
                {
                    client = this._dicClient[task.SvrIP];
                }
                else
                {
                    LogFile.LogErr(string.Format("BackupSingleTask 服务器{0}不存在，备份{1}失败",
                        task.SvrIP, task));
                    task.TaskStatuss = BackupParam.TaskStatus.backupFailed;
                    task.LastBackupResult = false;
                    return;
                }

                // The BTSData export path is used for Plus devices, for Excel or CSV output, or
                // whenever the server can serve NDC files; the legacy download path remains only
                // for nda output from other servers.
                bool isUseNdaEx = false;

                if (DevType.IsPlus(task.DeviceType))
                {
                    isUseNdaEx = true;
                }

                if (task.FileTypee != BackupParam.FileType.nda)
                {
                    isUseNdaEx = true;
                }

                // Example: a non-Plus device saving nda from a remote server that cannot serve NDC
                // files falls through to the legacy download. The same device with Excel output
                // needs NDC support and otherwise fails just below.
                if (client.SvrIP == "127.0.0.1" || client.AllowDownloadNdc)
                {
                    isUseNdaEx = true;
                }

                if (isUseNdaEx)
                {
                    // 如果设备为东莞,8.8.0.0版本之前 客户端没有NDAEx接口
                    if (!(client.SvrIP == "127.0.0.1" || client.AllowDownloadNdc))
                    {
                        LogFile.LogErr(string.Format("BackupSingleTask 服务器{0}不支持NDAEx模式，请升级服务器，备份{1}失败",
                        task.SvrIP, task));
                        task.TaskStatuss = BackupParam.TaskStatus.backupFailed;
                        task.LastBackupResult = false;
                        return;
                    }

                    BackupBtsDaEx(task, statusWhenSuccess);
                    return;
                }

                // 新的导出方式
                _downloadItem = new DownloadTaskItem();

                // 设置连接参数
                _downloadItem.SvrIP = task.SvrIP;
                // _downloadItem has just been set, so the timer and export threads start polling
                // this download from now on.
                _downloadItem.DeviceType = (Common.DevType.type)task.DeviceType;
                _downloadItem.DevID = (UInt16)task.DevID;
                _downloadItem.UnitID = (byte)task.UnitID;
                _downloadItem.ChlID = (byte)task.ChlID;
                _downloadItem.TestID = (uint)task.TestID;
                _downloadItem.FileDirectory = task.BackupDir;
                _downloadItem.OpenWhenFinished = false;
                _downloadItem.IsSaveAs = true;
                // The legacy path is only reached for nda output, so this always evaluates to
                // false here.
                _downloadItem.ExportExcel = task.FileTypee != BackupParam.FileType.nda;
                _downloadItem.IsExportAux = this._sysConfig.sysSet.IsExportAux;
                _downloadItem.ProductVersion = _ProductVersion;
                // Chinese is kept, and every other language setting maps to English.
                _downloadItem.Language = _sysConfig.Language == LangType.ch ? LangType.ch : SysConfigParam.Language_Tpye.language_English;

                //下载路径，下载到测试程序的NdaData目录下，下载结束后在sqlTask中添加通道
                string orgNdaPath = Application.StartupPath + "\\NdaData";

                DirectoryInfo dirSrc = new DirectoryInfo(orgNdaPath);
                // The folder is created up front. Create does nothing if it already exists.
                dirSrc.Create();

                // The base name joins the device uid, the displayed unit ID, the displayed channel
                // ID and the test ID with dashes.
                string ndaName = string.Format("{0}-{1}-{2}-{3}", ValueValidate.MakeDevUid((byte)task.DeviceType, task.DevID),
                    task.UnitIDDisplay, task.ChlIDDisplay, task.TestID);

                // The raw download goes to NdaData under the startup folder, apart from the
                // SaveAsPath destination set below.
                _downloadItem.NdaPath = Application.StartupPath + "\\NdaData\\" + string.Format("{0}.nda", ndaName);

                int i = 1;
                // Adds (1), (2) and so on until a name not in use is found, e.g. name(1).nda when
                // name.nda is locked.
                while (ValueValidate.IsFileUsed(_downloadItem.NdaPath))
                {
                    _downloadItem.NdaPath = Application.StartupPath + "\\NdaData\\" + string.Format("{0}({1}).nda", ndaName, i++);
                }

                string barcode = string.Empty;
                string batch = string.Empty;
                // Only the value for the chosen naming type is looked up. The others stay empty
                // for task.Path.
                if (task.FileNameTypee == BackupParam.FileNameType.barcode)
                {
                    barcode = MySql.GetBarcode(task.SvrIP, (byte)task.DeviceType, task.DevID, task.UnitID, task.ChlID, task.TestID);
                }
                else if (task.FileNameTypee == BackupParam.FileNameType.batch)
                {
                    batch = MySql.GetTestNoteChlInfo(task.SvrIP, (byte)task.DeviceType, (UInt16)task.DevID, (byte)task.UnitID, task.ChlID, task.TestID).SN;
                }

                DateTime dtTestStart = DateTime.MinValue;
                if (task.CreateDirByDate)
                {
                    dtTestStart = MySql.GetStartDateTime(task.SvrIP, (byte)task.DeviceType, (UInt16)task.DevID, (byte)task.UnitID, task.ChlID, task.TestID);
                }

                string remark = string.Empty;
                if (task.CreateDirByRemark)
                {
                    MySql.GetRemark(task.SvrIP, (byte)task.DeviceType, task.DevID, task.UnitID, task.ChlID, task.TestID, out remark);
                }

                string dstDirectory = task.RemoteDir;
                string strCustomName = string.Empty;

                if (task.FileNameTypee == BackupParam.FileNameType.custom)
                {
                    SaveAsPath pathHelper = new SaveAsPath();
                    Channel chl = new Channel();
                    chl.SvrIP = task.SvrIP;
                    chl.DevType = task.DeviceType;
                    chl.DevID = (UInt16)task.DevID;
                    chl.UnitID = (byte)task.UnitID;
                    chl.ChlID = (byte)task.ChlID;
                    chl.TestID = task.TestID;
                    strCustomName = pathHelper.GetCustomFileName(chl, task);
                }

                // task.Path builds the destination file path and may rewrite dstDirectory through
                // ref. The legacy path passes false where BackupBtsDaEx passes true.
                _downloadItem.SaveAsPath = task.Path(barcode, batch, strCustomName, _sysConfig.sysSet.BackupDefaultFileNameType, ref dstDirectory,
                    false, dtTestStart, remark);

                #region 创建备份目录并检查磁盘空间

                string strTagPath = _downloadItem.SaveAsPath;
                // Strips the file name, leaving the directory with its trailing separator.
                strTagPath = strTagPath.Substring(0, strTagPath.Length - Path.GetFileName(strTagPath).Length);

                // 创建文件夹
                try
                {
                    DirectoryInfo d = new DirectoryInfo(strTagPath);
                    d.Create();
                }
                catch (Exception e)
                {
                    LogFile.LogErr(string.Format("自动备份执行任务{0}创建目录{1}失败{2}", task, strTagPath, e.Message));
                    task.TaskStatuss = BackupParam.TaskStatus.backupFailed;
                    return;
                }

                // Checking again after Create makes the task fail if the folder is still absent.
                if (!Directory.Exists(strTagPath))
                {
                    LogFile.LogErr(string.Format("自动备份执行任务{0}备份路径{1}不存在", task, strTagPath));
                    task.TaskStatuss = BackupParam.TaskStatus.backupFailed;
                    return;
                }

                // 判断文件夹所在磁盘空间
                foreach (DriveInfo drive in DriveInfo.GetDrives())
                {
                    // Compares only drive letters, case-insensitively.
                    if (drive.Name.Substring(0, 1).ToUpper() == strTagPath.Substring(0,1).ToUpper())
                    {
                        // Integer division truncates to whole megabytes, so 99.9 MB counts as 99
                        // and fails.
                        if (drive.TotalFreeSpace / 1024 / 1024 >= 100)
                        {
                            break;
                        }
                        else
                        {
                            LogFile.LogErr(string.Format("自动备份执行任务{0}备份路径{1}所在磁盘剩余大小{2}M,磁盘空间不足，备份失败",
                                task, strTagPath, drive.TotalFreeSpace / 1024 / 1024));
                            task.TaskStatuss = BackupParam.TaskStatus.backupFailed;
                            return;
                        }
                    }
                }

                #endregion

                // RemoteDirectory takes whatever task.Path left in dstDirectory.
                _downloadItem.RemoteDirectory = dstDirectory;

                // The event handlers are attached before StartDownLoad so a quick finish still
                // interrupts the wait.
                _downloadItem.InitTaskSql();
                _downloadItem.DownloadFinished += DownloadItem_DownloadFinished;
                _downloadItem.DownloadFailed += DownloadItem_DownloadFailed;

                LogFile.LogHit(string.Format("自动备份任务{0}开始自动备份", task));
                _downloadItem.StartDownLoad();

                // Blocks the scheduler thread for up to one hour; DownloadFinished or
                // DownloadFailed interrupts this sleep, so normal completion arrives as
                // ThreadInterruptedException, not as a return from Sleep.
                Thread.Sleep(3600 * 1000);
                LogFile.LogHit(string.Format("自动备份执行任务{0}超时", task));
                task.TaskStatuss = BackupParam.TaskStatus.backupFailed;
                task.LastBackupResult = false;
            }
            catch (ThreadInterruptedException)
            {
                // Reached through the download handlers, and also when RunExport interrupts after
                // an export ends or times out. The item's Status tells success from failure.
                LogFile.LogHit(string.Format("自动备份执行任务{0}完成", task));

                // A failed finish-triggered backup becomes backupFailed so the task is still
                // removed to history; for free, fixed-time and interval triggers a failure leaves
                // the task waiting to retry.
                BackupParam.TaskStatus resStatus = statusWhenSuccess;
                if (_downloadItem != null)
                {
                    // LastSeqID from this download feeds the new-data checks in CheckTestFixedTime
                    // and CheckTestOnTime on later passes.
                    task.LastBackupFilePath = _downloadItem.FilePath;
                    task.LastSeqID = _downloadItem.MaxSeqID;
                    if (_downloadItem.Status == DownloadStatus.type.finish)
                    {
                        task.LastBackupResult = true;
                    }
                    else
                    {
                        task.LastBackupResult = false;
                        if (statusWhenSuccess == BackupParam.TaskStatus.finished)
                        {
                            resStatus = BackupParam.TaskStatus.backupFailed;
                        }
                    }
                }

                task.TaskStatuss = resStatus;
            }
            catch (Exception e)
            {
                LogFile.LogHit(string.Format("自动备份执行任务{0}异常", task));
                LogFile.LogErr(e.ToString());

                // An unexpected error always ends the task as backupFailed, whatever trigger
                // started it, so the next refresh moves it to history.
                task.TaskStatuss = BackupParam.TaskStatus.backupFailed;
            }
            finally
            {
                // Set on every exit path, including early returns, so the interval and fixed-time
                // checks measure from this attempt.
                task.LastBackupTime = DateTime.Now;

                // Status is re-read here because the early-return paths skip the catch blocks;
                // this makes LastBackupResult follow the download status whichever way the method
                // left.
                if (_downloadItem != null)
                {
                    if (_downloadItem.Status == DownloadStatus.type.finish)
                    {
                        task.LastBackupResult = true;
                    }
                    else
                    {
                        task.LastBackupResult = false;
                    }

                    // Cleared so the timer and export threads, which poll _downloadItem, stop
                    // acting on a finished item.
                    _downloadItem.Dispose();
                    _downloadItem = null;
                }

                // A final refresh shows the status this attempt left behind, on every exit path.
                if (this.RefreshCurrStatus != null)
                {
                    this.RefreshCurrStatus(this, new EventArgs());
                }
            }
        }

        // 新版备份
        private void BackupBtsDaEx(BackupParam task, BackupParam.TaskStatus statusWhenSuccess)
        {
            // Runs one BTSData save on RunThread. It configures the save from the task, resolves
            // the path, checks the folder and disk space, starts the export and waits for
            // SaveAsFinished to interrupt the sleep.
            BTSData btsData = null;
            // remoteDir is passed by ref to task.Path and then names the folder that successful
            // results are copied to.
            string remoteDir = task.RemoteDir;
            try
            {
                btsData = new BTSData(string.Format("BTS Client ({0})", "2023.10.31"));
                btsData.SysConfig = this._sysConfig;
                // Excel and CSV output both set SaveAsExcel, and only CSV also sets SaveAsCsv.
                btsData.SaveAsExcel = task.FileTypee != BackupParam.FileType.nda;
                btsData.SaveAsCsv = task.FileTypee == BackupParam.FileType.csv;
                btsData.CustomReport = task.CustomReport;
                btsData.ExportAux = task.ExportAux;
                btsData.ExportMainAuxMerge = task.ExportMainAuxMerge;
                btsData.ExportType = task.ExportTypee;
                btsData.Chl = new Channel();
                btsData.Chl.SvrIP = task.SvrIP;
                btsData.Chl.DevType = (Common.DevType.type)task.DeviceType;
                btsData.Chl.DevID = (UInt16)task.DevID;
                btsData.Chl.UnitID = (Byte)task.UnitID;
                btsData.Chl.ChlID = (Byte)task.ChlID;
                btsData.Chl.TestID = task.TestID;

                // 9s channels are addressed through a ZwjItem by middle type and Nuid, plus the
                // real channel ID.
                if (task.Is9s)
                {
                    if (btsData.Chl.Zwj == null)
                    {
                        btsData.Chl.Zwj = new ZwjItem();
                    }

                    btsData.Chl.Zwj.DevType = (BTS9.BTS.eMIDDLETYPE)task.MidType9;
                    btsData.Chl.Zwj.Nuid = task.Nuid;
                    btsData.Chl.RealChlID = task.RealChlID;
                }

                string barcode = string.Empty;
                string batch = string.Empty;
                if (task.FileNameTypee == BackupParam.FileNameType.barcode)
                {
                    if (task.Is9s)
                    {
                        barcode = MySqlHelper9.GetBarcode(task.SvrIP, (byte)task.DeviceType, task.Nuid, task.RealChlID, task.TestID);
                    }
                    else
                    {
                        barcode = MySql.GetBarcode(task.SvrIP, (byte)task.DeviceType, task.DevID, task.UnitID, task.ChlID, task.TestID);
                    }
                }
                else if (task.FileNameTypee == BackupParam.FileNameType.batch)
                {
                    if (task.Is9s)
                    {
                        batch = MySqlHelper9.GetBatch(task.SvrIP, task.Nuid, task.RealChlID, task.TestID);
                    }
                    else
                    {
                        batch = MySql.GetTestNoteChlInfo(task.SvrIP, (byte)task.DeviceType, (UInt16)task.DevID, (byte)task.UnitID, task.ChlID, task.TestID).SN;
                    }
                }

                DateTime dtTestStart = DateTime.MinValue;
                if (task.CreateDirByDate)
                {
                    if (task.Is9s)
                    {
                        dtTestStart = MySqlHelper9.GetStartTime(task.SvrIP, task.Nuid, task.RealChlID, task.TestID);
                    }
                    else
                    {
                        dtTestStart = MySql.GetStartDateTime(task.SvrIP, (byte)task.DeviceType, (UInt16)task.DevID, (byte)task.UnitID, task.ChlID, task.TestID);
                    }
                }

                string remark = string.Empty;
                if (task.CreateDirByRemark)
                {
                    // The remark is always read with the non-9s query, including for 9s tasks.
                    MySql.GetRemark(task.SvrIP, (byte)task.DeviceType, task.DevID, task.UnitID, task.ChlID, task.TestID, out remark);
                }

                string strCustomName = string.Empty;
                if (task.FileNameTypee == BackupParam.FileNameType.custom)
                {
                    SaveAsPath pathHelper = new SaveAsPath();
                    Channel chl = new Channel();
                    chl.SvrIP = task.SvrIP;
                    chl.DevType = task.DeviceType;
                    chl.DevID = (UInt16)task.DevID;
                    chl.UnitID = (byte)task.UnitID;
                    chl.ChlID = (byte)task.ChlID;
                    chl.TestID = task.TestID;
                    strCustomName = pathHelper.GetCustomFileName(chl, task);
                }

                string strPath = task.Path(barcode, batch, strCustomName, this._sysConfig.sysSet.BackupDefaultFileNameType, ref remoteDir, true,
                    dtTestStart, remark);

                btsData.SaveAsPath = strPath;
                // Example: a path ending in cell becomes cell.xlsx for Excel, cell.csv for CSV and
                // cell.ndax otherwise.
                if (task.FileTypee == BackupParam.FileType.excel)
                {
                    btsData.SaveAsPath += ".xlsx";
                }
                else if (task.FileTypee == BackupParam.FileType.csv)
                {
                    btsData.SaveAsPath += ".csv";
                }
                else
                {
                    btsData.SaveAsPath += ".ndax";
                }
                btsData.ClientVersion = string.Format("BTS Client {0}({1})", this._ProductVersion, "2023.10.31");
                // The same handler as the legacy download. It interrupts _thread, which is what
                // the sleep below waits on.
                btsData.SaveAsFinished += DownloadItem_DownloadFinished;
                // Only data after the last backed-up sequence number is exported, so interval
                // backups append rather than re-export everything.
                btsData.ExportMinSeqID = task.LastSeqID;

                // 创建文件夹
                strPath = strPath.Substring(0, strPath.Length - Path.GetFileName(strPath).Length);
                DirectoryInfo dirPath = new DirectoryInfo(strPath);
                try
                {
                    // A folder that cannot be created fails the task at once, and the finally
                    // block still disposes btsData.
                    dirPath.Create();
                }
                catch (Exception e)
                {
                    LogFile.LogErr(string.Format("自动备份任务{0},创建目录{1}失败:{2}", task, strPath, e.Message));
                    task.TaskStatuss = BackupParam.TaskStatus.backupFailed;
                    task.LastBackupResult = false;
                    return;
                }

                if (!Directory.Exists(strPath))
                {
                    LogFile.LogErr(string.Format("自动备份执行任务{0}备份路径{1}不存在", task, strPath));
                    task.TaskStatuss = BackupParam.TaskStatus.backupFailed;
                    return;
                }

                // 判断文件夹所在磁盘空间
                foreach (DriveInfo drive in DriveInfo.GetDrives())
                {
                    if (drive.Name.Substring(0, 1).ToUpper() == strPath.Substring(0, 1).ToUpper())
                    {
                        if (drive.TotalFreeSpace / 1024 / 1024 >= 100)
                        {
                            break;
                        }
                        else
                        {
                            LogFile.LogErr(string.Format("自动备份执行任务{0}备份路径{1}所在磁盘剩余大小{2}M,磁盘空间不足，备份失败",
                                task, strPath, drive.TotalFreeSpace / 1024 / 1024));
                            task.TaskStatuss = BackupParam.TaskStatus.backupFailed;
                            return;
                        }
                    }
                }

                LogFile.LogHit(string.Format("自动备份任务{0}开始自动备份", task));
                // Excel and CSV go through the export thread. nda output is written through the
                // save-as thread with the same target path.
                if (task.FileTypee != BackupParam.FileType.nda)
                {
                    btsData.StartExportThread();
                }
                else
                {
                    BTSData.LoadCnd btsCnd = new BTSData.LoadCnd();
                    btsCnd.SaveAsPath = btsData.SaveAsPath;
                    btsData.StartSaveAsThrad(btsCnd);
                }
                // Same wait-for-interrupt pattern as the download path: SaveAsFinished interrupts
                // _thread, and reaching the next line means an hour passed with no completion
                // signal.
                Thread.Sleep(3600 * 1000);
                LogFile.LogHit(string.Format("自动备份执行任务{0}超时", task));
                task.TaskStatuss = BackupParam.TaskStatus.backupFailed;
                task.LastBackupResult = false;
            }
            catch (ThreadInterruptedException)
            {
                LogFile.LogHit(string.Format("自动备份执行任务{0}完成", task));

                // The status becomes statusWhenSuccess whether or not SaveAsErrCode is set. Only
                // LastBackupResult records the outcome.
                BackupParam.TaskStatus resStatus = statusWhenSuccess;
                if (btsData != null)
                {
                    task.LastBackupFilePath = btsData.SaveAsPath;
                    // MaxSeqID becomes the next ExportMinSeqID, so the next interval backup starts
                    // after it.
                    task.LastSeqID = btsData.MaxSeqID;
                    if (string.IsNullOrWhiteSpace(btsData.SaveAsErrCode))
                    {
                        task.LastBackupResult = true;

                        // 复制到临时文件夹
                        // 不检查结束条件，数据继续后仍继续导出
                        // 之前的备份文件也导出到临时文件夹
                        // 处理同名文件
                        if (!string.IsNullOrWhiteSpace(remoteDir) && Directory.Exists(remoteDir))
                        {
                            DirectoryInfo verDirInfo = new DirectoryInfo(Path.GetDirectoryName(btsData.SaveAsPath));
                            // The pattern base name, star, extension also matches files that share
                            // the base name with a suffix, such as cell(1).xlsx. Each match is
                            // copied over any file of the same name in remoteDir.
                            foreach (var file in verDirInfo.GetFiles(Path.GetFileNameWithoutExtension(btsData.SaveAsPath) + "*" + Path.GetExtension(btsData.SaveAsPath)))
                            {
                                string dstFile = Path.Combine(remoteDir, file.Name);
                                try
                                {
                                    System.IO.File.Copy(file.FullName, dstFile, true);
                                }
                                catch (Exception e)
                                {
                                    // A failed copy is logged and the remaining files are still
                                    // copied. The backup still counts as successful.
                                    LogFile.LogErr(string.Format("拷贝文件{0}到{1}失败：{2}", btsData.SaveAsPath, dstFile, e.Message));
                                }
                            }
                        }
                    }
                    else
                    {
                        task.LastBackupResult = false;
                    }
                }

                task.TaskStatuss = resStatus;
            }
            catch (Exception e)
            {
                LogFile.LogHit(string.Format("自动备份执行任务{0}异常", task));
                LogFile.LogErr(e.ToString());

                task.TaskStatuss = BackupParam.TaskStatus.backupFailed;
                task.LastBackupResult = false;
            }
            finally
            {
                if (btsData != null)
                {
                    // Disposed on every exit, including the early returns and the timeout.
                    btsData.Dispose();
                }
            }
        }

        // 下载/导出完成
        private void DownloadItem_DownloadFailed(object sender, EventArgs e)
        {
            // Wakes RunThread out of the one-hour sleep in BackupSingleTask; the handler runs on
            // whatever thread raised the event, so it must target _thread explicitly.
            _thread.Interrupt();
        }

        private void DownloadItem_DownloadFinished(object sender, EventArgs e)
        {
            // Also attached to BTSData.SaveAsFinished, so both backup paths wake _thread the same
            // way.
            _thread.Interrupt();
        }

        // 纯计时器线程
        private void RunOnTimeThread()
        {
            try
            {
                while (true)
                {
                    Thread.Sleep(1000);

                    #region 任务有可能需要超时处理

                    // 判断是否超时
                    DownloadTaskItem timerItem = _downloadItem;
                    // Reads the shared field into a local once, since BackupSingleTask may clear
                    // it on another thread between the check and the calls.
                    if (timerItem != null)
                    {
                        // Ticked about once a second for as long as a legacy download exists.
                        timerItem.OnTimer();

                        // 如果任务失败
                        if (timerItem.Status == DownloadStatus.type.failed
                            && _threadOnTimerExport != null)
                        {
                            // A failed item ends the export wait early; RunExport's handler then
                            // forwards the interrupt to _thread.
                            _threadOnTimerExport.Interrupt();
                        }
                    }

                    #endregion

                    #region 刷新界面

                    // The UI refresh fires every second, even when no backup is running.
                    if (this.RefreshCurrStatus != null)
                    {
                        this.RefreshCurrStatus(this, new EventArgs());
                    }

                    #endregion
                }
            }
            catch (ThreadAbortException)
            {
                LogFile.LogHit("退出自动备份定时器线程");
            }
            catch (Exception e)
            {
                LogFile.LogErr("自动备份定时器线程异常");
                LogFile.LogErr(e.ToString());
            }
        }

        // 导出计时线程
        private void RunOnTimerExportThread()
        {
            try
            {
                while (true)
                {
                    try
                    {
                        // An interrupt that arrives while idle, such as one meant for a RunExport
                        // that has already ended, is swallowed here so the loop goes on.
                        Thread.Sleep(500);
                    }
                    catch (ThreadInterruptedException)
                    {
                    }
                    // Read into a local once because BackupSingleTask may set the shared field to
                    // null at any time.
                    DownloadTaskItem pollItem = _downloadItem;
                    if (pollItem != null)
                    {
                        // 等待导出
                        if (pollItem.Status == DownloadStatus.type.waitExport)
                        {
                            // Runs on this thread and blocks it up to 50 minutes, so exports are
                            // never overlapped.
                            RunExport();
                        }
                    }
                }
            }
            catch (ThreadAbortException)
            {
                LogFile.LogHit("退出自动备份导出定时器线程");
            }
            catch (Exception e)
            {
                LogFile.LogErr("自动备份导出定时器线程异常");
                LogFile.LogErr(e.ToString());
            }
        }

        // 执行导出
        private void RunExport()
        {
            // Captured before waiting so the interrupt handler can tell whether _downloadItem is
            // still the item this export started, or was replaced or cleared meanwhile.
            DownloadTaskItem exportItem = _downloadItem;

            try
            {
                // 设置参数
                _downloadItem.ReceiveHandle = _handle;

                // 启动导出并等待超时
                _downloadItem.StartExport();
                // The export waits up to 3000 seconds (50 minutes); OnExportMsg or RunOnTimeThread
                // interrupts this thread early when progress finishes or the item fails.
                Thread.Sleep(3000 * 1000);

                // Still exporting after 50 minutes means no finish arrived. The item is marked
                // failed and _thread is woken, so BackupSingleTask records a failure.
                if (_downloadItem != null
                    && _downloadItem.Status == DownloadStatus.type.exporting)
                {
                    LogFile.LogHit(string.Format("自动备份执行任务{0}导出超时", _downloadItem));
                    _downloadItem.Status = DownloadStatus.type.failed;
                    _thread.Interrupt();
                }
            }
            catch (ThreadInterruptedException)
            {
                //下载文件过程中　标签关闭　后台的导出临时文件
                if (_downloadItem != null
                    && _downloadItem == exportItem)
                {
                    LogFile.LogHit(string.Format("自动备份执行任务{0}导出完成", _downloadItem));
                    _thread.Interrupt();
                }
            }
            catch (Exception e)
            {
                LogFile.LogErr(e.ToString());
            }
        }

        // 添加消息
        public void OnExportMsg(Message m)
        {
            // 打印消息
            LogFile.LogHit(ExportExcelMsg(m));

            // A message that arrives while no legacy export is running is only logged.
            if (_downloadItem != null
                && _downloadItem.Status == DownloadStatus.type.exporting)
            {
                // Forwards the export step; when the item reaches finish, the export thread is
                // woken.
                _downloadItem.OnExportProgress((int)m.WParam, (int)m.LParam);

                if (_downloadItem.CurrProgress == DownloadTaskItem.Progress.finish)
                {
                    // Progress reached finish, so wake RunExport out of its 50-minute sleep;
                    // RunExport then interrupts _thread to end the backup wait.
                    _threadOnTimerExport.Interrupt();
                }
            }
        }
    }
}
