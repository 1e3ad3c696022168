using System.Collections.Generic;
using System.Drawing;

namespace Common
{
    /// <summary>
    /// The cycles a load reads, as taken from the cycle-range bar: the segments in ListRange when
    /// it holds any (each Point is first cycle X to last cycle Y, 1-based), otherwise the single
    /// span Min to Max, both ends included.
    /// </summary>
    public class CycleRangeParam
    {
        public uint Min { get; set; } = 1;

        public uint Max { get; set; } = 1;

        public List<Point> ListRange { get; set; } = new List<Point>();
    }
}
