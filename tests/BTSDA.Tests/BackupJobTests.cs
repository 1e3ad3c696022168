using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using BTSDALib;
using BTSDALib.Download;
using Common;
using MySqlConnector;
using NPOI.XSSF.UserModel;
using Xunit;
using F = Common.SystemSet.CustomFileNameType;

namespace BTSDA.Tests
{
    /// <summary>
    /// The automatic backup of running tests (BackupDemo) and the batch history-continue, from the
    /// stand-in server: a folder of .ndc files per test (BTSDA_SERVER_DIR) and the server
    /// database's rows for it.
    /// </summary>
    public class BackupJobTests
    {
        /// <summary>
        /// The same address opens the database, keys the client dictionaries and heads the custom
        /// file names at 627.
        /// </summary>
        private const string SvrIP = "192.168.9.9";

        /// <summary>
        /// Static, so every test in the class shares this one folder; the Guid keeps separate runs
        /// apart.
        /// </summary>
        private static readonly string _dir = Path.Combine(Path.GetTempPath(), "BTSDA.Backup-" + Guid.NewGuid().ToString("N"));

        private static void Exec(string sql, params object[] values)
        {
            using (var db = new MySqlConnection(Common.MySqlHelper.ConnectionString(SvrIP)))
            {
                db.Open();
                using (var cmd = new MySqlCommand(sql, db))
                {
                    for (int i = 0; i < values.Length; i++)
                    {
                        cmd.Parameters.AddWithValue("@p" + i, values[i]);
                    }
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// Test 5 of channel devID-1-chlID (BTS612), finished, on the server: the example's records
        /// as its .ndc file, its rows (channel, h_test) and its plan (step_xml).
        /// </summary>
        private static BackupParam ServerTest(int devID, int chlID, string barcode)
        {
            Environment.SetEnvironmentVariable(Network.ClientBase.SettingName, Path.Combine(_dir, "server"));
            var task = new BackupParam { SvrIP = SvrIP, DeviceType = DevType.type.BTS612, DevID = devID, UnitID = 1, ChlID = chlID, TestID = 5, BackupDir = Path.Combine(_dir, "bak") };
            string example = TestFrame.Example(), exampleDir = Path.GetDirectoryName(example);
            // The example is unzipped on every call because the Move below takes data.ndc away.
            ZipHelper.UnZip(example, exampleDir, null, null);
            // The folder's leading 3 is the same type value that MakeDevUid gets below, and the
            // rest is devID-1-chlID-5, the test's ids.
            string ndc = Path.Combine(_dir, "server", $"3-{devID}-1-{chlID}-5", $"{devID}-1-{chlID}-5.ndc");
            Directory.CreateDirectory(Path.GetDirectoryName(ndc));
            File.Move(Path.Combine(exampleDir, "data.ndc"), ndc);
            // Deleting by dev_uid first leaves exactly one row per table for the device, even when
            // the same devID is set up again.
            Exec("delete from channel where dev_uid = @p0; delete from h_test where dev_uid = @p0; delete from step_xml where dev_uid = @p0;" +
                 "insert into channel (dev_uid, unit_id, chl_id, test_id) values (@p0, 1, @p1, 5);" +
                 "insert into h_test (dev_uid, unit_id, chl_id, test_id, barcode, ndc_path, remark, batch_no, creator, step_name, start_time, end_time)" +
                 " values (@p0, 1, @p1, 5, @p2, @p3, 'Line A#2', 'B/7', 'Tom', 'C:/plans/plan1.xml', '2024-05-01 08:00:00', '2024-05-01 20:00:00');" +
                 "insert into step_xml (dev_uid, unit_id, chl_id, test_id, modify_id, step_name, step_xml) values (@p0, 1, @p1, 5, 0, 'plan1', @p4)",
                 ValueValidate.MakeDevUid(3, devID), chlID, barcode, ndc, File.ReadAllText(Path.Combine(exampleDir, "Step.xml")));
            return task;
        }

        /// <summary>The host's connected client of the server.</summary>
        private static Network.Client Client()
        {
            var client = new Network.Client(SvrIP, null, Common.Version.ClientVersion.cv_BTSDA, false, SysConfigParam.Language_Tpye.English);
            client.OnLineMsg += e => { };
            return client;
        }

        [Fact]
        public void BackupOfAFinishedTestWritesItsFileOfEachTypeNamedAsSet()
        {
            // Each task has its own device; tasks[0] keeps the default type and name, which give
            // BC-301.ndax.
            var tasks = new List<BackupParam> { ServerTest(301, 1, "BC-301"), ServerTest(302, 2, "BC-302"), ServerTest(303, 3, "BC-303") };
            tasks[1].FileTypee = BackupParam.FileType.excel;
            tasks[2].FileTypee = BackupParam.FileType.csv;
            tasks[2].FileNameTypee = BackupParam.FileNameType.custom;
            tasks[2].SelectCustomFileNameType = new List<F> { F.Barcode, F.DevID, F.CID };
            // The host's backup settings window adds the tasks to BackupManager's list.
            ((List<BackupParam>)typeof(BackupManager).GetProperty("Tasks", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).AddRange(tasks);
            // BackupDemo finds the task's client by its SvrIP key in this dictionary.
            var demo = new BackupDemo(IntPtr.Zero, new Dictionary<string, Network.Client> { { SvrIP, Client() } }, new Dictionary<string, Network.Client9>(), new SysConfigParam(), "1.0");
            // Raised once the ended tasks have left the list and are saved in the history.
            bool moved = false;
            demo.RefreshHisStatus += (sender, e) => moved = true;
            demo.Start();
            try
            {
                // Waits at most 60000 ms; the finally closes BackupDemo even when the wait runs
                // out.
                TestFrame.WaitUntil(() => moved, 60000);
            }
            finally
            {
                demo.Close();
            }

            Assert.All(tasks, t => Assert.Equal(BackupParam.TaskStatus.finished, t.TaskStatuss));
            Assert.Empty(BackupManager.GetAllTask().Intersect(tasks));
            // The custom name joins Barcode, DevID and CID with '-': BC-303, 303, 3.
            Assert.Equal(new[] { "BC-301.ndax", "BC-302.xlsx", "BC-303-303-3.csv" }.Select(n => Path.Combine(_dir, "bak", n)), tasks.Select(t => t.LastBackupFilePath));
            ChildFrame frame = TestFrame.Open(tasks[0].LastBackupFilePath);
            Assert.Equal(3, frame.BTSDataa.CycleList.Count);
            frame.Close();
            var sheet = new XSSFWorkbook(tasks[1].LastBackupFilePath).GetSheetAt(0);
            // Row 6 is record 2, one minute at 1000 mA: 1000 / 60 mAh; 443 = 3 title rows, 3 cycles, 12 steps, 426 records, less 1.
            Assert.Equal(1000 / 60.0, sheet.GetRow(6).GetCell(6).NumericCellValue, 3);
            Assert.Equal(443, sheet.LastRowNum);
            // Layered rows: cycle rows start in column 0, step rows in 1, record rows in 2.
            string[] csv = File.ReadAllLines(tasks[2].LastBackupFilePath).Skip(3).ToArray();
            // Skip(3) drops the three title rows, leaving the cycle, step and record counts of the
            // comment at 612.
            Assert.Equal(new[] { 3, 12, 426 }, new[] { "[^,]", ",[^,]", ",,[^,]" }.Select(p => csv.Count(l => System.Text.RegularExpressions.Regex.IsMatch(l, "^" + p))));
        }

        [Fact]
        public void CustomNameJoinsTheChosenPartsAndLooksUpOnlyTestIDRemarkAndBarcodeForTestZero()
        {
            ServerTest(304, 4, "BC:9");
            var param = new BackupParam { SaveFileNameMiddleLine = false, SelectCustomFileNameType = new List<F>
                { F.Svr, F.DevType, F.DevID, F.UID, F.CID, F.TestID, F.Remark, F.Creator, F.Barcode, F.SN, F.StartTime, F.iStepName } };
            var chl = new Channel { SvrIP = SvrIP, DevType = DevType.type.BTS612, DevID = 304, UnitID = 1, ChlID = 4, TestID = 5 };

            // Traced: remark 'Line A#2' gives "Line A", barcode "BC:9" gives "BC_9", batch_no
            // 'B/7' gives "B7" for SN, and start_time gives 20240501080000.
            Assert.Equal("192.168.9.9_BTS612_304_1_4_5_Line A_Tom_BC_9_B7_20240501080000_plan1", new SaveAsPath().GetCustomFileName(chl, param));
            chl.TestID = 0;
            param.SaveFileNameMiddleLine = true;
            // With TestID 0 the name takes the test ID 5 from the channel row, and only the remark
            // and barcode from the test. Creator, SN, start time and step name drop out, and '-'
            // replaces '_'.
            Assert.Equal("192.168.9.9-BTS612-304-1-4-5-Line A-BC_9", new SaveAsPath().GetCustomFileName(chl, param));
        }

        [Fact]
        public void HistoryContinueSendsEachLoadedChannelAndKeepsAnOfflineChannelsReason()
        {
            ServerTest(311, 1, "BC-311");
            ServerTest(312, 2, "BC-312");
            Network.Client client = Client();
            // The channels come from the rows ServerTest inserted for devices 311 and 312.
            var chls = new List<Channel> { client.LookForChl(DevType.type.BTS612, 311, 1, 1), client.LookForChl(DevType.type.BTS612, 312, 1, 2) };
            chls.ForEach(c => c.WorkTypee = WorkType.type.protection);
            // The second channel goes offline, so its task should keep a reason and not run.
            chls[1].IsOnline = false;
            var loading = new HisContinueMultLoading(new SysConfigParam(), client, chls);

            // InitAllTask builds ListTask, in the order of chls, before RunAllTask works through
            // it.
            loading.InitAllTask();
            loading.RunAllTask();

            Assert.Equal(string.Empty, loading.ListTask[0].LoadErrCode);
            Assert.NotEqual(HisContinueMultLoading.TaskItem.Status.Wait, loading.ListTask[0].ContinueStatus);
            Assert.Equal(Common.Resource.Resource.chlOffline, loading.ListTask[1].LoadErrCode);
            Assert.Equal(HisContinueMultLoading.TaskItem.Status.Wait, loading.ListTask[1].ContinueStatus);
        }
    }
}
