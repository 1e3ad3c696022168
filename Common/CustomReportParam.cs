using System.Collections.Generic;
using System.Reflection;
using AxisType = Common.Nda.Curve.AxisType;
using DataType = Common.Nda.Curve.DataType;

namespace Common
{
    /// <summary>
    /// What the custom report contains: which sheets (tables) and their names, which columns with
    /// which titles, the cycle and step ranges, and where units go. Kept by SystemDA in its
    /// settings section + "CustomReport".
    /// </summary>
    public class CustomReportParam
    {
        /// <summary>
        /// Channel information rows of the report. The exports name some rows in two ways; those
        /// names have the same value.
        /// </summary>
        public enum ChlInfo
        {
            StartStep,
            VoltH,
            BatterySn,
            CycleCount,
            Creator,
            Record,
            Remark,
            VoltageRange,
            StartTime,
            Barcode,
            BatteryMas,
            CapMult,
            Protect = StartStep,
            Voltage = VoltH,
            BatterSN = BatterySn,
            Cycle = CycleCount,
            ChlRange = VoltageRange,
            BatteryMass = BatteryMas,
            SpecialCap = CapMult
        }

        /// <summary>
        /// Every channel information row once.
        /// </summary>
        public static readonly ChlInfo[] AllChlInfo =
        {
            ChlInfo.StartStep, ChlInfo.VoltH, ChlInfo.BatterySn, ChlInfo.CycleCount, ChlInfo.Creator, ChlInfo.Record,
            ChlInfo.Remark, ChlInfo.VoltageRange, ChlInfo.StartTime, ChlInfo.Barcode, ChlInfo.BatteryMas, ChlInfo.CapMult
        };

        #region Tables
        [IniConventionalAttributes]
        public bool HasUnit { get; set; }

        [IniConventionalAttributes]
        public bool HasChlInfo { get; set; } = true;

        [IniConventionalAttributes]
        public bool HasCycle { get; set; } = true;

        [IniConventionalAttributes]
        public bool HasStep { get; set; } = true;

        [IniConventionalAttributes]
        public bool HasRecord { get; set; } = true;

        [IniConventionalAttributes]
        public bool HasAux { get; set; } = true;

        [IniConventionalAttributes]
        public bool HasCurve { get; set; }

        [IniConventionalAttributes]
        public bool HasFree { get; set; }

        [IniConventionalAttributes]
        public bool HasLog { get; set; }

        [IniConventionalAttributes]
        public string UnitTableName { get; set; } = "Unit";

        [IniConventionalAttributes]
        public string ChlInfoTableName { get; set; } = "Info";

        [IniConventionalAttributes]
        public string CycleTableName { get; set; } = "Cycle";

        [IniConventionalAttributes]
        public string StepTableName { get; set; } = "Step";

        [IniConventionalAttributes]
        public string RecordTableName { get; set; } = "Record";

        /// <summary>
        /// Prefix of the aux sheets; the aux type name follows it.
        /// </summary>
        [IniConventionalAttributes]
        public string AuxTableName { get; set; } = "Aux";

        [IniConventionalAttributes]
        public string CurveTableName { get; set; } = "Curve";

        [IniConventionalAttributes]
        public string FreeTableName { get; set; } = "Free";

        [IniConventionalAttributes]
        public string LogTableName { get; set; } = "Log";

        /// <summary>
        /// First row (1-based) of each table's column titles.
        /// </summary>
        [IniConventionalAttributes]
        public int CycleDataStartRow { get; set; } = 1;

        [IniConventionalAttributes]
        public int StepDataStartRow { get; set; } = 1;

        [IniConventionalAttributes]
        public int DetailDataStartRow { get; set; } = 1;

        [IniConventionalAttributes]
        public int AuxDataStartRow { get; set; } = 1;

        /// <summary>
        /// The table the text export writes (cycle, step or record).
        /// </summary>
        [IniConventionalAttributes]
        public DataType CustomTxtType { get; set; } = DataType.Cycle;
        #endregion

        #region Columns
        [IniConventionalAttributes]
        public List<ChlInfo> ListChlInfo { get; set; } = new List<ChlInfo>(AllChlInfo);

