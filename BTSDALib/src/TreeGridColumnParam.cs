/*
 * Holds everything that identifies one plotted result column: an AxisType value, a data category,
 * an aux item, and DBC, SMBus, custom-variable and custom-input descriptors plus a rate type.
 * ToString builds the unit-aware header title and Key builds a text identity. Both first test the
 * special Value cases, such as AuxKey and the placeholder ranges, before the per-axis defaults.
 * The static helpers check a list of selected columns. OrderSelectCol moves the Time column to the
 * end only when every selected column belongs to the step group listed there. HaseTimeInCol
 * reports whether any column is DateTime.
 */
using System;
using System.Collections.Generic;
using Common;
using Common.Ndc;
using Common.Nda;
using static Common.Nda.Curve;

namespace BTSDALib
{
    public class TreeGridColumnParam
    {
        /// <summary>
        /// 通用属性 返回Value
        /// </summary>
        public AxisType Value
        {
            get { return _value; }
            set { _value = value; }
        }
        private AxisType _value;
        /// <summary>
        /// 判断是否是Aux数据
        /// </summary>
        public DataType DataType
        {
            get { return _dataType; }
            set { _dataType = value; }
        }
        /// <summary>
        /// Undefined until a constructor or caller assigns a category; RefreshTitle treats it as
        /// none of Others, Step or Aux.
        /// </summary>
        private DataType _dataType = DataType.Undefined;

        /// <summary>
        /// 向后兼容的AUX属性
        /// </summary>
        public AuxDataTypeItem DataTypeItem
        {
            get { return _dataTypeItem; }
            set { _dataTypeItem = value; }
        }
        /// <summary>
        /// Created up front so the aux getters below and the TreeGridColumn constructors can use it
        /// without a null check, unless it is later replaced.
        /// </summary>
        private AuxDataTypeItem _dataTypeItem = new AuxDataTypeItem();
        public long AuxKey
        {
            get { return _dataTypeItem.AuxKey; }
        }

        public int AuxID
        {
            get { return _dataTypeItem.AuxID; }      //=AuxType*100000+TypeID，每个节点的唯一索引
        }

        public int AuxType
        {
            get { return _dataTypeItem.AuxType; }  //1=Aux电压；2=Aux温度；3=Aux压力； 4=Aux应变
        }
        
        public AuxDataType.type AuxDataType
        {
            get { return _dataTypeItem.AuxDataTypee; }
        }

        public NdcDefine.NDC_DATA_TYPE NdcDataType
        {
            get { return _dataTypeItem.NdcDataType; }
        }

        public int TypeID
        {
            get { return _dataTypeItem.TypeID; }  //= 第几个AUX， 0～15
        }

        /// <summary>
        /// 通用属性 
        /// 判断是否选中，
        /// 主要在DbcColTreeControl中使用
        /// 在打开短通道项时，需要将上次保存的字段选中
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set { _isSelected = value; }
        }
        private bool _isSelected = false;

        /// <summary>
        /// DBC的信息，一个指定的信号
        /// </summary>
        public DBCSignal DbcInfo
        {
            get { return _dbcInfo; }
            set { _dbcInfo = value; }
        }
        private DBCSignal _dbcInfo = new DBCSignal();

        /// <summary>
        /// 用户自定义变量信息
        /// </summary>
        public CustomVar ColCustomVar {
            get { return _colCustomVar; }
            set { _colCustomVar = value; }
        }
        private CustomVar _colCustomVar = new CustomVar();

        public DfParam DfParam9 {
            get { return _dfParam9; }
            set { _dfParam9 = value; }
        }
        private DfParam _dfParam9 = new DfParam();

        public List<string> ListDataName {
            get { return _listDataName; }
            set { _listDataName = value; }
        }
        /// <summary>
        /// The placeholder branches of Key join these names, so an empty list yields just the
        /// prefix, for example "DBC-".
        /// </summary>
        private List<string> _listDataName = new List<string>();

        public BitRegister SmbusColumn
        {
            get { return _smbusColumn; }
            set { _smbusColumn = value; }
        }
        private BitRegister _smbusColumn = new BitRegister();

