namespace BTSDALib.GITT
{
    partial class GITTWnd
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
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GITTWnd));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnExport = new System.Windows.Forms.Button();
            this.btnDelAll = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.btnLineDot = new System.Windows.Forms.Button();
            this.btnDot = new System.Windows.Forms.Button();
            this.btnLine = new System.Windows.Forms.Button();
            this.panelDcirLineColor = new System.Windows.Forms.Panel();
            this.lblLgD = new System.Windows.Forms.Label();
            this.panelCurve = new System.Windows.Forms.Panel();
            this.btnCopy = new System.Windows.Forms.Button();
            this.btnGitt = new System.Windows.Forms.Button();
            this.dataGridView1 = new CommonCtrl.DataGridViewNF();
            this.colIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCycleID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSeq = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStepType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colVolt = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCapRate = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colD = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colLgD = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFill = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.lblMax = new System.Windows.Forms.Label();
            this.lblMin = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(807, 516);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(113, 23);
            this.btnCancel.TabIndex = 44;
            this.btnCancel.Text = "关闭";
            this.btnCancel.UseVisualStyleBackColor = true;
            // 
            // btnExport
            // 
            this.btnExport.Location = new System.Drawing.Point(807, 292);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(113, 23);
            this.btnExport.TabIndex = 39;
            this.btnExport.Text = "导出报表";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnDelAll
            // 
            this.btnDelAll.Location = new System.Drawing.Point(725, 324);
            this.btnDelAll.Name = "btnDelAll";
            this.btnDelAll.Size = new System.Drawing.Size(75, 23);
            this.btnDelAll.TabIndex = 37;
            this.btnDelAll.Text = "删除全部";
            this.btnDelAll.UseVisualStyleBackColor = true;
            this.btnDelAll.Click += new System.EventHandler(this.btnDelAll_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(645, 324);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(75, 23);
            this.btnDelete.TabIndex = 36;
            this.btnDelete.Text = "删除";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.Location = new System.Drawing.Point(564, 324);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(75, 23);
            this.btnRefresh.TabIndex = 35;
            this.btnRefresh.Text = "刷新";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // btnLineDot
            // 
            this.btnLineDot.Image = ((System.Drawing.Image)(resources.GetObject("btnLineDot.Image")));
            this.btnLineDot.Location = new System.Drawing.Point(224, 324);
            this.btnLineDot.Name = "btnLineDot";
            this.btnLineDot.Size = new System.Drawing.Size(41, 22);
            this.btnLineDot.TabIndex = 34;
            this.btnLineDot.UseVisualStyleBackColor = true;
            this.btnLineDot.Click += new System.EventHandler(this.btnLineDot_Click);
            // 
            // btnDot
            // 
            this.btnDot.Image = ((System.Drawing.Image)(resources.GetObject("btnDot.Image")));
            this.btnDot.Location = new System.Drawing.Point(170, 324);
            this.btnDot.Name = "btnDot";
            this.btnDot.Size = new System.Drawing.Size(41, 22);
            this.btnDot.TabIndex = 33;
            this.btnDot.UseVisualStyleBackColor = true;
            this.btnDot.Click += new System.EventHandler(this.btnDot_Click);
            // 
            // btnLine
            // 
            this.btnLine.Image = ((System.Drawing.Image)(resources.GetObject("btnLine.Image")));
            this.btnLine.Location = new System.Drawing.Point(115, 324);
            this.btnLine.Name = "btnLine";
            this.btnLine.Size = new System.Drawing.Size(41, 22);
            this.btnLine.TabIndex = 32;
            this.btnLine.UseVisualStyleBackColor = true;
            this.btnLine.Click += new System.EventHandler(this.btnLine_Click);
            // 
            // panelDcirLineColor
            // 
            this.panelDcirLineColor.BackColor = System.Drawing.Color.Black;
            this.panelDcirLineColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelDcirLineColor.Location = new System.Drawing.Point(82, 325);
            this.panelDcirLineColor.Name = "panelDcirLineColor";
            this.panelDcirLineColor.Size = new System.Drawing.Size(20, 20);
            this.panelDcirLineColor.TabIndex = 31;
            this.panelDcirLineColor.Click += new System.EventHandler(this.panelDcirLineColor_Click);
            // 
            // lblLgD
            // 
            this.lblLgD.AutoSize = true;
            this.lblLgD.Location = new System.Drawing.Point(9, 330);
            this.lblLgD.Name = "lblLgD";
            this.lblLgD.Size = new System.Drawing.Size(71, 12);
            this.lblLgD.TabIndex = 30;
            this.lblLgD.Text = "LgD(cm^2/s)";
            // 
            // panelCurve
            // 
            this.panelCurve.Location = new System.Drawing.Point(9, 347);
            this.panelCurve.Name = "panelCurve";
            this.panelCurve.Size = new System.Drawing.Size(792, 192);
            this.panelCurve.TabIndex = 29;
            // 
            // btnCopy
            // 
            this.btnCopy.Location = new System.Drawing.Point(807, 263);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new System.Drawing.Size(113, 23);
            this.btnCopy.TabIndex = 28;
            this.btnCopy.Text = "复制数据";
            this.btnCopy.UseVisualStyleBackColor = true;
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // 
            // btnGitt
            // 
            this.btnGitt.Location = new System.Drawing.Point(807, 7);
            this.btnGitt.Name = "btnGitt";
            this.btnGitt.Size = new System.Drawing.Size(113, 44);
            this.btnGitt.TabIndex = 25;
            this.btnGitt.Text = "GITT";
            this.btnGitt.UseVisualStyleBackColor = true;
            this.btnGitt.Click += new System.EventHandler(this.btnGitt_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.BackgroundColor = System.Drawing.Color.White;
            this.dataGridView1.bIntervalColor = false;
            this.dataGridView1.bNeedDisableGray = false;
            this.dataGridView1.bWhetherWrap = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView1.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(232, 232, 232);
            dataGridViewCellStyle1.Font = new System.Drawing.Font("微软雅黑", 9F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.FromArgb(36, 47, 68);
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView1.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colIndex,
            this.colCycleID,
            this.colSeq,
            this.colStepType,
            this.colTime,
            this.colVolt,
            this.colCapRate,
            this.colD,
            this.colLgD,
            this.colFill});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("微软雅黑", 9F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.FromArgb(36, 47, 68);
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(255, 170, 5);
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.FromArgb(36, 47, 68);
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView1.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridView1.EnableCellValueChanged = true;
            this.dataGridView1.EnableHeadersVisualStyles = false;
            this.dataGridView1.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.dataGridView1.GridColor = System.Drawing.Color.FromArgb(208, 215, 229);
            this.dataGridView1.Location = new System.Drawing.Point(9, 7);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReDrawHead = false;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("微软雅黑", 9F);
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.FromArgb(36, 47, 68);
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.FromArgb(255, 170, 5);
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.FromArgb(36, 47, 68);
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView1.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowTemplate.Height = 23;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(792, 315);
            this.dataGridView1.TabIndex = 24;
            this.dataGridView1.VirtualMode = true;
            this.dataGridView1.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellDoubleClick);
            this.dataGridView1.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dataGridView1_CellValueNeeded);
            // 
            // colIndex
            // 
            this.colIndex.HeaderText = "序号";
            this.colIndex.Name = "colIndex";
            this.colIndex.ReadOnly = true;
            this.colIndex.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colIndex.Width = 60;
            // 
            // colCycleID
            // 
            this.colCycleID.HeaderText = "循环号";
            this.colCycleID.Name = "colCycleID";
            this.colCycleID.ReadOnly = true;
            this.colCycleID.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colCycleID.Width = 70;
            // 
            // colSeq
            // 
            this.colSeq.HeaderText = "记录序号";
            this.colSeq.Name = "colSeq";
            this.colSeq.ReadOnly = true;
            this.colSeq.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colSeq.Width = 65;
            // 
            // colStepType
            // 
            this.colStepType.HeaderText = "工步类型";
            this.colStepType.Name = "colStepType";
            this.colStepType.ReadOnly = true;
            this.colStepType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colTime
            // 
            this.colTime.HeaderText = "总时间(h)";
            this.colTime.Name = "colTime";
            this.colTime.ReadOnly = true;
            this.colTime.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colVolt
            // 
            this.colVolt.HeaderText = "电压(V)";
            this.colVolt.Name = "colVolt";
            this.colVolt.ReadOnly = true;
            this.colVolt.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colVolt.Width = 80;
            // 
            // colCapRate
            // 
            this.colCapRate.HeaderText = "比容量(mAh/g)";
            this.colCapRate.Name = "colCapRate";
            this.colCapRate.ReadOnly = true;
            this.colCapRate.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colD
            // 
            this.colD.HeaderText = "D(cm^2/s)";
            this.colD.Name = "colD";
            this.colD.ReadOnly = true;
            this.colD.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colLgD
            // 
            this.colLgD.HeaderText = "LgD(cm^2/s)";
            this.colLgD.Name = "colLgD";
            this.colLgD.ReadOnly = true;
            this.colLgD.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colFill
            // 
            this.colFill.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colFill.HeaderText = "";
            this.colFill.Name = "colFill";
            this.colFill.ReadOnly = true;
            this.colFill.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // lblMax
            // 
            this.lblMax.AutoSize = true;
            this.lblMax.Location = new System.Drawing.Point(807, 355);
            this.lblMax.Name = "lblMax";
            this.lblMax.Size = new System.Drawing.Size(29, 12);
            this.lblMax.TabIndex = 45;
            this.lblMax.Text = "Dmax";
            // 
            // lblMin
            // 
            this.lblMin.AutoSize = true;
            this.lblMin.Location = new System.Drawing.Point(807, 380);
            this.lblMin.Name = "lblMin";
            this.lblMin.Size = new System.Drawing.Size(29, 12);
            this.lblMin.TabIndex = 46;
            this.lblMin.Text = "Dmin";
            // 
            // GITTWnd
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(927, 548);
            this.Controls.Add(this.lblMin);
            this.Controls.Add(this.lblMax);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.btnDelAll);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.btnLineDot);
            this.Controls.Add(this.btnDot);
            this.Controls.Add(this.btnLine);
            this.Controls.Add(this.panelDcirLineColor);
            this.Controls.Add(this.lblLgD);
            this.Controls.Add(this.panelCurve);
            this.Controls.Add(this.btnCopy);
            this.Controls.Add(this.btnGitt);
            this.Controls.Add(this.dataGridView1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GITTWnd";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "扩散系数计算";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.GITTWnd_FormClosing);
            this.Load += new System.EventHandler(this.GITTWnd_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.Button btnDelAll;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.Button btnLineDot;
        private System.Windows.Forms.Button btnDot;
        private System.Windows.Forms.Button btnLine;
        private System.Windows.Forms.Panel panelDcirLineColor;
        private System.Windows.Forms.Label lblLgD;
        private System.Windows.Forms.Panel panelCurve;
        private System.Windows.Forms.Button btnCopy;
        private System.Windows.Forms.Button btnGitt;
        private CommonCtrl.DataGridViewNF dataGridView1;
        private System.Windows.Forms.DataGridViewTextBoxColumn colIndex;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCycleID;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSeq;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStepType;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn colVolt;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCapRate;
        private System.Windows.Forms.DataGridViewTextBoxColumn colD;
        private System.Windows.Forms.DataGridViewTextBoxColumn colLgD;
        private System.Windows.Forms.DataGridViewTextBoxColumn colFill;
        private System.Windows.Forms.Label lblMax;
        private System.Windows.Forms.Label lblMin;
    }
}
