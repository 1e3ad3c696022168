namespace Common
{
    public static class AuxDataType
    {
        // Device aux types stay below 1000; plus channels are 1000 + the aux type in the key (ReportBase);
        // +20000 / +30000 read at step begin / end; 60000-69999 are 9s statistics of the main record.
        public enum type
        {
            None, AUXHUMIDITYVALUE, AuxIR, AUXIRVALUE, AUXPRESSUREVALUE, AUXSTRESSVALUE,
            AUXTEMPREATUREVALUE, AuxValue, AUXVOLTAGE, BACI, BMSTemp, BTSDriver, CH4,
            CombinationAuxTemp, DBCTemp, DBCVolt, EN_AUX_CURTIMESTAMP, EN_AUX_DEFAULT, EN_AUX_MAIN_CAP,
            EN_AUX_MAIN_CURTIME, EN_AUX_MAIN_ENG, EN_AUX_POWER, EN_CYCLE_ID, EngEff, engTemp,
            EnviTempercature, Exten37, ExV_Table, FCChlAuxStart, FC, FT, FCChlAuxEnd, Humidity, I,
            Ignore, InnerTempercature, Invalid, LOOPOV, Main, MultipleAuxTemp, MultipleAuxVolt, N,
            NDC_NEW_CUSTOM, NDC_NEW_CUSTOM_GAS, NDC_NEW_CUSTOM_GAS_LOUTER, NDC_NEW_CUSTOM_LOUTER, Ndf,
            ndf, No, Non, NONE, none, Normal, NULL, Null, nVarTypeTEMP, nVarTypeVOLT, OPT, P_TEMP,
            P_VOLT, PowerEquipmentCapacity, PowerEquipmentCurrent, PowerEquipmentTemper,
            PowerEquipmentVoltage, PressureAux, READNDA, Recipe, SMBusTemp, Standard, STEP_RL_PRESSURE,
            SupperCap, T, T1_T2_T3_T4, Temp, Temp232, Temp485Jt808, TempCell, TempEnv, TempJt808,
            TEMPRA, TempSample, THERMAL, TOTAL_RL_PRESSURE, TSMBUS, U, U_I_Boost, UNKNOWN, Unsed,
            USMBUS, Volt485Jt808, VOLTAGE, VoltJt808, BeginAll = 1000, AUX_MAX_VOLT,
            AUX_SINGLE_MAX_VOLT, AUX_REFERENCE_MAX_VOLT, AUX_CYCLE_SINGLE_MAX_VOLT,
            AUX_CYCLE_REFERENCE_MAX_VOLT, AUX_SINGLE_MAX_TEMP, AUX_REFERENCE_MAX_TEMP,
            AUX_CYCLE_SINGLE_MAX_TEMP, AUX_CYCLE_REFERENCE_MAX_TEMP, AUX_STEP_MAX_PRESSURE,
            AUX_CYCLE_MAX_PRESSURE, _9s_AUX_CURVE_TYPE_STEPBEGIN = 20000,
            _9s_AUX_CURVE_TYPE_STEPEND = 30000, _9s_AUX_CURVE_TYPE_NONE = 40000, NewStart = 60000,
            _9s_AUX_AVE_Air_PRESSURE, _9s_AUX_AVE_CURR, _9s_AUX_AVE_HUMIDITY, _9s_AUX_AVE_PRESSURE,
            _9s_AUX_AVE_TEMP, _9s_AUX_AVE_VOLT, _9s_AUX_DIFF_Air_PRESSURE, _9s_AUX_DIFF_CURR,
            _9s_AUX_DIFF_HUMIDITY, _9s_AUX_DIFF_PRESSURE, _9s_AUX_DIFF_TEMP, _9s_AUX_DIFF_VOLT,
            _9s_AUX_MAX_Air_PRESSURE, _9s_AUX_MAX_CURR, _9s_AUX_MAX_HUMIDITY, _9s_AUX_MAX_PRESSURE,
            _9s_AUX_MAX_TEMP, _9s_AUX_MAX_VOLT, _9s_AUX_MIN_Air_PRESSURE, _9s_AUX_MIN_CURR,
            _9s_AUX_MIN_HUMIDITY, _9s_AUX_MIN_PRESSURE, _9s_AUX_MIN_TEMP, _9s_AUX_MIN_VOLT,
            AvgAirPress, AvgAuxAirPress, AvgAuxCurr, AvgAuxHumidity, AvgAuxPress, AvgAuxTemp,
            AvgAuxVolt, AvgCurr, AvgHumidity, AvgPress, AvgTemp, AvgVolt, DiffAirPress,
            DiffAuxAirPress, DiffAuxCurr, DiffAuxHumidity, DiffAuxPress, DiffAuxTemp, DiffAuxVolt,
            DiffCurr, DiffHumidity, DiffPress, DiffTemp, DiffVolt, GIVEN_PRESSURE, GIVEN_TEMP,
            GIVEN_VALUE, GIVEN_VOLT, MAX_COMMUN, MAX_HUMI, MAX_PRESSURE, MAX_TEMP, MAX_TIME, MAX_VALUE,
            MAX_VOLT, MaxAirPress, MaxAuxAirPress, MaxAuxCurr, MaxAuxHumidity, MaxAuxPress, MaxAuxTemp,
            MaxAuxVolt, MaxCurr, MaxHumidity, MaxPress, MaxTemp, MaxVolt, MIN_COMMUN, MIN_HUMI,
            MIN_PRESSURE, MIN_TEMP, MIN_TIME, MIN_VALUE, MIN_VOLT, MinAirPress, MinAuxAirPress,
            MinAuxCurr, MinAuxHumidity, MinAuxPress, MinAuxTemp, MinAuxVolt, MinCurr, MinHumidity,
            MinPress, MinTemp, MinVolt, PRESSURE_DIFF, REAL_HUMI, REAL_VALUE, TEMP_DIFF, VOLT_DIFF,
            End = 69999, TypeCount = BeginAll, DoubleValueStart = NewStart,
            DiagnosisMessage_Begin = NewStart, Double9SEnd = End, DiagnosisMessage_End = End
        }

        // Fewer than 100 values: CustomSheet.Aux + value names the aux sheets.
        public enum DataType
        {
            NONE, BitRegister, CO2, Copy, CustomVar, date, DBC, Dbc, DBCAux, DbcValue, DF, DF_Param,
            DFParam, DfParam, DOOR, Electric, H2, IR, maxChgCntTime, maxCountTime, maxDischgCntTime,
            minChgCntTime, minCountTime, minDischgCntTime, MSG, None, Null, Point, PRESSURE, Record,
            Rspro, sampleRateTime, SMBus, Smbus, SMBusData, SMOKE, SNV, StepTime, T_IR, T_None,
            T_Press, T_Pressure, T_Temp, T_Voltage, TEMPERATURE, TEXT, time, UnKnown, VarParam,
            VOLTAGE
        }
    }
}
