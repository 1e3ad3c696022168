using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Common;

namespace CommonCtrl
{
    /// <summary>
    /// The cycle-range bar: a track for cycles 1 to Count with the chosen span Min to Max on it,
    /// or, when ListRange holds segments (X first cycle to Y last), those segments instead. With
    /// Enable set, dragging the span or one of its ends changes Min and Max (ValueChanged follows
    /// every step), dragging from outside the span picks a new one, and the arrow buttons at
    /// either end shift the span, or all segments, by one cycle and then raise LeftClick or
    /// RightClick. The owner reloads on MouseUp and on the arrow events.
    /// </summary>
    public class CycleRange : Control
    {
        private const int EdgeGrip = 4;

        private enum DragMode
        {
            None,
            Pending,
            Anchor,
            Move
        }

        private uint _count = 1;
        private uint _min = 1;
        private uint _max = 1;
        private bool _enable = true;
        private List<Point> _listRange = new List<Point>();

        private DragMode _drag = DragMode.None;
        // The fixed end while picking a span, or the grab offset from Min while moving it.
        private uint _dragValue;

        public CycleRange()
        {
            this.SetStyle(ControlStyles.ResizeRedraw
                | ControlStyles.AllPaintingInWmPaint
                | ControlStyles.OptimizedDoubleBuffer
                | ControlStyles.UserPaint, true);
        }

        public event EventHandler ValueChanged;

        public event EventHandler LeftClick;

        public event EventHandler RightClick;

        /// <summary>
        /// Number of cycles the track spans.
        /// </summary>
        public uint Count
        {
            get { return _count; }
            set { _count = value; Invalidate(); }
        }

        /// <summary>
        /// First cycle of the span. Min and Max are not checked against each other, so the two can
        /// be set one after the other.
        /// </summary>
        public uint Min
        {
            get { return _min; }
            set { SetRange(value, _max); }
        }

        public uint Max
        {
            get { return _max; }
            set { SetRange(_min, value); }
        }

        /// <summary>
        /// Whether the bar takes drags and arrow clicks; mouse events are raised either way.
        /// </summary>
        public bool Enable
        {
            get { return _enable; }
            set { _enable = value; Invalidate(); }
        }

        /// <summary>
        /// The segments shown instead of the span when not empty. Setting it sets RangeChanged.
        /// A null list is taken as empty.
        /// </summary>
        public List<Point> ListRange
        {
            get { return _listRange; }
            set
            {
                _listRange = value ?? new List<Point>();
                RangeChanged = true;
                Invalidate();
            }
        }

        /// <summary>
        /// Set when the segments change (a new list, or an arrow shift); the owner clears it once
        /// it has reloaded.
        /// </summary>
        public bool RangeChanged { get; set; }

        /// <summary>
        /// The range to load, with its own copy of the segments.
        /// </summary>
        public CycleRangeParam GetParam()
        {
            return new CycleRangeParam { Min = _min, Max = _max, ListRange = new List<Point>(_listRange) };
        }

