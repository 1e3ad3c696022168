using System;
using System.Collections.Generic;
using System.Globalization;

namespace Common.Nda
{
    public partial class Curve
    {
        /// <summary>
        /// Statistics of one cycle of a test and the steps counted in it. Units as in StepParam
        /// (V, A, Ah, Wh, degC, ms); efficiencies and rates are percentages.
        /// </summary>
        public class CycleParam
        {
            /// <summary>1-based number of the cycle in the test (CycleList[CycleID - 1]).</summary>
            public uint CycleID { get; set; }

            /// <summary>Cycle ID the records carry at the cycle's first record.</summary>
            public uint RealCycleID { get; set; }

            public List<StepParam> ListStep { get; set; } = new List<StepParam>();

            public uint StartSeqID { get; set; }

            public uint EndSeqID { get; set; }

            public DateTime StartATime { get; set; }

            public DateTime EndATime { get; set; }

            /// <summary>Test time at the end of the cycle, ms.</summary>
            public double TotalTime { get; set; }

            public double CCap { get; set; }

            public double DCap { get; set; }

            public double CEng { get; set; }

            public double DEng { get; set; }

            /// <summary>Duration of the charge steps, ms.</summary>
            public double ChgTime { get; set; }

            /// <summary>Duration of the discharge steps, ms.</summary>
            public double DChgTime { get; set; }

            public double ChgStartVolt { get; set; }

            /// <summary>Start voltage of the cycle's first charge step (as ChgStartVolt).</summary>
            public double ChgStepStartVolt
            {
                get { return ChgStartVolt; }
            }

            public double ChgEndVolt { get; set; }

            public double ChgStartCurr { get; set; }

            public double ChgEndCurr { get; set; }

            public uint ChgStartSeqID { get; set; }

            public uint ChgEndSeqID { get; set; }

            public DateTime ChgStartATime { get; set; }

            public DateTime ChgEndATime { get; set; }

            public double DChgStartVolt { get; set; }

            /// <summary>Start voltage of the cycle's first discharge step (as DChgStartVolt).</summary>
            public double DchgStepStartVolt
            {
                get { return DChgStartVolt; }
            }

            /// <summary>First (open-circuit) voltage of the discharge: the start voltage of its first step.</summary>
            public double DchgFirstVolt
            {
                get { return DChgStartVolt; }
            }

            public double DChgEndVolt { get; set; }

            public double DChgStartCurr { get; set; }

            public double DChgEndCurr { get; set; }

            public uint DChgStartSeqID { get; set; }

            public uint DChgEndSeqID { get; set; }

            public DateTime DChgStartATime { get; set; }

            public DateTime DChgEndATime { get; set; }

            /// <summary>Charge energy / charge capacity.</summary>
            public double ChgAvgVolt { get; set; }

            /// <summary>Discharge energy / discharge capacity.</summary>
            public double DisAvgVolt { get; set; }

            public double MaxVolt { get; set; }

            public double EndVolt { get; set; }

            public double EndCurr { get; set; }

            public double EndTemp { get; set; }

            /// <summary>Whether a rest step comes right before the first discharge step of the cycle.</summary>
            public bool HaveRestEndVoltDchg { get; set; }

            /// <summary>End voltage of that rest step.</summary>
            public double RestEndVoltDchg { get; set; }

