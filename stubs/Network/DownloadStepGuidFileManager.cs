// Stand-in for the download of the files a step plan refers to (condition curves by guid,
// simulation files) from the test server. It reads them from the server folder (see
// ClientBase): <dir>/guid/<guid>.* and <dir>/sim/<file name>.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Common;
using Common.Nda;

namespace Network
{
    public class DownloadStepGuidFileManager : IDisposable
    {
        private readonly List<NdaFile.GuidFile> _listGuidFile;

        private readonly IStepDownloadGuidFile _guidParent;

        private bool _disposed;

        /// <summary>
        /// Fetches the simulation files of the plan's steps at once: a step whose file on the
        /// server (SimPath) is not on this machine gets the server folder's copy.
        /// </summary>
        public DownloadStepGuidFileManager(Step step, Channel chl, IStepDownloadStepGuidFile parent, uint testID, bool bRefreshParentStep)
        {
            Step = step;
            Chl = chl;
            FetchSimFiles();
            IsDownloadFinish = true;
        }

        /// <summary>
        /// Fetches the guid files into their Data on a background thread, telling the parent
        /// after each file and when all are done.
        /// </summary>
        public DownloadStepGuidFileManager(List<NdaFile.GuidFile> listGuidFile, IStepDownloadGuidFile parent, Channel chl, uint testID)
        {
            _listGuidFile = listGuidFile;
            _guidParent = parent;
            Chl = chl;
            new Thread(FetchGuidFiles) { IsBackground = true }.Start();
        }

        public Step Step { get; private set; }

        public Channel Chl { get; private set; }

        public IClient ParentClient { get; set; }

        public bool IsDownloadFinish { get; private set; }

        public event EventHandler DownloadFinish;

        /// <summary>
        /// Fetches the plan's files (when not done yet) and raises DownloadFinish.
        /// </summary>
        public void RunDownLoadStepCnd()
        {
            if (!IsDownloadFinish)
            {
                FetchSimFiles();
                IsDownloadFinish = true;
            }
            DownloadFinish?.Invoke(this, EventArgs.Empty);
        }

        private void FetchSimFiles()
        {
            if (Step == null)
            {
                return;
            }
            foreach (StepItem item in Step.ListStep)
            {
                SimStepParam sim = item.Limit?.simStep;
                if (sim == null || sim.ResourceTypee != SimStepParam.ResourceType.Server_File || string.IsNullOrWhiteSpace(sim.SimPath) || File.Exists(sim.SimPath))
                {
                    continue;
                }
                string copy = Path.Combine(ClientBase.ServerDir(), "sim", Path.GetFileName(sim.SimPath.Replace('\\', '/')));
                if (File.Exists(copy))
                {
                    sim.SimPath = copy;
                }
            }
        }

        private void FetchGuidFiles()
        {
            string dir = Path.Combine(ClientBase.ServerDir(), "guid");
            foreach (NdaFile.GuidFile file in _listGuidFile ?? new List<NdaFile.GuidFile>())
            {
                if (_disposed)
                {
                    return;
                }
                string path = Directory.Exists(dir) ? Directory.GetFiles(dir, file.Guid.ToString() + ".*").FirstOrDefault() : null;
                if (path != null)
                {
                    file.Data = File.ReadAllBytes(path);
                }
                else
                {
                    LogFile.LogErr(string.Format("guid file {0} not on the server", file.Guid));
                }
                _guidParent?.DownloadHeartBeat();
            }
            IsDownloadFinish = true;
            _guidParent?.DownloadGuidFinish();
            DownloadFinish?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            _disposed = true;
        }
    }
}
