namespace Common
{
    /// <summary>
    /// The unit factor of a chart axis scale: points are kept in base units and the scale shows
    /// value / UnitMag.
    /// </summary>
    public class Scale
    {
        public double UnitMag { get; set; } = 1;
    }
}
