namespace Common
{
    public static class DataFlag
    {
        public enum type
        {
            EN_NORMAL,
            _9PARAM,
            _9s,
            A,
            ATemp,
            ATTP,
            AUTFF,
            AUTPP,
            EN_CUS_USERINDEX,
            EN_DF_CUSTYPE,
            I,
            INVALID,
            M,
            MUTP,
            SMBUS,
            T,
            Temp,
            TI,
            TU,
            TUI,
            U,
            UI,
            USER
        }
    }
}
