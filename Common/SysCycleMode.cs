using CycleModeType = Common.Nda.Curve.CycleMode;

namespace Common
{
    /// <summary>
    /// How records are grouped into cycles: by the step types (general, charge first, discharge
    /// first) or, user defined, as CycleModeStepRange steps from step CycleModeStartStep on.
    /// </summary>
    public class SysCycleMode
    {
        [IniConventionalAttributes]
        public CycleModeType CycleMode { get; set; } = CycleModeType.GENERAL;

        [IniConventionalAttributes]
        public int CycleModeStartStep { get; set; } = 1;

        [IniConventionalAttributes]
        public int CycleModeStepRange { get; set; } = 2;

        /// <summary>
        /// True when both group records into the same cycles.
        /// </summary>
        public bool Equal(SysCycleMode other)
        {
            return other != null
                && CycleMode == other.CycleMode
                && CycleModeStartStep == other.CycleModeStartStep
                && CycleModeStepRange == other.CycleModeStepRange;
        }
    }
}
