namespace Common
{
    /// <summary>
    /// An SMBus register recorded with the data; StringData holds the text of string registers.
    /// </summary>
    public class BitRegister
    {
        public int AuxID { get; set; }

        public string Name { get; set; } = string.Empty;

        public string Unit { get; set; } = string.Empty;

        public string StringData { get; set; } = string.Empty;
    }
}
