namespace BTS9.BTS
{
    // Only cast from an int (BackupDemo); no value is named. BTS9.BTS is a namespace, so files that
    // import BTS9 still mean Common.BTS by BTS.
    public enum eMIDDLETYPE
    {
    }
}
