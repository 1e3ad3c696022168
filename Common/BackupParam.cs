using System;
using System.Collections.Generic;
using System.IO;

namespace Common
{
    /// <summary>
    /// One automatic backup task: which channel's test is saved, when (BackupTypee), as what
    /// file and where. BackupManager keeps the tasks (saved as XML).
    /// </summary>
    public class BackupParam
    {
        public string SvrIP { get; set; } = string.Empty;

        public DevType.type DeviceType { get; set; }

        public int DevID { get; set; }

        public int UnitID { get; set; }

        public int ChlID { get; set; }

        public uint TestID { get; set; }

        /// <summary>9-series channel: its middle unit's nuid, real channel id and unit type.</summary>
        public bool Is9s { get; set; }

        public uint Nuid { get; set; }

        public int RealChlID { get; set; }

        public int MidType9 { get; set; }

        public int UnitIDDisplay
        {
            get { return UnitID; }
        }

        public int ChlIDDisplay
        {
            get { return ChlID; }
        }

        public BackupType BackupTypee { get; set; } = BackupType.finished;

        /// <summary>For BackupType.fixedTime: the hour of the day (0-23) the backup runs.</summary>
        public uint FixedTime { get; set; }

        /// <summary>For BackupType.onTime: minutes between two backups.</summary>
        public int OnTimeInterval { get; set; } = 60;

        /// <summary>For BackupType.free: minutes the channel must stay idle before a backup.</summary>
        public int FreeTime { get; set; } = 10;

        public DateTime LastFreeTime { get; set; } = DateTime.MinValue;

        /// <summary>Whether the current idle spell has been backed up already.</summary>
        public bool FreeBackupAlready { get; set; }

        public bool IsPaused { get; set; }

        public TaskStatus TaskStatuss { get; set; } = TaskStatus.waiting;

        public DateTime CreateTime { get; set; } = DateTime.Now;

        public DateTime LastBackupTime { get; set; } = DateTime.MinValue;

        public bool LastBackupResult { get; set; }

        public string LastBackupFilePath { get; set; } = string.Empty;

        /// <summary>The last record sequence saved; a later backup exports only newer records.</summary>
        public uint LastSeqID { get; set; }

        /// <summary>The folder the file is saved to.</summary>
        public string BackupDir { get; set; } = string.Empty;

        /// <summary>A second folder the file is copied to; empty for none.</summary>
        public string RemoteDir { get; set; } = string.Empty;

        public bool CreateDirByDate { get; set; }

        public bool CreateDirByRemark { get; set; }

        public FileType FileTypee { get; set; } = FileType.nda;

        public FileNameType FileNameTypee { get; set; } = FileNameType.barcode;

        public string CustomFileName { get; set; } = string.Empty;

        /// <summary>For FileNameType.custom: the parts the name is made of, in order.</summary>
        public List<SystemSet.CustomFileNameType> SelectCustomFileNameType { get; set; } = new List<SystemSet.CustomFileNameType>();

        /// <summary>Whether the parts of a custom name are joined with "-".</summary>
        public bool SaveFileNameMiddleLine { get; set; } = true;

        public SystemDA.ExportType ExportTypee { get; set; }

        /// <summary>
        /// The custom report of the export; not kept in BackupSet.xml (its title dictionaries do
        /// not serialize), so the host sets it when it adds the task.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public CustomReportParam CustomReport { get; set; }

        public bool ExportAux { get; set; }

        public bool ExportMainAuxMerge { get; set; }

        /// <summary>
        /// The path of the backup file: BackupDir, then the test's start date (yyyy-MM-dd) when
        /// CreateDirByDate, then the remark when CreateDirByRemark, then the name. The name is the
        /// barcode, batch or custom name as FileNameTypee says, else as defaultType says, else
        /// "devuid-unit-chl-test". strRemoteDir gets the same sub-folders when it is not empty.
        /// Without bNoExtension the extension of FileTypee is added (.nda, .xlsx, .csv).
        /// </summary>
        public string Path(string barcode, string batch, string customName, FileNameType defaultType, ref string strRemoteDir,
            bool bNoExtension, DateTime dtTestStart, string remark)
        {
            string name = NameOf(FileNameTypee, barcode, batch, customName);
            if (string.IsNullOrWhiteSpace(name))
            {
                name = NameOf(defaultType, barcode, batch, customName);
            }
            if (string.IsNullOrWhiteSpace(name))
            {
                name = string.Format("{0}-{1}-{2}-{3}", ValueValidate.MakeDevUid((byte)DeviceType, DevID), UnitIDDisplay, ChlIDDisplay, TestID);
            }
            foreach (char c in System.IO.Path.GetInvalidFileNameChars())
            {
                name = name.Replace(c.ToString(), string.Empty);
            }
            string sub = string.Empty;
            if (CreateDirByDate && dtTestStart != DateTime.MinValue)
            {
                sub = System.IO.Path.Combine(sub, dtTestStart.ToString("yyyy-MM-dd"));
            }
            if (CreateDirByRemark && !string.IsNullOrWhiteSpace(remark))
            {
                sub = System.IO.Path.Combine(sub, remark.Trim());
            }
            if (!string.IsNullOrWhiteSpace(strRemoteDir))
            {
                strRemoteDir = System.IO.Path.Combine(strRemoteDir, sub);
            }
            string path = System.IO.Path.Combine(BackupDir, sub, name);
            if (!bNoExtension)
            {
                path += FileTypee == FileType.excel ? ".xlsx" : FileTypee == FileType.csv ? ".csv" : ".nda";
            }
            return path;
        }

        private static string NameOf(FileNameType type, string barcode, string batch, string customName)
        {
            return type == FileNameType.barcode ? barcode : type == FileNameType.batch ? batch : customName;
        }

        public static string Text(TaskStatus status)
        {
            return status.ToString();
        }

        public override string ToString()
        {
            return string.Format("{0}-{1}-{2}-{3}-{4}-{5}", SvrIP, DeviceType, DevID, UnitID, ChlID, TestID);
        }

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
