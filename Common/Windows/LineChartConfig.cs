using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using AxisType = Common.Nda.Curve.AxisType;

namespace Common
{
    /// <summary>
    /// Edits a list of curves: for each curve the X value, the Y values drawn against it, its
    /// title and whether it is shown. The caller fills ListCurve and, after OK, takes ListCurve
    /// back; the window edits copies, so Cancel leaves the caller's curves unchanged.
    /// YAxis gives for each offered X value the Y values allowed with it; without it the record
    /// values are offered for both.
    /// </summary>
    public partial class LineChartConfig : Form
    {
        /// <summary>A value that can be drawn as a Y line: an axis type, or an aux channel by key.</summary>
        protected class YItem
        {
            public AxisType T;
            public long AuxKey;
            public AuxDataType.type AuxType;
            public string Name;

            public override string ToString()
            {
                return Name;
            }
        }

        private bool _isFilling;

        public LineChartConfig()
        {
            InitializeComponent();
            this.Icon = ProgramImage.Icon;
            this.Text = Resource.Resource.CurveSet;
            this.lblX.Text = "X";
            this.lblY.Text = "Y";
            this.lblTitle.Text = "Title";
            this.checkBoxShow.Text = "Show";
            this.btnAdd.Text = "Add";
            this.btnDelete.Text = Resource.Resource.delete;
            this.btnOK.Text = Resource.Resource.ok;
            this.btnCancel.Text = Resource.Resource.cancel;
        }

        public List<CurveParam> ListCurve { get; } = new List<CurveParam>();

        /// <summary>The X values offered (keys) and the Y values allowed with each.</summary>
        public Dictionary<AxisType, AxisType[]> YAxis { get; set; }

        private void LineChartConfig_Load(object sender, EventArgs e)
        {
            for (int i = 0; i < ListCurve.Count; i++)
            {
                ListCurve[i] = ListCurve[i].Clone();
            }
            foreach (AxisType t in XAxes())
            {
                this.comboBoxX.Items.Add(new Nda.Curve.AxisTypeItem { T = t });
            }
            RefreshCurveList(0);
        }

        private List<AxisType> XAxes()
        {
            return YAxis != null ? YAxis.Keys.ToList() : Nda.Curve.AllDetailAxis;
        }

        /// <summary>The Y values that may be drawn against x.</summary>
        protected virtual List<YItem> GetYItems(AxisType x)
        {
            IEnumerable<AxisType> list = YAxis != null && YAxis.ContainsKey(x) ? YAxis[x] : Nda.Curve.AllDetailAxis.Where(t => t != x);
            return list.Select(t => new YItem { T = t, Name = Nda.Curve.Text(t) }).ToList();
        }

        private CurveParam SelectedCurve
        {
            get { return this.listBoxCurve.SelectedItem as CurveParam; }
        }

        private void RefreshCurveList(int nSelect)
        {
            this.listBoxCurve.Items.Clear();
            foreach (CurveParam curve in ListCurve)
            {
                this.listBoxCurve.Items.Add(curve);
            }
            if (nSelect >= 0 && nSelect < ListCurve.Count)
            {
                this.listBoxCurve.SelectedIndex = nSelect;
            }
            ShowCurve();
        }

        private void ShowCurve()
        {
            CurveParam curve = SelectedCurve;
            this.panelCurve.Enabled = curve != null;
            if (curve == null)
            {
                return;
            }
            _isFilling = true;
            this.comboBoxX.SelectedIndex = XAxes().IndexOf(curve.XType);
            this.txtTitle.Text = curve.LabelName;
            this.checkBoxShow.Checked = curve.IsShow;
            this.checkedListBoxY.Items.Clear();
            foreach (YItem item in GetYItems(curve.XType))
            {
                this.checkedListBoxY.Items.Add(item, curve.ListYLine.Any(line => IsLineOf(line, item)));
            }
            _isFilling = false;
        }

        private static bool IsLineOf(CurveLineParam line, YItem item)
        {
            // Channels of one aux key may carry several value types.
            return line.AxisType == item.T && line.AuxKey == item.AuxKey && (item.AuxKey == 0 || line.AuxDataType == item.AuxType);
        }

        private void listBoxCurve_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (!_isFilling)
            {
                ShowCurve();
            }
        }

        private void btnAdd_Click(object sender, EventArgs e)
        {
            List<AxisType> xAxes = XAxes();
            ListCurve.Add(new CurveParam { XType = xAxes.Count > 0 ? xAxes[0] : AxisType.Time });
            RefreshCurveList(ListCurve.Count - 1);
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            int index = this.listBoxCurve.SelectedIndex;
            if (index >= 0)
            {
                ListCurve.RemoveAt(index);
                RefreshCurveList(Math.Min(index, ListCurve.Count - 1));
            }
        }

        /// <summary>Lines that are not allowed with the new X value are dropped.</summary>
        private void comboBoxX_SelectedIndexChanged(object sender, EventArgs e)
        {
            CurveParam curve = SelectedCurve;
            if (_isFilling || curve == null || this.comboBoxX.SelectedIndex < 0)
            {
                return;
            }
            curve.XType = XAxes()[this.comboBoxX.SelectedIndex];
            List<YItem> items = GetYItems(curve.XType);
            curve.ListYLine.RemoveAll(line => !items.Any(item => IsLineOf(line, item)));
            UpdateCurveText();
            ShowCurve();
        }

        /// <summary>A new line goes on the next of the Y axes Y1..Y4 and takes the next default colour.</summary>
        private void checkedListBoxY_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            CurveParam curve = SelectedCurve;
            if (_isFilling || curve == null)
            {
                return;
            }
            YItem item = (YItem)this.checkedListBoxY.Items[e.Index];
            curve.ListYLine.RemoveAll(line => IsLineOf(line, item));
            if (e.NewValue == CheckState.Checked)
            {
                string[] yAxes = { YAxisType.Y1, YAxisType.Y2, YAxisType.Y3, YAxisType.Y4 };
                int n = curve.ListYLine.Count;
                curve.ListYLine.Add(new CurveLineParam
                {
                    AxisType = item.T,
                    AuxKey = item.AuxKey,
                    AuxDataType = item.AuxType,
                    YAxisType = yAxes[n % yAxes.Length],
                    Color = DefaultColor.Colors[n % DefaultColor.Colors.Count]
                });
            }
            UpdateCurveText();
        }

        private void txtTitle_TextChanged(object sender, EventArgs e)
        {
            if (!_isFilling && SelectedCurve != null)
            {
                SelectedCurve.LabelName = this.txtTitle.Text;
                UpdateCurveText();
            }
        }

        private void checkBoxShow_CheckedChanged(object sender, EventArgs e)
        {
            if (!_isFilling && SelectedCurve != null)
            {
                SelectedCurve.IsShow = this.checkBoxShow.Checked;
            }
        }

        /// <summary>Shows the changed name of the selected curve in the list.</summary>
        private void UpdateCurveText()
        {
            _isFilling = true;
            int index = this.listBoxCurve.SelectedIndex;
            this.listBoxCurve.Items[index] = this.listBoxCurve.Items[index];
            _isFilling = false;
        }
    }
}
