/*
 * A modal dialog that edits a GittCondition supplied by the caller. The constructor stores the
 * condition, and the Load handler moves the ρ, Rs and L panels into the computation-type group so
 * they sit on top of the VM panel. SetToDiaplay then copies the condition into the radio buttons
 * and text boxes, and OnComputerTypeChange shows only the panel for the checked radio button. OK
 * validates the fields of the selected type, normalises the cycle range and writes everything back
 * into the same condition object before closing with DialogResult.OK. Cancel closes without
 * touching the condition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Common.Resource;
using static Common.Log;

using Curve;
using Common;
using ICSharpCode.SharpZipLib.Zip;

namespace BTSDALib.GITT
{
    public partial class GittConfigWnd : Form
    {
        /// <summary>
        /// A reference to the caller's object, not a copy. btnOK_Click writes into it, so the
        /// caller sees the edits once the dialog returns OK.
        /// </summary>
        private GittCondition _condition = null;

        public GittConfigWnd(GittCondition condition)
        {
            InitializeComponent();
            this.Icon = Common.ProgramImage.Icon;

            // Replaces the designer's built-in captions with localized resource strings. It does
            // not read _condition, so it can run before the field is assigned.
            RefreshLanguage();

            _condition = condition;
        }

        private void RefreshLanguage()
        {
            this.gbComputerType.Text = Resource.computerType;
            this.gbVoltValue.Text = Resource.voltValuee;
            this.lblV0.Text = Resource.gittV0;
            this.lblV1.Text = Resource.gittV1;
            this.lblV2.Text = Resource.gittV2;
            this.lblV3.Text = Resource.gittV3;
            this.gbComputerTeam.Text = Resource.computerTeam;
            this.lblTeam1.Text = Resource.restCCChgRest;
            this.lblTeam2.Text = Resource.restCCDChgRest;
            this.gbCycleRange.Text = Resource.cycleRange;
            this.lblCycleRangeTip.Text = Resource.cycleRangeTip;
            this.btnOK.Text = Resource.ok;
            this.btnCancel.Text = Resource.cancel;
        }

        /// <summary>
        /// In the designer, the ρ, Rs and L panels sit below the 545x338 client area, so they
        /// cannot be seen. This handler reparents them into the computation-type group at the VM
        /// panel's location, making all four panels overlap. Visibility then decides which one
        /// shows.
        /// </summary>
        private void GittConfigWnd_Load(object sender, EventArgs e)
        {
            this.Controls.Remove(this.panelP);
            this.Controls.Remove(this.panelRs);
            this.Controls.Remove(this.panelL);

            this.gbComputerType.Controls.Add(this.panelP);
            this.gbComputerType.Controls.Add(this.panelRs);
            this.gbComputerType.Controls.Add(this.panelL);

            this.panelP.Location = this.panelVM.Location;
            this.panelRs.Location = this.panelVM.Location;
            this.panelL.Location = this.panelVM.Location;

            // Populating first means the radio buttons already reflect the stored type when the
            // panel visibility is computed.
            this.SetToDiaplay();

            this.OnComputerTypeChange();
        }

        /// <summary>
        /// Loads only the text boxes that belong to the stored type. The other panels keep their
        /// designer defaults.
        /// </summary>
        private void SetToDiaplay()
        {
            if (_condition.T == GittCondition.type.VM)
            {
                this.rbVM.Checked = true;
                this.txtVmMbg.Text = _condition.mB;
                this.txtVMMbMol.Text = _condition.MB;
                this.txtVM.Text = _condition.VM;
                this.txtVmS.Text = _condition.S;
            }
            else if (_condition.T == GittCondition.type.P)
            {
                this.rbVM.Checked = false;
                this.rbP.Checked = true;
                this.txtPMbg.Text = _condition.mB;
                this.txtPP.Text = _condition.P;
                this.txtPS.Text = _condition.S;
            }
            else if (_condition.T == GittCondition.type.Rs)
            {
                this.rbVM.Checked = false;
                this.rbRs.Checked = true;
                this.txtRs.Text = _condition.Rs;
            }
            else if (_condition.T == GittCondition.type.L)
            {
                this.rbVM.Checked = false;
                this.rbL.Checked = true;
                this.txtL.Text = _condition.L;
            }

            // The cycle range is independent of the computation type, so it is restored in every
            // case.
            this.txtCycleRange.Text = _condition.CycleRange;
        }

        /// <summary>
        /// Keeps exactly one parameter panel visible, matching whichever radio button is checked.
        /// </summary>
        private void OnComputerTypeChange()
        {
            if (this.rbVM.Checked)
            {
                this.panelVM.Visible = true;
                this.panelP.Visible = false;
                this.panelRs.Visible = false;
                this.panelL.Visible = false;
            }
            else if (this.rbP.Checked)
            {
                this.panelVM.Visible = false;
                this.panelP.Visible = true;
                this.panelRs.Visible = false;
                this.panelL.Visible = false;
            }
            else if (this.rbRs.Checked)
            {
                this.panelVM.Visible = false;
                this.panelP.Visible = false;
                this.panelRs.Visible = true;
                this.panelL.Visible = false;
            }
            else if (this.rbL.Checked)
            {
                this.panelVM.Visible = false;
                this.panelP.Visible = false;
                this.panelRs.Visible = false;
                this.panelL.Visible = true;
            }
        }

        /// <summary>
        /// All four radio buttons share this handler. It fires for the button being unchecked as
        /// well as the one being checked, and recomputing the visibility each time gives the same
        /// result.
        /// </summary>
        private void rbL_CheckedChanged(object sender, EventArgs e)
        {
            OnComputerTypeChange();
        }

        /// <summary>
        /// Runs the checks in the order the fields appear. The first failure shows a message and
        /// returns, leaving the dialog open and _condition unchanged. Zero checks apply only to mB
        /// and S under VM, and to ρ and S under ρ.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            if (rbVM.Checked)
            {
                if (IsEmpty(txtVmMbg, "mB(g)"))
                {
                    return;
                }
                if (IsZero(txtVmMbg, "mB(g)"))
                {
                    return;
                }

                if (IsEmpty(txtVMMbMol, "MB(g/mol)"))
                {
                    return;
                }

                if (IsEmpty(txtVM, "VM/(cm^3/mol)"))
                {
                    return;
                }


                if (IsEmpty(txtVmS, "S(cm^2)"))
                {
                    return;
                }
                if (IsZero(txtVmS, "S(cm^2)"))
                {
                    return;
                }  
            }
            else if (rbP.Checked)
            {
                if (IsEmpty(txtPMbg, "mB(g)"))
                {
                    return;
                }
                if (IsEmpty(txtPP, "ρ(g/cm^3)"))
                {
                    return;
                }
                if (IsZero(txtPP, "ρ(g/cm^3)"))
                {
                    return;
                }
                if (IsEmpty(txtPS, "S(cm^2)"))
                {
                    return;
                }
                if (IsZero(txtPS, "S(cm^2)"))
                {
                    return;
                }
            }
            else if (rbRs.Checked)
            {
                if (IsEmpty(txtRs, "Rs(cm)"))
                {
                    return;
                }
            }
            else if (rbL.Checked)
            {
                if (IsEmpty(txtL, "L(cm)"))
                {
                    return;
                }
            }

            // The text box only accepts digits, commas and hyphens. Comma-separated pieces become
            // either a single number or "a-b", keeping only the first two parts of a hyphenated
            // piece. Duplicates are dropped and first-seen order is kept. For example,
            // "2,,5-7-9,2,-3" yields "2", "5-7", "2" (a duplicate) and "3", giving "2,5-7,3".
            // Blank input gives an empty string.
            string cycleRange = string.Empty;
            if (!String.IsNullOrWhiteSpace(txtCycleRange.Text))
            {
                List<string> strList = new List<string>();

                var tempStrList = txtCycleRange.Text.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                foreach (var str in tempStrList)
                {
                    var tempArr = str.Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries);
                    if (tempArr.Count() == 1)
                    {
                        if (!strList.Contains(tempArr[0]))
                        {
                            strList.Add(tempArr[0]);
                        }
                    }
                    else if (tempArr.Count() >= 2)
                    {
                        var tempStr = tempArr[0] + "-" + tempArr[1];
                        if (!strList.Contains(tempStr))
                        {
                            strList.Add(tempStr);
                        }
                    }
                }

                foreach (var str in strList)
                {
                    // Every stored entry is non-empty, so a comma is added only between items,
                    // never before the first.
                    if (!String.IsNullOrWhiteSpace(cycleRange))
                    {
                        cycleRange += ",";
                    }
                    cycleRange += str;
                }
            }
            _condition.CycleRange = cycleRange;

            
            // Only the fields for the chosen type are overwritten. Fields belonging to other types
            // keep whatever values the condition already had.
            if (this.rbVM.Checked)
            {
                _condition.T = GittCondition.type.VM;
                _condition.mB = txtVmMbg.Text;
                _condition.MB = txtVMMbMol.Text;
                _condition.VM = txtVM.Text;
                _condition.S = txtVmS.Text;
            }
            else if (this.rbP.Checked)
            {
                _condition.T = GittCondition.type.P;
                _condition.mB = txtPMbg.Text;
                _condition.P = txtPP.Text;
                _condition.S = txtPS.Text;
            }
            else if (this.rbRs.Checked)
            {
                _condition.T = GittCondition.type.Rs;
                _condition.Rs = txtRs.Text;
            }
            else if (this.rbL.Checked)
            {
                _condition.T = GittCondition.type.L;
                _condition.L = this.txtL.Text;
            }

            // Setting OK is how the caller can tell that _condition was updated.
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Whitespace-only text counts as empty. The message inserts the field label into the
        /// resource format string.
        /// </summary>
        private bool IsEmpty(TextBox txt, string strName)
        {
            if (string.IsNullOrWhiteSpace(txt.Text))
            {
                MessageBox.Show(string.Format(Resource1.canNotEmpty, strName));
                return true;
            }

            return false;
        }

        /// <summary>
        /// TryParse leaves value at 0 when the text is not a number, so unparsable text is reported
        /// as zero. Whether the value counts as zero is decided by BTS.IsZero.
        /// </summary>
        private bool IsZero(TextBox txt, string strName)
        {
            double value = 0;
            double.TryParse(txt.Text, out value);

            if (BTS.IsZero(value))
            {
                MessageBox.Show(string.Format(Resource1.canNotZero, strName));
                return true;
            }
            return false;
        }


        /// <summary>
        /// Closes without writing anything back, so the caller's condition keeps its previous
        /// values.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.Close();
        }
    }
}
