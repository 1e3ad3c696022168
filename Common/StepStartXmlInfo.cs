namespace Common
{
    /// <summary>
    /// The step plan a test was started with, as the server stores it: the plan's name and its
    /// Step.xml text (Step.xmlx for 9-series devices).
    /// </summary>
    public class StepStartXmlInfo
    {
        public string StepName { get; set; } = string.Empty;

        public string StepXml { get; set; } = string.Empty;

        /// <summary>
        /// The plan; null when the text is not a step plan.
        /// </summary>
        public Step GetStep()
        {
            return string.IsNullOrWhiteSpace(StepXml) ? null : XmlStep.FromString(StepXml);
        }

        public Step9 GetStep9()
        {
            return string.IsNullOrWhiteSpace(StepXml) ? null : XmlStep9.FromString(StepXml);
        }
    }
}