        public Step.RateType RateType
        {
            get { return _rateType; }
            set { _rateType = value; }
        }

        /// <summary>
        /// Columns built through TreeGridColumn's rate-taking constructors overwrite this default;
        /// others, such as NDF aux columns, keep gram.
        /// </summary>
        private Step.RateType _rateType = Step.RateType.gram;

        public int Index { get; set; }

        /// <summary>
        /// Checks run in a fixed order: aux columns, then the four placeholder ranges, then axes
        /// with hard-coded units, then the generic unit lookup. Moving a branch later could let a
        /// generic unit win over a special one.
        /// </summary>
        public string ToString(SystemUnit sysUnit)
        {
            string strTitle;

            if (_value == AxisType.AuxKey)
            {
                // NDF aux columns take their unit from the stored unit index; other aux columns
                // derive it from their aux data type. In both cases an Undefined unit gives the
                // bare name with no parentheses.
                if (_dataTypeItem.AuxDataTypee == Common.AuxDataType.type.ndf)
                {
                    Unit.type tmpUnit = Unit.GetUnitType(_dataTypeItem.NdfAuxUnitIndex);
                    if (tmpUnit == Unit.type.Undefined)
                    {
                        return Common.AuxDataType.Text(_dataTypeItem, true);
                    }
                    return string.Format("{0}({1})", Common.AuxDataType.Text(_dataTypeItem, true), sysUnit.GetUnitStr(tmpUnit));
                }
                else
                {
                    if (Common.AuxDataType.UnitType(_dataTypeItem.AuxDataTypee) == Unit.type.Undefined)
                    {
                        return Common.AuxDataType.Text(_dataTypeItem, true);
                    }
                    return string.Format("{0}({1})", Common.AuxDataType.Text(_dataTypeItem, true), sysUnit.GetUnitStr(Common.AuxDataType.UnitType(_dataTypeItem.AuxDataTypee)));
                }
            }

            // The ranges are half-open and rely on the enum order DbcCustomColPlaceHolder <
            // SmbusCustomColPlaceHolder < CustomVarPlaceHolder < CustomInputPlaceHolder <
            // STATIC_KEY_UNDEFINED. Each one titles the column by its descriptor name and appends
            // "(unit)" only when the unit is not blank.
            if (_value >= AxisType.DbcCustomColPlaceHolder && _value < AxisType.SmbusCustomColPlaceHolder)
            {
                strTitle = DbcInfo.strName;
                if (!string.IsNullOrWhiteSpace(DbcInfo.Unit)) strTitle += "(" + DbcInfo.Unit + ")";
                return strTitle;
            }

            if (_value >= AxisType.SmbusCustomColPlaceHolder && _value < AxisType.CustomVarPlaceHolder)
            {
                strTitle = SmbusColumn.Name;
                if (!string.IsNullOrWhiteSpace(SmbusColumn.Unit)) strTitle += "(" + SmbusColumn.Unit + ")";
                return strTitle;
            }

            if (_value >= AxisType.CustomVarPlaceHolder && _value < AxisType.CustomInputPlaceHolder)
            {
                strTitle = ColCustomVar.Name;
                if (!string.IsNullOrWhiteSpace(ColCustomVar.Unit)) strTitle += "(" + ColCustomVar.Unit + ")";
                return strTitle;
            }

            if (_value >= AxisType.CustomInputPlaceHolder && _value < AxisType.STATIC_KEY_UNDEFINED)
            {
                strTitle = DfParam9.TypeName;
                if (!string.IsNullOrWhiteSpace(DfParam9.UnitText))
                {
                    strTitle += "(" + DfParam9.UnitText + ")";
                }
                return strTitle;
            }

            // Uses a fixed unit string that ignores sysUnit, so unit settings do not change this
            // header.
            if (_value == AxisType.dQdV)
            {
                return string.Format("{0}(mAh/V)", Curve.Text(_value));
            }

            if (_value == AxisType.dQmdV)
            {
                // The rate type's integer value picks the denominator: up to 105 gives per gram,
                // 106 to 205 per cm, 206 to 305 per cm^2, and anything higher per cm^3. For
                // example, 150 gives "(mAh/V.cm)".
                if ((int)_rateType <= 105)
                {
                    return string.Format("{0}(mAh/V.g)", Curve.Text(_value));
                }
                if ((int)_rateType <= 205)
                {
                    return string.Format("{0}(mAh/V.cm)", Curve.Text(_value));
                }
                if ((int)_rateType <= 305)
                {
                    return string.Format("{0}(mAh/V.cm^2)", Curve.Text(_value));
                }
                return string.Format("{0}(mAh/V.cm^3)", Curve.Text(_value));
            }

            // These ratio axes always carry a literal "(%)" suffix, whatever sysUnit holds.
            if (_value == AxisType.CapRetentionRate || _value == AxisType.CapDiffRatio || _value == AxisType.TvdtDivCap ||
                _value == AxisType.CapDiffRatioDown || _value == AxisType.ATvdtDivCap || _value == AxisType.OvenCapRatio)
            {
                return string.Format("{0}(%)", Curve.Text(_value));
            }

            if(_value == AxisType.DiffusionCoefficient)
            {
                return string.Format("{0}(cm^2/s)", Curve.Text(_value));
            }

            // Axes with no unit type show only their name.
            if (Curve.UnitType(_value, _rateType) == Unit.type.Undefined)
            {
                return Curve.Text(_value);
            }

            Unit.type tmpType = Curve.UnitType(_value, _rateType);
            Unit.UnitIndex tmpUnitIndex = sysUnit.GetUnitIndex(tmpType);
            // When the configured unit index is Percent or PhaseError, the header shows only the
            // name, without a unit suffix.
            if (tmpUnitIndex == Unit.UnitIndex.Percent || tmpUnitIndex == Unit.UnitIndex.PhaseError)
            {
                return string.Format("{0}", Curve.Text(_value));
            }

            // Rate-multiplied and rate-divided axes get their unit from Step.GetRateUnit; the true
            // or false flag is the only difference between the two calls. An Unknow result falls
            // back to the bare name.
            if (tmpType == Unit.type.RateMul)
            {
                tmpUnitIndex = Step.GetRateUnit(sysUnit, _rateType, true);
                if (tmpUnitIndex != Unit.UnitIndex.Unknow)
                {
                    return string.Format("{0}({1})", Curve.Text(_value), Unit.GetUnit(tmpUnitIndex));
                }
                return string.Format("{0}", Curve.Text(_value));
            }

            if (tmpType == Unit.type.RateDev)
            {
                tmpUnitIndex = Step.GetRateUnit(sysUnit, _rateType, false);
                if (tmpUnitIndex != Unit.UnitIndex.Unknow)
                {
                    return string.Format("{0}({1})", Curve.Text(_value), Unit.GetUnit(tmpUnitIndex));
                }
                return string.Format("{0}", Curve.Text(_value));
            }

            // General case: the name followed by the unit text that sysUnit gives for the axis's
            // unit type.
            return string.Format("{0}({1})", Curve.Text(_value), sysUnit.GetUnitStr(Curve.UnitType(_value, _rateType)));
        }

