using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Common.Nda;
using Common.Ndc;

namespace Common
{
    /// <summary>
    /// What the analysis program reads about 9-series tests from the test server's database
    /// (tables bts902_* in Server/schema.sql). A 9-series channel is keyed by its middle unit's
    /// nuid and its real channel id; a test id is unique on its server. Record data are kept in
    /// blocks: one row of bts902_data_df_blob holds the records seq_min..seq_max of a test as
    /// NdaFile.NdaData29 structures (main channel in data, aux channels in aux_data).
    /// </summary>
    public static class MySqlHelper9
    {
        private const string TestWhere = " where nuid = @nuid and chl_id = @chl and test_id = @test";

        private static Dictionary<string, object> Keys(uint nuid, int chlID, uint testID)
        {
            return new Dictionary<string, object> { { "nuid", nuid }, { "chl", chlID }, { "test", testID } };
        }

        private static DataView StartRow(string strIP, uint nuid, int realChlID, uint testID)
        {
            return MySqlHelper.Execute(strIP, "select * from bts902_test" + TestWhere, false, Keys(nuid, realChlID, testID));
        }

        private static DateTime StartTime(DataView dataView, string column)
        {
            return Sql.ParseDateTime(dataView, 0, column);
        }

        /// <summary>
        /// The channel's test rtTestID when the database holds it, else its latest test; 0 when
        /// it has none.
        /// </summary>
        public static uint GetCurrTestID(string strIP, uint nuid, int realChlID, uint rtTestID)
        {
            if (rtTestID != 0 && StartRow(strIP, nuid, realChlID, rtTestID)?.Count > 0)
            {
                return rtTestID;
            }
            DataView dataView = MySqlHelper.Execute(strIP, "select max(test_id) as n from bts902_test where nuid = @nuid and chl_id = @chl", false,
                Keys(nuid, realChlID, 0));
            return Sql.ParseUInt32(dataView, 0, "n");
        }

        /// <summary>
        /// Whether the test has finished (its row has an end time).
        /// </summary>
        public static bool CheckFinish(string strIP, DevType.type devType, int devID, uint nuid, int unitID, int realChlID, uint testID)
        {
            return GetEndTime(strIP, nuid, realChlID, testID) != DateTime.MinValue;
        }

        public static BTS9.SqlStartInfo9 GetStartInfo(string strIP, uint nuid, int realChlID, uint testID)
        {
            DataView dataView = StartRow(strIP, nuid, realChlID, testID);
            var info = new BTS9.SqlStartInfo9
            {
                BgnTime = StartTime(dataView, "start_time"),
                EndTime = StartTime(dataView, "end_time"),
                batch = Sql.ParseStr(dataView, 0, "batch"),
                battery_model = Sql.ParseStr(dataView, 0, "battery_model"),
                creator = Sql.ParseStr(dataView, 0, "creator"),
                stepname = Sql.ParseStr(dataView, 0, "stepname")
            };
            byte[] reserved = Sql.ParseBytes(dataView, 0, "reserved_data1");
            if (reserved != null)
            {
                info.ListReservedData1.AddRange(reserved);
            }
            return info;
        }

        public static string GetBarcode(string strIP, byte devType, uint nuid, int realChlID, uint testID)
        {
            return Sql.ParseStr(StartRow(strIP, nuid, realChlID, testID), 0, "barcode");
        }

        public static string GetBarcode(Channel chl)
        {
            return GetBarcode(chl.SvrIP, (byte)chl.DevType, chl.Zwj.Nuid, chl.RealChlID, chl.TestID);
        }

        public static string GetBatch(string strIP, uint nuid, int realChlID, uint testID)
        {
            return GetStartInfo(strIP, nuid, realChlID, testID).batch;
        }

        public static DateTime GetStartTime(string strIP, uint nuid, int realChlID, uint testID)
        {
            return StartTime(StartRow(strIP, nuid, realChlID, testID), "start_time");
        }

        /// <summary>DateTime.MinValue while the test runs.</summary>
        public static DateTime GetEndTime(string strIP, uint nuid, int realChlID, uint testID)
        {
            return StartTime(StartRow(strIP, nuid, realChlID, testID), "end_time");
        }

        public static string GetStepFileName(string strIP, uint nuid, int realChlID, uint testID)
        {
            return GetStartInfo(strIP, nuid, realChlID, testID).stepname;
        }

        /// <summary>
        /// The server's version text (server_info.svr_version_str).
        /// </summary>
        public static string GetSvrVersionStr(string strIP, bool bShowErr)
        {
            return Sql.ParseStr(MySqlHelper.Execute(strIP, "select svr_version_str from server_info", bShowErr), 0, "svr_version_str");
        }

        /// <summary>
        /// The unit's information when the test started; null when the test is not found.
        /// </summary>
        public static NdaFile.NdaUnitInfo9 GetUnitInfo(string strIP, uint nuid, int realChlID, uint testID)
        {
            BTS9.SqlStartInfo9 start = GetStartInfo(strIP, nuid, realChlID, testID);
            if (start.ListReservedData1.Count == 0)
            {
                return null;
            }
            var info = new NdaFile.NdaUnitInfo9();
            int pos = 0;
            info.Decode(start.ListReservedData1, ref pos, true);
            return info;
        }

