/*
 * Describes a range of cycle or step numbers used to filter report data, held either as a discrete
 * list of values or as groups of start, end and stride triples, with the type field choosing which
 * one is active. IsValidCycle checks whether a number falls in the active form, and an empty range
 * accepts every number; Text renders the active form as a string. LoadSpecial and SaveSpecial
 * store the group list in an ini section named by a prefix plus the property name, one
 * JSON-encoded triple per key. The two derived classes change only that prefix, so each keeps its
 * own section.
 */
using Common;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Linq.Expressions;
using NPOI.SS.Formula.Functions;


namespace BTSDALib
{
    #region 上位机报表数据

    // 提取范围类
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1052:静态持有者类型应为 Sealed", Justification = "<挂起>")]
    [System.Serializable]
    public class ReportCycleRange
    {
        /// <summary>
        /// 类型
        /// </summary>
        public enum type
        {
            /// <summary>
            /// 组范围
            /// </summary>
            Team = 0,
            /// <summary>
            /// 离散型数值范围 
            /// </summary>
            Discrete,
        }

        /// <summary>
        /// Defaults to Team, so a new instance uses the group list. Changing the type does not
        /// clear the other list; IsEmpty, IsValidCycle and Text only look at the list for the
        /// current type.
        /// </summary>
        private type _t = type.Team;
        /// <summary>
        /// 类型
        /// </summary>
        [IniConventionalAttributes()]
        public type T
        {
            set { _t = value; }
            get { return _t; }
        }

        /// <summary>
        /// 离散范围描述
        /// </summary>
        [IniConventionalAttributes()]
        public List<uint> ListDiscreteCycle
        {
            set { _listDiscreteCycle = value; }
            get { return _listDiscreteCycle; }
        }
        private List<uint> _listDiscreteCycle = new List<uint>();

        /// <summary>
        /// 组描述范围
        /// </summary>
        [IniSpecialAttributes()]
        public List<Tuple<uint, uint, uint>> ListTeamCycle
        {
            set { _listTeamCycle = value; }
            get { return _listTeamCycle; }
        }
        /// <summary>
        /// Each tuple is (start, end, stride): Item1 and Item2 are inclusive bounds, and Item3 is
        /// the step counted from Item1.
        /// </summary>
        private List<Tuple<uint, uint, uint>> _listTeamCycle = new List<Tuple<uint, uint, uint>>();