            /// <summary>
            /// Cycle statistics of a test: the steps of StepParam.Statistics, grouped into cycles
            /// by cnd.CycleMode. GENERAL: by the cycle ID of the records. Charge first: a cycle
            /// ends where a charge step follows a discharge step (discharge first: the other way
            /// round). User defined: the steps before the first step with program step ID
            /// CycleModeStartStep form one cycle, then every CycleModeStepRange steps form one.
            /// Steps before the first charge (discharge) step stay in the first cycle.
            /// </summary>
            public static List<CycleParam> Statistics(IBTSFile file, Ndc.NdcFile.CycleStatisticsCnd cnd)
            {
                List<CycleParam> cycles = new List<CycleParam>();
                List<StepParam> steps = StepParam.Statistics(file, cnd);
                if (steps.Count == 0)
                {
                    return cycles;
                }

                // The cycle ID of each step's first record is needed for the general mode.
                List<uint> realIDs = new List<uint>();
                foreach (StepParam step in steps)
                {
                    file.Seek(0, step.StartSeqID);
                    realIDs.Add(file.IsOK() ? file.CycleID() : 0);
                }

                SysCycleMode mode = cnd == null ? null : cnd.CycleMode;
                CycleMode cycleMode = mode == null ? CycleMode.GENERAL : mode.CycleMode;
                int startStep = mode == null ? 0 : mode.CycleModeStartStep;
                int stepRange = mode == null ? 0 : mode.CycleModeStepRange;
                if (cycleMode == CycleMode.UASER_DEFINE && stepRange <= 0)
                {
                    cycleMode = CycleMode.GENERAL;
                }

                CycleParam cycle = null;
                bool seenFirst = false;
                bool seenSecond = false;
                int userStart = -1;
                for (int i = 0; i < steps.Count; i++)
                {
                    StepParam step = steps[i];
                    bool isNew = cycle == null;
                    switch (cycleMode)
                    {
                        case CycleMode.CHARGE_DISCHARGE:
                        case CycleMode.ChargeFirst:
                        case CycleMode.DISCHARGE_CHARGE:
                        case CycleMode.DischargeFirst:
                            {
                                bool chargeFirst = cycleMode == CycleMode.CHARGE_DISCHARGE || cycleMode == CycleMode.ChargeFirst;
                                bool isFirst = chargeFirst ? step.IsChargeStep : step.IsDischargeStep;
                                bool isSecond = chargeFirst ? step.IsDischargeStep : step.IsChargeStep;
                                if (isFirst && seenSecond)
                                {
                                    isNew = true;
                                    seenFirst = false;
                                    seenSecond = false;
                                }
                                seenFirst |= isFirst;
                                seenSecond |= isSecond && seenFirst;
                            }
                            break;
                        case CycleMode.UASER_DEFINE:
                            if (userStart < 0 && step.StepID == startStep)
                            {
                                userStart = i;
                            }
                            if (userStart >= 0 && (i - userStart) % stepRange == 0)
                            {
                                isNew = true;
                            }
                            break;
                        default:
                            if (i > 0 && realIDs[i] != realIDs[i - 1])
                            {
                                isNew = true;
                            }
                            break;
                    }
                    if (isNew)
                    {
                        cycle = new CycleParam();
                        cycle.CycleID = (uint)cycles.Count + 1;
                        cycle.RealCycleID = realIDs[i];
                        cycles.Add(cycle);
                    }
                    cycle.ListStep.Add(step);
                }

                foreach (CycleParam item in cycles)
                {
                    item.Sum();
                }
                return cycles;
            }

