namespace BTSDALib {
    partial class ParamSet {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose( bool disposing ) {
            if( disposing && ( components != null ) ) {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent() {
            this.advTree = new DevComponents.AdvTree.AdvTree();
            this.node1 = new DevComponents.AdvTree.Node();
            this.nodeConnector1 = new DevComponents.AdvTree.NodeConnector();
            this.elementStyle1 = new DevComponents.DotNetBar.ElementStyle();
            this.elementStyle2 = new DevComponents.DotNetBar.ElementStyle();
            ( (System.ComponentModel.ISupportInitialize)( this.advTree ) ).BeginInit();
            this.SuspendLayout();
            // 
            // advTree
            // 
            this.advTree.AccessibleRole = System.Windows.Forms.AccessibleRole.Outline;
            this.advTree.AllowDrop = true;
            this.advTree.AllowExternalDrop = false;
            this.advTree.BackColor = System.Drawing.SystemColors.Window;
            this.advTree.BackgroundStyle.Class = "TreeBorderKey";
            this.advTree.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.advTree.CellStyleDefault = this.elementStyle1;
            this.advTree.Dock = System.Windows.Forms.DockStyle.Fill;
            this.advTree.DragDropEnabled = false;
            this.advTree.ExpandWidth = 5;
            this.advTree.Location = new System.Drawing.Point( 0, 0 );
            this.advTree.Name = "advTree";
            this.advTree.Nodes.AddRange( new DevComponents.AdvTree.Node[] {
            this.node1} );
            this.advTree.NodesConnector = this.nodeConnector1;
            this.advTree.NodeStyle = this.elementStyle1;
            this.advTree.NodeStyleMouseOver = this.elementStyle2;
            this.advTree.NodeStyleSelected = this.elementStyle2;
            this.advTree.PathSeparator = ";";
            this.advTree.SelectionBox = false;
            this.advTree.SelectionBoxStyle = DevComponents.AdvTree.eSelectionStyle.FullRowSelect;
            this.advTree.Size = new System.Drawing.Size( 284, 484 );
            this.advTree.Styles.Add( this.elementStyle1 );
            this.advTree.Styles.Add( this.elementStyle2 );
            this.advTree.TabIndex = 0;
            this.advTree.Text = "advTree1";
            // 
            // node1
            // 
            this.node1.Expanded = true;
            this.node1.Name = "node1";
            this.node1.Text = "node1";
            // 
            // nodeConnector1
            // 
            this.nodeConnector1.LineColor = System.Drawing.SystemColors.ControlText;
            // 
            // elementStyle1
            // 
            this.elementStyle1.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.elementStyle1.Name = "elementStyle1";
            this.elementStyle1.TextColor = System.Drawing.SystemColors.ControlText;
            // 
            // elementStyle2
            // 
            this.elementStyle2.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this.elementStyle2.BackColor2 = System.Drawing.SystemColors.ActiveBorder;
            this.elementStyle2.BackColorGradientAngle = 90;
            this.elementStyle2.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.elementStyle2.Name = "elementStyle2";
            // 
            // ParamSet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF( 6F, 12F );
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size( 284, 484 );
            this.Controls.Add( this.advTree );
            this.Name = "CycleParamSet";
            this.Text = "循环层参数设置";
            this.Load += new System.EventHandler( this.CycleParamSet_Load );
            ( (System.ComponentModel.ISupportInitialize)( this.advTree ) ).EndInit();
            this.ResumeLayout( false );

        }

        private DevComponents.AdvTree.AdvTree advTree;
        private DevComponents.AdvTree.Node node1;
        private DevComponents.AdvTree.NodeConnector nodeConnector1;
        private DevComponents.DotNetBar.ElementStyle elementStyle1;
        private DevComponents.DotNetBar.ElementStyle elementStyle2;
    }
}
