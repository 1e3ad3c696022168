namespace BTSDALib
{
    partial class DcirWnd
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DcirWnd));
            this.btnStepDcir = new System.Windows.Forms.Button();
            this.btnPulseDcir = new System.Windows.Forms.Button();
            this.line1 = new DevComponents.DotNetBar.Controls.Line();
            this.btnCopy = new System.Windows.Forms.Button();
            this.panelCurve = new System.Windows.Forms.Panel();
            this.lblDCIR = new System.Windows.Forms.Label();
            this.panelDcirLineColor = new System.Windows.Forms.Panel();
            this.btnLine = new System.Windows.Forms.Button();
            this.btnDot = new System.Windows.Forms.Button();
            this.btnLineDot = new System.Windows.Forms.Button();
            this.btnRefresh = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnDelAll = new System.Windows.Forms.Button();
            this.btnReportSet = new System.Windows.Forms.Button();
            this.btnExport = new System.Windows.Forms.Button();
            this.lblMax = new System.Windows.Forms.Label();
            this.lblMin = new System.Windows.Forms.Label();
            this.lblDiff = new System.Windows.Forms.Label();
            this.line2 = new DevComponents.DotNetBar.Controls.Line();
            this.btnCancel = new System.Windows.Forms.Button();
            this.dataGridView1 = new CommonCtrl.DataGridViewNF();
            this.colIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSeq = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStepID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colVolt = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colCurr = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDcir = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colP = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFill = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.panelPowLineColor = new System.Windows.Forms.Panel();
            this.lblP = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // btnStepDcir
            // 
            this.btnStepDcir.Location = new System.Drawing.Point(729, 7);
            this.btnStepDcir.Name = "btnStepDcir";
            this.btnStepDcir.Size = new System.Drawing.Size(113, 44);
            this.btnStepDcir.TabIndex = 1;
            this.btnStepDcir.Text = "工步DCIR";
            this.btnStepDcir.UseVisualStyleBackColor = true;
            this.btnStepDcir.Click += new System.EventHandler(this.btnStepDcir_Click);
            // 
            // btnPulseDcir
            // 
            this.btnPulseDcir.Location = new System.Drawing.Point(729, 69);
            this.btnPulseDcir.Name = "btnPulseDcir";
            this.btnPulseDcir.Size = new System.Drawing.Size(113, 44);
            this.btnPulseDcir.TabIndex = 2;
            this.btnPulseDcir.Text = "脉冲DCIR";
            this.btnPulseDcir.UseVisualStyleBackColor = true;
            this.btnPulseDcir.Click += new System.EventHandler(this.btnPulseDcir_Click);
            // 
            // line1
            // 
            this.line1.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.line1.Location = new System.Drawing.Point(724, 119);
            this.line1.Name = "line1";
            this.line1.Size = new System.Drawing.Size(126, 23);
            this.line1.TabIndex = 3;
            this.line1.Text = "line1";
            // 
            // btnCopy
            // 
            this.btnCopy.Location = new System.Drawing.Point(729, 148);
            this.btnCopy.Name = "btnCopy";
            this.btnCopy.Size = new System.Drawing.Size(113, 23);
            this.btnCopy.TabIndex = 4;
            this.btnCopy.Text = "复制数据";
            this.btnCopy.UseVisualStyleBackColor = true;
            this.btnCopy.Click += new System.EventHandler(this.btnCopy_Click);
            // 
            // panelCurve
            // 
            this.panelCurve.Location = new System.Drawing.Point(12, 347);
            this.panelCurve.Name = "panelCurve";
            this.panelCurve.Size = new System.Drawing.Size(699, 192);
            this.panelCurve.TabIndex = 5;
            // 
            // lblDCIR
            // 
            this.lblDCIR.AutoSize = true;
            this.lblDCIR.Location = new System.Drawing.Point(12, 330);
            this.lblDCIR.Name = "lblDCIR";
            this.lblDCIR.Size = new System.Drawing.Size(53, 12);
            this.lblDCIR.TabIndex = 6;
            this.lblDCIR.Text = "DCIR(Ω)";
            // 
            // panelDcirLineColor
            // 
            this.panelDcirLineColor.BackColor = System.Drawing.Color.Black;
            this.panelDcirLineColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelDcirLineColor.Location = new System.Drawing.Point(78, 325);
            this.panelDcirLineColor.Name = "panelDcirLineColor";
            this.panelDcirLineColor.Size = new System.Drawing.Size(20, 20);
            this.panelDcirLineColor.TabIndex = 7;
            this.panelDcirLineColor.Click += new System.EventHandler(this.panelLineColor_Click);
            // 
            // btnLine
            // 
            this.btnLine.Image = ((System.Drawing.Image)(resources.GetObject("btnLine.Image")));
            this.btnLine.Location = new System.Drawing.Point(118, 324);
            this.btnLine.Name = "btnLine";
            this.btnLine.Size = new System.Drawing.Size(41, 22);
            this.btnLine.TabIndex = 8;
            this.btnLine.UseVisualStyleBackColor = true;
            this.btnLine.Click += new System.EventHandler(this.btnLine_Click);
            // 
            // btnDot
            // 
            this.btnDot.Image = ((System.Drawing.Image)(resources.GetObject("btnDot.Image")));
            this.btnDot.Location = new System.Drawing.Point(173, 324);
            this.btnDot.Name = "btnDot";
            this.btnDot.Size = new System.Drawing.Size(41, 22);
            this.btnDot.TabIndex = 9;
            this.btnDot.UseVisualStyleBackColor = true;
            this.btnDot.Click += new System.EventHandler(this.btnDot_Click);
            // 
            // btnLineDot
            // 
            this.btnLineDot.Image = ((System.Drawing.Image)(resources.GetObject("btnLineDot.Image")));
            this.btnLineDot.Location = new System.Drawing.Point(227, 324);
            this.btnLineDot.Name = "btnLineDot";
            this.btnLineDot.Size = new System.Drawing.Size(41, 22);
            this.btnLineDot.TabIndex = 10;
            this.btnLineDot.UseVisualStyleBackColor = true;
            this.btnLineDot.Click += new System.EventHandler(this.btnLineDot_Click);
            // 
            // btnRefresh
            // 
            this.btnRefresh.Enabled = false;
            this.btnRefresh.Location = new System.Drawing.Point(396, 324);
            this.btnRefresh.Name = "btnRefresh";
            this.btnRefresh.Size = new System.Drawing.Size(75, 23);
            this.btnRefresh.TabIndex = 11;
            this.btnRefresh.Text = "刷新";
            this.btnRefresh.UseVisualStyleBackColor = true;
            this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(477, 324);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(75, 23);
            this.btnDelete.TabIndex = 12;
            this.btnDelete.Text = "删除";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // btnDelAll
            // 
            this.btnDelAll.Location = new System.Drawing.Point(557, 324);
            this.btnDelAll.Name = "btnDelAll";
            this.btnDelAll.Size = new System.Drawing.Size(75, 23);
            this.btnDelAll.TabIndex = 13;
            this.btnDelAll.Text = "删除全部";
            this.btnDelAll.UseVisualStyleBackColor = true;
            this.btnDelAll.Click += new System.EventHandler(this.btnDelAll_Click);
            // 
            // btnReportSet
            // 
            this.btnReportSet.Location = new System.Drawing.Point(729, 299);
            this.btnReportSet.Name = "btnReportSet";
            this.btnReportSet.Size = new System.Drawing.Size(113, 23);
            this.btnReportSet.TabIndex = 14;
            this.btnReportSet.Text = "报表设置";
            this.btnReportSet.UseVisualStyleBackColor = true;
            this.btnReportSet.Click += new System.EventHandler(this.btnReportSet_Click);
            // 
            // btnExport
            // 
            this.btnExport.Location = new System.Drawing.Point(729, 325);
            this.btnExport.Name = "btnExport";
            this.btnExport.Size = new System.Drawing.Size(113, 23);
            this.btnExport.TabIndex = 15;
            this.btnExport.Text = "生成报表";
            this.btnExport.UseVisualStyleBackColor = true;
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // lblMax
            // 
            this.lblMax.AutoSize = true;
            this.lblMax.Location = new System.Drawing.Point(729, 391);
            this.lblMax.Name = "lblMax";
            this.lblMax.Size = new System.Drawing.Size(101, 12);
            this.lblMax.TabIndex = 16;
            this.lblMax.Text = "最大阻值=0.001Ω";
            // 
            // lblMin
            // 
            this.lblMin.AutoSize = true;
            this.lblMin.Location = new System.Drawing.Point(729, 420);
            this.lblMin.Name = "lblMin";
            this.lblMin.Size = new System.Drawing.Size(101, 12);
            this.lblMin.TabIndex = 17;
            this.lblMin.Text = "最小阻值=0.001Ω";
            // 
            // lblDiff
            // 
            this.lblDiff.AutoSize = true;
            this.lblDiff.Location = new System.Drawing.Point(729, 445);
            this.lblDiff.Name = "lblDiff";
            this.lblDiff.Size = new System.Drawing.Size(77, 12);
            this.lblDiff.TabIndex = 18;
            this.lblDiff.Text = "极差=0.000Ω";
            // 
            // line2
            // 
            this.line2.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.line2.Location = new System.Drawing.Point(724, 487);
            this.line2.Name = "line2";
            this.line2.Size = new System.Drawing.Size(126, 23);
            this.line2.TabIndex = 19;
            this.line2.Text = "line2";
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(729, 516);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(113, 23);
            this.btnCancel.TabIndex = 21;
            this.btnCancel.Text = "关闭";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colIndex,
            this.colSeq,
            this.colStepID,
            this.colTime,
            this.colVolt,
            this.colCurr,
            this.colDcir,
            this.colP,
            this.colFill});
            this.dataGridView1.Location = new System.Drawing.Point(12, 7);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReDrawHead = false;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowTemplate.Height = 23;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(699, 315);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.VirtualMode = true;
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
            // colSeq
            // 
            this.colSeq.HeaderText = "记录序号";
            this.colSeq.Name = "colSeq";
            this.colSeq.ReadOnly = true;
            this.colSeq.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colSeq.Width = 60;
            // 
            // colStepID
            // 
            this.colStepID.HeaderText = "工步号";
            this.colStepID.Name = "colStepID";
            this.colStepID.ReadOnly = true;
            this.colStepID.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colStepID.Width = 120;
            // 
            // colTime
            // 
            this.colTime.HeaderText = "时间";
            this.colTime.Name = "colTime";
            this.colTime.ReadOnly = true;
            this.colTime.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colTime.Width = 115;
            // 
            // colVolt
            // 
            this.colVolt.HeaderText = "电压";
            this.colVolt.Name = "colVolt";
            this.colVolt.ReadOnly = true;
            this.colVolt.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colVolt.Width = 80;
            // 
            // colCurr
            // 
            this.colCurr.HeaderText = "电流";
            this.colCurr.Name = "colCurr";
            this.colCurr.ReadOnly = true;
            this.colCurr.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colCurr.Width = 80;
            // 
            // colDcir
            // 
            this.colDcir.HeaderText = "DCIR";
            this.colDcir.Name = "colDcir";
            this.colDcir.ReadOnly = true;
            this.colDcir.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colDcir.Width = 80;
            // 
            // colP
            // 
            this.colP.HeaderText = "P";
            this.colP.Name = "colP";
            this.colP.ReadOnly = true;
            this.colP.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colP.Width = 80;
            // 
            // colFill
            // 
            this.colFill.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colFill.HeaderText = "";
            this.colFill.Name = "colFill";
            this.colFill.ReadOnly = true;
            this.colFill.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // panelPowLineColor
            // 
            this.panelPowLineColor.BackColor = System.Drawing.Color.Black;
            this.panelPowLineColor.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelPowLineColor.Location = new System.Drawing.Point(690, 324);
            this.panelPowLineColor.Name = "panelPowLineColor";
            this.panelPowLineColor.Size = new System.Drawing.Size(20, 20);
            this.panelPowLineColor.TabIndex = 23;
            this.panelPowLineColor.Click += new System.EventHandler(this.panelPowLineColor_Click);
            // 
            // lblP
            // 
            this.lblP.AutoSize = true;
            this.lblP.Location = new System.Drawing.Point(650, 329);
            this.lblP.Name = "lblP";
            this.lblP.Size = new System.Drawing.Size(35, 12);
            this.lblP.TabIndex = 22;
            this.lblP.Text = "P(mW)";
            // 
            // DcirWnd
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(854, 552);
            this.Controls.Add(this.panelPowLineColor);
            this.Controls.Add(this.lblP);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.line2);
            this.Controls.Add(this.lblDiff);
            this.Controls.Add(this.lblMin);
            this.Controls.Add(this.lblMax);
            this.Controls.Add(this.btnExport);
            this.Controls.Add(this.btnReportSet);
            this.Controls.Add(this.btnDelAll);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnRefresh);
            this.Controls.Add(this.btnLineDot);
            this.Controls.Add(this.btnDot);
            this.Controls.Add(this.btnLine);
            this.Controls.Add(this.panelDcirLineColor);
            this.Controls.Add(this.lblDCIR);
            this.Controls.Add(this.panelCurve);
            this.Controls.Add(this.btnCopy);
            this.Controls.Add(this.line1);
            this.Controls.Add(this.btnPulseDcir);
            this.Controls.Add(this.btnStepDcir);
            this.Controls.Add(this.dataGridView1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "DcirWnd";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "DCIR";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.DcirWnd_FormClosing);
            this.Load += new System.EventHandler(this.DcirWnd_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private CommonCtrl.DataGridViewNF dataGridView1;
        private System.Windows.Forms.Button btnStepDcir;
        private System.Windows.Forms.Button btnPulseDcir;
        private DevComponents.DotNetBar.Controls.Line line1;
        private System.Windows.Forms.Button btnCopy;
        private System.Windows.Forms.Panel panelCurve;
        private System.Windows.Forms.Label lblDCIR;
        private System.Windows.Forms.Panel panelDcirLineColor;
        private System.Windows.Forms.Button btnLine;
        private System.Windows.Forms.Button btnDot;
        private System.Windows.Forms.Button btnLineDot;
        private System.Windows.Forms.Button btnRefresh;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnDelAll;
        private System.Windows.Forms.Button btnReportSet;
        private System.Windows.Forms.Button btnExport;
        private System.Windows.Forms.Label lblMax;
        private System.Windows.Forms.Label lblMin;
        private System.Windows.Forms.Label lblDiff;
        private DevComponents.DotNetBar.Controls.Line line2;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.DataGridViewTextBoxColumn colIndex;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSeq;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStepID;
        private System.Windows.Forms.DataGridViewTextBoxColumn colTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn colVolt;
        private System.Windows.Forms.DataGridViewTextBoxColumn colCurr;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDcir;
        private System.Windows.Forms.DataGridViewTextBoxColumn colP;
        private System.Windows.Forms.DataGridViewTextBoxColumn colFill;
        private System.Windows.Forms.Panel panelPowLineColor;
        private System.Windows.Forms.Label lblP;
    }
}
