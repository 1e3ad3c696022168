/*
 * Edits the display settings held by a SystemDA object through one form. The constructor stores
 * that object, builds the controls and sets their texts from resources. The Load handler copies
 * each setting into a checkbox, a colour panel or the font label. OnApplay copies them back.
 * Changes made in between live only in the controls, so the settings object stays unchanged until
 * OnApplay is called. The colour panels and the font label open standard dialogs, and cancelling
 * one leaves the control as it was.
 */
using System;

using System.Windows.Forms;
using Common;
using Resource = Common.Resource;

namespace BTSDALib.config
{
    public partial class ConfigDisplay : Form
    {
        /// <summary>
        /// This is the object passed in by the caller. Load reads from it and only OnApplay writes
        /// to it.
        /// </summary>
        private SystemDA _sysDa;

        public ConfigDisplay(SystemDA sysDa)
        {
            _sysDa = sysDa;
            InitializeComponent();
            // This must follow InitializeComponent, because it sets the Text of controls that
            // InitializeComponent creates. Before that they are null and the first assignment
            // would throw.
            RefreshLanguage();
        }

        /// <summary>
        /// Replaces the texts set in the designer with resource strings, so the form shows the
        /// current language. The two copy options also get their tooltips from the same resources.
        /// </summary>
        private void RefreshLanguage()
        {
            this.groupBoxTime.Text = Resource.Resource.timeProgram;
            this.checkBoxSingleStep.Text = Resource.Resource.singleStep;

            this.groupBoxLog.Text = Resource.Resource.logProgram;
            this.checkBoxLogRecord.Text = Resource.Resource.Rec;
            this.checkBoxLogTip.Text = Resource.Resource.tip;
            this.checkBoxLogWarning.Text = Resource.Resource.warning;
            this.checkBoxLogErr.Text = Resource.Resource.error;

            // The log and log-light groups reuse the same record, tip, warning and error strings.
            this.checkBoxLogLightRecord.Text = Resource.Resource.Rec;
            this.groupBoxLogLight.Text = Resource.Resource.logLightProgram;
            this.checkBoxLogLightTip.Text = Resource.Resource.tip;
            this.checkBoxLogLightWarning.Text = Resource.Resource.warning;
            this.checkBoxLogLightError.Text = Resource.Resource.error;

            this.groupBoxCap.Text = Resource.Resource.capProgram;
            this.checkBoxCap.Text = Resource.Resource.enableCapAccumulation;

            this.groupBoxColor.Text = Resource.Resource.colorProgram;
            this.lblCycle.Text = Resource.Resource.cycleLayer;
            this.lblStep.Text =Resource.Resource.stepLayer;
            this.lblDetail.Text =Resource.Resource.recordLayer;
            this.checkBoxApplyToHead.Text = Resource.Resource.applyToHead;

            this.gbCopy.Text = Resource.Resource.copyProgram;
            this.cbCopyEmptyRow.Text = Resource.Resource.copyStepEmptyRow;
            this.cbCopyEmptyRowChgDchg.Text = Resource.Resource.AddRowChgDchg;
            this.toolTip1.SetToolTip(this.cbCopyEmptyRowChgDchg, Resource.Resource.AddRowChgDchgTip);

            this.cbColOrderAuto.Text = Resource.Resource.ColOrderAuto;
            this.toolTip1.SetToolTip(this.cbColOrderAuto, Resource.Resource.ColOrderAutoTip);


            this.gbFont.Text =Resource.Resource.fontProgram;
            this.lblFont.Text = Resource.Resource.doubleClickSetFont;

            this.MenuItemDefaultFont.Text = Resource.Resource.RestDefault;
        }

