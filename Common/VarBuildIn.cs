namespace Common
{
    public class VarBuildIn
    {
        public enum Type
        {
            IR
        }
    }
}