        /// <summary>
        /// Builds a text identity from the same Value cases as ToString, but it does not depend on
        /// units. Aux columns are identified by their aux fields, and placeholder columns by the
        /// joined ListDataName rather than by their display names.
        /// </summary>
        public string Key()
        {
            if (_value == AxisType.Undefined)
            {
                return "undefine";
            }

            if (_value == AxisType.AuxKey)
            {
                if (_dataTypeItem.AuxDataTypee == Common.AuxDataType.type.ndf)
                {
                    return _dataTypeItem.NdfAuxKey;
                }
                else
                {
                    // Non-NDF aux key example: with the data type, AuxID, AuxType and TypeID
                    // filled in, it reads "Aux-{data type}-{AuxID}-{AuxType}-{TypeID}". NDF
                    // columns instead return their string key unchanged.
                    return string.Format("Aux-{0}-{1}-{2}-{3}", _dataTypeItem.AuxDataTypee, _dataTypeItem.AuxID, _dataTypeItem.AuxType, _dataTypeItem.TypeID);
                }
            }

            if (_value >= AxisType.DbcCustomColPlaceHolder && _value < AxisType.SmbusCustomColPlaceHolder)
            {
                return string.Format("DBC-{0}", String.Join("-", _listDataName));
            }

            if (_value >= AxisType.SmbusCustomColPlaceHolder && _value < AxisType.CustomVarPlaceHolder)
            {
                return string.Format("SMBUS-{0}", String.Join("-", _listDataName));
            }

            if (_value >= AxisType.CustomVarPlaceHolder && _value < AxisType.CustomInputPlaceHolder)
            {
                return String.Format("Var-{0}", String.Join("-", _listDataName));
            }

            if (_value >= AxisType.CustomInputPlaceHolder && _value < AxisType.STATIC_KEY_UNDEFINED)
            {
                return String.Format("VarParam-{0}", String.Join("-", _listDataName));
            }

            // Any other axis is keyed by its display text.
            return Curve.Text(_value);
        }

