using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace Common
{
    /// <summary>
    /// What the analysis program reads about a channel's tests from the test server's database
    /// (tables in Server/schema.sql; connection as MySqlHelper says). A channel is keyed by
    /// dev_uid (ValueValidate.MakeDevUid of device type and id), unit_id and chl_id, a test by the
    /// channel and test_id. From server version sv_2048 on, the per-test tables h_test,
    /// h_bts612_chlmap, h_bts613_step, h_bts85_step and bts_step_modify carry a name suffix that
    /// LookForTableName finds. A value that cannot be read gives an empty string, 0 or null.
    /// </summary>
    public static class MySql
    {
        private const string ChlWhere = " where dev_uid = @uid and unit_id = @unit and chl_id = @chl";

        private const string TestWhere = ChlWhere + " and test_id = @test";

        private static Dictionary<string, object> Keys(byte devType, int devID, int unitID, int chlID, uint testID)
        {
            return new Dictionary<string, object>
            {
                { "uid", ValueValidate.MakeDevUid(devType, devID) },
                { "unit", unitID },
                { "chl", chlID },
                { "test", testID }
            };
        }

        private static DataView Query(string strIP, string strSql, byte devType, int devID, int unitID, int chlID, uint testID)
        {
            return MySqlHelper.Execute(strIP, strSql, false, Keys(devType, devID, unitID, chlID, testID));
        }

        /// <summary>
        /// The name of a per-test table of the test (baseName plus the suffix of the server's
        /// version); null when the server keeps suffixed tables and none holds the test.
        /// </summary>
        private static string TestTable(string strIP, string baseName, byte devType, int devID, int unitID, int chlID, uint testID)
        {
            if (GetSvrVersion(strIP, false) < Version.ServerVersion.sv_2048)
            {
                return baseName;
            }
            string suffix = LookForTableName(strIP, (DevType.type)devType, devID, unitID, chlID, testID);
            return string.IsNullOrWhiteSpace(suffix) ? null : baseName + suffix;
        }

        /// <summary>
        /// One column of the test's row in h_test (with the version's suffix).
        /// </summary>
        private static DataView TestRow(string strIP, string columns, byte devType, int devID, int unitID, int chlID, uint testID)
        {
            string table = TestTable(strIP, "h_test", devType, devID, unitID, chlID, testID);
            if (table == null)
            {
                return null;
            }
            return Query(strIP, "select " + columns + " from " + table + TestWhere, devType, devID, unitID, chlID, testID);
        }

        private static string TestStr(string strIP, string column, byte devType, int devID, int unitID, int chlID, uint testID)
        {
            return Sql.ParseStr(TestRow(strIP, column, devType, devID, unitID, chlID, testID), 0, column);
        }

        private static string TestStr(Channel chl, string column, uint testID)
        {
            return TestStr(chl.SvrIP, column, (byte)chl.DevType, chl.DevID, chl.UnitID, chl.ChlID, testID);
        }

        /// <summary>
        /// The server's database version (server_info.svr_version); Unknown when it cannot be read.
        /// </summary>
        public static Version.ServerVersion GetSvrVersion(string strIP, bool bShowErr)
        {
            DataView dataView = MySqlHelper.Execute(strIP, "select svr_version from server_info", bShowErr);
            return (Version.ServerVersion)Sql.ParseInt32(dataView, 0, "svr_version");
        }

        /// <summary>
        /// The suffix of the per-test tables that hold the test (e.g. "_2024" for h_test_2024):
        /// the first table named h_test_* with a row of the test; empty when none has one.
        /// </summary>
        public static string LookForTableName(string strIP, DevType.type devType, int devID, int unitID, int chlID, uint testID)
        {
            DataView tables = MySqlHelper.Execute(strIP, "select table_name as name from information_schema.tables" +
                " where table_schema = database() and table_name like 'h\\_test\\_%' order by table_name", false);
            for (int i = 0; tables != null && i < tables.Count; i++)
            {
                string name = Sql.ParseStr(tables, i, "name");
                DataView row = Query(strIP, "select count(*) as n from `" + name.Replace("`", "") + "`" + TestWhere, (byte)devType, devID, unitID, chlID, testID);
                if (Sql.ParseInt32(row, 0, "n") > 0)
                {
                    return name.Substring("h_test".Length);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// The test the channel runs now or ran last (channel.test_id); 0 when unknown.
        /// </summary>
        public static uint GetCurrTestID(string strIP, byte devType, int devID, int unitID, int chlID)
        {
            DataView dataView = Query(strIP, "select test_id from channel" + ChlWhere, devType, devID, unitID, chlID, 0);
            return Sql.ParseUInt32(dataView, 0, "test_id");
        }

        public static uint GetCurrTestID(Channel chl)
        {
            return GetCurrTestID(chl.SvrIP, (byte)chl.DevType, chl.DevID, chl.UnitID, chl.ChlID);
        }

        /// <summary>
        /// The highest test id any channel of the device has used (h_test and its suffixed copies
        /// are not searched: the channel table's current tests count).
        /// </summary>
        public static uint GetMaxTestID(string strIP, DevType.type devType, ushort devID)
        {
            DataView dataView = MySqlHelper.Execute(strIP, "select max(test_id) as n from channel where dev_uid = @uid", false,
                new Dictionary<string, object> { { "uid", ValueValidate.MakeDevUid((byte)devType, devID) } });
            return Sql.ParseUInt32(dataView, 0, "n");
        }

        /// <summary>
        /// The path of the test's main .ndc file on the server (h_test.ndc_path).
        /// </summary>
        public static string GetNdcPath(string strIP, byte devType, int devID, int unitID, int chlID, uint testID)
        {
            return TestStr(strIP, "ndc_path", devType, devID, unitID, chlID, testID);
        }

        public static string GetNdcPath(Channel chl, uint testID)
        {
            return TestStr(chl, "ndc_path", testID);
        }

        public static string GetBarcode(string strIP, byte devType, int devID, int unitID, int chlID, uint testID)
        {
            return TestStr(strIP, "barcode", devType, devID, unitID, chlID, testID);
        }

        /// <summary>
        /// The barcode of the channel's test (chl.TestID, or the current test when that is 0); a
        /// 9-series channel's from its test row (MySqlHelper9).
        /// </summary>
        public static string GetBarcode(Channel chl)
        {
            if (DevType.Is9S(chl.DevType))
            {
                return MySqlHelper9.GetBarcode(chl);
            }
            return TestStr(chl, "barcode", chl.TestID != 0 ? chl.TestID : GetCurrTestID(chl));
        }

        /// <summary>
        /// The test's serial (batch) number.
        /// </summary>
        public static string GetSn(Channel chl, uint testID)
        {
            return TestStr(chl, "batch_no", testID);
        }

        public static string GetCreator(Channel chl)
        {
            return TestStr(chl, "creator", chl.TestID);
        }

        public static string GetStepFileName(Channel chl, uint testID)
        {
            return TestStr(chl, "step_name", testID);
        }

        public static string GetTestGuid(Channel chl, uint testID)
        {
            return TestStr(chl, "test_guid", testID);
        }

        /// <summary>
        /// The start time as "yyyy-MM-dd HH:mm:ss"; empty when unknown.
        /// </summary>
        public static string GetStartTime(string strIP, byte devType, int devID, int unitID, int chlID, uint testID)
        {
            return TestStr(strIP, "start_time", devType, devID, unitID, chlID, testID);
        }

        public static string GetStartTime(Channel chl, uint testID)
        {
            if (DevType.Is9S(chl.DevType))
            {
                return MySqlHelper9.GetStartTime(chl.SvrIP, chl.Zwj.Nuid, chl.RealChlID, testID).ToString("yyyy-MM-dd HH:mm:ss");
            }
            return TestStr(chl, "start_time", testID);
        }

        public static DateTime GetStartDateTime(string strIP, byte devType, ushort devID, byte unitID, int chlID, uint testID)
        {
            return Sql.ParseDateTime(TestRow(strIP, "start_time", devType, devID, unitID, chlID, testID), 0, "start_time");
        }

        /// <summary>
        /// The end time as "yyyy-MM-dd HH:mm:ss"; empty while the test runs.
        /// </summary>
        public static string GetEndTime(string strIP, byte devType, int devID, int unitID, int chlID, uint testID)
        {
            return TestStr(strIP, "end_time", devType, devID, unitID, chlID, testID);
        }

        /// <summary>
        /// Whether the test has finished (its row has an end time).
        /// </summary>
        public static bool CheckFinishTable(string strIP, byte devType, int devID, int unitID, int chlID, uint testID)
        {
            return !string.IsNullOrWhiteSpace(GetEndTime(strIP, devType, devID, unitID, chlID, testID));
        }

        /// <summary>
        /// The remark entered when the test started; false when the test is not found.
        /// </summary>
        public static bool GetRemark(string strIP, byte devType, int devID, int unitID, int chlID, uint testID, out string remark)
        {
            DataView dataView = TestRow(strIP, "remark", devType, devID, unitID, chlID, testID);
            remark = Sql.ParseStr(dataView, 0, "remark");
            return dataView != null && dataView.Count > 0;
        }

        public static string GetRemark(Channel chl, uint testID)
        {
            return TestStr(chl, "remark", testID);
        }

        /// <summary>
        /// The remark of the channel's test, given to the step plan when it is opened.
        /// </summary>
        public static string GetOutRemark(Channel chl)
        {
            return GetRemark(chl, chl.TestID != 0 ? chl.TestID : GetCurrTestID(chl));
        }

        /// <summary>
        /// Text the server stored as UTF-8 bytes in a Latin-1 column (servers before sv_1888)
        /// read back as Unicode; later servers store Unicode and the text is returned as it is.
        /// </summary>
        public static string Utf8ToUnicode(string str, Version.ServerVersion svrVer)
        {
            if (string.IsNullOrEmpty(str) || svrVer >= Version.ServerVersion.sv_1888)
            {
                return str ?? string.Empty;
            }
            byte[] bytes = Encoding.GetEncoding("ISO-8859-1").GetBytes(str);
            return Encoding.UTF8.GetString(bytes);
        }

        /// <summary>
        /// The test's notes (test_note; test_modify rows of the modification nModifyIndex for
        /// sv_2048 servers when nModifyIndex is not -1) with the test's guid.
        /// </summary>
        public static TestNoteChlInfo GetTestNoteChlInfo(string strIP, byte devType, ushort devID, byte unitID, int chlID, uint testID, int nModifyIndex = -1)
        {
            var info = new TestNoteChlInfo();
            Version.ServerVersion ver = GetSvrVersion(strIP, false);
            DataView dataView;
            if (nModifyIndex >= 0 && ver >= Version.ServerVersion.sv_2048)
            {
                Dictionary<string, object> keys = Keys(devType, devID, unitID, chlID, testID);
                keys["modify"] = nModifyIndex;
                dataView = MySqlHelper.Execute(strIP, "select batch_no,test_name,step_name from test_modify" + TestWhere +
                    " and modify_index = @modify", false, keys);
            }
            else
            {
                dataView = Query(strIP, "select batch_no,test_name,step_name from test_note" + TestWhere + " order by pair_id asc",
                    devType, devID, unitID, chlID, testID);
            }
            info.SN = Utf8ToUnicode(Sql.ParseStr(dataView, 0, "batch_no"), ver);
            info.FormationName = Utf8ToUnicode(Sql.ParseStr(dataView, 0, "test_name"), ver);
            info.StepName = Utf8ToUnicode(Sql.ParseStr(dataView, 0, "step_name"), ver);
            info.TestGuid = TestStr(strIP, "test_guid", devType, devID, unitID, chlID, testID);
            return info;
        }

        /// <summary>
        /// The notes of the channel's test (chl.TestID, or the current test when that is 0); a
        /// 9-series channel's are its test row's batch and plan name (MySqlHelper9).
        /// </summary>
        public static TestNoteChlInfo GetTestNoteChlInfo(Channel chl)
        {
            if (DevType.Is9S(chl.DevType))
            {
                BTS9.SqlStartInfo9 info = MySqlHelper9.GetStartInfo(chl.SvrIP, chl.Zwj.Nuid, chl.RealChlID, chl.TestID);
                return new TestNoteChlInfo { SN = info.batch, StepName = info.stepname };
            }
            return GetTestNoteChlInfo(chl.SvrIP, (byte)chl.DevType, chl.DevID, chl.UnitID, chl.ChlID, chl.TestID != 0 ? chl.TestID : GetCurrTestID(chl));
        }

        /// <summary>
        /// The number of times the test's step plan was modified (distinct modify_index rows).
        /// </summary>
        public static int GetModifyCount(string strIP, byte devType, int devID, int unitID, int chlID, uint testID)
        {
            string table = TestTable(strIP, "bts_step_modify", devType, devID, unitID, chlID, testID);
            if (table == null)
            {
                return 0;
            }
            DataView dataView = Query(strIP, "select count(distinct modify_index) as n from " + table + TestWhere, devType, devID, unitID, chlID, testID);
            return Sql.ParseInt32(dataView, 0, "n");
        }

        /// <summary>
        /// Fills the channel's ranges for its test chl.TestID: charge and discharge current
        /// (h_test), voltage (channel before sv_2048, else the main row of h_bts612_chlmap), the
        /// charge range of its parallel group (times the number of h_multichl rows) and its aux
        /// channels.
        /// </summary>
        public static void GetChlRange(string strIP, Channel chl)
        {
            byte devType = (byte)chl.DevType;
            DataView dataView = TestRow(strIP, "rng_cur,rng_cur_d", devType, chl.DevID, chl.UnitID, chl.ChlID, chl.TestID);
            chl.ChgCurrRange = (float)Sql.ParseDouble(dataView, 0, "rng_cur");
            chl.DchgCurrRange = (float)Sql.ParseDouble(dataView, 0, "rng_cur_d");
            if (GetSvrVersion(strIP, false) < Version.ServerVersion.sv_2048)
            {
                dataView = Query(strIP, "select rng_vol from channel" + ChlWhere, devType, chl.DevID, chl.UnitID, chl.ChlID, 0);
            }
            else
            {
                string table = TestTable(strIP, "h_bts612_chlmap", devType, chl.DevID, chl.UnitID, chl.ChlID, chl.TestID);
                dataView = table == null ? null : Query(strIP, "select rng_vol from " + table +
                    " where dev_uid = @uid and unit_id = @unit and chl_map_id = @chl and test_id = @test and aux_chl_map_id = 0",
                    devType, chl.DevID, chl.UnitID, chl.ChlID, chl.TestID);
            }
            chl.VoltRange = Sql.ParseUInt32(dataView, 0, "rng_vol");
            int paral = GetParalChls(strIP, chl).Count;
            chl.ChgParalRange = chl.ChgCurrRange * Math.Max(1, paral);
            chl.ListAuxChl = GetAuxChls(strIP, chl, chl.TestID);
        }

        /// <summary>
        /// The current range of each step of the channel's test, in step order.
        /// </summary>
        public static List<float> GetCurStepRange(string strIP, Channel chl)
        {
            var list = new List<float>();
            string table = TestTable(strIP, "h_bts613_step", (byte)chl.DevType, chl.DevID, chl.UnitID, chl.ChlID, chl.TestID);
            if (table == null)
            {
                return list;
            }
            DataView dataView = Query(strIP, "select rng_cur from " + table + TestWhere + " order by step_id asc",
                (byte)chl.DevType, chl.DevID, chl.UnitID, chl.ChlID, chl.TestID);
            for (int i = 0; dataView != null && i < dataView.Count; i++)
            {
                list.Add((float)Sql.ParseDouble(dataView, i, "rng_cur"));
            }
            return list;
        }

        /// <summary>
        /// The channels joined in parallel with the channel for its test (h_multichl).
        /// </summary>
        public static List<Channel> GetParalChls(string strIP, Channel chl)
        {
            var list = new List<Channel>();
            DataView dataView = Query(strIP, "select unit_id,mulchl_id from h_multichl" + TestWhere,
                (byte)chl.DevType, chl.DevID, chl.UnitID, chl.ChlID, chl.TestID);
            for (int i = 0; dataView != null && i < dataView.Count; i++)
            {
                list.Add(new Channel(chl) { UnitID = Sql.ParseByte(dataView, i, "unit_id"), ChlID = Sql.ParseInt32(dataView, i, "mulchl_id") });
            }
            return list;
        }

        /// <summary>
        /// The aux channels mapped to the channel for the test (rows of h_bts612_chlmap with an
        /// aux_chl_map_id).
        /// </summary>
        public static List<AuxChl> GetAuxChls(string strIP, Channel chl, uint testID)
        {
            var list = new List<AuxChl>();
            string table = TestTable(strIP, "h_bts612_chlmap", (byte)chl.DevType, chl.DevID, chl.UnitID, chl.ChlID, testID);
            if (table == null)
            {
                return list;
            }
            DataView dataView = Query(strIP, "select aux_chl_map_id,chl_type from " + table +
                " where dev_uid = @uid and unit_id = @unit and chl_map_id = @chl and test_id = @test and aux_chl_map_id != 0 order by aux_chl_map_id",
                (byte)chl.DevType, chl.DevID, chl.UnitID, chl.ChlID, testID);
            for (int i = 0; dataView != null && i < dataView.Count; i++)
            {
                list.Add(new AuxChl { AuxID = Sql.ParseInt32(dataView, i, "aux_chl_map_id"), ChlType = (ChlType.type)Sql.ParseInt32(dataView, i, "chl_type") });
            }
            return list;
        }

        /// <summary>
        /// The earlier tests the test was moved from (h_bts_step_move), oldest first, each with
        /// the last record sequence it reached.
        /// </summary>
        public static List<Tuple<Channel, uint>> GetMoveChl(Channel chl, uint testID)
        {
            var list = new List<Tuple<Channel, uint>>();
            var keys = new Dictionary<string, object>
            {
                { "uid", ValueValidate.MakeDevUid((byte)chl.DevType, chl.DevID) }, { "unit", (int)chl.UnitID }, { "chl", chl.ChlID }, { "test", testID }
            };
            const string moveWhere = " where move_dev_uid = @uid and move_unit_id = @unit and move_chl_id = @chl and move_test_id = @test";
            DataView dataView = MySqlHelper.Execute(chl.SvrIP, "select * from h_bts_step_move" + moveWhere + " order by cur_move_index desc", false, keys);
            // Each row names the test the given one was moved from; that one's row names the one
            // before, down to the first move (cur_move_index 1).
            while (dataView != null && dataView.Count > 0 && list.Count < 1000)
            {
                uint devUid = Sql.ParseUInt32(dataView, 0, "dev_uid");
                var from = new Channel(chl)
                {
                    DevType = (DevType.type)ValueValidate.GetDevTypeFromDevUid(devUid),
                    DevID = (ushort)ValueValidate.GetDevIDFromDevUid(devUid),
                    UnitID = Sql.ParseByte(dataView, 0, "unit_id"),
                    ChlID = Sql.ParseInt32(dataView, 0, "chl_id"),
                    TestID = Sql.ParseUInt32(dataView, 0, "test_id")
                };
                list.Insert(0, new Tuple<Channel, uint>(from, Sql.ParseUInt32(dataView, 0, "max_seq_id")));
                if (Sql.ParseUInt32(dataView, 0, "cur_move_index") <= 1)
                {
                    break;
                }
                keys["uid"] = devUid;
                keys["unit"] = (int)from.UnitID;
                keys["chl"] = from.ChlID;
                keys["test"] = from.TestID;
                dataView = MySqlHelper.Execute(chl.SvrIP, "select * from h_bts_step_move" + moveWhere, false, keys);
            }
            return list;
        }

        private static List<SqlStep> ReadSteps(DataView dataView)
        {
            var list = new List<SqlStep>();
            for (int i = 0; dataView != null && i < dataView.Count; i++)
            {
                var step = new SqlStep
                {
                    StepID = Sql.ParseUInt16(dataView, i, "step_id"),
                    StepType = Sql.ParseByte(dataView, i, "step_type")
                };
                byte[] bt = Sql.ParseBytes(dataView, i, "bitmap_data");
                if (bt != null)
                {
                    step.BitMap = StrChg.ByteToStr(bt, true);
                }
                bt = Sql.ParseBytes(dataView, i, "step_data");
                if (bt != null)
                {
                    step.StepData = StrChg.ByteToStr(bt, true);
                }
                list.Add(step);
            }
            return list;
        }

        /// <summary>
        /// The steps the test started with (h_bts613_step), in step order.
        /// </summary>
        public static List<SqlStep> GetStepInfo(string strIP, byte devType, ushort devID, byte unitID, int chlID, uint testID)
        {
            string table = TestTable(strIP, "h_bts613_step", devType, devID, unitID, chlID, testID);
            if (table == null)
            {
                return new List<SqlStep>();
            }
            return ReadSteps(Query(strIP, "select step_id,step_type,bitmap_data,step_data from " + table + TestWhere + " order by step_id asc",
                devType, devID, unitID, chlID, testID));
        }

        public static List<SqlStep> GetStepInfo(Channel chl)
        {
            return GetStepInfo(chl.SvrIP, (byte)chl.DevType, chl.DevID, chl.UnitID, chl.ChlID, chl.TestID);
        }

        /// <summary>
        /// The steps of the modification nModifyIndex of the test's plan (bts_step_modify).
        /// </summary>
        public static List<SqlStep> GetModifyStepInfo(string strIP, byte devType, ushort devID, byte unitID, int chlID, uint testID, int nModifyIndex)
        {
            string table = TestTable(strIP, "bts_step_modify", devType, devID, unitID, chlID, testID);
            if (table == null)
            {
                return new List<SqlStep>();
            }
            Dictionary<string, object> keys = Keys(devType, devID, unitID, chlID, testID);
            keys["modify"] = nModifyIndex;
            return ReadSteps(MySqlHelper.Execute(strIP, "select step_id,step_type,bitmap_data,step_data from " + table + TestWhere +
                " and modify_index = @modify order by step_id asc", false, keys));
        }

        /// <summary>
        /// The head of the test's step plan (no steps): its file name, creator, remark, serial
        /// number and battery mass from the test's notes.
        /// </summary>
        public static Step GetStepChlInfo(string strIP, byte devType, ushort devID, byte unitID, int chlID, uint testID, int nModifyIndex = -1)
        {
            DataView dataView = TestRow(strIP, "step_name,creator,remark,batch_no,battery_mass", devType, devID, unitID, chlID, testID);
            if (dataView == null || dataView.Count == 0)
            {
                return null;
            }
            Version.ServerVersion ver = GetSvrVersion(strIP, false);
            var step = nModifyIndex >= 0 ? new ModifyStep { ModifyIndex = nModifyIndex } : new Step();
            step.StepFileName = Utf8ToUnicode(Sql.ParseStr(dataView, 0, "step_name"), ver);
            step.Creator = Utf8ToUnicode(Sql.ParseStr(dataView, 0, "creator"), ver);
            step.Remark = Utf8ToUnicode(Sql.ParseStr(dataView, 0, "remark"), ver);
            step.SN = Utf8ToUnicode(Sql.ParseStr(dataView, 0, "batch_no"), ver);
            step.BatteryMass = Sql.ParseStr(dataView, 0, "battery_mass");
            return step;
        }

        /// <summary>
        /// The step plan the test was started with as Step.xml text (step_xml; nXmlModifyID 0 is
        /// the plan as started, n its n-th modification); empty when none was stored. testID 0 is
        /// the channel's current test (StepHelper.GetStep's default).
        /// </summary>
        public static StepStartXmlInfo GetXmlInfoFromSql(string strIP, byte devType, ushort devID, byte unitID, int chlID, uint testID, int nXmlModifyID)
        {
            if (testID == 0)
            {
                testID = GetCurrTestID(strIP, devType, devID, unitID, chlID);
            }
            Dictionary<string, object> keys = Keys(devType, devID, unitID, chlID, testID);
            keys["modify"] = nXmlModifyID;
            DataView dataView = MySqlHelper.Execute(strIP, "select step_name,step_xml from step_xml" + TestWhere + " and modify_id = @modify", false, keys);
            return new StepStartXmlInfo
            {
                StepName = Sql.ParseStr(dataView, 0, "step_name"),
                StepXml = Sql.ParseStr(dataView, 0, "step_xml")
            };
        }
    }
}
