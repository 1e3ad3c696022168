/*
 * Lets the user build, store and run a multi-channel custom report scheme: which data layers
 * (cycle, step, record, graph) to export, the parameters or curves each layer carries, sheet
 * names, layout and target folder. Schemes are .cfg files in the GFReport config folder, held in
 * memory as one GFReportConfig. SetConfigToDisplay pushes it into the grids, GetConfigFromDisplay
 * pulls edits back, and a JSON snapshot decides whether to offer saving first. One parameter grid
 * serves all three data layers, so each layer switch stores the grid into the previously shown
 * layer before refilling it. StartExport validates, saves, then starts an Excel or CSV exporter
 * whose events are marshalled back to the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Common.Nda;
using System.IO;
using Microsoft.WindowsAPICodePack.Dialogs;
using Common;
using System.Text.RegularExpressions;
using System.Diagnostics;
using Common.Ndc;
using BTSDALib.Steps;
using Common.Resource;
using Newtonsoft.Json;
using CommonCtrl;
using Curve;

namespace BTSDALib
{
    public partial class GFReport : Form
    {
        #region 变量
        #region 配置文件变量
        /// <summary>
        /// Working copy of the scheme on screen. Each time it is replaced (load, new, import,
        /// delete) Init is called before the grids read it.
        /// </summary>
        GFReportConfig _config = new GFReportConfig();
        /// <summary>
        /// 最近一次配置
        /// </summary>
        string _lastConfigJson = string.Empty;
        #endregion
        /// <summary>
        /// 系统配置文件
        /// </summary>
        Common.SysConfigParam _sysConfig = new SysConfigParam();
        /// <summary>
        /// Channels, the current-test flag, custom names, file paths and destination folder come
        /// from the caller through the properties below and are copied into the exporter by
        /// StartExport. The form itself reads only the first channel and the current-test flag, to
        /// open a data file for the curve dialog.
        /// </summary>
        List<Common.Channel> _listChl = new List<Common.Channel>();
        bool _isCurrTest = true;
        List<string> _listCustomName = new List<string>();
        List<string> _listFilePath = new List<string>();
        string _dstDir = string.Empty;
        /// <summary>
        /// 上个设置参数时，选中的导出数据层的Index
        /// </summary>
        int _currLayerRowIndex = 0;
        /// <summary>
        /// Graph-type index (0 BTSDA graph, 1 line chart, in the order added to cbxGraphType in
        /// Load) whose curves the graph grid currently holds. GetCurveFromDisplay uses it to pick
        /// the list the grid is written back to, because when cbxGraphType reports a change the
        /// grid still shows the previous type's curves.
        /// </summary>
        int _currGraphType = 0;
        /// <summary>
        /// Set once the exporter reports completion. After that, closing the form no longer asks
        /// whether to abandon the export.
        /// </summary>
        bool _isFinished = false;
        /// <summary>
        /// 导出工具类
        /// </summary>
        ExportGfRreportBase _export = null;
        /// <summary>
        /// 区分导出系统来源BTSDA还是汽车动力电池设计开发系统
        /// </summary>
        bool _isBtsDa = false;
        /// <summary>
        /// Passed to the exporter as UserName and otherwise unused here.
        /// </summary>
        string _UserName = string.Empty;
        /// <summary>
        /// 是否正在改变当前选择项
        /// </summary>
        bool _isSelectedIndexChanging = false;
        /// <summary>
        /// 是否正在设置界面
        /// </summary>
        bool _isSetting = false;
        /// <summary>
        /// Re-entrancy guard. The CSV single-layer rule in dataGridViewExportSet_CellValueChanged
        /// writes other check cells, and each write raises the same event again.
        /// </summary>
        bool _dataGridViewExportSet_CellValueChanging = false;

        /// <summary>
        /// Holds one &lt;name&gt;.cfg file per scheme. InitProgram creates the folder if it is
        /// missing and lists its files as the scheme names.
        /// </summary>
        string _configDir = System.IO.Path.Combine(Common.BTS.ConfigDir(), "GFReport");

        /// <summary>
        /// Re-entrancy guard for dataGridViewParam_CellValueChanged, which writes other check cells
        /// in the same column.
        /// </summary>
        bool _isChangingSelect = false;
        /// <summary>
        /// Combo index of the scheme whose settings are on screen. It is used to roll the selection
        /// back when the user cancels a switch or saving the old scheme fails, and it is -1 until
        /// the first scheme loads.
        /// </summary>
        int _lastSelectIndex = -1;
        #endregion

        #region 属性
        /// <summary>
        /// Caller-set inputs that are not validated here. The exporter receives whatever values
        /// they hold at the moment StartExport runs.
        /// </summary>
        public Common.SysConfigParam SysConfig
        {
            get { return _sysConfig; }
            set { _sysConfig = value; }
        }
        public List<Common.Channel> ListChl
        {
            get { return _listChl; }
            set { _listChl = value; }
        }
        public bool IsCurrTest
        {
            get { return _isCurrTest; }
            set { this._isCurrTest = value; }
        }
        public List<string> ListCustomName
        {
            get { return _listCustomName; }
            set { this._listCustomName = value; }
        }
        public List<string> ListFilePath
        {
            get { return _listFilePath; }
            set { this._listFilePath = value; }
        }

        public string DstDir
        {
            get { return _dstDir; }
            set { this._dstDir = value; }
        }
        #endregion

        #region 事件

        /// <summary>
        /// 导出完成事件
        /// </summary>
        public event EventHandler ExportFinish;

        /// <summary>
        /// 导出进度事件
        /// </summary>
        public event EventHandler ExportProgress;
        /// <summary>
        /// 获取导出进度时需要用到
        /// </summary>
        public bool IsExporting
        {
            get
            {
                if (_export == null)
                {
                    return false;
                }
                // _export is never reset to null, so after the first export this reports the most
                // recent exporter's state.
                return _export.IsExporting;
            }
        }
        #endregion

        #region 方法
        /// <summary>
        /// Takes the user name for the exporter and the flag for the embedded BTSDA variant. That
        /// variant hides the save-path group and the export button, which leaves the public
        /// StartExport as the way to start an export.
        /// </summary>
        public GFReport(string strUserName, bool bBtsDa)
        {
            InitializeComponent();

            this.Icon = Common.ProgramImage.Icon;

            RefreshLanguage();
            // The designer parks gbExportParam and both template groups below gbExportMode.
            // Cutting the height to 80 pixels below gbExportMode keeps them out of view until Load
            // moves them over gpGraph and gbExportMode.
            this.Height = gbExportMode.Bottom + 80;

            _isBtsDa = bBtsDa;
            _UserName = strUserName;

            // Runs before Load, which copies this default config's layer flags into the export-set
            // grid.
            _config.Init();
        }

        private void DGReport_Load(object sender, EventArgs e)
        {
            // In the BTSDA variant the save-path group and export button are hidden, and the three
            // groups below them move up by that group's height (74 pixels at designer size).
            if (_isBtsDa)
            {
                btnExport.Visible = false;
                gpSaveSet.Visible = false;

                gpExportLayer.Location = new System.Drawing.Point(gpExportLayer.Location.X, gpExportLayer.Location.Y - gpSaveSet.Height);
                gpGraph.Location = new System.Drawing.Point(gpGraph.Location.X, gpGraph.Location.Y - gpSaveSet.Height);
                gbExportMode.Location = new System.Drawing.Point(gbExportMode.Location.X, gbExportMode.Location.Y - gpSaveSet.Height);
            }
            // Overlay placement: the parameter group takes gpGraph's position, and both template
            // groups take gbExportMode's position and size. OnCurrModeChange then shows one member
            // of each pair depending on the selected layer.
            gbExportParam.Location = gpGraph.Location;
            gbExportModeChart.Location = gbExportMode.Location;
            gbExportModeChart.Size = gbExportMode.Size;
            gbExportModeGraph.Location = gbExportMode.Location;
            gbExportModeGraph.Size = gbExportMode.Size;

            // Four rows in DataType order: 0 cycle, 1 step, 2 record, 3 graph. Other code casts
            // row indexes to DataType, so this order must not change. The parameter grid is still
            // empty, so the layer changes raised here must not read it into the config.
            _isSetting = true;
            dataGridViewExportSet.RowCount = 4;
            DataGridViewRow dgvRowCycle = dataGridViewExportSet.Rows[0];
            dgvRowCycle.Cells[colLayerCheck.Index].Value = _config.ExportCycle;
            dgvRowCycle.Cells[colLayerName.Index].Value = Common.Resource.Resource.cycleLayer;

            DataGridViewRow dgvRowStep = dataGridViewExportSet.Rows[1];
            dgvRowStep.Cells[colLayerCheck.Index].Value = _config.ExportStep;
            dgvRowStep.Cells[colLayerName.Index].Value = Common.Resource.Resource.stepLayer;

            DataGridViewRow dgvRowDetail = dataGridViewExportSet.Rows[2];
            dgvRowDetail.Cells[colLayerCheck.Index].Value = _config.ExportDetail;
            dgvRowDetail.Cells[colLayerName.Index].Value = Common.Resource.Resource.recordLayer;

            DataGridViewRow dgvRowGraph = dataGridViewExportSet.Rows[3];
            dgvRowGraph.Cells[colLayerCheck.Index].Value = _config.ExportCurve;
            dgvRowGraph.Cells[colLayerName.Index].Value = Common.Resource.Resource.graphh;

            // Both trackers start at the cycle row and graph type 0, matching the CurrentCell set
            // next. The first real layer switch therefore writes the parameter grid back into the
            // cycle lists.
            _currLayerRowIndex = 0;
            _currGraphType = 0;
            dataGridViewExportSet.CurrentCell = dataGridViewExportSet.Rows[0].Cells[0];
            _isSetting = false;
            // Item order matters. Combo indexes are cast to and from GFReportConfig.GraphType and
            // GraphMode in SetConfigToDisplay and GetCurveFromDisplay, and OnCurrModeChange treats
            // graph-type index 1 as the line chart.
            cbxGraphType.Items.Add(Common.Resource.Resource.BTSDAGraph);
            cbxGraphType.Items.Add(Common.Resource.Resource.lineChart);
            cbxGraphSet.Items.Add(Common.Resource.Resource.singleCurve);
            cbxGraphSet.Items.Add(Common.Resource.Resource.CompareCurve);

            // The preview is drawn once for the default layout. InitProgram then loads the
            // last-used or first scheme and displays it, now that both combos have items to
            // select.
            RefreshPreview();
            InitProgram();
        }

        /// <summary>
        /// A prompt appears only when an export is running and unfinished in the standalone
        /// variant. Any answer but Yes cancels the close. In the BTSDA variant the form closes
        /// without asking, and FormClosed aborts the export.
        /// </summary>
        private void GFReport_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (!_isFinished && _export != null && _export.IsExporting)
                {
                    if (_isBtsDa == false)
                    {
                        if (MessageBox.Show(Common.Resource.Resource.makeSureExitExport, Common.Resource.Resource.ask, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                        {
                            e.Cancel = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        private void GFReport_FormClosed(object sender, FormClosedEventArgs e)
        {
            try
            {
                // The scheme name is remembered only when the form ended with DialogResult.OK, so
                // InitProgram can preselect it next time.
                if (DialogResult == DialogResult.OK && !string.IsNullOrWhiteSpace(this.cbxProgramNameList.Text))
                {
                    IniFile.Write(Path.Combine(BTS.ConfigDir(), "GFReport.ini"), "BTS", "LastFileName", this.cbxProgramNameList.Text);
                }

                if (_export != null)
                {
                    // Abort is called on any exporter that was created, whether or not it has
                    // finished.
                    _export.Abort();
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr("GFReport_FormClosed " + ex.ToString());
            }
        }

        /// <summary>
        /// Sets every caption that has a localized resource. The second vertical layout reuses the
        /// vertical label with a "2" suffix. Called from the constructor, before Load fills any
        /// grid.
        /// </summary>
        public void RefreshLanguage()
        {
            this.Text = Resource.GFReport;

            this.btnDeleteProgram.Text = Resource.delete;
            this.btnSaveProgram.Text = Resource.save;
            this.btnNewProgram.Text = Resource.New;
            this.btnImportProgram.Text = Resource.import;
            this.btnExportProgram.Text = Resource.export;
            this.lblProgramName.Text = Resource.SlnName;
            this.lblDir.Text = Resource.exportPath;
            this.gpGraph.Text = Resource.exportgraph;
            this.gpProgram.Text = Resource.ExportSln;
            this.gpSaveSet.Text = Resource.saveSet;
            this.lblFileName.Text = Resource.fileName;

            this.btnProgramSet.Text = Resource.paramSet;
            this.toolTip1.SetToolTip(this.btnProgramSet, Resource.paramSet);

            this.gpExportLayer.Text = Resource.exportSet;
            this.btnCurveSet.Text = Resource.CurveSet;

            this.gbExportParam.Text = Resource.param;
            this.gbExportMode.Text = Resource.exportMode;
            this.radioButtonH.Text = Resource.HorizontalArrangement;
            this.radioButtonV.Text = Resource.VerticalArrangement;
            this.radioButtonV2.Text = Resource.VerticalArrangement + "2";

            this.colParamIndex.HeaderText = Resource.index;
            this.colParamCheck.HeaderText = Resource.select;
            this.colParamValue.HeaderText = Resource.param;
            this.colParamCustom.HeaderText = Resource.customName;

            this.gbExportModeChart.Text = Resource.exportMode;
            this.gbExportModeGraph.Text = Resource.exportMode;

            this.lblGraphType.Text = Resource.GraphType;
            this.lblGraphSet.Text = Resource.graphSet;
            this.gpGraph.Text = Resource.exportgraph;

            this.colCurveIndex.HeaderText = Resource.index;
            this.colCurveName.HeaderText = Resource.curveName;

            this.colLayerCheck.HeaderText = Resource.select;
            this.colLayerName.HeaderText = Resource.data;
            this.colLayerSheetName.HeaderText = Resource.SheetName;
            this.btnExport.Text = Resource.export;
        }

        #region 配置文件操作
        /// <summary>
        /// Lists each *.cfg in the config folder by its base name. It then selects the name stored
        /// in GFReport.ini if that scheme still exists, otherwise the first scheme, otherwise a
        /// generated name when the folder is empty.
        /// </summary>
        private void InitProgram()
        {
            DirectoryInfo dir = new DirectoryInfo(_configDir);
            dir.Create();
            List<string> listFile = new List<string>();
            foreach (FileInfo info in dir.GetFiles("*.cfg"))
            {
                string strFileName = Path.GetFileNameWithoutExtension(info.Name);
                this.cbxProgramNameList.Items.Add(strFileName);
                listFile.Add(strFileName);
            }
            // The stored name counts only if a matching file was found, so a deleted scheme falls
            // back to the first entry.
            string strLastSelect = IniFile.Read(Path.Combine(BTS.ConfigDir(), "GFReport.ini"), "BTS", "LastFileName", "", 1024);
            if (!string.IsNullOrWhiteSpace(strLastSelect) && listFile.Contains(strLastSelect))
            {
                this.cbxProgramNameList.Text = strLastSelect;
            }
            else
            {
                if (cbxProgramNameList.Items.Count > 0)
                {
                    this.cbxProgramNameList.SelectedIndex = 0;
                }
                else
                {
                    this.cbxProgramNameList.Text = GetNewProgramName();
                }
            }

            // This runs whether or not the selection above already loaded a file through
            // SelectedIndexChanged. It pushes _config into the grids and takes the JSON baseline.
            SetConfigToDisplay();
        }

        /// <summary>
        /// Appends the smallest counter, starting at 1, for which no .cfg file exists. With
        /// &lt;prefix&gt;1 and &lt;prefix&gt;2 on disk, both are tried and rejected and
        /// &lt;prefix&gt;3 is returned. Only files count, not combo entries that were never saved.
        /// </summary>
        private string GetNewProgramName()
        {
            DirectoryInfo info = new DirectoryInfo(this._configDir);
            string strNew = Resource.M352Resource10 + "1";
            int nIndex = 2;
            while (File.Exists(Path.Combine(_configDir, strNew + ".cfg")))
            {
                strNew = Resource.M352Resource10 + nIndex.ToString();
                nIndex++;
            }
            return strNew;
        }

        /// <summary>
        /// Switching schemes: the screen is read into _config and compared with the baseline. Yes
        /// saves the old scheme under its old name, No discards the edits, and Cancel restores the
        /// old selection. The target is then loaded from &lt;name&gt;.cfg, or a default config is
        /// used if no file exists.
        /// </summary>
        private void cbxProgramNameList_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The rollbacks below set SelectedIndex, which raises this event again. The guard
                // makes those nested calls return at once.
                if (_isSelectedIndexChanging)
                {
                    return;
                }
                _isSelectedIndexChanging = true;

                GetConfigFromDisplay();

                string strJson = JsonConvert.SerializeObject(_config);
                // An empty baseline means nothing has been loaded yet, as on the first selection
                // made by InitProgram, so no prompt appears then.
                if (!string.IsNullOrWhiteSpace(_lastConfigJson) && strJson != _lastConfigJson)
                {
                    DialogResult dr = MessageBox.Show(Resource.programChanged, Resource.ask,
                        MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button1);
                    if (dr == DialogResult.Yes)
                    {
                        // The old index is reselected so OnApply and SaveConfig use the old name,
                        // while the screen still shows the old scheme. The new index is restored
                        // after saving.
                        int nNewIndex = cbxProgramNameList.SelectedIndex;
                        cbxProgramNameList.SelectedIndex = _lastSelectIndex;
                        if (!OnApply())
                        {
                            // Validation failed, so the old scheme stays selected with its unsaved
                            // edits.
                            cbxProgramNameList.SelectedIndex = _lastSelectIndex;
                            return;
                        }
                        SaveConfig();
                        cbxProgramNameList.SelectedIndex = nNewIndex;
                    }
                    else if (dr == DialogResult.Cancel)
                    {
                        cbxProgramNameList.SelectedIndex = _lastSelectIndex;
                        return;
                    }
                }

                string strConfigPath = string.Empty;
                // A name already ending in .cfg (any case) is used as is; otherwise .cfg is
                // appended, so "A" becomes "A.cfg" and "A.cfg" stays. Save and delete use the same
                // rule.
                if (Path.GetExtension(cbxProgramNameList.Text).ToLower() != ".cfg")
                {
                    strConfigPath = Path.Combine(this._configDir, cbxProgramNameList.Text + ".cfg");
                }
                else
                {
                    strConfigPath = Path.Combine(this._configDir, cbxProgramNameList.Text);
                }

                if (File.Exists(strConfigPath))
                {
                    _config = GFReportConfig.Load(strConfigPath);
                }
                else
                {
                    _config = new GFReportConfig();
                }

                // Loaded and default configs both pass through Init before display.
                _config.Init();
                SetConfigToDisplay();

                _lastSelectIndex = cbxProgramNameList.SelectedIndex;
            }
            catch (Exception ex)
            {
                // On failure the new index still becomes current, so a later cancelled switch
                // rolls back to it.
                _lastSelectIndex = cbxProgramNameList.SelectedIndex;
                LogFile.LogErr("cbxProgramNameList_SelectedIndexChanged " + ex.ToString());
            }
            finally
            {
                _isSelectedIndexChanging = false;
            }
        }
        /// <summary>
        /// Unlike a scheme switch, this dirty check has no empty-baseline exception. After the old
        /// scheme is saved or discarded, a generated name and a default config are shown and saved
        /// at once, so the new scheme gets a file and a combo entry immediately.
        /// </summary>
        private void btnNewProgram_Click(object sender, EventArgs e)
        {
            try
            {
                GetConfigFromDisplay();
                if (JsonConvert.SerializeObject(_config) != _lastConfigJson)
                {
                    DialogResult dr = MessageBox.Show(Resource.programChanged, Resource.ask,
                        MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button1);
                    if (dr == DialogResult.Yes)
                    {
                        if (!OnApply())
                        {
                            return;
                        }
                        SaveConfig();
                    }
                    else if (dr == DialogResult.Cancel)
                    {
                        return;
                    }
                }
                // Setting Text only renames the entry box; SaveConfig adds the name to the list.
                cbxProgramNameList.Text = GetNewProgramName();
                _config = new GFReportConfig();
                _config.Init();
                SetConfigToDisplay();
                // The baseline taken here is overwritten by SaveConfig, which rereads the screen
                // and serializes again.
                _lastConfigJson = JsonConvert.SerializeObject(_config);

                SaveConfig();
            }
            catch (Exception ex)
            {
                LogFile.LogErr("btnNewProgram_Click " + ex.ToString());
            }
        }

        /// <summary>
        /// Saves only if OnApply accepts the screen. OnApply has already shown the reason when it
        /// refuses.
        /// </summary>
        private void btnSaveProgram_Click(object sender, EventArgs e)
        {
            try
            {
                if (OnApply())
                {
                    SaveConfig();
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr("btnSaveProgram_Click " + ex.ToString());
            }
        }

        /// <summary>
        /// Reads the screen into _config first, so callers need not do it. A name not yet in the
        /// combo is added. After writing with GFReportConfig.Save, the baseline is refreshed, which
        /// clears the unsaved-changes state.
        /// </summary>
        private void SaveConfig()
        {
            GetConfigFromDisplay();
            if (!cbxProgramNameList.Items.Contains(cbxProgramNameList.Text))
            {
                this.cbxProgramNameList.Items.Add(cbxProgramNameList.Text);
            }

            string strConfigPath = string.Empty;
            if (Path.GetExtension(cbxProgramNameList.Text).ToLower() != ".cfg")
            {
                strConfigPath = Path.Combine(this._configDir, cbxProgramNameList.Text + ".cfg");
            }
            else
            {
                strConfigPath = Path.Combine(this._configDir, cbxProgramNameList.Text);
            }
            GFReportConfig.Save(_config, strConfigPath);
            _lastConfigJson = JsonConvert.SerializeObject(_config);
        }

        /// <summary>
        /// After confirmation, removes the name from the combo and deletes its file when either
        /// exists. It then clears the name and resets the screen to a default config. A blank name
        /// is refused before anything is touched.
        /// </summary>
        private void btnDeleteProgram_Click(object sender, EventArgs e)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(cbxProgramNameList.Text))
                {
                    MessageBox.Show(Resource.SeleteDeleteConfig);
                    return;
                }

                if (MessageBox.Show(Resource.makeSureDelete, Resource.ask, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                    MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                {
                    return;
                }

                string strConfigPath = string.Empty;
                if (Path.GetExtension(cbxProgramNameList.Text).ToLower() != ".cfg")
                {
                    strConfigPath = Path.Combine(this._configDir, cbxProgramNameList.Text + ".cfg");
                }
                else
                {
                    strConfigPath = Path.Combine(this._configDir, cbxProgramNameList.Text);
                }

                if (this.cbxProgramNameList.Items.Contains(cbxProgramNameList.Text))
                {
                    this.cbxProgramNameList.Items.Remove(cbxProgramNameList.Text);
                }
                if (File.Exists(strConfigPath))
                {
                    File.Delete(strConfigPath);
                }
                cbxProgramNameList.Text = "";
                _config = new GFReportConfig();
                _config.Init();
                SetConfigToDisplay();
                // The screen is read back before the baseline is taken. The baseline then equals
                // what GetConfigFromDisplay produces from these defaults, so the next dirty check
                // compares like with like.
                GetConfigFromDisplay();
                _lastConfigJson = JsonConvert.SerializeObject(_config);
            }
            catch (Exception ex)
            {
                LogFile.LogErr("btnDeleteProgram_Click " + ex.ToString());
            }
        }

        /// <summary>
        /// Opens GFConfigForm on the current _config. On OK, it reapplies the file-type rules to
        /// the export-set grid, reading the file type from _config after the dialog closes.
        /// </summary>
        private void btnProgramSet_Click(object sender, EventArgs e)
        {
            try
            {
                var configWnd = new GFConfigForm();
                configWnd.IsBtsDA = _isBtsDa;
                configWnd.Config = _config;
                if (configWnd.ShowDialog() == DialogResult.OK)
                {
                    // CSV has no sheets and no graph layer, so the graph row is hidden and
                    // unchecked and the sheet-name column is hidden.
                    if (_config.ExportFileType == SystemDA.ExportFileType.Csv)
                    {
                        dataGridViewExportSet.Rows[3].Visible = false;
                        dataGridViewExportSet.Rows[3].Cells[colLayerCheck.Index].Value = false;
                        // The graph row is about to disappear, so the current cell moves to the
                        // cycle row. This raises CurrentCellChanged and switches the lower panels.
                        if (dataGridViewExportSet.Rows[3].Selected)
                        {
                            dataGridViewExportSet.CurrentCell = dataGridViewExportSet.Rows[0].Cells[0];
                        }
                        colLayerSheetName.Visible = false;
                        // For CSV, only the first checked layer is kept. nIndex counts checked
                        // rows, and every row after the first checked one is unchecked. With
                        // checks [off, on, on, off], the step row stays on and the record row is
                        // cleared.
                        int nIndex = 0;
                        foreach (DataGridViewRow dgvRow in dataGridViewExportSet.Rows)
                        {
                            if (nIndex >= 1)
                            {
                                dgvRow.Cells[colLayerCheck.Index].Value = false;
                            }
                            else if (dgvRow.Cells[colLayerCheck.Index].Value != null && (bool)dgvRow.Cells[colLayerCheck.Index].Value)
                            {
                                nIndex++;
                            }
                        }
                    }
                    else
                    {
                        // Any other file type shows the graph row and the sheet column again, but
                        // leaves the check boxes as they are.
                        dataGridViewExportSet.Rows[3].Visible = true;
                        colLayerSheetName.Visible = true;
                    }
                }

            }
            catch (Exception ex)
            {
                LogFile.LogErr("btnProgramSet_Click " + ex.ToString());
            }
        }

        /// <summary>
        /// Shows the same save-or-discard prompt as a scheme switch. A .cfg is then picked,
        /// starting in the folder remembered under GFProgramExport, copied into the config folder
        /// and loaded.
        /// </summary>
        private void btnImportProgram_Click(object sender, EventArgs e)
        {
            try
            {
                GetConfigFromDisplay();
                if (JsonConvert.SerializeObject(_config) != _lastConfigJson)
                {
                    DialogResult dr = MessageBox.Show(Resource.programChanged, Resource.ask,
                        MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question,
                        MessageBoxDefaultButton.Button1);
                    if (dr == DialogResult.Yes)
                    {
                        if (!OnApply())
                        {
                            return;
                        }
                        SaveConfig();
                    }
                    else if (dr == DialogResult.Cancel)
                    {
                        return;
                    }
                }

                var fileDialog = new OpenFileDialog();
                string strDefaultPath = IniFile.ReadDocuments("BTS.ini", "DefaultDir", "GFProgramExport"
                                   , "", 1024);
                if (!string.IsNullOrWhiteSpace(strDefaultPath) && Directory.Exists(strDefaultPath))
                {
                    fileDialog.InitialDirectory = strDefaultPath;
                }
                fileDialog.Filter = "*.cfg|*.cfg";
                if (fileDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }

                // The picked folder is remembered for both import and export of schemes.
                IniFile.WriteDocuments("BTS.ini", "DefaultDir", "GFProgramExport", Path.GetDirectoryName(fileDialog.FileName));

                string strSource = string.Empty;
                // For a picked .cfg file, Path.Combine returns its rooted second argument, so
                // strSource is the picked file and strName is its base name.
                if (Path.GetExtension(fileDialog.FileName).ToLower() != ".cfg")
                {
                    strSource = Path.Combine(this._configDir, fileDialog.FileName + ".cfg");
                }
                else
                {
                    strSource = Path.Combine(this._configDir, fileDialog.FileName);
                }

                string strName = Path.GetFileNameWithoutExtension(strSource);
                string strDst = string.Empty;
                // On a name clash, Yes overwrites the scheme of the same name, No imports under a
                // generated name, and Cancel stops before anything is copied.
                if (this.cbxProgramNameList.Items.Contains(strName))
                {
                    DialogResult result = MessageBox.Show(string.Format(Common.Resource.Resource1.ExistOverWrite, strName), Common.Resource.Resource.query, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                    if (result == DialogResult.Cancel)
                    {
                        return;
                    }
                    else if (result == DialogResult.Yes)
                    {
                        string strN = strName;
                        this.cbxProgramNameList.Text = strN;
                        strDst = System.IO.Path.Combine(this._configDir, strN + ".cfg");
                    }
                    else
                    {
                        string strN = GetNewProgramName();
                        this.cbxProgramNameList.Text = strN;
                        this.cbxProgramNameList.Items.Add(strN);
                        strDst = System.IO.Path.Combine(this._configDir, strN + ".cfg");
                    }
                }
                else
                {
                    string strN = strName;
                    this.cbxProgramNameList.Text = strN;
                    this.cbxProgramNameList.Items.Add(strN);
                    strDst = System.IO.Path.Combine(this._configDir, strN + ".cfg");
                }

                // Overwriting is allowed because any clash was settled above. SetConfigToDisplay
                // resets the baseline, so the imported scheme starts out counted as unchanged.
                File.Copy(fileDialog.FileName, strDst, true);
                _config = GFReportConfig.Load(strSource);
                _config.Init();
                SetConfigToDisplay();
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// Writes the on-screen settings to a user-chosen file. The screen is read, but nothing
        /// else is validated and the scheme list is left unchanged.
        /// </summary>
        private void btnExportProgram_Click(object sender, EventArgs e)
        {
            try
            {
                if (!GetConfigFromDisplay())
                {
                    return;
                }

                var fileDialog = new SaveFileDialog();
                string strDefaultPath = IniFile.ReadDocuments("BTS.ini", "DefaultDir", "GFProgramExport"
                                   , "", 1024);
                if (!string.IsNullOrWhiteSpace(strDefaultPath) && Directory.Exists(strDefaultPath))
                {
                    fileDialog.InitialDirectory = strDefaultPath;
                }
                fileDialog.Filter = "*.cfg|*.cfg";
                if (fileDialog.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                IniFile.WriteDocuments("BTS.ini", "DefaultDir", "GFProgramExport", Path.GetDirectoryName(fileDialog.FileName));

                string strSource = string.Empty;
                // The dialog returns a rooted path, so Path.Combine yields that path, with .cfg
                // appended if the name does not already end in it.
                if (Path.GetExtension(fileDialog.FileName).ToLower() != ".cfg")
                {
                    strSource = Path.Combine(this._configDir, fileDialog.FileName + ".cfg");
                }
                else
                {
                    strSource = Path.Combine(this._configDir, fileDialog.FileName);
                }
                GFReportConfig.Save(_config, strSource);
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }
        #endregion

        /// <summary>
        /// Folder picker for the export directory. The chosen folder is remembered under GFExport
        /// in BTS.ini and used as the starting folder next time, if it still exists.
        /// </summary>
        private void btnExportDir_Click(object sender, EventArgs e)
        {
            try
            {
                var fileDialog = new CommonOpenFileDialog();
                string strDir = IniFile.ReadDocuments("BTS.ini", "DefaultDir", "GFExport", "", 1024);
                if (!string.IsNullOrWhiteSpace(strDir) && Directory.Exists(strDir))
                {
                    fileDialog.InitialDirectory = strDir;
                }
                fileDialog.IsFolderPicker = true;
                if (fileDialog.ShowDialog() == CommonFileDialogResult.Ok)
                {
                    IniFile.WriteDocuments("BTS.ini", "DefaultDir", "GFExport", fileDialog.FileName);
                    this.txtExportDir.Text = fileDialog.FileName;
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr("btnExportDir_Click " + ex.ToString());
            }
        }

        /// <summary>
        /// Validates the screen before saving or exporting, shows the first problem found, and
        /// returns false on any failure, including an exception. Checks for the layer shown below
        /// use the grids, because its edits are not yet in _config. Checks for the other layers use
        /// the lists stored in _config.
        /// </summary>
        bool OnApply()
        {
            try
            {
                if (!_isBtsDa)
                {
                    string strName = cbxProgramNameList.Text;
                    if (string.IsNullOrWhiteSpace(strName))
                    {
                        MessageBox.Show(string.Format(Resource1.empty, this.lblProgramName.Text));
                        return false;
                    }
                    // The name may not contain the characters the name boxes reject: backslash,
                    // slash, colon, asterisk, question mark, quote, angle brackets and pipe.
                    string pattern = "[\\/:*?\"<>|]";
                    Regex reg = new Regex(pattern);
                    if (reg.IsMatch(strName))
                    {
                        MessageBox.Show(Resource.programNameNotContans);
                        return false;
                    }

                    if (string.IsNullOrWhiteSpace(this.txtExportDir.Text))
                    {
                        MessageBox.Show(string.Format(Resource1.empty, this.lblDir.Text));
                        return false;
                    }
                }
                // -1 matches no DataType. With no current cell, every layer check below falls
                // through to the stored lists.
                Common.Nda.Curve.DataType nCurrType = (Common.Nda.Curve.DataType)(-1);
                if (dataGridViewExportSet.CurrentCell != null)
                {
                    // Rows are in DataType order, as set up in Load, so the row index is the
                    // layer.
                    nCurrType = (Common.Nda.Curve.DataType)(dataGridViewExportSet.CurrentCell.RowIndex);

                }
                if (nCurrType == Common.Nda.Curve.DataType.Graph)
                {
                    if ((bool)this.dataGridViewExportSet.Rows[3].Cells[colLayerCheck.Index].Value
                        && dataGridViewGraph.RowCount <= 0)
                    {
                        MessageBox.Show(Resource.exportCurveEmpty);
                        return false;
                    }
                }
                if (nCurrType == Common.Nda.Curve.DataType.Cycle)
                {
                    if ((bool)this.dataGridViewExportSet.Rows[0].Cells[colLayerCheck.Index].Value
                        && dataGridViewParam.RowCount <= 0)
                    {
                        MessageBox.Show(Resource.exportCycleParamEmpty);
                        return false;
                    }
                }
                if (nCurrType == Common.Nda.Curve.DataType.Step)
                {
                    if ((bool)this.dataGridViewExportSet.Rows[1].Cells[colLayerCheck.Index].Value
                        && dataGridViewParam.RowCount <= 0)
                    {
                        MessageBox.Show(Resource.exportStepParamEmpty);
                        return false;
                    }
                }

                if (nCurrType == Common.Nda.Curve.DataType.Detail)
                {
                    if ((bool)this.dataGridViewExportSet.Rows[2].Cells[colLayerCheck.Index].Value
                        && dataGridViewParam.RowCount <= 0)
                    {
                        MessageBox.Show(Resource.exportDetailParamEmpty);
                        return false;
                    }
                }


                // The remaining layers are checked against their stored selections. For example,
                // with the step row shown, a checked cycle layer needs a non-empty
                // _config.ListCycleDataType.
                if (nCurrType != Common.Nda.Curve.DataType.Graph)
                {
                    if ((bool)this.dataGridViewExportSet.Rows[3].Cells[colLayerCheck.Index].Value
                        && _config.ListCurve.Count <= 0)
                    {
                        MessageBox.Show(Resource.exportCurveEmpty);
                        return false;
                    }
                }
                if (nCurrType != Common.Nda.Curve.DataType.Cycle)
                {
                    if ((bool)this.dataGridViewExportSet.Rows[0].Cells[colLayerCheck.Index].Value
                        && _config.ListCycleDataType.Count <= 0)
                    {
                        MessageBox.Show(Resource.exportCycleParamEmpty);
                        return false;
                    }
                }
                if (nCurrType != Common.Nda.Curve.DataType.Step)
                {
                    if ((bool)this.dataGridViewExportSet.Rows[1].Cells[colLayerCheck.Index].Value
                        && _config.ListStepDataType.Count <= 0)
                    {
                        MessageBox.Show(Resource.exportStepParamEmpty);
                        return false;
                    }
                }
                if (nCurrType != Common.Nda.Curve.DataType.Detail)
                {
                    if ((bool)this.dataGridViewExportSet.Rows[2].Cells[colLayerCheck.Index].Value
                        && _config.ListDetailDataType.Count <= 0)
                    {
                        MessageBox.Show(Resource.exportDetailParamEmpty);
                        return false;
                    }
                }
                // At least one layer must be checked. The (bool) casts assume every check cell
                // already holds a value, as Load sets for all four rows.
                if (!(bool)this.dataGridViewExportSet.Rows[0].Cells[colLayerCheck.Index].Value
                    && !(bool)this.dataGridViewExportSet.Rows[1].Cells[colLayerCheck.Index].Value
                    && !(bool)this.dataGridViewExportSet.Rows[2].Cells[colLayerCheck.Index].Value
                    && !(bool)this.dataGridViewExportSet.Rows[3].Cells[colLayerCheck.Index].Value)
                {
                    MessageBox.Show(Resource.noSelectExportData);
                    return false;
                }

                // In the standalone variant the export folder is created, together with missing
                // parents, before it is accepted.
                if (!_isBtsDa)
                {
                    DirectoryInfo info = new DirectoryInfo(this.txtExportDir.Text);
                    info.Create();
                    if (!info.Exists)
                    {
                        MessageBox.Show(string.Format(Resource1.pathDonotExist, this.txtExportDir.Text));
                        return false;
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
                MessageBox.Show(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Copies the whole screen into _config: the folder (standalone only), the layout from the
        /// radio buttons, each layer's check flag and sheet name, then the shown layer's parameters
        /// and the curves. If anything throws, such as an empty check cell, the message is shown
        /// and false is returned.
        /// </summary>
        bool GetConfigFromDisplay()
        {
            try
            {
                if (!_isBtsDa)
                {
                    _config.Dir = this.txtExportDir.Text;
                }
                if (radioButtonV.Checked)
                {
                    _config.ExportStylee = GFReportConfig.ExportStyle.Vertical;
                }
                else if (radioButtonV2.Checked)
                {
                    _config.ExportStylee = GFReportConfig.ExportStyle.Vertical2;
                }
                else
                {
                    _config.ExportStylee = GFReportConfig.ExportStyle.Horizontal;
                }
                DataGridViewRow dgvRow = dataGridViewExportSet.Rows[0];
                _config.ExportCycle = (bool)dgvRow.Cells[colLayerCheck.Index].Value;
                // A blank sheet-name cell leaves the stored name unchanged instead of clearing it.
                if (dgvRow.Cells[colLayerSheetName.Name].Value != null && !string.IsNullOrWhiteSpace(dgvRow.Cells[colLayerSheetName.Name].Value.ToString()))
                {
                    _config.CycleSheetName = dgvRow.Cells[colLayerSheetName.Name].Value.ToString();
                }
                dgvRow = dataGridViewExportSet.Rows[1];
                _config.ExportStep = (bool)dgvRow.Cells[colLayerCheck.Index].Value;
                if (dgvRow.Cells[colLayerSheetName.Name].Value != null && !string.IsNullOrWhiteSpace(dgvRow.Cells[colLayerSheetName.Name].Value.ToString()))
                {
                    _config.StepSheetName = dgvRow.Cells[colLayerSheetName.Name].Value.ToString();
                }
                dgvRow = dataGridViewExportSet.Rows[2];
                _config.ExportDetail = (bool)dgvRow.Cells[colLayerCheck.Index].Value;
                if (dgvRow.Cells[colLayerSheetName.Name].Value != null && !string.IsNullOrWhiteSpace(dgvRow.Cells[colLayerSheetName.Name].Value.ToString()))
                {
                    _config.RecordSheetName = dgvRow.Cells[colLayerSheetName.Name].Value.ToString();
                }
                dgvRow = dataGridViewExportSet.Rows[3];
                _config.ExportCurve = (bool)dgvRow.Cells[colLayerCheck.Index].Value;
                if (dgvRow.Cells[colLayerSheetName.Name].Value != null && !string.IsNullOrWhiteSpace(dgvRow.Cells[colLayerSheetName.Name].Value.ToString()))
                {
                    _config.GraphSheetName = dgvRow.Cells[colLayerSheetName.Name].Value.ToString();
                }

                // Stores the parameter grid into the layer recorded in _currLayerRowIndex, then
                // records the current row as the shown layer.
                GetCurrParamFromDisplay();

                GetCurveFromDisplay();

                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Pushes _config into every control with _isSetting true. The events raised by writing
        /// check cells, radio buttons and combo indexes therefore do not read half-filled grids
        /// back into _config. It ends by taking the baseline for the unsaved-changes checks.
        /// _isSetting is cleared in finally, even on failure.
        /// </summary>
        bool SetConfigToDisplay()
        {
            try
            {
                _isSetting = true;
                if (!_isBtsDa)
                {
                    this.txtExportDir.Text = _config.Dir;
                }
                // Any style other than the two vertical ones shows as horizontal, matching the
                // fallback in GetConfigFromDisplay.
                switch (_config.ExportStylee)
                {
                    case GFReportConfig.ExportStyle.Vertical:
                        radioButtonV.Checked = true;
                        break;
                    case GFReportConfig.ExportStyle.Vertical2:
                        radioButtonV2.Checked = true;
                        break;
                    default:
                        radioButtonH.Checked = true;
                        break;
                }
                dataGridViewExportSet.Rows[0].Cells[colLayerCheck.Index].Value = _config.ExportCycle;
                dataGridViewExportSet.Rows[1].Cells[colLayerCheck.Index].Value = _config.ExportStep;
                dataGridViewExportSet.Rows[2].Cells[colLayerCheck.Index].Value = _config.ExportDetail;
                dataGridViewExportSet.Rows[3].Cells[colLayerCheck.Index].Value = _config.ExportCurve;

                dataGridViewExportSet.Rows[0].Cells[colLayerSheetName.Index].Value = _config.CycleSheetName;
                dataGridViewExportSet.Rows[1].Cells[colLayerSheetName.Index].Value = _config.StepSheetName;
                dataGridViewExportSet.Rows[2].Cells[colLayerSheetName.Index].Value = _config.RecordSheetName;
                dataGridViewExportSet.Rows[3].Cells[colLayerSheetName.Index].Value = _config.GraphSheetName;

                // Mirrors the file-type handling in btnProgramSet_Click, but does not uncheck the
                // graph row here.
                if (_config.ExportFileType == Common.SystemDA.ExportFileType.Csv)
                {
                    dataGridViewExportSet.Rows[3].Visible = false;
                    colLayerSheetName.Visible = false;
                }
                else
                {
                    dataGridViewExportSet.Rows[3].Visible = true;
                    colLayerSheetName.Visible = true;
                }

                // Setting these indexes can raise cbxGraphType_SelectedIndexChanged. With
                // _isSetting true, that handler only syncs _currGraphType and redraws.
                this.cbxGraphType.SelectedIndex = (int)_config.GraphTypee;
                this.cbxGraphSet.SelectedIndex = (int)_config.GraphModee;
                SetCurrParamToDisplay();

                SetCurveToDisplay();

                _lastConfigJson = JsonConvert.SerializeObject(_config);
                return true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
            finally
            {
                _isSetting = false;
            }
        }

        /// <summary>
        /// Moves the current parameter row up by one. Row 0 is the select-all row, so neither it
        /// nor row 1 can move. The row object is removed and reinserted with its cells and stays
        /// current. The new order is kept because GetParamFromDisplay stores types in grid order.
        /// </summary>
        private void btnUp_Click(object sender, EventArgs e)
        {
            try
            {
                if (dataGridViewParam.CurrentCell == null)
                {
                    return;
                }
                if (dataGridViewParam.CurrentCell.RowIndex <= 1)
                {
                    return;
                }
                DataGridViewRow dgvRow = dataGridViewParam.Rows[dataGridViewParam.CurrentCell.RowIndex];
                int nIndex = dgvRow.Index;
                dataGridViewParam.Rows.Remove(dgvRow);
                dataGridViewParam.Rows.Insert(nIndex - 1, dgvRow);
                dataGridViewParam.CurrentCell = dgvRow.Cells[0];
            }
            catch (Exception ex)
            {
                LogFile.LogErr("btnUp_Click " + ex.ToString());
            }
        }

        /// <summary>
        /// Mirror of btnUp_Click, except that the last row cannot move down. The select-all row is
        /// not guarded here; dataGridViewParam_CurrentCellChanged disables the button on that row
        /// instead.
        /// </summary>
        private void btnDown_Click(object sender, EventArgs e)
        {
            try
            {
                if (dataGridViewParam.CurrentCell == null)
                {
                    return;
                }
                if (dataGridViewParam.CurrentCell.RowIndex == dataGridViewParam.RowCount - 1)
                {
                    return;
                }
                DataGridViewRow dgvRow = dataGridViewParam.Rows[dataGridViewParam.CurrentCell.RowIndex];
                int nIndex = dgvRow.Index;
                dataGridViewParam.Rows.Remove(dgvRow);
                dataGridViewParam.Rows.Insert(nIndex + 1, dgvRow);
                dataGridViewParam.CurrentCell = dgvRow.Cells[0];
            }
            catch (Exception ex)
            {
                LogFile.LogErr("btnDown_Click " + ex.ToString());
            }
        }

        /// <summary>
        /// Keeps the arrows in line with the move rules. Both are off on the select-all row or with
        /// no current cell, up is off on row 1, and down is off on the last row. With 5 rows, row 4
        /// gets up only and row 2 gets both.
        /// </summary>
        private void dataGridViewParam_CurrentCellChanged(object sender, EventArgs e)
        {
            try
            {
                if (dataGridViewParam.CurrentCell == null || dataGridViewParam.CurrentCell.RowIndex == 0)
                {
                    btnUp.Enabled = false;
                    btnDown.Enabled = false;
                }
                else
                {
                    if (dataGridViewParam.CurrentCell.RowIndex <= 1)
                    {
                        btnUp.Enabled = false;
                    }
                    else
                    {
                        btnUp.Enabled = true;
                    }

                    if (dataGridViewParam.CurrentCell.RowIndex == dataGridViewParam.RowCount - 1)
                    {
                        btnDown.Enabled = false;
                    }
                    else
                    {
                        btnDown.Enabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr("dataGridViewParam_CurrentCellChanged " + ex.ToString());
            }
        }

        /// <summary>
        /// Commits a checkbox click at once, so CellValueChanged fires on the click instead of when
        /// the cell loses focus.
        /// </summary>
        private void dataGridViewExportSet_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            try
            {
                if (dataGridViewExportSet.IsCurrentCellDirty)
                {
                    dataGridViewExportSet.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// In CSV mode only one layer may be checked, so checking a row unchecks all the others.
        /// Unchecking is left alone, so no layer being checked is possible; OnApply catches that
        /// case.
        /// </summary>
        private void dataGridViewExportSet_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (_dataGridViewExportSet_CellValueChanging)
                {
                    return;
                }
                _dataGridViewExportSet_CellValueChanging = true;

                // ExportFileType is read from _config, so the rule follows the last setting
                // applied through GFConfigForm or a loaded scheme.
                if (_config.ExportFileType == SystemDA.ExportFileType.Csv &&
                    e.ColumnIndex == colLayerCheck.Index &&
                    (bool)dataGridViewExportSet.Rows[e.RowIndex].Cells[e.ColumnIndex].Value)
                {
                    for (int nIndex = 0; nIndex < dataGridViewExportSet.RowCount; nIndex++)
                    {
                        if (nIndex != e.RowIndex)
                        {
                            dataGridViewExportSet.Rows[nIndex].Cells[e.ColumnIndex].Value = false;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
            finally
            {
                _dataGridViewExportSet_CellValueChanging = false;
            }
        }

        /// <summary>
        /// Both row changes and graph-type changes go through OnCurrModeChange.
        /// </summary>
        private void dataGridViewExportSet_CurrentCellChanged(object sender, EventArgs e)
        {
            OnCurrModeChange(sender, e);
        }

        /// <summary>
        /// Casts the current row to DataType. Data layers show the parameter grid and the layout
        /// template. The graph layer shows the graph group with a picture template: the chart
        /// picture for cbxGraphType index 1, the graph picture otherwise. OnCurrLayerChanged then
        /// swaps the grid contents.
        /// </summary>
        void OnCurrModeChange(object sender, EventArgs e)
        {
            if (this.dataGridViewExportSet.CurrentCell == null)
            {
                return;
            }
            Common.Nda.Curve.DataType dtDataType = (Common.Nda.Curve.DataType)this.dataGridViewExportSet.CurrentCell.RowIndex;
            if (dtDataType == Common.Nda.Curve.DataType.Cycle
                    || dtDataType == Common.Nda.Curve.DataType.Step
                    || dtDataType == Common.Nda.Curve.DataType.Detail)
            {
                gbExportParam.Visible = true;
                gpGraph.Visible = false;
                gbExportMode.Visible = true;
                gbExportModeChart.Visible = false;
                gbExportModeGraph.Visible = false;
            }
            else if (dtDataType == Common.Nda.Curve.DataType.Graph)
            {
                gbExportParam.Visible = false;
                gpGraph.Visible = true;
                gbExportMode.Visible = false;
                if (cbxGraphType.SelectedIndex == 1)
                {
                    gbExportModeChart.Visible = true;
                    gbExportModeGraph.Visible = false;
                }
                else
                {
                    gbExportModeChart.Visible = false;
                    gbExportModeGraph.Visible = true;
                }
            }

            OnCurrLayerChanged(sender, e);
        }

        /// <summary>
        /// Fills the read-only template grid with a sample of the chosen layout, using fixed labels
        /// and random values; _config is not read. Next(1000, 1100) / 1000.0 gives 1.000 to 1.099,
        /// printed with four decimals such as 1.0420, and Next(3500, 3600) gives 3.5000 to 3.5990.
        /// </summary>
        void RefreshPreview()
        {
            foreach (DataGridViewRow dgvRow in dataGridViewMode.Rows)
            {
                foreach (DataGridViewCell cell in dgvRow.Cells)
                {
                    cell.Value = null;
                }
            }
            // Cells are blanked first, and each branch then resets RowCount to 0 before setting
            // its size, so no values from the previous layout remain.
            Random r1 = new Random();
            if (radioButtonH.Checked)
            {
                // Horizontal layout: two channels side by side, with labels in columns A and E,
                // one header row and four sample steps under each.
                this.dataGridViewMode.RowCount = 0;
                this.dataGridViewMode.RowCount = 6;
                dataGridViewMode.Rows[0].Cells[0].Value = "CH1-1";
                dataGridViewMode.Rows[0].Cells[4].Value = "CH1-2";
                dataGridViewMode.Rows[1].Cells[0].Value = Resource.seqID;
                dataGridViewMode.Rows[1].Cells[1].Value = Resource.stepType;
                dataGridViewMode.Rows[1].Cells[2].Value = Resource.curr + "(" + "A" + ")";
                dataGridViewMode.Rows[1].Cells[3].Value = Resource.volt + "(" + "V" + ")";
                dataGridViewMode.Rows[1].Cells[4].Value = Resource.seqID;
                dataGridViewMode.Rows[1].Cells[5].Value = Resource.stepType;
                dataGridViewMode.Rows[1].Cells[6].Value = Resource.curr + "(" + "A" + ")";
                dataGridViewMode.Rows[1].Cells[7].Value = Resource.volt + "(" + "V" + ")";
                for (int i = 2; i < 6; i++)
                {
                    dataGridViewMode.Rows[i].Cells[0].Value = i - 1;
                    dataGridViewMode.Rows[i].Cells[1].Value = Resource.CCChg;
                    dataGridViewMode.Rows[i].Cells[2].Value = string.Format("{0:F4}", r1.Next(1000, 1100) / 1000.0);
                    dataGridViewMode.Rows[i].Cells[3].Value = string.Format("{0:F4}", r1.Next(3500, 3600) / 1000.0);
                    dataGridViewMode.Rows[i].Cells[4].Value = i - 1;
                    dataGridViewMode.Rows[i].Cells[5].Value = Resource.CCChg;
                    dataGridViewMode.Rows[i].Cells[6].Value = string.Format("{0:F4}", r1.Next(1000, 1100) / 1000.0);
                    dataGridViewMode.Rows[i].Cells[7].Value = string.Format("{0:F4}", r1.Next(3500, 3600) / 1000.0);
                }
            }
            else if (radioButtonV.Checked)
            {
                // Vertical layout: one header row, then each channel's label in column A beside
                // its two sample steps, stacked below each other.
                this.dataGridViewMode.RowCount = 0;
                this.dataGridViewMode.RowCount = 6;
                dataGridViewMode.Rows[0].Cells[1].Value = Resource.seqID;
                dataGridViewMode.Rows[0].Cells[2].Value = Resource.stepType;
                dataGridViewMode.Rows[0].Cells[3].Value = Resource.curr + "(" + "A" + ")";
                dataGridViewMode.Rows[0].Cells[4].Value = Resource.volt + "(" + "V" + ")";
                dataGridViewMode.Rows[1].Cells[0].Value = "CH1-" + 1;
                for (int i = 1; i < 3; i++)
                {
                    dataGridViewMode.Rows[i].Cells[1].Value = i;
                    dataGridViewMode.Rows[i].Cells[2].Value = Resource.CCChg;
                    dataGridViewMode.Rows[i].Cells[3].Value = string.Format("{0:F4}", r1.Next(1000, 1100) / 1000.0);
                    dataGridViewMode.Rows[i].Cells[4].Value = string.Format("{0:F4}", r1.Next(3500, 3600) / 1000.0);
                }
                dataGridViewMode.Rows[3].Cells[0].Value = "CH1-" + 2;
                for (int i = 3; i < 5; i++)
                {
                    dataGridViewMode.Rows[i].Cells[1].Value = i - 2;
                    dataGridViewMode.Rows[i].Cells[2].Value = Resource.CCChg;
                    dataGridViewMode.Rows[i].Cells[3].Value = string.Format("{0:F4}", r1.Next(1000, 1100) / 1000.0);
                    dataGridViewMode.Rows[i].Cells[4].Value = string.Format("{0:F4}", r1.Next(3500, 3600) / 1000.0);
                }
            }
            else
            {
                // The second vertical layout depends on the selected layer. The cycle and step
                // rows give one row per channel with two cycles across; any other row gives two
                // stacked channel blocks, each a header plus two records.
                if (dataGridViewExportSet.CurrentCell != null &&
                    (dataGridViewExportSet.CurrentCell.RowIndex == 0 || dataGridViewExportSet.CurrentCell.RowIndex == 1)
                    )
                {
                    this.dataGridViewMode.RowCount = 0;
                    this.dataGridViewMode.RowCount = 6;
                    dataGridViewMode.Rows[0].Cells[1].Value = Resource.cycleID;
                    dataGridViewMode.Rows[0].Cells[2].Value = Resource.ccap + "(" + "Ah" + ")";
                    dataGridViewMode.Rows[0].Cells[3].Value = Resource.dchgCap + "(" + "Ah" + ")";
                    dataGridViewMode.Rows[0].Cells[4].Value = Resource.cycleID;
                    dataGridViewMode.Rows[0].Cells[5].Value = Resource.ccap + "(" + "Ah" + ")";
                    dataGridViewMode.Rows[0].Cells[6].Value = Resource.dchgCap + "(" + "Ah" + ")";
                    for (int i = 1; i < 6; i++)
                    {
                        dataGridViewMode.Rows[i].Cells[0].Value = "CH1-" + i;
                        dataGridViewMode.Rows[i].Cells[1].Value = "1";
                        dataGridViewMode.Rows[i].Cells[2].Value = string.Format("{0:F4}", r1.Next(1000, 1100) / 1000.0);
                        dataGridViewMode.Rows[i].Cells[3].Value = string.Format("{0:F4}", r1.Next(1000, 1100) / 1000.0);
                        dataGridViewMode.Rows[i].Cells[4].Value = "2";
                        dataGridViewMode.Rows[i].Cells[5].Value = string.Format("{0:F4}", r1.Next(1000, 1100) / 1000.0);
                        dataGridViewMode.Rows[i].Cells[6].Value = string.Format("{0:F4}", r1.Next(1000, 1100) / 1000.0);
                    }
                }
                else
                {
                    this.dataGridViewMode.RowCount = 0;
                    this.dataGridViewMode.RowCount = 8;
                    dataGridViewMode.Rows[0].Cells[0].Value = "CH1-1";
                    dataGridViewMode.Rows[1].Cells[0].Value = Resource.index;
                    dataGridViewMode.Rows[1].Cells[1].Value = Resource.stepIndex;
                    dataGridViewMode.Rows[1].Cells[2].Value = Resource.cycleID;
                    dataGridViewMode.Rows[1].Cells[3].Value = Resource.curr + "(" + "mA" + ")";
                    dataGridViewMode.Rows[1].Cells[4].Value = Resource.index;
                    dataGridViewMode.Rows[1].Cells[5].Value = Resource.stepIndex;
                    dataGridViewMode.Rows[1].Cells[6].Value = Resource.cycleID;
                    dataGridViewMode.Rows[1].Cells[7].Value = Resource.curr + "(" + "mA" + ")";
                    dataGridViewMode.Rows[2].Cells[0].Value = "1";
                    dataGridViewMode.Rows[2].Cells[1].Value = "1";
                    dataGridViewMode.Rows[2].Cells[2].Value = "1";
                    dataGridViewMode.Rows[2].Cells[3].Value = string.Format("{0:F4}", r1.Next(1000, 1100) / 1000.0);
                    dataGridViewMode.Rows[2].Cells[4].Value = "10";
                    dataGridViewMode.Rows[2].Cells[5].Value = "2";
                    dataGridViewMode.Rows[2].Cells[6].Value = "1";
                    dataGridViewMode.Rows[2].Cells[7].Value = string.Format("{0:F4}", r1.Next(1000, 1100) / 1000.0);

                    dataGridViewMode.Rows[3].Cells[0].Value = "2";
                    dataGridViewMode.Rows[3].Cells[1].Value = "1";
                    dataGridViewMode.Rows[3].Cells[2].Value = "1";
                    dataGridViewMode.Rows[3].Cells[3].Value = string.Format("{0:F4}", r1.Next(1000, 1100) / 1000.0);
                    dataGridViewMode.Rows[3].Cells[4].Value = "11";
                    dataGridViewMode.Rows[3].Cells[5].Value = "2";
                    dataGridViewMode.Rows[3].Cells[6].Value = "1";
                    dataGridViewMode.Rows[3].Cells[7].Value = string.Format("{0:F4}", r1.Next(1000, 1100) / 1000.0);
                    dataGridViewMode.Rows[4].Cells[0].Value = "CH1-2";
                    dataGridViewMode.Rows[5].Cells[0].Value = Resource.index;
                    dataGridViewMode.Rows[5].Cells[1].Value = Resource.stepIndex;
                    dataGridViewMode.Rows[5].Cells[2].Value = Resource.cycleID;
                    dataGridViewMode.Rows[5].Cells[3].Value = Resource.curr + "(" + "mA" + ")";
                    dataGridViewMode.Rows[5].Cells[4].Value = Resource.index;
                    dataGridViewMode.Rows[5].Cells[5].Value = Resource.stepIndex;
                    dataGridViewMode.Rows[5].Cells[6].Value = Resource.cycleID;
                    dataGridViewMode.Rows[5].Cells[7].Value = Resource.curr + "(" + "mA" + ")";
                    dataGridViewMode.Rows[6].Cells[0].Value = "1";
                    dataGridViewMode.Rows[6].Cells[1].Value = "1";
                    dataGridViewMode.Rows[6].Cells[2].Value = "1";
                    dataGridViewMode.Rows[6].Cells[3].Value = string.Format("{0:F4}", r1.Next(1000, 1100) / 1000.0);
                    dataGridViewMode.Rows[6].Cells[4].Value = "10";
                    dataGridViewMode.Rows[6].Cells[5].Value = "2";
                    dataGridViewMode.Rows[6].Cells[6].Value = "1";
                    dataGridViewMode.Rows[6].Cells[7].Value = string.Format("{0:F4}", r1.Next(1000, 1100) / 1000.0);

                    dataGridViewMode.Rows[7].Cells[0].Value = "2";
                    dataGridViewMode.Rows[7].Cells[1].Value = "1";
                    dataGridViewMode.Rows[7].Cells[2].Value = "1";
                    dataGridViewMode.Rows[7].Cells[3].Value = string.Format("{0:F4}", r1.Next(1000, 1100) / 1000.0);
                    dataGridViewMode.Rows[7].Cells[4].Value = "11";
                    dataGridViewMode.Rows[7].Cells[5].Value = "2";
                    dataGridViewMode.Rows[7].Cells[6].Value = "1";
                    dataGridViewMode.Rows[7].Cells[7].Value = string.Format("{0:F4}", r1.Next(1000, 1100) / 1000.0);
                }
            }
        }

        /// <summary>
        /// A radio switch raises CheckedChanged on both the old and the new button, so the preview
        /// is rebuilt twice. The second pass sees the final state.
        /// </summary>
        private void radioButtonH_CheckedChanged(object sender, EventArgs e)
        {
            RefreshPreview();
        }

        private void radioButtonV_CheckedChanged(object sender, EventArgs e)
        {
            RefreshPreview();
        }

        private void radioButtonV2_CheckedChanged(object sender, EventArgs e)
        {
            RefreshPreview();
        }

        /// <summary>
        /// Swaps the shared parameter grid. Outside SetConfigToDisplay, the grid is first stored
        /// into the previously shown layer; then the preview and the new layer's grid are rebuilt.
        /// While setting, only _currGraphType is synced, since the grid holds no edits to keep.
        /// </summary>
        private void OnCurrLayerChanged(object sender, EventArgs e)
        {
            if (!_isSetting)
            {
                GetCurrParamFromDisplay();
            }
            else
            {
                _currGraphType = cbxGraphType.SelectedIndex;
            }

            RefreshPreview();

            SetCurrParamToDisplay();
        }

        /// <summary>
        /// Stores into the layer named by _currLayerRowIndex, not the current row, because when
        /// CurrentCellChanged fires the grid still shows the previous layer. Switching from step
        /// (1) to record (2), for example, saves the grid into the step lists and then sets
        /// _currLayerRowIndex to 2.
        /// </summary>
        void GetCurrParamFromDisplay()
        {
            if (dataGridViewExportSet.CurrentCell == null)
            {
                return;
            }
            if (_currLayerRowIndex == (int)Common.Nda.Curve.DataType.Cycle)
            {
                GetParamFromDisplay(_config.ListCycleDataType, _config.ListAllCycleDataType, _config.DicCycleCustom);
            }
            else if (_currLayerRowIndex == (int)Common.Nda.Curve.DataType.Step)
            {
                GetParamFromDisplay(_config.ListStepDataType, _config.ListAllStepDataType, _config.DicStepCustom);
            }
            else if (_currLayerRowIndex == (int)Common.Nda.Curve.DataType.Detail)
            {
                GetParamFromDisplay(_config.ListDetailDataType, _config.ListAllDetailDataType, _config.DicDetailCustom);
            }
            else
            {
                GetCurveFromDisplay();
            }

            // Both trackers now point at what is on screen, so the next call stores into the right
            // place.
            _currLayerRowIndex = dataGridViewExportSet.CurrentCell.RowIndex;
            _currGraphType = cbxGraphType.SelectedIndex;
        }

        /// <summary>
        /// Rebuilds one layer's three collections from the grid: every parameter in display order,
        /// the checked subset, and the non-blank custom names. Clearing a custom name removes its
        /// entry from the dictionary.
        /// </summary>
        void GetParamFromDisplay(List<Common.Nda.Curve.AxisType> listDataType, List<Common.Nda.Curve.AxisType> listAllDataType, Dictionary<Common.Nda.Curve.AxisType, string> dicCycleCustom)
        {
            listDataType.Clear();
            listAllDataType.Clear();
            dicCycleCustom.Clear();
            foreach (DataGridViewRow dgvRow in dataGridViewParam.Rows)
            {
                Common.Nda.Curve.AxisTypeItem item = dgvRow.Cells[colParamValue.Index].Value as Common.Nda.Curve.AxisTypeItem;
                // The select-all row carries AxisType.NONE and is skipped.
                if (item == null || item.T == Common.Nda.Curve.AxisType.NONE)
                {
                    continue;
                }
                listAllDataType.Add(item.T);
                if ((bool)dgvRow.Cells[colParamCheck.Index].Value == true)
                {
                    listDataType.Add(item.T);
                }
                if (dgvRow.Cells[colParamCustom.Index].Value != null && !string.IsNullOrWhiteSpace(dgvRow.Cells[colParamCustom.Index].Value.ToString()))
                {
                    dicCycleCustom[item.T] = dgvRow.Cells[colParamCustom.Index].Value.ToString();
                }
            }
        }

        /// <summary>
        /// Fills the grid for the current row. The full list is the scheme's saved order followed
        /// by any default types it lacks. The graph row shows curves instead.
        /// </summary>
        void SetCurrParamToDisplay()
        {
            if (dataGridViewExportSet.CurrentCell == null)
            {
                return;
            }
            if (dataGridViewExportSet.CurrentCell.RowIndex == (int)Common.Nda.Curve.DataType.Cycle)
            {
                List<Common.Nda.Curve.AxisType> listAllDataType = GetAllDataType(_config.ListAllCycleDataType,
                    GFReportConfig.AllCycleDataType);
                SetParamToDisplay(_config.ListCycleDataType, listAllDataType, _config.DicCycleCustom);
            }
            else if (dataGridViewExportSet.CurrentCell.RowIndex == (int)Common.Nda.Curve.DataType.Step)
            {
                List<Common.Nda.Curve.AxisType> listAllDataType = GetAllDataType(_config.ListAllStepDataType,
                    GFReportConfig.AllStepDataType);
                SetParamToDisplay(_config.ListStepDataType, listAllDataType, _config.DicStepCustom);
            }
            else if (dataGridViewExportSet.CurrentCell.RowIndex == (int)Common.Nda.Curve.DataType.Detail)
            {
                List<Common.Nda.Curve.AxisType> listAllDataType;
                // Record data takes its defaults from a separate list when the system starts in
                // the TESLA mode.
                if (_sysConfig.sysSet.StartModee == SystemSet.StartMode.TESLA)
                {
                    listAllDataType = GetAllDataType(_config.ListAllDetailDataType,
                    GFReportConfig.AllDetailDataTypePrivibex);
                }
                else
                {
                    listAllDataType = GetAllDataType(_config.ListAllDetailDataType,
                    GFReportConfig.AllDetailDataType);
                }
                
                SetParamToDisplay(_config.ListDetailDataType, listAllDataType, _config.DicDetailCustom);
            }
            else
            {
                SetCurveToDisplay();
            }
        }

        /// <summary>
        /// Merges without duplicates, keeping the first list's order first. Saved [Volt, Curr] with
        /// defaults [Curr, Volt, Capa] gives [Volt, Curr, Capa]. Saved types that are missing from
        /// the defaults are kept.
        /// </summary>
        List<Common.Nda.Curve.AxisType> GetAllDataType(List<Common.Nda.Curve.AxisType> listAllDataType1,
            List<Common.Nda.Curve.AxisType> listAllDataTyp2)
        {
            List<Common.Nda.Curve.AxisType> listAllDataType = new List<Common.Nda.Curve.AxisType>();
            listAllDataType.AddRange(listAllDataType1);
            foreach (Common.Nda.Curve.AxisType nType in listAllDataTyp2)
            {
                if (!listAllDataType.Contains(nType))
                {
                    listAllDataType.Add(nType);
                }
            }
            return listAllDataType;
        }

        /// <summary>
        /// Row 0 is the select-all row, with AxisType.NONE and a read-only custom-name cell; row n
        /// holds listAllDataType[n-1]. Each check written here raises
        /// dataGridViewParam_CellValueChanged, and after the last write row 0 is checked only if
        /// every parameter is.
        /// </summary>
        void SetParamToDisplay(List<Common.Nda.Curve.AxisType> listDataType, List<Common.Nda.Curve.AxisType> listAllDataType, Dictionary<Common.Nda.Curve.AxisType, string> dicCustom)
        {
            // Setting RowCount adds or removes rows at the end; existing rows keep their cells
            // until they are overwritten below.
            dataGridViewParam.RowCount = listAllDataType.Count + 1;
            for (int nIndex = 0; nIndex < dataGridViewParam.RowCount; nIndex++)
            {
                Common.Nda.Curve.AxisType nType = Common.Nda.Curve.AxisType.NONE;
                if (nIndex != 0)
                {
                    nType = listAllDataType[nIndex - 1];
                }
                DataGridViewRow dgvRow = dataGridViewParam.Rows[nIndex];
                // The index column shows row+1, so the first real parameter is numbered 2.
                dgvRow.Cells[colParamIndex.Index].Value = nIndex + 1;
                dgvRow.Cells[colParamValue.Index].Value = new Common.Nda.Curve.AxisTypeItem() { T = nType };
                if (nIndex == 0)
                {
                    dgvRow.Cells[colParamCustom.Index].ReadOnly = true;
                }
                else
                {
                    if (listDataType.Contains(nType))
                    {
                        dgvRow.Cells[colParamCheck.Index].Value = true;
                    }
                    else
                    {
                        dgvRow.Cells[colParamCheck.Index].Value = false;
                    }
                    if (dicCustom.ContainsKey(nType))
                    {
                        dgvRow.Cells[colParamCustom.Index].Value = dicCustom[nType];
                    }
                    else
                    {
                        dgvRow.Cells[colParamCustom.Index].Value = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Keeps the select-all row consistent with the rest. Toggling row 0 copies its value to
        /// every row. Unchecking any other row clears row 0. Checking one sets row 0 only if no row
        /// from 1 onward is empty or unchecked. Other columns and header clicks are ignored.
        /// </summary>
        private void dataGridViewParam_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.RowIndex < 0)
                {
                    return;
                }
                if (e.ColumnIndex != colParamCheck.Index)
                {
                    return;
                }

                if (_isChangingSelect)
                {
                    return;
                }
                _isChangingSelect = true;

                bool bSucceed = (bool)dataGridViewParam.Rows[e.RowIndex].Cells[e.ColumnIndex].Value;
                // Row 0 drives the others. Each write below raises this event again, and the guard
                // ignores it.
                if (e.RowIndex == 0)
                {
                    for (int nIndex = 1; nIndex < dataGridViewParam.RowCount; nIndex++)
                    {
                        dataGridViewParam.Rows[nIndex].Cells[colParamCheck.Index].Value = bSucceed;
                    }
                }
                else
                {
                    if (!bSucceed)
                    {
                        dataGridViewParam.Rows[0].Cells[colParamCheck.Index].Value = false;
                    }
                    else
                    {
                        for (int nIndex = 1; nIndex < dataGridViewParam.RowCount; nIndex++)
                        {
                            if (dataGridViewParam.Rows[nIndex].Cells[colParamCheck.Index].Value == null ||
                                !(bool)dataGridViewParam.Rows[nIndex].Cells[colParamCheck.Index].Value)
                            {
                                bSucceed = false;
                                break;
                            }
                        }
                        dataGridViewParam.Rows[0].Cells[colParamCheck.Index].Value = bSucceed;
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr("dataGridViewParam_CellValueChanged " + ex.ToString());
            }
            finally
            {
                _isChangingSelect = false;
            }
        }

        private void dataGridViewParam_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            try
            {
                if (dataGridViewParam.IsCurrentCellDirty)
                {
                    dataGridViewParam.CommitEdit(DataGridViewDataErrorContexts.Commit);
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr("dataGridViewParam_CurrentCellDirtyStateChanged " + ex.ToString());
            }
        }

        /// <summary>
        /// OnCurrModeChange already ends in OnCurrLayerChanged, so the swap runs twice. When the
        /// graph layer is shown, the second pass stores and redraws a grid that already matches the
        /// new type.
        /// </summary>
        private void cbxGraphType_SelectedIndexChanged(object sender, EventArgs e)
        {
            OnCurrModeChange(sender, e);
            OnCurrLayerChanged(sender, e);
        }

        /// <summary>
        /// Shows ListCurve for the BTSDA graph type and ListLineChart otherwise, numbering rows
        /// from 1. The name cell holds the CurveParam object itself, which GetCurveFromDisplay
        /// reads back.
        /// </summary>
        void SetCurveToDisplay()
        {
            if (_config.GraphTypee == GFReportConfig.GraphType.BTSDA)
            {
                dataGridViewGraph.RowCount = _config.ListCurve.Count;
                for (int nIndex = 0; nIndex < dataGridViewGraph.RowCount; nIndex++)
                {
                    DataGridViewRow dgvRow = dataGridViewGraph.Rows[nIndex];
                    dgvRow.Cells[colCurveIndex.Index].Value = nIndex + 1;
                    dgvRow.Cells[colCurveName.Index].Value = _config.ListCurve[nIndex];
                }
            }
            else
            {
                dataGridViewGraph.RowCount = _config.ListLineChart.Count;
                for (int nIndex = 0; nIndex < dataGridViewGraph.RowCount; nIndex++)
                {
                    DataGridViewRow dgvRow = dataGridViewGraph.Rows[nIndex];
                    dgvRow.Cells[colCurveIndex.Index].Value = nIndex + 1;
                    dgvRow.Cells[colCurveName.Index].Value = _config.ListLineChart[nIndex];
                }
            }
        }

        /// <summary>
        /// Skipped while SetConfigToDisplay runs. The combo values are stored as the new type and
        /// mode, but the grid rows go to the list for _currGraphType, the type the grid was filled
        /// for. Cells that do not hold a CurveParam are dropped.
        /// </summary>
        void GetCurveFromDisplay()
        {
            if (_isSetting)
            {
                return;
            }
            _config.GraphTypee = (GFReportConfig.GraphType)cbxGraphType.SelectedIndex;
            _config.GraphModee = (GFReportConfig.GraphMode)cbxGraphSet.SelectedIndex;
            if (_currGraphType == 0)
            {
                _config.ListCurve.Clear();
                foreach (DataGridViewRow dgvRow in dataGridViewGraph.Rows)
                {
                    CurveParam curve = dgvRow.Cells[colCurveName.Index].Value as CurveParam;
                    if (curve != null)
                    {
                        _config.ListCurve.Add(curve);
                    }
                }
            }
            else
            {
                _config.ListLineChart.Clear();
                foreach (DataGridViewRow dgvRow in dataGridViewGraph.Rows)
                {
                    CurveParam curve = dgvRow.Cells[colCurveName.Index].Value as CurveParam;
                    if (curve != null)
                    {
                        _config.ListLineChart.Add(curve);
                    }
                }
            }
        }

        /// <summary>
        /// Edits the curve list of the selected graph type in a dialog. The dictionary lists, for
        /// each X axis offered, the Y axes it may be paired with.
        /// </summary>
        private void btnCurveSet_Click(object sender, EventArgs e)
        {
            NdcFile file = null;
            try
            {
                Dictionary<Common.Nda.Curve.AxisType, Common.Nda.Curve.AxisType[]> dicX = new Dictionary<Common.Nda.Curve.AxisType, Common.Nda.Curve.AxisType[]>()
                {
                    {
                        Common.Nda.Curve.AxisType.TimeRel,
                        new Common.Nda.Curve.AxisType[] { Common.Nda.Curve.AxisType.Energy, Common.Nda.Curve.AxisType.Capa, Common.Nda.Curve.AxisType.Volt, Common.Nda.Curve.AxisType.Curr, Common.Nda.Curve.AxisType.Tepr, Common.Nda.Curve.AxisType.VoltD, Common.Nda.Curve.AxisType.TimeAbs, Common.Nda.Curve.AxisType.Pressure, Common.Nda.Curve.AxisType.MSecTime, Common.Nda.Curve.AxisType.Density }
                    },
                    {
                        Common.Nda.Curve.AxisType.Capa,
                        new Common.Nda.Curve.AxisType[] { Common.Nda.Curve.AxisType.Energy, Common.Nda.Curve.AxisType.Volt, Common.Nda.Curve.AxisType.Curr, Common.Nda.Curve.AxisType.VoltD, Common.Nda.Curve.AxisType.TimeAbs, Common.Nda.Curve.AxisType.MSecTime, Common.Nda.Curve.AxisType.Density }
                    },
                    {
                        Common.Nda.Curve.AxisType.Volt,
                        new Common.Nda.Curve.AxisType[] { Common.Nda.Curve.AxisType.Energy, Common.Nda.Curve.AxisType.Capa, Common.Nda.Curve.AxisType.Curr, Common.Nda.Curve.AxisType.VoltD, Common.Nda.Curve.AxisType.TimeAbs, Common.Nda.Curve.AxisType.MSecTime, Common.Nda.Curve.AxisType.Density }
                    },
                    {
                        Common.Nda.Curve.AxisType.Curr,
                        new Common.Nda.Curve.AxisType[] { Common.Nda.Curve.AxisType.Energy, Common.Nda.Curve.AxisType.Capa, Common.Nda.Curve.AxisType.Volt, Common.Nda.Curve.AxisType.TimeAbs, Common.Nda.Curve.AxisType.MSecTime, Common.Nda.Curve.AxisType.Density }
                    },
                    {
                        Common.Nda.Curve.AxisType.VoltD,
                        new Common.Nda.Curve.AxisType[] { Common.Nda.Curve.AxisType.Energy, Common.Nda.Curve.AxisType.Capa, Common.Nda.Curve.AxisType.Volt, Common.Nda.Curve.AxisType.TimeAbs, Common.Nda.Curve.AxisType.MSecTime, Common.Nda.Curve.AxisType.Density }
                    },
                    {
                        Common.Nda.Curve.AxisType.TimeAbs,
                        new Common.Nda.Curve.AxisType[] { Common.Nda.Curve.AxisType.Energy, Common.Nda.Curve.AxisType.Capa, Common.Nda.Curve.AxisType.Volt, Common.Nda.Curve.AxisType.Curr, Common.Nda.Curve.AxisType.VoltD, Common.Nda.Curve.AxisType.Density }
                    },
                    {
                        Common.Nda.Curve.AxisType.MSecTime,
                        new Common.Nda.Curve.AxisType[] { Common.Nda.Curve.AxisType.Energy, Common.Nda.Curve.AxisType.Capa, Common.Nda.Curve.AxisType.Volt, Common.Nda.Curve.AxisType.Curr, Common.Nda.Curve.AxisType.VoltD, Common.Nda.Curve.AxisType.Density }
                    },
                    {
                        Common.Nda.Curve.AxisType.Density,
                        new Common.Nda.Curve.AxisType[] { Common.Nda.Curve.AxisType.Energy, Common.Nda.Curve.AxisType.Capa, Common.Nda.Curve.AxisType.Volt, Common.Nda.Curve.AxisType.Curr, Common.Nda.Curve.AxisType.VoltD, Common.Nda.Curve.AxisType.TimeAbs, Common.Nda.Curve.AxisType.MSecTime }
                    },
                    {
                        Common.Nda.Curve.AxisType.PowerRel,
                        new Common.Nda.Curve.AxisType[] { Common.Nda.Curve.AxisType.Energy, Common.Nda.Curve.AxisType.ChgCapa, Common.Nda.Curve.AxisType.DchgCapa, Common.Nda.Curve.AxisType.Tepr, Common.Nda.Curve.AxisType.ChgEnergy, Common.Nda.Curve.AxisType.DchgEnergy, Common.Nda.Curve.AxisType.ChgTime, Common.Nda.Curve.AxisType.DchgTime, Common.Nda.Curve.AxisType.Pressure, Common.Nda.Curve.AxisType.ChgMidVolt, Common.Nda.Curve.AxisType.DchgMidVolt, Common.Nda.Curve.AxisType.CapaRetention, Common.Nda.Curve.AxisType.Efficiency, Common.Nda.Curve.AxisType.PlatformCapa, Common.Nda.Curve.AxisType.Dcir, Common.Nda.Curve.AxisType.ChgPower, Common.Nda.Curve.AxisType.DchgPower, Common.Nda.Curve.AxisType.EndTepr }
                    }
                };
                if (cbxGraphType.SelectedIndex == 0)
                {
                    // For BTSDA graphs, the dialog gets the first channel's data file, or null
                    // when no channels were supplied. On OK, its list replaces _config.ListCurve.
                    if (_listChl.Count > 0)
                    {
                        file = ExportGfRreportBase.OpenSigleNdc(_listChl[0], _isCurrTest);
                    }
                    CurverConfigWnd curveWnd = new CurverConfigWnd(file);
                    curveWnd.YAxis = dicX;
                    curveWnd.AuxCurve = false;
                    curveWnd.ListCurve.AddRange(_config.ListCurve);
                    if (curveWnd.ShowDialog() == DialogResult.OK)
                    {
                        _config.ListCurve = curveWnd.ListCurve;
                        SetCurveToDisplay();
                    }
                }
                else
                {
                    LineChartConfig lineChartType = new LineChartConfig();
                    lineChartType.YAxis = dicX;
                    lineChartType.ListCurve.AddRange(_config.ListLineChart);
                    if (lineChartType.ShowDialog() == DialogResult.OK)
                    {
                        _config.ListLineChart = lineChartType.ListCurve;
                        SetCurveToDisplay();
                        // Line charts may need parameters that the cycle and record layers do not
                        // export yet, so CheckChartParam offers to add them.
                        CheckChartParam();
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr("btnCurveSet_Click" + ex.ToString());
            }
            finally
            {
                // The data file opened for the dialog is closed even if the dialog throws.
                if (file != null)
                {
                    file.CloseFile();
                }
            }
        }

        /// <summary>
        /// 自定义中文折线图，需要更改导出参数，先将需要使用到的导出参数选择在循环、记录上
        /// </summary>
        /// <returns></returns>
        bool CheckChartParam()
        {
            // Stores the grid first, so the selected-parameter lists match the screen. It returns
            // at once unless _config marks curves as exported as line charts.
            GetCurrParamFromDisplay();
            if (!_config.ExportCurve || _config.GraphTypee != GFReportConfig.GraphType.LineChart)
            {
                return true;
            }
            // Splits the axes used by all line charts. Charts with a PowerRel X axis need
            // cycle-layer parameters; all others need record-layer parameters. Each list holds
            // each type once.
            List<Common.Nda.Curve.AxisType> listCycle = new List<Common.Nda.Curve.AxisType>();
            List<Common.Nda.Curve.AxisType> listPower = new List<Common.Nda.Curve.AxisType>();
            foreach (CurveParam curve in _config.ListLineChart)
            {
                if (curve.XType == Common.Nda.Curve.AxisType.PowerRel)
                {
                    if (!listPower.Contains(curve.XType))
                    {
                        listPower.Add(curve.XType);
                    }
                    foreach (CurveLineParam lineItem in curve.ListYLine)
                    {
                        if (!listPower.Contains(lineItem.AxisType))
                        {
                            listPower.Add(lineItem.AxisType);
                        }
                    }
                }
                else
                {
                    Common.Nda.Curve.AxisType nXType = curve.XType;
                    // TimeRel1 is counted as TimeRel when record parameters are collected.
                    if (nXType == Common.Nda.Curve.AxisType.TimeRel1)
                    {
                        nXType = Common.Nda.Curve.AxisType.TimeRel;
                    }
                    if (!listCycle.Contains(nXType))
                    {
                        listCycle.Add(nXType);
                    }
                    foreach (CurveLineParam lineItem in curve.ListYLine)
                    {
                        if (!listCycle.Contains(lineItem.AxisType))
                        {
                            listCycle.Add(lineItem.AxisType);
                        }
                    }
                }
            }
            // Lists missing types by display name, each followed by "、": every needed type if the
            // layer is unchecked, otherwise only those not selected. Trim('、') later drops the
            // trailing separator, so "A、B、" becomes "A、B".
            string strCycle = string.Empty;
            if (listPower.Count > 0)
            {
                if (!(bool)this.dataGridViewExportSet.Rows[0].Cells[colLayerCheck.Index].Value)
                {
                    foreach (Common.Nda.Curve.AxisType nType in listPower)
                    {
                        strCycle += Common.Nda.Curve.Text(nType) + "、";
                    }
                }
                else
                {
                    foreach (Common.Nda.Curve.AxisType nType in listPower)
                    {
                        if (!_config.ListCycleDataType.Contains(nType))
                        {
                            strCycle += Common.Nda.Curve.Text(nType) + "、";
                        }
                    }
                }
            }
            string strDetail = string.Empty;
            if (listCycle.Count > 0)
            {
                if (!(bool)dataGridViewExportSet.Rows[2].Cells[colLayerCheck.Index].Value)
                {
                    foreach (Common.Nda.Curve.AxisType nType in listCycle)
                    {
                        strDetail += Common.Nda.Curve.Text(nType) + "、";
                    }
                }
                else
                {
                    foreach (Common.Nda.Curve.AxisType nType in listCycle)
                    {
                        if (!_config.ListDetailDataType.Contains(nType))
                        {
                            strDetail += Common.Nda.Curve.Text(nType) + "、";
                        }
                    }
                }
            }
            string strMsg = string.Empty;
            // The message names both layers, or only the one with missing parameters. No message
            // means nothing is missing.
            if (!string.IsNullOrWhiteSpace(strCycle) && !string.IsNullOrWhiteSpace(strDetail))
            {
                strMsg = string.Format(Resource2.noCycleAndDetailParam, strCycle.Trim('、'), strDetail.Trim('、'));
            }
            else if (!string.IsNullOrWhiteSpace(strCycle))
            {
                strMsg = string.Format(Resource1.noCycleParam, strCycle.Trim('、'));
            }
            else if (!string.IsNullOrWhiteSpace(strDetail))
            {
                strMsg = string.Format(Resource1.noDetailParam, strDetail.Trim('、'));
            }
            if (string.IsNullOrWhiteSpace(strMsg))
            {
                return true;
            }
            // On Yes, the needed types are added to the stored selections, the layers are checked
            // and the grid is redrawn. False is returned either way, so StartExport stops and the
            // user exports again after reviewing.
            if (MessageBox.Show(strMsg, Resource.ask, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1) == DialogResult.Yes)
            {
                if (listPower.Count > 0)
                {
                    _config.ListCycleDataType.AddRange(listPower);
                    this.dataGridViewExportSet.Rows[0].Cells[colLayerCheck.Index].Value = true;
                }
                if (listCycle.Count > 0)
                {
                    _config.ListDetailDataType.AddRange(listCycle);
                    dataGridViewExportSet.Rows[2].Cells[colLayerCheck.Index].Value = true;
                }
                SetCurrParamToDisplay();
            }
            return false;
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            StartExport();
        }

        /// <summary>
        /// Entry point for the export button and for a host in the BTSDA variant. It returns true
        /// once the exporter has started, not when it finishes; completion is reported through
        /// ExportFinish.
        /// </summary>
        public bool StartExport()
        {
            try
            {
                if (!OnApply())
                {
                    return false;
                }

                if (!_isBtsDa)
                {
                    if (string.IsNullOrWhiteSpace(txtFileName.Text))
                    {
                        MessageBox.Show(string.Format(Resource1.empty, lblFileName.Text));
                        return false;
                    }
                }

                // CheckChartParam returns false whenever it showed a message, even if the user let
                // it add the parameters.
                if (!CheckChartParam())
                {
                    return false;
                }

                // The scheme is saved and remembered as last used before the run, so the settings
                // persist even if the export fails.
                SaveConfig();
                IniFile.Write(Path.Combine(BTS.ConfigDir(), "GFReport.ini"), "BTS", "LastFileName", this.cbxProgramNameList.Text);
                if (!_config.ExportByChl && !_isBtsDa)
                {
                    string strFileName = txtFileName.Text;
                    // For a standalone single-file export, .xlsx is added if missing, so "report"
                    // becomes "report.xlsx". An existing file that is in use stops the run;
                    // otherwise overwriting must be confirmed.
                    if (Path.GetExtension(strFileName).ToLower() != ".xlsx")
                    {
                        strFileName = strFileName + ".xlsx";
                    }
                    if (File.Exists(Path.Combine(_config.Dir, strFileName)))
                    {
                        if(ValueValidate.IsFileUsed(Path.Combine(_config.Dir, strFileName)))
                        {
                            MessageBox.Show(string.Format(Resource1.fileIsUsed, strFileName));
                            return false;
                        }
                        if (MessageBox.Show(string.Format(Resource1.fileExist, strFileName), Resource.ask, MessageBoxButtons.YesNo, MessageBoxIcon.Question,
                            MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                        {
                            return false;
                        }
                    }
                }
                // A new exporter is created for each run, chosen by file type. Everything the run
                // needs is copied into it before StartExportThread.
                if(_config.ExportFileType == Common.SystemDA.ExportFileType.Excel)
                {
                    _export = new ExportGfRreportExcel();
                }
                else
                {
                    _export = new ExportGfRreportCsv();
                }
                
                _export.SysConfig = _sysConfig;
                _export.ProductVersion = this.ProductVersion;
                _export.OnExportFinish += new EventHandler(_export_OnExportFinish);
                _export.OnExportProgress += new EventHandler(_export_OnExportProgress);
                _export.ListChl = _listChl;
                _export.IsCurrTest = _isCurrTest;
                _export.ListCustomName = _listCustomName;
                _export.ListFilePath = _listFilePath;
                _export.DstDir = _dstDir;
                _export.IsBtsDa = this._isBtsDa;
                _export.UserName = _UserName;
                if (!_isBtsDa)
                {
                    _export.DstFileName = txtFileName.Text;
                }

                // Progress is reset to 0 and the controls are disabled before starting.
                // SetEnable(true) runs again only when OnExportFinish receives an error.
                UpdataProgress(0);
                SetEnable(false);
                _export.StartExportThread(_config);
                return true;
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString() ?? "");
                MessageBox.Show(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Raised by the exporter. RunExportFinish carries its error text and result path over to
        /// the form's thread.
        /// </summary>
        void _export_OnExportFinish(object sender, EventArgs e)
        {
            try
            {
                RunExportFinish(_export.ErrCode, _export.ResultFilePath);
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }

        }

        delegate void DelegateFinishExport(Object obj, Object objPath);
        /// <summary>
        /// Control.Invoke runs OnExportFinish on the form's thread and waits for it. Nothing runs
        /// when the form is disposed or has no handle, so a finish that arrives after closing is
        /// dropped.
        /// </summary>
        void RunExportFinish(string strErr, string strFullPath)
        {
            try
            {
                if (!this.IsDisposed && this.IsHandleCreated)
                {
                    DelegateFinishExport method = new DelegateFinishExport(OnExportFinish);
                    this.Invoke(method, new object[] { strErr, strFullPath });
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// Empty error text means success. The standalone form closes, and if OpenWhenFinish is set
        /// the result file opens with its associated program or the folder opens in Explorer. On
        /// failure the controls are re-enabled and the error is shown. ExportFinish is raised in
        /// both cases.
        /// </summary>
        void OnExportFinish(Object obj, Object objPath)
        {
            try
            {
                _isFinished = true;
                string strErr = (string)obj;
                if (string.IsNullOrWhiteSpace(strErr))
                {
                    if (!_isBtsDa)
                    {
                        Close();
                    }
                    string strFileOrDir = (string)objPath;
                    if (_config.OpenWhenFinish && !string.IsNullOrWhiteSpace(strFileOrDir))
                    {
                        if (File.Exists(strFileOrDir))
                        {
                            Process.Start(strFileOrDir);
                        }
                        else if (Directory.Exists(strFileOrDir))
                        {
                            Process p = new Process();
                            p.StartInfo.FileName = @"explorer";
                            // Appending a backslash and taking GetDirectoryName yields the folder
                            // itself: "C:\Reports" becomes "C:\Reports\" and then "C:\Reports".
                            p.StartInfo.Arguments = Path.GetDirectoryName(strFileOrDir + @"\");
                            p.Start();
                        }
                    }
                }
                else
                {
                    SetEnable(true);
                    MessageBox.Show(strErr);
                }
                if (ExportFinish != null)
                {
                    ExportFinish(this, new EventArgs());
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// Toggles only direct children of the form that are group boxes, buttons or check boxes;
        /// controls inside a group follow their group's Enabled state. The progress ring is shown
        /// while disabled, in the standalone variant only.
        /// </summary>
        void SetEnable(bool bEnable)
        {
            foreach (Control ctrl in this.Controls)
            {
                if (ctrl is GroupBox)
                {
                    ctrl.Enabled = bEnable;
                }
                if (ctrl is Button)
                {
                    ctrl.Enabled = bEnable;
                }
                if (ctrl is CheckBox)
                {
                    ctrl.Enabled = bEnable;
                }
            }
            if (_isBtsDa == false)
            {
                cycleProgress.Visible = !bEnable;
            }
        }

        /// <summary>
        /// Forwards the exporter's current Progress value to the form's thread.
        /// </summary>
        void _export_OnExportProgress(object sender, EventArgs e)
        {
            try
            {
                UpdataProgress(_export.Progress);
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }

        }

        /// <summary>
        /// Uses the same Invoke pattern as RunExportFinish. The boxed value must be an int to match
        /// DelegateUpdateProgress; otherwise Invoke throws and the error is only logged.
        /// </summary>
        void UpdataProgress(Object obj)
        {
            try
            {
                if (!this.IsDisposed && this.IsHandleCreated)
                {
                    DelegateUpdateProgress method = new DelegateUpdateProgress(OnUpdataProgress);
                    this.Invoke(method, new object[] { obj });
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// 0 before the first export; after that, the last exporter's own value, unclamped.
        /// </summary>
        public int Progress
        {
            get
            {
                if (_export == null)
                {
                    return 0;
                }
                return _export.Progress;
            }
        }

        delegate void DelegateUpdateProgress(int nProgress);
        /// <summary>
        /// Clamps the value to 0–100 before showing it, so 130 shows as 100 and -5 as 0. It then
        /// raises ExportProgress so a host can read Progress.
        /// </summary>
        void OnUpdataProgress(int nProgress)
        {
            try
            {
                if (nProgress > 100)
                {
                    nProgress = 100;
                }
                if (nProgress < 0)
                {
                    nProgress = 0;
                }
                cycleProgress.Value = nProgress;

                if (this.ExportProgress != null)
                {
                    this.ExportProgress(this, new EventArgs());
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }
        #endregion
    }
}
