namespace BTSDALib.DCIR
{
    partial class DcirStepSet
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DcirStepSet));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.gbV1 = new System.Windows.Forms.GroupBox();
            this.lblV1Curr = new System.Windows.Forms.Label();
            this.txtV1Curr = new CommonCtrl.LimitTextBox();
            this.rbV1Curr = new System.Windows.Forms.RadioButton();
            this.lblV1Time = new System.Windows.Forms.Label();
            this.txtV1Time = new CommonCtrl.LimitTextBox();
            this.rbV1Time = new System.Windows.Forms.RadioButton();
            this.lblV1Seq = new System.Windows.Forms.Label();
            this.txtV1Seq = new CommonCtrl.LimitTextBox();
            this.rbV1Seq = new System.Windows.Forms.RadioButton();
            this.rbV1LastRecord = new System.Windows.Forms.RadioButton();
            this.rbV1FirstRecord = new System.Windows.Forms.RadioButton();
            this.gbV2 = new System.Windows.Forms.GroupBox();
            this.lblV2Curr = new System.Windows.Forms.Label();
            this.lblV2Time = new System.Windows.Forms.Label();
            this.txtV2Time = new CommonCtrl.LimitTextBox();
            this.txtV2Curr = new CommonCtrl.LimitTextBox();
            this.rbV2Curr = new System.Windows.Forms.RadioButton();
            this.rbV2Time = new System.Windows.Forms.RadioButton();
            this.lblV2Seq = new System.Windows.Forms.Label();
            this.txtV2Seq = new CommonCtrl.LimitTextBox();
            this.rbV2Seq = new System.Windows.Forms.RadioButton();
            this.rbV2LastRecord = new System.Windows.Forms.RadioButton();
            this.rbV2FirstRecord = new System.Windows.Forms.RadioButton();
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
            this.gbV1.Size = new System.Drawing.Size(245, 163);
            this.gbV1.TabIndex = 0;
            this.gbV1.TabStop = false;
            this.gbV1.Text = "V1&&I1";
            // 
            // lblV1Curr
            // 
            this.lblV1Curr.AutoSize = true;
            this.lblV1Curr.Location = new System.Drawing.Point(210, 112);
            this.lblV1Curr.Name = "lblV1Curr";
            this.lblV1Curr.Size = new System.Drawing.Size(11, 12);
            this.lblV1Curr.TabIndex = 27;
            this.lblV1Curr.Text = "%";
            // 
            // txtV1Curr
            // 
            this.txtV1Curr.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtV1Curr.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtV1Curr.Enabled = false;
            this.txtV1Curr.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtV1Curr.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtV1Curr.Location = new System.Drawing.Point(125, 107);
            this.txtV1Curr.Max = 99.999999999D;
            this.txtV1Curr.MaxLength = 10;
            this.txtV1Curr.Name = "txtV1Curr";
            this.txtV1Curr.Size = new System.Drawing.Size(79, 23);
            this.txtV1Curr.TabIndex = 26;
            this.txtV1Curr.Text = "99.9";
            this.txtV1Curr.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtV1Curr.TextEncode")));
            this.txtV1Curr.TextInputType = CommonCtrl.LimitTextBox.InputType.One_PositiveNumber;
            // 
            // rbV1Curr
            // 
            this.rbV1Curr.AutoSize = true;
            this.rbV1Curr.Location = new System.Drawing.Point(22, 109);
            this.rbV1Curr.Name = "rbV1Curr";
            this.rbV1Curr.Size = new System.Drawing.Size(83, 16);
            this.rbV1Curr.TabIndex = 25;
            this.rbV1Curr.TabStop = true;
            this.rbV1Curr.Text = "设定电流的";
            this.rbV1Curr.UseVisualStyleBackColor = true;
            this.rbV1Curr.CheckedChanged += new System.EventHandler(this.rbV1Curr_CheckedChanged);
            // 
            // lblV1Time
            // 
            this.lblV1Time.AutoSize = true;
            this.lblV1Time.Location = new System.Drawing.Point(148, 82);
            this.lblV1Time.Name = "lblV1Time";
            this.lblV1Time.Size = new System.Drawing.Size(41, 12);
            this.lblV1Time.TabIndex = 24;
            this.lblV1Time.Text = "ms记录";
            // 
            // txtV1Time
            // 
            this.txtV1Time.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtV1Time.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtV1Time.Enabled = false;
            this.txtV1Time.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtV1Time.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtV1Time.Location = new System.Drawing.Point(63, 77);
            this.txtV1Time.MaxLength = 8;
            this.txtV1Time.Name = "txtV1Time";
            this.txtV1Time.Size = new System.Drawing.Size(79, 23);
            this.txtV1Time.TabIndex = 23;
            this.txtV1Time.Text = "200";
            this.txtV1Time.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtV1Time.TextEncode")));
            this.txtV1Time.TextInputType = CommonCtrl.LimitTextBox.InputType.Nv_PositiveInteger;
            // 
            // rbV1Time
            // 
            this.rbV1Time.AutoSize = true;
            this.rbV1Time.Location = new System.Drawing.Point(22, 79);
            this.rbV1Time.Name = "rbV1Time";
            this.rbV1Time.Size = new System.Drawing.Size(35, 16);
            this.rbV1Time.TabIndex = 22;
            this.rbV1Time.TabStop = true;
            this.rbV1Time.Text = "第";
            this.rbV1Time.UseVisualStyleBackColor = true;
            this.rbV1Time.CheckedChanged += new System.EventHandler(this.rbV1Time_CheckedChanged);
            // 
            // lblV1Seq
            // 
            this.lblV1Seq.AutoSize = true;
            this.lblV1Seq.Location = new System.Drawing.Point(148, 52);
            this.lblV1Seq.Name = "lblV1Seq";
            this.lblV1Seq.Size = new System.Drawing.Size(41, 12);
            this.lblV1Seq.TabIndex = 21;
            this.lblV1Seq.Text = "条记录";
            // 
            // txtV1Seq
            // 
            this.txtV1Seq.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtV1Seq.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtV1Seq.Enabled = false;
            this.txtV1Seq.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtV1Seq.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtV1Seq.Location = new System.Drawing.Point(63, 47);
            this.txtV1Seq.MaxLength = 8;
            this.txtV1Seq.Name = "txtV1Seq";
            this.txtV1Seq.Size = new System.Drawing.Size(79, 23);
            this.txtV1Seq.TabIndex = 20;
            this.txtV1Seq.Text = "2";
            this.txtV1Seq.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtV1Seq.TextEncode")));
            this.txtV1Seq.TextInputType = CommonCtrl.LimitTextBox.InputType.Nv_PositiveInteger;
            // 
            // rbV1Seq
            // 
            this.rbV1Seq.AutoSize = true;
            this.rbV1Seq.Location = new System.Drawing.Point(22, 49);
            this.rbV1Seq.Name = "rbV1Seq";
            this.rbV1Seq.Size = new System.Drawing.Size(35, 16);
            this.rbV1Seq.TabIndex = 19;
            this.rbV1Seq.TabStop = true;
            this.rbV1Seq.Text = "第";
            this.rbV1Seq.UseVisualStyleBackColor = true;
            this.rbV1Seq.CheckedChanged += new System.EventHandler(this.rbV1Seq_CheckedChanged);
            // 
            // rbV1LastRecord
            // 
            this.rbV1LastRecord.AutoSize = true;
            this.rbV1LastRecord.Location = new System.Drawing.Point(22, 137);
            this.rbV1LastRecord.Name = "rbV1LastRecord";
            this.rbV1LastRecord.Size = new System.Drawing.Size(95, 16);
            this.rbV1LastRecord.TabIndex = 18;
            this.rbV1LastRecord.TabStop = true;
            this.rbV1LastRecord.Text = "最后一条记录";
            this.rbV1LastRecord.UseVisualStyleBackColor = true;
            // 
            // rbV1FirstRecord
            // 
            this.rbV1FirstRecord.AutoSize = true;
            this.rbV1FirstRecord.Location = new System.Drawing.Point(22, 25);
            this.rbV1FirstRecord.Name = "rbV1FirstRecord";
            this.rbV1FirstRecord.Size = new System.Drawing.Size(83, 16);
            this.rbV1FirstRecord.TabIndex = 17;
            this.rbV1FirstRecord.TabStop = true;
            this.rbV1FirstRecord.Text = "第一条记录";
            this.rbV1FirstRecord.UseVisualStyleBackColor = true;
            // 
            // gbV2
            // 
            this.gbV2.Controls.Add(this.lblV2Curr);
            this.gbV2.Controls.Add(this.lblV2Time);
            this.gbV2.Controls.Add(this.txtV2Time);
            this.gbV2.Controls.Add(this.txtV2Curr);
            this.gbV2.Controls.Add(this.rbV2Curr);
            this.gbV2.Controls.Add(this.rbV2Time);
            this.gbV2.Controls.Add(this.lblV2Seq);
            this.gbV2.Controls.Add(this.txtV2Seq);
            this.gbV2.Controls.Add(this.rbV2Seq);
            this.gbV2.Controls.Add(this.rbV2LastRecord);
            this.gbV2.Controls.Add(this.rbV2FirstRecord);
            this.gbV2.Location = new System.Drawing.Point(15, 184);
            this.gbV2.Name = "gbV2";
            this.gbV2.Size = new System.Drawing.Size(245, 163);
            this.gbV2.TabIndex = 1;
            this.gbV2.TabStop = false;
            this.gbV2.Text = "V2&&I2";
            // 
            // lblV2Curr
            // 
            this.lblV2Curr.AutoSize = true;
            this.lblV2Curr.Location = new System.Drawing.Point(212, 104);
            this.lblV2Curr.Name = "lblV2Curr";
            this.lblV2Curr.Size = new System.Drawing.Size(11, 12);
            this.lblV2Curr.TabIndex = 35;
            this.lblV2Curr.Text = "%";
            // 
            // lblV2Time
            // 
            this.lblV2Time.AutoSize = true;
            this.lblV2Time.Location = new System.Drawing.Point(150, 76);
            this.lblV2Time.Name = "lblV2Time";
            this.lblV2Time.Size = new System.Drawing.Size(41, 12);
            this.lblV2Time.TabIndex = 32;
            this.lblV2Time.Text = "ms记录";
            // 
            // txtV2Time
            // 
            this.txtV2Time.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtV2Time.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtV2Time.Enabled = false;
            this.txtV2Time.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtV2Time.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtV2Time.Location = new System.Drawing.Point(65, 71);
            this.txtV2Time.MaxLength = 8;
            this.txtV2Time.Name = "txtV2Time";
            this.txtV2Time.Size = new System.Drawing.Size(79, 23);
            this.txtV2Time.TabIndex = 31;
            this.txtV2Time.Text = "200";
            this.txtV2Time.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtV2Time.TextEncode")));
            this.txtV2Time.TextInputType = CommonCtrl.LimitTextBox.InputType.Nv_PositiveInteger;
            // 
            // txtV2Curr
            // 
            this.txtV2Curr.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtV2Curr.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtV2Curr.Enabled = false;
            this.txtV2Curr.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtV2Curr.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtV2Curr.Location = new System.Drawing.Point(127, 99);
            this.txtV2Curr.Max = 99.999999D;
            this.txtV2Curr.MaxLength = 10;
            this.txtV2Curr.Name = "txtV2Curr";
            this.txtV2Curr.Size = new System.Drawing.Size(79, 23);
            this.txtV2Curr.TabIndex = 34;
            this.txtV2Curr.Text = "99.9";
            this.txtV2Curr.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtV2Curr.TextEncode")));
            this.txtV2Curr.TextInputType = CommonCtrl.LimitTextBox.InputType.One_PositiveNumber;
            // 
            // rbV2Curr
            // 
            this.rbV2Curr.AutoSize = true;
            this.rbV2Curr.Location = new System.Drawing.Point(24, 101);
            this.rbV2Curr.Name = "rbV2Curr";
            this.rbV2Curr.Size = new System.Drawing.Size(83, 16);
            this.rbV2Curr.TabIndex = 33;
            this.rbV2Curr.TabStop = true;
            this.rbV2Curr.Text = "设定电流的";
            this.rbV2Curr.UseVisualStyleBackColor = true;
            this.rbV2Curr.CheckedChanged += new System.EventHandler(this.rbV2Curr_CheckedChanged);
            // 
            // rbV2Time
            // 
            this.rbV2Time.AutoSize = true;
            this.rbV2Time.Location = new System.Drawing.Point(24, 73);
            this.rbV2Time.Name = "rbV2Time";
            this.rbV2Time.Size = new System.Drawing.Size(35, 16);
            this.rbV2Time.TabIndex = 30;
            this.rbV2Time.TabStop = true;
            this.rbV2Time.Text = "第";
            this.rbV2Time.UseVisualStyleBackColor = true;
            this.rbV2Time.CheckedChanged += new System.EventHandler(this.rbV2Time_CheckedChanged);
            // 
            // lblV2Seq
            // 
            this.lblV2Seq.AutoSize = true;
            this.lblV2Seq.Location = new System.Drawing.Point(150, 47);
            this.lblV2Seq.Name = "lblV2Seq";
            this.lblV2Seq.Size = new System.Drawing.Size(41, 12);
            this.lblV2Seq.TabIndex = 29;
            this.lblV2Seq.Text = "条记录";
            // 
            // txtV2Seq
            // 
            this.txtV2Seq.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtV2Seq.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtV2Seq.Enabled = false;
            this.txtV2Seq.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtV2Seq.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtV2Seq.Location = new System.Drawing.Point(65, 42);
            this.txtV2Seq.MaxLength = 8;
            this.txtV2Seq.Name = "txtV2Seq";
            this.txtV2Seq.Size = new System.Drawing.Size(79, 23);
            this.txtV2Seq.TabIndex = 28;
            this.txtV2Seq.Text = "2";
            this.txtV2Seq.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtV2Seq.TextEncode")));
            this.txtV2Seq.TextInputType = CommonCtrl.LimitTextBox.InputType.Nv_PositiveInteger;
            // 
            // rbV2Seq
            // 
            this.rbV2Seq.AutoSize = true;
            this.rbV2Seq.Location = new System.Drawing.Point(24, 44);
            this.rbV2Seq.Name = "rbV2Seq";
            this.rbV2Seq.Size = new System.Drawing.Size(35, 16);
            this.rbV2Seq.TabIndex = 27;
            this.rbV2Seq.TabStop = true;
            this.rbV2Seq.Text = "第";
            this.rbV2Seq.UseVisualStyleBackColor = true;
            this.rbV2Seq.CheckedChanged += new System.EventHandler(this.rbV2Seq_CheckedChanged);
            // 
            // rbV2LastRecord
            // 
            this.rbV2LastRecord.AutoSize = true;
            this.rbV2LastRecord.Location = new System.Drawing.Point(24, 127);
            this.rbV2LastRecord.Name = "rbV2LastRecord";
            this.rbV2LastRecord.Size = new System.Drawing.Size(95, 16);
            this.rbV2LastRecord.TabIndex = 26;
            this.rbV2LastRecord.TabStop = true;
            this.rbV2LastRecord.Text = "最后一条记录";
            this.rbV2LastRecord.UseVisualStyleBackColor = true;
            // 
            // rbV2FirstRecord
            // 
            this.rbV2FirstRecord.AutoSize = true;
            this.rbV2FirstRecord.Location = new System.Drawing.Point(24, 21);
            this.rbV2FirstRecord.Name = "rbV2FirstRecord";
            this.rbV2FirstRecord.Size = new System.Drawing.Size(83, 16);
            this.rbV2FirstRecord.TabIndex = 25;
            this.rbV2FirstRecord.TabStop = true;
            this.rbV2FirstRecord.Text = "第一条记录";
            this.rbV2FirstRecord.UseVisualStyleBackColor = true;
            // 
            // rbNearStep
            // 
            this.rbNearStep.Location = new System.Drawing.Point(290, 11);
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
            this.rbCustomStep.Location = new System.Drawing.Point(290, 47);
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
            this.lblFrontStep.Location = new System.Drawing.Point(307, 88);
            this.lblFrontStep.Name = "lblFrontStep";
            this.lblFrontStep.Size = new System.Drawing.Size(65, 12);
            this.lblFrontStep.TabIndex = 22;
            this.lblFrontStep.Text = "前一个工步";
            // 
            // lblNextStep
            // 
            this.lblNextStep.AutoSize = true;
            this.lblNextStep.Location = new System.Drawing.Point(307, 121);
            this.lblNextStep.Name = "lblNextStep";
            this.lblNextStep.Size = new System.Drawing.Size(65, 12);
            this.lblNextStep.TabIndex = 23;
            this.lblNextStep.Text = "后一个工步";
            // 
            // cbFrontStep
            // 
            this.cbFrontStep.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFrontStep.FormattingEnabled = true;
            this.cbFrontStep.Location = new System.Drawing.Point(413, 85);
            this.cbFrontStep.Name = "cbFrontStep";
            this.cbFrontStep.Size = new System.Drawing.Size(121, 20);
            this.cbFrontStep.TabIndex = 24;
            // 
            // cbNextStep
            // 
            this.cbNextStep.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbNextStep.FormattingEnabled = true;
            this.cbNextStep.Location = new System.Drawing.Point(413, 118);
            this.cbNextStep.Name = "cbNextStep";
            this.cbNextStep.Size = new System.Drawing.Size(121, 20);
            this.cbNextStep.TabIndex = 25;
            // 
            // btnDelTeam
            // 
            this.btnDelTeam.Enabled = false;
            this.btnDelTeam.Location = new System.Drawing.Point(290, 152);
            this.btnDelTeam.Name = "btnDelTeam";
            this.btnDelTeam.Size = new System.Drawing.Size(82, 23);
            this.btnDelTeam.TabIndex = 26;
            this.btnDelTeam.Text = "删除组合";
            this.btnDelTeam.UseVisualStyleBackColor = true;
            this.btnDelTeam.Click += new System.EventHandler(this.btnDelTeam_Click);
            // 
            // btnAddTeam
            // 
            this.btnAddTeam.Location = new System.Drawing.Point(387, 152);
            this.btnAddTeam.Name = "btnAddTeam";
            this.btnAddTeam.Size = new System.Drawing.Size(82, 23);
            this.btnAddTeam.TabIndex = 27;
            this.btnAddTeam.Text = "添加组合";
            this.btnAddTeam.UseVisualStyleBackColor = true;
            this.btnAddTeam.Click += new System.EventHandler(this.btnAddTeam_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(319, 366);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(82, 23);
            this.btnCancel.TabIndex = 30;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(145, 366);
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
            this.dataGridViewTeam.bIntervalColor = false;
            this.dataGridViewTeam.bNeedDisableGray = false;
            this.dataGridViewTeam.bWhetherWrap = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewTeam.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(232)))), ((int)(((byte)(232)))), ((int)(((byte)(232)))));
            dataGridViewCellStyle1.Font = new System.Drawing.Font("微软雅黑", 9F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewTeam.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewTeam.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewTeam.ColumnHeadersVisible = false;
            this.dataGridViewTeam.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colValue});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("微软雅黑", 9F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(5)))));
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewTeam.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridViewTeam.EnableHeadersVisualStyles = false;
            this.dataGridViewTeam.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.dataGridViewTeam.GridColor = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(215)))), ((int)(((byte)(229)))));
            this.dataGridViewTeam.Location = new System.Drawing.Point(290, 191);
            this.dataGridViewTeam.Name = "dataGridViewTeam";
            this.dataGridViewTeam.ReadOnly = true;
            this.dataGridViewTeam.ReDrawHead = false;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("微软雅黑", 9F);
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(170)))), ((int)(((byte)(5)))));
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewTeam.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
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
            // DcirStepSet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(550, 407);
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
            this.Name = "DcirStepSet";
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
        private System.Windows.Forms.RadioButton rbV1Time;
        private System.Windows.Forms.Label lblV1Seq;
        private CommonCtrl.LimitTextBox txtV1Seq;
        private System.Windows.Forms.RadioButton rbV1Seq;
        private System.Windows.Forms.RadioButton rbV1LastRecord;
        private System.Windows.Forms.RadioButton rbV1FirstRecord;
        private System.Windows.Forms.Label lblV2Time;
        private CommonCtrl.LimitTextBox txtV2Time;
        private System.Windows.Forms.RadioButton rbV2Time;
        private System.Windows.Forms.Label lblV2Seq;
        private CommonCtrl.LimitTextBox txtV2Seq;
        private System.Windows.Forms.RadioButton rbV2Seq;
        private System.Windows.Forms.RadioButton rbV2LastRecord;
        private System.Windows.Forms.RadioButton rbV2FirstRecord;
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
        private System.Windows.Forms.Label lblV1Curr;
        private CommonCtrl.LimitTextBox txtV1Curr;
        private System.Windows.Forms.RadioButton rbV1Curr;
        private System.Windows.Forms.Label lblV2Curr;
        private CommonCtrl.LimitTextBox txtV2Curr;
        private System.Windows.Forms.RadioButton rbV2Curr;
    }
}
