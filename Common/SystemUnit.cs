using System;
using System.Globalization;

namespace Common
{
    /// <summary>
    /// The user's display unit and decimal places per quantity, and the conversions between the
    /// values the data files hold and what is shown.
    ///
    /// Base units (what data files, step settings and every "raw" value in the program hold):
    /// voltage V, current A, capacity Ah, energy Wh, power W, resistance (IR, DCIR) mΩ,
    /// temperature ℃, relative time ms (as the records hold it), absolute time a DateTime or seconds since
    /// 1970-01-01 00:00:00 on the tester's clock (no time-zone shift), weight and pressure force
    /// g, capacitance F, air pressure kPa, length mm, specific capacity Ah/g, specific energy Wh/g.
    /// So DCIR = ΔV [V] / ΔI [A] is in Ω and goes through ToBaseValue(.., UnitIndex.DCIR) into mΩ,
    /// and a value read from a file in another unit (file.Volt(UnitIndex.mV)) comes back to base
    /// with ToBaseValue(value, UnitIndex.mV).
    ///
    /// Each unit field holds the low four bits of a Unit.UnitIndex of its quantity (UnitSet
    /// stores "index &amp; 0xF"); the Radio* strings hold a count of decimal places, empty for
    /// "from the unit and the current range" (Unit.GetRadio).
    /// </summary>
    public class SystemUnit
    {
        [IniConventionalAttributes]
        public int Time { get; set; } = 0x06;
        [IniConventionalAttributes]
        public int StepEditTime { get; set; } = 0x01;
        [IniConventionalAttributes]
        public int DisplayTime { get; set; } = 0x06;
        [IniConventionalAttributes]
        public int AbsTime { get; set; } = 0x09;
        [IniConventionalAttributes]
        public int Volt { get; set; } = 0x01;
        [IniConventionalAttributes]
        public int Curr { get; set; } = 0x02;
        [IniConventionalAttributes]
        public int Cap { get; set; } = 0x02;
        [IniConventionalAttributes]
        public int Eng { get; set; } = 0x02;
        [IniConventionalAttributes]
        public int Pow { get; set; } = 0x02;
        [IniConventionalAttributes]
        public int IR { get; set; } = 0x02;
        [IniConventionalAttributes]
        public int Temp { get; set; } = 0x01;
        [IniConventionalAttributes]
        public int Weight { get; set; } = 0x02;
        [IniConventionalAttributes]
        public int F { get; set; } = 0x01;
        [IniConventionalAttributes]
        public int Pa { get; set; } = 0x01;
        [IniConventionalAttributes]
        public int Press { get; set; } = 0x02;
        [IniConventionalAttributes]
        public int Length { get; set; } = 0x03;
        [IniConventionalAttributes]
        public int CapRate { get; set; } = 0x01;
        [IniConventionalAttributes]
        public int EngRate { get; set; } = 0x01;

        [IniConventionalAttributes]
        public string RadioTime { get; set; } = string.Empty;
        [IniConventionalAttributes]
        public string RadioVolt { get; set; } = string.Empty;
        [IniConventionalAttributes]
        public string RadioCurr { get; set; } = string.Empty;
        [IniConventionalAttributes]
        public string RadioCap { get; set; } = string.Empty;
        [IniConventionalAttributes]
        public string RadioEng { get; set; } = string.Empty;
        [IniConventionalAttributes]
        public string RadioPow { get; set; } = string.Empty;
        [IniConventionalAttributes]
        public string RadioIR { get; set; } = string.Empty;
        [IniConventionalAttributes]
        public string RadioTemp { get; set; } = string.Empty;
        [IniConventionalAttributes]
        public string RadioWeight { get; set; } = string.Empty;
        [IniConventionalAttributes]
        public string RadioF { get; set; } = string.Empty;
        [IniConventionalAttributes]
        public string RadioPa { get; set; } = string.Empty;
        [IniConventionalAttributes]
        public string RadioPress { get; set; } = string.Empty;
        [IniConventionalAttributes]
        public string RadioLength { get; set; } = string.Empty;
        [IniConventionalAttributes]
        public string RadioCapRate { get; set; } = string.Empty;
        [IniConventionalAttributes]
        public string RadioEngRate { get; set; } = string.Empty;

