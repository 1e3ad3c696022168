/*
 * Holds export column switches for GITT results and a per-point record built from three
 * consecutive test steps: a first step, a current step and a closing step. SetStepValue copies
 * step IDs, types, cumulative times, voltages and capacities into that record, and MakeGitt then
 * derives one value from those voltages and the current step's duration. SetStepValue must run
 * before MakeGitt, because MakeGitt reads Volt0–Volt3 and CCTime. D and LgD only read what
 * MakeGitt stored. IsValidStepTeam is static and lets a caller check a step triple's types before
 * building a point from it.
 */
using Common;
using static Common.Nda.Curve;
using System;
using System.Collections.Generic;
using System.Drawing;

namespace BTSDALib.GITT
{
    #region Export Config

    /// <summary>
    /// Export过渡参数
    /// </summary>
    public class GittExportConfig
    {
        /// <summary>
        /// Every column switch starts as true, so a fresh config exports every column.
        /// </summary>
        private bool _index = true;
        private bool _seqID = true;
        private bool _totalTime = true;
        private bool _D = true;
        private bool _curve = true;
        private bool _volt = true;
        private bool _stepType = true;
        private bool _capRate = true;
        private bool _LgD = true;
        private bool _chlInfo = true;
        /// <summary>
        /// Both lists start empty, not null, but their setters accept any list, including null.
        /// </summary>
        private List<string> _listDir = new List<string>();
        private List<string> _listFileName = new List<string>();
        private bool _openWhenExported = true;

        /// <summary>
        /// Each exported option carries IniConventionalAttributes, while ParamCount below carries
        /// IniNotProcessedAttributes instead.
        /// </summary>
        [IniConventionalAttributes]
        public bool Index
        {
            get { return _index; }
            set { _index = value; }
        }

        [IniConventionalAttributes]
        public bool SeqID
        {
            get { return _seqID; }
            set { _seqID = value; }
        }

        [IniConventionalAttributes]
        public bool TotalTime
        {
            get { return _totalTime; }
            set { _totalTime = value; }
        }

        [IniConventionalAttributes]
        public bool D
        {
            get { return _D; }
            set { _D = value; }
        }

        [IniConventionalAttributes]
        public bool Curve
        {
            get { return _curve; }
            set { _curve = value; }
        }

        [IniConventionalAttributes]
        public bool Volt
        {
            get { return _volt; }
            set { _volt = value; }
        }

        [IniConventionalAttributes]
        public bool StepType
        {
            get { return _stepType; }
            set { _stepType = value; }
        }

        [IniConventionalAttributes]
        public bool CapRate
        {
            get { return _capRate; }
            set { _capRate = value; }
        }

        [IniConventionalAttributes]
        public bool LgD
        {
            get { return _LgD; }
            set { _LgD = value; }
        }

        [IniConventionalAttributes]
        public bool ChlInfo
        {
            get { return _chlInfo; }
            set { _chlInfo = value; }
        }

        [IniConventionalAttributes]
        public List<string> ListDir
        {
            get { return _listDir; }
            set { _listDir = value; }
        }

        [IniConventionalAttributes]
        public List<string> ListFileName
        {
            get { return _listFileName; }
            set { _listFileName = value; }
        }

        [IniConventionalAttributes]
        public bool OpenWhenExported
        {
            get { return _openWhenExported; }
            set { _openWhenExported = value; }
        }

        [IniNotProcessedAttributes]
        public int ParamCount
        {
            // Counts only eight switches: Index, SeqID, StepType, TotalTime, Volt, CapRate, D and
            // LgD. Curve, ChlInfo, OpenWhenExported and the two lists never add to it, so the
            // result runs from 0 to 8. With all defaults it is 8, and turning off Volt and LgD
            // gives 6.
            get
            {
                int cnt = 0;
                if (Index)
                {
                    cnt++;
                }
                if (SeqID)
                {
                    cnt++;
                }
                if (StepType)
                {
                    cnt++;
                }
                if (TotalTime)
                {
                    cnt++;
                }
                if (Volt)
                {
                    cnt++;
                }
                if (CapRate)
                {
                    cnt++;
                }
                if (D)
                {
                    cnt++;
                }
                if (LgD)
                {
                    cnt++;
                }
                return cnt;
            }
        }
    }

