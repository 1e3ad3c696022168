using System.Windows.Forms;
using CommonCtrl;
using Xunit;

// The settings classes keep the last loaded file in static state and the windows share one
// display, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace BTSDA.Tests
{
    public class FormExTests
    {
        private class TestWindow : FormEx
        {
        }

        [Fact]
        public void FormExWindowOpensWithItsTitleBarAndCloses()
        {
            using (var wnd = new TestWindow())
            {
                wnd.Text = "Shown";
                wnd.Show();
                Application.DoEvents();

                Assert.True(wnd.Visible);
                Assert.True(wnd.IsHandleCreated);
                Assert.Equal("Shown", wnd.PanleTitle.Controls["lblTitle"].Text);
                Assert.NotNull(((PictureBox)wnd.PanleTitle.Controls["pictureBox_Close"]).BackgroundImage);

                wnd.Close();
                Application.DoEvents();
                Assert.True(wnd.IsDisposed);
            }
        }
    }
}
