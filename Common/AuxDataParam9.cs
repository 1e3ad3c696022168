using System.Collections.Generic;
using System.Linq;

namespace Common
{
    /// <summary>
    /// The aux channels of a 9-series test and what is recorded from each.
    /// </summary>
    public class AuxDataParam9
    {
        /// <summary>Aux data types (temperature, voltage, ...) the aux channels record.</summary>
        public List<AuxDataType.DataType> ListDataType { get; set; } = new List<AuxDataType.DataType>();

        public List<AuxTypeItem9> ListAuxParam { get; set; } = new List<AuxTypeItem9>();

        public bool HasValue()
        {
            return ListAuxParam.Count > 0;
        }

        /// <summary>
        /// The statistics aux types (AuxDataType.type NewStart..End: max, min, average,
        /// difference) recorded by any aux channel, each once, of data type t; T_None for all.
        /// </summary>
        public List<AuxDataType.type> GetStatisticsAuxDataType(AuxDataType.DataType t)
        {
            return ListAuxParam
                .SelectMany(item => item.DicAuxType.Select(p => p.Key))
                .Where(k => k > AuxDataType.type.NewStart && k < AuxDataType.type.End)
                .Where(k => t == AuxDataType.DataType.T_None || AuxDataType.TypeToDataType(k) == t)
                .Distinct()
                .ToList();
        }
    }

    /// <summary>
    /// One aux channel of a 9-series test: for each aux type it records, the columns holding it.
    /// </summary>
    public class AuxTypeItem9
    {
        public long AuxID { get; set; }

        public List<KeyValuePair<AuxDataType.type, List<Nda.Curve.AxisType>>> DicAuxType { get; set; } =
            new List<KeyValuePair<AuxDataType.type, List<Nda.Curve.AxisType>>>();
    }
}
