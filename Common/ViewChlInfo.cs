/*
 * Declares FormType, four kinds the partial ViewChlInfo class distinguishes.
 */
namespace Common
{
    public partial class ViewChlInfo
    {
        public enum FormType
        {
            HisTest,
            NdaFile,
            NdaxFile,
            ndfFile
        }
    }
}
