/*
 * Shows the pulse DCIR settings of a shared DcirConfig in a dialog, lets the user edit them, and
 * on OK validates every field and writes it back into that same object. The constructor keeps both
 * config references and sets the captions. The Load handler fills the selectors and mirrors the
 * stored values into the controls. The CheckedChanged handlers switch text boxes between read-only
 * and editable and turn the pair editor on or off. btnOK_Click checks everything before its first
 * assignment, so a failed check leaves the config as it was and the dialog open.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using CommonCtrl;
using Common.SysSet;
using Common.Resource;
using Common;

namespace BTSDALib.DCIR
{
    public partial class DcirPPulseSet : Form
    {
        SysConfigParam _sysConfig;
        /// <summary>
        /// Load reads from this object and btnOK_Click assigns into it. OK replaces its two pulse
        /// lists with new ones rather than adding to them.
        /// </summary>
        DcirConfig _dcirConfig;
        /// <summary>
        /// The dialog edits the passed DcirConfig in place: OK writes into it, Cancel only closes.
        /// </summary>
        public DcirPPulseSet(SysConfigParam sysConfig, DcirConfig dcirConfig)
        {
            // InitializeComponent must run before RefreshLanguage, which sets Text on the controls
            // it creates.
            InitializeComponent();
            this.Icon = ProgramImage.Icon;
            _sysConfig = sysConfig;
            _dcirConfig = dcirConfig;
            // The captions are set here in the constructor, so they are in place before the Load
            // handler runs.
            RefreshLanguage();
        }

        /// <summary>
        /// The count selectors are filled and set before the text boxes, so that the stored values
        /// written further down come after any placeholder commas that a count change puts into the
        /// boxes.
        /// </summary>
        private void DcirPulseSet_Load(object sender, EventArgs e)
        {
            //
            for (int i = 0; i < 7; i++)
            {
                // The items are "1" to "7", so SelectedIndex i means a count of i + 1. btnOK_Click
                // depends on this: the item "3" is index 2, which requires three entries.
                cbV1ValueCount.Items.Add((i + 1).ToString());
                cbV2ValueCount.Items.Add((i + 1).ToString());
            }
            //
            cbV1ValueCount.Text = _dcirConfig.PulseDcirP1.Count.ToString();
            cbV2ValueCount.Text = _dcirConfig.PulseDcirP2.Count.ToString();
            //
            string v1List = string.Empty;
            string t1List = string.Empty;
            // The V1 options are check boxes, not radio buttons, so several entry types can be on
            // at once. Each stored entry checks its own box.
            foreach (DcrCndParam pram in _dcirConfig.PulseDcirP1)
            {
                // Only the type decides which box is checked. N is kept only for EveryRec and
                // MsRec, in the order the entries are stored.
                switch (pram.T)
                {
                    case DcrCndParam.type.FirstRecord:
                        rbV1FirstRecord.Checked = true;
                        break;
                    case DcrCndParam.type.EveryRec:
                        rbV1Seq.Checked = true;
                        v1List += pram.N.ToString();
                        break;
                    case DcrCndParam.type.MsRec:
                        rbV1Time.Checked = true;
                        t1List += pram.N.ToString();
                        break;
                    case DcrCndParam.type.LastRecord:
                        rbV1LastRecord.Checked = true;
                        break;
                }
                // A comma is appended for every entry whatever its type, so each number keeps its
                // position in the list. Example: FirstRecord then EveryRec 5 gives ",5,", which
                // becomes ",5" after trimming; the empty leading field is skipped when parsed on
                // OK.
                v1List += ",";
                t1List += ",";
            }
            // The box is filled only when at least one entry of its type was found. Otherwise it
            // keeps its current text.
            if (rbV1Seq.Checked)
            {
                txtV1Seq.Text = v1List.TrimEnd(',');
            }
            if (rbV1Time.Checked)
            {
                txtV1Time.Text = t1List.TrimEnd(',');
            }
            // The two strings are reset and reused for the V2 list, so no V1 numbers carry over.
            v1List = string.Empty;
            t1List = string.Empty;
            // Same loading as for V1, applied to PulseDcirP2 and the V2 controls.
            foreach (DcrCndParam pram in _dcirConfig.PulseDcirP2)
            {
                switch (pram.T)
                {
                    case DcrCndParam.type.FirstRecord:
                        rbV2FirstRecord.Checked = true;
                        break;
                    case DcrCndParam.type.EveryRec:
                        rbV2Seq.Checked = true;
                        v1List += pram.N.ToString();
                        break;
                    case DcrCndParam.type.MsRec:
                        rbV2Time.Checked = true;
                        t1List += pram.N.ToString();
                        break;
                    case DcrCndParam.type.LastRecord:
                        rbV2LastRecord.Checked = true;
                        break;
                }
                v1List += ",";
                t1List += ",";
            }
            if (rbV2Seq.Checked)
            {
                txtV2Seq.Text = v1List.TrimEnd(',');
            }
            if (rbV2Time.Checked)
            {
                txtV2Time.Text = t1List.TrimEnd(',');
            }
            //
            switch (_dcirConfig.PulseDcirPStepModee)
            {
                case SystemDA.PulseDcirStepMode.First:
                    rbFirstPulseStep.Checked = true;
                    break;
                case SystemDA.PulseDcirStepMode.Last:
                    rbLastPulseStep.Checked = true;
                    break;
                default:
                    rbAllPulseStep.Checked = true;
                    break;
            }
            //
            cbEnableFilter.Checked = _dcirConfig.PulseDcirPEnableFilter;
            // The accuracy is shown with the default ToString of the stored number. OK parses it
            // back with double.Parse.
            txtAccuracyRange.Text = _dcirConfig.PulseDcirPAccuracy.ToString();
            //
            switch (_dcirConfig.PulseDcirPRangeMode)
            {
                case SystemDA.PulseDcirRangeMode.Noi:
                    rbNoPulse.Checked = true;
                    txtNoPulse1.Text = _dcirConfig.PulseDcirPRangeNo1.ToString();
                    txtNoPulse2.Text = _dcirConfig.PulseDcirPRangeNo2.ToString();
                    break;
                case SystemDA.PulseDcirRangeMode.Custom:
                    rbCustomPulse.Checked = true;
                    break;
                default:
                    rbNearPulse.Checked = true;
                    break;
            }
            //
            cbFrontPulse.Items.Add(Resource.chg);
            cbFrontPulse.Items.Add(Resource.dchg);
            cbFrontPulse.Items.Add(Resource.Rest);
            // Both pulse selectors start at the second item, dchg.
            cbFrontPulse.SelectedIndex = 1;
            //
            cbNextPulse.Items.Add(Resource.chg);
            cbNextPulse.Items.Add(Resource.dchg);
            cbNextPulse.Items.Add(Resource.Rest);
            cbNextPulse.SelectedIndex = 1;
            //
            cbDcir.Checked = _dcirConfig.IsComputerPulseDcir;
            cbP.Checked = _dcirConfig.IsComputerPulseDcirP;
            //
            foreach (Tuple<SystemDA.ChgDchgMode, SystemDA.ChgDchgMode> value in _dcirConfig.ListCustomPulseDcirPTeam)
            {
                dataGridViewTeam.Rows.Add();
                dataGridViewTeam.Rows[dataGridViewTeam.RowCount - 1].Cells[0].Value = new PulseTeam(value.Item1, value.Item2);
            }
        }

        /// <summary>
        /// Sets every caption from the resource strings. It is called once, from the constructor.
        /// </summary>
        void RefreshLanguage()
        {
            this.Text = Resource.pulseDcir_P;
            gbV1.Text = Resource.frontPulseV1;
            rbV1FirstRecord.Text = Resource.FirstRecord;
            lblV1ValueCount.Text = Resource.paramCountSet;
            rbV1Seq.Text = Resource.The;
            lblV1Seq.Text = Resource.TRec;
            rbV1Time.Text = Resource.The;
            // The "ms" prefix is fixed text. Only the word after it comes from the resources.
            lblV1Time.Text = "ms" + Resource.Rec;
            rbV1LastRecord.Text = Resource.LastRecord;
            //
            gbV2.Text = Resource.nextPulseV2;
            rbV2FirstRecord.Text = Resource.FirstRecord;
            lblV2ValueCount.Text = Resource.paramCountSet;
            rbV2Seq.Text = Resource.The;
            lblV2Seq.Text = Resource.TRec;
            rbV2Time.Text = Resource.The;
            lblV2Time.Text = "ms" + Resource.Rec;
            rbV2LastRecord.Text = Resource.LastRecord;
            //
            gbPulseStepSelect.Text = Resource.pulseCheck;
            rbAllPulseStep.Text = Resource.allPulseStep;
            rbFirstPulseStep.Text = Resource.firstPulseStep;
            rbLastPulseStep.Text = Resource.lastPulseStep;
            //
            gbFilter.Text = Resource.AccuracyFilter;
            cbEnableFilter.Text = Resource.enableFilter;
            lblAccuracyRange.Text = Resource.AccuracyRange;
            //
            gbPulseRange.Text = Resource.pulseRangeCheck;
            rbNearPulse.Text = Resource.allNearPulse;
            rbNoPulse.Text = Resource.The;
            lblNoPulse1.Text = Resource.sectionat;
            lblNoPulse2.Text = Resource.sectionComputer;
            rbCustomPulse.Text = Resource.customPulse;
            lblFrontPulse.Text = Resource.frontPulse; ;
            lblNextPulse.Text = Resource.nextPulse;
            //
            cbDcir.Text = Resource.computerDcir;
            cbP.Text = Resource.computerDcirP;
            //
            btnAddTeam.Text = Resource.addTeam;
            btnDelTeam.Text = Resource.deleteTeam;
            btnOK.Text = Resource.ok;
            btnCancel.Text = Resource.cancel;
        }

        /// <summary>
        /// Builds the V1 and V2 entry lists, then checks the accuracy, the pulse numbers and the
        /// custom grid, and only after all of that writes into _dcirConfig and closes. Every failed
        /// check shows a message and returns. Parse exceptions end in the catch block.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                //
                List<DcrCndParam> v1List = new List<DcrCndParam>();
                if (rbV1FirstRecord.Checked)
                {
                    v1List.Add(new DcrCndParam() { T = DcrCndParam.type.FirstRecord });
                }
                if (rbV1Seq.Checked)
                {
                    // Split keeps empty fields. ",5" gives "" and "5", and only "5" becomes an
                    // entry.
                    string[] results = txtV1Seq.Text.Split(',');
                    foreach (string result in results)
                    {
                        // Blank fields between commas are skipped, so the placeholder commas from
                        // the count selector add nothing.
                        if (!string.IsNullOrWhiteSpace(result))
                        {
                            uint value = 0;
                            // TryParse into uint fails on a minus sign, a decimal point, or a
                            // number above uint's range. "-1" and "2.5" both show v1i1ValueErr and
                            // stop the save.
                            if (!uint.TryParse(result, out value))
                            {
                                MessageBox.Show(Resource.v1i1ValueErr);
                                return;
                            }
                            if (value < 0)
                            {
                                MessageBox.Show(Resource.v1i1ValueErr);
                                return;
                            }
                            v1List.Add(new DcrCndParam() { T = DcrCndParam.type.EveryRec, N = value });
                        }
                    }
                }
                if (rbV1Time.Checked)
                {
                    string[] results = txtV1Time.Text.Split(',');
                    foreach (string result in results)
                    {
                        if (!string.IsNullOrWhiteSpace(result))
                        {
                            uint value = 0;
                            if (!uint.TryParse(result, out value))
                            {
                                MessageBox.Show(Resource.v1i1ValueErr);
                                return;
                            }
                            if (value < 0)
                            {
                                MessageBox.Show(Resource.v1i1ValueErr);
                                return;
                            }
                            v1List.Add(new DcrCndParam() { T = DcrCndParam.type.MsRec, N = value });
                        }
                    }
                }
                if (rbV1LastRecord.Checked)
                {
                    v1List.Add(new DcrCndParam() { T = DcrCndParam.type.LastRecord });
                }
                //
                if (v1List.Count > cbV1ValueCount.SelectedIndex + 1)
                {
                    MessageBox.Show(string.Format(Resource1.V1I1CountErr, cbV1ValueCount.SelectedIndex + 1));
                    return;
                }
                if (v1List.Count < cbV1ValueCount.SelectedIndex + 1)
                {
                    MessageBox.Show(string.Format(Resource1.V1I1Error2, cbV1ValueCount.SelectedIndex + 1));
                    return;
                }
                //
                List<DcrCndParam> v2List = new List<DcrCndParam>();
                if (rbV2FirstRecord.Checked)
                {
                    v2List.Add(new DcrCndParam() { T = DcrCndParam.type.FirstRecord });
                }
                if (rbV2Seq.Checked)
                {
                    string[] results = txtV2Seq.Text.Split(',');
                    foreach (string result in results)
                    {
                        if (!string.IsNullOrWhiteSpace(result))
                        {
                            uint value = 0;
                            if (!uint.TryParse(result, out value))
                            {
                                MessageBox.Show(Resource.v2i2ValueErr);
                                return;
                            }
                            if (value < 0)
                            {
                                MessageBox.Show(Resource.v2i2ValueErr);
                                return;
                            }
                            v2List.Add(new DcrCndParam() { T = DcrCndParam.type.EveryRec, N = value });
                        }
                    }
                }
                if (rbV2Time.Checked)
                {
                    string[] results = txtV2Time.Text.Split(',');
                    foreach (string result in results)
                    {
                        if (!string.IsNullOrWhiteSpace(result))
                        {
                            uint value = 0;
                            if (!uint.TryParse(result, out value))
                            {
                                MessageBox.Show(Resource.v2i2ValueErr);
                                return;
                            }
                            if (value < 0)
                            {
                                MessageBox.Show(Resource.v2i2ValueErr);
                                return;
                            }
                            v2List.Add(new DcrCndParam() { T = DcrCndParam.type.MsRec, N = value });
                        }
                    }
                }
                if (rbV2LastRecord.Checked)
                {
                    v2List.Add(new DcrCndParam() { T = DcrCndParam.type.LastRecord });
                }
                //
                if (v2List.Count > cbV2ValueCount.SelectedIndex + 1)
                {
                    MessageBox.Show(string.Format(Resource1.V2I2CountErr, cbV2ValueCount.SelectedIndex + 1));
                    return;
                }
                if (v2List.Count < cbV2ValueCount.SelectedIndex + 1)
                {
                    MessageBox.Show(string.Format(Resource1.V2I2Error2, cbV2ValueCount.SelectedIndex + 1));
                    return;
                }
                //
                if (string.IsNullOrWhiteSpace(txtAccuracyRange.Text))
                {
                    MessageBox.Show(Resource.AccuracyRangeEmpty);
                    return;
                }
                // A non-numeric entry makes Parse throw, which lands in the catch below and shows
                // the exception message.
                if (BTS.IsZero(double.Parse(txtAccuracyRange.Text)))
                {
                    MessageBox.Show(Resource.AccuracyRangeZero);
                    return;
                }
                // The two pulse numbers are required only when the numbered range mode is chosen.
                int pulseNo1 = 0, pulseNo2 = 0;
                if (rbNoPulse.Checked)
                {
                    if (string.IsNullOrWhiteSpace(txtNoPulse1.Text))
                    {
                        MessageBox.Show(Resource.PulseRangeEmpty);
                        return;
                    }
                    if (string.IsNullOrWhiteSpace(txtNoPulse2.Text))
                    {
                        MessageBox.Show(Resource.PulseRangeEmpty);
                        return;
                    }
                    // int.Parse throws on anything that is not a whole number, and the catch shows
                    // that message. The two numbers are not compared with each other.
                    pulseNo1 = int.Parse(txtNoPulse1.Text);
                    pulseNo2 = int.Parse(txtNoPulse2.Text);
                }
                // Custom mode needs at least one pair in the grid.
                if (rbCustomPulse.Checked && dataGridViewTeam.RowCount <= 0)
                {
                    MessageBox.Show(Resource.StepTempEmpty);
                    return;
                }
                //
                _dcirConfig.PulseDcirP1 = v1List;
                _dcirConfig.PulseDcirP2 = v2List;
                // If none of the three step buttons is checked, the stored step mode keeps its old
                // value.
                if (rbAllPulseStep.Checked)
                {
                    _dcirConfig.PulseDcirPStepModee = SystemDA.PulseDcirStepMode.Normal;
                }
                else if (rbFirstPulseStep.Checked)
                {
                    _dcirConfig.PulseDcirPStepModee = SystemDA.PulseDcirStepMode.First;
                }
                else if (rbLastPulseStep.Checked)
                {
                    _dcirConfig.PulseDcirPStepModee = SystemDA.PulseDcirStepMode.Last;
                }
                _dcirConfig.PulseDcirPEnableFilter = cbEnableFilter.Checked;
                _dcirConfig.PulseDcirPAccuracy = double.Parse(txtAccuracyRange.Text);
                _dcirConfig.IsComputerPulseDcir = cbDcir.Checked;
                _dcirConfig.IsComputerPulseDcirP = cbP.Checked;
                // The pulse numbers are written only in Noi mode. In Near or Custom mode the old
                // PulseDcirPRangeNo1 and PulseDcirPRangeNo2 stay in the config.
                if (rbNearPulse.Checked)
                {
                    _dcirConfig.PulseDcirPRangeMode = SystemDA.PulseDcirRangeMode.Near;
                }
                else if (rbNoPulse.Checked)
                {
                    _dcirConfig.PulseDcirPRangeMode = SystemDA.PulseDcirRangeMode.Noi;
                    _dcirConfig.PulseDcirPRangeNo1 = pulseNo1;
                    _dcirConfig.PulseDcirPRangeNo2 = pulseNo2;
                }
                else if (rbCustomPulse.Checked)
                {
                    _dcirConfig.PulseDcirPRangeMode = SystemDA.PulseDcirRangeMode.Custom;
                    // The stored pairs are rebuilt from the grid only in custom mode. In the other
                    // modes the list keeps its previous contents.
                    _dcirConfig.ListCustomPulseDcirPTeam.Clear();
                    foreach (DataGridViewRow row in dataGridViewTeam.Rows)
                    {
                        PulseTeam cell = row.Cells[0].Value as PulseTeam;
                        // Rows whose cell does not hold a PulseTeam are skipped.
                        if (cell != null)
                        {
                            // Pairs are stored in grid order as (PreviousStep, NextStep), the form
                            // the Load handler reads back into PulseTeam cells.
                            _dcirConfig.ListCustomPulseDcirPTeam.Add(new
                                Tuple<SystemDA.ChgDchgMode, SystemDA.ChgDchgMode>(cell.PreviousStep, cell.NextStep));
                        }
                    }
                }
                this.Close();
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception exce)
            {
                // Parse errors end here. The message appears and the dialog stays open so the
                // value can be corrected.
                MessageBox.Show(exce.Message);
            }
        }

        /// <summary>
        /// Nothing is read from the controls here, so _dcirConfig keeps whatever it held when the
        /// dialog opened.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        private void rbV1Seq_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (rbV1Seq.Checked)
                {
                    // The text box is editable only while its box is checked; the designer starts
                    // it read-only.
                    txtV1Seq.ReadOnly = false;
                }
                else
                {
                    txtV1Seq.ReadOnly = true;
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("rbV1Seq_CheckedChanged {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Same rule as rbV1Seq_CheckedChanged, applied to the V1 millisecond list.
        /// </summary>
        private void rbV1Time_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (rbV1Time.Checked)
                {
                    txtV1Time.ReadOnly = false;
                }
                else
                {
                    txtV1Time.ReadOnly = true;
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("rbV1Time_CheckedChanged {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Same rule for the V2 sequence box.
        /// </summary>
        private void rbV2Seq_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (rbV2Seq.Checked)
                {
                    txtV2Seq.ReadOnly = false;
                }
                else
                {
                    txtV2Seq.ReadOnly = true;
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("rbV2Seq_CheckedChanged {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Same rule for the V2 millisecond box.
        /// </summary>
        private void rbV2Time_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (rbV2Time.Checked)
                {
                    txtV2Time.ReadOnly = false;
                }
                else
                {
                    txtV2Time.ReadOnly = true;
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("rbV2Time_CheckedChanged {0}", ex.ToString()));
            }
        }

        private void cbEnableFilter_CheckedChanged(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Both pulse-number boxes can be edited only in Noi mode. Their text is read on OK only
        /// when this button is checked, so text left in them under other modes is ignored.
        /// </summary>
        private void rbNoPulse_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (rbNoPulse.Checked)
                {
                    txtNoPulse1.ReadOnly = false;
                    txtNoPulse2.ReadOnly = false;
                }
                else
                {
                    txtNoPulse1.ReadOnly = true;
                    txtNoPulse2.ReadOnly = true;
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("rbNoPulse_CheckedChanged {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Grid rows stay in place when custom mode is turned off. Only the add and delete controls
        /// are disabled, and OK ignores the rows outside custom mode.
        /// </summary>
        private void rbCustomPulse_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (rbCustomPulse.Checked)
                {
                    cbFrontPulse.Enabled = true;
                    cbNextPulse.Enabled = true;
                    btnAddTeam.Enabled = true;
                    // The delete button is enabled only when the grid has a current row.
                    if (dataGridViewTeam.CurrentRow != null)
                    {
                        btnDelTeam.Enabled = true;
                    }
                }
                else
                {
                    cbFrontPulse.Enabled = false;
                    cbNextPulse.Enabled = false;
                    btnAddTeam.Enabled = false;
                    btnDelTeam.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("rbCustomPulse_CheckedChanged {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Removes every selected row, then enables the delete button again only if the grid still
        /// has a current row.
        /// </summary>
        private void btnDelTeam_Click(object sender, EventArgs e)
        {
            try
            {
                // Selected rows are copied first because removing rows while enumerating
                // SelectedRows would change that collection mid-loop.
                List<DataGridViewRow> row = new List<DataGridViewRow>();
                foreach (DataGridViewRow rows in dataGridViewTeam.SelectedRows)
                {
                    row.Add(rows);
                }
                foreach (DataGridViewRow r in row)
                {
                    dataGridViewTeam.Rows.Remove(r);
                }
                if (dataGridViewTeam.CurrentRow != null)
                {
                    btnDelTeam.Enabled = true;
                }
                else
                {
                    btnDelTeam.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("btnDelTeam_Click {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Adds one previous-step/next-step pair taken from the two selectors. An exact duplicate
        /// is rejected with a message and nothing is added.
        /// </summary>
        private void btnAddTeam_Click(object sender, EventArgs e)
        {
            try
            {
                // The cast relies on the items added on load being in the order chg, dchg, Rest,
                // matching the order of ChgDchgMode. Reordering the items changes the stored mode.
                SystemDA.ChgDchgMode teamFrontPulse = (SystemDA.ChgDchgMode)cbFrontPulse.SelectedIndex;
                SystemDA.ChgDchgMode teamNextPulse = (SystemDA.ChgDchgMode)cbNextPulse.SelectedIndex;
                //
                foreach (DataGridViewRow row in dataGridViewTeam.Rows)
                {
                    PulseTeam pulseTeam = row.Cells[0].Value as PulseTeam;
                    // A pair identical to one already in the grid is rejected. Pairs that differ
                    // only in order count as separate entries.
                    if (pulseTeam != null && pulseTeam.PreviousStep == teamFrontPulse && pulseTeam.NextStep == teamNextPulse)
                    {
                        MessageBox.Show(Resource.repeat);
                        return;
                    }
                }
                // The new row is filled the same way as rows added on load, with a PulseTeam in
                // its first cell.
                dataGridViewTeam.Rows.Add();
                dataGridViewTeam.Rows[dataGridViewTeam.RowCount - 1].Cells[0].Value = new PulseTeam(teamFrontPulse, teamNextPulse);

                // A row now exists, so delete is enabled whenever the grid reports a current row.
                if (dataGridViewTeam.CurrentRow != null)
                {
                    btnDelTeam.Enabled = true;
                }
                else
                {
                    btnDelTeam.Enabled = false;
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("btnAddTeam_Click {0}", ex.ToString()));
            }
        }

        private void cbV1ValueCount_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                string value = "";
                // Fills the box with one comma fewer than the chosen count, as placeholders. For
                // example, index 2 (three values) gives ",,". Any values already typed are
                // replaced.
                for (int i = 0; i < cbV1ValueCount.SelectedIndex; i++)
                {
                    value += ",";
                }
                // The count covers the whole V1 list, so the sequence box and the millisecond box
                // both get the same placeholders, even though usually only one of them is used.
                txtV1Seq.Text = value;
                txtV1Time.Text = value;
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("cbV1ValueCount_SelectedIndexChanged {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Same as cbV1ValueCount_SelectedIndexChanged for the V2 boxes. Index 0, a count of one,
        /// leaves both boxes empty.
        /// </summary>
        private void cbV2ValueCount_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                string value = "";
                for (int i = 0; i < cbV2ValueCount.SelectedIndex; i++)
                {
                    value += ",";
                }
                txtV2Seq.Text = value;
                txtV2Time.Text = value;
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("cbV1ValueCount_SelectedIndexChanged {0}", ex.ToString()));
            }
        }

        private void cbDcir_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Unchecking one of the two computation boxes checks the other, so the user cannot
                // clear both.
                if (!cbDcir.Checked)
                {
                    // Checking cbP here raises its own handler, which does nothing because cbP is
                    // now checked, so the two handlers do not call each other in a loop.
                    cbP.Checked = true;
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("cbV2ValueCount_SelectedIndexChanged {0}", ex.ToString()));
            }
        }

        /// <summary>
        /// Mirror of cbDcir_CheckedChanged: clearing cbP checks cbDcir.
        /// </summary>
        private void cbP_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!cbP.Checked)
                {
                    cbDcir.Checked = true;
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format("cbV2ValueCount_SelectedIndexChanged {0}", ex.ToString()));
            }
        }
    }
}