        [IniConventionalAttributes]
        public List<AxisType> ListCycleDisplay { get; set; } = new List<AxisType>(SystemDA.DefaultCycleDisplay);

        [IniConventionalAttributes]
        public List<AxisType> ListStepDisplay { get; set; } = new List<AxisType>(SystemDA.DefaultStepDisplay);

        [IniConventionalAttributes]
        public List<AxisType> ListDetailDisplay { get; set; } = new List<AxisType>(SystemDA.DefaultDetailDisplay);

        [IniConventionalAttributes]
        public List<AuxDataType.DataType> ListAuxDataType { get; set; } = new List<AuxDataType.DataType>();

        /// <summary>
        /// Column titles chosen by the user; columns without one get the built-in title.
        /// </summary>
        [IniConventionalAttributes]
        public Dictionary<AxisType, string> DicCycleDisplayTitle { get; set; } = new Dictionary<AxisType, string>();

        [IniConventionalAttributes]
        public Dictionary<AxisType, string> DicStepDisplayTitle { get; set; } = new Dictionary<AxisType, string>();

        [IniConventionalAttributes]
        public Dictionary<AxisType, string> DicDetailDisplayTitle { get; set; } = new Dictionary<AxisType, string>();

        [IniSpecialAttributes]
        public List<CurveParam> ListCurve { get; set; } = new List<CurveParam>();
        #endregion

        #region Units
        /// <summary>
        /// Units are written in the tables (else in a unit table of their own).
        /// </summary>
        [IniConventionalAttributes]
        public bool UnitInTable { get; set; } = true;

        /// <summary>
        /// In the tables, the unit follows the column title, as "Voltage(V)", instead of having
        /// a row of its own.
        /// </summary>
        [IniConventionalAttributes]
        public bool UnitAppendTitle { get; set; } = true;

        [IniConventionalAttributes]
        public bool DisplayUnitList { get; set; }
        #endregion

        #region Ranges
        // The cycle and step tables use the first set, the record table the "InRecord" set.
        [IniConventionalAttributes]
        public bool AllCycle { get; set; } = true;

        [IniConventionalAttributes]
        public int CycleFrom { get; set; } = 1;

        [IniConventionalAttributes]
        public int CycleTo { get; set; } = 1;

        [IniConventionalAttributes]
        public bool AllStep { get; set; } = true;

        [IniConventionalAttributes]
        public int StepFrom { get; set; } = 1;

        [IniConventionalAttributes]
        public int StepTo { get; set; } = 1;

        /// <summary>
        /// All step types, else only those of ChgStepType and DChgStepType that are set.
        /// </summary>
        [IniConventionalAttributes]
        public bool AllStepType { get; set; } = true;

        [IniConventionalAttributes]
        public bool ChgStepType { get; set; } = true;

        [IniConventionalAttributes]
        public bool DChgStepType { get; set; } = true;

        [IniConventionalAttributes]
        public bool AllCycleInRecord { get; set; } = true;

        [IniConventionalAttributes]
        public int CycleFromInRecord { get; set; } = 1;

        [IniConventionalAttributes]
        public int CycleToInRecord { get; set; } = 1;

        [IniConventionalAttributes]
        public bool AllStepInRecord { get; set; } = true;

        [IniConventionalAttributes]
        public int StepFromInRecord { get; set; } = 1;

        [IniConventionalAttributes]
        public int StepToInRecord { get; set; } = 1;

        [IniConventionalAttributes]
        public bool AllStepTypeInRecord { get; set; } = true;

        [IniConventionalAttributes]
        public bool ChgStepTypeInRecord { get; set; } = true;

        [IniConventionalAttributes]
        public bool DChgStepTypeInRecord { get; set; } = true;
        #endregion

        internal void Save(string strPath, string strSection)
        {
            IniAttribute.SaveIniConfig(this, strPath, strSection,
                (report, pinfo, obj, path) => CurveParam.SaveList(report.ListCurve, path, strSection + pinfo.Name));
        }

        internal void Load(string strPath, string strSection)
        {
            IniAttribute.LoadIniConfig(this, strPath, strSection, (report, pinfo, str, path) =>
            {
                report.ListCurve = CurveParam.LoadList(path, strSection + pinfo.Name) ?? report.ListCurve;
            });
        }
    }
}
