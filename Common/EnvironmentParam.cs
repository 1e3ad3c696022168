namespace Common
{
    public class EnvironmentParam
    {
        /// <summary>Set values of a control step's environment, base-unit texts (empty: not set).</summary>
        public string Temp { get; set; } = string.Empty;

        public string Flow { get; set; } = string.Empty;

        public string Press { get; set; } = string.Empty;

        public string Bar { get; set; } = string.Empty;

        public string AirPress { get; set; } = string.Empty;

        public enum Type
        {
            AirPress,
            Bar,
            Flow,
            Press,
            Temp
        }

        /// <summary>
        /// The unit type an environment value of a control step is shown in.
        /// </summary>
        public static Unit.type GetUnit(Type t)
        {
            switch (t)
            {
                case Type.Temp:
                    return Unit.type.UT_TEMP;
                case Type.Flow:
                    return Unit.type.flow;
                case Type.AirPress:
                    return Unit.type.UT_AIRPRESSURE;
                default:
                    // Bar and Press are both pressures.
                    return Unit.type.UT_PRESS;
            }
        }
    }
}
