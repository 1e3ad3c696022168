/*
 * Cuts a recorded curve's points into contiguous index ranges, one range per step or per cycle. It
 * walks the STEP_ID series found in the curve data and compares each point's value with each
 * step's or cycle's EndSeqID. The scan only moves forward from each range's first point, so the
 * ranges follow the order in which the steps and cycles are given. Results are appended to a list
 * the caller owns. Each splitter does nothing when that list already has entries, so the list must
 * be cleared before a rebuild.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Common;
using static Common.Nda.Curve;

namespace BTSDALib {
    /// <summary>
    /// One contiguous range of curve points. FirstPos is the index of its first point and DataCount
    /// is the number of points in it. The step fields copy the last step whose points fell into the
    /// range. ListSubSplit is filled only by SplitCycleData, with one entry per step of the cycle.
    /// </summary>
    public class CurveSplit {
        public CurveSplit( ) { }

        /// <summary>
        /// 步次首位置
        /// </summary>
        public int FirstPos { get; set; }

        /// <summary>
        /// 点数
        /// </summary>
        public int DataCount { get; set; }

        /// <summary>
        /// 上一步次容量
        /// </summary>
        public double LastStepCap { get; set; }

        /// <summary>
        /// 循环内按步次拆分的数据
        /// </summary>
        public List<CurveSplit> ListSubSplit { get; set; }

        /// <summary>
        /// 步次索引
        /// </summary>
        public int StepIndex { get; set; }

        /// <summary>
        /// 循环ID
        /// </summary>
        public uint CycleID { get; set; }

        /// <summary>
        /// 步次类型
        /// </summary>
        public StepType.type StepType { get; set; }


        /// <summary>
        /// 按步次拆分数据
        /// </summary>
        /// <param name="listCycle"></param>
        /// <param name="listCurveData"></param>
        /// <param name="listStepDataSplit"></param>
        public static void SplitStepData( List<CycleParam> listCycle, List<CurveDatas> listCurveData, List<CurveSplit> listStepDataSplit ) {
            // Flattens every cycle's steps in cycle order, so the step splitter sees one sequence.
            List<StepParam> listStep = new List<StepParam>();
            foreach( CycleParam cycle in listCycle ) {
                listStep.AddRange( cycle.ListStep );
            }

            SplitStepData( listStep, listCurveData, listStepDataSplit );
        }
        /// <summary>
        /// 按步次拆分数据
        /// </summary>
        /// <param name="listStep"></param>
        /// <param name="listCurveData"></param>
        /// <param name="listStepDataSplit"></param>
        public static void SplitStepData( List<StepParam> listStep, List<CurveDatas> listCurveData, List<CurveSplit> listStepDataSplit ) {
            // An empty step list, or an output list that already holds splits, leaves the output
            // unchanged.
            if( listStep.Count > 0 ) {
                if( listStepDataSplit.Count <= 0 ) {
                    // The points are split by the STEP_ID series; without that series nothing is
                    // added.
                    CurveDatas curve = CurveDatas.LookForLineData( listCurveData, AxisType.STEP_ID, 0, AuxDataType.type.THERMAL, false, "" );
                    if( curve == null ) return;

                    CurveSplit split = new CurveSplit();
                    listStepDataSplit.Add( split );

                    // Example: STEP_ID values 1,1,2,2,3 with steps ending at 1, 2 and 3 give the
                    // ranges (FirstPos 0, 2 points), (2, 2) and (4, 1).
                    foreach( StepParam step in listStep ) {
                        for( int i = split.FirstPos; i < curve.ListData.Count; i++ ) {
                            // The first point past this step's end closes the range. A new range
                            // is opened only if the current one already holds points, so a step
                            // with no points reuses the empty range, moves only its FirstPos and
                            // writes none of its fields.
                            if( curve.ListData[i] > step.EndSeqID ) {
                                if( split.DataCount > 0 ) {
                                    split = new CurveSplit();
                                    listStepDataSplit.Add( split );
                                }
                                split.FirstPos = i;
                                break;
                            } 
                            // The step fields are rewritten on every point, so they end up
                            // describing the last step that contributed a point.
                            split.DataCount++;
                            split.StepType = step.StepTypee;
                            split.LastStepCap = step.LastStepCap;
                            split.StepIndex = step.StepIndex;
                            split.CycleID = step.CycleID;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 按循环拆分数据
        /// </summary>
        /// <param name="listCycle"></param>
        /// <param name="listCurveData"></param>
        /// <param name="listStepDataSplit"></param>
        public static void SplitCycleData( List<CycleParam> listCycle, List<CurveDatas> listCurveData, List<CurveSplit> listStepDataSplit ) {
            // An empty cycle list, or an output list that already holds splits, leaves the output
            // unchanged.
            if( listCycle.Count > 0 ) {
                if( listStepDataSplit.Count <= 0 ) {
                    CurveDatas curve = CurveDatas.LookForLineData( listCurveData, AxisType.STEP_ID, 0, AuxDataType.type.THERMAL, false, "" );
                    if( curve == null ) return;

                    CurveSplit split = new CurveSplit();
                    listStepDataSplit.Add( split );

                    // Example: STEP_ID values 1,1,2,3,3, with cycle A ending at 2 (steps ending at
                    // 1 and 2) and cycle B ending at 3 (one step ending at 3). This gives cycle A
                    // as (0, 3 points) with sub-ranges (0, 2) and (2, 1), and cycle B as (3, 2)
                    // with sub-range (3, 2).
                    foreach( CycleParam cycle in listCycle ) {
                        // Each cycle's range gets a fresh sub-split list, whose first step range
                        // starts where the cycle range starts.
                        split.ListSubSplit = new List<CurveSplit>();
                        CurveSplit splitSub = new CurveSplit();
                        splitSub.FirstPos = split.FirstPos;
                        split.ListSubSplit.Add( splitSub );
                        foreach( StepParam step in cycle.ListStep ) {
                            for( int i = splitSub.FirstPos; i < curve.ListData.Count; i++ ) {
                                // A point past both the step end and the cycle end stops the step
                                // scan without opening a sub-range, so the next cycle's points are
                                // not counted under this cycle.
                                if( curve.ListData[i] > step.EndSeqID ) {
                                    if( curve.ListData[i] > cycle.EndSeqID ) {
                                        break;
                                    }
                                    splitSub = new CurveSplit();
                                    splitSub.FirstPos = i;
                                    split.ListSubSplit.Add( splitSub );
                                    break;
                                }
                                splitSub.DataCount++;
                                splitSub.LastStepCap = step.LastStepCap;
                                splitSub.StepType = step.StepTypee;
                                splitSub.StepIndex = step.StepIndex;
                                splitSub.CycleID = step.CycleID;
                            }
                        }

                        // The cycle's own range is counted separately, up to the first point past
                        // the cycle's EndSeqID, and that point starts the next cycle's range. When
                        // the data runs out first, no further range is added.
                        for( int i = split.FirstPos; i < curve.ListData.Count; i++ ) {
                            if( curve.ListData[i] > cycle.EndSeqID ) {
                                split = new CurveSplit();
                                split.FirstPos = i;
                                listStepDataSplit.Add( split );
                                break;
                            }
                            split.DataCount++;
                        }
                    }
                }
            }
        }






    }
}
