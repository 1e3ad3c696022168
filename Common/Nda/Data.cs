using System.Collections.Generic;

namespace Common.Nda
{
    /// <summary>Series of values read from the record files for the curves.</summary>
    public class Data
    {
        /// <summary>One series of doubles (the base of Curve.CurveDatas).</summary>
        public class LineF64
        {
            public List<double> ListData { get; } = new List<double>();
        }
    }
}
