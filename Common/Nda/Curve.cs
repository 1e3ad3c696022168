/*
 * Names and classifies the values a curve axis or report column can show. AxisType numbers
 * built-in names consecutively from zero, puts custom columns in fixed numeric ranges, and gives
 * many values several names. Text first maps a layered report column to the value it stands for
 * with LayerColumn, then uses that value's resource text or splits its enum name into words.
 * IsAuxData and UnitType classify a value by its number range and by substrings of its upper-cased
 * enum name, so renaming or adding a name changes its text, aux flag and unit with no other edit.
 * The static lists give default column sets for cycle, step and record rows, and the private
 * lookup tables are only read here.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Common.Nda
{
    public partial class Curve
    {
        // Built-in values stay below 10000 (0 = none); DBC signals are 100000-199999, SMBus 200000-299999,
        // custom variables 300000-399999, Df parameters 400000-499998 (MenuItem, ChildFrame.4).
        // ACRCurrDR..DCRGcDR must stay consecutive (ExportGfRreportCsv).
        public enum AxisType
        {
            /// <summary>
            /// Names here take consecutive numbers from Undefined = 0 in declared order, so
            /// inserting, removing or reordering a name renumbers every built-in name after it.
            /// Names that differ only in case, such as ATIME and ATime, are separate values.
            /// </summary>
            Undefined, _ah, _cap, _Current, _Density, _Energy, _LineCap, _LineEnergy,
            _R2, _R4, _Spec, _SpecCap, _SpecEnergy,
            _StepOrderID, _StepPower, _Temper, _Volt,
            A, AAvg, AbsTime, AccCapacitance, AccumulationCap, AccumulationCycle,
            AccumulationEng, AccumulationTime, ACRCurrDR, ACRCapDR, ACRVoltDR, DCRCurrDR, DCRCapDR,
            DCRVoltDR, DCRGvDR, DCRGcDR, AcrVolt, AH_V, AH_VG, AllTime, AMax, AMin, ArrangeCnt, AT_AUX,
            At_Head_DetailAuxData, At_Head_Index, At_Head_StepAuxData, At_Step_InterC, At_Step_InterV,
            ATIME, ATime, ATvdtDivCap, AUX, Aux, Aux_I, AUX_TYPE14_ID, AUX_TYPE17_ID, AUX_TYPE18_ID,
            AUX_TYPE19_ID, AUX_TYPE20_ID, AUX_TYPE22_ID, AUX_TYPE23_ID, AUX_TYPE24_ID, AUX_TYPE26_ID,
            AUX_TYPE27_ID, AUX_TYPE28_ID, AUX_TYPE29_ID, AUX_TYPE30_ID, AUX_TYPE31_ID, AUX_TYPE32_ID,
            AUX_TYPE33_ID, AUX_TYPE34_ID, AUX_TYPE35_ID, AUX_TYPE36_ID, AUX_TYPE37_ID, AUX_TYPE38_ID,
            AUX_TYPE39_ID, AUX_TYPE3_ID, AUX_TYPE40_ID, AUX_TYPE41_ID, AUX_TYPE43_ID, AUX_TYPE44_ID,
            AUX_TYPE45_ID, AUX_TYPE46_ID, AUX_TYPE47_ID, AUX_TYPE48_ID, AUX_TYPE49_ID, AUX_TYPE4_ID,
            AUX_TYPE50_ID, AUX_TYPE51_ID, AUX_TYPE52_ID, AUX_TYPE54_ID, AUX_TYPE55_ID, AUX_TYPE56_ID,
            AUX_TYPE57_ID, AUX_TYPE58_ID, AUX_TYPE59_ID, AUX_TYPE5_ID, AUX_TYPE60_ID, AUX_TYPE64_ID,
            AUX_TYPE65_ID, AUX_TYPE6_ID, AUX_TYPE7_ID, AUX_TYPE8_ID, AUX_TYPE9_ID, AUX_VALUE,
            AuxChargeCapacity, AuxChgMaxTemp, AuxChgMinTemp, AuxColumn, AuxCycle, AuxCycleChgCapacity,
            AuxCycleDisChgCapacity, AuxCycleDut, AuxData, AuxDataCalCap, AuxDChgMaxTemp,
            AuxDChgMinTemp, AuxDischargeCapacity, AuxDut, AuxEndIR, AuxEndTemp, AuxEndVolt,
            AuxEndVoltage, AuxIC, AuxIR, AuxIT, AuxKey, AuxMaxTemp, AuxMaxVolt, AuxMaxVoltage,
            AuxMinTemp, AuxMinVolt, AuxMinVoltage, AuxStartTemp, AuxStartVolt, AuxStartVoltage,
            AuxValue, AuxVolt, AvgSupperCapWorkVoltage, BarCode, BatteryNo,
            BeginTemp, BeginTime, BeginVolt, BoardID, BTime, BtsStep, Call_LossRate, Cap, CapA, Capa,
            CapAccu, Capacity, Capacity_C, Capacity_P, CapacityCharge, CapacityChargeAh,
            CapacityChg, CapacityCycle, CapacityDisCharge, CapacityDisChargeAh, CapacityPercent,
            CapacityWattCharge, CapacityWattDisCharge, CapaRetention, CapDen, CapDiffRatio,
            CapDiffRatioDown, CapPercent, CapRatio, CapRetentionRate, Caps,
            CCap_Percent, CCapacity, CCapPercent, CCCap, CcCap, CCCapPer, CCCapPercent, CCCapRate,
            CCDC, CcDcap, CcDEng, CCEng, CChargeCap, CChargeEng, CcOrDCap, CcOrDCapPercen, CcOrDEng,
            CCR, CCRGITT, CcSetLimit, CCValue, CcVoltage, CDCap, CDEng, CDischargeCap,
            CDischargeEng, CECapRaio, CECapRaio_Chg, CECapRaio_Dhg, CEff, CEnergy, CEng, CEngRate,
            CEngTotal, CHANGE_ENG, ChannelIndex, ChargeCap, ChargeCapacity, ChargeCapEff, ChargeEnergy,
            ChargeEnergyEff, ChargeMidVolt, ChargeTime, CHG_MID_VOLT, ChgAvgVolt, ChgAvgVoltage,
            ChgCap, ChgCap_ChgCapRatio, ChgCapa, ChgCapRate, ChgCapRatio, ChgCapTotal, ChgDchgCap,
            ChgDchgCapRate, ChgDchgCapRatio, ChgDchgCapTotal, ChgDChgEff, ChgDchgEff, ChgDchgEng,
            ChgDchgEngRate, ChgDchgEngTotal, ChgDqdvRate, ChgEndCurr, ChgEndTime, ChgEndVolt,
            ChgEndVoltage, ChgEnergy, ChgEng, ChgEngRate, ChgIR, ChgMaxAuxTemperature, ChgMaxTemp,
            ChgMidVolt, ChgMidVoltage, ChgMinAuxTemperature, ChgMinTemp, ChgPower, ChgRate,
            ChgStartTime, ChgStartVolt, ChgStartVoltage, ChgSuperCap, ChgSupperCap,
            ChgSupperCapEfficiency, ChgSupperCapWorkVoltage, ChgTime, ChlID, ChlId, Code,
            ContactDirection, ContactIR, Control_Time, Control_Time_SpanChg, Control_Time_SpanChg_step,
            Control_Time_step, ControlValue, CopyType, COREDiffVolt, COUNT, CRate, CreateTime,
            CurChgMaxCap, CurChgMaxEnergy, CurDChgMaxCap, CurDChgMaxEnergy, CurMaxCap, CurMaxEnergy,
            Curr, CurrDir, CURRENT, Current, CurrentChg, CurrentChg_step, CurrentDChg,
            CurrentDChg_step, CusAuxData, CV_Cap, CV_Time, CvTotalCap, CvTotalTime, CYCLE,
            Cycle_bak, CYCLE_CAP_RETENTION, CYCLE_INDEX, CycleAvgVolt, CycleCCapChannel, CycleCCCap,
            CycleChgSupCap, CycleChgSupCapDiff, CycleDCapLostPercent, CycleDchgSupCap,
            CycleDchgSupCapDiff, CycleID, CycleIndex, CycleNO, CycleNo, CyclePlatCap, CyclePlatCap2,
            CyclePlatCap3, CyclePlatRate, CyclePlatRatePercent, CyclePlatTime, CyclePlatTime2,
            CyclePlatTime3, CycleTVolt, DATA_FLAG_9PARAM, DATA_FLAG_CUSTOM, DATA_FLAG_SMBUS,
            DATA_FLAG_USER, DataCount, DataID, DATE_WEEKDAY, DateTime, DCapacity,
            DCapDiscount, DCC, DCCC, DCE, DCEE, DChargeCapEff, DCHG_MID_VOLT, DChgCap, DchgCap,
            DchgCapa, DChgCapRate, DChgCapTotal, DChgDqdvRate, DChgEndCurr,
            DChgEndVolt, DChgEndVoltage, DchgEnergy, DchgEng, DChgEngRate, DChgFadeRate,
            DChgFadingRate, DChgIR, DChgMaxAuxTemperature, DChgMaxTemp, DChgMidVolt, DchgMidVolt,
            DChgMidVoltage, DChgMinAuxTemperature, DChgMinTemp, DchgPower, DChgRate, DChgStartVolt,
            DChgStartVoltage, DChgSuperCap, DChgSupperCap, DChgSupperCapWorkVoltage, DChgSupperCep,
            DChgTime, DchgTime, DCIR, Dcir, DCIR_1Rate, DCIR_1Rate_C, DCIR_RateRelax, DCIR_RateRelax_C,
            DCIR_Recognized_END_DS, DCIR_Relax, DCIR_Relax_C, DCIR_RelaxFromCharge, DCIRMU, DcrVolt,
            DEnergy, DEng, DEngRate, DEngTotal, Density, Diff, DiffCap, DiffEng,
            DiffusionCoefficient, DInput, DIODE_JUDGE, DIODE_POLARITY, DisAvgVolt, DisAvgVoltage,
            DISCHANGE_ENG, DisChargeCap, DischargeFadingRate, DischargeMidVolt, DOD, DQ, DQdivDV, DQDV,
            DqDV, DqDv, Dqdv, dQdV, DqDV_Accumulation, DqDv_g, DQDV_Step, DqdvRate, DQDVs, dQmdV,
            DRate, DVDQ, ED, EFF_E, EFF_Q, Efficiency, EigthCCap, Elight, EMPTY, END_DATE_TIME,
            END_VOLT, EndAbsTime, EndATime, EndAuxIR, EndChgCurr, EndChgrDatetime, EndChgTemp,
            EndChgVolt, EndCode, EndCurr, EndCurrent, EndDChgCurr, EndDChgrDatetime, EndDChgTemp,
            EndDChgVolt, EndIR, EndMode, EndPow, EndTemp, EndTepr, EndTime, EndVolt, EndVoltage,
            Energy, EnergyA, EnergyCharge, EnergyChg, EnergyDisCharge, EnergyEffAcc,
            EnergyEfficiency, Eng, EngEff, EngEfficiency, EngRate, EP1, EP2, EP3, EP4, EP5, EP6, EP7,
            EP8, Err_CODE, FadingRate, FlagStrStartStop, Focus, FreCap, Gitt, Gitt_dEt2, GITT_DvDq,
            GITT_LgD, GITT_LgT, GITT_LgV, GITTPulseTime, GroupID, HJCapacityCharge,
            HJCapacityDisCharge, HJCapacityWattCharge, HJCapacityWattDisCharge, HJEnergyCharge,
            HJEnergyDisCharge, HostTime, icRelayStatus, ID_NDC_SHORT_9, IentropyRatio_Chg,
            IentropyRatio_Dhg, Imp, IntreDqdvRate, IR_END, JGChargeCap, JGChargeStartCap, JGChgMaxDvDt,
            JGChgMinDvDt, JGChgTime, JGChgTime_hour, JGCvHoldTime, JGDChgTime, JGDisChargeCap,
            JGDisChargeStartCap, JGDisChgDvDt, JGDisChgMaxDvDt, JGDisChgMinDvDt, JGSimChgTime,
            JGSimDChgTime, JGSimStepTime, JGStepEndVtg, JGStepStartVtg, JGStepTime, JGStepTime_hour,
            JGSubCycleCount, JGSubCycleID, JGSubCycleIndex, JGSubStepCount, LogCode, LogName, Loop,
            LowCellCnt, MaxChargingCurrentEfficiency, MaxChargingPowerEfficiency, MaxIR,
            MaxPressure, MaxPressureAux, MaxTemp, MaxVolt, MaxVoltage, MD_INDEX, MidAvgVolt, MidPointV,
            MidVolt, MinPressure, MinPressureAux, MinTemp, MinVolt, MinVoltage, MSecTime, MsgName,
            MsgType, MsgValue, NDataWorkMode, NDataWorkState, NDC_End, NDC_Start, NDCDQDV, NONE, Note,
            OpenClose, Operator, Other, OutID, OvenCapRatio, PassTimeDH, pauseOnOff, PCCap, PCCapTime,
            PCPercent, PCRate, PCTime, PercentCycleCCapChannel, PercentPlatCap, PercentPlatCap2,
            PercentPlatCap3, PercentPlatCapCyc, PercentPlatCapCyc2, PercentPlatCapCyc3,
            PlatCaacityTotal, PlatCap, PlatCapacityRate, PlatCapPer, PlatCapPercent, PlatCapRate,
            PlatEndV, Platform, PlatformCap, PlatformCapa, PlatPercent, PlatPlatTime, PlatRate,
            PlatTime, PlusCEng, PlusCurr, PlusDEng, PlusLogIndex, PlusValue5, PlusVolt, PointType,
            PolarProtectStatus, PolicyNo, Pow, Power, Power_step, PowerAvg, PowerRel, PRE_DIS_TIMER,
            Pressure, Protect, Qr1, Qr1_C, Qr30, Qr30_C, Qr5, Qr5_C, R, Range, Rate, rate_Gitt,
            RateCap, RateCCap, RateCEng, RateCurrent, RateCurrentDensity, RateDCap, RateDEng, RateEng,
            RCap, RCValue, RdCap, RdEng, RealID, RealTime, RealTimeDCIR, RecordIndex, RECOVERY,
            RelativeTime, RelCapt, RelTime, Remark, REng, Resistance, Resistance_step,
            RestEndVoltageDchg, RestEndVoltDchg, ReverseCapacity, RiCap, RiEng, RowIndex, RunTime, Sec,
            SeqID, Shunt, ShuntTemp, Side, SN, SOC, SOH, START_DATE_TIME, START_VOLT, StartATime,
            StartChgCCRate, StartChgCurr, StartChgDatetime, StartChgTemp, StartChgVolt, StartCurr,
            StartCurrent, StartDChgCurr, StartDChgrDatetime, StartDChgTemp, StartDChgVolt, StartTemp,
            StartTime, StartTimeOfRecord, StartVolt, StartVoltage, StateOfChgDchg, Status, STEP, Step,
            Step_bak, STEP_CAN_JUMP, STEP_ID, STEP_ID_EMBED, STEP_TYPE, StepAccTime,
            StepAccumulationCapRatio, StepCap, StepCapacity, StepChangeCnt, StepChgCap,
            StepChgCount, StepChgMidVolt, StepCtrl, StepCycleID, StepDChgCap,
            StepDChgMidVolt, StepDchgMidVolt, StepDchMidVolt, StepDCIR, StepDcir, StepDCIR1,
            StepEndTime, StepEnergy, StepFileName, StepGITT, StepID, StepIDStr, StepIndex,
            StepInsideCurrentTime, StepJumpTag, StepLoop, StepMaxVolt, StepMidPointV,
            StepMidPointV_DChg, StepMinVolt, StepMissSoc, StepMissTime, StepNo, StepNumber,
            StepPlatCap, StepStart, StepStartTime, StepState, StepSuperCap, StepSupperCap, StepSwitch,
            StepTime, StepTimeAccumulate, StepTotalTime, StepType, StratAbsTime,
            SubCapacity, SUPER_CAP, SupperCap, SupperCapF, SupperCapFactor, SupperCapStepCap,
            SupPlatCap, SupPlatCap_DChg, SwitchStatus, SysTime, T_AccumulatedCycleTime, T_ATime,
            T_Capacity, T_CapSegID, T_Charge_Q, T_ChlID, T_CycleID, T_CycleIndex, T_CycleTime,
            T_DisCharge_Q, T_Life, T_MAX_L, T_MAX_R, t_second, T_StepID, T_StepIndex, T_StepTypee,
            Temp, TEMP_END, TEMP_MAX, TEMP_MAX_STEP, TEMP_MIN, TEMP_MIN_STEP, TEMP_START, TempA,
            Temper1, Temper1Max, Temper1Min, Temper1TimedRising, Temper2, Temper2Max,
            Temper2Min, Temper3, Temper3Max, Temper3Min, Temper4, Temper4Avg, Temper4Max, Temper4Min,
            Temper5, Temper6, Temper7, Temper8, Temperature, Temperature_Max, Temperature_Min,
            TemperAvg, TemperEnvironmentAvg, TemperEnvironmentMax, TemperEnvironmentMin, Tepr,
            TestAbsTime, TestCap, TestFileName, TestID, TestTime, THERMAL, Time, Time_step,
            TimeAbs, TimeAbsolute, TimeLongFormat, TimeRel, TimeRel1, TimeStamp, TMax, TotalCCap,
            TotalCEng, TotalDCap, TotalDEng, TotalEng, TotalEngEff, TotalIR, TotalTime, TvdtDivCap,
            Type, TYPE_ABS_TIME_ID, TYPE_ACIR2_ID, TYPE_AVGDVOL_ID, TYPE_CCVOL_ID, Type_CCVOLE_ID,
            TYPE_CHG_DCHG_EFF_ID, TYPE_CHG_END_CURR_ID, TYPE_CHGTIME_ID, TYPE_CHL_NAME_ID,
            TYPE_CYCLE_CHG_DCHG_ENG_EFF_ID, TYPE_DCHG_END_CURR_ID, TYPE_DCHGTIME_ID, TYPE_DCIR_ID,
            TYPE_DCVOL_ID, Type_DCVOLE_ID, TYPE_DELTA_V_ID, TYPE_DETAIL_VOLTAGE_ID, TYPE_DQDV_ID,
            TYPE_ENDTEMP_ID, TYPE_ID_ENDVOL, TYPE_ID_ETIME, TYPE_ID_STARTVOL, TYPE_ID_STEPNUM,
            TYPE_ID_STIME, TYPE_INTERVALED_CAPCITY_ID, TYPE_NDC_GET_AND_ERROR_V_ID,
            TYPE_NDC_REC_GET_V_ID, TYPE_RATE_CAP_ID, TYPE_RATE_ENG_ID, TYPE_RECORD_TIME_ID,
            TYPE_REST_END_VOLT_DCHG_ID, TYPE_SEQ_ID, TYPE_STEP_ENDTEMP_ID, TYPE_STEP_MID_VOLT_ID,
            TYPE_STEP_TIME_ID, TYPE_STEP_TYPE_ID, TYPE_STEP_VMAX_ID, TYPE_STEP_VMIN_ID,
            TYPE_TEMPERATURE_ID, TYPE_TOTALTIME_ID, UNDEFINE, UserIR, UserIR_step, UserName, V, Valid,
            VAvg, Volt, VOLT_MAX, Volt_Max, VOLT_MIN, Volt_Min, Volt_step, VOLTAGE,
            Voltage, VoltageAfterCycleCCEnd, VoltageAfterCycleCCEndOverDischargeAdd,
            VoltageBeforeCycle, VoltageBeforeCycleGap, VoltageBeforeCycleGapOverDischargeAdd,
            VoltageBeforeCycleOverDischargeAdd, VoltD, VPTRendCurrLimit, VPTRendMax, VPTRendMin,
            VPTRendPowerLimit, VPTRendV1, VPTRendV2, VPTRendVoltLimit, WH_E, WORK_RULE, WorkTime,
            /// <summary>
            /// Each range bound is explicit, and the names after a bound count up from it.
            /// SmbusCustomColPlaceHolder is 199999 + 1 = 200000, CustomVarPlaceHolder is 300000,
            /// CustomInputPlaceHolder is 400000 and STATIC_KEY_UNDEFINED is 499999. Values between
            /// the bounds have no name, so ToString gives them as digits.
            /// </summary>
            workType, Write_GITT_Speed, Ws, WsStep, ZTime32, DbcCustomColPlaceHolder = 100000,
            Dbc_Column_Max = 199999, SmbusCustomColPlaceHolder, Smbus_Column_Max = 299999,
            CustomVarPlaceHolder, CustomVar_Column_Max = 399999, CustomInputPlaceHolder,
            DfParam9_Column_Max = 499998, STATIC_KEY_UNDEFINED,
            /// <summary>
            /// From here on, each name is another name of a value above and adds no new number.
            /// Enum.ToString of a value with several names may return any of them, which matters
            /// because Text, IsAuxData and UnitType read the name.
            /// </summary>
            Dbc_Column_Min = DbcCustomColPlaceHolder, DbcBegin = DbcCustomColPlaceHolder,
            DBCMin = DbcCustomColPlaceHolder, CustomDefineValueStart = DbcCustomColPlaceHolder,
            DbcEnd = Dbc_Column_Max, DBCMax = Dbc_Column_Max, CustomDefineValueEnd = Dbc_Column_Max,
            Smbus_Column_Min = SmbusCustomColPlaceHolder, SmbusBegin = SmbusCustomColPlaceHolder,
            SmbusMin = SmbusCustomColPlaceHolder, SmbusValueStart = SmbusCustomColPlaceHolder,
            SmbusEnd = Smbus_Column_Max, SmbusMax = Smbus_Column_Max, SmbusValueEnd = Smbus_Column_Max,
            CustomVar_Column_Min = CustomVarPlaceHolder, CustomVarBegin = CustomVarPlaceHolder,
            CustomVarMin = CustomVarPlaceHolder, CustomVarValueStart = CustomVarPlaceHolder,
            CustomVarEnd = CustomVar_Column_Max, CustomVarMax = CustomVar_Column_Max,
            CustomVarValueEnd = CustomVar_Column_Max, DfParam9_Column_Min = CustomInputPlaceHolder,
            DfParamBegin = CustomInputPlaceHolder, DfParamMin = CustomInputPlaceHolder,
            DfParamValueStart = CustomInputPlaceHolder, DfParamEnd = DfParam9_Column_Max,
            DfParamMax = DfParam9_Column_Max, DefineValueEnd = DfParam9_Column_Max,
            // The layered report's column names (ExportLayerBase) and the names its PDF writer
            // handles, for the values its Excel writer writes in each column.
            _strStateStep = T_ChlID, _RcdIndex = T_CycleID, _Wh = T_Charge_Q, _Power = T_DisCharge_Q,
            /// <summary>
            /// _Wh and _Power are the same values as T_Charge_Q and T_DisCharge_Q, so LayerColumn
            /// turns them into CCap and DCap, and _Quantity (T_Life) into DChgFadingRate. ChlNo
            /// (T_ChlID) is not in the layer map and gets its text from _texts directly.
            /// </summary>
            _Quantity = T_Life, _StepIndex = T_StepIndex, _Capacity = T_Capacity, _Time = T_CycleTime,
            _StepTime = T_AccumulatedCycleTime, _RasedTime = T_ATime, ChlNo = T_ChlID,
            /// <summary>
            /// CapAccumulate and AccTestRelTime go through LayerColumn to Cap and StepTime, so they
            /// show the cap and step time texts.
            /// </summary>
            DChgCapAttenuationRatio = T_Life, CapAccumulate = T_Capacity, AccTestRelTime = T_AccumulatedCycleTime,
            // The custom report's step writer's name for the step time.
            TEST_TIME = StepTime,
            // The GF report's column names (GFReportConfig) and the names its CSV exporter reads
            // for the values its Excel exporter writes.
            Cycle = CycleID, CCap = ChgCap, DCap = DChgCap, Eff = ChgDchgEff, Barocde = BarCode,
            /// <summary>
            /// Cycle, LoopTimes and CycleID are one value, as are CCap, CCAH and ChgCap. A
            /// dictionary or switch can therefore hold only one name from each group, and
            /// Text(CCAH) finds the ccap text under the CCap key.
            /// </summary>
            LoopTimes = CycleID, Barcode = BarCode, CCAH = ChgCap, DCAH = DChgCap, CCWH = CEng, DCWH = DEng,
            CapEff = ChgDchgEff, EnergyEff = EngEff, StepId = StepID, StepAction = StepType, VMax = MaxVoltage,
            /// <summary>
            /// VMax and VMin share their numbers with MaxVoltage and MinVoltage, and none of these
            /// has a text of its own. Text therefore prints whichever name ToString returns, giving
            /// "VMax" or "Max Voltage", while UnitType gives volts either way.
            /// </summary>
            VMin = MinVoltage, StepVoltage = Voltage, StepCurrent = Current, Temper = Temperature
        }

        // Cycle, Step, Detail and Curve are the report rows/sheets 0-3 (GFReport); sheet numbers above
        // DATA_FROM_CURVE + 1 are extra record sheets, so the other values are negative; -1 means none.
        public enum DataType
        {
            /// <summary>
            /// Step, Detail and Curve get 1, 2 and 3 by counting on from Cycle = 0, so putting a
            /// name between them would shift the sheet numbers.
            /// </summary>
            Undefined = -1,
            Cycle = 0,
            Step,
            Detail,
            Curve,
            Aux = -2,
            Others = -3,
            DCap = -4,
            CyclesCurverCompare = -5,
            /// <summary>
            /// Each name below shares a number with one of the four row kinds. A switch over
            /// DataType can carry only one case label per group, because Cycle, CycleType,
            /// CYCLE_DATA and DATA_FROM_CYCLE are all 0.
            /// </summary>
            CycleType = Cycle,
            CYCLE_DATA = Cycle,
            DATA_FROM_CYCLE = Cycle,
            StepType = Step,
            STEP_DATA = Step,
            DATA_FROM_STEP = Step,
            Data = Detail,
            DataType = Detail,
            COMM_STEP_DATA = Detail,
            DATA_FROM_CHANNEL = Detail,
            Graph = Curve,
            DATA_FROM_CURVE = Curve
        }

        /// <summary>
        /// Values run 0 to 6 in declared order. Text(CycleMode) turns them into words, so
        /// CHARGE_DISCHARGE shows as "CHARGE DISCHARGE" and DischargeFirst as "Discharge First".
        /// </summary>
        public enum CycleMode
        {
            GENERAL,
            CHARGE_DISCHARGE,
            DISCHARGE_CHARGE,
            UASER_DEFINE,
            GeneralMode,
            ChargeFirst,
            DischargeFirst
        }

        /// <summary>An axis type as a list or grid cell item; shows its Text.</summary>
        public class AxisTypeItem
        {
            /// <summary>
            /// Starting at NONE means a new item shows an empty string until T is set, because Text
            /// returns empty for NONE.
            /// </summary>
            public AxisType T { get; set; } = AxisType.NONE;

            public override string ToString()
            {
                // The text is looked up on every call, so the string follows the resource culture
                // at the time of the call.
                return Text(T);
            }
        }

        /// <summary>Values offered for cycle rows, in their default column order.</summary>
        public static readonly List<AxisType> AllCycleAxis = new List<AxisType>
        {
            AxisType.CycleID, AxisType.CCap, AxisType.DCap, AxisType.ChgDChgEff, AxisType.CEng,
            AxisType.DEng, AxisType.EngEff, AxisType.ChgTime, AxisType.DChgTime, AxisType.ChgMidVolt,
            AxisType.DChgMidVolt, AxisType.ChgEndVolt, AxisType.DChgEndVolt, AxisType.PlatCap,
            AxisType.PlatTime, AxisType.ChgIR, AxisType.DChgIR, AxisType.MaxTemp, AxisType.MinTemp,
            AxisType.StartATime, AxisType.EndATime
        };

        /// <summary>Values offered for step rows, in their default column order.</summary>
        public static readonly List<AxisType> AllStepAxis = new List<AxisType>
        {
            AxisType.StepID, AxisType.StepType, AxisType.StepTime, AxisType.Cap, AxisType.CCap,
            AxisType.DCap, AxisType.Eng, AxisType.CEng, AxisType.DEng, AxisType.StartVolt,
            AxisType.EndVolt, AxisType.StartCurr, AxisType.EndCurr, AxisType.MidVolt, AxisType.DCIR,
            AxisType.StartTemp, AxisType.EndTemp, AxisType.StartATime, AxisType.EndATime
        };

        /// <summary>Values offered for record rows, in their default column order.</summary>
        public static readonly List<AxisType> AllDetailAxis = new List<AxisType>
        {
            AxisType.SeqID, AxisType.Time, AxisType.TotalTime, AxisType.ATIME, AxisType.Volt,
            AxisType.Curr, AxisType.Cap, AxisType.CCap, AxisType.DCap, AxisType.Eng, AxisType.CEng,
            AxisType.DEng, AxisType.Power, AxisType.Temp, AxisType.ContactIR, AxisType.DQDV
        };

        // Resource names of the values that have a text of their own.
        private static readonly Dictionary<AxisType, string> _texts = new Dictionary<AxisType, string>
        {
            { AxisType.Time, nameof(Resource.Resource.stepTime) }, { AxisType.StepTime, nameof(Resource.Resource.stepTime) },
            { AxisType.TotalTime, nameof(Resource.Resource.totalTime) }, { AxisType.TestTime, nameof(Resource.Resource.totalTime) },
            { AxisType.ATIME, nameof(Resource.Resource.absTime) }, { AxisType.ATime, nameof(Resource.Resource.absTime) },
            { AxisType.AbsTime, nameof(Resource.Resource.absTime) }, { AxisType.T_ATime, nameof(Resource.Resource.absTime) },
            { AxisType.ChlNo, nameof(Resource.Resource.chl) },
            { AxisType.DateTime, nameof(Resource.Resource.absTime) },
            { AxisType.StartATime, nameof(Resource.Resource.StartAbsTime) }, { AxisType.EndATime, nameof(Resource.Resource.EndAbsTime) },
            { AxisType.Volt, nameof(Resource.Resource.volt) }, { AxisType.Voltage, nameof(Resource.Resource.volt) },
            { AxisType.Curr, nameof(Resource.Resource.curr) }, { AxisType.Current, nameof(Resource.Resource.curr) },
            { AxisType.Cap, nameof(Resource.Resource.cap) }, { AxisType.Capacity, nameof(Resource.Resource.cap) },
            { AxisType.CCap, nameof(Resource.Resource.ccap) },
            { AxisType.DCap, nameof(Resource.Resource.dchgCap) },
            { AxisType.Eng, nameof(Resource.Resource.eng) }, { AxisType.Energy, nameof(Resource.Resource.eng) },
            { AxisType.CEng, nameof(Resource.Resource.ceng) }, { AxisType.DEng, nameof(Resource.Resource.deng) },
            { AxisType.Power, nameof(Resource.Resource.pow) }, { AxisType.Pow, nameof(Resource.Resource.pow) },
            { AxisType.Temp, nameof(Resource.Resource.temp) }, { AxisType.Temperature, nameof(Resource.Resource.temp) },
            { AxisType.StartTemp, nameof(Resource.Resource.startTemp) }, { AxisType.EndTemp, nameof(Resource.Resource.endTemp) },
            { AxisType.StartVolt, nameof(Resource.Resource.startVolt) }, { AxisType.EndVolt, nameof(Resource.Resource.endVolt) },
            { AxisType.StartCurr, nameof(Resource.Resource.startCurr) }, { AxisType.EndCurr, nameof(Resource.Resource.endCurr) },
            { AxisType.CycleID, nameof(Resource.Resource.cycleID) },
            { AxisType.StepID, nameof(Resource.Resource.stepID) }, { AxisType.StepIndex, nameof(Resource.Resource.stepIndex) },
            { AxisType.StepType, nameof(Resource.Resource.stepType) }, { AxisType.SeqID, nameof(Resource.Resource.seqID) },
            { AxisType.ChgDChgEff, nameof(Resource.Resource.chgDchgEff) }, { AxisType.ChgTime, nameof(Resource.Resource.chgTime) },
            { AxisType.DChgTime, nameof(Resource.Resource.dchgTime) }, { AxisType.ChgEndVolt, nameof(Resource.Resource.chgEndVoltt) },
            { AxisType.DChgEndVolt, nameof(Resource.Resource.dchgEndVoltt) }, { AxisType.ChgMidVolt, nameof(Resource.Resource.chgPlatVolt) },
            { AxisType.DChgMidVolt, nameof(Resource.Resource.dchgPlatVolt) }, { AxisType.ContactIR, nameof(Resource.Resource.ir) },
            { AxisType.At_Head_Index, nameof(Resource.Resource.index) },
                    };

        // The value each column of the layered report (ExportLayerBase) stands for, where its
        // writers read it from the cycle, step or record rather than writing it themselves.
        private static readonly Dictionary<AxisType, AxisType> _layerColumns = new Dictionary<AxisType, AxisType>
        {
            { AxisType.T_CycleID, AxisType.CycleID }, { AxisType.T_StepTypee, AxisType.StepType },
            { AxisType.T_Charge_Q, AxisType.CCap }, { AxisType.T_DisCharge_Q, AxisType.DCap },
            { AxisType.T_Life, AxisType.DChgFadingRate }, { AxisType._StepOrderID, AxisType.SeqID },
            { AxisType.T_StepIndex, AxisType.StepIndex }, { AxisType._StepPower, AxisType.EndPow },
            { AxisType.T_Capacity, AxisType.Cap }, { AxisType._cap, AxisType.Cap }, { AxisType._ah, AxisType.Cap },
            { AxisType._Energy, AxisType.Eng }, { AxisType._Volt, AxisType.EndVolt },
            { AxisType._Current, AxisType.EndCurr }, { AxisType._Temper, AxisType.EndTemp },
            { AxisType.T_CycleTime, AxisType.StepTime }, { AxisType.T_AccumulatedCycleTime, AxisType.StepTime },
            { AxisType.T_ATime, AxisType.ATime },
        };

        /// <summary>The value a layered report column stands for (t itself for any other value).</summary>
        public static AxisType LayerColumn(AxisType t)
        {
            // This is a single lookup and is not repeated, which is enough because no mapped value
            // is itself a key. For example, _Power is T_DisCharge_Q and gives DCap, while CycleID
            // comes back unchanged.
            AxisType value;
            return _layerColumns.TryGetValue(t, out value) ? value : t;
        }

        /// <summary>
        /// The pattern matches DCIR or ACIR anywhere, and a name ending in IR unless that IR
        /// follows D, so CHGIR and CONTACTIR match but CURRDIR does not. It also matches IR at the
        /// start or beside an underscore (IR_END, USERIR_STEP) and RESISTANCE. It is built once and
        /// applied only to upper-cased names.
        /// </summary>
        private static readonly Regex _irName = new Regex("DCIR|ACIR|(?<!D)IR$|^IR|_IR|IR_|RESISTANCE", RegexOptions.Compiled);

        /// <summary>
        /// The name of a value. Values without a text of their own get their enum name split into
        /// words ("ChgEndCurr" gives "Chg End Curr").
        /// </summary>
        public static string Text(CycleMode mode)
        {
            // Underscores become spaces and the ends are trimmed, then a space goes before each
            // capital that follows a lower-case letter or digit. UASER_DEFINE gives "UASER DEFINE"
            // and ChargeFirst gives "Charge First", while runs of capitals stay together.
            return Regex.Replace(mode.ToString().Replace('_', ' ').Trim(), "(?<=[a-z0-9])(?=[A-Z])", " ");
        }

        /// <summary>
        /// The checks run in this order: layer mapping, own text, empty for NONE and Undefined,
        /// then the split name.
        /// </summary>
        public static string Text(AxisType t)
        {
            string name;
            // Mapping first lets layered report names share the text of the value they stand for.
            // T_Capacity and _ah both become Cap and show the cap text. T_Life becomes
            // DChgFadingRate, which has no text and shows as "DChg Fading Rate".
            t = LayerColumn(t);
            // _texts is filled by a collection initializer. Adding a key that is another name of
            // an existing key (ChgCap beside CCap, Temper beside Temperature) therefore throws
            // when the class is first used.
            if (_texts.TryGetValue(t, out name))
            {
                // The resource is read for Resource.Resource.Culture on every call. Because each
                // key is written with nameof, renaming a Resource property breaks the build here.
                return Resource.Resource.ResourceManager.GetString(name, Resource.Resource.Culture);
            }
            // This is only reached by values with no text of their own, so NONE and Undefined show
            // empty rather than their names.
            if (t == AxisType.NONE || t == AxisType.Undefined)
            {
                return string.Empty;
            }
            // A leading underscore becomes a space that Trim removes, so _Density shows as
            // "Density", and AUX_TYPE14_ID gives "AUX TYPE14 ID". An unnamed custom value such as
            // 100005 prints as its digits unchanged.
            return Regex.Replace(t.ToString().Replace('_', ' ').Trim(), "(?<=[a-z0-9])(?=[A-Z])", " ");
        }

        /// <summary>True for aux columns and the custom (DBC, SMBus, variable, Df) columns.</summary>
        public static bool IsAuxData(AxisType t)
        {
            // The number test covers every custom range from 100000 up, named or not. The name
            // test on the upper-cased name catches built-in names such as MaxPressureAux or
            // At_Head_StepAuxData. LayerColumn is not applied here.
            return (int)t >= (int)AxisType.CustomDefineValueStart || t.ToString().ToUpperInvariant().Contains("AUX");
        }

        /// <summary>
        /// The quantity of a value, from its name: absolute time, percent (efficiency, ratio,
        /// retention), dQ/dV (no unit), resistance, temperature, voltage, specific energy and
        /// capacity (Rate/Spec), energy, capacitance (super cap), capacity, power, current, time,
        /// pressure, C rate, in that order. Custom columns have no unit. The rate type does not
        /// change the quantity (callers ask Step.GetRateUnit for rate units).
        /// </summary>
        public static Unit.type UnitType(AxisType t, Step.RateType rateType = Step.RateType.ByWeight)
        {
            // Mapping first makes layered report names take the unit of the value they stand for.
            // DChgCapAttenuationRatio is T_Life, maps to DChgFadingRate, and so comes out as
            // percent.
            t = LayerColumn(t);
            // Custom columns are unitless by number alone, before any name test, because unnamed
            // ones would print only digits.
            if ((int)t >= (int)AxisType.CustomDefineValueStart)
            {
                return Unit.Null;
            }
            // The tests below run on the upper-cased name and the first match wins. Case variants
            // such as DqDV and dQdV classify alike, and the order of the tests decides names that
            // fit several of them.
            string n = t.ToString().ToUpperInvariant();
            // Absolute time is tested first, so StartATime, TestAbsTime and EndChgrDatetime are
            // not taken by the plain TIME test further down.
            if (n.Contains("ABS") || n.Contains("ATIME") || n.Contains("DATETIME") || n.Contains("DATE_TIME"))
            {
                return Unit.type.UT_ABS_TIME;
            }
            // Percent comes before energy, capacitance and capacity, so ChargeEnergyEff, CapRatio
            // and ChgSupperCapEfficiency are percents. RAIO catches the CECapRaio names, FAD
            // catches the fade and fading rates, and SOC, SOH and DOD must match the whole name.
            if (n.Contains("EFF") || n.Contains("PERCENT") || n.Contains("RATIO") || n.Contains("RAIO")
                || n.Contains("RETENTION") || n == "SOC" || n == "SOH" || n == "DOD" || n.Contains("FAD"))
            {
                return Unit.type.UT_PERCENT;
            }
            // Names containing dQ or dV are unitless whatever else they contain, so ChgDqdvRate
            // and DqDV_Accumulation get no unit.
            if (n.Contains("DQ") || n.Contains("DVDQ"))
            {
                return Unit.Null;
            }
            // Resistance is tested before temperature, voltage and time, so RealTimeDCIR is a
            // resistance even though it contains TIME.
            if (_irName.IsMatch(n))
            {
                return Unit.type.UT_DC_IR;
            }
            // Temperature comes before voltage, current and time, so Temper1TimedRising is a
            // temperature. TMAX must match the whole name.
            if (n.Contains("TEMP") || n.Contains("TEPR") || n.Contains("THERMAL") || n == "TMAX")
            {
                return Unit.type.UT_TEMP;
            }
            // Voltage comes before capacitance and capacity, so AvgSupperCapWorkVoltage is in
            // volts. VTG covers JGStepStartVtg and JGStepEndVtg, POINTV covers MidPointV and
            // StepMidPointV, and VMAX and VMIN also catch MaxVoltage and MinVoltage when ToString
            // returns those other names.
            if (n.Contains("VOLT") || n.Contains("VTG") || n == "V" || n == "VMAX" || n == "VMIN"
                || n == "VAVG" || n.EndsWith("POINTV") || n == "PLATENDV")
            {
                return Unit.type.UT_VOL;
            }
            // Per-weight energy has to precede the plain energy test below, which would otherwise
            // take RateCEng and _SpecEnergy as energy.
            if (n.Contains("SPECENERGY") || n.Contains("RATEENG") || n.Contains("RATECENG") || n.Contains("RATEDENG"))
            {
                return Unit.type.UT_ENG_RATE;
            }
            // Likewise, per-weight capacity precedes the CAP test, so RateDCap and CapDen come out
            // as capacity rates rather than capacity.
            if (n.Contains("SPECCAP") || n.Contains("RATECAP") || n.Contains("RATECCAP") || n.Contains("RATEDCAP") || n == "CAPDEN")
            {
                return Unit.type.UT_CAP_RATE;
            }
            // ENG also matches CHANGE_ENG and DISCHANGE_ENG, and WH catches WH_E.
            if (n.Contains("ENG") || n.Contains("ENERGY") || n.Contains("WH"))
            {
                return Unit.type.UT_ENG;
            }
            // Capacitance has to come before capacity, because each of these patterns also
            // contains CAP. ChgSupperCap, SupperCapF and AccCapacitance are capacitance values
            // here.
            if (n.Contains("SUPPERCAP") || n.Contains("SUPERCAP") || n.Contains("SUPER_CAP") || n.Contains("CAPACITANCE"))
            {
                return Unit.type.UT_FC;
            }
            // AH picks up AH_V and AH_VG, which do not contain CAP.
            if (n.Contains("CAP") || n.Contains("AH"))
            {
                return Unit.type.UT_CAP;
            }
            if (n.Contains("POW"))
            {
                return Unit.type.UT_POW;
            }
            // Current comes before time, so StepInsideCurrentTime is a current. A and its Max, Min
            // and Avg forms must match the whole name.
            if (n.Contains("CURR") || n == "A" || n == "AMAX" || n == "AMIN" || n == "AAVG")
            {
                return Unit.type.UT_CURR;
            }
            // Only names that no earlier test took reach here, such as StepTime, ChgTime, MSecTime
            // and t_second. SEC must match the whole name.
            if (n.Contains("TIME") || n == "SEC" || n == "T_SECOND")
            {
                return Unit.type.UT_TIME;
            }
            // PRESS covers MaxPressure, MinPressure and their Aux forms.
            if (n.Contains("PRESS"))
            {
                return Unit.type.UT_PRESS;
            }
            // C rates match whole names only, so ChgCapRate has already gone to capacity and
            // RateCurrent to current.
            if (n == "CRATE" || n == "DRATE" || n == "CHGRATE" || n == "DCHGRATE" || n == "RATE")
            {
                return Unit.type.UT_RATE;
            }
            // Everything else is unitless, including IDs, types and codes such as CycleID,
            // StepType and BarCode.
            return Unit.Null;
        }
    }
}