        private static readonly DateTime _epoch = new DateTime(1970, 1, 1);

        /// <summary>The unit chosen for a quantity; fixed kinds (%, C, ...) have their one unit.</summary>
        public Unit.UnitIndex GetUnitIndex(Unit.type t)
        {
            switch (t)
            {
                case Unit.type.UT_TIME: return (Unit.UnitIndex)(0x00 | Time);
                case Unit.type.UT_STEP_TIME: return (Unit.UnitIndex)(0x00 | StepEditTime);
                case Unit.type.UT_DISPLAY_TIME: return (Unit.UnitIndex)(0x00 | DisplayTime);
                case Unit.type.UT_ABS_TIME: return (Unit.UnitIndex)(0x00 | AbsTime);
                case Unit.type.UT_VOL: return (Unit.UnitIndex)(0x10 | Volt);
                case Unit.type.UT_CURR: return (Unit.UnitIndex)(0x20 | Curr);
                case Unit.type.UT_CAP: return (Unit.UnitIndex)(0x30 | Cap);
                case Unit.type.UT_ENG: return (Unit.UnitIndex)(0x40 | Eng);
                case Unit.type.UT_POW: return (Unit.UnitIndex)(0x50 | Pow);
                case Unit.type.UT_DC_IR: return (Unit.UnitIndex)(0x60 | IR);
                case Unit.type.UT_TEMP: return (Unit.UnitIndex)(0x70 | Temp);
                case Unit.type.UT_WEIGHT: return (Unit.UnitIndex)(0x80 | Weight);
                case Unit.type.UT_PRESS: return (Unit.UnitIndex)(0x80 | Press);
                case Unit.type.UT_FC: return (Unit.UnitIndex)(0x90 | F);
                case Unit.type.UT_AIRPRESSURE: return (Unit.UnitIndex)(0xA0 | Pa);
                case Unit.type.UT_LENGHT: return (Unit.UnitIndex)(0xB0 | Length);
                case Unit.type.UT_CAP_RATE: return (Unit.UnitIndex)(0xC0 | CapRate);
                case Unit.type.UT_ENG_RATE: return (Unit.UnitIndex)(0xD0 | EngRate);
                case Unit.type.UT_PERCENT: return Unit.UnitIndex.PERCENT;
                case Unit.type.UT_HUMIDITY: return Unit.UnitIndex.RH;
                case Unit.type.UT_RATE: return Unit.UnitIndex.CRate;
                case Unit.type.UT_FLOW: return Unit.UnitIndex.Flow;
                default: return Unit.UnitIndex.IndexNone;
            }
        }

        /// <summary>The text of the unit chosen for a quantity ("mAh"); empty for no unit.</summary>
        public string GetUnitStr(Unit.type t)
        {
            return Unit.GetUnit(GetUnitIndex(t));
        }

        public string GetUnitStr(Unit.UnitIndex u)
        {
            return Unit.GetUnit(u);
        }

        /// <summary>The decimal-places setting of a quantity as typed, empty when not set.</summary>
        public string GetRadioStr(Unit.type t)
        {
            switch (t)
            {
                case Unit.type.UT_TIME:
                case Unit.type.UT_STEP_TIME:
                case Unit.type.UT_DISPLAY_TIME:
                case Unit.type.UT_ABS_TIME:
                    return RadioTime;
                case Unit.type.UT_VOL: return RadioVolt;
                case Unit.type.UT_CURR: return RadioCurr;
                case Unit.type.UT_CAP: return RadioCap;
                case Unit.type.UT_ENG: return RadioEng;
                case Unit.type.UT_POW: return RadioPow;
                case Unit.type.UT_DC_IR: return RadioIR;
                case Unit.type.UT_TEMP: return RadioTemp;
                case Unit.type.UT_WEIGHT: return RadioWeight;
                case Unit.type.UT_PRESS: return RadioPress;
                case Unit.type.UT_FC: return RadioF;
                case Unit.type.UT_AIRPRESSURE: return RadioPa;
                case Unit.type.UT_LENGHT: return RadioLength;
                case Unit.type.UT_CAP_RATE: return RadioCapRate;
                case Unit.type.UT_ENG_RATE: return RadioEngRate;
                default: return string.Empty;
            }
        }

