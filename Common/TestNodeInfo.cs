namespace Common
{
    /// <summary>
    /// The notes a test was started with (one per step plan version), as the server stores them.
    /// </summary>
    public class TestNodeInfo
    {
        public string TestName { get; set; } = string.Empty;

        public string StepName { get; set; } = string.Empty;

        public string Creator { get; set; } = string.Empty;

        public string BatchNo { get; set; } = string.Empty;

        /// <summary>Free remark.</summary>
        public string Info { get; set; } = string.Empty;

        /// <summary>Battery mass as entered (Unit.UnitIndex.Mass).</summary>
        public double BatteryMass { get; set; }
    }

    /// <summary>
    /// The notes of a channel's test saved into TestInfo.xml.
    /// </summary>
    public class TestNoteChlInfo
    {
        public string TestGuid { get; set; } = string.Empty;

        public string SN { get; set; } = string.Empty;

        public string FormationName { get; set; } = string.Empty;

        public string StepName { get; set; } = string.Empty;
    }

    /// <summary>
    /// Where and when a 9-series test ran, as its .nda stores it.
    /// </summary>
    public class PackTestInfo
    {
        public ushort DevID { get; set; }

        public byte ChlRow { get; set; }

        public int ChlCol { get; set; }

        public uint TestID { get; set; }

        /// <summary>Microseconds since 1970-01-01 (local time).</summary>
        public long StartTime { get; set; }

        public long StopTime { get; set; }
    }
}
