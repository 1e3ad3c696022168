/*
 * Extends the WinForms ToolStripMenuItem so each checkable entry carries the curve it stands for:
 * an axis type, packed aux fields, or a list of data names. The static factories fill these fields
 * for plain axes, aux data types and named data with an aux ID. Each factory gives the item a
 * Name, copies it to Text and turns on CheckOnClick. Key derives a string identity from the axis
 * type. The aux ID, type, type ID and NDC data type are decoded from AuxKey on each read rather
 * than stored.
 */
using Common.Ndc;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Common;
using static Common.Nda.Curve;

namespace BTSDALib
{
    public class MenuItem : ToolStripMenuItem
    {
        /// <summary>
        /// UNDEFINE is the default and makes Key return "undefine".
        /// </summary>
        AxisType _t = AxisType.UNDEFINE;
        public AxisType T { get { return _t; } set { _t = value; } }
        AuxDataType.type _auxDataType;
        public AuxDataType.type AuxDataType { get { return _auxDataType; } set { _auxDataType = value; } }
        /// <summary>
        /// Only AuxKey is stored; the four read-only properties below unpack it on every access, so
        /// reassigning AuxKey changes all of them.
        /// </summary>
        private long _auxKey;
        public long AuxKey { get { return _auxKey; } set { _auxKey = value; } }
        public int AuxID { get { return Common.Ndc.AuxKey.GetAuxID(_auxKey); } }
        public int AuxType { get { return Common.Ndc.AuxKey.GetAuxType(_auxKey); } }
        public int TypeID  { get { return Common.Ndc.AuxKey.GetAuxTypeID(_auxKey); }}
        public NdcDefine.NDC_DATA_TYPE NdcDataType 
        { 
            get { return Common.Ndc.AuxKey.GetNdcDataType(_auxKey); }
        }
        /// <summary>
        /// For an AUX item whose aux data type is Ignore, this string is the whole key, so leaving
        /// it empty gives an empty key.
        /// </summary>
        private string _ndfAuxKey = string.Empty;
        //对于特定辅助通道数据，保存其通道索引
        public string NdfAuxKey { get { return _ndfAuxKey; } set { _ndfAuxKey = value; } }
        private Unit.UnitIndex _ndfAuxUnitIndex = Unit.UnitIndex.None;
        public Common.Unit.UnitIndex NdfAuxUnitIndex { get { return _ndfAuxUnitIndex; } set { _ndfAuxUnitIndex = value; } }
        private int _mapAuxID = 0;
        public int MapAuxID { get { return _mapAuxID; } set { _mapAuxID = value; } }
        /// <summary>
        /// Key joins these with "-" for the numeric axis types; for example, T = 100005 with names
        /// A and B gives "DBC-A-B".
        /// </summary>
        List<string> _listDataName = new List<string>();
        public List<string> ListDataName { get { return _listDataName; } set { _listDataName = value; } }
        /// <summary>
        /// Identifies the curve; AUX items with type Ignore use NdfAuxKey as it stands, and numeric
        /// ranges of the axis type choose the prefix from the data names.
        /// </summary>
        public string Key()
        {
            if (_t == AxisType.UNDEFINE)
            {
                return "undefine";
            }
            if (_t == AxisType.AUX)
            {
                if (_auxDataType == Common.AuxDataType.type.Ignore)
                {
                    return _ndfAuxKey;
                }
                return string.Format("Aux-{0}-{1}-{2}-{3}", _auxDataType, AuxID, AuxType, TypeID);
            }
            // The ranges are checked in ascending blocks of 100000, and each block picks one
            // prefix for the same joined data names.
            if ((int)_t >= 100000 && (int)_t <= 199999)
            {
                return string.Format("DBC-{0}", string.Join("-", _listDataName));
            }
            if ((int)_t >= 200000 && (int)_t <= 299999)
            {
                return string.Format("SMBUS-{0}", string.Join("-", _listDataName));
            }
            if ((int)_t >= 300000 && (int)_t <= 399999)
            {
                return string.Format("Var-{0}", string.Join("-", _listDataName));
            }
            // The range ends at 499998, so 499999 falls through to the curve text.
            if ((int)_t >= 400000 && (int)_t <= 499998)
            {
                return string.Format("VarParam-{0}", string.Join("-", _listDataName));
            }
            // Types outside the numeric ranges, including values of 500000 and above, fall back to
            // the curve's display text.
            return Curve.Text(_t);
        }
        /// <summary>
        /// 新建一个菜单项
        /// </summary>
        /// <param name="t"></param>
        /// <returns></returns>
        public static MenuItem NewMenuItem(AxisType t)
        {
            // ListDataName stays empty here, so if t lies in one of Key's numeric ranges, the key
            // is only the prefix, such as "DBC-".
            MenuItem item = new MenuItem { T = t, Name = Curve.Text(t), AutoSize = true };
            item.Text = item.Name;
            item.CheckOnClick = true;
            return item;
        }
        /// <summary>
        /// 辅助通道数据类型
        /// </summary>
        /// <param name="typeItem"></param>
        /// <returns></returns>
        public static MenuItem NewMenuItem(AuxDataTypeItem typeItem)
        {
            // AuxKey is copied from the source item, so unless its type is Ignore, Key uses the
            // aux ID, type and type ID packed there.
            MenuItem item = new MenuItem 
            { 
                T = AxisType.AUX, 
                AuxDataType = typeItem.AuxDataTypee,
                AuxKey = typeItem.AuxKey, 
                MapAuxID = typeItem.MapAuxID,
                Name = Common.AuxDataType.Text(typeItem, true), 
                NdfAuxKey = typeItem.NdfAuxKey,
                NdfAuxUnitIndex = typeItem.NdfAuxUnitIndex,
                AutoSize = true 
            };
            item.Text = item.Name;
            item.CheckOnClick = true;
            return item;
        }
        /// <summary>
        /// DBC辅助通道上传数据
        /// </summary>
        /// <param name="nAuxID"></param>
        /// <returns></returns>
        public static MenuItem NewMenuItem(AxisType t, int nAuxID, string[] strName)
        {
            // Only the aux ID is packed into the key; the other fields are zero.
            MenuItem item = new MenuItem 
            { 
                T = t, 
                AuxKey = Common.Ndc.AuxKey.GetKey(nAuxID, 0, 0, 0), 
                ListDataName = strName.ToList() 
            };
            // The menu text is the last name, so strName must not be empty.
            item.Name = item.ListDataName.Last();
            item.AutoSize = true;
            item.Text = item.Name;
            item.CheckOnClick = true;
            return item;
        }
        /// <summary>
        /// Unlike the previous factory, the menu text is the separate display name and the last
        /// entry of strName is never read, so an empty array is accepted.
        /// </summary>
        public static MenuItem NewMenuItemDfParam(AxisType t, int nAuxID, string[] strName, string strDaDisplayName)
        {
            MenuItem item = new MenuItem 
            { 
                T = t,
                AuxKey = Common.Ndc.AuxKey.GetKey(nAuxID, 0, 0, 0), 
                ListDataName = strName.ToList(),
                Name = strDaDisplayName, 
                AutoSize = true 
            };
            item.Text = item.Name;
            item.CheckOnClick = true;
            return item;
        }
    }
}
