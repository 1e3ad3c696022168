/*
 * Holds an ordered pair of charge/discharge modes, one before and one after, and renders the pair
 * as both mode texts joined by an arrow.
 */
using Common;

namespace BTSDALib.DCIR
{
    internal class PulseTeam
    {
        public SystemDA.ChgDchgMode PreviousStep { get; private set; }
        public SystemDA.ChgDchgMode NextStep { get; private set; }
        public PulseTeam(SystemDA.ChgDchgMode preStep,SystemDA.ChgDchgMode nextStep)
        {
            PreviousStep = preStep;
            NextStep = nextStep;
        }

        public override string ToString()
        {
            // Each side goes through SystemDA.Text, so the label reads as "previous-->next".
            return SystemDA.Text(PreviousStep) + "-->" + SystemDA.Text(NextStep);
        }
    }
}
