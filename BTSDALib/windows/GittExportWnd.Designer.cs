namespace Common
{
    partial class GittExportWnd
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
            this.checkBoxIndex = new System.Windows.Forms.CheckBox();
            this.checkBoxSeqID = new System.Windows.Forms.CheckBox();
            this.checkBoxStepType = new System.Windows.Forms.CheckBox();
            this.checkBoxTotalTime = new System.Windows.Forms.CheckBox();
            this.checkBoxVolt = new System.Windows.Forms.CheckBox();
            this.checkBoxCapRate = new System.Windows.Forms.CheckBox();
            this.checkBoxD = new System.Windows.Forms.CheckBox();
            this.checkBoxLgD = new System.Windows.Forms.CheckBox();
            this.checkBoxCurve = new System.Windows.Forms.CheckBox();
            this.checkBoxChlInfo = new System.Windows.Forms.CheckBox();
            this.checkBoxOpen = new System.Windows.Forms.CheckBox();
            this.lblDir = new System.Windows.Forms.Label();
            this.comboBoxDir = new System.Windows.Forms.ComboBox();
            this.btnDir = new System.Windows.Forms.Button();
            this.lblFileName = new System.Windows.Forms.Label();
            this.comboBoxFileName = new System.Windows.Forms.ComboBox();
            this.btnExport = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // checkBoxIndex
            // 
            this.checkBoxIndex.Location = new System.Drawing.Point(12, 12);
            this.checkBoxIndex.Name = "checkBoxIndex";
            this.checkBoxIndex.Size = new System.Drawing.Size(190, 22);
            this.checkBoxIndex.TabIndex = 0;
            // 
            // checkBoxSeqID
            // 
            this.checkBoxSeqID.Location = new System.Drawing.Point(212, 12);
            this.checkBoxSeqID.Name = "checkBoxSeqID";
            this.checkBoxSeqID.Size = new System.Drawing.Size(190, 22);
            this.checkBoxSeqID.TabIndex = 1;
            // 
            // checkBoxStepType
            // 
            this.checkBoxStepType.Location = new System.Drawing.Point(12, 38);
            this.checkBoxStepType.Name = "checkBoxStepType";
            this.checkBoxStepType.Size = new System.Drawing.Size(190, 22);
            this.checkBoxStepType.TabIndex = 2;
            // 
            // checkBoxTotalTime
            // 
            this.checkBoxTotalTime.Location = new System.Drawing.Point(212, 38);
            this.checkBoxTotalTime.Name = "checkBoxTotalTime";
            this.checkBoxTotalTime.Size = new System.Drawing.Size(190, 22);
            this.checkBoxTotalTime.TabIndex = 3;
            // 
            // checkBoxVolt
            // 
            this.checkBoxVolt.Location = new System.Drawing.Point(12, 64);
            this.checkBoxVolt.Name = "checkBoxVolt";
            this.checkBoxVolt.Size = new System.Drawing.Size(190, 22);
            this.checkBoxVolt.TabIndex = 4;
            // 
            // checkBoxCapRate
            // 
            this.checkBoxCapRate.Location = new System.Drawing.Point(212, 64);
            this.checkBoxCapRate.Name = "checkBoxCapRate";
            this.checkBoxCapRate.Size = new System.Drawing.Size(190, 22);
            this.checkBoxCapRate.TabIndex = 5;
            // 
            // checkBoxD
            // 
            this.checkBoxD.Location = new System.Drawing.Point(12, 90);
            this.checkBoxD.Name = "checkBoxD";
            this.checkBoxD.Size = new System.Drawing.Size(190, 22);
            this.checkBoxD.TabIndex = 6;
            // 
            // checkBoxLgD
            // 
            this.checkBoxLgD.Location = new System.Drawing.Point(212, 90);
            this.checkBoxLgD.Name = "checkBoxLgD";
            this.checkBoxLgD.Size = new System.Drawing.Size(190, 22);
            this.checkBoxLgD.TabIndex = 7;
            // 
            // checkBoxCurve
            // 
            this.checkBoxCurve.Location = new System.Drawing.Point(12, 116);
            this.checkBoxCurve.Name = "checkBoxCurve";
            this.checkBoxCurve.Size = new System.Drawing.Size(190, 22);
            this.checkBoxCurve.TabIndex = 8;
            // 
            // checkBoxChlInfo
            // 
            this.checkBoxChlInfo.Location = new System.Drawing.Point(212, 116);
            this.checkBoxChlInfo.Name = "checkBoxChlInfo";
            this.checkBoxChlInfo.Size = new System.Drawing.Size(190, 22);
            this.checkBoxChlInfo.TabIndex = 9;
            // 
            // checkBoxOpen
            // 
            this.checkBoxOpen.Location = new System.Drawing.Point(12, 142);
            this.checkBoxOpen.Name = "checkBoxOpen";
            this.checkBoxOpen.Size = new System.Drawing.Size(190, 22);
            this.checkBoxOpen.TabIndex = 10;
            // 
            // lblDir
            // 
            this.lblDir.Location = new System.Drawing.Point(12, 181);
            this.lblDir.Name = "lblDir";
            this.lblDir.Size = new System.Drawing.Size(90, 20);
            // 
            // comboBoxDir
            // 
            this.comboBoxDir.Location = new System.Drawing.Point(108, 178);
            this.comboBoxDir.Name = "comboBoxDir";
            this.comboBoxDir.Size = new System.Drawing.Size(260, 21);
            this.comboBoxDir.TabIndex = 11;
            // 
            // btnDir
            // 
            this.btnDir.Location = new System.Drawing.Point(374, 177);
            this.btnDir.Name = "btnDir";
            this.btnDir.Size = new System.Drawing.Size(30, 23);
            this.btnDir.TabIndex = 12;
            this.btnDir.Text = "...";
            this.btnDir.Click += new System.EventHandler(this.btnDir_Click);
            // 
            // lblFileName
            // 
            this.lblFileName.Location = new System.Drawing.Point(12, 211);
            this.lblFileName.Name = "lblFileName";
            this.lblFileName.Size = new System.Drawing.Size(90, 20);
            // 
            // comboBoxFileName
            // 
            this.comboBoxFileName.Location = new System.Drawing.Point(108, 208);
            this.comboBoxFileName.Name = "comboBoxFileName";
            this.comboBoxFileName.Size = new System.Drawing.Size(296, 21);
            this.comboBoxFileName.TabIndex = 13;
            // 
            // btnExport
            // 
            this.btnExport.Location = new System.Drawing.Point(228, 244);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(85, 25);
            this.btnExport.TabIndex = 14;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(319, 244);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(85, 25);
            this.btnCancel.TabIndex = 15;
            // 
            // GittExportWnd
            // 
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(416, 281);
            this.Controls.Add(this.checkBoxIndex);
            this.Controls.Add(this.checkBoxSeqID);
            this.Controls.Add(this.checkBoxStepType);
            this.Controls.Add(this.checkBoxTotalTime);
            this.Controls.Add(this.checkBoxVolt);
            this.Controls.Add(this.checkBoxCapRate);
            this.Controls.Add(this.checkBoxD);
            this.Controls.Add(this.checkBoxLgD);
            this.Controls.Add(this.checkBoxCurve);
            this.Controls.Add(this.checkBoxChlInfo);
            this.Controls.Add(this.checkBoxOpen);
            this.Controls.Add(this.lblDir);
            this.Controls.Add(this.comboBoxDir);
            this.Controls.Add(this.btnDir);
            this.Controls.Add(this.lblFileName);
            this.Controls.Add(this.comboBoxFileName);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GittExportWnd";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.GittExportWnd_Load);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.CheckBox checkBoxIndex;
        private System.Windows.Forms.CheckBox checkBoxSeqID;
        private System.Windows.Forms.CheckBox checkBoxStepType;
        private System.Windows.Forms.CheckBox checkBoxTotalTime;
        private System.Windows.Forms.CheckBox checkBoxVolt;
        private System.Windows.Forms.CheckBox checkBoxCapRate;
        private System.Windows.Forms.CheckBox checkBoxD;
        private System.Windows.Forms.CheckBox checkBoxLgD;
        private System.Windows.Forms.CheckBox checkBoxCurve;
        private System.Windows.Forms.CheckBox checkBoxChlInfo;
        private System.Windows.Forms.CheckBox checkBoxOpen;
        private System.Windows.Forms.Label lblDir;
        private System.Windows.Forms.ComboBox comboBoxDir;
        private System.Windows.Forms.Button btnDir;
        private System.Windows.Forms.Label lblFileName;
        private System.Windows.Forms.ComboBox comboBoxFileName;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.Button btnCancel;
    }
}
