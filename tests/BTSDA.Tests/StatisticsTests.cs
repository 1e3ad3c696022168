/*
 * Runs CycleParam.Statistics over synthetic files and checks how the records are grouped into
 * cycles and steps. MakeFile builds eight records per cycle and wraps them in a RealProxy. Every
 * IBTSFile call then goes through Records.Invoke, which answers from the record under a one-based
 * cursor that Seek moves. The tests cover grouping by the records' cycle ID, charge-first grouping
 * of records that all carry cycle 1, and an empty file.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Proxies;
using Common;
using Common.Nda;
using Common.Ndc;
using Xunit;
using static Common.Nda.Curve;

namespace BTSDA.Tests
{
    /// <summary>
    /// Cycle and step statistics over a synthetic test: per cycle a CC charge (3 records), a rest
    /// (2) and a CC discharge (3), read through a record cursor over an array.
    /// </summary>
    public class StatisticsTests
    {
        /// <summary>IBTSFile over an array of records (cycle, step index, type, volt, curr, ccap,
        /// dcap); members the statistics do not read return their default.</summary>
        private class Records : RealProxy
        {
            /// <summary>
            /// Each array holds cycle, step index, step type, volt, curr, ccap and dcap, in that
            /// order.
            /// </summary>
            private readonly List<double[]> _rec;
            /// <summary>
            /// One-based cursor. A value of 0, or one past the end, means there is no current
            /// record.
            /// </summary>
            private long _pos;

            public Records(List<double[]> rec) : base(typeof(IBTSFile))
            {
                _rec = rec;
            }

            public override IMessage Invoke(IMessage msg)
            {
                var call = (IMethodCallMessage)msg;
                // The current record, or null when the cursor is outside 1 to Count, in which case
                // IsOK reports false.
                double[] r = _pos >= 1 && _pos <= _rec.Count ? _rec[(int)_pos - 1] : null;
                object ret = null;
                switch (call.MethodName)
                {
                    // The position is taken from Seek's second argument; the first argument is not
                    // read.
                    case "Seek": _pos = (long)call.Args[1]; break;
                    case "IsOK": ret = r != null; break;
                    case "DataCount": ret = _rec.Count; break;
                    // The sequence ID is the cursor itself, so record n has sequence ID n.
                    case "SeqID": ret = _pos; break;
                    case "CycleID": ret = r[0]; break;
                    case "StepIndex": ret = r[1]; break;
                    // StepID and StepIndex both answer with the step column.
                    case "StepID": ret = r[1]; break;
                    case "StepType": ret = r[2]; break;
                    case "Volt": ret = r[3]; break;
                    case "Curr": ret = r[4]; break;
                    case "CCap": ret = r[5]; break;
                    case "DCap": ret = r[6]; break;
                    // Every record reports the same test time of 1000.
                    case "TestTime": ret = 1000; break;
                }
                Type type = ((System.Reflection.MethodInfo)call.MethodBase).ReturnType;
                if (ret != null)
                {
                    // Converts the value to the called member's return type, and enums through
                    // their integer value. This lets the doubles in the arrays answer uint, int
                    // and enum members.
                    ret = type.IsEnum ? Enum.ToObject(type, Convert.ToInt32(ret)) : Convert.ChangeType(ret, type);
                }
                else if (type.IsValueType && type != typeof(void))
                {
                    // Any value-type member not handled above gets its default, and any
                    // reference-type member gets null.
                    ret = Activator.CreateInstance(type);
                }
                return new ReturnMessage(ret, null, 0, call.LogicalCallContext, call);
            }
        }

        private static IBTSFile MakeFile(int cycles, bool numberCycles)
        {
            var rec = new List<double[]>();
            // Step types are stored as doubles in the arrays, and Invoke turns them back into the
            // enum.
            double chg = (double)StepType.type.CC_CHG, rest = (double)StepType.type.REST, dchg = (double)StepType.type.CC_DCHG;
            for (int c = 0; c < cycles; c++)
            {
                // Without numbering, every cycle reports ID 1, while step indexes keep counting: 1
                // to 3, then 4 to 6, then 7 to 9.
                double id = numberCycles ? c + 1 : 1, step = c * 3 + 1;
                // Discharge capacity 0.9 Ah of 1.0 Ah charged: 90% efficiency.
                for (int i = 1; i <= 3; i++) rec.Add(new[] { id, step, chg, 3.6 + 0.1 * i, 1.0, i / 3.0, 0 });
                for (int i = 1; i <= 2; i++) rec.Add(new[] { id, step + 1, rest, 3.9, 0, 0, 0 });
                // The discharge current is negative, and DCap rises by 0.3 per record to 0.9,
                // against a charge CCap that reaches 1.0.
                for (int i = 1; i <= 3; i++) rec.Add(new[] { id, step + 2, dchg, 3.8 - 0.1 * i, -1.0, 0, 0.3 * i });
            }
            return (IBTSFile)new Records(rec).GetTransparentProxy();
        }

        [Fact]
        public void GeneralModeGroupsTheStepsByTheRecordsCycleID()
        {
            // The default condition groups records by their own cycle ID.
            var cycles = CycleParam.Statistics(MakeFile(3, true), new NdcFile.CycleStatisticsCnd());

            Assert.Equal(3, cycles.Count);
            Assert.Equal(new uint[] { 1, 2, 3 }, cycles.ConvertAll(c => c.CycleID).ToArray());
            CycleParam second = cycles[1];
            Assert.Equal(new[] { StepType.type.CC_CHG, StepType.type.REST, StepType.type.CC_DCHG },
                second.ListStep.ConvertAll(s => s.StepTypee).ToArray());
            // The second cycle occupies records 9 to 16, the second block of eight.
            Assert.Equal(9u, second.StartSeqID);
            Assert.Equal(16u, second.EndSeqID);
            Assert.Equal(1.0, second.CCap, 6);
            Assert.Equal(0.9, second.DCap, 6);
            // Efficiency is 0.9 / 1.0 = 90%. Passing true gives the inverse, 1.0 / 0.9 = 111.111%.
            Assert.Equal(90.0, second.GetChgDchgEff(false), 6);
            Assert.Equal(111.111, second.GetChgDchgEff(true), 3);
            // The rest before the discharge and the time before the cycle (3 steps of 1 s).
            Assert.True(second.HaveRestEndVoltDchg);
            Assert.Equal(3000.0, second.ListStep[0].LastStepTotalTime);
            // Accumulated capacity: the discharge step follows 1.0 Ah of charge in its cycle.
            Assert.Equal(1.0, second.ListStep[2].LastStepCap, 6);
            Assert.Equal(1.9, second.ListStep[2].AccumulationCapInCycle, 6);
            Assert.Equal(3.6, second.GetMidVolt(MakeFile(3, true)), 6);
        }

        [Fact]
        public void ChargeFirstModeStartsACycleAtEachChargeAfterADischarge()
        {
            // Charge-discharge mode opens a new cycle at each charge that follows a discharge,
            // whatever the records' cycle ID says.
            var cnd = new NdcFile.CycleStatisticsCnd { CycleMode = new SysCycleMode { CycleMode = CycleMode.CHARGE_DISCHARGE } };

            var cycles = CycleParam.Statistics(MakeFile(3, false), cnd);

            Assert.Equal(3, cycles.Count);
            Assert.All(cycles, c => Assert.Equal(3, c.ListStep.Count));
            // The records' own cycle ID stays 1 in every grouped cycle.
            Assert.Equal(new uint[] { 1, 1, 1 }, cycles.ConvertAll(c => c.RealCycleID).ToArray());
            // The third cycle begins at step index 7, the charge of the third block.
            Assert.Equal(7, cycles[2].ListStep[0].StepIndex);
        }

        [Fact]
        public void AnEmptyFileHasNoCycles()
        {
            // With zero cycles the cursor finds no record and the list is empty.
            Assert.Empty(CycleParam.Statistics(MakeFile(0, true), new NdcFile.CycleStatisticsCnd()));
        }
    }
}
