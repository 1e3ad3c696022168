/*
 * Loads a CustomReportParam into three grids, five per-table column lists and a working curve
 * list, and writes them back only through SaveConfig. The five column lists in _columns outlive
 * the single column grid that shows one of them at a time. Switching tables in comboBoxColumns
 * first copies the grid's ticks and titles back into the list last shown, then refills the grid
 * from the chosen list. SaveConfig repeats that copy before it reads anything, so edits in the
 * table still on screen are kept. Curve edits go through a LineChartConfig dialog and replace the
 * working list only when it returns OK.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Common.Nda;
using AxisType = Common.Nda.Curve.AxisType;
using DataType = Common.Nda.Curve.DataType;

namespace Common
{
    /// <summary>
    /// Designer of the custom report, shown beside ExportWnd while the custom report kind is
    /// chosen. It edits a CustomReportParam: which tables the report has (name, first row), which
    /// columns each table has in which order and under which title, where units go, the cycle and
    /// step ranges, the table of a text export, and the report's curves. Edits stay in the window
    /// until SaveConfig writes them into the CustomReportParam.
    /// Closing only hides the window; it is disposed once EnableDispose is set.
    /// </summary>
    public partial class ExportCustom : Form
    {
        /// <summary>One offered column: its value (AxisType, ChlInfo or aux DataType), whether it is exported and its own title.</summary>
        private class ColumnRow
        {
            /// <summary>
            /// Holds the boxed T of the list it came from; Checked casts it back to T, and Columns
            /// matches it against saved entries and title keys.
            /// </summary>
            public object Value;
            public string Name;
            public bool Checked;
            /// <summary>
            /// Empty when no title is stored; SaveConfig only keeps titles of tables 1 to 3, whose
            /// param dictionaries receive them.
            /// </summary>
            public string Title;
        }

        /// <summary>Rows of the table grid, in this order.</summary>
        private enum TableRow
        {
            /// <summary>
            /// SetRecordChecked and SaveConfig cast these values to row indexes of
            /// dataGridViewTable, so this order must match the nine-entry arrays built in
            /// LoadParam.
            /// </summary>
            Unit,
            ChlInfo,
            Cycle,
            Step,
            Record,
            Aux,
            Curve,
            Free,
            Log
        }

        /// <summary>The aux sheets a report can have (the sheets AuxDataType.TypeToDataType sends aux values to).</summary>
        private static readonly AuxDataType.DataType[] AllAuxSheet =
        {
            AuxDataType.DataType.VOLTAGE, AuxDataType.DataType.TEMPERATURE, AuxDataType.DataType.PRESSURE,
            AuxDataType.DataType.IR, AuxDataType.DataType.Electric, AuxDataType.DataType.SMBus,
            AuxDataType.DataType.DBC, AuxDataType.DataType.CustomVar, AuxDataType.DataType.DF
        };

        /// <summary>
        /// Read in LoadParam and written only by SaveConfig; until then the window's edits live in
        /// the grids, _columns and _listCurve.
        /// </summary>
        private readonly CustomReportParam _param;
        /// <summary>
        /// One list per entry of comboBoxColumns, whose index equals the array index: 0 channel
        /// info, 1 cycle, 2 step, 3 record, 4 aux sheets.
        /// </summary>
        private readonly List<ColumnRow>[] _columns = new List<ColumnRow>[5];
        /// <summary>
        /// A new list made in LoadParam from Clone of each param curve; it is handed to the param
        /// only in SaveConfig.
        /// </summary>
        private List<CurveParam> _listCurve;
        /// <summary>
        /// Index of the list the column grid shows; -1 until the first table switch, which tells
        /// ReadColumnGrid there is nothing to read yet.
        /// </summary>
        private int _shownColumns = -1;
        /// <summary>
        /// Backing fields of CycleCount and StepCount; they are only displayed, never used to check
        /// the ranges.
        /// </summary>
        private int _cycleCount;
        private int _stepCount;

        /// <summary>
        /// The window opens at pos (the right edge of ExportWnd). file is the test to be exported;
        /// the window offers the same choices for every test.
        /// </summary>
        public ExportCustom(Point pos, CustomReportParam param, IBTSFile file)
        {
            // Must run first: every control touched by RefreshLanguage and LoadParam is created
            // here.
            InitializeComponent();
            this.Icon = ProgramImage.Icon;
            this.StartPosition = FormStartPosition.Manual;
            this.Location = pos;
            _param = param;
            RefreshLanguage();
            // LoadParam sets comboBoxColumns.SelectedIndex, which fires the change handler and
            // fills the column grid before the window is shown.
            LoadParam();
        }

        /// <summary>When false, closing the window only hides it.</summary>
        public bool EnableDispose { get; set; }

        /// <summary>Start mode of the program (the report layout some modes use is chosen by the export).</summary>
        public SystemSet.StartMode StartMode { get; set; }

        /// <summary>Number of cycles of the test, shown beside the ranges.</summary>
        public int CycleCount
        {
            get { return _cycleCount; }
            set
            {
                // Setting either count rewrites lblCount at once through ShowCount.
                _cycleCount = value;
                ShowCount();
            }
        }

        /// <summary>Number of steps of the test, shown beside the ranges.</summary>
        public int StepCount
        {
            get { return _stepCount; }
            set
            {
                _stepCount = value;
                ShowCount();
            }
        }

        private void RefreshLanguage()
        {
            this.Text = Resource.Resource.customRpt;
            this.colTableCheck.HeaderText = Resource.Resource.export;
            this.colTableKind.HeaderText = "Table";
            this.colTableName.HeaderText = "Sheet name";
            this.colStartRow.HeaderText = "First row";
            this.colCheck.HeaderText = Resource.Resource.export;
            this.colItem.HeaderText = "Column";
            this.colTitle.HeaderText = "Title";
            this.checkBoxUnitInTable.Text = "Units in the tables";
            this.checkBoxUnitAppendTitle.Text = "Unit after the column title";
            this.checkBoxUnitList.Text = "Unit list";
            this.colRange.HeaderText = string.Empty;
            this.colAllCycle.HeaderText = Resource.Resource.allCycle;
            this.colCycleFrom.HeaderText = Resource.Resource.cycleLayer + " " + Resource.Resource.from;
            this.colCycleTo.HeaderText = Resource.Resource.to;
            this.colAllStep.HeaderText = "All steps";
            this.colStepFrom.HeaderText = Resource.Resource.stepLayer + " " + Resource.Resource.from;
            this.colStepTo.HeaderText = Resource.Resource.to;
            this.colAllStepType.HeaderText = "All step types";
            this.colChg.HeaderText = Resource.Resource.chg;
            this.colDChg.HeaderText = Resource.Resource.dchg;
            this.lblTxtType.Text = "Text file table";
            this.btnCurve.Text = Resource.Resource.CurveSet;
        }

        private void LoadParam()
        {
            // The nine entries of tableKinds, has, names and startRows follow TableRow order;
            // entry i becomes row i of the table grid.
            string[] tableKinds =
            {
                Resource.Resource.unit, Resource.Resource.ChlInfo, Resource.Resource.cycleLayer, Resource.Resource.stepLayer,
                Resource.Resource.recordLayer, Resource.Resource.auxChl, Resource.Resource.graphh, Resource.Resource.freeData, Resource.Resource.log
            };
            bool[] has = { _param.HasUnit, _param.HasChlInfo, _param.HasCycle, _param.HasStep, _param.HasRecord, _param.HasAux, _param.HasCurve, _param.HasFree, _param.HasLog };
            string[] names =
            {
                _param.UnitTableName, _param.ChlInfoTableName, _param.CycleTableName, _param.StepTableName, _param.RecordTableName,
                _param.AuxTableName, _param.CurveTableName, _param.FreeTableName, _param.LogTableName
            };
            // Only the cycle, step, record and aux tables have a first row; an empty text marks
            // the others, and their cell is made read-only below.
            string[] startRows = { "", "", _param.CycleDataStartRow.ToString(), _param.StepDataStartRow.ToString(), _param.DetailDataStartRow.ToString(), _param.AuxDataStartRow.ToString(), "", "", "" };
            for (int i = 0; i < tableKinds.Length; i++)
            {
                int n = this.dataGridViewTable.Rows.Add(has[i], tableKinds[i], names[i], startRows[i]);
                this.dataGridViewTable.Rows[n].Cells[colStartRow.Index].ReadOnly = startRows[i].Length == 0;
            }

            // Channel info and aux sheets pass no title dictionary, so every title of theirs
            // starts empty.
            _columns[0] = Columns(_param.ListChlInfo, CustomReportParam.AllChlInfo, t => t.ToString(), null);
            _columns[1] = Columns(_param.ListCycleDisplay, Nda.Curve.AllCycleAxis, Nda.Curve.Text, _param.DicCycleDisplayTitle);
            _columns[2] = Columns(_param.ListStepDisplay, Nda.Curve.AllStepAxis, Nda.Curve.Text, _param.DicStepDisplayTitle);
            _columns[3] = Columns(_param.ListDetailDisplay, Nda.Curve.AllDetailAxis, Nda.Curve.Text, _param.DicDetailDisplayTitle);
            _columns[4] = Columns(_param.ListAuxDataType, AllAuxSheet, AuxDataType.ToString, null);
            // Entries 1 to 5 of tableKinds, so combo index 0 is channel info and matches
            // _columns[0], index 4 the aux sheets.
            this.comboBoxColumns.Items.AddRange(new object[] { tableKinds[1], tableKinds[2], tableKinds[3], tableKinds[4], tableKinds[5] });
            // The index moves from -1 to 1, so the handler fires; with _shownColumns still -1 it
            // reads nothing and shows the cycle columns.
            this.comboBoxColumns.SelectedIndex = 1;

            this.checkBoxUnitInTable.Checked = _param.UnitInTable;
            this.checkBoxUnitAppendTitle.Checked = _param.UnitAppendTitle;
            this.checkBoxUnitList.Checked = _param.DisplayUnitList;

            // Row 0 holds the cycle and step ranges, row 1 the record table's ranges; SaveConfig
            // reads them back by these row numbers and the cells in this column order.
            this.dataGridViewRange.Rows.Add(Resource.Resource.cycleLayer + "/" + Resource.Resource.stepLayer,
                _param.AllCycle, _param.CycleFrom, _param.CycleTo, _param.AllStep, _param.StepFrom, _param.StepTo,
                _param.AllStepType, _param.ChgStepType, _param.DChgStepType);
            this.dataGridViewRange.Rows.Add(Resource.Resource.recordLayer,
                _param.AllCycleInRecord, _param.CycleFromInRecord, _param.CycleToInRecord, _param.AllStepInRecord, _param.StepFromInRecord, _param.StepToInRecord,
                _param.AllStepTypeInRecord, _param.ChgStepTypeInRecord, _param.DChgStepTypeInRecord);

            this.comboBoxTxtType.Items.AddRange(new object[] { Resource.Resource.cycleLayer, Resource.Resource.stepLayer, Resource.Resource.recordLayer });
            // Step maps to 1, Detail to 2, and any other type, Cycle included, to 0; SaveConfig
            // uses the reverse table.
            this.comboBoxTxtType.SelectedIndex = _param.CustomTxtType == DataType.Step ? 1 : _param.CustomTxtType == DataType.Detail ? 2 : 0;

            _listCurve = _param.ListCurve.Select(c => c.Clone()).ToList();
        }

        /// <summary>The exported columns first, in their saved order, then the other offered ones.</summary>
        private static List<ColumnRow> Columns<T>(IEnumerable<T> saved, IEnumerable<T> all, Func<T, string> name, Dictionary<T, string> titles)
        {
            var list = new List<ColumnRow>();
            // Saved values come first in their own order, then each value of all not saved, e.g.
            // saved {C, A} and all {A, B, C} give C, A, B with C and A ticked. A saved value
            // missing from all still gets a row, and one saved twice gets two.
            foreach (T t in saved.Concat(all.Where(a => !saved.Contains(a))))
            {
                string title = null;
                // No dictionary, or no entry for this value, gives an empty title instead of null.
                if (titles == null || !titles.TryGetValue(t, out title))
                {
                    title = string.Empty;
                }
                list.Add(new ColumnRow { Value = t, Name = name(t), Checked = saved.Contains(t), Title = title });
            }
            return list;
        }

        private void comboBoxColumns_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Must run before _shownColumns changes, so the grid's edits go into the list the grid
            // was filled from, not into the newly chosen one.
            ReadColumnGrid();
            _shownColumns = this.comboBoxColumns.SelectedIndex;
            // The grid is rebuilt from the list, so row i always matches list entry i.
            this.dataGridViewColumn.Rows.Clear();
            foreach (ColumnRow row in _columns[_shownColumns])
            {
                this.dataGridViewColumn.Rows.Add(row.Checked, row.Name, row.Title);
            }
            // Only the cycle, step and record columns have titles of their own.
            this.colTitle.ReadOnly = _shownColumns == 0 || _shownColumns == 4;
        }

        /// <summary>Keeps the ticks and titles of the shown table.</summary>
        private void ReadColumnGrid()
        {
            if (_shownColumns < 0)
            {
                return;
            }
            // Commits a cell still being edited; without it, a tick or title typed last would not
            // yet be in the cell's Value.
            this.dataGridViewColumn.EndEdit();
            List<ColumnRow> list = _columns[_shownColumns];
            // Rows map to entries by position, which holds because the grid was filled from this
            // list and users can neither add nor delete rows.
            for (int i = 0; i < list.Count; i++)
            {
                DataGridViewRow dgvRow = this.dataGridViewColumn.Rows[i];
                // Convert.ToBoolean turns an empty cell into false.
                list[i].Checked = Convert.ToBoolean(dgvRow.Cells[colCheck.Index].Value);
                // An empty cell gives an empty title.
                list[i].Title = Convert.ToString(dgvRow.Cells[colTitle.Index].Value) ?? string.Empty;
            }
        }

        /// <summary>A main data and aux merge needs the record table.</summary>
        public void SetRecordChecked()
        {
            // Only ticks the record table; it never unticks it, and the param changes only when
            // SaveConfig runs.
            this.dataGridViewTable.Rows[(int)TableRow.Record].Cells[colTableCheck.Index].Value = true;
        }

        /// <summary>Text and CSV files hold one table (chosen here); Excel and PDF hold the ticked tables.</summary>
        public void SetTxtMode(SystemDA.ExportFileType t)
        {
            // In text mode the table grid is disabled and the combo box picks the one table; Excel
            // and PDF use the ticks of the table grid.
            bool bText = t == SystemDA.ExportFileType.txt || t == SystemDA.ExportFileType.csv;
            this.comboBoxTxtType.Enabled = bText;
            this.dataGridViewTable.Enabled = !bText;
        }

        public void MovingFormPos(Point pt)
        {
            this.Location = pt;
        }

        private void ShowCount()
        {
            // Gives e.g. cycle count 12 and step count 40 as the two labels with 12 and 40 after
            // their colons.
            this.lblCount.Text = string.Format("{0}: {1}   {2}: {3}", Resource.Resource.cycleCount, _cycleCount, Resource.Resource.stepCount, _stepCount);
        }

        private void btnCurve_Click(object sender, EventArgs e)
        {
            // Record values against a record value, or cycle values against the cycle number.
            var yAxis = new Dictionary<AxisType, AxisType[]>();
            // Each record axis may be plotted against every other record axis, e.g. record axes A,
            // B, C give A the choices B and C.
            foreach (AxisType x in Nda.Curve.AllDetailAxis)
            {
                yAxis[x] = Nda.Curve.AllDetailAxis.Where(t => t != x).ToArray();
            }
            // Set after the loop, so if CycleIndex is also a record axis its entry is replaced by
            // all cycle axes.
            yAxis[AxisType.CycleIndex] = Nda.Curve.AllCycleAxis.ToArray();
            // The dialog is disposed after it closes, whatever it returns.
            using (var wnd = new LineChartConfig())
            {
                wnd.YAxis = yAxis;
                // The dialog starts from the working list's entries; on Cancel _listCurve stays as
                // it was.
                wnd.ListCurve.AddRange(_listCurve);
                if (wnd.ShowDialog(this) == DialogResult.OK)
                {
                    // The dialog's list becomes the working list; the param itself changes only in
                    // SaveConfig.
                    _listCurve = wnd.ListCurve;
                }
            }
        }

        /// <summary>Writes the window's choices into the CustomReportParam.</summary>
        public void SaveConfig()
        {
            // Pulls the shown table's grid edits into _columns first; without it, edits made since
            // the last table switch would be lost.
            ReadColumnGrid();
            DataGridViewRowCollection tables = this.dataGridViewTable.Rows;
            Func<TableRow, bool> has = r => Convert.ToBoolean(tables[(int)r].Cells[colTableCheck.Index].Value);
            Func<TableRow, string> name = r => Convert.ToString(tables[(int)r].Cells[colTableName.Index].Value) ?? string.Empty;
            Func<TableRow, int, int> startRow = (r, old) =>
            {
                int n;
                // A text that is not a whole number above zero keeps the old value, e.g. '0' or
                // 'abc' keep it and '3' gives 3; read-only rows are never asked.
                return int.TryParse(Convert.ToString(tables[(int)r].Cells[colStartRow.Index].Value), out n) && n > 0 ? n : old;
            };
            _param.HasUnit = has(TableRow.Unit);
            _param.HasChlInfo = has(TableRow.ChlInfo);
            _param.HasCycle = has(TableRow.Cycle);
            _param.HasStep = has(TableRow.Step);
            _param.HasRecord = has(TableRow.Record);
            _param.HasAux = has(TableRow.Aux);
            _param.HasCurve = has(TableRow.Curve);
            _param.HasFree = has(TableRow.Free);
            _param.HasLog = has(TableRow.Log);
            _param.UnitTableName = name(TableRow.Unit);
            _param.ChlInfoTableName = name(TableRow.ChlInfo);
            _param.CycleTableName = name(TableRow.Cycle);
            _param.StepTableName = name(TableRow.Step);
            _param.RecordTableName = name(TableRow.Record);
            _param.AuxTableName = name(TableRow.Aux);
            _param.CurveTableName = name(TableRow.Curve);
            _param.FreeTableName = name(TableRow.Free);
            _param.LogTableName = name(TableRow.Log);
            _param.CycleDataStartRow = startRow(TableRow.Cycle, _param.CycleDataStartRow);
            _param.StepDataStartRow = startRow(TableRow.Step, _param.StepDataStartRow);
            _param.DetailDataStartRow = startRow(TableRow.Record, _param.DetailDataStartRow);
            _param.AuxDataStartRow = startRow(TableRow.Aux, _param.AuxDataStartRow);

            // T is given for tables 0 and 4 because their null dictionary leaves nothing to infer
            // it from.
            _param.ListChlInfo = Checked<CustomReportParam.ChlInfo>(0, null);
            // Checked clears and refills the param's own title dictionary for tables 1 to 3 before
            // returning the ticked list.
            _param.ListCycleDisplay = Checked(1, _param.DicCycleDisplayTitle);
            _param.ListStepDisplay = Checked(2, _param.DicStepDisplayTitle);
            _param.ListDetailDisplay = Checked(3, _param.DicDetailDisplayTitle);
            _param.ListAuxDataType = Checked<AuxDataType.DataType>(4, null);

            _param.UnitInTable = this.checkBoxUnitInTable.Checked;
            _param.UnitAppendTitle = this.checkBoxUnitAppendTitle.Checked;
            _param.DisplayUnitList = this.checkBoxUnitList.Checked;

            // Row 0 feeds the cycle and step ranges; row 1, with the same column layout, feeds the
            // InRecord ranges below.
            DataGridViewCellCollection cells = this.dataGridViewRange.Rows[0].Cells;
            _param.AllCycle = Convert.ToBoolean(cells[colAllCycle.Index].Value);
            // Any whole number is taken, with no check against CycleCount or StepCount; other text
            // keeps the old value.
            _param.CycleFrom = RangeValue(cells[colCycleFrom.Index], _param.CycleFrom);
            _param.CycleTo = RangeValue(cells[colCycleTo.Index], _param.CycleTo);
            _param.AllStep = Convert.ToBoolean(cells[colAllStep.Index].Value);
            _param.StepFrom = RangeValue(cells[colStepFrom.Index], _param.StepFrom);
            _param.StepTo = RangeValue(cells[colStepTo.Index], _param.StepTo);
            _param.AllStepType = Convert.ToBoolean(cells[colAllStepType.Index].Value);
            _param.ChgStepType = Convert.ToBoolean(cells[colChg.Index].Value);
            _param.DChgStepType = Convert.ToBoolean(cells[colDChg.Index].Value);
            cells = this.dataGridViewRange.Rows[1].Cells;
            _param.AllCycleInRecord = Convert.ToBoolean(cells[colAllCycle.Index].Value);
            _param.CycleFromInRecord = RangeValue(cells[colCycleFrom.Index], _param.CycleFromInRecord);
            _param.CycleToInRecord = RangeValue(cells[colCycleTo.Index], _param.CycleToInRecord);
            _param.AllStepInRecord = Convert.ToBoolean(cells[colAllStep.Index].Value);
            _param.StepFromInRecord = RangeValue(cells[colStepFrom.Index], _param.StepFromInRecord);
            _param.StepToInRecord = RangeValue(cells[colStepTo.Index], _param.StepToInRecord);
            _param.AllStepTypeInRecord = Convert.ToBoolean(cells[colAllStepType.Index].Value);
            _param.ChgStepTypeInRecord = Convert.ToBoolean(cells[colChg.Index].Value);
            _param.DChgStepTypeInRecord = Convert.ToBoolean(cells[colDChg.Index].Value);

            DataType[] txtTypes = { DataType.Cycle, DataType.Step, DataType.Detail };
            // A SelectedIndex of -1 falls back to Cycle through Math.Max; 0, 1 and 2 reverse the
            // mapping made in LoadParam.
            _param.CustomTxtType = txtTypes[Math.Max(0, this.comboBoxTxtType.SelectedIndex)];
            // The param takes the working list object itself; a later curve dialog swaps
            // _listCurve for another list, which reaches the param only at the next SaveConfig.
            _param.ListCurve = _listCurve;
        }

        /// <summary>The ticked columns of table index in grid order; titles go into the given dictionary.</summary>
        private List<T> Checked<T>(int index, Dictionary<T, string> titles)
        {
            // Titles are rebuilt from scratch: only ticked columns with a non-blank title keep
            // one, trimmed, e.g. '  Volt ' becomes 'Volt', and an unticked column loses its title.
            if (titles != null)
            {
                titles.Clear();
                foreach (ColumnRow row in _columns[index].Where(r => r.Checked && !string.IsNullOrWhiteSpace(r.Title)))
                {
                    titles[(T)row.Value] = row.Title.Trim();
                }
            }
            // The result follows grid order, which is the order columns are saved and later
            // offered first.
            return _columns[index].Where(r => r.Checked).Select(r => (T)r.Value).ToList();
        }

        /// <summary>A cycle or step number; text that is no number keeps the old value.</summary>
        private static int RangeValue(DataGridViewCell cell, int old)
        {
            int n;
            // Unlike the start rows, zero and negative numbers are accepted here.
            return int.TryParse(Convert.ToString(cell.Value), out n) ? n : old;
        }

        private void ExportCustom_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Cancelling the close keeps the form with its unsaved edits, so the next showing
            // continues where the user stopped.
            if (!EnableDispose)
            {
                this.Hide();
                e.Cancel = true;
            }
        }
    }
}
