/*
 * Shows the template path and export folder in text boxes and fills the grid with one row per
 * DcirParamType from StepID1 to ChlInfo, reading each row's sheet, row and column from the config
 * lists. The browse buttons only change the text boxes. OK parses the grid, converts each number
 * back to its stored form and replaces all three lists together. Cancel changes nothing, because
 * the config is written only in btnOK_Click.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BTSDALib.DCIR;

namespace Common
{
    /// <summary>
    /// Report settings of the DCIR window ("Report set"): the Excel template the report is
    /// written into, the folder it is saved in, and for each exported value (SystemDA.DcirParamType)
    /// the sheet, first row and column it goes to. Numbers are shown from 1 and kept from 0, as
    /// DcirWnd reads them. The power column exists only in the DCIR-P report (IsDcirP). OK keeps
    /// the settings in the DcirConfig and saves it.
    /// </summary>
    public partial class DcirPortConfig : Form
    {
        /// <summary>
        /// The caller's DcirConfig. Load reads it, and btnOK_Click is the only place that writes to
        /// it.
        /// </summary>
        private readonly DcirConfig _config;

        public DcirPortConfig(DcirConfig config)
        {
            InitializeComponent();
            this.Icon = ProgramImage.Icon;
            _config = config;
            this.Text = Resource.Resource.reportSet;
            this.lblTemplate.Text = "Template";
            this.lblDir.Text = Resource.Resource.exportPath;
            this.colParam.HeaderText = string.Empty;
            this.colSheet.HeaderText = "Sheet";
            this.colRow.HeaderText = "Row";
            this.colCol.HeaderText = "Column";
            this.btnOK.Text = Resource.Resource.ok;
            this.btnCancel.Text = Resource.Resource.cancel;
        }

        /// <summary>
        /// Must be set before the form loads, because Load reads it while adding rows. A row hidden
        /// because of it stays in Rows, so OK still checks it and keeps its numbers.
        /// </summary>
        public bool IsDcirP { get; set; }

        private void DcirPortConfig_Load(object sender, EventArgs e)
        {
            this.txtTemplate.Text = _config.DcirTemplatePath;
            this.txtDir.Text = _config.DcirExportDir;
            // Rows are added in enum order, and OK rebuilds the lists in that same row order. Load
            // runs once per form, so the grid starts empty.
            for (SystemDA.DcirParamType t = SystemDA.DcirParamType.StepID1; t <= SystemDA.DcirParamType.ChlInfo; t++)
            {
                int n = this.dataGridViewParam.Rows.Add(ParamText(t), Shown(_config.DcirParamSheet, t), Shown(_config.DcirParamRow, t), Shown(_config.DcirParamCol, t));
                // The P row is shown only for the DCIR-P report. Every other type is always shown.
                this.dataGridViewParam.Rows[n].Visible = IsDcirP || t != SystemDA.DcirParamType.P;
            }
        }

        private static string ParamText(SystemDA.DcirParamType t)
        {
            switch (t)
            {
                case SystemDA.DcirParamType.StepID1:
                    return Resource.Resource.stepID + "1";
                case SystemDA.DcirParamType.StepID2:
                    return Resource.Resource.stepID + "2";
                case SystemDA.DcirParamType.Volt1:
                    return "V1";
                case SystemDA.DcirParamType.Volt2:
                    return "V2";
                case SystemDA.DcirParamType.Curr1:
                    return "I1";
                case SystemDA.DcirParamType.Curr2:
                    return "I2";
                case SystemDA.DcirParamType.Picture:
                    return Resource.Resource.graphh;
                case SystemDA.DcirParamType.ChlInfo:
                    return Resource.Resource.ChlInfo;
                // A type with no case of its own is labelled with its enum name in upper case, so
                // P shows as "P".
                default:
                    return t.ToString().ToUpperInvariant();
            }
        }

        private static string Shown(List<int> list, SystemDA.DcirParamType t)
        {
            // Uses the enum value as the list index. For a list [0, 2, 5], the type with value 1
            // shows "3". A type whose value is past the end of the list shows an empty cell, and
            // OK rejects an empty cell.
            return (int)t < list.Count ? (list[(int)t] + 1).ToString() : string.Empty;
        }

        private void btnTemplate_Click(object sender, EventArgs e)
        {
            // The dialog starts from the path now in the text box and offers only .xlsx files. The
            // text box changes only when the user picks a file.
            using (var dlg = new OpenFileDialog { Filter = "Excel (*.xlsx)|*.xlsx", FileName = this.txtTemplate.Text })
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    this.txtTemplate.Text = dlg.FileName;
                }
            }
        }

        private void btnDir_Click(object sender, EventArgs e)
        {
            // The dialog starts at the folder now typed in the box. Cancelling the dialog keeps
            // the old text.
            using (var dlg = new FolderBrowserDialog { SelectedPath = this.txtDir.Text })
            {
                if (dlg.ShowDialog(this) == DialogResult.OK)
                {
                    this.txtDir.Text = dlg.SelectedPath;
                }
            }
        }

        /// <summary>Every sheet, row and column must be a whole number from 1; otherwise nothing is kept.</summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            // All rows are parsed into these lists before _config is touched. A bad row therefore
            // returns with the config unchanged.
            var sheets = new List<int>();
            var rows = new List<int>();
            var cols = new List<int>();
            foreach (DataGridViewRow dgvRow in this.dataGridViewParam.Rows)
            {
                int nSheet, nRow, nCol;
                // Convert.ToString turns an empty cell into an empty string, which TryParse
                // rejects. A "0" fails the check for 1 or more, while "3" passes and is stored as
                // 2.
                if (!int.TryParse(Convert.ToString(dgvRow.Cells[colSheet.Index].Value), out nSheet) || nSheet < 1
                    || !int.TryParse(Convert.ToString(dgvRow.Cells[colRow.Index].Value), out nRow) || nRow < 1
                    || !int.TryParse(Convert.ToString(dgvRow.Cells[colCol.Index].Value), out nCol) || nCol < 1)
                {
                    // The message names the row's parameter text. The dialog stays open so the
                    // value can be corrected.
                    MessageBox.Show(string.Format("{0}: sheet, row and column must be whole numbers from 1.", dgvRow.Cells[colParam.Index].Value));
                    return;
                }
                sheets.Add(nSheet - 1);
                rows.Add(nRow - 1);
                cols.Add(nCol - 1);
            }
            // The paths are trimmed but not checked, so an empty or missing path is kept as it is.
            _config.DcirTemplatePath = this.txtTemplate.Text.Trim();
            _config.DcirExportDir = this.txtDir.Text.Trim();
            _config.DcirParamSheet = sheets;
            _config.DcirParamRow = rows;
            _config.DcirParamCol = cols;
            // Saving happens only after every field has been assigned. Setting DialogResult then
            // closes the modal dialog with OK.
            DcirConfig.SaveConfig();
            this.DialogResult = DialogResult.OK;
        }
    }
}
