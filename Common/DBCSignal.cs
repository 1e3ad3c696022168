namespace Common
{
    /// <summary>
    /// A CAN (DBC) signal recorded with the data (one column of the record table).
    /// </summary>
    public class DBCSignal
    {
        public int AuxID { get; set; }

        public string strName { get; set; } = string.Empty;

        public string Unit { get; set; } = string.Empty;
    }
}
