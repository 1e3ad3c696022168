/*
 * Edits the DCIR and P calculation settings held in a DcirConfig through a dialog. The constructor
 * stores the config and localizes the captions. The Load handler fills the count combos, the two
 * condition groups (V1/I1 and V2/I2), the step-mode radio buttons and the step-pair grid from the
 * config. CheckedChanged handlers enable each text box only while its checkbox is checked, and
 * enable the pair controls only in custom mode. btnOK_Click parses and validates both groups and
 * the pair list, and writes to the config only after every check passes; Cancel closes without
 * writing anything.
 */
using Common.Resource;
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CommonCtrl;
using Common;
using Common.SysSet;

namespace BTSDALib.DCIR
{
    public partial class DcirPStepSet : Form
    {
        /// <summary>
        /// System configuration handed in by the caller and kept for the life of the form.
        /// </summary>
        private SysConfigParam _sysConfig;

        /// <summary>
        /// Configuration object this dialog reads in DcirStepSet_Load and changes in place in
        /// btnOK_Click; nothing else in the form assigns it.
        /// </summary>
        private DcirConfig _dcirConfig;

        /// <summary>
        /// DcirPStepSet
        /// </summary>
        /// <param name="sysConfig"></param>
        /// <param name="dcirConfig"></param>
        public DcirPStepSet(
            SysConfigParam sysConfig, DcirConfig dcirConfig)
        {
            // Must run first, because RefreshLanguage and the Load handler write to controls that
            // InitializeComponent creates.
            InitializeComponent();

            this.Icon = ProgramImage.Icon;

            _sysConfig = sysConfig;
            _dcirConfig = dcirConfig;

            // Replaces the designer's fixed Chinese captions with the current resource strings
            // before the form is shown.
            RefreshLanguage();
        }

