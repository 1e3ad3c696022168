/*
 * Builds a flat list of log records for the Excel export, from the file and, for Ndc files, from
 * the files listed in ListMoveNdcFile. GetAllLogData calls GetLogData once per file and shifts
 * sequence IDs so the files join end to end. It then numbers the rows and, unless the Ndc version
 * counts as plus, drops repeated records. GetLogData asks for one curve per column through
 * AddLine, lets the file fill them with GetAllLogDataEx, and turns each index across the curves
 * into a LogData.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using Common.Nda;
using static Common.Nda.Curve;
using Common.Ndc;
using Common.Ndf;

namespace BTSDALib.Export
{
    public partial class ExportCustomExcel: ExportCustomBase
    {
        private List<LogData> GetAllLogData()
        {
            var allInitialized = new List<LogData>();
            var ndcFile = _file as NdcFile;
            var logdata = GetLogData(_file);
            if (ndcFile != null)
            {
                // Walking the list backwards and adding Item2 to everything gathered so far gives
                // each file the sum of the offsets of the files listed before it. With [A offset
                // 10, B offset 5] and main file M, M gets +15, B gets +10 and A stays as read.
                for (var i = ndcFile.ListMoveNdcFile.Count - 1; i >= 0; i--)
                {
                    var tablecolumnses = GetLogData(ndcFile.ListMoveNdcFile[i].Item1);
                    foreach (var item in logdata)
                    {
                        item.SeqID += ndcFile.ListMoveNdcFile[i].Item2;
                    }
                    // Inserting at the front keeps the listed files ahead of the main file, in
                    // list order.
                    logdata.InsertRange(0, tablecolumnses);
                }
            }
            for (var i = 0; i < logdata.Count; i++)
            {
                // RealID is 1-based and is set before any records are dropped, so later rows may
                // skip numbers.
                logdata[i].RealID = (uint) (i + 1);
            }
            if (ndcFile != null && NdcDefine.IsPlus(ndcFile.RealNdcVersion))
            {
                allInitialized = logdata;
            }
            else
            {
                var ndCollectTables = new List<LogData>();
                // Keeps only the first record for each combination of SeqID, Time and LogCode.
                // OrderBy is stable, so ties keep their grouped order.
                foreach (var entity in logdata.GroupBy(table => table.SeqID)
                    .Select(newTable => newTable))
                {
                    foreach (var enity in entity.ToList().GroupBy(table => table.Time)
                        .Select(newTable => newTable))
                    {
                        foreach (var q in enity.ToList().GroupBy(table => table.LogCode).Select(newTable => newTable))
                        {
                            ndCollectTables.Add(q.ToList()[0]);
                        }
                    }
                }
                allInitialized = ndCollectTables.OrderBy(table => table.SeqID).ThenBy(table => table.Time).ToList();
            }
            return allInitialized;
        }

        private List<LogData> GetLogData(IBTSFile file)
        {
            var tableColumnses = new List<LogData>();
            var curveDatases = new List<CurveDatas>();
            // The order of these curves fixes which axis feeds which field below. timeCh and seqID
            // supply LogCode and SeqID for every kind of file.
            var timeCh = AddLine(curveDatases, AxisType.SeqID);
            var seqID = AddLine(curveDatases, AxisType.RealID);
            var timeStampCurve = AddLine(curveDatases, AxisType.TimeStamp);
            CurveDatas curveCEng = null;
            CurveDatas curveDEng = null;
            CurveDatas curveVolt = null;
            CurveDatas curveCurrent = null;
            CurveDatas curveTemperature = null;
            var ndcFile = file as NdcFile;
            if (ndcFile != null && NdcDefine.IsPlus(ndcFile.RealNdcVersion))
            {
                curveCEng = AddLine(curveDatases, AxisType.Capacity);
                curveDEng = AddLine(curveDatases, AxisType.Energy);
                curveVolt = AddLine(curveDatases, AxisType.Volt);
                curveCurrent = AddLine(curveDatases, AxisType.Current);
                curveTemperature = AddLine(curveDatases, AxisType.Temperature);
            }
            else if (!(file is NdfFile))
            {
                // For files that are neither plus Ndc nor Ndf, these four curves feed CEng, DEng,
                // Volt and Curr. For Ndf files only LogCode and SeqID are filled.
                curveCEng = AddLine(curveDatases, AxisType.Voltage);
                curveDEng = AddLine(curveDatases, AxisType.DEnergy);
                curveVolt = AddLine(curveDatases, AxisType.Capacity_C);
                curveCurrent = AddLine(curveDatases, AxisType.Capacity_P);
            }
            file.GetAllLogDataEx(curveDatases);
            // The row count comes from timeCh, so every other curve is indexed as if it holds at
            // least as many values.
            var logCount = timeCh.ListData.Count;
            // The epoch is converted to local time once, so each timestamp in seconds becomes a
            // local DateTime by simple addition.
            var ts = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            var listByte = new List<byte>();
            int dPosBase = 0;
            for (var i = 0; i < logCount; i++)
            {
                var tableColumnse = new LogData();
                tableColumnse.LogCode = BTS.ToUInt32(timeCh.ListData[i]);
                tableColumnse.SeqID = BTS.ToUInt32(seqID.ListData[i]);
                if (ndcFile != null && NdcDefine.IsPlus(ndcFile.RealNdcVersion))
                {
                    var beginTime = ts.AddSeconds(timeStampCurve.ListData[i]);
                    // Shifts the time by the gap in minutes between the current zone and the
                    // file's zone. With current 480 and file 60, the time moves back 420 minutes.
                    beginTime =beginTime.AddMinutes(-(ValueValidate.GetCurrTimeZoneMin() - ndcFile.TimeZoneAllMin));
                    tableColumnse.Time = beginTime;
                    tableColumnse.Value1 = (float)curveCEng.ListData[i];
                    tableColumnse.Value2 = (float)curveDEng.ListData[i];
                    tableColumnse.Value3 = (float)curveVolt.ListData[i];
                    tableColumnse.Value4 = (float)curveCurrent.ListData[i];
                    tableColumnse.Value5 = (float)curveTemperature.ListData[i];
                    tableColumnse.NdcVersion = ndcFile.RealNdcVersion;
                }
                else if (!(file is NdfFile))
                {
                    var beginTime = ts.AddSeconds(timeStampCurve.ListData[i]);
                    tableColumnse.Time = beginTime;
                    // The buffer and position are reset before each encode, so DecodeUInt64 reads
                    // from offset zero and not after earlier bytes.
                    listByte.Clear();
                    dPosBase = 0;
                    EncodeDecodeBase.EncodeValue(listByte, curveCEng.ListData[i], false);
                    tableColumnse.CEng = EncodeDecodeBase.DecodeUInt64(listByte, ref dPosBase, false);
                    listByte.Clear();
                    dPosBase = 0;
                    EncodeDecodeBase.EncodeValue(listByte, curveDEng.ListData[i], false);
                    tableColumnse.DEng = EncodeDecodeBase.DecodeUInt64(listByte, ref dPosBase, false);
                    tableColumnse.Volt = (int)curveVolt.ListData[i];
                    tableColumnse.Curr = (int)curveCurrent.ListData[i];
                }
                tableColumnses.Add(tableColumnse);
            }
            return tableColumnses;
        }
        private CurveDatas AddLine(List<CurveDatas> listCurveData, AxisType t)
        {
            // Only AxisType is set. The caller keeps the returned reference to read the filled
            // ListData after GetAllLogDataEx.
            var curve = new CurveDatas(new CurveLineParam { AxisType = t });
            listCurveData.Add(curve);
            return curve;
        }
    }
}
