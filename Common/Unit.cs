namespace Common
{
    public static class Unit
    {
        // MAX is the last value (ExportCustomExcel.8 compares with it).
        public enum type
        {
            NONE, A, A_A, ABSTime, ABSTIME_INVALID, AH, Ah, airPressure, Atm, BadType, BAH, C, c, CAP,
            Cap, cap, Cap_Ah, cap_mah, Capacity, CELSIUS, CH_DataTime, CRATE, Cur, Curr, curr, CURR_A,
            CURRENT, Current, current, DATE_millisecond, DATE_TIME, DateTime, datetime, Dcir,
            ELECTRIC_CURRENT, Energy, Energy2, Eng, eng, flow, GRAM, HourTimeMs, Hum, humidity, IR, ir,
            kPa, kPaa, ma, mAH, mOHM, mOhm, mV, mv, NO, Non, None, none, NOT, NULL, OHM, Ohm, Om,
            ParRH, Pow, pow, POWER, Power_Air_Pressure_KPa, Power_Battery_Pressure_KPa, Power_Cap_F,
            Power_Cap_mAh, Power_Curr_mA, Power_Humidity_Percent, Power_Ir_mR, Power_Temperature_C,
            Power_Volt_V, Press, PressForce, Pressure, R, Rate, RateDev, RateMul, RateRevers,
            raterivative_Rate_PerMin, Res, res_ir, Resistance1, RESISTANSE, S, S_s, s_show, second,
            SPEC_RATE, SPECIFIC_CAPACITY, SPECIFIC_ENERGY, STEP_TIME, SUPER_CAP, supper_cap_mah,
            SupperCap, t_ms, t_Temp, t_Time, Temp, temp, Temperature1, TIME, Time, time, Time1,
            TIME_64, Time_a_by_file, time_Auto, time_auto, TIME_STAMP, TimeMs, TYPE_CURRENT,
            TYPE_NOUNIT, TYPE_RATE_C, TYPE_RATE_EN, TYPE_VOLT, u_Curr, U_V, u_Volt, ui_Power, Undefine,
            Undefined, unit, UNIT_ENERGY, UNIT_IR, UNIT_LGU, UNIT_LGX, UNIT_NONE, UNIT_NULL,
            UNIT_TIME_HMS_EXT, Univ, UNKNOWN, Unsed, UT_ABS_TIME, UT_AIRPRESSURE, UT_CAP, UT_CAP_RATE,
            UT_CURR, UT_DC_IR, UT_DISPLAY_TIME, UT_ENG, UT_ENG_RATE, UT_FC, UT_LENGHT, UT_POW,
            UT_PRESS, UT_STEP_TIME, UT_TEMP, UT_TIME, UT_VOL, UT_WEIGHT, V, V2, vacuum, voc, VOLT,
            Volt, volt, VOLTAGE, Voltage, voltage, Ws, Zt32, MAX
        }

        // The unit boxes offer indices 0-213 (UnitSet), relative time units below UNIT_SOURCE_TIME; 0 is no unit.
        // BTSData.7 casts 34 (mA), 50 (mAh), 130 (g), 180 (mg), 65527 and 65528 (mass conversions).
        public enum UnitIndex
        {
            IndexNone, S, Sec, Second, second, MS, Ms, Ms1, MILLISECOND, MIN, Minute, minute, H, Hour,
            hour, h, HOUR_ID, HHMMSS, HHMMSS_2, HH_MM_SS_ID, HH_MM_SS_SS_ID, Time_HMS, hms, _h_m_s,
            _d_h_m_s, 时间, UINIT_RECORDINGIME, UNIT_SOURCE_TIME, UNIT_MS, ABS_Time, ABS_Time_Ms,
            AbsTimeDateTime, AbsTimeNumber, DATE_8SEC, mA, DATE_8SEC_ms, Timestamp, _04X, _0_01_C,
            _0_01_Ka, _0_1_mV, _mV, A, A_ID, A_m2_ID, AH, Amp, AmpRate, CAP, Cap, mAh, cap, CapA,
            Celsius, cm_y_Area, Curr, CurrA, Current, CurrentPC, CurrentPC2, custom1, DCIR, ENG, Eng,
            EngW, Engy, g_ID, g_m_g, L, M_Ω, ma, mA_g, mA_ID, MAH, mAH, MAh_ID, MASS, Mass, MilliAH,
            mL_ID, MULT_CURRENT_RANGE, MULT_VOLTAGE_RANGE, mV, MVOLT, mWH, mWh, mwh, MWh_ID, No8, No9,
            NO_UNIT_ID, Non, NOT, NULL, Null, Ohm, PERCENT, Percent, PhaseError, Pow1W, Power,
            RATED_CAP, RATED_ENG, RCap, SPEC_CURR, tempC, U_MV, U_UA, U_UNKNOW, uA, UCURR, Undefine,
            UNIT_g, Unit_Mg, UNIT_RATIO_CAP, UnitIndex_DispVRangeChlSet, UnitIndex_Rate,
            UnitIndex_RatePer, UNKNOW, Unknow, V, V_ID, V_RATE_ID, VOLT, Volt, volt, VOLT_MV,
            VOLT_PLAT_VOLT_RANGE, VOLT_V, Voltage, g, VoltChgParal, VoltV, Watt, WH, 电压, mg = 180,
            UNIT_MAX = 213, GM_MG = 65527, GM_UL, D_NaN = IndexNone, NONE = IndexNone,
            None = IndexNone, none = IndexNone
        }
    }
}
