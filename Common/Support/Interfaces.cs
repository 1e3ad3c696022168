using System;

namespace Common
{
    /// <summary>
    /// A test whose step files the step-file download fetches (BTSData).
    /// </summary>
    public interface IStepDownloadStepGuidFile
    {
    }

    /// <summary>
    /// A download task whose guid files the step-file download fetches.
    /// </summary>
    public interface IStepDownloadGuidFile
    {
        /// <summary>
        /// Called while the download goes on, so the task knows it is alive.
        /// </summary>
        void DownloadHeartBeat();

        /// <summary>
        /// Called once when every file is fetched (or could not be).
        /// </summary>
        void DownloadGuidFinish();
    }

    /// <summary>
    /// A double-click on a log line or a free-data row: the record it belongs to.
    /// </summary>
    public class EventLogDoubleClick : EventArgs
    {
        public EventLogDoubleClick(uint seqID)
        {
            SeqID = seqID;
        }

        public uint SeqID { get; private set; }
    }
}
