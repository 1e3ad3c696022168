namespace Common
{
    public class EnvironmentParam
    {
        public enum Type
        {
            AirPress,
            Bar,
            Flow,
            Press,
            Temp
        }
    }
}
