namespace BTSDALib
{
    partial class GFReport
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GFReport));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle4 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle6 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle8 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle9 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle10 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle11 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle12 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle13 = new System.Windows.Forms.DataGridViewCellStyle();
            this.gpSaveSet = new System.Windows.Forms.GroupBox();
            this.btnExportDir = new System.Windows.Forms.Button();
            this.txtExportDir = new CommonCtrl.LimitTextBox();
            this.lblDir = new System.Windows.Forms.Label();
            this.txtFileName = new CommonCtrl.LimitTextBox();
            this.lblFileName = new System.Windows.Forms.Label();
            this.gpExportLayer = new System.Windows.Forms.GroupBox();
            this.dataGridViewExportSet = new CommonCtrl.DataGridViewNF();
            this.cycleProgress = new DevComponents.DotNetBar.Controls.CircularProgress();
            this.gpProgram = new System.Windows.Forms.GroupBox();
            this.btnExportProgram = new System.Windows.Forms.Button();
            this.btnImportProgram = new System.Windows.Forms.Button();
            this.btnProgramSet = new System.Windows.Forms.Button();
            this.btnDeleteProgram = new System.Windows.Forms.Button();
            this.btnNewProgram = new System.Windows.Forms.Button();
            this.btnSaveProgram = new System.Windows.Forms.Button();
            this.cbxProgramNameList = new System.Windows.Forms.ComboBox();
            this.lblProgramName = new System.Windows.Forms.Label();
            this.gpGraph = new System.Windows.Forms.GroupBox();
            this.cbxGraphSet = new System.Windows.Forms.ComboBox();
            this.lblGraphSet = new System.Windows.Forms.Label();
            this.btnCurveSet = new System.Windows.Forms.Button();
            this.cbxGraphType = new System.Windows.Forms.ComboBox();
            this.lblGraphType = new System.Windows.Forms.Label();
            this.dataGridViewGraph = new CommonCtrl.DataGridViewNF();
            this.colCurveIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCurveName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnExport = new System.Windows.Forms.Button();
            this.gbExportMode = new System.Windows.Forms.GroupBox();
            this.radioButtonV2 = new System.Windows.Forms.RadioButton();
            this.dataGridViewMode = new CommonCtrl.DataGridViewNF();
            this.col1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col8 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.col9 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFill = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.radioButtonH = new System.Windows.Forms.RadioButton();
            this.radioButtonV = new System.Windows.Forms.RadioButton();
            this.gbExportParam = new System.Windows.Forms.GroupBox();
            this.btnDown = new System.Windows.Forms.Button();
            this.btnUp = new System.Windows.Forms.Button();
            this.dataGridViewParam = new CommonCtrl.DataGridViewNF();
            this.colParamIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colParamCheck = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colParamValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colParamCustom = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.gbExportModeChart = new System.Windows.Forms.GroupBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.gbExportModeGraph = new System.Windows.Forms.GroupBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.colLayerCheck = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colLayerName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colLayerSheetName = new CommonCtrl.DataGridViewLimitTextBoxColumn();
            this.colExportFill = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.gpSaveSet.SuspendLayout();
            this.gpExportLayer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewExportSet)).BeginInit();
            this.gpProgram.SuspendLayout();
            this.gpGraph.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewGraph)).BeginInit();
            this.gbExportMode.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMode)).BeginInit();
            this.gbExportParam.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewParam)).BeginInit();
            this.gbExportModeChart.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.gbExportModeGraph.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            this.SuspendLayout();
            // 
            // gpSaveSet
            // 
            this.gpSaveSet.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gpSaveSet.Controls.Add(this.btnExportDir);
            this.gpSaveSet.Controls.Add(this.txtExportDir);
            this.gpSaveSet.Controls.Add(this.lblDir);
            this.gpSaveSet.Controls.Add(this.txtFileName);
            this.gpSaveSet.Controls.Add(this.lblFileName);
            this.gpSaveSet.Location = new System.Drawing.Point(6, 56);
            this.gpSaveSet.Name = "gpSaveSet";
            this.gpSaveSet.Size = new System.Drawing.Size(718, 74);
            this.gpSaveSet.TabIndex = 3;
            this.gpSaveSet.TabStop = false;
            this.gpSaveSet.Text = "保存设置";
            // 
            // btnExportDir
            // 
            this.btnExportDir.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExportDir.Location = new System.Drawing.Point(662, 40);
            this.btnExportDir.Name = "btnExportDir";
            this.btnExportDir.Size = new System.Drawing.Size(45, 23);
            this.btnExportDir.TabIndex = 44;
            this.btnExportDir.Text = "...";
            this.btnExportDir.UseVisualStyleBackColor = true;
            this.btnExportDir.Click += new System.EventHandler(this.btnExportDir_Click);
            // 
            // txtExportDir
            // 
            this.txtExportDir.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtExportDir.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtExportDir.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtExportDir.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtExportDir.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtExportDir.Location = new System.Drawing.Point(123, 41);
            this.txtExportDir.Name = "txtExportDir";
            this.txtExportDir.RegexValue = "\\/:*?\"<>|";
            this.txtExportDir.Size = new System.Drawing.Size(532, 23);
            this.txtExportDir.TabIndex = 43;
            this.txtExportDir.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtExportDir.TextEncode")));
            this.txtExportDir.TextInputType = CommonCtrl.LimitTextBox.InputType.Regex;
            // 
            // lblDir
            // 
            this.lblDir.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDir.AutoSize = true;
            this.lblDir.Location = new System.Drawing.Point(9, 45);
            this.lblDir.Name = "lblDir";
            this.lblDir.Size = new System.Drawing.Size(53, 12);
            this.lblDir.TabIndex = 42;
            this.lblDir.Text = "导出路径";
            // 
            // txtFileName
            // 
            this.txtFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtFileName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtFileName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtFileName.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtFileName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtFileName.Location = new System.Drawing.Point(123, 14);
            this.txtFileName.Name = "txtFileName";
            this.txtFileName.RegexValue = "\\/:*?\"<>|";
            this.txtFileName.Size = new System.Drawing.Size(583, 23);
            this.txtFileName.TabIndex = 1;
            this.txtFileName.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtFileName.TextEncode")));
            this.txtFileName.TextInputType = CommonCtrl.LimitTextBox.InputType.Regex;
            // 
            // lblFileName
            // 
            this.lblFileName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFileName.AutoSize = true;
            this.lblFileName.Location = new System.Drawing.Point(9, 18);
            this.lblFileName.Name = "lblFileName";
            this.lblFileName.Size = new System.Drawing.Size(41, 12);
            this.lblFileName.TabIndex = 0;
            this.lblFileName.Text = "文件名";
            // 
            // gpExportLayer
            // 
            this.gpExportLayer.Controls.Add(this.dataGridViewExportSet);
            this.gpExportLayer.Location = new System.Drawing.Point(6, 133);
            this.gpExportLayer.Name = "gpExportLayer";
            this.gpExportLayer.Size = new System.Drawing.Size(356, 206);
            this.gpExportLayer.TabIndex = 8;
            this.gpExportLayer.TabStop = false;
            this.gpExportLayer.Text = "导出设置";
            // 
            // dataGridViewExportSet
            // 
            this.dataGridViewExportSet.AllowUserToAddRows = false;
            this.dataGridViewExportSet.AllowUserToDeleteRows = false;
            this.dataGridViewExportSet.AllowUserToResizeRows = false;
            this.dataGridViewExportSet.BackgroundColor = System.Drawing.Color.White;
            this.dataGridViewExportSet.bIntervalColor = false;
            this.dataGridViewExportSet.bNeedDisableGray = false;
            this.dataGridViewExportSet.bWhetherWrap = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewExportSet.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            dataGridViewCellStyle1.Font = new System.Drawing.Font("微软雅黑", 9F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewExportSet.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewExportSet.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewExportSet.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colLayerCheck,
            this.colLayerName,
            this.colLayerSheetName,
            this.colExportFill});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("微软雅黑", 9F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(5)))));
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewExportSet.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridViewExportSet.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridViewExportSet.EnableCellValueChanged = true;
            this.dataGridViewExportSet.EnableHeadersVisualStyles = false;
            this.dataGridViewExportSet.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.dataGridViewExportSet.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(215)))), ((int)(((byte)(229)))));
            this.dataGridViewExportSet.Location = new System.Drawing.Point(3, 17);
            this.dataGridViewExportSet.MultiSelect = false;
            this.dataGridViewExportSet.Name = "dataGridViewExportSet";
            this.dataGridViewExportSet.ReDrawHead = false;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("微软雅黑", 9F);
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(5)))));
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewExportSet.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridViewExportSet.RowHeadersVisible = false;
            this.dataGridViewExportSet.RowTemplate.Height = 23;
            this.dataGridViewExportSet.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewExportSet.Size = new System.Drawing.Size(350, 186);
            this.dataGridViewExportSet.TabIndex = 50;
            this.dataGridViewExportSet.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewExportSet_CellValueChanged);
            this.dataGridViewExportSet.CurrentCellChanged += new System.EventHandler(this.dataGridViewExportSet_CurrentCellChanged);
            this.dataGridViewExportSet.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridViewExportSet_CurrentCellDirtyStateChanged);
            // 
            // cycleProgress
            // 
            this.cycleProgress.BackColor = System.Drawing.Color.White;
            this.cycleProgress.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.cycleProgress.Location = new System.Drawing.Point(323, 235);
            this.cycleProgress.Name = "cycleProgress";
            this.cycleProgress.PieBorderLight = System.Drawing.Color.White;
            this.cycleProgress.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Donut;
            this.cycleProgress.ProgressColor = System.Drawing.Color.SpringGreen;
            this.cycleProgress.ProgressTextVisible = true;
            this.cycleProgress.Size = new System.Drawing.Size(94, 94);
            this.cycleProgress.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeXP;
            this.cycleProgress.TabIndex = 26;
            this.cycleProgress.Visible = false;
            // 
            // gpProgram
            // 
            this.gpProgram.Controls.Add(this.btnExportProgram);
            this.gpProgram.Controls.Add(this.btnImportProgram);
            this.gpProgram.Controls.Add(this.btnProgramSet);
            this.gpProgram.Controls.Add(this.btnDeleteProgram);
            this.gpProgram.Controls.Add(this.btnNewProgram);
            this.gpProgram.Controls.Add(this.btnSaveProgram);
            this.gpProgram.Controls.Add(this.cbxProgramNameList);
            this.gpProgram.Controls.Add(this.lblProgramName);
            this.gpProgram.Location = new System.Drawing.Point(6, 3);
            this.gpProgram.Name = "gpProgram";
            this.gpProgram.Size = new System.Drawing.Size(718, 51);
            this.gpProgram.TabIndex = 11;
            this.gpProgram.TabStop = false;
            this.gpProgram.Text = "导出方案";
            // 
            // btnExportProgram
            // 
            this.btnExportProgram.Location = new System.Drawing.Point(645, 17);
            this.btnExportProgram.Name = "btnExportProgram";
            this.btnExportProgram.Size = new System.Drawing.Size(64, 23);
            this.btnExportProgram.TabIndex = 9;
            this.btnExportProgram.Text = "导出";
            this.btnExportProgram.UseVisualStyleBackColor = true;
            this.btnExportProgram.Click += new System.EventHandler(this.btnExportProgram_Click);
            // 
            // btnImportProgram
            // 
            this.btnImportProgram.Location = new System.Drawing.Point(578, 17);
            this.btnImportProgram.Name = "btnImportProgram";
            this.btnImportProgram.Size = new System.Drawing.Size(64, 23);
            this.btnImportProgram.TabIndex = 8;
            this.btnImportProgram.Text = "导入";
            this.btnImportProgram.UseVisualStyleBackColor = true;
            this.btnImportProgram.Click += new System.EventHandler(this.btnImportProgram_Click);
            // 
            // btnProgramSet
            // 
            this.btnProgramSet.Location = new System.Drawing.Point(492, 17);
            this.btnProgramSet.Name = "btnProgramSet";
            this.btnProgramSet.Size = new System.Drawing.Size(68, 23);
            this.btnProgramSet.TabIndex = 7;
            this.btnProgramSet.Text = "参数设置";
            this.btnProgramSet.UseVisualStyleBackColor = true;
            this.btnProgramSet.Click += new System.EventHandler(this.btnProgramSet_Click);
            // 
            // btnDeleteProgram
            // 
            this.btnDeleteProgram.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDeleteProgram.Location = new System.Drawing.Point(427, 17);
            this.btnDeleteProgram.Name = "btnDeleteProgram";
            this.btnDeleteProgram.Size = new System.Drawing.Size(64, 23);
            this.btnDeleteProgram.TabIndex = 5;
            this.btnDeleteProgram.Text = "删除";
            this.btnDeleteProgram.UseVisualStyleBackColor = true;
            this.btnDeleteProgram.Click += new System.EventHandler(this.btnDeleteProgram_Click);
            // 
            // btnNewProgram
            // 
            this.btnNewProgram.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnNewProgram.Location = new System.Drawing.Point(297, 17);
            this.btnNewProgram.Name = "btnNewProgram";
            this.btnNewProgram.Size = new System.Drawing.Size(64, 23);
            this.btnNewProgram.TabIndex = 6;
            this.btnNewProgram.Text = "新建";
            this.btnNewProgram.UseVisualStyleBackColor = true;
            this.btnNewProgram.Click += new System.EventHandler(this.btnNewProgram_Click);
            // 
            // btnSaveProgram
            // 
            this.btnSaveProgram.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnSaveProgram.Location = new System.Drawing.Point(362, 17);
            this.btnSaveProgram.Name = "btnSaveProgram";
            this.btnSaveProgram.Size = new System.Drawing.Size(64, 23);
            this.btnSaveProgram.TabIndex = 6;
            this.btnSaveProgram.Text = "保存";
            this.btnSaveProgram.UseVisualStyleBackColor = true;
            this.btnSaveProgram.Click += new System.EventHandler(this.btnSaveProgram_Click);
            // 
            // cbxProgramNameList
            // 
            this.cbxProgramNameList.FormattingEnabled = true;
            this.cbxProgramNameList.Location = new System.Drawing.Point(93, 19);
            this.cbxProgramNameList.Name = "cbxProgramNameList";
            this.cbxProgramNameList.Size = new System.Drawing.Size(200, 20);
            this.cbxProgramNameList.TabIndex = 4;
            this.cbxProgramNameList.SelectedIndexChanged += new System.EventHandler(this.cbxProgramNameList_SelectedIndexChanged);
            // 
            // lblProgramName
            // 
            this.lblProgramName.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblProgramName.AutoSize = true;
            this.lblProgramName.Location = new System.Drawing.Point(9, 23);
            this.lblProgramName.Name = "lblProgramName";
            this.lblProgramName.Size = new System.Drawing.Size(53, 12);
            this.lblProgramName.TabIndex = 3;
            this.lblProgramName.Text = "方案名称";
            // 
            // gpGraph
            // 
            this.gpGraph.Controls.Add(this.cbxGraphSet);
            this.gpGraph.Controls.Add(this.lblGraphSet);
            this.gpGraph.Controls.Add(this.btnCurveSet);
            this.gpGraph.Controls.Add(this.cbxGraphType);
            this.gpGraph.Controls.Add(this.lblGraphType);
            this.gpGraph.Controls.Add(this.dataGridViewGraph);
            this.gpGraph.Location = new System.Drawing.Point(374, 133);
            this.gpGraph.Name = "gpGraph";
            this.gpGraph.Size = new System.Drawing.Size(350, 206);
            this.gpGraph.TabIndex = 12;
            this.gpGraph.TabStop = false;
            this.gpGraph.Text = "导出图表";
            // 
            // cbxGraphSet
            // 
            this.cbxGraphSet.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxGraphSet.FormattingEnabled = true;
            this.cbxGraphSet.Location = new System.Drawing.Point(104, 45);
            this.cbxGraphSet.Name = "cbxGraphSet";
            this.cbxGraphSet.Size = new System.Drawing.Size(135, 20);
            this.cbxGraphSet.TabIndex = 51;
            // 
            // lblGraphSet
            // 
            this.lblGraphSet.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblGraphSet.AutoSize = true;
            this.lblGraphSet.Location = new System.Drawing.Point(14, 49);
            this.lblGraphSet.Name = "lblGraphSet";
            this.lblGraphSet.Size = new System.Drawing.Size(53, 12);
            this.lblGraphSet.TabIndex = 50;
            this.lblGraphSet.Text = "图表设置";
            // 
            // btnCurveSet
            // 
            this.btnCurveSet.Location = new System.Drawing.Point(246, 17);
            this.btnCurveSet.Name = "btnCurveSet";
            this.btnCurveSet.Size = new System.Drawing.Size(89, 23);
            this.btnCurveSet.TabIndex = 49;
            this.btnCurveSet.Text = "曲线设置";
            this.btnCurveSet.UseVisualStyleBackColor = true;
            this.btnCurveSet.Click += new System.EventHandler(this.btnCurveSet_Click);
            // 
            // cbxGraphType
            // 
            this.cbxGraphType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxGraphType.FormattingEnabled = true;
            this.cbxGraphType.Location = new System.Drawing.Point(104, 19);
            this.cbxGraphType.Name = "cbxGraphType";
            this.cbxGraphType.Size = new System.Drawing.Size(135, 20);
            this.cbxGraphType.TabIndex = 45;
            this.cbxGraphType.SelectedIndexChanged += new System.EventHandler(this.cbxGraphType_SelectedIndexChanged);
            // 
            // lblGraphType
            // 
            this.lblGraphType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblGraphType.AutoSize = true;
            this.lblGraphType.Location = new System.Drawing.Point(14, 23);
            this.lblGraphType.Name = "lblGraphType";
            this.lblGraphType.Size = new System.Drawing.Size(53, 12);
            this.lblGraphType.TabIndex = 43;
            this.lblGraphType.Text = "图表类型";
            // 
            // dataGridViewGraph
            // 
            this.dataGridViewGraph.AllowUserToAddRows = false;
            this.dataGridViewGraph.AllowUserToResizeRows = false;
            this.dataGridViewGraph.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewGraph.BackgroundColor = System.Drawing.Color.White;
            this.dataGridViewGraph.bIntervalColor = false;
            this.dataGridViewGraph.bNeedDisableGray = false;
            this.dataGridViewGraph.bWhetherWrap = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewGraph.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle4.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle4.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            dataGridViewCellStyle4.Font = new System.Drawing.Font("微软雅黑", 9F);
            dataGridViewCellStyle4.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            dataGridViewCellStyle4.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle4.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle4.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewGraph.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle4;
            this.dataGridViewGraph.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewGraph.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colCurveIndex,
            this.colCurveName});
            dataGridViewCellStyle5.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle5.Font = new System.Drawing.Font("微软雅黑", 9F);
            dataGridViewCellStyle5.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            dataGridViewCellStyle5.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(5)))));
            dataGridViewCellStyle5.SelectionForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            dataGridViewCellStyle5.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewGraph.DefaultCellStyle = dataGridViewCellStyle5;
            this.dataGridViewGraph.EnableCellValueChanged = true;
            this.dataGridViewGraph.EnableHeadersVisualStyles = false;
            this.dataGridViewGraph.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.dataGridViewGraph.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(215)))), ((int)(((byte)(229)))));
            this.dataGridViewGraph.Location = new System.Drawing.Point(9, 79);
            this.dataGridViewGraph.MultiSelect = false;
            this.dataGridViewGraph.Name = "dataGridViewGraph";
            this.dataGridViewGraph.ReDrawHead = false;
            dataGridViewCellStyle6.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle6.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle6.Font = new System.Drawing.Font("微软雅黑", 9F);
            dataGridViewCellStyle6.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            dataGridViewCellStyle6.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(5)))));
            dataGridViewCellStyle6.SelectionForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            dataGridViewCellStyle6.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewGraph.RowHeadersDefaultCellStyle = dataGridViewCellStyle6;
            this.dataGridViewGraph.RowHeadersVisible = false;
            this.dataGridViewGraph.RowTemplate.Height = 23;
            this.dataGridViewGraph.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewGraph.Size = new System.Drawing.Size(332, 124);
            this.dataGridViewGraph.TabIndex = 37;
            // 
            // colCurveIndex
            // 
            dataGridViewCellStyle7.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.colCurveIndex.DefaultCellStyle = dataGridViewCellStyle7;
            this.colCurveIndex.HeaderText = "序号";
            this.colCurveIndex.Name = "colCurveIndex";
            this.colCurveIndex.ReadOnly = true;
            this.colCurveIndex.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colCurveName
            // 
            this.colCurveName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colCurveName.HeaderText = "曲线名称";
            this.colCurveName.Name = "colCurveName";
            this.colCurveName.ReadOnly = true;
            this.colCurveName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // btnExport
            // 
            this.btnExport.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.btnExport.Location = new System.Drawing.Point(628, 576);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(91, 36);
            this.btnExport.TabIndex = 35;
            this.btnExport.Text = "导出";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // gbExportMode
            // 
            this.gbExportMode.Controls.Add(this.radioButtonV2);
            this.gbExportMode.Controls.Add(this.dataGridViewMode);
            this.gbExportMode.Controls.Add(this.radioButtonH);
            this.gbExportMode.Controls.Add(this.radioButtonV);
            this.gbExportMode.Location = new System.Drawing.Point(6, 345);
            this.gbExportMode.Name = "gbExportMode";
            this.gbExportMode.Size = new System.Drawing.Size(718, 230);
            this.gbExportMode.TabIndex = 1;
            this.gbExportMode.TabStop = false;
            this.gbExportMode.Text = "导出模板";
            // 
            // radioButtonV2
            // 
            this.radioButtonV2.AutoSize = true;
            this.radioButtonV2.Location = new System.Drawing.Point(505, 15);
            this.radioButtonV2.Name = "radioButtonV2";
            this.radioButtonV2.Size = new System.Drawing.Size(77, 16);
            this.radioButtonV2.TabIndex = 9;
            this.radioButtonV2.Text = "纵向排列2";
            this.radioButtonV2.UseVisualStyleBackColor = true;
            this.radioButtonV2.CheckedChanged += new System.EventHandler(this.radioButtonV2_CheckedChanged);
            // 
            // dataGridViewMode
            // 
            this.dataGridViewMode.AllowUserToAddRows = false;
            this.dataGridViewMode.AllowUserToResizeRows = false;
            this.dataGridViewMode.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewMode.BackgroundColor = System.Drawing.Color.FromArgb(((int)(((byte)(240)))), ((int)(((byte)(240)))), ((int)(((byte)(240)))));
            this.dataGridViewMode.bIntervalColor = false;
            this.dataGridViewMode.bNeedDisableGray = false;
            this.dataGridViewMode.bWhetherWrap = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewMode.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle8.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle8.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            dataGridViewCellStyle8.Font = new System.Drawing.Font("微软雅黑", 9F);
            dataGridViewCellStyle8.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            dataGridViewCellStyle8.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle8.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle8.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewMode.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle8;
            this.dataGridViewMode.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewMode.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.col1,
            this.col2,
            this.col3,
            this.col4,
            this.col5,
            this.col6,
            this.col7,
            this.col8,
            this.col9,
            this.colFill});
            dataGridViewCellStyle9.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle9.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle9.Font = new System.Drawing.Font("微软雅黑", 9F);
            dataGridViewCellStyle9.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            dataGridViewCellStyle9.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(5)))));
            dataGridViewCellStyle9.SelectionForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            dataGridViewCellStyle9.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewMode.DefaultCellStyle = dataGridViewCellStyle9;
            this.dataGridViewMode.EnableCellValueChanged = true;
            this.dataGridViewMode.EnableHeadersVisualStyles = false;
            this.dataGridViewMode.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.dataGridViewMode.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(215)))), ((int)(((byte)(229)))));
            this.dataGridViewMode.Location = new System.Drawing.Point(9, 37);
            this.dataGridViewMode.Name = "dataGridViewMode";
            this.dataGridViewMode.ReDrawHead = false;
            dataGridViewCellStyle10.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle10.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle10.Font = new System.Drawing.Font("微软雅黑", 9F);
            dataGridViewCellStyle10.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            dataGridViewCellStyle10.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(5)))));
            dataGridViewCellStyle10.SelectionForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            dataGridViewCellStyle10.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewMode.RowHeadersDefaultCellStyle = dataGridViewCellStyle10;
            this.dataGridViewMode.RowHeadersVisible = false;
            this.dataGridViewMode.RowTemplate.Height = 23;
            this.dataGridViewMode.Size = new System.Drawing.Size(700, 187);
            this.dataGridViewMode.TabIndex = 8;
            // 
            // col1
            // 
            this.col1.HeaderText = "A";
            this.col1.Name = "col1";
            this.col1.ReadOnly = true;
            this.col1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col1.Width = 70;
            // 
            // col2
            // 
            this.col2.HeaderText = "B";
            this.col2.Name = "col2";
            this.col2.ReadOnly = true;
            this.col2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col2.Width = 70;
            // 
            // col3
            // 
            this.col3.HeaderText = "C";
            this.col3.Name = "col3";
            this.col3.ReadOnly = true;
            this.col3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col3.Width = 70;
            // 
            // col4
            // 
            this.col4.HeaderText = "D";
            this.col4.Name = "col4";
            this.col4.ReadOnly = true;
            this.col4.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col4.Width = 70;
            // 
            // col5
            // 
            this.col5.HeaderText = "E";
            this.col5.Name = "col5";
            this.col5.ReadOnly = true;
            this.col5.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col5.Width = 70;
            // 
            // col6
            // 
            this.col6.HeaderText = "F";
            this.col6.Name = "col6";
            this.col6.ReadOnly = true;
            this.col6.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col6.Width = 70;
            // 
            // col7
            // 
            this.col7.HeaderText = "G";
            this.col7.Name = "col7";
            this.col7.ReadOnly = true;
            this.col7.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col7.Width = 70;
            // 
            // col8
            // 
            this.col8.HeaderText = "H";
            this.col8.Name = "col8";
            this.col8.ReadOnly = true;
            this.col8.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col8.Width = 70;
            // 
            // col9
            // 
            this.col9.HeaderText = "I";
            this.col9.Name = "col9";
            this.col9.ReadOnly = true;
            this.col9.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.col9.Width = 70;
            // 
            // colFill
            // 
            this.colFill.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colFill.HeaderText = "";
            this.colFill.Name = "colFill";
            this.colFill.ReadOnly = true;
            this.colFill.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // radioButtonH
            // 
            this.radioButtonH.AutoSize = true;
            this.radioButtonH.Checked = true;
            this.radioButtonH.Location = new System.Drawing.Point(139, 15);
            this.radioButtonH.Name = "radioButtonH";
            this.radioButtonH.Size = new System.Drawing.Size(71, 16);
            this.radioButtonH.TabIndex = 7;
            this.radioButtonH.TabStop = true;
            this.radioButtonH.Text = "横向排列";
            this.radioButtonH.UseVisualStyleBackColor = true;
            this.radioButtonH.CheckedChanged += new System.EventHandler(this.radioButtonH_CheckedChanged);
            // 
            // radioButtonV
            // 
            this.radioButtonV.AutoSize = true;
            this.radioButtonV.Location = new System.Drawing.Point(322, 15);
            this.radioButtonV.Name = "radioButtonV";
            this.radioButtonV.Size = new System.Drawing.Size(71, 16);
            this.radioButtonV.TabIndex = 6;
            this.radioButtonV.Text = "纵向排列";
            this.radioButtonV.UseVisualStyleBackColor = true;
            this.radioButtonV.CheckedChanged += new System.EventHandler(this.radioButtonV_CheckedChanged);
            // 
            // gbExportParam
            // 
            this.gbExportParam.Controls.Add(this.btnDown);
            this.gbExportParam.Controls.Add(this.btnUp);
            this.gbExportParam.Controls.Add(this.dataGridViewParam);
            this.gbExportParam.Location = new System.Drawing.Point(6, 610);
            this.gbExportParam.Name = "gbExportParam";
            this.gbExportParam.Size = new System.Drawing.Size(350, 206);
            this.gbExportParam.TabIndex = 0;
            this.gbExportParam.TabStop = false;
            this.gbExportParam.Text = "参数";
            // 
            // btnDown
            // 
            this.btnDown.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnDown.Location = new System.Drawing.Point(320, 123);
            this.btnDown.Name = "btnDown";
            this.btnDown.Size = new System.Drawing.Size(24, 23);
            this.btnDown.TabIndex = 93;
            this.btnDown.Text = "↓";
            this.btnDown.UseVisualStyleBackColor = true;
            this.btnDown.Click += new System.EventHandler(this.btnDown_Click);
            // 
            // btnUp
            // 
            this.btnUp.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnUp.Location = new System.Drawing.Point(320, 89);
            this.btnUp.Name = "btnUp";
            this.btnUp.Size = new System.Drawing.Size(24, 23);
            this.btnUp.TabIndex = 92;
            this.btnUp.Text = "↑";
            this.btnUp.UseVisualStyleBackColor = true;
            this.btnUp.Click += new System.EventHandler(this.btnUp_Click);
            // 
            // dataGridViewParam
            // 
            this.dataGridViewParam.AllowUserToAddRows = false;
            this.dataGridViewParam.AllowUserToDeleteRows = false;
            this.dataGridViewParam.AllowUserToResizeRows = false;
            this.dataGridViewParam.BackgroundColor = System.Drawing.Color.White;
            this.dataGridViewParam.bIntervalColor = false;
            this.dataGridViewParam.bNeedDisableGray = false;
            this.dataGridViewParam.bWhetherWrap = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewParam.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle11.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle11.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            dataGridViewCellStyle11.Font = new System.Drawing.Font("微软雅黑", 9F);
            dataGridViewCellStyle11.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            dataGridViewCellStyle11.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle11.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle11.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewParam.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle11;
            this.dataGridViewParam.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewParam.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colParamIndex,
            this.colParamCheck,
            this.colParamValue,
            this.colParamCustom});
            dataGridViewCellStyle12.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle12.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle12.Font = new System.Drawing.Font("微软雅黑", 9F);
            dataGridViewCellStyle12.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            dataGridViewCellStyle12.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(5)))));
            dataGridViewCellStyle12.SelectionForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            dataGridViewCellStyle12.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewParam.DefaultCellStyle = dataGridViewCellStyle12;
            this.dataGridViewParam.EditMode = System.Windows.Forms.DataGridViewEditMode.EditOnEnter;
            this.dataGridViewParam.EnableCellValueChanged = true;
            this.dataGridViewParam.EnableHeadersVisualStyles = false;
            this.dataGridViewParam.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.dataGridViewParam.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(215)))), ((int)(((byte)(229)))));
            this.dataGridViewParam.Location = new System.Drawing.Point(6, 20);
            this.dataGridViewParam.MultiSelect = false;
            this.dataGridViewParam.Name = "dataGridViewParam";
            this.dataGridViewParam.ReDrawHead = false;
            dataGridViewCellStyle13.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle13.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle13.Font = new System.Drawing.Font("微软雅黑", 9F);
            dataGridViewCellStyle13.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            dataGridViewCellStyle13.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(5)))));
            dataGridViewCellStyle13.SelectionForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            dataGridViewCellStyle13.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewParam.RowHeadersDefaultCellStyle = dataGridViewCellStyle13;
            this.dataGridViewParam.RowHeadersVisible = false;
            this.dataGridViewParam.RowTemplate.Height = 23;
            this.dataGridViewParam.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewParam.Size = new System.Drawing.Size(309, 180);
            this.dataGridViewParam.TabIndex = 0;
            this.dataGridViewParam.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewParam_CellValueChanged);
            this.dataGridViewParam.CurrentCellChanged += new System.EventHandler(this.dataGridViewParam_CurrentCellChanged);
            this.dataGridViewParam.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridViewParam_CurrentCellDirtyStateChanged);
            // 
            // colParamIndex
            // 
            this.colParamIndex.HeaderText = "序号";
            this.colParamIndex.Name = "colParamIndex";
            this.colParamIndex.ReadOnly = true;
            this.colParamIndex.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colParamIndex.Width = 60;
            // 
            // colParamCheck
            // 
            this.colParamCheck.HeaderText = "选择";
            this.colParamCheck.Name = "colParamCheck";
            this.colParamCheck.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colParamCheck.Width = 60;
            // 
            // colParamValue
            // 
            this.colParamValue.HeaderText = "参数";
            this.colParamValue.Name = "colParamValue";
            this.colParamValue.ReadOnly = true;
            this.colParamValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colParamValue.Width = 90;
            // 
            // colParamCustom
            // 
            this.colParamCustom.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colParamCustom.HeaderText = "自定义名称";
            this.colParamCustom.MaxInputLength = 50;
            this.colParamCustom.Name = "colParamCustom";
            this.colParamCustom.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // gbExportModeChart
            // 
            this.gbExportModeChart.Controls.Add(this.pictureBox1);
            this.gbExportModeChart.Location = new System.Drawing.Point(384, 610);
            this.gbExportModeChart.Name = "gbExportModeChart";
            this.gbExportModeChart.Size = new System.Drawing.Size(340, 112);
            this.gbExportModeChart.TabIndex = 36;
            this.gbExportModeChart.TabStop = false;
            this.gbExportModeChart.Text = "导出模板";
            this.gbExportModeChart.Visible = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(3, 17);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(334, 92);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // gbExportModeGraph
            // 
            this.gbExportModeGraph.Controls.Add(this.pictureBox2);
            this.gbExportModeGraph.Location = new System.Drawing.Point(384, 728);
            this.gbExportModeGraph.Name = "gbExportModeGraph";
            this.gbExportModeGraph.Size = new System.Drawing.Size(340, 112);
            this.gbExportModeGraph.TabIndex = 37;
            this.gbExportModeGraph.TabStop = false;
            this.gbExportModeGraph.Text = "导出模板";
            this.gbExportModeGraph.Visible = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(3, 17);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(334, 92);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox2.TabIndex = 0;
            this.pictureBox2.TabStop = false;
            // 
            // colLayerCheck
            // 
            this.colLayerCheck.HeaderText = "选择";
            this.colLayerCheck.Name = "colLayerCheck";
            this.colLayerCheck.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colLayerCheck.Width = 60;
            // 
            // colLayerName
            // 
            this.colLayerName.HeaderText = "数据";
            this.colLayerName.Name = "colLayerName";
            this.colLayerName.ReadOnly = true;
            this.colLayerName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colLayerName.Width = 130;
            // 
            // colLayerSheetName
            // 
            this.colLayerSheetName.HeaderText = "Sheet名称";
            this.colLayerSheetName.MaxInputLength = 31;
            this.colLayerSheetName.Name = "colLayerSheetName";
            this.colLayerSheetName.RegexValue = ":\\/?*[]";
            this.colLayerSheetName.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colLayerSheetName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colLayerSheetName.TextInputType = CommonCtrl.LimitTextBox.InputType.Regex;
            this.colLayerSheetName.Width = 150;
            // 
            // colExportFill
            // 
            this.colExportFill.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colExportFill.HeaderText = "";
            this.colExportFill.Name = "colExportFill";
            this.colExportFill.ReadOnly = true;
            this.colExportFill.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // GFReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(736, 846);
            this.Controls.Add(this.gbExportModeGraph);
            this.Controls.Add(this.gbExportModeChart);
            this.Controls.Add(this.gbExportMode);
            this.Controls.Add(this.cycleProgress);
            this.Controls.Add(this.gbExportParam);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.gpProgram);
            this.Controls.Add(this.gpExportLayer);
            this.Controls.Add(this.gpSaveSet);
            this.Controls.Add(this.gpGraph);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GFReport";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "多通道自定义报表";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.GFReport_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.GFReport_FormClosed);
            this.Load += new System.EventHandler(this.DGReport_Load);
            this.gpSaveSet.ResumeLayout(false);
            this.gpSaveSet.PerformLayout();
            this.gpExportLayer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewExportSet)).EndInit();
            this.gpProgram.ResumeLayout(false);
            this.gpProgram.PerformLayout();
            this.gpGraph.ResumeLayout(false);
            this.gpGraph.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewGraph)).EndInit();
            this.gbExportMode.ResumeLayout(false);
            this.gbExportMode.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewMode)).EndInit();
            this.gbExportParam.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewParam)).EndInit();
            this.gbExportModeChart.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.gbExportModeGraph.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox gpSaveSet;
        private CommonCtrl.LimitTextBox txtFileName;
        private System.Windows.Forms.Label lblFileName;
        private System.Windows.Forms.GroupBox gpExportLayer;
        private System.Windows.Forms.GroupBox gpProgram;
        private System.Windows.Forms.Button btnDeleteProgram;
        private System.Windows.Forms.Button btnSaveProgram;
        private System.Windows.Forms.ComboBox cbxProgramNameList;
        private System.Windows.Forms.Label lblProgramName;
        private System.Windows.Forms.GroupBox gpGraph;
        private CommonCtrl.DataGridViewNF dataGridViewGraph;
        private System.Windows.Forms.ComboBox cbxGraphType;
        private System.Windows.Forms.Label lblGraphType;
        private System.Windows.Forms.Button btnNewProgram;
        private System.Windows.Forms.Button btnCurveSet;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.Button btnExportDir;
        private CommonCtrl.LimitTextBox txtExportDir;
        private System.Windows.Forms.Label lblDir;
        private System.Windows.Forms.Button btnProgramSet;
        private System.Windows.Forms.GroupBox gbExportMode;
        private System.Windows.Forms.GroupBox gbExportParam;
        private CommonCtrl.DataGridViewNF dataGridViewParam;
        private CommonCtrl.DataGridViewNF dataGridViewMode;
        private System.Windows.Forms.RadioButton radioButtonH;
        private System.Windows.Forms.RadioButton radioButtonV;
        private System.Windows.Forms.Button btnDown;
        private System.Windows.Forms.Button btnUp;
        private System.Windows.Forms.DataGridViewTextBoxColumn colParamIndex;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colParamCheck;
        private System.Windows.Forms.DataGridViewTextBoxColumn colParamValue;
        private System.Windows.Forms.DataGridViewTextBoxColumn colParamCustom;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCurveIndex;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCurveName;
        private System.Windows.Forms.DataGridViewTextBoxColumn col1;
        private System.Windows.Forms.DataGridViewTextBoxColumn col2;
        private System.Windows.Forms.DataGridViewTextBoxColumn col3;
        private System.Windows.Forms.DataGridViewTextBoxColumn col4;
        private System.Windows.Forms.DataGridViewTextBoxColumn col5;
        private System.Windows.Forms.DataGridViewTextBoxColumn col6;
        private System.Windows.Forms.DataGridViewTextBoxColumn col7;
        private System.Windows.Forms.DataGridViewTextBoxColumn col8;
        private System.Windows.Forms.DataGridViewTextBoxColumn col9;
        private System.Windows.Forms.DataGridViewTextBoxColumn colFill;
        private System.Windows.Forms.RadioButton radioButtonV2;
        private CommonCtrl.DataGridViewNF dataGridViewExportSet;
        private System.Windows.Forms.ComboBox cbxGraphSet;
        private System.Windows.Forms.Label lblGraphSet;
        private DevComponents.DotNetBar.Controls.CircularProgress cycleProgress;
        private System.Windows.Forms.GroupBox gbExportModeChart;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.GroupBox gbExportModeGraph;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.Button btnExportProgram;
        private System.Windows.Forms.Button btnImportProgram;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colLayerCheck;
        private System.Windows.Forms.DataGridViewTextBoxColumn colLayerName;
        private CommonCtrl.DataGridViewLimitTextBoxColumn colLayerSheetName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colExportFill;
    }
}
