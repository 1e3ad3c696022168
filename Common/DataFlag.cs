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

        /// <summary>A custom value of an aux channel (DBC, SMBus, user variable) read as stored.</summary>
        public class CustomItem
        {
            public int AuxID { get; set; }
            public Ndc.NdcDefine.NDC_DATA_TYPE CustomType { get; set; }
            public type T { get; set; }
        }

        /// <summary>A custom double value of an aux channel, stored in the unit GetUnit(T) gives.</summary>
        public class CustomDItem
        {
            public int AuxID { get; set; }
            public Ndc.NdcDefine.NDC_DATA_TYPE CustomType { get; set; }
            public type T { get; set; }
        }

        /// <summary>The unit custom double values of a channel with this flag are stored in.</summary>
        public static Unit.UnitIndex GetUnit(type t)
        {
            switch (t)
            {
                case type.U:
                    return Unit.UnitIndex._mV;
                case type.T:
                case type.Temp:
                case type.ATemp:
                    return Unit.UnitIndex.Celsius;
                case type.I:
                    return Unit.UnitIndex.mA;
                default:
                    return Unit.UnitIndex.IndexNone;
            }
        }

        /// <summary>The aux value type a custom value of a channel with this flag is.</summary>
        public static AuxDataType.type ToAuxDataType(type t)
        {
            switch (t)
            {
                case type.U:
                    return AuxDataType.type.U;
                case type.T:
                case type.Temp:
                case type.ATemp:
                    return AuxDataType.type.T;
                case type.I:
                    return AuxDataType.type.I;
                case type.SMBUS:
                    return AuxDataType.type.USMBUS;
                case type.USER:
                case type.EN_CUS_USERINDEX:
                    return AuxDataType.type.NDC_NEW_CUSTOM;
                case type.EN_DF_CUSTYPE:
                case type._9PARAM:
                    return AuxDataType.TypeNdfParam;
                default:
                    return AuxDataType.type.None;
            }
        }

        /// <summary>The aux sheet a custom value of a channel with this flag goes to.</summary>
        public static AuxDataType.DataType ToDataType(type t)
        {
            switch (t)
            {
                case type.U:
                    return AuxDataType.DataType.VOLTAGE;
                case type.T:
                case type.Temp:
                case type.ATemp:
                    return AuxDataType.DataType.TEMPERATURE;
                case type.I:
                    return AuxDataType.DataType.Electric;
                case type.SMBUS:
                    return AuxDataType.DataType.SMBus;
                case type.USER:
                case type.EN_CUS_USERINDEX:
                    return AuxDataType.DataType.CustomVar;
                case type.EN_DF_CUSTYPE:
                    return AuxDataType.DataType.DF;
                case type._9PARAM:
                    return AuxDataType.DataType.DF_Param;
                default:
                    return AuxDataType.DataType.Null;
            }
        }
    }
}
