/*
 * Keeps a whole test's records in memory and reads them through one cursor. Derived readers fill
 * _main, _aux, _log and _dfParams. Seek finds a record by sequence id in one key's sorted list,
 * and the getters scale that record's fixed-point fields into base units before SystemUnit
 * converts them for display. Aux statistics, data parameters and custom channels are looked up in
 * other keys' lists at the cursor's nSeq, so they follow the last Seek. GetCurveDetailDataEx seeks
 * each main record in turn, which moves the cursor. Clone shares the lists by reference and copies
 * only the cursor state.
 */
using System;
using System.Collections.Generic;
using Common.Ndc;

namespace Common.Nda
{
    /// <summary>
    /// The record cursor shared by NdaFile and NdcFile: the records of a test held in memory as
    /// NdaFile.NdaData29 (main data under key 0, aux data under their AuxKey, both sorted by nSeq)
    /// plus the log records. The readers fill the lists; this class walks them.
    /// Fixed-point units of NdaData29: iVol 0.1 mV, iCur 0.1 mA, nCCap/nDCCap 0.1 mAs,
    /// nCEng/nDCEng 0.1 mWs, iTemp 0.1 degC, nIR uOhm, dwTime/dwTotalTime ms, dwCurStepRange mA,
    /// dAuxValue in the unit of the aux channel. The getters without a unit return V, A, Ah, Wh,
    /// W, mOhm and degC.
    /// </summary>
    public abstract class RecordFile : IBTSFile
    {
        /// <summary>
        /// Turns iVol in 0.1 mV into volts: 0.1 mV is 1e-4 V, so for example iVol 36500 gives 3.65
        /// V. LogValue uses the same factor for log records.
        /// </summary>
        private const double VoltScale = 10000.0;
        /// <summary>
        /// Turns iCur in 0.1 mA into amperes, for example iCur 5000 gives 0.5 A, and iCur -5000
        /// gives -0.5 A.
        /// </summary>
        private const double CurrScale = 10000.0;
        /// <summary>
        /// Turns 0.1 mAs into Ah, since 1 Ah is 3600 As, or 36,000,000 units of 0.1 mAs; nCCap
        /// 18,000,000 gives 0.5 Ah. Energy uses the same factor, because 0.1 mWs relates to Wh the
        /// same way.
        /// </summary>
        private const double CapScale = 10.0 * 3600.0 * 1000.0;

        /// <summary>Main records (aux key 0), sorted by nSeq.</summary>
        protected List<NdaFile.NdaData29> _main = new List<NdaFile.NdaData29>();

        /// <summary>Aux records by aux key, each list sorted by nSeq.</summary>
        protected Dictionary<long, List<NdaFile.NdaData29>> _aux = new Dictionary<long, List<NdaFile.NdaData29>>();

        /// <summary>Log records of the test.</summary>
        protected List<NdaFile.NdaLog9> _log = new List<NdaFile.NdaLog9>();

        /// <summary>Data parameters of 9-series tests (SetDfParam9).</summary>
        protected List<DfParam> _dfParams = new List<DfParam>();

        /// <summary>
        /// The record under the cursor. It is replaced only by a successful Seek or by Clone, so
        /// after a failed Seek it still holds the earlier record.
        /// </summary>
        private NdaFile.NdaData29 _cur;
        /// <summary>
        /// Whether the last Seek found a record. CloseFile clears it.
        /// </summary>
        private bool _ok;
        /// <summary>
        /// Key passed to the last Seek, set even when that Seek found nothing.
        /// </summary>
        private long _curKey;

        public abstract string FullFilePathMain { get; }

        /// <summary>
        /// Is9s and IsPlus are decided from this version alone.
        /// </summary>
        public abstract NdcDefine.NdcVer RealNdcVersion { get; }

        /// <summary>
        /// Starts at -1 and is copied to every clone.
        /// </summary>
        public int EsStepIndex { get; set; } = -1;

        /// <summary>All records are held in memory, so the temporary buffer only records the
        /// callers' wish.</summary>
        public bool EnableTmpBuf { get; set; }

        /// <summary>The record under the cursor.</summary>
        public NdaFile.NdaData29 Current
        {
            // Returned whatever IsOK says, so callers should check IsOK first: after a failed Seek
            // this is the previous record, or the default value if no Seek has ever succeeded.
            get { return _cur; }
        }

        #region cursor

        public void Seek(long auxKey)
        {
            // Looks for sequence id 1, so the cursor lands only when the key's list holds a record
            // with nSeq 1; if the list begins at nSeq 5, IsOK is false afterwards.
            Seek(auxKey, 1);
        }

        public void Seek(long auxKey, long seqID)
        {
            Seek(auxKey, seqID, 0, 0);
        }

        /// <summary>
        /// The target id is seqID + offset; Seek(0, 10, -3, 0) looks for nSeq 7 in the main data.
        /// </summary>
        public virtual void Seek(long auxKey, long seqID, int offset, int moveIndex)
        {
            _curKey = auxKey;
            // Cleared first so every early return leaves the cursor marked as not positioned.
            _ok = false;
            List<NdaFile.NdaData29> list = Records(auxKey);
            if (list == null || list.Count == 0)
            {
                return;
            }
            // An offset that reaches 0 or below is clamped below to the first record; seqID 2 with
            // offset -5 lands on the first record.
            long seq = seqID + offset;
            // Seek(0) and Seek(key, 0) mean the first record.
            if (seq <= 0)
            {
                seq = list[0].nSeq;
            }
            // seq is above 0 here, so the cast to uint keeps its value for ids in the uint range.
            int index = Find(list, (uint)seq);
            if (index < 0)
            {
                return;
            }
            // _cur and _ok change only on this path; both failure paths keep the old _cur with _ok
            // false.
            _cur = list[index];
            _ok = true;
        }

