using System.Collections.Generic;
using Common;
using Common.Nda;
using AxisType = Common.Nda.Curve.AxisType;

namespace BTSDALib.Steps
{
    /// <summary>
    /// The curve settings of the curve tabs (ChildFrame's "Curve set") and of the GF report's
    /// graph: LineChartConfig, where the aux channels of the open test can be chosen as Y values
    /// too (AuxCurve, on by default; without a file there are none).
    /// </summary>
    public class CurverConfigWnd : LineChartConfig
    {
        private readonly IBTSFile _file;

        public CurverConfigWnd(IBTSFile file)
        {
            _file = file;
        }

        /// <summary>Aux channels are offered as Y values.</summary>
        public bool AuxCurve { get; set; } = true;

        protected override List<YItem> GetYItems(AxisType x)
        {
            List<YItem> list = base.GetYItems(x);
            if (AuxCurve && _file != null)
            {
                foreach (AuxDataTypeItem item in AuxDataType.GetAllAuxDataType(_file))
                {
                    list.Add(new YItem { T = AxisType.AUX, AuxKey = item.AuxKey, AuxType = item.AuxDataTypee, Name = AuxDataType.Text(item, true) });
                }
            }
            return list;
        }
    }
}
