/*
 * Prepares and runs a batch of history-continue jobs, one TaskItem per channel. InitAllTask checks
 * each channel in turn and loads its step data, sim files, ES buffer and last data record, from
 * the test's NDC file or from its migrated NDC files, and records the first failure as text in
 * LoadErrCode. RunAllTask then sends one continue command for each task that loaded without error
 * and polls that task's status for up to 300 s. The status changes when a Client line message,
 * matched by GlobalCmdIndex, reports success or failure. InitAllTask must run before RunAllTask,
 * and both work on the shared task list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Ndc;
using static Common.Nda.Curve;
using Network;
using Common.Resource;

namespace BTSDALib
{
    /// <summary>
    ///  批量接续加载器
    /// </summary>
    public class HisContinueMultLoading
    {
        /// <summary>
        /// Raised after each task is initialised, after each send-and-wait in RunAllTask, and when
        /// a reply changes a task's status; it carries no data, so handlers read ListTask.
        /// </summary>
        public event EventHandler OnRefreshStatus = null;
        SysConfigParam _sysConfig = null;
        /// <summary>
        /// Only a Client instance delivers reply messages and can send commands; any other IClient
        /// makes RunAllTask log an error and send nothing.
        /// </summary>
        IClient _iclient = null;

        /// <summary>
        /// Filled in constructor order; InitAllTask and RunAllTask process it one task at a time,
        /// and the reply and download handlers look tasks up here.
        /// </summary>
        List<TaskItem> _listTask = new List<TaskItem>();
        public List<TaskItem> ListTask { get { return _listTask; } }
        /// <summary>
        /// True for the whole of RunAllTask and reset in its finally block, including after an
        /// early return or an exception.
        /// </summary>
        bool _isRunning = false;
        public bool IsRunning { get { return _isRunning; } }

        /// <summary>
        /// 批量接续文件加载器
        /// </summary>
        /// <param name="sysConfig"></param>
        /// <param name="iclient"></param>
        /// <param name="listChl"></param>
        public HisContinueMultLoading(SysConfigParam sysConfig, IClient iclient, List<Channel> listChl)
        {
            _sysConfig = sysConfig;
            _iclient = iclient;

            // Without this subscription no reply reaches the tasks, and every sent task would end
            // as TimeOut after its wait loop.
            if (iclient is Client)
            {
                (iclient as Client).OnLineMsg += Iclient_OnLineMsg;
            }

            foreach (var chl in listChl)
            {
                _listTask.Add(new TaskItem(chl));
            }
        }
        /// <summary>
        /// Blocks the caller; each task can wait up to about 100 s for sim files in
        /// LoadSimAndGuidFile.
        /// </summary>
        public void InitAllTask()
        {
            foreach (var task in _listTask)
            {
                InitSingleChl(task);
                if (OnRefreshStatus != null)
                {
                    OnRefreshStatus(this, new EventArgs());
                }
            }
        }
        /// <summary>
        /// 初始化通道的加载变量
        /// </summary>
        /// <param name="task"></param>
        private void InitSingleChl(TaskItem task)
        {           
            // Declared outside the try so the finally block can close the main NDC file on every
            // path once it has been created.
            NdcFile ndc = null;
            try
            {
                // A test ID of 0 means the lookup failed. The checks below stop at the first
                // failure, so LoadErrCode holds one reason and RunAllTask skips the task.
                task.CurrTestID = MySql.GetCurrTestID(task.Chl);
                if (task.CurrTestID == 0)
                {
                    task.LoadErrCode = Common.Resource.Resource.getTestInfoFailed;
                    return;
                }
                // Taken from the database first; it is replaced by the time of the record at
                // position 1 if the NDC file opens and that read is OK.
                task.StartTime = MySql.GetStartTime(task.Chl, task.CurrTestID);
                if (task.Chl.IsOnline == false)
                {
                    task.LoadErrCode = Common.Resource.Resource.chlOffline;
                    return;
                }
                if (task.Chl.IsAuxOnline == false)
                {
                    task.LoadErrCode = Common.Resource.Resource.auxChlOffline;
                    return;
                }
                if (task.Chl.IsCaling == true)
                {
                    task.LoadErrCode = Common.Resource.Resource.caliing;
                    return;
                }
                if (task.Chl.Locked == true)
                {
                    task.LoadErrCode = Common.Resource.Resource.chlLocked;
                    return;
                }
                // DevType is compared by order, so every device type below UNIT_DEV_912 is
                // rejected.
                if (task.Chl.DevType < DevType.UNIT_DEV_912)
                {
                    task.LoadErrCode = Common.Resource.Resource.pleaseUpdateZwj;
                    return;
                }
                if (WorkType.AllowHisContinue(task.Chl.WorkTypee) == false)
                {
                    task.LoadErrCode = Common.Resource.Resource.workTypeCanNotContinue;
                    return;
                }
                if (IsLanguageValid(_iclient, task.Chl, _sysConfig.Language) == false)
                {
                    task.LoadErrCode = Common.Resource.Resource.noLanguagePopedom;
                    return;
                }

                // A fresh channel carrying the current test ID lets GetChlRange fill in the range
                // and the aux and parallel lists recorded for that test, which are then compared
                // with the live channel.
                Channel chlNow = new Channel { SvrIP = task.Chl.SvrIP, DevType = task.Chl.DevType, DevID = task.Chl.DevID, UnitID = task.Chl.UnitID, ChlID = task.Chl.ChlID, TestID = task.CurrTestID };
                MySql.GetChlRange(chlNow.SvrIP, chlNow);
                if (chlNow.ChgCurrRange != task.Chl.ChgCurrRange)
                {
                    task.LoadErrCode = Common.Resource.Resource.rangeDiff;
                    return;
                }
                // Only the counts are compared, not which aux channels they are; two empty lists
                // pass.
                if (chlNow.ListAuxChl.Count > 0 || task.Chl.ListAuxChl.Count > 0)
                {
                    if (chlNow.ListAuxChl.Count != task.Chl.ListAuxChl.Count)
                    {
                        task.LoadErrCode = Common.Resource.Resource.auxNotSame;
                        return;
                    }
                }
                if (chlNow.ParallChls.Count > 0 || task.Chl.ParallChls.Count > 0)
                {
                    if (chlNow.ParallChls.Count != task.Chl.ParallChls.Count)
                    {
                        task.LoadErrCode = Common.Resource.Resource.paralChlNotSame;
                        return;
                    }
                }

                task.Step = StepHelper.GetStep(task.Chl, task.Chl.SvrIP, _sysConfig.sysSet.HideCtrlStepID);
                // The error code set here is never cleared later, so this task is still skipped by
                // RunAllTask even though loading goes on.
                if (task.Step.ListStep.Count <= 0)
                {
                    task.LoadErrCode = Common.Resource.Resource.loadStepDataFailed;
                    //不能直接返回，schedules表必须触发才能出来
                }

                // Runs before HisChl and HisTestID are resolved from migration files, so at this
                // point they still fall back to Chl and CurrTestID.
                LoadSimAndGuidFile(task);
                ndc = new NdcFile();
                ndc.FilePathMain = MySql.GetNdcPath(task.Chl, task.CurrTestID);
                //迁移文件加载
                List<Tuple<Channel, uint>> listMoveChl = MySql.GetMoveChl(task.Chl, task.CurrTestID);
                // Each migration entry is added even when its path is blank (that case is only
                // logged), so indexes in ListMoveNdcFile line up with listMoveChl, which the
                // backward search below depends on.
                foreach (var item in listMoveChl)
                {
                    Channel chl = item.Item1;
                    NdcFile n = new NdcFile();
                    n.FilePathMain = MySql.GetNdcPath(chl.SvrIP, (byte)chl.DevType, chl.DevID, chl.UnitID, chl.ChlID, chl.TestID);
                    if (string.IsNullOrWhiteSpace(n.FilePathMain))
                    {
                        LogFile.LogErr($"{chl}-{chl.TestID}查找NDC文件失败");
                    }
                    ndc.ListMoveNdcFile.Add(new Tuple<NdcFile, uint, Channel>(n, item.Item2, chl));
                }

                if (ndc.OpenFile(true, false))
                {
                    // Reads the record at position 1 for the start time, then seeks to position
                    // DataCount() to test the last record.
                    ndc.Seek(0, 1);
                    if (ndc.IsOK())
                    {
                        task.StartTime = ndc.ATime().ToString("yyyy-MM-dd HH:mm:ss");
                    }
                    ndc.Seek(0, ndc.DataCount());
                    // ES info comes from the main file only when it has an ES step index and the
                    // seek to the last record succeeded; otherwise the migration files are
                    // searched.
                    if (ndc.EsStepIndex > 0 && ndc.IsOK())
                    {
                        LoadEsInfo(task, ndc);
                    }
                    else
                    {
                        LogFile.LogHit($"测试{task.Chl.ToString()}-{task.CurrTestID}读取ES文件工步序号为{ndc.EsStepIndex},最后一条数据是否在最后一次迁移NDC文件:{ndc.IsOK()}");
                        // Walks the migrations backward and takes an entry with an ES step index
                        // only if it is the first entry or its Item2 differs from the previous
                        // entry's. Example: Item2 [5,5,7] with ES indexes [0,4,3]: i=2 has ES 3
                        // and 7≠5, so entry 2 is used. With Item2 [5,5] and ES [2,4]: i=1 matches
                        // entry 0's Item2 and is skipped, so entry 0 is used.
                        for (int i = ndc.ListMoveNdcFile.Count - 1; i >= 0; i--)
                        {
                            //定位到最后一次迁移，并且当前迁移存在ES工步序号
                            if (ndc.ListMoveNdcFile[i].Item1.EsStepIndex > 0)
                            {
                                if (i == 0 || ndc.ListMoveNdcFile[i].Item2 != ndc.ListMoveNdcFile[i - 1].Item2)
                                {
                                    LogFile.LogHit($"从迁移文件{ndc.ListMoveNdcFile[i].Item1.FullFilePathMain}中读取ES文件");
                                    LoadEsInfo(task, ndc.ListMoveNdcFile[i].Item1);
                                    // The continue command must refer to the test before
                                    // migration, so the history channel and test ID come from the
                                    // chosen migration entry.
                                    task.HisChl = listMoveChl[i].Item1;
                                    task.HisTestID = listMoveChl[i].Item1.TestID;
                                    if (task.HisTestID != 0)
                                    {
                                        break;
                                    }
                                    else
                                    {
                                        task.LoadErrCode = Common.Resource.Resource.getTestInfoFailed;
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    // The NdcFile's own error code becomes the task's error text.
                    LogFile.LogErr($"打开NDC文件失败:{ndc.ErrCode}");
                    task.LoadErrCode = ndc.ErrCode;
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
                task.LoadErrCode = ex.Message;
            }
            finally
            {
                if (ndc != null)
                {
                    ndc.CloseFile();
                }
            }
        }
        // 设备是否支持接续 检测20200421
        public bool IsLanguageValid(IClient client, Channel currChl, SysConfigParam.Language_Tpye languange)
        {
            // Returns false only when the device's stored language for this channel's group is
            // UTF8. Every other path returns true, including 9-series devices, a null client, an
            // offline channel, UTF8 or English configured, an unknown device, or no stored value.
            if (DevType.Is9S(currChl.DevType))
            {
                return true;//九系列电压电流就是不同，只在DevType小于ZWJ_UNIT_DEV_9307F的才会出现不符合条件
            }
            if (client == null || currChl == null)
            {
                return true;
            }
            if (currChl.IsOnline == false)
            {
                return true;// 不在线语言无法更新
            }
            if (languange == SysConfigParam.Language_Tpye.UTF8 || languange == SysConfigParam.Language_Tpye.English)
            {
                return true;
            }
            Device dev = client.LookForDev(currChl.DevType, currChl.DevID);
            if (dev == null)
            {
                return true;
            }
            // Channels are grouped in eights: RealChlID 13 gives index 1, and RealChlID 7 gives
            // index 0.
            int index = currChl.RealChlID / 8;
            if (dev.XwjLanguage.ContainsKey(index) == false)
            {
                return true;//还没有设置匹配值，表示设置过电压电流异常
            }
            else
            {
                if (dev.XwjLanguage[index] == SysConfigParam.Language_Tpye.UTF8) // Unicode16LE和UNICODE16都是中文
                {
                    return false;
                }
                return true;
            }
        }
        private void LoadSimAndGuidFile(TaskItem task)
        {
            //下载工步
            if (task.Step.HasXmlInfo() == false)
            {
                // Without XML info the step files must be downloaded. GuidManager_DownloadFinish
                // then loads the sim files and sets LoadSimFinished on the task whose HisChl
                // matches the manager's Chl.
                DownloadStepGuidFileManager m = new DownloadStepGuidFileManager(task.Step, task.HisChl, null, task.HisTestID, true);
                m.ParentClient = _iclient;
                m.DownloadFinish += GuidManager_DownloadFinish;
                m.RunDownLoadStepCnd();
            }
            else
            {
                // The step data is already present, so the sim files for every Sim step are loaded
                // at once and the wait below ends on its first pass.
                foreach (var stepItem in task.Step.ListStep)
                {
                    if (stepItem.StepTypee == StepType.type.Sim)
                    {
                        SimFile.LoadSimFile(stepItem.Limit.simStep);
                    }
                }
                task.LoadSimFinished = true;
            }
            // Polls up to 1000 × 100 ms, about 100 s, for the download callback to set the flag.
            for (int i = 0; i < 1000; i++)
            {
                if (task.LoadSimFinished)
                {
                    break;
                }
                System.Threading.Thread.Sleep(100);
            }
            if (!task.LoadSimFinished)
            {
                // Overwrites any earlier error text, such as loadStepDataFailed.
                task.LoadErrCode = Common.Resource.Resource.loadFileTimeOut;
            }
        }
        /// <summary>
        /// 加载ES文件
        /// </summary>
        /// <param name="task"></param>
        /// <param name="ndc"></param>
        private void LoadEsInfo(TaskItem task, NdcFile ndc)
        {
            task.EsBuf = ndc.ReadEs();
            // The ES step index is stored even when the buffer read fails.
            task.StepIndex = (int)ndc.EsStepIndex;
            if (task.EsBuf == null)
            {
                task.LoadErrCode = Common.Resource.Resource.EsDataFailed;
                return;
            }
            NdcFile ndcLast = null;
            // If the last record belongs to the ES step, that record is where continuation starts
            // and its SeqID is the maximum.
            ndc.Seek(0, ndc.DataCount());
            if (ndc.IsOK() && ndc.StepIndex() == ndc.EsStepIndex)
            {
                ndcLast = ndc.CloneCurrData();
                task.MaxSeqID = ndc.SeqID();
            }
            //存在最后一条数据但不是ES所在工步数据(需要搜索ES所在工步文件数据)
            if (ndcLast == null)
            {
                //寻找ES所在工步的数据
                LogFile.LogHit($"文件{ndc.FullFilePathMain}DF数据最大工步序号:{ndc.StepIndex()}，ES文件工步序号:{ndc.EsStepIndex}");
                // LoadMoveNdc = false limits the step statistics to this file, not its migrations.
                NdcFile.CycleStatisticsCnd cnd = new NdcFile.CycleStatisticsCnd();
                cnd.LoadMoveNdc = false;
                List<StepParam> listStepParam = ndc.StepStatisticsEx(cnd);
                if (listStepParam.Count > 0)
                {
                    //ES测试本来就不支持老协议，2020-8-12加上ES所在工步序号大于最大序号的判断
                    if (ndc.EsStepIndex > listStepParam[listStepParam.Count - 1].StepIndexInZwj)
                    {
                        ndcLast = new NdcFile();
                        task.MaxSeqID = listStepParam[listStepParam.Count - 1].EndSeqID;
                        LogFile.LogHit($"文件{ndc.FullFilePathMain}工步{listStepParam.Count}对应中位机上传工步序号:{listStepParam[listStepParam.Count - 1].StepIndexInZwj}，ES文件工步序号:{ndc.EsStepIndex}");
                    }
                    else
                    {
                        // Finds the latest step whose device step index is at or below the ES
                        // index. Example: StepIndexInZwj [1,3,6] with ES index 4: j=2 fails (4<6),
                        // j=1 matches, so the record at step 2's EndSeqID is cloned.
                        for (int j = listStepParam.Count - 1; j >= 0; j--)
                        {
                            if (ndc.EsStepIndex >= listStepParam[j].StepIndexInZwj)
                            {
                                LogFile.LogHit($"文件{ndc.FullFilePathMain}工步{j + 1}对应中位机上传工步序号:{listStepParam[j].StepIndexInZwj}，ES文件工步序号:{ndc.EsStepIndex}");
                                ndc.Seek(0, listStepParam[j].EndSeqID);
                                ndcLast = ndc.CloneCurrData();
                                task.MaxSeqID = ndc.SeqID();
                                break;
                            }
                        }
                    }
                }
            }

            task.NdcLast = ndcLast;
            // Stays null when no step statistics exist or the ES index is below every step, which
            // gives lastDfFailed.
            if (task.NdcLast == null)
            {
                LogFile.LogErr($"文件{ndc.FullFilePathMain}获取ES文件所在工步数据失败,ES文件所在工步序号:{ndc.EsStepIndex}");
                task.LoadErrCode = Common.Resource.Resource.lastDfFailed;
            }
        }
        private void GuidManager_DownloadFinish(object sender, EventArgs e)
        {
            // Ignores senders that are not a download manager, and managers without a
            // ParentClient.
            DownloadStepGuidFileManager guidManager = sender as DownloadStepGuidFileManager;
            if (guidManager == null)
            {
                return;
            }
            if (guidManager.ParentClient == null)
            {
                return;
            }
            foreach (var stepItem in guidManager.Step.ListStep)
            {
                if (stepItem.StepTypee == StepType.type.Sim)
                {
                    SimFile.LoadSimFile(stepItem.Limit.simStep);
                }
            }
            // The first task whose HisChl equals the manager's Chl is marked, which ends its wait
            // in LoadSimAndGuidFile.
            var listWhere = _listTask.Where(table => table.HisChl == guidManager.Chl);
            if (listWhere.Count() > 0)
            {
                listWhere.First().LoadSimFinished = true;
            }
        }
        /// <summary>
        /// 启动所有通道的接续任务
        /// </summary>
        public void RunAllTask()
        {
            try
            {
                // Set before the client check, so IsRunning is briefly true even when nothing is
                // sent.
                _isRunning = true;
                //向服务器发送消息
                if ((_iclient is Client) == false)
                {
                    LogFile.LogErr("_iclient 类型错误");
                    return;
                }
                foreach (var task in _listTask)
                {
                    // Skipped 9-series tasks keep the Wait status.
                    if (DevType.Is9S(task.Chl.DevType))
                    {
                        LogFile.LogErr($"接续任务{task.Chl.ToString()}-{task.CurrTestID},暂不支持9系列");
                        continue;
                    }
                    // Tasks with load errors are never sent and keep Wait.
                    if (String.IsNullOrWhiteSpace(task.LoadErrCode) == false)
                    {
                        continue;
                    }

                    // Queried before each send: if the database maximum is 120, the new test is
                    // 121.
                    uint newTestID = MySql.GetMaxTestID(task.Chl.SvrIP, task.Chl.DevType, task.Chl.DevID) + 1;
                    LogFile.LogHit($"批量历史接续测试{task.Chl.ToString()}-{task.CurrTestID},新测试ID:{newTestID}");
                    // Logged only when continuing from a different channel or test than the
                    // current one.
                    if (task.Chl.DevID != task.HisChl.DevID || task.Chl.UnitID != task.HisChl.UnitID
                        || task.Chl.ChlID != task.HisChl.ChlID || task.CurrTestID != task.HisTestID)
                    {
                        LogFile.LogHit($"从迁移前测试{task.HisChl.ToString()}-{task.HisTestID}进行历史数据接续");
                    }
                    task.ContinueStatus = TaskItem.Status.Running;
                    // The command index returned here is the key that reply messages use to find
                    // this task.
                    task.GlobalCmdIndex = (_iclient as Client).SendHisContinue(task.Chl, newTestID, task.HisChl, task.HisTestID, task.EsBuf, task.NdcLast, task.Step, task.MaxSeqID, _sysConfig.sysSet.IsHisContinueWorking);
                    // Waits up to 3000 × 100 ms = 300 s. Finished, Failed and TimeOut all stop the
                    // loop because the enum order puts them at or above Finished.
                    for (int i = 0; i < 3000; i++)
                    {
                        System.Threading.Thread.Sleep(100);
                        if ((int)task.ContinueStatus >= (int)TaskItem.Status.Finished)
                        {
                            break;
                        }
                    }
                    // A task still Running when the wait ends becomes TimeOut; a later success
                    // reply can still turn it into Finished.
                    if (task.ContinueStatus == TaskItem.Status.Running)
                    {
                        task.ContinueStatus = TaskItem.Status.TimeOut;
                    }
                    if (OnRefreshStatus != null)
                    {
                        OnRefreshStatus(this, new EventArgs());
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Clears the running flag after all tasks, and also after the type-check return or
                // an exception.
                _isRunning = false;
            }
        }
        /// <summary>
        /// 消息处理
        /// </summary>
        /// <param name="e"></param>
        private void Iclient_OnLineMsg(NetEvent e)
        {
            // The seven failure types mark a task Failed, StartTestSucceed marks it Finished, and
            // every other message is ignored.
            switch (e.MsgType)
            {
                //失败
                case NetEvent.type.Error:
                case NetEvent.type.NoAckErr:
                case NetEvent.type.ATask_StartTestFailed:
                case NetEvent.type.ATask_NdcErrCode:
                case NetEvent.type.ATask_NdcDiskFull:
                case NetEvent.type.ATask_HisContinueFailed:
                case NetEvent.type.ATask_NdcWriteErr:
                    OnHiscontinueFailed(e);
                    break;
                case NetEvent.type.ATask_StartTestSucceed:
                    OnHiscontinueSuccess(e);
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 接续失败
        /// </summary>
        /// <param name="e"></param>
        private void OnHiscontinueFailed(NetEvent e)
        {
            // An index of 0 is the default for tasks that were never sent, so it matches nothing
            // useful.
            if (e.GlobalCmdIndex == 0)
            {
                return;
            }
            var listWhere = _listTask.Where(table => table.GlobalCmdIndex == e.GlobalCmdIndex);
            if (listWhere.Count() <= 0)
            {
                return;
            }
            // Only Wait or Running tasks change, so a late failure never overwrites Finished,
            // Failed or TimeOut.
            if ((int)listWhere.First().ContinueStatus < (int)TaskItem.Status.Finished)
            {
                listWhere.First().ContinueStatus = TaskItem.Status.Failed;
                if (OnRefreshStatus != null)
                {
                    OnRefreshStatus(this, new EventArgs());
                }
            }
        }
        private void OnHiscontinueSuccess(NetEvent e)
        {
            if (e.GlobalCmdIndex == 0)
            {
                return;
            }
            var listWhere = _listTask.Where(table => table.GlobalCmdIndex == e.GlobalCmdIndex);
            if (listWhere.Count() <= 0)
            {
                return;
            }
            // Set without a status check, so a success that arrives after the wait loop turns
            // TimeOut into Finished.
            listWhere.First().ContinueStatus = TaskItem.Status.Finished;
            if (OnRefreshStatus != null)
            {
                OnRefreshStatus(this, new EventArgs());
            }
        }
        /// <summary>
        /// 批量接续任务
        /// </summary>
        public class TaskItem
        {
            /// <summary>
            /// Order matters: status checks compare the enum values as integers against Finished.
            /// </summary>
            public enum Status { Wait, Running, Finished, Failed, TimeOut };
            Channel _chl = null;
            public Channel Chl { get { return _chl; } }
            Channel _chlHis = null;
            /// <summary>
            /// Falls back to Chl until a migration entry sets a history channel.
            /// </summary>
            public Channel HisChl { get { return _chlHis == null ? _chl : _chlHis; } set { _chlHis = value; } }
            uint _currTestID = 0;
            public uint CurrTestID { get { return _currTestID; } set { _currTestID = value; } }
            uint _HisTestID = 0;
            /// <summary>
            /// Falls back to CurrTestID while the stored value is 0; setting 0 brings the fallback
            /// back.
            /// </summary>
            public uint HisTestID { get { return _HisTestID == 0 ? _currTestID : _HisTestID; } set { _HisTestID = value; } }
            string _startTime = string.Empty;
            public string StartTime { get { return _startTime; } set { _startTime = value; } }
            int _stepIndex = 0;
            public int StepIndex { get { return _stepIndex; } set { _stepIndex = value; } }
            byte[] _esBuf = null;
            public byte[] EsBuf { get { return _esBuf; } set { _esBuf = value; } }
            NdcFile _ndcLast = null;
            public NdcFile NdcLast { get { return _ndcLast; } set { _ndcLast = value; } }
            uint _maxSeqID = 0;
            public uint MaxSeqID { get { return _maxSeqID; } set { _maxSeqID = value; } }
            Step _step = null;
            public Step Step { get { return _step; } set { _step = value; } }
            bool _loadSimFinished = false;
            public bool LoadSimFinished { get { return _loadSimFinished; } set { _loadSimFinished = value; } }
            string _errLoadCode = string.Empty;
            /// <summary>
            /// Empty or whitespace means the task loaded; RunAllTask sends only those.
            /// </summary>
            public string LoadErrCode { get { return _errLoadCode; } set { _errLoadCode = value; } }
            /// <summary>
            /// Stays 0 until RunAllTask sends the command.
            /// </summary>
            public uint GlobalCmdIndex { get; set; }
            Status _status = Status.Wait;
            public Status ContinueStatus { get { return _status; } set { _status = value; } }
            /// <summary>
            /// Localized text for each status, and empty for any value outside the enum.
            /// </summary>
            public string StatusStr
            {
                get
                {
                    switch (_status)
                    {
                        case Status.Wait:
                            return Common.Resource.Resource.wait;
                        case Status.Running:
                            return Common.Resource.Resource.continueing;
                        case Status.Failed:
                            return Common.Resource.Resource.failed;
                        case Status.Finished:
                            return Common.Resource.Resource.finish;
                        case Status.TimeOut:
                            return Common.Resource.Resource.TimeOut;
                        default:
                            return "";
                    }
                }
            }
            public TaskItem(Channel chl)
            {
                _chl = chl;
            }
        }
    }
}
