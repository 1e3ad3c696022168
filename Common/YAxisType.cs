namespace Common
{
    /// <summary>
    /// Names of the chart Y axes a line can be drawn on: Y1 and Y3 on the left, Y2 and Y4 on the
    /// right. The step-quantity names of the GF report graph give each quantity its own axis.
    /// </summary>
    public static class YAxisType
    {
        public const string Y1 = "Y1";
        public const string Y2 = "Y2";
        public const string Y3 = "Y3";
        public const string Y4 = "Y4";

        public const string StepVoltage = Y1;
        public const string StepCurrent = Y2;
        public const string StepCapacity = Y3;
        public const string StepEnergy = Y4;
    }
}
