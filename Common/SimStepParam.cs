namespace Common
{
    public class SimStepParam
    {
        public enum ResourceType
        {
            Local_File,
            Server_File
        }
    }
}