        /// <summary>
        /// Fills every control from _dcirConfig. The order of steps matters: each count combo is
        /// set before its text boxes are filled, because changing the combo's selection runs
        /// cbV1ValueCount_SelectedIndexChanged or cbV2ValueCount_SelectedIndexChanged, and those
        /// handlers overwrite all three text boxes with placeholder commas.
        /// </summary>
        private void DcirStepSet_Load(object sender, EventArgs e)
        {
            string strSeq1 = string.Empty, strTime1 = string.Empty, strCurr1 = string.Empty;
            string strSeq2 = string.Empty, strTime2 = string.Empty, strCurr2 = string.Empty;

            // Offers counts 1 to 7, so SelectedIndex is always the count minus one; btnOK_Click
            // depends on this mapping.
            for (int i = 0; i < 7; ++i)
            {
                cbV1ValueCount.Items.Add((i + 1).ToString());
                cbV2ValueCount.Items.Add((i + 1).ToString());
            }

            // Selecting the matching item raises SelectedIndexChanged, which resets the V1 text
            // boxes; the loop below then writes the real values over them.
            cbV1ValueCount.Text = _dcirConfig.DcirP1.Count.ToString();
            cbV2ValueCount.Text = _dcirConfig.DcirP2.Count.ToString();

            strSeq1 = string.Empty;
            strTime1 = string.Empty;
            strCurr1 = string.Empty;

            // Each condition checks its own checkbox, and checking one raises its CheckedChanged
            // handler, which enables the matching text box. Every pass appends a comma to all
            // three strings, whatever the type, so each string keeps one slot per condition.
            // Example: DcirP1 = [V1 with N=5, I1 with N=100] gives strSeq1 "5,," and strTime1
            // ",100,".
            foreach (var item in _dcirConfig.DcirP1)
            {
                switch (item.T)
                {
                    case DcrCndParam.type.FirstRecord:
                        rbV1FirstRecord.Checked = true;
                        break;
                    case DcrCndParam.type.V1:
                        rbV1Seq.Checked = true;
                        strSeq1 += item.N.ToString();
                        break;
                    case DcrCndParam.type.I1:
                        rbV1Time.Checked = true;
                        strTime1 += item.N.ToString();
                        break;
                    case DcrCndParam.type.OCV:
                        rbV1Curr.Checked = true;
                        // N holds the current percentage scaled by 1,000,000, so a stored 12500000
                        // is shown as 12.5; btnOK_Click applies the reverse scaling.
                        strCurr1 += (item.N/1000000.0).ToString();
                        break;
                    case DcrCndParam.type.LastRecord:
                        rbV1LastRecord.Checked = true;
                        break;
                }

                strSeq1 += ",";
                strTime1 += ",";
                strCurr1 += ",";
            }

            // TrimEnd removes only trailing commas, so in the example above the sequence box shows
            // "5" and the time box shows ",100". The leading empty slot is skipped again when
            // btnOK_Click parses the box.
            if (rbV1Seq.Checked)
            {
                txtV1Seq.Text = strSeq1.TrimEnd(',');
            }

            if (rbV1Time.Checked)
            {
                txtV1Time.Text = strTime1.TrimEnd(',');
            }

            if (rbV1Curr.Checked)
            {
                txtV1Curr.Text = strCurr1.TrimEnd(',');
            }

            strSeq2 = string.Empty;
            strTime2 = string.Empty;
            strCurr2 = string.Empty;

            // Same slot-building pass as for DcirP1, applied to the V2/I2 group.
            foreach (var item in _dcirConfig.DcirP2)
            {
                switch (item.T)
                {
                    case DcrCndParam.type.FirstRecord:
                        rbV2FirstRecord.Checked = true;
                        break;
                    case DcrCndParam.type.V1:
                        rbV2Seq.Checked = true;
                        strSeq2 += item.N.ToString();
                        break;
                    case DcrCndParam.type.I1:
                        rbV2Time.Checked = true;
                        strTime2 += item.N.ToString();
                        break;
                    case DcrCndParam.type.OCV:
                        rbV2Curr.Checked = true;
                        strCurr2 += (item.N / 1000000.0).ToString();
                        break;
                    case DcrCndParam.type.LastRecord:
                        rbV2LastRecord.Checked = true;
                        break;
                }

                strSeq2 += ",";
                strTime2 += ",";
                strCurr2 += ",";
            }

            if (rbV2Seq.Checked)
            {
                txtV2Seq.Text = strSeq2.TrimEnd(',');
            }

            if (rbV2Time.Checked)
            {
                txtV2Time.Text = strTime2.TrimEnd(',');
            }

            if (rbV2Curr.Checked)
            {
                txtV2Curr.Text = strCurr2.TrimEnd(',');
            }

            // Setting either radio button raises its CheckedChanged handler, which enables or
            // disables the step combos and the add and delete buttons to suit the mode.
            if (_dcirConfig.IsNearStepDcirP)
            {
                rbNearStep.Checked = true;
            }
            else
            {
                rbCustomStep.Checked = true;
            }

            // Both combos list the same step names in StepType.DcirSteps order. btnAddTeam_Click
            // turns the chosen text back into a step type with StepType.GetStepType.
            foreach (var type in StepType.DcirSteps)
            {
                cbFrontStep.Items.Add(StepType.Text(type));
                cbNextStep.Items.Add(StepType.Text(type));
            }

            // Selecting index 0 assumes StepType.DcirSteps has at least one entry.
            cbFrontStep.SelectedIndex = 0;
            cbNextStep.SelectedIndex = 0;

            // The two checkboxes are set in turn, and each one's handler may check the other when
            // it is unchecked.
            cbDcir.Checked = _dcirConfig.IsComputerDcir;
            cbP.Checked = _dcirConfig.IsComputerDcirP;

            // Each saved pair becomes a one-cell row whose value is a StepTeam object. The grid
            // shows it through that object's string form, and btnAddTeam_Click and btnOK_Click
            // read it back from the same cell.
            foreach (var stepTeam in _dcirConfig.ListCustomDcrPStepTeam)
            {
                dataGridViewTeam.Rows.Add();
                dataGridViewTeam.Rows[dataGridViewTeam.RowCount - 1].Cells[0].Value = 
                    new StepTeam(stepTeam.Item1, stepTeam.Item2);
            }
        }

