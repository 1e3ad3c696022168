/*
 * Builds a DCIR record from two sampled points in a test data file: one record in the earlier step
 * and one in the later step. Each point is found by a condition kind: first record, step end,
 * record number, step time or channel current. MackSingleDcir moves the file's single read cursor
 * with the Seek helpers, then reads sequence ID, test time, voltage and current wherever the
 * cursor stopped, so each point's reads must come before the next seek. DcirParam holds both
 * points and derives resistance and power from them.
 */
using System;
using System.Drawing;
using System.Linq;
using Common;
using Common.SysSet;
using static Common.Nda.Curve;
using Common.Nda;
using UnitIndex = Common.Unit.UnitIndex;

namespace BTSDALib
{
    /// <summary>
    /// DCIR计算
    /// </summary>
    public class DcirCalculation
    {
        /// <summary>
        /// Returns an all-default DcirParam when either step is null. lastStep supplies point 1 and
        /// step supplies point 2, and stepInfo is used only by the current condition. A condition
        /// kind matching no branch leaves the cursor where it last was, and that record is read.
        /// </summary>
        public static DcirParam MackSingleDcir(IBTSFile file, StepParam lastStep, StepParam step, DcrCndParam dcr1, DcrCndParam dcr2,Step stepInfo)
        {
            DcirParam tempDcir = new DcirParam();
            if (step == null || lastStep == null)
                return tempDcir;
            tempDcir.StepID1 = lastStep.StepIndex;
            tempDcir.StepType1 = lastStep.StepTypee;

            if (dcr1.T == DcrCndParam.type.最后)
            {
                SeekNo(file, lastStep, 1);
            }
            else if (dcr1.T == DcrCndParam.type.结束)
            {
                // The record count makes SeekNo land on the last record, e.g. StartSeqID 100 and
                // EndSeqID 150 give index 51, which is record 150.
                SeekNo(file, lastStep, lastStep.EndSeqID - lastStep.StartSeqID + 1);
            }
            else if (dcr1.T == DcrCndParam.type.数据序号)
            {
                SeekNo(file, lastStep, dcr1.N);
            }
            else if (dcr1.T == DcrCndParam.type.步次时间)
            {
                SeekTime(file, lastStep, dcr1.N);
            }
            else if (dcr1.T == DcrCndParam.type.通道电流)
            {
                SeekCurr(file, lastStep, dcr1.N,stepInfo);
            }
            tempDcir.SeqID1 = file.SeqID(true);
            // The record's test time is offset by the step's LastStepTotalTime; voltage and
            // current are converted to base units before storing.
            tempDcir.Time1 = file.TestTime() + lastStep.LastStepTotalTime;
            tempDcir.Volt1 = SystemUnit.ToBaseValue(file.Volt(UnitIndex.Volt), UnitIndex.Volt);
            tempDcir.Curr1 = SystemUnit.ToBaseValue(file.Curr(UnitIndex.Current), UnitIndex.Current);

            tempDcir.StepID2 = step.StepIndex;
            tempDcir.StepType2 = step.StepTypee;
            if (dcr2.T == DcrCndParam.type.最后)
            {
                SeekNo(file, step, 1);
            }
            else if (dcr2.T == DcrCndParam.type.结束)
            {
                SeekNo(file, step, step.EndSeqID - lastStep.StartSeqID + 1);
            }
            else if (dcr2.T == DcrCndParam.type.数据序号)
            {
                SeekNo(file, step, dcr2.N);
            }
            else if (dcr2.T == DcrCndParam.type.步次时间)
            {
                SeekTime(file, step, dcr2.N);
            }
            else if (dcr2.T == DcrCndParam.type.通道电流)
            {
                SeekCurr(file, step, dcr2.N, stepInfo);
            }
            tempDcir.SeqID2 = file.SeqID(true);
            tempDcir.Time2 = file.TestTime() + step.LastStepTotalTime; ;

            tempDcir.Volt2 = SystemUnit.ToBaseValue(file.Volt(UnitIndex.Volt), UnitIndex.Volt);

            tempDcir.Curr2 = SystemUnit.ToBaseValue(file.Curr(UnitIndex.Current), UnitIndex.Current);
            return tempDcir;

        }

        /// <summary>
        /// nSeqID is one-based within [nFirstSeq, nEndSeq]; e.g. first 100, end 150, nSeqID 60
        /// gives 159, past the end, so the cursor goes to 150. Otherwise it moves forward past
        /// unreadable records. If it passes nEndSeq first, the cursor stays on the last position
        /// tried.
        /// </summary>
        private static void SeekNo(IBTSFile file, uint nFirstSeq, uint nEndSeq, uint nSeqID)
        {
            if (nFirstSeq + nSeqID - 1 > nEndSeq)
            {
                file.Seek(0, nEndSeq, 0, 0);
                return;
            }

            file.Seek(0, nFirstSeq + nSeqID - 1, 0, 0);

            while (!file.IsOK())
            {
                if (nFirstSeq + nSeqID - 1 > nEndSeq)
                    break;
                ++nSeqID;
                file.Seek(0, nFirstSeq + nSeqID - 1, 0, 0);
            }
        }
        private static void SeekNo(IBTSFile file, StepParam step, uint nSeqID)
        {
            SeekNo(file, step.StartSeqID, step.EndSeqID, nSeqID);
        }