        /// <summary>The record list of a key (0 = main data), null when the key has no records.</summary>
        protected List<NdaFile.NdaData29> Records(long auxKey)
        {
            // Key 0 always yields the main list, even when it is empty.
            if (auxKey == 0)
            {
                return _main;
            }
            List<NdaFile.NdaData29> list;
            return _aux.TryGetValue(auxKey, out list) ? list : null;
        }

        /// <summary>Index of the record with sequence id seq: direct when ids run 1, 2, 3...,
        /// binary search otherwise; -1 when absent.</summary>
        protected static int Find(List<NdaFile.NdaData29> list, uint seq)
        {
            // The long cast keeps an id below the first nSeq negative instead of wrapping. For ids
            // 1..100, seq 42 gives direct 41, and list[41] holds 42, so no search runs. The caller
            // must pass a non-empty list because list[0] is read; every caller here checks for
            // that.
            long direct = (long)seq - list[0].nSeq;
            if (direct >= 0 && direct < list.Count && list[(int)direct].nSeq == seq)
            {
                return (int)direct;
            }
            // Runs when ids have gaps; for ids 1, 2, 4, 5 and seq 5, the direct index 4 is out of
            // range, and the search goes from mid 1 to mid 2 to mid 3 and returns 3. It only works
            // when the list is sorted by nSeq.
            int lo = 0;
            int hi = list.Count - 1;
            while (lo <= hi)
            {
                int mid = (lo + hi) / 2;
                if (list[mid].nSeq == seq)
                {
                    return mid;
                }
                if (list[mid].nSeq < seq)
                {
                    lo = mid + 1;
                }
                else
                {
                    hi = mid - 1;
                }
            }
            return -1;
        }

        /// <summary>
        /// True only after a Seek that found its record and before CloseFile.
        /// </summary>
        public bool IsOK()
        {
            return _ok;
        }

        /// <summary>Sequence id of the record in the test (the id Seek takes): for a test moved
        /// between channels it continues across the files (NdcFile.ListMoveNdcFile).</summary>
        public uint SeqID()
        {
            // Reads _cur even when IsOK is false.
            return _cur.nSeq;
        }

        public uint SeqID(bool main)
        {
            return _cur.nSeq;
        }

        public uint DataCount()
        {
            // Counts only the main records; aux lists can be longer or shorter.
            return (uint)_main.Count;
        }

        /// <summary>
        /// Returns 0 for a key with no list.
        /// </summary>
        public uint DataCount(long auxKey, long fromSeqID)
        {
            List<NdaFile.NdaData29> list = Records(auxKey);
            if (list == null)
            {
                return 0;
            }
            // A fromSeqID of 0 or below counts the whole list.
            if (fromSeqID <= 0)
            {
                return (uint)list.Count;
            }
            // Counts records strictly after fromSeqID by a linear pass, so gaps are handled: ids
            // 1..10 with fromSeqID 4 give 6.
            uint n = 0;
            foreach (NdaFile.NdaData29 d in list)
            {
                if (d.nSeq > fromSeqID)
                {
                    n++;
                }
            }
            return n;
        }

        public long CurrAuxKey()
        {
            return _curKey;
        }

        #endregion

        #region record values

        public uint CycleID()
        {
            return _cur.nCycleID;
        }

        public uint StepID()
        {
            return _cur.btStepID;
        }

        public string StepIDStr()
        {
            return _cur.btStepID.ToString();
        }

        public uint StepIndex()
        {
            return _cur.nStepIndex;
        }

        public StepType.type StepType()
        {
            return (StepType.type)_cur.btStepType;
        }

        public byte StepChgCount()
        {
            return _cur.btStepChgCount;
        }

        /// <summary>Current range of the step, mA.</summary>
        public float CurStepRangeF()
        {
            // Read straight from dwCurStepRange, so the value stays in mA.
            return _cur.dwCurStepRange;
        }

        public ulong TestTime()
        {
            // Step time in ms, read raw.
            return _cur.dwTime;
        }

        public ulong TotalTime()
        {
            return _cur.dwTotalTime;
        }

        /// <summary>
        /// Built from the separate year, month, day, hour, minute and second fields of the record.
        /// </summary>
        public DateTime ATime()
        {
            try
            {
                return new DateTime(_cur.wATimeYear, _cur.btATimeMon, _cur.btATimeDay, _cur.btATimeHour,
                    _cur.btATimeMin, _cur.btATimeSec);
            }
            catch (ArgumentOutOfRangeException)
            {
                // A field out of range, such as month 0 in a zeroed record, ends here instead of
                // throwing to the caller.
                return DateTime.MinValue;
            }
        }

        /// <summary>Voltage, V.</summary>
        public double VoltBase()
        {
            // Scaled by VoltScale; see the worked example there.
            return _cur.iVol / VoltScale;
        }

        /// <summary>Current, A.</summary>
        public double CurrBase()
        {
            return _cur.iCur / CurrScale;
        }

        public double Volt(Unit.UnitIndex unit)
        {
            return SystemUnit.ToDisplayValue(VoltBase(), unit);
        }

        public double Volt(SystemUnit unit)
        {
            return unit.ToDisplayValue(VoltBase(), Unit.type.Volt);
        }

        public string VoltStr(SystemUnit unit, bool withUnit)
        {
            string s = Volt(unit).ToString();
            return withUnit ? s + unit.GetUnitStr(Unit.type.Volt) : s;
        }

        public double Curr(Unit.UnitIndex unit)
        {
            return SystemUnit.ToDisplayValue(CurrBase(), unit);
        }

        public double Curr(SystemUnit unit)
        {
            return unit.ToDisplayValue(CurrBase(), Unit.type.Curr);
        }

