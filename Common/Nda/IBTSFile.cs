using System;
using System.Collections.Generic;

namespace Common.Nda
{
    /// <summary>
    /// Cursor over the records of one test (one record per sampling point), implemented by NdaFile
    /// and NdcFile. Seek places the cursor on a record of the main data (aux key 0) or of an aux
    /// channel (aux key from AuxKey); IsOK tells whether that record exists; the value getters read
    /// the record under the cursor.
    /// Raw values (no unit argument) are in the base units V, A, Ah, Wh, W, mOhm, degC; times
    /// (TestTime, TotalTime) are in ms. The getters taking a Unit.UnitIndex or a SystemUnit return
    /// the value converted to that unit.
    /// </summary>
    public interface IBTSFile
    {
        /// <summary>Full path of the main data file.</summary>
        string FullFilePathMain { get; }

        /// <summary>Version of the file (the NdcVer for .ndc files, the mapped NdcVer for .nda files).</summary>
        Ndc.NdcDefine.NdcVer RealNdcVersion { get; }

        /// <summary>Step index of the record from which a running test continues (-1: none).</summary>
        int EsStepIndex { get; set; }

        /// <summary>Keeps the last read block of records in memory while walking (callers switch it
        /// on around long sequential walks).</summary>
        bool EnableTmpBuf { get; set; }

        /// <summary>Places the cursor on the first record of the given key.</summary>
        void Seek(long auxKey);

        /// <summary>Places the cursor on record seqID (1-based) of the given key (0 = main data).</summary>
        void Seek(long auxKey, long seqID);

        /// <summary>Seek with a record offset and a moved-file index added (DcirCalculation passes 0, 0).</summary>
        void Seek(long auxKey, long seqID, int offset, int moveIndex);

        bool IsOK();

        /// <summary>Sequence id of the record under the cursor.</summary>
        uint SeqID();

        /// <summary>Sequence id; with main true, the id of the main record the aux record belongs to.</summary>
        uint SeqID(bool main);

        uint DataCount();

        /// <summary>Number of records of the key whose sequence id is above fromSeqID (0: all).</summary>
        uint DataCount(long auxKey, long fromSeqID);

        uint CycleID();
        uint StepID();
        string StepIDStr();
        uint StepIndex();
        Common.StepType.type StepType();
        byte StepChgCount();
        float CurStepRangeF();

        /// <summary>Time in the step, ms.</summary>
        ulong TestTime();

        /// <summary>Time since the test start, ms.</summary>
        ulong TotalTime();

        DateTime ATime();

        double Volt(Unit.UnitIndex unit);
        double Volt(SystemUnit unit);
        string VoltStr(SystemUnit unit, bool withUnit);
        double Curr(Unit.UnitIndex unit);
        double Curr(SystemUnit unit);
        double Cap(Unit.UnitIndex unit);
        double Cap(SystemUnit unit);
        double CCap();
        double CCap(Unit.UnitIndex unit);
        double CCap(SystemUnit unit);
        double DCap();
        double DCap(Unit.UnitIndex unit);
        double DCap(SystemUnit unit);
        double Eng();
        double Eng(Unit.UnitIndex unit);
        double Eng(SystemUnit unit);
        double CEng();
        double CEng(Unit.UnitIndex unit);
        double CEng(SystemUnit unit);
        double DEng();
        double DEng(Unit.UnitIndex unit);
        double DEng(SystemUnit unit);
        double Pow(Unit.UnitIndex unit);
        double Pow(SystemUnit unit);

        /// <summary>Raw IR word of the record (mOhm; in contact-check records the low bits are flags).</summary>
        uint IR();
        double IR(SystemUnit unit);
        double Temp();
        double Temp(Unit.UnitIndex unit);
        double Temp(SystemUnit unit);

        /// <summary>Value of the aux record under the cursor, in the unit it was stored in.</summary>
        double AuxValue();
        double AuxValue(Unit.UnitIndex unit);
        DataFlag.type AuxDataFlag(long auxKey);

        /// <summary>Aux key of the record under the cursor (0 for main data).</summary>
        long CurrAuxKey();