        /// <summary>
        /// The step plan (Step.xmlx text, bts902_step_xml) of the test; nXmlModifyID 0 is the plan
        /// as started, n its n-th modification.
        /// </summary>
        public static StepStartXmlInfo GetXmlInfoFromSql(string strIP, byte devType, byte unitID, int chlID, uint nuid, uint testID, int nXmlModifyID)
        {
            Dictionary<string, object> keys = Keys(nuid, chlID, testID);
            keys["modify"] = nXmlModifyID;
            DataView dataView = MySqlHelper.Execute(strIP, "select step_name,step_xml from bts902_step_xml" + TestWhere + " and modify_id = @modify", false, keys);
            if (dataView == null || dataView.Count == 0)
            {
                return null;
            }
            return new StepStartXmlInfo { StepName = Sql.ParseStr(dataView, 0, "step_name"), StepXml = Sql.ParseStr(dataView, 0, "step_xml") };
        }

        /// <summary>
        /// The plan the test started with; null when none was stored.
        /// </summary>
        public static Step9 GetStepInfo(string strIP, uint nuid, int realChlID, uint testID)
        {
            StepStartXmlInfo xml = GetXmlInfoFromSql(strIP, 0, 0, realChlID, nuid, testID, 0);
            return xml?.GetStep9();
        }

        /// <summary>
        /// The channels whose tests this test was moved from (bts902_move), oldest first.
        /// </summary>
        public static List<SqlChlInfo> GetMoveFromChls(string strIP, uint nuid, uint unitID, int realChlID, uint testID)
        {
            DataView dataView = MySqlHelper.Execute(strIP, "select from_nuid,from_unit_id,from_chl_id,from_test_id from bts902_move" + TestWhere +
                " order by move_index asc", false, Keys(nuid, realChlID, testID));
            var list = new List<SqlChlInfo>();
            for (int i = 0; dataView != null && i < dataView.Count; i++)
            {
                list.Add(new SqlChlInfo
                {
                    ZwjNuid = Sql.ParseUInt32(dataView, i, "from_nuid"),
                    UnitID = Sql.ParseUInt32(dataView, i, "from_unit_id"),
                    ChlID = Sql.ParseUInt32(dataView, i, "from_chl_id"),
                    TestID = Sql.ParseUInt32(dataView, i, "from_test_id")
                });
            }
            return list;
        }

        /// <summary>
        /// The highest record sequence stored for the test; 0 when none.
        /// </summary>
        public static int GetChlTestDataSnMax(string strIP, uint nuid, int realChlID, uint testID)
        {
            DataView dataView = MySqlHelper.Execute(strIP, "select max(seq_max) as n from bts902_data_df_blob" + TestWhere, false, Keys(nuid, realChlID, testID));
            return Sql.ParseInt32(dataView, 0, "n");
        }

        /// <summary>
        /// The number of records of the test from sequence startSeqID on; -1 when it cannot be read.
        /// </summary>
        public static int GetChlDfTableDataCount(string strIP, uint nuid, int chlID, uint testID, uint startSeqID)
        {
            Dictionary<string, object> keys = Keys(nuid, chlID, testID);
            keys["start"] = startSeqID;
            DataView dataView = MySqlHelper.Execute(strIP, "select sum(seq_max - greatest(seq_min, @start) + 1) as n from bts902_data_df_blob" + TestWhere +
                " and seq_max >= @start", false, keys);
            return dataView == null ? -1 : Sql.ParseInt32(dataView, 0, "n");
        }

        /// <summary>
        /// Splits the next nCount records of the test from startSeqID on into download tasks, one
        /// per stored block (Min..Max: sequences). maxTestDataRID is the test's highest sequence,
        /// dfCountByStartSeq the number of records from startSeqID on. False when the database
        /// cannot be read.
        /// </summary>
        public static bool GetChlDownloadDfTask(string strIP, uint nuid, int chlID, uint testID, uint startSeqID, int nCount,
            out List<NdcFile.DownloadDfTask> listTask, out uint maxTestDataRID, out int dfCountByStartSeq)
        {
            listTask = new List<NdcFile.DownloadDfTask>();
            maxTestDataRID = (uint)Math.Max(0, GetChlTestDataSnMax(strIP, nuid, chlID, testID));
            dfCountByStartSeq = GetChlDfTableDataCount(strIP, nuid, chlID, testID, startSeqID);
            Dictionary<string, object> keys = Keys(nuid, chlID, testID);
            keys["start"] = startSeqID;
            keys["end"] = (long)startSeqID + nCount;
            DataView dataView = MySqlHelper.Execute(strIP, "select seq_min,seq_max from bts902_data_df_blob" + TestWhere +
                " and seq_max >= @start and seq_min < @end order by seq_min asc", false, keys);
            if (dataView == null || dfCountByStartSeq < 0)
            {
                return false;
            }
            for (int i = 0; i < dataView.Count; i++)
            {
                listTask.Add(new NdcFile.DownloadDfTask
                {
                    Min = Math.Max(Sql.ParseUInt32(dataView, i, "seq_min"), startSeqID),
                    Max = Sql.ParseUInt32(dataView, i, "seq_max")
                });
            }
            return true;
        }

