using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Common
{
    /// <summary>
    /// The automatic backup tasks still to run, kept in BackupSet.xml in the user's settings
    /// folder (a list of BackupParam, XmlSerializer).
    /// </summary>
    public static class BackupManager
    {
        public const string FileName = "BackupSet.xml";

        private static readonly object _lock = new object();

        private static List<BackupParam> _listTask;

        internal static List<BackupParam> Load(string strPath)
        {
            return XmlHelper.LoadFile<List<BackupParam>>(strPath) ?? new List<BackupParam>();
        }

        internal static void Save(string strPath, List<BackupParam> list)
        {
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(strPath));
            File.WriteAllText(strPath, XmlHelper.Serialize(list), new UTF8Encoding(false));
        }

        private static List<BackupParam> Tasks
        {
            get
            {
                if (_listTask == null)
                {
                    _listTask = Load(System.IO.Path.Combine(BTS.CurrUserConfigDir(), FileName));
                }
                return _listTask;
            }
        }

        /// <summary>
        /// A copy of the list of tasks.
        /// </summary>
        public static List<BackupParam> GetAllTask()
        {
            lock (_lock)
            {
                return Tasks.ToList();
            }
        }

        public static void DelTask(BackupParam task)
        {
            lock (_lock)
            {
                Tasks.Remove(task);
            }
        }

        /// <summary>
        /// The task that backs up the given test of the channel; null when there is none.
        /// </summary>
        public static BackupParam GetParam(string strIP, DevType.type devType, int devID, int unitID, int chlID, uint testID)
        {
            lock (_lock)
            {
                return Tasks.FirstOrDefault(t => t.SvrIP == strIP && t.DeviceType == devType && t.DevID == devID
                    && t.UnitID == unitID && t.ChlID == chlID && t.TestID == testID);
            }
        }

        /// <summary>
        /// Writes the tasks to strPath, or to BackupSet.xml in the user's settings folder when
        /// strPath is empty.
        /// </summary>
        public static void SaveBackupSet(string strPath)
        {
            if (string.IsNullOrWhiteSpace(strPath))
            {
                strPath = System.IO.Path.Combine(BTS.CurrUserConfigDir(), FileName);
            }
            lock (_lock)
            {
                Save(strPath, Tasks);
            }
        }
    }

    /// <summary>
    /// The automatic backup tasks that have ended (finished or failed), kept in BackupHis.xml in
    /// the user's settings folder.
    /// </summary>
    public static class BackupManagerHis
    {
        public const string FileName = "BackupHis.xml";

        private static readonly object _lock = new object();

        /// <summary>
        /// Adds the tasks to the history and saves it.
        /// </summary>
        public static void AddTaskRange(List<BackupParam> listTask)
        {
            string strPath = System.IO.Path.Combine(BTS.CurrUserConfigDir(), FileName);
            lock (_lock)
            {
                List<BackupParam> list = BackupManager.Load(strPath);
                list.AddRange(listTask);
                BackupManager.Save(strPath, list);
            }
        }
    }
}