            /// <summary>Works out the cycle's values from its steps.</summary>
            private void Sum()
            {
                StepParam first = ListStep[0];
                StepParam last = ListStep[ListStep.Count - 1];
                StartSeqID = first.StartSeqID;
                EndSeqID = last.EndSeqID;
                StartATime = first.StartATime;
                EndATime = last.EndATime;
                TotalTime = last.TotalTime;
                EndVolt = last.EndVolt;
                EndCurr = last.EndCurr;
                EndTemp = last.EndTemp;
                MaxVolt = first.MaxVolt;

                double accumulation = 0;
                StepParam firstChg = null;
                StepParam lastChg = null;
                StepParam firstDChg = null;
                StepParam lastDChg = null;
                for (int i = 0; i < ListStep.Count; i++)
                {
                    StepParam step = ListStep[i];
                    CCap += step.CCap;
                    DCap += step.DCap;
                    CEng += step.CEng;
                    DEng += step.DEng;
                    MaxVolt = Math.Max(MaxVolt, step.MaxVolt);
                    step.LastStepCap = accumulation;
                    if (step.IsChargeStep)
                    {
                        ChgTime += step.TestTime;
                        firstChg = firstChg ?? step;
                        lastChg = step;
                        accumulation += step.Cap;
                    }
                    else if (step.IsDischargeStep)
                    {
                        DChgTime += step.TestTime;
                        if (firstDChg == null && i > 0 && IsRest(ListStep[i - 1].StepTypee))
                        {
                            HaveRestEndVoltDchg = true;
                            RestEndVoltDchg = ListStep[i - 1].EndVolt;
                        }
                        firstDChg = firstDChg ?? step;
                        lastDChg = step;
                        accumulation += step.Cap;
                    }
                }
                foreach (StepParam step in ListStep)
                {
                    step.SetCycle(CycleID, step.LastStepCap, accumulation);
                }

                if (firstChg != null)
                {
                    ChgStartVolt = firstChg.StartVolt;
                    ChgStartCurr = firstChg.StartCurr;
                    ChgStartSeqID = firstChg.StartSeqID;
                    ChgStartATime = firstChg.StartATime;
                    ChgEndVolt = lastChg.EndVolt;
                    ChgEndCurr = lastChg.EndCurr;
                    ChgEndSeqID = lastChg.EndSeqID;
                    ChgEndATime = lastChg.EndATime;
                }
                if (firstDChg != null)
                {
                    DChgStartVolt = firstDChg.StartVolt;
                    DChgStartCurr = firstDChg.StartCurr;
                    DChgStartSeqID = firstDChg.StartSeqID;
                    DChgStartATime = firstDChg.StartATime;
                    DChgEndVolt = lastDChg.EndVolt;
                    DChgEndCurr = lastDChg.EndCurr;
                    DChgEndSeqID = lastDChg.EndSeqID;
                    DChgEndATime = lastDChg.EndATime;
                }
                ChgAvgVolt = CCap > 0 ? CEng / CCap : 0;
                DisAvgVolt = DCap > 0 ? DEng / DCap : 0;
            }

            private static bool IsRest(StepType.type type)
            {
                return type == Common.StepType.type.REST || type == Common.StepType.type.Rest
                    || type == Common.StepType.type.rest || type == Common.StepType.type.RestStep;
            }

            /// <summary>
            /// Coulombic efficiency in percent: charge / discharge capacity when isChgDchgEff
            /// (SystemDA.GetChgDchgEff, the "charge capacity / discharge capacity" choice),
            /// otherwise discharge / charge capacity; 0 when the divisor is 0.
            /// </summary>
            public double GetChgDchgEff(bool isChgDchgEff)
            {
                return isChgDchgEff ? Percent(CCap, DCap) : Percent(DCap, CCap);
            }

            /// <summary>Energy efficiency in percent, the same way round as GetChgDchgEff.</summary>
            public double GetEngEff(bool isChgDchgEff)
            {
                return isChgDchgEff ? Percent(CEng, DEng) : Percent(DEng, CEng);
            }

            private static double Percent(double value, double divisor)
            {
                return divisor > 0 ? value * 100 / divisor : 0;
            }

            /// <summary>Discharge mid voltage: the voltage where the cycle's discharge capacity reaches half.</summary>
            public double GetMidVolt(IBTSFile file)
            {
                return VoltAtPart(file, false, 0.5);
            }

            public double GetMidVoltChg(IBTSFile file)
            {
                return VoltAtPart(file, true, 0.5);
            }

            public double GetMidVoltDChg(IBTSFile file)
            {
                return VoltAtPart(file, false, 0.5);
            }

            /// <summary>Voltage where the cycle's charge capacity reaches 40%.</summary>
            public double Get40VoltChg(IBTSFile file)
            {
                return VoltAtPart(file, true, 0.4);
            }

            /// <summary>Voltage where the cycle's discharge capacity reaches 40%.</summary>
            public double Get40VoltDChg(IBTSFile file)
            {
                return VoltAtPart(file, false, 0.4);
            }

            /// <summary>Voltage at the record where the charge (discharge) capacity summed over the
            /// cycle's charge (discharge) steps reaches part of the cycle's total.</summary>
            private double VoltAtPart(IBTSFile file, bool charge, double part)
            {
                double target = (charge ? CCap : DCap) * part;
                double before = 0;
                foreach (StepParam step in ListStep)
                {
                    if (charge ? !step.IsChargeStep : !step.IsDischargeStep)
                    {
                        continue;
                    }
                    if (before + step.Cap >= target)
                    {
                        return step.VoltAtCap(file, target - before);
                    }
                    before += step.Cap;
                }
                return 0;
            }

