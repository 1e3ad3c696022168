/*
 * Provides one editable range row with two combo boxes for start and end plus add and delete
 * buttons. The buttons raise Add and Del with the row itself as sender, so a host can tell which
 * row was clicked. A host calls OnApply to validate the text and then GetValue to read a
 * normalized range clamped to MaxCycleCount.
 */
using Common;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace BTSDALib
{
    public class CycleRangePanel : System.Windows.Forms.Panel
    {
        private System.Windows.Forms.Button btnDel;
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.ComboBox comboBoxTo;
        private System.Windows.Forms.Label lblTo;
        private System.Windows.Forms.ComboBox comboBoxFrom;
        private System.Windows.Forms.Label lblFrom;

        public event EventHandler Add;
        public event EventHandler Del;

        public string From
        {
            set { comboBoxFrom.Text = value; }
            get { return comboBoxFrom.Text; }
        }
        public string To
        {
            set { comboBoxTo.Text = value; }
            get { return comboBoxTo.Text; }
        }

        /// <summary>
        /// Each set rebuilds both drop-down lists to offer just "1" and, when the value is above 1,
        /// the maximum: 50 gives the items "1" and "50". Typed text is still allowed and is clamped
        /// in GetValue.
        /// </summary>
        public int MaxCycleCount
        {
            get { return _maxCycleCount; }
            set
            {
                _maxCycleCount = value;

                {
                    comboBoxFrom.Items.Clear();
                    comboBoxTo.Items.Clear();

                    comboBoxFrom.Items.Add("1");
                    comboBoxTo.Items.Add("1");

                    if (_maxCycleCount > 1)
                    {
                        comboBoxFrom.Items.Add(_maxCycleCount.ToString());
                        comboBoxTo.Items.Add(_maxCycleCount.ToString());
                    }
                }
            }
        }

        private int _maxCycleCount = 1;

        public CycleRangePanel()
        {
            InitializeComponent();
            lblFrom.Text = Common.Resource.Resource.from;
            lblTo.Text = Common.Resource.Resource.to;
        }
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CycleRangePanel));
            this.btnDel = new System.Windows.Forms.Button();
            this.btnAdd = new System.Windows.Forms.Button();
            this.comboBoxTo = new System.Windows.Forms.ComboBox();
            this.lblTo = new System.Windows.Forms.Label();
            this.comboBoxFrom = new System.Windows.Forms.ComboBox();
            this.lblFrom = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // btnDel
            // 
            this.btnDel.BackColor = System.Drawing.SystemColors.Control;
            this.btnDel.Image = ((System.Drawing.Image) (resources.GetObject("btnDel.Image")));
            this.btnDel.Location = new System.Drawing.Point(318, 9);
            this.btnDel.Name = "btnDel";
            this.btnDel.Size = new System.Drawing.Size(20, 20);
            this.btnDel.TabIndex = 13;
            this.btnDel.UseVisualStyleBackColor = true;
            this.btnDel.Click += new System.EventHandler(this.btnDel_Click);
            // 
            // btnAdd
            // 
            this.btnAdd.BackColor = System.Drawing.SystemColors.Control;
            this.btnAdd.Image = ((System.Drawing.Image) (resources.GetObject("btnAdd.Image")));
            this.btnAdd.Location = new System.Drawing.Point(10, 9);
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Size = new System.Drawing.Size(20, 20);
            this.btnAdd.TabIndex = 12;
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.btnAdd_Click);
            // 
            // comboBoxTo
            // 
            this.comboBoxTo.FormattingEnabled = true;
            this.comboBoxTo.Location = new System.Drawing.Point(217, 9);
            this.comboBoxTo.Name = "comboBoxTo";
            this.comboBoxTo.Size = new System.Drawing.Size(92, 20);
            this.comboBoxTo.TabIndex = 11;
            // 
            // lblTo
            // 
            this.lblTo.AutoSize = true;
            this.lblTo.Location = new System.Drawing.Point(181, 14);
            this.lblTo.Name = "lblTo";
            this.lblTo.Size = new System.Drawing.Size(17, 12);
            this.lblTo.TabIndex = 10;
            this.lblTo.Text = "到";
            // 
            // comboBoxFrom
            // 
            this.comboBoxFrom.FormattingEnabled = true;
            this.comboBoxFrom.Location = new System.Drawing.Point(71, 9);
            this.comboBoxFrom.Name = "comboBoxFrom";
            this.comboBoxFrom.Size = new System.Drawing.Size(92, 20);
            this.comboBoxFrom.TabIndex = 9;
            // 
            // lblFrom
            // 
            this.lblFrom.AutoSize = true;
            this.lblFrom.Location = new System.Drawing.Point(39, 14);
            this.lblFrom.Name = "lblFrom";
            this.lblFrom.Size = new System.Drawing.Size(17, 12);
            this.lblFrom.TabIndex = 8;
            this.lblFrom.Text = "从";
            // 
            // CycleRangePanel
            // 
            this.ClientSize = new System.Drawing.Size(351, 41);
            this.Controls.Add(this.btnDel);
            this.Controls.Add(this.lblFrom);
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.comboBoxFrom);
            this.Controls.Add(this.comboBoxTo);
            this.Controls.Add(this.lblTo);
            this.Name = "CycleRangePanel";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Passes this row, not the button, as the sender.
        /// </summary>
        private void btnAdd_Click(object sender, EventArgs e)
        {
            if (Add != null)
            {
                Add(this, e);
            }
        }

        /// <summary>
        /// Passes this row as the sender so the host can remove this exact row.
        /// </summary>
        private void btnDel_Click(object sender, EventArgs e)
        {
            if (Del != null)
            {
                Del(this, e);
            }
        }


        /// <summary>
        /// Accepts blank text or a whole number that fits UInt32 in each box; otherwise it shows a
        /// message and returns false. Range order and size are left to GetValue.
        /// </summary>
        public bool OnApply()
        {
            UInt32 value = 0;
            if (!string.IsNullOrWhiteSpace(comboBoxFrom.Text) && !UInt32.TryParse(comboBoxFrom.Text, out value))
            {
                MessageBox.Show(Common.Resource.Resource.pleaseValidNumber);
                return false;
            }
            if (!string.IsNullOrWhiteSpace(comboBoxTo.Text) && !UInt32.TryParse(comboBoxTo.Text, out value))
            {
                MessageBox.Show(Common.Resource.Resource.pleaseValidNumber);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns Point.Empty if either box is blank. Otherwise each value that fails to parse as
        /// an int, or is zero or negative, becomes 1; values above MaxCycleCount are clamped to it;
        /// and start and end are swapped if they are reversed. With MaxCycleCount 100, "0" and
        /// "500" give (1,100), and "7" and "3" give (3,7).
        /// </summary>
        public Point GetValue()
        {
            if (string.IsNullOrWhiteSpace(comboBoxFrom.Text) || string.IsNullOrWhiteSpace(comboBoxTo.Text))
            {
                return Point.Empty;
            }

            int from = 0, to = 0;
            Int32.TryParse(comboBoxFrom.Text, out from);
            Int32.TryParse(comboBoxTo.Text, out to);

            if (from <= 0) { from = 1; }
            if (to <= 0) { to = 1; }

            {//防止输入过大的数
                if (from > _maxCycleCount) { from = _maxCycleCount; }
                if (to > _maxCycleCount) { to = _maxCycleCount; }
            }

            // The swap makes X never exceed Y, which the host's merge relies on when it sorts by
            // X.
            if (from > to)
            {
                int temp = from;
                from = to;
                to = temp;
            }

            return new Point(from, to);
        }
    }
}
