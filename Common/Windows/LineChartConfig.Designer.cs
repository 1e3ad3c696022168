namespace Common
{
    partial class LineChartConfig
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
            this.listBoxCurve = new System.Windows.Forms.ListBox();
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.panelCurve = new System.Windows.Forms.Panel();
            this.lblX = new System.Windows.Forms.Label();
            this.comboBoxX = new System.Windows.Forms.ComboBox();
            this.lblTitle = new System.Windows.Forms.Label();
            this.txtTitle = new System.Windows.Forms.TextBox();
            this.checkBoxShow = new System.Windows.Forms.CheckBox();
            this.lblY = new System.Windows.Forms.Label();
            this.checkedListBoxY = new System.Windows.Forms.CheckedListBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panelCurve.SuspendLayout();
            this.SuspendLayout();
            // 
            // listBoxCurve
            // 
            this.listBoxCurve.Location = new System.Drawing.Point(12, 12);
            this.listBoxCurve.Name = "listBoxCurve";
            this.listBoxCurve.Size = new System.Drawing.Size(200, 329);
            this.listBoxCurve.TabIndex = 0;
            this.listBoxCurve.SelectedIndexChanged += new System.EventHandler(this.listBoxCurve_SelectedIndexChanged);
            // 
            // btnAdd
            // 
            this.btnAdd.Location = new System.Drawing.Point(12, 350);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(95, 25);
            this.btnAdd.TabIndex = 1;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(117, 350);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(95, 25);
            this.btnDelete.TabIndex = 2;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // panelCurve
            // 
            this.panelCurve.Controls.Add(this.lblX);
            this.panelCurve.Controls.Add(this.comboBoxX);
            this.panelCurve.Controls.Add(this.lblTitle);
            this.panelCurve.Controls.Add(this.txtTitle);
            this.panelCurve.Controls.Add(this.checkBoxShow);
            this.panelCurve.Controls.Add(this.lblY);
            this.panelCurve.Controls.Add(this.checkedListBoxY);
            this.panelCurve.Location = new System.Drawing.Point(224, 12);
            this.panelCurve.Name = "panelCurve";
            this.panelCurve.Size = new System.Drawing.Size(320, 363);
            this.panelCurve.TabIndex = 3;
            // 
            // lblX
            // 
            this.lblX.Location = new System.Drawing.Point(0, 4);
            this.lblX.Name = "lblX";
            this.lblX.Size = new System.Drawing.Size(60, 20);
            // 
            // comboBoxX
            // 
            this.comboBoxX.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxX.Location = new System.Drawing.Point(66, 0);
            this.comboBoxX.Name = "comboBoxX";
            this.comboBoxX.Size = new System.Drawing.Size(254, 21);
            this.comboBoxX.TabIndex = 0;
            this.comboBoxX.SelectedIndexChanged += new System.EventHandler(this.comboBoxX_SelectedIndexChanged);
            // 
            // lblTitle
            // 
            this.lblTitle.Location = new System.Drawing.Point(0, 34);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(60, 20);
            // 
            // txtTitle
            // 
            this.txtTitle.Location = new System.Drawing.Point(66, 30);
            this.txtTitle.Name = "txtTitle";
            this.txtTitle.Size = new System.Drawing.Size(254, 20);
            this.txtTitle.TabIndex = 1;
            this.txtTitle.TextChanged += new System.EventHandler(this.txtTitle_TextChanged);
            // 
            // checkBoxShow
            // 
            this.checkBoxShow.Location = new System.Drawing.Point(66, 58);
            this.checkBoxShow.Name = "checkBoxShow";
            this.checkBoxShow.Size = new System.Drawing.Size(254, 20);
            this.checkBoxShow.TabIndex = 2;
            this.checkBoxShow.CheckedChanged += new System.EventHandler(this.checkBoxShow_CheckedChanged);
            // 
            // lblY
            // 
            this.lblY.Location = new System.Drawing.Point(0, 86);
            this.lblY.Name = "lblY";
            this.lblY.Size = new System.Drawing.Size(60, 20);
            // 
            // checkedListBoxY
            // 
            this.checkedListBoxY.CheckOnClick = true;
            this.checkedListBoxY.Location = new System.Drawing.Point(66, 86);
            this.checkedListBoxY.Name = "checkedListBoxY";
            this.checkedListBoxY.Size = new System.Drawing.Size(254, 274);
            this.checkedListBoxY.TabIndex = 3;
            this.checkedListBoxY.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.checkedListBoxY_ItemCheck);
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(368, 388);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(85, 25);
            this.btnOK.TabIndex = 4;
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(459, 388);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(85, 25);
            this.btnCancel.TabIndex = 5;
            // 
            // LineChartConfig
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(556, 425);
            this.Controls.Add(this.listBoxCurve);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.panelCurve);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LineChartConfig";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Load += new System.EventHandler(this.LineChartConfig_Load);
            this.panelCurve.ResumeLayout(false);
            this.panelCurve.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.ListBox listBoxCurve;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Panel panelCurve;
        private System.Windows.Forms.Label lblX;
        private System.Windows.Forms.ComboBox comboBoxX;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.TextBox txtTitle;
        private System.Windows.Forms.CheckBox checkBoxShow;
        private System.Windows.Forms.Label lblY;
        private System.Windows.Forms.CheckedListBox checkedListBoxY;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
    }
}