        /// <summary>Capacity of the step: the charge capacity in charge steps, the discharge
        /// capacity otherwise, Ah.</summary>
        public double Cap()
        {
            // Picks by which counter is non-zero: nCCap 0 with nDCCap 18,000,000 returns DCap, 0.5
            // Ah. A record with both counters non-zero reports the charge side.
            return _cur.nCCap != 0 ? CCap() : DCap();
        }

        public double Cap(Unit.UnitIndex unit)
        {
            return SystemUnit.ToDisplayValue(Cap(), unit);
        }

        public double Cap(SystemUnit unit)
        {
            return unit.ToDisplayValue(Cap(), Unit.type.Cap);
        }

        public double CCap()
        {
            // nCCap 36,000,000 gives 1 Ah.
            return _cur.nCCap / CapScale;
        }

        public double CCap(Unit.UnitIndex unit)
        {
            return SystemUnit.ToDisplayValue(CCap(), unit);
        }

        public double CCap(SystemUnit unit)
        {
            return unit.ToDisplayValue(CCap(), Unit.type.Cap);
        }

        public double DCap()
        {
            return _cur.nDCCap / CapScale;
        }

        public double DCap(Unit.UnitIndex unit)
        {
            return SystemUnit.ToDisplayValue(DCap(), unit);
        }

        public double DCap(SystemUnit unit)
        {
            return unit.ToDisplayValue(DCap(), Unit.type.Cap);
        }

        /// <summary>Energy of the step (charge energy in charge steps, discharge otherwise), Wh.</summary>
        public double Eng()
        {
            // Same rule as Cap: a non-zero charge energy wins over the discharge energy.
            return _cur.nCEng != 0 ? CEng() : DEng();
        }

        public double Eng(Unit.UnitIndex unit)
        {
            return SystemUnit.ToDisplayValue(Eng(), unit);
        }

        public double Eng(SystemUnit unit)
        {
            return unit.ToDisplayValue(Eng(), Unit.type.Eng);
        }

        public double CEng()
        {
            // nCEng 36,000,000 gives 1 Wh; CapScale is reused because 0.1 mWs and Wh differ by the
            // same factor as 0.1 mAs and Ah.
            return _cur.nCEng / CapScale;
        }

        public double CEng(Unit.UnitIndex unit)
        {
            return SystemUnit.ToDisplayValue(CEng(), unit);
        }

        public double CEng(SystemUnit unit)
        {
            return unit.ToDisplayValue(CEng(), Unit.type.Eng);
        }

        public double DEng()
        {
            return _cur.nDCEng / CapScale;
        }

        public double DEng(Unit.UnitIndex unit)
        {
            return SystemUnit.ToDisplayValue(DEng(), unit);
        }

        public double DEng(SystemUnit unit)
        {
            return unit.ToDisplayValue(DEng(), Unit.type.Eng);
        }

        /// <summary>Power, W (voltage times current).</summary>
        public double Pow()
        {
            // Signed like the current: 3.65 V at -0.5 A gives -1.825 W.
            return VoltBase() * CurrBase();
        }

        public double Pow(Unit.UnitIndex unit)
        {
            return SystemUnit.ToDisplayValue(Pow(), unit);
        }

        public double Pow(SystemUnit unit)
        {
            return unit.ToDisplayValue(Pow(), Unit.type.Pow);
        }

        public uint IR()
        {
            // Raw nIR in uOhm, unlike the overload below.
            return _cur.nIR;
        }

        public double IR(SystemUnit unit)
        {
            // Divided by 1000 first so SystemUnit receives mOhm, the base unit of IR; nIR 2500
            // gives 2.5 mOhm before conversion.
            return unit.ToDisplayValue(_cur.nIR / 1000.0, Unit.type.IR);
        }

        public double Temp()
        {
            // iTemp 253 gives 25.3 degC.
            return _cur.iTemp / 10.0;
        }

        public double Temp(Unit.UnitIndex unit)
        {
            return SystemUnit.ToDisplayValue(Temp(), unit);
        }

        public double Temp(SystemUnit unit)
        {
            return unit.ToDisplayValue(Temp(), Unit.type.Temp);
        }

        public double AuxValue()
        {
            // Raw dAuxValue in the unit of its own aux channel; no scaling is applied.
            return _cur.dAuxValue;
        }

        public double AuxValue(Unit.UnitIndex unit)
        {
            return SystemUnit.ToDisplayValue(_cur.dAuxValue, unit);
        }

        /// <summary>Data flag of the records of an aux key (the flag of its first record).</summary>
        public DataFlag.type AuxDataFlag(long auxKey)
        {
            // Absent or empty keys report EN_NORMAL rather than failing.
            List<NdaFile.NdaData29> list = Records(auxKey);
            if (list == null || list.Count == 0)
            {
                return DataFlag.type.EN_NORMAL;
            }
            // Only the first record is read; the flag is taken to hold for the whole channel.
            return (DataFlag.type)list[0].btFlag;
        }

        #endregion

        #region aux statistics of one sampling point

        /// <summary>Values at seqID of the aux channels of one aux type (AuxKey.GetAuxType).</summary>
        private List<double> AuxValuesAt(int auxType, uint seqID)
        {
            List<double> values = new List<double>();
            foreach (KeyValuePair<long, List<NdaFile.NdaData29>> pair in _aux)
            {
                // Skips non-aux keys such as data parameters, channels of other types, and empty
                // lists, which Find could not take.
                if (!AuxKey.IsAuxData(pair.Key) || AuxKey.GetAuxType(pair.Key) != auxType || pair.Value.Count == 0)
                {
                    continue;
                }
                // A channel with no record at this id adds nothing, so statistics cover only the
                // channels sampled at that point.
                int i = Find(pair.Value, seqID);
                if (i >= 0)
                {
                    values.Add(pair.Value[i].dAuxValue);
                }
            }
            return values;
        }