        private void SetRange(uint min, uint max)
        {
            bool changed = min != _min || max != _max;
            _min = min;
            _max = max;
            Invalidate();
            if (changed)
            {
                ValueChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        private uint Span => Math.Max(_count, 1);

        private Rectangle LeftButton => new Rectangle(0, 0, Height, Height);

        private Rectangle RightButton => new Rectangle(Width - Height, 0, Height, Height);

        private Rectangle Track => new Rectangle(Height + 2, 3, Math.Max(Width - 2 * Height - 4, 1), Math.Max(Height - 6, 1));

        /// <summary>
        /// X of the left edge of a cycle; cycle Span + 1 gives the track's right end.
        /// </summary>
        private int CycleToX(long cycle)
        {
            Rectangle track = Track;
            long clamped = Math.Max(1, Math.Min(cycle, Span + 1));
            return track.Left + (int)((clamped - 1) * track.Width / Span);
        }

        private uint XToCycle(int x)
        {
            Rectangle track = Track;
            long cycle = (long)(x - track.Left) * Span / track.Width + 1;
            return (uint)Math.Max(1, Math.Min(cycle, Span));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (!_enable || e.Button != MouseButtons.Left)
            {
                return;
            }
            if (LeftButton.Contains(e.Location))
            {
                Shift(-1);
                LeftClick?.Invoke(this, EventArgs.Empty);
            }
            else if (RightButton.Contains(e.Location))
            {
                Shift(1);
                RightClick?.Invoke(this, EventArgs.Empty);
            }
            else if (_listRange.Count == 0)
            {
                int left = CycleToX(_min);
                int right = CycleToX((long)_max + 1);
                uint cycle = XToCycle(e.X);
                if (Math.Abs(e.X - left) <= EdgeGrip)
                {
                    _drag = DragMode.Anchor;
                    _dragValue = _max;
                }
                else if (Math.Abs(e.X - right) <= EdgeGrip)
                {
                    _drag = DragMode.Anchor;
                    _dragValue = _min;
                }
                else if (e.X > left && e.X < right)
                {
                    _drag = DragMode.Move;
                    _dragValue = cycle - _min;
                }
                else
                {
                    // A plain click outside the span changes nothing; a drag from there picks.
                    _drag = DragMode.Pending;
                    _dragValue = cycle;
                }
            }
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            uint cycle = XToCycle(e.X);
            if (_drag == DragMode.Pending && cycle != _dragValue)
            {
                _drag = DragMode.Anchor;
            }
            if (_drag == DragMode.Anchor)
            {
                SetRange(Math.Min(_dragValue, cycle), Math.Max(_dragValue, cycle));
            }
            else if (_drag == DragMode.Move)
            {
                uint width = _max >= _min ? _max - _min : 0;
                long min = (long)cycle - _dragValue;
                min = Math.Max(1, Math.Min(min, (long)Span - width));
                SetRange((uint)min, (uint)min + width);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            _drag = DragMode.None;
            base.OnMouseUp(e);
        }

        /// <summary>
        /// Moves the segments, or else the span, by one cycle while it stays within 1 to Count.
        /// </summary>
        private void Shift(int step)
        {
            if (_listRange.Count > 0)
            {
                int first = _listRange.Min(p => p.X);
                int last = _listRange.Max(p => p.Y);
                if (first + step >= 1 && last + step <= Span)
                {
                    for (int i = 0; i < _listRange.Count; i++)
                    {
                        _listRange[i] = new Point(_listRange[i].X + step, _listRange[i].Y + step);
                    }
                    RangeChanged = true;
                    Invalidate();
                }
            }
            else if (_min + step >= 1 && _max + step <= Span)
            {
                SetRange((uint)(_min + step), (uint)(_max + step));
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.Clear(BackColor);

            Color arrowColor = _enable ? Color.FromArgb(36, 47, 68) : SystemColors.GrayText;
            using (Brush arrow = new SolidBrush(arrowColor))
            {
                int mid = Height / 2;
                int h = Height / 4;
                g.FillPolygon(arrow, new[] { new Point(h + 2, mid), new Point(Height - h, mid - h), new Point(Height - h, mid + h) });
                int x = Width - Height;
                g.FillPolygon(arrow, new[] { new Point(x + Height - h - 2, mid), new Point(x + h, mid - h), new Point(x + h, mid + h) });
            }

            Rectangle track = Track;
            using (Brush back = new SolidBrush(Color.FromArgb(240, 240, 240)))
            {
                g.FillRectangle(back, track);
            }

            List<Point> spans = _listRange.Count > 0 ? _listRange : new List<Point> { new Point((int)_min, (int)_max) };
            using (Brush fill = new SolidBrush(_enable ? Color.FromArgb(255, 170, 5) : Color.Silver))
            {
                foreach (Point span in spans)
                {
                    int left = CycleToX(span.X);
                    int right = CycleToX((long)span.Y + 1);
                    g.FillRectangle(fill, left, track.Top, Math.Max(right - left, 2), track.Height);
                }
            }
            using (Pen border = new Pen(Color.FromArgb(208, 215, 229)))
            {
                g.DrawRectangle(border, track);
            }

            string text = string.Join(", ", spans.Select(p => p.X == p.Y ? p.X.ToString() : p.X + "-" + p.Y)) + " / " + _count;
            TextRenderer.DrawText(g, text, Font, track, ForeColor, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }
    }
}
