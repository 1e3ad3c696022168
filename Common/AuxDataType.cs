/*
 * Maps aux value kinds (type) and aux sheet kinds (DataType) to units, sheets, axis columns and
 * display names, and lists the aux columns a record file carries. UnitType(type) is the hub: it
 * looks a type up in a fixed table and otherwise matches keywords in the type's upper-cased enum
 * name. TypeToDataType and Text both build on UnitType, so changing a keyword there moves types
 * between sheets and renames them. GetAllAuxDataType turns each aux key of a RecordFile into one
 * item per value its data flag carries, and the step and display variants reuse that list. All
 * state lives in static readonly tables.
 */
using System.Linq;
using System.Collections.Generic;

namespace Common
{
    public static class AuxDataType
    {
        // Device aux types stay below 1000; plus channels are 1000 + the aux type in the key (ReportBase);
        // +20000 / +30000 read at step begin / end; 60000-69999 are 9s statistics of the main record.
        public enum type
        {
            /// <summary>
            /// Members without an explicit value are numbered in order from None = 0, so inserting
            /// one here renumbers every later member up to BeginAll.
            /// </summary>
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
            /// <summary>
            /// From BeginAll = 1000 the following members count on from it: AUX_MAX_VOLT is 1001,
            /// AUX_SINGLE_MAX_VOLT is 1002, and so on.
            /// </summary>
            USMBUS, Volt485Jt808, VOLTAGE, VoltJt808, BeginAll = 1000, AUX_MAX_VOLT,
            AUX_SINGLE_MAX_VOLT, AUX_REFERENCE_MAX_VOLT, AUX_CYCLE_SINGLE_MAX_VOLT,
            AUX_CYCLE_REFERENCE_MAX_VOLT, AUX_SINGLE_MAX_TEMP, AUX_REFERENCE_MAX_TEMP,
            AUX_CYCLE_SINGLE_MAX_TEMP, AUX_CYCLE_REFERENCE_MAX_TEMP, AUX_STEP_MAX_PRESSURE,
            AUX_CYCLE_MAX_PRESSURE, _9s_AUX_CURVE_TYPE_STEPBEGIN = 20000,
            /// <summary>
            /// NewStart = 60000 opens the statistics range: _9s_AUX_AVE_Air_PRESSURE is 60001, and
            /// each later member adds one up to End.
            /// </summary>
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
            /// <summary>
            /// These aliases share values with other members (TypeCount is 1000, DoubleValueStart
            /// and DiagnosisMessage_Begin are 60000, Double9SEnd and DiagnosisMessage_End are
            /// 69999), so a switch cannot tell them apart and ToString returns one of the shared
            /// names.
            /// </summary>
            End = 69999, TypeCount = BeginAll, DoubleValueStart = NewStart,
            DiagnosisMessage_Begin = NewStart, Double9SEnd = End, DiagnosisMessage_End = End
        }

        // Fewer than 100 values: CustomSheet.Aux + value names the aux sheets.
        public enum DataType
        {
            /// <summary>
            /// Members are numbered from NONE = 0 in order, and spellings such as DBC, Dbc and
            /// DBCAux or SMBus and Smbus are separate values; the switches below handle only some
            /// of them.
            /// </summary>
            NONE, BitRegister, CO2, Copy, CustomVar, date, DBC, Dbc, DBCAux, DbcValue, DF, DF_Param,
            DFParam, DfParam, DOOR, Electric, H2, IR, maxChgCntTime, maxCountTime, maxDischgCntTime,
            minChgCntTime, minCountTime, minDischgCntTime, MSG, None, Null, Point, PRESSURE, Record,
            Rspro, sampleRateTime, SMBus, Smbus, SMBusData, SMOKE, SNV, StepTime, T_IR, T_None,
            T_Press, T_Pressure, T_Temp, T_Voltage, TEMPERATURE, TEXT, time, UnKnown, VarParam,
            VOLTAGE
        }

