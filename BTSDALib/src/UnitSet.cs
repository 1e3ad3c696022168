/*
 * A dialog that lets the user choose a display unit and a decimal-place count for each measured
 * quantity, held in a SystemUnit object. The constructor builds the controls, fills each unit
 * drop-down by walking the Unit index table through InitComboBox and AddComboBoxItem, and replaces
 * the designer texts with resource strings. The Load handler then copies the current SysUnit
 * values into the controls. OnApply copies the controls back into SysUnit. Because the values are
 * read at Load, SysUnit must be assigned after construction but before the form is shown.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DevComponents.DotNetBar;

using Common;
using System.Resources;
using Common.Resource;
using System.Text;

namespace BTSDALib
{
	public class UnitSet : System.Windows.Forms.Form
	{
		/// <summary>
		/// Shared settings object: RefreshCombBox reads it when the form loads and OnApply writes
		/// to it. Assigning a new one after Load has no visible effect until the form loads again.
		/// </summary>
		private SystemUnit _sysUnit = new SystemUnit();
		public SystemUnit SysUnit
		{
			get { return _sysUnit; }
			set { _sysUnit = value; }
		}

		private System.ComponentModel.IContainer components;

        private System.Windows.Forms.ComboBox comboBoxTime;
        private DevComponents.DotNetBar.LabelX lblTime;
        private DevComponents.DotNetBar.LabelX lblVolt;
        private System.Windows.Forms.ComboBox comboBoxVolt;
        private DevComponents.DotNetBar.LabelX lblCurr;
        private System.Windows.Forms.ComboBox comboBoxCurr;
        private DevComponents.DotNetBar.LabelX lblCap;
        private System.Windows.Forms.ComboBox comboBoxCap;
        private DevComponents.DotNetBar.LabelX lblEng;
        private System.Windows.Forms.ComboBox comboBoxEng;
        private DevComponents.DotNetBar.LabelX lblPow;
        private System.Windows.Forms.ComboBox comboBoxPow;
        private DevComponents.DotNetBar.LabelX lblIR;
        private System.Windows.Forms.ComboBox comboBoxIR;
        private DevComponents.DotNetBar.LabelX lblTemp;
        private System.Windows.Forms.ComboBox comboBoxTemp;
        private DevComponents.DotNetBar.LabelX lblWeight;
        private DevComponents.DotNetBar.LabelX lblF;
        private System.Windows.Forms.ComboBox comboBoxWeight;
        private System.Windows.Forms.ComboBox comboBoxF;
        private DevComponents.DotNetBar.LabelX lblPa;
        private System.Windows.Forms.ComboBox comboBoxPa;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private DevComponents.DotNetBar.LabelX lblStepEditTime;
        private System.Windows.Forms.ComboBox comboBoxStepEditTime;
        private DevComponents.DotNetBar.LabelX lblDisplayTime;
        private System.Windows.Forms.ComboBox comboBoxDisplayTime;
        private DevComponents.DotNetBar.LabelX lblRadio; 
        private DevComponents.DotNetBar.LabelX lblUnit;
        private CommonCtrl.LimitTextBox txtRadioTime;
        private CommonCtrl.LimitTextBox txtRadioVolt;
        private CommonCtrl.LimitTextBox txtRadioCurr;
        private CommonCtrl.LimitTextBox txtRadioCap;
        private CommonCtrl.LimitTextBox txtRadioEng;
        private CommonCtrl.LimitTextBox txtRadioPow;
        private CommonCtrl.LimitTextBox txtRadioIR;
        private CommonCtrl.LimitTextBox txtRadioTemp;
        private CommonCtrl.LimitTextBox txtRadioWeight;
        private CommonCtrl.LimitTextBox txtRadioF;
        private CommonCtrl.LimitTextBox txtRadioPa;
        private CommonCtrl.LimitTextBox txtRadioPress;
        private DevComponents.DotNetBar.LabelX lblPress;
        private System.Windows.Forms.ComboBox comboBoxPress;
        private CommonCtrl.LimitTextBox txtRadioLength;
        private DevComponents.DotNetBar.LabelX lblLength;
        private System.Windows.Forms.ComboBox comboBoxLength;
        private CommonCtrl.LimitTextBox txtRadioCapRate;
        private DevComponents.DotNetBar.LabelX lblCapRate;
        private System.Windows.Forms.ComboBox comboBoxCapRate;
        private CommonCtrl.LimitTextBox txtRadioEngRate;
        private DevComponents.DotNetBar.LabelX lblEngRate;
        private System.Windows.Forms.ComboBox comboBoxEngRate;
        private DevComponents.DotNetBar.LabelX lblAbsTime;
        private System.Windows.Forms.ComboBox comboBoxAbsTime;

		/// <summary>
		/// InitializeComponent must run first, because it creates every combo box and label that
		/// InitComboBox and RefreshLanguage touch.
		/// </summary>
		public UnitSet()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            //初始化单位下拉框
            InitComboBox();

            this.Icon = ProgramImage.Icon; 
            
            // Overwrites the Chinese Text values set in InitializeComponent, so the resource
            // strings win. This runs only once, in the constructor.
            RefreshLanguage();
		}

        private void RefreshLanguage()
        {
            this.Text = Common.Resource.Resource.unitSet;
            this.lblTime.Text = Common.Resource.Resource.time;
            this.lblStepEditTime.Text = Common.Resource.Resource.stepEditTime;
            this.lblDisplayTime.Text = Common.Resource.Resource.displayTime;            
            this.lblVolt.Text = Common.Resource.Resource.volt;
            this.lblCurr.Text = Common.Resource.Resource.curr;
            this.lblCap.Text = Common.Resource.Resource.cap;
            this.lblEng.Text = Common.Resource.Resource.eng;
            this.lblPow.Text = Common.Resource.Resource.pow;
            this.lblIR.Text = Common.Resource.Resource.ir;
            this.lblTemp.Text = Common.Resource.Resource.temp;
            this.lblWeight.Text = Common.Resource.Resource.weight;
            this.lblF.Text = Common.Resource.Resource.capacitance;
            this.lblPa.Text = Common.Resource.Resource.airPressure;
            this.lblPress.Text = Common.Resource.Resource.press;    //压力
            this.lblRadio.Text = Common.Resource.Resource.decimalPoint;
            this.lblUnit.Text = Common.Resource.Resource.unit;
            this.lblLength.Text = Common.Resource.Resource.length;
            this.lblCapRate.Text = Common.Resource.Resource.capRate;
            this.lblEngRate.Text = Common.Resource.Resource.engRate;
            this.lblAbsTime.Text = Common.Resource.Resource.absTime;

            this.btnOK.Text = Common.Resource.Resource.ok;
            this.btnCancel.Text = Common.Resource.Resource.cancel;
        }

        /// <summary>
        /// Values are pushed into the controls here rather than in the constructor, so a SysUnit
        /// set between construction and Show is the one displayed.
        /// </summary>
        private void UnitSet_Load(object sender, EventArgs e)
        {
            RefreshCombBox();

            // When the form is embedded without a border, OK and Cancel are hidden, and the host
            // must call OnApply itself to save the choices.
            if ( this.FormBorderStyle == FormBorderStyle.None)
            {
                this.btnOK.Visible = false;
                this.btnCancel.Visible = false;
            }            
        }


        //初始化单位表(Combobox)
        private void InitComboBox()
        {
            // Walks the indices 0 through 213 and routes each one to the boxes for its quantity
            // type. An index outside this range never appears in any box.
            for (int i = 0; i < 214; i++)
            {
                Unit.type Type = Unit.GetUnitType((Unit.UnitIndex)i);
                switch (Type)
                {
                    // One set of time units feeds all four time boxes. AddComboBoxItem then
                    // narrows what the general time box and the absolute-time box accept.
                    case Unit.type.UT_TIME:
                        AddComboBoxItem(this.comboBoxTime, i);
                        AddComboBoxItem(this.comboBoxStepEditTime, i);
                        AddComboBoxItem(this.comboBoxDisplayTime, i);
                        AddComboBoxItem(this.comboBoxAbsTime, i);  //绝对时间
                        break;
                    case Unit.type.UT_VOL:
                        AddComboBoxItem(this.comboBoxVolt, i);
                        break;
                    case Unit.type.UT_CURR:
                        AddComboBoxItem(this.comboBoxCurr, i);
                        break;
                    case Unit.type.UT_CAP:
                        AddComboBoxItem(this.comboBoxCap, i);
                        break;
                    case Unit.type.UT_ENG:
                        AddComboBoxItem(this.comboBoxEng, i);
                        break;
                    case Unit.type.UT_POW:
                        AddComboBoxItem(this.comboBoxPow, i);
                        break;
                    case Unit.type.UT_DC_IR:
                        AddComboBoxItem(this.comboBoxIR, i);
                        break;
                    case Unit.type.UT_TEMP:
                        AddComboBoxItem(this.comboBoxTemp, i);
                        break;
                    // The pressure box has no case of its own, so its list is the same as the
                    // weight list, taken from UT_WEIGHT units.
                    case Unit.type.UT_WEIGHT:
                        AddComboBoxItem(this.comboBoxPress, i);
                        AddComboBoxItem(this.comboBoxWeight, i);
                        break;
                    case Unit.type.UT_FC:
                        AddComboBoxItem(this.comboBoxF, i);
                        break;
                    case Unit.type.UT_AIRPRESSURE:
                        AddComboBoxItem(this.comboBoxPa, i);
                        break;
                    case Unit.type.UT_LENGHT:
                        AddComboBoxItem(this.comboBoxLength, i);
                        break;
                    case Unit.type.UT_CAP_RATE:
                        AddComboBoxItem(this.comboBoxCapRate, i);
                        break;
                    case Unit.type.UT_ENG_RATE:
                        AddComboBoxItem(this.comboBoxEngRate, i);
                        break;
                    // Types with no case here, such as the separate step, display and absolute
                    // time types, get no items of their own.
                    default:break;
                }
            }
        }


        /// <summary>
		/// 显示当前单位设置
		/// </summary>
		private void RefreshCombBox()
		{
			///显示combobox中的内容
			this.comboBoxTime.Text   = _sysUnit.GetUnitStr( Unit.type.UT_TIME );
            // These three boxes were filled from UT_TIME units but are read through their own unit
            // types. The stored strings must match one of those time item texts to be selected.
            this.comboBoxStepEditTime.Text = _sysUnit.GetUnitStr(Unit.type.UT_STEP_TIME);
            this.comboBoxDisplayTime.Text = _sysUnit.GetUnitStr(Unit.type.UT_DISPLAY_TIME);
            this.comboBoxAbsTime.Text = _sysUnit.GetUnitStr(Unit.type.UT_ABS_TIME);


            // Every box uses DropDownList style, so a stored unit string selects an entry only
            // when it exactly matches an item text added by InitComboBox.
            this.comboBoxVolt.Text   = _sysUnit.GetUnitStr( Unit.type.UT_VOL);
            this.comboBoxCurr.Text   = _sysUnit.GetUnitStr( Unit.type.UT_CURR);
            this.comboBoxCap.Text   = _sysUnit.GetUnitStr( Unit.type.UT_CAP);
            this.comboBoxEng.Text   = _sysUnit.GetUnitStr( Unit.type.UT_ENG);
            this.comboBoxPow.Text   = _sysUnit.GetUnitStr( Unit.type.UT_POW);
            this.comboBoxIR.Text   = _sysUnit.GetUnitStr( Unit.type.UT_DC_IR);
            this.comboBoxTemp.Text   = _sysUnit.GetUnitStr( Unit.type.UT_TEMP);
            this.comboBoxWeight.Text   = _sysUnit.GetUnitStr( Unit.type.UT_WEIGHT);
            this.comboBoxF.Text   = _sysUnit.GetUnitStr( Unit.type.UT_FC);
            this.comboBoxPa.Text = _sysUnit.GetUnitStr(Unit.type.UT_AIRPRESSURE);
            // SysUnit returns the same _sysUnit field, so these lines read the same object as the
            // lines above.
            this.comboBoxPress.Text = SysUnit.GetUnitStr(Unit.type.UT_PRESS);
            this.comboBoxLength.Text = SysUnit.GetUnitStr(Unit.type.UT_LENGHT);
            this.comboBoxCapRate.Text = SysUnit.GetUnitStr(Unit.type.UT_CAP_RATE);
            this.comboBoxEngRate.Text = SysUnit.GetUnitStr(Unit.type.UT_ENG_RATE);

            ///显示radio中内容
            this.txtRadioTime.Text  = _sysUnit.RadioTime;
            // Decimal-place settings are copied as strings. The designer limits each box to
            // integers from 0 to 9.
            this.txtRadioVolt.Text = _sysUnit.RadioVolt;
            this.txtRadioCurr.Text  = _sysUnit.RadioCurr;
            this.txtRadioCap.Text  = _sysUnit.RadioCap;
            this.txtRadioEng.Text = _sysUnit.RadioEng;
            this.txtRadioPow.Text = _sysUnit.RadioPow;
            this.txtRadioIR.Text = _sysUnit.RadioIR;
            this.txtRadioTemp.Text = _sysUnit.RadioTemp;
            this.txtRadioWeight.Text = _sysUnit.RadioWeight;
            this.txtRadioF.Text = _sysUnit.RadioF;
            this.txtRadioPa.Text = _sysUnit.RadioPa;
            this.txtRadioPress.Text = _sysUnit.RadioPress;
            this.txtRadioLength.Text = _sysUnit.RadioLength;
            this.txtRadioCapRate.Text = _sysUnit.RadioCapRate;
            this.txtRadioEngRate.Text = _sysUnit.RadioEngRate;

		}

        //添加Item，排除了预留在combobox中的，type类型不對的 比容量h绝对时间相关显示，绝对时间不能显示h, 相对时间不能显示m
        private void AddComboBoxItem( ComboBox combBox, int nUnitIndex)
        {    
            //屏蔽Recording相对Time,absTime
            if (nUnitIndex == (int)Unit.UnitIndex.UINIT_RECORDINGIME || nUnitIndex == (int)Unit.UnitIndex.UNIT_MAX)
            {
                // Recording time and the UNIT_MAX sentinel are excluded from every box, whatever
                // its type.
                return ;
            }
            // Depends on enum order: every index at or above UNIT_SOURCE_TIME is kept out of the
            // general time box but can still reach the other time boxes.
            if (combBox == this.comboBoxTime && nUnitIndex >= (int)Unit.UnitIndex.UNIT_SOURCE_TIME)
            {
                return ;
            }        
            // The absolute-time box accepts only two entries, UNIT_SOURCE_TIME and UNIT_MS. All
            // other time indices are dropped.
            if (combBox == this.comboBoxAbsTime && nUnitIndex != (int)Unit.UnitIndex.UNIT_SOURCE_TIME && nUnitIndex != (int)Unit.UnitIndex.UNIT_MS)
            {
                return ;
            }            
            
            string strUnit = Unit.GetUnit((Unit.UnitIndex)nUnitIndex);
            // An index with no unit text is left out, so no box gets a blank entry.
            if (string.IsNullOrEmpty(strUnit))
            {
                return;
            }
            
            //comobox第一个为/Turn 后面一条 添加的时候放在第一个
            if (nUnitIndex == (int)Unit.UnitIndex.UNIT_RATIO_CAP)
            {
                // Insert at position 0 puts UNIT_RATIO_CAP at the head of its box, even if other
                // items of the same type were added earlier in the loop.
                combBox.Items.Insert(0, strUnit);   //小t最先加进去，所以插在第一个
            }
            else
            {
                combBox.Items.Add(strUnit);
            }
        }

		/*
		 * 应用选项的改动
		 */
		private void btnOK_Click(object sender, System.EventArgs e)
		{
			//applay the setting
			this.OnApply();
            // OnApply has already written the choices into SysUnit before the form closes, so the
            // saved values do not depend on how the caller reads the result.
            Close();
            this.DialogResult = DialogResult.OK;
		}

		/// <summary>
		/// Turns each box's selected text back into a unit index with Unit.GetIndex and keeps only
		/// its low four bits. For example, an index of 35 (0x23) is stored as 3. This is public so
		/// a host showing the form without a border can apply the values without the OK button.
		/// </summary>
		public void OnApply()
		{
			///保存selectChange
			_sysUnit.Time	   =  (int)Unit.GetIndex(this.comboBoxTime.Text) & 0xF;	
			_sysUnit.Volt	   =  (int)Unit.GetIndex(this.comboBoxVolt.Text) & 0xF;		
			_sysUnit.Curr	   =  (int)Unit.GetIndex(this.comboBoxCurr.Text) & 0xF;	
			_sysUnit.Cap	   =  (int)Unit.GetIndex(this.comboBoxCap.Text) & 0xF;	
			_sysUnit.Eng	   =  (int)Unit.GetIndex(this.comboBoxEng.Text) & 0xF;	
			_sysUnit.Pow	   =  (int)Unit.GetIndex(this.comboBoxPow.Text) & 0xF;	
			_sysUnit.IR		   =  (int)Unit.GetIndex(this.comboBoxIR.Text) & 0xF;		
			_sysUnit.Temp	   =  (int)Unit.GetIndex(this.comboBoxTemp.Text) & 0xF;	
			_sysUnit.Weight    =  (int)Unit.GetIndex(this.comboBoxWeight.Text) & 0xF;	
			_sysUnit.F		   =  (int)Unit.GetIndex(this.comboBoxF.Text) & 0xF;		
			_sysUnit.Pa        =  (int)Unit.GetIndex(this.comboBoxPa.Text) & 0xF;
            _sysUnit.StepEditTime = (int)Unit.GetIndex(this.comboBoxStepEditTime.Text) & 0xF;
            _sysUnit.DisplayTime = (int)Unit.GetIndex(this.comboBoxDisplayTime.Text) & 0xF;
            // Pressure is read from a box filled with weight-type units, but it is stored in its
            // own Press setting.
            _sysUnit.Press = (int)Unit.GetIndex(this.comboBoxPress.Text) & 0xF; //压力显示
            _sysUnit.Length = (int)Unit.GetIndex(this.comboBoxLength.Text) & 0xF;
            _sysUnit.CapRate = (int)Unit.GetIndex(this.comboBoxCapRate.Text) & 0xF;
            _sysUnit.EngRate = (int)Unit.GetIndex(this.comboBoxEngRate.Text) & 0xF;
            _sysUnit.AbsTime = (int)Unit.GetIndex(this.comboBoxAbsTime.Text) & 0xF;
            
            /////////////////////////小数点显示模块
            _sysUnit.RadioTime = this.txtRadioTime.Text;
            _sysUnit.RadioVolt = this.txtRadioVolt.Text;
            _sysUnit.RadioCurr = this.txtRadioCurr.Text;
            _sysUnit.RadioCap = this.txtRadioCap.Text;
            _sysUnit.RadioEng = this.txtRadioEng.Text;
            _sysUnit.RadioPow = this.txtRadioPow.Text;
            _sysUnit.RadioIR = this.txtRadioIR.Text;
            _sysUnit.RadioTemp = this.txtRadioTemp.Text;
            _sysUnit.RadioWeight = this.txtRadioWeight.Text;
            _sysUnit.RadioF = this.txtRadioF.Text;
            _sysUnit.RadioPa = this.txtRadioPa.Text;
            _sysUnit.RadioPress = this.txtRadioPress.Text;
            _sysUnit.RadioLength = this.txtRadioLength.Text;
            _sysUnit.RadioCapRate = this.txtRadioCapRate.Text;
            _sysUnit.RadioEngRate = this.txtRadioEngRate.Text;
		}

		/// <summary>
		/// Closes without calling OnApply, so SysUnit keeps its values unless the host has applied
		/// them some other way.
		/// </summary>
		private void btnCancel_Click(object sender, System.EventArgs e)
		{
			this.Close();
		}


		#region Windows Form Designer generated code

		/// <summary>
		/// Disposes the designer component container, if one was created, before the base form
		/// releases its controls.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(UnitSet));
            this.comboBoxTime = new System.Windows.Forms.ComboBox();
            this.lblTime = new DevComponents.DotNetBar.LabelX();
            this.lblVolt = new DevComponents.DotNetBar.LabelX();
            this.comboBoxVolt = new System.Windows.Forms.ComboBox();
            this.lblCurr = new DevComponents.DotNetBar.LabelX();
            this.comboBoxCurr = new System.Windows.Forms.ComboBox();
            this.lblCap = new DevComponents.DotNetBar.LabelX();
            this.comboBoxCap = new System.Windows.Forms.ComboBox();
            this.lblEng = new DevComponents.DotNetBar.LabelX();
            this.comboBoxEng = new System.Windows.Forms.ComboBox();
            this.lblPow = new DevComponents.DotNetBar.LabelX();
            this.comboBoxPow = new System.Windows.Forms.ComboBox();
            this.lblIR = new DevComponents.DotNetBar.LabelX();
            this.comboBoxIR = new System.Windows.Forms.ComboBox();
            this.lblTemp = new DevComponents.DotNetBar.LabelX();
            this.comboBoxTemp = new System.Windows.Forms.ComboBox();
            this.lblWeight = new DevComponents.DotNetBar.LabelX();
            this.comboBoxWeight = new System.Windows.Forms.ComboBox();
            this.lblF = new DevComponents.DotNetBar.LabelX();
            this.comboBoxF = new System.Windows.Forms.ComboBox();
            this.lblPa = new DevComponents.DotNetBar.LabelX();
            this.comboBoxPa = new System.Windows.Forms.ComboBox();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.lblStepEditTime = new DevComponents.DotNetBar.LabelX();
            this.comboBoxStepEditTime = new System.Windows.Forms.ComboBox();
            this.lblDisplayTime = new DevComponents.DotNetBar.LabelX();
            this.comboBoxDisplayTime = new System.Windows.Forms.ComboBox();
            this.lblRadio = new DevComponents.DotNetBar.LabelX();
            this.lblUnit = new DevComponents.DotNetBar.LabelX();
            this.txtRadioTime = new CommonCtrl.LimitTextBox();
            this.txtRadioVolt = new CommonCtrl.LimitTextBox();
            this.txtRadioCurr = new CommonCtrl.LimitTextBox();
            this.txtRadioCap = new CommonCtrl.LimitTextBox();
            this.txtRadioEng = new CommonCtrl.LimitTextBox();
            this.txtRadioPow = new CommonCtrl.LimitTextBox();
            this.txtRadioIR = new CommonCtrl.LimitTextBox();
            this.txtRadioTemp = new CommonCtrl.LimitTextBox();
            this.txtRadioWeight = new CommonCtrl.LimitTextBox();
            this.txtRadioF = new CommonCtrl.LimitTextBox();
            this.txtRadioPa = new CommonCtrl.LimitTextBox();
            this.txtRadioPress = new CommonCtrl.LimitTextBox();
            this.lblPress = new DevComponents.DotNetBar.LabelX();
            this.comboBoxPress = new System.Windows.Forms.ComboBox();
            this.txtRadioLength = new CommonCtrl.LimitTextBox();
            this.lblLength = new DevComponents.DotNetBar.LabelX();
            this.comboBoxLength = new System.Windows.Forms.ComboBox();
            this.txtRadioCapRate = new CommonCtrl.LimitTextBox();
            this.lblCapRate = new DevComponents.DotNetBar.LabelX();
            this.comboBoxCapRate = new System.Windows.Forms.ComboBox();
            this.txtRadioEngRate = new CommonCtrl.LimitTextBox();
            this.lblEngRate = new DevComponents.DotNetBar.LabelX();
            this.comboBoxEngRate = new System.Windows.Forms.ComboBox();
            this.lblAbsTime = new DevComponents.DotNetBar.LabelX();
            this.comboBoxAbsTime = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // comboBoxTime
            // 
            this.comboBoxTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTime.FormattingEnabled = true;
            this.comboBoxTime.ItemHeight = 12;
            this.comboBoxTime.Location = new System.Drawing.Point(161, 28);
            this.comboBoxTime.Name = "comboBoxTime";
            this.comboBoxTime.Size = new System.Drawing.Size(121, 20);
            this.comboBoxTime.TabIndex = 0;
            // 
            // lblTime
            // 
            this.lblTime.AutoSize = true;
            // 
            // 
            // 
            this.lblTime.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblTime.Location = new System.Drawing.Point(34, 28);
            this.lblTime.Name = "lblTime";
            this.lblTime.Size = new System.Drawing.Size(31, 18);
            this.lblTime.TabIndex = 1;
            this.lblTime.Text = "时间";
            // 
            // lblVolt
            // 
            this.lblVolt.AutoSize = true;
            // 
            // 
            // 
            this.lblVolt.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblVolt.Location = new System.Drawing.Point(34, 53);
            this.lblVolt.Name = "lblVolt";
            this.lblVolt.Size = new System.Drawing.Size(31, 18);
            this.lblVolt.TabIndex = 3;
            this.lblVolt.Text = "电压";
            // 
            // comboBoxVolt
            // 
            this.comboBoxVolt.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxVolt.FormattingEnabled = true;
            this.comboBoxVolt.ItemHeight = 12;
            this.comboBoxVolt.Location = new System.Drawing.Point(161, 53);
            this.comboBoxVolt.Name = "comboBoxVolt";
            this.comboBoxVolt.Size = new System.Drawing.Size(121, 20);
            this.comboBoxVolt.TabIndex = 2;
            // 
            // lblCurr
            // 
            this.lblCurr.AutoSize = true;
            // 
            // 
            // 
            this.lblCurr.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblCurr.Location = new System.Drawing.Point(34, 78);
            this.lblCurr.Name = "lblCurr";
            this.lblCurr.Size = new System.Drawing.Size(31, 18);
            this.lblCurr.TabIndex = 5;
            this.lblCurr.Text = "电流";
            // 
            // comboBoxCurr
            // 
            this.comboBoxCurr.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCurr.FormattingEnabled = true;
            this.comboBoxCurr.ItemHeight = 12;
            this.comboBoxCurr.Location = new System.Drawing.Point(161, 78);
            this.comboBoxCurr.Name = "comboBoxCurr";
            this.comboBoxCurr.Size = new System.Drawing.Size(121, 20);
            this.comboBoxCurr.TabIndex = 4;
            // 
            // lblCap
            // 
            this.lblCap.AutoSize = true;
            // 
            // 
            // 
            this.lblCap.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblCap.Location = new System.Drawing.Point(34, 103);
            this.lblCap.Name = "lblCap";
            this.lblCap.Size = new System.Drawing.Size(31, 18);
            this.lblCap.TabIndex = 7;
            this.lblCap.Text = "容量";
            // 
            // comboBoxCap
            // 
            this.comboBoxCap.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCap.FormattingEnabled = true;
            this.comboBoxCap.ItemHeight = 12;
            this.comboBoxCap.Location = new System.Drawing.Point(161, 103);
            this.comboBoxCap.Name = "comboBoxCap";
            this.comboBoxCap.Size = new System.Drawing.Size(121, 20);
            this.comboBoxCap.TabIndex = 6;
            // 
            // lblEng
            // 
            this.lblEng.AutoSize = true;
            // 
            // 
            // 
            this.lblEng.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblEng.Location = new System.Drawing.Point(34, 128);
            this.lblEng.Name = "lblEng";
            this.lblEng.Size = new System.Drawing.Size(31, 18);
            this.lblEng.TabIndex = 9;
            this.lblEng.Text = "能量";
            // 
            // comboBoxEng
            // 
            this.comboBoxEng.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxEng.FormattingEnabled = true;
            this.comboBoxEng.ItemHeight = 12;
            this.comboBoxEng.Location = new System.Drawing.Point(161, 128);
            this.comboBoxEng.Name = "comboBoxEng";
            this.comboBoxEng.Size = new System.Drawing.Size(121, 20);
            this.comboBoxEng.TabIndex = 8;
            // 
            // lblPow
            // 
            this.lblPow.AutoSize = true;
            // 
            // 
            // 
            this.lblPow.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblPow.Location = new System.Drawing.Point(34, 153);
            this.lblPow.Name = "lblPow";
            this.lblPow.Size = new System.Drawing.Size(31, 18);
            this.lblPow.TabIndex = 11;
            this.lblPow.Text = "功率";
            // 
            // comboBoxPow
            // 
            this.comboBoxPow.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPow.FormattingEnabled = true;
            this.comboBoxPow.ItemHeight = 12;
            this.comboBoxPow.Location = new System.Drawing.Point(161, 153);
            this.comboBoxPow.Name = "comboBoxPow";
            this.comboBoxPow.Size = new System.Drawing.Size(121, 20);
            this.comboBoxPow.TabIndex = 10;
            // 
            // lblIR
            // 
            this.lblIR.AutoSize = true;
            // 
            // 
            // 
            this.lblIR.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblIR.Location = new System.Drawing.Point(34, 178);
            this.lblIR.Name = "lblIR";
            this.lblIR.Size = new System.Drawing.Size(31, 18);
            this.lblIR.TabIndex = 13;
            this.lblIR.Text = "内阻";
            // 
            // comboBoxIR
            // 
            this.comboBoxIR.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxIR.FormattingEnabled = true;
            this.comboBoxIR.ItemHeight = 12;
            this.comboBoxIR.Location = new System.Drawing.Point(161, 178);
            this.comboBoxIR.Name = "comboBoxIR";
            this.comboBoxIR.Size = new System.Drawing.Size(121, 20);
            this.comboBoxIR.TabIndex = 12;
            // 
            // lblTemp
            // 
            this.lblTemp.AutoSize = true;
            // 
            // 
            // 
            this.lblTemp.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblTemp.Location = new System.Drawing.Point(34, 203);
            this.lblTemp.Name = "lblTemp";
            this.lblTemp.Size = new System.Drawing.Size(31, 18);
            this.lblTemp.TabIndex = 15;
            this.lblTemp.Text = "温度";
            // 
            // comboBoxTemp
            // 
            this.comboBoxTemp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTemp.FormattingEnabled = true;
            this.comboBoxTemp.ItemHeight = 12;
            this.comboBoxTemp.Location = new System.Drawing.Point(161, 203);
            this.comboBoxTemp.Name = "comboBoxTemp";
            this.comboBoxTemp.Size = new System.Drawing.Size(121, 20);
            this.comboBoxTemp.TabIndex = 14;
            // 
            // lblWeight
            // 
            this.lblWeight.AutoSize = true;
            // 
            // 
            // 
            this.lblWeight.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblWeight.Location = new System.Drawing.Point(53, 494);
            this.lblWeight.Name = "lblWeight";
            this.lblWeight.Size = new System.Drawing.Size(31, 18);
            this.lblWeight.TabIndex = 17;
            this.lblWeight.Text = "重量";
            this.lblWeight.Visible = false;
            // 
            // comboBoxWeight
            // 
            this.comboBoxWeight.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxWeight.FormattingEnabled = true;
            this.comboBoxWeight.ItemHeight = 12;
            this.comboBoxWeight.Location = new System.Drawing.Point(180, 494);
            this.comboBoxWeight.Name = "comboBoxWeight";
            this.comboBoxWeight.Size = new System.Drawing.Size(121, 20);
            this.comboBoxWeight.TabIndex = 16;
            this.comboBoxWeight.Visible = false;
            // 
            // lblF
            // 
            this.lblF.AutoSize = true;
            // 
            // 
            // 
            this.lblF.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblF.Location = new System.Drawing.Point(34, 228);
            this.lblF.Name = "lblF";
            this.lblF.Size = new System.Drawing.Size(31, 18);
            this.lblF.TabIndex = 19;
            this.lblF.Text = "电容";
            // 
            // comboBoxF
            // 
            this.comboBoxF.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxF.FormattingEnabled = true;
            this.comboBoxF.ItemHeight = 12;
            this.comboBoxF.Location = new System.Drawing.Point(161, 228);
            this.comboBoxF.Name = "comboBoxF";
            this.comboBoxF.Size = new System.Drawing.Size(121, 20);
            this.comboBoxF.TabIndex = 18;
            // 
            // lblPa
            // 
            this.lblPa.AutoSize = true;
            // 
            // 
            // 
            this.lblPa.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblPa.Location = new System.Drawing.Point(34, 253);
            this.lblPa.Name = "lblPa";
            this.lblPa.Size = new System.Drawing.Size(31, 18);
            this.lblPa.TabIndex = 21;
            this.lblPa.Text = "气压";
            // 
            // comboBoxPa
            // 
            this.comboBoxPa.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPa.FormattingEnabled = true;
            this.comboBoxPa.ItemHeight = 12;
            this.comboBoxPa.Location = new System.Drawing.Point(161, 253);
            this.comboBoxPa.Name = "comboBoxPa";
            this.comboBoxPa.Size = new System.Drawing.Size(121, 20);
            this.comboBoxPa.TabIndex = 20;
            // 
            // btnOK
            // 
            this.btnOK.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnOK.Location = new System.Drawing.Point(100, 465);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 24;
            this.btnOK.Text = "确定";
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.AccessibleRole = System.Windows.Forms.AccessibleRole.PushButton;
            this.btnCancel.Location = new System.Drawing.Point(226, 465);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 25;
            this.btnCancel.Text = "取消";
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // lblStepEditTime
            // 
            this.lblStepEditTime.AutoSize = true;
            // 
            // 
            // 
            this.lblStepEditTime.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblStepEditTime.Location = new System.Drawing.Point(34, 377);
            this.lblStepEditTime.Name = "lblStepEditTime";
            this.lblStepEditTime.Size = new System.Drawing.Size(81, 18);
            this.lblStepEditTime.TabIndex = 29;
            this.lblStepEditTime.Text = "工步编辑时间";
            // 
            // comboBoxStepEditTime
            // 
            this.comboBoxStepEditTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxStepEditTime.FormattingEnabled = true;
            this.comboBoxStepEditTime.ItemHeight = 12;
            this.comboBoxStepEditTime.Location = new System.Drawing.Point(161, 377);
            this.comboBoxStepEditTime.Name = "comboBoxStepEditTime";
            this.comboBoxStepEditTime.Size = new System.Drawing.Size(121, 20);
            this.comboBoxStepEditTime.TabIndex = 28;
            // 
            // lblDisplayTime
            // 
            this.lblDisplayTime.AutoSize = true;
            // 
            // 
            // 
            this.lblDisplayTime.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblDisplayTime.Location = new System.Drawing.Point(34, 402);
            this.lblDisplayTime.Name = "lblDisplayTime";
            this.lblDisplayTime.Size = new System.Drawing.Size(81, 18);
            this.lblDisplayTime.TabIndex = 31;
            this.lblDisplayTime.Text = "常规显示时间";
            // 
            // comboBoxDisplayTime
            // 
            this.comboBoxDisplayTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxDisplayTime.FormattingEnabled = true;
            this.comboBoxDisplayTime.ItemHeight = 12;
            this.comboBoxDisplayTime.Location = new System.Drawing.Point(161, 402);
            this.comboBoxDisplayTime.Name = "comboBoxDisplayTime";
            this.comboBoxDisplayTime.Size = new System.Drawing.Size(121, 20);
            this.comboBoxDisplayTime.TabIndex = 30;
            // 
            // lblRadio
            // 
            this.lblRadio.AutoSize = true;
            // 
            // 
            // 
            this.lblRadio.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblRadio.Location = new System.Drawing.Point(302, 2);
            this.lblRadio.Name = "lblRadio";
            this.lblRadio.Size = new System.Drawing.Size(68, 18);
            this.lblRadio.TabIndex = 32;
            this.lblRadio.Text = "小数点位数";
            // 
            // lblUnit
            // 
            this.lblUnit.AutoSize = true;
            // 
            // 
            // 
            this.lblUnit.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblUnit.Location = new System.Drawing.Point(161, 2);
            this.lblUnit.Name = "lblUnit";
            this.lblUnit.Size = new System.Drawing.Size(31, 18);
            this.lblUnit.TabIndex = 33;
            this.lblUnit.Text = "单位";
            // 
            // txtRadioTime
            // 
            this.txtRadioTime.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtRadioTime.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtRadioTime.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtRadioTime.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtRadioTime.Location = new System.Drawing.Point(298, 26);
            this.txtRadioTime.Max = 9D;
            this.txtRadioTime.Min = 0D;
            this.txtRadioTime.Name = "txtRadioTime";
            this.txtRadioTime.Size = new System.Drawing.Size(68, 23);
            this.txtRadioTime.TabIndex = 34;
            this.txtRadioTime.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtRadioTime.TextEncode")));
            this.txtRadioTime.TextInputType = CommonCtrl.LimitTextBox.InputType.Integer;
            // 
            // txtRadioVolt
            // 
            this.txtRadioVolt.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtRadioVolt.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtRadioVolt.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtRadioVolt.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtRadioVolt.Location = new System.Drawing.Point(298, 51);
            this.txtRadioVolt.Max = 9D;
            this.txtRadioVolt.Min = 0D;
            this.txtRadioVolt.Name = "txtRadioVolt";
            this.txtRadioVolt.Size = new System.Drawing.Size(68, 23);
            this.txtRadioVolt.TabIndex = 35;
            this.txtRadioVolt.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtRadioVolt.TextEncode")));
            this.txtRadioVolt.TextInputType = CommonCtrl.LimitTextBox.InputType.Integer;
            // 
            // txtRadioCurr
            // 
            this.txtRadioCurr.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtRadioCurr.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtRadioCurr.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtRadioCurr.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtRadioCurr.Location = new System.Drawing.Point(298, 76);
            this.txtRadioCurr.Max = 9D;
            this.txtRadioCurr.Min = 0D;
            this.txtRadioCurr.Name = "txtRadioCurr";
            this.txtRadioCurr.Size = new System.Drawing.Size(68, 23);
            this.txtRadioCurr.TabIndex = 36;
            this.txtRadioCurr.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtRadioCurr.TextEncode")));
            this.txtRadioCurr.TextInputType = CommonCtrl.LimitTextBox.InputType.Integer;
            // 
            // txtRadioCap
            // 
            this.txtRadioCap.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtRadioCap.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtRadioCap.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtRadioCap.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtRadioCap.Location = new System.Drawing.Point(298, 101);
            this.txtRadioCap.Max = 9D;
            this.txtRadioCap.Min = 0D;
            this.txtRadioCap.Name = "txtRadioCap";
            this.txtRadioCap.Size = new System.Drawing.Size(68, 23);
            this.txtRadioCap.TabIndex = 37;
            this.txtRadioCap.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtRadioCap.TextEncode")));
            this.txtRadioCap.TextInputType = CommonCtrl.LimitTextBox.InputType.Integer;
            // 
            // txtRadioEng
            // 
            this.txtRadioEng.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtRadioEng.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtRadioEng.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtRadioEng.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtRadioEng.Location = new System.Drawing.Point(298, 126);
            this.txtRadioEng.Max = 9D;
            this.txtRadioEng.Min = 0D;
            this.txtRadioEng.Name = "txtRadioEng";
            this.txtRadioEng.Size = new System.Drawing.Size(68, 23);
            this.txtRadioEng.TabIndex = 38;
            this.txtRadioEng.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtRadioEng.TextEncode")));
            this.txtRadioEng.TextInputType = CommonCtrl.LimitTextBox.InputType.Integer;
            // 
            // txtRadioPow
            // 
            this.txtRadioPow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtRadioPow.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtRadioPow.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtRadioPow.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtRadioPow.Location = new System.Drawing.Point(298, 151);
            this.txtRadioPow.Max = 9D;
            this.txtRadioPow.Min = 0D;
            this.txtRadioPow.Name = "txtRadioPow";
            this.txtRadioPow.Size = new System.Drawing.Size(68, 23);
            this.txtRadioPow.TabIndex = 39;
            this.txtRadioPow.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtRadioPow.TextEncode")));
            this.txtRadioPow.TextInputType = CommonCtrl.LimitTextBox.InputType.Integer;
            // 
            // txtRadioIR
            // 
            this.txtRadioIR.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtRadioIR.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtRadioIR.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtRadioIR.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtRadioIR.Location = new System.Drawing.Point(298, 176);
            this.txtRadioIR.Max = 9D;
            this.txtRadioIR.Min = 0D;
            this.txtRadioIR.Name = "txtRadioIR";
            this.txtRadioIR.Size = new System.Drawing.Size(68, 23);
            this.txtRadioIR.TabIndex = 40;
            this.txtRadioIR.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtRadioIR.TextEncode")));
            this.txtRadioIR.TextInputType = CommonCtrl.LimitTextBox.InputType.Integer;
            // 
            // txtRadioTemp
            // 
            this.txtRadioTemp.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtRadioTemp.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtRadioTemp.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtRadioTemp.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtRadioTemp.Location = new System.Drawing.Point(298, 201);
            this.txtRadioTemp.Max = 9D;
            this.txtRadioTemp.Min = 0D;
            this.txtRadioTemp.Name = "txtRadioTemp";
            this.txtRadioTemp.Size = new System.Drawing.Size(68, 23);
            this.txtRadioTemp.TabIndex = 41;
            this.txtRadioTemp.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtRadioTemp.TextEncode")));
            this.txtRadioTemp.TextInputType = CommonCtrl.LimitTextBox.InputType.Integer;
            // 
            // txtRadioWeight
            // 
            this.txtRadioWeight.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtRadioWeight.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtRadioWeight.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtRadioWeight.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtRadioWeight.Location = new System.Drawing.Point(317, 492);
            this.txtRadioWeight.Max = 9D;
            this.txtRadioWeight.Min = 0D;
            this.txtRadioWeight.Name = "txtRadioWeight";
            this.txtRadioWeight.Size = new System.Drawing.Size(68, 23);
            this.txtRadioWeight.TabIndex = 42;
            this.txtRadioWeight.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtRadioWeight.TextEncode")));
            this.txtRadioWeight.TextInputType = CommonCtrl.LimitTextBox.InputType.Integer;
            this.txtRadioWeight.Visible = false;
            // 
            // txtRadioF
            // 
            this.txtRadioF.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtRadioF.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtRadioF.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtRadioF.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtRadioF.Location = new System.Drawing.Point(298, 226);
            this.txtRadioF.Max = 9D;
            this.txtRadioF.Min = 0D;
            this.txtRadioF.Name = "txtRadioF";
            this.txtRadioF.Size = new System.Drawing.Size(68, 23);
            this.txtRadioF.TabIndex = 43;
            this.txtRadioF.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtRadioF.TextEncode")));
            this.txtRadioF.TextInputType = CommonCtrl.LimitTextBox.InputType.Integer;
            // 
            // txtRadioPa
            // 
            this.txtRadioPa.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtRadioPa.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtRadioPa.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtRadioPa.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtRadioPa.Location = new System.Drawing.Point(298, 251);
            this.txtRadioPa.Max = 9D;
            this.txtRadioPa.Min = 0D;
            this.txtRadioPa.Name = "txtRadioPa";
            this.txtRadioPa.Size = new System.Drawing.Size(68, 23);
            this.txtRadioPa.TabIndex = 44;
            this.txtRadioPa.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtRadioPa.TextEncode")));
            this.txtRadioPa.TextInputType = CommonCtrl.LimitTextBox.InputType.Integer;
            // 
            // txtRadioPress
            // 
            this.txtRadioPress.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtRadioPress.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtRadioPress.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtRadioPress.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtRadioPress.Location = new System.Drawing.Point(298, 276);
            this.txtRadioPress.Max = 9D;
            this.txtRadioPress.Min = 0D;
            this.txtRadioPress.Name = "txtRadioPress";
            this.txtRadioPress.Size = new System.Drawing.Size(68, 23);
            this.txtRadioPress.TabIndex = 47;
            this.txtRadioPress.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtRadioPress.TextEncode")));
            this.txtRadioPress.TextInputType = CommonCtrl.LimitTextBox.InputType.Integer;
            // 
            // lblPress
            // 
            this.lblPress.AutoSize = true;
            // 
            // 
            // 
            this.lblPress.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblPress.Location = new System.Drawing.Point(34, 278);
            this.lblPress.Name = "lblPress";
            this.lblPress.Size = new System.Drawing.Size(31, 18);
            this.lblPress.TabIndex = 46;
            this.lblPress.Text = "压力";
            // 
            // comboBoxPress
            // 
            this.comboBoxPress.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxPress.FormattingEnabled = true;
            this.comboBoxPress.ItemHeight = 12;
            this.comboBoxPress.Location = new System.Drawing.Point(161, 278);
            this.comboBoxPress.Name = "comboBoxPress";
            this.comboBoxPress.Size = new System.Drawing.Size(121, 20);
            this.comboBoxPress.TabIndex = 45;
            // 
            // txtRadioLength
            // 
            this.txtRadioLength.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtRadioLength.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtRadioLength.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtRadioLength.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtRadioLength.Location = new System.Drawing.Point(298, 301);
            this.txtRadioLength.Max = 9D;
            this.txtRadioLength.Min = 0D;
            this.txtRadioLength.Name = "txtRadioLength";
            this.txtRadioLength.Size = new System.Drawing.Size(68, 23);
            this.txtRadioLength.TabIndex = 50;
            this.txtRadioLength.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtRadioLength.TextEncode")));
            this.txtRadioLength.TextInputType = CommonCtrl.LimitTextBox.InputType.Integer;
            // 
            // lblLength
            // 
            this.lblLength.AutoSize = true;
            // 
            // 
            // 
            this.lblLength.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblLength.Location = new System.Drawing.Point(34, 303);
            this.lblLength.Name = "lblLength";
            this.lblLength.Size = new System.Drawing.Size(31, 18);
            this.lblLength.TabIndex = 49;
            this.lblLength.Text = "长度";
            // 
            // comboBoxLength
            // 
            this.comboBoxLength.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxLength.FormattingEnabled = true;
            this.comboBoxLength.ItemHeight = 12;
            this.comboBoxLength.Location = new System.Drawing.Point(161, 303);
            this.comboBoxLength.Name = "comboBoxLength";
            this.comboBoxLength.Size = new System.Drawing.Size(121, 20);
            this.comboBoxLength.TabIndex = 48;
            // 
            // txtRadioCapRate
            // 
            this.txtRadioCapRate.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtRadioCapRate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtRadioCapRate.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtRadioCapRate.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtRadioCapRate.Location = new System.Drawing.Point(298, 326);
            this.txtRadioCapRate.Max = 9D;
            this.txtRadioCapRate.Min = 0D;
            this.txtRadioCapRate.Name = "txtRadioCapRate";
            this.txtRadioCapRate.Size = new System.Drawing.Size(68, 23);
            this.txtRadioCapRate.TabIndex = 53;
            this.txtRadioCapRate.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtRadioCapRate.TextEncode")));
            this.txtRadioCapRate.TextInputType = CommonCtrl.LimitTextBox.InputType.Integer;
            // 
            // lblCapRate
            // 
            this.lblCapRate.AutoSize = true;
            // 
            // 
            // 
            this.lblCapRate.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblCapRate.Location = new System.Drawing.Point(34, 328);
            this.lblCapRate.Name = "lblCapRate";
            this.lblCapRate.Size = new System.Drawing.Size(44, 18);
            this.lblCapRate.TabIndex = 52;
            this.lblCapRate.Text = "比容量";
            // 
            // comboBoxCapRate
            // 
            this.comboBoxCapRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxCapRate.FormattingEnabled = true;
            this.comboBoxCapRate.ItemHeight = 12;
            this.comboBoxCapRate.Location = new System.Drawing.Point(161, 328);
            this.comboBoxCapRate.Name = "comboBoxCapRate";
            this.comboBoxCapRate.Size = new System.Drawing.Size(121, 20);
            this.comboBoxCapRate.TabIndex = 51;
            // 
            // txtRadioEngRate
            // 
            this.txtRadioEngRate.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(254)))), ((int)(((byte)(240)))), ((int)(((byte)(158)))));
            this.txtRadioEngRate.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.txtRadioEngRate.Font = new System.Drawing.Font("微软雅黑", 9F);
            this.txtRadioEngRate.ForeColor = System.Drawing.Color.FromArgb(((int)(((byte)(36)))), ((int)(((byte)(47)))), ((int)(((byte)(68)))));
            this.txtRadioEngRate.Location = new System.Drawing.Point(298, 351);
            this.txtRadioEngRate.Max = 9D;
            this.txtRadioEngRate.Min = 0D;
            this.txtRadioEngRate.Name = "txtRadioEngRate";
            this.txtRadioEngRate.Size = new System.Drawing.Size(68, 23);
            this.txtRadioEngRate.TabIndex = 56;
            this.txtRadioEngRate.TextEncode = ((System.Text.Encoding)(resources.GetObject("txtRadioEngRate.TextEncode")));
            this.txtRadioEngRate.TextInputType = CommonCtrl.LimitTextBox.InputType.Integer;
            // 
            // lblEngRate
            // 
            this.lblEngRate.AutoSize = true;
            // 
            // 
            // 
            this.lblEngRate.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblEngRate.Location = new System.Drawing.Point(34, 353);
            this.lblEngRate.Name = "lblEngRate";
            this.lblEngRate.Size = new System.Drawing.Size(44, 18);
            this.lblEngRate.TabIndex = 55;
            this.lblEngRate.Text = "比能量";
            // 
            // comboBoxEngRate
            // 
            this.comboBoxEngRate.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxEngRate.FormattingEnabled = true;
            this.comboBoxEngRate.ItemHeight = 12;
            this.comboBoxEngRate.Location = new System.Drawing.Point(161, 353);
            this.comboBoxEngRate.Name = "comboBoxEngRate";
            this.comboBoxEngRate.Size = new System.Drawing.Size(121, 20);
            this.comboBoxEngRate.TabIndex = 54;
            // 
            // lblAbsTime
            // 
            this.lblAbsTime.AutoSize = true;
            // 
            // 
            // 
            this.lblAbsTime.BackgroundStyle.CornerType = DevComponents.DotNetBar.eCornerType.Square;
            this.lblAbsTime.Location = new System.Drawing.Point(34, 428);
            this.lblAbsTime.Name = "lblAbsTime";
            this.lblAbsTime.Size = new System.Drawing.Size(56, 18);
            this.lblAbsTime.TabIndex = 58;
            this.lblAbsTime.Text = "绝对时间";
            // 
            // comboBoxAbsTime
            // 
            this.comboBoxAbsTime.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxAbsTime.FormattingEnabled = true;
            this.comboBoxAbsTime.ItemHeight = 12;
            this.comboBoxAbsTime.Location = new System.Drawing.Point(161, 428);
            this.comboBoxAbsTime.Name = "comboBoxAbsTime";
            this.comboBoxAbsTime.Size = new System.Drawing.Size(121, 20);
            this.comboBoxAbsTime.TabIndex = 57;
            // 
            // UnitSet
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Control;
            this.ClientSize = new System.Drawing.Size(404, 501);
            this.Controls.Add(this.lblAbsTime);
            this.Controls.Add(this.comboBoxAbsTime);
            this.Controls.Add(this.txtRadioEngRate);
            this.Controls.Add(this.lblEngRate);
            this.Controls.Add(this.comboBoxEngRate);
            this.Controls.Add(this.txtRadioCapRate);
            this.Controls.Add(this.lblCapRate);
            this.Controls.Add(this.comboBoxCapRate);
            this.Controls.Add(this.txtRadioLength);
            this.Controls.Add(this.lblLength);
            this.Controls.Add(this.comboBoxLength);
            this.Controls.Add(this.txtRadioPress);
            this.Controls.Add(this.lblPress);
            this.Controls.Add(this.comboBoxPress);
            this.Controls.Add(this.txtRadioPa);
            this.Controls.Add(this.txtRadioF);
            this.Controls.Add(this.txtRadioWeight);
            this.Controls.Add(this.txtRadioTemp);
            this.Controls.Add(this.txtRadioIR);
            this.Controls.Add(this.txtRadioPow);
            this.Controls.Add(this.txtRadioEng);
            this.Controls.Add(this.txtRadioCap);
            this.Controls.Add(this.txtRadioCurr);
            this.Controls.Add(this.txtRadioVolt);
            this.Controls.Add(this.txtRadioTime);
            this.Controls.Add(this.lblUnit);
            this.Controls.Add(this.lblRadio);
            this.Controls.Add(this.lblDisplayTime);
            this.Controls.Add(this.comboBoxDisplayTime);
            this.Controls.Add(this.lblStepEditTime);
            this.Controls.Add(this.comboBoxStepEditTime);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.lblPa);
            this.Controls.Add(this.comboBoxPa);
            this.Controls.Add(this.lblF);
            this.Controls.Add(this.comboBoxF);
            this.Controls.Add(this.lblWeight);
            this.Controls.Add(this.comboBoxWeight);
            this.Controls.Add(this.lblTemp);
            this.Controls.Add(this.comboBoxTemp);
            this.Controls.Add(this.lblIR);
            this.Controls.Add(this.comboBoxIR);
            this.Controls.Add(this.lblPow);
            this.Controls.Add(this.comboBoxPow);
            this.Controls.Add(this.lblEng);
            this.Controls.Add(this.comboBoxEng);
            this.Controls.Add(this.lblCap);
            this.Controls.Add(this.comboBoxCap);
            this.Controls.Add(this.lblCurr);
            this.Controls.Add(this.comboBoxCurr);
            this.Controls.Add(this.lblVolt);
            this.Controls.Add(this.comboBoxVolt);
            this.Controls.Add(this.lblTime);
            this.Controls.Add(this.comboBoxTime);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "UnitSet";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "单位定制";
            this.Load += new System.EventHandler(this.UnitSet_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
		#endregion

	}
}