        /// <summary>Decimal places for <paramref name="u"/> at a current range (mA), as text.</summary>
        public string GetRadioStr(Unit.UnitIndex u, double range)
        {
            return GetRadio(u, range).ToString();
        }

        /// <summary>
        /// Decimal places of a quantity: the user's setting when it is a number, else those of the
        /// chosen unit at the current range <paramref name="range"/> (mA, 0 or less = unknown).
        /// </summary>
        public int GetRadio(Unit.type t, double range)
        {
            int n;
            if (int.TryParse(GetRadioStr(t), out n) && n >= 0)
            {
                return n;
            }
            return Unit.GetRadio(GetUnitIndex(t), (float)range);
        }

        /// <summary>
        /// Decimal places of unit <paramref name="u"/>: the user's setting applies only when
        /// <paramref name="u"/> is the unit chosen for its quantity.
        /// </summary>
        public int GetRadio(Unit.UnitIndex u, double range)
        {
            Unit.type t = Unit.GetUnitType(u);
            if (t != Unit.type.NONE && GetUnitIndex(t) == u)
            {
                return GetRadio(t, range);
            }
            return Unit.GetRadio(u, (float)range);
        }

        /// <summary>A base value in the unit chosen for <paramref name="t"/>.</summary>
        public double ToDisplayValue(double value, Unit.type t)
        {
            return ToDisplayValue(value, GetUnitIndex(t));
        }

        public double ToDisplayValue(string value, Unit.type t)
        {
            return ToDisplayValue(ParseValue(value), t);
        }

        /// <summary>A base value in unit <paramref name="u"/>.</summary>
        public static double ToDisplayValue(double value, Unit.UnitIndex u)
        {
            return value * Unit.GetScale(u) + Unit.GetOffset(u);
        }

        public static double ToDisplayValue(string value, Unit.UnitIndex u)
        {
            return ToDisplayValue(ParseValue(value), u);
        }

        /// <summary>A value in unit <paramref name="u"/> back in the base unit.</summary>
        public static double ToBaseValue(double value, Unit.UnitIndex u)
        {
            return (value - Unit.GetOffset(u)) / Unit.GetScale(u);
        }

        /// <summary>
        /// A typed value in unit <paramref name="u"/> back in the base unit; the unit text after the
        /// number (as ToDisplayValueStr(.., addUnit: true) writes it) is allowed.
        /// </summary>
        public static double ToBaseValue(string value, Unit.UnitIndex u)
        {
            string str = (value ?? string.Empty).Trim();
            string strUnit = Unit.GetUnit(u);
            if (strUnit.Length > 0 && str.EndsWith(strUnit, StringComparison.Ordinal))
            {
                str = str.Substring(0, str.Length - strUnit.Length);
            }
            return ToBaseValue(ParseValue(str), u);
        }

        public static string ToBaseValueStr(string value, Unit.UnitIndex u)
        {
            return ToBaseValue(value, u).ToString();
        }

        /// <summary>A value in the unit chosen for <paramref name="t"/> back in the base unit.</summary>
        public double ToBaseValue(double value, Unit.type t)
        {
            return ToBaseValue(value, GetUnitIndex(t));
        }

        public double ToBaseValue(string value, Unit.type t)
        {
            return ToBaseValue(value, GetUnitIndex(t));
        }

        public string ToBaseValueStr(string value, Unit.type t)
        {
            return ToBaseValue(value, t).ToString();
        }

        /// <summary>
        /// A base value as display text in the unit chosen for <paramref name="t"/>. The places
        /// are <paramref name="decimals"/> when above 0, else GetRadio(t, range); with
        /// <paramref name="bTrim"/> trailing zeros (and a trailing point) are dropped. Clock and
        /// date units give clock or date text.
        /// </summary>
        public string ToDisplayValueStr(double value, Unit.type t, double range = -1, bool bTrim = false, int decimals = 0,
            double NeedRange = -1, bool bIsShowUnitPrefix = false)
        {
            Unit.UnitIndex u = GetUnitIndex(t);
            int n = decimals > 0 ? decimals : GetRadio(t, NeedRange >= 0 ? NeedRange : range);
            string str = Format(value, u, n, bTrim);
            return bIsShowUnitPrefix ? str + Unit.GetUnit(u) : str;
        }

