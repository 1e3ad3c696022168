using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BTSDALib;
using BTSDALib.config;
using Common.Nda;

namespace Common
{
    /// <summary>
    /// The settings window (ChildFrame's "Param set"): the display settings (ConfigDisplay), the
    /// cycle settings with the cycle columns (CycleConfig) and the units (UnitSet), one tab each.
    /// Each page is embedded without its border, so UnitSet hides its own buttons. OK applies
    /// every page that was loaded into the settings and saves them; a page never shown has
    /// nothing edited and is left out, as its controls were never filled.
    /// </summary>
    public partial class ConfigWnd : Form
    {
        private readonly SysConfigParam _sysConfig;
        private readonly ConfigDisplay _configDisplay;
        private readonly CycleConfig _cycleConfig;
        private readonly UnitSet _unitSet;
        private readonly HashSet<Form> _loadedPages = new HashSet<Form>();

        /// <summary>chl is the channel of the open test (its own cycle mode can be set); file is the open test.</summary>
        public ConfigWnd(SysConfigParam sysConfig, Channel chl, IBTSFile file)
        {
            InitializeComponent();
            this.Icon = ProgramImage.Icon;
            _sysConfig = sysConfig;
            _configDisplay = new ConfigDisplay(sysConfig.SysDA);
            _cycleConfig = new CycleConfig(sysConfig.SysDA, chl);
            _unitSet = new UnitSet { SysUnit = sysConfig.SysUnit };

            this.Text = Resource.Resource.paramSet;
            this.btnOK.Text = Resource.Resource.ok;
            this.btnCancel.Text = Resource.Resource.cancel;
            AddPage(this.tabPageDisplay, _configDisplay, "Display");
            AddPage(this.tabPageCycle, _cycleConfig, Resource.Resource.cycleLayer);
            AddPage(this.tabPageUnit, _unitSet, Resource.Resource.unitSet);
        }

        private void AddPage(TabPage page, Form form, string strText)
        {
            page.Text = strText;
            form.TopLevel = false;
            form.FormBorderStyle = FormBorderStyle.None;
            form.Dock = DockStyle.Fill;
            form.Load += (sender, e) => _loadedPages.Add(form);
            page.Controls.Add(form);
            form.Show();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            try
            {
                if (_loadedPages.Contains(_configDisplay))
                {
                    _configDisplay.OnApplay();
                }
                if (_loadedPages.Contains(_cycleConfig))
                {
                    _cycleConfig.SaveConfig();
                }
                if (_loadedPages.Contains(_unitSet))
                {
                    _unitSet.OnApply();
                }
                _sysConfig.Save();
                this.DialogResult = DialogResult.OK;
            }
            catch (FormatException ex)
            {
                // A number box of the cycle page holds text that is no number.
                LogFile.LogErr(ex.ToString());
                MessageBox.Show(ex.Message);
            }
        }
    }
}