        /// <summary>Avg (0), max (1), min (2) or max - min (3) of the aux channels of a type at
        /// seqID in the base unit; 0 when the test has no such channel.</summary>
        private double AuxStatValue(int auxType, int kind, uint seqID)
        {
            List<double> values = AuxValuesAt(auxType, seqID);
            if (values.Count == 0)
            {
                return 0;
            }
            // Starting from the extremes lets the first value set both max and min.
            double max = double.MinValue;
            double min = double.MaxValue;
            double sum = 0;
            foreach (double v in values)
            {
                max = Math.Max(max, v);
                min = Math.Min(min, v);
                sum += v;
            }
            // For 3.2, 3.4 and 3.3: kind 0 gives 3.3, kind 1 gives 3.4, kind 2 gives 3.2, and kind
            // 3 (or any other kind) gives max - min, about 0.2.
            return kind == 0 ? sum / values.Count : kind == 1 ? max : kind == 2 ? min : max - min;
        }

        /// <summary>AuxStatValue in the unit chosen for unitType, as text; empty when the test
        /// has no such channel.</summary>
        private string AuxStat(int auxType, int kind, SystemUnit unit, Unit.type unitType, uint seqID)
        {
            // Checked here so a missing channel yields empty text instead of the 0 that
            // AuxStatValue returns.
            if (AuxValuesAt(auxType, seqID).Count == 0)
            {
                return string.Empty;
            }
            double r = AuxStatValue(auxType, kind, seqID);
            // A null unit leaves the base value. "0.####" keeps at most four decimals and drops
            // trailing zeros, so 3.30000 prints 3.3, using the current culture's decimal
            // separator.
            return (unit == null ? r : unit.ToDisplayValue(r, unitType)).ToString("0.####");
        }

        /// <summary>
        /// Each pair below fixes the aux type, the kind and the Unit.type. The double form returns
        /// 0 and the string form returns empty text when no channel of that type has a record at
        /// seqID.
        /// </summary>
        public double AvgAuxVolt(uint seqID) { return AuxStatValue(AuxKey.AuxVolt, 0, seqID); }
        public string AvgAuxVolt(SystemUnit unit, uint seqID) { return AuxStat(AuxKey.AuxVolt, 0, unit, Unit.type.Volt, seqID); }
        public double MaxAuxVolt(uint seqID) { return AuxStatValue(AuxKey.AuxVolt, 1, seqID); }
        public string MaxAuxVolt(SystemUnit unit, uint seqID) { return AuxStat(AuxKey.AuxVolt, 1, unit, Unit.type.Volt, seqID); }
        public double MinAuxVolt(uint seqID) { return AuxStatValue(AuxKey.AuxVolt, 2, seqID); }
        public string MinAuxVolt(SystemUnit unit, uint seqID) { return AuxStat(AuxKey.AuxVolt, 2, unit, Unit.type.Volt, seqID); }
        public double DiffAuxVolt(uint seqID) { return AuxStatValue(AuxKey.AuxVolt, 3, seqID); }
        public string DiffAuxVolt(SystemUnit unit, uint seqID) { return AuxStat(AuxKey.AuxVolt, 3, unit, Unit.type.Volt, seqID); }
        public double AvgAuxTemp(uint seqID) { return AuxStatValue(AuxKey.AuxTemp, 0, seqID); }
        public string AvgAuxTemp(SystemUnit unit, uint seqID) { return AuxStat(AuxKey.AuxTemp, 0, unit, Unit.type.Temp, seqID); }
        public double MaxAuxTemp(uint seqID) { return AuxStatValue(AuxKey.AuxTemp, 1, seqID); }
        public string MaxAuxTemp(SystemUnit unit, uint seqID) { return AuxStat(AuxKey.AuxTemp, 1, unit, Unit.type.Temp, seqID); }
        public double MinAuxTemp(uint seqID) { return AuxStatValue(AuxKey.AuxTemp, 2, seqID); }
        public string MinAuxTemp(SystemUnit unit, uint seqID) { return AuxStat(AuxKey.AuxTemp, 2, unit, Unit.type.Temp, seqID); }
        public double DiffAuxTemp(uint seqID) { return AuxStatValue(AuxKey.AuxTemp, 3, seqID); }
        public string DiffAuxTemp(SystemUnit unit, uint seqID) { return AuxStat(AuxKey.AuxTemp, 3, unit, Unit.type.Temp, seqID); }
        public double AvgAuxCurr(uint seqID) { return AuxStatValue(AuxKey.AuxCurr, 0, seqID); }
        public string AvgAuxCurr(SystemUnit unit, uint seqID) { return AuxStat(AuxKey.AuxCurr, 0, unit, Unit.type.Curr, seqID); }
        public double MaxAuxCurr(uint seqID) { return AuxStatValue(AuxKey.AuxCurr, 1, seqID); }
        public string MaxAuxCurr(SystemUnit unit, uint seqID) { return AuxStat(AuxKey.AuxCurr, 1, unit, Unit.type.Curr, seqID); }
        public double MinAuxCurr(uint seqID) { return AuxStatValue(AuxKey.AuxCurr, 2, seqID); }
        public string MinAuxCurr(SystemUnit unit, uint seqID) { return AuxStat(AuxKey.AuxCurr, 2, unit, Unit.type.Curr, seqID); }
        public double DiffAuxCurr(uint seqID) { return AuxStatValue(AuxKey.AuxCurr, 3, seqID); }
        public string DiffAuxCurr(SystemUnit unit, uint seqID) { return AuxStat(AuxKey.AuxCurr, 3, unit, Unit.type.Curr, seqID); }
        public double AvgAuxPress(uint seqID) { return AuxStatValue(AuxKey.AuxPress, 0, seqID); }
        public string AvgAuxPress(SystemUnit unit, uint seqID) { return AuxStat(AuxKey.AuxPress, 0, unit, Unit.type.Press, seqID); }
        public double MaxAuxPress(uint seqID) { return AuxStatValue(AuxKey.AuxPress, 1, seqID); }
        public string MaxAuxPress(SystemUnit unit, uint seqID) { return AuxStat(AuxKey.AuxPress, 1, unit, Unit.type.Press, seqID); }
        public double MinAuxPress(uint seqID) { return AuxStatValue(AuxKey.AuxPress, 2, seqID); }
        public string MinAuxPress(SystemUnit unit, uint seqID) { return AuxStat(AuxKey.AuxPress, 2, unit, Unit.type.Press, seqID); }
        public double DiffAuxPress(uint seqID) { return AuxStatValue(AuxKey.AuxPress, 3, seqID); }
        public string DiffAuxPress(SystemUnit unit, uint seqID) { return AuxStat(AuxKey.AuxPress, 3, unit, Unit.type.Press, seqID); }
        public double AvgAuxAirPress(uint seqID) { return AuxStatValue(AuxKey.AuxAirPress, 0, seqID); }
        public string AvgAuxAirPress(SystemUnit unit, uint seqID) { return AuxStat(AuxKey.AuxAirPress, 0, unit, Unit.type.airPressure, seqID); }
        public double MaxAuxAirPress(uint seqID) { return AuxStatValue(AuxKey.AuxAirPress, 1, seqID); }
        public string MaxAuxAirPress(SystemUnit unit, uint seqID) { return AuxStat(AuxKey.AuxAirPress, 1, unit, Unit.type.airPressure, seqID); }
        public double MinAuxAirPress(uint seqID) { return AuxStatValue(AuxKey.AuxAirPress, 2, seqID); }
        public string MinAuxAirPress(SystemUnit unit, uint seqID) { return AuxStat(AuxKey.AuxAirPress, 2, unit, Unit.type.airPressure, seqID); }
        public double DiffAuxAirPress(uint seqID) { return AuxStatValue(AuxKey.AuxAirPress, 3, seqID); }
        public string DiffAuxAirPress(SystemUnit unit, uint seqID) { return AuxStat(AuxKey.AuxAirPress, 3, unit, Unit.type.airPressure, seqID); }
        public double AvgAuxHumidity(uint seqID) { return AuxStatValue(AuxKey.AuxHumidity, 0, seqID); }
        public string AvgAuxHumidity(SystemUnit unit, uint seqID) { return AuxStat(AuxKey.AuxHumidity, 0, unit, Unit.type.humidity, seqID); }
        public double MaxAuxHumidity(uint seqID) { return AuxStatValue(AuxKey.AuxHumidity, 1, seqID); }
        public string MaxAuxHumidity(SystemUnit unit, uint seqID) { return AuxStat(AuxKey.AuxHumidity, 1, unit, Unit.type.humidity, seqID); }
        public double MinAuxHumidity(uint seqID) { return AuxStatValue(AuxKey.AuxHumidity, 2, seqID); }
        public string MinAuxHumidity(SystemUnit unit, uint seqID) { return AuxStat(AuxKey.AuxHumidity, 2, unit, Unit.type.humidity, seqID); }
        public double DiffAuxHumidity(uint seqID) { return AuxStatValue(AuxKey.AuxHumidity, 3, seqID); }
        public string DiffAuxHumidity(SystemUnit unit, uint seqID) { return AuxStat(AuxKey.AuxHumidity, 3, unit, Unit.type.humidity, seqID); }