            /// <summary>Constant-current part of the cycle's charge capacity (StepParam.GetCCCap
            /// summed over the charge steps).</summary>
            public double GetCCCap(Step step, IBTSFile file, double voltRange)
            {
                double cc = 0;
                foreach (StepParam item in ListStep)
                {
                    if (item.IsChargeStep)
                    {
                        cc += item.GetCCCap(step, file, voltRange);
                    }
                }
                return cc;
            }

            /// <summary>Constant-voltage part of the charge capacity: charge capacity minus GetCCCap.</summary>
            public double GetCVCap(Step step, IBTSFile file, double voltRange)
            {
                double cv = 0;
                foreach (StepParam item in ListStep)
                {
                    if (item.IsChargeStep)
                    {
                        cv += item.Cap - item.GetCCCap(step, file, voltRange);
                    }
                }
                return cv;
            }

            /// <summary>Time (ms) of the constant-voltage part of the charge steps.</summary>
            public double GetCVTime(Step step, IBTSFile file, double voltRange)
            {
                double time = 0;
                foreach (StepParam item in ListStep)
                {
                    if (item.IsChargeStep)
                    {
                        double ccTime;
                        item.GetCC(file, out ccTime);
                        time += item.TestTime - ccTime;
                    }
                }
                return time;
            }

            /// <summary>
            /// Charge DC resistance (mOhm) at the start of the first charge step of the cycle:
            /// the voltage step from the last record of the step before it (which may be the
            /// last step of the previous cycle in listCycle) over the current of its first record.
            /// </summary>
            public double GetChgIR(List<CycleParam> listCycle, IBTSFile file)
            {
                return GetStartIR(listCycle, file, true);
            }

            /// <summary>Discharge DC resistance (mOhm), as GetChgIR for the first discharge step.</summary>
            public double GetDChgIR(List<CycleParam> listCycle, IBTSFile file)
            {
                return GetStartIR(listCycle, file, false);
            }

            private double GetStartIR(List<CycleParam> listCycle, IBTSFile file, bool charge)
            {
                if (file == null)
                {
                    return 0;
                }
                for (int i = 0; i < ListStep.Count; i++)
                {
                    StepParam step = ListStep[i];
                    if (charge ? !step.IsChargeStep : !step.IsDischargeStep)
                    {
                        continue;
                    }
                    StepParam pre = i > 0 ? ListStep[i - 1] : null;
                    if (pre == null && listCycle != null)
                    {
                        int index = listCycle.IndexOf(this);
                        if (index > 0 && listCycle[index - 1].ListStep.Count > 0)
                        {
                            List<StepParam> preSteps = listCycle[index - 1].ListStep;
                            pre = preSteps[preSteps.Count - 1];
                        }
                    }
                    if (pre == null)
                    {
                        return 0;
                    }
                    file.Seek(0, pre.EndSeqID);
                    if (!file.IsOK())
                    {
                        return 0;
                    }
                    double volt1 = file.Volt(Unit.UnitIndex.V);
                    file.Seek(0, step.StartSeqID);
                    if (!file.IsOK())
                    {
                        return 0;
                    }
                    double curr = Math.Abs(file.Curr(Unit.UnitIndex.A));
                    if (curr <= 0)
                    {
                        return 0;
                    }
                    return Math.Abs(file.Volt(Unit.UnitIndex.V) - volt1) / curr * 1000;
                }
                return 0;
            }

            /// <summary>
            /// Discharge capacity fade in percent against the cycle numbered attCycleID (1-based):
            /// (base - this) / base * 100; 0 when that cycle is missing or has no discharge capacity.
            /// </summary>
            public double GetDChgFadingRate(List<CycleParam> listCycle, int attCycleID)
            {
                if (listCycle == null || attCycleID < 1 || attCycleID > listCycle.Count)
                {
                    return 0;
                }
                double baseCap = listCycle[attCycleID - 1].DCap;
                return baseCap > 0 ? (baseCap - DCap) * 100 / baseCap : 0;
            }

