/*
 * A dialog that picks which cycles, and optionally which steps, a batch expand or fold applies to.
 * The caller sets Step, ExpandParamm, ListCycleRange, SysUnit and CurrRange before showing it.
 * ExpendRange_Load lists the steps in a checkbox grid and restores an earlier ExpandParam or
 * applies defaults. The expand and fold buttons both run OnApply, which validates through
 * GetExpandParam and checks the typed cycles against ListCycleRange. Only then do they set
 * IsExpand and close with DialogResult.OK, so after an OK result the caller can read IsExpand and
 * call GetExpandParam for the chosen cycles, action type and 1-based step IDs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Common;
using Common.Resource;
using CommonCtrl;

namespace BTSDALib
{
    public partial class ExpendRange : Form
    {
        /// <summary>
        /// 展开参数
        /// </summary>
        private ExpandParam _expandParam = null;

        /// <summary>
        /// 展开参数
        /// </summary>
        public ExpandParam ExpandParamm
        {
            // When this is non-null at load time, its range text, action type and step IDs are
            // restored into the controls; when null, the load applies defaults instead.
            get { return _expandParam; }
            set { _expandParam = value; }
        }

        /// <summary>
        /// 展开的循环
        /// </summary>
        private Step _step = null;

        /// <summary>
        /// 展开的循环
        /// </summary>
        public Step Step
        {
            // Read only in ExpendRange_Load, so it must be set before the form loads; when it is
            // null the grid stays empty.
            get { return _step; }
            set { _step = value; }
        }

        /// <summary>
        /// 循环参数
        /// </summary>
        private int _cycleCount = 1;

        /// <summary>
        /// 循环参数
        /// </summary>
        public int CycleCount
        {
            get { return _cycleCount; }
            set { _cycleCount = value; }
        }


        /// <summary>
        /// Each Point is an inclusive interval of valid cycle numbers, X to Y. It drives both the
        /// "all cycles" text and the range check in OnApply. For example, (1,3) and (5,5) allow
        /// cycles 1, 2, 3 and 5.
        /// </summary>
        private List<System.Drawing.Point> _listCycleRange = new List<System.Drawing.Point>();

        public List<System.Drawing.Point> ListCycleRange
        {
            get { return _listCycleRange; }
            set { _listCycleRange = value; }
        }

        /// <summary>
        /// Formats the current, voltage, resistance and power limits that GetStepType shows in the
        /// step column.
        /// </summary>
        private SystemUnit _sysUnit = new SystemUnit();

        public SystemUnit SysUnit
        {
            get { return _sysUnit; }
            set { _sysUnit = value; }
        }
        /// <summary>
        /// Fallback current range passed to the SysUnit formatters when a step has no CurrRange of
        /// its own.
        /// </summary>
        private float _currRange = 1000f;

        public float CurrRange
        {
            get { return _currRange; }
            set { _currRange = value; }
        }
        /// <summary>
        /// Starts true and is overwritten only by the expand (true) or fold (false) button after
        /// validation passes.
        /// </summary>
        bool _isExpend = true;

        public bool IsExpand
        {
            get
            {
                return _isExpend;
            }

            set
            {
                _isExpend = value;
            }
        }

        public ExpendRange()
        {
            // RefreshLanguage runs after InitializeComponent, so the localized resource strings
            // replace the fixed texts set by the designer.
            InitializeComponent();
            this.Icon = Common.ProgramImage.Icon;
            RefreshLanguage();
        }

        /// <summary>
        /// 语言更新
        /// </summary>
        private void RefreshLanguage()
        {
            // Every visible label, button, radio text and column header is reassigned here, so any
            // new control needs a line here too or it keeps its designer text.
            Text = Resource.expendRange;
            lblCycleRange.Text = Resource.cycleRange;
            btnAllCycle.Text = Resource.allCycle;
            lblTip.Text = Resource.expendRangeTip;
            lblActionType.Text = Resource.actionType;
            rbCycle.Text = Resource.Cycle;
            rbStep.Text = Resource.step;
            lblStepType.Text = Resource.stepType;
            colCheck.HeaderText = Resource.select;
            colStepID.HeaderText = Resource.stepID;
            colStepType.HeaderText = Resource.stepType;
            btnSelectAll.Text = Resource.selectAll;
            btnUnSelect.Text = Resource.InverseSelection;
            btnExpend.Text = Resource.expand;
            btnFold.Text = Resource.fold;
        }

        private void ExpendRange_Load(object sender, EventArgs e)
        {
            try
            {
                // Each step becomes one grid row, in list order, so row index + 1 is the step
                // number used later by GetExpandParam and in the restore below.
                if (_step != null)
                {
                    foreach (Common.StepItem item in _step.ListStep)
                    {
                        // Steps after the first END item are never listed, so END and anything
                        // after it cannot be selected.
                        if (item.StepTypee == Common.StepType.type.END)
                        {
                            break;
                        }

                        dataGridViewStepType.Rows.Add();
                        System.Windows.Forms.DataGridViewRow row = dataGridViewStepType.Rows[dataGridViewStepType.RowCount - 1];
                        row.Cells[colStepID.Index].Value = row.Index + 1;
                        row.Cells[colStepType.Index].Value = GetStepType(item);

                        // GOTO and CYCLEEND rows get read-only checkboxes, so the user cannot tick
                        // them. The select-all paths below also skip them.
                        if (item.StepTypee == Common.StepType.type.GOTO || item.StepTypee == Common.StepType.type.CYCLEEND)
                        {
                            row.Cells[colCheck.Index].ReadOnly = true;
                        }
                    }
                }

                if (_expandParam != null)
                {
                    // Setting the radio buttons raises their CheckedChanged handlers, which enable
                    // or disable the grid and the select buttons. Neither radio starts checked, so
                    // checking one always fires its handler.
                    txtCycleRange.Text = _expandParam.CycleRange;

                    if (_expandParam.ActionTypee == ExpandParam.ActionType.Cycle)
                    {
                        rbCycle.Checked = true;
                        rbStep.Checked = false;
                    }
                    else
                    {
                        rbCycle.Checked = false;
                        rbStep.Checked = true;
                    }

                    // IDs outside 1..RowCount are skipped, so a saved ID for a step that is no
                    // longer listed is ignored. This restore does not look at the read-only flag.
                    foreach (int stepID in _expandParam.ListStepID)
                    {
                        if (stepID > 0 && stepID <= dataGridViewStepType.RowCount)
                        {
                            dataGridViewStepType.Rows[stepID - 1].Cells[colCheck.Index].Value = true;
                        }
                    }
                }
                else
                {
                    //默认全选
                    rbCycle.Checked = true;

                    // With no saved parameters, the default is cycle mode over every allowed
                    // cycle, with every editable step row ticked.
                    txtCycleRange.Text = GetAllCycleStr();

                    foreach (System.Windows.Forms.DataGridViewRow ro in dataGridViewStepType.Rows)
                    {
                        if (!ro.Cells[colCheck.Index].ReadOnly)
                        {
                            ro.Cells[colCheck.Index].Value = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a CurrRange that float.Parse rejects, ends the load at
                // that point and is only logged. Rows added before it stay in the grid.
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// 获取指定工步类型的字符串
        /// </summary>
        private string GetStepType(Common.StepItem stepItem)
        {
            // 默认量程
            float range = _currRange;
            // A per-step CurrRange, when present, replaces the form-wide default range for every
            // value formatted in this step's description.
            if (!string.IsNullOrWhiteSpace(stepItem.Prt.CurrRange))
            {
                range = float.Parse(stepItem.Prt.CurrRange);
            }

            // Builds the description as the step type name, a space, then comma-separated limits
            // chosen by type. A missing field leaves an empty slot between commas, so the field
            // positions stay fixed for each type.
            string text = StepType.Text(stepItem.StepTypee) + " ";
            switch (stepItem.StepTypee)
            {
                // Constant-current types show the limit current, then the cutoff voltage.
                case StepType.type.CCC:
                case StepType.type.CCCV:
                    if (!string.IsNullOrWhiteSpace(stepItem.Limit.limitCurr))
                    {
                        // In rate mode the current is shown as a C-rate. A stored limitRate is
                        // used first, then a rate derived by Step.GetRate. If neither gives text,
                        // it falls back to the formatted current in amps.
                        if (Step.IsRateMode)
                        {
                            if (!string.IsNullOrWhiteSpace(stepItem.Limit.limitRate))
                            {
                                text += stepItem.Limit.limitRate + "C";
                            }
                            else if (!string.IsNullOrWhiteSpace(stepItem.Limit.limitCurr))
                            {
                                string rate = Step.GetRate(stepItem.Limit.limitCurr);
                                if (!string.IsNullOrWhiteSpace(rate))
                                {
                                    text += rate + "C";
                                }
                                else
                                {
                                    text += _sysUnit.ToDisplayCurrStr(stepItem.Limit.limitCurr, range, true) + _sysUnit.GetUnitStr(Unit.type.CURR_A);
                                }
                            }
                        }
                        else
                        {
                            text += _sysUnit.ToDisplayCurrStr(stepItem.Limit.limitCurr, range, true) + _sysUnit.GetUnitStr(Unit.type.CURR_A);
                        }
                    }

                    text = text + ",";
                    if (!string.IsNullOrWhiteSpace(stepItem.Limit.cutoffVolt))
                    {
                        text += _sysUnit.ToDisplayVoltStr(stepItem.Limit.cutoffVolt, true) + _sysUnit.GetUnitStr(Unit.type.VOLT);
                    }
                    break;
                // Constant-voltage types show the limit voltage, then the cutoff current, which
                // follows the same rate-mode fallback as the limit current above.
                case StepType.type.CVC:
                case StepType.type.CVDC:
                    if (!string.IsNullOrWhiteSpace(stepItem.Limit.limitVolt))
                    {
                        text += _sysUnit.ToDisplayVoltStr(stepItem.Limit.limitVolt, true) + _sysUnit.GetUnitStr(Unit.type.VOLT);
                    }

                    text = text + ",";
                    if (!string.IsNullOrWhiteSpace(stepItem.Limit.cutoffCurr))
                    {
                        if (Step.IsRateMode)
                        {
                            if (!string.IsNullOrWhiteSpace(stepItem.Limit.cutoffRate))
                            {
                                text += stepItem.Limit.cutoffRate + "C";
                            }
                            else if (!string.IsNullOrWhiteSpace(stepItem.Limit.cutoffCurr))
                            {
                                string rate = Step.GetRate(stepItem.Limit.cutoffCurr);
                                if (!string.IsNullOrWhiteSpace(rate))
                                {
                                    text += rate + "C";
                                }
                                else
                                {
                                    text += _sysUnit.ToDisplayCurrStr(stepItem.Limit.cutoffCurr, range, true) + _sysUnit.GetUnitStr(Unit.type.CURR_A);
                                }
                            }
                        }
                        else
                        {
                            text += _sysUnit.ToDisplayCurrStr(stepItem.Limit.cutoffCurr, range, true) + _sysUnit.GetUnitStr(Unit.type.CURR_A);
                        }
                    }
                    break;
                // These combined types show three fields: limit current, limit voltage and cutoff
                // current. Both currents use the rate-mode fallback.
                case StepType.type.CCCVC:
                case StepType.type.CCCVDC:
                    if (!string.IsNullOrWhiteSpace(stepItem.Limit.limitCurr))
                    {
                        if (Step.IsRateMode)
                        {
                            if (!string.IsNullOrWhiteSpace(stepItem.Limit.limitRate))
                            {
                                text += stepItem.Limit.limitRate + "C";
                            }
                            else if (!string.IsNullOrWhiteSpace(stepItem.Limit.limitCurr))
                            {
                                string rate = Step.GetRate(stepItem.Limit.limitCurr);
                                if (!string.IsNullOrWhiteSpace(rate))
                                {
                                    text += rate + "C";
                                }
                                else
                                {
                                    text += _sysUnit.ToDisplayCurrStr(stepItem.Limit.limitCurr, range, true) + _sysUnit.GetUnitStr(Unit.type.CURR_A);
                                }
                            }
                        }
                        else if (!string.IsNullOrWhiteSpace(stepItem.Limit.limitCurr))
                        {
                            text += _sysUnit.ToDisplayCurrStr(stepItem.Limit.limitCurr, range, true) + _sysUnit.GetUnitStr(Unit.type.CURR_A);
                        }
                    }

                    text = text + ",";
                    if (!string.IsNullOrWhiteSpace(stepItem.Limit.limitVolt))
                    {
                        text += _sysUnit.ToDisplayVoltStr(stepItem.Limit.limitVolt, true) + _sysUnit.GetUnitStr(Unit.type.VOLT);
                    }

                    text = text + ",";
                    if (!string.IsNullOrWhiteSpace(stepItem.Limit.cutoffCurr))
                    {
                        if (Step.IsRateMode)
                        {
                            if (!string.IsNullOrWhiteSpace(stepItem.Limit.cutoffRate))
                            {
                                text += stepItem.Limit.cutoffRate + "C";
                            }
                            else if (!string.IsNullOrWhiteSpace(stepItem.Limit.cutoffCurr))
                            {
                                string rate = Step.GetRate(stepItem.Limit.cutoffCurr);
                                if (!string.IsNullOrWhiteSpace(rate))
                                {
                                    text += rate + "C";
                                }
                                else
                                {
                                    text += _sysUnit.ToDisplayCurrStr(stepItem.Limit.cutoffCurr, range, true) + _sysUnit.GetUnitStr(Unit.type.CURR_A);
                                }
                            }
                        }
                        else
                        {
                            text += _sysUnit.ToDisplayCurrStr(stepItem.Limit.cutoffCurr, range, true) + _sysUnit.GetUnitStr(Unit.type.CURR_A);
                        }
                    }
                    break;
                // Same three fields as the case above, plus a fourth slot for the auxiliary limit
                // voltage.
                case StepType.type.CCCVDCG:
                    if (!string.IsNullOrWhiteSpace(stepItem.Limit.limitCurr))
                    {
                        if (Step.IsRateMode)
                        {
                            if (!string.IsNullOrWhiteSpace(stepItem.Limit.limitRate))
                            {
                                text += stepItem.Limit.limitRate + "C";
                            }
                            else if (!string.IsNullOrWhiteSpace(stepItem.Limit.limitCurr))
                            {
                                string rate = Step.GetRate(stepItem.Limit.limitCurr);
                                if (!string.IsNullOrWhiteSpace(rate))
                                {
                                    text += rate + "C";
                                }
                                else
                                {
                                    text += _sysUnit.ToDisplayCurrStr(stepItem.Limit.limitCurr, range, true) + _sysUnit.GetUnitStr(Unit.type.CURR_A);
                                }
                            }
                        }
                        else
                        {
                            text += _sysUnit.ToDisplayCurrStr(stepItem.Limit.limitCurr, range, true) + _sysUnit.GetUnitStr(Unit.type.CURR_A);
                        }
                    }

                    text = text + ",";
                    if (!string.IsNullOrWhiteSpace(stepItem.Limit.limitVolt))
                    {
                        text += _sysUnit.ToDisplayVoltStr(stepItem.Limit.limitVolt, true) + _sysUnit.GetUnitStr(Unit.type.VOLT);
                    }

                    text = text + ",";
                    if (!string.IsNullOrWhiteSpace(stepItem.Limit.cutoffCurr))
                    {
                        if (Step.IsRateMode)
                        {
                            if (!string.IsNullOrWhiteSpace(stepItem.Limit.cutoffRate))
                            {
                                text += stepItem.Limit.cutoffRate + "C";
                            }
                            else if (!string.IsNullOrWhiteSpace(stepItem.Limit.cutoffCurr))
                            {
                                string rate = Step.GetRate(stepItem.Limit.cutoffCurr);
                                if (!string.IsNullOrWhiteSpace(rate))
                                {
                                    text += rate + "C";
                                }
                                else
                                {
                                    text += _sysUnit.ToDisplayCurrStr(stepItem.Limit.cutoffCurr, range, true) + _sysUnit.GetUnitStr(Unit.type.CURR_A);
                                }
                            }
                        }
                        else
                        {
                            text += _sysUnit.ToDisplayCurrStr(stepItem.Limit.cutoffCurr, range, true) + _sysUnit.GetUnitStr(Unit.type.CURR_A);
                        }
                    }

                    text = text + ",";
                    if (!string.IsNullOrWhiteSpace(stepItem.Limit.auxLimitVolt))
                    {
                        text += _sysUnit.ToDisplayVoltStr(stepItem.Limit.auxLimitVolt, true) + _sysUnit.GetUnitStr(Unit.type.VOLT);
                    }

                    break;
                // These two types show only the resistance limit. The two below add the limit
                // voltage after a comma.
                case StepType.type.ACIR:
                case StepType.type.DCIR:
                    if (!string.IsNullOrWhiteSpace(stepItem.Limit.limitIr))
                    {
                        text += _sysUnit.ToDisplayValueStr(stepItem.Limit.limitIr, Unit.type.RESISTANSE, range, true) + _sysUnit.GetUnitStr(Unit.type.RESISTANSE);
                    }
                    break;
                case StepType.type.CIR:
                case StepType.type.DIR:
                    if (!string.IsNullOrWhiteSpace(stepItem.Limit.limitIr))
                    {
                        text += _sysUnit.ToDisplayValueStr(stepItem.Limit.limitIr, Unit.type.RESISTANSE, range, true) + _sysUnit.GetUnitStr(Unit.type.RESISTANSE);
                    }

                    text = text + ",";
                    if (!string.IsNullOrWhiteSpace(stepItem.Limit.limitVolt))
                    {
                        text += _sysUnit.ToDisplayVoltStr(stepItem.Limit.limitVolt, true) + _sysUnit.GetUnitStr(Unit.type.VOLT);
                    }
                    break;
                // These two types show only the power limit. The two below add the limit voltage
                // after a comma.
                case StepType.type.CCCP:
                case StepType.type.CCDP:
                    if (!string.IsNullOrWhiteSpace(stepItem.Limit.limitPow))
                    {
                        text += _sysUnit.ToDisplayValueStr(stepItem.Limit.limitPow, Unit.type.POWER, range, true) + _sysUnit.GetUnitStr(Unit.type.POWER);
                    }
                    break;
                case StepType.type.CPCDP:
                case StepType.type.DPCDP:
                    if (!string.IsNullOrWhiteSpace(stepItem.Limit.limitPow))
                    {
                        text += _sysUnit.ToDisplayValueStr(stepItem.Limit.limitPow, Unit.type.POWER, range, true) + _sysUnit.GetUnitStr(Unit.type.POWER);
                    }

                    text = text + ",";
                    if (!string.IsNullOrWhiteSpace(stepItem.Limit.limitVolt))
                    {
                        text += _sysUnit.ToDisplayVoltStr(stepItem.Limit.limitVolt, true) + _sysUnit.GetUnitStr(Unit.type.VOLT);
                    }
                    break;
                // For GOTO, the start step ID and the cycle count are appended as they are stored,
                // with no unit formatting.
                case StepType.type.GOTO:
                    text = text + stepItem.Limit.startStepID + ", " + stepItem.Limit.cycleCount;
                    break;
            }

            // Any type without a case here returns just the type name followed by the trailing
            // space.
            return text;
        }

        private void btnAllCycle_Click(object sender, EventArgs e)
        {
            try
            {
                // Overwrites whatever the user typed with the full allowed range built from
                // ListCycleRange.
                txtCycleRange.Text = GetAllCycleStr();
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// 获取所有循环字符串
        /// </summary>
        private string GetAllCycleStr()
        {
            // Joins the intervals with ";". A single-cycle interval is written as just the number,
            // and longer ones as "X-Y". For example, (1,3) and (5,5) give "1-3;5", which is the
            // format GetExpandParam reads back. An empty list gives an empty string.
            string range = string.Empty;
            foreach (System.Drawing.Point pt in _listCycleRange)
            {
                // A separator is added only after something has been written, so the result never
                // starts with ";".
                if (!string.IsNullOrWhiteSpace(range))
                {
                    range += ";";
                }
                if (pt.X != pt.Y)
                {
                    range += string.Format("{0}-{1}", pt.X, pt.Y);
                }
                else
                {
                    range += pt.X.ToString();
                }
            }

            return range;
        }

        private void btnSelectAll_Click(object sender, EventArgs e)
        {
            try
            {
                // Read-only GOTO and CYCLEEND rows are left as they are.
                foreach (System.Windows.Forms.DataGridViewRow ro in dataGridViewStepType.Rows)
                {
                    if (!ro.Cells[colCheck.Index].ReadOnly)
                    {
                        ro.Cells[colCheck.Index].Value = true;
                    }
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        private void btnUnSelect_Click(object sender, EventArgs e)
        {
            try
            {
                // Clears the box on every row, read-only rows included, rather than flipping each
                // one.
                foreach (System.Windows.Forms.DataGridViewRow row in dataGridViewStepType.Rows)
                {
                    row.Cells[colCheck.Index].Value = false;
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        private void rbCycle_CheckedChanged(object sender, EventArgs e)
        {
            // Cycle mode disables the step grid and its select buttons. The rbStep handler below
            // applies the opposite state, so whichever radio fires last leaves the controls
            // consistent.
            dataGridViewStepType.Enabled = !rbCycle.Checked;
            btnSelectAll.Enabled = !rbCycle.Checked;
            btnUnSelect.Enabled = !rbCycle.Checked;
        }

        private void rbStep_CheckedChanged(object sender, EventArgs e)
        {
            dataGridViewStepType.Enabled = rbStep.Checked;
            btnSelectAll.Enabled = rbStep.Checked;
            btnUnSelect.Enabled = rbStep.Checked;
        }

        private void btnExpend_Click(object sender, EventArgs e)
        {
            try
            {
                // Nothing changes and the dialog stays open if validation fails. OnApply has
                // already shown a message by then.
                if (!OnApply())
                {
                    return;
                }

                // Fold follows the same path as expand and differs only in storing false here.
                _isExpend = true;

                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        private void btnFold_Click(object sender, EventArgs e)
        {
            try
            {
                if (!OnApply())
                {
                    return;
                }

                _isExpend = false;

                DialogResult = DialogResult.OK;
                Close();
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        private bool OnApply()
        {
            // GetExpandParam also rewrites the range text box in normalized form, so the user sees
            // the cleaned text even when validation fails.
            ExpandParam param = GetExpandParam();

            // First rule: the parameter must hold at least one cycle.
            if (param.ListCycle.Count <= 0)
            {
                MessageBox.Show(Resource.cycleEmpty);
                return false;
            }

            // Second rule: step mode needs at least one ticked step. Cycle mode ignores the step
            // selection here.
            if (param.ActionTypee == ExpandParam.ActionType.Step && param.ListStepID.Count <= 0)
            {
                MessageBox.Show(Resource.stepTypeEmpty);
                return false;
            }

            // Third rule: every requested cycle must fall inside at least one allowed interval,
            // with both ends included. The first cycle that fails stops the check. For example,
            // with intervals (1,3) and (5,5), cycles {2,5} pass and {4} fails. If ListCycleRange
            // is empty, any non-empty cycle list fails.
            bool isIn = true;
            foreach (int a in param.ListCycle)
            {
                bool isInRange = false;
                for (int i = 0; i < _listCycleRange.Count; i++)
                {
                    if (a >= _listCycleRange[i].X && a <= _listCycleRange[i].Y)
                    {
                        isInRange = true;
                        break;
                    }
                }

                if (!isInRange)
                {
                    isIn = false;
                    break;
                }
            }

            if (!isIn)
            {
                MessageBox.Show(Resource.cycleNotInRange);
                return false;
            }

            return true;
        }

        public ExpandParam GetExpandParam()
        {
            // Cleans the range text before building the parameter. Empty pieces between semicolons
            // are dropped, and each piece keeps its first number, or its first two numbers joined
            // by "-". The result is written back into the text box. Whitespace-only text is left
            // as it is.
            ExpandParam param = new ExpandParam();
            string textRange = txtCycleRange.Text;
            if (!string.IsNullOrWhiteSpace(textRange))
            {
                string newRange = string.Empty;
                string[] strArr = textRange.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (string item in strArr)
                {
                    if (!string.IsNullOrWhiteSpace(newRange))
                    {
                        newRange += ";";
                    }

                    // Empty parts are removed when splitting on "-", so "-3" becomes "3" and
                    // "3-5-7" becomes "3-5". A piece that is only dashes adds nothing.
                    string[] strVect = item.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                    if (strVect.Count() == 1)
                    {
                        newRange += strVect[0];
                    }
                    else if (strVect.Count() >= 2)
                    {
                        newRange += strVect[0] + "-" + strVect[1];
                    }

                    // Removes a separator left behind when a piece added nothing. For example,
                    // "1;;3-5-7;-" is traced as "1", then "1;3-5", then "1;3-5;", and the trim
                    // gives "1;3-5".
                    newRange = newRange.TrimEnd(new char[] { ';' });
                }

                txtCycleRange.Text = newRange;
            }
            // CycleRange comes from the text box after normalization, not from the raw input.
            param.CycleRange = txtCycleRange.Text;

            if (rbCycle.Checked)
            {
                param.ActionTypee = ExpandParam.ActionType.Cycle;
            }
            else
            {
                param.ActionTypee = ExpandParam.ActionType.Step;
            }

            foreach (System.Windows.Forms.DataGridViewRow row in dataGridViewStepType.Rows)
            {
                // A checkbox never set holds null, not false, so the null check comes before the
                // cast. Each ticked row adds its 1-based step number, matching the step number
                // column.
                if (row.Cells[colCheck.Index].Value != null && (bool)row.Cells[colCheck.Index].Value)
                {
                    param.ListStepID.Add(row.Index + 1);
                }
            }

            return param;
        }
    }
}
