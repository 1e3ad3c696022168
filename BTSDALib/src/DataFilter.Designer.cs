namespace BTSDALib {
    partial class DataFilter {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if(disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataFilter));
            this.lblSourceFilePath = new System.Windows.Forms.Label();
            this.txtSourceFilePath = new CommonCtrl.LimitTextBox();
            this.btnOpenSourceFile = new System.Windows.Forms.Button();
            this.gbCnd = new System.Windows.Forms.GroupBox();
            this.btnC2 = new System.Windows.Forms.Button();
            this.btnC1 = new System.Windows.Forms.Button();
            this.lblSection3Data = new System.Windows.Forms.Label();
            this.txtSection3Volt = new CommonCtrl.LimitTextBox();
            this.lblSection3Where = new System.Windows.Forms.Label();
            this.lblSection3Time = new System.Windows.Forms.Label();
            this.lblSection3 = new System.Windows.Forms.Label();
            this.lblSection2Data = new System.Windows.Forms.Label();
            this.txtSection2Time2 = new CommonCtrl.LimitTextBox();
            this.lblSection2Where = new System.Windows.Forms.Label();
            this.lblSection2Time2 = new System.Windows.Forms.Label();
            this.txtSection2Time1 = new CommonCtrl.LimitTextBox();
            this.lblSection2Time1 = new System.Windows.Forms.Label();
            this.lblSection2 = new System.Windows.Forms.Label();
            this.lblSection1Data = new System.Windows.Forms.Label();
            this.txtSection1Volt = new CommonCtrl.LimitTextBox();
            this.lblSection1Where = new System.Windows.Forms.Label();
            this.lblSectionTime2 = new System.Windows.Forms.Label();
            this.txtSection1Time = new CommonCtrl.LimitTextBox();
            this.lblSection1Time1 = new System.Windows.Forms.Label();
            this.lblSection1 = new System.Windows.Forms.Label();
            this.lblTip = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.lblSaveFileType = new System.Windows.Forms.Label();
            this.txtSaveFileName = new CommonCtrl.LimitTextBox();
            this.lblSaveFileName = new System.Windows.Forms.Label();
            this.btnOpenSaveFile = new System.Windows.Forms.Button();
            this.txtSaveFilePath = new CommonCtrl.LimitTextBox();
            this.lblSaveFilePath = new System.Windows.Forms.Label();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnOK = new System.Windows.Forms.Button();
            this.cbDelErrPoint = new System.Windows.Forms.CheckBox();
            this.cbOpenWhenFinish = new System.Windows.Forms.CheckBox();
            this.circularProgress = new DevComponents.DotNetBar.Controls.CircularProgress();
            this.panelTime = new System.Windows.Forms.Panel();
            this.panelRecord = new System.Windows.Forms.Panel();
            this.lblRecordCount = new System.Windows.Forms.Label();
            this.txtRecordCount = new CommonCtrl.LimitTextBox();
            this.rbTime = new System.Windows.Forms.RadioButton();
            this.rbRecord = new System.Windows.Forms.RadioButton();
            this.cbDel0Record = new System.Windows.Forms.CheckBox();
            this.gbCnd.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.panelTime.SuspendLayout();
            this.panelRecord.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblSourceFilePath
            // 
            this.lblSourceFilePath.AutoSize = true;
            this.lblSourceFilePath.Location = new System.Drawing.Point(20, 16);
            this.lblSourceFilePath.Name = "lblSourceFilePath";
            this.lblSourceFilePath.Size = new System.Drawing.Size(53, 12);
            this.lblSourceFilePath.TabIndex = 0;
            this.lblSourceFilePath.Text = "数据文件";
            // 
            // txtSourceFilePath
            // 
            this.txtSourceFilePath.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtSourceFilePath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSourceFilePath.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtSourceFilePath.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtSourceFilePath.Location = new System.Drawing.Point(105, 13);
            this.txtSourceFilePath.Name = "txtSourceFilePath";
            this.txtSourceFilePath.ReadOnly = true;
            this.txtSourceFilePath.Size = new System.Drawing.Size(478, 23);
            this.txtSourceFilePath.TabIndex = 26;
            this.txtSourceFilePath.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtSourceFilePath.TextEncode")));
            this.txtSourceFilePath.TextChanged += new System.EventHandler(this.txtSourceFilePath_TextChanged);
            // 
            // btnOpenSourceFile
            // 
            this.btnOpenSourceFile.Location = new System.Drawing.Point(585, 12);
            this.btnOpenSourceFile.Name = "btnOpenSourceFile";
            this.btnOpenSourceFile.Size = new System.Drawing.Size(34, 23);
            this.btnOpenSourceFile.TabIndex = 2;
            this.btnOpenSourceFile.Text = "...";
            this.btnOpenSourceFile.UseVisualStyleBackColor = true;
            this.btnOpenSourceFile.Click += new System.EventHandler(this.btnOpenSourceFile_Click);
            // 
            // gbCnd
            // 
            this.gbCnd.Controls.Add(this.panelTime);
            this.gbCnd.Controls.Add(this.panelRecord);
            this.gbCnd.Controls.Add(this.rbRecord);
            this.gbCnd.Controls.Add(this.rbTime);
            this.gbCnd.Controls.Add(this.lblTip);
            this.gbCnd.Location = new System.Drawing.Point(12, 45);
            this.gbCnd.Name = "gbCnd";
            this.gbCnd.Size = new System.Drawing.Size(611, 224);
            this.gbCnd.TabIndex = 3;
            this.gbCnd.TabStop = false;
            this.gbCnd.Text = "过滤条件";
            // 
            // btnC2
            // 
            this.btnC2.Location = new System.Drawing.Point(526, 112);
            this.btnC2.Name = "btnC2";
            this.btnC2.Size = new System.Drawing.Size(73, 23);
            this.btnC2.TabIndex = 25;
            this.btnC2.Text = "C2率";
            this.btnC2.UseVisualStyleBackColor = true;
            this.btnC2.Click += new System.EventHandler(this.btnC2_Click);
            // 
            // btnC1
            // 
            this.btnC1.Location = new System.Drawing.Point(428, 112);
            this.btnC1.Name = "btnC1";
            this.btnC1.Size = new System.Drawing.Size(73, 23);
            this.btnC1.TabIndex = 24;
            this.btnC1.Text = "C1率";
            this.btnC1.UseVisualStyleBackColor = true;
            this.btnC1.Click += new System.EventHandler(this.btnC1_Click);
            // 
            // lblSection3Data
            // 
            this.lblSection3Data.AutoSize = true;
            this.lblSection3Data.Location = new System.Drawing.Point(422, 79);
            this.lblSection3Data.Name = "lblSection3Data";
            this.lblSection3Data.Size = new System.Drawing.Size(101, 12);
            this.lblSection3Data.TabIndex = 23;
            this.lblSection3Data.Text = "mV 抽取一个数据;";
            // 
            // txtSection3Volt
            // 
            this.txtSection3Volt.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtSection3Volt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSection3Volt.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtSection3Volt.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtSection3Volt.Location = new System.Drawing.Point(337, 73);
            this.txtSection3Volt.Max = 9999D;
            this.txtSection3Volt.Name = "txtSection3Volt";
            this.txtSection3Volt.Size = new System.Drawing.Size(74, 23);
            this.txtSection3Volt.TabIndex = 22;
            this.txtSection3Volt.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtSection3Volt.TextEncode")));
            this.txtSection3Volt.TextInputType = CommonCtrl.LimitTextBox.InputType.Double;
            // 
            // lblSection3Where
            // 
            this.lblSection3Where.AutoSize = true;
            this.lblSection3Where.Location = new System.Drawing.Point(270, 79);
            this.lblSection3Where.Name = "lblSection3Where";
            this.lblSection3Where.Size = new System.Drawing.Size(53, 12);
            this.lblSection3Where.TabIndex = 21;
            this.lblSection3Where.Text = "当dV >= ";
            // 
            // lblSection3Time
            // 
            this.lblSection3Time.AutoSize = true;
            this.lblSection3Time.Location = new System.Drawing.Point(163, 79);
            this.lblSection3Time.Name = "lblSection3Time";
            this.lblSection3Time.Size = new System.Drawing.Size(95, 12);
            this.lblSection3Time.TabIndex = 18;
            this.lblSection3Time.Text = "00:00 Sec以后 ,";
            // 
            // lblSection3
            // 
            this.lblSection3.AutoSize = true;
            this.lblSection3.Location = new System.Drawing.Point(50, 79);
            this.lblSection3.Name = "lblSection3";
            this.lblSection3.Size = new System.Drawing.Size(53, 12);
            this.lblSection3.TabIndex = 17;
            this.lblSection3.Text = "第三段：";
            // 
            // lblSection2Data
            // 
            this.lblSection2Data.AutoSize = true;
            this.lblSection2Data.Location = new System.Drawing.Point(440, 46);
            this.lblSection2Data.Name = "lblSection2Data";
            this.lblSection2Data.Size = new System.Drawing.Size(107, 12);
            this.lblSection2Data.TabIndex = 16;
            this.lblSection2Data.Text = "Sec 抽取一个数据;";
            // 
            // txtSection2Time2
            // 
            this.txtSection2Time2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtSection2Time2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSection2Time2.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtSection2Time2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtSection2Time2.Location = new System.Drawing.Point(359, 40);
            this.txtSection2Time2.MaxLength = 6;
            this.txtSection2Time2.Name = "txtSection2Time2";
            this.txtSection2Time2.Size = new System.Drawing.Size(74, 23);
            this.txtSection2Time2.TabIndex = 15;
            this.txtSection2Time2.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtSection2Time2.TextEncode")));
            // 
            // lblSection2Where
            // 
            this.lblSection2Where.AutoSize = true;
            this.lblSection2Where.Location = new System.Drawing.Point(292, 46);
            this.lblSection2Where.Name = "lblSection2Where";
            this.lblSection2Where.Size = new System.Drawing.Size(53, 12);
            this.lblSection2Where.TabIndex = 14;
            this.lblSection2Where.Text = "当dT >= ";
            // 
            // lblSection2Time2
            // 
            this.lblSection2Time2.AutoSize = true;
            this.lblSection2Time2.Location = new System.Drawing.Point(261, 46);
            this.lblSection2Time2.Name = "lblSection2Time2";
            this.lblSection2Time2.Size = new System.Drawing.Size(35, 12);
            this.lblSection2Time2.TabIndex = 13;
            this.lblSection2Time2.Text = "Sec ,";
            // 
            // txtSection2Time1
            // 
            this.txtSection2Time1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtSection2Time1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSection2Time1.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtSection2Time1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtSection2Time1.Location = new System.Drawing.Point(181, 39);
            this.txtSection2Time1.MaxLength = 6;
            this.txtSection2Time1.Name = "txtSection2Time1";
            this.txtSection2Time1.Size = new System.Drawing.Size(74, 23);
            this.txtSection2Time1.TabIndex = 12;
            this.txtSection2Time1.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtSection2Time1.TextEncode")));
            this.txtSection2Time1.TextChanged += new System.EventHandler(this.txtSection2Time1_TextChanged);
            // 
            // lblSection2Time1
            // 
            this.lblSection2Time1.AutoSize = true;
            this.lblSection2Time1.Location = new System.Drawing.Point(124, 46);
            this.lblSection2Time1.Name = "lblSection2Time1";
            this.lblSection2Time1.Size = new System.Drawing.Size(53, 12);
            this.lblSection2Time1.TabIndex = 11;
            this.lblSection2Time1.Text = "00:00 --";
            // 
            // lblSection2
            // 
            this.lblSection2.AutoSize = true;
            this.lblSection2.Location = new System.Drawing.Point(22, 46);
            this.lblSection2.Name = "lblSection2";
            this.lblSection2.Size = new System.Drawing.Size(53, 12);
            this.lblSection2.TabIndex = 10;
            this.lblSection2.Text = "第二段：";
            // 
            // lblSection1Data
            // 
            this.lblSection1Data.AutoSize = true;
            this.lblSection1Data.Location = new System.Drawing.Point(409, 14);
            this.lblSection1Data.Name = "lblSection1Data";
            this.lblSection1Data.Size = new System.Drawing.Size(101, 12);
            this.lblSection1Data.TabIndex = 9;
            this.lblSection1Data.Text = "mV 抽取一个数据;";
            // 
            // txtSection1Volt
            // 
            this.txtSection1Volt.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtSection1Volt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSection1Volt.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtSection1Volt.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtSection1Volt.Location = new System.Drawing.Point(328, 7);
            this.txtSection1Volt.Max = 9999D;
            this.txtSection1Volt.Name = "txtSection1Volt";
            this.txtSection1Volt.Size = new System.Drawing.Size(74, 23);
            this.txtSection1Volt.TabIndex = 8;
            this.txtSection1Volt.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtSection1Volt.TextEncode")));
            this.txtSection1Volt.TextInputType = CommonCtrl.LimitTextBox.InputType.Double;
            // 
            // lblSection1Where
            // 
            this.lblSection1Where.AutoSize = true;
            this.lblSection1Where.Location = new System.Drawing.Point(261, 14);
            this.lblSection1Where.Name = "lblSection1Where";
            this.lblSection1Where.Size = new System.Drawing.Size(53, 12);
            this.lblSection1Where.TabIndex = 7;
            this.lblSection1Where.Text = "当dV >= ";
            // 
            // lblSectionTime2
            // 
            this.lblSectionTime2.AutoSize = true;
            this.lblSectionTime2.Location = new System.Drawing.Point(221, 14);
            this.lblSectionTime2.Name = "lblSectionTime2";
            this.lblSectionTime2.Size = new System.Drawing.Size(35, 12);
            this.lblSectionTime2.TabIndex = 6;
            this.lblSectionTime2.Text = "Sec ,";
            // 
            // txtSection1Time
            // 
            this.txtSection1Time.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtSection1Time.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSection1Time.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtSection1Time.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtSection1Time.Location = new System.Drawing.Point(141, 6);
            this.txtSection1Time.MaxLength = 6;
            this.txtSection1Time.Name = "txtSection1Time";
            this.txtSection1Time.Size = new System.Drawing.Size(74, 23);
            this.txtSection1Time.TabIndex = 5;
            this.txtSection1Time.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtSection1Time.TextEncode")));
            this.txtSection1Time.TextChanged += new System.EventHandler(this.txtSection1Time_TextChanged);
            // 
            // lblSection1Time1
            // 
            this.lblSection1Time1.AutoSize = true;
            this.lblSection1Time1.Location = new System.Drawing.Point(106, 14);
            this.lblSection1Time1.Name = "lblSection1Time1";
            this.lblSection1Time1.Size = new System.Drawing.Size(29, 12);
            this.lblSection1Time1.TabIndex = 3;
            this.lblSection1Time1.Text = "0 --";
            // 
            // lblSection1
            // 
            this.lblSection1.AutoSize = true;
            this.lblSection1.Location = new System.Drawing.Point(6, 14);
            this.lblSection1.Name = "lblSection1";
            this.lblSection1.Size = new System.Drawing.Size(53, 12);
            this.lblSection1.TabIndex = 2;
            this.lblSection1.Text = "第一段：";
            // 
            // lblTip
            // 
            this.lblTip.AutoSize = true;
            this.lblTip.Location = new System.Drawing.Point(6, 25);
            this.lblTip.Name = "lblTip";
            this.lblTip.Size = new System.Drawing.Size(275, 12);
            this.lblTip.TabIndex = 1;
            this.lblTip.Text = "按以下时间分段对每个 过程/工步 的数据进行过滤";
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.groupBox2.Controls.Add(this.lblSaveFileType);
            this.groupBox2.Controls.Add(this.txtSaveFileName);
            this.groupBox2.Controls.Add(this.lblSaveFileName);
            this.groupBox2.Controls.Add(this.btnOpenSaveFile);
            this.groupBox2.Controls.Add(this.txtSaveFilePath);
            this.groupBox2.Controls.Add(this.lblSaveFilePath);
            this.groupBox2.Location = new System.Drawing.Point(12, 271);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(611, 92);
            this.groupBox2.TabIndex = 4;
            this.groupBox2.TabStop = false;
            // 
            // lblSaveFileType
            // 
            this.lblSaveFileType.AutoSize = true;
            this.lblSaveFileType.Location = new System.Drawing.Point(271, 58);
            this.lblSaveFileType.Name = "lblSaveFileType";
            this.lblSaveFileType.Size = new System.Drawing.Size(35, 12);
            this.lblSaveFileType.TabIndex = 8;
            this.lblSaveFileType.Text = ".ndax";
            // 
            // txtSaveFileName
            // 
            this.txtSaveFileName.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtSaveFileName.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSaveFileName.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtSaveFileName.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtSaveFileName.Location = new System.Drawing.Point(95, 52);
            this.txtSaveFileName.Name = "txtSaveFileName";
            this.txtSaveFileName.RegexValue = "^\\/:*?\"<>|";
            this.txtSaveFileName.Size = new System.Drawing.Size(173, 23);
            this.txtSaveFileName.TabIndex = 7;
            this.txtSaveFileName.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtSaveFileName.TextEncode")));
            this.txtSaveFileName.TextInputType = CommonCtrl.LimitTextBox.InputType.Regex;
            // 
            // lblSaveFileName
            // 
            this.lblSaveFileName.AutoSize = true;
            this.lblSaveFileName.Location = new System.Drawing.Point(13, 58);
            this.lblSaveFileName.Name = "lblSaveFileName";
            this.lblSaveFileName.Size = new System.Drawing.Size(41, 12);
            this.lblSaveFileName.TabIndex = 6;
            this.lblSaveFileName.Text = "文件名";
            // 
            // btnOpenSaveFile
            // 
            this.btnOpenSaveFile.Location = new System.Drawing.Point(572, 21);
            this.btnOpenSaveFile.Name = "btnOpenSaveFile";
            this.btnOpenSaveFile.Size = new System.Drawing.Size(34, 23);
            this.btnOpenSaveFile.TabIndex = 5;
            this.btnOpenSaveFile.Text = "...";
            this.btnOpenSaveFile.UseVisualStyleBackColor = true;
            this.btnOpenSaveFile.Click += new System.EventHandler(this.btnOpenSaveFile_Click);
            // 
            // txtSaveFilePath
            // 
            this.txtSaveFilePath.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtSaveFilePath.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSaveFilePath.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtSaveFilePath.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtSaveFilePath.Location = new System.Drawing.Point(95, 22);
            this.txtSaveFilePath.Name = "txtSaveFilePath";
            this.txtSaveFilePath.ReadOnly = true;
            this.txtSaveFilePath.Size = new System.Drawing.Size(476, 23);
            this.txtSaveFilePath.TabIndex = 4;
            this.txtSaveFilePath.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtSaveFilePath.TextEncode")));
            // 
            // lblSaveFilePath
            // 
            this.lblSaveFilePath.AutoSize = true;
            this.lblSaveFilePath.Location = new System.Drawing.Point(13, 25);
            this.lblSaveFilePath.Name = "lblSaveFilePath";
            this.lblSaveFilePath.Size = new System.Drawing.Size(53, 12);
            this.lblSaveFilePath.TabIndex = 3;
            this.lblSaveFilePath.Text = "保存路径";
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.Location = new System.Drawing.Point(547, 424);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(73, 23);
            this.btnCancel.TabIndex = 27;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(449, 424);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(73, 23);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // cbDelErrPoint
            // 
            this.cbDelErrPoint.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cbDelErrPoint.AutoSize = true;
            this.cbDelErrPoint.Location = new System.Drawing.Point(23, 388);
            this.cbDelErrPoint.Name = "cbDelErrPoint";
            this.cbDelErrPoint.Size = new System.Drawing.Size(240, 16);
            this.cbDelErrPoint.TabIndex = 28;
            this.cbDelErrPoint.Text = "删除电压异常点(充电突降或者放电突升)";
            this.cbDelErrPoint.UseVisualStyleBackColor = true;
            // 
            // cbOpenWhenFinish
            // 
            this.cbOpenWhenFinish.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cbOpenWhenFinish.AutoSize = true;
            this.cbOpenWhenFinish.Location = new System.Drawing.Point(23, 366);
            this.cbOpenWhenFinish.Name = "cbOpenWhenFinish";
            this.cbOpenWhenFinish.Size = new System.Drawing.Size(180, 16);
            this.cbOpenWhenFinish.TabIndex = 29;
            this.cbOpenWhenFinish.Text = "过滤完成后立即打开数据文件";
            this.cbOpenWhenFinish.UseVisualStyleBackColor = true;
            // 
            // circularProgress
            // 
            this.circularProgress.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.circularProgress.BackColor = System.Drawing.Color.White;
            this.circularProgress.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.circularProgress.Location = new System.Drawing.Point(281, 207);
            this.circularProgress.Name = "circularProgress";
            this.circularProgress.ProgressBarType = DevComponents.DotNetBar.eCircularProgressType.Dot;
            this.circularProgress.ProgressColor = System.Drawing.Color.SpringGreen;
            this.circularProgress.ProgressTextVisible = true;
            this.circularProgress.Size = new System.Drawing.Size(62, 62);
            this.circularProgress.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeXP;
            this.circularProgress.TabIndex = 26;
            this.circularProgress.Visible = false;
            // 
            // panelTime
            // 
            this.panelTime.Controls.Add(this.txtSection3Volt);
            this.panelTime.Controls.Add(this.txtSection1Volt);
            this.panelTime.Controls.Add(this.txtSection2Time2);
            this.panelTime.Controls.Add(this.lblSection1);
            this.panelTime.Controls.Add(this.btnC2);
            this.panelTime.Controls.Add(this.lblSection1Time1);
            this.panelTime.Controls.Add(this.btnC1);
            this.panelTime.Controls.Add(this.txtSection1Time);
            this.panelTime.Controls.Add(this.lblSection3Data);
            this.panelTime.Controls.Add(this.lblSectionTime2);
            this.panelTime.Controls.Add(this.lblSection3Time);
            this.panelTime.Controls.Add(this.lblSection1Data);
            this.panelTime.Controls.Add(this.lblSection3);
            this.panelTime.Controls.Add(this.lblSection2);
            this.panelTime.Controls.Add(this.lblSection2Data);
            this.panelTime.Controls.Add(this.lblSection2Time1);
            this.panelTime.Controls.Add(this.txtSection2Time1);
            this.panelTime.Controls.Add(this.lblSection2Time2);
            this.panelTime.Controls.Add(this.lblSection1Where);
            this.panelTime.Controls.Add(this.lblSection3Where);
            this.panelTime.Controls.Add(this.lblSection2Where);
            this.panelTime.Location = new System.Drawing.Point(1, 71);
            this.panelTime.Name = "panelTime";
            this.panelTime.Size = new System.Drawing.Size(606, 141);
            this.panelTime.TabIndex = 26;
            // 
            // panelRecord
            // 
            this.panelRecord.Controls.Add(this.txtRecordCount);
            this.panelRecord.Controls.Add(this.lblRecordCount);
            this.panelRecord.Location = new System.Drawing.Point(1, 68);
            this.panelRecord.Name = "panelRecord";
            this.panelRecord.Size = new System.Drawing.Size(597, 50);
            this.panelRecord.TabIndex = 2;
            // 
            // lblRecordCount
            // 
            this.lblRecordCount.AutoSize = true;
            this.lblRecordCount.Location = new System.Drawing.Point(8, 21);
            this.lblRecordCount.Name = "lblRecordCount";
            this.lblRecordCount.Size = new System.Drawing.Size(77, 12);
            this.lblRecordCount.TabIndex = 0;
            this.lblRecordCount.Text = "间隔数据条数";
            // 
            // txtRecordCount
            // 
            this.txtRecordCount.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtRecordCount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtRecordCount.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtRecordCount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtRecordCount.Location = new System.Drawing.Point(117, 16);
            this.txtRecordCount.Max = 100000D;
            this.txtRecordCount.MaxLength = 6;
            this.txtRecordCount.Name = "txtRecordCount";
            this.txtRecordCount.Size = new System.Drawing.Size(74, 23);
            this.txtRecordCount.TabIndex = 6;
            this.txtRecordCount.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtRecordCount.TextEncode")));
            this.txtRecordCount.TextInputType = CommonCtrl.LimitTextBox.InputType.UInt;
            // 
            // rbTime
            // 
            this.rbTime.AutoSize = true;
            this.rbTime.Location = new System.Drawing.Point(138, 46);
            this.rbTime.Name = "rbTime";
            this.rbTime.Size = new System.Drawing.Size(107, 16);
            this.rbTime.TabIndex = 3;
            this.rbTime.TabStop = true;
            this.rbTime.Text = "按时间分段过滤";
            this.rbTime.UseVisualStyleBackColor = true;
            this.rbTime.CheckedChanged += new System.EventHandler(this.rbTime_CheckedChanged);
            // 
            // rbRecord
            // 
            this.rbRecord.AutoSize = true;
            this.rbRecord.Location = new System.Drawing.Point(335, 46);
            this.rbRecord.Name = "rbRecord";
            this.rbRecord.Size = new System.Drawing.Size(107, 16);
            this.rbRecord.TabIndex = 4;
            this.rbRecord.TabStop = true;
            this.rbRecord.Text = "按记录条数过滤";
            this.rbRecord.UseVisualStyleBackColor = true;
            this.rbRecord.CheckedChanged += new System.EventHandler(this.rbRecord_CheckedChanged);
            // 
            // cbDel0Record
            // 
            this.cbDel0Record.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.cbDel0Record.AutoSize = true;
            this.cbDel0Record.Location = new System.Drawing.Point(23, 410);
            this.cbDel0Record.Name = "cbDel0Record";
            this.cbDel0Record.Size = new System.Drawing.Size(102, 16);
            this.cbDel0Record.TabIndex = 30;
            this.cbDel0Record.Text = "删除0时刻数据";
            this.cbDel0Record.UseVisualStyleBackColor = true;
            // 
            // DataFilter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(635, 455);
            this.Controls.Add(this.cbDel0Record);
            this.Controls.Add(this.circularProgress);
            this.Controls.Add(this.cbOpenWhenFinish);
            this.Controls.Add(this.cbDelErrPoint);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.gbCnd);
            this.Controls.Add(this.btnOpenSourceFile);
            this.Controls.Add(this.txtSourceFilePath);
            this.Controls.Add(this.lblSourceFilePath);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DataFilter";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "数据过滤";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DataFilter_FormClosing);
            this.Load += new System.EventHandler(this.DataFilter_Load);
            this.gbCnd.ResumeLayout(false);
            this.gbCnd.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.panelTime.ResumeLayout(false);
            this.panelTime.PerformLayout();
            this.panelRecord.ResumeLayout(false);
            this.panelRecord.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label lblSourceFilePath;
        private CommonCtrl.LimitTextBox txtSourceFilePath;
        private System.Windows.Forms.Button btnOpenSourceFile;
        private System.Windows.Forms.GroupBox gbCnd;
        private System.Windows.Forms.Label lblSection1Data;
        private CommonCtrl.LimitTextBox txtSection1Volt;
        private System.Windows.Forms.Label lblSection1Where;
        private System.Windows.Forms.Label lblSectionTime2;
        private CommonCtrl.LimitTextBox txtSection1Time;
        private System.Windows.Forms.Label lblSection1Time1;
        private System.Windows.Forms.Label lblSection1;
        private System.Windows.Forms.Label lblTip;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.Button btnC2;
        private System.Windows.Forms.Button btnC1;
        private System.Windows.Forms.Label lblSection3Data;
        private CommonCtrl.LimitTextBox txtSection3Volt;
        private System.Windows.Forms.Label lblSection3Where;
        private System.Windows.Forms.Label lblSection3Time;
        private System.Windows.Forms.Label lblSection3;
        private System.Windows.Forms.Label lblSection2Data;
        private CommonCtrl.LimitTextBox txtSection2Time2;
        private System.Windows.Forms.Label lblSection2Where;
        private System.Windows.Forms.Label lblSection2Time2;
        private CommonCtrl.LimitTextBox txtSection2Time1;
        private System.Windows.Forms.Label lblSection2Time1;
        private System.Windows.Forms.Label lblSection2;
        private System.Windows.Forms.Label lblSaveFileType;
        private CommonCtrl.LimitTextBox txtSaveFileName;
        private System.Windows.Forms.Label lblSaveFileName;
        private System.Windows.Forms.Button btnOpenSaveFile;
        private CommonCtrl.LimitTextBox txtSaveFilePath;
        private System.Windows.Forms.Label lblSaveFilePath;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.CheckBox cbDelErrPoint;
        private System.Windows.Forms.CheckBox cbOpenWhenFinish;
        private DevComponents.DotNetBar.Controls.CircularProgress circularProgress;
        private System.Windows.Forms.Panel panelRecord;
        private CommonCtrl.LimitTextBox txtRecordCount;
        private System.Windows.Forms.Label lblRecordCount;
        private System.Windows.Forms.Panel panelTime;
        private System.Windows.Forms.RadioButton rbRecord;
        private System.Windows.Forms.RadioButton rbTime;
        private System.Windows.Forms.CheckBox cbDel0Record;
    }
}
