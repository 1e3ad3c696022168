using System;
using System.Collections.Generic;

namespace Common
{
    public static class StepType
    {
        // Stored as a byte in data files (DownloadTaskItem), so values stay below 256. Rest,
        // rest and RestStep are other names of REST (the rest step of the files), CC and CC_DChg
        // of CC_CHG and CC_DCHG; SIM and the numbers the files hold stay.
        public enum type
        {
            blank, AcImped, ACIR, Acr, AUX, AUX2, CANJUMP, CC_CHG = CANJUMP + 2, CC = CC_CHG, CC_DCHG,
            CC_DChg = CC_DCHG, CC_DCR = CC_DCHG + 2, CCC,
            CCCP, CCCV, CCCVC, CCCVDC, CCCVDCG, CCDP, CHG, chg, CIR, CONTACT_CHECK, CP, CPCDP, ctrl,
            CURSTANDBY, CV, CV_DCR, CVC, CVDC, CVSTANDBY, CVV_CHG, Cycle, CYCLEEND, DCC, DCHG, dchg,
            DCIR, Dcir, Dcr, DIR, DPCDP, END, GEnd, GOTO, LastEnd, Lazy, Leave, MultiCC, MultiCC_DChg,
            RecordData, Reserved, REST, Rest = REST, rest = REST, RestStep = REST, SIM = REST + 4, Sim,
            Simulate, slope, STATICCUR_CHG,
            STATICCUR_DCHG, step, STEP_CCCharge, STEP_CCDisCharge, STEP_CRCharge, STEP_CRDisCharge,
            STEP_CVCharge, STEP_CVDisCharge, STEP_LOOP, t_StepPulse, t_StepPulseE, VOLSTANDBY
        }

        /// <summary>The simulation step.</summary>
        public static readonly type sim = type.SIM;

        /// <summary>Step types a DCIR can be taken between (front and next step boxes).</summary>
        public static readonly List<type> DcirSteps = new List<type>
        {
            type.REST, type.CC_CHG, type.CCCV, type.CC_DCHG, type.CCCVDC
        };

        private static readonly HashSet<type> _charge = new HashSet<type>
        {
            type.CC_CHG, type.CCC, type.CCCP, type.CCCV, type.CCCVC, type.CHG, type.chg,
            type.CP, type.CV, type.CVC, type.CVV_CHG, type.MultiCC, type.STATICCUR_CHG,
            type.STEP_CCCharge, type.STEP_CRCharge, type.STEP_CVCharge
        };

        private static readonly HashSet<type> _disCharge = new HashSet<type>
        {
            type.CC_DCHG, type.CCCVDC, type.CCCVDCG, type.CCDP, type.CVDC, type.DCC,
            type.DCHG, type.dchg, type.DPCDP, type.MultiCC_DChg, type.STATICCUR_DCHG,
            type.STEP_CCDisCharge, type.STEP_CRDisCharge, type.STEP_CVDisCharge
        };

        // Steps whose current may flow either way, so they count capacity without being a charge
        // or a discharge.
        private static readonly HashSet<type> _bothWays = new HashSet<type>
        {
            type.SIM, type.Sim, type.Simulate, type.slope, type.CPCDP, type.CC_DCR, type.CV_DCR,
            type.DCIR, type.Dcir, type.Dcr, type.t_StepPulse, type.t_StepPulseE
        };

        // Steps that only steer the program and write no records.
        private static readonly HashSet<type> _special = new HashSet<type>
        {
            type.blank, type.Cycle, type.CYCLEEND, type.END, type.GEnd, type.LastEnd, type.GOTO,
            type.STEP_LOOP, type.CANJUMP, type.ctrl, type.Leave
        };

        private static readonly Dictionary<type, string> _texts = new Dictionary<type, string>
        {
            { type.REST, "Rest" }, { type.CC_CHG, "CC Chg" }, { type.CC_DCHG, "CC DChg" },
            { type.CCCV, "CCCV Chg" }, { type.CCCVDC, "CCCV DChg" }, { type.CV, "CV Chg" },
            { type.CVDC, "CV DChg" }, { type.CP, "CP Chg" }, { type.CCDP, "CP DChg" },
            { type.SIM, "Simulation" }, { type.DCIR, "DCIR" }, { type.CC_DCR, "CC DCIR" },
            { type.CV_DCR, "CV DCIR" }, { type.Cycle, "Cycle" }, { type.END, "End" },
            { type.GOTO, "Goto" }, { type.slope, "Ramp" }, { type.ctrl, "Control" },
            { type.ACIR, "ACIR" }, { type.CONTACT_CHECK, "Contact Check" }, { type.blank, "" }
        };

        public static bool IsCharge(type t)
        {
            return _charge.Contains(t);
        }

        public static bool IsDisCharge(type t)
        {
            return _disCharge.Contains(t);
        }

        public static bool IsChargeOrDisCharge(type t)
        {
            return IsCharge(t) || IsDisCharge(t);
        }

        /// <summary>True for steps whose current may flow either way (simulation, pulse, ramp, DCIR).</summary>
        public static bool HaveCap(type t)
        {
            return _bothWays.Contains(t);
        }

        /// <summary>True when one step charges and the other discharges.</summary>
        public static bool IsChargeChange(type t1, type t2)
        {
            return (IsCharge(t1) && IsDisCharge(t2)) || (IsDisCharge(t1) && IsCharge(t2));
        }

        /// <summary>True for steps that only steer the program (cycle, goto, end, ...).</summary>
        public static bool IsSpecialStep(type t)
        {
            return _special.Contains(t);
        }

        /// <summary>The name shown for a step type; the enum name when it has no text of its own.</summary>
        public static string Text(type t)
        {
            string str;
            return _texts.TryGetValue(t, out str) ? str : t.ToString();
        }

        /// <summary>The step type whose Text is <paramref name="text"/>; blank when none is.</summary>
        public static type GetStepType(string text)
        {
            foreach (type t in Enum.GetValues(typeof(type)))
            {
                if (t != type.blank && Text(t) == text)
                {
                    return t;
                }
            }
            return type.blank;
        }
    }
}