            /// <summary>The discharge step the plateau values are taken from: the first
            /// (platStepID 1) or second discharge step of the cycle.</summary>
            private StepParam GetPlatStep(int platStepID)
            {
                int n = 0;
                foreach (StepParam step in ListStep)
                {
                    if (step.IsDischargeStep)
                    {
                        n++;
                        if (n == (platStepID == 1 ? 1 : 2))
                        {
                            return step;
                        }
                    }
                }
                return null;
            }

            private static void GetPlatSet(SystemDA sysDA, XmlNdaxConfig ndaxConfig, int plat, out int stepID, out double volt, out double range)
            {
                stepID = 1;
                volt = 0;
                range = 0;
                if (sysDA != null)
                {
                    stepID = sysDA.PlatVoltStepID;
                    volt = plat == 2 ? sysDA.PlatVolt2 : (plat == 3 ? sysDA.PlatVolt3 : sysDA.PlatVolt);
                    range = sysDA.PlatVoltRange;
                }
                // The test's own settings (CycleStatisticsWnd) replace the plateau 1 settings.
                if (ndaxConfig != null && plat == 1)
                {
                    stepID = ndaxConfig.PlatVoltStepID;
                    volt = ToDouble(ndaxConfig.PlatVolt);
                    range = ToDouble(ndaxConfig.PlatVoltRange);
                }
            }

            /// <summary>
            /// Plateau capacity: in the first or second discharge step (platStepID), the capacity
            /// from where the voltage comes down to platVolt + platRange until it falls below
            /// platVolt (StepParam.GetPlat).
            /// </summary>
            public double GetPlatCap(IBTSFile file, int platStepID, double platVolt, double platRange)
            {
                StepParam step = GetPlatStep(platStepID);
                double time;
                return step == null ? 0 : step.GetPlat(file, platVolt, platRange, out time);
            }

            /// <summary>Plateau capacity with the plateau 1 settings of the NdaxConfig or SystemDA.</summary>
            public double GetPlatCap(IBTSFile file, SystemDA sysDA, XmlNdaxConfig ndaxConfig)
            {
                return GetPlatCapN(file, sysDA, ndaxConfig, 1);
            }

            /// <summary>Plateau capacity to SystemDA.PlatVolt2.</summary>
            public double GetPlatCap2(IBTSFile file, SystemDA sysDA, XmlNdaxConfig ndaxConfig)
            {
                return GetPlatCapN(file, sysDA, ndaxConfig, 2);
            }

            /// <summary>Plateau capacity to SystemDA.PlatVolt3.</summary>
            public double GetPlatCap3(IBTSFile file, SystemDA sysDA, XmlNdaxConfig ndaxConfig)
            {
                return GetPlatCapN(file, sysDA, ndaxConfig, 3);
            }

            private double GetPlatCapN(IBTSFile file, SystemDA sysDA, XmlNdaxConfig ndaxConfig, int plat)
            {
                int stepID;
                double volt;
                double range;
                GetPlatSet(sysDA, ndaxConfig, plat, out stepID, out volt, out range);
                return GetPlatCap(file, stepID, volt, range);
            }

            /// <summary>Time (ms) of the plateau of GetPlatCap.</summary>
            public double GetPlatPlatTime(IBTSFile file, int platStepID, double platVolt, double platRange)
            {
                StepParam step = GetPlatStep(platStepID);
                double time = 0;
                if (step != null)
                {
                    step.GetPlat(file, platVolt, platRange, out time);
                }
                return time;
            }

            public double GetPlatPlatTime(IBTSFile file, SystemDA sysDA, XmlNdaxConfig ndaxConfig)
            {
                return GetPlatTimeN(file, sysDA, ndaxConfig, 1);
            }

            private double GetPlatTimeN(IBTSFile file, SystemDA sysDA, XmlNdaxConfig ndaxConfig, int plat)
            {
                int stepID;
                double volt;
                double range;
                GetPlatSet(sysDA, ndaxConfig, plat, out stepID, out volt, out range);
                return GetPlatPlatTime(file, stepID, volt, range);
            }

            /// <summary>Capacity of the discharge step the plateau is taken from (the base of the
            /// plateau percentages).</summary>
            public double GetPlatTotalCap(SystemDA sysDA)
            {
                StepParam step = GetPlatStep(sysDA == null ? 1 : sysDA.PlatVoltStepID);
                return step == null ? 0 : step.Cap;
            }

