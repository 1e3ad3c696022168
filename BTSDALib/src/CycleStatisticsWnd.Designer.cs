namespace BTSDALib
{
    partial class CycleStatisticsWnd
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CycleStatisticsWnd));
            this.gbCycle = new System.Windows.Forms.GroupBox();
            this.rbGeneral = new System.Windows.Forms.RadioButton();
            this.lblAttRateCycleID = new System.Windows.Forms.Label();
            this.rbDChg_Chg = new System.Windows.Forms.RadioButton();
            this.rbChg_DChg = new System.Windows.Forms.RadioButton();
            this.gbBatteryMass = new System.Windows.Forms.GroupBox();
            this.lblCapValue = new System.Windows.Forms.Label();
            this.lblCap = new System.Windows.Forms.Label();
            this.lblMultCapUnit = new System.Windows.Forms.Label();
            this.lblMultCap = new System.Windows.Forms.Label();
            this.cbUnit = new System.Windows.Forms.ComboBox();
            this.lblBatteryMass = new System.Windows.Forms.Label();
            this.rbMore = new System.Windows.Forms.RadioButton();
            this.panelMore = new System.Windows.Forms.Panel();
            this.groupBoxPlatVolt = new System.Windows.Forms.GroupBox();
            this.label2 = new System.Windows.Forms.Label();
            this.rbSecondStep = new System.Windows.Forms.RadioButton();
            this.rbFirstStep = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.gbSupperCap = new System.Windows.Forms.GroupBox();
            this.lblSupperCapUnit = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnReset = new System.Windows.Forms.Button();
            this.txtPlatVoltRange = new CommonCtrl.LimitTextBox();
            this.txtPlatVolt1 = new CommonCtrl.LimitTextBox();
            this.txtSupperCapL = new CommonCtrl.LimitTextBox();
            this.txtSupperCapH = new CommonCtrl.LimitTextBox();
            this.txtMultCap = new CommonCtrl.LimitTextBox();
            this.txtValue = new CommonCtrl.LimitTextBox();
            this.txtAttRateCycleID = new CommonCtrl.LimitTextBox();
            this.gbCycle.SuspendLayout();
            this.gbBatteryMass.SuspendLayout();
            this.panelMore.SuspendLayout();
            this.groupBoxPlatVolt.SuspendLayout();
            this.gbSupperCap.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbCycle
            // 
            this.gbCycle.Controls.Add(this.rbGeneral);
            this.gbCycle.Controls.Add(this.txtAttRateCycleID);
            this.gbCycle.Controls.Add(this.lblAttRateCycleID);
            this.gbCycle.Controls.Add(this.rbDChg_Chg);
            this.gbCycle.Controls.Add(this.rbChg_DChg);
            this.gbCycle.Location = new System.Drawing.Point(12, 12);
            this.gbCycle.Name = "gbCycle";
            this.gbCycle.Size = new System.Drawing.Size(393, 83);
            this.gbCycle.TabIndex = 0;
            this.gbCycle.TabStop = false;
            this.gbCycle.Text = "循环统计方式";
            // 
            // rbGeneral
            // 
            this.rbGeneral.AutoEllipsis = true;
            this.rbGeneral.Location = new System.Drawing.Point(36, 15);
            this.rbGeneral.Name = "rbGeneral";
            this.rbGeneral.Size = new System.Drawing.Size(97, 29);
            this.rbGeneral.TabIndex = 13;
            this.rbGeneral.Text = "工步默认方式";
            this.rbGeneral.UseVisualStyleBackColor = true;
            // 
            // lblAttRateCycleID
            // 
            this.lblAttRateCycleID.AutoEllipsis = true;
            this.lblAttRateCycleID.Location = new System.Drawing.Point(34, 47);
            this.lblAttRateCycleID.Name = "lblAttRateCycleID";
            this.lblAttRateCycleID.Size = new System.Drawing.Size(187, 29);
            this.lblAttRateCycleID.TabIndex = 11;
            this.lblAttRateCycleID.Text = "衰减率计算指定循环号";
            this.lblAttRateCycleID.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // rbDChg_Chg
            // 
            this.rbDChg_Chg.AutoSize = true;
            this.rbDChg_Chg.Location = new System.Drawing.Point(277, 20);
            this.rbDChg_Chg.Name = "rbDChg_Chg";
            this.rbDChg_Chg.Size = new System.Drawing.Size(95, 16);
            this.rbDChg_Chg.TabIndex = 4;
            this.rbDChg_Chg.Text = "先放电后充电";
            this.rbDChg_Chg.UseVisualStyleBackColor = true;
            this.rbDChg_Chg.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
            // 
            // rbChg_DChg
            // 
            this.rbChg_DChg.AutoSize = true;
            this.rbChg_DChg.Location = new System.Drawing.Point(155, 20);
            this.rbChg_DChg.Name = "rbChg_DChg";
            this.rbChg_DChg.Size = new System.Drawing.Size(95, 16);
            this.rbChg_DChg.TabIndex = 3;
            this.rbChg_DChg.Text = "先充电后放电";
            this.rbChg_DChg.UseVisualStyleBackColor = true;
            this.rbChg_DChg.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
            // 
            // gbBatteryMass
            // 
            this.gbBatteryMass.Controls.Add(this.lblCapValue);
            this.gbBatteryMass.Controls.Add(this.lblCap);
            this.gbBatteryMass.Controls.Add(this.lblMultCapUnit);
            this.gbBatteryMass.Controls.Add(this.txtMultCap);
            this.gbBatteryMass.Controls.Add(this.lblMultCap);
            this.gbBatteryMass.Controls.Add(this.cbUnit);
            this.gbBatteryMass.Controls.Add(this.txtValue);
            this.gbBatteryMass.Controls.Add(this.lblBatteryMass);
            this.gbBatteryMass.Location = new System.Drawing.Point(12, 98);
            this.gbBatteryMass.Name = "gbBatteryMass";
            this.gbBatteryMass.Size = new System.Drawing.Size(393, 110);
            this.gbBatteryMass.TabIndex = 1;
            this.gbBatteryMass.TabStop = false;
            this.gbBatteryMass.Text = "活性物质";
            // 
            // lblCapValue
            // 
            this.lblCapValue.AutoSize = true;
            this.lblCapValue.Location = new System.Drawing.Point(224, 86);
            this.lblCapValue.Name = "lblCapValue";
            this.lblCapValue.Size = new System.Drawing.Size(47, 12);
            this.lblCapValue.TabIndex = 19;
            this.lblCapValue.Text = "1000mAh";
            // 
            // lblCap
            // 
            this.lblCap.AutoSize = true;
            this.lblCap.Location = new System.Drawing.Point(34, 86);
            this.lblCap.Name = "lblCap";
            this.lblCap.Size = new System.Drawing.Size(53, 12);
            this.lblCap.TabIndex = 18;
            this.lblCap.Text = "标称容量";
            // 
            // lblMultCapUnit
            // 
            this.lblMultCapUnit.AutoSize = true;
            this.lblMultCapUnit.Location = new System.Drawing.Point(333, 56);
            this.lblMultCapUnit.Name = "lblMultCapUnit";
            this.lblMultCapUnit.Size = new System.Drawing.Size(35, 12);
            this.lblMultCapUnit.TabIndex = 17;
            this.lblMultCapUnit.Text = "mAh/g";
            // 
            // lblMultCap
            // 
            this.lblMultCap.AutoSize = true;
            this.lblMultCap.Location = new System.Drawing.Point(34, 56);
            this.lblMultCap.Name = "lblMultCap";
            this.lblMultCap.Size = new System.Drawing.Size(65, 12);
            this.lblMultCap.TabIndex = 15;
            this.lblMultCap.Text = "标称比容量";
            // 
            // cbUnit
            // 
            this.cbUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbUnit.FormattingEnabled = true;
            this.cbUnit.Location = new System.Drawing.Point(333, 20);
            this.cbUnit.Name = "cbUnit";
            this.cbUnit.Size = new System.Drawing.Size(53, 20);
            this.cbUnit.TabIndex = 14;
            this.cbUnit.SelectedIndexChanged += new System.EventHandler(this.cbUnit_SelectedIndexChanged);
            // 
            // lblBatteryMass
            // 
            this.lblBatteryMass.AutoSize = true;
            this.lblBatteryMass.Location = new System.Drawing.Point(35, 23);
            this.lblBatteryMass.Name = "lblBatteryMass";
            this.lblBatteryMass.Size = new System.Drawing.Size(53, 12);
            this.lblBatteryMass.TabIndex = 12;
            this.lblBatteryMass.Text = "活性物质";
            // 
            // rbMore
            // 
            this.rbMore.AutoSize = true;
            this.rbMore.Location = new System.Drawing.Point(176, 213);
            this.rbMore.Name = "rbMore";
            this.rbMore.Size = new System.Drawing.Size(47, 16);
            this.rbMore.TabIndex = 2;
            this.rbMore.TabStop = true;
            this.rbMore.Text = "更多";
            this.rbMore.UseVisualStyleBackColor = true;
            this.rbMore.CheckedChanged += new System.EventHandler(this.rbMore_CheckedChanged);
            // 
            // panelMore
            // 
            this.panelMore.Controls.Add(this.groupBoxPlatVolt);
            this.panelMore.Controls.Add(this.gbSupperCap);
            this.panelMore.Location = new System.Drawing.Point(5, 232);
            this.panelMore.Name = "panelMore";
            this.panelMore.Size = new System.Drawing.Size(410, 150);
            this.panelMore.TabIndex = 3;
            this.panelMore.Visible = false;
            // 
            // groupBoxPlatVolt
            // 
            this.groupBoxPlatVolt.Controls.Add(this.label2);
            this.groupBoxPlatVolt.Controls.Add(this.rbSecondStep);
            this.groupBoxPlatVolt.Controls.Add(this.rbFirstStep);
            this.groupBoxPlatVolt.Controls.Add(this.label3);
            this.groupBoxPlatVolt.Controls.Add(this.txtPlatVoltRange);
            this.groupBoxPlatVolt.Controls.Add(this.label4);
            this.groupBoxPlatVolt.Controls.Add(this.txtPlatVolt1);
            this.groupBoxPlatVolt.Location = new System.Drawing.Point(7, 58);
            this.groupBoxPlatVolt.Name = "groupBoxPlatVolt";
            this.groupBoxPlatVolt.Size = new System.Drawing.Size(393, 88);
            this.groupBoxPlatVolt.TabIndex = 5;
            this.groupBoxPlatVolt.TabStop = false;
            this.groupBoxPlatVolt.Text = "平台电压";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(207, 25);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(17, 12);
            this.label2.TabIndex = 12;
            this.label2.Text = "±";
            // 
            // rbSecondStep
            // 
            this.rbSecondStep.AutoSize = true;
            this.rbSecondStep.Location = new System.Drawing.Point(27, 67);
            this.rbSecondStep.Name = "rbSecondStep";
            this.rbSecondStep.Size = new System.Drawing.Size(131, 16);
            this.rbSecondStep.TabIndex = 11;
            this.rbSecondStep.TabStop = true;
            this.rbSecondStep.Text = "循环第二个放电工步";
            this.rbSecondStep.UseVisualStyleBackColor = true;
            this.rbSecondStep.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
            // 
            // rbFirstStep
            // 
            this.rbFirstStep.AutoSize = true;
            this.rbFirstStep.Location = new System.Drawing.Point(27, 44);
            this.rbFirstStep.Name = "rbFirstStep";
            this.rbFirstStep.Size = new System.Drawing.Size(131, 16);
            this.rbFirstStep.TabIndex = 10;
            this.rbFirstStep.TabStop = true;
            this.rbFirstStep.Text = "循环第一个放电工步";
            this.rbFirstStep.UseVisualStyleBackColor = true;
            this.rbFirstStep.CheckedChanged += new System.EventHandler(this.rb_CheckedChanged);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(332, 25);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(17, 12);
            this.label3.TabIndex = 9;
            this.label3.Text = "mV";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(173, 25);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(11, 12);
            this.label4.TabIndex = 7;
            this.label4.Text = "V";
            // 
            // gbSupperCap
            // 
            this.gbSupperCap.Controls.Add(this.lblSupperCapUnit);
            this.gbSupperCap.Controls.Add(this.label1);
            this.gbSupperCap.Controls.Add(this.txtSupperCapL);
            this.gbSupperCap.Controls.Add(this.txtSupperCapH);
            this.gbSupperCap.Location = new System.Drawing.Point(7, 3);
            this.gbSupperCap.Name = "gbSupperCap";
            this.gbSupperCap.Size = new System.Drawing.Size(393, 53);
            this.gbSupperCap.TabIndex = 0;
            this.gbSupperCap.TabStop = false;
            this.gbSupperCap.Text = "超级电容";
            // 
            // lblSupperCapUnit
            // 
            this.lblSupperCapUnit.AutoSize = true;
            this.lblSupperCapUnit.Location = new System.Drawing.Point(332, 24);
            this.lblSupperCapUnit.Name = "lblSupperCapUnit";
            this.lblSupperCapUnit.Size = new System.Drawing.Size(11, 12);
            this.lblSupperCapUnit.TabIndex = 12;
            this.lblSupperCapUnit.Text = "V";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(191, 30);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(11, 12);
            this.label1.TabIndex = 11;
            this.label1.Text = "~";
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnOK.Location = new System.Drawing.Point(82, 387);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 4;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnCancel.Location = new System.Drawing.Point(174, 387);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 5;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnReset
            // 
            this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnReset.Enabled = false;
            this.btnReset.Location = new System.Drawing.Point(267, 387);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(75, 23);
            this.btnReset.TabIndex = 6;
            this.btnReset.Text = "复位";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // txtPlatVoltRange
            // 
            this.txtPlatVoltRange.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtPlatVoltRange.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPlatVoltRange.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtPlatVoltRange.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtPlatVoltRange.Location = new System.Drawing.Point(228, 19);
            this.txtPlatVoltRange.MaxLength = 9;
            this.txtPlatVoltRange.Name = "txtPlatVoltRange";
            this.txtPlatVoltRange.Size = new System.Drawing.Size(91, 23);
            this.txtPlatVoltRange.TabIndex = 8;
            this.txtPlatVoltRange.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtPlatVoltRange.TextEncode")));
            this.txtPlatVoltRange.TextInputType = CommonCtrl.LimitTextBox.InputType.Float;
            this.txtPlatVoltRange.TextChanged += new System.EventHandler(this.txt1_TextChanged);
            // 
            // txtPlatVolt1
            // 
            this.txtPlatVolt1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtPlatVolt1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPlatVolt1.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtPlatVolt1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtPlatVolt1.Location = new System.Drawing.Point(75, 19);
            this.txtPlatVolt1.MaxLength = 9;
            this.txtPlatVolt1.Name = "txtPlatVolt1";
            this.txtPlatVolt1.Size = new System.Drawing.Size(92, 23);
            this.txtPlatVolt1.TabIndex = 6;
            this.txtPlatVolt1.TextEncode = null;
            this.txtPlatVolt1.TextInputType = CommonCtrl.LimitTextBox.InputType.Float;
            this.txtPlatVolt1.TextChanged += new System.EventHandler(this.txt1_TextChanged);
            // 
            // txtSupperCapL
            // 
            this.txtSupperCapL.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtSupperCapL.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSupperCapL.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtSupperCapL.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtSupperCapL.Location = new System.Drawing.Point(73, 19);
            this.txtSupperCapL.MaxLength = 9;
            this.txtSupperCapL.Name = "txtSupperCapL";
            this.txtSupperCapL.Size = new System.Drawing.Size(92, 23);
            this.txtSupperCapL.TabIndex = 9;
            this.txtSupperCapL.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtSupperCapL.TextEncode")));
            this.txtSupperCapL.TextInputType = CommonCtrl.LimitTextBox.InputType.Float;
            this.txtSupperCapL.TextChanged += new System.EventHandler(this.txt1_TextChanged);
            // 
            // txtSupperCapH
            // 
            this.txtSupperCapH.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtSupperCapH.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtSupperCapH.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtSupperCapH.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtSupperCapH.Location = new System.Drawing.Point(227, 19);
            this.txtSupperCapH.MaxLength = 9;
            this.txtSupperCapH.Name = "txtSupperCapH";
            this.txtSupperCapH.Size = new System.Drawing.Size(92, 23);
            this.txtSupperCapH.TabIndex = 10;
            this.txtSupperCapH.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtSupperCapH.TextEncode")));
            this.txtSupperCapH.TextInputType = CommonCtrl.LimitTextBox.InputType.Float;
            this.txtSupperCapH.TextChanged += new System.EventHandler(this.txt1_TextChanged);
            // 
            // txtMultCap
            // 
            this.txtMultCap.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtMultCap.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtMultCap.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtMultCap.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtMultCap.Location = new System.Drawing.Point(226, 51);
            this.txtMultCap.MaxLength = 20;
            this.txtMultCap.Name = "txtMultCap";
            this.txtMultCap.Size = new System.Drawing.Size(93, 23);
            this.txtMultCap.TabIndex = 16;
            this.txtMultCap.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtMultCap.TextEncode")));
            this.txtMultCap.TextInputType = CommonCtrl.LimitTextBox.InputType.Double;
            this.txtMultCap.TextChanged += new System.EventHandler(this.txtMultCap_TextChanged);
            // 
            // txtValue
            // 
            this.txtValue.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtValue.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtValue.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtValue.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtValue.Location = new System.Drawing.Point(227, 18);
            this.txtValue.MaxLength = 20;
            this.txtValue.Name = "txtValue";
            this.txtValue.Size = new System.Drawing.Size(93, 23);
            this.txtValue.TabIndex = 13;
            this.txtValue.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtValue.TextEncode")));
            this.txtValue.TextInputType = CommonCtrl.LimitTextBox.InputType.Double;
            this.txtValue.TextChanged += new System.EventHandler(this.txtValue_TextChanged);
            // 
            // txtAttRateCycleID
            // 
            this.txtAttRateCycleID.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtAttRateCycleID.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtAttRateCycleID.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtAttRateCycleID.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtAttRateCycleID.Location = new System.Drawing.Point(227, 49);
            this.txtAttRateCycleID.MaxLength = 9;
            this.txtAttRateCycleID.Name = "txtAttRateCycleID";
            this.txtAttRateCycleID.Size = new System.Drawing.Size(92, 23);
            this.txtAttRateCycleID.TabIndex = 12;
            this.txtAttRateCycleID.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtAttRateCycleID.TextEncode")));
            this.txtAttRateCycleID.TextInputType = CommonCtrl.LimitTextBox.InputType.PostiveInt;
            this.txtAttRateCycleID.TextChanged += new System.EventHandler(this.txt1_TextChanged);
            // 
            // CycleStatisticsWnd
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(417, 422);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.panelMore);
            this.Controls.Add(this.rbMore);
            this.Controls.Add(this.gbBatteryMass);
            this.Controls.Add(this.gbCycle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CycleStatisticsWnd";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "循环统计/计算";
            this.Load += new System.EventHandler(this.CycleStatisticsWnd_Load);
            this.gbCycle.ResumeLayout(false);
            this.gbCycle.PerformLayout();
            this.gbBatteryMass.ResumeLayout(false);
            this.gbBatteryMass.PerformLayout();
            this.panelMore.ResumeLayout(false);
            this.groupBoxPlatVolt.ResumeLayout(false);
            this.groupBoxPlatVolt.PerformLayout();
            this.gbSupperCap.ResumeLayout(false);
            this.gbSupperCap.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.GroupBox gbCycle;
        private System.Windows.Forms.RadioButton rbDChg_Chg;
        private System.Windows.Forms.RadioButton rbChg_DChg;
        private CommonCtrl.LimitTextBox txtAttRateCycleID;
        private System.Windows.Forms.Label lblAttRateCycleID;
        private System.Windows.Forms.GroupBox gbBatteryMass;
        private System.Windows.Forms.Label lblCapValue;
        private System.Windows.Forms.Label lblCap;
        private System.Windows.Forms.Label lblMultCapUnit;
        private CommonCtrl.LimitTextBox txtMultCap;
        private System.Windows.Forms.Label lblMultCap;
        private System.Windows.Forms.ComboBox cbUnit;
        private CommonCtrl.LimitTextBox txtValue;
        private System.Windows.Forms.Label lblBatteryMass;
        private System.Windows.Forms.RadioButton rbMore;
        private System.Windows.Forms.Panel panelMore;
        private System.Windows.Forms.GroupBox gbSupperCap;
        private System.Windows.Forms.Label lblSupperCapUnit;
        private System.Windows.Forms.Label label1;
        private CommonCtrl.LimitTextBox txtSupperCapL;
        private CommonCtrl.LimitTextBox txtSupperCapH;
        private System.Windows.Forms.GroupBox groupBoxPlatVolt;
        private System.Windows.Forms.RadioButton rbSecondStep;
        private System.Windows.Forms.RadioButton rbFirstStep;
        private System.Windows.Forms.Label label3;
        private CommonCtrl.LimitTextBox txtPlatVoltRange;
        private System.Windows.Forms.Label label4;
        private CommonCtrl.LimitTextBox txtPlatVolt1;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.RadioButton rbGeneral;

    }
}