        /// <summary>
        /// Each alias holds the same value as the member it names, so comparing with either gives
        /// the same result.
        /// </summary>
        public static readonly type AUX_VALUE_MAX_VOLT = type._9s_AUX_MAX_VOLT;
        public static readonly type AUX_VALUE_MIN_VOLT = type._9s_AUX_MIN_VOLT;
        public static readonly type AUX_VALUE_AVG_VOLT = type._9s_AUX_AVE_VOLT;
        public static readonly type AUX_VALUE_DIFF_VOLT = type._9s_AUX_DIFF_VOLT;
        public static readonly type AUX_VALUE_MAX_CURR = type._9s_AUX_MAX_CURR;
        public static readonly type AUX_VALUE_MIN_CURR = type._9s_AUX_MIN_CURR;
        public static readonly type AUX_VALUE_AVG_CURR = type._9s_AUX_AVE_CURR;
        public static readonly type AUX_VALUE_DIFF_CURR = type._9s_AUX_DIFF_CURR;
        public static readonly type AUX_VALUE_MAX_TEMP = type._9s_AUX_MAX_TEMP;
        public static readonly type AUX_VALUE_MIN_TEMP = type._9s_AUX_MIN_TEMP;
        public static readonly type AUX_VALUE_AVG_TEMP = type._9s_AUX_AVE_TEMP;
        public static readonly type AUX_VALUE_DIFF_TEMP = type._9s_AUX_DIFF_TEMP;
        public static readonly type AUX_VALUE_MAX_PRESS = type._9s_AUX_MAX_PRESSURE;
        public static readonly type AUX_VALUE_MIN_PRESS = type._9s_AUX_MIN_PRESSURE;
        public static readonly type AUX_VALUE_AVG_PRESS = type._9s_AUX_AVE_PRESSURE;
        public static readonly type AUX_VALUE_DIFF_PRESS = type._9s_AUX_DIFF_PRESSURE;
        public static readonly type AUX_VALUE_MAX_AIR_PRESS = type._9s_AUX_MAX_Air_PRESSURE;
        public static readonly type AUX_VALUE_MIN_AIR_PRESS = type._9s_AUX_MIN_Air_PRESSURE;
        public static readonly type AUX_VALUE_AVG_AIR_PRESS = type._9s_AUX_AVE_Air_PRESSURE;
        public static readonly type AUX_VALUE_DIFF_AIR_PRESS = type._9s_AUX_DIFF_Air_PRESSURE;
        public static readonly type AUX_VALUE_MAX_HUMIDITY = type._9s_AUX_MAX_HUMIDITY;
        public static readonly type AUX_VALUE_MIN_HUMIDITY = type._9s_AUX_MIN_HUMIDITY;
        public static readonly type AUX_VALUE_AVG_HUMIDITY = type._9s_AUX_AVE_HUMIDITY;
        public static readonly type AUX_VALUE_DIFF_HUMIDITY = type._9s_AUX_DIFF_HUMIDITY;
        /// <summary>
        /// ndf and Ndf are two members with different values: this alias uses ndf, while
        /// TypeNdfParam below uses Ndf, and TypeToDataType sends both to DataType.DF.
        /// </summary>
        public static readonly type AUX_VALUE_NDFAUX = type.ndf;

        /// <summary>The aux value type of ndf parameter columns.</summary>
        public static readonly type TypeNdfParam = type.Ndf;

