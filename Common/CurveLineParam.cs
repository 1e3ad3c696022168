using System.Drawing;
using AxisType = Common.Nda.Curve.AxisType;

namespace Common
{
    /// <summary>
    /// One Y line of a curve: which value it draws (an axis type, or an aux channel by aux key,
    /// or a device-parameter channel by NdfAuxKey), its colour and the Y axis it is drawn on.
    /// Every property is kept in the settings file as a plain key.
    /// </summary>
    public class CurveLineParam
    {
        [IniConventionalAttributes]
        public AxisType AxisType { get; set; } = AxisType.Volt;

        [IniConventionalAttributes]
        public AuxDataType.type AuxDataType { get; set; } = Common.AuxDataType.type.None;

        [IniConventionalAttributes]
        public long AuxKey { get; set; }

        [IniConventionalAttributes]
        public string NdfAuxKey { get; set; } = string.Empty;

        [IniConventionalAttributes]
        public Color Color { get; set; } = Color.Red;

        [IniConventionalAttributes]
        public bool IsShow { get; set; } = true;

        /// <summary>
        /// Name and unit of the bus or device-parameter signal the line shows, refreshed from
        /// the opened file (CurveDisplay.UpdateListCurveSignalUnit).
        /// </summary>
        [IniConventionalAttributes]
        public string SignalName { get; set; } = string.Empty;

        [IniConventionalAttributes]
        public string SignalUnit { get; set; } = string.Empty;

        /// <summary>
        /// The Y axis the line is drawn on, one of the YAxisType names.
        /// </summary>
        [IniConventionalAttributes]
        public string YAxisType { get; set; } = Common.YAxisType.Y1;

        public CurveLineParam Clone()
        {
            return (CurveLineParam)MemberwiseClone();
        }
    }
}
