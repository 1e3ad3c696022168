/*
 * Shows a CVCurve chart in a window with a toolbar for mouse tools, zoom reset, undo, redo and
 * data copy, plus a checkbox and spinner that limit the display to one cycle. Load builds the
 * chart, adds its control to panelCurve and enables the toolbar; after that, each zoom change
 * updates whether undo and redo are enabled. RefreshCurve loads a file and sizes the cycle spinner
 * to the number of drawn lines. Closing only hides the window unless EnableClose is set.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using CommonCtrl;
using BTSGraph;
using Common;
using Common.Nda;
using static Common.Nda.Curve;

namespace BTSDALib
{
    public partial class CVCurveWnd : FormEx
    {
        /// <summary>
        /// Its chart exists only after CVWnd_Load calls InitCurve, so RefreshCurve must not be
        /// called before the window has loaded.
        /// </summary>
        CVCurve _cvCurve = new CVCurve();
        /// <summary>
        /// False by default, so closing the window hides it instead of disposing it.
        /// </summary>
        private bool _enableClose = false;
        public bool EnableClose
        {
            set
            {
                _enableClose = value;
            }
            get
            {
                return _enableClose;
            }
        }

        public CVCurveWnd()
        {
            InitializeComponent();

            this.Icon = ProgramImage.Icon;
            this.Image = ProgramImage.Image;
        }

        #region 事件响应
        public void RefreshLanguage()
        {
            this.Text = Common.Resource.Resource.CyclicVoltammetry; // "循环伏安曲线";
            
            cbCycleCount.Text = Common.Resource.Resource.cycleCount; // "显示循环次数";
            btnToolHand.Tooltip = Common.Resource.Resource.HandTool; // "手形工具";
            btnToolArrow.Tooltip = Common.Resource.Resource.ArrowTool; // "箭头工具";
            btnToolZoom.Tooltip = Common.Resource.Resource.ZoomTool; // "放大镜";
            btnToolFlex.Tooltip = Common.Resource.Resource.FlexTool; // "可弯曲工具";
            btnToolReset.Tooltip = Common.Resource.Resource.curveReset; // "曲线复原";
            btnToolCopy.Tooltip = Common.Resource.Resource.curveCopy; // "数据拷贝";
            btnToolUndo.Tooltip = Common.Resource.Resource.undo; // "撤消";
            btnToolRedo.Tooltip = Common.Resource.Resource.Recovery; // "恢复";
            barTool.Text = Common.Resource.Resource.toolbar; // "工具栏";
        }

        /// <summary>
        /// InitCurve has to run before Curve.BTSGraphControl is read and added to panelCurve.
        /// </summary>
        private void CVWnd_Load(object sender, EventArgs e)
        {
            RefreshLanguage();

            _cvCurve.InitCurve();
            panelCurve.Controls.Add(_cvCurve.Curve.BTSGraphControl);
            _cvCurve.CurvorDrawing();
            _cvCurve.OnZoomEvent += _cvCurve_OnZoomEvent;
            SetCurverZoomEnable();
        }

        private void _cvCurve_OnZoomEvent(object sender, EventArgs e)
        {
            SetCurverZoomEnable();
        }

        /// <summary>
        /// Cancelling the close and clearing Owner keeps the window alive and detached for later
        /// reuse.
        /// </summary>
        private void CVWnd_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (!this.EnableClose)
            {
                this.Owner = null;
                this.Hide();
                e.Cancel = true;
            }
        }

        #endregion

        #region 曲线工具条

        /// <summary>
        /// Value is reset to 1 before Maximum changes, so lowering Maximum never clamps the value;
        /// with no lines Maximum stays 1 because the spinner's minimum is 1.
        /// </summary>
        public void RefreshCurve(Common.Nda.IBTSFile file, List<StepParam> listStep)
        {
            _cvCurve.RefreshCurve(file, listStep);
            udCycle.Value = 1;
            if (0 >= _cvCurve.LineCount)
            {
                udCycle.Maximum = 1;
                return;
            }

            udCycle.Maximum = _cvCurve.LineCount;
        }

        /// <summary>
        /// The designer starts every tool disabled; undo follows whether the chart is zoomed and
        /// redo whether an undone zoom can be redone.
        /// </summary>
        private void SetCurverZoomEnable()
        {
            btnToolHand.Enabled = true;
            btnToolArrow.Enabled = true;
            btnToolZoom.Enabled = true;
            btnToolFlex.Enabled = true;
            btnToolReset.Enabled = true;
            btnToolCopy.Enabled = true;

            //判断是否可以undo
            bool zoomed = _cvCurve.Curve.BTSGraphControl.IsZoomed();
            //判断是否可以redo
            bool redo = _cvCurve.Curve.BTSGraphControl.IsZoomedUndo();
            if (zoomed == true)
            {
                btnToolUndo.Enabled = true;
            }
            else
            {
                btnToolUndo.Enabled = false;
            }
            if (redo == true)
            {
                btnToolRedo.Enabled = true;
            }
            else
            {
                btnToolRedo.Enabled = false;
            }
        }

        /// <summary>
        /// Hand drags, arrow clears the tool, zoom zooms and flex switches the chart to tension
        /// mode.
        /// </summary>
        private void btnToolHand_Click(object sender, EventArgs e)
        {
            _cvCurve.OnToolClick(BTSGraphControl.enumChartCursorType.DRAG);
        }
        private void btnToolArrow_Click(object sender, EventArgs e)
        {
            _cvCurve.OnToolClick(BTSGraphControl.enumChartCursorType.NONE);
        }
        private void btnToolZoom_Click(object sender, EventArgs e)
        {
            _cvCurve.OnToolClick(BTSGraphControl.enumChartCursorType.ZOOM);
        }
        private void btnToolFlex_Click(object sender, EventArgs e)
        {
            _cvCurve.OnToolClick(BTSGraphControl.enumChartCursorType.TENSION);
        }
        private void btnToolReset_Click(object sender, EventArgs e)
        {
            _cvCurve.OnToolResetClick(sender, e);
        }
        private void btnToolCopy_Click(object sender, EventArgs e)
        {
            _cvCurve.OnToolCopyClick();
        }
        private void btnToolUndo_Click(object sender, EventArgs e)
        {
            _cvCurve.OnToolUndoClick();
        }
        private void btnToolRedo_Click(object sender, EventArgs e)
        {
            _cvCurve.OnToolRedoClick();
        }

        /// <summary>
        /// Checking shows only the spinner's cycle; unchecking shows all cycles again.
        /// </summary>
        private void cbCycleCount_CheckedChanged(object sender, EventArgs e)
        {
            udCycle.Enabled = cbCycleCount.Checked;
            _cvCurve.RefreshCurve(cbCycleCount.Checked, (int)udCycle.Value);
        }

        /// <summary>
        /// Has a visible effect only while the checkbox is on; otherwise every line stays shown.
        /// </summary>
        private void udCycle_ValueChanged(object sender, EventArgs e)
        {
            _cvCurve.RefreshCurve(cbCycleCount.Checked, (int)udCycle.Value);
        }
        #endregion
    }
}
