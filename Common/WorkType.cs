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

        public static type ToType(type t)
        {
            return t;
        }

        public static string Text(type t)
        {
            return t.ToString();
        }

        /// <summary>A test stopped by a protection (or waiting on one) can be continued from its history.</summary>
        public static bool AllowHisContinue(type t)
        {
            return t == type.protection || t == type.waitProtect;
        }
    }
}
