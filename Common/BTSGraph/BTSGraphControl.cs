using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace BTSGraph
{
    /// <summary>
    /// The chart control: a ZedGraph control showing one BTSGraph.GraphPane, with a mouse tool
    /// (ChartCursorType) and zoom undo/redo.
    /// </summary>
    public class BTSGraphControl : ZedGraph.ZedGraphControl
    {
        /// <summary>What a left-button drag does on the chart.</summary>
        public enum enumChartCursorType
        {
            /// <summary>Nothing: a left click only picks a point.</summary>
            NONE,
            CT_None,
            CHART_CURSOR_NULL,
            /// <summary>Drag a rectangle to zoom.</summary>
            ZOOM,
            /// <summary>Drag to move the view.</summary>
            DRAG,
            /// <summary>Drag to stretch the X axis only.</summary>
            TENSION
        }

        public new delegate void ZoomEventHandler(BTSGraphControl sender, ZoomState oldState, ZoomState newState);

        /// <summary>Raised after a zoom, pan, undo or redo changed the axis ranges.</summary>
        public new event ZoomEventHandler ZoomEvent;

        private readonly Stack<ZedGraph.ZoomState> _redoStack = new Stack<ZedGraph.ZoomState>();
        private bool _isUndoing;
        private enumChartCursorType _chartCursorType = enumChartCursorType.ZOOM;
        private bool _allowUserResize = true;

        public BTSGraphControl()
        {
            base.GraphPane = new GraphPane();
            IsShowPointValues = false;
            IsShowCopyMessage = false;
            base.ZoomEvent += OnZedZoom;
            ApplyMouseTool();
        }

        public new GraphPane GraphPane
        {
            get { return (GraphPane)base.GraphPane; }
        }

        public enumChartCursorType ChartCursorType
        {
            get { return _chartCursorType; }
            set
            {
                _chartCursorType = value;
                ApplyMouseTool();
            }
        }

        /// <summary>Whether the user may rescale the chart with the mouse (drag and wheel).</summary>
        public bool AllowUserResize
        {
            get { return _allowUserResize; }
            set
            {
                _allowUserResize = value;
                ApplyMouseTool();
            }
        }

        /// <summary>Whether a border is drawn around the whole pane.</summary>
        public bool IsDrawBorder
        {
            get { return GraphPane.Border.IsVisible; }
            set { MasterPane.Border.IsVisible = GraphPane.Border.IsVisible = value; }
        }

        public bool IsDrawYTitleInScale
        {
            get { return GraphPane.IsDrawYTitleInScale; }
            set { GraphPane.IsDrawYTitleInScale = value; }
        }

        public override Color BackColor
        {
            get { return base.BackColor; }
            set
            {
                base.BackColor = value;
                MasterPane.Fill = new ZedGraph.Fill(value);
                GraphPane.Fill = new ZedGraph.Fill(value);
            }
        }

        public bool IsZoomed()
        {
            return GraphPane.IsZoomed;
        }

        /// <summary>Whether an undone zoom can be redone.</summary>
        public bool IsZoomedUndo()
        {
            return _redoStack.Count > 0;
        }

        public void UndoZoom()
        {
            if (!GraphPane.IsZoomed)
            {
                return;
            }
            _redoStack.Push(new ZedGraph.ZoomState(GraphPane, ZedGraph.ZoomState.StateType.Zoom));
            _isUndoing = true;
            try
            {
                ZoomOut(GraphPane);
            }
            finally
            {
                _isUndoing = false;
            }
        }

        public void RedoZoom()
        {
            if (_redoStack.Count == 0)
            {
                return;
            }
            ZoomState oldState = new ZoomState(new ZedGraph.ZoomState(GraphPane, ZedGraph.ZoomState.StateType.Zoom));
            GraphPane.ZoomStack.Push(GraphPane, ZedGraph.ZoomState.StateType.Zoom);
            ZedGraph.ZoomState state = _redoStack.Pop();
            state.ApplyState(GraphPane);
            ZoomEvent?.Invoke(this, oldState, new ZoomState(state));
            Invalidate();
        }

        /// <summary>Copies the chart picture to the clipboard.</summary>
        public void Copy()
        {
            Copy(false);
        }

        /// <summary>Lays the pane out again on the control's current size.</summary>
        public void ResizeMasterPane()
        {
            using (Bitmap bmp = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bmp))
            {
                MasterPane.ReSize(g, new RectangleF(0, 0, Math.Max(1, Width), Math.Max(1, Height)));
            }
        }

        /// <summary>Forgets the zoom history (after the scales were reset).</summary>
        internal void ClearZoomHistory()
        {
            GraphPane.ZoomStack.Clear();
            _redoStack.Clear();
        }

        private void OnZedZoom(ZedGraph.ZedGraphControl sender, ZedGraph.ZoomState oldState, ZedGraph.ZoomState newState)
        {
            if (!_isUndoing)
            {
                _redoStack.Clear();
            }
            ZoomEvent?.Invoke(this, oldState == null ? null : new ZoomState(oldState),
                newState == null ? null : new ZoomState(newState));
        }

        private void ApplyMouseTool()
        {
            bool zoom = _chartCursorType == enumChartCursorType.ZOOM || _chartCursorType == enumChartCursorType.TENSION;
            ZoomButtons = zoom ? MouseButtons.Left : MouseButtons.None;
            ZoomModifierKeys = Keys.None;
            ZoomButtons2 = MouseButtons.None;
            PanButtons = _chartCursorType == enumChartCursorType.DRAG ? MouseButtons.Left : MouseButtons.Middle;
            PanModifierKeys = Keys.None;
            PanButtons2 = MouseButtons.None;
            IsEnableHZoom = _allowUserResize;
            IsEnableVZoom = _allowUserResize && _chartCursorType != enumChartCursorType.TENSION;
            IsEnableWheelZoom = _allowUserResize;
            IsEnableHPan = _allowUserResize;
            IsEnableVPan = _allowUserResize;
        }
    }
}
