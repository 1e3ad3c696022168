// Stand-in for DevComponents.DotNetBar.eCircularProgressType (DotNetBar), the look of a
// CircularProgress; only the values the code sets.
namespace DevComponents.DotNetBar
{
    public enum eCircularProgressType
    {
        /// <summary>
        /// Turning dots, for work of unknown length.
        /// </summary>
        Dot,

        /// <summary>
        /// A ring that fills with the value.
        /// </summary>
        Donut
    }
}
