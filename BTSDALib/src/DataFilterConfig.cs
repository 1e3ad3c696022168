/*
 * Holds the settings for filtering and splitting recorded data (time and voltage limits for three
 * sections, an output folder, a file-count limit and flags for dropping abnormal voltage or empty
 * records) and stores them in an ini-style file through the Common library. Save writes the marked
 * properties to JMReport.iconf in the current user's config folder. Load reads that file, or falls
 * back to SysConfigParam.iconf in the shared config folder when it is absent, and keeps the field
 * defaults when neither exists. Both pass SaveSpecial and LoadSpecial as callbacks, and both catch
 * and log every exception instead of rethrowing.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Reflection;

using Common;
namespace BTSDALib
{
    /// <summary>
    /// 系统配置
    /// </summary>
    public class DataFilterConfig
    {
        /// <summary>
        /// Section name used for both writing and reading; Save and Load must use the same value,
        /// or saved settings will not be found on the next load.
        /// </summary>
        private const string AutoConfigApp = "SysDA";//ini配置文件中的app节点

        #region 属性
        private double _filterSection1Time;
        /// <summary>
        ///  第一区间小于该值时间
        /// </summary>
        [IniConventionalAttributes]
        public double FilterSection1Time { get { return _filterSection1Time; } set { _filterSection1Time = value; } }
        /// <summary>
        /// Defaults go through SystemUnit.ToBaseValue, so the field holds 3 V converted to the
        /// system's base unit rather than the literal 3.
        /// </summary>
        private double _filterSection1Volt = SystemUnit.ToBaseValue(3, Unit.UnitIndex.Voltage);//V
        /// <summary>
        ///  第一区间小于该电压 V
        /// </summary>
        [IniConventionalAttributes]
        public double FilterSection1Volt { get { return _filterSection1Volt; } set { _filterSection1Volt = value; } }

        private double _filterSection2Time1;
        /// <summary>
        /// 第二区间 小于该值时间 ms
        /// </summary>
        [IniConventionalAttributes]
        public double FilterSection2Time1 { get { return _filterSection2Time1; } set { _filterSection2Time1 = value; } }
        private double _filterSection2Time2 = SystemUnit.ToBaseValue(1, Unit.UnitIndex.Timestamp);//ms
        /// <summary>
        /// 第二区间 大于该值时间 ms
        /// </summary>
        [IniConventionalAttributes]
        public double FilterSection2Time2 { get { return _filterSection2Time2; } set { _filterSection2Time2 = value; } }
        
        private double _filterSection3Volt = SystemUnit.ToBaseValue(1, Unit.UnitIndex.Voltage);//V
        /// <summary>
        /// 第三区间 小于该电压 V
        /// </summary>
        [IniConventionalAttributes]
        public double FilterSection3Volt { get { return _filterSection3Volt; } set { _filterSection3Volt = value; } }
        /// <summary>
        /// The default folder is NdaData beside the executable, built once when the instance is
        /// created.
        /// </summary>
        private string _filterSaveDir = BTS.ExePath() + "\\NdaData";
        /// <summary>
        ///  保存的目录
        /// </summary>
        [IniConventionalAttributes]
        public string FilterSaveDir { get { return _filterSaveDir; } set { _filterSaveDir = value; } }

        private bool _filterDelErrVolt;
        /// <summary>
        /// 是否删除异常的电压
        /// </summary>
        [IniConventionalAttributes]
        public bool FilterDelErrVolt { get { return _filterDelErrVolt; } set { _filterDelErrVolt = value; } }        
         /// <summary>
        /// 是否完成后打开
        /// </summary>
        private bool _filterOpenWhenFinish = true;
         [IniConventionalAttributes]
        public bool FilterOpenWhenFinish { get { return _filterOpenWhenFinish; } set {_filterOpenWhenFinish = value; } }

        /// <summary>
        /// 是否按时间段过滤
        /// </summary>
        private bool _isFilterByTimeRange = true;
        [IniConventionalAttributes]
        public bool IsFilterByTimeRange { get { return _isFilterByTimeRange; } set { _isFilterByTimeRange = value; } }
        
        /// <summary>
        /// 拆分的文件最多几个文件
        /// </summary>
        private int _filterRecordCount = 10;
        [IniConventionalAttributes]
        public int FilterRecordCount { get { return _filterRecordCount; } set { _filterRecordCount = value; } }

        /// <summary>
        /// 是否删除无数据的记录
        /// </summary>
         private bool _del0Record;
        [IniConventionalAttributes]
        public bool Del0Record { get { return _del0Record; } set { _del0Record = value; } }
       
        #endregion

        void Init()
        {
          
        }
        /// <summary>
        /// 保存配置
        /// </summary>
        public void Save()
        {
            try
            {
                string cfgname = "JMReport.iconf";
                // Empties the shared dicPathAndContent before this config is written, so entries
                // left from other saves are not in it when SaveIni writes the same path.
                ComSaveIni.dicPathAndContent?.Clear();
                IniAttribute.SaveIniConfig(this, Path.Combine(BTS.CurrUserConfigDir(), cfgname), AutoConfigApp, this.SaveSpecial);
                ComSaveIni.SaveIni(Path.Combine(BTS.CurrUserConfigDir(), cfgname), null);
            }
            catch (Exception ex)
            {
                // A failed save is logged and shown in a message box only in client debug mode;
                // the caller never gets an exception.
                LogFile.LogErr(ex.ToString());
                if (TestSimuIni.IsBTSClientDebug())
                    MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// 加载配置
        /// </summary>
        public void Load()
        {
            try
            {
                string cfgname = Path.Combine(BTS.CurrUserConfigDir(), "JMReport.iconf");
                // The per-user file wins whenever it exists, even if it lacks this section;
                // SysConfigParam.iconf is read only when that file is missing.
                if (File.Exists(cfgname))
                {
                    // LoadAllConfigParams runs before LoadIniConfig on the same path; both
                    // branches keep this order.
                    IniAttribute.LoadAllConfigParams(cfgname);
                    IniAttribute.LoadIniConfig(this, cfgname, AutoConfigApp, this.LoadSpecial);
                }
                else
                {
                    cfgname = Path.Combine(BTS.ConfigDir(), "SysConfigParam.iconf");
                    if (File.Exists(cfgname))
                    {
                        IniAttribute.LoadAllConfigParams(cfgname);
                        IniAttribute.LoadIniConfig(this, cfgname, AutoConfigApp, this.LoadSpecial);
                    }
                }
                // Init has an empty body, but it runs after either branch and also when no file
                // was found, so code placed there always runs after loading.
                Init();
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
                if (TestSimuIni.IsBTSClientDebug())
                    MessageBox.Show(ex.ToString());
            }
        }
        /// <summary>
        /// 特殊类型保存处理
        /// </summary>
        /// <param name="sysConfig">当前配置实例</param>
        /// <param name="pinfo">属性相关</param>
        /// <param name="obj">属性的值</param>
        /// <param name="AppPath">应用名</param>
        internal void SaveSpecial(DataFilterConfig sysConfig, PropertyInfo pinfo, object obj, string AppPath)
        {
            // Called with the property the ini helper hands back; it writes nothing for that
            // property, only logs its name, and throws in client debug mode, where Save's handler
            // catches it if it propagates.
            string str = string.Format("系统配置保存ini特殊处理,名称:{0}未处理异常", pinfo.Name);
            LogFile.LogErr(str);
            if (TestSimuIni.IsBTSClientDebug())
                throw new Exception(str);
        }
        /// <summary>
        /// 特殊类型加载处理
        /// </summary>
        /// <param name="sysConfig">当前配置实例</param>
        /// <param name="pinfo">属性相关</param>
        /// <param name="str">属性的值</param>
        /// <param name="AppPath">应用名</param>
        internal void LoadSpecial(DataFilterConfig sysConfig, PropertyInfo pinfo, string str, string AppPath)
        {
            // Assigns nothing from str, so the property keeps its default; in client debug mode
            // the exception reaches Load's handler if the helper lets it propagate.
            string srr = string.Format("系统配置加载ini特殊处理,名称:{0}未处理异常", pinfo.Name);
            LogFile.LogErr(srr);
            if (TestSimuIni.IsBTSClientDebug())
                throw new Exception(srr);
        }

    }

}
