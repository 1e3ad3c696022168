namespace Common.Ndc
{
    public partial class NdcFile
    {
        /// <summary>
        /// How CycleStatisticsEx / StepStatisticsEx group the records into cycles and steps and
        /// which extra values they gather.
        /// </summary>
        public class CycleStatisticsCnd
        {
            /// <summary>Cycle grouping mode (general, charge first, discharge first, user defined).</summary>
            public SysCycleMode CycleMode { get; set; } = new SysCycleMode();

            public SystemDA SysDa { get; set; }

            /// <summary>Step plan of the test (null when unknown).</summary>
            public Step Step { get; set; }

            /// <summary>Test options kept beside the data (.ndax NdaxConfig.xml; null when absent).</summary>
            public XmlNdaxConfig NdaxConfig { get; set; }

            /// <summary>Current range of the channel (A), used for the range-relative values.</summary>
            public float CurrRange { get; set; }

            /// <summary>Voltage range of the channel.</summary>
            public uint VoltRange { get; set; }

            /// <summary>Gather aux channel statistics too.</summary>
            public bool Aux { get; set; }

            /// <summary>Gather the end temperature of steps.</summary>
            public bool EndTemp { get; set; }

            /// <summary>Count the total charge/discharge capacity over the test.</summary>
            public bool StatisticsTotalCap { get; set; }

            /// <summary>1: accumulate capacity across steps of a cycle.</summary>
            public byte IsCumnlate { get; set; }

            /// <summary>Include the records of the test's moved files (ListMoveNdcFile).</summary>
            public bool LoadMoveNdc { get; set; } = true;

            /// <summary>Step-type filters used by the report configuration (charge, discharge, rest).</summary>
            public bool CCStep { get; set; } = true;

            public bool DCStep { get; set; } = true;

            public bool RestStep { get; set; } = true;
        }
    }
}
