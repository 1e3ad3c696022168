namespace Common
{
    public class ConditionStep
    {
        public enum type
        {
            Curve,
            Curve485Find,
            CurveFind,
            TempCurve
        }

        public enum SetType
        {
            Global
        }
    }
}