        public string ToDisplayValueStr(string value, Unit.type t, double range = -1, bool bTrim = false, int decimals = 0)
        {
            return ToDisplayValueStr(ParseValue(value), t, range, bTrim, decimals);
        }

        /// <summary>
        /// A base value as display text in unit <paramref name="u"/>, with
        /// <paramref name="decimals"/> places when above 0, else Unit.GetRadio(u, XUnitMag). The
        /// callers append the unit text themselves where they want it (e.g. "+ Unit.GetUnit(u)"
        /// after passing true), so <paramref name="addUnit"/> only drops trailing zeros, as bTrim
        /// does for the instance methods.
        /// </summary>
        /// <remarks>
        /// Some callers name the range NeedRange instead (used for the places when 0 or more), and
        /// ask for the unit text after the number with bIsShowUnitPrefix.
        /// </remarks>
        public static string ToDisplayValueStr(double value, Unit.UnitIndex u, double XUnitMag = 1000, bool addUnit = false, int decimals = 0,
            double NeedRange = -1, bool bIsShowUnitPrefix = false)
        {
            int n = decimals > 0 ? decimals : Unit.GetRadio(u, (float)(NeedRange >= 0 ? NeedRange : XUnitMag));
            string str = Format(value, u, n, addUnit);
            return bIsShowUnitPrefix ? str + Unit.GetUnit(u) : str;
        }

        public static string ToDisplayValueStr(string value, Unit.UnitIndex u, double XUnitMag = 1000, bool addUnit = false, int decimals = 0)
        {
            return ToDisplayValueStr(ParseValue(value), u, XUnitMag, addUnit, decimals);
        }

        public double ToDisplayCap(double value)
        {
            return ToDisplayValue(value, Unit.type.UT_CAP);
        }

        public string ToDisplayCapStr(string value, double range = -1, bool bTrim = false)
        {
            return ToDisplayValueStr(value, Unit.type.UT_CAP, range, bTrim);
        }

        public string ToDisplayCapStr(double value, double range = -1, bool bTrim = false)
        {
            return ToDisplayValueStr(value, Unit.type.UT_CAP, range, bTrim);
        }

        public double ToBaseCap(double value)
        {
            return ToBaseValue(value, Unit.type.UT_CAP);
        }

        public double ToBaseCap(string value)
        {
            return ToBaseValue(value, Unit.type.UT_CAP);
        }

        public double ToDisplayCurr(double value)
        {
            return ToDisplayValue(value, Unit.type.UT_CURR);
        }

        public string ToDisplayCurrStr(string value, double range = -1, bool bTrim = false)
        {
            return ToDisplayValueStr(value, Unit.type.UT_CURR, range, bTrim);
        }

        public string ToDisplayCurrStr(double value, double range = -1, bool bTrim = false)
        {
            return ToDisplayValueStr(value, Unit.type.UT_CURR, range, bTrim);
        }

        public double ToDisplayVolt(double value)
        {
            return ToDisplayValue(value, Unit.type.UT_VOL);
        }

        public string ToDisplayVoltStr(string value, bool bTrim = false)
        {
            return ToDisplayValueStr(value, Unit.type.UT_VOL, -1, bTrim);
        }

        public string ToDisplayVoltStr(double value, bool bTrim = false)
        {
            return ToDisplayValueStr(value, Unit.type.UT_VOL, -1, bTrim);
        }

        public double ToDisplayEng(double value)
        {
            return ToDisplayValue(value, Unit.type.UT_ENG);
        }

        public double ToDisplayPow(double value)
        {
            return ToDisplayValue(value, Unit.type.UT_POW);
        }

        /// <summary>A relative time (ms) in the chosen time unit (clock units keep ms).</summary>
        public double ToDisplayTime(double value)
        {
            return ToDisplayValue(value, Unit.type.UT_TIME);
        }

