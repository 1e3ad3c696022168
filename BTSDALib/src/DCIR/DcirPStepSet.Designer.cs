namespace BTSDALib.DCIR
{
    partial class DcirPStepSet
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.gbV1 = new System.Windows.Forms.GroupBox();
            this.lblV1Curr = new System.Windows.Forms.Label();
            this.txtV1Curr = new CommonCtrl.LimitTextBox();
            this.rbV1Curr = new System.Windows.Forms.CheckBox();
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
            this.lblV2Curr = new System.Windows.Forms.Label();
            this.txtV2Curr = new CommonCtrl.LimitTextBox();
            this.rbV2Curr = new System.Windows.Forms.CheckBox();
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
            this.rbNearStep = new System.Windows.Forms.RadioButton();
            this.rbCustomStep = new System.Windows.Forms.RadioButton();
            this.lblFrontStep = new System.Windows.Forms.Label();
            this.lblNextStep = new System.Windows.Forms.Label();
            this.cbFrontStep = new System.Windows.Forms.ComboBox();
            this.cbNextStep = new System.Windows.Forms.ComboBox();
            this.btnDelTeam = new System.Windows.Forms.Button();
            this.btnAddTeam = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.dataGridViewTeam = new CommonCtrl.DataGridViewNF();
            this.colValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.cbDcir = new System.Windows.Forms.CheckBox();
            this.cbP = new System.Windows.Forms.CheckBox();
            this.gbV1.SuspendLayout();
            this.gbV2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewTeam)).BeginInit();
            this.SuspendLayout();
            // 
            // gbV1
            // 
            this.gbV1.Controls.Add(this.lblV1Curr);
            this.gbV1.Controls.Add(this.txtV1Curr);
            this.gbV1.Controls.Add(this.rbV1Curr);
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
            this.gbV1.Location = new System.Drawing.Point(15, 12);
            this.gbV1.Name = "gbV1";
            this.gbV1.Size = new System.Drawing.Size(327, 193);
            this.gbV1.TabIndex = 0;
            this.gbV1.TabStop = false;
            this.gbV1.Text = "V1&&I1";
            // 
            // lblV1Curr
            // 
            this.lblV1Curr.AutoSize = true;
            this.lblV1Curr.Location = new System.Drawing.Point(289, 119);
            this.lblV1Curr.Name = "lblV1Curr";
            this.lblV1Curr.Size = new System.Drawing.Size(11, 12);
            this.lblV1Curr.TabIndex = 34;
            this.lblV1Curr.Text = "%";
            // 
            // txtV1Curr
            // 
            this.txtV1Curr.Enabled = false;
            this.txtV1Curr.Location = new System.Drawing.Point(216, 114);
            this.txtV1Curr.MaxLength = 20;
            this.txtV1Curr.Name = "txtV1Curr";
            this.txtV1Curr.Size = new System.Drawing.Size(67, 21);
            this.txtV1Curr.TabIndex = 33;
            // 
            // rbV1Curr
            // 
            this.rbV1Curr.AutoSize = true;
            this.rbV1Curr.Location = new System.Drawing.Point(104, 117);
            this.rbV1Curr.Name = "rbV1Curr";
            this.rbV1Curr.Size = new System.Drawing.Size(84, 16);
            this.rbV1Curr.TabIndex = 32;
            this.rbV1Curr.Text = "设定电流的";
            this.rbV1Curr.UseVisualStyleBackColor = true;
            this.rbV1Curr.CheckedChanged += new System.EventHandler(this.rbV1Curr_CheckedChanged);
            // 
            // cbV1ValueCount
            // 
            this.cbV1ValueCount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbV1ValueCount.FormattingEnabled = true;
            this.cbV1ValueCount.Location = new System.Drawing.Point(6, 53);
            this.cbV1ValueCount.Name = "cbV1ValueCount";
            this.cbV1ValueCount.Size = new System.Drawing.Size(78, 20);
            this.cbV1ValueCount.TabIndex = 31;
            this.cbV1ValueCount.SelectedIndexChanged += new System.EventHandler(this.cbV1ValueCount_SelectedIndexChanged);
            // 
            // lblV1ValueCount
            // 
            this.lblV1ValueCount.Location = new System.Drawing.Point(6, 19);
            this.lblV1ValueCount.Name = "lblV1ValueCount";
            this.lblV1ValueCount.Size = new System.Drawing.Size(94, 28);
            this.lblV1ValueCount.TabIndex = 30;
            this.lblV1ValueCount.Text = "参数个数设置:";
            this.lblV1ValueCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblV1Time
            // 
            this.lblV1Time.AutoSize = true;
            this.lblV1Time.Location = new System.Drawing.Point(267, 89);
            this.lblV1Time.Name = "lblV1Time";
            this.lblV1Time.Size = new System.Drawing.Size(41, 12);
            this.lblV1Time.TabIndex = 24;
            this.lblV1Time.Text = "ms记录";
            // 
            // txtV1Time
            // 
            this.txtV1Time.Enabled = false;
            this.txtV1Time.Location = new System.Drawing.Point(145, 84);
            this.txtV1Time.MaxLength = 20;
            this.txtV1Time.Name = "txtV1Time";
            this.txtV1Time.Size = new System.Drawing.Size(116, 21);
            this.txtV1Time.TabIndex = 23;
            // 
            // rbV1Time
            // 
            this.rbV1Time.AutoSize = true;
            this.rbV1Time.Location = new System.Drawing.Point(104, 86);
            this.rbV1Time.Name = "rbV1Time";
            this.rbV1Time.Size = new System.Drawing.Size(36, 16);
            this.rbV1Time.TabIndex = 22;
            this.rbV1Time.Text = "第";
            this.rbV1Time.UseVisualStyleBackColor = true;
            this.rbV1Time.CheckedChanged += new System.EventHandler(this.rbV1Time_CheckedChanged);
            // 
            // lblV1Seq
            // 
            this.lblV1Seq.AutoSize = true;
            this.lblV1Seq.Location = new System.Drawing.Point(267, 56);
            this.lblV1Seq.Name = "lblV1Seq";
            this.lblV1Seq.Size = new System.Drawing.Size(41, 12);
            this.lblV1Seq.TabIndex = 21;
            this.lblV1Seq.Text = "条记录";
            // 
            // txtV1Seq
            // 
            this.txtV1Seq.Enabled = false;
            this.txtV1Seq.Location = new System.Drawing.Point(145, 51);
            this.txtV1Seq.MaxLength = 20;
            this.txtV1Seq.Name = "txtV1Seq";
            this.txtV1Seq.Size = new System.Drawing.Size(116, 21);
            this.txtV1Seq.TabIndex = 20;
            // 
            // rbV1Seq
            // 
            this.rbV1Seq.AutoSize = true;
            this.rbV1Seq.Location = new System.Drawing.Point(104, 53);
            this.rbV1Seq.Name = "rbV1Seq";
            this.rbV1Seq.Size = new System.Drawing.Size(36, 16);
            this.rbV1Seq.TabIndex = 19;
            this.rbV1Seq.Text = "第";
            this.rbV1Seq.UseVisualStyleBackColor = true;
            this.rbV1Seq.CheckedChanged += new System.EventHandler(this.rbV1Seq_CheckedChanged);
            // 
            // rbV1LastRecord
            // 
            this.rbV1LastRecord.AutoSize = true;
            this.rbV1LastRecord.Location = new System.Drawing.Point(104, 146);
            this.rbV1LastRecord.Name = "rbV1LastRecord";
            this.rbV1LastRecord.Size = new System.Drawing.Size(96, 16);
            this.rbV1LastRecord.TabIndex = 18;
            this.rbV1LastRecord.Text = "最后一条记录";
            this.rbV1LastRecord.UseVisualStyleBackColor = true;
            // 
            // rbV1FirstRecord
            // 
            this.rbV1FirstRecord.AutoSize = true;
            this.rbV1FirstRecord.Location = new System.Drawing.Point(104, 25);
            this.rbV1FirstRecord.Name = "rbV1FirstRecord";
            this.rbV1FirstRecord.Size = new System.Drawing.Size(84, 16);
            this.rbV1FirstRecord.TabIndex = 17;
            this.rbV1FirstRecord.Text = "第一条记录";
            this.rbV1FirstRecord.UseVisualStyleBackColor = true;
            // 
            // gbV2
            // 
            this.gbV2.Controls.Add(this.lblV2Curr);
            this.gbV2.Controls.Add(this.txtV2Curr);
            this.gbV2.Controls.Add(this.rbV2Curr);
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
            this.gbV2.Location = new System.Drawing.Point(15, 218);
            this.gbV2.Name = "gbV2";
            this.gbV2.Size = new System.Drawing.Size(327, 193);
            this.gbV2.TabIndex = 1;
            this.gbV2.TabStop = false;
            this.gbV2.Text = "V2&&I2";
            // 
            // lblV2Curr
            // 
            this.lblV2Curr.AutoSize = true;
            this.lblV2Curr.Location = new System.Drawing.Point(291, 117);
            this.lblV2Curr.Name = "lblV2Curr";
            this.lblV2Curr.Size = new System.Drawing.Size(11, 12);
            this.lblV2Curr.TabIndex = 37;
            this.lblV2Curr.Text = "%";
            // 
            // txtV2Curr
            // 
            this.txtV2Curr.Enabled = false;
            this.txtV2Curr.Location = new System.Drawing.Point(218, 112);
            this.txtV2Curr.MaxLength = 20;
            this.txtV2Curr.Name = "txtV2Curr";
            this.txtV2Curr.Size = new System.Drawing.Size(67, 21);
            this.txtV2Curr.TabIndex = 36;
            // 
            // rbV2Curr
            // 
            this.rbV2Curr.AutoSize = true;
            this.rbV2Curr.Location = new System.Drawing.Point(106, 115);
            this.rbV2Curr.Name = "rbV2Curr";
            this.rbV2Curr.Size = new System.Drawing.Size(84, 16);
            this.rbV2Curr.TabIndex = 35;
            this.rbV2Curr.Text = "设定电流的";
            this.rbV2Curr.UseVisualStyleBackColor = true;
            this.rbV2Curr.CheckedChanged += new System.EventHandler(this.rbV2Curr_CheckedChanged);
            // 
            // cbV2ValueCount
            // 
            this.cbV2ValueCount.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbV2ValueCount.FormattingEnabled = true;
            this.cbV2ValueCount.Location = new System.Drawing.Point(8, 48);
            this.cbV2ValueCount.Name = "cbV2ValueCount";
            this.cbV2ValueCount.Size = new System.Drawing.Size(78, 20);
            this.cbV2ValueCount.TabIndex = 34;
            this.cbV2ValueCount.SelectedIndexChanged += new System.EventHandler(this.cbV2ValueCount_SelectedIndexChanged);
            // 
            // lblV2ValueCount
            // 
            this.lblV2ValueCount.Location = new System.Drawing.Point(8, 14);
            this.lblV2ValueCount.Name = "lblV2ValueCount";
            this.lblV2ValueCount.Size = new System.Drawing.Size(92, 28);
            this.lblV2ValueCount.TabIndex = 33;
            this.lblV2ValueCount.Text = "参数个数设置:";
            this.lblV2ValueCount.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // lblV2Time
            // 
            this.lblV2Time.AutoSize = true;
            this.lblV2Time.Location = new System.Drawing.Point(269, 85);
            this.lblV2Time.Name = "lblV2Time";
            this.lblV2Time.Size = new System.Drawing.Size(41, 12);
            this.lblV2Time.TabIndex = 32;
            this.lblV2Time.Text = "ms记录";
            // 
            // txtV2Time
            // 
            this.txtV2Time.Enabled = false;
            this.txtV2Time.Location = new System.Drawing.Point(147, 80);
            this.txtV2Time.MaxLength = 20;
            this.txtV2Time.Name = "txtV2Time";
            this.txtV2Time.Size = new System.Drawing.Size(114, 21);
            this.txtV2Time.TabIndex = 31;
            // 
            // rbV2Time
            // 
            this.rbV2Time.AutoSize = true;
            this.rbV2Time.Location = new System.Drawing.Point(106, 82);
            this.rbV2Time.Name = "rbV2Time";
            this.rbV2Time.Size = new System.Drawing.Size(36, 16);
            this.rbV2Time.TabIndex = 30;
            this.rbV2Time.Text = "第";
            this.rbV2Time.UseVisualStyleBackColor = true;
            this.rbV2Time.CheckedChanged += new System.EventHandler(this.rbV2Time_CheckedChanged);
            // 
            // lblV2Seq
            // 
            this.lblV2Seq.AutoSize = true;
            this.lblV2Seq.Location = new System.Drawing.Point(269, 52);
            this.lblV2Seq.Name = "lblV2Seq";
            this.lblV2Seq.Size = new System.Drawing.Size(41, 12);
            this.lblV2Seq.TabIndex = 29;
            this.lblV2Seq.Text = "条记录";
            // 
            // txtV2Seq
            // 
            this.txtV2Seq.Enabled = false;
            this.txtV2Seq.Location = new System.Drawing.Point(147, 47);
            this.txtV2Seq.MaxLength = 20;
            this.txtV2Seq.Name = "txtV2Seq";
            this.txtV2Seq.Size = new System.Drawing.Size(114, 21);
            this.txtV2Seq.TabIndex = 28;
            // 
            // rbV2Seq
            // 
            this.rbV2Seq.AutoSize = true;
            this.rbV2Seq.Location = new System.Drawing.Point(106, 49);
            this.rbV2Seq.Name = "rbV2Seq";
            this.rbV2Seq.Size = new System.Drawing.Size(36, 16);
            this.rbV2Seq.TabIndex = 27;
            this.rbV2Seq.Text = "第";
            this.rbV2Seq.UseVisualStyleBackColor = true;
            this.rbV2Seq.CheckedChanged += new System.EventHandler(this.rbV2Seq_CheckedChanged);
            // 
            // rbV2LastRecord
            // 
            this.rbV2LastRecord.AutoSize = true;
            this.rbV2LastRecord.Location = new System.Drawing.Point(106, 145);
            this.rbV2LastRecord.Name = "rbV2LastRecord";
            this.rbV2LastRecord.Size = new System.Drawing.Size(96, 16);
            this.rbV2LastRecord.TabIndex = 26;
            this.rbV2LastRecord.Text = "最后一条记录";
            this.rbV2LastRecord.UseVisualStyleBackColor = true;
            // 
            // rbV2FirstRecord
            // 
            this.rbV2FirstRecord.AutoSize = true;
            this.rbV2FirstRecord.Location = new System.Drawing.Point(106, 21);
            this.rbV2FirstRecord.Name = "rbV2FirstRecord";
            this.rbV2FirstRecord.Size = new System.Drawing.Size(84, 16);
            this.rbV2FirstRecord.TabIndex = 25;
            this.rbV2FirstRecord.Text = "第一条记录";
            this.rbV2FirstRecord.UseVisualStyleBackColor = true;
            // 
            // rbNearStep
            // 
            this.rbNearStep.Location = new System.Drawing.Point(379, 11);
            this.rbNearStep.Name = "rbNearStep";
            this.rbNearStep.Size = new System.Drawing.Size(244, 33);
            this.rbNearStep.TabIndex = 18;
            this.rbNearStep.TabStop = true;
            this.rbNearStep.Text = "所有相邻的工步计算DCIR";
            this.rbNearStep.UseVisualStyleBackColor = true;
            this.rbNearStep.CheckedChanged += new System.EventHandler(this.rbNearStep_CheckedChanged);
            // 
            // rbCustomStep
            // 
            this.rbCustomStep.Location = new System.Drawing.Point(379, 47);
            this.rbCustomStep.Name = "rbCustomStep";
            this.rbCustomStep.Size = new System.Drawing.Size(244, 32);
            this.rbCustomStep.TabIndex = 19;
            this.rbCustomStep.TabStop = true;
            this.rbCustomStep.Text = "采用符合以下组合的相邻工步计算DCIR";
            this.rbCustomStep.UseVisualStyleBackColor = true;
            this.rbCustomStep.CheckedChanged += new System.EventHandler(this.rbCustomStep_CheckedChanged);
            // 
            // lblFrontStep
            // 
            this.lblFrontStep.AutoSize = true;
            this.lblFrontStep.Location = new System.Drawing.Point(396, 88);
            this.lblFrontStep.Name = "lblFrontStep";
            this.lblFrontStep.Size = new System.Drawing.Size(65, 12);
            this.lblFrontStep.TabIndex = 22;
            this.lblFrontStep.Text = "前一个工步";
            // 
            // lblNextStep
            // 
            this.lblNextStep.AutoSize = true;
            this.lblNextStep.Location = new System.Drawing.Point(396, 121);
            this.lblNextStep.Name = "lblNextStep";
            this.lblNextStep.Size = new System.Drawing.Size(65, 12);
            this.lblNextStep.TabIndex = 23;
            this.lblNextStep.Text = "后一个工步";
            // 
            // cbFrontStep
            // 
            this.cbFrontStep.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFrontStep.FormattingEnabled = true;
            this.cbFrontStep.Location = new System.Drawing.Point(502, 85);
            this.cbFrontStep.Name = "cbFrontStep";
            this.cbFrontStep.Size = new System.Drawing.Size(121, 20);
            this.cbFrontStep.TabIndex = 24;
            // 
            // cbNextStep
            // 
            this.cbNextStep.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbNextStep.FormattingEnabled = true;
            this.cbNextStep.Location = new System.Drawing.Point(502, 118);
            this.cbNextStep.Name = "cbNextStep";
            this.cbNextStep.Size = new System.Drawing.Size(121, 20);
            this.cbNextStep.TabIndex = 25;
            // 
            // btnDelTeam
            // 
            this.btnDelTeam.Enabled = false;
            this.btnDelTeam.Location = new System.Drawing.Point(379, 228);
            this.btnDelTeam.Name = "btnDelTeam";
            this.btnDelTeam.Size = new System.Drawing.Size(82, 23);
            this.btnDelTeam.TabIndex = 26;
            this.btnDelTeam.Text = "删除组合";
            this.btnDelTeam.UseVisualStyleBackColor = true;
            this.btnDelTeam.Click += new System.EventHandler(this.btnDelTeam_Click);
            // 
            // btnAddTeam
            // 
            this.btnAddTeam.Location = new System.Drawing.Point(476, 228);
            this.btnAddTeam.Name = "btnAddTeam";
            this.btnAddTeam.Size = new System.Drawing.Size(82, 23);
            this.btnAddTeam.TabIndex = 27;
            this.btnAddTeam.Text = "添加组合";
            this.btnAddTeam.UseVisualStyleBackColor = true;
            this.btnAddTeam.Click += new System.EventHandler(this.btnAddTeam_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(541, 439);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(82, 23);
            this.btnCancel.TabIndex = 30;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(443, 439);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(82, 23);
            this.btnOK.TabIndex = 29;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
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
            this.dataGridViewTeam.Location = new System.Drawing.Point(379, 255);
            this.dataGridViewTeam.Name = "dataGridViewTeam";
            this.dataGridViewTeam.ReadOnly = true;
            this.dataGridViewTeam.ReDrawHead = false;
            this.dataGridViewTeam.RowHeadersVisible = false;
            this.dataGridViewTeam.RowTemplate.Height = 23;
            this.dataGridViewTeam.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewTeam.Size = new System.Drawing.Size(244, 156);
            this.dataGridViewTeam.TabIndex = 28;
            this.dataGridViewTeam.CurrentCellChanged += new System.EventHandler(this.dataGridViewTeam_CurrentCellChanged);
            // 
            // colValue
            // 
            this.colValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colValue.HeaderText = "Column1";
            this.colValue.Name = "colValue";
            this.colValue.ReadOnly = true;
            this.colValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // cbDcir
            // 
            this.cbDcir.AutoSize = true;
            this.cbDcir.Location = new System.Drawing.Point(379, 161);
            this.cbDcir.Name = "cbDcir";
            this.cbDcir.Size = new System.Drawing.Size(84, 16);
            this.cbDcir.TabIndex = 31;
            this.cbDcir.Text = "计算DCIR值";
            this.cbDcir.UseVisualStyleBackColor = true;
            this.cbDcir.CheckedChanged += new System.EventHandler(this.cbDcir_CheckedChanged);
            // 
            // cbP
            // 
            this.cbP.AutoSize = true;
            this.cbP.Location = new System.Drawing.Point(379, 183);
            this.cbP.Name = "cbP";
            this.cbP.Size = new System.Drawing.Size(66, 16);
            this.cbP.TabIndex = 32;
            this.cbP.Text = "计算P值";
            this.cbP.UseVisualStyleBackColor = true;
            this.cbP.CheckedChanged += new System.EventHandler(this.cbP_CheckedChanged);
            // 
            // DcirPStepSet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(649, 471);
            this.Controls.Add(this.cbP);
            this.Controls.Add(this.cbDcir);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.dataGridViewTeam);
            this.Controls.Add(this.btnAddTeam);
            this.Controls.Add(this.btnDelTeam);
            this.Controls.Add(this.cbNextStep);
            this.Controls.Add(this.cbFrontStep);
            this.Controls.Add(this.lblNextStep);
            this.Controls.Add(this.lblFrontStep);
            this.Controls.Add(this.rbCustomStep);
            this.Controls.Add(this.rbNearStep);
            this.Controls.Add(this.gbV2);
            this.Controls.Add(this.gbV1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DcirPStepSet";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "工步DCIR";
            this.Load += new System.EventHandler(this.DcirStepSet_Load);
            this.gbV1.ResumeLayout(false);
            this.gbV1.PerformLayout();
            this.gbV2.ResumeLayout(false);
            this.gbV2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewTeam)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox gbV1;
        private System.Windows.Forms.GroupBox gbV2;

        private System.Windows.Forms.Label lblV1Time;
        private CommonCtrl.LimitTextBox txtV1Time;
        private System.Windows.Forms.CheckBox rbV1Time;
        private System.Windows.Forms.Label lblV1Seq;
        private CommonCtrl.LimitTextBox txtV1Seq;
        private System.Windows.Forms.CheckBox rbV1Seq;
        private System.Windows.Forms.CheckBox rbV1LastRecord;
        private System.Windows.Forms.CheckBox rbV1FirstRecord;
        private System.Windows.Forms.Label lblV2Time;
        private CommonCtrl.LimitTextBox txtV2Time;
        private System.Windows.Forms.CheckBox rbV2Time;
        private System.Windows.Forms.Label lblV2Seq;
        private CommonCtrl.LimitTextBox txtV2Seq;
        private System.Windows.Forms.CheckBox rbV2Seq;
        private System.Windows.Forms.CheckBox rbV2LastRecord;
        private System.Windows.Forms.CheckBox rbV2FirstRecord;

        private System.Windows.Forms.RadioButton rbNearStep;
        private System.Windows.Forms.RadioButton rbCustomStep;
        private System.Windows.Forms.Label lblFrontStep;
        private System.Windows.Forms.Label lblNextStep;
        private System.Windows.Forms.ComboBox cbFrontStep;
        private System.Windows.Forms.ComboBox cbNextStep;
        private System.Windows.Forms.Button btnDelTeam;
        private System.Windows.Forms.Button btnAddTeam;
        private CommonCtrl.DataGridViewNF dataGridViewTeam;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.DataGridViewTextBoxColumn colValue;
        private System.Windows.Forms.ComboBox cbV1ValueCount;
        private System.Windows.Forms.Label lblV1ValueCount;
        private System.Windows.Forms.ComboBox cbV2ValueCount;
        private System.Windows.Forms.Label lblV2ValueCount;
        private System.Windows.Forms.CheckBox cbDcir;
        private System.Windows.Forms.CheckBox cbP;
        private System.Windows.Forms.Label lblV1Curr;
        private CommonCtrl.LimitTextBox txtV1Curr;
        private System.Windows.Forms.CheckBox rbV1Curr;
        private System.Windows.Forms.Label lblV2Curr;
        private CommonCtrl.LimitTextBox txtV2Curr;
        private System.Windows.Forms.CheckBox rbV2Curr;
    }
}
