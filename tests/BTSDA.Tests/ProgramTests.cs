using System.IO;
using System.Windows.Forms;
using BTSDALib;
using Common;
using Xunit;

namespace BTSDA.Tests
{
    public class ProgramTests
    {
        [Theory]
        [InlineData("example.ndax")]
        [InlineData("example.nda")]
        [InlineData("example.ndc")]
        public void ProgramOpensTheExampleWithItsCyclesAndCurves(string name)
        {
            ChildFrame frame = TestFrame.Open(TestFrame.Example(name));
            try
            {
                Assert.Equal(3, frame.BTSDataa.CycleList.Count);
                Assert.Contains(frame.BTSDataa.ListCurveData, data => data.ListData.Count == 426);
                // A bare .ndc holds no test information.
                Assert.Equal(name.EndsWith(".ndc") ? "" : "2026-01-05 09:00:00", frame.BTSDataa.GetStartTime());
            }
            finally
            {
                frame.Close();
            }
        }

        [Fact]
        public void AnEmptyFileIsReportedAndNothingLoads()
        {
            string path = Path.Combine(Path.GetDirectoryName(TestFrame.Example()), "empty.nda");
            File.WriteAllBytes(path, new byte[0]);
            Form message = null;
            var timer = new Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                foreach (Form form in Application.OpenForms)
                {
                    if (!(form is ChildFrame) && form.Visible)
                    {
                        message = form;
                        form.Close();
                        return;
                    }
                }
            };
            timer.Start();
            ChildFrame frame = Program.Open(path);
            try
            {
                TestFrame.WaitUntil(() => message != null);
                Assert.Empty(frame.BTSDataa.CycleList);
                Assert.False(string.IsNullOrEmpty(frame.BTSDataa.ErrCode));
                Assert.DoesNotContain("{0}", frame.BTSDataa.ErrCode);
            }
            finally
            {
                timer.Dispose();
                frame.Close();
            }
        }
    }
}
