namespace Common
{
    public class SlopeStep
    {
        public enum type
        {
            I,
            V
        }
    }
}
