using Common.Ndc;

namespace Common.Nda
{
    public partial class Curve
    {
        /// <summary>
        /// Value of the record under the file's cursor for a record value t, in the base unit
        /// (RecordFile.AxisValue): the value names of the reports ("ChargeCap", "CCCap", "TestCap",
        /// "Voltage", "AuxIT" ...) are read as the record value they name. NaN when t is not a
        /// record value.
        /// </summary>
        public static double FileValue(IBTSFile file, AxisType t)
        {
            RecordFile rf = file as RecordFile;
            if (rf == null)
            {
                return double.NaN;
            }
            t = LayerColumn(t);
            double v = rf.AxisValue(t);
            return double.IsNaN(v) ? rf.AxisValue(RecordAxis(t)) : v;
        }

        /// <summary>The record value a value name stands for (Undefined when none).</summary>
        private static AxisType RecordAxis(AxisType t)
        {
            string n = t.ToString().ToUpperInvariant();
            if (n.Contains("AUX"))
            {
                return AxisType.AuxValue;
            }
            if (n.Contains("SEQ"))
            {
                return AxisType.SeqID;
            }
            if (n.Contains("CYCLE"))
            {
                return AxisType.CycleID;
            }
            if (n.Contains("STEPID"))
            {
                return AxisType.StepID;
            }
            if (n.Contains("ATIME") || n.Contains("ABS") || n.Contains("DATE"))
            {
                return AxisType.ATime;
            }
            if (n.Contains("TOTAL"))
            {
                return AxisType.TotalTime;
            }
            if (n.Contains("TIME"))
            {
                return AxisType.TestTime;
            }
            bool d = n.StartsWith("D") || n.Contains("DIS") || n.Contains("DCHG");
            bool c = !d && (n.StartsWith("CC") || n.StartsWith("C") && !n.StartsWith("CAP") || n.Contains("CHG") || n.Contains("CHARGE"));
            if (n.Contains("CAP") || n.EndsWith("AH"))
            {
                return d ? AxisType.DCap : c ? AxisType.CCap : AxisType.Cap;
            }
            if (n.Contains("ENG") || n.Contains("ENERGY") || n.EndsWith("WH"))
            {
                return d ? AxisType.DEng : c ? AxisType.CEng : AxisType.Eng;
            }
            switch (UnitType(t))
            {
                case Unit.type.UT_VOL: return AxisType.Volt;
                case Unit.type.UT_CURR: return AxisType.Curr;
                case Unit.type.UT_POW: return AxisType.Pow;
                case Unit.type.UT_TEMP: return AxisType.Temp;
                case Unit.type.UT_DC_IR: return AxisType.Resistance;
                default: return AxisType.Undefined;
            }
        }

        /// <summary>FileValue in unit u.</summary>
        public static double ToDisplayValue(IBTSFile file, AxisType t, Unit.UnitIndex u)
        {
            return SystemUnit.ToDisplayValue(FileValue(file, t), u);
        }

        /// <summary>FileValue in the unit chosen for its quantity; the specific columns per gram
        /// of the test's battery mass (ndaxConfig, step) when it has one.</summary>
        public static double ToDisplayValue(IBTSFile file, AxisType t, SystemUnit sysUnit, XmlNdaxConfig ndaxConfig = null, Step step = null)
        {
            if (IsSpecific(t))
            {
                return ToDisplayRate(FileValue(file, t), ndaxConfig, step, sysUnit, t == AxisType._SpecCap);
            }
            return sysUnit.ToDisplayValue(FileValue(file, t), UnitType(t));
        }

        /// <summary>
        /// The value of the record under the cursor as text in the unit chosen for its quantity
        /// (with its unit when addUnit); a custom column (auxType and ndcType other than Normal,
        /// Unsed and NDC_DATA_T, ND_NULL, the "no custom" values the callers pass) shows the file's
        /// custom channel of ndcType. Empty when there is no such value. The specific columns are
        /// per gram of the test's battery mass (ndaxConfig, step) when it has one (GetRateStr).
        /// </summary>
        public static string ToDisplayValueStr(IBTSFile file, AxisType t, SystemUnit sysUnit, bool addUnit = false,
            AuxDataType.type auxType = AuxDataType.type.Normal, NdcDefine.NDC_DATA_TYPE ndcType = NdcDefine.NDC_DATA_TYPE.NDC_DATA_T,
            XmlNdaxConfig ndaxConfig = null, Step step = null)
        {
            if (file == null)
            {
                return string.Empty;
            }
            bool custom = auxType != AuxDataType.type.Normal && auxType != 0 && auxType != AuxDataType.type.Unsed
                && ndcType != NdcDefine.NDC_DATA_TYPE.NDC_DATA_T && ndcType != 0 && ndcType != NdcDefine.NDC_DATA_TYPE.ND_NULL;
            double v = custom ? file.GetCustomD(ndcType) : FileValue(file, t);
            if (double.IsNaN(v))
            {
                return string.Empty;
            }
            if (IsSpecific(t))
            {
                return GetRateStr(v, ndaxConfig, step, sysUnit, t == AxisType._SpecCap);
            }
            Unit.type ut = UnitType(t);
            // Values without a unit (record ID, step ID, dQ/dV) drop trailing zeros: 52, not 52.000.
            string s = sysUnit.ToDisplayValueStr(v, ut, file.CurStepRangeF(), ut == Unit.Null);
            return addUnit ? s + sysUnit.GetUnitStr(ut) : s;
        }
    }
}
