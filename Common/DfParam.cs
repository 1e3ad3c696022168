namespace Common
{
    /// <summary>
    /// A device (recipe) parameter recorded with the data of 9-series files. VarBuildInType says
    /// which built-in value it is, e.g. the internal resistance.
    /// </summary>
    public class DfParam
    {
        public int AuxID { get; set; }

        public string TypeName { get; set; } = string.Empty;

        public string Unit { get; set; } = string.Empty;

        public string UnitText { get; set; } = string.Empty;

        /// <summary>
        /// null when the parameter is none of the built-in values.
        /// </summary>
        public VarBuildIn.Type? VarBuildInType { get; set; }
    }
}
