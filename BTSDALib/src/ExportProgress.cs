/*
 * Maps per-file export progress into one overall range and passes it to the parent only when its
 * whole-number value changes.
 */
using static BTSDALib.Export.ReportBase;

namespace BTSDALib
{
    class ExportProgress : IProgress
    {
        private readonly IProgressParent _parent;
        private readonly int _fileIndex;
        private readonly int _fileCount;
        private readonly int _totalProgress;
        private int _progress;

        public ExportProgress(IProgressParent parent,int nFileIndex,int nFileCount,int nTotalProgress):base()
        {
            _parent = parent;
            _fileIndex = nFileIndex;
            _fileCount = nFileCount;
            _totalProgress = nTotalProgress;
        }
        public void UpdateProgress(int nPos, int nTotal)
        {
            // Integer math runs before the conversion to double. Example: file index 1 of 4,
            // position 50 of 100, total 80 gives 12.5 plus 25, which is 37.5, then scaled to 30.
            double d = nPos *100 / nTotal;
            d = d / _fileCount + (_fileIndex * 100 / _fileCount);
            d = d * _totalProgress / 100.0;
            // Unchanged whole values are dropped, and since _progress starts at 0, a first result
            // of 0 is never reported.
            if ((int)d == _progress)
            {
                return;
            }

            _progress = (int)d;
            _parent.UpdateProgress(_progress, null);
        }
    }
}