        /// <summary>The aux values an aux channel carries, by the data flag of the channel.</summary>
        public static readonly Dictionary<DataFlag.type, List<type>> DicAuxDatas = new Dictionary<DataFlag.type, List<type>>
        {
            { DataFlag.type.U, new List<type> { type.U } },
            { DataFlag.type.T, new List<type> { type.T } },
            { DataFlag.type.I, new List<type> { type.I } },
            { DataFlag.type.Temp, new List<type> { type.T } },
            { DataFlag.type.ATemp, new List<type> { type.T } },
            { DataFlag.type.TU, new List<type> { type.T, type.U } },
            { DataFlag.type.TI, new List<type> { type.T, type.I } },
            { DataFlag.type.UI, new List<type> { type.U, type.I } },
            { DataFlag.type.TUI, new List<type> { type.T, type.U, type.I } },
            { DataFlag.type.ATTP, new List<type> { type.T, type.AUXPRESSUREVALUE } },
            { DataFlag.type.MUTP, new List<type> { type.U, type.T, type.AUXPRESSUREVALUE } },
            { DataFlag.type.AUTPP, new List<type> { type.U, type.T, type.AUXPRESSUREVALUE } },
            { DataFlag.type.AUTFF, new List<type> { type.U, type.T, type.AUXSTRESSVALUE } },
            { DataFlag.type.SMBUS, new List<type> { type.USMBUS, type.TSMBUS } },
        };

        /// <summary>
        /// This table covers types whose names hold none of the keywords UnitType falls back to,
        /// such as U, T, I, USMBUS, TSMBUS, AUXIRVALUE and AUXSTRESSVALUE, and the capacity,
        /// energy, power and time kinds, which have no keyword test at all.
        /// </summary>
        private static readonly Dictionary<type, Unit.type> _unitTypes = new Dictionary<type, Unit.type>
        {
            { type.AUXIRVALUE, Unit.type.UT_DC_IR }, { type.AuxIR, Unit.type.UT_DC_IR },
            { type.AUXSTRESSVALUE, Unit.type.UT_PRESS }, { type.EN_AUX_MAIN_CAP, Unit.type.UT_CAP },
            { type.PowerEquipmentCapacity, Unit.type.UT_CAP }, { type.EN_AUX_MAIN_ENG, Unit.type.UT_ENG },
            { type.EN_AUX_POWER, Unit.type.UT_POW }, { type.EN_AUX_MAIN_CURTIME, Unit.type.UT_TIME },
            { type.EN_AUX_CURTIMESTAMP, Unit.type.UT_ABS_TIME }, { type.SupperCap, Unit.type.UT_FC },
            { type.U, Unit.type.UT_VOL }, { type.T, Unit.type.UT_TEMP }, { type.I, Unit.type.UT_CURR },
            { type.USMBUS, Unit.type.UT_VOL }, { type.TSMBUS, Unit.type.UT_TEMP },
        };

        /// <summary>
        /// The quantity of an aux value type: from the table above, else from its name (VOLT,
        /// TEMP/THERMAL, CURR, HUMI, air PRESS, PRESS); Unit.Null when it has no unit.
        /// </summary>
        public static Unit.type UnitType(type t)
        {
            Unit.type ut;
            // The table wins over the name, so PowerEquipmentCapacity gives UT_CAP from here
            // before any keyword is tried.
            if (_unitTypes.TryGetValue(t, out ut))
            {
                return ut;
            }
            // The name is upper-cased, so mixed-case names such as AvgAuxVolt match the same
            // keyword as MAX_VOLT.
            string name = t.ToString().ToUpperInvariant();
            // The keywords are checked in this order and the first hit wins: MultipleAuxVolt gives
            // UT_VOL, EnviTempercature gives UT_TEMP, and PowerEquipmentCurrent gives UT_CURR.
            if (name.Contains("VOLT"))
            {
                return Unit.type.UT_VOL;
            }
            if (name.Contains("TEMP") || name.Contains("THERMAL"))
            {
                return Unit.type.UT_TEMP;
            }
            if (name.Contains("CURR"))
            {
                return Unit.type.UT_CURR;
            }
            if (name.Contains("HUMI"))
            {
                return Unit.type.UT_HUMIDITY;
            }
            if (name.Contains("PRESS"))
            {
                // AvgAirPress (AVGAIRPRESS) holds AIR and gives UT_AIRPRESSURE, while
                // STEP_RL_PRESSURE does not and gives UT_PRESS.
                return name.Contains("AIR") ? Unit.type.UT_AIRPRESSURE : Unit.type.UT_PRESS;
            }
            // Names with no keyword, such as T1_T2_T3_T4 or MAX_TIME, end here.
            return Unit.Null;
        }