        #endregion

        #region clone, curves, logs

        /// <summary>A new cursor object of the same kind sharing this file's records.</summary>
        protected abstract RecordFile CreateClone();

        public IBTSFile Clone()
        {
            // CreateClone supplies the concrete type; the lists are then attached to it.
            RecordFile copy = CreateClone();
            // These are references, not copies: every clone reads and changes the same record, log
            // and parameter lists.
            copy._main = _main;
            copy._aux = _aux;
            copy._log = _log;
            copy._dfParams = _dfParams;
            copy.EsStepIndex = EsStepIndex;
            // Copies the cursor so the clone starts on the same record.
            Clone(copy);
            return copy;
        }

        public void Clone(IBTSFile target)
        {
            // Any target that is not a RecordFile is left unchanged without an error.
            RecordFile t = target as RecordFile;
            if (t == null)
            {
                return;
            }
            // Only the cursor state moves; the target keeps its own lists.
            t._cur = _cur;
            t._ok = _ok;
            t._curKey = _curKey;
        }

        /// <summary>Value of the record under the cursor for a detail axis (NaN when the axis is
        /// not a record value); times in ms.</summary>
        public double AxisValue(Curve.AxisType type)
        {
            switch (type)
            {
                // Counters and times come back raw: times in ms, the step range untouched.
                case Curve.AxisType.SeqID: return _cur.nSeq;
                case Curve.AxisType.CycleID: return _cur.nCycleID;
                case Curve.AxisType.StepID: return _cur.btStepID;
                case Curve.AxisType.StepIndex: return _cur.nStepIndex;
                case Curve.AxisType.StepType: return _cur.btStepType;
                case Curve.AxisType.StepChangeCnt: return _cur.btStepChgCount;
                case Curve.AxisType.TestTime: return _cur.dwTime;
                case Curve.AxisType.TotalTime: return _cur.dwTotalTime;
                // Time and TestTime both read dwTime, the step time; TotalTime reads dwTotalTime.
                case Curve.AxisType.Time: return _cur.dwTime;
                // Seconds since 1970-01-01 with no time-zone conversion; 1970-01-02 00:00:00 gives
                // 86400. An unreadable time becomes DateTime.MinValue, which gives a large
                // negative number.
                case Curve.AxisType.ATime: return (ATime() - new DateTime(1970, 1, 1)).TotalSeconds;
                case Curve.AxisType.Volt: return VoltBase();
                case Curve.AxisType.Curr: return CurrBase();
                case Curve.AxisType.Cap: return Cap();
                case Curve.AxisType.CCap: return CCap();
                case Curve.AxisType.DCap: return DCap();
                case Curve.AxisType.Eng: return Eng();
                case Curve.AxisType.CEng: return CEng();
                case Curve.AxisType.DEng: return DEng();
                case Curve.AxisType.Pow: return Pow();
                // nIR in uOhm divided by 1000 gives mOhm, matching IR(SystemUnit).
                case Curve.AxisType.Resistance: return _cur.nIR / 1000.0;
                case Curve.AxisType.Temp: return Temp();
                case Curve.AxisType.AuxValue: return _cur.dAuxValue;
                // NaN marks the axis as not a record value; DetailExistsType relies on that.
                default: return double.NaN;
            }
        }