            /// <summary>Plateau capacity 1, 2 or 3 as the tree grid shows it (capacity unit of the
            /// user, in the channel's current range).</summary>
            public string GetPlatCapStr(Channel chl, IBTSFile file, SysConfigParam sysConfig, XmlNdaxConfig ndaxConfig, int plat)
            {
                double value = GetPlatCapN(file, sysConfig.SysDA, ndaxConfig, plat);
                return sysConfig.SysUnit.ToDisplayValueStr(value, UnitType(AxisType.CyclePlatCap), chl == null ? 1000 : chl.ChgParalRange, false);
            }

            /// <summary>Plateau time 1, 2 or 3 as the tree grid shows it.</summary>
            public string GetPlatPlatTimeStr(Channel chl, IBTSFile file, SysConfigParam sysConfig, XmlNdaxConfig ndaxConfig, int plat)
            {
                double value = GetPlatTimeN(file, sysConfig.SysDA, ndaxConfig, plat);
                return sysConfig.SysUnit.ToDisplayValueStr(value, Unit.type.UNIT_TIME_HMS_EXT, 1000, false);
            }

            /// <summary>Super-capacitance (F) of the first charge step of the cycle.</summary>
            public double GetChgSupperCap(IBTSFile file, SystemDA sysDA, XmlNdaxConfig ndaxConfig)
            {
                StepParam step = ListStep.Find(s => s.IsChargeStep);
                return step == null ? 0 : step.GetSupperCap(file, sysDA, ndaxConfig);
            }

            /// <summary>Super-capacitance (F) of the first discharge step of the cycle.</summary>
            public double GetDChgSupperCap(IBTSFile file, SystemDA sysDA, XmlNdaxConfig ndaxConfig)
            {
                StepParam step = ListStep.Find(s => s.IsDischargeStep);
                return step == null ? 0 : step.GetSupperCap(file, sysDA, ndaxConfig);
            }

            /// <summary>The cycle's value for a cycle column, in base units (efficiencies: discharge
            /// / charge in percent); NaN for a column the cycle has no value for.</summary>
            public double GetValue(AxisType t)
            {
                switch (LayerColumn(t))
                {
                    case AxisType.CycleID:
                    case AxisType.CycleIndex:
                    case AxisType.CycleNo:
                    case AxisType.CYCLE_INDEX:
                    case AxisType.AuxCycle:
                        return CycleID;
                    case AxisType.CCap:
                    case AxisType.ChargeCap:
                    case AxisType.ChargeCapacity:
                    case AxisType.CapacityCharge:
                        return CCap;
                    case AxisType.DCap:
                    case AxisType.DisChargeCap:
                    case AxisType.CapacityDisCharge:
                    case AxisType.DchgCap:
                        return DCap;
                    case AxisType.CEng:
                    case AxisType.ChargeEnergy:
                    case AxisType.EnergyCharge:
                    case AxisType.ChgEnergy:
                    case AxisType.ChgEng:
                        return CEng;
                    case AxisType.DEng:
                    case AxisType.DchgEnergy:
                    case AxisType.EnergyDisCharge:
                    case AxisType.DchgEng:
                        return DEng;
                    case AxisType.ChgDchgEff:
                    case AxisType.ChgDChgEff:
                    case AxisType.Efficiency:
                        return GetChgDchgEff(false);
                    case AxisType.EngEff:
                    case AxisType.EngEfficiency:
                    case AxisType.TotalEngEff:
                        return GetEngEff(false);
                    case AxisType.ChgTime:
                    case AxisType.ChargeTime:
                        return ChgTime;
                    case AxisType.DChgTime:
                    case AxisType.DchgTime:
                        return DChgTime;
                    case AxisType.ChgStartVolt:
                    case AxisType.ChgStartVoltage:
                        return ChgStartVolt;
                    case AxisType.ChgEndVolt:
                    case AxisType.ChgEndVoltage:
                        return ChgEndVolt;
                    case AxisType.DChgStartVolt:
                    case AxisType.DChgStartVoltage:
                        return DChgStartVolt;
                    case AxisType.DChgEndVolt:
                    case AxisType.DChgEndVoltage:
                        return DChgEndVolt;
                    case AxisType.ChgAvgVolt:
                    case AxisType.ChgAvgVoltage:
                        return ChgAvgVolt;
                    case AxisType.DisAvgVolt:
                    case AxisType.DisAvgVoltage:
                        return DisAvgVolt;
                    case AxisType.ChgEndCurr:
                        return ChgEndCurr;
                    case AxisType.DChgEndCurr:
                        return DChgEndCurr;
                    case AxisType.MaxVolt:
                    case AxisType.MaxVoltage:
                        return MaxVolt;
                    case AxisType.EndVolt:
                    case AxisType.EndVoltage:
                        return EndVolt;
                    case AxisType.EndCurr:
                        return EndCurr;
                    case AxisType.EndTemp:
                        return EndTemp;
                    case AxisType.TotalTime:
                        return TotalTime;
                    case AxisType.RestEndVoltDchg:
                    case AxisType.RestEndVoltageDchg:
                        return HaveRestEndVoltDchg ? RestEndVoltDchg : double.NaN;
                    default:
                        return double.NaN;
                }
            }