        /// <summary>The quantity of an aux sheet; Unit.Null when its values have no unit.</summary>
        public static Unit.type UnitType(DataType t)
        {
            // Several spellings of one quantity share a case; every other DataType, including DBC,
            // SMBus and CustomVar, gets Unit.Null.
            switch (t)
            {
                case DataType.VOLTAGE:
                case DataType.T_Voltage:
                    return Unit.type.UT_VOL;
                case DataType.TEMPERATURE:
                case DataType.T_Temp:
                    return Unit.type.UT_TEMP;
                case DataType.PRESSURE:
                case DataType.T_Press:
                case DataType.T_Pressure:
                    return Unit.type.UT_PRESS;
                case DataType.IR:
                case DataType.T_IR:
                    return Unit.type.UT_DC_IR;
                case DataType.Electric:
                    return Unit.type.UT_CURR;
                case DataType.StepTime:
                case DataType.time:
                    return Unit.type.UT_TIME;
                default:
                    return Unit.Null;
            }
        }

        /// <summary>The aux sheet an aux value type goes to; DataType.Null for none.</summary>
        public static DataType TypeToDataType(type t)
        {
            // These cases come first because the unit test would place them elsewhere: USMBUS and
            // DBCVolt would land on VOLTAGE, TSMBUS and DBCTemp on TEMPERATURE, and the NDC custom
            // types, which have no unit, on Null.
            switch (t)
            {
                case type.USMBUS:
                case type.TSMBUS:
                case type.SMBusTemp:
                    return DataType.SMBus;
                case type.DBCTemp:
                case type.DBCVolt:
                    return DataType.DBC;
                case type.NDC_NEW_CUSTOM:
                case type.NDC_NEW_CUSTOM_GAS:
                case type.NDC_NEW_CUSTOM_GAS_LOUTER:
                case type.NDC_NEW_CUSTOM_LOUTER:
                    return DataType.CustomVar;
                case type.Ndf:
                case type.ndf:
                    return DataType.DF;
            }
            // Both pressure units share the PRESSURE sheet, while humidity, capacity, energy,
            // power, time and unitless types fall to DataType.Null, so a humidity statistic
            // matches no single sheet.
            switch (UnitType(t))
            {
                case Unit.type.UT_VOL:
                    return DataType.VOLTAGE;
                case Unit.type.UT_TEMP:
                    return DataType.TEMPERATURE;
                case Unit.type.UT_PRESS:
                case Unit.type.UT_AIRPRESSURE:
                    return DataType.PRESSURE;
                case Unit.type.UT_DC_IR:
                    return DataType.IR;
                case Unit.type.UT_CURR:
                    return DataType.Electric;
                default:
                    return DataType.Null;
            }
        }

        /// <summary>The spread (max - min) value type of an aux sheet; type.NULL when it has none.</summary>
        public static type DataTypeToAuxDiffType(DataType t)
        {
            // Only the voltage, temperature and pressure sheets have a spread type, and the
            // fallback is the member NULL, not None or Null.
            switch (t)
            {
                case DataType.VOLTAGE:
                    return type.VOLT_DIFF;
                case DataType.TEMPERATURE:
                    return type.TEMP_DIFF;
                case DataType.PRESSURE:
                    return type.PRESSURE_DIFF;
                default:
                    return type.NULL;
            }
        }

        /// <summary>
        /// Factor a curve applies to 9-series aux values: they are stored in base units, so 1.
        /// </summary>
        public static double GetAuxDataScale9(type t)
        {
            // The argument t is not read, so every type gets 1.
            return 1;
        }

