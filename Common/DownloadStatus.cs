/*
 * Nested enum naming the states of a download task, listed alphabetically.
 */
namespace Common
{
    public static class DownloadStatus
    {
        public enum type
        {
            wait,
            continueWait,
            exporting,
            failed,
            finish,
            running,
            stop,
            waitExport
        }
    }
}
