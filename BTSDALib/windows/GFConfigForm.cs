/*
 * Lets a PropertyGrid edit a GFReportConfig without touching it before OK. Load picks Settings or
 * FileSettings depending on IsBtsDA, copies Config's same-named properties into it by reflection,
 * maps the export type and hands the copy to the grid. OK runs the same copy in the other
 * direction and maps the export type back. Config must be assigned before the form loads. Cancel
 * leaves Config as it was, since the grid only ever edits _settings.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using BTSDALib;
using Common.SysSet;
using Newtonsoft.Json;
using CycleMode = Common.Nda.Curve.CycleMode;

namespace Common
{
    /// <summary>
    /// The settings of the GF report that its main window does not show: file type, table
    /// layout, cycle statistics, DCIR and (outside the analysis program, IsBtsDA false) how the
    /// report files are named. They are edited in a property grid on a copy and written into
    /// Config on OK.
    /// </summary>
    public partial class GFConfigForm : Form
    {
        /// <summary>
        /// Narrows the grid's choice to two values. Csv maps to SystemDA Csv, and every other
        /// ExportFileType is shown as Excel.
        /// </summary>
        public enum FileType
        {
            Excel,
            Csv
        }

        /// <summary>
        /// The edited settings. Each property has the name of the GFReportConfig property it
        /// stands for, so values are copied by name.
        /// </summary>
        public class Settings
        {
            /// <summary>
            /// Load and OK both set this explicitly after Copy, so the mapping there wins over any
            /// value copied by name.
            /// </summary>
            [Category("File"), DisplayName("File type")]
            public FileType ExportFile { get; set; }

            [Category("Table"), DisplayName("Units in titles")]
            public bool IsUnit { get; set; }

            [Category("Table"), DisplayName("Units as in the system settings")]
            public bool UnitAsSysset { get; set; }

            [Category("Table"), DisplayName("Empty values as 0")]
            public bool IsDefaultZero { get; set; }

            [Category("Table"), DisplayName("Custom head rows")]
            public int CustomHeadRow { get; set; }

            [Category("Table"), DisplayName("Custom head columns")]
            public int CustomHeadCol { get; set; }

            /// <summary>
            /// The property name must match the GFReportConfig property exactly, because Copy looks
            /// it up by name.
            /// </summary>
            [Category("Cycle"), DisplayName("Cycle mode")]
            public CycleMode CycleModee { get; set; }

            [Category("Cycle"), DisplayName("Charge/discharge efficiency")]
            public bool IsChgDchgEff { get; set; }

            [Category("Cycle"), DisplayName("Accumulate capacity")]
            public bool EnableCapAccumulation { get; set; }

            [Category("Cycle"), DisplayName("Retention: reference cycle")]
            public int AttCycleID { get; set; }

            [Category("Cycle"), DisplayName("Retention: find the reference cycle")]
            public bool AttCycleAuto { get; set; }

            [Category("Cycle"), DisplayName("Retention: cycles searched")]
            public int AttCycleAutoCount { get; set; }

            [Category("Cycle"), DisplayName("Retention: limit")]
            public double AttCycleAutoValue { get; set; }

            [Category("Cycle"), DisplayName("Retention: limit comparison")]
            public GFReportConfig.Symbol AttCycleAutoSymbol { get; set; }

            [Category("Cycle"), DisplayName("Plateau: step")]
            public int PlatStepID { get; set; }

            [Category("Cycle"), DisplayName("Plateau: voltage")]
            public double PlatVolt { get; set; }

            [Category("Cycle"), DisplayName("Plateau: range")]
            public double PlatRange { get; set; }

            [Category("Cycle"), DisplayName("Charge steps")]
            public bool Chg { get; set; }

            [Category("Cycle"), DisplayName("Discharge steps")]
            public bool DChg { get; set; }

            [Category("Cycle"), DisplayName("Rest steps")]
            public bool Rest { get; set; }

            /// <summary>
            /// The converter lets the grid expand the nested object's own properties. Copy gives
            /// the grid its own cloned instance.
            /// </summary>
            [Category("Cycle"), DisplayName("Cycle range"), TypeConverter(typeof(ExpandableObjectConverter))]
            public GfReportCycleRange CycleRange { get; set; }

            [Category("Cycle"), DisplayName("Step range"), TypeConverter(typeof(ExpandableObjectConverter))]
            public GfReportStepRange StepRange { get; set; }

            /// <summary>
            /// DcrCndParam is expandable in the same way. Dcr2, Dcr1Cycle and Dcr2Cycle are handled
            /// identically.
            /// </summary>
            [Category("DCIR"), TypeConverter(typeof(ExpandableObjectConverter))]
            public DcrCndParam Dcr1 { get; set; }

            [Category("DCIR"), TypeConverter(typeof(ExpandableObjectConverter))]
            public DcrCndParam Dcr2 { get; set; }

            [Category("DCIR"), DisplayName("Adjacent steps only")]
            public bool IsNearStepDcir { get; set; }

            [Category("DCIR"), TypeConverter(typeof(ExpandableObjectConverter))]
            public DcrCndParam Dcr1Cycle { get; set; }

            [Category("DCIR"), TypeConverter(typeof(ExpandableObjectConverter))]
            public DcrCndParam Dcr2Cycle { get; set; }

            [Category("DCIR"), DisplayName("Cycle DCIR step 1")]
            public int CycleDcirStep1 { get; set; }

            [Category("DCIR"), DisplayName("Cycle DCIR step 2")]
            public int CycleDcirStep2 { get; set; }
        }

        /// <summary>Settings with the naming of the report files.</summary>
        public class FileSettings : Settings
        {
            /// <summary>
            /// These properties exist only on FileSettings. Copy lists properties from _settings'
            /// runtime type, so they are copied only when IsBtsDA is false.
            /// </summary>
            [Category("File"), DisplayName("One file per channel")]
            public bool ExportByChl { get; set; }

            [Category("File"), DisplayName("Open when finished")]
            public bool OpenWhenFinish { get; set; }

            [Category("File name"), DisplayName("Device ID")]
            public bool SuffixDevID { get; set; }

            [Category("File name"), DisplayName("Unit ID")]
            public bool SuffixUnitID { get; set; }

            [Category("File name"), DisplayName("Channel ID")]
            public bool SuffixChlID { get; set; }

            [Category("File name"), DisplayName("Barcode")]
            public bool SuffixBarcode { get; set; }

            [Category("File name"), DisplayName("User")]
            public bool SuffixUser { get; set; }

            [Category("File name"), DisplayName("Creator")]
            public bool SuffixCreator { get; set; }

            [Category("File name"), DisplayName("Test ID")]
            public bool SuffixTestID { get; set; }

            [Category("File name"), DisplayName("Batch")]
            public bool SuffixSn { get; set; }
        }

        /// <summary>
        /// Created in Load. Copy takes its list of properties from this object, so Load must run
        /// before OK.
        /// </summary>
        private Settings _settings;

        public GFConfigForm()
        {
            InitializeComponent();
            this.Icon = ProgramImage.Icon;
            this.Text = Resource.Resource.reportSet;
            this.btnOK.Text = Resource.Resource.ok;
            this.btnCancel.Text = Resource.Resource.cancel;
        }

        /// <summary>Settings of the report; changed only on OK.</summary>
        public GFReportConfig Config { get; set; }

        /// <summary>Opened by the analysis program, whose report has no files of its own to name.</summary>
        public bool IsBtsDA { get; set; }

        private void GFConfigForm_Load(object sender, EventArgs e)
        {
            // For example, with IsBtsDA true the suffix and per-channel options are neither shown
            // nor copied back, and Config keeps its own values for them.
            _settings = IsBtsDA ? new Settings() : new FileSettings();
            Copy(Config, _settings);
            // Runs after Copy so that this mapping is the value the grid shows.
            _settings.ExportFile = Config.ExportFileType == SystemDA.ExportFileType.Csv ? FileType.Csv : FileType.Excel;
            // The grid writes straight into _settings, and nothing reaches Config until OK.
            this.propertyGrid1.SelectedObject = _settings;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // Nested objects are cloned again here, so Config never shares an instance with the
            // grid's copy.
            Copy(_settings, Config);
            Config.ExportFileType = _settings.ExportFile == FileType.Csv ? SystemDA.ExportFileType.Csv : SystemDA.ExportFileType.Excel;
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>Copies the properties of the settings by name; objects are copied as new objects, so the grid never edits Config's own.</summary>
        private void Copy(object from, object to)
        {
            // Uses _settings' type in both directions, so the same set of properties is copied
            // each way. GetProperties includes inherited public properties, which brings in
            // FileSettings' extra ones.
            foreach (PropertyInfo pinfo in _settings.GetType().GetProperties())
            {
                PropertyInfo pFrom = from.GetType().GetProperty(pinfo.Name);
                PropertyInfo pTo = to.GetType().GetProperty(pinfo.Name);
                // A name missing from either object is skipped silently rather than failing.
                if (pFrom == null || pTo == null)
                {
                    continue;
                }
                object value = pFrom.GetValue(from);
                // Value types and strings are assigned directly. Any other object is cloned, and
                // null passes through as null.
                if (value != null && !(value is string) && !pinfo.PropertyType.IsValueType)
                {
                    // A JSON round trip into the Settings property's declared type. For example, a
                    // GfReportCycleRange becomes JSON text and then a new GfReportCycleRange, so
                    // only what Json.NET serializes is carried over.
                    value = JsonConvert.DeserializeObject(JsonConvert.SerializeObject(value), pinfo.PropertyType);
                }
                pTo.SetValue(to, value);
            }
        }
    }
}
