namespace BTS9
{
    public class BTS
    {
        // Only cast from an int (BackupDemo); no value is named.
        public enum eMIDDLETYPE
        {
        }
    }
}
