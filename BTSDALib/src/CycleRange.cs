/*
 * Edits a list of inclusive cycle ranges, with one CycleRangePanel row per range; each range is a
 * Point with X as start and Y as end. The caller sets MaxCycleCount and ListRange before showing
 * the dialog, and Load builds one row per existing range. The rows' Add and Del events insert or
 * remove rows and resize the form. On OK every row is validated, blank rows are skipped, and the
 * rest are sorted and merged back into the same ListRange list, which is then the dialog's result.
 */
using Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;


namespace BTSDALib
{
    public class CycleRange : Form
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private CycleRangePanel panelCycle;
        private System.Windows.Forms.Panel panelButton;

        /// <summary>
        /// Upper bound handed to every row on Load and on Add; rows clamp entered values to it.
        /// </summary>
        public int MaxCycleCount
        {
            set { _maxCycleCount = value; }
            get { return _maxCycleCount; }
        }
        /// <summary>
        /// Holds the input ranges that prefill the rows and the output after OK; OK clears and
        /// refills this same list instance, so the caller's list object is changed in place.
        /// </summary>
        public List<Point> ListRange
        {
            set { _listRange = value; }
            get { return _listRange; }
        }

        private int _maxCycleCount = 1;

        private List<Point> _listRange = new List<Point>();
        /// <summary>
        /// Rows in display order, top first; panelCycle starts as the first entry.
        /// </summary>
        private List<CycleRangePanel> _listRangePanel = new List<CycleRangePanel>();

        public CycleRange()
        {
            InitializeComponent();
            this.Icon = ProgramImage.Icon;

            RefreshLanguage();
        }

        /// <summary>
        /// Replaces the designer's fixed captions with localized resource strings.
        /// </summary>
        void RefreshLanguage()
        {
            this.Text = Common.Resource.Resource.cycleDisplayRangeSet;
            btnOK.Text = Common.Resource.Resource.ok;
            btnCancel.Text = Common.Resource.Resource.cancel;
        }

        private void CycleRange_Load(object sender, EventArgs e)
        {
            // The button panel goes first and the rows follow in reverse order, because Top
            // docking places the last-added control highest, so the rows show in _listRangePanel
            // order.
            List<System.Windows.Forms.Panel> listPanel = new List<System.Windows.Forms.Panel>();
            listPanel.Add(panelButton);
            listPanel.Add(panelCycle);
            _listRangePanel.Add(panelCycle);

            // With no input ranges the designer row stays blank.
            if (_listRange.Count > 0)
            {
                panelCycle.From = _listRange[0].X.ToString();
                panelCycle.To = _listRange[0].Y.ToString();
            }
            panelCycle.MaxCycleCount = MaxCycleCount;

            // Ranges after the first get new rows sized like the designer row and wired to the
            // same handlers; Insert(1, ...) puts each one ahead of the previous row, which keeps
            // the reversed order.
            for (int i = 1; i < _listRange.Count; i++)
            {
                CycleRangePanel panel = new CycleRangePanel();
                panel.Size = panelCycle.Size;
                panel.Dock = System.Windows.Forms.DockStyle.Top;
                panel.From = _listRange[i].X.ToString();
                panel.To = _listRange[i].Y.ToString();
                panel.Add += panelCycle_Add;
                panel.Del += panelCycle_Del;
                panel.MaxCycleCount = MaxCycleCount;

                listPanel.Insert(1, panel);
                _listRangePanel.Add(panel);
            }

            // The designer size fits one row, and each further range adds one row height: 3 ranges
            // add 2 × panelCycle.Height, while 0 or 1 ranges add nothing.
            this.Height += (Math.Max(_listRange.Count, 1) - 1) * panelCycle.Height;

            // Controls are removed and re-added in listPanel order so that the docking order is
            // set.
            this.Controls.Clear();
            foreach (var panel in listPanel)
            {
                this.Controls.Add(panel);
            }
        }

