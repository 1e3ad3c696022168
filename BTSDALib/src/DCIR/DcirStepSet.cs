/*
 * Lets the user edit a DcirConfig: how the V1/I1 and V2/I2 sample points are picked within a step,
 * and whether DCIR is computed on every adjacent step pair or only on listed (previous, next)
 * step-type pairs. The constructor keeps the passed-in config and localizes the control texts.
 * Load copies the config into the controls. The CheckedChanged and CurrentCellChanged handlers
 * keep the input boxes and buttons enabled to match the chosen options. OnAllpy validates the
 * controls and writes them back into the config that Config returns; Cancel closes without calling
 * it, so nothing is written.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BTSDALib.DCIR
{
    public partial class DcirStepSet : Form
    {
        /// <summary>
        /// The config being edited: the instance passed to the constructor, read by Load and
        /// written only by OnAllpy.
        /// </summary>
        private DcirConfig _dcirConfig = null;

        /// <summary>
        /// Returns that same instance, so after OnAllpy returns true a caller reads the edited
        /// values here.
        /// </summary>
        public DcirConfig Config
        {
            get
            {
                return _dcirConfig;
            }
        }

        public DcirStepSet(DcirConfig dcirConfig)
        {
            InitializeComponent();
            this.Icon = Common.ProgramImage.Icon;

            _dcirConfig = dcirConfig;
            // Runs after InitializeComponent so the resource strings replace the texts the
            // designer set on the controls.
            RefreshLanguage();
        }

        private void DcirStepSet_Load(object sender, EventArgs e)
        {
            // When the form is hosted as a child control instead of its own window, OK and Cancel
            // are hidden, and the public OnAllpy remains the way to commit the edits.
            if (!this.TopLevel)
            {
                this.btnOK.Visible = false;
                this.btnCancel.Visible = false;
            }

            // Checking a radio button fires its CheckedChanged handler, which enables the matching
            // text box the designer leaves disabled; the stored number is then copied into that
            // box.
            Common.SysSet.DcrCndParam dcr = _dcirConfig.Dcr1;
            switch (dcr.T)
            {
                case Common.SysSet.DcrCndParam.type.firstRec:
                    rbV1FirstRecord.Checked = true;
                    break;
                case Common.SysSet.DcrCndParam.type.seq:
                    rbV1Seq.Checked = true;
                    txtV1Seq.Text = dcr.N.ToString();
                    break;
                case Common.SysSet.DcrCndParam.type.time:
                    rbV1Time.Checked = true;
                    txtV1Time.Text = dcr.N.ToString();
                    break;
                case Common.SysSet.DcrCndParam.type.curr:
                    rbV1Curr.Checked = true;
                    // N holds the current percentage scaled by 1,000,000, the inverse of OnAllpy:
                    // a stored 99900000 shows as 99.9.
                    txtV1Curr.Text = ((double)dcr.N / 1000000).ToString();
                    break;
                case Common.SysSet.DcrCndParam.type.lastRec:
                    rbV1LastRecord.Checked = true;
                    break;
                // An unknown type checks no V1 button; OnAllpy then falls through to lastRec when
                // saving.
                default:
                    break;
            }

            dcr = _dcirConfig.Dcr2;
            switch (dcr.T)
            {
                case Common.SysSet.DcrCndParam.type.firstRec:
                    rbV2FirstRecord.Checked = true;
                    break;
                case Common.SysSet.DcrCndParam.type.seq:
                    rbV2Seq.Checked = true;
                    txtV2Seq.Text = dcr.N.ToString();
                    break;
                case Common.SysSet.DcrCndParam.type.time:
                    rbV2Time.Checked = true;
                    txtV2Time.Text = dcr.N.ToString();
                    break;
                case Common.SysSet.DcrCndParam.type.curr:
                    rbV2Curr.Checked = true;
                    txtV2Curr.Text = ((double)dcr.N / 1000000).ToString();
                    break;
                case Common.SysSet.DcrCndParam.type.lastRec:
                    rbV2LastRecord.Checked = true;
                    break;
            }

            // Exactly one of the two step-mode buttons is checked here, and its handler sets the
            // enabled state of the step combos and the team buttons.
            if (_dcirConfig.IsNearStepDcir)
            {
                rbNearStep.Checked = true;
            }
            else
            {
                rbCustomStep.Checked = true;
            }

            // Both combos get the same display texts in DcirSteps order, and btnAddTeam maps a
            // text back with GetStepType, so Text and GetStepType must round-trip. Setting index 0
            // below requires DcirSteps to be non-empty, otherwise it throws.
            foreach (Common.StepType.type type in Common.StepType.DcirSteps)
            {
                this.cbFrontStep.Items.Add(Common.StepType.Text(type));
                this.cbNextStep.Items.Add(Common.StepType.Text(type));
            }
            this.cbFrontStep.SelectedIndex = 0;
            this.cbNextStep.SelectedIndex = 0;

            // Each stored pair becomes one grid row whose single cell holds a StepTeam object, the
            // form that btnAddTeam and OnAllpy read back.
            foreach (Tuple<Common.StepType.type, Common.StepType.type> tuple in _dcirConfig.ListCustomDcrStepTeam)
            {
                this.dataGridViewTeam.Rows.Add();
                this.dataGridViewTeam.Rows[this.dataGridViewTeam.RowCount - 1].Cells[0].Value = new StepTeam(tuple.Item1, tuple.Item2);
            }
        }

        /// <summary> 刷新语言 </summary>
        private void RefreshLanguage()
        {
            this.Text = Common.Resource.Resource.stepDcir;

            this.rbV1FirstRecord.Text = Common.Resource.Resource.FirstRecord;
            this.rbV1Seq.Text = Common.Resource.Resource.The;
            this.lblV1Seq.Text = Common.Resource.Resource.TRec;
            this.rbV1Time.Text = Common.Resource.Resource.The;
            // The time labels get the literal "ms" prefix in front of the localized record text.
            this.lblV1Time.Text = "ms" + Common.Resource.Resource.Rec;
            this.rbV1LastRecord.Text = Common.Resource.Resource.LastRecord;

            this.rbV2FirstRecord.Text = Common.Resource.Resource.FirstRecord;
            this.rbV2Seq.Text = Common.Resource.Resource.The;
            this.lblV2Seq.Text = Common.Resource.Resource.TRec;
            this.rbV2Time.Text = Common.Resource.Resource.The;
            this.lblV2Time.Text = "ms" + Common.Resource.Resource.Rec;
            this.rbV2LastRecord.Text = Common.Resource.Resource.LastRecord;

            this.rbV1Curr.Text = Common.Resource.Resource.setCurr;
            this.rbV2Curr.Text = Common.Resource.Resource.setCurr;
            this.rbNearStep.Text = Common.Resource.Resource.nearStepDcir;
            this.rbCustomStep.Text = Common.Resource.Resource.customStepDicr;
            this.lblFrontStep.Text = Common.Resource.Resource.PreviousStep;
            this.lblNextStep.Text = Common.Resource.Resource.nextSteppp;
            this.btnDelTeam.Text = Common.Resource.Resource.deleteTeam;
            this.btnAddTeam.Text = Common.Resource.Resource.addTeam;
            this.btnOK.Text = Common.Resource.Resource.ok;
            this.btnCancel.Text = Common.Resource.Resource.cancel;
        }

        private void rbNearStep_CheckedChanged(object sender, EventArgs e)
        {
            // Only the checking side acts here; rbCustomStep's handler restores the controls when
            // the other mode is chosen. Near mode disables all team-list editing, including
            // delete.
            if (this.rbNearStep.Checked)
            {
                this.cbFrontStep.Enabled = false;
                this.cbNextStep.Enabled = false;
                this.btnDelTeam.Enabled = false;
                this.btnAddTeam.Enabled = false;
            }
        }

        private void rbCustomStep_CheckedChanged(object sender, EventArgs e)
        {
            if (this.rbCustomStep.Checked)
            {
                this.cbFrontStep.Enabled = true;
                this.cbNextStep.Enabled = true;
                // Delete is re-enabled only when the grid has a current cell, so with an empty
                // grid it stays disabled.
                if (this.dataGridViewTeam.CurrentCell != null)
                {
                    this.btnDelTeam.Enabled = true;
                }
                this.btnAddTeam.Enabled = true;
            }
        }

        private void dataGridViewTeam_CurrentCellChanged(object sender, EventArgs e)
        {
            try
            {
                // In near-step mode the delete button keeps whatever state rbNearStep set; in
                // custom mode it follows whether a current cell exists.
                if (this.rbCustomStep.Checked)
                {
                    if (this.dataGridViewTeam.CurrentCell == null) { this.btnDelTeam.Enabled = false; }
                    else { this.btnDelTeam.Enabled = true; }
                }
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("dataGridViewTeam_CurrentCellChanged {0}", ex.ToString()));
            }
        }


        private void rbV1Seq_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Each value box is editable only while its radio button is checked; the handler
                // runs on both check and uncheck, so choosing another option disables the box
                // again.
                this.txtV1Seq.Enabled = this.rbV1Seq.Checked;
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("rbV1Seq_CheckedChanged {0}", ex.ToString()));
            }
        }

        private void rbV1Time_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                this.txtV1Time.Enabled = this.rbV1Time.Checked;
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("rbV1Time_CheckedChanged {0}", ex.ToString()));
            }
        }

        private void rbV2Seq_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                this.txtV2Seq.Enabled = this.rbV2Seq.Checked;
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("rbV2Seq_CheckedChanged {0}", ex.ToString()));
            }
        }

        private void rbV2Time_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                this.txtV2Time.Enabled = this.rbV2Time.Checked;
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("rbV2Time_CheckedChanged {0}", ex.ToString()));
            }
        }

        private void btnDelTeam_Click(object sender, EventArgs e)
        {
            try
            {
                // Selected rows are copied into a list first, so rows are not removed from the
                // grid while SelectedRows is still being enumerated.
                var rowList = new List<DataGridViewRow>();
                foreach (DataGridViewRow item in this.dataGridViewTeam.SelectedRows)
                {
                    rowList.Add(item);
                }
                foreach (var item in rowList)
                {
                    this.dataGridViewTeam.Rows.Remove(item);
                }

            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("rbV2Time_CheckedChanged {0}", ex.ToString()));
            }
        }

        private void btnAddTeam_Click(object sender, EventArgs e)
        {
            try
            {
                // Combo texts are mapped back to step types so the duplicate check and the stored
                // StepTeam compare enum values rather than display strings.
                Common.StepType.type cmbFrontStepValue = Common.StepType.GetStepType(this.cbFrontStep.Text);

                Common.StepType.type cmbNextStepValue = Common.StepType.GetStepType(this.cbNextStep.Text);
                // The pair is ordered: (A, B) is rejected if already listed, but (B, A) is still
                // added as a separate team.
                foreach (DataGridViewRow row in dataGridViewTeam.Rows)
                {
                    var team = row.Cells[0].Value as StepTeam;
                    if (team != null && (team.PreviousStep == cmbFrontStepValue && team.NextStep == cmbNextStepValue))
                    {
                        MessageBox.Show(Common.Resource.Resource.repeat);
                        return;
                    }
                }
                this.dataGridViewTeam.Rows.Add();
                this.dataGridViewTeam.Rows[this.dataGridViewTeam.RowCount - 1].Cells[0].Value = new StepTeam(cmbFrontStepValue, cmbNextStepValue);
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("rbV2Time_CheckedChanged {0}", ex.ToString()));
            }
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // OnAllpy shows its own message and returns false on bad input, so the dialog
                // stays open for correction.
                if (OnAllpy())
                {
                    this.Close();
                    this.DialogResult = DialogResult.OK;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        public bool OnAllpy()
        {
            try
            {
                // Empty checks apply only to the option that is checked, V1 before V2; the first
                // failure shows its message and returns, so problems are reported one at a time.
                if (rbV1Seq.Checked && string.IsNullOrWhiteSpace(txtV1Seq.Text)) { MessageBox.Show(Common.Resource.Resource.DCRParV1I1RecordNoEmpty); return false; }
                if (rbV1Time.Checked && string.IsNullOrWhiteSpace(txtV1Time.Text)) { MessageBox.Show(Common.Resource.Resource.DCRParV1I1TimeNoEmpty); return false; }
                if (rbV1Curr.Checked && string.IsNullOrWhiteSpace(txtV1Curr.Text)) { MessageBox.Show(Common.Resource.Resource.DCRParV1I1CurrNoEmpty); return false; }

                if (rbV2Seq.Checked && string.IsNullOrWhiteSpace(txtV2Seq.Text)) { MessageBox.Show(Common.Resource.Resource.DCRParV2I2RecordNoEmpty); return false; }
                if (rbV2Time.Checked && string.IsNullOrWhiteSpace(txtV2Time.Text)) { MessageBox.Show(Common.Resource.Resource.DCRParV2I2TimeNoEmpty); return false; }
                if (rbV2Curr.Checked && string.IsNullOrWhiteSpace(txtV2Curr.Text)) { MessageBox.Show(Common.Resource.Resource.DCRParV2I2CurrNoEmpty); return false; }

                // Custom mode needs at least one team row; near mode ignores the grid.
                if (this.rbCustomStep.Checked && this.dataGridViewTeam.RowCount <= 0) { MessageBox.Show(Common.Resource.Resource.StepTempEmpty); return false; }

                // The checked values are parsed here first, so a bad entry throws before anything is written.
                if (rbV1Seq.Checked) { uint.Parse(txtV1Seq.Text); }
                if (rbV1Time.Checked) { uint.Parse(txtV1Time.Text); }
                if (rbV1Curr.Checked) { double.Parse(txtV1Curr.Text); }
                if (rbV2Seq.Checked) { uint.Parse(txtV2Seq.Text); }
                if (rbV2Time.Checked) { uint.Parse(txtV2Time.Text); }
                if (rbV2Curr.Checked) { double.Parse(txtV2Curr.Text); }

                // Writes go through dcr taken from Dcr1; for firstRec and lastRec only T is set
                // and N keeps its previous value.
                Common.SysSet.DcrCndParam dcr = _dcirConfig.Dcr1;
                if (rbV1FirstRecord.Checked)
                {
                    dcr.T = Common.SysSet.DcrCndParam.type.firstRec;
                }
                else if (rbV1Seq.Checked)
                {
                    dcr.T = Common.SysSet.DcrCndParam.type.seq;
                    dcr.N = uint.Parse(txtV1Seq.Text);
                }
                else if (rbV1Time.Checked)
                {
                    dcr.T = Common.SysSet.DcrCndParam.type.time;
                    dcr.N = uint.Parse(txtV1Time.Text);
                }
                else if (rbV1Curr.Checked)
                {
                    dcr.T = Common.SysSet.DcrCndParam.type.curr;
                    // The percentage is scaled by 1,000,000 and the cast drops any remaining
                    // fraction: 99.9 becomes 99900000, which Load divides back to 99.9.
                    dcr.N = (uint)(double.Parse(txtV1Curr.Text) * 1000000);
                }
                else
                {
                    // Reached for lastRec or when no V1 button is checked.
                    dcr.T = Common.SysSet.DcrCndParam.type.lastRec;
                }

                dcr = _dcirConfig.Dcr2;
                if (rbV2FirstRecord.Checked)
                {
                    dcr.T = Common.SysSet.DcrCndParam.type.firstRec;
                }
                else if (rbV2Seq.Checked)
                {
                    dcr.T = Common.SysSet.DcrCndParam.type.seq;
                    dcr.N = uint.Parse(txtV2Seq.Text);
                }
                else if (rbV2Time.Checked)
                {
                    dcr.T = Common.SysSet.DcrCndParam.type.time;
                    dcr.N = uint.Parse(txtV2Time.Text);
                }
                else if (rbV2Curr.Checked)
                {
                    dcr.T = Common.SysSet.DcrCndParam.type.curr;
                    dcr.N = (uint)(double.Parse(txtV2Curr.Text) * 1000000);
                }
                else
                {
                    dcr.T = Common.SysSet.DcrCndParam.type.lastRec;
                }

                // In near mode the custom list is left as it was, so its pairs reappear in the
                // grid if the form is opened again.
                if (rbNearStep.Checked)
                {
                    _dcirConfig.IsNearStepDcir = true;
                }
                else
                {
                    _dcirConfig.IsNearStepDcir = false;
                    // The list is cleared and rebuilt in grid row order; rows whose cell holds no
                    // StepTeam are skipped.
                    _dcirConfig.ListCustomDcrStepTeam.Clear();
                    foreach (DataGridViewRow row in this.dataGridViewTeam.Rows)
                    {
                        var dataSource1 = row.Cells[0].Value as StepTeam;
                        if (dataSource1 != null)
                        {
                            _dcirConfig.ListCustomDcrStepTeam.Add(new Tuple<Common.StepType.type, Common.StepType.type>(dataSource1.PreviousStep, dataSource1.NextStep));
                        }
                    }
                }

                return true;
            }
            catch (Exception eee)
            {
                // Any exception, such as a Parse failure on non-numeric text or a number beyond
                // uint range, is shown and reported as false.
                MessageBox.Show(eee.Message);
                return false;
            }
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closes without calling OnAllpy, so the config keeps its values.
            this.Close();
        }

        private void rbV1Curr_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Same enable rule as the sequence and time boxes, applied to the V1 current
                // percentage.
                this.txtV1Curr.Enabled = this.rbV1Curr.Checked;
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("rbV1Curr_CheckedChanged {0}", ex.ToString()));
            }
        }

        private void rbV2Curr_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Same enable rule for the V2 current percentage.
                this.txtV2Curr.Enabled = this.rbV2Curr.Checked;
            }
            catch (Exception ex)
            {
                Common.LogFile.LogErr(string.Format("rbV2Curr_CheckedChanged {0}", ex.ToString()));
            }
        }
    }
}
