namespace BTSDALib
{
    public partial class ChildFrame : CurveForm
    {
        #region 委托

        /// <summary>
        /// Hands the load result (a boxed bool) of the loading thread to UpdateCurveAndList on the
        /// UI thread.
        /// </summary>
        private delegate void DelegateThreadFinish(object objResult);

        /// <summary>
        /// Runs OnSaveFinish again on the UI thread.
        /// </summary>
        private delegate void DelegateSaveFinish();

        /// <summary>
        /// Hands a progress value and the progress ring it belongs to to OnUpdateProgress on the
        /// UI thread.
        /// </summary>
        private delegate void DelegateUpdateProgress(int nProgress, DevComponents.DotNetBar.Controls.CircularProgress progressBar);

        #endregion
    }
}
