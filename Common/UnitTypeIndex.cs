namespace Common
{
    /// <summary>Unit kinds named by their unit, cast to Unit.type by callers.</summary>
    public enum UnitTypeIndex
    {
        /// <summary>Energy density; shares the decimal places of specific energy.</summary>
        kJ_m3 = (int)Unit.type.UT_ENG_RATE
    }
}