    #endregion Export Config

    /// <summary>
    /// 单点GITT参数
    /// </summary>
    public class GittParam
    {
        /// <summary>
        /// Only MakeGitt writes this, so it stays 0 until MakeGitt completes with a defined
        /// condition type.
        /// </summary>
        private float _gitt = 0;

        /// <summary>
        /// Defaults to white for every new point.
        /// </summary>
        public Color BackColor { get; set; } = Color.White;

        /// <summary>
        /// 步1结束SeqID
        /// </summary>
        public uint SeqID0 { get; set; }

        /// <summary>
        /// 步1结束的步号
        /// </summary>
        public int StepID0 { get; set; }

        /// <summary>
        /// 步1类型
        /// </summary>
        public StepType.type StepType0 { get; set; }

        /// <summary>
        /// 步1总时间
        /// </summary>
        public double Time0 { get; set; }

        /// <summary>
        /// 步1结束电压
        /// </summary>
        public double Volt0 { get; set; }

        /// <summary>
        /// 步1结束电量
        /// </summary>
        public double Cap0 { get; set; }

        /// <summary>
        /// 步2初始SeqID
        /// </summary>
        public uint SeqID1 { get; set; }

        /// <summary>
        /// 步2的步号
        /// </summary>
        public int StepID1 { get; set; }

        /// <summary>
        /// 步2的类型
        /// </summary>
        public StepType.type StepType1 { get; set; }

        /// <summary>
        /// 步2初始总时间
        /// </summary>
        public double Time1 { get; set; }

        /// <summary>
        /// 步2初始电压
        /// </summary>
        public double Volt1 { get; set; }

        /// <summary>
        /// 步2初始的电量
        /// </summary>
        public double Cap1 { get; set; }

        /// <summary>
        /// 步2结束SeqID
        /// </summary>
        public uint SeqID2 { get; set; }

        /// <summary>
        /// 步2结束的步号
        /// </summary>
        public int StepID2 { get; set; }

        /// <summary>
        /// 步2类型
        /// </summary>
        public StepType.type StepType2 { get; set; }

        /// <summary>
        /// 步2结束的总时间
        /// </summary>
        public double Time2 { get; set; }

        /// <summary>
        /// 步2结束的电压
        /// </summary>
        public double Volt2 { get; set; }

        /// <summary>
        /// 步2结束的电量
        /// </summary>
        public double Cap2 { get; set; }

        /// <summary>
        /// 步3结束SeqID
        /// </summary>
        public uint SeqID3 { get; set; }

        /// <summary>
        /// 步3结束的步号
        /// </summary>
        public int StepID3 { get; set; }

        /// <summary>
        /// 步3的类型
        /// </summary>
        public StepType.type StepType3 { get; set; }

        /// <summary>
        /// 步3的总时间
        /// </summary>
        public double Time3 { get; set; }

        /// <summary>
        /// 步3结束的电压
        /// </summary>
        public double Volt3 { get; set; }

        /// <summary>
        /// 步3结束的电量
        /// </summary>
        public double Cap3 { get; set; }

        /// <summary>
        /// 步2的时长的s
        /// </summary>
        public double CCTime { get; set; }

        /// <summary>
        /// 循环号
        /// </summary>
        public uint CycleID { get; set; }

        /// <summary>
        /// Read-only view of the stored value, with no setter, so MakeGitt is the only way to
        /// change it.
        /// </summary>
        public float D
        {
            get { return _gitt; }
        }

        public float LgD
        {
            // Math.Log10 of 0 gives negative infinity and of a negative value gives NaN, so before
            // MakeGitt this property returns negative infinity.
            get
            {
                return (float)Math.Log10(_gitt);
            }
        }

