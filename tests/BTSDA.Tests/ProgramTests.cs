using System.Linq;
using BTSDALib;
using Xunit;

namespace BTSDA.Tests
{
    public class ProgramTests
    {
        [Theory]
        [InlineData("example.ndax")]
        [InlineData("example.nda")]
        public void ProgramOpensTheExampleWithItsCyclesAndCurves(string name)
        {
            ChildFrame frame = TestFrame.Open(TestFrame.Example(name));
            try
            {
                Assert.Equal(3, frame.BTSDataa.CycleList.Count);
                Assert.Contains(frame.BTSDataa.ListCurveData, data => data.ListData.Count == 426);
            }
            finally
            {
                frame.Close();
            }
        }
    }
}
