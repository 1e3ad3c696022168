using System;
using System.Collections.Generic;
using System.Globalization;

namespace Common.Nda
{
    public partial class Curve
    {
        /// <summary>
        /// Statistics of one step of a test: a run of records with the same step index. Voltages
        /// are in V, currents in A, capacities in Ah, energies in Wh, temperatures in degC and
        /// times in ms, as IBTSFile hands them out.
        /// </summary>
        public class StepParam
        {
            private string _stepIDStr = string.Empty;
            private bool _isCharge;
            private bool _isDischarge;
            private double _platVolt = double.NaN;
            private double _platRange = double.NaN;
            private double _platCap;
            private double _platTime;
            private double _supCapL = double.NaN;
            private double _supCapH = double.NaN;
            private double _supCap;

            /// <summary>Program step number (the step ID of the records).</summary>
            public uint StepID { get; set; }

            /// <summary>1-based position of the step in the whole test (AllStepList[StepIndex - 1]).</summary>
            public int StepIndex { get; set; }

            /// <summary>Step index the device gave the records.</summary>
            public int StepIndexInZwj { get; set; }

            public StepType.type StepTypee { get; set; }

            /// <summary>1-based number of the cycle the step was counted in.</summary>
            public uint CycleID { get; set; }

            public uint StartSeqID { get; set; }

            public uint EndSeqID { get; set; }

            public uint DataCount { get; set; }

            public DateTime StartATime { get; set; }

            public DateTime EndATime { get; set; }

            public double StartVolt { get; set; }

            public double EndVolt { get; set; }

            public double StartCurr { get; set; }

            public double EndCurr { get; set; }

            public double MaxVolt { get; set; }

            public double MinVolt { get; set; }

            public double EndTemp { get; set; }

            /// <summary>End power, W.</summary>
            public double EndPow { get; set; }

            public double CCap { get; set; }

            public double DCap { get; set; }

            public double CEng { get; set; }

            public double DEng { get; set; }

            /// <summary>Discharge capacity less charge capacity of the step (Ah).</summary>
            public double NetDCap
            {
                get { return DCap - CCap; }
            }

            /// <summary>Discharge energy less charge energy of the step (Wh).</summary>
            public double NetDEng
            {
                get { return DEng - CEng; }
            }

            /// <summary>Capacity of the step (charge plus discharge capacity).</summary>
            public double Cap { get; set; }

            public double Eng { get; set; }

            /// <summary>Duration of the step, ms.</summary>
            public double TestTime { get; set; }

            /// <summary>Test time at the end of the step (LastStepTotalTime + TestTime), ms.</summary>
            public double TotalTime { get; set; }

            /// <summary>Test time before the step began, ms; a record's time in the test is its
            /// TestTime plus this.</summary>
            public double LastStepTotalTime { get; set; }

            /// <summary>Charge and discharge capacity of the earlier steps of the same cycle; with
            /// EnableCapAccumulation a record's accumulated capacity is its own plus this.</summary>
            public double LastStepCap { get; set; }

            /// <summary>Accumulated charge and discharge capacity of the whole cycle the step is in.</summary>
            public double AccumulationCapInCycle { get; set; }

            /// <summary>Charge capacity of the test up to the end of this step.</summary>
            public double TotalCCap { get; set; }

            public double TotalDCap { get; set; }

            public double TotalCEng { get; set; }

            public double TotalDEng { get; set; }

            public double TotalCapacity { get; set; }

            public double TotalEnergy { get; set; }

            /// <summary>Whether the plateau values are worked out (cleared when the settings change).</summary>
            public bool HavePlat { get; set; }

            /// <summary>Whether the super-capacitance is worked out (cleared when the settings change).</summary>
            public bool HaveSupCap { get; set; }

            /// <summary>The step counts as charge in the cycle statistics.</summary>
            public bool IsChargeStep
            {
                get { return _isCharge; }
            }

            /// <summary>The step counts as discharge in the cycle statistics (SIM steps too when
            /// SystemDA.IsSimAsDC).</summary>
            public bool IsDischargeStep
            {
                get { return _isDischarge; }
            }

            public double ChgStartVolt
            {
                get { return _isCharge ? StartVolt : 0; }
            }

            public double ChgEndVolt
            {
                get { return _isCharge ? EndVolt : 0; }
            }