        double AvgAuxVolt(uint seqID);
        string AvgAuxVolt(SystemUnit unit, uint seqID);
        double MaxAuxVolt(uint seqID);
        string MaxAuxVolt(SystemUnit unit, uint seqID);
        double MinAuxVolt(uint seqID);
        string MinAuxVolt(SystemUnit unit, uint seqID);
        double DiffAuxVolt(uint seqID);
        string DiffAuxVolt(SystemUnit unit, uint seqID);
        double AvgAuxTemp(uint seqID);
        string AvgAuxTemp(SystemUnit unit, uint seqID);
        double MaxAuxTemp(uint seqID);
        string MaxAuxTemp(SystemUnit unit, uint seqID);
        double MinAuxTemp(uint seqID);
        string MinAuxTemp(SystemUnit unit, uint seqID);
        double DiffAuxTemp(uint seqID);
        string DiffAuxTemp(SystemUnit unit, uint seqID);
        double AvgAuxCurr(uint seqID);
        string AvgAuxCurr(SystemUnit unit, uint seqID);
        double MaxAuxCurr(uint seqID);
        string MaxAuxCurr(SystemUnit unit, uint seqID);
        double MinAuxCurr(uint seqID);
        string MinAuxCurr(SystemUnit unit, uint seqID);
        double DiffAuxCurr(uint seqID);
        string DiffAuxCurr(SystemUnit unit, uint seqID);
        double AvgAuxPress(uint seqID);
        string AvgAuxPress(SystemUnit unit, uint seqID);
        double MaxAuxPress(uint seqID);
        string MaxAuxPress(SystemUnit unit, uint seqID);
        double MinAuxPress(uint seqID);
        string MinAuxPress(SystemUnit unit, uint seqID);
        double DiffAuxPress(uint seqID);
        string DiffAuxPress(SystemUnit unit, uint seqID);
        double AvgAuxAirPress(uint seqID);
        string AvgAuxAirPress(SystemUnit unit, uint seqID);
        double MaxAuxAirPress(uint seqID);
        string MaxAuxAirPress(SystemUnit unit, uint seqID);
        double MinAuxAirPress(uint seqID);
        string MinAuxAirPress(SystemUnit unit, uint seqID);
        double DiffAuxAirPress(uint seqID);
        string DiffAuxAirPress(SystemUnit unit, uint seqID);
        double AvgAuxHumidity(uint seqID);
        string AvgAuxHumidity(SystemUnit unit, uint seqID);
        double MaxAuxHumidity(uint seqID);
        string MaxAuxHumidity(SystemUnit unit, uint seqID);
        double MinAuxHumidity(uint seqID);
        string MinAuxHumidity(SystemUnit unit, uint seqID);
        double DiffAuxHumidity(uint seqID);
        string DiffAuxHumidity(SystemUnit unit, uint seqID);

        /// <summary>A second cursor over the same records, placed on the same record.</summary>
        IBTSFile Clone();

        /// <summary>Places target (a clone of this file) on the record under this cursor.</summary>
        void Clone(IBTSFile target);

        /// <summary>Appends, for records startSeqID .. startSeqID + count - 1, each line's value to
        /// its ListData (the value a line's name stands for, Curve.FileValue); TestTime is the test
        /// time (ms) counted from lastTotalTime, the test time before the first record's step. A
        /// STEP_ID line of seq IDs is added when missing.</summary>
        void GetCurveDetailDataEx(List<Curve.CurveDatas> lines, uint startSeqID, uint count, double lastTotalTime);

        /// <summary>dQ/dV between the record under last and the record under this cursor.</summary>
        double GetDQDV(IBTSFile last);

        DfParam GetDfParam(Curve.AxisType type);
        List<Tuple<Curve.AxisType, string[], DfParam>> GetDfParam9s();
        string GetDfParamValueStr(Curve.AxisType type);
        double GetAuxData9s(Curve.AxisType type);
        AuxDataParam9 GetAuxDataParam9();
        double GetCustomD(Ndc.NdcDefine.NDC_DATA_TYPE customType);
        double GetCustomValue(Ndc.NdcDefine.NDC_DATA_TYPE customType, AuxDataType.DataType dataType);
        List<DataFlag.CustomItem> GetAllCustom();
        List<DataFlag.CustomDItem> GetAllCustomD();

        /// <summary>Adds the log records of the test to the lines that show log values.</summary>
        void GetAllLogDataEx(List<Curve.CurveDatas> lines);

        double GetContactIR();
        List<Curve.CycleParam> CycleStatisticsEx(Ndc.NdcFile.CycleStatisticsCnd cnd);
        bool DetailExistsType(Curve.AxisType type);
        bool Is9s();
        bool Is9sNda();
        bool IsPlus();
        void CloseFile();
    }
}
