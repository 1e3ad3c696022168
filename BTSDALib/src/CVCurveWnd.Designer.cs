namespace BTSDALib
{
    partial class CVCurveWnd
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CVCurveWnd));
            this.barTool = new DevComponents.DotNetBar.Bar();
            this.btnToolHand = new DevComponents.DotNetBar.ButtonItem();
            this.btnToolArrow = new DevComponents.DotNetBar.ButtonItem();
            this.btnToolZoom = new DevComponents.DotNetBar.ButtonItem();
            this.btnToolFlex = new DevComponents.DotNetBar.ButtonItem();
            this.btnToolReset = new DevComponents.DotNetBar.ButtonItem();
            this.btnToolCopy = new DevComponents.DotNetBar.ButtonItem();
            this.btnToolUndo = new DevComponents.DotNetBar.ButtonItem();
            this.btnToolRedo = new DevComponents.DotNetBar.ButtonItem();
            this.panelCurve = new System.Windows.Forms.Panel();
            this.cbCycleCount = new System.Windows.Forms.CheckBox();
            this.udCycle = new System.Windows.Forms.NumericUpDown();
            this.panelTitle.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTitle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.barTool)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.udCycle)).BeginInit();
            this.SuspendLayout();
            // 
            // panelTitle
            // 
            this.panelTitle.Controls.Add(this.udCycle);
            this.panelTitle.Controls.Add(this.cbCycleCount);
            this.panelTitle.Controls.Add(this.barTool);
            this.panelTitle.Size = new System.Drawing.Size(807, 49);
            this.panelTitle.Controls.SetChildIndex(this.pictureBoxTitle, 0);
            this.panelTitle.Controls.SetChildIndex(this.lblTitle, 0);
            this.panelTitle.Controls.SetChildIndex(this.barTool, 0);
            this.panelTitle.Controls.SetChildIndex(this.cbCycleCount, 0);
            this.panelTitle.Controls.SetChildIndex(this.udCycle, 0);
            // 
            // lblTitle
            // 
            this.lblTitle.Text = "CVWnd";
            // 
            // barTool
            // 
            this.barTool.AccessibleDescription = "工具栏 (barTool)";
            this.barTool.AccessibleName = "工具栏";
            this.barTool.AccessibleRole = System.Windows.Forms.AccessibleRole.ToolBar;
            this.barTool.BackColor = System.Drawing.Color.White;
            this.barTool.CanCustomize = false;
            this.barTool.DockLine = 1;
            this.barTool.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F);
            this.barTool.Items.AddRange(new DevComponents.DotNetBar.BaseItem[] {
            this.btnToolHand,
            this.btnToolArrow,
            this.btnToolZoom,
            this.btnToolFlex,
            this.btnToolReset,
            this.btnToolCopy,
            this.btnToolUndo,
            this.btnToolRedo});
            this.barTool.Location = new System.Drawing.Point(0, 20);
            this.barTool.Name = "barTool";
            this.barTool.Size = new System.Drawing.Size(222, 24);
            this.barTool.Stretch = true;
            this.barTool.Style = DevComponents.DotNetBar.eDotNetBarStyle.OfficeXP;
            this.barTool.TabIndex = 2;
            this.barTool.TabStop = false;
            this.barTool.Text = "工具栏";
            // 
            // btnToolHand
            // 
            this.btnToolHand.CanCustomize = false;
            this.btnToolHand.Enabled = false;
            this.btnToolHand.Image = ((System.Drawing.Image)(resources.GetObject("btnToolHand.Image")));
            this.btnToolHand.Name = "btnToolHand";
            this.btnToolHand.Click += new System.EventHandler(this.btnToolHand_Click);
            // 
            // btnToolArrow
            // 
            this.btnToolArrow.CanCustomize = false;
            this.btnToolArrow.Enabled = false;
            this.btnToolArrow.Image = ((System.Drawing.Image)(resources.GetObject("btnToolArrow.Image")));
            this.btnToolArrow.Name = "btnToolArrow";
            this.btnToolArrow.Click += new System.EventHandler(this.btnToolArrow_Click);
            // 
            // btnToolZoom
            // 
            this.btnToolZoom.CanCustomize = false;
            this.btnToolZoom.Enabled = false;
            this.btnToolZoom.Image = ((System.Drawing.Image)(resources.GetObject("btnToolZoom.Image")));
            this.btnToolZoom.Name = "btnToolZoom";
            this.btnToolZoom.Click += new System.EventHandler(this.btnToolZoom_Click);
            // 
            // btnToolFlex
            // 
            this.btnToolFlex.CanCustomize = false;
            this.btnToolFlex.Enabled = false;
            this.btnToolFlex.Image = ((System.Drawing.Image)(resources.GetObject("btnToolFlex.Image")));
            this.btnToolFlex.Name = "btnToolFlex";
            this.btnToolFlex.Click += new System.EventHandler(this.btnToolFlex_Click);
            // 
            // btnToolReset
            // 
            this.btnToolReset.BeginGroup = true;
            this.btnToolReset.CanCustomize = false;
            this.btnToolReset.Enabled = false;
            this.btnToolReset.Image = ((System.Drawing.Image)(resources.GetObject("btnToolReset.Image")));
            this.btnToolReset.Name = "btnToolReset";
            this.btnToolReset.Click += new System.EventHandler(this.btnToolReset_Click);
            // 
            // btnToolCopy
            // 
            this.btnToolCopy.CanCustomize = false;
            this.btnToolCopy.Enabled = false;
            this.btnToolCopy.Image = ((System.Drawing.Image)(resources.GetObject("btnToolCopy.Image")));
            this.btnToolCopy.Name = "btnToolCopy";
            this.btnToolCopy.Click += new System.EventHandler(this.btnToolCopy_Click);
            // 
            // btnToolUndo
            // 
            this.btnToolUndo.CanCustomize = false;
            this.btnToolUndo.Enabled = false;
            this.btnToolUndo.Image = ((System.Drawing.Image)(resources.GetObject("btnToolUndo.Image")));
            this.btnToolUndo.Name = "btnToolUndo";
            this.btnToolUndo.Click += new System.EventHandler(this.btnToolUndo_Click);
            // 
            // btnToolRedo
            // 
            this.btnToolRedo.CanCustomize = false;
            this.btnToolRedo.Enabled = false;
            this.btnToolRedo.Image = ((System.Drawing.Image)(resources.GetObject("btnToolRedo.Image")));
            this.btnToolRedo.Name = "btnToolRedo";
            this.btnToolRedo.Click += new System.EventHandler(this.btnToolRedo_Click);
            // 
            // panelCurve
            // 
            this.panelCurve.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panelCurve.Location = new System.Drawing.Point(3, 44);
            this.panelCurve.Name = "panelCurve";
            this.panelCurve.Size = new System.Drawing.Size(772, 558);
            this.panelCurve.TabIndex = 3;
            // 
            // cbCycleCount
            // 
            this.cbCycleCount.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.cbCycleCount.AutoSize = true;
            this.cbCycleCount.Location = new System.Drawing.Point(640, 25);
            this.cbCycleCount.Name = "cbCycleCount";
            this.cbCycleCount.Size = new System.Drawing.Size(75, 21);
            this.cbCycleCount.TabIndex = 6;
            this.cbCycleCount.Text = "循环次数";
            this.cbCycleCount.UseVisualStyleBackColor = true;
            this.cbCycleCount.CheckedChanged += new System.EventHandler(this.cbCycleCount_CheckedChanged);
            // 
            // udCycle
            // 
            this.udCycle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.udCycle.Enabled = false;
            this.udCycle.Location = new System.Drawing.Point(726, 23);
            this.udCycle.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.udCycle.Name = "udCycle";
            this.udCycle.Size = new System.Drawing.Size(73, 23);
            this.udCycle.TabIndex = 7;
            this.udCycle.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.udCycle.ValueChanged += new System.EventHandler(this.udCycle_ValueChanged);
            // 
            // CVCurveWnd
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(809, 606);
            this.Controls.Add(this.panelCurve);
            this.HeadHeight = 49;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(600, 450);
            this.Name = "CVCurveWnd";
            this.Text = "CVWnd";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CVWnd_FormClosing);
            this.Load += new System.EventHandler(this.CVWnd_Load);
            this.Controls.SetChildIndex(this.panelCurve, 0);
            this.Controls.SetChildIndex(this.panelTitle, 0);
            this.panelTitle.ResumeLayout(false);
            this.panelTitle.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxTitle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.barTool)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.udCycle)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevComponents.DotNetBar.Bar barTool;
        private DevComponents.DotNetBar.ButtonItem btnToolHand;
        private DevComponents.DotNetBar.ButtonItem btnToolArrow;
        private DevComponents.DotNetBar.ButtonItem btnToolZoom;
        private DevComponents.DotNetBar.ButtonItem btnToolFlex;
        private DevComponents.DotNetBar.ButtonItem btnToolReset;
        private DevComponents.DotNetBar.ButtonItem btnToolCopy;
        private DevComponents.DotNetBar.ButtonItem btnToolUndo;
        private DevComponents.DotNetBar.ButtonItem btnToolRedo;
        private System.Windows.Forms.Panel panelCurve;
        private System.Windows.Forms.CheckBox cbCycleCount;
        private System.Windows.Forms.NumericUpDown udCycle;
    }
}
