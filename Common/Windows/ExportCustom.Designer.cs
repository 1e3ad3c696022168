namespace Common
{
    partial class ExportCustom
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
            this.dataGridViewTable = new System.Windows.Forms.DataGridView();
            this.colTableCheck = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colTableKind = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTableName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStartRow = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.comboBoxColumns = new System.Windows.Forms.ComboBox();
            this.dataGridViewColumn = new System.Windows.Forms.DataGridView();
            this.colCheck = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colItem = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTitle = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.checkBoxUnitInTable = new System.Windows.Forms.CheckBox();
            this.checkBoxUnitAppendTitle = new System.Windows.Forms.CheckBox();
            this.checkBoxUnitList = new System.Windows.Forms.CheckBox();
            this.dataGridViewRange = new System.Windows.Forms.DataGridView();
            this.colRange = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAllCycle = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colCycleFrom = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCycleTo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAllStep = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colStepFrom = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStepTo = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAllStepType = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colChg = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colDChg = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.lblCount = new System.Windows.Forms.Label();
            this.lblTxtType = new System.Windows.Forms.Label();
            this.comboBoxTxtType = new System.Windows.Forms.ComboBox();
            this.btnCurve = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewTable)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewColumn)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewRange)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridViewTable
            // 
            this.dataGridViewTable.AllowUserToAddRows = false;
            this.dataGridViewTable.AllowUserToDeleteRows = false;
            this.dataGridViewTable.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colTableCheck,
            this.colTableKind,
            this.colTableName,
            this.colStartRow});
            this.dataGridViewTable.Location = new System.Drawing.Point(12, 12);
            this.dataGridViewTable.Name = "dataGridViewTable";
            this.dataGridViewTable.RowHeadersVisible = false;
            this.dataGridViewTable.Size = new System.Drawing.Size(400, 240);
            this.dataGridViewTable.TabIndex = 0;
            // 
            // colTableCheck
            // 
            this.colTableCheck.Name = "colTableCheck";
            this.colTableCheck.Width = 50;
            // 
            // colTableKind
            // 
            this.colTableKind.Name = "colTableKind";
            this.colTableKind.ReadOnly = true;
            this.colTableKind.Width = 110;
            // 
            // colTableName
            // 
            this.colTableName.Name = "colTableName";
            this.colTableName.Width = 150;
            // 
            // colStartRow
            // 
            this.colStartRow.Name = "colStartRow";
            this.colStartRow.Width = 70;
            // 
            // comboBoxColumns
            // 
            this.comboBoxColumns.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxColumns.Location = new System.Drawing.Point(424, 12);
            this.comboBoxColumns.Name = "comboBoxColumns";
            this.comboBoxColumns.Size = new System.Drawing.Size(320, 21);
            this.comboBoxColumns.TabIndex = 1;
            this.comboBoxColumns.SelectedIndexChanged += new System.EventHandler(this.comboBoxColumns_SelectedIndexChanged);
            // 
            // dataGridViewColumn
            // 
            this.dataGridViewColumn.AllowUserToAddRows = false;
            this.dataGridViewColumn.AllowUserToDeleteRows = false;
            this.dataGridViewColumn.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colCheck,
            this.colItem,
            this.colTitle});
            this.dataGridViewColumn.Location = new System.Drawing.Point(424, 40);
            this.dataGridViewColumn.Name = "dataGridViewColumn";
            this.dataGridViewColumn.RowHeadersVisible = false;
            this.dataGridViewColumn.Size = new System.Drawing.Size(320, 420);
            this.dataGridViewColumn.TabIndex = 2;
            // 
            // colCheck
            // 
            this.colCheck.Name = "colCheck";
            this.colCheck.Width = 50;
            // 
            // colItem
            // 
            this.colItem.Name = "colItem";
            this.colItem.ReadOnly = true;
            this.colItem.Width = 130;
            // 
            // colTitle
            // 
            this.colTitle.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colTitle.Name = "colTitle";
            // 
            // checkBoxUnitInTable
            // 
            this.checkBoxUnitInTable.Location = new System.Drawing.Point(12, 262);
            this.checkBoxUnitInTable.Name = "checkBoxUnitInTable";
            this.checkBoxUnitInTable.Size = new System.Drawing.Size(400, 20);
            this.checkBoxUnitInTable.TabIndex = 3;
            // 
            // checkBoxUnitAppendTitle
            // 
            this.checkBoxUnitAppendTitle.Location = new System.Drawing.Point(12, 284);
            this.checkBoxUnitAppendTitle.Name = "checkBoxUnitAppendTitle";
            this.checkBoxUnitAppendTitle.Size = new System.Drawing.Size(400, 20);
            this.checkBoxUnitAppendTitle.TabIndex = 4;
            // 
            // checkBoxUnitList
            // 
            this.checkBoxUnitList.Location = new System.Drawing.Point(12, 306);
            this.checkBoxUnitList.Name = "checkBoxUnitList";
            this.checkBoxUnitList.Size = new System.Drawing.Size(400, 20);
            this.checkBoxUnitList.TabIndex = 5;
            // 
            // dataGridViewRange
            // 
            this.dataGridViewRange.AllowUserToAddRows = false;
            this.dataGridViewRange.AllowUserToDeleteRows = false;
            this.dataGridViewRange.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.AllCells;
            this.dataGridViewRange.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colRange,
            this.colAllCycle,
            this.colCycleFrom,
            this.colCycleTo,
            this.colAllStep,
            this.colStepFrom,
            this.colStepTo,
            this.colAllStepType,
            this.colChg,
            this.colDChg});
            this.dataGridViewRange.Location = new System.Drawing.Point(12, 470);
            this.dataGridViewRange.Name = "dataGridViewRange";
            this.dataGridViewRange.RowHeadersVisible = false;
            this.dataGridViewRange.Size = new System.Drawing.Size(732, 80);
            this.dataGridViewRange.TabIndex = 6;
            // 
            // colRange
            // 
            this.colRange.Name = "colRange";
            this.colRange.ReadOnly = true;
            // 
            // colAllCycle
            // 
            this.colAllCycle.Name = "colAllCycle";
            // 
            // colCycleFrom
            // 
            this.colCycleFrom.Name = "colCycleFrom";
            // 
            // colCycleTo
            // 
            this.colCycleTo.Name = "colCycleTo";
            // 
            // colAllStep
            // 
            this.colAllStep.Name = "colAllStep";
            // 
            // colStepFrom
            // 
            this.colStepFrom.Name = "colStepFrom";
            // 
            // colStepTo
            // 
            this.colStepTo.Name = "colStepTo";
            // 
            // colAllStepType
            // 
            this.colAllStepType.Name = "colAllStepType";
            // 
            // colChg
            // 
            this.colChg.Name = "colChg";
            // 
            // colDChg
            // 
            this.colDChg.Name = "colDChg";
            // 
            // lblCount
            // 
            this.lblCount.Location = new System.Drawing.Point(12, 445);
            this.lblCount.Name = "lblCount";
            this.lblCount.Size = new System.Drawing.Size(400, 20);
            // 
            // lblTxtType
            // 
            this.lblTxtType.Location = new System.Drawing.Point(12, 340);
            this.lblTxtType.Name = "lblTxtType";
            this.lblTxtType.Size = new System.Drawing.Size(150, 20);
            // 
            // comboBoxTxtType
            // 
            this.comboBoxTxtType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTxtType.Location = new System.Drawing.Point(170, 337);
            this.comboBoxTxtType.Name = "comboBoxTxtType";
            this.comboBoxTxtType.Size = new System.Drawing.Size(150, 21);
            this.comboBoxTxtType.TabIndex = 7;
            // 
            // btnCurve
            // 
            this.btnCurve.Location = new System.Drawing.Point(12, 375);
            this.btnCurve.Name = "btnCurve";
            this.btnCurve.Size = new System.Drawing.Size(150, 25);
            this.btnCurve.TabIndex = 8;
            this.btnCurve.Click += new System.EventHandler(this.btnCurve_Click);
            // 
            // ExportCustom
            // 
            this.ClientSize = new System.Drawing.Size(756, 562);
            this.Controls.Add(this.dataGridViewTable);
            this.Controls.Add(this.comboBoxColumns);
            this.Controls.Add(this.dataGridViewColumn);
            this.Controls.Add(this.checkBoxUnitInTable);
            this.Controls.Add(this.checkBoxUnitAppendTitle);
            this.Controls.Add(this.checkBoxUnitList);
            this.Controls.Add(this.dataGridViewRange);
            this.Controls.Add(this.lblCount);
            this.Controls.Add(this.lblTxtType);
            this.Controls.Add(this.comboBoxTxtType);
            this.Controls.Add(this.btnCurve);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.Name = "ExportCustom";
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ExportCustom_FormClosing);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewTable)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewColumn)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewRange)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.DataGridView dataGridViewTable;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colTableCheck;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTableKind;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTableName;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStartRow;
        private System.Windows.Forms.ComboBox comboBoxColumns;
        private System.Windows.Forms.DataGridView dataGridViewColumn;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colCheck;
        private System.Windows.Forms.DataGridViewTextBoxColumn colItem;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTitle;
        private System.Windows.Forms.CheckBox checkBoxUnitInTable;
        private System.Windows.Forms.CheckBox checkBoxUnitAppendTitle;
        private System.Windows.Forms.CheckBox checkBoxUnitList;
        private System.Windows.Forms.DataGridView dataGridViewRange;
        private System.Windows.Forms.DataGridViewTextBoxColumn colRange;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colAllCycle;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCycleFrom;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCycleTo;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colAllStep;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStepFrom;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStepTo;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colAllStepType;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colChg;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colDChg;
        private System.Windows.Forms.Label lblCount;
        private System.Windows.Forms.Label lblTxtType;
        private System.Windows.Forms.ComboBox comboBoxTxtType;
        private System.Windows.Forms.Button btnCurve;
    }
}