        /// <summary>
        /// 调整AxisType.Time在绘图结果列中的排序。
        /// 
        /// 规则如下：
        ///  如果AxisType.Time不存在，则不调整；
        ///  如果AxisType.Time存在，但 X轴或Y轴 含有非step goupu的AxisType，则不调整；
        ///  如果AxisType.Time存在，且 X轴或Y轴 不含有非step goupu的AxisType，则将AxisType.Time移动到列表最后的位置；
        /// </summary>
        /// <param name="listCol">原始绘图结果列</param>
        /// <returns>排序后的绘图结果列</returns>
        public static List<TreeGridColumnParam> OrderSelectCol(List<TreeGridColumnParam> listCol)
        {
            // Makes one pass to find whether Time is present and whether every column belongs to
            // the allowed step-group set. It rebuilds the list only when both hold.
            bool existTimeItem = false;
            bool isAllowMoveTime = true;
            foreach (TreeGridColumnParam param in listCol)
            {
                if (param.Value == AxisType.Time)
                {
                    existTimeItem = true;
                }

                // 当 X轴或Y轴 含有非step group的AxisType
                if (param.Value != AxisType.Time && param.Value != AxisType.CapA && param.Value != AxisType.EnergyA
                    && param.Value != AxisType.TempA && param.Value != AxisType.Cap && param.Value != AxisType.CapDen
                    && param.Value != AxisType.ED && param.Value != AxisType.CcVoltage && param.Value != AxisType.CcSetLimit
                    && param.Value != AxisType.RateCurrent && param.Value != AxisType.RateCurrentDensity
                    && param.Value != AxisType.RCValue && param.Value != AxisType.StartTimeOfRecord
                    && param.Value != AxisType.OvenCapRatio)
                {
                    // A single column outside the allowed set blocks the move, even when Time is
                    // present.
                    isAllowMoveTime = false;
                }
            }

            // Time存在，且 X轴或Y轴 不含有非step goupu的AxisType
            if (existTimeItem && isAllowMoveTime)
            {
                // Builds a new list with all non-Time columns in their original order and Time
                // appended last. For example, [Time, Cap, ED] becomes [Cap, ED, Time].
                List<TreeGridColumnParam> listNew = new List<TreeGridColumnParam>();
                TreeGridColumnParam timeParam = null;
                foreach (TreeGridColumnParam param in listCol)
                {
                    if (param.Value == AxisType.Time)
                    {
                        timeParam = param;
                    }
                    else
                    {
                        listNew.Add(param);
                    }
                }

                listNew.Add(timeParam);
                return listNew;
            }

            // When nothing moves, the caller gets back the same list instance, not a copy.
            return listCol;
        }

        /// <summary>
        /// Returns true at the first column whose Value is AxisType.DateTime, and false for an
        /// empty list.
        /// </summary>
        public static bool HaseTimeInCol(List<TreeGridColumnParam> listCol)
        {
            foreach (TreeGridColumnParam param in listCol)
            {
                if (param.Value == AxisType.DateTime)
                {
                    return true;
                }
            }
            return false;
        }
    }
}
