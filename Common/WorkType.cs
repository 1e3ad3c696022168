namespace Common
{
    public static class WorkType
    {
        public enum type
        {
            _100_Condition,
            NDX_100,
            protection,
            waitProtect
        }
    }
}
