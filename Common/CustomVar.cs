namespace Common
{
    /// <summary>
    /// A custom variable recorded with the data (one column of the record table).
    /// </summary>
    public class CustomVar
    {
        public int AuxID { get; set; }

        public string Name { get; set; } = string.Empty;

        public string Unit { get; set; } = string.Empty;
    }
}
