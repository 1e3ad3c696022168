using System;

namespace Common
{
    /// <summary>
    /// A condition of a step that refers to a file of its own (a curve or an expression), found
    /// by GUID beside the test. Saved inside the step's Limit in Step.xml.
    /// </summary>
    public class ConditionStep
    {
        public enum type
        {
            Curve,
            Curve485Find,
            CurveFind,
            TempCurve
        }

        public enum SetType
        {
            Global
        }

        public type ConditionType { get; set; }

        /// <summary>Whether the condition holds for the whole test or this step only.</summary>
        public SetType GlobleType { get; set; }

        public Guid GUID { get; set; }
    }
}
