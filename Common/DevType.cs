namespace Common
{
    public static class DevType
    {
        // A byte in the device info (0 = unknown); types from BTS610 on can be downloaded (DownloadTaskItem).
        public enum type
        {
            bts_9_system = 1,
            BTS610,
            BTS612,
            BTS622,
            BTS63X,
            BTS650
        }

        /// <summary>First type whose tests can be continued from history (HisContinueMultLoading).</summary>
        public const type UNIT_DEV_912 = type.BTS610;

        public static bool Is9S(type t)
        {
            return t == type.bts_9_system;
        }

        /// <summary>Plus devices write the plus record format (NdcDefine.IsPlus).</summary>
        public static bool IsPlus(type t)
        {
            return t == type.BTS650;
        }

        /// <summary>The 4-series devices of the normal format (they report unit serial numbers).</summary>
        public static bool Is4SNormal(type t)
        {
            return t >= type.BTS610 && t <= type.BTS63X;
        }

        /// <summary>Name of a device type as used in file names ("BTS9" for the 9-series).</summary>
        public static string Text(type t)
        {
            return t == type.bts_9_system ? "BTS9" : t.ToString();
        }
    }
}
