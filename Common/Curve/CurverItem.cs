using System;
using System.Collections.Generic;
using System.Drawing;
using Common;

namespace Curve
{
    /// <summary>
    /// The settings of one chart: its X quantity and unit, its Y lines (YName) and how it is drawn.
    /// </summary>
    public class CurverItem
    {
        public CurverItem()
        {
        }

        /// <summary>
        /// Builds the chart settings of a configured curve; units come from the system units.
        /// </summary>
        public CurverItem(CurveParam curveParam, SystemUnit sysUnit, Common.Step.RateType rateType)
        {
            XType = curveParam.XType;
            UnitIndex = sysUnit.GetUnitIndex(Common.Nda.Curve.UnitType(XType, rateType));
            Text = curveParam.ToString();
            Tooltip = Text;
            foreach (CurveLineParam line in curveParam.ListYLine)
            {
                CurverLineItem item = new CurverLineItem();
                item.ParamType = line.AxisType;
                item.AuxDataType = line.AuxDataType;
                item.YAxisType = Convert.ToString(line.YAxisType);
                item.ForeColor = line.Color;
                item.IsShow = line.IsShow;
                item.SignalName = line.SignalName ?? string.Empty;
                item.SignalUnit = line.SignalUnit ?? string.Empty;
                if (line.AxisType == Common.Nda.Curve.AxisType.AuxData)
                {
                    item.UnitIndex = sysUnit.GetUnitIndex(AuxDataType.UnitType(line.AuxDataType));
                }
                else
                {
                    item.UnitIndex = sysUnit.GetUnitIndex(Common.Nda.Curve.UnitType(line.AxisType, rateType));
                }
                YName.Add(item);
            }
        }

        public Common.Nda.Curve.AxisType XType { get; set; }

        /// <summary>The name of the X quantity, without unit.</summary>
        public string XName
        {
            get { return Common.Nda.Curve.Text(XType); }
        }

        /// <summary>The unit of the X values.</summary>
        public Unit.UnitIndex UnitIndex { get; set; }

        public List<CurverLineItem> YName { get; } = new List<CurverLineItem>();

        /// <summary>The chart title.</summary>
        public string Text { get; set; } = string.Empty;

        public string Tooltip { get; set; } = string.Empty;

        /// <summary>The fill colour of the point symbols.</summary>
        public Color BackColor { get; set; } = Color.White;

        /// <summary>Whether lines are drawn as lines, dots or both.</summary>
        public LineType.type LineTypee { get; set; } = LineType.type.Line;

        public bool IsShow { get; set; } = true;

        public bool TitleVisable { get; set; } = true;

        public bool Y2Visable { get; set; } = true;

        public bool Y3Visable { get; set; } = true;

        public bool Y4Visable { get; set; } = true;

        /// <summary>Whether a scale may be written with a power-of-ten factor; the chart labels
        /// always show the full value.</summary>
        public bool ScaleMagAuto { get; set; } = true;
    }
}
