using System;

namespace Common
{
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
    }
}