            public double ChgEndCurr
            {
                get { return _isCharge ? EndCurr : 0; }
            }

            public double ChgTime
            {
                get { return _isCharge ? TestTime : 0; }
            }

            public double ChgAvgVolt
            {
                get { return _isCharge && CCap > 0 ? CEng / CCap : 0; }
            }

            public double DChgStartVolt
            {
                get { return _isDischarge ? StartVolt : 0; }
            }

            public double DChgEndVolt
            {
                get { return _isDischarge ? EndVolt : 0; }
            }

            public double DChgEndCurr
            {
                get { return _isDischarge ? EndCurr : 0; }
            }

            public double DChgTime
            {
                get { return _isDischarge ? TestTime : 0; }
            }

            public double DisAvgVolt
            {
                get { return _isDischarge && DCap > 0 ? DEng / DCap : 0; }
            }

            /// <summary>
            /// Splits the records of the file into steps: a new step starts where the step index
            /// of the records changes. The cycle fields (CycleID, LastStepCap,
            /// AccumulationCapInCycle) are filled by CycleParam.Statistics.
            /// </summary>
            public static List<StepParam> Statistics(IBTSFile file, Ndc.NdcFile.CycleStatisticsCnd cnd)
            {
                List<StepParam> list = new List<StepParam>();
                if (file == null)
                {
                    return list;
                }
                bool simAsDC = cnd != null && cnd.SysDa != null && cnd.SysDa.IsSimAsDC;
                bool oldTmpBuf = file.EnableTmpBuf;
                file.EnableTmpBuf = true;
                try
                {
                    StepParam step = null;
                    uint lastStepIndex = 0;
                    uint count = file.DataCount();
                    for (uint i = 1; i <= count; i++)
                    {
                        file.Seek(0, i);
                        if (!file.IsOK())
                        {
                            continue;
                        }
                        uint stepIndex = file.StepIndex();
                        if (step == null || stepIndex != lastStepIndex)
                        {
                            step = new StepParam();
                            step.Begin(file, list.Count + 1, simAsDC);
                            if (list.Count > 0)
                            {
                                StepParam pre = list[list.Count - 1];
                                step.LastStepTotalTime = pre.TotalTime;
                                step.TotalCCap = pre.TotalCCap;
                                step.TotalDCap = pre.TotalDCap;
                                step.TotalCEng = pre.TotalCEng;
                                step.TotalDEng = pre.TotalDEng;
                            }
                            list.Add(step);
                            lastStepIndex = stepIndex;
                        }
                        step.Add(file);
                    }
                }
                finally
                {
                    file.EnableTmpBuf = oldTmpBuf;
                }
                foreach (StepParam item in list)
                {
                    item.TotalCCap += item.CCap;
                    item.TotalDCap += item.DCap;
                    item.TotalCEng += item.CEng;
                    item.TotalDEng += item.DEng;
                    item.TotalCapacity = item.TotalCCap + item.TotalDCap;
                    item.TotalEnergy = item.TotalCEng + item.TotalDEng;
                }
                return list;
            }

            private void Begin(IBTSFile file, int stepIndex, bool simAsDC)
            {
                StepIndex = stepIndex;
                StepIndexInZwj = (int)file.StepIndex();
                StepID = file.StepID();
                _stepIDStr = file.StepIDStr() ?? string.Empty;
                StepTypee = (StepType.type)file.StepType();
                _isCharge = Common.StepType.IsCharge(StepTypee);
                _isDischarge = Common.StepType.IsDisCharge(StepTypee) || (simAsDC && IsSim(StepTypee));
                StartSeqID = file.SeqID();
                StartATime = file.ATime();
                StartVolt = file.Volt(Unit.UnitIndex.V);
                StartCurr = file.Curr(Unit.UnitIndex.A);
                MaxVolt = StartVolt;
                MinVolt = StartVolt;
            }

            private void Add(IBTSFile file)
            {
                DataCount++;
                double volt = file.Volt(Unit.UnitIndex.V);
                EndSeqID = file.SeqID();
                EndATime = file.ATime();
                EndVolt = volt;
                EndCurr = file.Curr(Unit.UnitIndex.A);
                EndPow = EndVolt * EndCurr;
                EndTemp = file.Temp();
                MaxVolt = Math.Max(MaxVolt, volt);
                MinVolt = Math.Min(MinVolt, volt);
                // The capacities and energies of a record count from the start of its step, so
                // the last record holds the step's values.
                CCap = file.CCap();
                DCap = file.DCap();
                CEng = file.CEng();
                DEng = file.DEng();
                Cap = CCap + DCap;
                Eng = CEng + DEng;
                TestTime = file.TestTime();
                TotalTime = LastStepTotalTime + TestTime;
            }

