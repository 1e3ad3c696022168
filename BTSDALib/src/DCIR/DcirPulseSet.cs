/*
 * Shows a settings form for pulse DCIR and moves values between its controls and the DcirConfig
 * passed to the constructor. The constructor builds the controls and applies localized captions.
 * DcirPulseSet_Load then checks one radio button per group and fills the text boxes, the two step
 * combos and the grid of previous/next step combinations from the config. The radio CheckedChanged
 * handlers unlock only the inputs of the chosen option, and the add and delete buttons edit the
 * combination grid. btnOK_Click validates the inputs, writes the choices back into _dcirConfig and
 * closes; Cancel closes without writing anything.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Common;
using Common.SysSet;
using static Common.SystemDA;
using Resource = Common.Resource;

namespace BTSDALib.DCIR
{
    public partial class DcirPulseSet : Form
    {
        private SysConfigParam _sysConfig;
        /// <summary>
        /// The config this form edits. Load reads from it and btnOK_Click writes into it, so
        /// nothing changes on Cancel or when a validation check returns early.
        /// </summary>
        private DcirConfig _dcirConfig;

        /// <summary>
        /// InitializeComponent must run first because RefreshLanguage assigns Text to the controls
        /// it creates. The localized strings then replace every literal caption set in the
        /// designer.
        /// </summary>
        public DcirPulseSet(SysConfigParam sysConfig, DcirConfig dcirConfig)
        {
            InitializeComponent();
            Icon = ProgramImage.Icon;
            _sysConfig = sysConfig;
            _dcirConfig = dcirConfig;
            RefreshLanguage();
        }

        /// <summary>
        /// Every switch ends in a default branch, so each group always starts with one radio
        /// checked. Setting Checked also fires the matching CheckedChanged handler, which unlocks
        /// that option's text box.
        /// </summary>
        private void DcirPulseSet_Load(object sender, EventArgs e)
        {
            var sysDa = _sysConfig.SysDA;

            // 脉冲dcir1
            switch (_dcirConfig.PulseDcr1.T)
            {
                case DcrCndParam.type.Seq:
                    rbV1Seq.Checked = true;
                    // Only the box for the stored mode is overwritten. The other box keeps its
                    // designer default, 2 for the sequence box and 200 for the time box.
                    txtV1Seq.Text = _dcirConfig.PulseDcr1.N.ToString();
                    break;
                case DcrCndParam.type.Time:
                    rbV1Time.Checked = true;
                    txtV1Time.Text = _dcirConfig.PulseDcr1.N.ToString();
                    break;
                case DcrCndParam.type.Last:
                    rbV1LastRecord.Checked = true;
                    break;

                // Covers First and any other value of T.
                default:
                    rbV1FirstRecord.Checked = true;
                    break;
            }

            // 脉冲dcir2
            switch (_dcirConfig.PulseDcr2.T)
            {
                case DcrCndParam.type.Seq:
                    rbV2Seq.Checked = true;
                    txtV2Seq.Text = _dcirConfig.PulseDcr2.N.ToString();
                    break;
                case DcrCndParam.type.Time:
                    rbV2Time.Checked = true;
                    txtV2Time.Text = _dcirConfig.PulseDcr2.N.ToString();
                    break;
                case DcrCndParam.type.Last:
                    rbV2LastRecord.Checked = true;
                    break;

                default:
                    rbV2FirstRecord.Checked = true;
                    break;
            }

            // 获取参与脉冲DCIR测试的方式
            switch (_dcirConfig.PulseDcirStepModee)
            {
                case PulseDcirStepMode.FirstPulseStep:
                    rbFirstPulseStep.Checked = true;
                    break;

                case PulseDcirStepMode.LastPulseStep:
                    rbLastPulseStep.Checked = true;
                    break;

                default:
                    rbAllPulseStep.Checked = true;
                    break;
            }

            // 获取是否开过智能过滤
            cbEnableFilter.Checked = _dcirConfig.PulseDcirEnableFilter;

            // 获取精度设置记录
            txtAccuracyRange.Text = _dcirConfig.PulseDcirAccuracy.ToString();

            // 获取脉冲段选择方式
            switch (_dcirConfig.PulseDcirRangeModee)
            {
                case PulseDcirRangeMode.NoPulse:
                    rbNoPulse.Checked = true;
                    // In the other modes these boxes keep their defaults of 1 and 2 and stay
                    // read-only.
                    txtNoPulse1.Text = _dcirConfig.PulseDcirRangeNo1.ToString();
                    txtNoPulse2.Text = _dcirConfig.PulseDcirRangeNo2.ToString();
                    break;

                case PulseDcirRangeMode.CustomPulse:
                    rbCustomPulse.Checked = true;
                    break;

                default:
                    rbNearPulse.Checked = true;
                    break;
            }

            // 自定义脉冲段
            cbFrontPulse.Items.Add(Resource.Resource.chg);
            cbFrontPulse.Items.Add(Resource.Resource.dchg);
            cbFrontPulse.Items.Add(Resource.Resource.Rest);
            // Index 1 preselects the second item. The item order chg, dchg, Rest matters because
            // btnAddTeam_Click casts SelectedIndex straight to ChgDchgMode.
            cbFrontPulse.SelectedIndex = 1;

            cbNextPulse.Items.Add(Resource.Resource.chg);
            cbNextPulse.Items.Add(Resource.Resource.dchg);
            cbNextPulse.Items.Add(Resource.Resource.Rest);
            cbNextPulse.SelectedIndex = 1;

            var listCustomPulseDcirTeam = _dcirConfig.ListCustomPulseDcirTeam;
            foreach (var customPulseDcirTeam in listCustomPulseDcirTeam)
            {
                // Each stored tuple becomes one grid row whose only cell holds a PulseTeam.
                // btnOK_Click and btnAddTeam_Click read the cell back with an as-cast, so the cell
                // value must stay a PulseTeam.
                dataGridViewTeam.Rows.Add();
                dataGridViewTeam.Rows[dataGridViewTeam.RowCount - 1].Cells[0].Value =
                    new PulseTeam(customPulseDcirTeam.Item1, customPulseDcirTeam.Item2);
            }
        }

        /// <summary>
        /// The Seq and Time radios both show the same word, and the labels after their text boxes
        /// complete the phrase. The time label is "ms" followed by the localized record word.
        /// </summary>
        private void RefreshLanguage()
        {
            Text = Resource.Resource.pulseDcir;

            gbV1.Text = Resource.Resource.frontPulseV1;
            rbV1FirstRecord.Text = Resource.Resource.FirstRecord;
            rbV1Seq.Text = Resource.Resource.The;
            lblV1Seq.Text = Resource.Resource.TRec;
            rbV1Time.Text = Resource.Resource.The;
            lblV1Time.Text = @"ms" + Resource.Resource.Rec;
            rbV1LastRecord.Text = Resource.Resource.LastRecord;

            gbV2.Text = Resource.Resource.nextPulseV2;
            rbV2FirstRecord.Text = Resource.Resource.FirstRecord;
            rbV2Seq.Text = Resource.Resource.The;
            lblV2Seq.Text = Resource.Resource.TRec;
            rbV2Time.Text = Resource.Resource.The;
            lblV2Time.Text = @"ms" + Resource.Resource.Rec;
            rbV2LastRecord.Text = Resource.Resource.LastRecord;

            gbPulseStepSelect.Text = Resource.Resource.pulseCheck;
            rbAllPulseStep.Text = Resource.Resource.allPulseStep;
            rbFirstPulseStep.Text = Resource.Resource.firstPulseStep;
            rbLastPulseStep.Text = Resource.Resource.lastPulseStep;

            gbFilter.Text = Resource.Resource.AccuracyFilter;
            cbEnableFilter.Text = Resource.Resource.enableFilter;
            lblAccuracyRange.Text = Resource.Resource.AccuracyRange;

            gbPulseRange.Text = Resource.Resource.pulseRangeCheck;
            rbNearPulse.Text = Resource.Resource.allNearPulse;
            rbNoPulse.Text = Resource.Resource.The;
            lblNoPulse1.Text = Resource.Resource.sectionat;
            lblNoPulse2.Text = Resource.Resource.sectionComputer;
            rbCustomPulse.Text = Resource.Resource.customPulse;
            lblFrontPulse.Text = Resource.Resource.frontPulse;
            lblNextPulse.Text = Resource.Resource.nextPulse;
            btnAddTeam.Text = Resource.Resource.addTeam;
            btnDelTeam.Text = Resource.Resource.deleteTeam;

            btnOK.Text = Resource.Resource.ok;
            btnCancel.Text = Resource.Resource.cancel;
        }

        // 确定
        private void btnOK_Click(object sender, EventArgs e)
        {
            // Each validation failure shows its own message and returns before any config field is
            // touched.
            try
            {

                #region 数据验证
                // dcir1数据
                if (rbV1Seq.Checked && string.IsNullOrWhiteSpace(txtV1Seq.Text))
                {
                    MessageBox.Show(Resource.Resource.DCRParV1I1RecordNoEmpty);
                    return;
                }
                if (rbV1Time.Checked && string.IsNullOrWhiteSpace(txtV1Time.Text))
                {
                    MessageBox.Show(Resource.Resource.DCRParV1I1TimeNoEmpty);
                    return;
                }

                // dcir2数据
                if (rbV2Seq.Checked && string.IsNullOrWhiteSpace(txtV2Seq.Text))
                {
                    MessageBox.Show(Resource.Resource.DCRParV2I2RecordNoEmpty);
                    return;
                }
                if (rbV2Time.Checked && string.IsNullOrWhiteSpace(txtV2Time.Text))
                {
                    MessageBox.Show(Resource.Resource.DCRParV2I2TimeNoEmpty);
                    return;
                }

                // 精度范围
                if (string.IsNullOrWhiteSpace(txtAccuracyRange.Text))
                {
                    MessageBox.Show(Resource.Resource.AccuracyRangeEmpty);
                    return;
                }
                // The empty check runs first, so double.Parse only sees non-blank text. Text that
                // is not a number, such as "0.0a", throws to the catch below before anything is
                // written. A value that BTS.IsZero reports as zero is refused.
                if (BTS.IsZero((double.Parse(txtAccuracyRange.Text))))
                {
                    MessageBox.Show(Resource.Resource.AccuracyRangeZero);
                    return;
                }

                // 是否自定义脉冲段
                if (rbNoPulse.Checked)
                {
                    // These boxes are checked only in this mode. Their two numbers are not
                    // compared with each other, so both 3 and 3 and 5 and 2 pass.
                    if (string.IsNullOrWhiteSpace(txtNoPulse1.Text))
                    {
                        MessageBox.Show(Resource.Resource.PulseRangeEmpty);
                        return;
                    }
                    if (string.IsNullOrWhiteSpace(txtNoPulse2.Text))
                    {
                        MessageBox.Show(Resource.Resource.PulseRangeEmpty);
                        return;
                    }
                }
                // Custom mode needs at least one combination row.
                if (rbCustomPulse.Checked && dataGridViewTeam.RowCount <= 0)
                {
                    MessageBox.Show(Resource.Resource.StepTempEmpty);
                    return;
                }

                #endregion

                // The checked values are parsed here first, so a bad entry throws before anything is written.
                if (rbV1Seq.Checked) { uint.Parse(txtV1Seq.Text); }
                if (rbV1Time.Checked) { uint.Parse(txtV1Time.Text); }
                if (rbV2Seq.Checked) { uint.Parse(txtV2Seq.Text); }
                if (rbV2Time.Checked) { uint.Parse(txtV2Time.Text); }
                // int.Parse is used here, so "-1" passes this step. In the uint boxes above, "-1"
                // throws instead.
                if (rbNoPulse.Checked) { int.Parse(txtNoPulse1.Text); int.Parse(txtNoPulse2.Text); }

                // dcir1获取数据
                var dcir1 = _dcirConfig.PulseDcr1;
                // The checks run in order First, Seq, Time, and anything else becomes Last. N is
                // assigned only for Seq and Time, so First and Last leave the earlier N unchanged.
                if (rbV1FirstRecord.Checked)
                {
                    dcir1.T = DcrCndParam.type.First;
                }
                else if (rbV1Seq.Checked)
                {
                    dcir1.T = DcrCndParam.type.Seq;
                    dcir1.N = uint.Parse(txtV1Seq.Text);
                }
                else if (rbV1Time.Checked)
                {
                    dcir1.T = DcrCndParam.type.Time;
                    dcir1.N = uint.Parse(txtV1Time.Text);
                }
                else
                {
                    dcir1.T = DcrCndParam.type.Last;
                }

                // dcir2获取数据
                var dcir2 = _dcirConfig.PulseDcr2;
                if (rbV2FirstRecord.Checked)
                {
                    dcir2.T = DcrCndParam.type.First;
                }
                else if (rbV2Seq.Checked)
                {
                    dcir2.T = DcrCndParam.type.Seq;
                    dcir2.N = uint.Parse(txtV2Seq.Text);
                }
                else if (rbV2Time.Checked)
                {
                    dcir2.T = DcrCndParam.type.Time;
                    dcir2.N = uint.Parse(txtV2Time.Text);
                }
                else
                {
                    dcir2.T = DcrCndParam.type.Last;
                }

                // 获取参与脉冲DCIR测试的方式
                if (rbAllPulseStep.Checked)
                {
                    // Unlike the V1/V2 chains there is no final else. If none of the three buttons
                    // is checked, the stored step mode stays as it was.
                    _dcirConfig.PulseDcirStepModee = PulseDcirStepMode.AllPulseStep;
                }
                else if (rbFirstPulseStep.Checked)
                {
                    _dcirConfig.PulseDcirStepModee = PulseDcirStepMode.FirstPulseStep;
                }
                else if (rbLastPulseStep.Checked)
                {
                    _dcirConfig.PulseDcirStepModee = PulseDcirStepMode.LastPulseStep;
                }

                // 获取是否开启智能过滤
                _dcirConfig.PulseDcirEnableFilter = cbEnableFilter.Checked;

                // 获取精度范围
                _dcirConfig.PulseDcirAccuracy = double.Parse(txtAccuracyRange.Text);

                // 获取脉冲段选择方式
                if (rbNearPulse.Checked)
                {
                    // As with the step mode, no branch runs when no button is checked. The two
                    // range numbers are written only in NoPulse mode, so choosing another mode
                    // keeps the old numbers in the config.
                    _dcirConfig.PulseDcirRangeModee = PulseDcirRangeMode.NearPulse;
                }
                else if (rbNoPulse.Checked)
                {
                    _dcirConfig.PulseDcirRangeModee = PulseDcirRangeMode.NoPulse;
                    _dcirConfig.PulseDcirRangeNo1 = int.Parse(txtNoPulse1.Text);
                    _dcirConfig.PulseDcirRangeNo2 = int.Parse(txtNoPulse2.Text);
                }
                else if (rbCustomPulse.Checked)
                {
                    _dcirConfig.PulseDcirRangeModee = PulseDcirRangeMode.CustomPulse;

                    // In custom mode the list is rebuilt from the grid in row order on every OK.
                    // In the other modes it is not touched, so stored combinations survive a
                    // switch to NearPulse or NoPulse. Rows whose cell holds no PulseTeam are
                    // skipped.
                    _dcirConfig.ListCustomPulseDcirTeam.Clear();
                    foreach (DataGridViewRow row in dataGridViewTeam.Rows)
                    {
                        var pulseTeam = row.Cells[0].Value as PulseTeam;
                        if (pulseTeam == null)
                        {
                            continue;
                        }
                        _dcirConfig.ListCustomPulseDcirTeam.Add(new Tuple<ChgDchgMode, ChgDchgMode>(pulseTeam.PreviousStep,
                            pulseTeam.NextStep));
                    }
                }

                Close();
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                // This catches errors that the checks above let through, for example "-1" or "12a"
                // in a checked uint box. If the throw comes from the pre-parse block, the form
                // stays open and the config is unchanged.
                MessageBox.Show(ex.Message);
            }
        }
        // 取消
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Closes without writing, so any edits made in the form never reach _dcirConfig.
            Close();
        }
        // 第x条记录
        private void rbV1Seq_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // The handler runs both when the radio is checked and when it is unchecked.
                // Picking another radio in the same group therefore locks this box again.
                if (rbV1Seq.Checked)
                {
                    txtV1Seq.ReadOnly = false;
                }
                else
                {
                    txtV1Seq.ReadOnly = true;
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(string.Format(@"rbV1Seq_CheckedChanged {0}", ex));
            }
        }
        // 第x ms记录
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
                LogFile.LogErr(string.Format(@"rbV1Time_CheckedChanged {0}", ex));
            }
        }
        // 第x条记录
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
                LogFile.LogErr(string.Format(@"rbV2Seq_CheckedChanged {0}", ex));
            }
        }
        // 第x ms记录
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
                LogFile.LogErr(string.Format(@"rbV2Time_CheckedChanged {0}", ex));
            }
        }
        // 启用智能过滤
        private void cbEnableFilter_CheckedChanged(object sender, EventArgs e)
        {
        }
        // 是否开启脉冲段选择
        private void rbNoPulse_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Both range boxes unlock and lock together, so neither can be edited outside
                // NoPulse mode.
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
                LogFile.LogErr(string.Format(@"rbNoPulse_CheckedChanged {0}", ex));
            }
        }

        private void rbCustomPulse_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Leaving custom mode disables all four editing controls, but the rows stay in the
                // grid and are still saved if custom mode is chosen again before OK.
                if (rbCustomPulse.Checked)
                {
                    cbFrontPulse.Enabled = true;
                    cbNextPulse.Enabled = true;
                    btnAddTeam.Enabled = true;

                    // Delete is enabled only when the grid has a current row. With an empty grid,
                    // only Add becomes usable.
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
                LogFile.LogErr(string.Format(@"rbCustomPulse_CheckedChanged {0}", ex));
            }
        }

        private void btnDelTeam_Click(object sender, EventArgs e)
        {
            try
            {
                // SelectedRows is copied first because removing rows changes the selection. This
                // way the loop never enumerates a collection that is changing under it.
                var selectedRowList = new List<DataGridViewRow>();
                foreach (DataGridViewRow item in dataGridViewTeam.SelectedRows)
                {
                    selectedRowList.Add(item);
                }

                foreach (DataGridViewRow selectedRow in selectedRowList)
                {
                    dataGridViewTeam.Rows.Remove(selectedRow);
                }

                // After a removal, CurrentRow is null once no row remains, and then the delete
                // button is disabled.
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
                LogFile.LogErr(string.Format(@"btnDelTeam_Click {0}", ex));
            }
        }

        private void btnAddTeam_Click(object sender, EventArgs e)
        {
            try
            {
                // The casts treat combo indexes 0, 1 and 2 as ChgDchgMode values. With Front at
                // index 1 and Next at index 0, the new pair is ((ChgDchgMode)1, (ChgDchgMode)0).
                var valueFront = (ChgDchgMode) cbFrontPulse.SelectedIndex;
                var valueNext = (ChgDchgMode) cbNextPulse.SelectedIndex;

                // 判断必须不能重复
                foreach (DataGridViewRow row in dataGridViewTeam.Rows)
                {
                    var pulseTeam = row.Cells[0].Value as PulseTeam;
                    if (pulseTeam != null)
                    {
                        // A pair is a duplicate only when both steps match. So (1, 0) and (0, 1)
                        // are distinct, and both can be added.
                        if (pulseTeam.PreviousStep == valueFront && pulseTeam.NextStep == valueNext)
                        {
                            MessageBox.Show(Resource.Resource.repeat);
                            return;
                        }
                    }
                }

                // Rows.Add creates an empty row at the end, so RowCount - 1 addresses it, and its
                // single cell then gets the PulseTeam.
                dataGridViewTeam.Rows.Add();
                dataGridViewTeam.Rows[dataGridViewTeam.RowCount - 1].Cells[0].Value = new PulseTeam(valueFront,
                    valueNext);

                // The delete button follows whether the grid has a current row, not which row was
                // just added.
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
                LogFile.LogErr(string.Format(@"btnAddTeam_Click {0}", ex));
            }
        }
    }
}
