using System;
using System.Collections.Generic;

namespace BTS9
{
    /// <summary>
    /// What a 9-series test was started with, as the server database stores it (bts902_test).
    /// </summary>
    public class SqlStartInfo9
    {
        public DateTime BgnTime { get; set; } = DateTime.MinValue;

        /// <summary>DateTime.MinValue while the test runs.</summary>
        public DateTime EndTime { get; set; } = DateTime.MinValue;

        public string batch { get; set; } = string.Empty;

        public string battery_model { get; set; } = string.Empty;

        public string creator { get; set; } = string.Empty;

        public string stepname { get; set; } = string.Empty;

        /// <summary>
        /// The unit's information when the test started (NdaFile.NdaUnitInfo9, little-endian).
        /// </summary>
        public List<byte> ListReservedData1 { get; set; } = new List<byte>();
    }
}