            internal static bool IsSim(StepType.type type)
            {
                return type == Common.StepType.type.SIM || type == Common.StepType.type.Sim
                    || type == Common.StepType.type.Simulate;
            }

            /// <summary>
            /// Part of the program step ID after the main ID: for "5-2-1" level 1 gives 2 and
            /// level 2 gives 1; 0 when the step has no such part.
            /// </summary>
            public int GetSubStepID(int level)
            {
                string[] parts = _stepIDStr.Split('-');
                int id;
                if (level > 0 && level < parts.Length && int.TryParse(parts[level], out id))
                {
                    return id;
                }
                return 0;
            }

            /// <summary>Voltage at the record where the step's capacity reaches half its final value.</summary>
            public double GetMidVolt(IBTSFile file)
            {
                return VoltAtCap(file, Cap * 0.5);
            }

            public double GetChgMidVolt(IBTSFile file)
            {
                return _isCharge ? GetMidVolt(file) : 0;
            }

            public double GetDChgMidVolt(IBTSFile file)
            {
                return _isDischarge ? GetMidVolt(file) : 0;
            }

            /// <summary>Voltage at the first record whose step capacity reaches cap (0 without records).</summary>
            internal double VoltAtCap(IBTSFile file, double cap)
            {
                if (file == null || DataCount == 0)
                {
                    return 0;
                }
                for (uint i = StartSeqID; i <= EndSeqID; i++)
                {
                    file.Seek(0, i);
                    if (file.IsOK() && file.CCap() + file.DCap() >= cap)
                    {
                        return file.Volt(Unit.UnitIndex.V);
                    }
                }
                return EndVolt;
            }

            /// <summary>
            /// Capacity of the constant-current part of the step: the capacity at the last record
            /// whose current is still within 1% of the current at the step start. A CC step gives
            /// its whole capacity, a CCCV step the part before the voltage hold.
            /// </summary>
            public double GetCCCap(Step step, IBTSFile file, double voltRange)
            {
                double ccTime;
                return GetCC(file, out ccTime);
            }

            /// <summary>Capacity and time (ms) of the constant-current part, see GetCCCap.</summary>
            internal double GetCC(IBTSFile file, out double ccTime)
            {
                ccTime = 0;
                if (file == null || DataCount == 0)
                {
                    return 0;
                }
                double cc = 0;
                double curr0 = Math.Abs(StartCurr);
                for (uint i = StartSeqID; i <= EndSeqID; i++)
                {
                    file.Seek(0, i);
                    if (!file.IsOK())
                    {
                        continue;
                    }
                    if (Math.Abs(file.Curr(Unit.UnitIndex.A)) < curr0 * 0.99)
                    {
                        break;
                    }
                    cc = file.CCap() + file.DCap();
                    ccTime = file.TestTime();
                }
                return cc;
            }

            /// <summary>
            /// Plateau capacity of the step: the capacity from the record where the voltage first
            /// comes down to platVolt + platRange (at once when platRange is 0) to the last record
            /// before it falls below platVolt. The time of that span goes to platTime (ms).
            /// </summary>
            internal double GetPlat(IBTSFile file, double platVolt, double platRange, out double platTime)
            {
                if (HavePlat && platVolt == _platVolt && platRange == _platRange)
                {
                    platTime = _platTime;
                    return _platCap;
                }
                double cap = 0;
                platTime = 0;
                if (file != null && DataCount > 0)
                {
                    bool started = platRange <= 0;
                    double startCap = 0;
                    double startTime = 0;
                    for (uint i = StartSeqID; i <= EndSeqID; i++)
                    {
                        file.Seek(0, i);
                        if (!file.IsOK())
                        {
                            continue;
                        }
                        double volt = file.Volt(Unit.UnitIndex.V);
                        double recCap = file.CCap() + file.DCap();
                        if (!started)
                        {
                            if (volt > platVolt + platRange)
                            {
                                continue;
                            }
                            started = true;
                            startCap = recCap;
                            startTime = file.TestTime();
                        }
                        if (volt < platVolt)
                        {
                            break;
                        }
                        cap = recCap - startCap;
                        platTime = file.TestTime() - startTime;
                    }
                }
                _platVolt = platVolt;
                _platRange = platRange;
                _platCap = cap;
                _platTime = platTime;
                HavePlat = true;
                return cap;
            }