        /// <summary>The name of an aux value type.</summary>
        public static string Text(type t)
        {
            string name = t.ToString();
            string upper = name.ToUpperInvariant();
            string prefix = string.Empty;
            // The range is inclusive, 60000 to 69999, and below it no prefix is added even when
            // the name holds MAX: AUX_MAX_VOLT (1001) reads as the plain aux voltage name.
            if ((int)t >= (int)type.NewStart && (int)t <= (int)type.End)
            {
                // The first keyword found decides: _9s_AUX_MIN_TEMP gets Min and DiffAuxVolt gets
                // Diff, while a name holding none of them, such as GIVEN_TEMP, gets no prefix.
                if (upper.Contains("MAX"))
                {
                    prefix = "Max ";
                }
                else if (upper.Contains("MIN"))
                {
                    prefix = "Min ";
                }
                else if (upper.Contains("AVG") || upper.Contains("AVE"))
                {
                    prefix = "Avg ";
                }
                else if (upper.Contains("DIFF"))
                {
                    prefix = "Diff ";
                }
            }
            // The prefix is used only when the type has a unit; MAX_TIME has none, so it returns
            // the raw name MAX_TIME without Max.
            switch (UnitType(t))
            {
                case Unit.type.UT_VOL:
                    return prefix + Resource.Resource.auxVolt;
                case Unit.type.UT_TEMP:
                    return prefix + Resource.Resource.auxTemp;
                case Unit.type.UT_CURR:
                    return prefix + Resource.Resource.curr;
                case Unit.type.UT_PRESS:
                    return prefix + Resource.Resource.press;
                case Unit.type.UT_AIRPRESSURE:
                    return prefix + Resource.Resource.airPressure;
                case Unit.type.UT_HUMIDITY:
                    return prefix + "Humidity";
                case Unit.type.UT_DC_IR:
                    return prefix + Resource.Resource.ir;
                default:
                    return name;
            }
        }

        /// <summary>The name of an aux value type, followed by the aux number when <paramref name="bWithID"/>.</summary>
        public static string Text(AuxDataTypeItem item, bool bWithID = false)
        {
            return TextAux(item.AuxDataTypee, item.AuxKey, item.MapAuxID, bWithID);
        }

        /// <summary>
        /// The name of a kind of aux data ("Dbc", "Smbus" ...), as the aux sheets are titled.
        /// </summary>
        public static string Text(DataType dt)
        {
            // Underscores become spaces, then a space goes before each capital that follows a
            // lowercase letter or digit: SMBusData gives SMBus Data, maxChgCntTime gives max Chg
            // Cnt Time, and T_Voltage gives T Voltage.
            return System.Text.RegularExpressions.Regex.Replace(dt.ToString().Replace('_', ' ').Trim(), "(?<=[a-z0-9])(?=[A-Z])", " ");
        }

        /// <summary>
        /// An aux value's name, or the name of the record value when the item is no aux value.
        /// </summary>
        public static string Text(DataTypeItem item, bool bWithID = false)
        {
            if (item.AuxDataTypee == type.None)
            {
                // Only the member None counts as no aux value; NONE, none, Null and the other such
                // names still go through TextAux.
                return Nda.Curve.Text(item.AxisType);
            }
            return TextAux(item.AuxDataTypee, item.AuxKey, item.MapAuxID, bWithID);
        }

        public static string Text(AuxDataTypeWithFlag item, bool bWithID = false)
        {
            return TextAux(item.AuxDataTypee, item.AuxKey, item.MapAuxID, bWithID);
        }

        /// <summary>The name of an aux value type; the aux key does not change it.</summary>
        public static string Text(type t, long auxKey)
        {
            // auxKey is not read, so all keys of one type share a name.
            return Text(t);
        }

        /// <summary>The name of an aux value type, followed by the shown aux number when <paramref name="bWithID"/>.</summary>
        public static string TextAux(type t, long auxKey, int mapAuxID, bool bWithID)
        {
            // auxKey is not read, and the number follows the name with no separator, so a name N
            // with mapAuxID 3 becomes N3.
            return bWithID ? Text(t) + mapAuxID : Text(t);
        }

