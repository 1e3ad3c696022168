namespace BTSDALib.DCIR
{
    partial class DcirPPulseSet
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

        private void InitializeComponent()
        {
            this.gbV1 = new System.Windows.Forms.GroupBox();
            this.cbV1ValueCount = new System.Windows.Forms.ComboBox();
            this.lblV1ValueCount = new System.Windows.Forms.Label();
            this.lblV1Time = new System.Windows.Forms.Label();
            this.txtV1Time = new CommonCtrl.LimitTextBox();
            this.rbV1Time = new System.Windows.Forms.CheckBox();
            this.lblV1Seq = new System.Windows.Forms.Label();
            this.txtV1Seq = new CommonCtrl.LimitTextBox();
            this.rbV1Seq = new System.Windows.Forms.CheckBox();
            this.rbV1LastRecord = new System.Windows.Forms.CheckBox();
            this.rbV1FirstRecord = new System.Windows.Forms.CheckBox();
            this.gbV2 = new System.Windows.Forms.GroupBox();
            this.cbV2ValueCount = new System.Windows.Forms.ComboBox();
            this.lblV2ValueCount = new System.Windows.Forms.Label();
            this.lblV2Time = new System.Windows.Forms.Label();
            this.txtV2Time = new CommonCtrl.LimitTextBox();
            this.rbV2Time = new System.Windows.Forms.CheckBox();
            this.lblV2Seq = new System.Windows.Forms.Label();
            this.txtV2Seq = new CommonCtrl.LimitTextBox();
            this.rbV2Seq = new System.Windows.Forms.CheckBox();
            this.rbV2LastRecord = new System.Windows.Forms.CheckBox();
            this.rbV2FirstRecord = new System.Windows.Forms.CheckBox();
            this.gbPulseStepSelect = new System.Windows.Forms.GroupBox();
            this.rbLastPulseStep = new System.Windows.Forms.RadioButton();
            this.rbFirstPulseStep = new System.Windows.Forms.RadioButton();
            this.rbAllPulseStep = new System.Windows.Forms.RadioButton();
            this.gbFilter = new System.Windows.Forms.GroupBox();
            this.txtAccuracyRange = new CommonCtrl.LimitTextBox();
            this.lblAccuracyRange = new System.Windows.Forms.Label();
            this.cbEnableFilter = new System.Windows.Forms.CheckBox();
            this.gbPulseRange = new System.Windows.Forms.GroupBox();
            this.cbP = new System.Windows.Forms.CheckBox();
            this.cbDcir = new System.Windows.Forms.CheckBox();
            this.dataGridViewTeam = new CommonCtrl.DataGridViewNF();
            this.colValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnAddTeam = new System.Windows.Forms.Button();
            this.btnDelTeam = new System.Windows.Forms.Button();
            this.cbNextPulse = new System.Windows.Forms.ComboBox();
            this.cbFrontPulse = new System.Windows.Forms.ComboBox();
            this.lblNextPulse = new System.Windows.Forms.Label();
            this.lblFrontPulse = new System.Windows.Forms.Label();
            this.rbCustomPulse = new System.Windows.Forms.RadioButton();
            this.lblNoPulse2 = new System.Windows.Forms.Label();
            this.txtNoPulse2 = new CommonCtrl.LimitTextBox();
            this.lblNoPulse1 = new System.Windows.Forms.Label();
            this.txtNoPulse1 = new CommonCtrl.LimitTextBox();
            this.rbNoPulse = new System.Windows.Forms.RadioButton();
            this.rbNearPulse = new System.Windows.Forms.RadioButton();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.gbV1.SuspendLayout();
            this.gbV2.SuspendLayout();
            this.gbPulseStepSelect.SuspendLayout();
            this.gbFilter.SuspendLayout();
            this.gbPulseRange.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewTeam)).BeginInit();
            this.SuspendLayout();
            // 
            // gbV1
            // 
            this.gbV1.Controls.Add(this.cbV1ValueCount);
            this.gbV1.Controls.Add(this.lblV1ValueCount);
            this.gbV1.Controls.Add(this.lblV1Time);
            this.gbV1.Controls.Add(this.txtV1Time);
            this.gbV1.Controls.Add(this.rbV1Time);
            this.gbV1.Controls.Add(this.lblV1Seq);
            this.gbV1.Controls.Add(this.txtV1Seq);
            this.gbV1.Controls.Add(this.rbV1Seq);
            this.gbV1.Controls.Add(this.rbV1LastRecord);
            this.gbV1.Controls.Add(this.rbV1FirstRecord);
            this.gbV1.Location = new System.Drawing.Point(12, 12);
            this.gbV1.Name = "gbV1";
            this.gbV1.Size = new System.Drawing.Size(334, 139);
            this.gbV1.TabIndex = 0;
            this.gbV1.TabStop = false;
            this.gbV1.Text = "前一个脉冲段V1&&I1";
            // 
            // cbV1ValueCount
            // 
            this.cbV1ValueCount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbV1ValueCount.FormattingEnabled = true;
            this.cbV1ValueCount.Location = new System.Drawing.Point(16, 49);
            this.cbV1ValueCount.Name = "cbV1ValueCount";
            this.cbV1ValueCount.Size = new System.Drawing.Size(78, 20);
            this.cbV1ValueCount.TabIndex = 41;
            this.cbV1ValueCount.SelectedIndexChanged += new System.EventHandler(this.cbV1ValueCount_SelectedIndexChanged);
            // 
            // lblV1ValueCount
            // 
            this.lblV1ValueCount.Location = new System.Drawing.Point(16, 15);
            this.lblV1ValueCount.Name = "lblV1ValueCount";
            this.lblV1ValueCount.Size = new System.Drawing.Size(94, 28);
            this.lblV1ValueCount.TabIndex = 40;
            this.lblV1ValueCount.Text = "参数个数设置:";
            this.lblV1ValueCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblV1Time
            // 
            this.lblV1Time.AutoSize = true;
            this.lblV1Time.Location = new System.Drawing.Point(277, 85);
            this.lblV1Time.Name = "lblV1Time";
            this.lblV1Time.Size = new System.Drawing.Size(41, 12);
            this.lblV1Time.TabIndex = 39;
            this.lblV1Time.Text = "ms记录";
            // 
            // txtV1Time
            // 
            this.txtV1Time.Location = new System.Drawing.Point(155, 80);
            this.txtV1Time.MaxLength = 20;
            this.txtV1Time.Name = "txtV1Time";
            this.txtV1Time.ReadOnly = true;
            this.txtV1Time.Size = new System.Drawing.Size(116, 21);
            this.txtV1Time.TabIndex = 38;
            // 
            // rbV1Time
            // 
            this.rbV1Time.AutoSize = true;
            this.rbV1Time.Location = new System.Drawing.Point(114, 82);
            this.rbV1Time.Name = "rbV1Time";
            this.rbV1Time.Size = new System.Drawing.Size(36, 16);
            this.rbV1Time.TabIndex = 37;
            this.rbV1Time.Text = "第";
            this.rbV1Time.UseVisualStyleBackColor = true;
            this.rbV1Time.CheckedChanged += new System.EventHandler(this.rbV1Time_CheckedChanged);
            // 
            // lblV1Seq
            // 
            this.lblV1Seq.AutoSize = true;
            this.lblV1Seq.Location = new System.Drawing.Point(277, 52);
            this.lblV1Seq.Name = "lblV1Seq";
            this.lblV1Seq.Size = new System.Drawing.Size(41, 12);
            this.lblV1Seq.TabIndex = 36;
            this.lblV1Seq.Text = "条记录";
            // 
            // txtV1Seq
            // 
            this.txtV1Seq.Location = new System.Drawing.Point(155, 47);
            this.txtV1Seq.MaxLength = 20;
            this.txtV1Seq.Name = "txtV1Seq";
            this.txtV1Seq.ReadOnly = true;
            this.txtV1Seq.Size = new System.Drawing.Size(116, 21);
            this.txtV1Seq.TabIndex = 35;
            // 
            // rbV1Seq
            // 
            this.rbV1Seq.AutoSize = true;
            this.rbV1Seq.Location = new System.Drawing.Point(114, 49);
            this.rbV1Seq.Name = "rbV1Seq";
            this.rbV1Seq.Size = new System.Drawing.Size(36, 16);
            this.rbV1Seq.TabIndex = 34;
            this.rbV1Seq.Text = "第";
            this.rbV1Seq.UseVisualStyleBackColor = true;
            this.rbV1Seq.CheckedChanged += new System.EventHandler(this.rbV1Seq_CheckedChanged);
            // 
            // rbV1LastRecord
            // 
            this.rbV1LastRecord.AutoSize = true;
            this.rbV1LastRecord.Location = new System.Drawing.Point(114, 115);
            this.rbV1LastRecord.Name = "rbV1LastRecord";
            this.rbV1LastRecord.Size = new System.Drawing.Size(96, 16);
            this.rbV1LastRecord.TabIndex = 33;
            this.rbV1LastRecord.Text = "最后一条记录";
            this.rbV1LastRecord.UseVisualStyleBackColor = true;
            // 
            // rbV1FirstRecord
            // 
            this.rbV1FirstRecord.AutoSize = true;
            this.rbV1FirstRecord.Location = new System.Drawing.Point(114, 21);
            this.rbV1FirstRecord.Name = "rbV1FirstRecord";
            this.rbV1FirstRecord.Size = new System.Drawing.Size(84, 16);
            this.rbV1FirstRecord.TabIndex = 32;
            this.rbV1FirstRecord.Text = "第一条记录";
            this.rbV1FirstRecord.UseVisualStyleBackColor = true;
            // 
            // gbV2
            // 
            this.gbV2.Controls.Add(this.cbV2ValueCount);
            this.gbV2.Controls.Add(this.lblV2ValueCount);
            this.gbV2.Controls.Add(this.lblV2Time);
            this.gbV2.Controls.Add(this.txtV2Time);
            this.gbV2.Controls.Add(this.rbV2Time);
            this.gbV2.Controls.Add(this.lblV2Seq);
            this.gbV2.Controls.Add(this.txtV2Seq);
            this.gbV2.Controls.Add(this.rbV2Seq);
            this.gbV2.Controls.Add(this.rbV2LastRecord);
            this.gbV2.Controls.Add(this.rbV2FirstRecord);
            this.gbV2.Location = new System.Drawing.Point(12, 157);
            this.gbV2.Name = "gbV2";
            this.gbV2.Size = new System.Drawing.Size(334, 143);
            this.gbV2.TabIndex = 1;
            this.gbV2.TabStop = false;
            this.gbV2.Text = "后一个脉冲段V2&&I2";
            // 
            // cbV2ValueCount
            // 
            this.cbV2ValueCount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbV2ValueCount.FormattingEnabled = true;
            this.cbV2ValueCount.Location = new System.Drawing.Point(16, 50);
            this.cbV2ValueCount.Name = "cbV2ValueCount";
            this.cbV2ValueCount.Size = new System.Drawing.Size(78, 20);
            this.cbV2ValueCount.TabIndex = 44;
            this.cbV2ValueCount.SelectedIndexChanged += new System.EventHandler(this.cbV2ValueCount_SelectedIndexChanged);
            // 
            // lblV2ValueCount
            // 
            this.lblV2ValueCount.Location = new System.Drawing.Point(16, 16);
            this.lblV2ValueCount.Name = "lblV2ValueCount";
            this.lblV2ValueCount.Size = new System.Drawing.Size(92, 28);
            this.lblV2ValueCount.TabIndex = 43;
            this.lblV2ValueCount.Text = "参数个数设置:";
            this.lblV2ValueCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblV2Time
            // 
            this.lblV2Time.AutoSize = true;
            this.lblV2Time.Location = new System.Drawing.Point(277, 87);
            this.lblV2Time.Name = "lblV2Time";
            this.lblV2Time.Size = new System.Drawing.Size(41, 12);
            this.lblV2Time.TabIndex = 42;
            this.lblV2Time.Text = "ms记录";
            // 
            // txtV2Time
            // 
            this.txtV2Time.Location = new System.Drawing.Point(155, 82);
            this.txtV2Time.MaxLength = 20;
            this.txtV2Time.Name = "txtV2Time";
            this.txtV2Time.ReadOnly = true;
            this.txtV2Time.Size = new System.Drawing.Size(114, 21);
            this.txtV2Time.TabIndex = 41;
            // 
            // rbV2Time
            // 
            this.rbV2Time.AutoSize = true;
            this.rbV2Time.Location = new System.Drawing.Point(114, 84);
            this.rbV2Time.Name = "rbV2Time";
            this.rbV2Time.Size = new System.Drawing.Size(36, 16);
            this.rbV2Time.TabIndex = 40;
            this.rbV2Time.Text = "第";
            this.rbV2Time.UseVisualStyleBackColor = true;
            this.rbV2Time.CheckedChanged += new System.EventHandler(this.rbV2Time_CheckedChanged);
            // 
            // lblV2Seq
            // 
            this.lblV2Seq.AutoSize = true;
            this.lblV2Seq.Location = new System.Drawing.Point(277, 54);
            this.lblV2Seq.Name = "lblV2Seq";
            this.lblV2Seq.Size = new System.Drawing.Size(41, 12);
            this.lblV2Seq.TabIndex = 39;
            this.lblV2Seq.Text = "条记录";
            // 
            // txtV2Seq
            // 
            this.txtV2Seq.Location = new System.Drawing.Point(155, 49);
            this.txtV2Seq.MaxLength = 20;
            this.txtV2Seq.Name = "txtV2Seq";
            this.txtV2Seq.ReadOnly = true;
            this.txtV2Seq.Size = new System.Drawing.Size(114, 21);
            this.txtV2Seq.TabIndex = 38;
            // 
            // rbV2Seq
            // 
            this.rbV2Seq.AutoSize = true;
            this.rbV2Seq.Location = new System.Drawing.Point(114, 51);
            this.rbV2Seq.Name = "rbV2Seq";
            this.rbV2Seq.Size = new System.Drawing.Size(36, 16);
            this.rbV2Seq.TabIndex = 37;
            this.rbV2Seq.Text = "第";
            this.rbV2Seq.UseVisualStyleBackColor = true;
            this.rbV2Seq.CheckedChanged += new System.EventHandler(this.rbV2Seq_CheckedChanged);
            // 
            // rbV2LastRecord
            // 
            this.rbV2LastRecord.AutoSize = true;
            this.rbV2LastRecord.Location = new System.Drawing.Point(114, 117);
            this.rbV2LastRecord.Name = "rbV2LastRecord";
            this.rbV2LastRecord.Size = new System.Drawing.Size(96, 16);
            this.rbV2LastRecord.TabIndex = 36;
            this.rbV2LastRecord.Text = "最后一条记录";
            this.rbV2LastRecord.UseVisualStyleBackColor = true;
            // 
            // rbV2FirstRecord
            // 
            this.rbV2FirstRecord.AutoSize = true;
            this.rbV2FirstRecord.Location = new System.Drawing.Point(114, 23);
            this.rbV2FirstRecord.Name = "rbV2FirstRecord";
            this.rbV2FirstRecord.Size = new System.Drawing.Size(84, 16);
            this.rbV2FirstRecord.TabIndex = 35;
            this.rbV2FirstRecord.Text = "第一条记录";
            this.rbV2FirstRecord.UseVisualStyleBackColor = true;
            // 
            // gbPulseStepSelect
            // 
            this.gbPulseStepSelect.Controls.Add(this.rbLastPulseStep);
            this.gbPulseStepSelect.Controls.Add(this.rbFirstPulseStep);
            this.gbPulseStepSelect.Controls.Add(this.rbAllPulseStep);
            this.gbPulseStepSelect.Location = new System.Drawing.Point(12, 306);
            this.gbPulseStepSelect.Name = "gbPulseStepSelect";
            this.gbPulseStepSelect.Size = new System.Drawing.Size(334, 104);
            this.gbPulseStepSelect.TabIndex = 2;
            this.gbPulseStepSelect.TabStop = false;
            this.gbPulseStepSelect.Text = "脉冲工步的选择";
            // 
            // rbLastPulseStep
            // 
            this.rbLastPulseStep.AutoSize = true;
            this.rbLastPulseStep.Location = new System.Drawing.Point(25, 76);
            this.rbLastPulseStep.Name = "rbLastPulseStep";
            this.rbLastPulseStep.Size = new System.Drawing.Size(119, 16);
            this.rbLastPulseStep.TabIndex = 36;
            this.rbLastPulseStep.TabStop = true;
            this.rbLastPulseStep.Text = "最后一个脉冲工步";
            this.rbLastPulseStep.UseVisualStyleBackColor = true;
            // 
            // rbFirstPulseStep
            // 
            this.rbFirstPulseStep.AutoSize = true;
            this.rbFirstPulseStep.Location = new System.Drawing.Point(25, 47);
            this.rbFirstPulseStep.Name = "rbFirstPulseStep";
            this.rbFirstPulseStep.Size = new System.Drawing.Size(107, 16);
            this.rbFirstPulseStep.TabIndex = 35;
            this.rbFirstPulseStep.TabStop = true;
            this.rbFirstPulseStep.Text = "第一个脉冲工步";
            this.rbFirstPulseStep.UseVisualStyleBackColor = true;
            // 
            // rbAllPulseStep
            // 
            this.rbAllPulseStep.AutoSize = true;
            this.rbAllPulseStep.Location = new System.Drawing.Point(25, 20);
            this.rbAllPulseStep.Name = "rbAllPulseStep";
            this.rbAllPulseStep.Size = new System.Drawing.Size(107, 16);
            this.rbAllPulseStep.TabIndex = 34;
            this.rbAllPulseStep.TabStop = true;
            this.rbAllPulseStep.Text = "所有的脉冲工步";
            this.rbAllPulseStep.UseVisualStyleBackColor = true;
            // 
            // gbFilter
            // 
            this.gbFilter.Controls.Add(this.txtAccuracyRange);
            this.gbFilter.Controls.Add(this.lblAccuracyRange);
            this.gbFilter.Controls.Add(this.cbEnableFilter);
            this.gbFilter.Location = new System.Drawing.Point(12, 416);
            this.gbFilter.Name = "gbFilter";
            this.gbFilter.Size = new System.Drawing.Size(334, 68);
            this.gbFilter.TabIndex = 3;
            this.gbFilter.TabStop = false;
            this.gbFilter.Text = "精度过滤记录数据";
            // 
            // txtAccuracyRange
            // 
            this.txtAccuracyRange.Location = new System.Drawing.Point(151, 38);
            this.txtAccuracyRange.Max = 1D;
            this.txtAccuracyRange.MaxLength = 6;
            this.txtAccuracyRange.Name = "txtAccuracyRange";
            this.txtAccuracyRange.Size = new System.Drawing.Size(79, 21);
            this.txtAccuracyRange.TabIndex = 32;
            this.txtAccuracyRange.Text = "0.002";
            this.txtAccuracyRange.TextInputType = CommonCtrl.LimitTextBox.InputType.Double;
            // 
            // lblAccuracyRange
            // 
            this.lblAccuracyRange.AutoSize = true;
            this.lblAccuracyRange.Location = new System.Drawing.Point(23, 43);
            this.lblAccuracyRange.Name = "lblAccuracyRange";
            this.lblAccuracyRange.Size = new System.Drawing.Size(53, 12);
            this.lblAccuracyRange.TabIndex = 5;
            this.lblAccuracyRange.Text = "精度范围";
            // 
            // cbEnableFilter
            // 
            this.cbEnableFilter.AutoSize = true;
            this.cbEnableFilter.Location = new System.Drawing.Point(25, 20);
            this.cbEnableFilter.Name = "cbEnableFilter";
            this.cbEnableFilter.Size = new System.Drawing.Size(96, 16);
            this.cbEnableFilter.TabIndex = 0;
            this.cbEnableFilter.Text = "启用智能过滤";
            this.cbEnableFilter.UseVisualStyleBackColor = true;
            this.cbEnableFilter.CheckedChanged += new System.EventHandler(this.cbEnableFilter_CheckedChanged);
            // 
            // gbPulseRange
            // 
            this.gbPulseRange.Controls.Add(this.cbP);
            this.gbPulseRange.Controls.Add(this.cbDcir);
            this.gbPulseRange.Controls.Add(this.dataGridViewTeam);
            this.gbPulseRange.Controls.Add(this.btnAddTeam);
            this.gbPulseRange.Controls.Add(this.btnDelTeam);
            this.gbPulseRange.Controls.Add(this.cbNextPulse);
            this.gbPulseRange.Controls.Add(this.cbFrontPulse);
            this.gbPulseRange.Controls.Add(this.lblNextPulse);
            this.gbPulseRange.Controls.Add(this.lblFrontPulse);
            this.gbPulseRange.Controls.Add(this.rbCustomPulse);
            this.gbPulseRange.Controls.Add(this.lblNoPulse2);
            this.gbPulseRange.Controls.Add(this.txtNoPulse2);
            this.gbPulseRange.Controls.Add(this.lblNoPulse1);
            this.gbPulseRange.Controls.Add(this.txtNoPulse1);
            this.gbPulseRange.Controls.Add(this.rbNoPulse);
            this.gbPulseRange.Controls.Add(this.rbNearPulse);
            this.gbPulseRange.Location = new System.Drawing.Point(360, 12);
            this.gbPulseRange.Name = "gbPulseRange";
            this.gbPulseRange.Size = new System.Drawing.Size(290, 472);
            this.gbPulseRange.TabIndex = 4;
            this.gbPulseRange.TabStop = false;
            this.gbPulseRange.Text = "脉冲段的选择";
            // 
            // cbP
            // 
            this.cbP.AutoSize = true;
            this.cbP.Location = new System.Drawing.Point(15, 210);
            this.cbP.Name = "cbP";
            this.cbP.Size = new System.Drawing.Size(66, 16);
            this.cbP.TabIndex = 43;
            this.cbP.Text = "计算P值";
            this.cbP.UseVisualStyleBackColor = true;
            this.cbP.CheckedChanged += new System.EventHandler(this.cbP_CheckedChanged);
            // 
            // cbDcir
            // 
            this.cbDcir.AutoSize = true;
            this.cbDcir.Location = new System.Drawing.Point(15, 188);
            this.cbDcir.Name = "cbDcir";
            this.cbDcir.Size = new System.Drawing.Size(84, 16);
            this.cbDcir.TabIndex = 42;
            this.cbDcir.Text = "计算DCIR值";
            this.cbDcir.UseVisualStyleBackColor = true;
            this.cbDcir.CheckedChanged += new System.EventHandler(this.cbDcir_CheckedChanged);
            // 
            // dataGridViewTeam
            // 
            this.dataGridViewTeam.AllowUserToAddRows = false;
            this.dataGridViewTeam.AllowUserToResizeRows = false;
            this.dataGridViewTeam.BackgroundColor = System.Drawing.Color.White;
            this.dataGridViewTeam.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewTeam.ColumnHeadersVisible = false;
            this.dataGridViewTeam.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colValue});
            this.dataGridViewTeam.Location = new System.Drawing.Point(15, 272);
            this.dataGridViewTeam.Name = "dataGridViewTeam";
            this.dataGridViewTeam.ReadOnly = true;
            this.dataGridViewTeam.ReDrawHead = false;
            this.dataGridViewTeam.RowHeadersVisible = false;
            this.dataGridViewTeam.RowTemplate.Height = 23;
            this.dataGridViewTeam.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewTeam.Size = new System.Drawing.Size(254, 191);
            this.dataGridViewTeam.TabIndex = 41;
            // 
            // colValue
            // 
            this.colValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colValue.HeaderText = "Column1";
            this.colValue.Name = "colValue";
            this.colValue.ReadOnly = true;
            this.colValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // btnAddTeam
            // 
            this.btnAddTeam.Enabled = false;
            this.btnAddTeam.Location = new System.Drawing.Point(112, 240);
            this.btnAddTeam.Name = "btnAddTeam";
            this.btnAddTeam.Size = new System.Drawing.Size(82, 23);
            this.btnAddTeam.TabIndex = 40;
            this.btnAddTeam.Text = "添加组合";
            this.btnAddTeam.UseVisualStyleBackColor = true;
            this.btnAddTeam.Click += new System.EventHandler(this.btnAddTeam_Click);
            // 
            // btnDelTeam
            // 
            this.btnDelTeam.Enabled = false;
            this.btnDelTeam.Location = new System.Drawing.Point(14, 240);
            this.btnDelTeam.Name = "btnDelTeam";
            this.btnDelTeam.Size = new System.Drawing.Size(82, 23);
            this.btnDelTeam.TabIndex = 39;
            this.btnDelTeam.Text = "删除组合";
            this.btnDelTeam.UseVisualStyleBackColor = true;
            this.btnDelTeam.Click += new System.EventHandler(this.btnDelTeam_Click);
            // 
            // cbNextPulse
            // 
            this.cbNextPulse.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbNextPulse.Enabled = false;
            this.cbNextPulse.FormattingEnabled = true;
            this.cbNextPulse.Location = new System.Drawing.Point(151, 152);
            this.cbNextPulse.Name = "cbNextPulse";
            this.cbNextPulse.Size = new System.Drawing.Size(121, 20);
            this.cbNextPulse.TabIndex = 38;
            // 
            // cbFrontPulse
            // 
            this.cbFrontPulse.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFrontPulse.Enabled = false;
            this.cbFrontPulse.FormattingEnabled = true;
            this.cbFrontPulse.Location = new System.Drawing.Point(151, 119);
            this.cbFrontPulse.Name = "cbFrontPulse";
            this.cbFrontPulse.Size = new System.Drawing.Size(121, 20);
            this.cbFrontPulse.TabIndex = 37;
            // 
            // lblNextPulse
            // 
            this.lblNextPulse.AutoSize = true;
            this.lblNextPulse.Location = new System.Drawing.Point(48, 155);
            this.lblNextPulse.Name = "lblNextPulse";
            this.lblNextPulse.Size = new System.Drawing.Size(77, 12);
            this.lblNextPulse.TabIndex = 36;
            this.lblNextPulse.Text = "后一个脉冲段";
            // 
            // lblFrontPulse
            // 
            this.lblFrontPulse.AutoSize = true;
            this.lblFrontPulse.Location = new System.Drawing.Point(48, 122);
            this.lblFrontPulse.Name = "lblFrontPulse";
            this.lblFrontPulse.Size = new System.Drawing.Size(77, 12);
            this.lblFrontPulse.TabIndex = 35;
            this.lblFrontPulse.Text = "前一个脉冲段";
            // 
            // rbCustomPulse
            // 
            this.rbCustomPulse.Location = new System.Drawing.Point(15, 74);
            this.rbCustomPulse.Name = "rbCustomPulse";
            this.rbCustomPulse.Size = new System.Drawing.Size(271, 31);
            this.rbCustomPulse.TabIndex = 34;
            this.rbCustomPulse.TabStop = true;
            this.rbCustomPulse.Text = "采用符合以下组合模式的相邻脉冲段计算DCIR";
            this.rbCustomPulse.UseVisualStyleBackColor = true;
            this.rbCustomPulse.CheckedChanged += new System.EventHandler(this.rbCustomPulse_CheckedChanged);
            // 
            // lblNoPulse2
            // 
            this.lblNoPulse2.AutoSize = true;
            this.lblNoPulse2.Location = new System.Drawing.Point(184, 53);
            this.lblNoPulse2.Name = "lblNoPulse2";
            this.lblNoPulse2.Size = new System.Drawing.Size(65, 12);
            this.lblNoPulse2.TabIndex = 33;
            this.lblNoPulse2.Text = "段计算DCIR";
            // 
            // txtNoPulse2
            // 
            this.txtNoPulse2.Location = new System.Drawing.Point(146, 48);
            this.txtNoPulse2.Max = 32D;
            this.txtNoPulse2.MaxLength = 8;
            this.txtNoPulse2.Name = "txtNoPulse2";
            this.txtNoPulse2.ReadOnly = true;
            this.txtNoPulse2.Size = new System.Drawing.Size(32, 21);
            this.txtNoPulse2.TabIndex = 32;
            this.txtNoPulse2.Text = "2";
            this.txtNoPulse2.TextInputType = CommonCtrl.LimitTextBox.InputType.UInt;
            // 
            // lblNoPulse1
            // 
            this.lblNoPulse1.AutoSize = true;
            this.lblNoPulse1.Location = new System.Drawing.Point(95, 52);
            this.lblNoPulse1.Name = "lblNoPulse1";
            this.lblNoPulse1.Size = new System.Drawing.Size(41, 12);
            this.lblNoPulse1.TabIndex = 31;
            this.lblNoPulse1.Text = "段和第";
            // 
            // txtNoPulse1
            // 
            this.txtNoPulse1.Location = new System.Drawing.Point(56, 47);
            this.txtNoPulse1.Max = 32D;
            this.txtNoPulse1.MaxLength = 8;
            this.txtNoPulse1.Name = "txtNoPulse1";
            this.txtNoPulse1.ReadOnly = true;
            this.txtNoPulse1.Size = new System.Drawing.Size(32, 21);
            this.txtNoPulse1.TabIndex = 30;
            this.txtNoPulse1.Text = "1";
            this.txtNoPulse1.TextInputType = CommonCtrl.LimitTextBox.InputType.UInt;
            // 
            // rbNoPulse
            // 
            this.rbNoPulse.AutoSize = true;
            this.rbNoPulse.Location = new System.Drawing.Point(15, 49);
            this.rbNoPulse.Name = "rbNoPulse";
            this.rbNoPulse.Size = new System.Drawing.Size(35, 16);
            this.rbNoPulse.TabIndex = 29;
            this.rbNoPulse.TabStop = true;
            this.rbNoPulse.Text = "第";
            this.rbNoPulse.UseVisualStyleBackColor = true;
            this.rbNoPulse.CheckedChanged += new System.EventHandler(this.rbNoPulse_CheckedChanged);
            // 
            // rbNearPulse
            // 
            this.rbNearPulse.Location = new System.Drawing.Point(15, 17);
            this.rbNearPulse.Name = "rbNearPulse";
            this.rbNearPulse.Size = new System.Drawing.Size(271, 26);
            this.rbNearPulse.TabIndex = 26;
            this.rbNearPulse.TabStop = true;
            this.rbNearPulse.Text = "所有相邻的脉冲段计算DCIR";
            this.rbNearPulse.UseVisualStyleBackColor = true;
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(568, 496);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(82, 23);
            this.btnCancel.TabIndex = 32;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(467, 496);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(82, 23);
            this.btnOK.TabIndex = 31;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // DcirPPulseSet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(663, 532);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.gbPulseRange);
            this.Controls.Add(this.gbFilter);
            this.Controls.Add(this.gbPulseStepSelect);
            this.Controls.Add(this.gbV2);
            this.Controls.Add(this.gbV1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DcirPPulseSet";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "脉冲DCIR-P";
            this.Load += new System.EventHandler(this.DcirPulseSet_Load);
            this.gbV1.ResumeLayout(false);
            this.gbV1.PerformLayout();
            this.gbV2.ResumeLayout(false);
            this.gbV2.PerformLayout();
            this.gbPulseStepSelect.ResumeLayout(false);
            this.gbPulseStepSelect.PerformLayout();
            this.gbFilter.ResumeLayout(false);
            this.gbFilter.PerformLayout();
            this.gbPulseRange.ResumeLayout(false);
            this.gbPulseRange.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewTeam)).EndInit();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.GroupBox gbV1;
        private System.Windows.Forms.GroupBox gbV2;
        private System.Windows.Forms.GroupBox gbPulseStepSelect;
        private System.Windows.Forms.GroupBox gbFilter;
        private System.Windows.Forms.GroupBox gbPulseRange;
        private System.Windows.Forms.RadioButton rbLastPulseStep;
        private System.Windows.Forms.RadioButton rbFirstPulseStep;
        private System.Windows.Forms.RadioButton rbAllPulseStep;
        private CommonCtrl.LimitTextBox txtAccuracyRange;
        private System.Windows.Forms.Label lblAccuracyRange;
        private System.Windows.Forms.CheckBox cbEnableFilter;
        private System.Windows.Forms.RadioButton rbCustomPulse;
        private System.Windows.Forms.Label lblNoPulse2;
        private CommonCtrl.LimitTextBox txtNoPulse2;
        private System.Windows.Forms.Label lblNoPulse1;
        private CommonCtrl.LimitTextBox txtNoPulse1;
        private System.Windows.Forms.RadioButton rbNoPulse;
        private System.Windows.Forms.RadioButton rbNearPulse;
        private System.Windows.Forms.ComboBox cbNextPulse;
        private System.Windows.Forms.ComboBox cbFrontPulse;
        private System.Windows.Forms.Label lblNextPulse;
        private System.Windows.Forms.Label lblFrontPulse;
        private CommonCtrl.DataGridViewNF dataGridViewTeam;
        private System.Windows.Forms.DataGridViewTextBoxColumn colValue;
        private System.Windows.Forms.Button btnAddTeam;
        private System.Windows.Forms.Button btnDelTeam;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.CheckBox cbP;
        private System.Windows.Forms.CheckBox cbDcir;
        private System.Windows.Forms.ComboBox cbV1ValueCount;
        private System.Windows.Forms.Label lblV1ValueCount;
        private System.Windows.Forms.Label lblV1Time;
        private CommonCtrl.LimitTextBox txtV1Time;
        private System.Windows.Forms.CheckBox rbV1Time;
        private System.Windows.Forms.Label lblV1Seq;
        private CommonCtrl.LimitTextBox txtV1Seq;
        private System.Windows.Forms.CheckBox rbV1Seq;
        private System.Windows.Forms.CheckBox rbV1LastRecord;
        private System.Windows.Forms.CheckBox rbV1FirstRecord;
        private System.Windows.Forms.ComboBox cbV2ValueCount;
        private System.Windows.Forms.Label lblV2ValueCount;
        private System.Windows.Forms.Label lblV2Time;
        private CommonCtrl.LimitTextBox txtV2Time;
        private System.Windows.Forms.CheckBox rbV2Time;
        private System.Windows.Forms.Label lblV2Seq;
        private CommonCtrl.LimitTextBox txtV2Seq;
        private System.Windows.Forms.CheckBox rbV2Seq;
        private System.Windows.Forms.CheckBox rbV2LastRecord;
        private System.Windows.Forms.CheckBox rbV2FirstRecord;
    }
}
