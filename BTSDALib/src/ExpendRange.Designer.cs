namespace BTSDALib
{
    partial class ExpendRange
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExpendRange));
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
            this.lblCycleRange = new System.Windows.Forms.Label();
            this.txtCycleRange = new CommonCtrl.LimitTextBox();
            this.btnAllCycle = new System.Windows.Forms.Button();
            this.lblTip = new System.Windows.Forms.Label();
            this.lblActionType = new System.Windows.Forms.Label();
            this.rbCycle = new System.Windows.Forms.RadioButton();
            this.rbStep = new System.Windows.Forms.RadioButton();
            this.lblStepType = new System.Windows.Forms.Label();
            this.dataGridViewStepType = new CommonCtrl.DataGridViewNF();
            this.colCheck = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.colStepID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colStepType = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.btnSelectAll = new System.Windows.Forms.Button();
            this.btnUnSelect = new System.Windows.Forms.Button();
            this.btnExpend = new System.Windows.Forms.Button();
            this.btnFold = new System.Windows.Forms.Button();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewStepType)).BeginInit();
            this.SuspendLayout();
            // 
            // lblCycleRange
            // 
            this.lblCycleRange.AutoEllipsis = true;
            this.lblCycleRange.Location = new System.Drawing.Point(17, 10);
            this.lblCycleRange.Name = "lblCycleRange";
            this.lblCycleRange.Size = new System.Drawing.Size(70, 32);
            this.lblCycleRange.TabIndex = 0;
            this.lblCycleRange.Text = "循环范围";
            this.lblCycleRange.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // txtCycleRange
            // 
            this.txtCycleRange.BackColor = System.Drawing.Color.FromArgb(254, 240, 158);
            this.txtCycleRange.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtCycleRange.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtCycleRange.ForeColor = System.Drawing.Color.FromArgb(36, 47, 68);
            this.txtCycleRange.Location = new System.Drawing.Point(93, 12);
            this.txtCycleRange.Name = "txtCycleRange";
            this.txtCycleRange.RegexValue = "0123456789;-";
            this.txtCycleRange.Size = new System.Drawing.Size(320, 23);
            this.txtCycleRange.TabIndex = 1;
            this.txtCycleRange.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtCycleRange.TextEncode")));
            this.txtCycleRange.TextInputType = CommonCtrl.LimitTextBox.InputType.Regex;
            // 
            // btnAllCycle
            // 
            this.btnAllCycle.Location = new System.Drawing.Point(419, 11);
            this.btnAllCycle.Name = "btnAllCycle";
            this.btnAllCycle.Size = new System.Drawing.Size(75, 23);
            this.btnAllCycle.TabIndex = 2;
            this.btnAllCycle.Text = "所有循环";
            this.btnAllCycle.UseVisualStyleBackColor = true;
            this.btnAllCycle.Click += new System.EventHandler(this.btnAllCycle_Click);
            // 
            // lblTip
            // 
            this.lblTip.AutoSize = true;
            this.lblTip.Location = new System.Drawing.Point(93, 39);
            this.lblTip.Name = "lblTip";
            this.lblTip.Size = new System.Drawing.Size(227, 12);
            this.lblTip.TabIndex = 3;
            this.lblTip.Text = "实例：第1、3循环（1;3）；1-3循环(1-3)";
            // 
            // lblActionType
            // 
            this.lblActionType.AutoSize = true;
            this.lblActionType.Location = new System.Drawing.Point(17, 78);
            this.lblActionType.Name = "lblActionType";
            this.lblActionType.Size = new System.Drawing.Size(53, 12);
            this.lblActionType.TabIndex = 4;
            this.lblActionType.Text = "操作类型";
            // 
            // rbCycle
            // 
            this.rbCycle.AutoSize = true;
            this.rbCycle.Location = new System.Drawing.Point(122, 76);
            this.rbCycle.Name = "rbCycle";
            this.rbCycle.Size = new System.Drawing.Size(47, 16);
            this.rbCycle.TabIndex = 5;
            this.rbCycle.Text = "循环";
            this.rbCycle.UseVisualStyleBackColor = true;
            this.rbCycle.CheckedChanged += new System.EventHandler(this.rbCycle_CheckedChanged);
            // 
            // rbStep
            // 
            this.rbStep.AutoSize = true;
            this.rbStep.Location = new System.Drawing.Point(222, 76);
            this.rbStep.Name = "rbStep";
            this.rbStep.Size = new System.Drawing.Size(47, 16);
            this.rbStep.TabIndex = 6;
            this.rbStep.Text = "工步";
            this.rbStep.UseVisualStyleBackColor = true;
            this.rbStep.CheckedChanged += new System.EventHandler(this.rbStep_CheckedChanged);
            // 
            // lblStepType
            // 
            this.lblStepType.AutoSize = true;
            this.lblStepType.Location = new System.Drawing.Point(17, 118);
            this.lblStepType.Name = "lblStepType";
            this.lblStepType.Size = new System.Drawing.Size(53, 12);
            this.lblStepType.TabIndex = 7;
            this.lblStepType.Text = "工步类型";
            // 
            // dataGridViewStepType
            // 
            this.dataGridViewStepType.AllowUserToAddRows = false;
            this.dataGridViewStepType.AllowUserToDeleteRows = false;
            this.dataGridViewStepType.AllowUserToResizeRows = false;
            this.dataGridViewStepType.BackgroundColor = System.Drawing.Color.White;
            this.dataGridViewStepType.bIntervalColor = false;
            this.dataGridViewStepType.bNeedDisableGray = false;
            this.dataGridViewStepType.bWhetherWrap = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewStepType.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(232, 232, 232);
            dataGridViewCellStyle1.Font = new System.Drawing.Font("微软雅黑", 9F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.Color.FromArgb(36, 47, 68);
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewStepType.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewStepType.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewStepType.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colCheck,
            this.colStepID,
            this.colStepType});
            dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Window;
            dataGridViewCellStyle2.Font = new System.Drawing.Font("微软雅黑", 9F);
            dataGridViewCellStyle2.ForeColor = System.Drawing.Color.FromArgb(36, 47, 68);
            dataGridViewCellStyle2.SelectionBackColor = System.Drawing.Color.FromArgb(255, 170, 5);
            dataGridViewCellStyle2.SelectionForeColor = System.Drawing.Color.FromArgb(36, 47, 68);
            dataGridViewCellStyle2.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridViewStepType.DefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridViewStepType.EnableCellValueChanged = true;
            this.dataGridViewStepType.EnableHeadersVisualStyles = false;
            this.dataGridViewStepType.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.dataGridViewStepType.GridColor = System.Drawing.Color.FromArgb(208, 215, 229);
            this.dataGridViewStepType.Location = new System.Drawing.Point(19, 143);
            this.dataGridViewStepType.MultiSelect = false;
            this.dataGridViewStepType.Name = "dataGridViewStepType";
            this.dataGridViewStepType.ReDrawHead = false;
            dataGridViewCellStyle3.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Control;
            dataGridViewCellStyle3.Font = new System.Drawing.Font("微软雅黑", 9F);
            dataGridViewCellStyle3.ForeColor = System.Drawing.Color.FromArgb(36, 47, 68);
            dataGridViewCellStyle3.SelectionBackColor = System.Drawing.Color.FromArgb(255, 170, 5);
            dataGridViewCellStyle3.SelectionForeColor = System.Drawing.Color.FromArgb(36, 47, 68);
            dataGridViewCellStyle3.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridViewStepType.RowHeadersDefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridViewStepType.RowHeadersVisible = false;
            this.dataGridViewStepType.RowTemplate.Height = 23;
            this.dataGridViewStepType.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridViewStepType.Size = new System.Drawing.Size(394, 282);
            this.dataGridViewStepType.TabIndex = 8;
            // 
            // colCheck
            // 
            this.colCheck.HeaderText = "选择";
            this.colCheck.Name = "colCheck";
            this.colCheck.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.colCheck.Width = 50;
            // 
            // colStepID
            // 
            this.colStepID.HeaderText = "工步号";
            this.colStepID.Name = "colStepID";
            this.colStepID.ReadOnly = true;
            this.colStepID.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colStepID.Width = 60;
            // 
            // colStepType
            // 
            this.colStepType.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colStepType.HeaderText = "工步类型";
            this.colStepType.Name = "colStepType";
            this.colStepType.ReadOnly = true;
            this.colStepType.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // btnSelectAll
            // 
            this.btnSelectAll.Location = new System.Drawing.Point(419, 292);
            this.btnSelectAll.Name = "btnSelectAll";
            this.btnSelectAll.Size = new System.Drawing.Size(75, 23);
            this.btnSelectAll.TabIndex = 9;
            this.btnSelectAll.Text = "全选";
            this.btnSelectAll.UseVisualStyleBackColor = true;
            this.btnSelectAll.Click += new System.EventHandler(this.btnSelectAll_Click);
            // 
            // btnUnSelect
            // 
            this.btnUnSelect.Location = new System.Drawing.Point(419, 321);
            this.btnUnSelect.Name = "btnUnSelect";
            this.btnUnSelect.Size = new System.Drawing.Size(75, 23);
            this.btnUnSelect.TabIndex = 10;
            this.btnUnSelect.Text = "反选";
            this.btnUnSelect.UseVisualStyleBackColor = true;
            this.btnUnSelect.Click += new System.EventHandler(this.btnUnSelect_Click);
            // 
            // btnExpend
            // 
            this.btnExpend.Location = new System.Drawing.Point(419, 372);
            this.btnExpend.Name = "btnExpend";
            this.btnExpend.Size = new System.Drawing.Size(75, 23);
            this.btnExpend.TabIndex = 11;
            this.btnExpend.Text = "展开";
            this.btnExpend.UseVisualStyleBackColor = true;
            this.btnExpend.Click += new System.EventHandler(this.btnExpend_Click);
            // 
            // btnFold
            // 
            this.btnFold.Location = new System.Drawing.Point(419, 401);
            this.btnFold.Name = "btnFold";
            this.btnFold.Size = new System.Drawing.Size(75, 23);
            this.btnFold.TabIndex = 12;
            this.btnFold.Text = "折叠";
            this.btnFold.UseVisualStyleBackColor = true;
            this.btnFold.Click += new System.EventHandler(this.btnFold_Click);
            // 
            // ExpendRange
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(504, 438);
            this.Controls.Add(this.btnFold);
            this.Controls.Add(this.btnExpend);
            this.Controls.Add(this.btnUnSelect);
            this.Controls.Add(this.btnSelectAll);
            this.Controls.Add(this.dataGridViewStepType);
            this.Controls.Add(this.lblStepType);
            this.Controls.Add(this.rbStep);
            this.Controls.Add(this.rbCycle);
            this.Controls.Add(this.lblActionType);
            this.Controls.Add(this.lblTip);
            this.Controls.Add(this.btnAllCycle);
            this.Controls.Add(this.txtCycleRange);
            this.Controls.Add(this.lblCycleRange);
            this.Name = "ExpendRange";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "批量展开/折叠";
            this.Load += new System.EventHandler(this.ExpendRange_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewStepType)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label lblCycleRange;
        private CommonCtrl.LimitTextBox txtCycleRange;
        private System.Windows.Forms.Button btnAllCycle;
        private System.Windows.Forms.Label lblTip;
        private System.Windows.Forms.Label lblActionType;
        private System.Windows.Forms.RadioButton rbCycle;
        private System.Windows.Forms.RadioButton rbStep;
        private System.Windows.Forms.Label lblStepType;
        private CommonCtrl.DataGridViewNF dataGridViewStepType;
        private System.Windows.Forms.Button btnSelectAll;
        private System.Windows.Forms.Button btnUnSelect;
        private System.Windows.Forms.Button btnExpend;
        private System.Windows.Forms.Button btnFold;
        private System.Windows.Forms.DataGridViewCheckBoxColumn colCheck;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStepID;
        private System.Windows.Forms.DataGridViewTextBoxColumn colStepType;
    }
}