        /// <summary>
        /// The blocks of the test that hold the task's records, keyed by their first sequence.
        /// Records before startSeqID or already in preBlock are left out.
        /// </summary>
        public static Dictionary<uint, NdcFile.BlockDfData> GetChlDfData(string strIP, uint testID, NdcFile.DownloadDfTask task, NdcFile.BlockDfData preBlock, uint startSeqID)
        {
            var keys = new Dictionary<string, object> { { "test", testID }, { "min", task.Min }, { "max", task.Max } };
            DataView dataView = MySqlHelper.Execute(strIP, "select seq_min,data,aux_data from bts902_data_df_blob where test_id = @test" +
                " and seq_max >= @min and seq_min <= @max order by seq_min asc", false, keys);
            if (dataView == null)
            {
                return null;
            }
            uint last = preBlock != null && preBlock.ListMain.Count > 0 ? preBlock.ListMain.Last().nSeq : 0;
            var dic = new Dictionary<uint, NdcFile.BlockDfData>();
            for (int i = 0; i < dataView.Count; i++)
            {
                var block = new NdcFile.BlockDfData();
                foreach (NdaFile.NdaData29 data in Records<NdaFile.NdaData29>(Sql.ParseBytes(dataView, i, "data")))
                {
                    if (data.nSeq >= startSeqID && data.nSeq >= task.Min && data.nSeq <= task.Max && (last == 0 || data.nSeq > last))
                    {
                        block.ListMain.Add(data);
                    }
                }
                foreach (NdaFile.NdaData29 data in Records<NdaFile.NdaData29>(Sql.ParseBytes(dataView, i, "aux_data")))
                {
                    if (data.nSeq >= startSeqID && data.nSeq >= task.Min && data.nSeq <= task.Max && (last == 0 || data.nSeq > last))
                    {
                        block.ListAux.Add(data);
                    }
                }
                if (block.ListMain.Count > 0)
                {
                    dic[Sql.ParseUInt32(dataView, i, "seq_min")] = block;
                }
            }
            return dic;
        }

        private static IEnumerable<T> Records<T>(byte[] buf) where T : struct
        {
            int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(T));
            for (int pos = 0; buf != null && pos + size <= buf.Length; pos += size)
            {
                byte[] one = new byte[size];
                Array.Copy(buf, pos, one, 0, size);
                yield return (T)StructChange.BytesToStruct(one, typeof(T));
            }
        }

        /// <summary>
        /// The test's start and end as milliseconds since 1970-01-01 (local time); a running test
        /// ends now. False when the test is not found.
        /// </summary>
        public static bool GetStartEndTime(string strIP, uint nuid, int realChlID, uint testID, out ulong startTime_ms, out ulong endTime_ms)
        {
            DataView dataView = StartRow(strIP, nuid, realChlID, testID);
            startTime_ms = 0;
            endTime_ms = 0;
            if (dataView == null || dataView.Count == 0)
            {
                return false;
            }
            var zero = new DateTime(1970, 1, 1);
            DateTime end = StartTime(dataView, "end_time");
            startTime_ms = (ulong)Math.Max(0, (StartTime(dataView, "start_time") - zero).TotalMilliseconds);
            endTime_ms = (ulong)Math.Max(0, ((end == DateTime.MinValue ? DateTime.Now : end) - zero).TotalMilliseconds);
            return true;
        }

        /// <summary>
        /// The channel's log records (NdaFile.NdaLog9 in bts902_log.data) logged between the two
        /// times (ms since 1970-01-01, bts902_log.log_time). False when the database cannot be read.
        /// </summary>
        public static bool GetChlAllLogData(string strIP, ushort devType, ushort devID, uint nuid, int unitID, int realChlID, uint testID,
            ulong startTime_ms, ulong endTime_ms, out List<NdaFile.NdaLog9> listLog)
        {
            listLog = new List<NdaFile.NdaLog9>();
            Dictionary<string, object> keys = Keys(nuid, realChlID, testID);
            keys["start"] = startTime_ms;
            keys["end"] = endTime_ms;
            DataView dataView = MySqlHelper.Execute(strIP, "select data from bts902_log" + TestWhere +
                " and log_time between @start and @end order by log_time asc", false, keys);
            if (dataView == null)
            {
                return false;
            }
            for (int i = 0; i < dataView.Count; i++)
            {
                listLog.AddRange(Records<NdaFile.NdaLog9>(Sql.ParseBytes(dataView, i, "data")));
            }
            return true;
        }
    }
}
