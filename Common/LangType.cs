namespace Common
{
    /// <summary>Short names of the program languages.</summary>
    public static class LangType
    {
        /// <summary>Simplified Chinese.</summary>
        public static readonly SysConfigParam.Language_Tpye ch = SysConfigParam.Language_Tpye.language_ChineseSimplified;
    }
}
