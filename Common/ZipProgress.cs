namespace Common
{
    /// <summary>
    /// Maps the progress of one file of a set into an overall bar: file fileIndex of fileCount,
    /// scaled to multiply percent and shifted by beyondWidth, reported to the parent.
    /// </summary>
    public class ZipProgress : ZipHelper.LoadDataProgress, Ndc.NdcFile.LoadDataProgress
    {
        private readonly IProgressParent _parent;
        private readonly object _progressBar;
        private readonly int _fileIndex;
        private readonly int _fileCount;
        private readonly int _multiply;
        private readonly int _beyondWidth;
        private int _progress = -1;

        public ZipProgress(IProgressParent parent, object progressBar, int fileIndex, int fileCount, int multiply, int beyondWidth)
        {
            _parent = parent;
            _progressBar = progressBar;
            _fileIndex = fileIndex;
            _fileCount = fileCount <= 0 ? 1 : fileCount;
            _multiply = multiply;
            _beyondWidth = beyondWidth;
        }

        public void UpdateProgress(double dPos, double dTotal)
        {
            if (dTotal <= 0 || _parent == null)
            {
                return;
            }
            // Example: file 1 of 4 half done, multiply 98: (1 + 0.5) / 4 * 98 = 36.75 -> 36.
            double d = (_fileIndex + dPos / dTotal) / _fileCount * _multiply + _beyondWidth;
            if ((int)d == _progress)
            {
                return;
            }
            _progress = (int)d;
            _parent.UpdateProgress(_progress, _progressBar);
        }
    }
}
