namespace Common
{
    /// <summary>
    /// Text, unit and value helpers of the curve axis types, under the name the GF report uses; they
    /// are those of Common.Nda.Curve.
    /// </summary>
    public static class CurveAxisType
    {
        public static string Text(Common.Nda.Curve.AxisType t)
        {
            return Common.Nda.Curve.Text(t);
        }

        public static Unit.type UnitType(Common.Nda.Curve.AxisType t, Step.RateType rateType)
        {
            return Common.Nda.Curve.UnitType(t, rateType);
        }

        public static bool IsAuxData(Common.Nda.Curve.AxisType t)
        {
            return Common.Nda.Curve.IsAuxData(t);
        }

        /// <summary>The factor from base values to unit u (rate units use the battery mass).</summary>
        public static double GetRateScale(string batteryMass, Unit.UnitIndex u, AuxDataType.type t)
        {
            return Common.Nda.Curve.GetRateScale(batteryMass, u, t);
        }

        /// <summary>The value t of the record under the file's cursor in unit u.</summary>
        public static double ToDisplayValue(Common.Nda.IBTSFile file, Common.Nda.Curve.AxisType t, Unit.UnitIndex u)
        {
            return Common.Nda.Curve.ToDisplayValue(file, t, u);
        }
    }
}
