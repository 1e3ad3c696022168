namespace Common
{
    public class SysStepLimit
    {
        public enum type
        {
            auxRecord, auxTHLimit, auxTLLimit, auxVHLimit, auxVLLimit, auxVoltHighLmt, auxVoltLowLmt,
            capacity, capTransCV_CutoffRate, capTransCV_LimitRate, curr, currLimit, cutoffCurr,
            cutoffDV, cutoffRate, cutoffVolt, cycle, dv, energy, Id, impedance, limitCap, limitEng,
            limitIr, limitPow, limitTime, power, rangeCurr, rate, record1, record2, recordValue,
            ReservedInt, ReservedStr, stepAuxRecord, stepID, stepRecord, StepType, stepType,
            temperHighLmt, temperLowLmt, time, voltLimit
        }
    }
}
