using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;

namespace Common.Nda.NdaStep
{
    /// <summary>
    /// Converts between a step plan and the fixed-size step records of an .nda file (one
    /// nda_step_N29_9 per step; NdaFile reads and writes them with StructChange).
    /// </summary>
    public class NdaStep
    {
        /// <summary>
        /// One step in an .nda. Values are in base units; NaN means "not set".
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 1)]
        public struct nda_step_N29_9
        {
            public ushort wStepID;
            /// <summary>StepType.type of the step.</summary>
            public ushort wStepType;
            public double dLimitVolt;
            public double dLimitCurr;
            public double dLimitPow;
            public double dLimitTime;
            public double dLimitCap;
            public double dLimitEng;
            public double dCutoffVolt;
            public double dCutoffCurr;
            public double dPrtVoltH;
            public double dPrtVoltL;
            public double dPrtCurrH;
            public double dPrtCurrL;
            public double dRecordTime;
            public double dRecordVolt;
            public double dRecordCurr;
            /// <summary>Loop step: step to go back to, and how many times.</summary>
            public ushort wStartStepID;
            public uint dwCycleCount;
            /// <summary>Current range of the step; 0 for the device's range.</summary>
            public float fCurrRange;
        }

        /// <summary>Device the steps were written for.</summary>
        public DevType.type DevType { get; set; }

        /// <summary>
        /// The step plan of the records; steps without a range of their own get nMaxCurrRange
        /// (when above 0).
        /// </summary>
        public Step ChangeFromNdaStep(List<nda_step_N29_9> listNdaStep, int nMaxCurrRange, DevType.type devType)
        {
            DevType = devType;
            var step = new Step();
            foreach (nda_step_N29_9 nda in listNdaStep)
            {
                var item = new StepItem { StepID = nda.wStepID, StepTypee = (StepType.type)nda.wStepType };
                item.Limit.limitVolt = ToText(nda.dLimitVolt);
                item.Limit.limitCurr = ToText(nda.dLimitCurr);
                item.Limit.limitPow = ToText(nda.dLimitPow);
                item.Limit.limitTime = ToText(nda.dLimitTime);
                item.Limit.limitCap = ToText(nda.dLimitCap);
                item.Limit.limitEng = ToText(nda.dLimitEng);
                item.Limit.cutoffVolt = ToText(nda.dCutoffVolt);
                item.Limit.cutoffCurr = ToText(nda.dCutoffCurr);
                if (nda.wStartStepID > 0)
                {
                    item.Limit.startStepID = nda.wStartStepID.ToString();
                    item.Limit.cycleCount = nda.dwCycleCount.ToString();
                }
                item.Prt.prtVoltH = ToText(nda.dPrtVoltH);
                item.Prt.prtVoltL = ToText(nda.dPrtVoltL);
                item.Prt.prtCurrH = ToText(nda.dPrtCurrH);
                item.Prt.prtCurrL = ToText(nda.dPrtCurrL);
                item.Prt.recordTime = ToText(nda.dRecordTime);
                item.Prt.recordVolt = ToText(nda.dRecordVolt);
                item.Prt.recordCurr = ToText(nda.dRecordCurr);
                if (nda.fCurrRange > 0)
                {
                    item.Prt.CurrRange = nda.fCurrRange.ToString(CultureInfo.InvariantCulture);
                }
                else if (nMaxCurrRange > 0)
                {
                    item.Prt.CurrRange = nMaxCurrRange.ToString();
                }
                step.ListStep.Add(item);
            }
            return step;
        }

        /// <summary>
        /// The records of a step plan; a step's range is kept only when it differs from
        /// nCurrRange, the device's range.
        /// </summary>
        public List<nda_step_N29_9> ChangeToNdaStepStruct(Step step, int nCurrRange, DevType.type devType)
        {
            DevType = devType;
            var list = new List<nda_step_N29_9>();
            foreach (StepItem item in step.ListStep)
            {
                var nda = new nda_step_N29_9
                {
                    wStepID = (ushort)item.StepID,
                    wStepType = (ushort)item.StepTypee,
                    dLimitVolt = ToValue(item.Limit.limitVolt),
                    dLimitCurr = ToValue(item.Limit.limitCurr),
                    dLimitPow = ToValue(item.Limit.limitPow),
                    dLimitTime = ToValue(item.Limit.limitTime),
                    dLimitCap = ToValue(item.Limit.limitCap),
                    dLimitEng = ToValue(item.Limit.limitEng),
                    dCutoffVolt = ToValue(item.Limit.cutoffVolt),
                    dCutoffCurr = ToValue(item.Limit.cutoffCurr),
                    dPrtVoltH = ToValue(item.Prt.prtVoltH),
                    dPrtVoltL = ToValue(item.Prt.prtVoltL),
                    dPrtCurrH = ToValue(item.Prt.prtCurrH),
                    dPrtCurrL = ToValue(item.Prt.prtCurrL),
                    dRecordTime = ToValue(item.Prt.recordTime),
                    dRecordVolt = ToValue(item.Prt.recordVolt),
                    dRecordCurr = ToValue(item.Prt.recordCurr),
                    wStartStepID = (ushort)item.Limit.StartStepIDInt,
                    dwCycleCount = (uint)item.Limit.cycleCountInt
                };
                float fRange;
                if (float.TryParse(item.Prt.CurrRange, NumberStyles.Float, CultureInfo.InvariantCulture, out fRange) && fRange != nCurrRange)
                {
                    nda.fCurrRange = fRange;
                }
                list.Add(nda);
            }
            return list;
        }

        private static string ToText(double value)
        {
            return double.IsNaN(value) ? string.Empty : value.ToString("R", CultureInfo.InvariantCulture);
        }

        private static double ToValue(string text)
        {
            double value;
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : double.NaN;
        }
    }
}
