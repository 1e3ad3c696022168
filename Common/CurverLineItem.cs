using System.Drawing;

namespace Common
{
    /// <summary>
    /// One Y line of a chart (Curve.CurverItem.YName): what it shows, on which Y axis, in which unit
    /// and colour.
    /// </summary>
    public class CurverLineItem
    {
        public Common.Nda.Curve.AxisType ParamType { get; set; }

        /// <summary>The auxiliary data shown when ParamType is AxisType.AuxData.</summary>
        public AuxDataType.type AuxDataType { get; set; }

        public Unit.UnitIndex UnitIndex { get; set; }

        /// <summary>The unit of an Ndf auxiliary line, as stored in the Ndf file.</summary>
        public Unit.UnitIndex NdfAuxUnitIndex { get; set; }

        /// <summary>The Y axis of the line, a YAxisType name.</summary>
        public string YAxisType { get; set; } = Common.YAxisType.Y1;

        public Color ForeColor { get; set; } = Color.Red;

        public bool IsShow { get; set; } = true;

        /// <summary>Name of a recorded signal (set for signal lines from the data file).</summary>
        public string SignalName { get; set; } = string.Empty;

        public string SignalUnit { get; set; } = string.Empty;

        /// <summary>The name of the line without unit; the chart labels the line with it.</summary>
        public string YLabel
        {
            get
            {
                if (!string.IsNullOrEmpty(SignalName))
                {
                    return SignalName;
                }
                if (ParamType == Common.Nda.Curve.AxisType.AuxData)
                {
                    return Common.AuxDataType.Text(AuxDataType);
                }
                return Common.Nda.Curve.Text(ParamType);
            }
        }

        /// <summary>The name with its unit, e.g. "Voltage(V)"; the name alone when there is no unit.</summary>
        public string YTextWithUnit()
        {
            string unit = !string.IsNullOrEmpty(SignalUnit) ? SignalUnit : Unit.GetUnit(UnitIndex);
            if (string.IsNullOrEmpty(unit))
            {
                return YLabel;
            }
            return YLabel + "(" + unit + ")";
        }
    }
}
