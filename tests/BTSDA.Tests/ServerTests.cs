/*
 * Checks the server-database lookups against a live database. Each test writes its own rows with
 * raw SQL through Exec, then calls the MySql helpers or a window and compares what they read back.
 * AddTest clears one device's rows in a test table and in the channel table before inserting one
 * channel row and one test row, so a rerun starts from the same state. The suffixed-table test
 * changes the shared server_info version and puts it back in a finally block. The last test builds
 * a backup path and needs no database.
 */
using System;
using System.Linq;
using System.Reflection;
using Common;
using MySqlConnector;
using Xunit;

namespace BTSDA.Tests
{
    /// <summary>
    /// Reads tests from the server database made from Common/Server/schema.sql (MariaDB; .ci/run
    /// starts it and BTSDA_MYSQL or the default connection points at it). Each test uses its own
    /// device so the rows of one do not meet another's.
    /// </summary>
    public class ServerTests
    {
        /// <summary>
        /// Opens a new connection for each call and runs the whole string as one command, so
        /// several statements separated by semicolons run together. The using blocks close the
        /// connection even when the command throws.
        /// </summary>
        private static void Exec(string sql)
        {
            using (var db = new MySqlConnection(Common.MySqlHelper.ConnectionString("127.0.0.1")))
            {
                db.Open();
                using (var cmd = new MySqlCommand(sql, db))
                    cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// endTime is pasted into the SQL as written, so callers pass the word null for a running
        /// test or a quoted timestamp for a finished one. The deletes run first so the inserts
        /// never meet an earlier run's rows for the same device.
        /// </summary>
        private static void AddTest(string table, uint devUid, string ndcPath, string endTime)
        {
            // The channel row names test 7 on unit 1, channel 3, which is the test the lookups
            // below are expected to find.
            Exec($"delete from {table} where dev_uid = {devUid}; delete from channel where dev_uid = {devUid};" +
                 $"insert into channel (dev_uid, unit_id, chl_id, test_id, rng_vol) values ({devUid}, 1, 3, 7, 5);" +
                 $"insert into {table} (dev_uid, unit_id, chl_id, test_id, ndc_path, barcode, start_time, end_time)" +
                 $" values ({devUid}, 1, 3, 7, '{ndcPath}', 'BC-7', '2024-05-01 08:00:00', {endTime})");
        }

        [Fact]
        public void ChannelsCurrentTestGivesItsNdcPathBarcodeAndState()
        {
            // The dev_uid key is made from device type 19 and device ID 101. The channel below
            // names the same pair, so the helpers reach these rows.
            uint devUid = ValueValidate.MakeDevUid(19, 101);
            // A null end time leaves the test unfinished, which CheckFinishTable reports as false
            // below.
            AddTest("h_test", devUid, "D:/data/7.ndc", "null");
            var chl = new Channel { SvrIP = "127.0.0.1", DevType = (DevType.type)19, DevID = 101, UnitID = 1, ChlID = 3 };

            // The current test ID comes from the channel row written by AddTest, and the later
            // lookups are keyed by it.
            uint testID = MySql.GetCurrTestID(chl);
            Assert.Equal(7u, testID);
            Assert.Equal("D:/data/7.ndc", MySql.GetNdcPath(chl, testID));
            Assert.Equal("BC-7", MySql.GetBarcode("127.0.0.1", 19, 101, 1, 3, testID));
            Assert.Equal("2024-05-01 08:00:00", MySql.GetStartTime(chl, testID));
            Assert.False(MySql.CheckFinishTable("127.0.0.1", 19, 101, 1, 3, testID));
            // A test ID with no row gives an empty string rather than an exception.
            Assert.Equal(string.Empty, MySql.GetNdcPath(chl, 8));
        }

        [Fact]
        public void ServersFrom2048ReadTheTestsSuffixedTable()
        {
            uint devUid = ValueValidate.MakeDevUid(19, 102);
            // The suffixed table copies h_test's columns, so AddTest can write into it unchanged.
            Exec("create table if not exists h_test_2024 like h_test");
            AddTest("h_test_2024", devUid, "E:/2024/7.ndc", "'2024-05-02 08:00:00'");
            // Version 2048 switches the lookups to the suffixed table. The finally block restores
            // 1888 so the other tests read the plain table.
            Exec("update server_info set svr_version = 2048");
            try
            {
                // Only the suffix of the table that holds the test is returned.
                Assert.Equal("_2024", MySql.LookForTableName("127.0.0.1", (DevType.type)19, 102, 1, 3, 7));
                Assert.Equal("E:/2024/7.ndc", MySql.GetNdcPath("127.0.0.1", 19, 102, 1, 3, 7));
                // The end time was set, so the test counts as finished.
                Assert.True(MySql.CheckFinishTable("127.0.0.1", 19, 102, 1, 3, 7));
                // Test 6 has no row, so no suffix is found.
                Assert.Equal(string.Empty, MySql.LookForTableName("127.0.0.1", (DevType.type)19, 102, 1, 3, 6));
            }
            finally
            {
                Exec("update server_info set svr_version = 1888");
            }
        }

        /// <summary>
        /// Channel info of a 9-series channel (ChildFrame on a server channel) shows the barcode,
        /// batch and start time of its bts902_test row.
        /// </summary>
        [Fact]
        public void ChannelInfoOfA9SeriesChannelReadsItsTestRow()
        {
            // The 9-series row is keyed by nuid instead of dev_uid. The channel's Zwj item carries
            // the same nuid, 77.
            Exec("delete from bts902_test where nuid = 77; insert into bts902_test (nuid, unit_id, chl_id, test_id, barcode, batch, start_time)" +
                 " values (77, 1, 4, 12, 'Z9-12', 'LOT9', '2024-06-01 10:00:00')");
            var chl = new Channel { SvrIP = "127.0.0.1", DevType = DevType.type.bts_9_system, UnitID = 1, ChlID = 4, RealChlID = 4, TestID = 12, Zwj = new ZwjItem { Nuid = 77 } };
            var frame = new BTSDALib.ChildFrame { SysConfig = new SysConfigParam(), Chl = chl };
            // Makes the frame read its data from the database instead of from a file.
            frame.BTSDataa.SetFilePathType(BTSDALib.BTSData.OpenFileType.mysql);
            string text = null;
            // A WinForms timer ticks on the UI thread while WaitUntil and the modal window pump
            // messages. This lets it close the message box and read the info window that the
            // synchronous calls below open.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                // The test has no records: the load's message is answered.
                System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().FirstOrDefault(f => f.GetType().Name == "MessageBoxForm")?.Close();
                var wnd = System.Windows.Forms.Application.OpenForms.OfType<ViewChlInfo>().FirstOrDefault(f => f.Visible);
                if (wnd != null)
                {
                    // Disposed before acting so the handler runs only once.
                    timer.Dispose();
                    text = TestFrame.Find<System.Windows.Forms.TextBox>(wnd, "txtInfo").Text;
                    wnd.Close();
                }
            };
            timer.Start();
            frame.Show();
            // The menu action runs only after the load has finished.
            TestFrame.WaitUntil(() => !TestFrame.Get<bool>(frame, "_isLoading"));
            // The click handler is private, so it is called by reflection with a null sender.
            frame.GetType().GetMethod("OnMenuItemChlInfo_Click", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(frame, new object[] { null, EventArgs.Empty });

            frame.Close();
            // The timer reads text before it closes the modal window, so text is filled by the
            // time the invoke returns.
            Assert.Contains("Z9-12", text);
            Assert.Contains("LOT9", text);
            Assert.Contains("2024-06-01 10:00:00", text);
        }

        [Fact]
        public void BackupPathFallsBackToTheDefaultNameAndAddsDateAndRemarkFolders()
        {
            // The barcode naming type set here is not the one in effect, because Path below is
            // passed the batch type.
            var task = new BackupParam { BackupDir = "bak", DevID = 5, UnitID = 1, ChlID = 2, TestID = 9, FileNameTypee = BackupParam.FileNameType.barcode,
                CreateDirByDate = true, CreateDirByRemark = true, FileTypee = BackupParam.FileType.excel };
            string remote = "remote";

            // As the asserts show, the file is named B1 with the .xlsx extension. The local path
            // and the ref remote path both gain a date folder and then a remark folder.
            string path = task.Path("", "B1", "", BackupParam.FileNameType.batch, ref remote, false, new DateTime(2024, 5, 1), "line1");

            Assert.Equal(System.IO.Path.Combine("bak", "2024-05-01", "line1", "B1.xlsx"), path);
            Assert.Equal(System.IO.Path.Combine("remote", "2024-05-01", "line1"), remote);
        }
    }
}
