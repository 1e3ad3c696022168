/*
 * Keeps the GITT display and condition settings as one shared instance and persists it to a
 * Gitt.iconf file in the current user's config directory. GetInstance creates the instance lazily
 * and loads it from disk on first use, and SaveConfig writes it back only if it was ever created.
 * Plain properties go under the SysDA section. Condition and ExportConfig are handed to the
 * SaveSpecial and LoadSpecial callbacks, which store each one in its own section named SysDA plus
 * the property name. Errors during save or load are logged and, in client debug mode, also shown
 * in a message box.
 */
using Common;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace BTSDALib.GITT
{
    public class GittConfig
    {
        private Color _CurveColor = Color.Black;
        private LineType.type _lineType = LineType.type.Straight;
        /// <summary>
        /// Both sub-objects start non-null, so when no file exists the defaults of GittCondition
        /// and GittExportConfig stay in effect.
        /// </summary>
        private GittCondition _condition = new GittCondition();
        private GittExportConfig _exportConfig = new GittExportConfig();

        [IniConventionalAttributes()]
        public Color CurveColor
        {
            get
            {
                return _CurveColor;
            }
            set
            {
                _CurveColor = value;
            }
        }
        [IniConventionalAttributes()]
        public LineType.type LineTypee
        {
            get
            {
                return _lineType;
            }
            set
            {
                _lineType = value;
            }
        }
        [IniSpecialAttributes()]
        public GittCondition Condition
        {
            get
            {
                return _condition;
            }
            set
            {
                _condition = value;
            }
        }
        [IniSpecialAttributes()]
        public GittExportConfig ExportConfig
        {
            get
            {
                return _exportConfig;
            }
            set
            {
                _exportConfig = value;
            }
        }
        private void Init()
        {
        }
        #region 辅助方法
        /// <summary>
        /// Section prefix: Condition is stored under SysDACondition and ExportConfig under
        /// SysDAExportConfig.
        /// </summary>
        const string AutoConfigApp = "SysDA";//保存前节提示符
        public void Save()
        {
            try
            {
                string IniPath = System.IO.Path.Combine(BTS.CurrUserConfigDir(), "Gitt.iconf");
                // The shared ComSaveIni.dicPathAndContent is emptied before SaveIniConfig runs,
                // and SaveIni is called last, so this order must be kept; the null-conditional
                // skips the clear when the dictionary is null.
                ComSaveIni.dicPathAndContent?.Clear();
                IniAttribute.SaveIniConfig<GittConfig>(this, IniPath, AutoConfigApp, SaveSpecial);
                ComSaveIni.SaveIni(IniPath);
            }
            catch (Exception err)
            {
                LogFile.LogErr(err.ToString());
                if (TestSimuIni.IsBTSClientDebug())
                {
                    MessageBox.Show(err.ToString());
                }
            }
        }
        public void Load()
        {
            try
            {
                string IniPath = System.IO.Path.Combine(BTS.CurrUserConfigDir(), "Gitt.iconf");
                // A missing file is not an error: loading is skipped and the current values stay
                // as they are, but Init still runs.
                if (System.IO.File.Exists(IniPath))
                {
                    // LoadAllConfigParams runs before LoadIniConfig, which fills this instance
                    // with LoadSpecial passed as the callback for the special properties.
                    IniAttribute.LoadAllConfigParams(IniPath);
                    IniAttribute.LoadIniConfig<GittConfig>(this, IniPath, AutoConfigApp, LoadSpecial);
                }
                Init();
            }
            catch (Exception err)
            {
                LogFile.LogErr(err.ToString());
                if (TestSimuIni.IsBTSClientDebug())
                {
                    MessageBox.Show(err.ToString());
                }
            }
        }
        /// <summary>
        /// 系统配置保存Ini 特殊处理
        /// </summary>
        private void SaveSpecial(GittConfig sysConfig, System.Reflection.PropertyInfo pinfo, object obj, string AppPath)
        {
            // Dispatch is by the property name obtained through GetPropName, so a rename of
            // Condition or ExportConfig stays consistent; a new special property needs its own
            // branch here and in LoadSpecial.
            if (pinfo.Name == IniAttribute.GetPropName<GittConfig>(a => a.Condition))
            {
                IniAttribute.SaveIniConfig<GittCondition>(sysConfig.Condition, AppPath, AutoConfigApp + pinfo.Name);
            }
            else if (pinfo.Name == IniAttribute.GetPropName<GittConfig>(a => a.ExportConfig))
            {
                IniAttribute.SaveIniConfig<GittExportConfig>(sysConfig.ExportConfig, AppPath, AutoConfigApp + pinfo.Name);
            }
            else
            {
                // An unhandled name is only logged in normal runs; in client debug mode it is also
                // thrown.
                string err = string.Format("系统配置保存ini特殊处理,名称:{0}未处理异常", pinfo.Name);
                LogFile.LogErr(err);
                if (TestSimuIni.IsBTSClientDebug())
                {
                    throw new Exception(err);
                }
            }
        }
        /// <summary>
        /// 系统配置加载Ini 特殊处理
        /// </summary>
        private void LoadSpecial(GittConfig sysConfig, System.Reflection.PropertyInfo pinfo, string str, string AppPath)
        {
            if(pinfo.Name == IniAttribute.GetPropName<GittConfig>(a => a.Condition))
            {
                // The object returned by LoadIniConfig is assigned back, replacing the property's
                // instance with whatever it returns.
                sysConfig.Condition = IniAttribute.LoadIniConfig<GittCondition>(sysConfig.Condition, AppPath, AutoConfigApp + pinfo.Name);
            }
            else if (pinfo.Name == IniAttribute.GetPropName<GittConfig>(a => a.ExportConfig))
            {
                sysConfig.ExportConfig = IniAttribute.LoadIniConfig<GittExportConfig>(sysConfig.ExportConfig, AppPath, AutoConfigApp + pinfo.Name);
            }
            else
            {
                string err = string.Format("系统配置加载ini特殊处理,名称:{0}未处理异常", pinfo.Name);
                LogFile.LogErr(err);
                if (TestSimuIni.IsBTSClientDebug())
                {
                    throw new Exception(err);
                }
            }
        }
        #endregion
        #region 静态方法
        private static GittConfig _config;
        public static GittConfig GetInstance()
        {
            // The first call builds and loads the instance; later calls return the same object
            // without rereading the file.
            if (_config == null)
            {
                _config = new GittConfig();
                _config.Load();
            }
            return _config;
        }
        public static void SaveConfig()
        {
            // Does nothing if GetInstance was never called, so a config that was never used is not
            // written.
            if (_config != null)
            {
                _config.Save();
            }
        }
        #endregion
    }
}