        /// <summary>
        /// Prefix of the ini section name, which is then joined with the property name, giving for
        /// example "ReportCycleRangeApp-ListTeamCycle". Subclass constructors replace it so their
        /// data goes to separate sections.
        /// </summary>
        protected string strCycleRangeApp = "ReportCycleRangeApp-";
        #region ini特殊处理
        /// <summary>
        /// 特殊结构ini特殊处理加载封装
        /// </summary>
        /// <param name="sysConfig"></param>
        /// <param name="pinfo"></param>
        /// <param name="str"></param>
        /// <param name="AppPath"></param>
        internal void LoadSpecial(ReportCycleRange sysConfig, System.Reflection.PropertyInfo pinfo, string str, string AppPath)
        {
            // Only ListTeamCycle has special handling here; any other property falls through to
            // the error log below.
            if (pinfo.Name == IniAttribute.GetPropName<ReportCycleRange>(a => a.ListTeamCycle))
            {
                if (sysConfig.ListTeamCycle == null)
                {
                    sysConfig.ListTeamCycle = new List<Tuple<uint, uint, uint>>();
                }
                // Every key in the section is read, and each non-blank value is deserialized as a
                // JSON triple. The triples are appended to the existing list, which is not cleared
                // first.
                foreach (string s in IniAttribute.ReadAllKeys(strCycleRangeApp + pinfo.Name))
                {
                    string rstr = IniAttribute.Read(strCycleRangeApp + pinfo.Name, s, "");
                    if (string.IsNullOrWhiteSpace(rstr))
                    {
                        continue;
                    }
                    sysConfig.ListTeamCycle.Add(JsonConvert.DeserializeObject<Tuple<uint, uint, uint>>(rstr));
                }
                return;
            }
            string sStr = string.Format("系统配置加载ini GFReportCycleRange特殊处理,名称:{0}未处理异常", pinfo.Name);
            LogFile.LogErr(sStr);
            // In client debug mode an unhandled property also throws, instead of only being
            // logged.
            if (TestSimuIni.IsBTSClientDebug())
            {
                throw new Exception(sStr);
            }
        }
        /// <summary>
        /// 特殊结构ini特殊处理保存封装
        /// </summary>
        /// <param name="sysConfig"></param>
        /// <param name="pinfo"></param>
        /// <param name="obj"></param>
        /// <param name="AppPath"></param>
        internal void SaveSpecial(ReportCycleRange sysConfig, System.Reflection.PropertyInfo pinfo, object obj, string AppPath)
        {
            if (pinfo.Name == IniAttribute.GetPropName<ReportCycleRange>(a => a.ListTeamCycle))
            {
                if (sysConfig.ListTeamCycle == null)
                {
                    sysConfig.ListTeamCycle = new List<Tuple<uint, uint, uint>>();
                }
                // The section is cleared before writing so that keys left over from an earlier,
                // longer list do not come back on the next load. The keys written are the list
                // indices 0 to Count-1.
                ComSaveIni.Clear(AppPath, strCycleRangeApp + pinfo.Name);
                for (int nIndex = 0; nIndex < sysConfig.ListTeamCycle.Count; nIndex++)
                {
                    ComSaveIni.WriteIniToDic(AppPath, strCycleRangeApp + pinfo.Name, nIndex.ToString(),
                        JsonConvert.SerializeObject(sysConfig.ListTeamCycle[nIndex]));
                }
                return;
            }
            string sStr = string.Format("系统配置保存ini GFReportCycleRange特殊处理,名称:{0}未处理异常", pinfo.Name);
            LogFile.LogErr(sStr);
            if (TestSimuIni.IsBTSClientDebug())
            {
                throw new Exception(sStr);
            }
        }
        #endregion
        /// <summary>
        /// 是否为空的范围
        /// </summary>
        /// <returns></returns>
        public bool IsEmpty()
        {
            // Emptiness is judged only on the list chosen by the type, so a filled discrete list
            // still counts as empty while the type is Team.
            if (_t == type.Discrete)
            {
                if (_listDiscreteCycle.Count <= 0)
                {
                    return true;
                }
            }
            else
            {
                if (_listTeamCycle.Count <= 0)
                {
                    return true;
                }
            }
            return false;
        }
        public bool IsValidCycle(uint nCycle)
        {
            // An empty active range places no restriction, so every cycle number is accepted.
            if (IsEmpty())
            {
                return true;
            }
            if (_t == type.Discrete)
            {
                if (_listDiscreteCycle.Contains(nCycle))
                {
                    return true;
                }
            }
            else
            {
                foreach (var v in _listTeamCycle)
                {
                    // Checking Item1 <= nCycle first keeps the uint subtraction below from
                    // wrapping. Example: for (10, 30, 5), the values 10, 15, 20, 25 and 30 pass;
                    // 12 fails because (12-10)%5 is 2, and 35 fails the upper bound.
                    if (v.Item1 <= nCycle && v.Item2 >= nCycle)
                    {
                        if ((nCycle - v.Item1) % v.Item3 == 0)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1057:字符串 URI 重载应为", Justification = "<挂起>")]
        public string Text()
        {
            string sText = string.Empty;
            if (_t == type.Discrete)
            {
                foreach (uint v in _listDiscreteCycle)
                {
                    sText += v.ToString() + ",";
                }
            }
            else
            {
                foreach (Tuple<uint, uint, uint> v in _listTeamCycle)
                {
                    sText += v.Item1.ToString() + "-" + v.Item2.ToString() + "(" + v.Item3.ToString() + "),";
                }
            }
            // The trailing comma is trimmed off. Discrete [1,3,5] gives "1,3,5", a group (10,30,5)
            // gives "10-30(5)", and an empty list gives an empty string.
            return sText.TrimEnd(new char[] { ',' });
        }
    }
    /// <summary>
    /// 国防的提取范围类
    /// </summary>
    [Serializable]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1034:嵌套类型不应对外可见", Justification = "<挂起>")]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1052:静态持有者类型应为 Sealed", Justification = "<挂起>")]
    public class GfReportCycleRange : ReportCycleRange
    {
        public GfReportCycleRange()
        {
            // Gives this range its own ini section so it does not share stored data with the base
            // class.
            strCycleRangeApp = "GFReportCycleRangeApp-";
        }
    }

    /// <summary>
    /// 步次报表范围类
    /// </summary>
    [Serializable]
    public class GfReportStepRange : ReportCycleRange
    {
        public GfReportStepRange()
        {
            // A separate prefix keeps the step range's stored groups apart from both cycle ranges.
            strCycleRangeApp = "GFReportStepRangeApp-";
        }
    }
    #endregion
}
