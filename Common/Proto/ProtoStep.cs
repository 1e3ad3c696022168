using System;
using System.Collections.Generic;
using Common;

namespace Proto
{
    /// <summary>
    /// Builds a step plan from the step rows of the server's database: each row's StepData
    /// holds one step as the &lt;StepItem&gt; element of Step.xml (see Common.Step).
    /// </summary>
    public static class ProtoStep
    {
        /// <summary>
        /// Replaces step.ListStep with the rows' steps, in row order. Rows that are not a step
        /// are logged and skipped; with bHideCtrl control steps are left out. Steps without a
        /// current range of their own get fCurrRange.
        /// </summary>
        public static void StepFromProto(List<SqlStep> listSqlStep, float fCurrRange, DevType.type devType, Step step, bool bHideCtrl)
        {
            var list = new List<StepItem>();
            foreach (SqlStep sqlStep in listSqlStep)
            {
                StepItem item;
                try
                {
                    item = XmlHelper.Deserialize<StepItem>(sqlStep.StepData);
                }
                catch (Exception ex)
                {
                    LogFile.LogErr(ex.ToString());
                    continue;
                }
                if (bHideCtrl && item.StepTypee == StepType.type.ctrl)
                {
                    continue;
                }
                if (string.IsNullOrWhiteSpace(item.Prt.CurrRange) && fCurrRange > 0)
                {
                    item.Prt.CurrRange = fCurrRange.ToString();
                }
                list.Add(item);
            }
            step.ListStep = list;
        }
    }
}
