namespace BTSDALib
{
    partial class ViewLog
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
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle columnHeadersStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle defaultStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle rowHeadersStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle colIndexStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle colSeqIDStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle colDateTimeStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle colLevelStyle = new System.Windows.Forms.DataGridViewCellStyle();
            System.Windows.Forms.DataGridViewCellStyle colLogCodeStyle = new System.Windows.Forms.DataGridViewCellStyle();
            this.dataGridView1 = new CommonCtrl.DataGridViewNF();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.MenuItemRecord = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemTip = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemWarning = new System.Windows.Forms.ToolStripMenuItem();
            this.MenuItemError = new System.Windows.Forms.ToolStripMenuItem();
            this.colIndex = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colSeqID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDateTime = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colLevel = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colLogCode = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colAction = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colDetail = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colLogContent = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.colFill = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToResizeRows = false;
            this.dataGridView1.BackgroundColor = System.Drawing.Color.FromArgb(240, 240, 240);
            this.dataGridView1.bIntervalColor = false;
            this.dataGridView1.bNeedDisableGray = false;
            this.dataGridView1.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.dataGridView1.bWhetherWrap = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView1.ColumnHeadersBorderStyle = System.Windows.Forms.DataGridViewHeaderBorderStyle.Single;
            columnHeadersStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            columnHeadersStyle.BackColor = System.Drawing.Color.FromArgb(232, 232, 232);
            columnHeadersStyle.Font = new System.Drawing.Font("微软雅黑", 9F);
            columnHeadersStyle.ForeColor = System.Drawing.Color.FromArgb(36, 47, 68);
            columnHeadersStyle.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            columnHeadersStyle.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            columnHeadersStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView1.ColumnHeadersDefaultCellStyle = columnHeadersStyle;
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.colIndex,
            this.colSeqID,
            this.colDateTime,
            this.colLevel,
            this.colLogCode,
            this.colAction,
            this.colDetail,
            this.colLogContent,
            this.colFill});
            this.dataGridView1.ContextMenuStrip = this.contextMenuStrip1;
            defaultStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            defaultStyle.BackColor = System.Drawing.SystemColors.Window;
            defaultStyle.Font = new System.Drawing.Font("微软雅黑", 9F);
            defaultStyle.ForeColor = System.Drawing.Color.FromArgb(36, 47, 68);
            defaultStyle.SelectionBackColor = System.Drawing.Color.FromArgb(255, 170, 5);
            defaultStyle.SelectionForeColor = System.Drawing.Color.FromArgb(36, 47, 68);
            defaultStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.False;
            this.dataGridView1.DefaultCellStyle = defaultStyle;
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.EnableCellValueChanged = true;
            this.dataGridView1.EnableHeadersVisualStyles = false;
            this.dataGridView1.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.dataGridView1.GridColor = System.Drawing.Color.FromArgb(208, 215, 229);
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReDrawHead = false;
            rowHeadersStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            rowHeadersStyle.BackColor = System.Drawing.SystemColors.Control;
            rowHeadersStyle.Font = new System.Drawing.Font("微软雅黑", 9F);
            rowHeadersStyle.ForeColor = System.Drawing.Color.FromArgb(36, 47, 68);
            rowHeadersStyle.SelectionBackColor = System.Drawing.Color.FromArgb(255, 170, 5);
            rowHeadersStyle.SelectionForeColor = System.Drawing.Color.FromArgb(36, 47, 68);
            rowHeadersStyle.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView1.RowHeadersDefaultCellStyle = rowHeadersStyle;
            this.dataGridView1.RowHeadersVisible = false;
            this.dataGridView1.RowTemplate.Height = 20;
            this.dataGridView1.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.FullRowSelect;
            this.dataGridView1.Size = new System.Drawing.Size(798, 427);
            this.dataGridView1.TabIndex = 0;
            this.dataGridView1.VirtualMode = true;
            this.dataGridView1.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellDoubleClick);
            this.dataGridView1.CellValueNeeded += new System.Windows.Forms.DataGridViewCellValueEventHandler(this.dataGridView1_CellValueNeeded);
            this.dataGridView1.MouseClick += new System.Windows.Forms.MouseEventHandler(this.dataGridView1_MouseClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItemRecord,
            this.MenuItemTip,
            this.MenuItemWarning,
            this.MenuItemError});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(125, 92);
            // 
            // MenuItemRecord
            // 
            this.MenuItemRecord.Name = "MenuItemRecord";
            this.MenuItemRecord.Size = new System.Drawing.Size(124, 22);
            this.MenuItemRecord.Text = "显示记录";
            this.MenuItemRecord.Click += new System.EventHandler(this.MenuItemRecord_Click);
            // 
            // MenuItemTip
            // 
            this.MenuItemTip.Name = "MenuItemTip";
            this.MenuItemTip.Size = new System.Drawing.Size(124, 22);
            this.MenuItemTip.Text = "显示提示";
            this.MenuItemTip.Click += new System.EventHandler(this.MenuItemTip_Click);
            // 
            // MenuItemWarning
            // 
            this.MenuItemWarning.Name = "MenuItemWarning";
            this.MenuItemWarning.Size = new System.Drawing.Size(124, 22);
            this.MenuItemWarning.Text = "显示警告";
            this.MenuItemWarning.Click += new System.EventHandler(this.MenuItemWarning_Click);
            // 
            // MenuItemError
            // 
            this.MenuItemError.Name = "MenuItemError";
            this.MenuItemError.Size = new System.Drawing.Size(124, 22);
            this.MenuItemError.Text = "显示错误";
            this.MenuItemError.Click += new System.EventHandler(this.MenuItemError_Click);
            // 
            // colIndex
            // 
            colIndexStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.colIndex.DefaultCellStyle = colIndexStyle;
            this.colIndex.HeaderText = "序号";
            this.colIndex.Name = "colIndex";
            this.colIndex.ReadOnly = true;
            this.colIndex.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colIndex.Width = 70;
            // 
            // colSeqID
            // 
            colSeqIDStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.colSeqID.DefaultCellStyle = colSeqIDStyle;
            this.colSeqID.HeaderText = "记录序号";
            this.colSeqID.Name = "colSeqID";
            this.colSeqID.ReadOnly = true;
            this.colSeqID.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colSeqID.Width = 70;
            // 
            // colDateTime
            // 
            colDateTimeStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.colDateTime.DefaultCellStyle = colDateTimeStyle;
            this.colDateTime.HeaderText = "时间";
            this.colDateTime.Name = "colDateTime";
            this.colDateTime.ReadOnly = true;
            this.colDateTime.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colDateTime.Width = 130;
            // 
            // colLevel
            // 
            colLevelStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleCenter;
            this.colLevel.DefaultCellStyle = colLevelStyle;
            this.colLevel.HeaderText = "等级";
            this.colLevel.Name = "colLevel";
            this.colLevel.ReadOnly = true;
            this.colLevel.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colLevel.Width = 70;
            // 
            // colLogCode
            // 
            colLogCodeStyle.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
            this.colLogCode.DefaultCellStyle = colLogCodeStyle;
            this.colLogCode.HeaderText = "日志码";
            this.colLogCode.Name = "colLogCode";
            this.colLogCode.ReadOnly = true;
            this.colLogCode.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // colAction
            // 
            this.colAction.HeaderText = "事件";
            this.colAction.MinimumWidth = 100;
            this.colAction.Name = "colAction";
            this.colAction.ReadOnly = true;
            this.colAction.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colAction.Width = 260;
            // 
            // colDetail
            // 
            this.colDetail.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.colDetail.HeaderText = "详细日志";
            this.colDetail.Name = "colDetail";
            this.colDetail.ReadOnly = true;
            this.colDetail.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colDetail.Width = 61;
            // 
            // colLogContent
            // 
            this.colLogContent.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
            this.colLogContent.HeaderText = "详细日志说明";
            this.colLogContent.Name = "colLogContent";
            this.colLogContent.ReadOnly = true;
            this.colLogContent.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            this.colLogContent.Width = 260;
            // 
            // colFill
            // 
            this.colFill.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.colFill.HeaderText = "";
            this.colFill.Name = "colFill";
            this.colFill.ReadOnly = true;
            this.colFill.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ViewLog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(798, 427);
            this.Controls.Add(this.dataGridView1);
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(500, 300);
            this.Name = "ViewLog";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "日志";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ViewLog_FormClosing);
            this.Load += new System.EventHandler(this.ViewLog_Load);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private CommonCtrl.DataGridViewNF dataGridView1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem MenuItemRecord;
        private System.Windows.Forms.ToolStripMenuItem MenuItemTip;
        private System.Windows.Forms.ToolStripMenuItem MenuItemWarning;
        private System.Windows.Forms.ToolStripMenuItem MenuItemError;
        private System.Windows.Forms.DataGridViewTextBoxColumn colIndex;
        private System.Windows.Forms.DataGridViewTextBoxColumn colSeqID;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDateTime;
        private System.Windows.Forms.DataGridViewTextBoxColumn colLevel;
        private System.Windows.Forms.DataGridViewTextBoxColumn colLogCode;
        private System.Windows.Forms.DataGridViewTextBoxColumn colAction;
        private System.Windows.Forms.DataGridViewTextBoxColumn colDetail;
        private System.Windows.Forms.DataGridViewTextBoxColumn colLogContent;
        private System.Windows.Forms.DataGridViewTextBoxColumn colFill;
    }
}