        /// <summary>
        /// Times and capacities are cumulative: each step's own TestTime or Cap is added to the
        /// running LastStepTotalTime or LastStepCap. For example, LastStepTotalTime 100 and
        /// TestTime 30 give Time0 = 130. No argument is checked for null.
        /// </summary>
        public void SetStepValue(StepParam step1, StepParam step2, StepParam step3)
        {
            SeqID0 = step1.EndSeqID;
            StepID0 = (int)step1.StepID;
            StepType0 = step1.StepTypee;
            Time0 = step1.LastStepTotalTime + step1.TestTime;
            Volt0 = step1.EndVolt;
            Cap0 = step1.LastStepCap + step1.Cap;

            // The start of step 2 uses the running totals alone, before step 2's own time and
            // capacity are added.
            SeqID1 = step2.StartSeqID;
            StepID1 = (int)step2.StepID;
            StepType1 = step2.StepTypee;
            Time1 = step2.LastStepTotalTime;
            Volt1 = step2.StartVolt;
            Cap1 = step2.LastStepCap;

            SeqID2 = step2.EndSeqID;
            StepID2 = (int)step2.StepID;
            StepType2 = step2.StepTypee;
            Time2 = step2.LastStepTotalTime + step2.TestTime;
            Volt2 = step2.EndVolt;
            Cap2 = step2.LastStepCap + step2.Cap;
            // This is step 2's own duration, not a cumulative time, and MakeGitt divides by it
            // after converting it to seconds.
            CCTime = step2.TestTime;

            SeqID3 = step3.EndSeqID;
            StepID3 = (int)step3.StepID;
            StepType3 = step3.StepTypee;
            Time3 = step3.LastStepTotalTime + step3.TestTime;
            Volt3 = step3.EndVolt;
            Cap3 = step3.LastStepCap + step3.Cap;

            // The cycle number comes from step 1 only, even if steps 2 or 3 report another.
            CycleID = step1.CycleID;
        }

        public void MakeGitt(GittCondition cnd)
        {
            // An undefined condition leaves the previous result untouched rather than resetting it
            // to zero.
            if (cnd.T == GittCondition.type.Undefine)
            {
                return;
            }

            // This is the voltage gap between the end of step 1 and the end of step 3, taken as an
            // absolute value and converted to mV.
            double v1 = SystemUnit.ToDisplayValue(Math.Abs(Volt0 - Volt3), Common.Unit.UnitIndex.mV);

            // This is the absolute voltage change across step 2, from its start to its end,
            // converted to mV.
            double v2 = SystemUnit.ToDisplayValue(Math.Abs(Volt1 - Volt2), Common.Unit.UnitIndex.mV);

            // Computes GittScale divided by CCTime in seconds, times the square of v1/v2. For
            // example, GittScale 1, CCTime 10 s, v1 5 mV and v2 10 mV give 1 / 10 × 0.25 = 0.025.
            // If the converted v2 or time is zero, the double division yields infinity or NaN
            // instead of throwing.
            _gitt = (float)(cnd.GittScale / SystemUnit.ToDisplayValue(CCTime, Common.Unit.UnitIndex.Sec) * Math.Pow(v1 / v2, 2));
        }

        /// <summary>
        /// 根据参数计算一个点是不是合理的GITT：Step1: REST; Step2: CC或CC_DChg; Step3: REST;
        /// </summary>
        public static bool IsValidStepTeam(StepType.type t1, StepType.type t2, StepType.type t3)
        {
            // Only two triples pass: REST, CC, REST and REST, CC_DChg, REST. Any other type in any
            // position, such as CC first, returns false.
            if (t1 == StepType.type.REST && t2 == StepType.type.CC && t3 == StepType.type.REST)
            {
                return true;
            }
            else if (t1 == StepType.type.REST && t2 == StepType.type.CC_DChg && t3 == StepType.type.REST)
            {
                return true;
            }

            return false;
        }
    }
}
