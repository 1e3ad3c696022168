/*
 * Turns position-and-total file loading progress into a value inside a slot of the parent's
 * progress scale, starting at a base offset and spanning a set width. It reports that value, along
 * with the progress bar object it was given, only when the whole-number value changes.
 */
namespace BTSDALib
{
    public class UpgrateProgress : Common.Ndc.NdcFile.LoadDataProgress
    {
        private readonly IProgressParent _parent;
        private readonly object _progressBar;
        private int _progress;
        private readonly int _baseProgress;
        private readonly int _totalProgress;
        public UpgrateProgress(IProgressParent parent,object progressBar,int nTotalProgress, int nBaseProgress) : base()
        {
            _parent = parent;
            _progressBar = progressBar;
            _totalProgress = nTotalProgress;
            _baseProgress = nBaseProgress;
        }

        public void UpdateProgress(double dPos, double dTotal)
        {
            // A zero total is ignored, so no division by zero happens.
            if (Common.BTS.IsZero(dTotal))
            {
                return;
            }

            // Example: position 30 of 60 with width 40 and base 50 gives 50%, which scales to 20,
            // and adding the base gives 70.
            double d = dPos * 100.0 / dTotal;
            d = d * _totalProgress / 100.0;
            d += _baseProgress;
            if ((int)d == _progress)
            {
                return;
            }
            _progress = (int)d;
            _parent.UpdateProgress(_progress, _progressBar);
        }
    }
}
