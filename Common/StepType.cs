namespace Common
{
    public static class StepType
    {
        // Stored as a byte in data files (DownloadTaskItem), so values stay below 256.
        public enum type
        {
            blank, AcImped, ACIR, Acr, AUX, AUX2, CANJUMP, CC, CC_CHG, CC_DCHG, CC_DChg, CC_DCR, CCC,
            CCCP, CCCV, CCCVC, CCCVDC, CCCVDCG, CCDP, CHG, chg, CIR, CONTACT_CHECK, CP, CPCDP, ctrl,
            CURSTANDBY, CV, CV_DCR, CVC, CVDC, CVSTANDBY, CVV_CHG, Cycle, CYCLEEND, DCC, DCHG, dchg,
            DCIR, Dcir, Dcr, DIR, DPCDP, END, GEnd, GOTO, LastEnd, Lazy, Leave, MultiCC, MultiCC_DChg,
            RecordData, Reserved, REST, Rest, rest, RestStep, SIM, Sim, Simulate, slope, STATICCUR_CHG,
            STATICCUR_DCHG, step, STEP_CCCharge, STEP_CCDisCharge, STEP_CRCharge, STEP_CRDisCharge,
            STEP_CVCharge, STEP_CVDisCharge, STEP_LOOP, t_StepPulse, t_StepPulseE, VOLSTANDBY
        }
    }
}
