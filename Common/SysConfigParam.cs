using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Common
{
    /// <summary>
    /// All settings of the program: units (SysUnit), data analysis (SysDA), program options
    /// (sysSet), language and device remarks. They live in SysConfigParam.iconf: Load reads the
    /// user's file (BTS.CurrUserConfigDir()), else the shared one that comes with the program
    /// (BTS.ConfigDir()), else keeps the defaults; Save writes the user's file. Sections:
    /// [SysConfig] for this class, [SysUnit], [SysSet...] and [SysDA...] for the others.
    /// </summary>
    public class SysConfigParam
    {
        private const string ConfigFile = "SysConfigParam.iconf";
        private const string AutoConfigApp = "SysConfig";
        private const string UnitSection = "SysUnit";

        public enum Language_Tpye
        {
            English,
            language_ChineseSimplified,
            language_ChineseTraditional,
            language_English,
            language_Japan,
            language_Korea,
            UTF8
        }

        [IniConventionalAttributes]
        public Language_Tpye Language { get; set; } = Language_Tpye.language_English;

        /// <summary>
        /// Remarks the user gave devices, by device ID.
        /// </summary>
        [IniConventionalAttributes]
        public Dictionary<string, string> DicDevRemark { get; set; } = new Dictionary<string, string>();

        [IniSpecialAttributes]
        public SystemUnit SysUnit { get; set; } = new SystemUnit();

        [IniSpecialAttributes]
        public SystemDA SysDA { get; set; } = new SystemDA();

        [IniSpecialAttributes]
        public SystemSet sysSet { get; set; } = new SystemSet();

        /// <summary>
        /// Reads the settings; keys that are missing or broken keep their defaults. Errors are
        /// logged.
        /// </summary>
        public void Load()
        {
            try
            {
                string strPath = Path.Combine(BTS.CurrUserConfigDir(), ConfigFile);
                if (!File.Exists(strPath))
                {
                    strPath = Path.Combine(BTS.ConfigDir(), ConfigFile);
                }
                IniAttribute.LoadAllConfigParams(strPath);
                IniAttribute.LoadIniConfig(this, strPath, AutoConfigApp, LoadSpecial);
                SysDA.Init();
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        /// <summary>
        /// Writes all settings to the user's file; sections it does not write (those of other
        /// settings objects in the same file) are kept. Errors are logged.
        /// </summary>
        public void Save()
        {
            try
            {
                string strPath = Path.Combine(BTS.CurrUserConfigDir(), ConfigFile);
                // Nothing staged by another settings object may end up in this file.
                ComSaveIni.dicPathAndContent.Clear();
                IniAttribute.SaveIniConfig(this, strPath, AutoConfigApp, SaveSpecial);
                ComSaveIni.SaveIni(strPath);
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

        private void SaveSpecial(SysConfigParam sysConfig, PropertyInfo pinfo, object obj, string strPath)
        {
            if (obj is SystemUnit sysUnit)
            {
                IniAttribute.SaveIniConfig(sysUnit, strPath, UnitSection);
            }
            else if (obj is SystemDA sysDa)
            {
                IniAttribute.SaveIniConfig(sysDa, strPath, SystemDA.Section, sysDa.SaveSpecial);
            }
            else if (obj is SystemSet sysSet)
            {
                IniAttribute.SaveIniConfig(sysSet, strPath, SystemSet.Section, sysSet.SaveSpecial);
            }
        }

        private void LoadSpecial(SysConfigParam sysConfig, PropertyInfo pinfo, string str, string strPath)
        {
            if (pinfo.PropertyType == typeof(SystemUnit))
            {
                IniAttribute.LoadIniConfig(sysConfig.SysUnit, strPath, UnitSection);
            }
            else if (pinfo.PropertyType == typeof(SystemDA))
            {
                IniAttribute.LoadIniConfig(sysConfig.SysDA, strPath, SystemDA.Section, sysConfig.SysDA.LoadSpecial);
            }
            else if (pinfo.PropertyType == typeof(SystemSet))
            {
                IniAttribute.LoadIniConfig(sysConfig.sysSet, strPath, SystemSet.Section, sysConfig.sysSet.LoadSpecial);
            }
        }
    }
}