        /// <summary>
        /// Runs when the form loads, so the controls show the settings as they are at that point
        /// rather than when the form was built.
        /// </summary>
        private void ConfigDisplay_Load(object sender, EventArgs e)
        {
            this.checkBoxSingleStep.Checked = _sysDa.IsDisplaySignelStepTime;
            this.checkBoxLogRecord.Checked = _sysDa.IsDisplayRecordLog;
            this.checkBoxLogTip.Checked = _sysDa.IsDisplayTipLog;
            this.checkBoxLogWarning.Checked = _sysDa.IsDisplayWarningLog;
            this.checkBoxLogErr.Checked = _sysDa.IsDisplayErrLog;
            this.checkBoxLogLightRecord.Checked = _sysDa.IsDisplayRecordLogLight;
            this.checkBoxLogLightTip.Checked = _sysDa.IsDisplayTipLogLight;
            this.checkBoxLogLightWarning.Checked = _sysDa.IsDisplayWarningLogLight;
            this.checkBoxLogLightError.Checked = _sysDa.IsDisplayErrLogLight;
            this.checkBoxCap.Checked = _sysDa.EnableCapAccumulation;
            // An empty colour leaves the panel's default white. For example, if CycleLayerColor is
            // empty, panelCycle stays White and OnApplay then stores White, not Empty.
            if (!_sysDa.CycleLayerColor.IsEmpty)
            {
                this.panelCycle.BackColor = _sysDa.CycleLayerColor;
            }
            if (!_sysDa.StepLayerColor.IsEmpty)
            {
                this.panelStep.BackColor = _sysDa.StepLayerColor;
            }
            if (!_sysDa.DetailLayerColor.IsEmpty)
            {
                this.panelDetail.BackColor = _sysDa.DetailLayerColor;
            }
            this.checkBoxApplyToHead.Checked = _sysDa.BackupColorApplyToHead;
            this.cbCopyEmptyRow.Checked = _sysDa.EmptyRowCopyStep;
            this.cbColOrderAuto.Checked = _sysDa.ColOrderAuto;
            this.cbCopyEmptyRowChgDchg.Checked = _sysDa.EmptyRowCopeStepChgDchg;

            // The label previews the font, and its Font property is the value OnApplay saves.
            this.lblFont.Font = _sysDa.DisplayFont;

        }

        /// <summary>
        /// Writes every control back into the settings object, including settings the user did not
        /// change. The colours come from the panels' BackColor and the font from the label.
        /// </summary>
        public void OnApplay()
        {
            _sysDa.IsDisplaySignelStepTime = this.checkBoxSingleStep.Checked;
            _sysDa.IsDisplayRecordLog = this.checkBoxLogRecord.Checked;
            _sysDa.IsDisplayTipLog = this.checkBoxLogTip.Checked;
            _sysDa.IsDisplayWarningLog = this.checkBoxLogWarning.Checked;
            _sysDa.IsDisplayErrLog = this.checkBoxLogErr.Checked;
            _sysDa.IsDisplayRecordLogLight = this.checkBoxLogLightRecord.Checked;
            _sysDa.IsDisplayTipLogLight = this.checkBoxLogLightTip.Checked;
            _sysDa.IsDisplayWarningLogLight = this.checkBoxLogLightWarning.Checked;
            _sysDa.IsDisplayErrLogLight = this.checkBoxLogLightError.Checked;
            _sysDa.EnableCapAccumulation = this.checkBoxCap.Checked;
            _sysDa.CycleLayerColor = this.panelCycle.BackColor;
            _sysDa.StepLayerColor = this.panelStep.BackColor;
            _sysDa.DetailLayerColor = this.panelDetail.BackColor;
            _sysDa.BackupColorApplyToHead = this.checkBoxApplyToHead.Checked;
            _sysDa.EmptyRowCopyStep = this.cbCopyEmptyRow.Checked;
            _sysDa.ColOrderAuto = this.cbColOrderAuto.Checked;
            _sysDa.EmptyRowCopeStepChgDchg = this.cbCopyEmptyRowChgDchg.Checked;

            _sysDa.DisplayFont = this.lblFont.Font;
        }

        /// <summary>
        /// Opens a colour dialog preset to the panel's current colour. Only OK changes the panel,
        /// so the panel itself holds the pending colour until OnApplay.
        /// </summary>
        private void SetColor(Panel panel)
        {
            ColorDialog cd = new ColorDialog();
            cd.Color = panel.BackColor;
            if (cd.ShowDialog() == DialogResult.OK)
            {
                panel.BackColor = cd.Color;
            }
        }

        /// <summary>
        /// Each colour panel passes itself to SetColor, so all three share one dialog path.
        /// </summary>
        private void panelCycle_MouseClick(object sender, MouseEventArgs e)
        {
            SetColor(panelCycle);
        }

        private void panelStep_MouseClick(object sender, MouseEventArgs e)
        {
            SetColor(panelStep);
        }

        private void panelDetail_MouseClick(object sender, MouseEventArgs e)
        {
            SetColor(panelDetail);
        }

        /// <summary>
        /// Works like SetColor: the dialog starts from the label's font, and only OK replaces it.
        /// </summary>
        private void lblFont_DoubleClick(object sender, EventArgs e)
        {
            FontDialog fd = new FontDialog();
            fd.Font = lblFont.Font;
            if (fd.ShowDialog() == DialogResult.OK)
            {
                lblFont.Font = fd.Font;
            }
        }

        private void MenuItemDefaultFont_Click(object sender, EventArgs e)
        {
            try
            {
                // Resets the preview to a 9-point font of the named family. If creating it throws,
                // the error is logged and the label keeps its previous font.
                this.lblFont.Font = new System.Drawing.Font("宋体", 9);
            }
            catch (Exception ex)
            {
                LogFile.LogErr(ex.ToString());
            }
        }

    }
}
