using System.Collections.Generic;
using System.Globalization;

namespace Common.Nda
{
    public partial class Curve
    {
        /// <summary>
        /// The points of one curve line that a load fills: ListData holds one value per record
        /// (per cycle for cycle-layer lines); DicData holds named series for the lines drawn in
        /// several parts.
        /// </summary>
        public class CurveDatas : Data.LineF64
        {
            public CurveDatas(CurveLineParam line)
            {
                Line = line;
            }

            /// <summary>What the line shows (axis type, aux channel).</summary>
            public CurveLineParam Line { get; private set; }

            public Dictionary<string, List<double>> DicData { get; } = new Dictionary<string, List<double>>();

            /// <summary>The line holds one point per cycle (x axis AuxCycle or CycleID).</summary>
            public bool IsCycleLayer { get; set; }

            /// <summary>
            /// The line of list that shows axis type t of the layer isCycleLayer; the aux key, the
            /// aux data type and the ndf aux key must match too when an aux key is given (or the
            /// line has one). Null when there is none.
            /// </summary>
            public static CurveDatas LookForLineData(List<CurveDatas> list, AxisType t, long auxKey = 0,
                AuxDataType.type auxDataType = default(AuxDataType.type), bool isCycleLayer = false, string ndfAuxKey = "")
            {
                if (list == null)
                {
                    return null;
                }
                foreach (CurveDatas item in list)
                {
                    if (item.Line == null || item.Line.AxisType != t || item.IsCycleLayer != isCycleLayer)
                    {
                        continue;
                    }
                    long lineKey = (long)item.Line.AuxKey;
                    string lineNdf = item.Line.NdfAuxKey ?? string.Empty;
                    if (lineKey == 0 && auxKey == 0 && lineNdf.Length == 0 && string.IsNullOrEmpty(ndfAuxKey))
                    {
                        return item;
                    }
                    if (lineKey == auxKey && item.Line.AuxDataType == auxDataType && lineNdf == (ndfAuxKey ?? string.Empty))
                    {
                        return item;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// A capacity or energy per gram of active material when the test has a battery mass
        /// (XmlNdaxConfig.GetBatteryMass, in g): value / mass; otherwise value unchanged.
        /// </summary>
        public static double GetRate(double value, XmlNdaxConfig ndaxConfig, Step step, SystemUnit sysUnit, bool isCap)
        {
            double mass = GetMass(ndaxConfig, step);
            return mass > 0 ? value / mass : value;
        }

        /// <summary>
        /// A capacity (addUnit true, as the callers pass it for capacities) or energy in the base
        /// unit (Ah, Wh) as text with 3 decimals in the user's unit: per gram in the specific unit
        /// when the test has a battery mass, else in the capacity or energy unit.
        /// </summary>
        public static string GetRateStr(double value, XmlNdaxConfig ndaxConfig, Step step, SystemUnit sysUnit, bool addUnit = false, bool bUnitUseMa = false)
        {
            return ToDisplayRate(value, ndaxConfig, step, sysUnit, addUnit).ToString("f3", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A capacity (isCap) or energy in the base unit in the user's unit: per gram in the
        /// specific unit when the test has a battery mass, else in the capacity or energy unit.
        /// </summary>
        private static double ToDisplayRate(double value, XmlNdaxConfig ndaxConfig, Step step, SystemUnit sysUnit, bool isCap)
        {
            double mass = GetMass(ndaxConfig, step);
            Unit.type t = mass > 0 ? (isCap ? Unit.type.UT_CAP_RATE : Unit.type.UT_ENG_RATE) : (isCap ? Unit.type.UT_CAP : Unit.type.UT_ENG);
            return sysUnit.ToDisplayValue(mass > 0 ? value / mass : value, t);
        }

        /// <summary>The layered report's specific capacity and energy columns (ToDisplayRate).</summary>
        private static bool IsSpecific(AxisType t)
        {
            return t == AxisType._SpecCap || t == AxisType._SpecEnergy;
        }

        /// <summary>
        /// The unit factor of a curve axis in unit u (Scale.UnitMag): a base value divided by it
        /// is the value in u, e.g. 0.001 for mA; for the per-gram unit mA/g it is also multiplied
        /// by the battery mass (g).
        /// </summary>
        public static double GetRateScale(string batteryMass, Unit.UnitIndex u, AuxDataType.type t = default(AuxDataType.type))
        {
            double scale = 1.0 / Unit.GetScale(u);
            double mass = ToDouble(batteryMass);
            if (u == Unit.UnitIndex.mA_g && mass > 0)
            {
                scale *= mass;
            }
            return scale;
        }

        private static double GetMass(XmlNdaxConfig ndaxConfig, Step step)
        {
            return ToDouble(XmlNdaxConfig.GetBatteryMass(ndaxConfig, step));
        }

        /// <summary>
        /// dQ/dV between the record under last and the record under file (IBTSFile.GetDQDV); with
        /// a step plan it is taken per gram (GetRate). A null last means the record before file's.
        /// </summary>
        public static double GetDQDV(IBTSFile file, IBTSFile last, XmlNdaxConfig ndaxConfig = null, Step step = null)
        {
            if (file == null)
            {
                return 0;
            }
            if (last == null)
            {
                uint seqID = file.SeqID();
                if (seqID <= 1)
                {
                    return 0;
                }
                last = file.Clone();
                last.Seek(0, seqID - 1);
                if (!last.IsOK())
                {
                    return 0;
                }
            }
            double value = file.GetDQDV(last);
            return step == null ? value : GetRate(value, ndaxConfig, step, null, true);
        }

        /// <summary>GetDQDV as text with 4 decimals.</summary>
        public static string GetDQDVStr(IBTSFile file, IBTSFile last, XmlNdaxConfig ndaxConfig, Step step)
        {
            return GetDQDV(file, last, ndaxConfig, step).ToString("f4", CultureInfo.InvariantCulture);
        }

        /// <summary>Contact resistance of the record under the cursor (mOhm).</summary>
        public static double GetContactIR(IBTSFile file)
        {
            return file == null ? 0 : file.GetContactIR();
        }

        /// <summary>Value of the aux record under the cursor, in the unit it was stored in.</summary>
        public static double GetAuxValue(IBTSFile file, AuxDataType.type auxDataType, Ndc.NdcDefine.NDC_DATA_TYPE ndcDataType)
        {
            return file == null ? 0 : file.AuxValue();
        }
    }
}
