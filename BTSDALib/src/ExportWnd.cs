/*
 * Shows a modal export dialog in which the user picks a report kind, an output format, a folder
 * and a file name, and then writes the report on a background thread. On Load, the previous
 * choices and recent folders and names are restored from BTSAuto settings, and the radio buttons
 * are checked to match. Each click on export runs SaveConfig on the UI thread first. That step
 * fills _exportType, _exportFileType and _ReportPath, which RunExportThread then reads to choose
 * one ReportBase writer. Progress and the final error code return to the UI thread through
 * Control.Invoke, by way of ExportProgress, UpdateProgress and OnExportFinish. The custom report
 * kind adds an ExportCustom side window that is created lazily, kept beside this form's right
 * edge, and disposed when this form closes.
 */
namespace BTSDALib
{
    using BTSDALib.Export;
    using Common;
    using Common.Nda;
    using Common.Resource;
    using CommonCtrl;
    using Steps;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Drawing;
    using System.IO;
    using System.Threading;
    using System.Windows.Forms;

    public class ExportWnd : FormEx
    {
        private Button btnCancel;
        private Button btnExport;
        private Button btnSelectPath;
        private ComboBox comboBoxFileName;
        private ComboBox comboBoxPath;
        /// <summary>
        /// Passed to the custom window each time ShowCustomWnd shows it. Nothing in this form reads
        /// it otherwise.
        /// </summary>
        private int _cycleCount = 0;
        private IContainer components = null;
        /// <summary>
        /// The three configuration fields start as fresh objects. The SysConfig setter replaces all
        /// three together, so they describe one configuration only when the caller assigns it.
        /// </summary>
        private SystemUnit _sysUnit = new SystemUnit();
        private SystemDA _sysDA = new SystemDA();
        private SysConfigParam _sysConfig = new SysConfigParam();
        /// <summary>
        /// Designer-level defaults. Init overwrites both from stored settings on Load, and
        /// SaveConfig overwrites them again from the radio buttons before each export.
        /// </summary>
        private SystemDA.ExportFileType _exportFileType = SystemDA.ExportFileType.excel;
        private SystemDA.ExportType _exportType = SystemDA.ExportType.custom;
        /// <summary>
        /// Null until the custom report kind is first shown. It is set back to null only in
        /// FormClosing.
        /// </summary>
        private ExportCustom _customWnd = null;
        /// <summary>
        /// Full output path including the extension. SaveConfig writes it; the overwrite check, the
        /// worker thread and the open-after-export prompt all read it.
        /// </summary>
        private string _ReportPath = string.Empty;
        private IBTSFile _file;
        /// <summary>
        /// Recent folders and file names, most recent first. SaveConfig caps each list at 10
        /// entries and persists it, and Init reloads it.
        /// </summary>
        private List<string> _listRecentExportDir = new List<string>();
        private List<string> _listRecentExportFileName = new List<string>();
        private ITestInfo _testInfo;
        /// <summary>
        /// Non-null while an export runs. The worker clears it in its finally block, and
        /// FormClosing uses it to decide whether to ask about cancelling.
        /// </summary>
        private Thread _threadExport;
        private CheckBox checkBoxAux;
        private CheckBox checkBoxMainAuxMerge;
        private GroupBox groupBoxExoprtType;
        private GroupBox groupBoxExportFile;
        private Label lblExportFileType;
        private Label lblExportSet;
        private Label lblFileName;
        private Label lblPath;
        private ProgressBar progressBar;
        private RadioButton rbCsv;
        private RadioButton rbExcel;
        private RadioButton rbExportCustom;
        private RadioButton rbExportGeneral;
        private RadioButton rbExportHuacheng;
        private RadioButton rbExportLayer;
        private RadioButton rbExportSim;
        private RadioButton rbExportVisual;
        private RadioButton rbPdf;
        private RadioButton rbTxt;
        /// <summary>
        /// Last value written to the progress bar. Only OnUpdateProgress writes it, and that method
        /// runs on the UI thread.
        /// </summary>
        private int _progress;
        private int _stepCount = 0;

        /// <summary>
        /// The file and test info are kept as given and read only by RunExportThread.
        /// RefreshLanguage has to follow InitializeComponent, because it overwrites the captions
        /// the designer code sets.
        /// </summary>
        public ExportWnd(IBTSFile file, ITestInfo testInfo)
        {
            this._file = file;
            this._testInfo = testInfo;
            this.InitializeComponent();
            base.Icon = ProgramImage.Icon;
            base.Image = ProgramImage.Image;
            this.RefreshLanguage();
        }

        /// <summary>
        /// Close routes through ExportWnd_FormClosing, so cancelling while an export runs still
        /// shows the confirmation there.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            base.Close();
        }

