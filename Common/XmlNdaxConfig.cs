using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace Common
{
    /// <summary>
    /// NdaxConfig.xml inside an .ndax: the analysis settings the user chose for this test in the
    /// cycle statistics window; they win over the values of the step plan. A file saved with
    /// IsReseted true stands for "no settings". Layout (XmlSerializer of this class):
    /// <code>
    /// &lt;NdaxConfig&gt;
    ///   &lt;IsReseted/&gt; &lt;CycleMode/&gt; (Curve.CycleMode name) &lt;AttCycleID/&gt;
    ///   &lt;RateType/&gt; (Step.RateType name) &lt;BatteryMass/&gt; &lt;SpecificCap/&gt; &lt;MultCap/&gt; (base-unit texts)
    ///   &lt;SupperCapL/&gt; &lt;SupperCapH/&gt; &lt;PlatVolt/&gt; &lt;PlatVoltRange/&gt; &lt;PlatVoltStepID/&gt;
    /// &lt;/NdaxConfig&gt;
    /// </code>
    /// </summary>
    [XmlRoot("NdaxConfig")]
    public class XmlNdaxConfig
    {
        /// <summary>True when the user reset the settings to the step plan's values.</summary>
        public bool IsReseted { get; set; }

        /// <summary>How charge and discharge steps are grouped into cycles.</summary>
        public Nda.Curve.CycleMode CycleMode { get; set; } = Nda.Curve.CycleMode.GeneralMode;

        /// <summary>Cycle whose capacity is the 100% of the capacity retention.</summary>
        public int AttCycleID { get; set; } = 1;

        public Step.RateType RateType { get; set; } = Step.RateType.Mass;

        public string BatteryMass { get; set; } = string.Empty;

        public string SpecificCap { get; set; } = string.Empty;

        /// <summary>Nominal capacity the C rates are computed from.</summary>
        public string MultCap { get; set; } = string.Empty;

        /// <summary>Lower voltage of the super-capacitor capacitance calculation.</summary>
        public double SupperCapL { get; set; }

        /// <summary>Upper voltage of the super-capacitor capacitance calculation.</summary>
        public double SupperCapH { get; set; }

        /// <summary>Voltage of the plateau capacity.</summary>
        public double PlatVolt { get; set; }

        public double PlatVoltRange { get; set; }

        /// <summary>1: plateau of the charge step, 2: of the discharge step.</summary>
        public int PlatVoltStepID { get; set; } = 1;

        /// <summary>
        /// Reads strPath into this object; false, leaving it unchanged, when the file is missing
        /// or unreadable.
        /// </summary>
        public bool LoadFile(string strPath)
        {
            XmlNdaxConfig config = XmlHelper.LoadFile<XmlNdaxConfig>(strPath);
            if (config == null)
            {
                return false;
            }
            IsReseted = config.IsReseted;
            CycleMode = config.CycleMode;
            AttCycleID = config.AttCycleID;
            RateType = config.RateType;
            BatteryMass = config.BatteryMass;
            SpecificCap = config.SpecificCap;
            MultCap = config.MultCap;
            SupperCapL = config.SupperCapL;
            SupperCapH = config.SupperCapH;
            PlatVolt = config.PlatVolt;
            PlatVoltRange = config.PlatVoltRange;
            PlatVoltStepID = config.PlatVoltStepID;
            return true;
        }

        public void Save(string strPath)
        {
            File.WriteAllText(strPath, ToString(), new UTF8Encoding(false));
        }

        public override string ToString()
        {
            return XmlHelper.Serialize(this);
        }

        // The values in effect: the settings' when there are settings (config not null), else
        // the step plan's; without either the defaults.

        public static string GetBatteryMass(XmlNdaxConfig config, Step step)
        {
            return config != null ? config.BatteryMass : step != null ? step.BatteryMass : string.Empty;
        }

        public static Step.RateType GetRateType(XmlNdaxConfig config, Step step)
        {
            return config != null ? config.RateType : step != null ? step.RateTypee : Step.RateType.Mass;
        }

        public static string GetMultCap(XmlNdaxConfig config, Step step)
        {
            return config != null ? config.MultCap : step != null ? step.MultCap : string.Empty;
        }

        public static string GetSpecificCap(XmlNdaxConfig config, Step step)
        {
            return config != null ? config.SpecificCap : step != null ? step.SpecificCap : string.Empty;
        }
    }
}
