namespace BTSDALib
{
    /// <summary>
    /// The library's files write Curve.X for the statistics, texts and enums of Common.Nda.Curve,
    /// while the chart namespace is also named Curve. Inside BTSDALib this class is what the name
    /// Curve means, so those calls reach Common.Nda.Curve; the chart types are written
    /// global::Curve.X.
    /// </summary>
    internal class Curve : Common.Nda.Curve
    {
    }
}
