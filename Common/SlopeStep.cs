using System.Collections.Generic;

namespace Common
{
    /// <summary>
    /// Settings of a slope step: current or voltage ramps, one segment a SlopeItem, repeated
    /// Cycle times. Saved inside the step's Limit in Step.xml as &lt;SlopeValue&gt;.
    /// </summary>
    public class SlopeStep
    {
        public enum type
        {
            I,
            V
        }

        /// <summary>
        /// One ramp: from StartValue to EndValue (base units) at SlopeValue per second.
        /// </summary>
        public class SlopeItem
        {
            public double StartValue { get; set; }

            public double EndValue { get; set; }

            public double SlopeValue { get; set; }
        }

        /// <summary>Whether the ramps drive the current or the voltage.</summary>
        public type SlopeType { get; set; }

        /// <summary>How many times the ramps are run.</summary>
        public int Cycle { get; set; } = 1;

        public List<SlopeItem> ListSlopeItem { get; set; } = new List<SlopeItem>();

        public static string Text(type t)
        {
            return t == type.I ? "Current" : "Voltage";
        }
    }
}
