namespace Common
{
    public static class ChlType
    {
        // (int)value - 100 is the aux type put in the NDC key (ExportCycleExcel).
        public enum type
        {
            ChlAuxBase = 103
        }
    }
}
