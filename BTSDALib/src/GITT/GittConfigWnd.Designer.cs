namespace BTSDALib.GITT
{
    partial class GittConfigWnd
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GittConfigWnd));
            this.gbComputerType = new System.Windows.Forms.GroupBox();
            this.panelVM = new System.Windows.Forms.Panel();
            this.pictureBox5 = new System.Windows.Forms.PictureBox();
            this.pictureBox4 = new System.Windows.Forms.PictureBox();
            this.pictureBox3 = new System.Windows.Forms.PictureBox();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.txtVmS = new CommonCtrl.LimitTextBox();
            this.txtVM = new CommonCtrl.LimitTextBox();
            this.txtVMMbMol = new CommonCtrl.LimitTextBox();
            this.txtVmMbg = new CommonCtrl.LimitTextBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.rbL = new System.Windows.Forms.RadioButton();
            this.rbRs = new System.Windows.Forms.RadioButton();
            this.rbP = new System.Windows.Forms.RadioButton();
            this.rbVM = new System.Windows.Forms.RadioButton();
            this.gbVoltValue = new System.Windows.Forms.GroupBox();
            this.lblE = new System.Windows.Forms.Label();
            this.lblV3 = new System.Windows.Forms.Label();
            this.lblV2 = new System.Windows.Forms.Label();
            this.lblV1 = new System.Windows.Forms.Label();
            this.lblV0 = new System.Windows.Forms.Label();
            this.gbComputerTeam = new System.Windows.Forms.GroupBox();
            this.lblTeam2 = new System.Windows.Forms.Label();
            this.lblTeam1 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panelP = new System.Windows.Forms.Panel();
            this.pictureBox7 = new System.Windows.Forms.PictureBox();
            this.pictureBox8 = new System.Windows.Forms.PictureBox();
            this.pictureBox9 = new System.Windows.Forms.PictureBox();
            this.txtPS = new CommonCtrl.LimitTextBox();
            this.txtPP = new CommonCtrl.LimitTextBox();
            this.txtPMbg = new CommonCtrl.LimitTextBox();
            this.pictureBox10 = new System.Windows.Forms.PictureBox();
            this.panelRs = new System.Windows.Forms.Panel();
            this.pictureBox12 = new System.Windows.Forms.PictureBox();
            this.txtRs = new CommonCtrl.LimitTextBox();
            this.pictureBox13 = new System.Windows.Forms.PictureBox();
            this.panelL = new System.Windows.Forms.Panel();
            this.pictureBox6 = new System.Windows.Forms.PictureBox();
            this.txtL = new CommonCtrl.LimitTextBox();
            this.pictureBox11 = new System.Windows.Forms.PictureBox();
            this.gbCycleRange = new System.Windows.Forms.GroupBox();
            this.lblCycleRangeTip = new System.Windows.Forms.Label();
            this.txtCycleRange = new CommonCtrl.LimitTextBox();
            this.gbComputerType.SuspendLayout();
            this.panelVM.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.gbVoltValue.SuspendLayout();
            this.gbComputerTeam.SuspendLayout();
            this.panelP.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox10)).BeginInit();
            this.panelRs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox12)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox13)).BeginInit();
            this.panelL.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox11)).BeginInit();
            this.gbCycleRange.SuspendLayout();
            this.SuspendLayout();
            // 
            // gbComputerType
            // 
            this.gbComputerType.Controls.Add(this.panelVM);
            this.gbComputerType.Controls.Add(this.rbL);
            this.gbComputerType.Controls.Add(this.rbRs);
            this.gbComputerType.Controls.Add(this.rbP);
            this.gbComputerType.Controls.Add(this.rbVM);
            this.gbComputerType.Location = new System.Drawing.Point(12, 12);
            this.gbComputerType.Name = "gbComputerType";
            this.gbComputerType.Size = new System.Drawing.Size(256, 202);
            this.gbComputerType.TabIndex = 0;
            this.gbComputerType.TabStop = false;
            this.gbComputerType.Text = "计算方式";
            // 
            // panelVM
            // 
            this.panelVM.Controls.Add(this.pictureBox5);
            this.panelVM.Controls.Add(this.pictureBox4);
            this.panelVM.Controls.Add(this.pictureBox3);
            this.panelVM.Controls.Add(this.pictureBox2);
            this.panelVM.Controls.Add(this.txtVmS);
            this.panelVM.Controls.Add(this.txtVM);
            this.panelVM.Controls.Add(this.txtVMMbMol);
            this.panelVM.Controls.Add(this.txtVmMbg);
            this.panelVM.Controls.Add(this.pictureBox1);
            this.panelVM.Location = new System.Drawing.Point(6, 43);
            this.panelVM.Name = "panelVM";
            this.panelVM.Size = new System.Drawing.Size(244, 159);
            this.panelVM.TabIndex = 4;
            // 
            // pictureBox5
            // 
            this.pictureBox5.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox5.Image")));
            this.pictureBox5.Location = new System.Drawing.Point(137, 108);
            this.pictureBox5.Name = "pictureBox5";
            this.pictureBox5.Size = new System.Drawing.Size(90, 15);
            this.pictureBox5.TabIndex = 11;
            this.pictureBox5.TabStop = false;
            // 
            // pictureBox4
            // 
            this.pictureBox4.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox4.Image")));
            this.pictureBox4.Location = new System.Drawing.Point(15, 108);
            this.pictureBox4.Name = "pictureBox4";
            this.pictureBox4.Size = new System.Drawing.Size(90, 15);
            this.pictureBox4.TabIndex = 10;
            this.pictureBox4.TabStop = false;
            // 
            // pictureBox3
            // 
            this.pictureBox3.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox3.Image")));
            this.pictureBox3.Location = new System.Drawing.Point(138, 60);
            this.pictureBox3.Name = "pictureBox3";
            this.pictureBox3.Size = new System.Drawing.Size(90, 15);
            this.pictureBox3.TabIndex = 9;
            this.pictureBox3.TabStop = false;
            // 
            // pictureBox2
            // 
            this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
            this.pictureBox2.Location = new System.Drawing.Point(15, 60);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(90, 15);
            this.pictureBox2.TabIndex = 5;
            this.pictureBox2.TabStop = false;
            // 
            // txtVmS
            // 
            this.txtVmS.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtVmS.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtVmS.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtVmS.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtVmS.Location = new System.Drawing.Point(138, 125);
            this.txtVmS.Name = "txtVmS";
            this.txtVmS.Size = new System.Drawing.Size(92, 23);
            this.txtVmS.TabIndex = 8;
            this.txtVmS.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtVmS.TextEncode")));
            this.txtVmS.TextInputType = CommonCtrl.LimitTextBox.InputType.Double;
            // 
            // txtVM
            // 
            this.txtVM.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtVM.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtVM.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtVM.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtVM.Location = new System.Drawing.Point(15, 125);
            this.txtVM.Name = "txtVM";
            this.txtVM.Size = new System.Drawing.Size(92, 23);
            this.txtVM.TabIndex = 6;
            this.txtVM.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtVM.TextEncode")));
            this.txtVM.TextInputType = CommonCtrl.LimitTextBox.InputType.Double;
            // 
            // txtVMMbMol
            // 
            this.txtVMMbMol.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtVMMbMol.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtVMMbMol.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtVMMbMol.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtVMMbMol.Location = new System.Drawing.Point(138, 77);
            this.txtVMMbMol.Name = "txtVMMbMol";
            this.txtVMMbMol.Size = new System.Drawing.Size(92, 23);
            this.txtVMMbMol.TabIndex = 4;
            this.txtVMMbMol.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtVMMbMol.TextEncode")));
            this.txtVMMbMol.TextInputType = CommonCtrl.LimitTextBox.InputType.Double;
            // 
            // txtVmMbg
            // 
            this.txtVmMbg.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtVmMbg.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtVmMbg.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtVmMbg.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtVmMbg.Location = new System.Drawing.Point(15, 77);
            this.txtVmMbg.Name = "txtVmMbg";
            this.txtVmMbg.Size = new System.Drawing.Size(92, 23);
            this.txtVmMbg.TabIndex = 2;
            this.txtVmMbg.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtVmMbg.TextEncode")));
            this.txtVmMbg.TextInputType = CommonCtrl.LimitTextBox.InputType.Double;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(12, 3);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(229, 55);
            this.pictureBox1.TabIndex = 0;
            this.pictureBox1.TabStop = false;
            // 
            // rbL
            // 
            this.rbL.AutoSize = true;
            this.rbL.Location = new System.Drawing.Point(185, 21);
            this.rbL.Name = "rbL";
            this.rbL.Size = new System.Drawing.Size(29, 16);
            this.rbL.TabIndex = 3;
            this.rbL.TabStop = true;
            this.rbL.Text = "L";
            this.rbL.UseVisualStyleBackColor = true;
            this.rbL.CheckedChanged += new System.EventHandler(this.rbL_CheckedChanged);
            // 
            // rbRs
            // 
            this.rbRs.AutoSize = true;
            this.rbRs.Location = new System.Drawing.Point(130, 21);
            this.rbRs.Name = "rbRs";
            this.rbRs.Size = new System.Drawing.Size(35, 16);
            this.rbRs.TabIndex = 2;
            this.rbRs.TabStop = true;
            this.rbRs.Text = "Rs";
            this.rbRs.UseVisualStyleBackColor = true;
            this.rbRs.CheckedChanged += new System.EventHandler(this.rbL_CheckedChanged);
            // 
            // rbP
            // 
            this.rbP.AutoSize = true;
            this.rbP.Location = new System.Drawing.Point(76, 21);
            this.rbP.Name = "rbP";
            this.rbP.Size = new System.Drawing.Size(35, 16);
            this.rbP.TabIndex = 1;
            this.rbP.TabStop = true;
            this.rbP.Text = "ρ";
            this.rbP.UseVisualStyleBackColor = true;
            this.rbP.CheckedChanged += new System.EventHandler(this.rbL_CheckedChanged);
            // 
            // rbVM
            // 
            this.rbVM.AutoSize = true;
            this.rbVM.Location = new System.Drawing.Point(18, 21);
            this.rbVM.Name = "rbVM";
            this.rbVM.Size = new System.Drawing.Size(35, 16);
            this.rbVM.TabIndex = 0;
            this.rbVM.TabStop = true;
            this.rbVM.Text = "VM";
            this.rbVM.UseVisualStyleBackColor = true;
            this.rbVM.CheckedChanged += new System.EventHandler(this.rbL_CheckedChanged);
            // 
            // gbVoltValue
            // 
            this.gbVoltValue.Controls.Add(this.lblE);
            this.gbVoltValue.Controls.Add(this.lblV3);
            this.gbVoltValue.Controls.Add(this.lblV2);
            this.gbVoltValue.Controls.Add(this.lblV1);
            this.gbVoltValue.Controls.Add(this.lblV0);
            this.gbVoltValue.Location = new System.Drawing.Point(277, 13);
            this.gbVoltValue.Name = "gbVoltValue";
            this.gbVoltValue.Size = new System.Drawing.Size(256, 202);
            this.gbVoltValue.TabIndex = 1;
            this.gbVoltValue.TabStop = false;
            this.gbVoltValue.Text = "电压取值";
            // 
            // lblE
            // 
            this.lblE.AutoEllipsis = true;
            this.lblE.Location = new System.Drawing.Point(6, 164);
            this.lblE.Name = "lblE";
            this.lblE.Size = new System.Drawing.Size(244, 23);
            this.lblE.TabIndex = 4;
            this.lblE.Text = "ΔEs=|V0-V3|; ΔEt=|V1-V2|";
            // 
            // lblV3
            // 
            this.lblV3.AutoEllipsis = true;
            this.lblV3.Location = new System.Drawing.Point(6, 125);
            this.lblV3.Name = "lblV3";
            this.lblV3.Size = new System.Drawing.Size(244, 23);
            this.lblV3.TabIndex = 3;
            this.lblV3.Text = "V3：第二个搁置结束电压";
            // 
            // lblV2
            // 
            this.lblV2.AutoEllipsis = true;
            this.lblV2.Location = new System.Drawing.Point(6, 93);
            this.lblV2.Name = "lblV2";
            this.lblV2.Size = new System.Drawing.Size(244, 23);
            this.lblV2.TabIndex = 2;
            this.lblV2.Text = "V2：恒流脉冲结束电压";
            // 
            // lblV1
            // 
            this.lblV1.AutoEllipsis = true;
            this.lblV1.Location = new System.Drawing.Point(6, 60);
            this.lblV1.Name = "lblV1";
            this.lblV1.Size = new System.Drawing.Size(244, 23);
            this.lblV1.TabIndex = 1;
            this.lblV1.Text = "V1：恒流脉冲起始电压";
            // 
            // lblV0
            // 
            this.lblV0.AutoEllipsis = true;
            this.lblV0.Location = new System.Drawing.Point(6, 25);
            this.lblV0.Name = "lblV0";
            this.lblV0.Size = new System.Drawing.Size(244, 23);
            this.lblV0.TabIndex = 0;
            this.lblV0.Text = "V0：第一个搁置结束电压";
            // 
            // gbComputerTeam
            // 
            this.gbComputerTeam.Controls.Add(this.lblTeam2);
            this.gbComputerTeam.Controls.Add(this.lblTeam1);
            this.gbComputerTeam.Location = new System.Drawing.Point(277, 219);
            this.gbComputerTeam.Name = "gbComputerTeam";
            this.gbComputerTeam.Size = new System.Drawing.Size(256, 74);
            this.gbComputerTeam.TabIndex = 2;
            this.gbComputerTeam.TabStop = false;
            this.gbComputerTeam.Text = "计算组合";
            // 
            // lblTeam2
            // 
            this.lblTeam2.AutoEllipsis = true;
            this.lblTeam2.Location = new System.Drawing.Point(6, 46);
            this.lblTeam2.Name = "lblTeam2";
            this.lblTeam2.Size = new System.Drawing.Size(244, 23);
            this.lblTeam2.TabIndex = 4;
            this.lblTeam2.Text = "搁置-->恒流放电-->搁置";
            // 
            // lblTeam1
            // 
            this.lblTeam1.AutoEllipsis = true;
            this.lblTeam1.Location = new System.Drawing.Point(6, 23);
            this.lblTeam1.Name = "lblTeam1";
            this.lblTeam1.Size = new System.Drawing.Size(244, 23);
            this.lblTeam1.TabIndex = 3;
            this.lblTeam1.Text = "搁置-->恒流充电-->搁置";
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(170, 303);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 3;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(294, 303);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 4;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // panelP
            // 
            this.panelP.Controls.Add(this.pictureBox7);
            this.panelP.Controls.Add(this.pictureBox8);
            this.panelP.Controls.Add(this.pictureBox9);
            this.panelP.Controls.Add(this.txtPS);
            this.panelP.Controls.Add(this.txtPP);
            this.panelP.Controls.Add(this.txtPMbg);
            this.panelP.Controls.Add(this.pictureBox10);
            this.panelP.Location = new System.Drawing.Point(12, 371);
            this.panelP.Name = "panelP";
            this.panelP.Size = new System.Drawing.Size(244, 159);
            this.panelP.TabIndex = 5;
            // 
            // pictureBox7
            // 
            this.pictureBox7.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox7.Image")));
            this.pictureBox7.Location = new System.Drawing.Point(15, 108);
            this.pictureBox7.Name = "pictureBox7";
            this.pictureBox7.Size = new System.Drawing.Size(90, 15);
            this.pictureBox7.TabIndex = 10;
            this.pictureBox7.TabStop = false;
            // 
            // pictureBox8
            // 
            this.pictureBox8.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox8.Image")));
            this.pictureBox8.Location = new System.Drawing.Point(138, 60);
            this.pictureBox8.Name = "pictureBox8";
            this.pictureBox8.Size = new System.Drawing.Size(90, 15);
            this.pictureBox8.TabIndex = 9;
            this.pictureBox8.TabStop = false;
            // 
            // pictureBox9
            // 
            this.pictureBox9.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox9.Image")));
            this.pictureBox9.Location = new System.Drawing.Point(15, 60);
            this.pictureBox9.Name = "pictureBox9";
            this.pictureBox9.Size = new System.Drawing.Size(90, 15);
            this.pictureBox9.TabIndex = 5;
            this.pictureBox9.TabStop = false;
            // 
            // txtPS
            // 
            this.txtPS.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtPS.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPS.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtPS.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtPS.Location = new System.Drawing.Point(15, 125);
            this.txtPS.Name = "txtPS";
            this.txtPS.Size = new System.Drawing.Size(92, 23);
            this.txtPS.TabIndex = 6;
            this.txtPS.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtPS.TextEncode")));
            this.txtPS.TextInputType = CommonCtrl.LimitTextBox.InputType.Double;
            // 
            // txtPP
            // 
            this.txtPP.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtPP.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPP.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtPP.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtPP.Location = new System.Drawing.Point(138, 77);
            this.txtPP.Name = "txtPP";
            this.txtPP.Size = new System.Drawing.Size(92, 23);
            this.txtPP.TabIndex = 4;
            this.txtPP.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtPP.TextEncode")));
            this.txtPP.TextInputType = CommonCtrl.LimitTextBox.InputType.Double;
            // 
            // txtPMbg
            // 
            this.txtPMbg.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtPMbg.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtPMbg.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtPMbg.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtPMbg.Location = new System.Drawing.Point(15, 77);
            this.txtPMbg.Name = "txtPMbg";
            this.txtPMbg.Size = new System.Drawing.Size(92, 23);
            this.txtPMbg.TabIndex = 2;
            this.txtPMbg.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtPMbg.TextEncode")));
            this.txtPMbg.TextInputType = CommonCtrl.LimitTextBox.InputType.Double;
            // 
            // pictureBox10
            // 
            this.pictureBox10.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox10.Image")));
            this.pictureBox10.Location = new System.Drawing.Point(12, 3);
            this.pictureBox10.Name = "pictureBox10";
            this.pictureBox10.Size = new System.Drawing.Size(229, 55);
            this.pictureBox10.TabIndex = 0;
            this.pictureBox10.TabStop = false;
            // 
            // panelRs
            // 
            this.panelRs.Controls.Add(this.pictureBox12);
            this.panelRs.Controls.Add(this.txtRs);
            this.panelRs.Controls.Add(this.pictureBox13);
            this.panelRs.Location = new System.Drawing.Point(277, 371);
            this.panelRs.Name = "panelRs";
            this.panelRs.Size = new System.Drawing.Size(244, 159);
            this.panelRs.TabIndex = 6;
            // 
            // pictureBox12
            // 
            this.pictureBox12.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox12.Image")));
            this.pictureBox12.Location = new System.Drawing.Point(15, 60);
            this.pictureBox12.Name = "pictureBox12";
            this.pictureBox12.Size = new System.Drawing.Size(90, 15);
            this.pictureBox12.TabIndex = 5;
            this.pictureBox12.TabStop = false;
            // 
            // txtRs
            // 
            this.txtRs.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtRs.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtRs.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtRs.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtRs.Location = new System.Drawing.Point(15, 77);
            this.txtRs.Name = "txtRs";
            this.txtRs.Size = new System.Drawing.Size(92, 23);
            this.txtRs.TabIndex = 2;
            this.txtRs.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtRs.TextEncode")));
            this.txtRs.TextInputType = CommonCtrl.LimitTextBox.InputType.Double;
            // 
            // pictureBox13
            // 
            this.pictureBox13.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox13.Image")));
            this.pictureBox13.Location = new System.Drawing.Point(12, 3);
            this.pictureBox13.Name = "pictureBox13";
            this.pictureBox13.Size = new System.Drawing.Size(229, 55);
            this.pictureBox13.TabIndex = 0;
            this.pictureBox13.TabStop = false;
            // 
            // panelL
            // 
            this.panelL.Controls.Add(this.pictureBox6);
            this.panelL.Controls.Add(this.txtL);
            this.panelL.Controls.Add(this.pictureBox11);
            this.panelL.Location = new System.Drawing.Point(12, 536);
            this.panelL.Name = "panelL";
            this.panelL.Size = new System.Drawing.Size(244, 159);
            this.panelL.TabIndex = 7;
            // 
            // pictureBox6
            // 
            this.pictureBox6.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox6.Image")));
            this.pictureBox6.Location = new System.Drawing.Point(15, 60);
            this.pictureBox6.Name = "pictureBox6";
            this.pictureBox6.Size = new System.Drawing.Size(90, 15);
            this.pictureBox6.TabIndex = 5;
            this.pictureBox6.TabStop = false;
            // 
            // txtL
            // 
            this.txtL.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtL.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtL.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtL.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtL.Location = new System.Drawing.Point(15, 77);
            this.txtL.Name = "txtL";
            this.txtL.Size = new System.Drawing.Size(92, 23);
            this.txtL.TabIndex = 2;
            this.txtL.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtL.TextEncode")));
            this.txtL.TextInputType = CommonCtrl.LimitTextBox.InputType.Double;
            // 
            // pictureBox11
            // 
            this.pictureBox11.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox11.Image")));
            this.pictureBox11.Location = new System.Drawing.Point(12, 3);
            this.pictureBox11.Name = "pictureBox11";
            this.pictureBox11.Size = new System.Drawing.Size(229, 55);
            this.pictureBox11.TabIndex = 0;
            this.pictureBox11.TabStop = false;
            // 
            // gbCycleRange
            // 
            this.gbCycleRange.Controls.Add(this.lblCycleRangeTip);
            this.gbCycleRange.Controls.Add(this.txtCycleRange);
            this.gbCycleRange.Location = new System.Drawing.Point(12, 219);
            this.gbCycleRange.Name = "gbCycleRange";
            this.gbCycleRange.Size = new System.Drawing.Size(256, 74);
            this.gbCycleRange.TabIndex = 8;
            this.gbCycleRange.TabStop = false;
            this.gbCycleRange.Text = "循环范围";
            // 
            // lblCycleRangeTip
            // 
            this.lblCycleRangeTip.AutoEllipsis = true;
            this.lblCycleRangeTip.Location = new System.Drawing.Point(19, 44);
            this.lblCycleRangeTip.Name = "lblCycleRangeTip";
            this.lblCycleRangeTip.Size = new System.Drawing.Size(228, 28);
            this.lblCycleRangeTip.TabIndex = 8;
            this.lblCycleRangeTip.Text = "示例：2，5循环(2,5)；2-5循环(2-5)";
            this.lblCycleRangeTip.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtCycleRange
            // 
            this.txtCycleRange.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtCycleRange.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtCycleRange.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtCycleRange.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtCycleRange.Location = new System.Drawing.Point(21, 18);
            this.txtCycleRange.Name = "txtCycleRange";
            this.txtCycleRange.RegexValue = "0123456789,-";
            this.txtCycleRange.Size = new System.Drawing.Size(213, 23);
            this.txtCycleRange.TabIndex = 7;
            this.txtCycleRange.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtCycleRange.TextEncode")));
            this.txtCycleRange.TextInputType = CommonCtrl.LimitTextBox.InputType.Regex;
            // 
            // GittConfigWnd
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(545, 338);
            this.Controls.Add(this.gbCycleRange);
            this.Controls.Add(this.panelL);
            this.Controls.Add(this.panelRs);
            this.Controls.Add(this.panelP);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.gbComputerTeam);
            this.Controls.Add(this.gbVoltValue);
            this.Controls.Add(this.gbComputerType);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GittConfigWnd";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "GITT";
            this.Load += new System.EventHandler(this.GittConfigWnd_Load);
            this.gbComputerType.ResumeLayout(false);
            this.gbComputerType.PerformLayout();
            this.panelVM.ResumeLayout(false);
            this.panelVM.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox5)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox4)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox3)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.gbVoltValue.ResumeLayout(false);
            this.gbComputerTeam.ResumeLayout(false);
            this.panelP.ResumeLayout(false);
            this.panelP.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox7)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox10)).EndInit();
            this.panelRs.ResumeLayout(false);
            this.panelRs.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox12)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox13)).EndInit();
            this.panelL.ResumeLayout(false);
            this.panelL.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox6)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox11)).EndInit();
            this.gbCycleRange.ResumeLayout(false);
            this.gbCycleRange.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.GroupBox gbComputerType;
        private System.Windows.Forms.GroupBox gbVoltValue;
        private System.Windows.Forms.Label lblE;
        private System.Windows.Forms.Label lblV3;
        private System.Windows.Forms.Label lblV2;
        private System.Windows.Forms.Label lblV1;
        private System.Windows.Forms.Label lblV0;
        private System.Windows.Forms.GroupBox gbComputerTeam;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Label lblTeam2;
        private System.Windows.Forms.Label lblTeam1;
        private System.Windows.Forms.RadioButton rbL;
        private System.Windows.Forms.RadioButton rbRs;
        private System.Windows.Forms.RadioButton rbP;
        private System.Windows.Forms.RadioButton rbVM;
        private System.Windows.Forms.Panel panelVM;
        private CommonCtrl.LimitTextBox txtVmS;
        private CommonCtrl.LimitTextBox txtVM;
        private CommonCtrl.LimitTextBox txtVMMbMol;
        private CommonCtrl.LimitTextBox txtVmMbg;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBox3;
        private System.Windows.Forms.PictureBox pictureBox2;
        private System.Windows.Forms.PictureBox pictureBox5;
        private System.Windows.Forms.PictureBox pictureBox4;
        private System.Windows.Forms.Panel panelP;
        private System.Windows.Forms.PictureBox pictureBox7;
        private System.Windows.Forms.PictureBox pictureBox8;
        private System.Windows.Forms.PictureBox pictureBox9;
        private CommonCtrl.LimitTextBox txtPS;
        private CommonCtrl.LimitTextBox txtPP;
        private CommonCtrl.LimitTextBox txtPMbg;
        private System.Windows.Forms.PictureBox pictureBox10;
        private System.Windows.Forms.Panel panelRs;
        private System.Windows.Forms.PictureBox pictureBox12;
        private CommonCtrl.LimitTextBox txtRs;
        private System.Windows.Forms.PictureBox pictureBox13;
        private System.Windows.Forms.Panel panelL;
        private System.Windows.Forms.PictureBox pictureBox6;
        private CommonCtrl.LimitTextBox txtL;
        private System.Windows.Forms.PictureBox pictureBox11;
        private System.Windows.Forms.GroupBox gbCycleRange;
        private System.Windows.Forms.Label lblCycleRangeTip;
        private CommonCtrl.LimitTextBox txtCycleRange;
    }
}
