namespace Common
{
    public class SysConfigParam
    {
        public enum Language_Tpye
        {
            English,
            language_ChineseSimplified,
            language_ChineseTraditional,
            language_English,
            language_Japan,
            language_Korea,
            UTF8
        }
    }
}
