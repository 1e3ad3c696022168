/*
 * Holds the per-row state of a tree-grid row: its unique data index, data category, whether it can
 * expand and is expanded, its selection, and whether data drove its expansion.
 */
using static Common.Nda.Curve;

namespace BTSDALib
{
    /*
        定义对绘图列的具体数据的行的绘制方式
    */
    public class TreeGridRow
    {
        public int Index;     // 数据的唯一索引

        public DataType Type;
        public bool IsEnableExpand;
        public bool IsExpand;

        // 选择状态
        public bool IsSelected = false;

        // 是否是通过属性控制的当前的扩展状态
        public bool IsExpandedByData;

        public TreeGridRow()
        {
        }

        /// <summary>
        /// Leaves IsEnableExpand and IsExpand false; callers set them afterward.
        /// </summary>
        public TreeGridRow(int index, DataType type, bool isExpandByData)
        {
            Index = index;
            Type = type;
            IsExpandedByData = isExpandByData;
        }
    }
}
