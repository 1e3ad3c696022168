using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Common
{
    /// <summary>
    /// A step plan: the steps a channel runs, in order, with the battery figures the rates are
    /// computed from. Saved as Step.xml inside an .ndax by XmlStep (XmlSerializer of this class):
    /// <code>
    /// &lt;Step SoftVersion="..."&gt;
    ///   &lt;StepFileName/&gt; &lt;Creator/&gt; &lt;Remark/&gt; &lt;SN/&gt; &lt;StartStepID/&gt;
    ///   &lt;RateTypee/&gt; &lt;BatteryMass/&gt; &lt;SpecificCap/&gt; &lt;MultCap/&gt;   (numbers as base-unit texts)
    ///   &lt;ListStep&gt;
    ///     &lt;StepItem&gt; &lt;StepID/&gt; &lt;StepTypee/&gt; (StepType.type as a number)
    ///       &lt;Limit&gt; limits, cut-offs, loop target and count, control/slope/sim settings &lt;/Limit&gt;
    ///       &lt;Prt&gt; protections, record conditions and the step's current range &lt;/Prt&gt;
    ///     &lt;/StepItem&gt; ...
    ///   &lt;/ListStep&gt;
    ///   &lt;ListDbc/&gt; &lt;Smbus/&gt; &lt;CusVarGroup/&gt;   (BMS signals recorded with the test)
    ///   &lt;XmlInfo&gt; &lt;StepXmlInfo/&gt; &lt;AdvancedPrtXmlInfo/&gt; &lt;/XmlInfo&gt;   (the editor's own files)
    /// &lt;/Step&gt;
    /// </code>
    /// A ModifyStep is saved the same way with xsi:type="ModifyStep" and its three extra fields.
    /// </summary>
    [XmlInclude(typeof(ModifyStep))]
    public class Step
    {
        // Bands compared with <= in this order (BTSData.7, ExportGfRreport, ExportGfRreportCsv, ChildFrame.5,
        // ExportCustomExcel.3); types after Quit are not valid rate types (DownloadTaskItem).
        public enum RateType
        {
            ByWeight,
            gram,
            Mass,
            SpecificCapMass,
            High,
            Low,
            LightHigh,
            LightLow,
            SpecificCurrBasedMax,
            CAP_PER,
            Ratio5,
            Power5,
            Res5,
            Current5,
            C_RATE_PER_WITHOUT_V,
            ELEC_DENSE_PER_WITHOUT_V,
            CUR_PER_WITHOUT_V,
            VOLT_PER_WITHOUT_V,
            KRT_DurEnd,
            I_Both,
            Step,
            RATE_TYPE_B,
            Quit,
            Unknow,
            ignore
        }

        /// <summary>
        /// The step editor's own files, kept so the plan can be opened again in the editor.
        /// </summary>
        public class XmlText
        {
            public string StepXmlInfo { get; set; } = string.Empty;

            public string AdvancedPrtXmlInfo { get; set; } = string.Empty;
        }

        /// <summary>
        /// Units the battery mass can be entered in.
        /// </summary>
        public static readonly List<Unit.UnitIndex> AllBatteryMassUnit = new List<Unit.UnitIndex>
        {
            Unit.UnitIndex.g,
            Unit.UnitIndex.mg
        };

        public string StepFileName { get; set; } = string.Empty;

        public string Creator { get; set; } = string.Empty;

        public string Remark { get; set; } = string.Empty;

        public string SN { get; set; } = string.Empty;

        /// <summary>Step the test starts at (1-based).</summary>
        public int StartStepID { get; set; } = 1;

        public RateType RateTypee { get; set; } = RateType.Mass;

        public string BatteryMass { get; set; } = string.Empty;

        /// <summary>Specific capacity of the active material (capacity per mass).</summary>
        public string SpecificCap { get; set; } = string.Empty;

        /// <summary>Nominal capacity the C rates are computed from.</summary>
        public string MultCap { get; set; } = string.Empty;

        public List<StepItem> ListStep { get; set; } = new List<StepItem>();

        /// <summary>CAN (DBC) messages recorded with the test.</summary>
        public List<Grouping> ListDbc { get; set; } = new List<Grouping>();

        /// <summary>SMBus registers recorded with the test.</summary>
        public SmbusInfo Smbus { get; set; } = new SmbusInfo();

        /// <summary>Custom variables recorded with the test.</summary>
        public CusVarGroup CusVarGroup { get; set; } = new CusVarGroup();

        /// <summary>The editor's files; null when the plan did not come from the editor.</summary>
        public XmlText XmlInfo { get; set; }

        /// <summary>
        /// True when a C rate can be computed: a nominal capacity is set, or battery mass and
        /// specific capacity are set for a specific-capacity rate type.
        /// </summary>
        [XmlIgnore]
        public bool IsRateMode
        {
            get { return GetRateCap() > 0; }
        }

        public bool HasXmlInfo()
        {
            return XmlInfo != null && !string.IsNullOrWhiteSpace(XmlInfo.StepXmlInfo);
        }

        /// <summary>
        /// The C rate of a current (base unit), e.g. "0.5"; empty when no capacity is known.
        /// </summary>
        public string GetRate(string strCurr)
        {
            double dCap = GetRateCap();
            double dCurr;
            if (dCap <= 0 || !double.TryParse(strCurr, out dCurr))
            {
                return string.Empty;
            }
            return (Math.Abs(dCurr) / dCap).ToString("f4").TrimEnd('0').TrimEnd('.');
        }

        /// <summary>
        /// The capacity one C stands for: MultCap, else mass * specific capacity / 1000 for the
        /// specific-capacity rate types; 0 when unknown.
        /// </summary>
        private double GetRateCap()
        {
            double dCap;
            if (double.TryParse(MultCap, out dCap) && dCap > 0)
            {
                return dCap;
            }
            double dMass;
            double dSpecificCap;
            if (IsSpecificCap(RateTypee) && double.TryParse(BatteryMass, out dMass) && double.TryParse(SpecificCap, out dSpecificCap))
            {
                return dMass * dSpecificCap / 1000;
            }
            return 0;
        }

        /// <summary>
        /// Rate types whose rates come from battery mass and specific capacity.
        /// </summary>
        public static bool IsSpecificCap(RateType rateType)
        {
            return rateType >= RateType.SpecificCapMass && rateType <= RateType.SpecificCurrBasedMax;
        }

        /// <summary>
        /// Specific-capacity rate types where the specific value is given per current (the
        /// "light" types): their specific value is kept in GM_UL.
        /// </summary>
        public static bool IsRateModee(RateType rateType)
        {
            return rateType >= RateType.LightHigh && rateType <= RateType.SpecificCurrBasedMax;
        }

        /// <summary>
        /// The rate type for a mass unit chosen by the user; the reverse of GetBatteryMassUnit.
        /// </summary>
        public static RateType GetRateType(Unit.UnitIndex massUnit, bool bRateMode, bool bSpecificCap)
        {
            if (!bSpecificCap)
            {
                return RateType.Mass;
            }
            if (bRateMode)
            {
                return massUnit == Unit.UnitIndex.mg ? RateType.LightLow : RateType.LightHigh;
            }
            return massUnit == Unit.UnitIndex.mg ? RateType.Low : RateType.High;
        }

        /// <summary>
        /// The unit the battery mass of a rate type is shown in: the "Low" types in mg, the others
        /// in g.
        /// </summary>
        public static Unit.UnitIndex GetBatteryMassUnit(RateType rateType)
        {
            return rateType == RateType.Low || rateType == RateType.LightLow ? Unit.UnitIndex.mg : Unit.UnitIndex.g;
        }

        /// <summary>
        /// The unit of a specific capacity (bCap) or specific energy column.
        /// </summary>
        public static Unit.UnitIndex GetRateUnit(SystemUnit sysUnit, RateType rateType, bool bCap = true)
        {
            return bCap ? Unit.UnitIndex.mAh_g : Unit.UnitIndex.mWh_g;
        }
    }

    /// <summary>
    /// A modification of a running test's step plan: the steps that replace the plan from
    /// ModifyStepID on.
    /// </summary>
    public class ModifyStep : Step
    {
        /// <summary>1 for the first modification.</summary>
        public int ModifyIndex { get; set; }

        public int ModifyStepID { get; set; }

        /// <summary>Last sequence ID recorded under the previous plan.</summary>
        public uint MaxSeqID { get; set; }
    }
}
