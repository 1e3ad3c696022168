/*
 * Adds export-specific behaviour to ReportBase. Run first lets the base class do its setup, then
 * reads the channel, step and configuration from the test info and computes the cycle statistics
 * list that later export code can read. The rest of the class builds column header text: GetTitle,
 * the two AuxTitle overloads and GetTitleUnit turn axis types, aux data types and data flags into
 * localized names with unit suffixes, and GetDataWidth picks column widths for aux data types. The
 * title helpers read the current unit settings from _sysUnit on every call, so a changed unit
 * setting changes the headers the next time they are built.
 */
using Common;
using Common.Nda;
using Common.Ndc;
using static Common.Ndc.NdcFile;
using Common.Resource;
using DBC.Net;
using NPOI;
using NPOI.HSSF.Util;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using System;
using System.Collections.Generic;
using System.Timers;
using System.Windows.Forms;
using AxisType = Common.Nda.Curve.AxisType;
using CycleParam = Common.Nda.Curve.CycleParam;

namespace BTSDALib.Export
{
    public class ExportLayerBase : ReportBase
    {
        protected enum SheetType
        {
            Info = 0,
            Cycle = 1,
            Step = 2,
            Detail = 3,
            DBC = 4,
            Aux = 5,
            /// <summary>
            /// First aux detail sheet: DetailTemp + an AuxDataType.DataType value is that type's sheet.
            /// </summary>
            DetailTemp = Aux,
            /// <summary>
            /// End (exclusive) of the aux detail sheet range.
            /// </summary>
            PluggableInfo = 1000,

            /// <summary>
            /// The SMBUS, CustomVar and DfParam9 values sit far above PluggableInfo (1000), so they
            /// can never fall inside the aux detail sheet range of 5 up to 1000.
            /// </summary>
            SMBUS = 100000,
            CustomVar = 100001,
            DfParam9 = 100002,
        }
        #region 数据
        /// <summary>
        /// Stays null until Run has completed, and each call to Run replaces it with a new list.
        /// </summary>
        protected List<CycleParam> _listCycle; //循环表

        /// <summary>
        /// These type lists are instance fields, so a derived class can replace or edit its own
        /// copy without affecting other exporters.
        /// </summary>
        protected AxisType[] _allCycleType = new AxisType[]{ //输出的数据
            AxisType._strStateStep,
            AxisType._RcdIndex,
            AxisType._Wh,
            AxisType._Power,
            AxisType._Quantity,
        };
        protected AxisType[] _allStepType = new AxisType[]{ //输出的数据
            AxisType._strStateStep,
            AxisType._RcdIndex,
            AxisType._StepIndex,
            AxisType.T_StepTypee,
            AxisType._StepPower,
            AxisType._Capacity,
            AxisType._Energy,
            AxisType._R2,
            AxisType._R4,
            AxisType._LineCap,
            AxisType._LineEnergy,
            AxisType._cap,
            AxisType._Temper,
            AxisType._Time,
            AxisType._StepTime,
            AxisType._RasedTime,
            AxisType._ah,
            AxisType._Wh,
            AxisType._Power,
            AxisType._Spec,
            AxisType._SpecCap,
            AxisType._Density,
        };
        protected AxisType[] _allDetailType = new AxisType[]{// 输出的数据
            AxisType._StepOrderID,
            AxisType._R2,
            AxisType._StepIndex,
            AxisType._StepPower,
            AxisType._Capacity,
            AxisType._Volt,
            AxisType._Current,
            AxisType._Temper,
            AxisType._SpecEnergy,
            AxisType._StepTime,
            AxisType._RasedTime,
        };
        #endregion

        /// <summary>
        /// Anything that reads _listCycle must run after this method.
        /// </summary>
        public override void Run(SysConfigParam sysConfig, IBTSFile file, string strProductVersion, ITestInfo testInfo, IProgress progress)
        {
            // The base call must come first: the block below reads _sysDA, _testInfo and _file,
            // and this class never assigns them itself.
            base.Run(sysConfig, file, strProductVersion, testInfo, progress);

            {
                SysCycleMode cycleMode = _sysDA.GetCycleMode(_testInfo.GetChl(), _testInfo.GetNdaxConfig());
                Common.Ndc.NdcFile.CycleStatisticsCnd cnd = new CycleStatisticsCnd();
                // Cycle statistics are computed with Aux set to false.
                cnd.Aux = false;
                cnd.CycleMode = cycleMode;
                cnd.SysDa = _sysDA;
                cnd.Step = _testInfo.GetStep();
                Channel chl = _testInfo.GetChl();
                // With no channel, VoltRange and CurrRange keep whatever defaults
                // CycleStatisticsCnd gives them.
                if (chl != null)
                {
                    cnd.VoltRange = chl.VoltRange;
                    cnd.CurrRange = chl.ChgParalRange;
                }

                _listCycle = _file.CycleStatisticsEx(cnd);     
            }
        }

