using System;

namespace Common
{
    /// <summary>
    /// Settings of a control step (a step that drives the test equipment instead of the
    /// battery: wait, vacuum, pressure, temperature, ...). Saved inside the step's Limit in
    /// Step.xml as &lt;ctrlValue&gt; with one element per property.
    /// </summary>
    public class ControlStep
    {
        public enum CtrlType
        {
            Cooler,
            EM,
            EnvironmentParam,
            Flow,
            Himidity,
            Jump,
            N2Clean,
            N2Inject,
            N2Switch,
            OCV,
            OnOffVacuum,
            PreTemp,
            Standard_Pressure,
            Standard_Vacuum,
            Thickness,
            VacuumN2Valve,
            Voc,
            Wait
        }

        // Bits of ControlStep.OcvTestMode (ExportGittExcel).
        [Flags]
        public enum OcvTestModel
        {
            OCV1 = 1,
            OCV2 = 2
        }

        public enum VacuumStyle
        {
            OpenCloseValve
        }

        public enum VacuumType
        {
            Timed
        }

        public enum OpenClose
        {
            Close,
            Open
        }

        public enum PolarStatusType
        {
            Positive,
            Negative
        }

        public enum ThickActionType
        {
            Press,
            Release
        }

        public enum JumpType
        {
            NextStep,
            GotoStep
        }

        public CtrlType ControlType { get; set; }

        /// <summary>Wait: seconds.</summary>
        public double WaitTime { get; set; }

        public VacuumType VacuumTypee { get; set; }

        public VacuumStyle VacuumStylee { get; set; }

        public float VacuumValueF { get; set; }

        /// <summary>Timed vacuum: seconds the valve is open, then closed.</summary>
        public double OpenTime { get; set; }

        public double CloseTime { get; set; }

        public float VacuumN2TriggerValue { get; set; }

        public float PressChangeF { get; set; }

        public float TempCtrlF { get; set; }

        public float HumidityValueF { get; set; }

        public float Flow { get; set; }

        public float Voc { get; set; }

        /// <summary>OcvTestModel bits.</summary>
        public uint OcvTestMode { get; set; }

        public int OcvMaxTestCount { get; set; }

        public OpenClose ModeOpenClose { get; set; }

        public PolarStatusType PolarStatusTypee { get; set; }

        public ThickActionType ThickAction { get; set; }

        public JumpType CtrlJump { get; set; }

        public EnvironmentParam Environment { get; set; }

        public static string Text(OpenClose value)
        {
            return value.ToString();
        }

        public static string Text(PolarStatusType value)
        {
            return value.ToString();
        }

        public static string Text(ThickActionType value)
        {
            return value.ToString();
        }

        public static string Text(JumpType value)
        {
            return value.ToString();
        }

        /// <summary>
        /// The jump a BMS control step makes.
        /// </summary>
        public string GetBmsCtrlStepText()
        {
            return Text(CtrlJump);
        }

        /// <summary>
        /// The kind of control, e.g. "Wait".
        /// </summary>
        public override string ToString()
        {
            return ControlType.ToString();
        }
    }
}