            /// <summary>
            /// Super-capacitance of the step in F: the capacity that flowed while the voltage was
            /// between the low and the high voltage of the super-capacitor settings, divided by
            /// that voltage span. The settings come from the NdaxConfig when there is one.
            /// </summary>
            public double GetSupperCap(IBTSFile file, SystemDA sysDA, XmlNdaxConfig ndaxConfig)
            {
                double low;
                double high;
                GetSupCapVolt(sysDA, ndaxConfig, out low, out high);
                if (HaveSupCap && low == _supCapL && high == _supCapH)
                {
                    return _supCap;
                }
                double value = 0;
                if (file != null && DataCount > 0 && high > low)
                {
                    double capLow = double.NaN;
                    double capHigh = double.NaN;
                    for (uint i = StartSeqID; i <= EndSeqID; i++)
                    {
                        file.Seek(0, i);
                        if (!file.IsOK())
                        {
                            continue;
                        }
                        double volt = file.Volt(Unit.UnitIndex.V);
                        double cap = file.CCap() + file.DCap();
                        // Whichever bound the voltage crosses first marks the start, the other the end.
                        if (double.IsNaN(capLow) && (_isDischarge ? volt <= low : volt >= low))
                        {
                            capLow = cap;
                        }
                        if (double.IsNaN(capHigh) && (_isDischarge ? volt <= high : volt >= high))
                        {
                            capHigh = cap;
                        }
                    }
                    if (!double.IsNaN(capLow) && !double.IsNaN(capHigh))
                    {
                        // Ah to As: 3600.
                        value = Math.Abs(capHigh - capLow) * 3600 / (high - low);
                    }
                }
                _supCapL = low;
                _supCapH = high;
                _supCap = value;
                HaveSupCap = true;
                return value;
            }

            public string GetSupperCapStr(IBTSFile file, SystemDA sysDA, SystemUnit sysUnit, XmlNdaxConfig ndaxConfig)
            {
                double value = GetSupperCap(file, sysDA, ndaxConfig);
                return value.ToString("f3", CultureInfo.InvariantCulture);
            }

            internal static void GetSupCapVolt(SystemDA sysDA, XmlNdaxConfig ndaxConfig, out double low, out double high)
            {
                low = 0;
                high = 0;
                if (ndaxConfig != null)
                {
                    low = ToDouble(ndaxConfig.SupperCapL);
                    high = ToDouble(ndaxConfig.SupperCapH);
                }
                else if (sysDA != null)
                {
                    low = ToDouble(sysDA.SupperCapL);
                    high = ToDouble(sysDA.SupperCapH);
                }
            }

