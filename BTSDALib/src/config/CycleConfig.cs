/*
 * Settings form that loads cycle-counting, plateau-voltage, display-range, attenuation-cycle and
 * efficiency options from a SystemDA into its controls and writes them back in SaveConfig. The
 * constructor builds the ParamSet child form, and the Load handler embeds it and fills every
 * control while _isLoading is set. SaveConfig reads those same controls. Depending on cbAllToAll,
 * it writes either the global settings or an entry keyed by the channel, so it relies on Load
 * having filled the controls first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using CommonCtrl;
using Common;
using Common;

namespace BTSDALib.config
{
    public partial class CycleConfig : Form
    {
        /// <summary>
        /// Child form built from the display lists. It is hosted inside panelParams on Load, and
        /// SaveConfig reads it back through GetDisplay.
        /// </summary>
        private ParamSet _wndParam;

        private Common.SystemDA _sysDa;
        /// <summary>
        /// May be null, meaning only the global settings are edited; otherwise its fields form the
        /// per-channel dictionary key.
        /// </summary>
        private Common.Channel _chl;

        /// <summary>
        /// True while CycleConfig_Load sets controls, so rbCycleMode_CheckedChanged does not
        /// overwrite the efficiency combo when the saved mode is checked programmatically.
        /// </summary>
        private bool _isLoading;

        public CycleConfig(Common.SystemDA sysDa, Common.Channel chl)
        {
            _sysDa = sysDa;
            _chl = chl;

            // InitializeComponent must run first because it creates the controls that
            // RefreshLanguage writes to.
            InitializeComponent();
            RefreshLanguage();

            _wndParam = new ParamSet(sysDa.ListCycleDisplay, Common.SystemDA.GetAllAxis(sysDa.ListAllCycleDisplay, Common.Nda.Curve.AllCycleAxis));
        }
        /// <summary>
        /// Replaces the designer texts with resource strings; the three plateau labels share one
        /// string plus the suffix 1, 2 or 3.
        /// </summary>
        private void RefreshLanguage()
        {
            this.groupBoxCycle.Text = Common.Resource.Resource.cycleCountType;
            this.rbChg_DChg.Text = Common.Resource.Resource.CC_DC;
            this.rbDChg_Chg.Text = Common.Resource.Resource.DC_CC;
            this.rbGeneral.Text = Common.Resource.Resource.defaultStepType;
            this.rbStepRange.Text = Common.Resource.Resource.startStep;
            this.lblStepCount.Text = Common.Resource.Resource.stepCount;
            this.cbAllToAll.Text = Common.Resource.Resource.countApplayToAllChl;
            this.groupBoxPlatVolt.Text = Common.Resource.Resource.platVolt;
            this.rbFirstStep.Text = Common.Resource.Resource.firstDCStepInCycle;
            this.rbSecondStep.Text = Common.Resource.Resource.secondDCStepInCycle;
            this.groupBoxCycleRange.Text = Common.Resource.Resource.cycleRangeWhenOpenFile;
            this.checkBoxDisplayAllCycle.Text = Common.Resource.Resource.displayAllCycle;
            this.lblDisplayLast.Text = Common.Resource.Resource.showTheLast;
            this.lblCycle.Text = Common.Resource.Resource.showTheLastCycles;
            this.lblAttRateCycleID.Text = Common.Resource.Resource.AttRateCycleID;
            this.lblChgDchgEff.Text = Common.Resource.Resource.chgDchgEff;
            this.platform1.Text = Common.Resource.Resource.plat + "1";
            this.platform2.Text = Common.Resource.Resource.plat + "2";
            this.platform3.Text = Common.Resource.Resource.plat + "3";
            this.checkBoxSimAsDC.Text = Common.Resource.Resource.simAsDC;
        }
        private void CycleConfig_Load(object sender, EventArgs e)
        {
            _isLoading = true;
            // A Form must stop being top-level before it can be added to another control's
            // Controls collection; WinForms throws otherwise.
            _wndParam.TopLevel = false;
            _wndParam.FormBorderStyle = FormBorderStyle.None;
            _wndParam.Dock = DockStyle.Fill;
            _wndParam.Show();
            panelParams.Controls.Add(_wndParam);

            // A mode not matched below leaves the radios as the designer set them, with rbChg_DChg
            // checked.
            SysCycleMode sysCycleMode = _sysDa.GetCycleMode(this._chl);
            switch (sysCycleMode.CycleMode)
            {
                case Common.Nda.Curve.CycleMode.CHARGE_DISCHARGE:
                    rbChg_DChg.Checked = true;
                    break;
                case Common.Nda.Curve.CycleMode.DISCHARGE_CHARGE:
                    rbDChg_Chg.Checked = true;
                    break;
                case Common.Nda.Curve.CycleMode.GENERAL:
                    rbGeneral.Checked = true;
                    break;
                case Common.Nda.Curve.CycleMode.UASER_DEFINE:
                    rbStepRange.Checked = true;
                    break;
            }
            txtStepRangeStart.Text = sysCycleMode.CycleModeStartStep.ToString();
            txtStepCount.Text = sysCycleMode.CycleModeStepRange.ToString();

            // With no channel, only the global settings exist, so applying to all channels is
            // forced on and cannot be changed.
            if (this._chl == null)
            {
                cbAllToAll.Checked = true;
                cbAllToAll.Enabled = false;
            }
            else
            {
                 // Fields joined by underscores in this order; SaveConfig builds the identical
                 // string, so the two formats must stay in step.
                 string key = string.Format("{0}_{1}_{2}_{3}_{4}",
                    this._chl.SvrIP,
                    this._chl.DevType, this._chl.DevID,
                    this._chl.UnitID, this._chl.ChlID);
                 // An existing entry means this channel has its own settings rather than following
                 // the global ones.
                 if (_sysDa.DicCycleMode.ContainsKey(key))
                 {
                     cbAllToAll.Checked = false;
                 }
                 else
                 {
                     cbAllToAll.Checked = true;
                 }
            }

            checkBoxSimAsDC.Checked = _sysDa.IsSimAsDC;

            // Stored values are converted to display strings for their unit; SaveConfig converts
            // them back with ToBaseValue.
            txtPlatVolt1.Text = SystemUnit.ToDisplayValueStr(_sysDa.PlatVolt, Common.Unit.UnitIndex.VOLT, 1000, true, 0);
            txtPlatVolt2.Text = SystemUnit.ToDisplayValueStr(_sysDa.PlatVolt2, Common.Unit.UnitIndex.VOLT, 1000, true, 0);
            txtPlatVolt3.Text = SystemUnit.ToDisplayValueStr(_sysDa.PlatVolt3, Common.Unit.UnitIndex.VOLT, 1000, true, 0);
            txtPlatVoltRange.Text = SystemUnit.ToDisplayValueStr(_sysDa.PlatVoltRange, Common.Unit.UnitIndex.VOLT_PLAT_VOLT_RANGE, 1000, true, 0);
            // Only 1 selects the first discharge step; every other value selects the second.
            if (_sysDa.PlatVoltStepID == 1)
            {
                rbFirstStep.Checked = true;
            }
            else
            {
                rbSecondStep.Checked=true;
            }

            // Zero means all cycles are shown, and the count box is then left empty.
            if (_sysDa.DisplayCycleCount == 0)
            {
                checkBoxDisplayAllCycle.Checked = true;
            }
            else
            {
                checkBoxDisplayAllCycle.Checked = false;
                txtDisplayCycleCount.Text = _sysDa.DisplayCycleCount.ToString();
            }

            txtAttRateCycleID.Text = _sysDa.AttCycleID.ToString();

            // Item order matters: index 0 pairs with true from GetChgDchgEff and is saved back as
            // true.
            comboBoxChgDchgEff.Items.Add(Common.Resource.Resource.chgcapdchgcap);
            comboBoxChgDchgEff.Items.Add(Common.Resource.Resource.dchgcapchgcap);

            if (_sysDa.GetChgDchgEff(this._chl))
            {
                comboBoxChgDchgEff.SelectedIndex = 0;
            }
            else
            {
                comboBoxChgDchgEff.SelectedIndex = 1;
            }

            // Called explicitly because a radio that keeps its designer state raises no
            // CheckedChanged event.
            this.SetEnable();
            _isLoading = false;
        }
        /// <summary>
        /// The start-step and step-count boxes are editable only in the user-defined step-range
        /// mode.
        /// </summary>
        private void SetEnable()
        {
            if (rbStepRange.Checked)
            {
                txtStepRangeStart.Enabled = true;
                txtStepCount.Enabled = true;
            }
            else
            {
                txtStepRangeStart.Enabled = false;
                txtStepCount.Enabled = false;
            }
        }
        /// <summary>
        /// Shared by all four mode radios, and fired for both the button losing the check and the
        /// one gaining it, hence the sender and Checked tests. A user choice of
        /// charge-then-discharge selects combo index 1, and discharge-then-charge selects index 0.
        /// </summary>
        private void rbCycleMode_CheckedChanged(object sender, EventArgs e)
        {
            SetEnable();
            if (!_isLoading)
            {
                if (sender == rbChg_DChg)
                {
                    if (rbChg_DChg.Checked)
                    {
                        comboBoxChgDchgEff.SelectedIndex = 1;
                    }
                }
                else if (sender == rbDChg_Chg)
                {
                    if (rbDChg_Chg.Checked)
                    {
                        comboBoxChgDchgEff.SelectedIndex = 0;
                    }
                }
            }
        }
        /// <summary>
        /// Empty text fields leave the existing stored value unchanged. The number boxes accept
        /// natural numbers with MaxLength 9, so the largest input, 999,999,999, fits int.Parse.
        /// </summary>
        public void SaveConfig()
        {
            _sysDa.ListCycleDisplay.Clear();
            _sysDa.ListCycleDisplay.AddRange(_wndParam.GetDisplay());

            SysCycleMode sysCycleMode = new SysCycleMode();
            if (rbChg_DChg.Checked)
            {
                sysCycleMode.CycleMode = Common.Nda.Curve.CycleMode.CHARGE_DISCHARGE;
            }
            else if (rbDChg_Chg.Checked)
            {
                sysCycleMode.CycleMode = Common.Nda.Curve.CycleMode.DISCHARGE_CHARGE;
            }
            else if (rbStepRange.Checked)
            {
                sysCycleMode.CycleMode = Common.Nda.Curve.CycleMode.UASER_DEFINE;
            }

            if (!string.IsNullOrWhiteSpace(this.txtStepRangeStart.Text))
            {
                sysCycleMode.CycleModeStartStep = int.Parse(this.txtStepRangeStart.Text);
            }
            if (!string.IsNullOrWhiteSpace(this.txtStepCount.Text))
            {
                sysCycleMode.CycleModeStepRange = int.Parse(this.txtStepCount.Text);
            }
            // With no channel, Load forced cbAllToAll on, so the global branch below is the one
            // taken.
            string key = string.Empty;
            if (this._chl != null)
            {
                key = string.Format("{0}_{1}_{2}_{3}_{4}",
                    this._chl.SvrIP,
                    this._chl.DevType, this._chl.DevID,
                    this._chl.UnitID, this._chl.ChlID);
            }
            // Global save also removes this channel's overrides so it falls back to the global
            // mode and efficiency.
            if (cbAllToAll.Checked)
            {
                _sysDa.CycleMode = sysCycleMode;//综合参数内循环方式
                if (_sysDa.DicCycleMode.ContainsKey(key))
                {
                    _sysDa.DicCycleMode.Remove(key);
                }

                _sysDa.IsChgDchgEff = comboBoxChgDchgEff.SelectedIndex == 0;//充放电效率
                if (_sysDa.DicChgDchgErr.ContainsKey(key))
                {
                    _sysDa.DicChgDchgErr.Remove(key);
                }                
            }
            else
            {
                // The indexer adds the channel entry or replaces an existing one.
                _sysDa.DicCycleMode[key] = sysCycleMode;
                _sysDa.DicChgDchgErr[key] = comboBoxChgDchgEff.SelectedIndex == 0;
            }

            //仿真充电按放电
            _sysDa.IsSimAsDC = checkBoxSimAsDC.Checked;

            //平台电压
            if (!string.IsNullOrWhiteSpace(txtPlatVolt1.Text))
            {
                _sysDa.PlatVolt = SystemUnit.ToBaseValue(txtPlatVolt1.Text, Common.Unit.UnitIndex.VOLT);
            }
            if (!string.IsNullOrWhiteSpace(txtPlatVolt2.Text))
            {
                _sysDa.PlatVolt2 = SystemUnit.ToBaseValue(txtPlatVolt2.Text, Common.Unit.UnitIndex.VOLT);
            }
            if (!string.IsNullOrWhiteSpace(txtPlatVolt3.Text))
            {
                _sysDa.PlatVolt3 = SystemUnit.ToBaseValue(txtPlatVolt3.Text, Common.Unit.UnitIndex.VOLT);
            }

            if (!string.IsNullOrWhiteSpace(this.txtPlatVoltRange.Text))
            {
                _sysDa.PlatVoltRange = SystemUnit.ToBaseValue(txtPlatVoltRange.Text, Common.Unit.UnitIndex.VOLT_PLAT_VOLT_RANGE);
            }
            // Any state other than the first radio checked stores 2, matching Load's mapping.
            if (rbFirstStep.Checked)
            {
                _sysDa.PlatVoltStepID = 1;
            }
            else
            {
                _sysDa.PlatVoltStepID = 2;
            }
            //打开文件显示循环范围
            if (checkBoxDisplayAllCycle.Checked)
            {
                // Zero is the stored marker for all cycles. When the box is unchecked and the
                // count field is empty, the previous count is kept.
                _sysDa.DisplayCycleCount = 0;
            }
            else
            {
                if (!string.IsNullOrWhiteSpace(this.txtDisplayCycleCount.Text))
                {
                    _sysDa.DisplayCycleCount = int.Parse(this.txtDisplayCycleCount.Text);
                }
            }
            //衰减率计算指定循环号
            if (!string.IsNullOrWhiteSpace(this.txtAttRateCycleID.Text))
            {
                _sysDa.AttCycleID = int.Parse(this.txtAttRateCycleID.Text);
            }
        }

        /// <summary>
        /// The cycle-count box is editable only when not showing all cycles.
        /// </summary>
        private void checkBoxDisplayAllCycle_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBoxDisplayAllCycle.Checked)
            {
                txtDisplayCycleCount.Enabled = false;
            }
            else
            {
                txtDisplayCycleCount.Enabled = true;
            }
        }
    }
}
