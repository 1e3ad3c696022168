using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using Common;
using Xunit;

namespace BTSDA.Tests
{
    public class SettingsTests : IDisposable
    {
        private readonly string _dir = Path.Combine(Path.GetTempPath(), "SettingsTests-" + Guid.NewGuid().ToString("N"));

        public enum Mode
        {
            First,
            Second
        }

        /// <summary>
        /// Marked like the first commit's settings classes, e.g. GittConfig and ReportCycleRange.
        /// </summary>
        public class TestConfig
        {
            [IniConventionalAttributes]
            public string Name { get; set; } = "default";
            [IniConventionalAttributes]
            public double Factor { get; set; } = 1;
            [IniConventionalAttributes]
            public bool Enabled { get; set; }
            [IniConventionalAttributes]
            public Mode Modee { get; set; }
            [IniConventionalAttributes]
            public Color CurveColor { get; set; } = Color.Black;
            [IniConventionalAttributes]
            public List<uint> ListCycle { get; set; } = new List<uint>();
            [IniConventionalAttributes]
            public List<string> ListDir { get; set; } = new List<string>();
            [IniConventionalAttributes]
            public Dictionary<Mode, string> DicName { get; set; } = new Dictionary<Mode, string>();
            [IniSpecialAttributes]
            public List<string> ListHead { get; set; } = new List<string>();
            [IniNotProcessedAttributes]
            public int Temp { get; set; }

            internal void SaveSpecial(TestConfig config, PropertyInfo pinfo, object obj, string path)
            {
                ComSaveIni.Clear(path, "Sys" + pinfo.Name);
                for (int i = 0; i < config.ListHead.Count; i++)
                {
                    ComSaveIni.WriteIniToDic(path, "Sys" + pinfo.Name, i.ToString(), config.ListHead[i]);
                }
            }

            internal void LoadSpecial(TestConfig config, PropertyInfo pinfo, string str, string path)
            {
                foreach (string key in IniAttribute.ReadAllKeys("Sys" + pinfo.Name))
                {
                    config.ListHead.Add(IniAttribute.Read("Sys" + pinfo.Name, key, ""));
                }
            }
        }

        public void Dispose()
        {
            if (Directory.Exists(_dir))
            {
                Directory.Delete(_dir, true);
            }
        }

        private TestConfig Load(string path)
        {
            var config = new TestConfig();
            IniAttribute.LoadAllConfigParams(path);
            return IniAttribute.LoadIniConfig(config, path, "Sys", config.LoadSpecial);
        }

        [Fact]
        public void SavedSettingsComeBackThroughIniAttribute()
        {
            string path = Path.Combine(_dir, "Test.iconf");
            var saved = new TestConfig
            {
                Name = "cell A",
                Factor = 0.1 + 0.2,
                Enabled = true,
                Modee = Mode.Second,
                CurveColor = Color.FromArgb(128, 10, 20, 30),
                ListCycle = new List<uint> { 3, 1, 2 },
                ListDir = new List<string> { @"C:\a|b", "x=100%" },
                DicName = new Dictionary<Mode, string> { { Mode.First, "one" }, { Mode.Second, "a=b" } },
                ListHead = new List<string> { "h0", "h1" },
                Temp = 7
            };
            IniAttribute.SaveIniConfig(saved, path, "Sys", saved.SaveSpecial);
            ComSaveIni.SaveIni(path);

            TestConfig loaded = Load(path);
            Assert.Equal("cell A", loaded.Name);
            Assert.Equal(0.1 + 0.2, loaded.Factor);
            Assert.True(loaded.Enabled);
            Assert.Equal(Mode.Second, loaded.Modee);
            Assert.Equal(saved.CurveColor.ToArgb(), loaded.CurveColor.ToArgb());
            Assert.Equal(new List<uint> { 3, 1, 2 }, loaded.ListCycle);
            Assert.Equal(saved.ListDir, loaded.ListDir);
            Assert.Equal(saved.DicName, loaded.DicName);
            Assert.Equal(saved.ListHead, loaded.ListHead);
            Assert.Equal(0, loaded.Temp);
        }

        [Fact]
        public void MissingFileGivesTheCallersDefault()
        {
            string path = Path.Combine(_dir, "None.ini");
            Assert.Equal("dflt", IniFile.Read(path, "BTS", "LastFileName", "dflt", 1024));

            TestConfig loaded = Load(path);
            Assert.Equal("default", loaded.Name);
            Assert.Empty(loaded.ListHead);
        }

        [Fact]
        public void BrokenFileStillYieldsTheGoodKeys()
        {
            string path = Path.Combine(_dir, "Broken.iconf");
            Directory.CreateDirectory(_dir);
            File.WriteAllLines(path, new[]
            {
                "Factor=9", "\u0001garbage", "[Sys", "[Sys]", "no equals sign", "=x", "Modee=Third",
                "Name = kept ", "ListCycle=1|x|3", "Enabled=True", "[SysListHead]", "0=h0"
            });

            TestConfig loaded = Load(path);
            Assert.Equal("kept", loaded.Name);
            Assert.True(loaded.Enabled);
            Assert.Equal(1, loaded.Factor);
            Assert.Equal(Mode.First, loaded.Modee);
            Assert.Empty(loaded.ListCycle);
            Assert.Equal(new List<string> { "h0" }, loaded.ListHead);
        }

        [Fact]
        public void ComSaveIniWritesNothingUntilSaveIni()
        {
            string path = Path.Combine(_dir, "Staged.iconf");
            IniFile.Write(path, "Other", "Key", "stays");
            IniFile.Write(path, "List", "2", "stale");

            ComSaveIni.Clear(path, "List");
            ComSaveIni.WriteIniToDic(path, "List", "0", "new");
            Assert.Equal("stale", IniFile.Read(path, "List", "2", "", 1024));
            Assert.Equal("", IniFile.Read(path, "List", "0", "", 1024));

            ComSaveIni.SaveIni(path);
            Assert.Equal("new", IniFile.Read(path, "List", "0", "", 1024));
            Assert.Equal("", IniFile.Read(path, "List", "2", "", 1024));
            Assert.Equal("stays", IniFile.Read(path, "Other", "Key", "", 1024));
        }
    }
}
