namespace Common
{
    public class SystemConfig
    {
        public enum StarMode
        {
            TESLA
        }
    }
}