        public void GetCurveDetailDataEx(List<Curve.CurveDatas> lines, uint startSeqID, uint count, double lastTotalTime)
        {
            if (lines == null || count == 0)
            {
                return;
            }
            // CurveSplit cuts the points into steps by the seq IDs it finds under STEP_ID.
            if (Curve.CurveDatas.LookForLineData(lines, Curve.AxisType.STEP_ID) == null)
            {
                // The added line receives each point's nSeq further down, so the caller can split
                // the points into steps.
                lines.Add(new Curve.CurveDatas(new CurveLineParam { AxisType = Curve.AxisType.STEP_ID }));
            }
            // The test time of a record is the time of its step plus the end times of the steps
            // before it (as StepParam.TotalTime), counted from lastTotalTime.
            double stepStartTime = lastTotalTime;
            // prevTime holds the step time of the last record read, and prevStep its step index;
            // -1 means no record yet.
            ulong prevTime = 0;
            long prevStep = -1;
            // The sum is done in long so startSeqID + count cannot wrap past the uint range.
            for (long seq = startSeqID; seq < (long)startSeqID + count; seq++)
            {
                // This moves the object's own cursor, so after the call it rests on the last id
                // found in the range.
                Seek(0, seq);
                if (!IsOK())
                {
                    // Missing ids are skipped: no line gets a value for them.
                    continue;
                }
                if (prevStep >= 0 && _cur.nStepIndex != prevStep)
                {
                    // On a change of step index, the last step time of the previous step is added.
                    // With lastTotalTime 0, step 1 at 1000 and 2000 ms, then step 2 at 500 ms, the
                    // step 2 point gets 2000 + 500 = 2500 ms.
                    stepStartTime += prevTime;
                }
                prevStep = _cur.nStepIndex;
                prevTime = _cur.dwTime;
                foreach (Curve.CurveDatas line in lines)
                {
                    long key = line.Line.AuxKey;
                    double v;
                    if (key != 0)
                    {
                        List<NdaFile.NdaData29> aux = Records(key);
                        // Aux lines are matched by the main record's id; a channel with no record
                        // at that id yields NaN.
                        int i = aux == null || aux.Count == 0 ? -1 : Find(aux, (uint)seq);
                        v = i < 0 ? double.NaN : aux[i].dAuxValue;
                    }
                    else
                    {
                        // Main-data lines take their value from Curve.FileValue on this cursor;
                        // TestTime and STEP_ID are then adjusted below.
                        v = Curve.FileValue(this, line.Line.AxisType);
                        if (line.Line.AxisType == Curve.AxisType.TestTime)
                        {
                            v += stepStartTime;
                        }
                        else if (line.Line.AxisType == Curve.AxisType.STEP_ID)
                        {
                            // Replaces whatever FileValue gave with the sequence id.
                            v = _cur.nSeq;
                        }
                    }
                    // NaN values are dropped, so lines filled in the same call can end up with
                    // different lengths.
                    if (!double.IsNaN(v))
                    {
                        line.ListData.Add(v);
                    }
                }
            }
        }

        /// <summary>Value of a log record for a log axis (NaN for other axes).</summary>
        private static double LogValue(NdaFile.NdaLog9 log, Curve.AxisType type)
        {
            switch (type)
            {
                case Curve.AxisType.SeqID: return log.nSeq;
                // Both axis names read the same log code.
                case Curve.AxisType.LogCode:
                case Curve.AxisType.Code: return log.nLogCode;
                case Curve.AxisType.Sec: return log.nTime;
                case Curve.AxisType.RealID: return log.nRealID;
                case Curve.AxisType.PlusLogIndex: return log.nLogIndex;
                case Curve.AxisType.workType: return log.btWorkType;
                // The Plus axes map to fValue1 to fValue5 with no scaling.
                case Curve.AxisType.PlusCEng: return log.fValue1;
                case Curve.AxisType.PlusDEng: return log.fValue2;
                case Curve.AxisType.PlusVolt: return log.fValue3;
                case Curve.AxisType.PlusCurr: return log.fValue4;
                case Curve.AxisType.PlusValue5: return log.fValue5;
                // Log records use the same fixed-point scales as data records.
                case Curve.AxisType.Volt: return log.iVol / VoltScale;
                case Curve.AxisType.Curr: return log.iCur / CurrScale;
                case Curve.AxisType.CCap: return log.nCCap / CapScale;
                case Curve.AxisType.DCap: return log.nDCCap / CapScale;
                case Curve.AxisType.CEng: return log.nCEng / CapScale;
                case Curve.AxisType.DEng: return log.nDCEng / CapScale;
                default: return double.NaN;
            }
        }

