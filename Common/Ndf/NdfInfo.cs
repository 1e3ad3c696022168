using System.Collections.Generic;

namespace Common.Ndf
{
    /// <summary>
    /// The device a .ndf test ran on: channel identity, ranges (RangVol mV, RangInfo current
    /// ranges A) and the versions and serial numbers of its middle (zwj), lower (xwj) and aux
    /// units. Guids are hex text (StrChg.Str16ToBuf reads them).
    /// </summary>
    public class NdfDevInfo
    {
        /// <summary>Version of one aux unit.</summary>
        public class AuxUnit
        {
            public string aux_ver { get; set; } = string.Empty;
        }

        public uint dev_uid { get; set; }

        public byte unit_id { get; set; }

        public int chl_id { get; set; }

        public uint test_id { get; set; }

        public uint RangVol { get; set; }

        public List<float> RangInfo { get; set; } = new List<float>();

        public string zwj_ver { get; set; } = string.Empty;

        public string zwj_guid { get; set; } = string.Empty;

        public string zwj_sn { get; set; } = string.Empty;

        public string xwj_ver { get; set; } = string.Empty;

        public string xwj_guid { get; set; } = string.Empty;

        public string xwj_sn { get; set; } = string.Empty;

        public List<AuxUnit> AuxInfo { get; set; } = new List<AuxUnit>();
    }

    /// <summary>What a .ndf test was (names, times as text, battery mass in mg).</summary>
    public class NdfTestInfo
    {
        public uint test_id { get; set; }

        public string test_name { get; set; } = string.Empty;

        public string step_name { get; set; } = string.Empty;

        public string batch_no { get; set; } = string.Empty;

        public string barcode { get; set; } = string.Empty;

        public string creator { get; set; } = string.Empty;

        public string info { get; set; } = string.Empty;

        public string start_time { get; set; } = string.Empty;

        public string end_time { get; set; } = string.Empty;

        public float battery_mass { get; set; }
    }
}