        /// <summary>The name of an aux sheet.</summary>
        public static string ToString(DataType t)
        {
            // This is a static overload named ToString and does not replace object.ToString.
            // Unlisted kinds give the raw enum name, so DF_Param stays DF_Param here, whereas
            // Text(DataType) gives DF Param.
            switch (t)
            {
                case DataType.VOLTAGE:
                    return Resource.Resource.auxVolt;
                case DataType.TEMPERATURE:
                    return Resource.Resource.auxTemp;
                case DataType.PRESSURE:
                    return Resource.Resource.press;
                case DataType.IR:
                    return Resource.Resource.ir;
                case DataType.Electric:
                    return Resource.Resource.curr;
                case DataType.CustomVar:
                    return Resource.Resource.CustomVar;
                default:
                    return t.ToString();
            }
        }

        /// <summary>
        /// The column of a 9-series aux value in IBTSFile.GetAuxData9s: the aux voltage and
        /// temperature maxima and minima have their own columns, the other values are data
        /// parameters numbered by auxKey.
        /// </summary>
        public static Common.Nda.Curve.AxisType TypeToAxisType9(type t, int auxKey)
        {
            // Only these four types ignore auxKey.
            if (t == type._9s_AUX_MAX_VOLT)
            {
                return Common.Nda.Curve.AxisType.Volt_Max;
            }
            if (t == type._9s_AUX_MIN_VOLT)
            {
                return Common.Nda.Curve.AxisType.Volt_Min;
            }
            if (t == type._9s_AUX_MAX_TEMP)
            {
                return Common.Nda.Curve.AxisType.Temperature_Max;
            }
            if (t == type._9s_AUX_MIN_TEMP)
            {
                return Common.Nda.Curve.AxisType.Temperature_Min;
            }
            // Adding an int to the enum gives the column auxKey places after DfParamBegin:
            // _9s_AUX_AVE_TEMP with auxKey 2 gives DfParamBegin + 2.
            return Common.Nda.Curve.AxisType.DfParamBegin + auxKey;
        }

        /// <summary>The aux columns of a file's records: for each aux channel the values its
        /// data flag carries (DicAuxDatas), or its plain value.</summary>
        public static List<AuxDataTypeItem> GetAllAuxDataType(Common.Nda.IBTSFile file)
        {
            List<AuxDataTypeItem> list = new List<AuxDataTypeItem>();
            // Only a RecordFile lists its aux keys, so any other IBTSFile, or null, yields the
            // empty list.
            Common.Nda.RecordFile rf = file as Common.Nda.RecordFile;
            if (rf == null)
            {
                return list;
            }
            foreach (long key in rf.AuxDataKeys())
            {
                List<type> types;
                // A flag missing from DicAuxDatas gives one Normal column, while a TU flag gives
                // two items, T then U, with the same key and aux ID.
                if (!DicAuxDatas.TryGetValue(file.AuxDataFlag(key), out types))
                {
                    types = new List<type> { type.Normal };
                }
                foreach (type t in types)
                {
                    list.Add(new AuxDataTypeItem(t, key, Common.Ndc.AuxKey.GetAuxID(key)));
                }
            }
            return list;
        }

        /// <summary>The aux columns of the step rows: those of the records.</summary>
        public static List<AuxDataTypeItem> GetAllStepAuxDataType(Common.Nda.IBTSFile file)
        {
            // Each call builds a new list equal to the one GetAllAuxDataType returns.
            return GetAllAuxDataType(file);
        }

        /// <summary>The aux data kinds a custom report shows for a file: those it asks for, when
        /// the file has aux channels.</summary>
        public static List<DataType> GetAllDisplayAuxDataType(Common.Nda.IBTSFile file, CustomReportParam report)
        {
            // The whole aux list is built only to see whether the file has any aux channel; a null
            // report, or a file with none, gives an empty list.
            if (report == null || GetAllAuxDataType(file).Count == 0)
            {
                return new List<DataType>();
            }
            // Duplicate kinds in the report are removed.
            return report.ListAuxDataType.Distinct().ToList();
        }
    }
}
