/*
 * Checks that SysConfigParam settings survive a save and a load, and that a missing or partly
 * broken settings file falls back to the defaults key by key. It also checks two SystemDA helpers.
 * The constructor points XDG_CONFIG_HOME at a new temporary folder before each test. Dispose
 * restores the old value and deletes the folder, so every test starts with no saved file. Load
 * builds a new object and reads the file back, as a fresh start of the program would.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using Common;
using Xunit;
using AxisType = Common.Nda.Curve.AxisType;
using CycleMode = Common.Nda.Curve.CycleMode;

namespace BTSDA.Tests
{
    /// <summary>
    /// SysConfigParam saved and read back as the program does, with the user's settings folder
    /// (XDG_CONFIG_HOME under Mono) moved to a temporary folder.
    /// </summary>
    public class SysConfigTests : IDisposable
    {
        /// <summary>
        /// A unique folder for each test instance, so no test sees another's saved file.
        /// </summary>
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "SysConfigTests-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Field initializers run before the constructor body, so this holds the value from before
        /// the constructor changes it.
        /// </summary>
        private readonly string _oldConfigHome = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

        public SysConfigTests()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _dir);
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", _oldConfigHome);
            if (Directory.Exists(_dir))
            {
                // Deletes recursively, together with the BTSDA subfolder and the settings file
                // that Save created.
                Directory.Delete(_dir, true);
            }
        }

        private static SysConfigParam Load()
        {
            var config = new SysConfigParam();
            config.Load();
            return config;
        }

        [Fact]
        public void ChangedSettingsSurviveSaveAndLoad()
        {
            var saved = new SysConfigParam();
            // Saved twice: list entries removed in between do not come back.
            saved.SysDA.ListHideDbcSignal.AddRange(new[] { new[] { "BMS", "Volt" }, new[] { "BMS", "Curr" } });
            // This first save writes two hidden signals, which the clear below removes before the
            // second save.
            saved.Save();
            saved.SysDA.ListHideDbcSignal.Clear();
            saved.SysUnit.Volt = 3;
            // DqDV differs from DQDV only in case.
            saved.SysDA.ListCycleDisplay = new List<AxisType> { AxisType.DCap, AxisType.CycleID, AxisType.DqDV };
            saved.SysDA.CycleLayerColor = Color.FromArgb(10, 20, 30);
            // A custom mode with a start step and a step range, compared field by field after
            // loading through Equal.
            saved.SysDA.CycleMode = new SysCycleMode { CycleMode = CycleMode.UASER_DEFINE, CycleModeStartStep = 3, CycleModeStepRange = 4 };
            // A per-channel entry whose key joins the channel's address parts with underscores.
            saved.SysDA.DicCycleMode["127.0.0.1_0_1_1_2"] = new SysCycleMode { CycleMode = CycleMode.DISCHARGE_CHARGE };
            // The signal name contains the pipe that joins group and name in the file (as in
            // 0=BMS|Volt in the broken-file test), so the round trip must keep the name whole.
            saved.SysDA.ListHideDbcSignal.Add(new[] { "BMS", "Cell|1 %" });
            // Saved with a third value of 7, and found after loading with an item built from only
            // the first two values.
            saved.SysDA.ListHideAuxData.Add(new AuxDataTypeItem(AuxDataType.type.Temp, 42, 7));
            // The default first curve has two Y lines, as the defaults test asserts, so one is
            // left.
            saved.SysDA.ListCurve[0].ListYLine.RemoveAt(1);
            saved.sysSet.DicProcessV1_DCIR["T1"] = new Common.SysSet.DcrCndParam { T = Common.SysSet.DcrCndParam.type.t_Time, N = 500 };
            saved.Save();

            SysConfigParam loaded = Load();
            Assert.Equal(3, loaded.SysUnit.Volt);
            Assert.Equal(saved.SysDA.ListCycleDisplay, loaded.SysDA.ListCycleDisplay);
            Assert.Equal(saved.SysDA.CycleLayerColor.ToArgb(), loaded.SysDA.CycleLayerColor.ToArgb());
            Assert.True(saved.SysDA.CycleMode.Equal(loaded.SysDA.CycleMode));
            Assert.Equal(CycleMode.DISCHARGE_CHARGE, loaded.SysDA.DicCycleMode["127.0.0.1_0_1_1_2"].CycleMode);
            // Only the entry added after the first save remains, which shows that the file's list
            // is replaced and not merged.
            Assert.Equal(new[] { "BMS", "Cell|1 %" }, Assert.Single(loaded.SysDA.ListHideDbcSignal));
            Assert.True(SystemDA.Contains(loaded.SysDA.ListHideAuxData, new AuxDataTypeItem(AuxDataType.type.Temp, 42)));
            Assert.Single(loaded.SysDA.ListCurve[0].ListYLine);
            Assert.Equal(500u, loaded.sysSet.DicProcessV1_DCIR["T1"].N);
        }

        [Fact]
        public void MissingFileGivesTheDefaults()
        {
            SysConfigParam loaded = Load();
            var defaults = new SysConfigParam();
            Assert.Contains(AxisType.CycleID, loaded.SysDA.ListCycleDisplay);
            Assert.Equal(defaults.SysDA.ListDetailDisplay, loaded.SysDA.ListDetailDisplay);
            Assert.Equal(CycleMode.GENERAL, loaded.SysDA.CycleMode.CycleMode);
            // A new default object is the reference, so the expected values follow the class's own
            // defaults.
            Assert.Equal(2, loaded.SysDA.ListCurve[0].ListYLine.Count);
            Assert.Equal(defaults.SysUnit.Volt, loaded.SysUnit.Volt);
        }

        [Fact]
        public void BrokenFileKeepsTheGoodKeys()
        {
            Directory.CreateDirectory(Path.Combine(_dir, "BTSDA"));
            // The file mixes bad lines with good ones: a header without its closing bracket, a
            // number field holding a word, an unknown axis name, and an unknown mode name.
            File.WriteAllLines(Path.Combine(_dir, "BTSDA", "SysConfigParam.iconf"), new[]
            {
                "[SysDA", "[SysDA]", "CycleLayerColor=Red", "ExcelMaxRow=many", "ListCycleDisplay=CycleID|NoSuchAxis",
                "[SysDAListHideDbcSignal]", "0=BMS|Volt", "[SysDADicCycleMode]", "a=Nope,1,2", "b=UASER_DEFINE,5,6"
            });

            SysConfigParam loaded = Load();
            var defaults = new SystemDA();
            // The color is read by its name.
            Assert.Equal(Color.Red.ToArgb(), loaded.SysDA.CycleLayerColor.ToArgb());
            // A number field holding a word keeps its default.
            Assert.Equal(defaults.ExcelMaxRow, loaded.SysDA.ExcelMaxRow);
            // A list with an unknown axis name loads as the default list.
            Assert.Equal(defaults.ListCycleDisplay, loaded.SysDA.ListCycleDisplay);
            Assert.Single(loaded.SysDA.ListHideDbcSignal);
            // The entry with an unknown mode name is dropped, while entry b still loads with start
            // step 5.
            Assert.False(loaded.SysDA.DicCycleMode.ContainsKey("a"));
            Assert.Equal(5, loaded.SysDA.DicCycleMode["b"].CycleModeStartStep);
        }

        [Fact]
        public void ChannelCycleModeOverridesTheCommonOne()
        {
            var sysDa = new SystemDA();
            var chl = new Channel { SvrIP = "127.0.0.1", DevID = 1, UnitID = 1, ChlID = 2 };
            // The key is the server, the device type, the device ID, the unit and the channel,
            // joined by underscores.
            sysDa.DicCycleMode["127.0.0.1_" + chl.DevType + "_1_1_2"] = new SysCycleMode { CycleMode = CycleMode.DISCHARGE_CHARGE };
            Assert.Equal(CycleMode.DISCHARGE_CHARGE, sysDa.GetCycleMode(chl).CycleMode);
            chl.ChlID = 3;
            // A channel without its own entry gets the common mode, GENERAL by default.
            Assert.Equal(CycleMode.GENERAL, sysDa.GetCycleMode(chl).CycleMode);
        }

        [Fact]
        public void ColumnsFollowTheUsersOrderAndNewOnesComeLast()
        {
            var listAll = new List<AxisType> { AxisType.CycleID, AxisType.CCap, AxisType.DCap, AxisType.EngEff };
            var listOrder = new List<AxisType> { AxisType.DCap, AxisType.Volt, AxisType.CycleID };
            // Volt is dropped because listAll lacks it. CCap and EngEff, missing from the user's
            // order, follow in listAll's order.
            Assert.Equal(new List<AxisType> { AxisType.DCap, AxisType.CycleID, AxisType.CCap, AxisType.EngEff },
                SystemDA.GetAllAxis(listOrder, listAll));
        }
    }
}
