using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BTSDALib;
using Common;
using Xunit;

namespace BTSDA.Tests
{
    public class GfCvJobTests
    {
        [Fact]
        public void CvCurveShowsCurrentAgainstVoltageOfEachSweep()
        {
            // Rest, then a CV step of two sweeps 3.0 → 4.0 → 3.0 V (the second with the step's
            // change count 1), then rest: each sweep is one line of current against voltage.
            double[] volts = { 3.0, 3.5, 4.0, 3.5, 3.0 };
            double[] currs = { 0.01, 0.05, 0.02, -0.05, -0.01 };
            var cv = new List<double[]>();
            for (int i = 0; i < 10; i++)
            {
                cv.Add(new[] { i * 10.0, volts[i % 5], currs[i % 5], i / 5 });
            }
            double[][] rest = { new[] { 0, 3.0, 0 }, new[] { 60, 3.0, 0 } };
            ChildFrame frame = TestFrame.Open(JobFiles.Ndax((StepType.type.REST, rest), (StepType.type.CV, cv.ToArray()), (StepType.type.REST, rest)));
            var wnd = new CVCurveWnd();
            try
            {
                wnd.Show();
                wnd.RefreshCurve(frame.BTSDataa.File, frame.BTSDataa.CycleList.SelectMany(c => c.ListStep).ToList());
                var lines = TestFrame.Get<CVCurve>(wnd, "_cvCurve").Curve.GraphPane.CurveList;
                Assert.Equal(2, lines.Count);
                foreach (var line in lines)
                {
                    Assert.Equal(volts, Enumerable.Range(0, line.Points.Count).Select(i => line.Points[i].X));
                    Assert.Equal(currs, Enumerable.Range(0, line.Points.Count).Select(i => line.Points[i].Y));
                }
            }
            finally
            {
                wnd.EnableClose = true;
                wnd.Close();
                frame.Close();
            }
        }
    }
}