        public void GetAllLogDataEx(List<Curve.CurveDatas> lines)
        {
            // lines must not be null; unlike GetCurveDetailDataEx there is no guard here.
            foreach (NdaFile.NdaLog9 log in _log)
            {
                foreach (Curve.CurveDatas line in lines)
                {
                    double v = LogValue(log, line.Line.AxisType);
                    // NaN becomes 0 so every line gains exactly one value per log record and all
                    // lines stay the same length.
                    line.ListData.Add(double.IsNaN(v) ? 0 : v);
                }
            }
        }

        /// <summary>The log records of the test.</summary>
        public List<NdaFile.NdaLog9> LogRecords()
        {
            // Returns the shared list itself, which clones also hold, so changes made through it
            // show in every clone.
            return _log;
        }

        #endregion

        #region derived values and parameters

        /// <summary>dQ/dV between the record under last and this one, Ah/V (0 when the voltage
        /// did not change).</summary>
        public double GetDQDV(IBTSFile last)
        {
            RecordFile l = last as RecordFile;
            // Both cursors must be positioned; any other IBTSFile kind also gives 0.
            if (l == null || !l._ok || !_ok)
            {
                return 0;
            }
            double dv = VoltBase() - l.VoltBase();
            // Below 1e-9 V the change is treated as none, which avoids dividing by zero or by
            // noise.
            if (Math.Abs(dv) < 1e-9)
            {
                return 0;
            }
            // Cap follows the charge/discharge choice of each record: from 0.50 Ah at 3.60 V to
            // 0.52 Ah at 3.61 V gives 0.02 / 0.01 = 2 Ah/V.
            double dq = (Cap() - l.Cap());
            return dq / dv;
        }

        /// <summary>Contact resistance of the record, mOhm: the IR word of a record whose bit 0
        /// marks a contact check, shifted past the 8 flag bits.</summary>
        public double GetContactIR()
        {
            // With bit 0 clear the result is 0. nIR 256001 (1000 shifted left by 8, plus 1) gives
            // 1000 / 1000 = 1.0 mOhm.
            return (_cur.nIR & 1) == 0 ? 0 : (_cur.nIR >> 8) / 1000.0;
        }

        public void SetDfParam9(List<DfParam> list)
        {
            // A null list becomes an empty one so the lookups below never meet null.
            _dfParams = list ?? new List<DfParam>();
        }

        public DfParam GetDfParam(Curve.AxisType type)
        {
            // The axis value minus DfParamBegin is the AuxID: DfParamBegin + 3 finds the parameter
            // with AuxID 3, or the default when none matches.
            int id = (int)type - (int)Curve.AxisType.DfParamBegin;
            return _dfParams.Find(p => p.AuxID == id);
        }

        public List<Tuple<Curve.AxisType, string[], DfParam>> GetDfParam9s()
        {
            List<Tuple<Curve.AxisType, string[], DfParam>> list = new List<Tuple<Curve.AxisType, string[], DfParam>>();
            foreach (DfParam p in _dfParams)
            {
                // The inverse of GetDfParam: AuxID 3 maps to axis DfParamBegin + 3, with its type
                // name and unit text.
                Curve.AxisType t = (Curve.AxisType)((int)Curve.AxisType.DfParamBegin + p.AuxID);
                list.Add(new Tuple<Curve.AxisType, string[], DfParam>(t, new string[] { p.TypeName, p.UnitText }, p));
            }
            return list;
        }

        /// <summary>Value of a data parameter at the current sequence id (stored as the aux
        /// channel AuxKey.GetDfKey(AuxID)).</summary>
        public double GetDfParamValue(Curve.AxisType type)
        {
            int id = (int)type - (int)Curve.AxisType.DfParamBegin;
            List<NdaFile.NdaData29> list = Records(AuxKey.GetDfKey(id));
            // Uses _cur.nSeq even when IsOK is false, so it reads at the last record the cursor
            // held.
            int i = list == null || list.Count == 0 ? -1 : Find(list, _cur.nSeq);
            return i < 0 ? double.NaN : list[i].dAuxValue;
        }

        public string GetDfParamValueStr(Curve.AxisType type)
        {
            double v = GetDfParamValue(type);
            // NaN, meaning no value at this id, becomes empty text.
            return double.IsNaN(v) ? string.Empty : v.ToString("0.####");
        }

        /// <summary>9-series aux statistics of the sampling point (Volt_Max, Volt_Min,
        /// Temperature_Max, Temperature_Min ...): computed over the aux channels.</summary>
        public double GetAuxData9s(Curve.AxisType type)
        {
            switch (type)
            {
                // These return 0 when the test has no channel of that type, while the data
                // parameters of the default branch return NaN.
                case Curve.AxisType.Volt_Max: return MaxAuxVolt(_cur.nSeq);
                case Curve.AxisType.Volt_Min: return MinAuxVolt(_cur.nSeq);
                case Curve.AxisType.Temperature_Max: return MaxAuxTemp(_cur.nSeq);
                case Curve.AxisType.Temperature_Min: return MinAuxTemp(_cur.nSeq);
                default: return GetDfParamValue(type);
            }
        }

        public bool DetailExistsType(Curve.AxisType type)
        {
            switch (type)
            {
                case Curve.AxisType.Volt_Max:
                case Curve.AxisType.Volt_Min:
                    // Existence is judged only by whether a channel of the type exists, not by
                    // whether it has a value at the current id.
                    return AuxKeysOfType(AuxKey.AuxVolt) > 0;
                case Curve.AxisType.Temperature_Max:
                case Curve.AxisType.Temperature_Min:
                    return AuxKeysOfType(AuxKey.AuxTemp) > 0;
                default:
                    // By the record value a name stands for, as the cells read it (Time: the step time).
                    return !double.IsNaN(Curve.FileValue(this, type)) || GetDfParam(type) != null;
            }
        }

