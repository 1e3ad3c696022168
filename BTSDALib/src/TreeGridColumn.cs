/*
 * Defines a DataGridView text column for the tree grid that describes one plotted data item and
 * sizes its own header. Every domain property on the column reads or writes a TreeGridColumnParam
 * held in _param, so the column and its Param always share one state. The static NewColumn and
 * NewNdfAuxCol factories build read-only, unsortable, right-aligned columns with an empty header.
 * The caller must then call RefreshTitle with a SystemUnit and a Font to fill HeaderText and
 * choose Width. The choice of constructor decides which fields of the param are filled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Common;
using static Common.Nda.Curve;

namespace BTSDALib
{
    /// <summary>
    /// Stores nothing beyond the grid column itself, so assigning Param swaps the value, data type,
    /// aux item, DBC, SMBus, custom-variable and rate settings all at once.
    /// </summary>
    public class TreeGridColumn : DataGridViewTextBoxColumn
    {
        public TreeGridColumnParam Param
        {
            get { return _param; }
            set { _param = value; }
        }
        /// <summary>
        /// Created together with each column, so the constructors can write straight into
        /// _param.DataTypeItem, which TreeGridColumnParam also creates up front.
        /// </summary>
        private TreeGridColumnParam _param = new TreeGridColumnParam();

        /// <summary>
        /// 通用属性 返回Value
        /// </summary>
        public AxisType Value
        {
            get { return _param.Value; }
        }
        /// <summary>
        /// 判断是否是Aux数据
        /// </summary>
        public DataType DataType
        {
            get { return _param.DataType; }
            set { _param.DataType = value; }
        }

        /// <summary>
        /// 向后兼容的AUX属性
        /// </summary>
        public AuxDataTypeItem DataTypeItem
        {
            get { return _param.DataTypeItem; }
            set { _param.DataTypeItem = value; }
        }
        public long AuxKey
        {
            // Reads through DataTypeItem, so this property and the aux getters below follow
            // whichever item is currently assigned to DataTypeItem or Param.
            get { return _param.DataTypeItem.AuxKey; }
        }

        public int AuxID
        {
            get { return _param.DataTypeItem.AuxID; }      //=AuxType*100000+TypeID，每个节点的唯一索引
        }

        public int AuxType
        {
            get { return _param.DataTypeItem.AuxType; }  //1=Aux电压；2=Aux温度；3=Aux压力； 4=Aux应变
        }

        public AuxDataType.type AuxDataType
        {
            get { return _param.DataTypeItem.AuxDataTypee; } 
        }

        public int TypeID
        {
            get { return _param.DataTypeItem.TypeID; }  //= 第几个AUX， 0～15
        }

        /// <summary>
        /// 通用属性 
        /// 判断是否选中，
        /// 主要在DbcColTreeControl中使用
        /// 在打开短通道项时，需要将上次保存的字段选中
        /// </summary>
        public bool IsSelected
        {
            get { return _param.IsSelected; }
            set { _param.IsSelected = value; }
        }
        /// <summary>
        /// DBC的信息，一个指定的信号
        /// </summary>
        public DBCSignal DbcInfo
        {
            get { return _param.DbcInfo; }
            set { _param.DbcInfo = value; }
        }

        /// <summary>
        /// 用户自定义变量信息
        /// </summary>
        public CustomVar ColCustomVar
        {
            get { return _param.ColCustomVar; }
            set { _param.ColCustomVar = value; }
        }

        public DfParam DfParam9 {
            get { return _param.DfParam9; }
            set { _param.DfParam9 = value; }
        }

        public List<string> ListDataName
        {
            get { return _param.ListDataName; }
            set { _param.ListDataName = value; }
        }
        public BitRegister SmbusColumn
        {
            get { return _param.SmbusColumn; }
            set { _param.SmbusColumn = value; }
        }

        public Step.RateType RateType
        {
            get { return _param.RateType; }
            set { _param.RateType = value; }
        }

        /// <summary>
        /// Leaves every setting at the TreeGridColumnParam defaults: DataType Undefined, RateType
        /// gram, and Value at the enum default.
        /// </summary>
        public TreeGridColumn()
        {
        }

        public TreeGridColumn(AxisType value, DataType dataType, Step.RateType rateType)
        {
            _param.Value = value;
            _param.DataType = dataType;
            _param.RateType = rateType;
        }

        /* 该构造函数仅用于创建AUX数据、NDC数据Header  */
        public TreeGridColumn(AxisType value, DataType dataType, long nAuxKey, AuxDataType.type auxDataType, int nMapAuxID, Step.RateType rateType)
        {
            _param.Value = value;
            _param.DataType = dataType;
            // The aux item fields are written in place on the item that _param created, so no new
            // AuxDataTypeItem is allocated here.
            _param.DataTypeItem.AuxKey = nAuxKey;
            _param.DataTypeItem.AuxDataTypee = auxDataType;
            _param.DataTypeItem.MapAuxID = nMapAuxID;
            _param.RateType = rateType;
        }

        /// <summary>
        /// Builds an NDF aux header. Value is forced to AuxKey, the numeric AuxKey and MapAuxID are
        /// set to 0, and the column is identified by the string key and unit index. RateType is not
        /// set, so it keeps the default gram.
        /// </summary>
        public TreeGridColumn(DataType dataType, string strNdfAuxKey, Unit.UnitIndex u)
        {
            _param.Value = AxisType.AuxKey;
            _param.DataType = dataType;

            _param.DataTypeItem.AuxKey = 0;
            _param.DataTypeItem.AuxDataTypee = Common.AuxDataType.type.ndf;
            _param.DataTypeItem.NdfAuxKey = strNdfAuxKey;
            _param.DataTypeItem.NdfAuxUnitIndex = u;
            _param.DataTypeItem.MapAuxID = 0;
        }

        public string ToString(SystemUnit sysUnit)
        {
            return _param.ToString(sysUnit);
        }

        /// <summary>
        /// The header text must be set first because the header width below is measured from it.
        /// Loop columns get fixed widths by data type; every other column is sized from its header
        /// and a sample display value.
        /// </summary>
        public void RefreshTitle(SystemUnit sysUnit, Font font)
        {
            HeaderText = ToString(sysUnit);

            if (DataType == DataType.Others && Value == AxisType.Loop) this.Width = 30;
            else if (DataType == DataType.Step && Value == AxisType.Loop) this.Width = 50;
            else if (DataType == DataType.Aux && Value == AxisType.Loop) this.Width = 70;
            else
            {
                // Header width is the measured text plus half the font height plus 2. font.Height
                // / 2 is integer division, so a height of 13 adds 6 + 2 = 8.
                double dataWidth = ValueValidate.GetLengthF(HeaderText, font.Height) + (font.Height / 2) + 2;       // header

                // Stays empty for data types other than Others, Step and Aux. Such a column is
                // then sized only by its header and the 80 minimum, because an empty sample adds
                // just font.Height.
                string content = string.Empty;
                if (DataType == DataType.Others)
                {
                    content = new CycleParam().ToDisplayValueStr(Value, sysUnit, false);
                }
                else if (DataType == DataType.Step)
                {
                    if (Value == AxisType.EndCode)
                    {
                        // For EndCode the rest-step name serves as the sample text used to measure
                        // the cell width.
                        content = StepType.Text(StepType.type.RestStep);
                    }
                    else content = new StepParam().ToDisplayValueStr(Value, sysUnit, false);
                }
                else if (DataType == DataType.Aux)
                {
                    content = Common.Nda.Curve.ToDisplayValueStr(new Common.Ndc.NdcFile(), Value, sysUnit, false, DataTypeItem.AuxDataTypee, DataTypeItem.NdcDataType);
                }

                // Worked example with a font height of 12: a header measuring 50 gives 50 + 6 + 2
                // = 58, and a sample measuring 40 gives 52, so the larger is 58. The 80 floor then
                // lifts it to 80. A header measuring 100 would give 108, and Width would be 108.
                dataWidth = Math.Max(dataWidth, ValueValidate.GetLengthF(content, font.Height) + font.Height);
                dataWidth = Math.Max(80, dataWidth);

                // Rounding up keeps the integer Width from cutting off a fractional part of the
                // measured text.
                this.Width = (int)Math.Ceiling(dataWidth);
            }
        }

        /// <summary>
        /// Returns a text identity for the column; see TreeGridColumnParam.Key for how it is built.
        /// </summary>
        public string Key()
        {
            return _param.Key();
        }

        /*
        函数功能：
            定义树形view的列信息。
        函数参数：
            [in] value -- 该列数据绑定的项
            [in] DataType -- 数据的大类
        */
        public static TreeGridColumn NewColumn(BTSData btsData, string strName, AxisType value, DataType dataType)
        {
            // With no file loaded, the rate type stays Unknow. Otherwise it comes from the current
            // step, and TreeGridColumnParam.ToString uses it to pick units such as the dQmdV
            // denominator.
            Step.RateType rateType = Step.RateType.Unknow;
            if (btsData.File != null)
            {
                Step step = btsData.GetStep();
                rateType = btsData.GetRateType(step);
            }

            // HeaderText starts empty; RefreshTitle fills it in and sets Width once a SystemUnit
            // and a Font are known.
            return new TreeGridColumn(value,dataType, rateType)
            {
                HeaderText = string.Empty,
                Name = strName,
                ReadOnly = true,
                Resizable = DataGridViewTriState.True,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                DefaultCellStyle = {Alignment = DataGridViewContentAlignment.MiddleRight},
                FillWeight = 1
            };
        }

        /*
        函数功能：
            定义树形view的列信息。
        函数参数：
            [in] value -- 该列数据绑定的项
            [in] DataType -- 数据的大类
            [in] nAuxKey -- AUX数据独有属性：该列数据当前在Btsdata中的真实Key
        */
        public static TreeGridColumn NewColumn(BTSData btsData, string strName, AxisType value, DataType dataType, long nAuxKey, AuxDataType.type auxDataType, int nMapAuxID)
        {
            // Same rate type lookup as the other NewColumn overload, so aux columns get the same
            // unit choices as the plain columns.
            Step.RateType rateType = Step.RateType.Unknow;
            if (btsData.File != null)
            {
                Step step = btsData.GetStep();
                rateType = btsData.GetRateType(step);
            }

            return new TreeGridColumn(value, dataType, nAuxKey, auxDataType, nMapAuxID, rateType)
            {
                HeaderText = string.Empty,
                Name = strName,
                ReadOnly = true,
                Resizable = DataGridViewTriState.True,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleRight },
                FillWeight = 1
            };
        }
        /// <summary>
        /// 专门用于创建NDF AUX数据的Header
        /// </summary>
        /// <param name="strName"></param>
        /// <param name="item"></param>
        /// <returns></returns>
        public static TreeGridColumn NewNdfAuxCol(string strName, AuxDataTypeItem item)
        {
            // Only NdfAuxKey and NdfAuxUnitIndex are taken from item. The new column gets its own
            // AuxDataTypeItem with AuxKey and MapAuxID set to 0, and no rate type from the file.
            return new TreeGridColumn(Common.Nda.Curve.DataType.Aux, item.NdfAuxKey, item.NdfAuxUnitIndex)
            {
                HeaderText = string.Empty,
                Name = strName,
                ReadOnly = true,
                Resizable = DataGridViewTriState.True,
                SortMode = DataGridViewColumnSortMode.NotSortable,
                DefaultCellStyle = { Alignment = DataGridViewContentAlignment.MiddleRight },
                FillWeight = 1
            };
        }

    }
}
