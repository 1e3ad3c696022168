namespace Common
{
    partial class ViewChlInfo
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
            this.txtInfo = new System.Windows.Forms.TextBox();
            this.stepHead = new Common.StepHead();
            this.lblPlan = new System.Windows.Forms.Label();
            this.comboBoxPlan = new System.Windows.Forms.ComboBox();
            this.dataGridViewStep = new System.Windows.Forms.DataGridView();
            this.colStepID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStepType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colParam = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewStep)).BeginInit();
            this.SuspendLayout();
            // 
            // txtInfo
            // 
            this.txtInfo.Location = new System.Drawing.Point(12, 12);
            this.txtInfo.Multiline = true;
            this.txtInfo.Name = "txtInfo";
            this.txtInfo.ReadOnly = true;
            this.txtInfo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtInfo.Size = new System.Drawing.Size(380, 220);
            this.txtInfo.TabIndex = 0;
            // 
            // stepHead
            // 
            this.stepHead.Location = new System.Drawing.Point(404, 12);
            this.stepHead.Name = "stepHead";
            this.stepHead.Size = new System.Drawing.Size(380, 220);
            this.stepHead.TabIndex = 1;
            // 
            // lblPlan
            // 
            this.lblPlan.AutoSize = true;
            this.lblPlan.Location = new System.Drawing.Point(12, 245);
            this.lblPlan.Name = "lblPlan";
            this.lblPlan.Size = new System.Drawing.Size(40, 13);
            this.lblPlan.TabIndex = 2;
            this.lblPlan.Text = "Plan";
            // 
            // comboBoxPlan
            // 
            this.comboBoxPlan.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPlan.Location = new System.Drawing.Point(80, 241);
            this.comboBoxPlan.Name = "comboBoxPlan";
            this.comboBoxPlan.Size = new System.Drawing.Size(80, 21);
            this.comboBoxPlan.TabIndex = 3;
            this.comboBoxPlan.SelectedIndexChanged += new System.EventHandler(this.comboBoxPlan_SelectedIndexChanged);
            // 
            // dataGridViewStep
            // 
            this.dataGridViewStep.AllowUserToAddRows = false;
            this.dataGridViewStep.AllowUserToDeleteRows = false;
            this.dataGridViewStep.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewStep.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colStepID,
            this.colStepType,
            this.colParam});
            this.dataGridViewStep.Location = new System.Drawing.Point(12, 270);
            this.dataGridViewStep.Name = "dataGridViewStep";
            this.dataGridViewStep.ReadOnly = true;
            this.dataGridViewStep.RowHeadersVisible = false;
            this.dataGridViewStep.Size = new System.Drawing.Size(772, 280);
            this.dataGridViewStep.TabIndex = 4;
            // 
            // colStepID
            // 
            this.colStepID.Name = "colStepID";
            this.colStepID.Width = 60;
            // 
            // colStepType
            // 
            this.colStepType.Name = "colStepType";
            this.colStepType.Width = 120;
            // 
            // colParam
            // 
            this.colParam.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colParam.Name = "colParam";
            // 
            // ViewChlInfo
            // 
            this.ClientSize = new System.Drawing.Size(796, 562);
            this.Controls.Add(this.dataGridViewStep);
            this.Controls.Add(this.comboBoxPlan);
            this.Controls.Add(this.lblPlan);
            this.Controls.Add(this.stepHead);
            this.Controls.Add(this.txtInfo);
            this.Name = "ViewChlInfo";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ViewChlInfo_FormClosing);
            this.Load += new System.EventHandler(this.ViewChlInfo_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewStep)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TextBox txtInfo;
        private Common.StepHead stepHead;
        private System.Windows.Forms.Label lblPlan;
        private System.Windows.Forms.ComboBox comboBoxPlan;
        private System.Windows.Forms.DataGridView dataGridViewStep;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStepID;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStepType;
        private System.Windows.Forms.DataGridViewTextBoxColumn colParam;
    }
}