            /// <summary>The step's value for a step column, in base units; NaN for a column the
            /// step has no value for.</summary>
            public double GetValue(AxisType t)
            {
                switch (LayerColumn(t))
                {
                    case AxisType.StepID:
                    case AxisType.STEP_ID:
                    case AxisType.StepNo:
                        return StepID;
                    case AxisType.StepIndex:
                    case AxisType.T_StepIndex:
                        return StepIndex;
                    case AxisType.StepType:
                    case AxisType.STEP_TYPE:
                        return (double)StepTypee;
                    case AxisType.CycleID:
                    case AxisType.StepCycleID:
                        return CycleID;
                    case AxisType.Cap:
                    case AxisType.Capacity:
                    case AxisType.StepCap:
                    case AxisType.StepCapacity:
                        return Cap;
                    case AxisType.CCap:
                    case AxisType.ChargeCap:
                    case AxisType.StepChgCap:
                        return CCap;
                    case AxisType.DCap:
                    case AxisType.DisChargeCap:
                    case AxisType.StepDChgCap:
                        return DCap;
                    case AxisType.Eng:
                    case AxisType.Energy:
                    case AxisType.StepEnergy:
                        return Eng;
                    case AxisType.CEng:
                    case AxisType.ChargeEnergy:
                        return CEng;
                    case AxisType.DEng:
                    case AxisType.DchgEnergy:
                        return DEng;
                    case AxisType.StartVolt:
                    case AxisType.StartVoltage:
                    case AxisType.BeginVolt:
                        return StartVolt;
                    case AxisType.EndVolt:
                    case AxisType.EndVoltage:
                        return EndVolt;
                    case AxisType.StartCurr:
                    case AxisType.StartCurrent:
                        return StartCurr;
                    case AxisType.EndCurr:
                    case AxisType.EndCurrent:
                        return EndCurr;
                    case AxisType.MaxVolt:
                    case AxisType.MaxVoltage:
                    case AxisType.StepMaxVolt:
                        return MaxVolt;
                    case AxisType.MinVolt:
                    case AxisType.MinVoltage:
                    case AxisType.StepMinVolt:
                        return MinVolt;
                    case AxisType.EndTemp:
                        return EndTemp;
                    case AxisType.EndPow:
                        return EndPow;
                    case AxisType.StepTime:
                    case AxisType.TestTime:
                        return TestTime;
                    case AxisType.TotalTime:
                    case AxisType.StepTotalTime:
                        return TotalTime;
                    case AxisType.TotalCCap:
                        return TotalCCap;
                    case AxisType.TotalDCap:
                        return TotalDCap;
                    case AxisType.TotalCEng:
                        return TotalCEng;
                    case AxisType.TotalDEng:
                        return TotalDEng;
                    case AxisType.DataCount:
                        return DataCount;
                    default:
                        return double.NaN;
                }
            }

            /// <summary>The value of a step column in the display unit of the user (NaN when the
            /// step has no value for it).</summary>
            public double ToDisplayValue(AxisType t, SystemUnit sysUnit, XmlNdaxConfig ndaxConfig, Step step = null)
            {
                if (IsSpecific(t) && sysUnit != null)
                {
                    return ToDisplayRate(t == AxisType._SpecCap ? Cap : Eng, ndaxConfig, step, sysUnit, t == AxisType._SpecCap);
                }
                double value = GetValue(t);
                if (double.IsNaN(value) || IsPlainNumber(t) || sysUnit == null)
                {
                    return value;
                }
                return sysUnit.ToDisplayValue(value, UnitType(t));
            }

            /// <summary>The text of a step column as the tree grid and the exports show it.</summary>
            public string ToDisplayValueStr(AxisType t, SystemUnit sysUnit, bool addUnit, XmlNdaxConfig ndaxConfig = null, Step step = null)
            {
                if (t == AxisType.StepType || t == AxisType.StepState
                    || t == AxisType.STEP_TYPE)
                {
                    return Common.StepType.Text(StepTypee);
                }
                if (t == AxisType.STEP_ID_EMBED || t == AxisType.StepIDStr)
                {
                    return string.IsNullOrEmpty(_stepIDStr) ? StepID.ToString() : _stepIDStr;
                }
                double value = GetValue(t);
                if (double.IsNaN(value))
                {
                    return string.Empty;
                }
                if (IsPlainNumber(t) || sysUnit == null)
                {
                    return value.ToString(CultureInfo.InvariantCulture);
                }
                return sysUnit.ToDisplayValueStr(value, UnitType(t), 1000, addUnit);
            }

            internal static bool IsPlainNumber(AxisType t)
            {
                switch (t)
                {
                    case AxisType.StepID:
                    case AxisType.STEP_ID:
                    case AxisType.StepNo:
                    case AxisType.StepIndex:
                    case AxisType.T_StepIndex:
                    case AxisType.StepType:
                    case AxisType.STEP_TYPE:
                    case AxisType.CycleID:
                    case AxisType.StepCycleID:
                    case AxisType.DataCount:
                        return true;
                    default:
                        return false;
                }
            }

            internal void SetCycle(uint cycleID, double lastStepCap, double accumulationCap)
            {
                CycleID = cycleID;
                LastStepCap = lastStepCap;
                AccumulationCapInCycle = accumulationCap;
            }
        }

        /// <summary>A setting that may be kept as a number or as number text, as a double.</summary>
        internal static double ToDouble(object value)
        {
            if (value == null)
            {
                return 0;
            }
            string text = value as string;
            if (text != null)
            {
                double d;
                return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
            }
            return Convert.ToDouble(value, CultureInfo.InvariantCulture);
        }
    }
}
