/*
 * Nested enum of line type names; LINE and Line differ only by case.
 */
namespace Common
{
    public static class LineType
    {
        public enum type
        {
            BOLD,
            Dot,
            LINE,
            Line,
            LineDot,
            Straight
        }
    }
}