        /// <summary>Keys of the aux channels (not DBC, free data or data parameters), sorted.</summary>
        internal List<long> AuxDataKeys()
        {
            List<long> keys = new List<long>();
            foreach (long key in _aux.Keys)
            {
                if (AuxKey.IsAuxData(key))
                {
                    keys.Add(key);
                }
            }
            // Sorted ascending because dictionary enumeration order is not defined.
            keys.Sort();
            return keys;
        }

        /// <summary>
        /// Counts the aux channels of one type; DetailExistsType only asks whether the count is
        /// above 0.
        /// </summary>
        private int AuxKeysOfType(int auxType)
        {
            int n = 0;
            foreach (long key in _aux.Keys)
            {
                if (AuxKey.IsAuxData(key) && AuxKey.GetAuxType(key) == auxType)
                {
                    n++;
                }
            }
            return n;
        }

        public virtual AuxDataParam9 GetAuxDataParam9()
        {
            // The base class reports an empty parameter set; derived readers can override this.
            return new AuxDataParam9();
        }

        /// <summary>Value of the custom channel of a data type at the current sequence id.</summary>
        public double GetCustomD(NdcDefine.NDC_DATA_TYPE customType)
        {
            // With several channels of the same data type, the first one found while enumerating
            // _aux that has a record at the current id wins.
            foreach (KeyValuePair<long, List<NdaFile.NdaData29>> pair in _aux)
            {
                // Empty lists are skipped because Find needs at least one record.
                if (AuxKey.GetNdcDataType(pair.Key) == customType && pair.Value.Count > 0)
                {
                    int i = Find(pair.Value, _cur.nSeq);
                    if (i >= 0)
                    {
                        return pair.Value[i].dAuxValue;
                    }
                }
            }
            return double.NaN;
        }

        public double GetCustomValue(NdcDefine.NDC_DATA_TYPE customType, AuxDataType.DataType dataType)
        {
            return GetCustomD(customType);
        }

        /// <summary>The custom (user-defined) channels of the test: aux keys with the custom data flag.</summary>
        public List<DataFlag.CustomItem> GetAllCustom()
        {
            List<DataFlag.CustomItem> list = new List<DataFlag.CustomItem>();
            foreach (KeyValuePair<long, List<NdaFile.NdaData29>> pair in _aux)
            {
                // Only the first record's flag decides; empty channels are never listed.
                if (pair.Value.Count > 0 && pair.Value[0].btFlag == (byte)DataFlag.type.USER)
                {
                    list.Add(new DataFlag.CustomItem
                    {
                        AuxID = AuxKey.GetAuxID(pair.Key),
                        CustomType = AuxKey.GetNdcDataType(pair.Key)
                    });
                }
            }
            return list;
        }

        /// <summary>The custom double-valued channels: aux keys with the EN_DF_CUSTYPE flag.</summary>
        public List<DataFlag.CustomDItem> GetAllCustomD()
        {
            List<DataFlag.CustomDItem> list = new List<DataFlag.CustomDItem>();
            foreach (KeyValuePair<long, List<NdaFile.NdaData29>> pair in _aux)
            {
                // Works like GetAllCustom but tests for the EN_DF_CUSTYPE flag.
                if (pair.Value.Count > 0 && pair.Value[0].btFlag == (byte)DataFlag.type.EN_DF_CUSTYPE)
                {
                    list.Add(new DataFlag.CustomDItem
                    {
                        AuxID = AuxKey.GetAuxID(pair.Key),
                        CustomType = AuxKey.GetNdcDataType(pair.Key)
                    });
                }
            }
            return list;
        }

        /// <summary>Cycle and step statistics of the records (computed by Curve.CycleParam).</summary>
        public List<Curve.CycleParam> CycleStatisticsEx(NdcFile.CycleStatisticsCnd cnd)
        {
            // This object is passed in, so the statistics read the lists this class holds.
            return Curve.CycleParam.Statistics(this, cnd);
        }

        public bool Is9s()
        {
            // Decided by RealNdcVersion, so a derived reader controls the answer through that
            // property.
            return NdcDefine.Is9s(RealNdcVersion);
        }

        public virtual bool Is9sNda()
        {
            return false;
        }

        public bool IsPlus()
        {
            return NdcDefine.IsPlus(RealNdcVersion);
        }

        public virtual void CloseFile()
        {
            // Only the cursor flag is cleared; the lists stay, so a later successful Seek marks
            // the cursor valid again.
            _ok = false;
        }

        #endregion

        /// <summary>The first count structures of a list laid one after another (count &lt; 0: all).</summary>
        public static byte[] StructsToBytes<T>(IList<T> items, int count = -1) where T : struct
        {
            // count 0 gives an empty array, and a count above the list size is clamped: 5 for a
            // list of 3 gives 3.
            int n = count < 0 ? items.Count : Math.Min(count, items.Count);
            // The marshalled size of T sets the stride; 3 items of 8 bytes give 24 bytes.
            int size = System.Runtime.InteropServices.Marshal.SizeOf(typeof(T));
            byte[] bytes = new byte[n * size];
            for (int i = 0; i < n; i++)
            {
                // Exactly size bytes are copied to offset i * size; Buffer.BlockCopy throws if the
                // converted struct is shorter than that.
                Buffer.BlockCopy(StructChange.StructToBytes(items[i]), 0, bytes, i * size, size);
            }
            return bytes;
        }
    }
}
