/*
 * Writes the XML files that sit beside a test, and the .nda step records, then reads them back and
 * compares the fields. The constructor gives each test its own temporary folder, PathOf names
 * files inside it, and Dispose deletes the folder with everything in it. MakeStep builds a
 * two-step plan shared by the step tests: a constant-current discharge with limits, then a wait
 * control step, on a plan capacity of 2.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common;
using Common.Nda;
using Xunit;
using CycleMode = Common.Nda.Curve.CycleMode;
using NdaStepConv = Common.Nda.NdaStep.NdaStep;

namespace BTSDA.Tests
{
    /// <summary>
    /// The XML files beside a test (TestInfo, Step, NdaxConfig, VersionInfo) and the .nda step
    /// records, written and read back as BTSData and the windows use them.
    /// </summary>
    public class TestModelTests : IDisposable
    {
        /// <summary>
        /// A unique folder name for each test instance, so tests never share files.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "tm" + Guid.NewGuid().ToString("N"));

        public TestModelTests()
        {
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        private string PathOf(string name)
        {
            return Path.Combine(_dir, name);
        }

        private static Step MakeStep()
        {
            var cc = new StepItem { StepID = 1, StepTypee = StepType.type.CC_DCHG };
            // Limits and the range are stored as strings, and the asserts compare them as strings.
            cc.Limit.limitCurr = "1";
            cc.Limit.cutoffVolt = "2.75";
            cc.Prt.CurrRange = "10";
            var ctrl = new StepItem { StepID = 2, StepTypee = StepType.type.ctrl };
            ctrl.Limit.ctrlValue = new ControlStep { ControlType = ControlStep.CtrlType.Wait, WaitTime = 30 };
            // MultCap 2 is the capacity that GetRate divides the current by.
            return new Step { MultCap = "2", ListStep = new List<StepItem> { cc, ctrl } };
        }

        [Fact]
        public void TestInfoSavedIntoTheNdaxReadsBackForTheChannelInfoWindow()
        {
            // ChgParalRange 20 is read back through GetCurrRange.
            var chl = new Channel { SvrIP = "10.0.0.5", DevType = DevType.type.BTS610, DevID = 7, UnitID = 2, ChlID = 5, ChgParalRange = 20 };
            chl.ParallChls.Add(new Channel { ChlID = 6 });
            var info = new XmlTestInfo { Chl = chl, SN = "batch-1", Barcode = "BC01", StartTime = "2024-05-01 10:00", ModifyCount = 1 };
            info.ListMoveMaxSeqID.Add(1500);
            File.WriteAllText(PathOf("TestInfo.xml"), info.ToString());

            var read = new XmlTestInfo();
            Assert.True(read.LoadFile(PathOf("TestInfo.xml")));
            // Assert.Equal on object arrays compares each boxed element with its type, so the
            // expected values are cast to ushort, byte and float.
            Assert.Equal(new object[] { "10.0.0.5", DevType.type.BTS610, (ushort)7, (byte)2, 5, 20f, 6 }, new object[] { read.Chl.SvrIP,
                read.Chl.DevType, read.Chl.DevID, read.Chl.UnitID, read.Chl.ChlID, read.Chl.GetCurrRange(), read.Chl.ParallChls[0].ChlID });
            // ModifyIndex was never set and reads back as -1.
            Assert.Equal(new object[] { "batch-1", "BC01", "2024-05-01 10:00", 1, -1, 1500u },
                new object[] { read.SN, read.Barcode, read.StartTime, read.ModifyCount, read.ModifyIndex, read.ListMoveMaxSeqID.Single() });
        }

        [Fact]
        public void StepPlanSurvivesStepXmlAndGivesCRates()
        {
            File.WriteAllText(PathOf("Step.xml"), new XmlStep().GetStepStr(MakeStep(), "BTSDA test"));

            Step step = XmlStep.LoadStepFile(PathOf("Step.xml"), string.Empty);
            StepItem cc = step.ListStep[0];
            Assert.Equal(new[] { "1", "2.75", "10" }, new[] { cc.Limit.limitCurr, cc.Limit.cutoffVolt, cc.Prt.CurrRange });
            Assert.Equal(30, step.ListStep[1].Limit.ctrlValue.WaitTime);
            // 1 A on a nominal 2 Ah is 0.5 C; without a capacity there is no rate.
            Assert.Equal("0.5", step.GetRate(cc.Limit.limitCurr));
            Assert.Equal(string.Empty, new Step().GetRate("1"));
        }

        [Fact]
        public void NdaxConfigRuleChangeSurvivesSaveAndWinsOverTheStepPlan()
        {
            Step step = MakeStep();
            // The saved MultCap of 3 replaces the plan's 2 when both are given.
            new XmlNdaxConfig { CycleMode = CycleMode.DischargeFirst, RateType = Step.RateType.High, MultCap = "3" }.Save(PathOf("NdaxConfig.xml"));

            var read = new XmlNdaxConfig();
            Assert.True(read.LoadFile(PathOf("NdaxConfig.xml")));
            // A file written by Save does not read back as reset.
            Assert.Equal(new object[] { false, CycleMode.DischargeFirst, "3", Step.RateType.High },
                new object[] { read.IsReseted, read.CycleMode, XmlNdaxConfig.GetMultCap(read, step), XmlNdaxConfig.GetRateType(read, step) });
            // No settings (BTSData passes null for a reset file): the step plan's values.
            Assert.Equal("2", XmlNdaxConfig.GetMultCap(null, step));
        }

        [Fact]
        public void NdaStepRecordsKeepLimitsAndOnlyARangeOfTheirOwn()
        {
            var nda = new NdaStepConv();
            // Converts each step to a record, using 10 as the device range, and joins the records'
            // bytes into one buffer.
            byte[] bytes = nda.ChangeToNdaStepStruct(MakeStep(), 10, DevType.type.BTS610).SelectMany(r => StructChange.StructToBytes(r)).ToArray();

            // Reads the buffer back in the nda_step_N29_9 layout and converts it into a step plan.
            Step step = nda.ChangeFromNdaStep(StructChange.BytesToStruct<NdaStepConv.nda_step_N29_9>(bytes, 2), 0, DevType.type.BTS610);
            StepItem cc = step.ListStep[0];
            // limitVolt was never set, so it comes back empty.
            Assert.Equal(new[] { "1", "2.75", string.Empty }, new[] { cc.Limit.limitCurr, cc.Limit.cutoffVolt, cc.Limit.limitVolt });
            // The step ran in the device's range (10), so the record keeps none.
            Assert.Equal(string.Empty, cc.Prt.CurrRange);
            // The control step keeps its type through the record.
            Assert.Equal(StepType.type.ctrl, step.ListStep[1].StepTypee);
        }
    }
}