        #region Refresh Language
        /// <summary>
        /// RefreshLanguage
        /// </summary>
        private void RefreshLanguage()
        {
            //language
            this.Text = Resource.stepDcir;
            // rbV1Curr and rbV2Curr are localized at the end of this method. The "%" labels next
            // to the current boxes keep their designer text.
            rbV1FirstRecord.Text = Resource.FirstRecord;
            lblV1ValueCount.Text = Resource.paramCountSet;
            rbV1Seq.Text = Resource.The;
            lblV1Seq.Text = Resource.TRec;
            rbV1Time.Text = Resource.The;
            // The unit prefix stays literal, and only the word after it comes from resources.
            lblV1Time.Text = "ms" + Resource.Rec;
            rbV1LastRecord.Text = Resource.LastRecord;

            rbV2FirstRecord.Text = Resource.FirstRecord;
            lblV2ValueCount.Text = Resource.paramCountSet;
            rbV2Seq.Text = Resource.The;
            lblV2Seq.Text = Resource.TRec;
            rbV2Time.Text = Resource.The;
            lblV2Time.Text = "ms" + Resource.Rec;
            rbV2LastRecord.Text = Resource.LastRecord;

            rbNearStep.Text = Resource.nearStepDcir;
            rbCustomStep.Text = Resource.customStepDicr;
            lblFrontStep.Text = Resource.PreviousStep;
            lblNextStep.Text = Resource.nextSteppp;

            cbDcir.Text = Resource.computerDcir;
            cbP.Text = Resource.computerDcirP;

            btnDelTeam.Text = Resource.deleteTeam;
            btnAddTeam.Text = Resource.addTeam;

            btnOK.Text = Resource.ok;
            btnCancel.Text = Resource.cancel;

            rbV1Curr.Text = Resource.setCurr;
            rbV2Curr.Text = Resource.setCurr;
        }
        #endregion Refresh Language

        /// <summary>
        /// 相邻的工步计算DCIR（RadioButton_CheckedChanged）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbNearStep_CheckedChanged(object sender, EventArgs e)
        {
            // Acts only when this button becomes checked. Unchecking is handled by
            // rbCustomStep_CheckedChanged, because the sibling button is checked at the same
            // moment.
            if (rbNearStep.Checked)
            {
                cbFrontStep.Enabled = false;
                cbNextStep.Enabled = false;

                btnDelTeam.Enabled = false;
                btnAddTeam.Enabled = false;
            }
        }

        /// <summary>
        /// 采用以下组合的相邻工步计算DCIR（RadioButton_CheckedChanged）
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void rbCustomStep_CheckedChanged(object sender, EventArgs e)
        {
            // The delete button comes back only when a grid cell is current, so a delete is never
            // offered with no row chosen. The add button is always enabled in this mode.
            if (rbCustomStep.Checked)
            {
                cbFrontStep.Enabled = true;
                cbNextStep.Enabled = true;

                if (dataGridViewTeam.CurrentCell != null)
                {
                    btnDelTeam.Enabled = true;
                }

                btnAddTeam.Enabled = true;
            }
        }

        /// <summary>
        /// DataGridViewTeam_CurrentCellChanged
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataGridViewTeam_CurrentCellChanged(object sender, EventArgs e)
        {
            // Changing the grid's current cell changes the delete button only in custom mode; in
            // near-step mode rbNearStep_CheckedChanged keeps the button disabled.
            try
            {
                if (rbCustomStep.Checked)
                {
                    if (dataGridViewTeam.CurrentCell == null)
                    {
                        btnDelTeam.Enabled = false;
                    }
                    else
                    {
                        btnDelTeam.Enabled = true;
                    }
                }
            }
            catch (Exception err)
            {
                LogFile.LogErr("dataGridViewTeam_CurrentCellChanged " + err.ToString());
            }
        }

