using System;
using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// The unit table. A unit index holds its quantity in the high four bits and the unit inside
    /// that quantity in the low four bits (UnitSet stores only "index &amp; 0xF" per quantity and
    /// BTSData.7 casts 34 = mA and 50 = mAh): 0x0_ time, 0x1_ voltage, 0x2_ current, 0x3_ capacity,
    /// 0x4_ energy, 0x5_ power, 0x6_ resistance, 0x7_ temperature, 0x8_ weight (also pressure
    /// force), 0x9_ capacitance, 0xA_ air pressure, 0xB_ length, 0xC_ specific capacity,
    /// 0xD_ specific energy, then 0xE_ fixed units no setting changes. The scale of a unit turns a
    /// base value (see SystemUnit) into it: display = base * scale (+ offset for temperature).
    /// </summary>
    public static class Unit
    {
        // Kinds of quantity. The UT_* values and the fixed kinds after them are distinct; every
        // other name the callers use is an alias of one of them. Everything without a unit
        // (NONE, MAX, NOT, Undefined, ...) is the single value 0.
        public enum type
        {
            NONE, UT_TIME, UT_VOL, UT_CURR, UT_CAP, UT_ENG, UT_POW, UT_DC_IR, UT_TEMP, UT_WEIGHT,
            UT_FC, UT_AIRPRESSURE, UT_LENGHT, UT_CAP_RATE, UT_ENG_RATE, UT_PRESS, UT_STEP_TIME,
            UT_DISPLAY_TIME, UT_ABS_TIME, UT_PERCENT, UT_HUMIDITY, UT_RATE, UT_FLOW,

            BadType = NONE, NO = NONE, Non = NONE, None = NONE, none = NONE, NOT = NONE, NULL = NONE,
            Undefine = NONE, Undefined = NONE, unit = NONE, UNIT_NONE = NONE, UNIT_NULL = NONE,
            UNKNOWN = NONE, Unsed = NONE, TYPE_NOUNIT = NONE, MAX = NONE,

            S = UT_TIME, S_s = UT_TIME, s_show = UT_TIME, second = UT_TIME, t_ms = UT_TIME,
            t_Time = UT_TIME, TIME = UT_TIME, Time = UT_TIME, time = UT_TIME, Time1 = UT_TIME,
            TIME_64 = UT_TIME, time_Auto = UT_TIME, time_auto = UT_TIME, TimeMs = UT_TIME,
            HourTimeMs = UT_TIME, UNIT_TIME_HMS_EXT = UT_TIME, TIME_STAMP = UT_TIME, STEP_TIME = UT_STEP_TIME,

            ABSTime = UT_ABS_TIME, ABSTIME_INVALID = UT_ABS_TIME, CH_DataTime = UT_ABS_TIME,
            DATE_millisecond = UT_ABS_TIME, DATE_TIME = UT_ABS_TIME, DateTime = UT_ABS_TIME,
            datetime = UT_ABS_TIME, Time_a_by_file = UT_ABS_TIME,
            Univ = UT_ABS_TIME, Zt32 = UT_ABS_TIME,

            U_V = UT_VOL, u_Volt = UT_VOL, V = UT_VOL, V2 = UT_VOL, VOLT = UT_VOL, Volt = UT_VOL,
            volt = UT_VOL, VOLTAGE = UT_VOL, Voltage = UT_VOL, voltage = UT_VOL, TYPE_VOLT = UT_VOL,
            mV = UT_VOL, mv = UT_VOL, Power_Volt_V = UT_VOL, voc = UT_VOL,

            A = UT_CURR, A_A = UT_CURR, Cur = UT_CURR, Curr = UT_CURR, curr = UT_CURR,
            CURR_A = UT_CURR, CURRENT = UT_CURR, Current = UT_CURR, current = UT_CURR,
            ELECTRIC_CURRENT = UT_CURR, TYPE_CURRENT = UT_CURR, u_Curr = UT_CURR, ma = UT_CURR,
            Power_Curr_mA = UT_CURR,

            AH = UT_CAP, Ah = UT_CAP, BAH = UT_CAP, CAP = UT_CAP, Cap = UT_CAP, cap = UT_CAP,
            Cap_Ah = UT_CAP, cap_mah = UT_CAP, Capacity = UT_CAP, mAH = UT_CAP,
            Power_Cap_mAh = UT_CAP, supper_cap_mah = UT_CAP,

            Energy = UT_ENG, Energy2 = UT_ENG, Eng = UT_ENG, eng = UT_ENG, UNIT_ENERGY = UT_ENG,
            Ws = UT_ENG,

            Pow = UT_POW, pow = UT_POW, POWER = UT_POW, ui_Power = UT_POW,

            Dcir = UT_DC_IR, IR = UT_DC_IR, ir = UT_DC_IR, mOHM = UT_DC_IR, mOhm = UT_DC_IR,
            OHM = UT_DC_IR, Ohm = UT_DC_IR, Om = UT_DC_IR, R = UT_DC_IR, Res = UT_DC_IR,
            res_ir = UT_DC_IR, Resistance1 = UT_DC_IR, RESISTANSE = UT_DC_IR, UNIT_IR = UT_DC_IR,
            Power_Ir_mR = UT_DC_IR,

            C = UT_TEMP, c = UT_TEMP, CELSIUS = UT_TEMP, t_Temp = UT_TEMP, Temp = UT_TEMP,
            temp = UT_TEMP, Temperature1 = UT_TEMP, Power_Temperature_C = UT_TEMP,

            GRAM = UT_WEIGHT,
            Press = UT_PRESS, PressForce = UT_PRESS, Pressure = UT_PRESS,
            SupperCap = UT_FC, SUPER_CAP = UT_FC, Power_Cap_F = UT_FC,
            airPressure = UT_AIRPRESSURE, Atm = UT_AIRPRESSURE, kPa = UT_AIRPRESSURE,
            kPaa = UT_AIRPRESSURE, vacuum = UT_AIRPRESSURE, Power_Air_Pressure_KPa = UT_AIRPRESSURE,
            Power_Battery_Pressure_KPa = UT_AIRPRESSURE,

            SPEC_RATE = UT_CAP_RATE, SPECIFIC_CAPACITY = UT_CAP_RATE, TYPE_RATE_C = UT_CAP_RATE,
            UNIT_LGX = UT_CAP_RATE, SPECIFIC_ENERGY = UT_ENG_RATE, TYPE_RATE_EN = UT_ENG_RATE,
            UNIT_LGU = UT_ENG_RATE,

            Hum = UT_HUMIDITY, humidity = UT_HUMIDITY, ParRH = UT_HUMIDITY,
            Power_Humidity_Percent = UT_HUMIDITY,
            CRATE = UT_RATE, Rate = UT_RATE, RateDev = UT_RATE, RateMul = UT_RATE,
            RateRevers = UT_RATE, raterivative_Rate_PerMin = UT_RATE,
            flow = UT_FLOW
        }

        // Canonical units first (the number is the quantity block and the unit in it), then the
        // other names callers use for the same units.
        public enum UnitIndex
        {
            IndexNone = 0,
            S = 0x01, MIN = 0x02, H = 0x03, MS = 0x04, HHMMSS = 0x05, HHMMSS_2 = 0x06, _d_h_m_s = 0x07,
            UINIT_RECORDINGIME = 0x08, UNIT_SOURCE_TIME = 0x09, UNIT_MS = 0x0A, AbsTimeNumber = 0x0B,
            V = 0x11, mV = 0x12, uV = 0x13, _0_1_mV = 0x14,
            A = 0x21, mA = 0x22, uA = 0x23, nA = 0x24,
            AH = 0x31, mAh = 0x32, uAh = 0x33,
            WH = 0x41, mWh = 0x42, kWh = 0x43,
            Watt = 0x51, mW = 0x52, kW = 0x53,
            Ohm = 0x61, mOhm = 0x62, uOhm = 0x63,
            Celsius = 0x71, Fahrenheit = 0x72, Kelvin = 0x73, _0_01_C = 0x74,
            kg = 0x81, g = 0x82, mg = 0x83, ug = 0x84,
            Farad = 0x91, mF = 0x92, uF = 0x93,
            kPa = 0xA1, Pa = 0xA2, MPa = 0xA3, _0_01_Ka = 0xA4,
            m = 0xB1, cm = 0xB2, mm = 0xB3, um = 0xB4,
            mAh_g = 0xC1, Ah_kg = 0xC2, UNIT_RATIO_CAP = 0xC3, mA_g = 0xC4,
            Wh_kg = 0xD1, mWh_g = 0xD2, Wh_g = 0xD3,
            UNIT_MAX = 0xD5,
            PERCENT = 0xE1, RH = 0xE2, CRate = 0xE3, Flow = 0xE4, L = 0xE5, mL_ID = 0xE6,
            cm_y_Area = 0xE7, A_m2_ID = 0xE8, custom1 = 0xE9, PhaseError = 0xEA,
            GM_MG = 65527, GM_UL,

            D_NaN = IndexNone, NONE = IndexNone, None = IndexNone, none = IndexNone, Non = IndexNone,
            NOT = IndexNone, NULL = IndexNone, Null = IndexNone, NO_UNIT_ID = IndexNone,
            Undefine = IndexNone, UNKNOW = IndexNone, Unknow = IndexNone, U_UNKNOW = IndexNone,

            Sec = S, Second = S, second = S,
            // 时间 is a time as stored (the data filter passes its seconds through it unchanged).
            Ms = MS, Ms1 = MS, MILLISECOND = MS, Timestamp = MS, 时间 = MS,
            Minute = MIN, minute = MIN,
            Hour = H, hour = H, h = H, HOUR_ID = H,
            HH_MM_SS_ID = HHMMSS, Time_HMS = HHMMSS, hms = HHMMSS, _h_m_s = HHMMSS, No8 = HHMMSS, DATE_8SEC = HHMMSS,
            HH_MM_SS_SS_ID = HHMMSS_2, No9 = HHMMSS_2, DATE_8SEC_ms = HHMMSS_2,
            ABS_Time = UNIT_SOURCE_TIME, AbsTimeDateTime = UNIT_SOURCE_TIME,
            ABS_Time_Ms = UNIT_MS,

            VOLT = V, Volt = V, volt = V, Voltage = V, VoltV = V, VOLT_V = V, V_ID = V, 电压 = V,
            VoltChgParal = V, UnitIndex_DispVRangeChlSet = V, VOLT_PLAT_VOLT_RANGE = V,
            MULT_VOLTAGE_RANGE = V,
            _mV = mV, MVOLT = mV, VOLT_MV = mV, U_MV = mV,

            A_ID = A, Amp = A, Curr = A, CurrA = A, Current = A, UCURR = A,
            ma = mA, mA_ID = mA, MULT_CURRENT_RANGE = mA,
            U_UA = uA,

            CAP = AH, CapA = AH, RATED_CAP = AH, RCap = AH,
            // Cap and cap are mAh: the formation reports print them with "mAh", the GITT export
            // under "(mAh/g)".
            mAH = mAh, MAH = mAh, MAh_ID = mAh, MilliAH = mAh, Cap = mAh, cap = mAh,
            ENG = WH, Eng = WH, EngW = WH, Engy = WH, RATED_ENG = WH,
            mWH = mWh, mwh = mWh, MWh_ID = mWh,
            Power = Watt, Pow1W = Watt,
            DCIR = Ohm, M_Ω = mOhm,
            tempC = Celsius,
            g_ID = g, UNIT_g = g, Mass = g, MASS = g, Unit_Mg = mg,
            g_m_g = mAh_g, SPEC_CURR = mAh_g,

            Percent = PERCENT, CurrentPC = PERCENT, CurrentPC2 = PERCENT,
            UnitIndex_Rate = CRate, UnitIndex_RatePer = CRate, AmpRate = CRate, V_RATE_ID = CRate,
            _04X = CRate
        }

        /// <summary>The kind callers compare with when a quantity has no unit.</summary>
        public static readonly type Null = type.NONE;

        /// <summary>The time kind, for callers that pass "a time" without naming which one.</summary>
        public static readonly type Time = type.UT_TIME;

        /// <summary>
        /// Current ranges at or below this are not valid positive ranges (DownloadTaskItem restores
        /// the sign of a range that scaling pushed below it).
        /// </summary>
        public static readonly float tbOffset = 0f;

        private class Info
        {
            public string Text;
            public double Scale;
            public double Offset;
            public int Decimals;

            public Info(string text, double scale, int decimals, double offset = 0)
            {
                Text = text;
                Scale = scale;
                Decimals = decimals;
                Offset = offset;
            }
        }

        private static readonly SortedDictionary<UnitIndex, Info> _units = new SortedDictionary<UnitIndex, Info>
        {
            { UnitIndex.S, new Info("s", 1e-3, 3) },
            { UnitIndex.MIN, new Info("min", 1 / 60000.0, 4) },
            { UnitIndex.H, new Info("h", 1 / 3600000.0, 4) },
            { UnitIndex.MS, new Info("ms", 1, 0) },
            { UnitIndex.HHMMSS, new Info("h:min:s", 1, 0) },
            { UnitIndex.HHMMSS_2, new Info("h:min:s.ms", 1, 3) },
            { UnitIndex._d_h_m_s, new Info("d-h:min:s", 1, 0) },
            { UnitIndex.UINIT_RECORDINGIME, new Info("", 1e-3, 3) },
            { UnitIndex.UNIT_SOURCE_TIME, new Info("yyyy-MM-dd HH:mm:ss", 1, 0) },
            { UnitIndex.UNIT_MS, new Info("yyyy-MM-dd HH:mm:ss.fff", 1, 3) },
            { UnitIndex.AbsTimeNumber, new Info("", 1, 3) },
            { UnitIndex.V, new Info("V", 1, 4) },
            { UnitIndex.mV, new Info("mV", 1e3, 1) },
            { UnitIndex.uV, new Info("µV", 1e6, 0) },
            { UnitIndex._0_1_mV, new Info("", 1e4, 0) },
            { UnitIndex.A, new Info("A", 1, 4) },
            { UnitIndex.mA, new Info("mA", 1e3, 3) },
            { UnitIndex.uA, new Info("µA", 1e6, 1) },
            { UnitIndex.nA, new Info("nA", 1e9, 0) },
            { UnitIndex.AH, new Info("Ah", 1, 4) },
            { UnitIndex.mAh, new Info("mAh", 1e3, 3) },
            { UnitIndex.uAh, new Info("µAh", 1e6, 1) },
            { UnitIndex.WH, new Info("Wh", 1, 4) },
            { UnitIndex.mWh, new Info("mWh", 1e3, 3) },
            { UnitIndex.kWh, new Info("kWh", 1e-3, 6) },
            { UnitIndex.Watt, new Info("W", 1, 4) },
            { UnitIndex.mW, new Info("mW", 1e3, 1) },
            { UnitIndex.kW, new Info("kW", 1e-3, 6) },
            { UnitIndex.Ohm, new Info("Ω", 1e-3, 5) },
            { UnitIndex.mOhm, new Info("mΩ", 1, 2) },
            { UnitIndex.uOhm, new Info("µΩ", 1e3, 0) },
            { UnitIndex.Celsius, new Info("℃", 1, 1) },
            { UnitIndex.Fahrenheit, new Info("℉", 1.8, 1, 32) },
            { UnitIndex.Kelvin, new Info("K", 1, 2, 273.15) },
            { UnitIndex._0_01_C, new Info("", 100, 0) },
            { UnitIndex.kg, new Info("kg", 1e-3, 6) },
            { UnitIndex.g, new Info("g", 1, 4) },
            { UnitIndex.mg, new Info("mg", 1e3, 1) },
            { UnitIndex.ug, new Info("µg", 1e6, 0) },
            { UnitIndex.Farad, new Info("F", 1, 4) },
            { UnitIndex.mF, new Info("mF", 1e3, 2) },
            { UnitIndex.uF, new Info("µF", 1e6, 0) },
            { UnitIndex.kPa, new Info("kPa", 1, 3) },
            { UnitIndex.Pa, new Info("Pa", 1e3, 0) },
            { UnitIndex.MPa, new Info("MPa", 1e-3, 6) },
            { UnitIndex._0_01_Ka, new Info("", 100, 0) },
            { UnitIndex.m, new Info("m", 1e-3, 6) },
            { UnitIndex.cm, new Info("cm", 0.1, 4) },
            { UnitIndex.mm, new Info("mm", 1, 3) },
            { UnitIndex.um, new Info("µm", 1e3, 0) },
            { UnitIndex.mAh_g, new Info("mAh/g", 1e3, 3) },
            { UnitIndex.Ah_kg, new Info("Ah/kg", 1e3, 3) },
            { UnitIndex.UNIT_RATIO_CAP, new Info("Ah/g", 1, 6) },
            { UnitIndex.mA_g, new Info("mA/g", 1e3, 3) },
            { UnitIndex.Wh_kg, new Info("Wh/kg", 1e3, 3) },
            { UnitIndex.mWh_g, new Info("mWh/g", 1e3, 3) },
            { UnitIndex.Wh_g, new Info("Wh/g", 1, 6) },
            { UnitIndex.PERCENT, new Info("%", 1, 2) },
            { UnitIndex.RH, new Info("%RH", 1, 1) },
            { UnitIndex.CRate, new Info("C", 1, 4) },
            { UnitIndex.Flow, new Info("L/min", 1, 2) },
            { UnitIndex.L, new Info("L", 1, 4) },
            { UnitIndex.mL_ID, new Info("mL", 1, 4) },
            { UnitIndex.cm_y_Area, new Info("cm²", 1, 4) },
            { UnitIndex.A_m2_ID, new Info("A/m²", 1, 4) },
            { UnitIndex.custom1, new Info("", 1, 4) },
            { UnitIndex.PhaseError, new Info("°", 1, 2) },
        };

        // Quantity of each block 0x1_..0xD_ (block 0x0_ is time, except index 0).
        private static readonly type[] _blockTypes =
        {
            type.UT_TIME, type.UT_VOL, type.UT_CURR, type.UT_CAP, type.UT_ENG, type.UT_POW,
            type.UT_DC_IR, type.UT_TEMP, type.UT_WEIGHT, type.UT_FC, type.UT_AIRPRESSURE,
            type.UT_LENGHT, type.UT_CAP_RATE, type.UT_ENG_RATE
        };

        /// <summary>The text of a unit ("mAh"); empty for no unit and for raw file formats.</summary>
        public static string GetUnit(UnitIndex u)
        {
            Info info;
            return _units.TryGetValue(u, out info) ? info.Text : string.Empty;
        }

        /// <summary>The unit whose text is exactly <paramref name="text"/>; IndexNone when none is.</summary>
        public static UnitIndex GetIndex(string text)
        {
            if (!string.IsNullOrEmpty(text))
            {
                foreach (KeyValuePair<UnitIndex, Info> item in _units)
                {
                    if (item.Value.Text == text)
                    {
                        return item.Key;
                    }
                }
            }
            return UnitIndex.IndexNone;
        }

        /// <summary>Factor from the base unit of the quantity to <paramref name="u"/>; 1 for unknown units.</summary>
        public static double GetScale(UnitIndex u)
        {
            Info info;
            return _units.TryGetValue(u, out info) ? info.Scale : 1;
        }

        /// <summary>Offset added after scaling (only ℉ and K have one).</summary>
        public static double GetOffset(UnitIndex u)
        {
            Info info;
            return _units.TryGetValue(u, out info) ? info.Offset : 0;
        }

        /// <summary>The quantity a unit measures; NONE for index 0 and unknown units.</summary>
        public static type GetUnitType(UnitIndex u)
        {
            int n = (int)u;
            if (n <= 0 || !_units.ContainsKey(u))
            {
                return type.NONE;
            }
            int block = n >> 4;
            if (block < _blockTypes.Length)
            {
                return _blockTypes[block];
            }
            switch (u)
            {
                case UnitIndex.PERCENT:
                case UnitIndex.PhaseError:
                    return type.UT_PERCENT;
                case UnitIndex.RH:
                    return type.UT_HUMIDITY;
                case UnitIndex.CRate:
                    return type.UT_RATE;
                case UnitIndex.Flow:
                    return type.UT_FLOW;
                default:
                    return type.NONE;
            }
        }

        /// <summary>
        /// Decimal places for <paramref name="u"/> on a channel whose current range is
        /// <paramref name="fRange"/> mA. Quantities that follow the current (current, capacity,
        /// energy, power) get one more place below a 100 mA range and two more below 10 mA; a range
        /// of 0 or less means unknown and changes nothing.
        /// </summary>
        public static int GetRadio(UnitIndex u, float fRange)
        {
            Info info;
            int n = _units.TryGetValue(u, out info) ? info.Decimals : 3;
            type t = GetUnitType(u);
            bool bFollowsCurr = t == type.UT_CURR || t == type.UT_CAP || t == type.UT_ENG || t == type.UT_POW;
            if (bFollowsCurr && fRange > 0)
            {
                if (fRange < 10)
                {
                    n += 2;
                }
                else if (fRange < 100)
                {
                    n += 1;
                }
            }
            return n;
        }

        /// <summary>A current range given in mA, as a base current (A).</summary>
        public static double GetCurrRange(float fRange)
        {
            return fRange / 1000.0;
        }

        /// <summary>
        /// Device counts per mA for a channel of current range <paramref name="fRange"/> mA: one
        /// count per displayed mA digit (10 ^ decimals of mA at that range). The device type does
        /// not change it.
        /// </summary>
        public static double GetCurrScale(float fRange, DevType.type devType)
        {
            return Math.Pow(10, GetRadio(UnitIndex.mA, Math.Abs(fRange)));
        }
    }
}
