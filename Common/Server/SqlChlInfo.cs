namespace Common
{
    /// <summary>
    /// A 9-series channel's test as the server database keys it: the middle unit's nuid, the
    /// unit, the real channel id and the test id.
    /// </summary>
    public class SqlChlInfo
    {
        public uint ZwjNuid { get; set; }

        public uint UnitID { get; set; }

        public uint ChlID { get; set; }

        public uint TestID { get; set; }

        public override string ToString()
        {
            return string.Format("{0:X}-{1}-{2}", ZwjNuid, UnitID, ChlID);
        }
    }
}
