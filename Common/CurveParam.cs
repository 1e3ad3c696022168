using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using AxisType = Common.Nda.Curve.AxisType;

namespace Common
{
    /// <summary>
    /// One curve (one graph tab): the X axis value and its Y lines.
    /// </summary>
    public class CurveParam
    {
        /// <summary>
        /// Section of the settings file that lists the section names of saved curves.
        /// </summary>
        private const string ListDicSection = "ListDic";
        private const string ListDicSeparator = "<<#<";

        [IniConventionalAttributes]
        public AxisType XType { get; set; } = AxisType.Time;

        [IniSpecialAttributes]
        public List<CurveLineParam> ListYLine { get; set; } = new List<CurveLineParam>();

        [IniConventionalAttributes]
        public bool IsShow { get; set; } = true;

        /// <summary>
        /// Title of the curve; when blank the title is made from the axis names.
        /// </summary>
        [IniConventionalAttributes]
        public string LabelName { get; set; } = string.Empty;

        /// <summary>
        /// Reference value that rate lines are divided by (current or voltage range of the test).
        /// </summary>
        [IniConventionalAttributes]
        public double Q0 { get; set; } = 1;

        /// <summary>
        /// Least voltage step between two dQ/dV points, in base voltage units (0.01 V).
        /// </summary>
        [IniConventionalAttributes]
        public double DqdvVoltInterval { get; set; } = SystemUnit.ToBaseValue(0.01, Unit.UnitIndex.V);

        /// <summary>
        /// A copy whose Y lines are copies too, so editing it leaves this curve unchanged.
        /// </summary>
        public CurveParam Clone()
        {
            CurveParam ret = (CurveParam)MemberwiseClone();
            ret.ListYLine = ListYLine.Select(line => line.Clone()).ToList();
            return ret;
        }

        /// <summary>
        /// The Y line names and the X name, e.g. "Voltage,Current-Time".
        /// </summary>
        public override string ToString()
        {
            IEnumerable<string> names = ListYLine.Select(line =>
                string.IsNullOrWhiteSpace(line.SignalName) ? Nda.Curve.Text(line.AxisType) : line.SignalName);
            return string.Join(",", names) + "-" + Nda.Curve.Text(XType);
        }

        /// <summary>
        /// With bShort, the title given by the user when there is one; otherwise ToString().
        /// </summary>
        public string ToString(bool bShort)
        {
            if (bShort && !string.IsNullOrWhiteSpace(LabelName))
            {
                return LabelName;
            }
            return ToString();
        }

        /// <summary>
        /// Stages a list of curves in the settings file: curve i in section "{name}_i", its Y
        /// line j in section "{name}_i_j", and the section names in [ListDic] under name and
        /// "{name}_i", as GFReportConfig keeps its curves.
        /// </summary>
        internal static void SaveList(List<CurveParam> list, string strPath, string strName)
        {
            var listSection = new List<string>();
            for (int i = 0; i < list.Count; i++)
            {
                string strSection = string.Format("{0}_{1}", strName, i);
                Action<CurveParam, PropertyInfo, object, string> onSave = (curve, pinfo, obj, path) =>
                {
                    var listLine = new List<string>();
                    for (int j = 0; j < curve.ListYLine.Count; j++)
                    {
                        string strLine = string.Format("{0}_{1}", strSection, j);
                        IniAttribute.SaveIniConfig(curve.ListYLine[j], path, strLine);
                        listLine.Add(strLine);
                    }
                    ComSaveIni.WriteIniToDic(path, ListDicSection, strSection, string.Join(ListDicSeparator, listLine));
                };
                IniAttribute.SaveIniConfig(list[i], strPath, strSection, onSave);
                listSection.Add(strSection);
            }
            ComSaveIni.WriteIniToDic(strPath, ListDicSection, strName, string.Join(ListDicSeparator, listSection));
        }

        /// <summary>
        /// The curves SaveList staged under strName, or null when the file has none, so the
        /// caller keeps its default curves.
        /// </summary>
        internal static List<CurveParam> LoadList(string strPath, string strName)
        {
            if (IniAttribute.Read(ListDicSection, strName, null) == null)
            {
                return null;
            }
            var list = new List<CurveParam>();
            foreach (string strSection in IniAttribute.GetListDicSection(strPath, strName))
            {
                Action<CurveParam, PropertyInfo, string, string> onLoad = (curve, pinfo, str, path) =>
                {
                    foreach (string strLine in IniAttribute.GetListDicSection(path, strSection))
                    {
                        curve.ListYLine.Add(IniAttribute.LoadIniConfig(new CurveLineParam(), path, strLine));
                    }
                };
                list.Add(IniAttribute.LoadIniConfig(new CurveParam(), strPath, strSection, onLoad));
            }
            return list;
        }
    }
}
