namespace BTSDALib.config
{
    partial class ConfigDisplay
    {
        /// <summary>
        /// 必需的设计器变量。
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        /// <summary>
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.groupBoxTime = new System.Windows.Forms.GroupBox();
            this.checkBoxSingleStep = new System.Windows.Forms.CheckBox();
            this.groupBoxLog = new System.Windows.Forms.GroupBox();
            this.checkBoxLogRecord = new System.Windows.Forms.CheckBox();
            this.checkBoxLogErr = new System.Windows.Forms.CheckBox();
            this.checkBoxLogWarning = new System.Windows.Forms.CheckBox();
            this.checkBoxLogTip = new System.Windows.Forms.CheckBox();
            this.groupBoxLogLight = new System.Windows.Forms.GroupBox();
            this.checkBoxLogLightRecord = new System.Windows.Forms.CheckBox();
            this.checkBoxLogLightError = new System.Windows.Forms.CheckBox();
            this.checkBoxLogLightWarning = new System.Windows.Forms.CheckBox();
            this.checkBoxLogLightTip = new System.Windows.Forms.CheckBox();
            this.groupBoxCap = new System.Windows.Forms.GroupBox();
            this.checkBoxCap = new System.Windows.Forms.CheckBox();
            this.groupBoxColor = new System.Windows.Forms.GroupBox();
            this.checkBoxApplyToHead = new System.Windows.Forms.CheckBox();
            this.panelDetail = new System.Windows.Forms.Panel();
            this.lblDetail = new System.Windows.Forms.Label();
            this.panelStep = new System.Windows.Forms.Panel();
            this.lblStep = new System.Windows.Forms.Label();
            this.panelCycle = new System.Windows.Forms.Panel();
            this.lblCycle = new System.Windows.Forms.Label();
            this.gbCopy = new System.Windows.Forms.GroupBox();
            this.cbColOrderAuto = new System.Windows.Forms.CheckBox();
            this.cbCopyEmptyRowChgDchg = new System.Windows.Forms.CheckBox();
            this.cbCopyEmptyRow = new System.Windows.Forms.CheckBox();
            this.gbFont = new System.Windows.Forms.GroupBox();
            this.lblFont = new System.Windows.Forms.Label();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.MenuItemDefaultFont = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.groupBoxTime.SuspendLayout();
            this.groupBoxLog.SuspendLayout();
            this.groupBoxLogLight.SuspendLayout();
            this.groupBoxCap.SuspendLayout();
            this.groupBoxColor.SuspendLayout();
            this.gbCopy.SuspendLayout();
            this.gbFont.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxTime
            // 
            this.groupBoxTime.Controls.Add(this.checkBoxSingleStep);
            this.groupBoxTime.Location = new System.Drawing.Point(12, 3);
            this.groupBoxTime.Name = "groupBoxTime";
            this.groupBoxTime.Size = new System.Drawing.Size(403, 49);
            this.groupBoxTime.TabIndex = 0;
            this.groupBoxTime.TabStop = false;
            this.groupBoxTime.Text = "时间方案";
            // 
            // checkBoxSingleStep
            // 
            this.checkBoxSingleStep.AutoSize = true;
            this.checkBoxSingleStep.Location = new System.Drawing.Point(44, 20);
            this.checkBoxSingleStep.Name = "checkBoxSingleStep";
            this.checkBoxSingleStep.Size = new System.Drawing.Size(60, 16);
            this.checkBoxSingleStep.TabIndex = 3;
            this.checkBoxSingleStep.Text = "单工步";
            this.checkBoxSingleStep.UseVisualStyleBackColor = true;
            // 
            // groupBoxLog
            // 
            this.groupBoxLog.Controls.Add(this.checkBoxLogRecord);
            this.groupBoxLog.Controls.Add(this.checkBoxLogErr);
            this.groupBoxLog.Controls.Add(this.checkBoxLogWarning);
            this.groupBoxLog.Controls.Add(this.checkBoxLogTip);
            this.groupBoxLog.Location = new System.Drawing.Point(12, 113);
            this.groupBoxLog.Name = "groupBoxLog";
            this.groupBoxLog.Size = new System.Drawing.Size(403, 49);
            this.groupBoxLog.TabIndex = 3;
            this.groupBoxLog.TabStop = false;
            this.groupBoxLog.Text = "日志方案";
            // 
            // checkBoxLogRecord
            // 
            this.checkBoxLogRecord.AutoSize = true;
            this.checkBoxLogRecord.Location = new System.Drawing.Point(44, 20);
            this.checkBoxLogRecord.Name = "checkBoxLogRecord";
            this.checkBoxLogRecord.Size = new System.Drawing.Size(48, 16);
            this.checkBoxLogRecord.TabIndex = 6;
            this.checkBoxLogRecord.Text = "记录";
            this.checkBoxLogRecord.UseVisualStyleBackColor = true;
            // 
            // checkBoxLogErr
            // 
            this.checkBoxLogErr.AutoSize = true;
            this.checkBoxLogErr.Location = new System.Drawing.Point(305, 20);
            this.checkBoxLogErr.Name = "checkBoxLogErr";
            this.checkBoxLogErr.Size = new System.Drawing.Size(48, 16);
            this.checkBoxLogErr.TabIndex = 5;
            this.checkBoxLogErr.Text = "错误";
            this.checkBoxLogErr.UseVisualStyleBackColor = true;
            // 
            // checkBoxLogWarning
            // 
            this.checkBoxLogWarning.AutoSize = true;
            this.checkBoxLogWarning.Location = new System.Drawing.Point(217, 20);
            this.checkBoxLogWarning.Name = "checkBoxLogWarning";
            this.checkBoxLogWarning.Size = new System.Drawing.Size(48, 16);
            this.checkBoxLogWarning.TabIndex = 4;
            this.checkBoxLogWarning.Text = "告警";
            this.checkBoxLogWarning.UseVisualStyleBackColor = true;
            // 
            // checkBoxLogTip
            // 
            this.checkBoxLogTip.AutoSize = true;
            this.checkBoxLogTip.Location = new System.Drawing.Point(131, 20);
            this.checkBoxLogTip.Name = "checkBoxLogTip";
            this.checkBoxLogTip.Size = new System.Drawing.Size(48, 16);
            this.checkBoxLogTip.TabIndex = 3;
            this.checkBoxLogTip.Text = "提示";
            this.checkBoxLogTip.UseVisualStyleBackColor = true;
            // 
            // groupBoxLogLight
            // 
            this.groupBoxLogLight.Controls.Add(this.checkBoxLogLightRecord);
            this.groupBoxLogLight.Controls.Add(this.checkBoxLogLightError);
            this.groupBoxLogLight.Controls.Add(this.checkBoxLogLightWarning);
            this.groupBoxLogLight.Controls.Add(this.checkBoxLogLightTip);
            this.groupBoxLogLight.Location = new System.Drawing.Point(12, 168);
            this.groupBoxLogLight.Name = "groupBoxLogLight";
            this.groupBoxLogLight.Size = new System.Drawing.Size(403, 49);
            this.groupBoxLogLight.TabIndex = 4;
            this.groupBoxLogLight.TabStop = false;
            this.groupBoxLogLight.Text = "日志灯方案";
            // 
            // checkBoxLogLightRecord
            // 
            this.checkBoxLogLightRecord.AutoSize = true;
            this.checkBoxLogLightRecord.Location = new System.Drawing.Point(44, 20);
            this.checkBoxLogLightRecord.Name = "checkBoxLogLightRecord";
            this.checkBoxLogLightRecord.Size = new System.Drawing.Size(48, 16);
            this.checkBoxLogLightRecord.TabIndex = 6;
            this.checkBoxLogLightRecord.Text = "记录";
            this.checkBoxLogLightRecord.UseVisualStyleBackColor = true;
            // 
            // checkBoxLogLightError
            // 
            this.checkBoxLogLightError.AutoSize = true;
            this.checkBoxLogLightError.Location = new System.Drawing.Point(305, 20);
            this.checkBoxLogLightError.Name = "checkBoxLogLightError";
            this.checkBoxLogLightError.Size = new System.Drawing.Size(48, 16);
            this.checkBoxLogLightError.TabIndex = 5;
            this.checkBoxLogLightError.Text = "错误";
            this.checkBoxLogLightError.UseVisualStyleBackColor = true;
            // 
            // checkBoxLogLightWarning
            // 
            this.checkBoxLogLightWarning.AutoSize = true;
            this.checkBoxLogLightWarning.Location = new System.Drawing.Point(217, 20);
            this.checkBoxLogLightWarning.Name = "checkBoxLogLightWarning";
            this.checkBoxLogLightWarning.Size = new System.Drawing.Size(48, 16);
            this.checkBoxLogLightWarning.TabIndex = 4;
            this.checkBoxLogLightWarning.Text = "告警";
            this.checkBoxLogLightWarning.UseVisualStyleBackColor = true;
            // 
            // checkBoxLogLightTip
            // 
            this.checkBoxLogLightTip.AutoSize = true;
            this.checkBoxLogLightTip.Location = new System.Drawing.Point(131, 20);
            this.checkBoxLogLightTip.Name = "checkBoxLogLightTip";
            this.checkBoxLogLightTip.Size = new System.Drawing.Size(48, 16);
            this.checkBoxLogLightTip.TabIndex = 3;
            this.checkBoxLogLightTip.Text = "提示";
            this.checkBoxLogLightTip.UseVisualStyleBackColor = true;
            // 
            // groupBoxCap
            // 
            this.groupBoxCap.Controls.Add(this.checkBoxCap);
            this.groupBoxCap.Location = new System.Drawing.Point(12, 58);
            this.groupBoxCap.Name = "groupBoxCap";
            this.groupBoxCap.Size = new System.Drawing.Size(403, 49);
            this.groupBoxCap.TabIndex = 5;
            this.groupBoxCap.TabStop = false;
            this.groupBoxCap.Text = "容量方案";
            // 
            // checkBoxCap
            // 
            this.checkBoxCap.AutoSize = true;
            this.checkBoxCap.Location = new System.Drawing.Point(44, 20);
            this.checkBoxCap.Name = "checkBoxCap";
            this.checkBoxCap.Size = new System.Drawing.Size(96, 16);
            this.checkBoxCap.TabIndex = 3;
            this.checkBoxCap.Text = "启用容量累积";
            this.checkBoxCap.UseVisualStyleBackColor = true;
            // 
            // groupBoxColor
            // 
            this.groupBoxColor.Controls.Add(this.checkBoxApplyToHead);
            this.groupBoxColor.Controls.Add(this.panelDetail);
            this.groupBoxColor.Controls.Add(this.lblDetail);
            this.groupBoxColor.Controls.Add(this.panelStep);
            this.groupBoxColor.Controls.Add(this.lblStep);
            this.groupBoxColor.Controls.Add(this.panelCycle);
            this.groupBoxColor.Controls.Add(this.lblCycle);
            this.groupBoxColor.Location = new System.Drawing.Point(12, 223);
            this.groupBoxColor.Name = "groupBoxColor";
            this.groupBoxColor.Size = new System.Drawing.Size(403, 124);
            this.groupBoxColor.TabIndex = 6;
            this.groupBoxColor.TabStop = false;
            this.groupBoxColor.Text = "颜色方案";
            // 
            // checkBoxApplyToHead
            // 
            this.checkBoxApplyToHead.AutoSize = true;
            this.checkBoxApplyToHead.Location = new System.Drawing.Point(44, 99);
            this.checkBoxApplyToHead.Name = "checkBoxApplyToHead";
            this.checkBoxApplyToHead.Size = new System.Drawing.Size(84, 16);
            this.checkBoxApplyToHead.TabIndex = 6;
            this.checkBoxApplyToHead.Text = "应用到表头";
            this.checkBoxApplyToHead.UseVisualStyleBackColor = true;
            // 
            // panelDetail
            // 
            this.panelDetail.BackColor = System.Drawing.Color.White;
            this.panelDetail.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelDetail.Location = new System.Drawing.Point(156, 67);
            this.panelDetail.Name = "panelDetail";
            this.panelDetail.Size = new System.Drawing.Size(105, 23);
            this.panelDetail.TabIndex = 5;
            this.panelDetail.MouseClick += new System.Windows.Forms.MouseEventHandler(this.panelDetail_MouseClick);
            // 
            // lblDetail
            // 
            this.lblDetail.AutoSize = true;
            this.lblDetail.Location = new System.Drawing.Point(45, 77);
            this.lblDetail.Name = "lblDetail";
            this.lblDetail.Size = new System.Drawing.Size(41, 12);
            this.lblDetail.TabIndex = 4;
            this.lblDetail.Text = "记录层";
            // 
            // panelStep
            // 
            this.panelStep.BackColor = System.Drawing.Color.White;
            this.panelStep.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelStep.Location = new System.Drawing.Point(156, 41);
            this.panelStep.Name = "panelStep";
            this.panelStep.Size = new System.Drawing.Size(105, 23);
            this.panelStep.TabIndex = 3;
            this.panelStep.MouseClick += new System.Windows.Forms.MouseEventHandler(this.panelStep_MouseClick);
            // 
            // lblStep
            // 
            this.lblStep.AutoSize = true;
            this.lblStep.Location = new System.Drawing.Point(45, 49);
            this.lblStep.Name = "lblStep";
            this.lblStep.Size = new System.Drawing.Size(41, 12);
            this.lblStep.TabIndex = 2;
            this.lblStep.Text = "工步层";
            // 
            // panelCycle
            // 
            this.panelCycle.BackColor = System.Drawing.Color.White;
            this.panelCycle.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.panelCycle.Location = new System.Drawing.Point(156, 15);
            this.panelCycle.Name = "panelCycle";
            this.panelCycle.Size = new System.Drawing.Size(105, 23);
            this.panelCycle.TabIndex = 1;
            this.panelCycle.MouseClick += new System.Windows.Forms.MouseEventHandler(this.panelCycle_MouseClick);
            // 
            // lblCycle
            // 
            this.lblCycle.AutoSize = true;
            this.lblCycle.Location = new System.Drawing.Point(45, 20);
            this.lblCycle.Name = "lblCycle";
            this.lblCycle.Size = new System.Drawing.Size(41, 12);
            this.lblCycle.TabIndex = 0;
            this.lblCycle.Text = "循环层";
            // 
            // gbCopy
            // 
            this.gbCopy.Controls.Add(this.cbColOrderAuto);
            this.gbCopy.Controls.Add(this.cbCopyEmptyRowChgDchg);
            this.gbCopy.Controls.Add(this.cbCopyEmptyRow);
            this.gbCopy.Location = new System.Drawing.Point(12, 351);
            this.gbCopy.Name = "gbCopy";
            this.gbCopy.Size = new System.Drawing.Size(403, 66);
            this.gbCopy.TabIndex = 7;
            this.gbCopy.TabStop = false;
            this.gbCopy.Text = "复制方案";
            // 
            // cbColOrderAuto
            // 
            this.cbColOrderAuto.AutoSize = true;
            this.cbColOrderAuto.Location = new System.Drawing.Point(44, 42);
            this.cbColOrderAuto.Name = "cbColOrderAuto";
            this.cbColOrderAuto.Size = new System.Drawing.Size(96, 16);
            this.cbColOrderAuto.TabIndex = 8;
            this.cbColOrderAuto.Text = "表头自动排序";
            this.cbColOrderAuto.UseVisualStyleBackColor = true;
            // 
            // cbCopyEmptyRowChgDchg
            // 
            this.cbCopyEmptyRowChgDchg.AutoSize = true;
            this.cbCopyEmptyRowChgDchg.Location = new System.Drawing.Point(217, 20);
            this.cbCopyEmptyRowChgDchg.Name = "cbCopyEmptyRowChgDchg";
            this.cbCopyEmptyRowChgDchg.Size = new System.Drawing.Size(132, 16);
            this.cbCopyEmptyRowChgDchg.TabIndex = 7;
            this.cbCopyEmptyRowChgDchg.Text = "充放电切换添加空行";
            this.cbCopyEmptyRowChgDchg.UseVisualStyleBackColor = true;
            // 
            // cbCopyEmptyRow
            // 
            this.cbCopyEmptyRow.AutoSize = true;
            this.cbCopyEmptyRow.Location = new System.Drawing.Point(44, 20);
            this.cbCopyEmptyRow.Name = "cbCopyEmptyRow";
            this.cbCopyEmptyRow.Size = new System.Drawing.Size(120, 16);
            this.cbCopyEmptyRow.TabIndex = 6;
            this.cbCopyEmptyRow.Text = "工步切换添加空行";
            this.cbCopyEmptyRow.UseVisualStyleBackColor = true;
            // 
            // gbFont
            // 
            this.gbFont.Controls.Add(this.lblFont);
            this.gbFont.Location = new System.Drawing.Point(12, 423);
            this.gbFont.Name = "gbFont";
            this.gbFont.Size = new System.Drawing.Size(403, 49);
            this.gbFont.TabIndex = 8;
            this.gbFont.TabStop = false;
            this.gbFont.Text = "字体大小";
            // 
            // lblFont
            // 
            this.lblFont.ContextMenuStrip = this.contextMenuStrip1;
            this.lblFont.Location = new System.Drawing.Point(29, 17);
            this.lblFont.Name = "lblFont";
            this.lblFont.Size = new System.Drawing.Size(355, 29);
            this.lblFont.TabIndex = 0;
            this.lblFont.Text = "双击修改字体";
            this.lblFont.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.lblFont.DoubleClick += new System.EventHandler(this.lblFont_DoubleClick);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.MenuItemDefaultFont});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(125, 26);
            // 
            // MenuItemDefaultFont
            // 
            this.MenuItemDefaultFont.Name = "MenuItemDefaultFont";
            this.MenuItemDefaultFont.Size = new System.Drawing.Size(124, 22);
            this.MenuItemDefaultFont.Text = "恢复默认";
            this.MenuItemDefaultFont.Click += new System.EventHandler(this.MenuItemDefaultFont_Click);
            // 
            // ConfigDisplay
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(427, 488);
            this.Controls.Add(this.gbFont);
            this.Controls.Add(this.gbCopy);
            this.Controls.Add(this.groupBoxColor);
            this.Controls.Add(this.groupBoxCap);
            this.Controls.Add(this.groupBoxLogLight);
            this.Controls.Add(this.groupBoxLog);
            this.Controls.Add(this.groupBoxTime);
            this.Name = "ConfigDisplay";
            this.Text = "ConfigDisplay";
            this.Load += new System.EventHandler(this.ConfigDisplay_Load);
            this.groupBoxTime.ResumeLayout(false);
            this.groupBoxTime.PerformLayout();
            this.groupBoxLog.ResumeLayout(false);
            this.groupBoxLog.PerformLayout();
            this.groupBoxLogLight.ResumeLayout(false);
            this.groupBoxLogLight.PerformLayout();
            this.groupBoxCap.ResumeLayout(false);
            this.groupBoxCap.PerformLayout();
            this.groupBoxColor.ResumeLayout(false);
            this.groupBoxColor.PerformLayout();
            this.gbCopy.ResumeLayout(false);
            this.gbCopy.PerformLayout();
            this.gbFont.ResumeLayout(false);
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.GroupBox groupBoxTime;
        private System.Windows.Forms.CheckBox checkBoxSingleStep;
        private System.Windows.Forms.GroupBox groupBoxLog;
        private System.Windows.Forms.CheckBox checkBoxLogErr;
        private System.Windows.Forms.CheckBox checkBoxLogWarning;
        private System.Windows.Forms.CheckBox checkBoxLogTip;
        private System.Windows.Forms.GroupBox groupBoxLogLight;
        private System.Windows.Forms.CheckBox checkBoxLogLightError;
        private System.Windows.Forms.CheckBox checkBoxLogLightWarning;
        private System.Windows.Forms.CheckBox checkBoxLogLightTip;
        private System.Windows.Forms.GroupBox groupBoxCap;
        private System.Windows.Forms.CheckBox checkBoxCap;
        private System.Windows.Forms.GroupBox groupBoxColor;
        private System.Windows.Forms.Panel panelCycle;
        private System.Windows.Forms.Label lblCycle;
        private System.Windows.Forms.Panel panelDetail;
        private System.Windows.Forms.Label lblDetail;
        private System.Windows.Forms.Panel panelStep;
        private System.Windows.Forms.Label lblStep;
        private System.Windows.Forms.CheckBox checkBoxApplyToHead;
        private System.Windows.Forms.CheckBox checkBoxLogRecord;
        private System.Windows.Forms.CheckBox checkBoxLogLightRecord;
        private System.Windows.Forms.GroupBox gbCopy;
        private System.Windows.Forms.CheckBox cbCopyEmptyRow;
        private System.Windows.Forms.GroupBox gbFont;
        private System.Windows.Forms.Label lblFont;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem MenuItemDefaultFont;
        private System.Windows.Forms.CheckBox cbCopyEmptyRowChgDchg;
        private System.Windows.Forms.ToolTip toolTip1;
        private System.Windows.Forms.CheckBox cbColOrderAuto;
    }
}
