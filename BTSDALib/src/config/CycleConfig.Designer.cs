namespace BTSDALib.config
{
    partial class CycleConfig
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CycleConfig));
            this.panelParams = new System.Windows.Forms.Panel();
            this.rbChg_DChg = new System.Windows.Forms.RadioButton();
            this.groupBoxCycle = new System.Windows.Forms.GroupBox();
            this.comboBoxChgDchgEff = new System.Windows.Forms.ComboBox();
            this.lblChgDchgEff = new System.Windows.Forms.Label();
            this.cbAllToAll = new System.Windows.Forms.CheckBox();
            this.txtStepCount = new CommonCtrl.LimitTextBox();
            this.lblStepCount = new System.Windows.Forms.Label();
            this.txtStepRangeStart = new CommonCtrl.LimitTextBox();
            this.rbStepRange = new System.Windows.Forms.RadioButton();
            this.rbGeneral = new System.Windows.Forms.RadioButton();
            this.rbDChg_Chg = new System.Windows.Forms.RadioButton();
            this.groupBoxPlatVolt = new System.Windows.Forms.GroupBox();
            this.platform3 = new System.Windows.Forms.Label();
            this.platform2 = new System.Windows.Forms.Label();
            this.platform1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.txtPlatVolt3 = new CommonCtrl.LimitTextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.txtPlatVolt2 = new CommonCtrl.LimitTextBox();
            this.rbSecondStep = new System.Windows.Forms.RadioButton();
            this.rbFirstStep = new System.Windows.Forms.RadioButton();
            this.label3 = new System.Windows.Forms.Label();
            this.txtPlatVoltRange = new CommonCtrl.LimitTextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.txtPlatVolt1 = new CommonCtrl.LimitTextBox();
            this.groupBoxCycleRange = new System.Windows.Forms.GroupBox();
            this.checkBoxDisplayAllCycle = new System.Windows.Forms.CheckBox();
            this.lblCycle = new System.Windows.Forms.Label();
            this.txtDisplayCycleCount = new CommonCtrl.LimitTextBox();
            this.lblDisplayLast = new System.Windows.Forms.Label();
            this.lblAttRateCycleID = new System.Windows.Forms.Label();
            this.txtAttRateCycleID = new CommonCtrl.LimitTextBox();
            this.checkBoxSimAsDC = new System.Windows.Forms.CheckBox();
            this.groupBoxCycle.SuspendLayout();
            this.groupBoxPlatVolt.SuspendLayout();
            this.groupBoxCycleRange.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelParams
            // 
            this.panelParams.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)));
            this.panelParams.Location = new System.Drawing.Point(12, 12);
            this.panelParams.Name = "panelParams";
            this.panelParams.Size = new System.Drawing.Size(135, 496);
            this.panelParams.TabIndex = 0;
            // 
            // rbChg_DChg
            // 
            this.rbChg_DChg.AutoSize = true;
            this.rbChg_DChg.Checked = true;
            this.rbChg_DChg.Location = new System.Drawing.Point(6, 20);
            this.rbChg_DChg.Name = "rbChg_DChg";
            this.rbChg_DChg.Size = new System.Drawing.Size(95, 16);
            this.rbChg_DChg.TabIndex = 1;
            this.rbChg_DChg.TabStop = true;
            this.rbChg_DChg.Text = "先充电后放电";
            this.rbChg_DChg.UseVisualStyleBackColor = true;
            this.rbChg_DChg.CheckedChanged += new System.EventHandler(this.rbCycleMode_CheckedChanged);
            // 
            // groupBoxCycle
            // 
            this.groupBoxCycle.Controls.Add(this.checkBoxSimAsDC);
            this.groupBoxCycle.Controls.Add(this.comboBoxChgDchgEff);
            this.groupBoxCycle.Controls.Add(this.lblChgDchgEff);
            this.groupBoxCycle.Controls.Add(this.cbAllToAll);
            this.groupBoxCycle.Controls.Add(this.txtStepCount);
            this.groupBoxCycle.Controls.Add(this.lblStepCount);
            this.groupBoxCycle.Controls.Add(this.txtStepRangeStart);
            this.groupBoxCycle.Controls.Add(this.rbStepRange);
            this.groupBoxCycle.Controls.Add(this.rbGeneral);
            this.groupBoxCycle.Controls.Add(this.rbDChg_Chg);
            this.groupBoxCycle.Controls.Add(this.rbChg_DChg);
            this.groupBoxCycle.Location = new System.Drawing.Point(153, 12);
            this.groupBoxCycle.Name = "groupBoxCycle";
            this.groupBoxCycle.Size = new System.Drawing.Size(262, 234);
            this.groupBoxCycle.TabIndex = 2;
            this.groupBoxCycle.TabStop = false;
            this.groupBoxCycle.Text = "循环统计方式";
            // 
            // comboBoxChgDchgEff
            // 
            this.comboBoxChgDchgEff.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxChgDchgEff.FormattingEnabled = true;
            this.comboBoxChgDchgEff.Location = new System.Drawing.Point(125, 137);
            this.comboBoxChgDchgEff.Name = "comboBoxChgDchgEff";
            this.comboBoxChgDchgEff.Size = new System.Drawing.Size(131, 20);
            this.comboBoxChgDchgEff.TabIndex = 12;
            // 
            // lblChgDchgEff
            // 
            this.lblChgDchgEff.AutoSize = true;
            this.lblChgDchgEff.Location = new System.Drawing.Point(23, 142);
            this.lblChgDchgEff.Name = "lblChgDchgEff";
            this.lblChgDchgEff.Size = new System.Drawing.Size(65, 12);
            this.lblChgDchgEff.TabIndex = 11;
            this.lblChgDchgEff.Text = "充放电效率";
            // 
            // cbAllToAll
            // 
            this.cbAllToAll.Location = new System.Drawing.Point(7, 163);
            this.cbAllToAll.Name = "cbAllToAll";
            this.cbAllToAll.Size = new System.Drawing.Size(249, 30);
            this.cbAllToAll.TabIndex = 8;
            this.cbAllToAll.Text = "统计设置针对所有通道有效";
            this.cbAllToAll.UseVisualStyleBackColor = true;
            // 
            // txtStepCount
            // 
            this.txtStepCount.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtStepCount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtStepCount.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtStepCount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtStepCount.Location = new System.Drawing.Point(143, 108);
            this.txtStepCount.MaxLength = 9;
            this.txtStepCount.Name = "txtStepCount";
            this.txtStepCount.Size = new System.Drawing.Size(63, 23);
            this.txtStepCount.TabIndex = 7;
            this.txtStepCount.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtStepCount.TextEncode")));
            this.txtStepCount.TextInputType = CommonCtrl.LimitTextBox.InputType.NATURE_NUMBER;
            // 
            // lblStepCount
            // 
            this.lblStepCount.AutoSize = true;
            this.lblStepCount.Location = new System.Drawing.Point(21, 113);
            this.lblStepCount.Name = "lblStepCount";
            this.lblStepCount.Size = new System.Drawing.Size(53, 12);
            this.lblStepCount.TabIndex = 6;
            this.lblStepCount.Text = "工步个数";
            // 
            // txtStepRangeStart
            // 
            this.txtStepRangeStart.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtStepRangeStart.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtStepRangeStart.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtStepRangeStart.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtStepRangeStart.Location = new System.Drawing.Point(143, 85);
            this.txtStepRangeStart.MaxLength = 9;
            this.txtStepRangeStart.Name = "txtStepRangeStart";
            this.txtStepRangeStart.Size = new System.Drawing.Size(63, 23);
            this.txtStepRangeStart.TabIndex = 5;
            this.txtStepRangeStart.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtStepRangeStart.TextEncode")));
            this.txtStepRangeStart.TextInputType = CommonCtrl.LimitTextBox.InputType.NATURE_NUMBER;
            // 
            // rbStepRange
            // 
            this.rbStepRange.AutoSize = true;
            this.rbStepRange.Location = new System.Drawing.Point(6, 86);
            this.rbStepRange.Name = "rbStepRange";
            this.rbStepRange.Size = new System.Drawing.Size(71, 16);
            this.rbStepRange.TabIndex = 4;
            this.rbStepRange.Text = "起始工步";
            this.rbStepRange.UseVisualStyleBackColor = true;
            this.rbStepRange.CheckedChanged += new System.EventHandler(this.rbCycleMode_CheckedChanged);
            // 
            // rbGeneral
            // 
            this.rbGeneral.AutoSize = true;
            this.rbGeneral.Location = new System.Drawing.Point(6, 64);
            this.rbGeneral.Name = "rbGeneral";
            this.rbGeneral.Size = new System.Drawing.Size(95, 16);
            this.rbGeneral.TabIndex = 3;
            this.rbGeneral.Text = "工步默认方式";
            this.rbGeneral.UseVisualStyleBackColor = true;
            this.rbGeneral.CheckedChanged += new System.EventHandler(this.rbCycleMode_CheckedChanged);
            // 
            // rbDChg_Chg
            // 
            this.rbDChg_Chg.AutoSize = true;
            this.rbDChg_Chg.Location = new System.Drawing.Point(6, 42);
            this.rbDChg_Chg.Name = "rbDChg_Chg";
            this.rbDChg_Chg.Size = new System.Drawing.Size(95, 16);
            this.rbDChg_Chg.TabIndex = 2;
            this.rbDChg_Chg.Text = "先放电后充电";
            this.rbDChg_Chg.UseVisualStyleBackColor = true;
            this.rbDChg_Chg.CheckedChanged += new System.EventHandler(this.rbCycleMode_CheckedChanged);
            // 
            // groupBoxPlatVolt
            // 
            this.groupBoxPlatVolt.Controls.Add(this.platform3);
            this.groupBoxPlatVolt.Controls.Add(this.platform2);
            this.groupBoxPlatVolt.Controls.Add(this.platform1);
            this.groupBoxPlatVolt.Controls.Add(this.label2);
            this.groupBoxPlatVolt.Controls.Add(this.txtPlatVolt3);
            this.groupBoxPlatVolt.Controls.Add(this.label1);
            this.groupBoxPlatVolt.Controls.Add(this.txtPlatVolt2);
            this.groupBoxPlatVolt.Controls.Add(this.rbSecondStep);
            this.groupBoxPlatVolt.Controls.Add(this.rbFirstStep);
            this.groupBoxPlatVolt.Controls.Add(this.label3);
            this.groupBoxPlatVolt.Controls.Add(this.txtPlatVoltRange);
            this.groupBoxPlatVolt.Controls.Add(this.label4);
            this.groupBoxPlatVolt.Controls.Add(this.txtPlatVolt1);
            this.groupBoxPlatVolt.Location = new System.Drawing.Point(153, 252);
            this.groupBoxPlatVolt.Name = "groupBoxPlatVolt";
            this.groupBoxPlatVolt.Size = new System.Drawing.Size(262, 148);
            this.groupBoxPlatVolt.TabIndex = 4;
            this.groupBoxPlatVolt.TabStop = false;
            this.groupBoxPlatVolt.Text = "平台电压";
            // 
            // platform3
            // 
            this.platform3.AutoSize = true;
            this.platform3.Location = new System.Drawing.Point(4, 80);
            this.platform3.Name = "platform3";
            this.platform3.Size = new System.Drawing.Size(35, 12);
            this.platform3.TabIndex = 18;
            this.platform3.Text = "平台3";
            // 
            // platform2
            // 
            this.platform2.AutoSize = true;
            this.platform2.Location = new System.Drawing.Point(4, 51);
            this.platform2.Name = "platform2";
            this.platform2.Size = new System.Drawing.Size(35, 12);
            this.platform2.TabIndex = 17;
            this.platform2.Text = "平台2";
            // 
            // platform1
            // 
            this.platform1.AutoSize = true;
            this.platform1.Location = new System.Drawing.Point(4, 22);
            this.platform1.Name = "platform1";
            this.platform1.Size = new System.Drawing.Size(35, 12);
            this.platform1.TabIndex = 16;
            this.platform1.Text = "平台1";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(122, 80);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(11, 12);
            this.label2.TabIndex = 15;
            this.label2.Text = "V";
            // 
            // txtPlatVolt3
            // 
            this.txtPlatVolt3.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtPlatVolt3.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPlatVolt3.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtPlatVolt3.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtPlatVolt3.Location = new System.Drawing.Point(54, 75);
            this.txtPlatVolt3.MaxLength = 9;
            this.txtPlatVolt3.Name = "txtPlatVolt3";
            this.txtPlatVolt3.Size = new System.Drawing.Size(63, 23);
            this.txtPlatVolt3.TabIndex = 14;
            this.txtPlatVolt3.TextEncode = null;
            this.txtPlatVolt3.TextInputType = CommonCtrl.LimitTextBox.InputType.POS_NEG_NUMBER;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(122, 51);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(11, 12);
            this.label1.TabIndex = 13;
            this.label1.Text = "V";
            // 
            // txtPlatVolt2
            // 
            this.txtPlatVolt2.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtPlatVolt2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPlatVolt2.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtPlatVolt2.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtPlatVolt2.Location = new System.Drawing.Point(54, 46);
            this.txtPlatVolt2.MaxLength = 9;
            this.txtPlatVolt2.Name = "txtPlatVolt2";
            this.txtPlatVolt2.Size = new System.Drawing.Size(63, 23);
            this.txtPlatVolt2.TabIndex = 12;
            this.txtPlatVolt2.TextEncode = null;
            this.txtPlatVolt2.TextInputType = CommonCtrl.LimitTextBox.InputType.POS_NEG_NUMBER;
            // 
            // rbSecondStep
            // 
            this.rbSecondStep.AutoSize = true;
            this.rbSecondStep.Location = new System.Drawing.Point(6, 124);
            this.rbSecondStep.Name = "rbSecondStep";
            this.rbSecondStep.Size = new System.Drawing.Size(131, 16);
            this.rbSecondStep.TabIndex = 11;
            this.rbSecondStep.TabStop = true;
            this.rbSecondStep.Text = "循环第二个放电工步";
            this.rbSecondStep.UseVisualStyleBackColor = true;
            // 
            // rbFirstStep
            // 
            this.rbFirstStep.AutoSize = true;
            this.rbFirstStep.Location = new System.Drawing.Point(6, 103);
            this.rbFirstStep.Name = "rbFirstStep";
            this.rbFirstStep.Size = new System.Drawing.Size(131, 16);
            this.rbFirstStep.TabIndex = 10;
            this.rbFirstStep.TabStop = true;
            this.rbFirstStep.Text = "循环第一个放电工步";
            this.rbFirstStep.UseVisualStyleBackColor = true;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(210, 51);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(35, 12);
            this.label3.TabIndex = 9;
            this.label3.Text = "± mV";
            // 
            // txtPlatVoltRange
            // 
            this.txtPlatVoltRange.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtPlatVoltRange.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPlatVoltRange.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtPlatVoltRange.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtPlatVoltRange.Location = new System.Drawing.Point(143, 46);
            this.txtPlatVoltRange.MaxLength = 9;
            this.txtPlatVoltRange.Name = "txtPlatVoltRange";
            this.txtPlatVoltRange.Size = new System.Drawing.Size(63, 23);
            this.txtPlatVoltRange.TabIndex = 8;
            this.txtPlatVoltRange.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtPlatVoltRange.TextEncode")));
            this.txtPlatVoltRange.TextInputType = CommonCtrl.LimitTextBox.InputType.POS_NEG_NUMBER;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(122, 22);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(11, 12);
            this.label4.TabIndex = 7;
            this.label4.Text = "V";
            // 
            // txtPlatVolt1
            // 
            this.txtPlatVolt1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtPlatVolt1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPlatVolt1.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtPlatVolt1.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtPlatVolt1.Location = new System.Drawing.Point(54, 17);
            this.txtPlatVolt1.MaxLength = 9;
            this.txtPlatVolt1.Name = "txtPlatVolt1";
            this.txtPlatVolt1.Size = new System.Drawing.Size(63, 23);
            this.txtPlatVolt1.TabIndex = 6;
            this.txtPlatVolt1.TextEncode = null;
            this.txtPlatVolt1.TextInputType = CommonCtrl.LimitTextBox.InputType.POS_NEG_NUMBER;
            // 
            // groupBoxCycleRange
            // 
            this.groupBoxCycleRange.Controls.Add(this.checkBoxDisplayAllCycle);
            this.groupBoxCycleRange.Controls.Add(this.lblCycle);
            this.groupBoxCycleRange.Controls.Add(this.txtDisplayCycleCount);
            this.groupBoxCycleRange.Controls.Add(this.lblDisplayLast);
            this.groupBoxCycleRange.Location = new System.Drawing.Point(153, 406);
            this.groupBoxCycleRange.Name = "groupBoxCycleRange";
            this.groupBoxCycleRange.Size = new System.Drawing.Size(262, 73);
            this.groupBoxCycleRange.TabIndex = 5;
            this.groupBoxCycleRange.TabStop = false;
            this.groupBoxCycleRange.Text = "打开文件时显示循环范围";
            // 
            // checkBoxDisplayAllCycle
            // 
            this.checkBoxDisplayAllCycle.AutoSize = true;
            this.checkBoxDisplayAllCycle.Location = new System.Drawing.Point(7, 22);
            this.checkBoxDisplayAllCycle.Name = "checkBoxDisplayAllCycle";
            this.checkBoxDisplayAllCycle.Size = new System.Drawing.Size(96, 16);
            this.checkBoxDisplayAllCycle.TabIndex = 10;
            this.checkBoxDisplayAllCycle.Text = "显示所有循环";
            this.checkBoxDisplayAllCycle.UseVisualStyleBackColor = true;
            this.checkBoxDisplayAllCycle.CheckedChanged += new System.EventHandler(this.checkBoxDisplayAllCycle_CheckedChanged);
            // 
            // lblCycle
            // 
            this.lblCycle.AutoSize = true;
            this.lblCycle.Location = new System.Drawing.Point(210, 48);
            this.lblCycle.Name = "lblCycle";
            this.lblCycle.Size = new System.Drawing.Size(41, 12);
            this.lblCycle.TabIndex = 9;
            this.lblCycle.Text = "个循环";
            // 
            // txtDisplayCycleCount
            // 
            this.txtDisplayCycleCount.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtDisplayCycleCount.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtDisplayCycleCount.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtDisplayCycleCount.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtDisplayCycleCount.Location = new System.Drawing.Point(143, 42);
            this.txtDisplayCycleCount.MaxLength = 9;
            this.txtDisplayCycleCount.Name = "txtDisplayCycleCount";
            this.txtDisplayCycleCount.Size = new System.Drawing.Size(63, 23);
            this.txtDisplayCycleCount.TabIndex = 8;
            this.txtDisplayCycleCount.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtDisplayCycleCount.TextEncode")));
            this.txtDisplayCycleCount.TextInputType = CommonCtrl.LimitTextBox.InputType.NATURE_NUMBER;
            // 
            // lblDisplayLast
            // 
            this.lblDisplayLast.AutoSize = true;
            this.lblDisplayLast.Location = new System.Drawing.Point(39, 48);
            this.lblDisplayLast.Name = "lblDisplayLast";
            this.lblDisplayLast.Size = new System.Drawing.Size(65, 12);
            this.lblDisplayLast.TabIndex = 7;
            this.lblDisplayLast.Text = "显示最后的";
            // 
            // lblAttRateCycleID
            // 
            this.lblAttRateCycleID.AutoSize = true;
            this.lblAttRateCycleID.Location = new System.Drawing.Point(159, 488);
            this.lblAttRateCycleID.Name = "lblAttRateCycleID";
            this.lblAttRateCycleID.Size = new System.Drawing.Size(125, 12);
            this.lblAttRateCycleID.TabIndex = 9;
            this.lblAttRateCycleID.Text = "衰减率计算指定循环号";
            // 
            // txtAttRateCycleID
            // 
            this.txtAttRateCycleID.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtAttRateCycleID.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtAttRateCycleID.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtAttRateCycleID.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtAttRateCycleID.Location = new System.Drawing.Point(296, 484);
            this.txtAttRateCycleID.MaxLength = 9;
            this.txtAttRateCycleID.Name = "txtAttRateCycleID";
            this.txtAttRateCycleID.Size = new System.Drawing.Size(63, 23);
            this.txtAttRateCycleID.TabIndex = 10;
            this.txtAttRateCycleID.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtAttRateCycleID.TextEncode")));
            this.txtAttRateCycleID.TextInputType = CommonCtrl.LimitTextBox.InputType.NATURE_NUMBER;
            // 
            // checkBoxSimAsDC
            // 
            this.checkBoxSimAsDC.Location = new System.Drawing.Point(7, 196);
            this.checkBoxSimAsDC.Name = "checkBoxSimAsDC";
            this.checkBoxSimAsDC.Size = new System.Drawing.Size(249, 30);
            this.checkBoxSimAsDC.TabIndex = 13;
            this.checkBoxSimAsDC.Text = "将SIM工步当作放电工步";
            this.checkBoxSimAsDC.UseVisualStyleBackColor = true;
            // 
            // CycleConfig
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(427, 520);
            this.Controls.Add(this.txtAttRateCycleID);
            this.Controls.Add(this.lblAttRateCycleID);
            this.Controls.Add(this.groupBoxCycleRange);
            this.Controls.Add(this.groupBoxPlatVolt);
            this.Controls.Add(this.groupBoxCycle);
            this.Controls.Add(this.panelParams);
            this.Name = "CycleConfig";
            this.Text = "CycleConfig";
            this.Load += new System.EventHandler(this.CycleConfig_Load);
            this.groupBoxCycle.ResumeLayout(false);
            this.groupBoxCycle.PerformLayout();
            this.groupBoxPlatVolt.ResumeLayout(false);
            this.groupBoxPlatVolt.PerformLayout();
            this.groupBoxCycleRange.ResumeLayout(false);
            this.groupBoxCycleRange.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Panel panelParams;
        private System.Windows.Forms.RadioButton rbChg_DChg;
        private System.Windows.Forms.GroupBox groupBoxCycle;
        private System.Windows.Forms.CheckBox cbAllToAll;
        private CommonCtrl.LimitTextBox txtStepCount;
        private System.Windows.Forms.Label lblStepCount;
        private CommonCtrl.LimitTextBox txtStepRangeStart;
        private System.Windows.Forms.RadioButton rbStepRange;
        private System.Windows.Forms.RadioButton rbGeneral;
        private System.Windows.Forms.RadioButton rbDChg_Chg;
        private System.Windows.Forms.GroupBox groupBoxPlatVolt;
        private System.Windows.Forms.Label label3;
        private CommonCtrl.LimitTextBox txtPlatVoltRange;
        private System.Windows.Forms.Label label4;
        private CommonCtrl.LimitTextBox txtPlatVolt1;
        private System.Windows.Forms.RadioButton rbSecondStep;
        private System.Windows.Forms.RadioButton rbFirstStep;
        private System.Windows.Forms.GroupBox groupBoxCycleRange;
        private System.Windows.Forms.Label lblCycle;
        private CommonCtrl.LimitTextBox txtDisplayCycleCount;
        private System.Windows.Forms.Label lblDisplayLast;
        private CommonCtrl.LimitTextBox txtAttRateCycleID;
        private System.Windows.Forms.Label lblAttRateCycleID;
        private System.Windows.Forms.Label lblChgDchgEff;
        private System.Windows.Forms.ComboBox comboBoxChgDchgEff;
        private System.Windows.Forms.CheckBox checkBoxDisplayAllCycle;
        private CommonCtrl.LimitTextBox txtPlatVolt2;
        private System.Windows.Forms.Label label2;
        private CommonCtrl.LimitTextBox txtPlatVolt3;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label platform1;
        private System.Windows.Forms.Label platform3;
        private System.Windows.Forms.Label platform2;
        private System.Windows.Forms.CheckBox checkBoxSimAsDC;
    }
}