        /// <summary>
        /// Keeps the sequence box editable only while its checkbox is checked. Text in a disabled
        /// box is kept but ignored by btnOK_Click, because btnOK_Click reads a box only when its
        /// checkbox is checked.
        /// </summary>
        private void rbV1Seq_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (rbV1Seq.Checked)
                {
                    txtV1Seq.Enabled = true;
                }
                else
                {
                    txtV1Seq.Enabled = false;
                }
            }
            catch (Exception err)
            {
                LogFile.LogErr("rbV1Seq_CheckedChanged " + err.ToString());
            }
        }

        /// <summary>
        /// Same enable rule as rbV1Seq_CheckedChanged, applied to the millisecond box of the V1/I1
        /// group.
        /// </summary>
        private void rbV1Time_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (rbV1Time.Checked)
                {
                    txtV1Time.Enabled = true;
                }
                else
                {
                    txtV1Time.Enabled = false;
                }
            }
            catch (Exception err)
            {
                LogFile.LogErr("rbV1Time_CheckedChanged " + err.ToString());
            }
        }
        /// <summary>
        /// Same enable rule, applied to the sequence box of the V2/I2 group.
        /// </summary>
        private void rbV2Seq_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (rbV2Seq.Checked)
                {
                    txtV2Seq.Enabled = true;
                }
                else
                {
                    txtV2Seq.Enabled = false;
                }
            }
            catch (Exception err)
            {
                LogFile.LogErr("rbV2Seq_CheckedChanged " + err.ToString());
            }
        }

        /// <summary>
        /// Same enable rule, applied to the millisecond box of the V2/I2 group.
        /// </summary>
        private void rbV2Time_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (rbV2Time.Checked)
                {
                    txtV2Time.Enabled = true;
                }
                else
                {
                    txtV2Time.Enabled = false;
                }
            }
            catch (Exception err)
            {
                LogFile.LogErr("rbV2Time_CheckedChanged " + err.ToString());
            }
        }

        /// <summary>
        /// Removes every selected row, and the grid allows whole-row selection. The rows are first
        /// copied into a list, because removing a row changes SelectedRows while it is being
        /// enumerated. Only the grid changes here; the config is updated in btnOK_Click.
        /// </summary>
        private void btnDelTeam_Click(object sender, EventArgs e)
        {
            try
            {
                List<DataGridViewRow> listRows = new List<DataGridViewRow>();
                foreach (DataGridViewRow row in dataGridViewTeam.SelectedRows)
                {
                    listRows.Add(row);
                }

                foreach (var r in listRows)
                {
                    dataGridViewTeam.Rows.Remove(r);
                }
            }
            catch (Exception err)
            {
                LogFile.LogErr("rbV2Time_CheckedChanged " + err.ToString());
            }
        }

        /// <summary>
        /// Adds the chosen (previous, next) step pair to the grid unless the same ordered pair is
        /// already there. Order counts, so (A, B) and (B, A) are two different pairs.
        /// </summary>
        private void btnAddTeam_Click(object sender, EventArgs e)
        {
            try
            {
                StepType.type frontStep = StepType.GetStepType(cbFrontStep.Text);
                StepType.type nextStep = StepType.GetStepType(cbNextStep.Text);

                // Rows whose cell does not hold a StepTeam are skipped by the duplicate check.
                foreach (DataGridViewRow row in dataGridViewTeam.Rows)
                {
                    StepTeam team = row.Cells[0].Value as StepTeam;
                    if (team != null)
                    {
                        if (team.PreviousStep == frontStep &&
                            team.NextStep == nextStep)
                        {
                            MessageBox.Show(Resource.repeat);
                            return;
                        }
                    }
                }

                dataGridViewTeam.Rows.Add();
                dataGridViewTeam.Rows[dataGridViewTeam.RowCount - 1].Cells[0].Value =
                    new StepTeam(frontStep, nextStep);
                
            }
            catch (Exception err)
            {
                LogFile.LogErr("rbV2Time_CheckedChanged " + err.ToString());
            }
        }

        /// <summary>
        /// Validation runs in this order: group 1, group 2, then the pair list. Any failure shows a
        /// message and returns before _dcirConfig is touched, so a rejected OK leaves the
        /// configuration exactly as it was loaded.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                // Conditions are collected in a fixed order (first record, sequences, times,
                // current percentages, last record), whatever order they had in the loaded config.
                List<DcrCndParam> listCnd1 = new List<DcrCndParam>();
                if (rbV1FirstRecord.Checked)
                {
                    listCnd1.Add(new DcrCndParam
                    {
                        T = DcrCndParam.type.FirstRecord,
                    });
                }
                if (rbV1Seq.Checked)
                {
                    // Empty or whitespace slots are skipped, so placeholder commas from the count
                    // handler add nothing. Example: "5,,12" yields two V1 conditions, N=5 and
                    // N=12.
                    string[] elements = txtV1Seq.Text.Split(',');
                    foreach (string element in elements)
                    {
                        if (!string.IsNullOrWhiteSpace(element))
                        {
                            uint number = 0;
                            // uint.TryParse rejects a minus sign, decimals and values above
                            // uint.MaxValue, so these show the V1/I1 error.
                            if (!uint.TryParse(element, out number))
                            {
                                MessageBox.Show(Resource.v1i1ValueErr);
                                return;
                            }

                            // 不是负整数
                            if (number < 0)
                            {
                                MessageBox.Show(Resource.v1i1ValueErr);
                                return;
                            }

                            listCnd1.Add(new DcrCndParam
                            {
                                T = DcrCndParam.type.V1,
                                N = number,
                            });
                        }
                    }
                }
                // Each parsed number becomes one I1 condition, so "100,200" adds two conditions.
                if (rbV1Time.Checked)
                {
                    string[] elements = txtV1Time.Text.Split(',');
                    foreach (string element in elements)
                    {
                        if (!string.IsNullOrWhiteSpace(element))
                        {
                            uint number = 0;
                            if (!uint.TryParse(element, out number))
                            {
                                MessageBox.Show(Resource.v1i1ValueErr);
                                return;
                            }

                            // 不是负整数
                            if (number < 0)
                            {
                                MessageBox.Show(Resource.v1i1ValueErr);
                                return;
                            }

                            listCnd1.Add(new DcrCndParam
                            {
                                T = DcrCndParam.type.I1,
                                N = number,
                            });
                        }
                    }
                }
                // Each value must lie strictly between 0 and 100. It is stored multiplied by
                // 1,000,000, and the cast drops any fraction below that scale. Example: 12.5
                // becomes 12500000, and 0 or 100 are rejected.
                if (rbV1Curr.Checked)
                {
                    string[] elements = txtV1Curr.Text.Split(',');
                    foreach (string element in elements)
                    {
                        if (!string.IsNullOrWhiteSpace(element))
                        {
                            double number = 0.0;
                            if (!double.TryParse(element, out number))
                            {
                                MessageBox.Show(Resource.v1i1ValueErr);
                                return;
                            }

                            if (number <= 0 || number >= 100)
                            {
                                MessageBox.Show(Resource.v1i1ValueErr);
                                return;
                            }

                            listCnd1.Add(new DcrCndParam
                            {
                                T = DcrCndParam.type.OCV,
                                N = (uint)(number*1000000.0),
                            });
                        }
                    }
                }
                // First and last record each add at most one condition; they take no value.
                if (rbV1LastRecord.Checked)
                {
                    listCnd1.Add(new DcrCndParam
                    {
                        T = DcrCndParam.type.LastRecord,
                    });
                }

                // 个数与选择的单选框的个数不符合
                if (listCnd1.Count  > cbV1ValueCount.SelectedIndex+1)
                {
                    // The required count is SelectedIndex + 1, the number shown in the combo.
                    // Example: count "2" with first record checked and sequence box "5,10" gives 3
                    // conditions and is rejected here.
                    MessageBox.Show(string.Format(Resource1.V1I1CountErr, cbV1ValueCount.SelectedIndex+1));
                    return;
                }
                else if (listCnd1.Count < cbV1ValueCount.SelectedIndex+1)
                {
                    // Too few conditions is rejected as well, so the number of conditions must
                    // equal the chosen count exactly.
                    MessageBox.Show(string.Format(Resource1.V1I1Error2, cbV1ValueCount.SelectedIndex+1));
                    return;
                }

                ////V2
                List<DcrCndParam> listCnd2 = new List<DcrCndParam>();
                // The V2/I2 group is built and checked with the same rules as group 1, but reports
                // errors with the v2i2 and V2I2 resource messages.
                if (rbV2FirstRecord.Checked)
                {
                    listCnd2.Add(new DcrCndParam
                    {
                        T = DcrCndParam.type.FirstRecord,
                    });
                }
                if (rbV2Seq.Checked)
                {
                    string[] elements = txtV2Seq.Text.Split(',');
                    foreach (string element in elements)
                    {
                        if (!string.IsNullOrWhiteSpace(element))
                        {
                            uint number = 0;
                            if (!uint.TryParse(element, out number))
                            {
                                MessageBox.Show(Resource.v2i2ValueErr);
                                return;
                            }

                            // 不是负整数
                            if (number < 0)
                            {
                                MessageBox.Show(Resource.v2i2ValueErr);
                                return;
                            }

                            listCnd2.Add(new DcrCndParam
                            {
                                T = DcrCndParam.type.V1,
                                N = number,
                            });
                        }
                    }
                }
                if (rbV2Time.Checked)
                {
                    string[] elements = txtV2Time.Text.Split(',');
                    foreach (string element in elements)
                    {
                        if (!string.IsNullOrWhiteSpace(element))
                        {
                            uint number = 0;
                            if (!uint.TryParse(element, out number))
                            {
                                MessageBox.Show(Resource.v2i2ValueErr);
                                return;
                            }

                            // 不是负整数
                            if (number < 0)
                            {
                                MessageBox.Show(Resource.v2i2ValueErr);
                                return;
                            }

                            listCnd2.Add(new DcrCndParam
                            {
                                T = DcrCndParam.type.I1,
                                N = number,
                            });
                        }
                    }
                }
                // Same 0 to 100 exclusive range and million scaling as the group 1 current
                // percentages.
                if (rbV2Curr.Checked)
                {
                    string[] elements = txtV2Curr.Text.Split(',');
                    foreach (string element in elements)
                    {
                        if (!string.IsNullOrWhiteSpace(element))
                        {
                            double number = 0.0;
                            if (!double.TryParse(element, out number))
                            {
                                MessageBox.Show(Resource.v2i2ValueErr);
                                return;
                            }

                            if (number <= 0 || number >= 100)
                            {
                                MessageBox.Show(Resource.v2i2ValueErr);
                                return;
                            }

                            listCnd2.Add(new DcrCndParam
                            {
                                T = DcrCndParam.type.OCV,
                                N = (uint)(number*1000000.0),
                            });
                        }
                    }
                }
                if (rbV2LastRecord.Checked)
                {
                    listCnd2.Add(new DcrCndParam
                    {
                        T = DcrCndParam.type.LastRecord,
                    });
                }

                // 个数与选择的单选框的个数不符合
                if (listCnd2.Count > cbV2ValueCount.SelectedIndex + 1)
                {
                    // Group 2 must match its own count combo exactly, just as group 1 must.
                    MessageBox.Show(string.Format(Resource1.V2I2CountErr, cbV2ValueCount.SelectedIndex + 1));
                    return;
                }
                else if (listCnd2.Count < cbV2ValueCount.SelectedIndex + 1)
                {
                    MessageBox.Show(string.Format(Resource1.V2I2Error2, cbV2ValueCount.SelectedIndex + 1));
                    return;
                }

                // Custom mode needs at least one step pair. Near-step mode does not use the grid.
                if (rbCustomStep.Checked &&
                    dataGridViewTeam.RowCount <= 0)
                {
                    MessageBox.Show(Resource.StepTempEmpty);
                    return;
                }

                // The new lists replace the old ones outright; they are not merged with them.
                _dcirConfig.DcirP1 = listCnd1;
                _dcirConfig.DcirP2 = listCnd2;

                _dcirConfig.IsComputerDcir = cbDcir.Checked;
                _dcirConfig.IsComputerDcirP = cbP.Checked;

                // In near-step mode the saved pair list is left unchanged. In custom mode it is
                // cleared and rebuilt from the grid rows in display order.
                if (rbNearStep.Checked)
                {
                    _dcirConfig.IsNearStepDcirP = true;
                }
                else
                {
                    _dcirConfig.IsNearStepDcirP = false;
                    _dcirConfig.ListCustomDcrPStepTeam.Clear();

                    foreach (DataGridViewRow row in dataGridViewTeam.Rows)
                    {
                        StepTeam team = row.Cells[0].Value as StepTeam;
                        if (team != null)
                        {
                            _dcirConfig.ListCustomDcrPStepTeam.Add(
                                new Tuple<StepType.type, StepType.type>(
                                team.PreviousStep, team.NextStep)
                                );
                        }
                    }
                }

                this.Close();
                this.DialogResult = DialogResult.OK;
            }
            catch (Exception err)
            {
                // Unexpected errors while saving are shown to the user instead of being logged.
                MessageBox.Show(err.Message);
            }
        }

        /// <summary>
        /// Closes without writing to _dcirConfig, so edits made in the dialog are discarded.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Writes count minus one commas into all three V1/I1 boxes, giving one empty slot per
        /// expected value. Example: count "3" (index 2) writes ",,". Any values already typed are
        /// lost.
        /// </summary>
        private void cbV1ValueCount_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                string strs = "";
                for (int i = 0; i < cbV1ValueCount.SelectedIndex; i++)
                {
                    strs += ",";
                }

                txtV1Seq.Text = strs;
                txtV1Time.Text = strs;
                txtV1Curr.Text = strs;
            }
            catch (Exception err)
            {
                LogFile.LogErr(string.Format("cbV1ValueCount_SelectedIndexChanged {0}", err.ToString()));
            }
        }

        /// <summary>
        /// Same placeholder reset for the three V2/I2 boxes, driven by the group 2 count.
        /// </summary>
        private void cbV2ValueCount_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                string strs = "";
                for (int i = 0; i < cbV2ValueCount.SelectedIndex; i++)
                {
                    strs += ",";
                }

                txtV2Seq.Text = strs;
                txtV2Time.Text = strs;
                txtV2Curr.Text = strs;
            }
            catch (Exception err)
            {
                LogFile.LogErr(string.Format("cbV2ValueCount_SelectedIndexChanged {0}", err.ToString()));
            }
        }

        /// <summary>
        /// When the user unchecks one box, this handler and cbP_CheckedChanged check the other, so
        /// DCIR and P cannot both be turned off from the UI.
        /// </summary>
        private void cbDcir_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (!cbDcir.Checked)
                {
                    cbP.Checked = true;
                }
            }
            catch (Exception err)
            {
                LogFile.LogErr(string.Format("cbV2ValueCount_SelectedIndexChanged {0}", err.ToString()));
            }
        }

        /// <summary>
        /// Mirror of cbDcir_CheckedChanged. Checking a box raises the other handler, but that
        /// handler acts only on an unchecked box, so the pair does not loop.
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
            catch (Exception err)
            {
                LogFile.LogErr(string.Format("cbV2ValueCount_SelectedIndexChanged {0}", err.ToString()));
            }
        }

        /// <summary>
        /// Enables the current-percentage box only while its checkbox is checked, matching the
        /// other enable handlers.
        /// </summary>
        private void rbV1Curr_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (rbV1Curr.Checked)
                {
                    txtV1Curr.Enabled = true;
                }
                else
                {
                    txtV1Curr.Enabled = false;
                }
            }
            catch (Exception err)
            {
                LogFile.LogErr(string.Format("rbV1Curr_CheckedChanged {0}", err.ToString()));
            }
        }

        /// <summary>
        /// Same enable rule, applied to the current-percentage box of the V2/I2 group.
        /// </summary>
        private void rbV2Curr_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (rbV2Curr.Checked)
                {
                    txtV2Curr.Enabled = true;
                }
                else
                {
                    txtV2Curr.Enabled = false;
                }
            }
            catch (Exception err)
            {
                LogFile.LogErr(string.Format("rbV2Curr_CheckedChanged {0}", err.ToString()));
            }
        }
    }
}
