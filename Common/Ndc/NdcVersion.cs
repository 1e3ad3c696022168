namespace Common
{
    /// <summary>Ndc versions the windows compare with.</summary>
    public static class NdcVersion
    {
        /// <summary>First version with the extended detail columns (each aux channel in its own file).</summary>
        public const Ndc.NdcDefine.NdcVer Ndc_13 = Ndc.NdcDefine.NdcVer.VerHP;
    }
}
