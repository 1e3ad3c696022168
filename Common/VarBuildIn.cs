namespace Common
{
    public class VarBuildIn
    {
        public enum Type
        {
            IR
        }

        /// <summary>
        /// The column title of a built-in value.
        /// </summary>
        public static string TypeName(Type t)
        {
            switch (t)
            {
                case Type.IR:
                    return Resource.Resource.ir;
                default:
                    return t.ToString();
            }
        }
    }
}
