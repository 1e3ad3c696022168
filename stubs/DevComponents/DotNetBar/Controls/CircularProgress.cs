// Stand-in for DevComponents.DotNetBar.Controls.CircularProgress (DotNetBar), a round progress
// indicator, on a ProgressBar: Value (0 to 100) fills the bar, and while IsRunning the bar fills
// over and over for work of unknown length (a timer does this, as Mono draws no marquee).
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar.Controls
{
    public class CircularProgress : ProgressBar
    {
        private readonly Timer _timer = new Timer { Interval = 100 };

        public CircularProgress()
        {
            _timer.Tick += OnTimerTick;
        }

        /// <summary>
        /// The background style; kept only.
        /// </summary>
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();

        /// <summary>
        /// Whether the indicator runs without a value. Stopping it empties the bar.
        /// </summary>
        public bool IsRunning
        {
            get
            {
                return _timer.Enabled;
            }
            set
            {
                _timer.Enabled = value;
                if (!value)
                {
                    Value = 0;
                }
            }
        }

        /// <summary>
        /// Dot or donut; the bar looks the same for both.
        /// </summary>
        public eCircularProgressType ProgressBarType { get; set; }

        /// <summary>
        /// Colour of the filled part, which is the bar's ForeColor.
        /// </summary>
        public Color ProgressColor
        {
            get
            {
                return ForeColor;
            }
            set
            {
                ForeColor = value;
            }
        }

        /// <summary>
        /// Border colour of the pie look; kept only.
        /// </summary>
        public Color PieBorderLight { get; set; }

        /// <summary>
        /// Format of the value text, such as "{0}%"; kept only, a ProgressBar shows no text.
        /// </summary>
        public string ProgressTextFormat { get; set; } = "{0}%";

        /// <summary>
        /// Whether the value text is shown; kept only.
        /// </summary>
        public bool ProgressTextVisible { get; set; }

        public new eDotNetBarStyle Style { get; set; }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _timer.Dispose();
            }
            base.Dispose(disposing);
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            Value = Value >= Maximum ? Minimum : Math.Min(Value + 10, Maximum);
        }
    }
}
