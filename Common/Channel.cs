using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Common
{
    /// <summary>
    /// One channel of a device on a test server: where it is, which test runs on it and its
    /// ranges. Saved inside TestInfo.xml (see XmlTestInfo) as a &lt;Chl&gt; element with one
    /// child element per public property below, except the state flags that are not saved.
    /// </summary>
    public class Channel
    {
        public Channel()
        {
        }

        /// <summary>
        /// A copy of chl; the lists are new lists holding the same items.
        /// </summary>
        public Channel(Channel chl)
        {
            SvrIP = chl.SvrIP;
            DevType = chl.DevType;
            DevID = chl.DevID;
            DevUid = chl.DevUid;
            UnitID = chl.UnitID;
            ChlID = chl.ChlID;
            RealChlID = chl.RealChlID;
            TestID = chl.TestID;
            RtTestID = chl.RtTestID;
            WorkTypee = chl.WorkTypee;
            VoltRange = chl.VoltRange;
            ChgCurrRange = chl.ChgCurrRange;
            DchgCurrRange = chl.DchgCurrRange;
            ChgParalRange = chl.ChgParalRange;
            ListStepRange = new List<float>(chl.ListStepRange);
            ListAuxChl = new List<AuxChl>(chl.ListAuxChl);
            ParallChls = new List<Channel>(chl.ParallChls);
            Zwj = chl.Zwj;
            IsOnline = chl.IsOnline;
            IsAuxOnline = chl.IsAuxOnline;
            IsRunning = chl.IsRunning;
            IsCaling = chl.IsCaling;
            Locked = chl.Locked;
        }

        public string SvrIP { get; set; } = string.Empty;

        [XmlIgnore]
        public DevType.type DevType { get; set; }

        /// <summary>DevType as its number in the XML (it may hold a value the enum does not name).</summary>
        [XmlElement("DevType")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int DevTypeValue
        {
            get { return (int)DevType; }
            set { DevType = (DevType.type)value; }
        }

        public ushort DevID { get; set; }

        /// <summary>Unique id of the device on its server (9-series devices).</summary>
        public uint DevUid { get; set; }

        public byte UnitID { get; set; }

        public int ChlID { get; set; }

        /// <summary>Channel number inside the unit as the 9-series server counts it.</summary>
        public int RealChlID { get; set; }

        /// <summary>The test shown (saved) for this channel.</summary>
        public uint TestID { get; set; }

        /// <summary>The test running on the channel now.</summary>
        public uint RtTestID { get; set; }

        [XmlIgnore]
        public WorkType.type WorkTypee { get; set; }

        /// <summary>WorkTypee as its number in the XML (it may hold a value the enum does not name).</summary>
        [XmlElement("WorkTypee")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int WorkTypeeValue
        {
            get { return (int)WorkTypee; }
            set { WorkTypee = (WorkType.type)value; }
        }

        [XmlIgnore]
        public WorkType.type WorkType
        {
            get { return WorkTypee; }
            set { WorkTypee = value; }
        }

        public uint VoltRange { get; set; }

        public float ChgCurrRange { get; set; }

        public float DchgCurrRange { get; set; }

        /// <summary>Current range of the channel with its parallel channels.</summary>
        public float ChgParalRange { get; set; }

        /// <summary>Current ranges a step may choose.</summary>
        public List<float> ListStepRange { get; set; } = new List<float>();

        public List<AuxChl> ListAuxChl { get; set; } = new List<AuxChl>();

        /// <summary>Channels running in parallel with this one.</summary>
        public List<Channel> ParallChls { get; set; } = new List<Channel>();

        /// <summary>The middle unit (9-series), null when unknown.</summary>
        public ZwjItem Zwj { get; set; }

        /// <summary>Unit number as shown to the user (the same number as UnitID).</summary>
        public int UnitIDDisplay
        {
            get { return UnitID; }
        }

        /// <summary>
        /// The channel as device-unit-channel ("1-2-3"), after its server's address when withSvrIP.
        /// </summary>
        public string ToString(bool withSvrIP)
        {
            string str = string.Format("{0}-{1}-{2}", DevID, UnitID, ChlID);
            return withSvrIP && !string.IsNullOrEmpty(SvrIP) ? SvrIP + " " + str : str;
        }

        public override string ToString()
        {
            return ToString(true);
        }

        /// <summary>Channel number as shown to the user (the same number as ChlID).</summary>
        public int ChlIDDisplay
        {
            get { return ChlID; }
        }

        [XmlIgnore]
        public bool IsOnline { get; set; }

        [XmlIgnore]
        public bool IsAuxOnline { get; set; }

        [XmlIgnore]
        public bool IsRunning { get; set; }

        /// <summary>True while the channel is being calibrated.</summary>
        [XmlIgnore]
        public bool IsCaling { get; set; }

        [XmlIgnore]
        public bool Locked { get; set; }

        /// <summary>
        /// The current range of the test: the parallel range when set, else the charge range.
        /// </summary>
        public float GetCurrRange()
        {
            return ChgParalRange > 0 ? ChgParalRange : ChgCurrRange;
        }

        /// <summary>
        /// The current range with its unit, e.g. "10A".
        /// </summary>
        public string GetCurrRangeStr(SystemUnit sysUnit)
        {
            float range = GetCurrRange();
            return sysUnit.ToDisplayCurrStr(range.ToString(), range, true) + sysUnit.GetUnitStr(Unit.type.CURR_A);
        }
    }

    /// <summary>
    /// A channel taking part in a parallel test.
    /// </summary>
    public class MultChl
    {
        public byte UnitID { get; set; }

        public int ChlID { get; set; }
    }

    /// <summary>
    /// An auxiliary channel mapped to a main channel.
    /// </summary>
    public class AuxChl
    {
        public int AuxID { get; set; }

        public ChlType.type ChlType { get; set; }

        public int TypeID { get; set; }
    }

    /// <summary>
    /// An auxiliary channel of a running test as the server lists it (DownloadTaskItem).
    /// </summary>
    public class AuxType
    {
        public byte AuxChlID { get; set; }

        public byte AuxChlType { get; set; }
    }

    /// <summary>
    /// The middle unit of a 9-series device.
    /// </summary>
    public class ZwjItem
    {
        /// <summary>The middle unit's type (BackupDemo sets it from the task's MidType9).</summary>
        [XmlIgnore]
        public BTS9.BTS.eMIDDLETYPE DevType { get; set; }

        /// <summary>DevType as its number in the XML (it may hold a value the enum does not name).</summary>
        [XmlElement("DevType")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int DevTypeValue
        {
            get { return (int)DevType; }
            set { DevType = (BTS9.BTS.eMIDDLETYPE)value; }
        }

        public uint Nuid { get; set; }

        public ushort FirewareVer { get; set; }

        public ushort HardwareVer { get; set; }
    }

    /// <summary>
    /// A device as the server client knows it.
    /// </summary>
    public class Device
    {
        /// <summary>
        /// Language of the lower units, by group of eight channels (RealChlID / 8).
        /// </summary>
        public Dictionary<int, SysConfigParam.Language_Tpye> XwjLanguage { get; } = new Dictionary<int, SysConfigParam.Language_Tpye>();
    }

    /// <summary>
    /// Voltage ranges, in volts.
    /// </summary>
    public enum V_Range : uint
    {
        VRange_16V = 16
    }
}