        /// <summary>
        /// A target at or beyond the step's TestTime jumps to its last record. Otherwise it scans
        /// to the first readable record with test time at or above nTime and remembers the readable
        /// record before it. It then keeps whichever is nearer, e.g. target 10 with previous 8 and
        /// current 11: 2 is not less than 1, so 11 stays.
        /// </summary>
        private static void SeekTime(IBTSFile file, StepParam step, uint nTime)
        {
            if (nTime >= step.TestTime)
            {
                file.Seek(0, step.EndSeqID, 0, 0);
                return;
            }

            uint nPrevTime = 0;
            uint nPrevNo = 0;
            for (uint i = step.StartSeqID; i <= step.EndSeqID; ++i)
            {
                file.Seek(0, i, 0, 0);
                if (!file.IsOK())
                    continue;

                if (file.TestTime() >= nTime)
                    break;
                nPrevNo = file.SeqID(true);
                nPrevTime = (uint)file.TestTime();
            }

            // nPrevNo of 0 means the first readable record already met the target, so the cursor
            // stays there; ties keep the later record.
            if (nPrevNo != 0 && nTime - nPrevTime < (file.TestTime() - nTime))
                file.Seek(0, nPrevNo, 0, 0);
        }

        /// <summary>
        /// Finds the first readable record whose current magnitude lies within a percentage band
        /// around the step's programmed limit current. The fallbacks land on a fixed record
        /// instead.
        /// </summary>
        private static void SeekCurr(IBTSFile file, StepParam stepParam, uint nCurr, Step step)
        {
            if (step == null)
            {
                file.Seek(0, stepParam.StartSeqID, 0, 0);
                return;
            }

            // StepID is one-based into ListStep; an ID beyond the list falls back to the plan's
            // StartStepID as a record number, and a step with no current limit uses its first record.
            if (step.ListStep.Count < stepParam.StepID)
            {
                file.Seek(0, (uint)step.StartStepID, 0, 0);
                return;
            }

            StepItem item = step.ListStep[(int)stepParam.StepID - 1];
            if (string.IsNullOrWhiteSpace(item.Limit.limitCurr))
            {
                file.Seek(0, stepParam.StartSeqID, 0, 0);
                return;
            }

            // double.Parse throws FormatException on a non-numeric limit; the value is converted
            // to display units so it compares with file.Curr(UnitIndex.Current).
            double dCurr = Math.Abs(double.Parse(item.Limit.limitCurr));

            dCurr = SystemUnit.ToDisplayValue(dCurr, UnitIndex.Current);

            // nCurr is divided by 1,000,000 and by 100, so 5,000,000 gives 0.05, and a 2 A limit
            // gives a 0.1 A band. With no match, the cursor ends on EndSeqID.
            double dSrv = dCurr * ((double)nCurr / 1000000.0 / 100.0);
            for (uint i = stepParam.StartSeqID; i <= stepParam.EndSeqID; ++i)
            {
                file.Seek(0, i, 0, 0);
                if (!file.IsOK())
                    continue;

                if (Math.Abs(Math.Abs(file.Curr(UnitIndex.Current)) - dCurr) <= dSrv)
                    break;
            }
        }


    }

    /// <summary>
    /// 用于算脉冲内直流阻抗
    /// </summary>
    class PulseDicrLineItem
    {
        public uint SeqID1
        {
            get;
            set;
        }

        public double Curr1
        {
            get;
            set;
        }

        public uint SeqID2
        {
            get;
            set;
        }

        public double Curr2
        {
            get;
            set;
        }

        public double LastAvgCurr
        {
            get;
            set;
        }
    }
    /// <summary>
    /// Holds the two sampled points, each with its sequence, step, time, voltage and current, and
    /// exposes DCIR and power values derived from them.
    /// </summary>
    public class DcirParam
    {
        public int Index
        {
            get; set;
        }

        public Color BackColor
        {
            get { return _backColor; }
            set { _backColor = value; }
        }

        public uint SeqID1
        {
            get; set;
        }
        public int StepID1
        {
            get;
            set;
        }
        public Common.StepType.type StepType1
        {
            get;
            set;
        }
        public double Time1
        {
            get;
            set;
        }
        public double Volt1
        {
            get;
            set;
        }
        public double Curr1
        {
            get;
            set;
        }

        public uint SeqID2
        {
            get;
            set;
        }
        public int StepID2
        {
            get;
            set;
        }
        public Common.StepType.type StepType2
        {
            get;
            set;
        }
        public double Time2
        {
            get;
            set;
        }
        public double Volt2
        {
            get;
            set;
        }
        public double Curr2
        {
            get;
            set;
        }

        /// <summary>
        /// Backing field for BackColor, so each new record starts white.
        /// </summary>
        Color _backColor=Color.White;
        /// <summary>
        /// Divides the voltage change by the change in current magnitudes, both in display units,
        /// then converts the result to the base DCIR unit. Example: volts 3.60 and 3.50 with
        /// currents 0 and 1.0 give 0.1. A current change that IsZero returns 0 instead of dividing.
        /// </summary>
        public double DCIR
        {
            get{
                double dCurr= Math.Abs(Math.Abs(Curr1) - Math.Abs(Curr2));

                dCurr = Common.SystemUnit.ToDisplayValue(dCurr, UnitIndex.Current);

                if(Common.BTS.IsZero(dCurr))
                    return 0;

                return Common.SystemUnit.ToBaseValue( SystemUnit.ToDisplayValue(Math.Abs(Volt1 - Volt2), UnitIndex.Volt) / dCurr, UnitIndex.DCIR);
            }
        }

        /// <summary>
        /// Multiplies the display-unit voltage by the current as stored and takes the absolute
        /// value; P2 does the same for point 2.
        /// </summary>
        public double P1
        {
            get
            {
                return Math.Abs(SystemUnit.ToDisplayValue(Volt1, UnitIndex.Volt) * Curr1);
            }
        }

        public double P2
        {
            get
            {
                return Math.Abs(SystemUnit.ToDisplayValue(Volt2, UnitIndex.Volt) * Curr2);
            }
        }
    }
}
