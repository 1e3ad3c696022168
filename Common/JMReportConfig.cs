/*
 * Holds the units and ordered columns of a step report, each preset to a default so a missing or
 * unreadable file still leaves usable values. Load picks one path: the file in the current user's
 * config folder when it exists, otherwise the same file name in the shared config folder. It hands
 * that path to IniAttribute twice, first loading all config params of the file and then filling
 * this object from the section named by AutoConfigApp.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Common
{
    /// <summary>
    /// Units and columns of the JM step report (ExportJM), kept in section [JMReportConfig] of
    /// JMReport.iconf: the user's file, else the shared one, else the defaults.
    /// </summary>
    public class JMReportConfig
    {
        /// <summary>
        /// Section name given to IniAttribute.LoadIniConfig; it must match the section header in
        /// the file.
        /// </summary>
        private const string AutoConfigApp = "JMReportConfig";
        private const string ConfigFile = "JMReport.iconf";

        public enum JmReportParam
        {
            AVERAGE_IR,
            CAP,
            CURR_LIMIT_VALUE,
            CVN_CHL_ID,
            CYCLE_ID,
            END_CURR,
            END_VOLT,
            START_VOLT,
            STEP_ID,
            STEP_TIME,
            STEP_TYPE,
            VOLT_LIMIT_VALUE
        }

        [IniConventionalAttributes]
        public Unit.UnitIndex JmUnitVolt { get; set; } = Unit.UnitIndex.V;

        [IniConventionalAttributes]
        public Unit.UnitIndex JmUnitCurr { get; set; } = Unit.UnitIndex.mA;

        [IniConventionalAttributes]
        public Unit.UnitIndex JmUnitCap { get; set; } = Unit.UnitIndex.mAh;

        [IniConventionalAttributes]
        public Unit.UnitIndex JmUnitIr { get; set; } = Unit.UnitIndex.M_Ω;

        [IniConventionalAttributes]
        public Unit.UnitIndex JmUnitTime { get; set; } = Unit.UnitIndex.S;

        /// <summary>
        /// The report's columns, in order.
        /// </summary>
        [IniConventionalAttributes]
        public List<JmReportParam> ListJmReportParam { get; set; } = new List<JmReportParam>
        {
            JmReportParam.CVN_CHL_ID, JmReportParam.CYCLE_ID, JmReportParam.STEP_ID, JmReportParam.STEP_TYPE,
            JmReportParam.CURR_LIMIT_VALUE, JmReportParam.VOLT_LIMIT_VALUE, JmReportParam.START_VOLT,
            JmReportParam.END_VOLT, JmReportParam.CAP, JmReportParam.STEP_TIME, JmReportParam.END_CURR,
            JmReportParam.AVERAGE_IR
        };

        /// <summary>
        /// Exceptions are logged and not rethrown, so callers get no signal that loading failed and
        /// must read the properties as they stand.
        /// </summary>
        public void Load()
        {
            try
            {
                string strPath = Path.Combine(BTS.CurrUserConfigDir(), ConfigFile);
                // The fallback happens only when the user file is missing, not when it exists but
                // fails to load.
                if (!File.Exists(strPath))
                {
                    strPath = Path.Combine(BTS.ConfigDir(), ConfigFile);
                }
                IniAttribute.LoadAllConfigParams(strPath);
                IniAttribute.LoadIniConfig(this, strPath, AutoConfigApp);
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }
    }
}
