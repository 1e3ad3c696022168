/*
 * Builds an HC battery test report as one or more xlsx workbooks with NPOI, writing sheet rows
 * straight into each sheet's part stream while the workbook is being saved. Run creates the
 * workbook, sets up shared cell styles in InitCellStyle and empty sheets in CreateSheet, and each
 * sheet hooks SheetData_OnWriteSheet. SaveExcel then raises that handler once per sheet, and it
 * hands off by sheet index to the writers for test info, cycles, steps, records, log and the step
 * program. When the record count is above ExcelMaxRow, Run saves extra record-only workbooks, and
 * the shared fields _workBookIndex, _WorkBookCount and _currDetailSheetIndex tell the record
 * writer which slice to write and where its progress span starts. Column titles and data cells
 * come from the same title-type arrays, and the aux entries expand into per-aux-ID column groups
 * on both sides, so the two sides must keep the same order and count.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Common;
using Common.Nda;
using Common.Ndc;
using Common.Resource;
using NPOI.HSSF.Util;
using NPOI.OpenXmlFormats.Spreadsheet;
using static NPOIStream.CT_SheetData;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace BTSDALib.Export
{
    /// <summary>
    /// Many members used below, such as _testInfo, _file, _sysDA, _sysUnit, _listCycle,
    /// _listAuxDataType, _currProgress, _errCode, _language and ReportPath, are not declared in
    /// this class and so come from ExportCustomBase. base.Run is called at the start of Run, before
    /// any of them is read here.
    /// </summary>
    public class ExportCustomExcel_HC : ExportCustomBase
    {
        #region Fields
        /// <summary>
        /// 当前写入的excel的索引号
        /// </summary>
        private int _workBookIndex = 0;
        /// <summary>
        /// Total number of workbooks for this run. SheetData_OnWriteSheet divides 99 by it to split
        /// progress between workbooks, so it must never be 0. Run resets it to 1 and raises it only
        /// when the records span more than one sheet.
        /// </summary>
        private int _WorkBookCount = 1;

        /// <summary>
        /// 当前写入的Sheet索引
        /// </summary>
        private int _currDetailSheetIndex = 0;
        /// <summary>
        /// Number of record sheets per workbook. Run keeps it at 1, so a record sheet gets the
        /// whole progress span of its workbook. A larger value would split that span evenly,
        /// indexed by _currDetailSheetIndex.
        /// </summary>
        private int _DetailSheetCount = 1;

        /// <summary>
        /// One helper serves every workbook of the run. It creates workbooks and sheets, builds
        /// number styles, and writes the raw row heads, cells and row tails into a sheet's stream.
        /// </summary>
        private BtsExcel _btsExcel = new BtsExcel();

        /// <summary>
        /// Read only by the two GetTitle overloads, which take unit indexes and unit strings from
        /// its SysUnit. Cell values use _sysUnit instead, so titles and values can follow different
        /// unit settings if the two differ.
        /// </summary>
        private SysConfigParam _sysConfig = null;
        /// <summary>
        /// Step program given to the constructor. GetStep returns it in preference to the program
        /// held by _testInfo, and it supplies set values, constant-current capacity, DCIR settings
        /// and the step program sheet.
        /// </summary>
        private Step _currentStep = null;

        /// <summary>
        /// Style indexes for the date-time and duration formats. InitCellStyle sets them for each
        /// new workbook, because a style index is only valid in the workbook that registered it.
        /// They stay 0 until InitCellStyle runs.
        /// </summary>
        private uint _styleDetailDateTime = 0;
        /// <summary>
        /// Duration style written with whole seconds. The record sheet uses it for RelativeTime
        /// when the time unit is Ms.
        /// </summary>
        private uint _styleDetailTime = 0;
        /// <summary>
        /// Duration style with milliseconds. The record sheet uses it for RelativeTime when the
        /// time unit is Ms1.
        /// </summary>
        private uint _styleDetailTimeMs = 0;

        /// <summary>
        /// The list position is the sheet index used by CreateSheet and SheetData_OnWriteSheet.
        /// Index 3 must stay the record sheet, because follow-on workbooks create only that one.
        /// </summary>
        private List<string> _sheetList = new List<string>() { Resource.testInfo, Resource.cycleLayer, Resource.stepLayer, Resource.recordLayer, Resource.log, Resource.stepPro};
        /// <summary>
        /// The column order in the cycle sheet follows this array. AuxChgDchgTempMaxMin is a
        /// placeholder that expands into 4 columns per aux ID.
        /// </summary>
        private ExportTitleType[] _cycleTitleTypes = new ExportTitleType[]
        {
            ExportTitleType.CycleID,
            ExportTitleType.CycleStartTime,
            ExportTitleType.ChgCap,
            ExportTitleType.DChgCap,
            ExportTitleType.ChgEng,
            ExportTitleType.DChgEng,
            ExportTitleType.ChgTime,
            ExportTitleType.DChgTime,
            ExportTitleType.ChgTempMaxT1,
            ExportTitleType.ChgTempMinT1,
            ExportTitleType.DchgTempMaxT1,
            ExportTitleType.DchgTempMinT1,
            ExportTitleType.ChgTempMaxT2,
            ExportTitleType.ChgTempMinT2,
            ExportTitleType.DchgTempMaxT2,
            ExportTitleType.DchgTempMinT2,
            ExportTitleType.ChgTempMaxT3,
            ExportTitleType.ChgTempMinT3,
            ExportTitleType.DchgTempMaxT3,
            ExportTitleType.DchgTempMinT3,
            ExportTitleType.ChgTempMaxT4,
            ExportTitleType.ChgTempMinT4,
            ExportTitleType.DchgTempMaxT4,
            ExportTitleType.DchgTempMinT4,
            ExportTitleType.ExpansionForceMax,
            ExportTitleType.ExpansionForceMin,
            ExportTitleType.Chg40SocVolt,
            ExportTitleType.DChg40SocVolt,
            ExportTitleType.BeforeChgEndVolt,
            ExportTitleType.ChgEndVolt,
            ExportTitleType.BeforeDChgEndVolt,
            ExportTitleType.DChgEndVolt,
            ExportTitleType.DchgFirstVolt,
            ExportTitleType.DchgFirstCurr,
            ExportTitleType.DchgFirstPow,
            ExportTitleType.CCChgCap,
            ExportTitleType.CCChgRate,
            ExportTitleType.AuxChgDchgTempMaxMin
        };

        /// <summary>
        /// AuxStartEndTempVoltMaxMin expands into 6 columns per aux ID.
        /// </summary>
        private ExportTitleType[] _stepTitleTypes = new ExportTitleType[]
        {
            ExportTitleType.CycleID,
            ExportTitleType.StepID,
            ExportTitleType.StepIndex,
            ExportTitleType.StepType,
            ExportTitleType.StepTime,
            ExportTitleType.StartAbsTime,
            ExportTitleType.EndAbsTime,
            ExportTitleType.Cap,
            ExportTitleType.ChgCap,
            ExportTitleType.DChgCap,
            ExportTitleType.NetDchgCap,
            ExportTitleType.Eng,
            ExportTitleType.ChgEng,
            ExportTitleType.DChgEng,
            ExportTitleType.NetDchgEng,
            ExportTitleType.StartVolt,
            ExportTitleType.EndVolt,
            ExportTitleType.SetVolt,
            ExportTitleType.ChgPlatVolt,
            ExportTitleType.DChgPlatVolt,
            ExportTitleType.StartCurr,
            ExportTitleType.EndCurr,
            ExportTitleType.SetCurr,
            ExportTitleType.EndPow,
            ExportTitleType.SetPow,
            ExportTitleType.ExpansionForceMax,
            ExportTitleType.ExpansionForceMin,
            ExportTitleType.DCIR,
            ExportTitleType.StartTempT1,
            ExportTitleType.EndTempT1,
            ExportTitleType.StartTempT2,
            ExportTitleType.EndTempT2,
            ExportTitleType.StartTempT3,
            ExportTitleType.EndTempT3,
            ExportTitleType.StartTempT4,
            ExportTitleType.EndTempT4,
            ExportTitleType.AuxStartEndTempVoltMaxMin
        };
        /// <summary>
        /// AuxTempVolt expands into 2 columns per aux ID.
        /// </summary>
        private ExportTitleType[] _recordTitleTypes = new ExportTitleType[] {
            ExportTitleType.RecordID,
            ExportTitleType.AbsTime,
            ExportTitleType.StepType,
            ExportTitleType.StepID,
            ExportTitleType.CycleIndex,
            ExportTitleType.ActualVolt,
            ExportTitleType.SetVolt,
            ExportTitleType.ActualCurr,
            ExportTitleType.SetCurr,
            ExportTitleType.ActualPow,
            ExportTitleType.SetPow,
            ExportTitleType.Cap,
            ExportTitleType.Eng,
            ExportTitleType.RelativeTime,
            ExportTitleType.T1,
            ExportTitleType.T2,
            ExportTitleType.T3,
            ExportTitleType.T4,
            ExportTitleType.AccChgCap,
            ExportTitleType.AccDChgCap,
            ExportTitleType.AccChgEng,
            ExportTitleType.AccDChgEng,
            ExportTitleType.AvgAuxVolt,
            ExportTitleType.BatteryMaxTemp,
            ExportTitleType.BatteryMinTemp,
            ExportTitleType.BatteryAvgTemp,
            ExportTitleType.PressData,
            ExportTitleType.ZwjRecordID,
            ExportTitleType.DQDV,
            ExportTitleType.AuxTempVolt,
        };

        /// <summary>
        /// Log columns in sheet order. There are seven entries, matching the seven widths that
        /// CreateSheet sets for sheet 4. Index is a running row count and not a file value, and
        /// Content is the decoded log text.
        /// </summary>
        private ExportTitleType[] _logTitleTypes = new ExportTitleType[]
        {
            ExportTitleType.Index,
            ExportTitleType.CycleIndex,
            ExportTitleType.StepID,
            ExportTitleType.RecordID,
            ExportTitleType.StepType,
            ExportTitleType.Date,
            ExportTitleType.Content,
        };

        /// <summary>
        /// These are the per-aux columns behind the cycle placeholder. Each is matched to an aux
        /// channel by unit type.
        /// </summary>
        private ExportTitleType[] _listCycleAuxType = new ExportTitleType[]
        {
            ExportTitleType.AuxChgMaxTemp,
            ExportTitleType.AuxChgMinTemp,
            ExportTitleType.AuxDChgMaxTemp,
            ExportTitleType.AuxDChgMinTemp
        };

        /// <summary>
        /// Per-aux columns behind the step sheet's AuxStartEndTempVoltMaxMin entry, in written
        /// order. The temperature columns take the group's first temperature channel and the
        /// voltage columns its first voltage channel, so each aux ID adds exactly these six cells
        /// to a step row.
        /// </summary>
        private ExportTitleType[] _listStepAuxType = new ExportTitleType[]
        {
            ExportTitleType.AuxStartTemp,
            ExportTitleType.AuxEndTemp,
            ExportTitleType.AuxStartVolt,
            ExportTitleType.AuxEndVolt,
            ExportTitleType.AuxMaxVolt,
            ExportTitleType.AuxMinVolt
        };

        /// <summary>
        /// Per-aux columns behind the record sheet's AuxTempVolt entry: one temperature cell then
        /// one voltage cell for each aux ID group, read from the record at the same sequence ID.
        /// </summary>
        private ExportTitleType[] _listRecordAuxType = new ExportTitleType[]
        {
            ExportTitleType.AuxTemp,
            ExportTitleType.AuxVolt
        };
        #endregion

        #region Property
        /// <summary>
        /// The enum values are used only as keys here. Sheet order comes from the arrays above.
        /// </summary>
        public enum ExportTitleType
        {
            /// <summary>
            /// Members are grouped by the sheet they were first listed for, but several, such as
            /// CycleIndex, ChgCap, StepType and SetVolt, appear in more than one title array. Text
            /// and UnitType key only on the member, so a shared member gets the same title and unit
            /// on every sheet.
            /// </summary>
            CycleIndex,  //循环序数
            CycleStartTime,  //循环开始时间
            ChgCap,
            DChgCap,
            ChgEng,
            DChgEng,
            ChgTime,  //充电时间
            DChgTime,//放电时间
            ChgTempMaxT1,   //T1充电最高温度
            ChgTempMinT1, //T1充电最低温度
            DchgTempMaxT1, //T1放电最高温度
            DchgTempMinT1, //T1放电最低温度
            ChgTempMaxT2, //T2充电最高温度
            ChgTempMinT2, //T2充电最低温度
            DchgTempMaxT2, //T2放电最高温度
            DchgTempMinT2, //T2放电最低温度
            ChgTempMaxT3, //T3充电最高温度
            ChgTempMinT3, //T3充电最低温度
            DchgTempMaxT3, //T3放电最高温度
            DchgTempMinT3, //T3放电最低温度
            ChgTempMaxT4, //T4充电最高温度
            ChgTempMinT4, //T4充电最低温度
            DchgTempMaxT4, //T4放电最高温度
            DchgTempMinT4, //T4放电最低温度
            ExpansionForceMax, //膨胀力量
            ExpansionForceMin, //膨胀力量
            Chg40SocVolt, //充电到40%SOC电压
            DChg40SocVolt, //放电到40%SOC电压
            BeforeChgEndVolt, //充电截至前一点电压
            ChgEndVolt,//充电截至电压
            BeforeDChgEndVolt,//放电截至前一点电压
            DChgEndVolt, //放电截至电压
            DchgFirstVolt,//放电起点(开路)电压
            DchgFirstCurr,//放电起点(开路)电流
            DchgFirstPow,  //放电起点(开路)功率
            CCChgCap,   //恒流段容量
            CCChgRate,  //恒流段占比
            /// <summary>
            /// This member is never written as a cell of its own. WriteSingleTitle and
            /// WriteSingleCycleData replace it with the four _listCycleAuxType columns for each aux
            /// ID, and Text returns an empty string for it.
            /// </summary>
            AuxChgDchgTempMaxMin, //辅助通道充放电温度最大最小值
            AuxChgMaxTemp,//辅助通道充电最高温度
            AuxChgMinTemp,  //辅助通道充电最低温度
            AuxDChgMaxTemp, //辅助通道放电最高温度
            AuxDChgMinTemp, //辅助通道放电最低温度


            /// <summary>
            /// On the cycle sheet this comes from cycle.CycleID and on the step sheet from
            /// stepData.CycleID. CycleIndex, which is in the record and log arrays, reads the
            /// file's CycleID instead.
            /// </summary>
            CycleID,  //循环号
            StepID,   //工步号
            StepIndex,  //工步序数
            StepType,  //工步类型
            StepTime,  //工步时间
            StartAbsTime,  //工步开始时间
            EndAbsTime,  //工步结束时间
            Cap,
            NetDchgCap,
            Eng,
            NetDchgEng,
            StartVolt,  //起始电压
            EndVolt,   //终止电压
            SetVolt,    //设置电压
            ChgPlatVolt,  //充电平台电压
            DChgPlatVolt, //放电平台电压
            StartCurr,  //起始电流
            EndCurr,   //终止电流
            SetCurr,    //设置电流
            EndPow,    //终止功率
            SetPow,    //设置功率
            DCIR,      //DCIR
            StartTempT1,  //起始温度1
            EndTempT1,    //终止温度1
            StartTempT2,  //起始温度2
            EndTempT2,    //终止温度2
            StartTempT3,  //起始温度3
            EndTempT3,    //终止温度3
            StartTempT4,  //起始温度4
            EndTempT4,    //终止温度4
            /// <summary>
            /// Expands into the six _listStepAuxType columns per aux ID group on the step sheet.
            /// Like the other aux entries, it has no title text or unit of its own.
            /// </summary>
            AuxStartEndTempVoltMaxMin, //辅助通道起止温度电压最大最小值  
            AuxStartTemp,//辅助通道开始温度
            AuxEndTemp,   //辅助通道结束温度
            AuxStartVolt, //辅助通道开始电压
            AuxEndVolt,   //辅助通道结束电压
            AuxMaxVolt,   //辅助通道最大电压
            AuxMinVolt,     //辅助通道最小电压

            /// <summary>
            /// On the record sheet this is the file's SeqID for the row. On the log sheet it is the
            /// SeqID of the record the log entry points to.
            /// </summary>
            RecordID,  //记录号
            AbsTime,   //绝对记录序列
            ActualVolt,      //电压
            ActualCurr,      //电流
            ActualPow,      //功率
            RelativeTime,  //相对记录序列
            T1,    //温度1
            T2,    //温度2
            T3,    //温度3
            T4,    //温度4
            AccChgCap,      //充电累积容量
            AccDChgCap,     //放电累积容量
            AccChgEng,      //充电累积能量
            AccDChgEng,     //放电累积能量
            AvgAuxVolt,//辅助平均电压
            BatteryMaxTemp,//电池最高温
            BatteryMinTemp,//电池最低温
            BatteryAvgTemp,//电池平均温
            PressData,//膨胀力
            /// <summary>
            /// Filled with the same SeqID as RecordID, so on the record sheet the two columns
            /// always match.
            /// </summary>
            ZwjRecordID,//记录号
            DQDV,//dQdV
            /// <summary>
            /// Expands into one AuxTemp and one AuxVolt cell per aux ID group on the record sheet,
            /// read from the aux channel's record at the same sequence ID.
            /// </summary>
            AuxTempVolt, //辅助温度和电压数据列表
            AuxTemp,  //辅助温度
            AuxVolt,  //辅助电压

            /// <summary>
            /// Log-only column that counts rows from 1. It is not read from the log entry.
            /// </summary>
            Index,  //序号
            Date,  //时间
            Content,  //内容
        }
        #endregion

        /// <summary>
        /// Both arguments may be null. The step program then comes from the test info, but titles
        /// need a config.
        /// </summary>
        public ExportCustomExcel_HC(SysConfigParam sysConfig = null, Step _step = null)
        {
            // Only stored here. Neither argument is checked, so a null sysConfig surfaces later,
            // when GetTitle reads _sysConfig.SysUnit while title rows are written.
            _sysConfig = sysConfig;
            _currentStep = _step;
        }

        /// <summary>
        /// Gives the column text for a title type. Types without a case, such as the aux
        /// placeholders, give an empty string.
        /// </summary>
        public static string Text(ExportTitleType titleType)
        {
            // Starts empty, so any member without a case, including the three aux expansion
            // entries, returns an empty string. GetTitle then builds a title that is only the unit
            // suffix.
            string text = string.Empty;
            switch (titleType)
            {
                case ExportTitleType.CycleIndex:
                    text = Resource.cycleIndex;
                    break;
                case ExportTitleType.CycleStartTime:
                    text = Resource.cycleStartTime;
                    break;
                case ExportTitleType.ChgCap:
                    text = Resource.ccap;
                    break;
                case ExportTitleType.DChgCap:
                    text = Resource.dchgCap;
                    break;
                case ExportTitleType.ChgEng:
                    text = Resource.ceng;
                    break;
                case ExportTitleType.DChgEng:
                    text = Resource.deng;
                    break;
                case ExportTitleType.ChgTime:
                    text = Resource.chgTime;
                    break;
                case ExportTitleType.DChgTime:
                    text = Resource.dchgTime;
                    break;
                case ExportTitleType.ChgTempMaxT1:
                    // The probe name is passed as the format argument, so the Resource1 text
                    // decides where "T1" appears in the title. The same holds for the T2 to T4
                    // cases below.
                    text = string.Format(Resource1.chgTempMax, "T1");
                    break;
                case ExportTitleType.ChgTempMinT1:
                    text = string.Format(Resource1.chgTempMin, "T1");
                    break;
                case ExportTitleType.DchgTempMaxT1:
                    text = string.Format(Resource1.dchgTempMax, "T1");
                    break;
                case ExportTitleType.DchgTempMinT1:
                    text = string.Format(Resource1.dchgTempMin, "T1");
                    break;
                case ExportTitleType.ChgTempMaxT2:
                    text = string.Format(Resource1.chgTempMax, "T2");
                    break;
                case ExportTitleType.ChgTempMinT2:
                    text = string.Format(Resource1.chgTempMin, "T2");
                    break;
                case ExportTitleType.DchgTempMaxT2:
                    text = string.Format(Resource1.dchgTempMax, "T2");
                    break;
                case ExportTitleType.DchgTempMinT2:
                    text = string.Format(Resource1.dchgTempMin, "T2");
                    break;
                case ExportTitleType.ChgTempMaxT3:
                    text = string.Format(Resource1.chgTempMax, "T3");
                    break;
                case ExportTitleType.ChgTempMinT3:
                    text = string.Format(Resource1.chgTempMin, "T3");
                    break;
                case ExportTitleType.DchgTempMaxT3:
                    text = string.Format(Resource1.dchgTempMax, "T3");
                    break;
                case ExportTitleType.DchgTempMinT3:
                    text = string.Format(Resource1.dchgTempMin, "T3");
                    break;
                case ExportTitleType.ChgTempMaxT4:
                    text = string.Format(Resource1.chgTempMax, "T4");
                    break;
                case ExportTitleType.ChgTempMinT4:
                    text = string.Format(Resource1.chgTempMin, "T4");
                    break;
                case ExportTitleType.DchgTempMaxT4:
                    text = string.Format(Resource1.dchgTempMax, "T4");
                    break;
                case ExportTitleType.DchgTempMinT4:
                    text = string.Format(Resource1.dchgTempMin, "T4");
                    break;
                case ExportTitleType.ExpansionForceMax:
                    text = Resource.expansiveForceMax;
                    break;
                case ExportTitleType.ExpansionForceMin:
                    text = Resource.expansiveForceMin;
                    break;
                case ExportTitleType.Chg40SocVolt:
                    text = Resource.ChgTo40SocVolt;
                    break;
                case ExportTitleType.DChg40SocVolt:
                    text = Resource.DChgTo40SocVolt;
                    break;
                case ExportTitleType.BeforeChgEndVolt:
                    text = Resource.BeforeChgResetEndVolt;
                    break;
                case ExportTitleType.ChgEndVolt:
                    text = Resource.chgEndVoltt;
                    break;
                case ExportTitleType.BeforeDChgEndVolt:
                    text = Resource.BeforeDChgResetEndVolt;
                    break;
                case ExportTitleType.DChgEndVolt:
                    text = Resource.dchgEndVoltt;
                    break;
                case ExportTitleType.DchgFirstVolt:
                    text = Resource.dchgFirstVoltt;
                    break;
                case ExportTitleType.DchgFirstCurr:
                    text = Resource.dchgFirstCurrr;
                    break;
                case ExportTitleType.DchgFirstPow:
                    text = Resource.dchgFirstPoww;
                    break;
                case ExportTitleType.CCChgCap:
                    text = Resource.CCChgCap;
                    break;
                case ExportTitleType.CCChgRate:
                    text = Resource.CCChgRatio;
                    break;
                case ExportTitleType.AuxChgMaxTemp:
                    text = Resource.AuxChgTempMax;
                    break;
                case ExportTitleType.AuxChgMinTemp:
                    text = Resource.AuxChgTempMin;
                    break;
                case ExportTitleType.AuxDChgMaxTemp:
                    text = Resource.AuxDChgTempMax;
                    break;
                case ExportTitleType.AuxDChgMinTemp:
                    text = Resource.AuxDchgTempMin;
                    break;
                case ExportTitleType.CycleID:
                    text = Resource.cycleID;
                    break;
                case ExportTitleType.StepID:
                    text = Resource.stepID;
                    break;
                case ExportTitleType.StepIndex:
                    text = Resource.stepIndex;
                    break;
                case ExportTitleType.StepType:
                    text = Resource.stepType;
                    break;
                case ExportTitleType.StepTime:
                    text = Resource.stepTime;
                    break;
                case ExportTitleType.StartAbsTime:
                    text = Resource.StartAbsTime;
                    break;
                case ExportTitleType.EndAbsTime:
                    text = Resource.EndAbsTime;
                    break;
                case ExportTitleType.Cap:
                    text = Resource.cap;
                    break;
                case ExportTitleType.NetDchgCap:
                    text = Resource.NetDChgCap;
                    break;
                case ExportTitleType.Eng:
                    text = Resource.eng;
                    break;
                case ExportTitleType.NetDchgEng:
                    text = Resource.NetDChgEng;
                    break;
                case ExportTitleType.StartVolt:
                    text = Resource.startVolt;
                    break;
                case ExportTitleType.EndVolt:
                    text = Resource.endVolt;
                    break;
                case ExportTitleType.SetVolt:
                    text = Resource.SetpointVolt;
                    break;
                case ExportTitleType.ChgPlatVolt:
                    text = Resource.chgPlatVolt;
                    break;
                case ExportTitleType.DChgPlatVolt:
                    text = Resource.dchgPlatVolt;
                    break;
                case ExportTitleType.StartCurr:
                    text = Resource.startCurr;
                    break;
                case ExportTitleType.EndCurr:
                    text = Resource.endCurr;
                    break;
                case ExportTitleType.SetCurr:
                    text = Resource.SetpointCurr;
                    break;
                case ExportTitleType.EndPow:
                    text = Resource.endPow;
                    break;
                case ExportTitleType.SetPow:
                    text = Resource.SetPointPow;
                    break;
                case ExportTitleType.DCIR:
                    // A fixed literal and not a resource, so this title is the same in every
                    // language. GetTitle still appends the configured Ohm unit.
                    text = "DCIR";
                    break;
                case ExportTitleType.StartTempT1:
                    // The probe name is joined in front of the localized start or end temperature
                    // text, with no separator between them.
                    text = "T1" + Resource.startTemp;
                    break;
                case ExportTitleType.EndTempT1:
                    text = "T1" + Resource.endTemp;
                    break;
                case ExportTitleType.StartTempT2:
                    text = "T2" + Resource.startTemp;
                    break;
                case ExportTitleType.EndTempT2:
                    text = "T2" + Resource.endTemp;
                    break;
                case ExportTitleType.StartTempT3:
                    text = "T3" + Resource.startTemp;
                    break;
                case ExportTitleType.EndTempT3:
                    text = "T3" + Resource.endTemp;
                    break;
                case ExportTitleType.StartTempT4:
                    text = "T4" + Resource.startTemp;
                    break;
                case ExportTitleType.EndTempT4:
                    text = "T4" + Resource.endTemp;
                    break;
                case ExportTitleType.AuxStartTemp:
                    text = Resource.AuxStartTemp;
                    break;
                case ExportTitleType.AuxEndTemp:
                    text = Resource.AuxEndTemp;
                    break;
                case ExportTitleType.AuxStartVolt:
                    text = Resource.AuxStartVolt;
                    break;
                case ExportTitleType.AuxEndVolt:
                    text = Resource.AuxEndVolt;
                    break;
                case ExportTitleType.AuxMaxVolt:
                    text = Resource.auxMaxVolt;
                    break;
                case ExportTitleType.AuxMinVolt:
                    text = Resource.auxMinVolt;
                    break;
                case ExportTitleType.RecordID:
                    text = Resource.recordID;
                    break;
                case ExportTitleType.AbsTime:
                    text = Resource.absTime;
                    break;
                case ExportTitleType.ActualVolt:
                    text = Resource.actualVolt;
                    break;
                case ExportTitleType.ActualCurr:
                    text = Resource.actualCurr;
                    break;
                case ExportTitleType.ActualPow:
                    text = Resource.actualPow;
                    break;
                case ExportTitleType.RelativeTime:
                    text = Resource.RelativeTime;
                    break;
                case ExportTitleType.T1:
                    // The bare probe names are used as titles. GetTitle adds the temperature unit,
                    // which gives titles like "T1" followed by the bracketed unit.
                    text = "T1";
                    break;
                case ExportTitleType.T2:
                    text = "T2";
                    break;
                case ExportTitleType.T3:
                    text = "T3";
                    break;
                case ExportTitleType.T4:
                    text = "T4";
                    break;
                case ExportTitleType.AccChgCap:
                    text = Resource.AccChgCap;
                    break;
                case ExportTitleType.AccDChgCap:
                    text = Resource.AccDChgCap;
                    break;
                case ExportTitleType.AccChgEng:
                    text = Resource.AccChgEng;
                    break;
                case ExportTitleType.AccDChgEng:
                    text = Resource.AccDChgEng;
                    break;
                case ExportTitleType.AvgAuxVolt:
                    text = Resource.auxAvgVolt;
                    break;
                case ExportTitleType.BatteryMaxTemp:
                    text = Resource.batMaxTemp;
                    break;
                case ExportTitleType.BatteryMinTemp:
                    text = Resource.batMinTemp;
                    break;
                case ExportTitleType.BatteryAvgTemp:
                    text = Resource.batAvgTemp;
                    break;
                case ExportTitleType.PressData:
                    text = Resource.PressData;
                    break;
                case ExportTitleType.ZwjRecordID:
                    text = Resource.zwjRecordID;
                    break;
                case ExportTitleType.DQDV:
                    // A fixed literal. GetTitle appends "(mAh/V)" for this member whatever the
                    // unit settings are.
                    text = "dQ/dV";
                    break;
                case ExportTitleType.AuxTemp:
                    text = Resource.auxTemp;
                    break;
                case ExportTitleType.AuxVolt:
                    text = Resource.auxVolt;
                    break;
                case ExportTitleType.Index:
                    text = Resource.index;
                    break;
                case ExportTitleType.Date:
                    text = Resource.Date;
                    break;
                case ExportTitleType.Content:
                    text = Resource.content;
                    break;
            }
            return text;
        }
        /// <summary>
        /// Gives the unit kind that controls conversion, style and title suffix. Types not listed
        /// are Undefine, which gets no unit and no scaling.
        /// </summary>
        public static Unit.type UnitType(ExportTitleType titleType)
        {
            // Starts as Undefine, so IDs, step type, DQDV, log columns and the aux expansion
            // entries get no unit. Writers then use the style from GetCellValue, and titles get no
            // unit suffix.
            Unit.type type = Unit.type.Undefine;
            switch (titleType)
            {
                case ExportTitleType.CycleStartTime:
                case ExportTitleType.StartAbsTime:
                case ExportTitleType.EndAbsTime:
                case ExportTitleType.AbsTime:
                case ExportTitleType.Date:
                    // DateTime columns are written as formatted time text with
                    // _styleDetailDateTime, and GetTitle gives them no unit suffix even when a
                    // unit index exists.
                    type = Unit.type.DateTime;
                    break;
                case ExportTitleType.ChgTime:
                case ExportTitleType.DChgTime:
                case ExportTitleType.StepTime:
                case ExportTitleType.RelativeTime:
                    // Durations. The writers check whether the configured Time1 unit is Ms or Ms1:
                    // if so they write duration text, and if not a rounded number.
                    type = Unit.type.Time1;
                    break;
                case ExportTitleType.Chg40SocVolt:
                case ExportTitleType.DChg40SocVolt:
                case ExportTitleType.BeforeChgEndVolt:
                case ExportTitleType.ChgEndVolt:
                case ExportTitleType.BeforeDChgEndVolt:
                case ExportTitleType.DChgEndVolt:
                case ExportTitleType.DchgFirstVolt:
                case ExportTitleType.StartVolt:
                case ExportTitleType.EndVolt:
                case ExportTitleType.SetVolt:
                case ExportTitleType.ChgPlatVolt:
                case ExportTitleType.DChgPlatVolt:
                case ExportTitleType.AuxStartVolt:
                case ExportTitleType.AuxEndVolt:
                case ExportTitleType.AuxMaxVolt:
                case ExportTitleType.AuxMinVolt:
                case ExportTitleType.ActualVolt:
                case ExportTitleType.AvgAuxVolt:
                case ExportTitleType.AuxVolt:
                    // Both main-channel and aux voltages map here. The aux title and data matching
                    // in WriteSingleTitle and the data writers relies on this, because an aux
                    // channel is picked when AuxDataType.UnitType gives the same unit type.
                    type = Unit.type.Volt;
                    break;
                case ExportTitleType.DchgFirstCurr:
                case ExportTitleType.StartCurr:
                case ExportTitleType.EndCurr:
                case ExportTitleType.SetCurr:
                case ExportTitleType.ActualCurr:
                    type = Unit.type.Curr;
                    break;
                case ExportTitleType.ChgCap:
                case ExportTitleType.DChgCap:
                case ExportTitleType.CCChgCap:
                case ExportTitleType.Cap:
                case ExportTitleType.NetDchgCap:
                case ExportTitleType.AccChgCap:
                case ExportTitleType.AccDChgCap:
                    type = Unit.type.Cap;
                    break;
                case ExportTitleType.ChgEng:
                case ExportTitleType.DChgEng:
                case ExportTitleType.Eng:
                case ExportTitleType.NetDchgEng:
                case ExportTitleType.AccChgEng:
                case ExportTitleType.AccDChgEng:
                    type = Unit.type.Eng;
                    break;
                case ExportTitleType.DchgFirstPow:
                case ExportTitleType.EndPow:
                case ExportTitleType.SetPow:
                case ExportTitleType.ActualPow:
                    type = Unit.type.Pow;
                    break;
                case ExportTitleType.ExpansionForceMax:
                case ExportTitleType.ExpansionForceMin:
                case ExportTitleType.PressData:
                    // Expansion force and pressure share this unit. PressData is still written as
                    // 0 on the record sheet.
                    type = Unit.type.PressForce;
                    break;
                case ExportTitleType.DCIR:
                    // Only DCIR uses Ohm. The step program sheet also converts the
                    // internal-resistance limit with Unit.type.Ohm directly.
                    type = Unit.type.Ohm;
                    break;
                case ExportTitleType.ChgTempMaxT1:
                case ExportTitleType.ChgTempMinT1:
                case ExportTitleType.DchgTempMaxT1:
                case ExportTitleType.DchgTempMinT1:
                case ExportTitleType.ChgTempMaxT2:
                case ExportTitleType.ChgTempMinT2:
                case ExportTitleType.DchgTempMaxT2:
                case ExportTitleType.DchgTempMinT2:
                case ExportTitleType.ChgTempMaxT3:
                case ExportTitleType.ChgTempMinT3:
                case ExportTitleType.DchgTempMaxT3:
                case ExportTitleType.DchgTempMinT3:
                case ExportTitleType.ChgTempMaxT4:
                case ExportTitleType.ChgTempMinT4:
                case ExportTitleType.DchgTempMaxT4:
                case ExportTitleType.DchgTempMinT4:
                case ExportTitleType.AuxChgMaxTemp:
                case ExportTitleType.AuxChgMinTemp:
                case ExportTitleType.AuxDChgMaxTemp:
                case ExportTitleType.AuxDChgMinTemp:
                case ExportTitleType.StartTempT1:
                case ExportTitleType.EndTempT1:
                case ExportTitleType.StartTempT2:
                case ExportTitleType.EndTempT2:
                case ExportTitleType.StartTempT3:
                case ExportTitleType.EndTempT3:
                case ExportTitleType.StartTempT4:
                case ExportTitleType.EndTempT4:
                case ExportTitleType.AuxStartTemp:
                case ExportTitleType.AuxEndTemp:
                case ExportTitleType.T1:
                case ExportTitleType.T2:
                case ExportTitleType.T3:
                case ExportTitleType.T4:
                case ExportTitleType.BatteryMaxTemp:
                case ExportTitleType.BatteryMinTemp:
                case ExportTitleType.BatteryAvgTemp:
                case ExportTitleType.AuxTemp:
                    // Every temperature column maps here, including the aux temperature columns
                    // used for matching aux channels. The T1 to T4 and per-probe cycle
                    // temperatures are written as 0 by the value methods below.
                    type = Unit.type.Temp;
                    break;
            }
            // The result feeds GetUnitIndex, GetTitle and the aux-channel matching, so moving a
            // member between cases changes its unit, its style and which aux channel fills it.
            return type;
        }

        /// <summary>
        /// These are the sample details recorded when a test starts. DevUid is not stored directly:
        /// it is split into DevType and DevID, and rebuilt from them.
        /// </summary>
        public class HCStartData
        {
            /// <summary>
            /// The setter is private. Outside code changes it only by writing DevUid, which sets
            /// DevType and DevID together.
            /// </summary>
            public DevType.type DevType { get; private set; }
            public UInt16 DevID { get; private set; }
            public UInt32 DevUid
            {
                set
                {
                    // Writing DevUid fills both parts from the single value. The getter does not
                    // store this value: it rebuilds one from the two parts.
                    DevType = (DevType.type)ValueValidate.GetDevTypeFromDevUid(value);
                    DevID = ValueValidate.GetDevIDFromDevUid(value);
                }
                get
                {
                    // DevType is cast to a byte before being passed in, so the value read back is
                    // built from a byte-sized type and the 16-bit DevID.
                    return ValueValidate.MakeDevUid((byte)DevType, DevID);
                }
            }
            /// <summary>
            /// Stored as a byte, so GetHCStartData reads the unit_id column with ParseByte.
            /// </summary>
            public Byte UnitID { get; set; }
            public Int32 ChlID { get; set; }
            public UInt32 TestID { get; set; }
            public string ItemID { get; set; }
            public string ItemName { get; set; }
            public string ApplyID { get; set; }
            public string ApplyCode { get; set; }
            public string BarCode { get; set; }
            public string EquipmentCode { get; set; }
            public string EleEquipmentCode { get; set; }
            /// <summary>
            /// Holds the actTime column as text formatted "yyyy-MM-dd HH:mm:ss", not as a DateTime.
            /// LastestUpdateTime below keeps its own column as a DateTime.
            /// </summary>
            public string CreateTime { get; set; }
            public string BaseInfoID { get; set; }
            public string TestDataFilePath { get; set; }
            public string SubID { get; set; }
            public string BillID { get; set; }
            public string FlowNo { get; set; }
            public string ProcessName { get; set; }
            /// <summary>
            /// Filled from the upd_dt column.
            /// </summary>
            public DateTime LastestUpdateTime { get; set; }
            /// <summary>
            /// For example, equipment code E01, unit 1, channel 5 and test 12 gives "E01-1-5-12".
            /// </summary>
            public string DevUnitChlTestToString()
            {
                // Produces equipment code, unit, channel and test joined with '-'.
                return string.Format("{0}-{1}-{2}-{3}", EleEquipmentCode, UnitID, ChlID, TestID);
            }
            public string DevUnitChlToString()
            {
                // Uses the numeric DevID, not the equipment code. DevID 3, unit 1 and channel 5
                // give "3-1-5".
                return string.Format("{0}-{1}-{2}", DevID, UnitID, ChlID);
            }
            public string UnitChlToString()
            {
                // Unit 1 and channel 5 give "1-5".
                return string.Format("{0}-{1}", UnitID, ChlID);
            }
        }

        #region override method
        /// <summary>
        /// The whole export runs inside one try block. Any exception from workbook creation, sheet
        /// setup or saving is logged and ends the export, and no error is returned to the caller
        /// from here.
        /// </summary>
        public override void Run(SysConfigParam sysConfig, Common.Nda.IBTSFile file, string strProductVersion,ITestInfo testInfo, ReportBase.IProgress progress)
        {
            try
            {
                // Start marker in the debug log. It pairs with the completion marker at the end of
                // the try block, so a missing completion line means an exception was caught.
                LogFile.LogDebug("HC开始导出Excel报表");
                base.Run(sysConfig, file, strProductVersion, testInfo, progress);

                // The channel, when there is one, is added on a second line of the report title.
                // Follow-on workbooks use the plain title.
                string _reportName = "HC Report";
                // chl may be null here, in which case the title keeps only its first line.
                Channel chl = _testInfo.GetChl();
                if (chl != null)
                {
                    _reportName = _reportName + "\n" + chl.ToString();
                }

                // Creates the first workbook with the product version and the title, right
                // aligned. Every sheet of this workbook is added to it below before it is saved.
                XSSFWorkbook workbook = _btsExcel.CreateWorkBook(strProductVersion, _reportName, HorizontalAlignment.Right);
                // Styles are stored per workbook, so they are built again for each new workbook.
                InitCellStyle(workbook);
                // Each sheet's index is its position in _sheetList. SheetData_OnWriteSheet and
                // CreateSheet both branch on that index.
                for (int i = 0; i < _sheetList.Count; i++)
                {
                    CreateSheet(workbook, _sheetList[i], i);
                }
                // These counters are read by the write handler during saving and must be reset
                // before the first save.
                _currDetailSheetIndex = 0;
                _DetailSheetCount = 1;
                _workBookIndex = 0;
                _WorkBookCount = 1;

                // Extra workbooks are needed only when the records do not fit in one sheet. The
                // count is rounded up. For example, 250000 records with ExcelMaxRow 100000 gives 2
                // with remainder 50000, so 3 workbooks.
                if (_file.DataCount() > _sysDA.ExcelMaxRow && CustomReport.HasRecord)
                {
                    // Integer division truncates. The remainder check below adds the last partial
                    // workbook.
                    _WorkBookCount = (int)_file.DataCount() / _sysDA.ExcelMaxRow;
                    if (_file.DataCount() % _sysDA.ExcelMaxRow != 0)
                    {
                        _WorkBookCount += 1;
                    }
                }

                // The first workbook is saved under the full report path. Follow-on files derive
                // their names from it.
                string path = ReportPath;
                // Sheet contents are not written while the sheets are created. They are streamed
                // through SheetData_OnWriteSheet during this save, so the index and count fields
                // must be set before saving.
                _btsExcel.SaveExcel(workbook, path);
                // Unlike the count above, this test does not check CustomReport.HasRecord, so
                // extra record-only files follow whenever the record count exceeds one sheet.
                if (_file.DataCount() > _sysDA.ExcelMaxRow)
                {
                    // Entered only when the records overflow one sheet, so at least one follow-on
                    // file is written. With 250000 records and 100000 per sheet, _workBookIndex
                    // reaches 1 and 2*100000 < 250000 loops, then reaches 2 and 3*100000 is not
                    // below 250000, so two extra files are written. With exactly 200000 records
                    // only one extra file is written.
                    do
                    {
                        // Each follow-on workbook starts its detail-sheet count again, so its
                        // progress begins at its own workbook offset.
                        _currDetailSheetIndex = 0;
                        // OnWriteRecordData reads this to pick its record slice, and the handler
                        // reads it to place progress, so it must be raised before the save below.
                        _workBookIndex++;
                        // Follow-on files sit beside the first one and take a numeric suffix. For
                        // example, Report.xlsx is followed by Report_1.xlsx and Report_2.xlsx.
                        string path1 = string.Format(@"{0}\{1}_{2}{3}", Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path), _workBookIndex, Path.GetExtension(path));
                        // Follow-on workbooks carry only the record sheet (list entry 3). Test
                        // info, cycles, steps, log and step program appear only in the first file.
                        workbook = _btsExcel.CreateWorkBook(_productVersion, "HC Report", HorizontalAlignment.Right);
                        // Styles registered in the previous workbook are not valid here, so the
                        // style index fields are rebuilt for this workbook before its sheet writes
                        // cells.
                        InitCellStyle(workbook);
                        // Passing index 3 makes the handler take the record branch for this sheet.
                        CreateSheet(workbook, _sheetList[3], 3);
                        // Saving streams this workbook's record slice through
                        // SheetData_OnWriteSheet, using the _workBookIndex set above.
                        _btsExcel.SaveExcel(workbook, path1);
                    } while ((_workBookIndex + 1) * _sysDA.ExcelMaxRow < _file.DataCount());
                }


                // Reached only when every workbook saved without an exception.
                LogFile.LogDebug("HC完成导出Excel报表");
            }
            catch (Exception e)
            {
                // The full exception text goes to the log. _errCode is not set here, unlike in the
                // sheet write handler.
                LogFile.LogErr(e.ToString());
            }
        }
        /// <summary>
        /// 初始化单元格样式
        /// </summary>
        private void InitCellStyle(XSSFWorkbook workbook)
        {
            // [hh] lets hours run past 24 for long durations.
            _styleDetailDateTime = _btsExcel.AddTimeStyle("yyyy-mm-dd hh:mm:ss", System.Drawing.Color.White, workbook, HorizontalAlignment.Right);
            // Duration style with hours, minutes and seconds. Like the styles on either side, it
            // has a white fill and right alignment.
            _styleDetailTime = _btsExcel.AddTimeStyle("[hh]:mm:ss", System.Drawing.Color.White, workbook, HorizontalAlignment.Right);
            _styleDetailTimeMs = _btsExcel.AddTimeStyle("[hh]:mm:ss.000", System.Drawing.Color.White, workbook, HorizontalAlignment.Right);
            // Custom styles are made through the workbook's style table. PutStyle registers each
            // one and returns the index that AddCell takes.
            NPOI.XSSF.Model.StylesTable styleSource = workbook.GetStylesSource();
            XSSFCellStyle cellStyle = styleSource.CreateCellStyle() as XSSFCellStyle;
            // This is the grey, centered, bordered style. WriteSingleTitle uses it through
            // _styleTitle for the title row of the cycle, step, record and log sheets.
            cellStyle.Alignment = HorizontalAlignment.Center;
            cellStyle.FillForegroundColorColor = new XSSFColor(new byte[] { 216, 216, 216 });
            cellStyle.FillPattern = FillPattern.SolidForeground;
            cellStyle.BorderBottom = BorderStyle.Thin;
            cellStyle.BorderTop = BorderStyle.Thin;
            cellStyle.BorderLeft = BorderStyle.Thin;
            cellStyle.BorderRight = BorderStyle.Thin;
            cellStyle.BottomBorderColor = HSSFColor.Black.Index;
            cellStyle.TopBorderColor = HSSFColor.Black.Index;
            cellStyle.LeftBorderColor = HSSFColor.Black.Index;
            cellStyle.RightBorderColor = HSSFColor.Black.Index;
            var cellStyleFont = workbook.CreateFont();
            cellStyleFont.FontHeightInPoints = 11;
            // Weight 400 is the normal, not bold, font weight.
            cellStyleFont.Boldweight = 400;
            cellStyleFont.FontName = "宋体";
            cellStyle.SetFont(cellStyleFont);
            // The style indexes are kept as uints so they can be passed straight into AddCell when
            // rows are streamed.
            _styleTitle = (uint)styleSource.PutStyle(cellStyle);

            // White, left aligned and bordered with a bold font. It becomes _styleStepInfoTitle,
            // the header style of the step program sheet.
            XSSFCellStyle cellStyle2 = styleSource.CreateCellStyle() as XSSFCellStyle;
            cellStyle2.Alignment = HorizontalAlignment.Left;
            cellStyle2.FillForegroundColorColor = new XSSFColor(new byte[] { 255, 255, 255 });
            cellStyle2.FillPattern = FillPattern.SolidForeground;
            cellStyle2.BorderBottom = BorderStyle.Thin;
            cellStyle2.BorderTop = BorderStyle.Thin;
            cellStyle2.BorderLeft = BorderStyle.Thin;
            cellStyle2.BorderRight = BorderStyle.Thin;
            cellStyle2.BottomBorderColor = HSSFColor.Black.Index;
            cellStyle2.TopBorderColor = HSSFColor.Black.Index;
            cellStyle2.LeftBorderColor = HSSFColor.Black.Index;
            cellStyle2.RightBorderColor = HSSFColor.Black.Index;
            var cellStyleFont1 = workbook.CreateFont();
            cellStyleFont1.FontHeightInPoints = 11;
            // Weight 700 is bold, the only bold font among these styles.
            cellStyleFont1.Boldweight = 700;
            cellStyleFont1.FontName = "宋体";
            cellStyle2.SetFont(cellStyleFont1);
            _styleStepInfoTitle = (uint)styleSource.PutStyle(cellStyle2);

            XSSFCellStyle cellStyle3 = styleSource.CreateCellStyle() as XSSFCellStyle;
            // This is the left-aligned bordered style with text wrapping and normal weight, used
            // for value cells on the test info and step program sheets.
            cellStyle3.CloneStyleFrom(cellStyle2);
            cellStyle3.WrapText = true;
            var cellStyle3Font = workbook.CreateFont();
            cellStyle3Font.FontHeightInPoints = 11;
            cellStyle3Font.Boldweight = 400;
            cellStyle3Font.FontName = "宋体";
            cellStyle3.SetFont(cellStyle3Font);
            _styleStepInfo = (uint)styleSource.PutStyle(cellStyle3);


            // Yellow-filled, centered and bordered. It becomes _styleTestInfoTitle, the style of
            // the label column on the test info sheet.
            XSSFCellStyle cellstyle4 = styleSource.CreateCellStyle() as XSSFCellStyle;
            cellstyle4.Alignment = HorizontalAlignment.Center;
            cellstyle4.FillForegroundColorColor = new XSSFColor(new byte[] { 255, 255, 0 });
            cellstyle4.FillPattern = FillPattern.SolidForeground;
            cellstyle4.BorderBottom = BorderStyle.Thin;
            cellstyle4.BorderTop = BorderStyle.Thin;
            cellstyle4.BorderLeft = BorderStyle.Thin;
            cellstyle4.BorderRight = BorderStyle.Thin;
            cellstyle4.BottomBorderColor = HSSFColor.Black.Index;
            cellstyle4.TopBorderColor = HSSFColor.Black.Index;
            cellstyle4.LeftBorderColor = HSSFColor.Black.Index;
            cellstyle4.RightBorderColor = HSSFColor.Black.Index;
            cellstyle4.SetFont(cellStyleFont);
            // The yellow title style reuses the normal-weight font of the grey title style.
            _styleTestInfoTitle = (uint)styleSource.PutStyle(cellstyle4);
        }
        /// <summary>
        /// 初始化导出的Excel基础框架
        /// </summary>
        private XSSFSheet CreateSheet(XSSFWorkbook workbook, string sheetName, int sheetIndex)
        {
            try
            {
                // The sheet is created at the given index. Only column widths and freeze panes are
                // set below; rows come later from the write handler.
                XSSFSheet sheetDetail = _btsExcel.CreateSheet(workbook, sheetName, sheetIndex, true);
                // The number of distinct aux IDs sets how many extra columns the aux groups add on
                // the cycle, step and record sheets.
                int auxCount = _listAuxDataType.GroupBy(item => item.AuxID).Count();
                // The test info sheet has a label column 18 wide and a value column 25 wide. It
                // has no freeze pane, because it has no title row.
                if (sheetIndex == 0)
                {
                    _btsExcel.SetColWidth(sheetDetail, 0, 18);
                    _btsExcel.SetColWidth(sheetDetail, 1, 25);
                }
                else if (sheetIndex == 1)
                {
                    // There are 37 fixed cycle columns, because the 38 cycle titles include one
                    // aux placeholder. Each aux ID adds 4 columns: charge max/min and discharge
                    // max/min temperature.
                    int colCount = 37 + auxCount * 4;
                    // Widths are 9 for the cycle ID, 25 for the start time, 20 for columns 2 to 23
                    // and 25 for the rest. With 2 aux IDs there are 45 columns, and columns 24 to
                    // 44 get 25.
                    for (int i = 0; i < colCount; i++)
                    {
                        if (i == 0)
                        {
                            _btsExcel.SetColWidth(sheetDetail, i, 9);
                        }
                        else if (i == 1)
                        {
                            _btsExcel.SetColWidth(sheetDetail, i, 25);
                        }
                        else if (i >= 2 && i <= 23)
                        {
                            _btsExcel.SetColWidth(sheetDetail, i, 20);
                        }
                        else
                        {
                            _btsExcel.SetColWidth(sheetDetail, i, 25);
                        }
                    }
                    // Freezing row 1 keeps the title row visible while scrolling. The same is done
                    // on every list sheet.
                    sheetDetail.CreateFreezePane(0, 1);
                }
                else if (sheetIndex == 2)
                {

                    // There are 36 fixed step columns, because the 37 step titles include one aux
                    // placeholder. Each aux ID adds 6 columns.
                    int colCount = 36 + auxCount * 6;
                    // Widths are 9 for columns 0 to 3, 20 for step time, 25 for the two absolute
                    // times, 16 for columns 7 to 24 and 25 from column 25 on, which includes every
                    // aux column.
                    for (int i = 0; i < colCount; i++)
                    {
                        if (i >= 0 && i <= 3)
                        {
                            _btsExcel.SetColWidth(sheetDetail, i, 9);
                        }
                        else if (i == 4)
                        {
                            _btsExcel.SetColWidth(sheetDetail, i, 20);
                        }
                        else if (i == 5 || i == 6)
                        {
                            _btsExcel.SetColWidth(sheetDetail, i, 25);
                        }
                        else if (i >= 7 && i <= 24)
                        {
                            _btsExcel.SetColWidth(sheetDetail, i, 16);
                        }
                        else if (i >= 25)
                        {
                            _btsExcel.SetColWidth(sheetDetail, i, 25);
                        }
                    }
                    sheetDetail.CreateFreezePane(0, 1);
                }
                else if (sheetIndex == 3)
                {
                    // There are 29 fixed record columns, because the 30 record titles include one
                    // aux placeholder. Each aux ID adds 2 columns.
                    int colCount = 29 + auxCount * 2;
                    // Widths are 7 for the record ID, 25 for the absolute time, 12 for columns 2
                    // to 12, 22 for relative time, 10 for T1 to T4 and 18 for the rest. With 3 aux
                    // IDs there are 35 columns.
                    for (int i = 0; i < colCount; i++)
                    {
                        if (i == 0)
                        {
                            _btsExcel.SetColWidth(sheetDetail, i, 7);
                        }
                        else if (i == 1)
                        {
                            _btsExcel.SetColWidth(sheetDetail, i, 25);
                        }
                        else if (i >= 2 && i <= 12)
                        {
                            _btsExcel.SetColWidth(sheetDetail, i, 12);
                        }
                        else if (i == 13)
                        {
                            _btsExcel.SetColWidth(sheetDetail, i, 22);
                        }
                        else if (i >= 14 && i <= 17)
                        {
                            _btsExcel.SetColWidth(sheetDetail, i, 10);
                        }
                        else
                        {
                            _btsExcel.SetColWidth(sheetDetail, i, 18);
                        }
                    }
                    sheetDetail.CreateFreezePane(0, 1);
                }
                else if (sheetIndex == 4)
                {
                    // Seven log columns. The content column is the widest at 70, because it holds
                    // the decoded log text.
                    for (int i = 0; i < 7; i++)
                    {
                        if (i == 0 || i == 2 || i == 3)
                        {
                            _btsExcel.SetColWidth(sheetDetail, i, 8);
                        }
                        else if (i == 1 || i == 4)
                        {
                            _btsExcel.SetColWidth(sheetDetail, i, 12);
                        }
                        else if (i == 5)
                        {
                            _btsExcel.SetColWidth(sheetDetail, i, 25);
                        }
                        else if (i == 6)
                        {
                            _btsExcel.SetColWidth(sheetDetail, i, 70);
                        }
                    }
                    sheetDetail.CreateFreezePane(0, 1);
                }
                else if (sheetIndex == 5)
                {
                    // Six step program columns. The alarm-condition column at index 5 is 100 wide,
                    // because it holds every protection limit joined into one string.
                    for (int i = 0; i < 6; i++)
                    {
                        if (i == 0 || i == 1 || i == 2)
                        {
                            _btsExcel.SetColWidth(sheetDetail, i, 10);
                            // Skips the remaining checks for the three narrow columns.
                            continue;
                        }
                        if (i == 3 || i == 4)
                        {
                            _btsExcel.SetColWidth(sheetDetail, i, 25);
                        }
                        else if (i == 5)
                        {
                            _btsExcel.SetColWidth(sheetDetail, i, 100);
                        }

                    }
                    sheetDetail.CreateFreezePane(0, 1);
                }
                // Every sheet shares one write handler, which tells the sheets apart by index. The
                // index order here must stay in step with _sheetList and the branches in
                // SheetData_OnWriteSheet.
                sheetDetail.GetCTWorksheet().sheetData.OnWriteSheet += SheetData_OnWriteSheet;
                // The sheet is returned with its handler attached. Nothing is written into it
                // until the workbook is saved.
                return sheetDetail;
            }

            catch (Exception e)
            {
                LogFile.LogErr(e.ToString());
                // On failure the error is logged and null is returned. Run does not check the
                // result.
                return null;
            }
        }
        /// <summary>
        /// This runs once per sheet while the workbook is being saved, and writes that sheet's rows
        /// straight into the part stream. Any exception is logged and ends that sheet's output, but
        /// not the save.
        /// </summary>
        private void SheetData_OnWriteSheet(object sender, NPOIStream.CT_SheetData.EventWriteSheet e)
        {
            try
            {
                // Detail progress spans 99 percent spread evenly over the workbooks. With 3
                // workbooks each gets 33, and workbook 1 starts at 1 + 33 = 34.
                double nDetailExportPercent = 99.0 / _WorkBookCount;
                double nDetailWorkBookbeginPercent = 1 + nDetailExportPercent * _workBookIndex;
                // With _DetailSheetCount at 1, a record sheet gets the whole span of its workbook.
                double nDetailSheetPercent = nDetailExportPercent / _DetailSheetCount;
                // _currDetailSheetIndex is 0 for a workbook's first record sheet, so the sheet
                // starts at the workbook's start percent.
                double nDetailSheetBeginPercent = nDetailWorkBookbeginPercent + nDetailSheetPercent * _currDetailSheetIndex;

                // The indexes match the positions in _sheetList. A sheet created with any other
                // index would be saved empty.
                if (e.SheetIndex == 0)
                {
                    // Writes the label and value rows. Unlike the list sheets, this sheet has no
                    // title row.
                    OnWriteTestInfo(e);
                }
                else if (e.SheetIndex == 1)
                {
                    // The temporary buffer is on while cycle and step sheets are written and off
                    // for the record sheet, which seeks through the file record by record.
                    _file.EnableTmpBuf = true;
                    OnWriteCycleData(e);
                }
                else if (e.SheetIndex == 2)
                {
                    _file.EnableTmpBuf = true;
                    OnWriteStepData(e);
                }
                else if (e.SheetIndex == 3)
                {
                    _file.EnableTmpBuf = false;
                    // Start and span are truncated to int. With 3 workbooks, workbook 1 gets start
                    // 34 and span 33.
                    _currProgress = new ReportBase.ExportProgress(this, (int)nDetailSheetBeginPercent, (int)nDetailSheetPercent);
                    OnWriteRecordData(e);
                    // This counts the detail sheets written in the current workbook and feeds the
                    // progress start of the next one. Run resets it to 0 for each workbook.
                    _currDetailSheetIndex++;
                }
                else if (e.SheetIndex == 4)
                {
                    // Writes the device log. It moves _file to each log's record, so it leaves the
                    // file position changed.
                    OnWriteLogData(e);
                }
                else if (e.SheetIndex == 5)
                {
                    // Writes one row per step of the program returned by GetStep.
                    OnWriteStepInfo(e);
                }
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
                // Only the first error message is kept in _errCode. Later errors in other sheets
                // are logged but do not overwrite it.
                if (string.IsNullOrEmpty(_errCode))
                {
                    _errCode = ex.Message;
                }
            }
        }

        private void OnWriteTestInfo(NPOIStream.CT_SheetData.EventWriteSheet e)
        {
            // Rows are written as raw XML into this stream. Each one opens with AddRowHead, gets
            // its cells and closes with AddRowTail, and every label row below repeats that
            // pattern.
            StreamWriter sw = e.stream;
            int xh = 0;
            int col = 0;
            // The channel's DevUid, UnitID and ChlID, with the test ID below, form the key of the
            // database lookup.
            Channel chl = _testInfo.GetChl();
            // A test ID of 0 is replaced by the current test ID from the database before the
            // sample lookup.
            UInt32 testId = chl.TestID;
            if (testId == 0)
            {
                // A test ID of 0 is taken to mean the current test, so the database supplies it.
                testId = MySql.GetCurrTestID(chl);
            }
            // With no database row, startData is null and every sample field is written as an
            // empty value. The channel row is also empty in that case.
            HCStartData startData = GetHCStartData(chl.DevUid, chl.UnitID, chl.ChlID, testId);
            string text = string.Empty;
            // Row 0 is the first label row. xh counts rows and col restarts at 0 for each row,
            // giving a label in column 0 and a value in column 1.
            _btsExcel.AddRowHead(sw, xh, 0);
            var cellValue = _btsExcel.GetCellValue("样品申请单");
            _btsExcel.AddCell(sw, xh, col++, cellValue.v, cellValue.t, _styleTestInfoTitle);
            if (startData != null)
            {
                text = startData.ApplyCode;
            }
            // An empty value cell is still written when startData is null, so the sheet keeps the
            // same shape either way.
            cellValue = _btsExcel.GetCellValue(text);
            _btsExcel.AddCell(sw, xh, col++, cellValue.v, cellValue.t, _styleStepInfo);
            _btsExcel.AddRowTail(sw);
            xh++;
            col = 0;
            text = string.Empty;
            _btsExcel.AddRowHead(sw, xh, 0);
            cellValue = _btsExcel.GetCellValue("样品Barcode");
            _btsExcel.AddCell(sw, xh, col++, cellValue.v, cellValue.t, _styleTestInfoTitle);
            if (startData != null)
            {
                text = startData.BarCode;
            }
            cellValue = _btsExcel.GetCellValue(text);
            _btsExcel.AddCell(sw, xh, col++, cellValue.v, cellValue.t, _styleStepInfo);
            _btsExcel.AddRowTail(sw);
            xh++;
            col = 0;
            text = string.Empty;
            _btsExcel.AddRowHead(sw, xh, 0);
            cellValue = _btsExcel.GetCellValue("测试项目");
            _btsExcel.AddCell(sw, xh, col++, cellValue.v, cellValue.t, _styleTestInfoTitle);
            if (startData != null)
            {
                text = startData.ItemName;
            }
            cellValue = _btsExcel.GetCellValue(text);
            _btsExcel.AddCell(sw, xh, col++, cellValue.v, cellValue.t, _styleStepInfo);
            _btsExcel.AddRowTail(sw);
            xh++;
            col = 0;
            text = string.Empty;
            _btsExcel.AddRowHead(sw, xh, 0);
            cellValue = _btsExcel.GetCellValue("温箱号");
            _btsExcel.AddCell(sw, xh, col++, cellValue.v, cellValue.t, _styleTestInfoTitle);
            if (startData != null)
            {
                text = startData.EquipmentCode;
            }
            cellValue = _btsExcel.GetCellValue(text);
            _btsExcel.AddCell(sw, xh, col++, cellValue.v, cellValue.t, _styleStepInfo);
            _btsExcel.AddRowTail(sw);
            xh++;
            col = 0;
            text = string.Empty;
            _btsExcel.AddRowHead(sw, xh, 0);
            cellValue = _btsExcel.GetCellValue("设备号");
            _btsExcel.AddCell(sw, xh, col++, cellValue.v, cellValue.t, _styleTestInfoTitle);
            if (startData != null)
            {
                text = startData.EleEquipmentCode;
            }
            cellValue = _btsExcel.GetCellValue(text);
            _btsExcel.AddCell(sw, xh, col++, cellValue.v, cellValue.t, _styleStepInfo);
            _btsExcel.AddRowTail(sw);
            xh++;
            col = 0;
            text = string.Empty;
            _btsExcel.AddRowHead(sw, xh, 0);
            cellValue = _btsExcel.GetCellValue("通道号");
            _btsExcel.AddCell(sw, xh, col++, cellValue.v, cellValue.t, _styleTestInfoTitle);
            if (startData != null)
            {
                // The channel text uses the channel's display IDs joined by "-". It is only filled
                // in when a database row was found.
                text = string.Format("{0}-{1}", chl.UnitIDDisplay, chl.ChlIDDisplay);
            }
            cellValue = _btsExcel.GetCellValue(text);
            _btsExcel.AddCell(sw, xh, col++, cellValue.v, cellValue.t, _styleStepInfo);
            _btsExcel.AddRowTail(sw);
            xh++;
            col = 0;
            text = string.Empty;
            _btsExcel.AddRowHead(sw, xh, 0);
            cellValue = _btsExcel.GetCellValue("流程编号");
            _btsExcel.AddCell(sw, xh, col++, cellValue.v, cellValue.t, _styleTestInfoTitle);
            if (startData != null)
            {
                text = startData.ProcessName;
            }
            cellValue = _btsExcel.GetCellValue(text);
            _btsExcel.AddCell(sw, xh, col++, cellValue.v, cellValue.t, _styleStepInfo);
            _btsExcel.AddRowTail(sw);
            xh++;
            col = 0;
            text = string.Empty;
            _btsExcel.AddRowHead(sw, xh, 0);
            cellValue = _btsExcel.GetCellValue("测试开始时间");
            _btsExcel.AddCell(sw, xh, col++, cellValue.v, cellValue.t, _styleTestInfoTitle);
            // The start time comes from the test info, not the database, so it is written even
            // when startData is null.
            text = _testInfo.GetStartTime();
            cellValue = _btsExcel.GetCellValue(text);
            _btsExcel.AddCell(sw, xh, col++, cellValue.v, cellValue.t, _styleStepInfo);
            _btsExcel.AddRowTail(sw);
            xh++;
            col = 0;
            text = string.Empty;
            _btsExcel.AddRowHead(sw, xh, 0);
            cellValue = _btsExcel.GetCellValue("测试结束时间");
            _btsExcel.AddCell(sw, xh, col++, cellValue.v, cellValue.t, _styleTestInfoTitle);
            // The end time also comes from the test info, and the duration below parses it a
            // second time.
            text = _testInfo.GetEndTime();
            cellValue = _btsExcel.GetCellValue(text);
            _btsExcel.AddCell(sw, xh, col++, cellValue.v, cellValue.t, _styleStepInfo);
            _btsExcel.AddRowTail(sw);
            xh++;
            col = 0;
            text = string.Empty;
            _btsExcel.AddRowHead(sw, xh, 0);
            cellValue = _btsExcel.GetCellValue("测试有效时长");
            _btsExcel.AddCell(sw, xh, col++, cellValue.v, cellValue.t, _styleTestInfoTitle);
            // The valid duration is end minus start in milliseconds. When the end time does not
            // parse, it stays 0.
            ulong nTime = 0;
            DateTime endTime;
            DateTime.TryParse(_testInfo.GetEndTime(), out endTime);
            DateTime startTime;
            DateTime.TryParse(_testInfo.GetStartTime(), out startTime);
            if (endTime != DateTime.MinValue)
            {
                // Start 10:00:00 and end 12:30:00 give 9000000 ms.
                nTime = (ulong)((endTime - startTime).TotalMilliseconds);
            }
            // The millisecond count is formatted as duration text through the Ms unit. The value
            // is written as a string, not a number.
            text = SystemUnit.ToDisplayValueStr(nTime.ToString(), Unit.UnitIndex.Ms, 0f, true, 0);
            cellValue = _btsExcel.GetCellValue(text);
            _btsExcel.AddCell(sw, xh, col++, cellValue.v, cellValue.t, _styleStepInfo);
            _btsExcel.AddRowTail(sw);
            xh++;
            col = 0;
        }
        private HCStartData GetHCStartData(UInt32 devuid, UInt32 unitid, int chlid, UInt32 testid)
        {
            // Stays null unless a row is found and parsed. The caller treats null as "no sample
            // details".
            HCStartData ret = null;
            try
            {
                // The newest row by actTime is taken when several starts match the same device,
                // unit, channel and test.
                string sql = string.Format("select * from hc_Start where dev_uid = {0}", devuid) +
                    string.Format(" and unit_id = {0}", unitid) +
                    string.Format(" and chl_id = {0}", chlid) +
                    string.Format(" and test_id = {0}", testid) +
                    " order by actTime desc limit 1";
                // Sample details always come from the database on the local machine.
                DataView m_dataView = MySqlHelper.Execute("127.0.0.1", sql, false);
                // A null view and an empty view both mean no matching start record.
                if (m_dataView == null || m_dataView.Count == 0)
                {
                    return ret;
                }
                // Setting DevUid also fills DevType and DevID.
                ret = new HCStartData();
                ret.DevUid = Sql.ParseUInt32(m_dataView, 0, "dev_uid");
                ret.UnitID = Sql.ParseByte(m_dataView, 0, "unit_id");
                ret.ChlID = Sql.ParseInt32(m_dataView, 0, "chl_id");
                ret.TestID = Sql.ParseUInt32(m_dataView, 0, "test_id");
                ret.ItemID = Sql.ParseStr(m_dataView, 0, "itemId");
                ret.ApplyID = Sql.ParseStr(m_dataView, 0, "applyId");
                ret.BarCode = Sql.ParseStr(m_dataView, 0, "barcode");
                ret.EquipmentCode = Sql.ParseStr(m_dataView, 0, "equipmentCode");
                ret.EleEquipmentCode = Sql.ParseStr(m_dataView, 0, "eleEquipmentCode");
                // The timestamp is kept as fixed-format text, not as a DateTime.
                ret.CreateTime = Sql.ParseDateTime(m_dataView, 0, "actTime").ToString("yyyy-MM-dd HH:mm:ss");
                ret.BaseInfoID = Sql.ParseStr(m_dataView, 0, "baseInfoId");
                ret.TestDataFilePath = Sql.ParseStr(m_dataView, 0, "testDataFilePath");
                ret.SubID = Sql.ParseStr(m_dataView, 0, "subId");
                ret.BillID = Sql.ParseStr(m_dataView, 0, "billId");
                ret.FlowNo = Sql.ParseStr(m_dataView, 0, "flowNo");
                ret.ItemName = Sql.ParseStr(m_dataView, 0, "itemName");
                ret.ApplyCode = Sql.ParseStr(m_dataView, 0, "applyCode");
                ret.ProcessName = Sql.ParseStr(m_dataView, 0, "processName");
                // upd_dt is kept as a DateTime.
                ret.LastestUpdateTime = Sql.ParseDateTime(m_dataView, 0, "upd_dt");
                return ret;
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
                // Any database error returns null, the same as when no row is found.
                return ret;
            }
        }

        /// <summary>
        /// Grey title style index for the list sheets' title rows. It is set for each workbook by
        /// InitCellStyle.
        /// </summary>
        private uint _styleTitle = 0;
        /// <summary>
        /// Bold, left-aligned header style index for the step program sheet.
        /// </summary>
        private uint _styleStepInfoTitle = 0;
        /// <summary>
        /// Wrapping value style index for the test info values and every step program cell.
        /// </summary>
        private uint _styleStepInfo = 0;
        /// <summary>
        /// Yellow label style index for the test info sheet.
        /// </summary>
        private uint _styleTestInfoTitle = 0;

        /// <summary>
        /// 设置工作簿一张sheet的内容
        /// </summary>
        private void OnWriteCycleData(NPOIStream.CT_SheetData.EventWriteSheet e)
        {
            // Row 0 holds titles and rows from 1 hold one cycle each.
            StreamWriter sw = e.stream;
            int nRowIndex = 0;
            int nColIndex = 0;
            // Titles are written through WriteSingleTitle, which takes nColIndex by ref. The aux
            // expansion can therefore advance the column by more than one.
            _btsExcel.AddRowHead(sw, nRowIndex, 0);
            foreach (ExportTitleType item in _cycleTitleTypes)
            {
                WriteSingleTitle(item, sw, nRowIndex, ref nColIndex, _listAuxDataType);
            }

            // Closes the title row before any data rows are opened.
            _btsExcel.AddRowTail(sw);

            // 1000 is the range used when there is no channel. It affects only style and decimal
            // choice.
            float fRange = 1000.0f;

            Channel chl = _testInfo.GetChl();
            if (chl != null)
            {
                fRange = chl.ChgParalRange;
            }

            // The style cache is rebuilt on each sheet write, because style indexes from GetStyle
            // belong to the workbook being saved.
            Dictionary<ExportTitleType, uint> dicSheetStyle = new Dictionary<ExportTitleType, uint>();
            // One row per cycle, in _listCycle order. An empty list leaves only the title row.
            foreach (var item in _listCycle)
            {
                // The pre-increment makes the first cycle row 1, under the title row.
                _btsExcel.AddRowHead(sw, ++nRowIndex, 0);
                nColIndex = 0;
                // Aux summaries are gathered over the cycle's record span, once per row.
                var dic = GetAuxData(item.StartSeqID, item.EndSeqID);
                // The same array and order as the title row, so each cell falls under its title.
                foreach (ExportTitleType ele in _cycleTitleTypes)
                {
                    WriteSingleCycleData(item, ele, fRange, sw, nRowIndex, ref nColIndex, chl, _listAuxDataType, dic, dicSheetStyle);
                }
                _btsExcel.AddRowTail(sw);
                // Flushing at 10 MiB keeps memory bounded for long cycle lists.
                if (e.stream.BaseStream.Length > 10485760)
                {
                    ((NPOI.XSSF.UserModel.XSSFSheet)e.Sheet).FlushMemory(e.stream);
                }
            }

        }
        /// <summary>
        /// Writes the cell or cells for one cycle column and advances nColIndex by ref. The aux
        /// temperature entry writes four cells per aux ID group and every other column writes one.
        /// The style cache is shared across all rows of the sheet.
        /// </summary>
        private void WriteSingleCycleData(Common.Nda.Curve.CycleParam cycle, ExportTitleType t, float fRange, StreamWriter sw,
            int nRowIndex, ref int nColIndex, Channel chl, List<AuxDataTypeWithFlag> listAuxData, Dictionary<long, ReportBase.AuxStepParam> dicAuxCycleData, Dictionary<ExportTitleType, uint> dicStyle)
        {
            // Starts as an empty cell. Branches that leave it unset write an empty value.
            CT_Cell cellvalue = new CT_Cell();
            if (t == ExportTitleType.AuxChgDchgTempMaxMin)
            {
                // Aux channels are grouped by AuxID. For each group, the first channel whose unit
                // type matches the column's unit type is used, so a group with no temperature
                // channel gives temperature cells of 0.
                foreach (var range in listAuxData.GroupBy(item => item.AuxID).ToList())
                {
                    // The four cells for this group follow _listCycleAuxType order, matching the
                    // titles from WriteSingleTitle.
                    foreach (var ele in _listCycleAuxType)
                    {
                        // The column's unit type picks which channel of the group fills it,
                        // through the matching loop below.
                        Unit.type type = UnitType(ele);
                        AuxDataTypeWithFlag item = null;
                        foreach (AuxDataTypeWithFlag aux in range.ToList())
                        {
                            if (AuxDataType.UnitType(aux.AuxDataTypee) == type)
                            {
                                item = aux;
                                break;
                            }
                        }
                        // The unit index decides the number style and the conversion. A value of 0
                        // or below means no unit, handled after the value is made.
                        Unit.UnitIndex unitIndex = _sysUnit.GetUnitIndex(type);
                        uint stylenum = 0u;
                        // Styles are cached per column type, so every aux group reuses the style
                        // created for the first one.
                        if (dicStyle.ContainsKey(ele))
                        {
                            stylenum = dicStyle[ele];
                        }
                        else
                        {
                            stylenum = _btsExcel.GetStyle(_sysUnit, unitIndex, fRange);
                            dicStyle[ele] = stylenum;
                        }

                        // numradio is the decimal count as text, and SetPointCount rounds to it.
                        string numradio = _sysUnit.GetRadioStr(unitIndex, fRange);
                        // When the unit settings give no decimal count, one is derived from the
                        // unit and the range.
                        if (string.IsNullOrWhiteSpace(numradio) && unitIndex > 0)
                        {
                            int nr = Unit.GetRadio(unitIndex, fRange);
                            numradio = nr.ToString();
                        }
                        ReportBase.AuxStepParam auxValue = null;
                        if (item != null)
                        {
                            // These aux kinds keep their values in a per-channel sub-dictionary
                            // keyed by NdcDataType. Types above TypeCount are keyed by AuxKey, and
                            // all others by AuxID.
                            if (item.AuxDataTypee == AuxDataType.type.T1_T2_T3_T4 || item.AuxDataTypee == AuxDataType.type.Temp232 || item.AuxDataTypee == AuxDataType.type.Temp485Jt808
                                    || item.AuxDataTypee == AuxDataType.type.VoltJt808 || item.AuxDataTypee == AuxDataType.type.Volt485Jt808 || item.AuxDataTypee == AuxDataType.type.TempJt808)
                            {
                                if (dicAuxCycleData.ContainsKey(item.AuxID) && dicAuxCycleData[item.AuxID].DicCustomValue.ContainsKey(item.NdcDataType))
                                {
                                    auxValue = dicAuxCycleData[item.AuxID].DicCustomValue[item.NdcDataType];
                                }
                            }
                            else if (item.AuxDataTypee > AuxDataType.type.TypeCount)
                            {
                                if (dicAuxCycleData.ContainsKey(item.AuxKey))
                                {
                                    auxValue = dicAuxCycleData[item.AuxKey];
                                }
                            }
                            else
                            {
                                if (dicAuxCycleData.ContainsKey(item.AuxID))
                                {
                                    auxValue = dicAuxCycleData[item.AuxID];
                                }
                            }
                        }
                        // Returns 0 when no summary is found and also when the picked field is
                        // double.MaxValue or double.MinValue.
                        double value = GetAuxValue(auxValue, ele);
                        // Converts from the stored value to the configured display unit of the
                        // column's type.
                        value = _sysUnit.ToDisplayValue(value, type);
                        value = _btsExcel.SetPointCount(value, numradio);
                        cellvalue = _btsExcel.GetCellValue(value);
                        // Without a unit index, the style from GetCellValue is used instead of the
                        // cached numeric style.
                        if (unitIndex <= 0)
                        {
                            stylenum = cellvalue.s;
                        }
                        // One cell per aux column, so the group adds exactly four cells to the
                        // row.
                        _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cellvalue.v, cellvalue.t, stylenum);
                    }

                }
            }
            else
            {
                // Single-column path: every non-aux cycle column writes exactly one cell at the
                // end.
                Unit.type type = UnitType(t);
                Unit.UnitIndex unitIndex = _sysUnit.GetUnitIndex(type);
                uint stylenum = 0u;
                if (dicStyle.ContainsKey(t))
                {
                    stylenum = dicStyle[t];
                }
                else
                {
                    stylenum = _btsExcel.GetStyle(_sysUnit, unitIndex, fRange);
                    dicStyle[t] = stylenum;
                }

                // The decimal count is worked out once per column for the given range.
                string numradio = _sysUnit.GetRadioStr(unitIndex, fRange);
                if (string.IsNullOrWhiteSpace(numradio) && unitIndex > 0)
                {
                    int nr = Unit.GetRadio(unitIndex, fRange);
                    numradio = nr.ToString();
                }

                double maxAuxPress = 0.0f;
                double minAuxPress = 0.0f;
                // The pressure range is fetched for every column of the row, not only the
                // expansion-force columns.
                GetCycleMaxMinPressure(cycle.StartSeqID, cycle.EndSeqID, _file as Common.Ndc.NdcFile, ref maxAuxPress, ref minAuxPress);
                // Start time is written as date-time text with the date-time style, replacing the
                // cached number style.
                if (t == ExportTitleType.CycleStartTime)
                {
                    string cellvalueStr = _sysUnit.ToAbsTimeStr(cycle.StartATime, Unit.type.DateTime);
                    cellvalue = _btsExcel.GetCellValue(cellvalueStr);
                    stylenum = _styleDetailDateTime;
                }
                else if (t == ExportTitleType.EndAbsTime)
                {
                    string cellvalueStr = _sysUnit.ToAbsTimeStr(cycle.EndATime, Unit.type.DateTime);
                    cellvalue = _btsExcel.GetCellValue(cellvalueStr);
                    stylenum = _styleDetailDateTime;
                }
                else if (t == ExportTitleType.CCChgCap)
                {
                    double ccVal = 0;
                    if (chl != null)
                    {
                        double ccapcVal = cycle.GetCCCap(GetStep(), _file, chl.VoltRange);
                        ccVal = _sysUnit.ToDisplayCap(ccapcVal);
                    }
                    ccVal = _btsExcel.SetPointCount(ccVal, numradio);
                    cellvalue = _btsExcel.GetCellValue(ccVal);
                }
                else if (t == ExportTitleType.CCChgRate)
                {
                    // The constant-current ratio is always shown with 2 decimals and written as
                    // text with a percent sign. For example, a constant-current capacity of 8 over
                    // a charge capacity of 10 gives "80%". A zero charge capacity leaves 0.
                    numradio = "2";
                    // Style2 replaces the cached style for the percent text.
                    stylenum = _btsExcel.Style2;
                    double ccVal = 0;
                    if (chl != null)
                    {
                        double ccapcVal = cycle.GetCCCap(GetStep(), _file, chl.VoltRange);
                        double ccVal1 = cycle.CCap;
                        if (!BTS.IsZero(ccVal1))
                        {
                            ccVal = (ccapcVal * 100) / ccVal1;
                        }

                        ccVal = _btsExcel.SetPointCount(ccVal, numradio);
                    }
                    // The result is written as text, not as a number, so spreadsheet formulas
                    // cannot use it directly.
                    cellvalue = _btsExcel.GetCellValue(ccVal.ToString() + "%");
                }
                else if (t == ExportTitleType.ChgTime || t == ExportTitleType.DChgTime)
                {
                    double val;
                    // Picks the charge or discharge duration of the cycle. Both are then formatted
                    // the same way.
                    if (t == ExportTitleType.ChgTime)
                    {
                        val = cycle.ChgTime;
                    }
                    else
                    {
                        val = cycle.DChgTime;
                    }
                    // In Ms and Ms1 units a time is written as duration text. Other time units are
                    // written as rounded numbers.
                    if (unitIndex == Unit.UnitIndex.Ms || unitIndex == Unit.UnitIndex.Ms1)
                    {
                        string valStr = _sysUnit.ToDisplayValueStr(val, Unit.type.Time1);
                        cellvalue = _btsExcel.GetCellValue(valStr);
                    }
                    else
                    {
                        val = _sysUnit.ToDisplayValue(val.ToString(), Unit.type.Time1);
                        val = _btsExcel.SetPointCount(val, numradio);
                        // Non-Ms units are written as plain numbers, not duration text.
                        cellvalue = _btsExcel.GetCellValue(val);
                    }

                }
                else if (t == ExportTitleType.ExpansionForceMax)
                {
                    double val = _sysUnit.ToDisplayValue(maxAuxPress, Unit.type.PressForce);
                    cellvalue = _btsExcel.GetCellValue(val);
                }
                else if (t == ExportTitleType.ExpansionForceMin)
                {
                    double val = _sysUnit.ToDisplayValue(minAuxPress, Unit.type.PressForce);
                    cellvalue = _btsExcel.GetCellValue(val);
                }
                else
                {
                    // cellvalue is still an empty new cell at this point, so its style is the one
                    // taken when there is no unit index.
                    if (unitIndex <= 0)
                    {
                        stylenum = cellvalue.s;
                    }
                    // Handles IDs, capacities, energies, temperatures and voltages. Members not in
                    // its switch give 0.
                    double value = GetCycleDisplayValue(cycle, t, _sysUnit);
                    // A NaN value gives an empty cell instead of a number.
                    if (double.IsNaN(value))
                    {
                        cellvalue = new CT_Cell();
                    }
                    else
                    {
                        value = _btsExcel.SetPointCount(value, numradio);
                        cellvalue = _btsExcel.GetCellValue(value);
                    }
                }
                // One cell is written for every non-aux cycle column, including columns whose
                // value stayed 0.
                _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cellvalue.v, cellvalue.t, stylenum);
            }
        }
        /// <summary>
        /// Gives the cycle's value for column t, already in display units except for the two ID
        /// columns. Members without a case return 0.
        /// </summary>
        private double GetCycleDisplayValue(Common.Nda.Curve.CycleParam cycle, ExportTitleType t, SystemUnit sysUnit)
        {
            double val = 0;
            Unit.type type = UnitType(t);
            switch (t)
            {
                case ExportTitleType.CycleID:
                    // CycleID and RealCycleID are separate fields. Only CycleID is in
                    // _cycleTitleTypes.
                    val = cycle.CycleID;
                    break;
                case ExportTitleType.CycleIndex:
                    // RealCycleID fills CycleIndex.
                    val = cycle.RealCycleID;
                    break;
                case ExportTitleType.ChgCap:
                    // Capacity is converted with the unit type from UnitType, so it follows the
                    // configured capacity unit.
                    val = sysUnit.ToDisplayValue(cycle.CCap, type);
                    break;
                case ExportTitleType.DChgCap:
                    val = sysUnit.ToDisplayValue(cycle.DCap, type);
                    break;
                case ExportTitleType.ChgEng:
                    val = sysUnit.ToDisplayValue(cycle.CEng, type);
                    break;
                case ExportTitleType.DChgEng:
                    val = sysUnit.ToDisplayValue(cycle.DEng, type);
                    break;
                case ExportTitleType.ChgTempMaxT1:
                case ExportTitleType.ChgTempMinT1:
                case ExportTitleType.DchgTempMaxT1:
                case ExportTitleType.DchgTempMinT1:
                case ExportTitleType.ChgTempMaxT2:
                case ExportTitleType.ChgTempMinT2:
                case ExportTitleType.DchgTempMaxT2:
                case ExportTitleType.DchgTempMinT2:
                case ExportTitleType.ChgTempMaxT3:
                case ExportTitleType.ChgTempMinT3:
                case ExportTitleType.DchgTempMaxT3:
                case ExportTitleType.DchgTempMinT3:
                case ExportTitleType.ChgTempMaxT4:
                case ExportTitleType.ChgTempMinT4:
                case ExportTitleType.DchgTempMaxT4:
                case ExportTitleType.DchgTempMinT4:
                    // All sixteen per-probe cycle temperatures are written as 0.
                    val = 0;
                    break;
                case ExportTitleType.Chg40SocVolt:
                    // The 40% SOC voltage is looked up through the file and then converted to the
                    // display voltage unit.
                    val = sysUnit.ToDisplayVolt(cycle.Get40VoltChg(_file));
                    break;
                case ExportTitleType.DChg40SocVolt:
                    val = sysUnit.ToDisplayVolt(cycle.Get40VoltDChg(_file));
                    break;
                case ExportTitleType.BeforeChgEndVolt:
                    // A NaN voltage here is shown as 0, not left empty.
                    val = cycle.ChgStepStartVolt.Equals(double.NaN) ? 0 : sysUnit.ToDisplayVolt(cycle.ChgStepStartVolt);
                    break;
                case ExportTitleType.ChgEndVolt:
                    // The charge end voltage is converted with no NaN check, unlike the
                    // start-voltage cases around it.
                    val = sysUnit.ToDisplayVolt(cycle.ChgEndVolt);
                    break;
                case ExportTitleType.BeforeDChgEndVolt:
                    // double.Equals, unlike ==, returns true when both values are NaN, which is
                    // why this test catches NaN.
                    val = cycle.DchgStepStartVolt.Equals(double.NaN) ? 0 : sysUnit.ToDisplayVolt(cycle.DchgStepStartVolt);
                    break;
                case ExportTitleType.DChgEndVolt:
                    val = sysUnit.ToDisplayVolt(cycle.DChgEndVolt);
                    break;
                case ExportTitleType.DchgFirstVolt:
                    // A NaN first voltage is written as 0.
                    val = cycle.DchgFirstVolt.Equals(double.NaN) ? 0 : sysUnit.ToDisplayVolt(cycle.DchgFirstVolt);
                    break;
                case ExportTitleType.DchgFirstCurr:
                    // A NaN first current is written as 0.
                    val = cycle.DChgStartCurr.Equals(double.NaN) ? 0 : sysUnit.ToDisplayCurr(cycle.DChgStartCurr);
                    break;
                // Start voltage in V times start current in A gives power in W, which is then
                // converted to the display unit. For example, 3.6 V × 2 A = 7.2 W.
                case ExportTitleType.DchgFirstPow:
                    {
                        double volt = SystemUnit.ToDisplayValue(cycle.DChgStartVolt, Unit.UnitIndex.VoltV);
                        double curr = SystemUnit.ToDisplayValue(cycle.DChgStartCurr, Unit.UnitIndex.CurrA);
                        // ToBaseValue turns the watts back into the base unit, so ToDisplayPow
                        // applies the configured power unit.
                        double startInfo = SystemUnit.ToBaseValue(volt * curr, Unit.UnitIndex.Pow1W);
                        val = sysUnit.ToDisplayPow(startInfo);
                        break;
                    }
            }
            return val;
        }
        /// <summary>
        /// Scans every record from startSeqID to endSeqID inclusive and reads the max and min aux
        /// pressure of each. A span of 10 to 12 reads three records.
        /// </summary>
        private void GetCycleMaxMinPressure(uint startSeqID, uint endSeqID, Common.Ndc.NdcFile ndcFile, ref double max, ref double min)
        {
            max = 0;
            min = 0;
            // A reversed span reads nothing and leaves both results at 0.
            if (startSeqID > endSeqID)
            {
                return;
            }
            // The end is inclusive, so a span with equal start and end reads one record.
            for (uint i = startSeqID; i <= endSeqID; i++)
            {
                double maxPressure = ndcFile.MaxAuxPress(i);
                double minPressure = ndcFile.MinAuxPress(i);
                if (maxPressure > max)
                {
                    max = maxPressure;
                }
                if (minPressure < min)
                {
                    min = minPressure;
                }
            }
        }
        /// <summary>
        /// This picks one field of the aux summary for the column. With no summary it returns 0.
        /// </summary>
        private double GetAuxValue(ReportBase.AuxStepParam auxStepData, ExportTitleType t)
        {
            // Stays 0 when no summary was found or the column type has no branch below.
            double val = 0;
            if (auxStepData != null)
            {
                // Voltage and temperature fields are picked by column type. Every aux column type
                // in the three per-aux arrays has a branch here.
                if (t == ExportTitleType.AuxMaxVolt)
                {
                    val = auxStepData.MaxVolt;
                }
                else if (t == ExportTitleType.AuxMinVolt)
                {
                    val = auxStepData.MinVolt;
                }
                else if (t == ExportTitleType.AuxStartVolt)
                {
                    val = auxStepData.StartVolt;
                }
                else if (t == ExportTitleType.AuxEndVolt)
                {
                    val = auxStepData.EndVolt;
                }
                else if (t == ExportTitleType.AuxStartTemp)
                {
                    val = auxStepData.StartTemp;
                }
                else if (t == ExportTitleType.AuxEndTemp)
                {
                    val = auxStepData.EndTemp;
                }
                else if (t == ExportTitleType.AuxChgMaxTemp)
                {
                    val = auxStepData.ChgMaxTemp;
                }
                else if (t == ExportTitleType.AuxChgMinTemp)
                {
                    val = auxStepData.ChgMinTemp;
                }
                else if (t == ExportTitleType.AuxDChgMaxTemp)
                {
                    val = auxStepData.DChgMaxTemp;
                }
                else if (t == ExportTitleType.AuxDChgMinTemp)
                {
                    val = auxStepData.DChgMinTemp;
                }
            }
            // double.MaxValue and double.MinValue are treated as "no sample" markers and shown as
            // 0.
            if (val == double.MaxValue || val == double.MinValue)
            {
                val = 0;
            }
            return val;
        }

        /// <summary>
        /// 设置工作簿一张sheet的内容
        /// </summary>
        private void OnWriteStepData(NPOIStream.CT_SheetData.EventWriteSheet e)
        {
            // Row 0 holds titles and rows from 1 hold one step each.
            StreamWriter sw = e.stream;
            int nRowIndex = 0;
            int nColIndex = 0;
            _btsExcel.AddRowHead(sw, nRowIndex, 0);
            // Titles come from _stepTitleTypes, the same array the data loop uses, so the aux
            // expansion matches.
            foreach (ExportTitleType item in _stepTitleTypes)
            {
                WriteSingleTitle(item, sw, nRowIndex, ref nColIndex, _listAuxDataType);
            }

            _btsExcel.AddRowTail(sw);

            // Default range when there is no channel. It affects style and decimal choice only.
            float fRange = 1000.0f;

            Channel chl = _testInfo.GetChl();
            if (chl != null)
            {
                fRange = chl.ChgParalRange;
            }

            // The previous step is kept because DCIR is computed from a pair of adjacent steps.
            // The first step of the sheet therefore shows a DCIR of 0.
            Common.Nda.Curve.StepParam lastStep = null;
            Dictionary<ExportTitleType, uint> dicSheetStyle = new Dictionary<ExportTitleType, uint>();
            // Steps are written cycle by cycle in list order, so the row count equals the total
            // number of steps over all cycles.
            foreach (var item in _listCycle)
            {
                foreach (var stepData in item.ListStep)
                {
                    _btsExcel.AddRowHead(sw, ++nRowIndex, 0);
                    nColIndex = 0;
                    // The aux summaries cover only this step's record span.
                    var dic = GetAuxData(stepData.StartSeqID, stepData.EndSeqID);
                    double maxAuxPress = 0.0f;
                    double minAuxPress = 0.0f;
                    // Each step's pressure range is computed once and passed in, rather than once
                    // per column as on the cycle sheet.
                    GetCycleMaxMinPressure(stepData.StartSeqID, stepData.EndSeqID, _file as Common.Ndc.NdcFile, ref maxAuxPress, ref minAuxPress);
                    // The step program entry is matched by StepID and supplies the set voltage,
                    // current and power. With no program or no match, those show 0.
                    Step curStep = GetStep();
                    StepItem stepItem = null;
                    if (stepData != null && curStep != null)
                    {
                        // The first program entry with a matching StepID is used. A later
                        // duplicate is ignored.
                        stepItem = curStep.ListStep.Where(item1 => item1.StepID == stepData.StepID).FirstOrDefault();
                    }
                    foreach (ExportTitleType ele in _stepTitleTypes)
                    {
                        // Cells come out in _stepTitleTypes order. The previous step goes in for
                        // DCIR, and the program entry for set values.
                        WriteSingleStepData(stepData, lastStep, ele, fRange, sw, nRowIndex, ref nColIndex, _listAuxDataType, dic, dicSheetStyle, stepItem, maxAuxPress, minAuxPress);
                    }
                    _btsExcel.AddRowTail(sw);
                    // lastStep carries over between cycles, so the first step of a cycle pairs
                    // with the last step of the one before it.
                    lastStep = stepData;
                    // The same 10 MiB flush limit as the other sheets.
                    if (e.stream.BaseStream.Length > 10485760)
                    {
                        ((NPOI.XSSF.UserModel.XSSFSheet)e.Sheet).FlushMemory(e.stream);
                    }
                }

            }
        }
        /// <summary>
        /// Writes the cell or cells for one step column and advances nColIndex by ref: six per aux
        /// ID group for the aux entry and one otherwise. curStep is the matching program entry, or
        /// null.
        /// </summary>
        private void WriteSingleStepData(Common.Nda.Curve.StepParam stepData, Common.Nda.Curve.StepParam lastStep, ExportTitleType t, float fRange, StreamWriter sw, int nRowIndex, ref int nColIndex,
            List<AuxDataTypeWithFlag> listAuxData, Dictionary<long, ReportBase.AuxStepParam> dicAuxStepData, Dictionary<ExportTitleType, uint> dicStyle, StepItem curStep, double maxAuxPress, double minAuxPress)
        {
            CT_Cell cellvalue = new CT_Cell();
            if (t == ExportTitleType.AuxStartEndTempVoltMaxMin)
            {
                // Aux groups are taken in the same first-seen order as the title row.
                foreach (var range in listAuxData.GroupBy(item => item.AuxID).ToList())
                {
                    foreach (var ele in _listStepAuxType)
                    {
                        Unit.type type = UnitType(ele);
                        AuxDataTypeWithFlag item = null;
                        foreach (AuxDataTypeWithFlag aux in range.ToList())
                        {
                            if (AuxDataType.UnitType(aux.AuxDataTypee) == type)
                            {
                                item = aux;
                                break;
                            }
                        }

                        {
                            // The style is cached per aux column type, so every group shares the
                            // first group's style.
                            Unit.UnitIndex unitIndex = _sysUnit.GetUnitIndex(type);
                            uint stylenum = 0u;
                            if (dicStyle.ContainsKey(ele))
                            {
                                stylenum = dicStyle[ele];
                            }
                            else
                            {
                                stylenum = _btsExcel.GetStyle(_sysUnit, unitIndex, fRange);
                                dicStyle[ele] = stylenum;
                            }

                            string numradio = _sysUnit.GetRadioStr(unitIndex, fRange);
                            if (string.IsNullOrWhiteSpace(numradio) && unitIndex > 0)
                            {
                                int nr = Unit.GetRadio(unitIndex, fRange);
                                numradio = nr.ToString();
                            }
                            ReportBase.AuxStepParam auxValue = null;
                            if (item != null)
                            {
                                // The same aux kinds as on the cycle sheet use the per-data-type
                                // sub-dictionary.
                                if (item.AuxDataTypee == AuxDataType.type.T1_T2_T3_T4 || item.AuxDataTypee == AuxDataType.type.Temp232 || item.AuxDataTypee == AuxDataType.type.Temp485Jt808
                                    || item.AuxDataTypee == AuxDataType.type.VoltJt808 || item.AuxDataTypee == AuxDataType.type.Volt485Jt808 || item.AuxDataTypee == AuxDataType.type.TempJt808)
                                {
                                    if (dicAuxStepData.ContainsKey(item.AuxID) && dicAuxStepData[item.AuxID].DicCustomValue.ContainsKey(item.NdcDataType))
                                    {
                                        auxValue = dicAuxStepData[item.AuxID].DicCustomValue[item.NdcDataType];
                                    }
                                }
                                else if (item.AuxDataTypee > AuxDataType.type.TypeCount)
                                {
                                    if (dicAuxStepData.ContainsKey(item.AuxKey))
                                    {
                                        auxValue = dicAuxStepData[item.AuxKey];
                                    }
                                }
                                else
                                {
                                    if (dicAuxStepData.ContainsKey(item.AuxID))
                                    {
                                        auxValue = dicAuxStepData[item.AuxID];
                                    }
                                }
                            }
                            // Missing summaries and "no sample" markers both give 0 here.
                            double value = GetAuxValue(auxValue, ele);
                            value = _sysUnit.ToDisplayValue(value, type);
                            value = _btsExcel.SetPointCount(value, numradio);
                            cellvalue = _btsExcel.GetCellValue(value);
                            if (unitIndex <= 0)
                            {
                                stylenum = cellvalue.s;
                            }
                            // Six cells per aux group, in _listStepAuxType order.
                            _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cellvalue.v, cellvalue.t, stylenum);
                        }
                    }
                }
            }
            else
            {
                // Single-column path: one cell for every non-aux step column.
                Unit.type type = UnitType(t);
                Unit.UnitIndex unitIndex = _sysUnit.GetUnitIndex(type);
                uint stylenum = 0u;
                if (dicStyle.ContainsKey(t))
                {
                    stylenum = dicStyle[t];
                }
                else
                {
                    stylenum = _btsExcel.GetStyle(_sysUnit, unitIndex, fRange);
                    dicStyle[t] = stylenum;
                }

                string numradio = _sysUnit.GetRadioStr(unitIndex, fRange);
                if (string.IsNullOrWhiteSpace(numradio) && unitIndex > 0)
                {
                    int nr = Unit.GetRadio(unitIndex, fRange);
                    numradio = nr.ToString();
                }
                // Step type is written as text. An unknown type is logged and still written as an
                // empty cell.
                if (t == ExportTitleType.StepType)
                {
                    string str = StepTypeText(stepData.StepTypee);
                    if (string.IsNullOrWhiteSpace(str))
                    {
                        var err = string.Format("导出遇到未定义工步类型:{0}", stepData.StepTypee);
                        LogFile.LogErr(err);
                    }
                    cellvalue = _btsExcel.GetCellValue(str);
                }
                else if (t == ExportTitleType.StepTime)
                {
                    // TestTime is the time within the step.
                    double val = stepData.TestTime;
                    // When single-step time display is off, the step time includes the total time
                    // of all earlier steps, giving an elapsed time since the start of the test.
                    if (!_sysDA.IsDisplaySignelStepTime)
                    {
                        val += stepData.LastStepTotalTime;
                    }
                    // Ms and Ms1 give duration text, and other time units give a rounded number.
                    if (unitIndex == Unit.UnitIndex.Ms || unitIndex == Unit.UnitIndex.Ms1)
                    {
                        string valStr = _sysUnit.ToDisplayValueStr(val, Unit.type.Time1);
                        cellvalue = _btsExcel.GetCellValue(valStr);
                    }
                    else
                    {
                        double valueD = _sysUnit.ToDisplayValue(val, Unit.type.Time1);
                        valueD = _btsExcel.SetPointCount(valueD, numradio);
                        cellvalue = _btsExcel.GetCellValue(valueD);
                    }

                }
                else if (t == ExportTitleType.StartAbsTime)
                {
                    // Absolute times are written as date-time text with the date-time style.
                    string str = _sysUnit.ToAbsTimeStr(stepData.StartATime, Unit.type.DateTime);
                    cellvalue = _btsExcel.GetCellValue(str);
                    stylenum = _styleDetailDateTime;
                }
                else if (t == ExportTitleType.EndAbsTime)
                {
                    string str = _sysUnit.ToAbsTimeStr(stepData.EndATime, Unit.type.DateTime);
                    cellvalue = _btsExcel.GetCellValue(str);
                    stylenum = _styleDetailDateTime;
                }
                else if (t == ExportTitleType.ExpansionForceMax)
                {
                    // Pressure values are converted but not rounded.
                    double val = _sysUnit.ToDisplayValue(maxAuxPress, Unit.type.PressForce);
                    cellvalue = _btsExcel.GetCellValue(val);
                }
                else if (t == ExportTitleType.ExpansionForceMin)
                {
                    double val = _sysUnit.ToDisplayValue(minAuxPress, Unit.type.PressForce);
                    cellvalue = _btsExcel.GetCellValue(val);
                }
                else if (t == ExportTitleType.DCIR)
                {
                    double value = 0;
                    if (lastStep != null)
                    {
                        // GetDcirConfig is called twice, once for each DCIR point setting.
                        value = DcirCalculation.MackSingleDcir(_file, lastStep, stepData, GetDcirConfig().Dcr1, GetDcirConfig().Dcr2, GetStep()).DCIR;
                    }
                    // A DCIR of 0, as on the sheet's first row, is still converted and written as
                    // 0.
                    double valueD = _sysUnit.ToDisplayValue(value, Unit.type.Ohm);
                    valueD = _btsExcel.SetPointCount(valueD, numradio);
                    cellvalue = _btsExcel.GetCellValue(valueD);
                }
                else
                {
                    // All other columns go through GetStepDisplayValue, which returns display-unit
                    // values or 0.
                    double value = GetStepDisplayValue(stepData, t, _sysUnit, _testInfo.GetNdaxConfig(), curStep);
                    value = _btsExcel.SetPointCount(value, numradio);
                    cellvalue = _btsExcel.GetCellValue(value);
                }

                // This runs after every branch, so a column without a unit index gets the style
                // from GetCellValue even when a branch chose a style.
                if (unitIndex <= 0)
                {
                    stylenum = cellvalue.s;
                }
                _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cellvalue.v, cellvalue.t, stylenum);
            }

        }
        /// <summary>
        /// Returns the step's value for column t in display units. Cap and Eng delegate to the
        /// charge or discharge column by step type, and any member not handled returns 0.
        /// </summary>
        private double GetStepDisplayValue(Common.Nda.Curve.StepParam stepData, ExportTitleType t, SystemUnit sysUnit, XmlNdaxConfig config, StepItem curStep = null)
        {
            double val = 0;
            Unit.type type = UnitType(t);
            switch (t)
            {
                case ExportTitleType.CycleID:
                    // IDs are returned as-is, with no conversion.
                    val = stepData.CycleID;
                    break;
                case ExportTitleType.StepID:
                    val = stepData.StepID;
                    break;
                case ExportTitleType.StepIndex:
                    val = stepData.StepIndex;
                    break;
                case ExportTitleType.Cap:
                    // Cap takes the charge value for charge steps and the discharge value for
                    // discharge steps. Other steps get charge minus discharge, so 2 charged and
                    // 0.5 discharged shows 1.5.
                    if (Common.StepType.IsCharge(stepData.StepTypee))
                    {
                        // The recursion is one level deep, because the ChgCap case does not
                        // recurse.
                        return GetStepDisplayValue(stepData, ExportTitleType.ChgCap, sysUnit, config, curStep);
                    }
                    else if (Common.StepType.IsDisCharge(stepData.StepTypee))
                    {
                        return GetStepDisplayValue(stepData, ExportTitleType.DChgCap, sysUnit, config, curStep);
                    }
                    else
                    {
                        val = sysUnit.ToDisplayValue(stepData.CCap - stepData.DCap, type);
                    }

                    break;
                case ExportTitleType.ChgCap:
                    val = sysUnit.ToDisplayValue(stepData.CCap, type);
                    break;
                case ExportTitleType.DChgCap:
                    val = sysUnit.ToDisplayValue(stepData.DCap, type);
                    break;
                // NetDCap is read straight from the step.
                case ExportTitleType.NetDchgCap:
                    val = sysUnit.ToDisplayValue(stepData.NetDCap, type);
                    break;
                case ExportTitleType.Eng:
                    // Same rule as Cap. A rest step with 5 Wh charged and 2 Wh discharged shows 3
                    // Wh.
                    if (Common.StepType.IsCharge(stepData.StepTypee))
                    {
                        return GetStepDisplayValue(stepData, ExportTitleType.ChgEng, sysUnit, config, curStep);
                    }
                    else if (Common.StepType.IsDisCharge(stepData.StepTypee))
                    {
                        return GetStepDisplayValue(stepData, ExportTitleType.DChgEng, sysUnit, config, curStep);
                    }
                    else
                    {
                        val = sysUnit.ToDisplayValue(stepData.CEng - stepData.DEng, type);
                    }

                    break;
                case ExportTitleType.ChgEng:
                    val = sysUnit.ToDisplayValue(stepData.CEng, type);
                    break;
                case ExportTitleType.DChgEng:
                    val = sysUnit.ToDisplayValue(stepData.DEng, type);
                    break;
                case ExportTitleType.NetDchgEng:
                    val = sysUnit.ToDisplayValue(stepData.NetDEng, type);
                    break;
                case ExportTitleType.StartVolt:
                    val = sysUnit.ToDisplayValue(stepData.StartVolt, type);
                    break;
                case ExportTitleType.EndVolt:
                    val = sysUnit.ToDisplayValue(stepData.EndVolt, type);
                    break;
                // Set voltage comes from the program entry's limit text. A missing entry or an
                // empty limit gives 0.
                case ExportTitleType.SetVolt:
                    double setVal = 0;
                    if (curStep != null)
                    {
                        if (!string.IsNullOrEmpty(curStep.Limit.limitVolt))
                        {
                            // The limit text is converted to the display voltage unit.
                            setVal = sysUnit.ToDisplayValue(curStep.Limit.limitVolt, Unit.type.Volt);
                        }
                    }
                    val = setVal;
                    break;
                case ExportTitleType.ChgPlatVolt:
                    {
                        // Plateau voltage is energy in Wh over capacity in Ah, given in V. For
                        // example, 37 Wh / 10 Ah = 3.7 V. A zero capacity gives 0 and avoids a
                        // division by zero.
                        double eng = SystemUnit.ToDisplayValue(stepData.CEng, Unit.UnitIndex.EngW);
                        double cap = SystemUnit.ToDisplayValue(stepData.CCap, Unit.UnitIndex.CapA);
                        if (cap == 0)
                        {
                            val = 0;
                        }
                        else
                        {
                            // ToBaseValue turns volts back into the base unit so the display
                            // conversion applies the configured voltage unit.
                            double valVal = SystemUnit.ToBaseValue(Math.Abs(eng / cap), Unit.UnitIndex.VoltV);
                            val = sysUnit.ToDisplayValue(valVal, type);
                        }
                    }
                    break;
                // Math.Abs keeps the result positive. A discharge of -37 Wh over 10 Ah still gives
                // 3.7 V.
                case ExportTitleType.DChgPlatVolt:
                    {
                        double eng = SystemUnit.ToDisplayValue(stepData.DEng, Unit.UnitIndex.EngW);
                        double cap = SystemUnit.ToDisplayValue(stepData.DCap, Unit.UnitIndex.CapA);
                        if (cap == 0)
                        {
                            val = 0;
                        }
                        else
                        {
                            double valVal = SystemUnit.ToBaseValue(Math.Abs(eng / cap), Unit.UnitIndex.VoltV);
                            val = sysUnit.ToDisplayValue(valVal, type);
                        }
                    }
                    break;
                case ExportTitleType.StartCurr:
                    val = sysUnit.ToDisplayValue(stepData.StartCurr, type);
                    break;
                case ExportTitleType.EndCurr:
                    val = sysUnit.ToDisplayValue(stepData.EndCurr, type);
                    break;
                // Set current follows the same rule as set voltage, using limitCurr.
                case ExportTitleType.SetCurr:
                    double setVal1 = 0;
                    if (curStep != null)
                    {
                        if (!string.IsNullOrEmpty(curStep.Limit.limitCurr))
                        {
                            setVal1 = sysUnit.ToDisplayValue(curStep.Limit.limitCurr, Unit.type.Curr);
                        }
                    }
                    val = setVal1;
                    break;
                case ExportTitleType.EndPow:
                    val = sysUnit.ToDisplayValue(stepData.EndPow, type);
                    break;
                // Set power follows the same rule, using limitPow.
                case ExportTitleType.SetPow:
                    double setVal2 = 0;
                    if (curStep != null)
                    {
                        if (!string.IsNullOrEmpty(curStep.Limit.limitPow))
                        {
                            setVal2 = sysUnit.ToDisplayValue(curStep.Limit.limitPow, Unit.type.Pow);
                        }
                    }
                    val = setVal2;
                    break;
                case ExportTitleType.StartTempT1:
                case ExportTitleType.EndTempT1:
                case ExportTitleType.StartTempT2:
                case ExportTitleType.EndTempT2:
                case ExportTitleType.StartTempT3:
                case ExportTitleType.EndTempT3:
                case ExportTitleType.StartTempT4:
                case ExportTitleType.EndTempT4:
                    // The T1 to T4 columns are always written as 0.
                    val = 0;
                    break;
                case ExportTitleType.StepType:
                case ExportTitleType.StepTime:
                case ExportTitleType.StartAbsTime:
                case ExportTitleType.EndAbsTime:
                case ExportTitleType.DCIR:
                // These columns are handled by WriteSingleStepData before this method is reached.
                // Any that arrive here give 0.
                default:
                    break;
            }
            return val;
        }


        /// <summary>
        ///  设置工作簿一张sheet的内容
        /// </summary>
        private void OnWriteRecordData(NPOIStream.CT_SheetData.EventWriteSheet e)
        {
            // Row 0 holds titles. Each later row is one record of this workbook's slice, unless
            // the record fails to read.
            StreamWriter sw = e.stream;
            CT_Cell cellvalue = new CT_Cell();
            int nRowIndex = 0;
            int nColIndex = 0;
            _btsExcel.AddRowHead(sw, nRowIndex, 0);
            // The record titles follow the same array as the data loop, including the aux
            // expansion.
            foreach (ExportTitleType item in _recordTitleTypes)
            {
                WriteSingleTitle(item, sw, nRowIndex, ref nColIndex, _listAuxDataType);
            }

            _btsExcel.AddRowTail(sw);

            // Each workbook holds one ExcelMaxRow-sized slice of records, and _workBookIndex picks
            // the slice. For example, with ExcelMaxRow 100000, workbook 0 starts at 0, workbook 1
            // at 100000 and workbook 2 at 200000.
            uint beginSeqId = (uint)(_workBookIndex * _sysDA.ExcelMaxRow);
            // DetailBeginSeqId is the loop counter and beginSeqId stays fixed for progress.
            uint DetailBeginSeqId = beginSeqId;
            // The end is exclusive, so a full slice writes exactly ExcelMaxRow records.
            uint detailEndSeqId = DetailBeginSeqId + (uint)_sysDA.ExcelMaxRow;
            // A single workbook of 500 records with 100000 per sheet gives end 0 + 500 = 500.
            if (detailEndSeqId > _file.DataCount())
            {
                // The last slice is cut to the leftover count. With 250000 records and 100000 per
                // workbook, workbook 2 ends at 200000 + 50000.
                detailEndSeqId = DetailBeginSeqId + _file.DataCount() % (uint)_sysDA.ExcelMaxRow;
            }
            // lastFile is created lazily on the first pass and then reused as the previous-record
            // copy.
            IBTSFile lastFile = null;
            // The file is positioned on the record just before the slice, so the first pass of the
            // loop can clone it into lastFile. dQ/dV for the first exported row then has a
            // previous record to compare against.
            if (DetailBeginSeqId > 1)
            {
                _file.Seek(0, DetailBeginSeqId - 1);
            }
            else
            {
                // Slices starting at 0 or 1 position on record 1.
                _file.Seek(0, 1);
            }
            Dictionary<ExportTitleType, uint> dicSheetStyle = new Dictionary<ExportTitleType, uint>();
            Channel chl = _testInfo.GetChl();
            // One pass per record of the slice. A pass may write no row if the record fails to
            // read.
            for (; DetailBeginSeqId < detailEndSeqId; DetailBeginSeqId++)
            {
                // lastFile holds the previous record. GetDQDV reads it together with the current
                // one, so it must be captured before the Seek below moves _file on.
                if (null == lastFile)
                {
                    // The first pass makes the copy from the record positioned above.
                    lastFile = _file.Clone();
                }
                else if (lastFile.SeqID() != _file.SeqID() && 0 == _file.CurrAuxKey())
                {
                    _file.Clone(lastFile);
                }
                // The record read for output row DetailBeginSeqId is DetailBeginSeqId + 1, so the
                // loop counter is one below the record ID.
                _file.Seek(0, DetailBeginSeqId + 1);

                // Records that fail to read are skipped without writing a row, so sheet row
                // numbers are not tied to record IDs.
                if (!_file.IsOK())
                {
                    continue;
                }

                // Row numbers count written rows only.
                _btsExcel.AddRowHead(sw, ++nRowIndex, 0);
                nColIndex = 0;
                // Range comes from the record's own step. When that is zero, the channel's charge
                // range is used instead.
                float fRange = _file.CurStepRangeF();
                if (BTS.IsZero(fRange) && chl != null)
                {
                    fRange = chl.ChgParalRange;
                }
                foreach (ExportTitleType ele in _recordTitleTypes)
                {
                    // The unit index is taken from the column's unit type.
                    Unit.UnitIndex unitIndex = _sysUnit.GetUnitIndex(UnitType(ele));
                    uint stylenum = 0u;
                    // Styles are cached per column for the whole sheet. The first row's fRange
                    // decides the style for every later row, even if a later step has a different
                    // range.
                    if (dicSheetStyle.ContainsKey(ele))
                    {
                        stylenum = dicSheetStyle[ele];
                    }
                    else
                    {
                        stylenum = _btsExcel.GetStyle(_sysUnit, unitIndex, fRange);
                        dicSheetStyle[ele] = stylenum;
                    }
                    // Columns without a unit index get style 0 here. The branches below may still
                    // replace it.
                    if (unitIndex <= 0)
                    {
                        // Style 0 for unit-less columns is a default. AbsTime and RelativeTime set
                        // their own below.
                        stylenum = 0;
                    }

                    // The decimal count uses this row's range, so it can change from row to row,
                    // unlike the cached style.
                    string numradio = _sysUnit.GetRadioStr(unitIndex, fRange);
                    if (string.IsNullOrWhiteSpace(numradio) && unitIndex > 0)
                    {
                        int nr = Unit.GetRadio(unitIndex, fRange);
                        numradio = nr.ToString();
                    }

                    // This one title entry expands into two cells (temperature, voltage) per aux
                    // ID group. The column count therefore grows with the number of distinct aux
                    // IDs, matching WriteSingleTitle.
                    if (ele == ExportTitleType.AuxTempVolt)
                    {
                        // Groups are visited in first-seen order, matching WriteSingleTitle's
                        // record titles.
                        foreach (var range in _listAuxDataType.GroupBy(item => item.AuxID).ToList())
                        {
                            foreach (var item in _listRecordAuxType)
                            {
                                // The column's unit type picks the group's first channel of the
                                // same type.
                                Unit.type type = UnitType(item);
                                AuxDataTypeWithFlag auxItem = null;
                                foreach (AuxDataTypeWithFlag aux in range.ToList())
                                {
                                    if (AuxDataType.UnitType(aux.AuxDataTypee) == type)
                                    {
                                        auxItem = aux;
                                        break;
                                    }
                                }

                                double value = 0;

                                if (auxItem != null)
                                {
                                    // This seeks the aux channel at the same record, which moves
                                    // _file off the main key. That is why the clone at the end of
                                    // the row and the aux-key check above are needed.
                                    _file.Seek(auxItem.AuxKey, DetailBeginSeqId + 1);
                                    // The value is read for the aux channel's data type. With no
                                    // matching channel the cell stays 0.
                                    value = Common.Nda.Curve.GetAuxValue(_file, auxItem.AuxDataTypee, auxItem.NdcDataType);
                                }
                                // unitIndex is reassigned for each aux column. The row-level value
                                // is not used again for this column.
                                unitIndex = _sysUnit.GetUnitIndex(type);
                                // An aux value uses the range of the step it is read in when one
                                // is available. Otherwise it keeps the range chosen for the row.
                                if (!BTS.IsZero(_file.CurStepRangeF()))
                                {
                                    fRange = _file.CurStepRangeF();
                                }

                                // Aux styles are not cached: GetStyle runs for every aux cell with
                                // the range found above.
                                stylenum = _btsExcel.GetStyle(_sysUnit, unitIndex, fRange);

                                // Undefine skips conversion and keeps the raw value.
                                if (unitIndex != Unit.UnitIndex.Undefine)
                                {
                                    value = SystemUnit.ToDisplayValue(value, unitIndex);
                                }

                                numradio = _sysUnit.GetRadioStr(unitIndex, fRange);
                                if (string.IsNullOrWhiteSpace(numradio) && unitIndex > 0)
                                {
                                    numradio = Unit.GetRadio(unitIndex, fRange).ToString();
                                }
                                value = _btsExcel.SetPointCount(value, numradio);
                                cellvalue = _btsExcel.GetCellValue(value);

                                if (unitIndex <= 0)
                                {
                                    stylenum = cellvalue.s;
                                }
                                _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cellvalue.v, cellvalue.t, stylenum);
                            }
                        }
                    }
                    else
                    {
                        // Absolute time is written as date-time text.
                        if (ele == ExportTitleType.AbsTime)
                        {
                            string str = _sysUnit.ToAbsTimeStr(_file.ATime(), Unit.type.DateTime);
                            cellvalue = _btsExcel.GetCellValue(str);
                            stylenum = _styleDetailDateTime;
                        }
                        else if (ele == ExportTitleType.StepType)
                        {
                            // The record's step type code is converted to text. An unknown type
                            // writes an empty cell without logging.
                            string str = StepTypeText((StepType.type)_file.StepType());
                            cellvalue = _btsExcel.GetCellValue(str);
                        }
                        else if (ele == ExportTitleType.SetVolt)
                        {
                            // Set values are filled in only for charge or discharge steps whose
                            // step ID is found in the step program. Every other row shows 0.
                            Common.Nda.Curve.StepParam step = LookForStep(_file.SeqID());
                            Step curStep = GetStep();
                            double setVal = 0;
                            if (step != null && curStep != null && StepType.IsChargeOrDisCharge(step.StepTypee))
                            {
                                StepItem curStepItem = null;
                                curStepItem = curStep.ListStep.Where(item1 => item1.StepID == step.StepID).FirstOrDefault();
                                if (curStepItem != null)
                                {
                                    // The limit text is converted with this column's unit index.
                                    setVal = SystemUnit.ToDisplayValue(curStepItem.Limit.limitVolt, unitIndex);
                                }
                            }
                            setVal = _btsExcel.SetPointCount(setVal, numradio);
                            cellvalue = _btsExcel.GetCellValue(setVal);
                        }
                        else if (ele == ExportTitleType.SetCurr)
                        {
                            Common.Nda.Curve.StepParam step = LookForStep(_file.SeqID());
                            Step curStep = GetStep();
                            double setVal = 0;
                            if (step != null && curStep != null && StepType.IsChargeOrDisCharge(step.StepTypee))
                            {
                                StepItem curStepItem = null;
                                curStepItem = curStep.ListStep.Where(item1 => item1.StepID == step.StepID).FirstOrDefault();
                                if (curStepItem != null)
                                {
                                    // Set current follows the same rule as set voltage.
                                    setVal = SystemUnit.ToDisplayValue(curStepItem.Limit.limitCurr, unitIndex);
                                }
                            }
                            setVal = _btsExcel.SetPointCount(setVal, numradio);
                            cellvalue = _btsExcel.GetCellValue(setVal);
                        }
                        else if (ele == ExportTitleType.SetPow)
                        {
                            Common.Nda.Curve.StepParam step = LookForStep(_file.SeqID());
                            Step curStep = GetStep();
                            double setVal = 0;
                            if (step != null && curStep != null && StepType.IsChargeOrDisCharge(step.StepTypee))
                            {
                                StepItem curStepItem = null;
                                curStepItem = curStep.ListStep.Where(item1 => item1.StepID == step.StepID).FirstOrDefault();
                                if (curStepItem != null)
                                {
                                    // Set power follows the same rule.
                                    setVal = SystemUnit.ToDisplayValue(curStepItem.Limit.limitPow, unitIndex);
                                }
                            }
                            setVal = _btsExcel.SetPointCount(setVal, numradio);
                            cellvalue = _btsExcel.GetCellValue(setVal);
                        }
                        else if (ele == ExportTitleType.RelativeTime)
                        {
                            // Relative time is shown as time since the test start: the record's
                            // in-step time plus the total time of all earlier steps. Shown in ms,
                            // a record 5000 ms into a step that began after 60000 ms reads 65000
                            // ms.
                            ulong value = _file.TestTime();

                            Common.Nda.Curve.StepParam step = LookForStep(_file.SeqID());
                            if (step != null)
                            {
                                value += (ulong)step.LastStepTotalTime;
                            }

                            // Ms and Ms1 are written as duration text with [hh]:mm:ss styles, so
                            // hours can go past 24. Other units are written as plain numbers.
                            if (unitIndex == Unit.UnitIndex.Ms)
                            {
                                // The whole-second duration style.
                                stylenum = this._styleDetailTime;
                                string str = SystemUnit.ToDisplayValueStr((float)value, unitIndex, fRange);
                                cellvalue = _btsExcel.GetCellValue(str);
                            }
                            else if (unitIndex == Unit.UnitIndex.Ms1)
                            {
                                // The millisecond duration style.
                                stylenum = this._styleDetailTimeMs;
                                string str = SystemUnit.ToDisplayValueStr((float)value, unitIndex, fRange);
                                cellvalue = _btsExcel.GetCellValue(str);
                            }
                            else
                            {
                                // Other units are written as numbers with no rounding.
                                double valueD = SystemUnit.ToDisplayValue((float)value, unitIndex);
                                cellvalue = _btsExcel.GetCellValue(valueD);
                            }
                        }
                        else if (ele == ExportTitleType.DQDV)
                        {
                            // dQ/dV compares the current record with lastFile, so row order and
                            // the copy at the end of each row matter.
                            double vall = Common.Nda.Curve.GetDQDV(_file, lastFile, _testInfo.GetNdaxConfig(), null);
                            // dQ/dV is always rounded to 4 decimals, whatever the unit settings
                            // say.
                            numradio = "4";
                            vall = _btsExcel.SetPointCount(vall, numradio);
                            cellvalue = _btsExcel.GetCellValue(vall);
                        }
                        else
                        {
                            // The remaining columns come from GetRecordDisplayValue, then are
                            // rounded to numradio.
                            double value = GetRecordDisplayValue(_file, ele, _sysUnit);
                            value = _btsExcel.SetPointCount(value, numradio);
                            cellvalue = _btsExcel.GetCellValue(value);
                        }
                        // One cell per non-aux record column.
                        _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cellvalue.v, cellvalue.t, stylenum);
                    }

                }
                // The current record is copied into lastFile after every written row. The next
                // row's dQ/dV then compares against it.
                if (0 != _file.CurrAuxKey())
                {
                    // After aux reads, _file goes back to the main record so that lastFile copies
                    // the main channel.
                    _file.Seek(0, DetailBeginSeqId + 1);
                }
                // lastFile now holds this record for the next row's dQ/dV.
                _file.Clone(lastFile);
                _btsExcel.AddRowTail(sw);
                // Progress is reported within this workbook's slice, as 1-based done and total
                // counts.
                if (_currProgress != null)
                    _currProgress.UpdateProgress(DetailBeginSeqId - beginSeqId + 1, detailEndSeqId - beginSeqId + 1);
                // Once the part stream passes 10485760 bytes (10 MiB), the buffered rows are
                // flushed to keep memory bounded. The same limit is used on every sheet.
                if (e.stream.BaseStream.Length > 10485760)
                {
                    ((NPOI.XSSF.UserModel.XSSFSheet)e.Sheet).FlushMemory(e.stream);
                }
            }
        }

        /// <summary>
        /// Reads one record column from the file at its current position. IDs are raw values,
        /// accumulated and aux values are converted to display units, and anything not handled
        /// gives 0.
        /// </summary>
        private double GetRecordDisplayValue(Common.Nda.IBTSFile file, ExportTitleType t, SystemUnit sysUnit)
        {
            double val = 0;
            Unit.type type = UnitType(t);
            switch (t)
            {
                case ExportTitleType.RecordID:
                    // SeqID is the record's sequence ID, the same value the loop seeks to.
                    val = file.SeqID();
                    break;
                case ExportTitleType.StepID:
                    val = file.StepID();
                    break;
                case ExportTitleType.CycleID:
                    val = file.CycleID();
                    break;
                case ExportTitleType.CycleIndex:
                    // CycleIndex gives the same file cycle ID as CycleID.
                    val = file.CycleID();
                    break;
                case ExportTitleType.ActualVolt:
                    // sysUnit is passed into the file method, and no further conversion follows
                    // here.
                    val = file.Volt(sysUnit);
                    break;
                case ExportTitleType.ActualCurr:
                    val = file.Curr(sysUnit);
                    break;
                case ExportTitleType.ActualPow:
                    val = file.Pow(sysUnit);
                    break;
                case ExportTitleType.Cap:
                    val = file.Cap(sysUnit);
                    break;
                case ExportTitleType.Eng:
                    val = file.Eng(sysUnit);
                    break;
                case ExportTitleType.T1:
                case ExportTitleType.T2:
                case ExportTitleType.T3:
                case ExportTitleType.T4:
                    // T1 to T4 are written as 0.
                    val = 0;
                    break;
                case ExportTitleType.AccChgCap:
                    // Accumulated totals cast the file to NdcFile, so this sheet needs an NdcFile.
                    val = ((Common.Ndc.NdcFile)file).TotalCCapF();
                    // Accumulated totals are converted to display capacity or energy.
                    val = sysUnit.ToDisplayCap(val);
                    break;
                case ExportTitleType.AccDChgCap:
                    val = ((Common.Ndc.NdcFile)file).TotalDCapF();
                    val = sysUnit.ToDisplayCap(val);
                    break;
                case ExportTitleType.AccChgEng:
                    val = ((Common.Ndc.NdcFile)file).TotalCEngF();
                    val = sysUnit.ToDisplayEng(val);
                    break;
                case ExportTitleType.AccDChgEng:
                    val = ((Common.Ndc.NdcFile)file).TotalDEngF();
                    val = sysUnit.ToDisplayEng(val);
                    break;
                case ExportTitleType.AvgAuxVolt:
                    // Aux averages and extremes are looked up by the record's sequence ID and
                    // converted with the column unit.
                    val = file.AvgAuxVolt(file.SeqID());
                    val = sysUnit.ToDisplayValue(val, type);
                    break;
                case ExportTitleType.BatteryMaxTemp:
                    val = file.MaxAuxTemp(file.SeqID());
                    val = sysUnit.ToDisplayValue(val, type);
                    break;
                case ExportTitleType.BatteryMinTemp:
                    val = file.MinAuxTemp(file.SeqID());
                    val = sysUnit.ToDisplayValue(val, type);
                    break;
                case ExportTitleType.BatteryAvgTemp:
                    val = file.AvgAuxTemp(file.SeqID());
                    val = sysUnit.ToDisplayValue(val, type);
                    break;
                case ExportTitleType.PressData:
                    // Pressure is written as 0 on this sheet.
                    val = 0;
                    break;
                case ExportTitleType.ZwjRecordID:
                    // The same value as RecordID.
                    val = file.SeqID();
                    break;
                default:
                    break;
            }
            return val;
        }

        private void OnWriteLogData(NPOIStream.CT_SheetData.EventWriteSheet e)
        {
            StreamWriter sw = e.stream;
            CT_Cell cellvalue = new CT_Cell();
            int nRowIndex = 0;
            int nColIndex = 0;

            // Log titles use the shared title writer, so they get unit suffixes where applicable,
            // such as none for Date.
            _btsExcel.AddRowHead(sw, nRowIndex, 0);
            foreach (ExportTitleType item in _logTitleTypes)
            {
                WriteSingleTitle(item, sw, nRowIndex, ref nColIndex, _listAuxDataType);
            }
            _btsExcel.AddRowTail(sw);
            // The Index column counts written log rows, starting at 1.
            int index = 1;
            // One row is written per device log entry. The Index column counts from 1 in log
            // order.
            var listLogData = Common.Ndc.NdcFile.GetAllLogData(_file);
            foreach (LogData log in listLogData)
            {
                string des = string.Empty;
                // eventid is the log code used to look up text in the tables below.
                var eventid = log.LogCode;
                // Log text comes from one of three tables, chosen by record format. An unknown
                // code is written as an "undefined" label with the code.
                if (NdcDefine.IsPlus(log.NdcVersion))
                {
                    if (DevLog.GetInstance().DicLogsPlus.ContainsKey(log.LogCode))
                    {
                        DevLog.GetInstance().DicLogsPlus[log.LogCode].LogLeaverStr();
                        // Plus-format logs take up to five values into the text.
                        des = DevLog.GetInstance().DicLogsPlus[eventid].Text(eventid, _language, log.Value1, log.Value2, log.Value3, log.Value4, log.Value5, Common.SystemSet.StartMode.Normal);
                        DevLog.GetInstance().DicLogsPlus[eventid].DetailTextPlus(eventid, _language, (double)log.Value1, (double)log.Value2, (double)log.Value3, (double)log.Value4, (double)log.Value5, log.SignalName, log.FunName, log.ListReuse);
                        DevLog.GetInstance().DicLogsPlus[eventid].LogContentText(_language);
                    }
                    else
                    {
                        // Plus-format unknown codes show the decimal code, while the other formats
                        // show hex. Code 255 gives "…：255" here and "…：0xFF" below.
                        des = string.Format("{0}：{1}", Resource.undefineLog, eventid);
                    }
                }
                else if (_file.Is9s())
                {
                    if (DevLog.GetInstance().DicLogs9.ContainsKey(log.LogCode))
                    {
                        DevLog.GetInstance().DicLogs9[log.LogCode].LogLeaverStr();
                        // 9s-format text needs only the language.
                        des = DevLog.GetInstance().DicLogs9[eventid].Text(_language);
                    }
                    else
                    {
                        des = string.Format("{0}：0x{1:X}", Resource.undefineLog, eventid);
                    }
                }
                else
                {
                    if (DevLog.GetInstance().DicLogs.ContainsKey(log.LogCode))
                    {
                        DevLog.GetInstance().DicLogs[log.LogCode].LogLeaverStr();
                        des = DevLog.GetInstance().DicLogs[eventid].Text(eventid, _language, log.CEng, log.DEng, log.Volt, log.Curr, true, WorkType.type._100_Condition, Common.SystemSet.StartMode.Normal);
                        DevLog.GetInstance().DicLogs[eventid].DetailText(eventid, _language, log.WorkType, log.CCap, log.DCap, log.CEng, log.DEng, log.SignalName, log.FunName, log.ListReuse);
                        DevLog.GetInstance().DicLogs[eventid].LogContentText(_language);
                    }
                    else if (_file != null && _file is Common.Ndc.NdcFile && ((Common.Ndc.NdcFile)_file).Smbus.Exists(log.LogCode))
                    {
                        des = ((Common.Ndc.NdcFile)_file).SmbusStingValue(log.LogCode, log.RealID);
                    }
                    else
                    {
                        des = string.Format("{0}：0x{1:X}", Resource.undefineLog, eventid);
                    }
                }

                _btsExcel.AddRowHead(sw, ++nRowIndex, 0);
                nColIndex = 0;
                // stylenum is reset for each row. Every column branch below sets its own.
                uint stylenum = 0;
                // The file is moved to the log's record so that the cycle, step and step-type
                // columns describe where the log happened.
                _file.Seek(0, log.SeqID);
                foreach (ExportTitleType ele in _logTitleTypes)
                {

                    if (ele == ExportTitleType.Index)
                    {
                        // Post-increment writes the current index, then counts it.
                        cellvalue = _btsExcel.GetCellValue(index++);
                        stylenum = _btsExcel.Style0;
                    }
                    else if (ele == ExportTitleType.CycleIndex)
                    {
                        cellvalue = _btsExcel.GetCellValue(_file.CycleID());
                        stylenum = _btsExcel.Style0;
                    }
                    else if (ele == ExportTitleType.StepID)
                    {
                        cellvalue = _btsExcel.GetCellValue(_file.StepID());
                        stylenum = _btsExcel.Style0;
                    }
                    else if (ele == ExportTitleType.RecordID)
                    {
                        cellvalue = _btsExcel.GetCellValue(_file.SeqID());
                        stylenum = _btsExcel.Style0;
                    }
                    else if (ele == ExportTitleType.StepType)
                    {
                        string str = StepTypeText((StepType.type)_file.StepType());
                        if (string.IsNullOrWhiteSpace(str))
                        {
                            var err = string.Format("导出遇到未定义工步类型:{0}", _file.StepType());
                            LogFile.LogErr(err);
                        }
                        cellvalue = _btsExcel.GetCellValue(str);
                        stylenum = this._btsExcel.StyleStrLeft;
                    }
                    else if (ele == ExportTitleType.Date)
                    {
                        // Log time comes from the log entry, not the record.
                        string str = _sysUnit.ToAbsTimeStr(log.Time, Unit.type.DateTime);
                        cellvalue = _btsExcel.GetCellValue(str);
                        stylenum = this._styleDetailDateTime;
                    }
                    else if (ele == ExportTitleType.Content)
                    {
                        cellvalue = _btsExcel.GetCellValue(des);
                        stylenum = this._btsExcel.StyleStrLeft;
                    }
                    // One cell per log column. Seven cells per row.
                    _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cellvalue.v, cellvalue.t, stylenum);
                }
                _btsExcel.AddRowTail(sw);

                if (e.stream.BaseStream.Length > 10485760)
                {
                    ((NPOI.XSSF.UserModel.XSSFSheet)e.Sheet).FlushMemory(e.stream);
                }
            }

        }

        private void OnWriteStepInfo(NPOIStream.CT_SheetData.EventWriteSheet e)
        {
            // Row 0 holds the six headers and rows from 1 hold one step each.
            StreamWriter sw = e.stream;
            CT_Cell cellvalue = new CT_Cell();
            int nRowIndex = 0;
            int nColIndex = 0;

            // Six header cells, matching the six widths set in CreateSheet for sheet 5.
            _btsExcel.AddRowHead(sw, nRowIndex, 0);
            //序号	工步状态	动作	设置值	跳转条件	告警条件
            cellvalue = _btsExcel.GetCellValue(Resource.index);
            _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cellvalue.v, cellvalue.t, this._styleStepInfoTitle);

            cellvalue = _btsExcel.GetCellValue(Resource.stepType);
            _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cellvalue.v, cellvalue.t, this._styleStepInfoTitle);

            cellvalue = _btsExcel.GetCellValue("动作");
            _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cellvalue.v, cellvalue.t, this._styleStepInfoTitle);

            cellvalue = _btsExcel.GetCellValue("设置值");
            _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cellvalue.v, cellvalue.t, this._styleStepInfoTitle);

            cellvalue = _btsExcel.GetCellValue("跳转条件");
            _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cellvalue.v, cellvalue.t, this._styleStepInfoTitle);

            cellvalue = _btsExcel.GetCellValue("告警条件");
            _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cellvalue.v, cellvalue.t, this._styleStepInfoTitle);


            _btsExcel.AddRowTail(sw);

            // There is no null check, so a missing program throws and the handler logs it and ends
            // this sheet.
            Step curStep = GetStep();
            Channel chl = _testInfo.GetChl();
            // One row is written per step in the program. GetStep must return a program here.
            foreach (StepItem step in curStep.ListStep)
            {
                // fRange is reset for each step, so one step's override does not carry over to the
                // next.
                float fRange = 1000.0f;

                if (chl != null)
                {
                    fRange = chl.ChgParalRange;
                }

                if (!string.IsNullOrWhiteSpace(step.Prt.CurrRange))
                {
                    // A protection current range on the step overrides the channel range. Text
                    // that does not parse throws, and the handler then stops this sheet.
                    fRange = float.Parse(step.Prt.CurrRange);
                }

                nColIndex = 0;
                // nRowIndex is pre-incremented, so the first step lands on row 1.
                nRowIndex++;
                _btsExcel.AddRowHead(sw, nRowIndex, 0);
                // The cut-off voltage reads as "<=" for discharge steps and ">=" for all others.
                string currOper = StepType.IsDisCharge(step.StepTypee) ? "<=" : ">=";
                string cellvalueStr = string.Empty;
                //工步号
                cellvalueStr = step.StepID.ToString();
                cellvalue = _btsExcel.GetCellValue(cellvalueStr);
                _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cellvalue.v, cellvalue.t, this._styleStepInfo);
                //获取工步状态
                cellvalueStr = StepTypeText(step.StepTypee);
                cellvalue = _btsExcel.GetCellValue(cellvalueStr);
                _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cellvalue.v, cellvalue.t, this._styleStepInfo);
                //获取工步状态
                cellvalueStr = StepTypeText(step.StepTypee);
                cellvalue = _btsExcel.GetCellValue(cellvalueStr);
                _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cellvalue.v, cellvalue.t, this._styleStepInfo);
                //设置值书写
                cellvalueStr = string.Empty;
                // Cycle steps list the start step and repeat count, and simulation steps list
                // their file path. Each present limit is then added as "name=value unit;".
                if (step.StepTypee == StepType.type.Cycle)
                {
                    // A cycle step starting at step 3 with 10 repeats gives "<start
                    // label>=3;<count label>=10;".
                    cellvalueStr += Resource.startStep + "=" + step.Limit.startStepID + ";";
                    cellvalueStr += Resource.cycleCount + "=" + step.Limit.cycleCount + ";";
                }
                else if (step.StepTypee == StepType.type.SIM)
                {
                    // The null-conditional guards a missing Limit, but later lines read step.Limit
                    // directly.
                    if (step.Limit?.simStep != null)
                    {
                        cellvalueStr += Resource.simFilePath + "=" + step.Limit.simStep.SimPath + ";";
                    }
                }
                if (!string.IsNullOrWhiteSpace(step.Limit.limitVolt))
                {
                    // Each present limit is added as "label=value unit;". For example, a 4.2
                    // display voltage in V adds "<volt label>=4.2 V;".
                    cellvalueStr += Resource.volt + "=" + ToDisplayValue(step.Limit.limitVolt, Unit.type.Volt, fRange) + " " + _sysUnit.GetUnitStr(Unit.type.Volt) + ";";
                }
                if (!string.IsNullOrWhiteSpace(step.Limit.limitCurr))
                {
                    cellvalueStr += Resource.curr + "=" + ToDisplayValue(step.Limit.limitCurr, Unit.type.Curr, fRange) + " " + _sysUnit.GetUnitStr(Unit.type.Curr) + ";";
                }
                if (!string.IsNullOrWhiteSpace(step.Limit.limitPow))
                {
                    cellvalueStr += Resource.pow + "=" + ToDisplayValue(step.Limit.limitPow, Unit.type.Pow, fRange) + " " + _sysUnit.GetUnitStr(Unit.type.Pow) + ";";
                }
                if (!string.IsNullOrWhiteSpace(step.Limit.limitCap))
                {
                    cellvalueStr += Resource.cap + "=" + ToDisplayValue(step.Limit.limitCap, Unit.type.Cap, fRange) + " " + _sysUnit.GetUnitStr(Unit.type.Cap) + ";";
                }
                if (!string.IsNullOrWhiteSpace(step.Limit.limitEng))
                {
                    cellvalueStr += Resource.eng + "=" + ToDisplayValue(step.Limit.limitEng, Unit.type.Eng, fRange) + " " + _sysUnit.GetUnitStr(Unit.type.Eng) + ";";
                }
                if (!string.IsNullOrWhiteSpace(step.Limit.limitIr))
                {
                    cellvalueStr += Resource.ir + "=" + ToDisplayValue(step.Limit.limitIr, Unit.type.Ohm, fRange) + " " + _sysUnit.GetUnitStr(Unit.type.Ohm) + ";";
                }
                cellvalue = _btsExcel.GetCellValue(cellvalueStr);
                _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cellvalue.v, cellvalue.t, this._styleStepInfo);
                //跳转条件
                cellvalueStr = string.Empty;
                // Jump conditions: time uses ">=", cutoff voltage uses the step-type operator and
                // cutoff current uses ">".
                if (!string.IsNullOrWhiteSpace(step.Limit.limitTime))
                {
                    cellvalueStr += Resource.time + ">=" + ToDisplayValue(step.Limit.limitTime, Unit.type.Time, fRange) + " " + _sysUnit.GetUnitStr(Unit.type.Time) + ";";
                }
                if (!string.IsNullOrWhiteSpace(step.Limit.cutoffVolt))
                {
                    cellvalueStr += Resource.cutoffVolt + currOper + ToDisplayValue(step.Limit.cutoffVolt, Unit.type.Volt, fRange) + " " + _sysUnit.GetUnitStr(Unit.type.Volt) + ";";
                }
                if (!string.IsNullOrWhiteSpace(step.Limit.cutoffCurr))
                {
                    cellvalueStr += Resource.cutoffCurr + ">" + ToDisplayValue(step.Limit.cutoffCurr, Unit.type.Curr, fRange) + " " + _sysUnit.GetUnitStr(Unit.type.Curr) + ";";
                }
                cellvalue = _btsExcel.GetCellValue(cellvalueStr);
                _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cellvalue.v, cellvalue.t, this._styleStepInfo);
                //告警条件
                cellvalueStr = string.Empty;
                // Protection limits are joined the same "label=value unit;" way. An empty string
                // means none are set.
                if (!string.IsNullOrWhiteSpace(step.Prt.prtVoltH))
                {
                    cellvalueStr += Resource.VoltH + "=" + ToDisplayValue(step.Prt.prtVoltH, Unit.type.Volt, fRange) + " " + _sysUnit.GetUnitStr(Unit.type.Volt) + ";";
                }
                if (!string.IsNullOrWhiteSpace(step.Prt.prtVoltL))
                {
                    cellvalueStr += Resource.VoltL + "=" + ToDisplayValue(step.Prt.prtVoltL, Unit.type.Volt, fRange) + " " + _sysUnit.GetUnitStr(Unit.type.Volt) + ";";
                }
                if (!string.IsNullOrWhiteSpace(step.Prt.prtCurrH))
                {
                    cellvalueStr += Resource.currH + "=" + ToDisplayValue(step.Prt.prtCurrH, Unit.type.Curr, fRange) + " " + _sysUnit.GetUnitStr(Unit.type.Curr) + ";";
                }
                if (!string.IsNullOrWhiteSpace(step.Prt.prtCurrL))
                {
                    cellvalueStr += Resource.currL + "=" + ToDisplayValue(step.Prt.prtCurrL, Unit.type.Curr, fRange) + " " + _sysUnit.GetUnitStr(Unit.type.Curr) + ";";
                }
                if (!string.IsNullOrWhiteSpace(step.Prt.prtCapH))
                {
                    cellvalueStr += Resource.capH + "=" + ToDisplayValue(step.Prt.prtCapH, Unit.type.Cap, fRange) + " " + _sysUnit.GetUnitStr(Unit.type.Cap) + ";";
                }
                if (!string.IsNullOrWhiteSpace(step.Prt.prtCapL))
                {
                    cellvalueStr += Resource.capL + "=" + ToDisplayValue(step.Prt.prtCapL, Unit.type.Cap, fRange) + " " + _sysUnit.GetUnitStr(Unit.type.Cap) + ";";
                }
                if (!string.IsNullOrWhiteSpace(step.Prt.prtPowerH))
                {
                    cellvalueStr += Resource.PrtPowH + "=" + ToDisplayValue(step.Prt.prtPowerH, Unit.type.Pow, fRange) + " " + _sysUnit.GetUnitStr(Unit.type.Pow) + ";";
                }
                if (!string.IsNullOrWhiteSpace(step.Prt.prtPowerL))
                {
                    cellvalueStr += Resource.PrtPowL + "=" + ToDisplayValue(step.Prt.prtPowerL, Unit.type.Pow, fRange) + " " + _sysUnit.GetUnitStr(Unit.type.Pow) + ";";
                }
                if (!string.IsNullOrWhiteSpace(step.Prt.prtTempH))
                {
                    cellvalueStr += Resource.tempH + "=" + ToDisplayValue(step.Prt.prtTempH, Unit.type.Temp, fRange) + " " + _sysUnit.GetUnitStr(Unit.type.Temp) + ";";
                }
                if (!string.IsNullOrWhiteSpace(step.Prt.prtTempL))
                {
                    cellvalueStr += Resource.tempL + "=" + ToDisplayValue(step.Prt.prtTempL, Unit.type.Temp, fRange) + " " + _sysUnit.GetUnitStr(Unit.type.Temp) + ";";
                }
                if (!string.IsNullOrWhiteSpace(step.Prt.auxPrtVoltH))
                {
                    cellvalueStr += Resource.prtAuxVoltH + "=" + ToDisplayValue(step.Prt.auxPrtVoltH, Unit.type.Volt, fRange) + " " + _sysUnit.GetUnitStr(Unit.type.Volt) + ";";
                }
                if (!string.IsNullOrWhiteSpace(step.Prt.auxPrtVoltL))
                {
                    cellvalueStr += Resource.prtAuxVoltL + "=" + ToDisplayValue(step.Prt.auxPrtVoltL, Unit.type.Volt, fRange) + " " + _sysUnit.GetUnitStr(Unit.type.Volt) + ";";
                }
                if (!string.IsNullOrWhiteSpace(step.Prt.auxPrtTempH))
                {
                    cellvalueStr += Resource.prtAuxTempH + "=" + ToDisplayValue(step.Prt.auxPrtTempH, Unit.type.Temp, fRange) + " " + _sysUnit.GetUnitStr(Unit.type.Temp) + ";";
                }
                if (!string.IsNullOrWhiteSpace(step.Prt.auxPrtTempL))
                {
                    cellvalueStr += Resource.prtAuxTempL + "=" + ToDisplayValue(step.Prt.auxPrtTempL, Unit.type.Temp, fRange) + " " + _sysUnit.GetUnitStr(Unit.type.Temp) + ";";
                }
                // The whole alarm text goes in one wrapping cell.
                cellvalue = _btsExcel.GetCellValue(cellvalueStr);
                _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cellvalue.v, cellvalue.t, this._styleStepInfo);
                //配置写入结束
                _btsExcel.AddRowTail(sw);
            }
        }
        private void WriteSingleTitle(ExportTitleType t, StreamWriter sw, int nRowIndex, ref int nColIndex, List<AuxDataTypeWithFlag> listAuxData)
        {
            // Aux placeholders expand into one title per aux ID group and per aux column type. The
            // data writers must produce the same number of cells in the same order.
            if (t == ExportTitleType.AuxChgDchgTempMaxMin)
            {
                // GroupBy keeps groups in first-seen order, the same order the data writers use,
                // so aux titles line up with aux cells.
                foreach (var range in listAuxData.GroupBy(item => item.AuxID).ToList())
                {
                    foreach (var ele in _listCycleAuxType)
                    {
                        AuxDataTypeWithFlag item = null;
                        foreach (AuxDataTypeWithFlag aux in range.ToList())
                        {
                            // The first channel in the group with the column's unit type names the
                            // title.
                            Unit.type type1 = AuxDataType.UnitType(aux.AuxDataTypee);
                            Unit.type type2 = UnitType(ele);
                            if (type1 == type2)
                            {
                                item = aux;
                                break;
                            }

                        }
                        // A group with no channel of the matching unit type gets the bare title
                        // with no aux name.
                        string title = GetTitle(ele, item);
                        CT_Cell cellvalue = _btsExcel.GetCellValue(title);
                        _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cellvalue.v, cellvalue.t, this._styleTitle);
                    }
                }
            }
            else if (t == ExportTitleType.AuxStartEndTempVoltMaxMin)
            {
                foreach (var range in listAuxData.GroupBy(item => item.AuxID).ToList())
                {
                    foreach (var ele in _listStepAuxType)
                    {
                        AuxDataTypeWithFlag item = null;
                        foreach (AuxDataTypeWithFlag aux in range.ToList())
                        {
                            Unit.type type1 = AuxDataType.UnitType(aux.AuxDataTypee);
                            Unit.type type2 = UnitType(ele);
                            if (type1 == type2)
                            {
                                item = aux;
                                break;
                            }

                        }
                        // Step aux titles follow the same rule, six per group.
                        string title = GetTitle(ele, item);
                        CT_Cell cellvalue = _btsExcel.GetCellValue(title);
                        _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cellvalue.v, cellvalue.t, this._styleTitle);
                    }
                }
            }
            else if (t == ExportTitleType.AuxTempVolt)
            {
                foreach (var range in listAuxData.GroupBy(item => item.AuxID).ToList())
                {
                    foreach (var ele in _listRecordAuxType)
                    {
                        AuxDataTypeWithFlag item = null;
                        foreach (AuxDataTypeWithFlag aux in range.ToList())
                        {
                            Unit.type type1 = AuxDataType.UnitType(aux.AuxDataTypee);
                            Unit.type type2 = UnitType(ele);
                            if (type1 == type2)
                            {
                                item = aux;
                                break;
                            }

                        }
                        // Record aux titles follow the same rule, two per group.
                        string title = GetTitle(ele, item);
                        CT_Cell cellvalue = _btsExcel.GetCellValue(title);
                        _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cellvalue.v, cellvalue.t, this._styleTitle);
                    }
                }
            }
            else
            {
                // Non-aux columns write one title each.
                string title = GetTitle(t);
                CT_Cell cellvalue = _btsExcel.GetCellValue(title);
                _btsExcel.AddCell(sw, nRowIndex, nColIndex++, cellvalue.v, cellvalue.t, this._styleTitle);
            }
        }
        private string GetTitle(ExportTitleType t)
        {
            // The title text comes from Text and the unit suffix from the configured unit.
            string title = Text(t);
            Unit.type type = UnitType(t);
            // Titles use the unit settings of _sysConfig, not _sysUnit, so a null config passed to
            // the constructor fails here.
            Unit.UnitIndex unit = _sysConfig.SysUnit.GetUnitIndex(type);
            string unitStr = string.Empty;
            // dQ/dV always uses mAh/V and date columns have no unit suffix. Other columns get the
            // configured unit in brackets, for example "(V)".
            if (t == ExportTitleType.DQDV)
            {
                unitStr = "mAh/V";
            }
            else if (type == Unit.type.DateTime)
            {
                unitStr = string.Empty;
            }
            else if (unit != Unit.UnitIndex.Undefine)
            {
                unitStr = _sysConfig.SysUnit.GetUnitStr(type);
            }
            if (!string.IsNullOrWhiteSpace(unitStr))
            {
                // Title "Voltage" with unit V gives "Voltage(V)".
                unitStr = "(" + unitStr + ")";
            }
            return title + unitStr;
        }
        private string GetTitle(ExportTitleType t, AuxDataTypeWithFlag item)
        {
            string title = Text(t);
            Unit.type type = UnitType(t);
            // This overload has no DateTime or DQDV special case. The aux columns here are
            // temperature or voltage.
            Unit.UnitIndex unit = _sysConfig.SysUnit.GetUnitIndex(type);
            string unitStr = string.Empty;
            if (unit != Unit.UnitIndex.Undefine)
            {
                unitStr = _sysConfig.SysUnit.GetUnitStr(type);
            }
            // The aux channel's text goes between the column text and the unit.
            var des = title + (item == null ? "" : AuxDataType.Text(item));
            if (!string.IsNullOrWhiteSpace(unitStr))
            {
                unitStr = "(" + unitStr + ")";
            }
            // A title with no unit keeps only the text and the aux name.
            return des + unitStr;
        }

        /// <summary>
        /// A step program passed to the constructor takes priority over the one in the test info.
        /// </summary>
        private Step GetStep()
        {
            // With no program given to the constructor, the test info's program is used.
            if (_currentStep == null)
            {
                return _testInfo.GetStep();
            }
            else
            {
                return _currentStep;
            }
        }
        #endregion
    }
}
