/*
 * Lets the user pick which columns and sheets the GITT Excel report has, plus its output folder
 * and file name, then writes the report. The constructor stores the caller's objects and sets the
 * captions, and Load copies the stored choices into the controls. Export checks both text fields,
 * writes the control state and both recent lists back into the same config object, builds the
 * .xlsx path and runs ExportGittExcel. The dialog closes with OK only when the report returns no
 * error code and nothing throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;
using BTSDALib;
using BTSDALib.GITT;
using Common.Nda;

namespace Common
{
    /// <summary>
    /// Export of the GITT results (GITTWnd's export): which columns and sheets the Excel report
    /// has, and the folder and file name it is written to (the last ten of each are offered
    /// again). Export keeps the choice in the GittExportConfig and writes the report with
    /// ExportGittExcel.
    /// </summary>
    public partial class GittExportWnd : Form
    {
        private const int MaxRecent = 10;

        /// <summary>
        /// It is readonly, yet btnExport_Click assigns its members one by one, so GittExportConfig
        /// is a class and every change lands on the object the caller passed in.
        /// </summary>
        private readonly GittExportConfig _config;
        /// <summary>
        /// These four are held only to be passed to ExportGittExcel.Run; the test info also
        /// supplies the default file name in Load.
        /// </summary>
        private readonly IBTSFile _file;
        private readonly ITestInfo _testInfo;
        private readonly SysConfigParam _sysConfig;
        private readonly List<GittParam> _listGittParam;

        public GittExportWnd(GittExportConfig config, IBTSFile file, ITestInfo testInfo, SysConfigParam sysConfig, List<GittParam> listGittParam)
        {
            // This call must come first because it creates the controls, and the caption
            // assignments below would hit null fields without it.
            InitializeComponent();
            this.Icon = ProgramImage.Icon;
            _config = config;
            _file = file;
            _testInfo = testInfo;
            _sysConfig = sysConfig;
            _listGittParam = listGittParam;

            this.Text = "GITT " + Resource.Resource.export;
            this.checkBoxIndex.Text = Resource.Resource.index;
            this.checkBoxSeqID.Text = Resource.Resource.seqID;
            this.checkBoxStepType.Text = Resource.Resource.stepType;
            this.checkBoxTotalTime.Text = "Total time";
            this.checkBoxVolt.Text = "Voltage";
            this.checkBoxCapRate.Text = "Capacity rate";
            this.checkBoxD.Text = "D";
            this.checkBoxLgD.Text = "lg D";
            this.checkBoxCurve.Text = Resource.Resource.graphh;
            this.checkBoxChlInfo.Text = Resource.Resource.ChlInfo;
            this.checkBoxOpen.Text = "Open when exported";
            this.lblDir.Text = Resource.Resource.exportPath;
            this.lblFileName.Text = Resource.Resource.fileName;
            this.btnExport.Text = Resource.Resource.export;
            this.btnCancel.Text = Resource.Resource.cancel;
        }

        private void GittExportWnd_Load(object sender, EventArgs e)
        {
            // This handler runs once, after the constructor, so the boxes show the selection
            // stored by the previous export.
            this.checkBoxIndex.Checked = _config.Index;
            this.checkBoxSeqID.Checked = _config.SeqID;
            this.checkBoxStepType.Checked = _config.StepType;
            this.checkBoxTotalTime.Checked = _config.TotalTime;
            this.checkBoxVolt.Checked = _config.Volt;
            this.checkBoxCapRate.Checked = _config.CapRate;
            this.checkBoxD.Checked = _config.D;
            this.checkBoxLgD.Checked = _config.LgD;
            this.checkBoxCurve.Checked = _config.Curve;
            this.checkBoxChlInfo.Checked = _config.ChlInfo;
            this.checkBoxOpen.Checked = _config.OpenWhenExported;
            this.comboBoxDir.Items.AddRange(_config.ListDir.ToArray());
            this.comboBoxFileName.Items.AddRange(_config.ListFileName.ToArray());
            // AddRecent inserts at the front, so ListDir[0] is the most recently used folder; with
            // no history the program's folder from BTS.ExePath is offered.
            this.comboBoxDir.Text = _config.ListDir.Count > 0 ? _config.ListDir[0] : BTS.ExePath();
            // The name is always rebuilt from the test file rather than taken from the recent
            // list, so a test file cell01.nda gives cell01_GITT; earlier names appear only in the
            // drop-down.
            this.comboBoxFileName.Text = Path.GetFileNameWithoutExtension(_testInfo.FileName()) + "_GITT";
        }

        private void btnDir_Click(object sender, EventArgs e)
        {
            // The browser starts at the folder currently in the box, and the using block disposes
            // the dialog on every path.
            using (var dlg = new FolderBrowserDialog { SelectedPath = this.comboBoxDir.Text })
            {
                // Any result other than OK leaves the folder text unchanged.
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    this.comboBoxDir.Text = dlg.SelectedPath;
                }
            }
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            // Both fields are trimmed, so a field holding only spaces counts as empty and stops
            // the export.
            string strDir = this.comboBoxDir.Text.Trim();
            string strName = this.comboBoxFileName.Text.Trim();
            if (string.IsNullOrEmpty(strDir))
            {
                // The label's caption fills the placeholder of the format string, which names the
                // field that was left empty.
                MessageBox.Show(string.Format(Resource.Resource1.empty, this.lblDir.Text));
                return;
            }
            if (string.IsNullOrEmpty(strName))
            {
                MessageBox.Show(string.Format(Resource.Resource1.empty, this.lblFileName.Text));
                return;
            }
            // The choices and both recent lists are stored before the path is checked, so they
            // stay stored even when the user then declines to overwrite or the export fails.
            _config.Index = this.checkBoxIndex.Checked;
            _config.SeqID = this.checkBoxSeqID.Checked;
            _config.StepType = this.checkBoxStepType.Checked;
            _config.TotalTime = this.checkBoxTotalTime.Checked;
            _config.Volt = this.checkBoxVolt.Checked;
            _config.CapRate = this.checkBoxCapRate.Checked;
            _config.D = this.checkBoxD.Checked;
            _config.LgD = this.checkBoxLgD.Checked;
            _config.Curve = this.checkBoxCurve.Checked;
            _config.ChlInfo = this.checkBoxChlInfo.Checked;
            _config.OpenWhenExported = this.checkBoxOpen.Checked;
            // The folder and name are stored as typed after trimming, so a name typed with .xlsx
            // keeps the extension in the list.
            AddRecent(_config.ListDir, strDir);
            AddRecent(_config.ListFileName, strName);

            string strPath = Path.Combine(strDir, strName);
            // The extension is added only when missing, compared case-insensitively: Report
            // becomes Report.xlsx, while Report.XLSX stays as it is.
            if (!strPath.EndsWith(".xlsx", StringComparison.OrdinalIgnoreCase))
            {
                strPath += ".xlsx";
            }
            // Because of short-circuiting, the question is asked only when the file already
            // exists; any answer but Yes returns and leaves the dialog open without writing.
            if (File.Exists(strPath) && MessageBox.Show(Resource.Resource.fileExist, Resource.Resource.ask, MessageBoxButtons.YesNo, MessageBoxIcon.Question) != DialogResult.Yes)
            {
                return;
            }
            try
            {
                // This creates the folder and any missing parents when absent; it sits inside try,
                // so a bad path shows the failure message instead of escaping the handler.
                Directory.CreateDirectory(strDir);
                // The finally block resets the cursor, so the wait cursor also clears on the early
                // return after an error code and on exceptions.
                Cursor = Cursors.WaitCursor;
                var report = new ExportGittExcel { ReportPath = strPath };
                string strVersion = string.Format("BTSDA {0}({1})(R3)", Application.ProductVersion, SystemDA.GetVersionDate());
                report.Run(_sysConfig, _file, strVersion, _testInfo, null, _config, _listGittParam);
                // Run reports failure through ErrCode rather than by throwing; a non-empty code is
                // shown and the dialog stays open.
                if (!string.IsNullOrEmpty(report.ErrCode))
                {
                    MessageBox.Show(string.Format("{0}:{1}", Resource.Resource.exportFailed, report.ErrCode));
                    return;
                }
                if (_config.OpenWhenExported)
                {
                    Process.Start(strPath);
                }
                // Setting DialogResult on a form shown with ShowDialog closes it and returns OK to
                // the caller.
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                // The full exception text, stack included, goes to the log, while the user sees
                // only its message.
                LogFile.LogErr(ex.ToString());
                MessageBox.Show(string.Format("{0}:{1}", Resource.Resource.exportFailed, ex.Message));
            }
            finally
            {
                Cursor = Cursors.Default;
            }
        }

        /// <summary>The entry goes to the front; older copies and entries past the tenth are dropped.</summary>
        private static void AddRecent(List<string> list, string str)
        {
            // The comparison ignores case, so re-entering a stored value in a different casing
            // moves it to the front with the new spelling instead of adding a second copy.
            list.RemoveAll(s => string.Equals(s, str, StringComparison.OrdinalIgnoreCase));
            list.Insert(0, str);
            // For example, ten entries plus a new one make eleven, and RemoveRange(10, 1) drops
            // the oldest, which is the last item; re-adding an existing entry keeps the count
            // unchanged.
            if (list.Count > MaxRecent)
            {
                list.RemoveRange(MaxRecent, list.Count - MaxRecent);
            }
        }
    }
}
