namespace Common
{
    /// <summary>
    /// Value helpers for the record under a file's cursor, under the name the general text export
    /// uses; they are those of Common.Nda.Curve.
    /// </summary>
    public static class MathCurve
    {
        /// <summary>The auxiliary value of type t (stored as dataType) in the record under the cursor.</summary>
        public static double GetAuxValue(Common.Nda.IBTSFile file, AuxDataType.type t, Ndc.NdcDefine.NDC_DATA_TYPE dataType)
        {
            return Common.Nda.Curve.GetAuxValue(file, t, dataType);
        }

        /// <summary>The value t of the record under the file's cursor as text (Curve.ToDisplayValueStr).</summary>
        public static string ToDisplayValueStr(Common.Nda.IBTSFile file, Common.Nda.Curve.AxisType t, SystemUnit sysUnit, bool addUnit,
            AuxDataType.type auxType, Ndc.NdcDefine.NDC_DATA_TYPE ndcType)
        {
            return Common.Nda.Curve.ToDisplayValueStr(file, t, sysUnit, addUnit, auxType, ndcType);
        }
    }
}