        protected override string GetTitle(AxisType t)
        {
            // The unit type is computed before the branches because both the time branch and the
            // temperature branch depend on it.
            Common.Unit.type ut = Common.Nda.Curve.UnitType(t, _rateType);
            if (t == AxisType._RcdIndex)
                return Resource.cycleIndex;
            if (t == AxisType._StepOrderID)
                return Resource.recordID;
            if (t == AxisType._RasedTime)
                return Resource.absTime+"(h:min:s.ms)";
            // Minute or second units are shown as a clock-style value, so the header says
            // h:min:s.ms. Any other time unit, such as hours, puts that unit's own text in the
            // parentheses.
            if (t == AxisType._StepTime || t == AxisType._Time)
            {
                Common.Unit.UnitIndex index = _sysUnit.GetUnitIndex(ut);
                if (index == Common.Unit.UnitIndex.minute || index == Common.Unit.UnitIndex.second)
                    return Common.Nda.Curve.Text(t) + "(h:min:s.ms)";
                else
                {
                    return Common.Nda.Curve.Text(t) + "(" + Common.Unit.GetUnit(index) + ")";
                }
            }
            // Only tempC produces °C. Every other temperature unit index falls to °F. For example,
            // if the tempC setting is active for the temperature axis, the header becomes
            // "Text(t)(°C)".
            if (ut == Common.Unit.type.temp)
            {
                string DegreeCorD = "";
                if (_sysUnit.GetUnitIndex(ut) == Common.Unit.UnitIndex.tempC)
                    DegreeCorD = "°C";
                else
                    DegreeCorD = "°F";
                return string.Format("{0}({1})", Common.Nda.Curve.Text(t), DegreeCorD);
            }
            return base.GetTitle(t);
        }
        protected string AuxTitle(AuxDataTypeWithFlag item)
        {
            // Differential temperature and voltage get fixed titles before any ID is checked, so
            // their AuxID never shows up in the header.
            if (item.AuxDataTypee == AuxDataType.type.P_TEMP)
                return Resource.auxDiffTempp;
            if (item.AuxDataTypee == AuxDataType.type.P_VOLT)
                return Resource.auxDiffVoltt;

            if (item.AuxID > 0)
            {
                // The bounds are exclusive. Inside the range, only FC and FT return here; any
                // other type in the range falls through to AuxDataType.Text at the end.
                if (item.AuxDataTypee > AuxDataType.type.FCChlAuxStart && item.AuxDataTypee < AuxDataType.type.FCChlAuxEnd)
                {
                    if (item.AuxDataTypee == AuxDataType.type.FC)
                        return Resource.auxChl + item.AuxKey.ToString() + " U";
                    else if (item.AuxDataTypee == AuxDataType.type.FT)
                        return Resource.auxChl + item.AuxKey.ToString() + " T";
                }
                else
                {
                    // A positive MapAuxID takes the place of the raw AuxID in the header. For
                    // example, flag T with MapAuxID 3 and type T gives Resource.reportAuxT + "3
                    // T".
                    if (item.MapAuxID > 0)
                    {
                        return GetAuxDataFlag(item.DataFlagg)
                            + item.MapAuxID.ToString() + " " + GetAuxDataType(item);
                    }
                    return GetAuxDataFlag(item.DataFlagg)
                        + item.AuxID.ToString() + " " + GetAuxDataType(item);
                }
            }

            // Also reached when AuxID is 0 or negative.
            return AuxDataType.Text(item, true);
        }
        /// <summary>
        /// Does the same as the item overload, but works from separate values. FC and FT headers
        /// show nAuxID instead of an AuxKey, and the text fallback builds its key from nAuxID and
        /// customType with zeros for the other two parts.
        /// </summary>
        protected string AuxTitle(AuxDataType.type t, DataFlag.type dataFlag, int nAuxID, Common.Ndc.NdcDefine.NDC_DATA_TYPE customType)
        {
            //现在将差压放在辅助中抛出去，以前是放在通道数据中的
            if (t == AuxDataType.type.P_VOLT)
                return Resource.auxDiffVoltt;
            if (t == AuxDataType.type.P_TEMP)
                return Resource.auxDiffTempp;

            if (nAuxID > 0)
            {
                if (t > AuxDataType.type.FCChlAuxStart && t < AuxDataType.type.FCChlAuxEnd)
                {
                    if (t == AuxDataType.type.FC)
                        return Resource.auxChl + nAuxID.ToString() + " U";
                    else if (t == AuxDataType.type.FT)
                        return Resource.auxChl + nAuxID.ToString() + " T";
                }
                else
                {
                    return GetAuxDataFlag(dataFlag)
                        + nAuxID.ToString() + " " + GetAuxDataType(t, nAuxID, customType); 
                }
            }
            return AuxDataType.Text(t, Common.Ndc.AuxKey.GetKey(nAuxID, 0, 0, customType));
        }
        /// <summary>
        /// Returns the unit as a parenthesised suffix that callers can add to a name. A unitless
        /// type gives an empty string, so no "()" appears.
        /// </summary>
        protected string GetTitleUnit(Common.Unit.type ut)
        {
            if (ut == Common.Unit.type.unit)
                return string.Empty;

            if (ut == Common.Unit.type.temp)
            {
                string DegreeCorD = "";
                // Follows the same °C/°F rule as GetTitle, so channel and aux headers agree.
                if (_sysUnit.GetUnitIndex(ut) == Common.Unit.UnitIndex.tempC)
                    DegreeCorD = "°C";
                else
                    DegreeCorD = "°F";
                return "(" + DegreeCorD + ")";
            }

            return "(" + _sysUnit.GetUnitStr(ut) + ")";
        }

