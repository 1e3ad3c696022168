/*
 * Describes the settings of a test step for the step tables of reports: an enum of setting names,
 * the column lists of the DCIR and GITT reports, and two lookups that give each setting its column
 * title and its unit quantity. The two reports name the same setting differently (Id and stepID,
 * limitCap and capacity, limitTime and time), so both lookups map each such pair to one answer.
 */
using System.Collections.Generic;

namespace Common
{
    public class SysStepLimit
    {
        /// <summary>
        /// Members have no explicit values, so each one's number follows its position, and
        /// inserting a member shifts the numbers of all those after it. StepType and stepType
        /// differ only in case and are separate members.
        /// </summary>
        public enum type
        {
            auxRecord, auxTHLimit, auxTLLimit, auxVHLimit, auxVLLimit, auxVoltHighLmt, auxVoltLowLmt,
            capacity, capTransCV_CutoffRate, capTransCV_LimitRate, curr, currLimit, cutoffCurr,
            cutoffDV, cutoffRate, cutoffVolt, cycle, dv, energy, Id, impedance, limitCap, limitEng,
            limitIr, limitPow, limitTime, power, rangeCurr, rate, record1, record2, recordValue,
            ReservedInt, ReservedStr, stepAuxRecord, stepID, stepRecord, StepType, stepType,
            temperHighLmt, temperLowLmt, time, voltLimit
        }

        /// <summary>Columns of the step table in the DCIR report, in order.</summary>
        public static readonly List<type> ReportType = new List<type>
        {
            type.Id, type.StepType, type.limitTime, type.voltLimit, type.currLimit, type.cutoffCurr,
            type.capTransCV_LimitRate, type.capTransCV_CutoffRate, type.limitCap, type.limitEng,
            type.limitPow, type.limitIr, type.cutoffDV, type.recordValue, type.auxRecord,
            type.auxVHLimit, type.auxVLLimit, type.auxTHLimit, type.auxTLLimit
        };

        /// <summary>Columns of the step table in the GITT report, in order.</summary>
        public static readonly List<type> ReportTypeGitt = new List<type>
        {
            type.stepID, type.stepType, type.time, type.cycle, type.curr, type.rate, type.cutoffVolt,
            type.cutoffCurr, type.cutoffRate, type.capacity, type.energy, type.power, type.dv,
            type.impedance, type.stepRecord
        };

        /// <summary>The column title of a step setting.</summary>
        public static string Text(type t)
        {
            // Each DCIR-report name falls through to the same resource string as its GITT-report
            // counterpart, so both tables show one title for one setting.
            switch (t)
            {
                case type.Id:
                case type.stepID:
                    return Resource.Resource.stepID;
                case type.StepType:
                case type.stepType:
                    return Resource.Resource.stepType;
                case type.limitTime:
                case type.time:
                    return Resource.Resource.stepTime;
                case type.cycle:
                    return Resource.Resource.Cycle;
                case type.voltLimit:
                    return Resource.Resource.volt;
                case type.curr:
                case type.currLimit:
                    return Resource.Resource.curr;
                case type.cutoffVolt:
                    return Resource.Resource.cutoffVolt;
                case type.cutoffCurr:
                    return Resource.Resource.cutoffCurr;
                case type.capacity:
                case type.limitCap:
                    return Resource.Resource.cap;
                case type.energy:
                case type.limitEng:
                    return Resource.Resource.eng;
                case type.power:
                case type.limitPow:
                    return Resource.Resource.pow;
                case type.impedance:
                case type.limitIr:
                    return Resource.Resource.ir;
                // Every rate setting, the charge-to-CV rates included, shares the one ratio title.
                case type.rate:
                case type.cutoffRate:
                case type.capTransCV_LimitRate:
                case type.capTransCV_CutoffRate:
                    return Resource.Resource.ratio;
                case type.stepRecord:
                case type.recordValue:
                    return Resource.Resource.record;
                case type.auxVHLimit:
                    return Resource.Resource.prtAuxVoltH;
                case type.auxVLLimit:
                    return Resource.Resource.prtAuxVoltL;
                case type.auxTHLimit:
                    return Resource.Resource.prtAuxTempH;
                case type.auxTLLimit:
                    return Resource.Resource.prtAuxTempL;
                // Settings without a case get their enum name as title, which includes columns the
                // reports do list: Text(type.cutoffDV) and Text(type.auxRecord) return "cutoffDV"
                // and "auxRecord", and the GITT column dv shows "dv".
                default:
                    return t.ToString();
            }
        }

        /// <summary>The quantity of a step setting; Unit.Null for numbers, names and rates (C).</summary>
        public static Unit.type UnitType(type t)
        {
            // Uses the same pairing of DCIR and GITT names as Text, but covers a different set:
            // cutoffDV, dv and the aux voltage and temperature limits get a quantity here although
            // Text has no title of their own for some of them.
            switch (t)
            {
                // Both time settings are step durations, not times since the start of the test.
                case type.limitTime:
                case type.time:
                    return Unit.type.UT_STEP_TIME;
                case type.voltLimit:
                case type.cutoffVolt:
                case type.cutoffDV:
                case type.dv:
                case type.auxVHLimit:
                case type.auxVLLimit:
                case type.auxVoltHighLmt:
                case type.auxVoltLowLmt:
                    return Unit.type.UT_VOL;
                case type.curr:
                case type.currLimit:
                case type.cutoffCurr:
                case type.rangeCurr:
                    return Unit.type.UT_CURR;
                case type.capacity:
                case type.limitCap:
                    return Unit.type.UT_CAP;
                case type.energy:
                case type.limitEng:
                    return Unit.type.UT_ENG;
                case type.power:
                case type.limitPow:
                    return Unit.type.UT_POW;
                case type.impedance:
                case type.limitIr:
                    return Unit.type.UT_DC_IR;
                case type.auxTHLimit:
                case type.auxTLLimit:
                case type.temperHighLmt:
                case type.temperLowLmt:
                    return Unit.type.UT_TEMP;
                // IDs, step types, cycle counts, records, rates and the reserved fields all reach
                // this branch; for example UnitType(type.cutoffRate) and UnitType(type.cycle) both
                // return Unit.Null.
                default:
                    return Unit.Null;
            }
        }
    }
}
