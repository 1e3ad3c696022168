namespace Common
{
    /// <summary>
    /// One step of a test's plan as the server database stores it.
    /// </summary>
    public class SqlStep
    {
        public uint StepID { get; set; }

        public uint StepType { get; set; }

        /// <summary>
        /// The step as XML text (one StepItem element).
        /// </summary>
        public string StepData { get; set; }

        public string BitMap { get; set; }
    }
}