        public double ToDisplayTime(string value)
        {
            return ToDisplayTime(ParseValue(value));
        }

        public string ToDisplayTimeStr(string value, bool bTrim = false)
        {
            return ToDisplayValueStr(value, Unit.type.UT_TIME, -1, bTrim);
        }

        public string ToDisplayTimeStr(double value, bool bTrim = false)
        {
            return ToDisplayValueStr(value, Unit.type.UT_TIME, -1, bTrim);
        }

        public string ToDisplayTempStr(string value, bool bTrim = false)
        {
            return ToDisplayValueStr(value, Unit.type.UT_TEMP, -1, bTrim);
        }

        public string ToDisplayTempStr(double value, bool bTrim = false)
        {
            return ToDisplayValueStr(value, Unit.type.UT_TEMP, -1, bTrim);
        }

        /// <summary>
        /// An absolute time as text in the chosen absolute-time unit (with or without
        /// milliseconds). <paramref name="t"/> names the quantity; callers pass time kinds only.
        /// </summary>
        public string ToAbsTimeStr(DateTime value, Unit.type t = Unit.type.UT_ABS_TIME)
        {
            return value.ToString(AbsTimeFormat(GetUnitIndex(Unit.type.UT_ABS_TIME)));
        }

        /// <summary>An absolute time given as seconds since 1970-01-01 00:00:00 (tester's clock).</summary>
        public string ToAbsTimeStr(double value, Unit.type t = Unit.type.UT_ABS_TIME)
        {
            return ToAbsTimeStr(_epoch.AddSeconds(value), t);
        }

        /// <summary>
        /// A relative time in ms as clock text with hours not wrapped: "h:mm:ss.fff" with
        /// <paramref name="bShowMs"/>, else "h:mm:ss" with <paramref name="bShowS"/>, else "h:mm".
        /// A negative time gets a '-'.
        /// </summary>
        public static string SetTimeDispaly(double value, bool bShowMs, bool bShowS = true)
        {
            long ms = (long)Math.Round(Math.Abs(value));
            long s = ms / 1000;
            string str = string.Format("{0}:{1:00}", s / 3600, s / 60 % 60);
            if (bShowMs)
            {
                str += string.Format(":{0:00}.{1:000}", s % 60, ms % 1000);
            }
            else if (bShowS)
            {
                str += string.Format(":{0:00}", s % 60);
            }
            return value < 0 && ms > 0 ? "-" + str : str;
        }

        private static string AbsTimeFormat(Unit.UnitIndex u)
        {
            return u == Unit.UnitIndex.UNIT_MS ? "yyyy-MM-dd HH:mm:ss.fff" : "yyyy-MM-dd HH:mm:ss";
        }

        private static string Format(double value, Unit.UnitIndex u, int decimals, bool bTrim)
        {
            switch (u)
            {
                case Unit.UnitIndex.HHMMSS:
                    return SetTimeDispaly(value, false);
                case Unit.UnitIndex.HHMMSS_2:
                    return SetTimeDispaly(value, true);
                case Unit.UnitIndex._d_h_m_s:
                {
                    long s = (long)Math.Round(Math.Abs(value)) / 1000;
                    return string.Format("{0}{1}-{2:00}:{3:00}:{4:00}", value <= -1000 ? "-" : "",
                        s / 86400, s / 3600 % 24, s / 60 % 60, s % 60);
                }
                case Unit.UnitIndex.UNIT_SOURCE_TIME:
                case Unit.UnitIndex.UNIT_MS:
                    return _epoch.AddSeconds(value).ToString(AbsTimeFormat(u));
            }
            string str = ToDisplayValue(value, u).ToString("F" + Math.Max(0, decimals));
            if (bTrim && str.Contains(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator))
            {
                str = str.TrimEnd('0').TrimEnd(CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator.ToCharArray());
            }
            return str;
        }

        private static double ParseValue(string value)
        {
            double d;
            return double.TryParse(value, NumberStyles.Float, CultureInfo.CurrentCulture, out d) ? d : 0;
        }
    }
}
