using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;

namespace Common
{
    /// <summary>
    /// One step of a step plan (an &lt;StepItem&gt; of Step.xml, see Step). Values are texts in
    /// base units; an empty text means "not set".
    /// </summary>
    public class StepItem
    {
        /// <summary>Position of the step in the plan, 1-based.</summary>
        public int StepID { get; set; }

        [XmlIgnore]
        public StepType.type StepTypee { get; set; }

        /// <summary>StepTypee as its number in the XML (it may hold a value the enum does not name).</summary>
        [XmlElement("StepTypee")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public int StepTypeeValue
        {
            get { return (int)StepTypee; }
            set { StepTypee = (StepType.type)value; }
        }

        public StepLimit Limit { get; set; } = new StepLimit();

        public StepPrt Prt { get; set; } = new StepPrt();
    }

    /// <summary>
    /// What a step sets and when it ends.
    /// </summary>
    public class StepLimit
    {
        public string limitVolt { get; set; } = string.Empty;

        public string limitCurr { get; set; } = string.Empty;

        /// <summary>Current as a C rate, when the step was set by rate.</summary>
        public string limitRate { get; set; } = string.Empty;

        public string limitPow { get; set; } = string.Empty;

        /// <summary>Load resistance.</summary>
        public string limitIr { get; set; } = string.Empty;

        public string limitTime { get; set; } = string.Empty;

        public string limitCap { get; set; } = string.Empty;

        public string limitEng { get; set; } = string.Empty;

        public string cutoffVolt { get; set; } = string.Empty;

        public string cutoffCurr { get; set; } = string.Empty;

        public string cutoffRate { get; set; } = string.Empty;

        /// <summary>Voltage drop (-dV) that ends the step.</summary>
        public string cutoffDV { get; set; } = string.Empty;

        public string auxLimitVolt { get; set; } = string.Empty;

        public string auxLimitVoltH { get; set; } = string.Empty;

        public string auxLimitVoltL { get; set; } = string.Empty;

        public string auxLimitTempH { get; set; } = string.Empty;

        public string auxLimitTempL { get; set; } = string.Empty;

        /// <summary>Loop step: the step the loop goes back to.</summary>
        public string startStepID { get; set; } = string.Empty;

        /// <summary>Loop step: how many times the loop runs.</summary>
        public string cycleCount { get; set; } = string.Empty;

        /// <summary>Extra record settings of the step, null when none.</summary>
        public string record1 { get; set; }

        public string record2 { get; set; }

        /// <summary>Pulse settings of a pulse step, null for other steps.</summary>
        public string pulseValue { get; set; }

        public ControlStep ctrlValue { get; set; }

        public SlopeStep SlopeValue { get; set; }

        public SimStepParam simStep { get; set; }

        /// <summary>Conditions that end or jump the step.</summary>
        public List<ConditionStep> ListCondition { get; set; } = new List<ConditionStep>();

        /// <summary>First and second end expressions, null when not used.</summary>
        public ConditionStep LimitExpression1 { get; set; }

        public ConditionStep LimitExpression2 { get; set; }

        [XmlIgnore]
        public int StartStepIDInt
        {
            get { return ToInt(startStepID); }
        }

        [XmlIgnore]
        public int cycleCountInt
        {
            get { return ToInt(cycleCount); }
        }

        private static int ToInt(string str)
        {
            int n;
            return int.TryParse(str, out n) ? n : 0;
        }
    }

    /// <summary>
    /// Protections and record conditions of a step.
    /// </summary>
    public class StepPrt
    {
        /// <summary>Current range the step runs in; empty for the channel's range.</summary>
        public string CurrRange { get; set; } = string.Empty;

        public string prtVoltH { get; set; } = string.Empty;

        public string prtVoltL { get; set; } = string.Empty;

        public string prtCurrH { get; set; } = string.Empty;

        public string prtCurrL { get; set; } = string.Empty;

        public string prtCapH { get; set; } = string.Empty;

        public string prtCapL { get; set; } = string.Empty;

        public string prtPowerH { get; set; } = string.Empty;

        public string prtPowerL { get; set; } = string.Empty;

        public string prtTempH { get; set; } = string.Empty;

        public string prtTempL { get; set; } = string.Empty;

        public string auxPrtVoltH { get; set; } = string.Empty;

        public string auxPrtVoltL { get; set; } = string.Empty;

        public string auxPrtTempH { get; set; } = string.Empty;

        public string auxPrtTempL { get; set; } = string.Empty;

        /// <summary>Record a point every recordTime, or on this change of voltage or current.</summary>
        public string recordTime { get; set; } = string.Empty;

        public string recordVolt { get; set; } = string.Empty;

        public string recordCurr { get; set; } = string.Empty;

        public string auxRecordTime { get; set; } = string.Empty;

        public string auxRecordVolt { get; set; } = string.Empty;

        public string auxRecordCurr { get; set; } = string.Empty;

        public string auxRecordTemp { get; set; } = string.Empty;
    }
}
