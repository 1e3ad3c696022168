/*
 * Filters a battery-test data file into a smaller copy in a chosen folder. On load, the controls
 * are filled from DataFilterConfig, with times shown as minutes:seconds and voltages as display
 * text. btnOK_Click validates the inputs, saves them back to the config and starts a background
 * thread. That thread either hands an .nda file to the native FilterNdaData, or opens the .ndax
 * source, runs the native FilterData over each moved file's file set and then the source's, and
 * zips the results into a new .ndax. The worker reads its conditions from _config, so the config
 * must be saved before the thread starts; results come back through OnFinishFilter on the UI
 * thread.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Common;
using Common.Ndc;
using Common.Resource;
using DevComponents.DotNetBar;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using System.Threading;
using Microsoft.WindowsAPICodePack.Dialogs;
using CommonCtrl;
using System.Collections.Concurrent;
using System.Linq;
using NPOI.OpenXmlFormats.Dml.Diagram;
using NPOI.POIFS.NIO;
using NPOI.Util;
using NPOI.HSSF.Util;
using NPOI.SS.Util;
using Newtonsoft.Json.Serialization;
using NPOI.HSSF.Record;
using static Common.Ndc.NdcDefine;
using Common.Nda;
namespace BTSDALib {
    public partial class DataFilter : Form {
        /// <summary>
        /// _testInfo supplies the default source path and NdaFilePath. _file holds the opened file
        /// and is set to null whenever the user picks another source, which makes RunThreadFilter
        /// open that source itself.
        /// </summary>
        ITestInfo _testInfo;
        IBTSFile _file;
        /// <summary>
        /// Joins the save folder, file name and extension label, falling back to .ndax when the
        /// label is blank. btnOK_Click uses it to compare against the source and to check whether
        /// the output is in use; the worker builds its output paths from the same text boxes.
        /// </summary>
        public string FilterFilePath {
            get {
                string strExportFilePath = Path.Combine(txtSaveFilePath.Text, txtSaveFileName.Text);
                if(!string.IsNullOrWhiteSpace(lblSaveFileType.Text)) {
                    strExportFilePath += lblSaveFileType.Text;
                }
                else {
                    strExportFilePath += ".ndax";
                }
                return strExportFilePath;
            }
        }

        public DataFilter(ITestInfo test, IBTSFile file) {
            // RefreshLanguage runs right after InitializeComponent so the localized texts replace
            // the designer's texts before the form is shown.
            InitializeComponent();
            Icon = ProgramImage.Icon;
            RefreshLanguage();
            _testInfo = test;
            _file = file;
        }

        /// <summary>
        /// Byte layout handed to native code. Sequential with Pack = 1 means no padding, so field
        /// order and sizes must stay as they are or the native side will see shifted values.
        /// btIsDelRest is never set here and stays 0.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        struct FilterCnd {
            public ulong nS1Time;
            public double dS1Volt;
            public ulong nS2Time1;
            public ulong nS2TIme2;
            public double dS3Volt;
            public Byte btIsDelErrVolt;
            public Byte btIsDelRest;
            public Byte btDataFlag;
            public Byte btIsFilterByRecord;
            public uint dwFilterDataCount;
            public Byte btIsDel0Record;
        }

        /// <summary>
        /// Both imports take UTF-16 paths from StringToHGlobalUni and a pointer to pinned FilterCnd
        /// bytes, and every caller treats a return of 0 as success. FilterData's ref arguments go
        /// in as start values and counts and come back with whatever the native side wrote.
        /// </summary>
        [DllImport("NdcReader.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int FilterNdaData(IntPtr pSrcPath, IntPtr pDstPath, IntPtr pFilterCnd, IntPtr pCustomDf);
        [DllImport("NdcReader.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int FilterData(IntPtr pSrcPath, IntPtr pDstPath, IntPtr pFilterCnd, IntPtr pSeqID, uint dwFirstSeqID, ref uint dwStepIndex, ref uint dwDataCount);

        /// <summary>
        /// Holds the settings across runs: Load fills it at form load, btnOK_Click writes it and
        /// calls Save, and the worker thread reads the filter conditions only from here.
        /// </summary>
        private DataFilterConfig _config = new DataFilterConfig();
        private void DataFilter_Load(object sender, EventArgs e) {
            // The config loads first because every control below is filled from it.
            _config.Load();

            txtSaveFilePath.Text = _config.FilterSaveDir;
            cbDelErrPoint.Checked = _config.FilterDelErrVolt;
            cbOpenWhenFinish.Checked = _config.FilterOpenWhenFinish;
            cbDel0Record.Checked = _config.Del0Record;

            // Setting Checked fires the CheckedChanged handlers, which already resize the form;
            // the explicit OnTimeOrRecordCheck call at the end covers the case where the checked
            // state does not change.
            if(_config.IsFilterByTimeRange) {
                rbTime.Checked = true;
                rbRecord.Checked = false;
            }
            else {
                rbTime.Checked = false;
                rbRecord.Checked = true;
            }
            txtRecordCount.Text = _config.FilterRecordCount.ToString();


            // Assigning the source path fires txtSourceFilePath_TextChanged, which derives the
            // default output name and extension. That is why it comes after txtSaveFilePath is
            // set: the "(1)" suffix depends on the save folder.
            txtSourceFilePath.Text = _testInfo.FileName();
            // Stored times are seconds; ToDisplayTime turns, for example, 600 into "10:00".
            txtSection1Time.Text = ToDisplayTime(_config.FilterSection1Time);
            txtSection1Volt.Text = SystemUnit.ToDisplayValueStr(_config.FilterSection1Volt, Common.Unit.UnitIndex.电压, 0, true, 0);
            txtSection2Time1.Text = ToDisplayTime(_config.FilterSection2Time1);
            txtSection2Time2.Text = ToDisplayTime(_config.FilterSection2Time2);
            txtSection3Volt.Text = SystemUnit.ToDisplayValueStr(_config.FilterSection3Volt, Common.Unit.UnitIndex.电压, 0, true, 0);


            OnTimeOrRecordCheck();
        }
        private void RefreshLanguage() {
            // Overwrites the designer's texts with resource strings. The unit suffixes mV and Sec
            // and the dV/dT conditions stay fixed, and only the words around them come from
            // resources.
            Text = Resource.dataFilter;
            lblSourceFilePath.Text = Resource.dataFile;
            gbCnd.Text = Resource.filterCnd;
            lblTip.Text = Resource.filterTip;

            rbTime.Text = Resource.filterByTime;
            rbRecord.Text = Resource.filterByRecord;
            lblRecordCount.Text = Resource.intervalRecord;

            lblSection1.Text = Resource.section1;
            lblSection1Where.Text = Resource.where + "dV >= ";
            lblSection1Data.Text = "mV" + Resource.ExtractOnData + ";";
            lblSection2.Text = Resource.section2;
            lblSection2Where.Text = Resource.where + "dT >= ";
            lblSection2Data.Text = "Sec" + Resource.ExtractOnData + ";";
            lblSection3.Text = Resource.section3;
            // Section 3 shows 0 here until txtSection2Time1_TextChanged replaces the label with
            // the real end time of section 2.
            lblSection3Time.Text = string.Format(Resource1.afterTimes, 0) + ",";
            lblSection3Where.Text = Resource.where + "dV >= ";
            lblSection3Data.Text = "mV" + Resource.ExtractOnData + ";";
            btnC1.Text = Resource.c1Rate;
            btnC2.Text = Resource.c2Rate;

            lblSaveFilePath.Text = Resource.savePath;
            lblSaveFileName.Text = Resource.fileName;
            cbDelErrPoint.Text = Resource.delErrVoltPoint;
            cbOpenWhenFinish.Text = Resource.openWhenFilterFinish;
            cbDel0Record.Text = Resource.del0Record;

            btnOK.Text = Resource.ok;
            btnCancel.Text = Resource.cancel;
        }
        private void btnOpenSourceFile_Click(object sender, EventArgs e) {
            try {
                // The source can't change while a filter thread runs, because the worker reads
                // txtSourceFilePath. After a pick, _file is cleared so RunThreadFilter opens the
                // chosen .ndax instead of reusing the file passed to the constructor.
                if(_thread != null && _thread.IsAlive) {
                    return;
                }
                OpenFileDialog openFile = new OpenFileDialog();
                // The last folder used is remembered in BTS.ini under DefaultDir/DataFilter and
                // reused only if it still exists.
                string strFileDir = IniFile.ReadDocuments("BTS.ini", "DefaultDir", "DataFilter");
                if(!string.IsNullOrWhiteSpace(strFileDir) && Directory.Exists(strFileDir)) {
                    openFile.InitialDirectory = strFileDir;
                }
                openFile.Filter = "*.ndax|*.ndax";
                if(openFile.ShowDialog() == DialogResult.OK) {
                    IniFile.WriteDocuments("BTS.ini", "DefaultDir", "DataFilter", Path.GetDirectoryName(openFile.FileName));
                    txtSourceFilePath.Text = openFile.FileName;
                    _file = null;
                }

            }
            catch(Exception ex) {
                LogFile.LogErr(string.Format("btnOpenSourceFile_Click {0}", ex.ToString()));
            }
        }

        private void btnOpenSaveFile_Click(object sender, EventArgs e) {
            try {
                // Uses a folder picker; the chosen folder is remembered under its own key,
                // DataFilterSave, separate from the source folder.
                CommonOpenFileDialog openDir = new CommonOpenFileDialog();
                string strFileDir = IniFile.ReadDocuments("BTS.ini", "DefaultDir", "DataFilterSave");
                if(!string.IsNullOrWhiteSpace(strFileDir) && Directory.Exists(strFileDir)) {
                    openDir.InitialDirectory = strFileDir;
                }
                openDir.IsFolderPicker = true;
                if(openDir.ShowDialog() == CommonFileDialogResult.Ok) {
                    IniFile.WriteDocuments("BTS.ini", "DefaultDir", "DataFilterSave", openDir.FileName);
                    txtSaveFilePath.Text = openDir.FileName;
                }

            }
            catch(Exception ex) {
                LogFile.LogErr(string.Format("btnOpenSaveFile_Click {0}", ex.ToString()));
            }
        }

        private void btnC1_Click(object sender, EventArgs e) {
            try {
                // Fills all five time-mode fields with a fixed preset. Each assignment to a time
                // box fires its TextChanged handler, so the section 2 and 3 labels follow. The
                // values are only parsed and checked later, in btnOK_Click.
                txtSection1Time.Text = "10:00";
                txtSection1Volt.Text = "20";
                txtSection2Time1.Text = "40:00";
                txtSection2Time2.Text = "01:00";
                txtSection3Volt.Text = "20";
            }
            catch(Exception ex) {
                LogFile.LogErr(string.Format("btnC1_Click {0}", ex.ToString()));
            }
        }

        private void btnC2_Click(object sender, EventArgs e) {
            try {
                txtSection1Time.Text = "30:00";
                txtSection1Volt.Text = "20";
                // This value is in hours form; ToBaseTime turns "4:00:00" into 14400 seconds.
                txtSection2Time1.Text = "4:00:00";
                txtSection2Time2.Text = "01:00";
                txtSection3Volt.Text = "20";
            }
            catch(Exception ex) {
                LogFile.LogErr(string.Format("btnC2_Click {0}", ex.ToString()));
            }
        }

        private void btnOK_Click(object sender, EventArgs e) {
            // Checks the inputs in order and stops at the first failure, with a message and, where
            // a field is at fault, focus on that field. Only after every check passes are the
            // values written to _config and saved, because the worker reads _config rather than
            // the text boxes. Exceptions, such as a parse failure, are logged and shown.
            try {
                if(string.IsNullOrWhiteSpace(txtSourceFilePath.Text)) {
                    MessageBox.Show(string.Format(Resource1.empty, lblSourceFilePath.Text));
                    return;
                }
                if(string.IsNullOrWhiteSpace(txtSaveFilePath.Text)) {
                    MessageBox.Show(string.Format(Resource1.empty, lblSaveFilePath.Text));
                    return;
                }
                // Create runs before the check, so a folder path that doesn't exist yet is made;
                // an invalid path throws and lands in the catch below.
                DirectoryInfo info = new DirectoryInfo(txtSaveFilePath.Text);
                info.Create();
                if(!info.Exists) {
                    MessageBox.Show(string.Format(Resource1.DonotExist, txtSaveFilePath.Text));
                    return;
                }
                if(string.IsNullOrWhiteSpace(txtSaveFileName.Text)) {
                    MessageBox.Show(string.Format(Resource1.empty, lblSaveFileName.Text));
                    txtSaveFileName.Focus();
                    txtSaveFileName.SelectAll();
                    return;
                }
                // Refuses an output path equal to the source path, compared as whole strings, so
                // the source is not overwritten.
                var strFilterPath = FilterFilePath;
                if(object.Equals(strFilterPath, txtSourceFilePath.Text)) {
                    MessageBox.Show(Resource.dataFilePathRepeat);
                    txtSaveFileName.Focus();
                    txtSaveFileName.SelectAll();
                    return;
                }
                // Stops if the output file is open elsewhere, because the filter must create it.
                if(ValueValidate.IsFileUsed(strFilterPath)) {
                    MessageBox.Show(string.Format(Resource1.fileIsUsed, strFilterPath));
                    return;
                }
                if(rbTime.Checked) {
                    if(string.IsNullOrWhiteSpace(txtSection1Time.Text)) {
                        MessageBox.Show(Resource.valueEmpty);
                        txtSection1Time.Focus();
                        txtSection1Time.SelectAll();
                        return;
                    }
                    if(string.IsNullOrWhiteSpace(txtSection1Volt.Text)) {
                        MessageBox.Show(Resource.valueEmpty);
                        txtSection1Volt.Focus();
                        txtSection1Volt.SelectAll();
                        return;
                    }
                    if(string.IsNullOrWhiteSpace(txtSection2Time1.Text)) {
                        MessageBox.Show(Resource.valueEmpty);
                        txtSection2Time1.Focus();
                        txtSection2Time1.SelectAll();
                        return;
                    }
                    if(string.IsNullOrWhiteSpace(txtSection2Time2.Text)) {
                        MessageBox.Show(Resource.valueEmpty);
                        txtSection2Time2.Focus();
                        txtSection2Time2.SelectAll();
                        return;
                    }
                    if(string.IsNullOrWhiteSpace(txtSection3Volt.Text)) {
                        MessageBox.Show(Resource.valueEmpty);
                        txtSection3Volt.Focus();
                        txtSection3Volt.SelectAll();
                        return;
                    }
                    // Only the time boxes are format-checked; IsTimeValid accepts one to three
                    // colon-separated unsigned parts.
                    if(!IsTimeValid(txtSection1Time.Text)) {
                        MessageBox.Show(Resource.pleaseImputValidTime);
                        txtSection1Time.Focus();
                        txtSection1Time.SelectAll();
                        return;
                    }
                    if(!IsTimeValid(txtSection2Time1.Text)) {
                        MessageBox.Show(Resource.pleaseImputValidTime);
                        txtSection2Time1.Focus();
                        txtSection2Time1.SelectAll();
                        return;
                    }
                    if(!IsTimeValid(txtSection2Time2.Text)) {
                        MessageBox.Show(Resource.pleaseImputValidTime);
                        txtSection2Time2.Focus();
                        txtSection2Time2.SelectAll();
                        return;
                    }
                    // Voltage steps must be greater than zero; the boxes accept doubles up to
                    // 9999.
                    if(double.Parse(txtSection1Volt.Text) <= 0) {
                        MessageBox.Show(Resource.pleaseImputValidNumber);
                        txtSection1Volt.Focus();
                        txtSection1Volt.SelectAll();
                        return;
                    }
                    if(double.Parse(txtSection3Volt.Text) <= 0) {
                        MessageBox.Show(Resource.pleaseImputValidNumber);
                        txtSection3Volt.Focus();
                        txtSection3Volt.SelectAll();
                        return;
                    }
                    // Times are stored as seconds and voltages in base units via
                    // SystemUnit.ToBaseValue; for example, "40:00" is stored as 2400.
                    _config.IsFilterByTimeRange = true;
                    _config.FilterSection1Time = ToBaseTime(txtSection1Time.Text);
                    _config.FilterSection1Volt = SystemUnit.ToBaseValue(txtSection1Volt.Text, Common.Unit.UnitIndex.电压);
                    _config.FilterSection2Time1 = ToBaseTime(txtSection2Time1.Text);
                    _config.FilterSection2Time2 = ToBaseTime(txtSection2Time2.Text);
                    _config.FilterSection3Volt = SystemUnit.ToBaseValue(txtSection3Volt.Text, Common.Unit.UnitIndex.电压);
                }
                else {
                    // Record mode only needs the interval count. Its box takes unsigned integers
                    // up to 100000, so int.Parse fits.
                    if(string.IsNullOrWhiteSpace(txtRecordCount.Text)) {
                        MessageBox.Show(string.Format(Resource1.empty, lblRecordCount.Text));
                        return;
                    }
                    _config.IsFilterByTimeRange = false;
                    _config.FilterRecordCount = int.Parse(txtRecordCount.Text);
                }
                _config.FilterSaveDir = txtSaveFilePath.Text;
                _config.Del0Record = cbDel0Record.Checked;
                _config.FilterDelErrVolt = cbDelErrPoint.Checked;
                _config.FilterOpenWhenFinish = cbOpenWhenFinish.Checked;
                _config.Save();

                // The progress ring appears and the inputs lock before the thread starts;
                // FinishFilter undoes both. IsBackground means this thread does not keep the
                // process alive on exit.
                circularProgress.Visible = true;
                circularProgress.IsRunning = true;
                SetEnable(false);
                _thread = new Thread(RunThreadFilter);
                _thread.IsBackground = true;
                _thread.Start();
            }
            catch(ThreadAbortException) {
                LogFile.LogHit("中断数据过滤");
            }
            catch(Exception ex) {
                LogFile.LogErr(string.Format("btnOK_Click {0}", ex.ToString()));
                MessageBox.Show(ex.Message);
            }
        }

        private void btnCancel_Click(object sender, EventArgs e) {
            // Closing goes through DataFilter_FormClosing, which asks before stopping a running
            // filter.
            this.Close();
        }
        private void txtSourceFilePath_TextChanged(object sender, EventArgs e) {
            try {
                // The default output name is the source name. If the save folder is the source's
                // own folder, "(1)" is appended so the default name differs: source dir\t.ndax
                // with save folder dir gives t(1).
                txtSaveFileName.Text = Path.GetFileNameWithoutExtension(txtSourceFilePath.Text);
                if(txtSaveFilePath.Text.Equals(Path.GetDirectoryName(txtSourceFilePath.Text))) {
                    txtSaveFileName.Text += "(1)";
                }

                // The output extension shown, and used by FilterFilePath, is the one the filter
                // writes: .nda for an .nda source (FilterNdaData), else .ndax (FilterData).
                lblSaveFileType.Text = Path.GetExtension(txtSourceFilePath.Text).ToLower() == ".nda" ? ".nda" : ".ndax";
            }
            catch(Exception ex) {
                LogFile.LogErr(string.Format("txtSourceFilePath_TextChanged {0}", ex.ToString()));
            }
        }
        private void txtSection1Time_TextChanged(object sender, EventArgs e) {
            try {
                // Section 2 begins where section 1 ends, so the section 1 end time is mirrored as
                // the start shown on the section 2 label.
                lblSection2Time1.Text = txtSection1Time.Text + " --";
            }
            catch(Exception ex) {
                LogFile.LogErr(string.Format("txtSection1Time_TextChanged {0}", ex.ToString()));
            }
        }

        private void txtSection2Time1_TextChanged(object sender, EventArgs e) {
            try {
                // Likewise, the section 2 end time becomes the start shown on the section 3 label.
                lblSection3Time.Text = string.Format(Resource1.afterTimes, txtSection2Time1.Text) + ",";
            }
            catch(Exception ex) {
                LogFile.LogErr(string.Format("txtSection2Time1_TextChanged {0}", ex.ToString()));
            }
        }
        /// <summary>
        /// _thread is null when idle. btnOpenSourceFile_Click and DataFilter_FormClosing check it
        /// to tell whether a filter is running, and FinishFilter clears it.
        /// </summary>
        Thread _thread;
        /// <summary>
        /// Runs on the worker. strExportErrCode stays empty on success and any failure sets it. The
        /// finally block always reports it through OnFinishFilter, including after the early return
        /// when the file can't be opened.
        /// </summary>
        void RunThreadFilter() {
            string strExportErrCode = string.Empty;
            Common.Ndc.NdcFile ndc = null;
            try {
                using(new Common.FuncTime($"过滤文件{_testInfo.FileName()}", 1000, true)) {
                    // The .nda path is taken only when the source box still shows the test's own
                    // file and that test's NdaFilePath ends in .nda; every other case goes through
                    // the .ndax path.
                    if(txtSourceFilePath.Text == _testInfo.FileName() && Path.GetExtension(_testInfo.NdaFilePath()).ToLower() == ".nda") {
                        FilterNdaData();
                    }
                    else {
                        // ndc is set only when the file is opened here, so the finally block
                        // closes only a file this method opened and never the one passed in.
                        if(_file == null) {
                            string strErrCode = string.Empty;
                            ndc = Ndax.OpenFile(txtSourceFilePath.Text, null, ref strErrCode);
                            if(ndc == null || !ndc.OpenFile()) {
                                strExportErrCode = Resource.OpenFileFailed;
                                return;
                            }
                            // _file takes the opened file because FilterData reads it both as
                            // NdcFile and through DataCount.
                            _file = ndc;
                        }
                        FilterData();
                    }
                }

            }
            catch(Exception ex) {
                LogFile.LogErr(string.Format("RunThreadExport {0}", ex.ToString()));
                strExportErrCode = ex.Message;
            }
            finally {
                if(ndc != null) {
                    Ndax.CloseFile(txtSourceFilePath.Text, ndc);
                }
                OnFinishFilter(strExportErrCode);
            }
        }

        /// <summary>
        /// This writes &lt;name&gt;.nda into the save folder. The native return code is 0 on
        /// success; any other code is logged and thrown.
        /// </summary>
        private void FilterNdaData() {
            // Reads the test's NdaFilePath, not the text box, and fills FilterCnd from _config
            // with the same ToDisplayValue conversions that FilterNdc uses.
            IntPtr ptrSrcPath = Marshal.StringToHGlobalUni(_testInfo.NdaFilePath());
            IntPtr ptrDstPath = Marshal.StringToHGlobalUni(Path.Combine(txtSaveFilePath.Text, txtSaveFileName.Text + ".nda"));

            FilterCnd cnd = new FilterCnd();
            cnd.nS1Time = (ulong)SystemUnit.ToDisplayValue(_config.FilterSection1Time, Common.Unit.UnitIndex.时间);
            cnd.dS1Volt = (ulong)SystemUnit.ToDisplayValue(_config.FilterSection1Volt, Common.Unit.UnitIndex.电压);
            cnd.nS2Time1 = (ulong)SystemUnit.ToDisplayValue(_config.FilterSection2Time1, Common.Unit.UnitIndex.时间);
            cnd.nS2TIme2 = (ulong)SystemUnit.ToDisplayValue(_config.FilterSection2Time2, Common.Unit.UnitIndex.时间);
            cnd.dS3Volt = (ulong)SystemUnit.ToDisplayValue(_config.FilterSection3Volt, Common.Unit.UnitIndex.电压);
            cnd.btIsDelErrVolt = (byte)(_config.FilterDelErrVolt ? 1 : 0);
            cnd.btIsFilterByRecord = (byte)(_config.IsFilterByTimeRange ? 0 : 1);
            cnd.dwFilterDataCount = (uint)_config.FilterRecordCount;
            cnd.btIsDel0Record = (byte)(_config.Del0Record ? 1 : 0);

            // The struct is serialized to bytes and the byte array pinned, so its address stays
            // fixed during the native call. The handle is freed before the throw below, so a
            // failure doesn't leave the array pinned.
            GCHandle hObject = GCHandle.Alloc(StructChange.StructToBytes(cnd), GCHandleType.Pinned);
            {
                IntPtr ptrFilterCnd = hObject.AddrOfPinnedObject();
                int nValue = FilterNdaData(ptrSrcPath, ptrDstPath, ptrFilterCnd, IntPtr.Zero);
                if(nValue == 0) {
                    LogFile.LogDebug(string.Format("数据筛选完成"));
                }
                else {
                    LogFile.LogErr($"筛选数据失败");
                }

                hObject.Free();
                if(nValue != 0) {
                    throw new Exception($"FilterNdaData {nValue}");
                }
            }
        }

        /// <summary>
        /// Builds the .ndax output: it filters every moved file and then the source into a fresh
        /// temporary folder, adds the test info, zips the folder to the save path and deletes it.
        /// Native failures inside FilterNdc are only logged, so this method goes on and zips
        /// whatever was written.
        /// </summary>
        private void FilterData() {
            // bNda is set when the source ends in .ndax. It selects copying the XML files from
            // beside the source, below, instead of writing test info from the service.
            bool bNda = false;
            if(Path.GetExtension(txtSourceFilePath.Text).ToLower() == ".ndax") {
                bNda = true;
            }
            Common.Ndc.NdcFile ndc = _file as Common.Ndc.NdcFile;
            // Without an NdcFile there is nothing to filter, so the method logs and returns.
            if(ndc == null) {
                LogFile.LogErr("ndc == null");
                return;
            }
            // Each run gets its own folder, named from a new GUID's bytes, under NdaData\tmp
            // beside the executable, so separate runs do not share files; tmp is marked hidden.
            string strNewDir = BTS.ExePath() + "\\NdaData";
            DirectoryInfo info = new DirectoryInfo(strNewDir);
            info.Create();
            strNewDir += "\\tmp";
            info = new DirectoryInfo(strNewDir);
            info.Create();
            File.SetAttributes(strNewDir, info.Attributes | FileAttributes.Hidden);
            Guid gui = System.Guid.NewGuid();
            strNewDir = strNewDir + "\\" + StrChg.BufToStr16(gui.ToByteArray());
            info = new DirectoryInfo(strNewDir);
            info.Create();

            // IDs and positions start at 1 and carry across files. nStepIndex is passed by ref and
            // keeps counting through every main-data call, while each first-position value grows
            // by the count the previous call wrote back.
            uint nStepIndex = 1;
            uint nFirstSeqID = 1;
            uint nDataCount = 0;
            uint nFirstStepPos = 1;
            uint nStepCount = 0;

            uint nFirstLogPos = 1;
            uint nLogCount = 0;

            uint nFirstFreePpos = 1;
            uint nFreePos = 0;
            string strDataFile = "data";
            foreach(var item in ndc.ListMoveNdcFile) {
                // For each moved file, all four counts start from the file's Item2. After the call
                // nDataCount holds what FilterData wrote back; for example, if the first moved
                // file comes back with 500, the next one starts at sequence ID 501.
                nDataCount = item.Item2;
                nStepCount = item.Item2;
                nLogCount = item.Item2;
                nFreePos = item.Item2;
                FilterNdc(item.Item1, strNewDir, strDataFile, true, ref nStepIndex, nFirstSeqID, ref nDataCount, nFirstStepPos, ref nStepCount, nFirstLogPos, ref nLogCount, nFirstFreePpos, ref nFreePos);
                nFirstSeqID += nDataCount;
                nFirstStepPos += nStepCount;
                nFirstLogPos += nLogCount;
                nFirstFreePpos += nFreePos;
            }
            // The source itself is filtered last, with counts from _file.DataCount(0, 0) and the
            // offsets reached after the moved files.
            nDataCount = _file.DataCount(0, 0);
            nStepCount = _file.DataCount(0, 0);
            nLogCount = _file.DataCount(0, 0);
            FilterNdc(ndc, strNewDir, strDataFile, false, ref nStepIndex, nFirstSeqID, ref nDataCount, nFirstStepPos, ref nStepCount, nFirstLogPos, ref nLogCount, nFirstFreePpos, ref nFreePos);

            // This output always carries the .ndax extension, as lblSaveFileType shows.
            FileStream fsOUT = File.Create(Path.Combine(txtSaveFilePath.Text, txtSaveFileName.Text + ".ndax"));
            ZipOutputStream fsOut = new ZipOutputStream(fsOUT);
            // SharpZipLib compression level 3, on its 0 to 9 scale.
            fsOut.SetLevel(3);
            if(bNda) {
                DirectoryInfo diTestInfo = new DirectoryInfo(Path.GetDirectoryName(ndc.FullFilePathMain));
                foreach(FileInfo file in diTestInfo.GetFiles("*.xml")) {
                    string strDstFilePath = Path.Combine(strNewDir, file.Name);
                    File.Copy(file.FullName, strDstFilePath);
                    // Only TestInfo.xml copies are edited: their ListMoveMaxSeqID list is cleared
                    // before zipping.
                    if(file.Name.IndexOf("TestInfo.xml") >= 0) {
                        Common.XmlTestInfo xmlTestInfo = new XmlTestInfo();
                        xmlTestInfo.LoadFile(strDstFilePath);
                        xmlTestInfo.ListMoveMaxSeqID.Clear();
                        xmlTestInfo.Save(strDstFilePath);
                    }
                }
            }
            else {
                // For other sources the test info is written straight into the zip, and only if
                // the test has a channel.
                if(_testInfo.GetChl() != null) {
                    _testInfo.SaveTestInfoFromService(fsOut, false);
                }
            }
            LogFile.LogDebug(string.Format("拷贝XML文件完成"));
            // info still points at the GUID folder, so the files written by this run are zipped
            // under their bare names; 5 MB is the copy buffer size.
            int buffer_size = 1024 * 1024 * 5;
            foreach(FileInfo file in info.GetFiles()) {
                ZipHelper.ZipFile(file.FullName, fsOut, buffer_size, Path.GetFileName(file.FullName), null);
            }
            // Finish writes the zip's closing directory; both streams are closed before the
            // temporary folder is deleted.
            fsOut.Finish();
            fsOut.Close();
            fsOut.Dispose();
            fsOUT.Close();
            fsOUT.Dispose();
            LogFile.LogDebug(string.Format("压缩ndax文件完成"));

            LogFile.LogHit($"删除筛选临时目录:{strNewDir}");
            // The recursive delete removes the temporary folder together with every copied and
            // filtered file.
            Directory.Delete(strNewDir, true);

            LogFile.LogDebug(string.Format("数据筛选完成"));
        }
        /// <summary>
        /// Filters one file set (main data, step, aux, DBC, log and free files) into strNewDir
        /// through repeated FilterData calls that share one condition block and one pinned ID
        /// buffer. Each call's result is only logged, and failures do not stop the later calls.
        /// bMoveNdc marks a moved file and changes how aux outputs are named and whether the aux
        /// index is copied.
        /// </summary>
        private void FilterNdc(Common.Ndc.NdcFile ndc, string strNewDir, string strDataFile, bool bMoveNdc, ref uint nStepIndex, uint nFirstSeqID, ref uint nDataCount, uint nFirstStepPos, ref uint nStepCount, uint nFirstLogPos, ref uint nLogCount, uint nFirstFreePpos, ref uint nFreePos) {
            // Keeps nDataCount's entry value before the main call overwrites it; the aux, DBC and
            // free calls each get this value as their own count.
            uint nNewStepIndex = nDataCount;
            FilterCnd cnd = new FilterCnd();
            cnd.nS1Time = (ulong)SystemUnit.ToDisplayValue(_config.FilterSection1Time, Common.Unit.UnitIndex.时间);
            cnd.dS1Volt = (ulong)SystemUnit.ToDisplayValue(_config.FilterSection1Volt, Common.Unit.UnitIndex.电压);
            cnd.nS2Time1 = (ulong)SystemUnit.ToDisplayValue(_config.FilterSection2Time1, Common.Unit.UnitIndex.时间);
            cnd.nS2TIme2 = (ulong)SystemUnit.ToDisplayValue(_config.FilterSection2Time2, Common.Unit.UnitIndex.时间);
            cnd.dS3Volt = (ulong)SystemUnit.ToDisplayValue(_config.FilterSection3Volt, Common.Unit.UnitIndex.电压);
            cnd.btIsDelErrVolt = (byte)(_config.FilterDelErrVolt ? 1 : 0);
            cnd.btIsFilterByRecord = (byte)(_config.IsFilterByTimeRange ? 0 : 1);
            cnd.dwFilterDataCount = (uint)_config.FilterRecordCount;
            cnd.btIsDel0Record = (byte)(_config.Del0Record ? 1 : 0);

            GCHandle hObject = GCHandle.Alloc(StructChange.StructToBytes(cnd), GCHandleType.Pinned);
            IntPtr ptrFilterCnd = hObject.AddrOfPinnedObject();

            // The ID buffer holds as many uints as nDataCount at entry. It is passed to every
            // FilterData call in this method and stays pinned until the end.
            GCHandle hArray1 = GCHandle.Alloc(new uint[nDataCount], GCHandleType.Pinned);
            IntPtr ptrSeqID = hArray1.AddrOfPinnedObject();

            // Length of the main file's name without extension, used below to cut the source's
            // prefix off non-moved Plus aux file names.
            int nMainFileName = Path.GetFileNameWithoutExtension(ndc.FullFilePathMain).Length;
            IntPtr ptrSrcPath = Marshal.StringToHGlobalUni(ndc.FullFilePathMain);
            string strDstPath = Path.Combine(strNewDir, strDataFile + ".ndc");
            IntPtr ptrDstPath = Marshal.StringToHGlobalUni(strDstPath);
            // The main call uses the caller's running nStepIndex and nFirstSeqID and writes
            // data.ndc; nDataCount comes back with the native count.
            int nValue = FilterData(ptrSrcPath, ptrDstPath, ptrFilterCnd, ptrSeqID, nFirstSeqID, ref nStepIndex, ref nDataCount);
            if(nValue == 0) {
                LogFile.LogDebug(string.Format("过滤主通道数据{0}成功", ndc.FullFilePathMain));
            }
            else {
                LogFile.LogErr(string.Format("过滤主通道数据{0}失败", ndc.FullFilePathMain));
            }

            // Step files are filtered only for Plus, HP2 and M2 versions and only if present. They
            // use a fresh step index of 1 and the step position offset.
            if(Common.Ndc.NdcDefine.IsPlus(ndc.RealNdcVersion) || ndc.RealNdcVersion == Common.Ndc.NdcDefine.NdcVer.VerHP2 || ndc.RealNdcVersion == Common.Ndc.NdcDefine.NdcVer.VerM2) {
                if(File.Exists(ndc.FullFilePathStep)) {
                    ptrSrcPath = Marshal.StringToHGlobalUni(ndc.FullFilePathStep);
                    strDstPath = Path.Combine(strNewDir, "data_step.ndc");
                    ptrDstPath = Marshal.StringToHGlobalUni(strDstPath);
                    uint nStepIndex2 = 1;
                    nValue = FilterData(ptrSrcPath, ptrDstPath, ptrFilterCnd, ptrSeqID, nFirstStepPos, ref nStepIndex2, ref nStepCount);
                    if(nValue == 0) {
                        LogFile.LogDebug(string.Format("过滤工步数据{0}成功", ndc.FullFilePathStep));
                    }
                    else {
                        LogFile.LogErr(string.Format("过滤工步数据{0}失败", ndc.FullFilePathStep));
                    }
                }
            }
            foreach(var item in ndc.DicFullPathAux) {
                ptrSrcPath = Marshal.StringToHGlobalUni(item.Value);

                // For Plus versions, moved files are named from the aux ID, type and type ID of
                // GetPlusMoveAuxID's key. Source files keep the part of the name after the main
                // name: main ABC with aux ABC_AUX_1.ndc gives data_AUX_1.ndc. VerHP and later use
                // data_<aux ID>.ndc, and older versions keep the source aux file name.
                if(Common.Ndc.NdcDefine.IsPlus(ndc.RealNdcVersion)) {
                    if(bMoveNdc) {
                        long key = ndc.GetPlusMoveAuxID(item.Key, ndc.DicFullPathAux, ndc.DicFullPathAux);
                        string strName = strDataFile + string.Format("_AUX_{0}_{1}_{2}.ndc", AuxKey.GetAuxID(key), AuxKey.GetAuxType(key), AuxKey.GetAuxTypeID(key));
                        strDstPath = Path.Combine(strNewDir, strName);
                    }
                    else {
                        string strName = strDataFile + Path.GetFileName(item.Value).Substring(nMainFileName);
                        strDstPath = Path.Combine(strNewDir, strName);
                    }
                }
                else if(ndc.RealNdcVersion >= Common.Ndc.NdcDefine.NdcVer.VerHP) {
                    string strName = strDataFile + "_" + AuxKey.GetAuxID(item.Key).ToString() + ".ndc";
                    strDstPath = Path.Combine(strNewDir, strName);
                }
                else if(ndc.DicFullPathAux.ContainsKey(item.Key)) {
                    strDstPath = Path.Combine(strNewDir, Path.GetFileName(ndc.DicFullPathAux[item.Key]));
                }
                else {
                    LogFile.LogErr(string.Format("迁移辅助通道数据{0}找不到当前对应的文件", item.Value));
                    continue;
                }
                ptrDstPath = Marshal.StringToHGlobalUni(strDstPath);
                // Each aux file restarts at step index 1, as DBC and free files do below.
                uint nStepIndex2 = 1;
                uint nDataCount2 = nNewStepIndex;
                nValue = FilterData(ptrSrcPath, ptrDstPath, ptrFilterCnd, ptrSeqID, nFirstSeqID, ref nStepIndex2, ref nDataCount2);
                if(nValue == 0) {
                    LogFile.LogDebug(string.Format("过滤辅助通道数据{0}成功", item.Value));
                }
                else {
                    LogFile.LogErr(string.Format("过滤辅助通道数据{0}失败", item.Value));
                }
            }
            // The aux index file is copied as it is, only for versions below VerHP and only for
            // the source, not for moved files.
            if(ndc.RealNdcVersion < Common.Ndc.NdcDefine.NdcVer.VerHP && !bMoveNdc) {
                if(File.Exists(ndc.FullFilePathAuxIndex)) {
                    File.Copy(ndc.FullFilePathAuxIndex, Path.Combine(strNewDir, "data_Aux.ndc"));
                }
            }

            // DBC outputs are named data_DBC<aux ID>.ndc and are filtered the same way as aux
            // files.
            foreach(var item in ndc.DicPathAuxDBC) {
                ptrSrcPath = Marshal.StringToHGlobalUni(item.Value);

                int nAuxID = Common.Ndc.AuxKey.GetAuxID(item.Key);
                string strName = string.Format("data_DBC{0}.ndc", nAuxID);
                strDstPath = Path.Combine(strNewDir, strName);
                ptrDstPath = Marshal.StringToHGlobalUni(strDstPath);
                uint nStepIndex2 = 1;
                uint nDataCount2 = nNewStepIndex;
                nValue = FilterData(ptrSrcPath, ptrDstPath, ptrFilterCnd, ptrSeqID, nFirstSeqID, ref nStepIndex2, ref nDataCount2);
                if(nValue == 0) {
                    LogFile.LogDebug(string.Format("过滤DBC数据{0}成功", item.Value));
                }
                else {
                    LogFile.LogErr(string.Format("过滤DBC数据{0}失败", item.Value));
                }
            }
            // The log file uses its own position offset and count, and a step index starting at 1.
            ptrSrcPath = Marshal.StringToHGlobalUni(ndc.FullFilePathLog);
            strDstPath = Path.Combine(strNewDir, "data_log.ndc");
            ptrDstPath = Marshal.StringToHGlobalUni(strDstPath);
            uint nStepIndex3 = 1;
            nValue = FilterData(ptrSrcPath, ptrDstPath, ptrFilterCnd, ptrSeqID, nFirstLogPos, ref nStepIndex3, ref nLogCount);
            if(nValue == 0) {
                LogFile.LogDebug(string.Format("过滤日志数据{0}成功", ndc.FullFilePathLog));
            }
            else {
                LogFile.LogErr(string.Format("过滤日志数据{0}失败", ndc.FullFilePathLog));
            }

            // The flag changes for the free files only. The pinned bytes were made from the struct
            // before this change, so the old handle is freed and the struct serialized and pinned
            // again for the native side to see the flag.
            cnd.btDataFlag = 0x76;
            hObject.Free();
            hObject = GCHandle.Alloc(StructChange.StructToBytes(cnd), GCHandleType.Pinned);
            ptrFilterCnd = hObject.AddrOfPinnedObject();

            // Free files are named data_Free<aux ID>.ndc.
            foreach(var item in ndc.DicPathFree) {
                ptrSrcPath = Marshal.StringToHGlobalUni(item.Value);

                int nAuxID = Common.Ndc.AuxKey.GetAuxID(item.Key);
                string strName = string.Format("data_Free{0}.ndc", nAuxID);
                strDstPath = Path.Combine(strNewDir, strName);
                ptrDstPath = Marshal.StringToHGlobalUni(strDstPath);
                uint nStepIndex2 = 1;
                uint nDataCount2 = nNewStepIndex;
                nValue = FilterData(ptrSrcPath, ptrDstPath, ptrFilterCnd, ptrSeqID, nFirstSeqID, ref nStepIndex2, ref nDataCount2);
                if(nValue == 0) {
                    LogFile.LogDebug(string.Format("过滤闲时数据{0}成功", item.Value));
                }
                else {
                    LogFile.LogErr(string.Format("过滤闲时数据{0}失败", item.Value));
                }
            }

            // Both remaining pins are released; the first condition handle was already freed when
            // it was replaced above.
            hObject.Free();
            hArray1.Free();
        }
        #region 完成导出
        delegate void DelegateFinishExport(object obj);
        /// <summary>
        /// Called on the worker. Invoke runs FinishFilter on the UI thread and waits for it; when
        /// the form is disposed or has no handle, nothing is reported.
        /// </summary>
        void OnFinishFilter(string strErrCode) {
            try {
                if(!IsDisposed && IsHandleCreated) {
                    DelegateFinishExport d = new DelegateFinishExport(FinishFilter);
                    Invoke(d, strErrCode);
                }
            }
            catch(Exception ex) {
                LogFile.LogErr(ex.ToString());
            }
        }

        private void FinishFilter(object obj) {
            // 界面可用

            circularProgress.Visible = false;
            // The form is unlocked and _thread cleared first, so a failed run can be retried from
            // the same dialog.
            circularProgress.IsRunning = false;
            SetEnable(true);
            _thread = null;

            string strErrCode = (string)obj;
            // On success the form closes, and DialogResult is set to OK only when
            // open-when-finished is on. On failure the form stays open and shows the error.
            if(string.IsNullOrWhiteSpace(strErrCode)) {
                this.Close();

                if(_config.FilterOpenWhenFinish) {
                    DialogResult = DialogResult.OK;
                }
            }
            else {
                MessageBox.Show(Resource.filterFailed + ":" + strErrCode);
            }
        }
        private void SetEnable(bool bEnable) {
            // Turns the section boxes, file name, both option boxes and btnOK on or off together;
            // with btnOK off, a second run can't start while one is active.
            txtSection1Time.Enabled = bEnable;
            txtSection1Volt.Enabled = bEnable;
            txtSection2Time1.Enabled = bEnable;
            txtSection2Time2.Enabled = bEnable;
            txtSection3Volt.Enabled = bEnable;
            txtSaveFileName.Enabled = bEnable;
            btnOK.Enabled = bEnable;
            cbDelErrPoint.Enabled = bEnable;
            cbOpenWhenFinish.Enabled = bEnable;
        }
        #endregion

        private string ToDisplayTime(double dTime) {
            // Shows seconds as minutes:seconds with two-digit fields. Minutes are not wrapped into
            // hours, so 3725 gives "62:05" and 14400 gives "240:00".
            UInt32 nTime = BTS.ToUInt32(dTime);
            uint nMin = nTime / 60;
            uint nSec = nTime % 60;
            return string.Format("{0:D2}:{1:D2}", nMin, nSec);
        }
        private bool IsTimeValid(string str) {
            // Accepts one, two or three colon-separated parts, each an unsigned integer. Field
            // ranges are not checked, so "90:75" passes, while "", "1:x" and "1:2:3:4" fail.
            string[] tmp = str.Split(':');
            if(tmp.Count() == 1) {
                uint nMin = 0;
                if(!uint.TryParse(tmp[0], out nMin)) {
                    return false;
                }
                return true;
            }
            else if(tmp.Count() == 2) {
                uint nMin = 0;
                if(!uint.TryParse(tmp[0], out nMin)) {
                    return false;
                }
                uint nSec = 0;
                if(!uint.TryParse(tmp[1], out nSec)) {
                    return false;
                }
                return true;
            }
            else if(tmp.Count() == 3) {
                uint nHour = 0;
                if(!uint.TryParse(tmp[0], out nHour)) {
                    return false;
                }
                uint nMin = 0;
                if(!uint.TryParse(tmp[1], out nMin)) {
                    return false;
                }
                uint nSec = 0;
                if(!uint.TryParse(tmp[2], out nSec)) {
                    return false;
                }
                return true;
            }
            return false;
        }
        private double ToBaseTime(string str) {
            // Turns the same formats into seconds: a single part is taken as seconds as it stands,
            // "m:s" gives m*60+s and "h:m:s" gives h*3600+m*60+s; for example, "01:00" gives 60
            // and "4:00:00" gives 14400. A part that fails to parse makes it return 0, which
            // btnOK_Click avoids by calling IsTimeValid first.
            double time = 0;
            string[] tmp = str.Split(':');
            if(tmp.Count() == 1) {
                uint nMin = 0;
                if(!uint.TryParse(tmp[0], out nMin)) {
                    return time;
                }
                time = nMin;
                return time;
            }
            else if(tmp.Count() == 2) {
                uint nMin = 0;
                if(!uint.TryParse(tmp[0], out nMin)) {
                    return time;
                }
                uint nSec = 0;
                if(!uint.TryParse(tmp[1], out nSec)) {
                    return time;
                }
                time = nMin * 60 + nSec;
                return time;
            }
            else if(tmp.Count() == 3) {
                uint nSec = 0;
                if(!uint.TryParse(tmp[2], out nSec)) {
                    return time;
                }
                uint nMin = 0;
                if(!uint.TryParse(tmp[1], out nMin)) {
                    return time;
                }
                uint nHour = 0;
                if(!uint.TryParse(tmp[0], out nHour)) {
                    return time;
                }
                time = nHour * 3600 + nMin * 60 + nSec;
                return time;
            }
            return time;
        }

        private void DataFilter_FormClosing(object sender, FormClosingEventArgs e) {
            // While a run is active, closing asks first, with No as the default. Yes aborts the
            // worker and No cancels the close. The abort raises ThreadAbortException in the
            // worker, and its finally block still reports through OnFinishFilter.
            if(_thread != null && _thread.IsAlive) {
                if(MessageBox.Show(Resource.filteringExit, Resource.ask, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes) {
                    _thread.Abort();
                }
                else {
                    e.Cancel = true;
                }
            }
        }
        private void rbTime_CheckedChanged(object sender, EventArgs e) {
            OnTimeOrRecordCheck();
        }

        private void rbRecord_CheckedChanged(object sender, EventArgs e) {
            OnTimeOrRecordCheck();
        }
        private void OnTimeOrRecordCheck() {
            // Shows one panel and resizes the group box and form by the height difference: 141 -
            // 50 = 91 pixels with the designer sizes. The Visible test makes the resize happen
            // only on an actual switch. One click fires CheckedChanged on both radio buttons and
            // Load calls this again, but only the first call sees the old panel still visible.
            try {
                if(rbTime.Checked) {
                    if(!panelTime.Visible) {
                        int nDelta = panelTime.Height - panelRecord.Height;
                        gbCnd.Height += nDelta;
                        Height += nDelta;
                    }
                    panelTime.Visible = true;
                    panelRecord.Visible = false;
                    // The zero-time record option is shown only in record mode.
                    cbDel0Record.Visible = false;
                }
                else {
                    if(panelTime.Visible) {
                        int nDelta = panelTime.Height - panelRecord.Height;
                        gbCnd.Height -= nDelta;
                        Height -= nDelta;
                    }
                    panelTime.Visible = false;
                    panelRecord.Visible = true;
                    cbDel0Record.Visible = true;
                }

            }
            catch(Exception ex) {
                LogFile.LogErr(ex.ToString());
            }
        }
    }
}