            private static bool IsPlainNumber(AxisType t)
            {
                switch (t)
                {
                    case AxisType.CycleID:
                    case AxisType.CycleIndex:
                    case AxisType.CycleNo:
                    case AxisType.CYCLE_INDEX:
                    case AxisType.AuxCycle:
                    case AxisType.ChgDchgEff:
                    case AxisType.ChgDChgEff:
                    case AxisType.Efficiency:
                    case AxisType.EngEff:
                    case AxisType.EngEfficiency:
                    case AxisType.TotalEngEff:
                        return true;
                    default:
                        return false;
                }
            }

            /// <summary>The value of a cycle column in the display unit of the user (NaN when the
            /// cycle has no value for it; efficiencies stay percentages).</summary>
            public double ToDisplayValue(AxisType t, SystemUnit sysUnit, XmlNdaxConfig ndaxConfig, Step step)
            {
                double value = GetValue(t);
                if (double.IsNaN(value) || IsPlainNumber(t) || sysUnit == null)
                {
                    return value;
                }
                return sysUnit.ToDisplayValue(value, UnitType(t));
            }

            /// <summary>The text of a cycle column as the tree grid and the exports show it;
            /// capDivide is the current range the capacity precision follows.</summary>
            public string ToDisplayValueStr(AxisType t, SystemUnit sysUnit, bool addUnit, XmlNdaxConfig ndaxConfig = null, Step step = null, float capDivide = 1000)
            {
                double value = GetValue(t);
                if (double.IsNaN(value))
                {
                    return string.Empty;
                }
                if (t == AxisType.CycleID || t == AxisType.CycleIndex || t == AxisType.CycleNo
                    || t == AxisType.CYCLE_INDEX || t == AxisType.AuxCycle)
                {
                    return CycleID.ToString();
                }
                if (IsPlainNumber(t) || sysUnit == null)
                {
                    return value.ToString("f2", CultureInfo.InvariantCulture);
                }
                return sysUnit.ToDisplayValueStr(value, UnitType(t), capDivide, addUnit);
            }

            /// <summary>
            /// Adds the cycle-layer curve points: for count cycles of listCycle from startIndex on
            /// (all the rest when count is 0), each line's value for the cycle in base units (0
            /// for a column the cycle has no value for).
            /// </summary>
            public static void GetCycleCurveData(IBTSFile file, Channel chl, Ndc.NdcFile.CycleStatisticsCnd cnd,
                List<CycleParam> listCycle, int startIndex, int count, List<CurveDatas> lines)
            {
                if (listCycle == null || lines == null)
                {
                    return;
                }
                int end = count <= 0 ? listCycle.Count : Math.Min(listCycle.Count, startIndex + count);
                for (int i = Math.Max(0, startIndex); i < end; i++)
                {
                    foreach (CurveDatas line in lines)
                    {
                        double value = line.Line == null ? double.NaN : listCycle[i].GetValue(line.Line.AxisType);
                        line.ListData.Add(double.IsNaN(value) ? 0 : value);
                    }
                }
            }
        }
    }
}
