using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Common.Nda;

namespace Common
{
    /// <summary>
    /// Channel information of a test (ChildFrame's "Channel info"): the channel, the test's names,
    /// barcode and start time, the software and device versions, and the step plan. The caller
    /// sets the properties, then shows the window; the text is built when the window loads. When
    /// the file holds several step plans (DicStep, one per modification), a list chooses the plan
    /// shown.
    /// </summary>
    public partial class ViewChlInfo : Form
    {
        private Step _step;
        private Step9 _step9;
        private Dictionary<int, ScriptStepInfo16?> _mapScriptStep;

        public ViewChlInfo()
        {
            InitializeComponent();
            this.Icon = ProgramImage.Icon;
            this.Text = Resource.Resource.ChlInfo;
            this.lblPlan.Text = Resource.Resource.stepLayer;
            this.colStepID.HeaderText = Resource.Resource.stepID;
            this.colStepType.HeaderText = Resource.Resource.stepType;
            this.colParam.HeaderText = "Settings";
        }

        public FormType FormTypee { get; set; } = FormType.HisTest;

        public SysConfigParam SysConfig { get; set; }

        public Channel Chl { get; set; }

        public DevType.type DeviceType { get; set; }

        public uint TestID { get; set; }

        public string Version { get; set; } = string.Empty;

        public string ClientVersion { get; set; } = string.Empty;

        /// <summary>File version line, e.g. "NDA VERSION ver_29".</summary>
        public string NdaVersion { get; set; } = string.Empty;

        public string NdcFileDir { get; set; } = string.Empty;

        public string SN { get; set; } = string.Empty;

        public string FormationName { get; set; } = string.Empty;

        public string StepName { get; set; } = string.Empty;

        public string StartTime { get; set; } = string.Empty;

        public string Barcode { get; set; } = string.Empty;

        public string BatteryModel { get; set; } = string.Empty;

        public string SvrVer { get; set; } = string.Empty;

        public string ZwjVer { get; set; } = string.Empty;

        public string MainXwjVer { get; set; } = string.Empty;

        public string AuxXwjVer { get; set; } = string.Empty;

        public string CaliTime { get; set; } = string.Empty;

        public ushort HardwareVer { get; set; }

        public ushort FirewareVer { get; set; }

        public int ModifyCount { get; set; }

        /// <summary>The step plans of an .nda file by plan number (1-based).</summary>
        public Dictionary<int, Step> DicStep { get; set; }

        /// <summary>Test information of each plan; entry i belongs to plan i + 1.</summary>
        public List<NdaFile.NdaTestInfo29> ListNdaTestInfo { get; set; }

        /// <summary>Versions and serial numbers of the device units, filled by the caller or the server.</summary>
        public StepHead StepHeadPanel
        {
            get { return this.stepHead; }
        }

        /// <summary>
        /// The step plan shown. parent is the test the plan belongs to (its step files are
        /// fetched through it); the window only shows the plan.
        /// </summary>
        public void SetStep(Step step, IStepDownloadStepGuidFile parent)
        {
            _step = step;
            _step9 = null;
            _mapScriptStep = null;
        }

        /// <summary>A 9-series step plan; null clears the plan.</summary>
        public void SetStep(Step9 step)
        {
            _step = null;
            _step9 = step;
            _mapScriptStep = null;
        }

        /// <summary>The steps of a script file, shown by number.</summary>
        public void SetScriptStep(ScriptGlbInfo16 glbInfo, Dictionary<int, ScriptStepInfo16?> mapStep)
        {
            _mapScriptStep = mapStep;
        }

        private void ViewChlInfo_Load(object sender, EventArgs e)
        {
            this.Text = string.Format("{0} ({1})", Resource.Resource.ChlInfo, FormTypee);
            if (DicStep != null && DicStep.Count > 1)
            {
                foreach (int key in DicStep.Keys)
                {
                    this.comboBoxPlan.Items.Add(key);
                }
                this.comboBoxPlan.SelectedIndex = 0;
            }
            else
            {
                this.lblPlan.Visible = false;
                this.comboBoxPlan.Visible = false;
            }
            ShowInfo();
            ShowSteps();
        }

        private void comboBoxPlan_SelectedIndexChanged(object sender, EventArgs e)
        {
            int key = (int)this.comboBoxPlan.SelectedItem;
            SetStep(DicStep[key], null);
            ShowInfo();
            ShowSteps();
        }