        /// <summary>
        /// This is virtual, so a derived exporter can supply its own flag prefixes. Flags not
        /// listed here get the same prefix as A.
        /// </summary>
        protected virtual string GetAuxDataFlag(DataFlag.type dataFlag)
        {
            switch (dataFlag)
            {
                case DataFlag.type.M:
                    return Resource.mainChl;
                case DataFlag.type.A:
                    return Resource.auxChl;
                case DataFlag.type.T:
                    return Resource.reportAuxT;
                case DataFlag.type.U:
                    return Resource.reportAuxU;
                case DataFlag.type.I:
                    return Resource.reportAuxI;
                case DataFlag.type.TU:
                    return Resource.reportAuxTU;
                case DataFlag.type.TI:
                    return Resource.reportAuxTI;
                case DataFlag.type.UI:
                    return Resource.reportAuxUI;
                case DataFlag.type.TUI:
                    return Resource.reportAuxTUI;
                case DataFlag.type.Temp:
                    return Resource.reportAuxTemp;
                case DataFlag.type.MUTP:
                    return Resource.reportMulUTP;
                case DataFlag.type.AUTPP:
                    return Resource.reportAuxUTTPP;
                case DataFlag.type.AUTFF:
                    return Resource.reportAuxUTTFF;
                case DataFlag.type.ATTP:
                    return Resource.reportAuxTTP;
                case DataFlag.type.ATemp:
                    return Resource.reportT12PP;
                default:
                    return Resource.auxChl;
            }
        }
        private string GetAuxDataType(AuxDataType.type t, int nAuxID, Common.Ndc.NdcDefine.NDC_DATA_TYPE customType)
        {
            switch (t)
            {
                case AuxDataType.type.U:
                    return "U";
                case AuxDataType.type.USMBUS:
                    // The cast to int makes the enum's numeric value appear in the text instead of
                    // its name.
                    return "U" + nAuxID.ToString() + ((int)customType).ToString(); //设置的特定值的命名方式
                case AuxDataType.type.T:
                    return "T";
                case AuxDataType.type.TSMBUS:
                    return "T" + nAuxID.ToString() + ((int)customType).ToString();
                case AuxDataType.type.I:
                    return "I";
                default:
                    {
                        return AuxDataType.Text(t, Common.Ndc.AuxKey.GetKey(nAuxID, 0, 0, customType));
                    }
            }
        }

        /// <summary>
        /// Mirrors the other overload but reads the ID and TypeID from the item, and passes false
        /// to AuxDataType.Text in its default case.
        /// </summary>
        private string GetAuxDataType(AuxDataTypeWithFlag item)
        {
            switch (item.AuxDataTypee)
            {
                case AuxDataType.type.U:
                    return "U";
                case AuxDataType.type.USMBUS:
                    return "U" + item.AuxID.ToString() + item.TypeID.ToString(); //设置的特定值的命名方式
                case AuxDataType.type.T:
                    return "T";
                case AuxDataType.type.TSMBUS:
                    return "T" + item.AuxID.ToString() + item.TypeID.ToString();
                case AuxDataType.type.I:
                    return "I";
                default:
                    {
                        return AuxDataType.Text(item, false);
                    }
            }
        }

        /// <summary>
        /// 时间的输出日期都加宽
        /// 以前的规则：时间默认宽度是15，日期默认宽度是10，这个就是说超过表头会另外输出表头的一部分，这样就影响了后续单元格的输出
        /// 现在的规则：时间的宽度为19，日期的宽度为19
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        protected override int GetDataWidth(AuxDataType.DataType t)
        {
            // Every aux data type not listed below keeps a width of 10.
            int width = 10;
            switch (t)
            {
                case AuxDataType.DataType.date:
                case AuxDataType.DataType.time:
                case AuxDataType.DataType.maxCountTime:
                case AuxDataType.DataType.maxChgCntTime:
                case AuxDataType.DataType.maxDischgCntTime:
                case AuxDataType.DataType.minCountTime:
                case AuxDataType.DataType.minChgCntTime:
                case AuxDataType.DataType.minDischgCntTime:
                case AuxDataType.DataType.sampleRateTime://辅助数据最后采样时间
                    width = 19;
                    break;
                default:
                    break;
            }
            return width;
        }
    }
}
