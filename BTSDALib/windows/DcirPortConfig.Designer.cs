namespace Common
{
    partial class DcirPortConfig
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
            this.lblTemplate = new System.Windows.Forms.Label();
            this.txtTemplate = new System.Windows.Forms.TextBox();
            this.btnTemplate = new System.Windows.Forms.Button();
            this.lblDir = new System.Windows.Forms.Label();
            this.txtDir = new System.Windows.Forms.TextBox();
            this.btnDir = new System.Windows.Forms.Button();
            this.dataGridViewParam = new System.Windows.Forms.DataGridView();
            this.colParam = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSheet = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colRow = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCol = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewParam)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTemplate
            // 
            this.lblTemplate.Location = new System.Drawing.Point(12, 15);
            this.lblTemplate.Name = "lblTemplate";
            this.lblTemplate.Size = new System.Drawing.Size(90, 20);
            // 
            // txtTemplate
            // 
            this.txtTemplate.Location = new System.Drawing.Point(108, 12);
            this.txtTemplate.Name = "txtTemplate";
            this.txtTemplate.Size = new System.Drawing.Size(300, 20);
            this.txtTemplate.TabIndex = 0;
            // 
            // btnTemplate
            // 
            this.btnTemplate.Location = new System.Drawing.Point(414, 10);
            this.btnTemplate.Name = "btnTemplate";
            this.btnTemplate.Size = new System.Drawing.Size(30, 23);
            this.btnTemplate.TabIndex = 1;
            this.btnTemplate.Text = "...";
            this.btnTemplate.Click += new System.EventHandler(this.btnTemplate_Click);
            // 
            // lblDir
            // 
            this.lblDir.Location = new System.Drawing.Point(12, 45);
            this.lblDir.Name = "lblDir";
            this.lblDir.Size = new System.Drawing.Size(90, 20);
            // 
            // txtDir
            // 
            this.txtDir.Location = new System.Drawing.Point(108, 42);
            this.txtDir.Name = "txtDir";
            this.txtDir.Size = new System.Drawing.Size(300, 20);
            this.txtDir.TabIndex = 2;
            // 
            // btnDir
            // 
            this.btnDir.Location = new System.Drawing.Point(414, 40);
            this.btnDir.Name = "btnDir";
            this.btnDir.Size = new System.Drawing.Size(30, 23);
            this.btnDir.TabIndex = 3;
            this.btnDir.Text = "...";
            this.btnDir.Click += new System.EventHandler(this.btnDir_Click);
            // 
            // dataGridViewParam
            // 
            this.dataGridViewParam.AllowUserToAddRows = false;
            this.dataGridViewParam.AllowUserToDeleteRows = false;
            this.dataGridViewParam.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colParam,
            this.colSheet,
            this.colRow,
            this.colCol});
            this.dataGridViewParam.Location = new System.Drawing.Point(12, 75);
            this.dataGridViewParam.Name = "dataGridViewParam";
            this.dataGridViewParam.RowHeadersVisible = false;
            this.dataGridViewParam.Size = new System.Drawing.Size(432, 260);
            this.dataGridViewParam.TabIndex = 4;
            // 
            // colParam
            // 
            this.colParam.Name = "colParam";
            this.colParam.ReadOnly = true;
            this.colParam.Width = 130;
            // 
            // colSheet
            // 
            this.colSheet.Name = "colSheet";
            this.colSheet.Width = 90;
            // 
            // colRow
            // 
            this.colRow.Name = "colRow";
            this.colRow.Width = 90;
            // 
            // colCol
            // 
            this.colCol.Name = "colCol";
            this.colCol.Width = 90;
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(268, 345);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(85, 25);
            this.btnOK.TabIndex = 5;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(359, 345);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(85, 25);
            this.btnCancel.TabIndex = 6;
            // 
            // DcirPortConfig
            // 
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(456, 382);
            this.Controls.Add(this.lblTemplate);
            this.Controls.Add(this.txtTemplate);
            this.Controls.Add(this.btnTemplate);
            this.Controls.Add(this.lblDir);
            this.Controls.Add(this.txtDir);
            this.Controls.Add(this.btnDir);
            this.Controls.Add(this.dataGridViewParam);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DcirPortConfig";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.DcirPortConfig_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewParam)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblTemplate;
        private System.Windows.Forms.TextBox txtTemplate;
        private System.Windows.Forms.Button btnTemplate;
        private System.Windows.Forms.Label lblDir;
        private System.Windows.Forms.TextBox txtDir;
        private System.Windows.Forms.Button btnDir;
        private System.Windows.Forms.DataGridView dataGridViewParam;
        private System.Windows.Forms.DataGridViewTextBoxColumn colParam;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSheet;
        private System.Windows.Forms.DataGridViewTextBoxColumn colRow;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCol;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