        private void ShowInfo()
        {
            var sb = new StringBuilder();
            AddLine(sb, "Software", Version);
            AddLine(sb, "Client", ClientVersion);
            AddLine(sb, "File", NdaVersion);
            AddLine(sb, "Folder", NdcFileDir);
            AddLine(sb, "Device type", DeviceType.ToString());
            if (Chl != null)
            {
                AddLine(sb, Resource.Resource.devUnitChl, string.Format("{0}-{1}-{2}", Chl.DevID, Chl.UnitID, Chl.ChlID));
            }
            AddLine(sb, "Test ID", TestID.ToString());
            AddLine(sb, Resource.Resource.batterySn, SN);
            AddLine(sb, "Test name", FormationName);
            AddLine(sb, "Step file", StepName);
            AddLine(sb, Resource.Resource.StartTime, StartTime);
            AddLine(sb, Resource.Resource.barcode, Barcode);
            AddLine(sb, "Battery model", BatteryModel);
            if (_step != null)
            {
                AddLine(sb, Resource.Resource.creator, _step.Creator);
                AddLine(sb, Resource.Resource.remark, _step.Remark);
                AddLine(sb, "Start step", _step.StartStepID.ToString());
            }
            if (ModifyCount > 0)
            {
                AddLine(sb, "Modifications", ModifyCount.ToString());
            }
            if (this.comboBoxPlan.SelectedItem != null && ListNdaTestInfo != null)
            {
                int index = (int)this.comboBoxPlan.SelectedItem - 1;
                if (index >= 0 && index < ListNdaTestInfo.Count)
                {
                    AddLine(sb, "Plan start", Encoding.Default.GetString(ListNdaTestInfo[index].chStartTimes ?? new byte[0]).TrimEnd('\0'));
                }
            }
            AddLine(sb, "Server", SvrVer);
            AddLine(sb, "Middle unit", ZwjVer);
            AddLine(sb, "Lower unit", MainXwjVer);
            AddLine(sb, "Aux lower unit", AuxXwjVer);
            AddLine(sb, "Calibration", CaliTime);
            if (HardwareVer != 0 || FirewareVer != 0)
            {
                AddLine(sb, "Hardware", HardwareVer.ToString());
                AddLine(sb, "Firmware", FirewareVer.ToString());
            }
            this.txtInfo.Text = sb.ToString();
        }

        /// <summary>Empty values are left out.</summary>
        private static void AddLine(StringBuilder sb, string strName, string strValue)
        {
            if (!string.IsNullOrWhiteSpace(strValue))
            {
                sb.AppendFormat("{0}: {1}", strName, strValue.Trim()).AppendLine();
            }
        }

        private void ShowSteps()
        {
            this.dataGridViewStep.Rows.Clear();
            if (_step != null)
            {
                foreach (StepItem item in _step.ListStep)
                {
                    this.dataGridViewStep.Rows.Add(item.StepID, StepType.Text(item.StepTypee), SetValues(item.Limit));
                }
            }
            else if (_step9 != null)
            {
                foreach (Step9.Item item in _step9.ListStep)
                {
                    this.dataGridViewStep.Rows.Add(item.StepID, StepType.Text(item.StepTypee), SetValues(item.Prt));
                }
            }
            else if (_mapScriptStep != null)
            {
                foreach (int key in _mapScriptStep.Keys)
                {
                    this.dataGridViewStep.Rows.Add(key, "Script", string.Empty);
                }
            }
        }

        /// <summary>The values a step sets, as "name=value" pairs (base units).</summary>
        private static string SetValues(object obj)
        {
            var list = new List<string>();
            foreach (PropertyInfo pinfo in obj.GetType().GetProperties())
            {
                string str = pinfo.GetValue(obj) as string;
                if (!string.IsNullOrWhiteSpace(str))
                {
                    list.Add(pinfo.Name + "=" + str);
                }
            }
            return string.Join("; ", list);
        }

        /// <summary>The next window of a test read from the server or an .ndax opens in the state and size of this one.</summary>
        private void ViewChlInfo_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (FormTypee == FormType.HisTest || FormTypee == FormType.NdaxFile)
            {
                BTSAuto.Write("ChlInfoWndState", ((int)this.WindowState).ToString());
                if (this.WindowState == FormWindowState.Normal)
                {
                    BTSAuto.Write("ChlInfoWndSize", string.Format("{0},{1}", this.Width, this.Height));
                }
            }
        }
    }
}