        /// <summary>
        /// Inputs are checked in order: an empty folder, then an empty file name, then a missing
        /// folder. Each failure shows one message and returns before any setting is saved or any
        /// thread is created.
        /// </summary>
        private void btnExport_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrWhiteSpace(this.comboBoxPath.Text))
            {
                MessageBox.Show(string.Format(Resource1.empty, lblPath.Text));
            }
            else if (string.IsNullOrWhiteSpace(this.comboBoxFileName.Text))
            {
                MessageBox.Show(string.Format(Resource1.empty, lblFileName.Text));
            }
            else
            {
                // A relative path typed here is resolved against the process's current directory,
                // both for this check and for the later Path.Combine.
                DirectoryInfo info = new DirectoryInfo(this.comboBoxPath.Text);
                if (!info.Exists)
                {
                    MessageBox.Show(string.Format(Resource.dirNotExist, new object[0]));
                }
                else
                {
                    // SaveConfig must run first because it computes _ReportPath, which the
                    // existence check and the worker thread both read. It also persists the
                    // selections even if the user then declines to overwrite.
                    this.SaveConfig();
                    string reportPath = this._ReportPath;
                    if (File.Exists(reportPath))
                    {
                        // A file still held open by another process is rejected before the
                        // overwrite prompt, so the export does not start and then fail on write.
                        if (ValueValidate.IsFileUsed(reportPath))
                        {
                            MessageBox.Show(string.Format(Resource1.fileIsUsed, reportPath));
                            return;
                        }
                        if (MessageBox.Show(string.Format(Resource1.fileExist, reportPath), Resource.ask, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
                        {
                            return;
                        }
                    }
                    // Controls are disabled before the thread starts. This stops the selections
                    // that the worker reads from this form's fields from changing mid-export.
                    this.SetEnable(false);
                    // The bar is reset so that a second export from the same dialog, after a
                    // failure, starts from an empty bar.
                    this.progressBar.Value = 0;
                    this._threadExport = new Thread(new ThreadStart(this.RunExportThread));
                    // A background thread does not keep the process alive if the application exits
                    // during an export.
                    this._threadExport.IsBackground = true;
                    this._threadExport.Start();
                }
            }
        }

        /// <summary>
        /// The folder browser starts at the typed folder only when it exists. Otherwise it opens at
        /// its own default location.
        /// </summary>
        private void btnSelectPath_Click(object sender, EventArgs e)
        {
            FolderBrowserDialog dialog = new FolderBrowserDialog();
            if (!string.IsNullOrWhiteSpace(this.comboBoxPath.Text) && Directory.Exists(this.comboBoxPath.Text))
            {
                dialog.SelectedPath = this.comboBoxPath.Text;
            }
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // Only OK changes the text. The chosen folder joins the recent list only when an
                // export is started, through SaveConfig.
                this.comboBoxPath.Text = dialog.SelectedPath;
            }
        }

        private void ExportWnd_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing during an export asks for confirmation. Declining returns without setting
            // e.Cancel, so the form still closes and only the thread abort is skipped.
            Thread threadExport = this._threadExport;
            if ((threadExport != null) && threadExport.IsAlive)
            {
                if (MessageBox.Show(Resource.whetherCancelExport, Resource.ask, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                {
                    return;
                }
                // The abort surfaces in RunExportThread as ThreadAbortException, which it converts
                // into the cancellation marker.
                threadExport.Abort();
            }
            // This is reached only when no export is running or the user agreed to cancel it.
            if (this._customWnd != null)
            {
                // The custom window has to be told it may dispose before Dispose is called. It is
                // then released so it does not outlive this dialog.
                this._customWnd.EnableDispose = true;
                this._customWnd.Dispose();
                this._customWnd = null;
            }
        }

        /// <summary>
        /// Init checks the stored radio buttons, which fires their CheckedChanged handlers. The
        /// three calls that follow are still needed. Checking a button that is already checked
        /// fires no event, so a stored choice equal to the designer default, layered and EXCEL,
        /// would otherwise skip the visibility and enable rules.
        /// </summary>
        private void ExportWnd_Load(object sender, EventArgs e)
        {
            this.Init();
            this.SetAuxVisible();
            this.ResetCustomExcel();
            this.SetFileTypeEnable();
        }

        /// <summary>
        /// Moving the dialog drags the custom side window with it, so the window stays against this
        /// form's right edge.
        /// </summary>
        private void ExportWnd_Move(object sender, EventArgs e)
        {
            this.UpdataChildrenPos();
        }

        private void Init()
        {
            int num3;
            string str4;
            // The stored value is cast without checking its range. A value that matches no case
            // leaves the designer default radio button checked.
            this._exportType = (SystemDA.ExportType) BTSAuto.ReadInt("ExportType", "1");
            switch (this._exportType)
            {
                case SystemDA.ExportType.custom:
                    this.rbExportCustom.Checked = true;
                    break;

                case SystemDA.ExportType.general:
                    this.rbExportGeneral.Checked = true;
                    break;

                case SystemDA.ExportType.layered:
                    this.rbExportLayer.Checked = true;
                    break;

                case SystemDA.ExportType.visual:
                    this.rbExportVisual.Checked = true;
                    break;

                case SystemDA.ExportType.formation:
                    this.rbExportHuacheng.Checked = true;
                    break;

                case SystemDA.ExportType.sim:
                    this.rbExportSim.Checked = true;
                    break;
            }
            // For example, a stored count of 3 with the key RecentExportDir2 blank yields a list
            // of two folders, the first and the third.
            int num = BTSAuto.ReadInt("RecentExportDirCount", "0");
            // Entries are read from 1-based keys up to the stored count. Blank entries are
            // skipped, so the list can come back shorter than the count.
            for (int i = 0; i < num; i++)
            {
                string str = "RecentExportDir" + (i + 1).ToString();
                string item = BTSAuto.Read(str, "", 0x400);
                if (!string.IsNullOrWhiteSpace(item))
                {
                    this._listRecentExportDir.Add(item);
                }
            }
            num = BTSAuto.ReadInt("RecentExportFileNameCount", "0");
            for (num3 = 0; num3 < num; num3++)
            {
                string str2 = "RecentExportFileName" + (num3 + 1).ToString();
                string str3 = BTSAuto.Read(str2, "", 0x400);
                if (!string.IsNullOrWhiteSpace(str3))
                {
                    this._listRecentExportFileName.Add(str3);
                }
            }
            // Folders are added in stored order, so the combo box lists them most recent first.
            using (List<string>.Enumerator enumerator = this._listRecentExportDir.GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    str4 = enumerator.Current;
                    this.comboBoxPath.Items.Add(str4);
                }
            }
            // The most recent directory, at index 0 after SaveConfig's reordering, is preselected.
            // No file name is preselected.
            if (this.comboBoxPath.Items.Count > 0)
            {
                this.comboBoxPath.SelectedIndex = 0;
            }
            // The file-name combo box is filled the same way. Its text stays empty, so the user
            // must type or pick a name before exporting.
            using (List<string>.Enumerator enumerator2 = this._listRecentExportFileName.GetEnumerator())
            {
                while (enumerator2.MoveNext())
                {
                    str4 = enumerator2.Current;
                    this.comboBoxFileName.Items.Add(str4);
                }
            }
            // An out-of-range value selects no case and keeps the designer default, EXCEL.
            this._exportFileType = (SystemDA.ExportFileType) BTSAuto.ReadInt("ExportFileType", "2");
            switch (this._exportFileType)
            {
                case SystemDA.ExportFileType.txt:
                    this.rbTxt.Checked = true;
                    break;

                case SystemDA.ExportFileType.excel:
                    this.rbExcel.Checked = true;
                    break;

                case SystemDA.ExportFileType.pdf:
                    this.rbPdf.Checked = true;
                    break;

                case SystemDA.ExportFileType.csv:
                    this.rbCsv.Checked = true;
                    break;
            }
            // This reads _sysDA, which the SysConfig setter replaces. SysConfig must therefore be
            // assigned before Load for the caller's settings to show.
            this.checkBoxAux.Checked = this._sysDA.ExportAux;
            this.checkBoxMainAuxMerge.Checked = this._sysDA.ExportMainAuxMerge;
        }

        private void lblFileName_Click(object sender, EventArgs e)
        {
        }

        private void lblPath_Click(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// 主辅数据合并时，主通道列必选
        /// </summary>
        private void checkBoxMainAuxMerge_CheckedChanged(object sender, EventArgs e)
        {
            // Turning the merge on forces the main channel columns to be selected in the open
            // custom report window.
            if (checkBoxMainAuxMerge.Checked && _customWnd != null)
            {
                // Unchecking the merge option leaves the custom window's selections unchanged.
                _customWnd.SetRecordChecked();
            }
        }

        /// <summary>
        /// Runs on the worker thread, as the last step of RunExportThread's finally block. Any
        /// exception from the marshal, or rethrown by Invoke, is logged here and does not propagate
        /// into the worker.
        /// </summary>
        private void OnExportFinish(object objErrCode)
        {
            try
            {
                // This skips the marshal when the form has already been disposed or has no handle.
                // Invoke would otherwise throw from the worker thread.
                if (!base.IsDisposed && base.IsHandleCreated)
                {
                    DelegateThreadFinish method = new DelegateThreadFinish(this.RunExportFinish);
                    // Invoke is synchronous, so the worker thread waits here until RunExportFinish
                    // has returned on the UI thread.
                    base.Invoke(method, new object[] { objErrCode });
                }
            }
            catch (Exception exception)
            {
                LogFile.LogErr(exception.ToString());
            }
        }

        /// <summary>
        /// Runs on the UI thread, reached only through UpdateProgress's Invoke, so it may touch the
        /// progress bar directly.
        /// </summary>
        private void OnUpdateProgress(int nProgress)
        {
            try
            {
                // The value is clamped to 0–100 before it reaches the progress bar.
                // ProgressBar.Value throws ArgumentOutOfRangeException outside Minimum..Maximum,
                // and the defaults are 0 and 100.
                if (nProgress > 100)
                {
                    nProgress = 100;
                }
                if (nProgress < 0)
                {
                    nProgress = 0;
                }
                // Stored after clamping, so _progress always holds a value the bar accepted.
                this._progress = nProgress;
                this.progressBar.Value = nProgress;
            }
            catch (Exception exception)
            {
                LogFile.LogErr(exception.ToString());
            }
        }

        /// <summary>
        /// CheckedChanged fires both for the button being checked and for the one being unchecked.
        /// The Checked test makes the work run once per switch. A format change only forwards the
        /// format to the custom window and recomputes option visibility. Which formats are enabled
        /// depends on the report kind, not the format, so SetFileTypeEnable is not needed here.
        /// </summary>
        private void rbCsv_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.rbCsv.Checked)
                {
                    this.ResetCustomExcel();
                    this.SetAuxVisible();
                }
            }
            catch (Exception exception)
            {
                LogFile.LogErr(string.Format("rbCsv_CheckedChanged {0}", exception.ToString()));
            }
        }

        /// <summary>
        /// Same as the CSV handler. Selecting text tells the custom window it is in text mode and
        /// hides the merge option.
        /// </summary>
        private void rbTxt_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.rbTxt.Checked)
                {
                    this.ResetCustomExcel();
                    this.SetAuxVisible();
                }
            }
            catch (Exception exception)
            {
                LogFile.LogErr(string.Format("rbTxt_CheckedChanged {0}", exception.ToString()));
            }
        }

        /// <summary>
        /// Reached either by a user click or by SetFileTypeEnable forcing EXCEL when a report kind
        /// disables the checked format. In both cases the custom window and the option rows follow.
        /// </summary>
        private void rbExcel_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.rbExcel.Checked)
                {
                    this.ResetCustomExcel();
                    this.SetAuxVisible();
                }
            }
            catch (Exception exception)
            {
                LogFile.LogErr(string.Format("rbTxt_CheckedChanged {0}", exception.ToString()));
            }
        }

        /// <summary>
        /// Leaving the custom report kind only hides its side window. The window is kept for reuse
        /// and disposed when the form closes.
        /// </summary>
        private void rbExportCustom_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.rbExportCustom.Checked)
                {
                    // ShowCustomWnd comes first so the window exists before ResetCustomExcel sends
                    // it the format. For a window created earlier and hidden, this re-sends the
                    // current format.
                    this.ShowCustomWnd();
                    this.SetAuxVisible();
                    // All formats stay enabled for the custom kind, so this call only re-enables
                    // TXT, CSV or PDF after another kind had disabled them.
                    this.SetFileTypeEnable();
                    this.ResetCustomExcel();
                }
                else if (this._customWnd != null)
                {
                    this._customWnd.Hide();
                }
            }
            catch (Exception exception)
            {
                LogFile.LogErr(string.Format("rbExportCustom_CheckedChanged {0}", exception.ToString()));
            }
        }

        /// <summary>
        /// Click fires even when the button is already checked. This lets the user reopen a closed
        /// or hidden custom window without switching kinds.
        /// </summary>
        private void rbExportCustom_Click(object sender, EventArgs e)
        {
            if (this.rbExportCustom.Checked)
            {
                this.ShowCustomWnd();
                // ShowCustomWnd places the window only when it creates it, so a reopened window is
                // moved back against this form's right edge here.
                this.UpdataChildrenPos();
            }
        }

        /// <summary>
        /// Each report-kind handler recomputes option visibility and allowed formats.
        /// SetFileTypeEnable may switch the format to EXCEL, which in turn fires
        /// rbExcel_CheckedChanged.
        /// </summary>
        private void rbExportGeneral_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.rbExportGeneral.Checked)
                {
                    this.SetAuxVisible();
                    this.SetFileTypeEnable();
                }
            }
            catch (Exception exception)
            {
                LogFile.LogErr(string.Format("rbExportGeneral_CheckedChanged {0}", exception.ToString()));
            }
        }

        /// <summary>
        /// Same pattern as the general handler, for the report kind that maps to
        /// ExportType.formation. That kind keeps PDF and EXCEL and disables TXT and CSV.
        /// </summary>
        private void rbExportHuacheng_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.rbExportHuacheng.Checked)
                {
                    this.SetAuxVisible();
                    this.SetFileTypeEnable();
                }
            }
            catch (Exception exception)
            {
                LogFile.LogErr(string.Format("rbExportHuacheng_CheckedChanged {0}", exception.ToString()));
            }
        }

        /// <summary>
        /// Same pattern for layered reports. Its format rules match rbExportHuacheng, but both the
        /// auxiliary and the merge options can be offered.
        /// </summary>
        private void rbExportLayer_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.rbExportLayer.Checked)
                {
                    this.SetAuxVisible();
                    this.SetFileTypeEnable();
                }
            }
            catch (Exception exception)
            {
                LogFile.LogErr(string.Format("rbExportLayer_CheckedChanged {0}", exception.ToString()));
            }
        }

        /// <summary>
        /// Same pattern for sim reports, the only kind for which SetFileTypeEnable leaves just
        /// EXCEL enabled.
        /// </summary>
        private void rbExportSim_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.rbExportSim.Checked)
                {
                    this.SetAuxVisible();
                    this.SetFileTypeEnable();
                }
            }
            catch (Exception exception)
            {
                LogFile.LogErr(string.Format("rbExportSim_CheckedChanged {0}", exception.ToString()));
            }
        }

        /// <summary>
        /// Same pattern for visual reports, which share the format and auxiliary-option rules of
        /// the general kind.
        /// </summary>
        private void rbExportVisual_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.rbExportVisual.Checked)
                {
                    this.SetAuxVisible();
                    this.SetFileTypeEnable();
                }
            }
            catch (Exception exception)
            {
                LogFile.LogErr(string.Format("rbExportVisual_CheckedChanged {0}", exception.ToString()));
            }
        }

        /// <summary>
        /// Selecting PDF hides both option checkboxes in SetAuxVisible, whatever report kind is
        /// chosen.
        /// </summary>
        private void rbPdf_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (this.rbPdf.Checked)
                {
                    this.ResetCustomExcel();
                    this.SetAuxVisible();
                }
            }
            catch (Exception exception)
            {
                LogFile.LogErr(string.Format("rbCsv_CheckedChanged {0}", exception.ToString()));
            }
        }

        /// <summary>
        /// Every visible caption is reassigned from the Resource strings, so what is displayed
        /// follows the resources rather than the texts set in InitializeComponent. The folder
        /// button keeps its designer text.
        /// </summary>
        private void RefreshLanguage()
        {
            this.Text = Resource.exportReport;
            this.lblTitle.Text = Resource.exportReport;
            this.groupBoxExoprtType.Text = Resource.exportType;
            this.rbExportVisual.Text = Resource.exportVisual;
            this.rbExportLayer.Text = Resource.layerRpt;
            this.rbExportHuacheng.Text = Resource.exportForm;
            this.rbExportGeneral.Text = Resource.exportGeneral;
            this.rbExportSim.Text = Resource.exportSim;
            this.rbExportCustom.Text = Resource.customRpt;
            this.groupBoxExportFile.Text = Resource.exportFile;
            this.lblPath.Text = Resource.path;
            this.lblFileName.Text = Resource.fileName;
            this.lblExportFileType.Text = Resource.exportFileType;
            this.lblExportSet.Text = Resource.exportSet;
            this.checkBoxAux.Text = Resource.exportAuxData;
            this.checkBoxMainAuxMerge.Text = Resource.mainAuxMerge;
            this.btnExport.Text = Resource.export;
            this.btnCancel.Text = Resource.cancel;
        }

        /// <summary>
        /// Runs on the UI thread through OnExportFinish's Invoke, once per export, after the worker
        /// has cleared _threadExport.
        /// </summary>
        private void RunExportFinish(object objErrCode)
        {
            try
            {
                // objErrCode is always a string produced by RunExportThread, so this cast does not
                // fail for callers in this class.
                string b = (string) objErrCode;
                // Controls are re-enabled before any message box, so they are usable again whether
                // the export succeeded, failed or was cancelled.
                this.SetEnable(true);
                // A cancelled export only re-enables the controls. No message is shown and the
                // form is not closed, because the close is already under way.
                if (b != "ThreadAbortException")
                {
                    // An empty or whitespace error code means success. Any other text is shown to
                    // the user as the failure reason.
                    if (string.IsNullOrWhiteSpace(b))
                    {
                        // Calling UpdateProgress from the UI thread is allowed. Control.Invoke on
                        // the owning thread runs the delegate directly, and this forces the bar to
                        // 100 even if the writer's last report was lower.
                        this.UpdateProgress(100);
                        if (MessageBox.Show(Resource.exportFinish, Resource.ask, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                        {
                            // Process.Start with a file path opens the report in the program the
                            // system associates with its extension.
                            Process.Start(this._ReportPath);
                        }
                        // After a success the dialog closes whether or not the user chose to open
                        // the file.
                        base.Close();
                    }
                    else
                    {
                        // For example, an exception caught in RunExportThread shows its Message
                        // after the localized failure text, joined by " : ".
                        MessageBox.Show(string.Format("{0} : {1}", Resource.exportFailed, b));
                    }
                }
            }
            catch (Exception exception)
            {
                LogFile.LogErr(string.Format("RunExportFinish  {0}", exception.ToString()));
            }
        }

        /// <summary>
        /// Runs on the background thread started by btnExport_Click. It reads the fields SaveConfig
        /// just set and never touches controls directly; every UI change goes through Invoke.
        /// </summary>
        private void RunExportThread()
        {
            // 导出报表
            string strErrCode = string.Empty;
            ReportBase base2 = null;
            try
            {
                // The using block wraps the whole export, including the writer's Run call. The
                // formatted text names the source file and the target path.
                using (FuncTime time = new FuncTime(string.Format("导出数据{0}到{1}", this._testInfo.FileName(), this._ReportPath), 100.0, true))
                {
                    // An identifying string is composed from the product version and a fixed
                    // label, and passed to Run.
                    string sLInkFileID =
                        string.Format("BTSDALib {0}({1})(R3)", this.ProductVersion.ToString(), "2023.10.31");
                    // Each report kind and file format pair maps to one writer. Pairs with no
                    // case, such as the text and CSV formats for formation and layered reports,
                    // leave base2 null and are reported as unsupported.
                    if (this._exportType == SystemDA.ExportType.custom)
                    {
                        // 自定义报表

                        switch (this._exportFileType)
                        {
                            case SystemDA.ExportFileType.txt:
                                base2 = new ExportCustomTxt();
                                break;

                            case SystemDA.ExportFileType.excel:
                                base2 = new ExportCustomExcel(null);
                                break;

                            case SystemDA.ExportFileType.pdf:
                                base2 = new ExportCustomPdf();
                                break;

                            case SystemDA.ExportFileType.csv:
                                base2 = new ExportCustomCsv();
                                break;
                        }
                    }
                    else if (this._exportType == SystemDA.ExportType.general)
                    {

                        switch (this._exportFileType)
                        {
                            case SystemDA.ExportFileType.txt:
                                base2 = new ExportGeneralTxt();
                                break;

                            case SystemDA.ExportFileType.excel:
                                base2 = new ExportGeneralExcel();
                                break;

                            case SystemDA.ExportFileType.pdf:
                                base2 = new ExportGeneralPdf();
                                break;

                            case SystemDA.ExportFileType.csv:
                                base2 = new ExportGeneralCsv();
                                break;
                        }
                    }
                    else if (this._exportType == SystemDA.ExportType.formation)
                    {
                        switch (this._exportFileType)
                        {
                            case SystemDA.ExportFileType.txt:
                                break;

                            case SystemDA.ExportFileType.excel:
                                base2 = new ExportFromatinExcel();
                                break;

                            case SystemDA.ExportFileType.pdf:
                                base2 = new ExportFormationPdf();
                                break;

                            case SystemDA.ExportFileType.csv:
                                break;
                        }
                    }
                    else if (this._exportType == SystemDA.ExportType.layered)
                    {
                        switch (this._exportFileType)
                        {
                            case SystemDA.ExportFileType.txt:
                                break;

                            case SystemDA.ExportFileType.excel:
                                base2 = new ExportLayerExcel();
                                break;

                            case SystemDA.ExportFileType.pdf:
                                base2 = new ExportLayerPdf();
                                break;

                            case SystemDA.ExportFileType.csv:
                                break;
                        }
                    }
                    else if (this._exportType == SystemDA.ExportType.sim)
                    {
                        // The sim kind also has no PDF case, which matches SetFileTypeEnable
                        // disabling PDF for it. Only EXCEL produces a writer.
                        switch (this._exportFileType)
                        {
                            case SystemDA.ExportFileType.txt:
                                break;

                            case SystemDA.ExportFileType.excel:
                                base2 = new ExportSimExcel();
                                break;

                            case SystemDA.ExportFileType.csv:
                                break;
                        }
                    }
                    else if (this._exportType == SystemDA.ExportType.visual)
                    {
                        // The visual report kind reuses the general writers with IsVisualReport
                        // set, rather than having its own classes.
                        switch (this._exportFileType)
                        {
                            case SystemDA.ExportFileType.txt:
                                base2 = new ExportGeneralTxt();
                                (base2 as ExportGeneralTxt).IsVisualReport = true;
                                break;

                            case SystemDA.ExportFileType.excel:
                                base2 = new ExportGeneralExcel();
                                (base2 as ExportGeneralExcel).IsVisualReport = true;
                                break;

                            case SystemDA.ExportFileType.pdf:
                                base2 = new ExportGeneralPdf();
                                (base2 as ExportGeneralPdf).IsVisualReport = true;
                                break;

                            case SystemDA.ExportFileType.csv:
                                base2 = new ExportGeneralCsv();
                                (base2 as ExportGeneralCsv).IsVisualReport = true;
                                break;
                        }
                    }
                    if (base2 != null)
                    {
                        // The path has to be set before Run, because the writer is built without
                        // it.
                        base2.ReportPath = this._ReportPath;
                        // The export is run as a single file, index 0 of 1, scaled to 100%.
                        base2.Run(this._sysConfig, this._file, sLInkFileID, this._testInfo, new ExportProgress(this, 0, 1, 100));
                        // Run reports failure through ErrCode rather than an exception. An empty
                        // code means success.
                        strErrCode = base2.ErrCode;
                    }
                }
            }
            catch (ThreadAbortException)
            {
                // This exact string is the marker RunExportFinish checks to finish silently after
                // a cancel. The two must stay identical.
                strErrCode = "ThreadAbortException";
                // Unlike other failures, an abort is logged as a hit rather than an error, since
                // it follows a user choice.
                LogFile.LogHit(string.Format("终止导出线程", new object[0]));
            }
            catch (Exception exception)
            {
                LogFile.LogErr(string.Format("RunExportThread  {0}", exception.ToString()));
                // The exception message becomes the error code, so RunExportFinish shows it to the
                // user as the failure reason.
                strErrCode = exception.Message;
            }
            finally
            {
                // The field is cleared before the finish callback runs, so FormClosing no longer
                // treats the export as running once the result is being shown.
                this._threadExport = null;
                // A null report object means this combination of report kind and file format has
                // no writer. That result replaces any earlier error code, including the
                // cancellation marker.
                if (base2 == null)
                {
                    strErrCode = Resource.disableReportType;
                }
                // This is always reached, whether the export succeeds, fails, is aborted or has no
                // writer. The dialog therefore re-enables its controls in every case.
                this.OnExportFinish(strErrCode);
            }
        }

        /// <summary>
        /// Copies the radio-button choices into fields and into BTSAuto settings. If no report-kind
        /// or format button is checked, the previous field value is kept and written again.
        /// </summary>
        private void SaveConfig()
        {
            if (this.rbExportCustom.Checked)
            {
                this._exportType = SystemDA.ExportType.custom;
            }
            else if (this.rbExportGeneral.Checked)
            {
                this._exportType = SystemDA.ExportType.general;
            }
            else if (this.rbExportLayer.Checked)
            {
                this._exportType = SystemDA.ExportType.layered;
            }
            else if (this.rbExportVisual.Checked)
            {
                this._exportType = SystemDA.ExportType.visual;
            }
            else if (this.rbExportHuacheng.Checked)
            {
                this._exportType = SystemDA.ExportType.formation;
            }
            else if (this.rbExportSim.Checked)
            {
                this._exportType = SystemDA.ExportType.sim;
            }
            // The enum's integer value is what Init casts back on the next open, so the enum
            // numbering must stay stable.
            BTSAuto.Write("ExportType", ((int) this._exportType).ToString());
            // This is a most-recent-first list without duplicates. The current entry moves to the
            // front, and anything past 10 is dropped from the end.
            if (this._listRecentExportDir.Contains(this.comboBoxPath.Text))
            {
                this._listRecentExportDir.Remove(this.comboBoxPath.Text);
            }
            // Example: with the list [A, B, C] and the folder B typed, the result is [B, A, C].
            // Comparison is List.Contains with ordinal, case-sensitive equality, so "D:\Out" and
            // "d:\out" are kept as two entries.
            this._listRecentExportDir.Insert(0, this.comboBoxPath.Text);
            // Each call inserts at most one entry. A single removal therefore keeps a list that
            // started at 10 or fewer at 10.
            if (this._listRecentExportDir.Count > 10)
            {
                this._listRecentExportDir.RemoveAt(this._listRecentExportDir.Count - 1);
            }
            if (this._listRecentExportFileName.Contains(this.comboBoxFileName.Text))
            {
                this._listRecentExportFileName.Remove(this.comboBoxFileName.Text);
            }
            this._listRecentExportFileName.Insert(0, this.comboBoxFileName.Text);
            if (this._listRecentExportFileName.Count > 10)
            {
                this._listRecentExportFileName.RemoveAt(this._listRecentExportFileName.Count - 1);
            }
            // The count is written with the entries. Init trusts it, so stale higher-numbered keys
            // beyond the count are ignored.
            BTSAuto.Write("RecentExportDirCount", this._listRecentExportDir.Count.ToString());
            for (int i = 0; i < this._listRecentExportDir.Count; i++)
            {
                // Keys are 1-based, matching the names Init reads: RecentExportDir1 is the most
                // recent folder.
                BTSAuto.Write("RecentExportDir" + (i + 1).ToString(), this._listRecentExportDir[i]);
            }
            BTSAuto.Write("RecentExportFileNameCount", this._listRecentExportFileName.Count.ToString());
            for (int j = 0; j < this._listRecentExportFileName.Count; j++)
            {
                BTSAuto.Write("RecentExportFileName" + (j + 1).ToString(), this._listRecentExportFileName[j]);
            }
            if (this.rbTxt.Checked)
            {
                this._exportFileType = SystemDA.ExportFileType.txt;
            }
            else if (this.rbExcel.Checked)
            {
                this._exportFileType = SystemDA.ExportFileType.excel;
            }
            else if (this.rbPdf.Checked)
            {
                this._exportFileType = SystemDA.ExportFileType.pdf;
            }
            else if (this.rbCsv.Checked)
            {
                this._exportFileType = SystemDA.ExportFileType.csv;
            }
            BTSAuto.Write("ExportFileType", ((int) this._exportFileType).ToString());
            // The extension is appended to whatever the user typed. A name already ending in
            // ".xlsx" becomes "name.xlsx.xlsx".
            this._ReportPath = this.ReportPath(Path.Combine(this.comboBoxPath.Text, this.comboBoxFileName.Text), this._exportFileType);
            // The checkbox states are stored into the _sysDA object even when a checkbox is
            // hidden. A hidden option keeps whatever state it last had.
            this._sysDA.ExportAux = this.checkBoxAux.Checked;
            this._sysDA.ExportMainAuxMerge = this.checkBoxMainAuxMerge.Checked;
            // The custom window's own column settings are saved only when the custom report kind
            // is selected.
            if ((this._exportType == SystemDA.ExportType.custom) && (this._customWnd != null))
            {
                // The custom window saves only when it has been created. Choosing the custom kind
                // without ever opening its window saves nothing there.
                this._customWnd.SaveConfig();
            }
        }

        /// <summary>
        /// Joins the extension for the format. For example, folder "D:\out" and name "data" with
        /// excel give "D:\out\data.xlsx". Because Path.Combine is used, a name that is itself a
        /// rooted path replaces the folder.
        /// </summary>
        private string ReportPath(string strFilePath, SystemDA.ExportFileType t)
        {
            string str = strFilePath;
            // A format matching no case returns the path without an extension.
            switch (t)
            {
                case SystemDA.ExportFileType.txt:
                    str = str + ".txt";
                    break;

                case SystemDA.ExportFileType.excel:
                    str = str + ".xlsx";
                    break;

                case SystemDA.ExportFileType.pdf:
                    str = str + ".pdf";
                    break;

                case SystemDA.ExportFileType.csv:
                    str = str + ".csv";
                    break;
            }
            return str;
        }

        /// <summary>
        /// Recomputes which option rows show from the current radio buttons. It is called after
        /// every report-kind or format change and once on Load.
        /// </summary>
        private void SetAuxVisible()
        {
            // The auxiliary-data option is offered only for visual, layered and general reports,
            // and never with PDF.
            if (this.rbExportVisual.Checked || this.rbExportLayer.Checked || this.rbExportGeneral.Checked)
            {
                if (this.rbPdf.Checked)
                {
                    this.checkBoxAux.Visible = false;
                }
                else
                {
                    this.checkBoxAux.Visible = true;
                }
            }
            else
            {
                this.checkBoxAux.Visible = false;
            }
            // The merge option is offered only for layered and custom reports, and only with the
            // spreadsheet format.
            if (this.rbExportLayer.Checked || this.rbExportCustom.Checked)
            {
                if (this.rbPdf.Checked || this.rbTxt.Checked || this.rbCsv.Checked)
                {
                    this.checkBoxMainAuxMerge.Visible = false;
                }
                else
                {
                    this.checkBoxMainAuxMerge.Visible = true;
                }
            }
            else
            {
                this.checkBoxMainAuxMerge.Visible = false;
            }
            // The form shrinks when neither option row is visible and grows back when one is.
            if (!this.checkBoxMainAuxMerge.Visible && !this.checkBoxAux.Visible)
            {
                this.lblExportSet.Visible = false;
                base.Height = 320;
            }
            else
            {
                this.lblExportSet.Visible = true;
                base.Height = 350;
            }
            // When it is the only visible option, the auxiliary checkbox moves to the position the
            // merge checkbox would occupy, so no gap is left.
            if (!this.checkBoxMainAuxMerge.Visible && this.checkBoxAux.Visible)
            {
                this.checkBoxAux.Location = new Point(0x77, 0x7f);
            }
            else
            {
                this.checkBoxAux.Location = new Point(0x120, 0x7f);
            }
        }

        /// <summary>
        /// btnCancel is never disabled, so the dialog can still be closed, and the export
        /// cancelled, while the worker runs.
        /// </summary>
        private void SetEnable(bool bEnable)
        {
            this.rbExportVisual.Enabled = bEnable;
            this.rbExportLayer.Enabled = bEnable;
            this.rbExportHuacheng.Enabled = bEnable;
            this.rbExportGeneral.Enabled = bEnable;
            this.rbExportCustom.Enabled = bEnable;
            this.rbExportSim.Enabled = bEnable;
            this.comboBoxFileName.Enabled = bEnable;
            this.comboBoxPath.Enabled = bEnable;
            this.btnSelectPath.Enabled = bEnable;
            // When re-enabling, the file type buttons go through SetFileTypeEnable instead of
            // being switched on blindly. Formats the current report kind does not support stay
            // disabled.
            if (!bEnable)
            {
                this.rbTxt.Enabled = bEnable;
                this.rbExcel.Enabled = bEnable;
                this.rbPdf.Enabled = bEnable;
                this.rbCsv.Enabled = bEnable;
            }
            else
            {
                this.SetFileTypeEnable();
            }
            // Enabling a hidden checkbox does not show it. Visibility is governed only by
            // SetAuxVisible.
            this.checkBoxAux.Enabled = bEnable;
            this.checkBoxMainAuxMerge.Enabled = bEnable;
            this.btnExport.Enabled = bEnable;
        }

        /// <summary>
        /// Opens or focuses the custom report side window. Called when the custom kind is checked,
        /// or clicked while already checked.
        /// </summary>
        private void ShowCustomWnd()
        {
            if (this._customWnd == null)
            {
                // The window is created once, placed against this form's right edge, and then
                // reused.
                this._customWnd = new ExportCustom(new Point(base.Right, base.Top), this._sysDA.CustomReport, this._file);
                // Copied once, at creation. A later change to the configuration's start mode does
                // not reach an existing window.
                this._customWnd.StartMode = this._sysConfig.sysSet.StartModee;
                // The new window takes the currently selected file format straight away.
                this.ResetCustomExcel();
            }
            if (!this._customWnd.Visible)
            {
                // Show(this) makes this dialog the owner, so the side window stays above it and is
                // not shown as a separate top-level window behind it.
                this._customWnd.Show(this);
                // The counts are pushed every time the window is shown. Values set on this form
                // after the first show reach the window on the next show.
                this._customWnd.CycleCount = CycleCount;
                this._customWnd.StepCount = StepCount;
            }
            else
            {
                // An already visible window is only brought to the front. Its counts are not
                // refreshed on this path.
                this._customWnd.Activate();
            }
        }

        /// <summary>
        /// Passes the same anchor point used at creation, this form's top-right corner, so the
        /// window follows each move.
        /// </summary>
        private void UpdataChildrenPos()
        {
            if (this._customWnd != null)
            {
                this._customWnd.MovingFormPos(new Point(base.Right, base.Top));
            }
        }

        /// <summary>
        /// Called from ExportProgress on the worker thread and from RunExportFinish on the UI
        /// thread. Invoke marshals the first and runs the second directly.
        /// </summary>
        private void UpdateProgress(object obj)
        {
            try
            {
                // The same disposal guard as OnExportFinish applies. Progress arriving after the
                // form has closed is dropped.
                if (!base.IsDisposed && base.IsHandleCreated)
                {
                    DelegateUpdateProgress method = new DelegateUpdateProgress(this.OnUpdateProgress);
                    base.Invoke(method, new object[] { obj });
                }
            }
            catch (Exception exception)
            {
                LogFile.LogErr(exception.ToString());
            }
        }

        /// <summary>
        /// Assign before the form loads. Init and ShowCustomWnd read _sysDA and _sysConfig, so a
        /// later assignment is not reflected in choices already shown.
        /// </summary>
        public SysConfigParam SysConfig
        {
            get
            {
                return this._sysConfig;
            }
            set
            {
                // Replacing the configuration also replaces _sysDA and _sysUnit, so those fields
                // always come from the same configuration object.
                this._sysConfig = value;
                this._sysDA = this._sysConfig.SysDA;
                this._sysUnit = this._sysConfig.SysUnit;
            }
        }

        /// <summary>
        /// Plain storage with no validation. The value reaches the custom window only through
        /// ShowCustomWnd.
        /// </summary>
        public int CycleCount
        {
            get { return _cycleCount; }

            set { _cycleCount = value; }
        }

        /// <summary>
        /// Like CycleCount, this is passed to the custom window only when ShowCustomWnd shows it.
        /// </summary>
        public int StepCount
        {
            get { return _stepCount; }

            set { _stepCount = value; }
        }

        /// <summary>
        /// The designer starts with TXT and CSV disabled, so this call on Load is what enables them
        /// for kinds that allow them.
        /// </summary>
        private void SetFileTypeEnable()
        {
            // Text and CSV are offered only for visual, general and custom reports. If a disabled
            // format is checked, the selection falls back to EXCEL, which every report kind
            // supports.
            if ((this.rbExportVisual.Checked || this.rbExportGeneral.Checked) || this.rbExportCustom.Checked)
            {
                this.rbTxt.Enabled = true;
                this.rbCsv.Enabled = true;
            }
            else
            {
                this.rbTxt.Enabled = false;
                if (this.rbTxt.Checked)
                {
                    // Checking EXCEL unchecks TXT and fires rbExcel_CheckedChanged, which updates
                    // the custom window and the option rows.
                    this.rbExcel.Checked = true;
                }
                this.rbCsv.Enabled = false;
                if (this.rbCsv.Checked)
                {
                    this.rbExcel.Checked = true;
                }
            }
            // PDF is unavailable only for the sim report kind.
            if (((this.rbExportVisual.Checked || this.rbExportGeneral.Checked) || this.rbExportLayer.Checked) || (this.rbExportHuacheng.Checked || this.rbExportCustom.Checked))
            {
                this.rbPdf.Enabled = true;
            }
            else
            {
                this.rbPdf.Enabled = false;
                if (this.rbPdf.Checked)
                {
                    this.rbExcel.Checked = true;
                }
            }
        }

        /// <summary>
        /// Tells the custom window which format is selected. With no window yet there is nothing to
        /// update, and ShowCustomWnd calls this again once it creates one.
        /// </summary>
        private void ResetCustomExcel()
        {
            if (this._customWnd != null)
            {
                // Anything other than text, CSV or PDF is treated as the spreadsheet format.
                if (this.rbTxt.Checked)
                {
                    this._customWnd.SetTxtMode(SystemDA.ExportFileType.txt);
                }
                else if (this.rbCsv.Checked)
                {
                    this._customWnd.SetTxtMode(SystemDA.ExportFileType.csv);
                }
                else if (this.rbPdf.Checked)
                {
                    this._customWnd.SetTxtMode(SystemDA.ExportFileType.pdf);
                }
                else
                {
                    this._customWnd.SetTxtMode(SystemDA.ExportFileType.excel);
                }
            }
        }
        #region InitializeComponent
        /// <summary>
        /// 导出进度回调
        /// </summary>
        private class ExportProgress : ReportBase.IProgress
        {
            /// <summary>
            /// Files in the run and this file's position. A _fileCount of zero would make the
            /// scaling divide by zero; the dialog always passes 1.
            /// </summary>
            private int _fileCount;
            private int _fileIndex;

            /// <summary>
            /// The dialog whose UpdateProgress receives the scaled value from the worker thread.
            /// </summary>
            private ExportWnd _parent;

            /// <summary>
            /// Last whole percentage forwarded. It starts at 0, so updates that stay below 1% are
            /// never sent, which matches the bar being reset to 0 before the thread starts.
            /// </summary>
            private int _progress;
            private int _totalProgress;

            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="parent">导出报表界面</param>
            /// <param name="nFileIndex">文件索引</param>
            /// <param name="nFileCount">文件个数</param>
            /// <param name="nTotalProgress">总进度</param>
            public ExportProgress(ExportWnd parent, int nFileIndex, int nFileCount, int nTotalProgress)
            {
                // Values are stored as given. The constructor has no range check, so an index past
                // the count gives results above _totalProgress, which OnUpdateProgress then clamps
                // to 100.
                this._parent = parent;
                this._fileIndex = nFileIndex;
                this._fileCount = nFileCount;
                this._totalProgress = nTotalProgress;
            }

            /// <summary>
            /// 更新进度
            /// </summary>
            public void UpdateProgress(int nPos, int nTotal)
            {
                // Integer division happens before the value is stored as a double, so the
                // percentage is truncated to a whole number. For example, nPos 37 and nTotal 200
                // give 3700 / 200 = 18. An nTotal of zero throws DivideByZeroException.
                double progress = (nPos * 100) / nTotal;
                // This scales the per-file percentage into this file's slice of the whole run.
                // With 2 files and index 1, a file percentage of 50 gives 50 / 2 + (1 * 100) / 2 =
                // 25 + 50 = 75.
                progress = (progress / this._fileCount) + ((this._fileIndex * 100) / this._fileCount);
                // This maps 0–100 onto 0–_totalProgress. The dialog passes 100, so the value is
                // unchanged here.
                progress = (progress * this._totalProgress) / 100.0;
                // The UI thread is only invoked when the whole-number progress changes, so many
                // small steps do not flood the form with Invoke calls.
                if (((int) progress) != this._progress)
                {
                    // The cast truncates toward zero. For example, 74.9 becomes 74 and is
                    // forwarded only if the last value was not already 74.
                    this._progress = (int) progress;
                    // Called on the writer's thread. The dialog's UpdateProgress does the marshal,
                    // so this class never touches controls.
                    this._parent.UpdateProgress(this._progress);
                }
            }
        }
        /// <summary>
        /// The signatures match RunExportFinish and OnUpdateProgress, so the delegates can be
        /// passed to Control.Invoke with an object array holding one argument.
        /// </summary>
        private delegate void DelegateThreadFinish(object objErrCode);

        private delegate void DelegateUpdateProgress(int nProgress);

        /// <summary>
        /// With disposing true, as from Dispose(), the components container is released. The base
        /// cleanup runs either way. The custom window is not handled here; FormClosing disposes it.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }



        /// <summary>
        /// Builds the controls and wires every event handler, with layered and EXCEL checked by
        /// default and TXT and CSV disabled. checkBoxAux has no handler; its state is read only in
        /// SaveConfig. The height set here is changed by SetAuxVisible during Load.
        /// </summary>
        private void InitializeComponent()
        {
            progressBar = new ProgressBar();
            groupBoxExportFile = new GroupBox();
            checkBoxMainAuxMerge = new CheckBox();
            checkBoxAux = new CheckBox();
            lblExportSet = new Label();
            rbCsv = new RadioButton();
            rbPdf = new RadioButton();
            rbExcel = new RadioButton();
            rbTxt = new RadioButton();
            lblExportFileType = new Label();
            comboBoxFileName = new ComboBox();
            lblFileName = new Label();
            btnSelectPath = new Button();
            comboBoxPath = new ComboBox();
            lblPath = new Label();
            groupBoxExoprtType = new GroupBox();
            rbExportSim = new RadioButton();
            rbExportCustom = new RadioButton();
            rbExportGeneral = new RadioButton();
            rbExportHuacheng = new RadioButton();
            rbExportLayer = new RadioButton();
            rbExportVisual = new RadioButton();
            btnCancel = new Button();
            btnExport = new Button();
            panelTitle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) this.pictureBoxTitle).BeginInit();
            this.groupBoxExportFile.SuspendLayout();
            this.groupBoxExoprtType.SuspendLayout();
            base.SuspendLayout();
            this.panelTitle.Size = new Size(503, 26);
            this.lblTitle.Size = new Size(53, 12);
            this.lblTitle.Text = "导出报表";
            this.progressBar.Anchor = ((AnchorStyles) (((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
            this.progressBar.Location = new Point(12, 0x120);
            this.progressBar.Name = "progressBar";
            this.progressBar.Size = new Size(0x1e1, 0x17);
            this.progressBar.TabIndex = 15;
            this.groupBoxExportFile.Anchor = ((AnchorStyles) ((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.groupBoxExportFile.Controls.Add(this.checkBoxMainAuxMerge);
            this.groupBoxExportFile.Controls.Add(this.checkBoxAux);
            this.groupBoxExportFile.Controls.Add(this.lblExportSet);
            this.groupBoxExportFile.Controls.Add(this.rbCsv);
            this.groupBoxExportFile.Controls.Add(this.rbPdf);
            this.groupBoxExportFile.Controls.Add(this.rbExcel);
            this.groupBoxExportFile.Controls.Add(this.rbTxt);
            this.groupBoxExportFile.Controls.Add(this.lblExportFileType);
            this.groupBoxExportFile.Controls.Add(this.comboBoxFileName);
            this.groupBoxExportFile.Controls.Add(this.lblFileName);
            this.groupBoxExportFile.Controls.Add(this.btnSelectPath);
            this.groupBoxExportFile.Controls.Add(this.comboBoxPath);
            this.groupBoxExportFile.Controls.Add(this.lblPath);
            this.groupBoxExportFile.Location = new Point(12, 0x7b);
            this.groupBoxExportFile.Name = "groupBoxExportFile";
            this.groupBoxExportFile.Size = new Size(0x1e1, 0x9c);
            this.groupBoxExportFile.TabIndex = 14;
            this.groupBoxExportFile.TabStop = false;
            this.groupBoxExportFile.Text = "导出文件";
            this.checkBoxMainAuxMerge.AutoSize = true;
            this.checkBoxMainAuxMerge.Location = new Point(0x77, 0x7f);
            this.checkBoxMainAuxMerge.Name = "checkBoxMainAuxMerge";
            this.checkBoxMainAuxMerge.Size = new Size(0x60, 0x10);
            this.checkBoxMainAuxMerge.TabIndex = 0x11;
            this.checkBoxMainAuxMerge.Text = "主辅数据合并";
            this.checkBoxMainAuxMerge.UseVisualStyleBackColor = true;
            this.checkBoxMainAuxMerge.CheckedChanged += new EventHandler(this.checkBoxMainAuxMerge_CheckedChanged);
            this.checkBoxAux.AutoSize = true;
            this.checkBoxAux.Location = new Point(0x120, 0x7f);
            this.checkBoxAux.Name = "checkBoxAux";
            this.checkBoxAux.Size = new Size(120, 0x10);
            this.checkBoxAux.TabIndex = 0x10;
            this.checkBoxAux.Text = "导出辅助通道数据";
            this.checkBoxAux.UseVisualStyleBackColor = true;
            this.lblExportSet.AutoSize = true;
            this.lblExportSet.Location = new Point(14, 0x7f);
            this.lblExportSet.Name = "lblExportSet";
            this.lblExportSet.Size = new Size(0x35, 12);
            this.lblExportSet.TabIndex = 15;
            this.lblExportSet.Text = "导出设置";
            this.rbCsv.AutoSize = true;
            this.rbCsv.Enabled = false;
            this.rbCsv.Location = new Point(0x16a, 0x62);
            this.rbCsv.Name = "rbCsv";
            this.rbCsv.Size = new Size(0x29, 0x10);
            this.rbCsv.TabIndex = 14;
            this.rbCsv.Text = "CSV";
            this.rbCsv.UseVisualStyleBackColor = true;
            this.rbCsv.CheckedChanged += new EventHandler(this.rbCsv_CheckedChanged);
            this.rbPdf.AutoSize = true;
            this.rbPdf.Location = new Point(0x120, 0x62);
            this.rbPdf.Name = "rbPdf";
            this.rbPdf.Size = new Size(0x29, 0x10);
            this.rbPdf.TabIndex = 13;
            this.rbPdf.Text = "PDF";
            this.rbPdf.UseVisualStyleBackColor = true;
            this.rbPdf.CheckedChanged += new EventHandler(this.rbPdf_CheckedChanged);
            this.rbExcel.AutoSize = true;
            this.rbExcel.Checked = true;
            this.rbExcel.Location = new Point(0xc6, 0x62);
            this.rbExcel.Name = "rbExcel";
            this.rbExcel.Size = new Size(0x35, 0x10);
            this.rbExcel.TabIndex = 12;
            this.rbExcel.TabStop = true;
            this.rbExcel.Text = "EXCEL";
            this.rbExcel.UseVisualStyleBackColor = true;
            this.rbExcel.CheckedChanged += new EventHandler(this.rbExcel_CheckedChanged);
            this.rbTxt.AutoSize = true;
            this.rbTxt.Enabled = false;
            this.rbTxt.Location = new Point(0x77, 0x62);
            this.rbTxt.Name = "rbTxt";
            this.rbTxt.Size = new Size(0x29, 0x10);
            this.rbTxt.TabIndex = 11;
            this.rbTxt.Text = "TXT";
            this.rbTxt.UseVisualStyleBackColor = true;
            this.rbTxt.CheckedChanged += new EventHandler(this.rbTxt_CheckedChanged);
            this.lblExportFileType.AutoSize = true;
            this.lblExportFileType.Location = new Point(14, 100);
            this.lblExportFileType.Name = "lblExportFileType";
            this.lblExportFileType.Size = new Size(0x35, 12);
            this.lblExportFileType.TabIndex = 10;
            this.lblExportFileType.Text = "导出格式";
            this.comboBoxFileName.FormattingEnabled = true;
            this.comboBoxFileName.Location = new Point(0x54, 0x3e);
            this.comboBoxFileName.Name = "comboBoxFileName";
            this.comboBoxFileName.Size = new Size(360, 20);
            this.comboBoxFileName.TabIndex = 9;
            this.lblFileName.AutoSize = true;
            this.lblFileName.Location = new Point(14, 0x44);
            this.lblFileName.Name = "lblFileName";
            this.lblFileName.Size = new Size(0x29, 12);
            this.lblFileName.TabIndex = 8;
            this.lblFileName.Text = "文件名";
            this.lblFileName.Click += new EventHandler(this.lblFileName_Click);
            this.btnSelectPath.Location = new Point(0x1bc, 0x18);
            this.btnSelectPath.Name = "btnSelectPath";
            this.btnSelectPath.Size = new Size(0x1f, 0x17);
            this.btnSelectPath.TabIndex = 7;
            this.btnSelectPath.Text = "...";
            this.btnSelectPath.UseVisualStyleBackColor = true;
            this.btnSelectPath.Click += new EventHandler(this.btnSelectPath_Click);
            this.comboBoxPath.FormattingEnabled = true;
            this.comboBoxPath.Location = new Point(0x54, 0x1a);
            this.comboBoxPath.Name = "comboBoxPath";
            this.comboBoxPath.Size = new Size(360, 20);
            this.comboBoxPath.TabIndex = 1;
            this.lblPath.AutoSize = true;
            this.lblPath.Location = new Point(14, 0x22);
            this.lblPath.Name = "lblPath";
            this.lblPath.Size = new Size(0x1d, 12);
            this.lblPath.TabIndex = 0;
            this.lblPath.Text = "路径";
            this.lblPath.Click += new EventHandler(this.lblPath_Click);
            this.groupBoxExoprtType.Controls.Add(this.rbExportSim);
            this.groupBoxExoprtType.Controls.Add(this.rbExportCustom);
            this.groupBoxExoprtType.Controls.Add(this.rbExportGeneral);
            this.groupBoxExoprtType.Controls.Add(this.rbExportHuacheng);
            this.groupBoxExoprtType.Controls.Add(this.rbExportLayer);
            this.groupBoxExoprtType.Controls.Add(this.rbExportVisual);
            this.groupBoxExoprtType.Location = new Point(12, 0x1f);
            this.groupBoxExoprtType.Name = "groupBoxExoprtType";
            this.groupBoxExoprtType.Size = new Size(0x1e1, 0x58);
            this.groupBoxExoprtType.TabIndex = 13;
            this.groupBoxExoprtType.TabStop = false;
            this.groupBoxExoprtType.Text = "导出类型";
            this.rbExportSim.AutoSize = true;
            this.rbExportSim.Location = new Point(0x152, 0x36);
            this.rbExportSim.Name = "rbExportSim";
            this.rbExportSim.Size = new Size(0x5f, 0x10);
            this.rbExportSim.TabIndex = 5;
            this.rbExportSim.Text = "工况模拟报表";
            this.rbExportSim.UseVisualStyleBackColor = true;
            this.rbExportSim.CheckedChanged += new EventHandler(this.rbExportSim_CheckedChanged);
            this.rbExportCustom.AutoSize = true;
            this.rbExportCustom.Location = new Point(0xb1, 0x36);
            this.rbExportCustom.Name = "rbExportCustom";
            this.rbExportCustom.Size = new Size(0x53, 0x10);
            this.rbExportCustom.TabIndex = 4;
            this.rbExportCustom.Text = "自定义报表";
            this.rbExportCustom.UseVisualStyleBackColor = true;
            this.rbExportCustom.CheckedChanged += new EventHandler(this.rbExportCustom_CheckedChanged);
            this.rbExportCustom.Click += new EventHandler(this.rbExportCustom_Click);
            this.rbExportGeneral.AutoSize = true;
            this.rbExportGeneral.Location = new Point(0x10, 0x36);
            this.rbExportGeneral.Name = "rbExportGeneral";
            this.rbExportGeneral.Size = new Size(0x47, 0x10);
            this.rbExportGeneral.TabIndex = 3;
            this.rbExportGeneral.Text = "常规报表";
            this.rbExportGeneral.UseVisualStyleBackColor = true;
            this.rbExportGeneral.CheckedChanged += new EventHandler(this.rbExportGeneral_CheckedChanged);
            this.rbExportHuacheng.AutoSize = true;
            this.rbExportHuacheng.Location = new Point(0x152, 0x17);
            this.rbExportHuacheng.Name = "rbExportHuacheng";
            this.rbExportHuacheng.Size = new Size(0x47, 0x10);
            this.rbExportHuacheng.TabIndex = 2;
            this.rbExportHuacheng.Text = "化成报表";
            this.rbExportHuacheng.UseVisualStyleBackColor = true;
            this.rbExportHuacheng.CheckedChanged += new EventHandler(this.rbExportHuacheng_CheckedChanged);
            this.rbExportLayer.AutoSize = true;
            this.rbExportLayer.Checked = true;
            this.rbExportLayer.Location = new Point(0xb1, 0x17);
            this.rbExportLayer.Name = "rbExportLayer";
            this.rbExportLayer.Size = new Size(0x47, 0x10);
            this.rbExportLayer.TabIndex = 1;
            this.rbExportLayer.TabStop = true;
            this.rbExportLayer.Text = "分层报表";
            this.rbExportLayer.UseVisualStyleBackColor = true;
            this.rbExportLayer.CheckedChanged += new EventHandler(this.rbExportLayer_CheckedChanged);
            this.rbExportVisual.AutoSize = true;
            this.rbExportVisual.Location = new Point(0x10, 0x17);
            this.rbExportVisual.Name = "rbExportVisual";
            this.rbExportVisual.Size = new Size(0x6b, 0x10);
            this.rbExportVisual.TabIndex = 0;
            this.rbExportVisual.Text = "所见即所得报表";
            this.rbExportVisual.UseVisualStyleBackColor = true;
            this.rbExportVisual.CheckedChanged += new EventHandler(this.rbExportVisual_CheckedChanged);
            this.btnCancel.Anchor = ((AnchorStyles) (AnchorStyles.Right | AnchorStyles.Bottom));
            this.btnCancel.Location = new Point(0x1a2, 0x13d);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(0x4b, 0x17);
            this.btnCancel.TabIndex = 12;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.btnExport.Anchor = ((AnchorStyles) (AnchorStyles.Right | AnchorStyles.Bottom));
            this.btnExport.Location = new Point(0x145, 0x13d);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new Size(0x4b, 0x17);
            this.btnExport.TabIndex = 11;
            this.btnExport.Text = "导出";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new EventHandler(this.btnExport_Click);
            base.AutoScaleDimensions = new SizeF(6f, 12f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.ClientSize = new Size(0x1f9, 350);
            base.Controls.Add(this.progressBar);
            base.Controls.Add(this.groupBoxExportFile);
            base.Controls.Add(this.groupBoxExoprtType);
            base.Controls.Add(this.btnCancel);
            base.Controls.Add(this.btnExport);
            base.EnableResize = false;
            base.HeadHeight = 0x1a;
            base.MaxBox = false;
            base.MaximizeBox = false;
            base.MinBox = false;
            base.MinimizeBox = false;
            base.Name = "ExportWnd";
            base.StartPosition = FormStartPosition.CenterParent;
            this.Text = "导出报表";
            base.FormClosing += new FormClosingEventHandler(this.ExportWnd_FormClosing);
            base.Load += new EventHandler(this.ExportWnd_Load);
            base.Move += new EventHandler(this.ExportWnd_Move);
            base.Controls.SetChildIndex(this.panelTitle, 0);
            base.Controls.SetChildIndex(this.btnExport, 0);
            base.Controls.SetChildIndex(this.btnCancel, 0);
            base.Controls.SetChildIndex(this.groupBoxExoprtType, 0);
            base.Controls.SetChildIndex(this.groupBoxExportFile, 0);
            base.Controls.SetChildIndex(this.progressBar, 0);
            this.panelTitle.ResumeLayout(false);
            this.panelTitle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize) this.pictureBoxTitle).EndInit();
            this.groupBoxExportFile.ResumeLayout(false);
            this.groupBoxExportFile.PerformLayout();
            this.groupBoxExoprtType.ResumeLayout(false);
            this.groupBoxExoprtType.PerformLayout();
            base.ResumeLayout(false);
        }
        #endregion
    }
}