        private void btnOK_Click(object sender, EventArgs arg)
        {
            #region 参数设置
            // A row with non-numeric text stops the whole OK and leaves ListRange untouched; that
            // row shows its own message.
            foreach (var panel in _listRangePanel)
            {
                if (!panel.OnApply())
                {
                    return;
                }
            }

            List<Point> list = new List<Point>();
            // Rows with a blank From or To return Point.Empty and are left out.
            foreach (var panel in _listRangePanel)
            {
                Point p = panel.GetValue();
                if (!p.IsEmpty)
                {
                    list.Add(p);
                }
            }
            if (list.Count <= 0)
            {
                MessageBox.Show(Common.Resource.Resource.paramEmpty);
                return;
            }

            // Sorting by start lets a single pass compare each range only with the last kept one.
            list = list.OrderBy(table => table.X).ToList();

            _listRange.Clear();


            // list has at least one element here because of the empty check above.
            Point last = list[0];
            _listRange.Add(last);

            // Against a kept (1,5): (3,8) extends it to (1,8), (6,9) joins it to (1,9), (5,9) is
            // kept as a separate range, (5,5) is dropped, and (2,4) lies inside and is dropped.
            for (int i = 1; i < list.Count; i++)
            {
                // Inclusive ranges that touch are joined by taking the newer end; Point is a
                // struct, so last is a copy and has to be written back into the last kept slot.
                if (list[i].X == last.Y + 1)
                {
                    last.Y = list[i].Y;
                    _listRange[_listRange.Count - 1] = last;
                }
                else if (list[i].X > last.Y)
                {
                    _listRange.Add(list[i]);
                    last = _listRange[_listRange.Count - 1];
                }
                else if (list[i].X == last.Y)
                {
                    if (list[i].X != list[i].Y)
                    {
                        _listRange.Add(list[i]);
                        last = _listRange[_listRange.Count - 1];
                    }
                }
                else if (list[i].Y > last.Y)
                {
                    last.Y = list[i].Y;
                    _listRange[_listRange.Count - 1] = last;
                }
            }

            #endregion

            // This point is reached only after validation and merging; Cancel closes without
            // touching ListRange.
            this.Close();
            this.DialogResult = System.Windows.Forms.DialogResult.OK;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }


        /// <summary>
        /// Inserts an empty row right below the row whose add button was clicked, up to 20 rows; a
        /// sender that isn't in _listRangePanel is ignored. All controls are re-added, the button
        /// panel first and then the rows from last to first, so docking shows the new order, and
        /// the form grows by one row. Exceptions are logged, not thrown.
        /// </summary>
        private void panelCycle_Add(object sender, EventArgs e)
        {
            try
            {
                if (_listRangePanel.Count >= 20) { return; }

                CycleRangePanel panel = sender as CycleRangePanel;
                if (panel == null) { return; }

                int index = _listRangePanel.IndexOf(panel);
                if (index < 0) { return; }

                CycleRangePanel p = new CycleRangePanel();
                p.Size = panelCycle.Size;
                p.MaxCycleCount = MaxCycleCount;
                p.Dock = DockStyle.Top;
                p.Add += panelCycle_Add;
                p.Del += panelCycle_Del;

                _listRangePanel.Insert(index + 1, p);

                this.Controls.Clear();
                this.Controls.Add(panelButton);
                for (int i = _listRangePanel.Count - 1; i >= 0; i--)
                {
                    this.Controls.Add(_listRangePanel[i]);
                }

                this.Height += panelCycle.Height;
            }
            catch (Exception ec)
            {
                LogFile.LogErr("panelCycle_Add " + ec.ToString());
            }
        }


        /// <summary>
        /// Removes the clicked row and shrinks the form by that row's height; the last remaining
        /// row can't be removed. Exceptions are logged.
        /// </summary>
        private void panelCycle_Del(object sender, EventArgs e)
        {
            try
            {
                if (_listRangePanel.Count <= 1) { return; }

                CycleRangePanel panel = sender as CycleRangePanel;
                if (panel == null) { return; }

                this.Controls.Remove(panel);
                _listRangePanel.Remove(panel);

                this.Height -= panel.Height;
            }
            catch (Exception ec)
            {
                LogFile.LogErr("panelCycle_Del " + ec.ToString());
            }
        }

        /// <summary>
        /// Releases the designer components and then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: one row docked on top above a button panel that fills the rest, 350
        /// wide; RefreshLanguage replaces the captions set here.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.panelCycle = new CycleRangePanel();
            this.panelButton = new System.Windows.Forms.Panel();
            this.panelButton.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Location = new System.Drawing.Point(80, 17);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 2;
            this.btnOK.Text = "确定";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Location = new System.Drawing.Point(191, 17);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 3;
            this.btnCancel.Text = "取消";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // panelCycle
            // 
            this.panelCycle.Dock = System.Windows.Forms.DockStyle.Top;
            this.panelCycle.From = "";
            this.panelCycle.Location = new System.Drawing.Point(0, 0);
            this.panelCycle.MaxCycleCount = 1;
            this.panelCycle.Name = "panelCycle";
            this.panelCycle.Size = new System.Drawing.Size(350, 39);
            this.panelCycle.TabIndex = 8;
            this.panelCycle.To = "";
            this.panelCycle.Add += new System.EventHandler(this.panelCycle_Add);
            this.panelCycle.Del += new System.EventHandler(this.panelCycle_Del);
            // 
            // panelButton
            // 
            this.panelButton.Controls.Add(this.btnCancel);
            this.panelButton.Controls.Add(this.btnOK);
            this.panelButton.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelButton.Location = new System.Drawing.Point(0, 39);
            this.panelButton.Name = "panelButton";
            this.panelButton.Size = new System.Drawing.Size(350, 58);
            this.panelButton.TabIndex = 9;
            // 
            // CycleRange
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(350, 97);
            this.Controls.Add(this.panelButton);
            this.Controls.Add(this.panelCycle);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CycleRange";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "循环显示范围设置";
            this.Load += new System.EventHandler(this.CycleRange_Load);
            this.panelButton.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
