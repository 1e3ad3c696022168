/*
 * Dialog that edits the cycle-statistics settings: how cycles are counted, the cycle number used
 * for attenuation rate, active mass and nominal (specific) capacity, the supercapacitor voltage
 * window and the plateau voltage. On Load it fills the controls from NdaxConfig when the caller
 * set one, otherwise from SysConfig together with BatteryMass, CapMult and RateType, so those
 * properties must be assigned before the form is shown. _isLoading is raised while code fills
 * controls, so the change handlers only enable the Reset button for user edits. IsReseted exposes
 * that button's state, and GetNdaxConfig reads the controls back into a fresh config with the unit
 * conversions reversed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Common;
using Common.Resource;
using CommonCtrl;
using static Common.Nda.Curve;


namespace BTSDALib
{
    public partial class CycleStatisticsWnd : System.Windows.Forms.Form
    {
        /// <summary>
        /// Stored settings to display; when null, Load falls back to the system defaults in
        /// InitDefaultValue.
        /// </summary>
        private XmlNdaxConfig _ndaxConfig;
        /// <summary>
        /// Starts as a fresh instance and can be replaced through SysConfig; it supplies defaults
        /// and the unit system used for capacity and current conversions.
        /// </summary>
        private Common.SysConfigParam _sysConfig = new Common.SysConfigParam();
        /// <summary>
        /// Active mass text used only by InitDefaultValue, converted with the unit that matches
        /// _rateType.
        /// </summary>
        private string _batteryMass = string.Empty;
        /// <summary>
        /// True while SetConfigToDisplay or InitDefaultValue write into controls, so the
        /// TextChanged, CheckedChanged and SelectedIndexChanged handlers do not enable Reset.
        /// </summary>
        private bool _isLoading;
        /// <summary>
        /// Decides whether the capacity box holds a specific capacity or a plain capacity, and
        /// which mass unit is shown; both fill methods may switch it to Mass.
        /// </summary>
        private Common.Step.RateType _rateType = Common.Step.RateType.SpecificCapMass;
        /// <summary>
        /// Nominal capacity text from the caller; both fill methods treat it being blank as a sign
        /// to use Mass instead of a non-specific rate type.
        /// </summary>
        private string _capMult = string.Empty;

        #region 构造
        public CycleStatisticsWnd()
        {
            // Designer texts are placeholders; RefreshLanguage replaces them afterwards with
            // resource strings.
            InitializeComponent();

            // 自定义初始化代码
            this.Icon = Common.ProgramImage.Icon;
            // Sets the title and every visible caption from the resources.
            RefreshLanguage();
        }

        /// <summary>
        /// 刷新语言
        /// </summary>
        private void RefreshLanguage()
        {
            this.Text = Resource.cycleStatisticsCount;
            gbCycle.Text = Resource.cycleCountType;
            
            rbGeneral.Text = Resource.defaultStepType;
            rbChg_DChg.Text = Resource.ChgDChg;
            rbDChg_Chg.Text = Resource.DChgChg;
            
            lblAttRateCycleID.Text = Resource.AttRateCycleID;
            
            gbBatteryMass.Text = Resource.batteryMas;
            lblBatteryMass.Text = Resource.batteryMas;
            lblMultCap.Text = Resource.NominalSpecificCap;
            lblCap.Text = Resource.capMult;

            rbMore.Text = Resource.more;
            gbSupperCap.Text = Resource.SupCap;
            groupBoxPlatVolt.Text = Resource.platVolt;
            rbFirstStep.Text = Resource.firstDCStepInCycle;
            rbSecondStep.Text = Resource.secondDCStepInCycle;

            btnOK.Text = Resource.ok;
            btnCancel.Text = Resource.cancel;
            btnReset.Text = Resource.resetValue;
        }
        #endregion 构造

        #region Get/Set
        public XmlNdaxConfig NdaxConfig
        {
            get { return _ndaxConfig; }
            set { _ndaxConfig = value; }
        }

        public Common.SysConfigParam SysConfig
        {
            get { return _sysConfig; }
            set { _sysConfig = value; }
        }

        public string BatteryMass
        {
            get { return _batteryMass; }
            set { _batteryMass = value; }
        }
        
        public Common.Step.RateType RateType
        {
            get
            {
                return _rateType;
            }
            set
            {
                _rateType = value;
            }
        }

        public string CapMult
        {
            get
            {
                return _capMult;
            }
            set
            {
                _capMult = value;
            }
        }
        /// <summary>
        /// 是否复位，true:已复位
        /// </summary>
        public bool IsReseted
        {
            // Reset starts disabled in the designer and is disabled again after a reset, so true
            // means no edit since then; SetConfigToDisplay enables it, so showing a stored config
            // reports false even before any edit.
            get { return !btnReset.Enabled; }
        }

      
        #endregion Get/Set

        #region 事件
        private void CycleStatisticsWnd_Load(object sender, System.EventArgs e)
        {
            // panelMore starts hidden, so the form shrinks by its height; rbMore_CheckedChanged
            // adds it back.
            this.Height -= panelMore.Height;

            // Items must be in the list before SetConfigToDisplay or InitDefaultValue sets
            // cbUnit.Text, because a DropDownList combo can only select text that matches an
            // existing item.
            foreach (Common.Unit.UnitIndex c1 in Common.Step.AllBatteryMassUnit)
            {
                cbUnit.Items.Add(Common.Unit.GetUnit(c1));
            }

            if (_ndaxConfig != null)
            {
                SetConfigToDisplay();
            }
            else
            {
                InitDefaultValue();
            }
        }

        /// <summary>
        /// 显示配置值
        /// </summary>
        private void SetConfigToDisplay()
        {
            _isLoading = true;
            // A specific-capacity rate type is kept as is; any other type becomes Mass when
            // CapMult is blank, or keeps its value and hides the capacity labels, which also makes
            // RefreshCap return early.
            _rateType = _ndaxConfig.RateType;
            // 不是质量比容量
            if (!Common.Step.IsSpecificCap(_ndaxConfig.RateType))
            {
                // 是默认
                if (string.IsNullOrWhiteSpace(_capMult))
                {
                    // 新建项目时
                    _rateType = Common.Step.RateType.Mass;
                }
                else
                {
                    // 修改项目时不显示质量比容量
                    lblCap.Visible = false;
                    lblCapValue.Visible = false;
                }
            }

            // With the items already loaded this selects a unit and raises
            // cbUnit_SelectedIndexChanged, which sets the capacity unit label and recomputes the
            // nominal capacity while _isLoading keeps Reset untouched.
            cbUnit.Text = Unit.GetUnit(Step.GetBatteryMassUnit(_rateType));

            if (!string.IsNullOrWhiteSpace(_ndaxConfig.BatteryMass))
            {
                txtValue.Text = SystemUnit.ToDisplayValueStr(_ndaxConfig.BatteryMass, Step.GetBatteryMassUnit(_rateType), 1000.0f, true);
            }
            else
            {
                txtValue.Text = string.Empty;
            }

            // Specific capacity is shown either converted from the stored GM_UL base value to the
            // gram display unit in rate mode, or as the raw stored text; a non-specific type shows
            // MultCap converted with the system capacity unit.
            if(Step.IsSpecificCap(_rateType))
            {
                if (!string.IsNullOrWhiteSpace(_ndaxConfig.SpecificCap))
                {
                    if (Step.IsRateModee(_rateType))
                    {
                        txtMultCap.Text = _sysConfig.SysUnit.ToDisplayValueStr(SystemUnit.ToBaseValue(_ndaxConfig.SpecificCap, Unit.UnitIndex.GM_UL), Unit.type.GRAM, 1000.0d, true);
                    }
                    else
                    {
                        txtMultCap.Text = _ndaxConfig.SpecificCap;
                    }
                }
            }
            else if (!string.IsNullOrWhiteSpace(_ndaxConfig.MultCap))
            {
                txtMultCap.Text = _sysConfig.SysUnit.ToDisplayCapStr(_ndaxConfig.MultCap, 0.001f, true);
            }

            //循环统计方式选项
            if (_ndaxConfig.CycleMode == Common.Nda.Curve.CycleMode.ChargeFirst)
            {
                rbChg_DChg.Checked = true;
                rbDChg_Chg.Checked = false;
                rbGeneral.Checked = false;
            }
            else if (_ndaxConfig.CycleMode == Common.Nda.Curve.CycleMode.DischargeFirst)
            {
                rbChg_DChg.Checked = false;
                rbDChg_Chg.Checked = true;
                rbGeneral.Checked = false;
            }
            else
            {
                rbChg_DChg.Checked = false;
                rbDChg_Chg.Checked = false;
                rbGeneral.Checked = true;
            }

            //衰减率计算指定循环号
            txtAttRateCycleID.Text = _ndaxConfig.AttCycleID.ToString();

            //显示超级电容配置
            txtSupperCapL.Text = SystemUnit.ToDisplayValueStr(_ndaxConfig.SupperCapL, Unit.UnitIndex.VOLT_V, 1000.0f, true);
            txtSupperCapH.Text = SystemUnit.ToDisplayValueStr(_ndaxConfig.SupperCapH, Unit.UnitIndex.VOLT_V, 1000.0f, true);

            //显示平台电压-20150402
            txtPlatVolt1.Text = SystemUnit.ToDisplayValueStr(_ndaxConfig.PlatVolt, Unit.UnitIndex.VOLT_V, 1000.0f, true);
            txtPlatVoltRange.Text = SystemUnit.ToDisplayValueStr(_ndaxConfig.PlatVoltRange, Unit.UnitIndex.VOLT_MV, 1000.0f, true);
            // Step ID 1 selects the first discharge step; any other stored value selects the
            // second, and GetNdaxConfig writes it back as 2.
            if (_ndaxConfig.PlatVoltStepID == 1)
            {
                rbFirstStep.Checked = true;
            }
            else
            {
                rbSecondStep.Checked = true;
            }

            _isLoading = false;
            // Showing a stored config counts as differing from the defaults, so Reset is offered
            // at once.
            btnReset.Enabled = true;
        }

        /// <summary>
        /// 从信息管理配置文件初始化默认值
        /// </summary>
        private void InitDefaultValue()
        {
            // Fills the same controls as SetConfigToDisplay but from the system defaults and the
            // caller's BatteryMass and CapMult, with CapMult shown unconverted; it leaves the
            // Reset button to its caller.
            _isLoading = true;
            // 不是质量比容量
            if (!Common.Step.IsSpecificCap(_rateType))
            {
                // 是默认
                if (string.IsNullOrWhiteSpace(_capMult))
                {
                    // 新建项目时
                    _rateType = Common.Step.RateType.Mass;
                }
                else
                {
                    // 修改项目时不显示质量比容量
                    lblCap.Visible = false;
                    lblCapValue.Visible = false;
                }
            }
            cbUnit.Text = Unit.GetUnit(Step.GetBatteryMassUnit(_rateType));

            if (!string.IsNullOrWhiteSpace(_batteryMass))
            {
                txtValue.Text = SystemUnit.ToDisplayValueStr(_batteryMass, Step.GetBatteryMassUnit(_rateType), 1000.0f, true);
            }
            else
            {
                txtValue.Text = string.Empty;
            }
            
            txtMultCap.Text = _capMult;

            //循环统计方式选项
            if (_sysConfig.SysDA.CycleMode.CycleMode == Common.Nda.Curve.CycleMode.ChargeFirst)
            {
                rbChg_DChg.Checked = true;
                rbDChg_Chg.Checked = false;
                rbGeneral.Checked = false;
            }
            else if(_sysConfig.SysDA.CycleMode.CycleMode == Common.Nda.Curve.CycleMode.DischargeFirst)
            {
                rbChg_DChg.Checked = false;
                rbDChg_Chg.Checked = true;
                rbGeneral.Checked = false;
            }
            else
            {
                rbChg_DChg.Checked = false;
                rbDChg_Chg.Checked = false;
                rbGeneral.Checked = true;
            }

            //衰减率计算指定循环号
            txtAttRateCycleID.Text = _sysConfig.SysDA.AttCycleID.ToString();

            //显示超级电容配置
            txtSupperCapL.Text = SystemUnit.ToDisplayValueStr(_sysConfig.SysDA.SupperCapL,Unit.UnitIndex.VOLT_V,1000.0f, true);
            txtSupperCapH.Text = SystemUnit.ToDisplayValueStr(_sysConfig.SysDA.SupperCapH, Unit.UnitIndex.VOLT_V, 1000.0f, true);

            //显示平台电压-20150402
            txtPlatVolt1.Text = SystemUnit.ToDisplayValueStr(_sysConfig.SysDA.PlatVolt, Unit.UnitIndex.VOLT_V, 1000.0f, true);
            txtPlatVoltRange.Text = SystemUnit.ToDisplayValueStr(_sysConfig.SysDA.PlatVoltRange, Unit.UnitIndex.VOLT_MV, 1000.0f, true);
            if (_sysConfig.SysDA.PlatVoltStepID == 1)
            {
                rbFirstStep.Checked = true;
            }
            else
            {
                rbSecondStep.Checked = true;
            }

            _isLoading = false;
        }

        /// <summary>
        /// Only the checked state is handled; a lone radio button cannot be unchecked by clicking,
        /// so once shown the panel stays open.
        /// </summary>
        private void rbMore_CheckedChanged(object sender, System.EventArgs e)
        {
            if (rbMore.Checked == true)
            {
                panelMore.Visible = true;
                this.Height += panelMore.Height;
            }
        }

        /// <summary>
        /// For a specific capacity the label becomes mAh per mass unit, with mg mapped to mAh/g;
        /// otherwise it shows the system current unit. Errors are logged, not shown.
        /// </summary>
        private void cbUnit_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                if (Step.IsSpecificCap(_rateType))
                {
                    // 是比容量
                    if (cbUnit.Text == "mg")
                    {
                        lblMultCapUnit.Text = "mAh/g";
                    }
                    else
                    {
                        lblMultCapUnit.Text = "mAh/" + cbUnit.Text;
                    }
                }
                else
                {
                    lblMultCapUnit.Text = _sysConfig.SysUnit.GetUnitStr(Unit.type.CURRENT);
                }

                RefreshCap();
                if (!_isLoading)
                {
                    btnReset.Enabled = true;
                }
            }
            catch (Exception exc)
            {
                LogFile.LogErr(exc.ToString());
            }
            
        }

        /// <summary>
        /// Both inputs of the nominal capacity share this path: recompute the label, then mark the
        /// form as edited.
        /// </summary>
        private void txtValue_TextChanged(object sender, System.EventArgs e)
        {
            RefreshCap();
            txt1_TextChanged(sender, e);
        }

        private void txtMultCap_TextChanged(object sender, System.EventArgs e)
        {
            RefreshCap();
            txt1_TextChanged(sender, e);
        }

        /// <summary>
        /// 刷新标称容量
        /// </summary>
        private void RefreshCap()
        {
            try
            {
                // Hidden labels mean the capacity is not meaningful for this rate type, so no
                // calculation is done.
                if (lblCapValue.Visible == false)
                {
                    return;
                }

                if (string.IsNullOrWhiteSpace(txtValue.Text) || string.IsNullOrWhiteSpace(txtMultCap.Text))
                {
                    lblCapValue.Text = string.Empty;
                    return;
                }

                // Parse failures land in the catch below and are only logged, leaving the previous
                // label text in place.
                double mass = double.Parse(txtValue.Text);
                double mult = double.Parse(txtMultCap.Text);
                if (cbUnit.Text == "mg")
                {
                    // For an mg mass the specific capacity is first taken to the base gram value
                    // and then to the GM_MG display unit before multiplying, and the result is
                    // printed without rounding.
                    mult = _sysConfig.SysUnit.ToBaseValue(mult, Unit.type.GRAM);
                    mult = SystemUnit.ToDisplayValue(mult, Unit.UnitIndex.GM_MG);
                    double res = mass * mult;
                    lblCapValue.Text = res.ToString() + "mAh";
                }
                else
                {
                    double res = mass * mult;
                    // Two decimals, then trailing zeros and a bare point are trimmed: mass 2 and
                    // capacity 1.25 give 2.50, shown as 2.5mAh; 2 and 150 give 300.00, shown as
                    // 300mAh.
                    lblCapValue.Text = string.Format("{0:f2}", res).TrimEnd(new Char[] { '0' }).TrimEnd(new Char[] { '.' }) + "mAh";
                }
            }
            catch (Exception exc)
            {
                LogFile.LogErr(exc.ToString());
            }
        }

        /// <summary>
        /// 确定
        /// </summary>
        private void btnOK_Click(object sender, System.EventArgs e)
        {
            // The caller can read DialogResult OK here; closing through Cancel or the title bar of
            // a modal form leaves Cancel instead.
            this.Close();
            this.DialogResult = DialogResult.OK;
        }
        
        /// <summary>
        /// 取消
        /// </summary>
        private void btnCancel_Click(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            // InitDefaultValue keeps _isLoading raised while it writes, so Reset is disabled only
            // here, after the defaults are back.
            InitDefaultValue();
            btnReset.Enabled = false;
        }

        #endregion 事件

        /// <summary>
        /// 得到新的NdaxConfig
        /// </summary>
        public XmlNdaxConfig GetNdaxConfig()
        {
            // Starts from a new object, so any field whose text box is blank keeps XmlNdaxConfig's
            // own default rather than the value loaded earlier.
            XmlNdaxConfig newNdaxConfig = new XmlNdaxConfig();
            //循环统计方式
            if (rbChg_DChg.Checked == true)
            {
                newNdaxConfig.CycleMode = CycleMode.ChargeFirst;
            }
            else if (rbDChg_Chg .Checked == true)
            {
                newNdaxConfig.CycleMode = CycleMode.DischargeFirst;
            }
            else
            {
                // Anything other than the two explicit orders, including the step default option,
                // is saved as GeneralMode.
                newNdaxConfig.CycleMode = CycleMode.GeneralMode;
            }

            //衰减率计算指定循环号
            if (string.IsNullOrWhiteSpace(txtAttRateCycleID.Text) == false)
            {
                // The box allows at most nine characters, so a digit-only entry stays below
                // int.MaxValue; other text would make int.Parse throw to the caller.
                newNdaxConfig.AttCycleID = int.Parse(txtAttRateCycleID.Text);
            }

            // The rate type is rebuilt from the selected unit while keeping the rate-mode and
            // specific-capacity flags of _rateType, and the mass and capacity conversions below
            // use this new type.
            newNdaxConfig.RateType = Common.Step.GetRateType(Common.Unit.GetIndex(cbUnit.Text), Step.IsRateModee(_rateType), Step.IsSpecificCap(_rateType));

            //活性物质
            newNdaxConfig.BatteryMass = SystemUnit.ToBaseValueStr(txtValue.Text, Step.GetBatteryMassUnit(newNdaxConfig.RateType));

            if (!string.IsNullOrWhiteSpace(txtMultCap.Text))
            {
                if (Step.IsSpecificCap(newNdaxConfig.RateType))
                {
                    if (Step.IsRateModee(newNdaxConfig.RateType))
                    {
                        // In rate mode the entered specific capacity goes to the gram base value
                        // and is stored in GM_UL units, the reverse of the display step in
                        // SetConfigToDisplay.
                        newNdaxConfig.SpecificCap = SystemUnit.ToDisplayValue(_sysConfig.SysUnit.ToBaseValue(txtMultCap.Text, Unit.type.GRAM), Unit.UnitIndex.GM_UL).ToString();
                    }
                    else
                    {
                        newNdaxConfig.SpecificCap = txtMultCap.Text;
                    }
                }
                else
                {
                    // A plain capacity is stored as a base value using the system current unit.
                    newNdaxConfig.MultCap = _sysConfig.SysUnit.ToBaseValueStr(txtMultCap.Text, Unit.type.CURRENT);
                }
            }

            //显示新的超级电容范围
            if (!string.IsNullOrWhiteSpace(txtSupperCapH.Text))
            {
                newNdaxConfig.SupperCapH = SystemUnit.ToBaseValue(txtSupperCapH.Text, Unit.UnitIndex.VOLT_V); 
            }
            if (!string.IsNullOrWhiteSpace(txtSupperCapL.Text))
            {
                newNdaxConfig.SupperCapL = SystemUnit.ToBaseValue(txtSupperCapL.Text, Unit.UnitIndex.VOLT_V);
            }

            //显示新的平台电压-20150402
            if (!string.IsNullOrWhiteSpace(txtPlatVolt1.Text))
            {
                newNdaxConfig.PlatVolt = SystemUnit.ToBaseValue(txtPlatVolt1.Text, Unit.UnitIndex.VOLT_V);
            }
            if (!string.IsNullOrWhiteSpace(txtPlatVoltRange.Text))
            {
                // The plateau range is entered in mV while the plateau voltage itself is in V, so
                // each uses its own unit index.
                newNdaxConfig.PlatVoltRange = SystemUnit.ToBaseValue(txtPlatVoltRange.Text, Unit.UnitIndex.VOLT_MV);
            }
            if (rbFirstStep.Checked == true)
            {
                newNdaxConfig.PlatVoltStepID = 1;
            }
            else
            {
                // Only the two options exist, so anything not first is stored as step 2.
                newNdaxConfig.PlatVoltStepID = 2;
            }
            return newNdaxConfig;
        }

        /// <summary>
        /// Shared by the plain text boxes and called by the two capacity handlers; a change counts
        /// as an edit only outside the loading phase.
        /// </summary>
        private void txt1_TextChanged(object sender, EventArgs e)
        {
            if (!_isLoading)
            {
                btnReset.Enabled = true;
            }
        }

        /// <summary>
        /// Wired to the cycle-order and plateau-step buttons; rbGeneral has no handler, though
        /// selecting it also changes another radio in its group, which still marks the form as
        /// edited.
        /// </summary>
        private void rb_CheckedChanged(object sender, EventArgs e)
        {
            if (!_isLoading)
            {
                btnReset.Enabled = true;
            }
        }
    }
}
