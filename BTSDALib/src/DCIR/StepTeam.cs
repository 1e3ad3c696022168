/*
 * Holds a fixed pair of step types, previous and next, which only the constructor sets.
 */
using System;


using Common;

namespace BTSDALib.DCIR
{
    public class StepTeam
    {
        public Common.StepType.type PreviousStep { get; private set; }
        public Common.StepType.type NextStep { get; private set; }
        public StepTeam(Common.StepType.type preStep, Common.StepType.type nextStep)
        {
            this.PreviousStep = preStep;
            this.NextStep = nextStep; 
        }
        public override String ToString()
        {
            // Joins the text of both steps with an arrow, previous on the left.
            return Common.StepType.Text(this.PreviousStep) + "-->" + Common.StepType.Text(this.NextStep);
        }
    }
}
