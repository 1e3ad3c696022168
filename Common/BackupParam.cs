using System;

namespace Common
{
    public class BackupParam
    {
        // Bits of BackupParam.BackupTypee (BackupDemo tests them with &).
        [Flags]
        public enum BackupType
        {
            finished = 1,
            fixedTime = 2,
            free = 4,
            onTime = 8
        }

        public enum TaskStatus
        {
            waiting,
            exporting,
            finished,
            backupFailed
        }

        public enum FileNameType
        {
            barcode,
            batch,
            custom
        }

        public enum FileType
        {
            csv,
            excel,
            nda
        }
    }
}
