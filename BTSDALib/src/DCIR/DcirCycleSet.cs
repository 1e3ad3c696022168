/*
 * Shows two DCIR record conditions (V1&I1 and V2&I2) and two step numbers, and converts between
 * the dialog's controls and the Dcir1, Dcir2, Step1 and Step2 values. Callers set those properties
 * before the form loads, because DcirCycleSet_Load reads them once to check the matching radio
 * buttons and fill the text boxes. Each radio button's CheckedChanged handler enables only its own
 * input box. OnAllpy is then called to validate the inputs and write them back into the same
 * backing fields, which callers read through the properties.
 */
using Common.SysSet;
using System;
using System.Windows.Forms;

namespace BTSDALib.DCIR
{
    /// <summary>
    /// 内阻的循环条件设定
    /// </summary>
    public partial class DcirCycleSet : Form
    {
        /// <summary>
        /// Layout is built first so the language refresh can overwrite the designer's fixed Chinese
        /// texts.
        /// </summary>
        public DcirCycleSet()
        {
            InitializeComponent();

            RefreshLangeuage();
        }

        /// <summary>
        /// Swaps every visible caption for the current resource strings; the "ms" prefix and the
        /// "1"/"2" step suffixes are appended here rather than taken from resources.
        /// </summary>
        void RefreshLangeuage()
        {
            this.Text = Common.Resource.Resource.cycleDcir;
            rbV1FirstRecord.Text = Common.Resource.Resource.FirstRecord;
            rbV1Seq.Text = Common.Resource.Resource.The;
            lblV1Seq.Text = Common.Resource.Resource.TRec;
            rbV1Time.Text = Common.Resource.Resource.The;
            lblV1Time.Text = "ms" + Common.Resource.Resource.Rec;
            rbV1LastRecord.Text = Common.Resource.Resource.LastRecord;
            rbV2FirstRecord.Text = Common.Resource.Resource.FirstRecord;
            rbV2Seq.Text = Common.Resource.Resource.The;
            lblV2Seq.Text = Common.Resource.Resource.TRec;
            rbV2Time.Text = Common.Resource.Resource.The;
            lblV2Time.Text = "ms" + Common.Resource.Resource.Rec;
            rbV2LastRecord.Text = Common.Resource.Resource.LastRecord;
            rbV1Curr.Text = Common.Resource.Resource.setCurr;
            rbV2Curr.Text = Common.Resource.Resource.setCurr;
            gbStep.Text = Common.Resource.Resource.designetedStep;
            lblStep1.Text = Common.Resource.Resource.step + "1";
            lblStep2.Text = Common.Resource.Resource.step + "2";
        }

        /// <summary>
        /// Defaults to the last record for V1 when the caller assigns nothing.
        /// </summary>
        private DcrCndParam _dcir1 = new DcrCndParam() { T = DcrCndParam.type.D_RECORD_LAST };
        public DcrCndParam Dcir1
        {
            get => _dcir1;
            set => _dcir1 = value;
        }

        /// <summary>
        /// Defaults to the first record for V2 when the caller assigns nothing.
        /// </summary>
        private DcrCndParam _dcir2 = new DcrCndParam() { T = DcrCndParam.type.FIRST_RECORD };
        public DcrCndParam Dcir2
        {
            get => _dcir2;
            set => _dcir2 = value;
        }

        /// <summary>
        /// Step defaults 1 and 2 match the designer's initial text of txtStep1 and txtStep2.
        /// </summary>
        private int _step1 = 1;
        public int Step1
        {
            get => _step1;
            set => _step1 = value;
        }

        private int _step2 = 2;
        public int Step2
        {
            get => _step2;
            set => _step2 = value;
        }

        /// <summary>
        /// Only the text box of the stored type is overwritten; the others keep their designer
        /// defaults. A T value outside the five cases leaves every radio button in that group
        /// unchecked.
        /// </summary>
        private void DcirCycleSet_Load(object sender, EventArgs e)
        {
            switch (_dcir1.T)
            {
                case DcrCndParam.type.FIRST_RECORD:
                    rbV1FirstRecord.Checked = true;
                    break;
                case DcrCndParam.type.SEQ_RECORD:
                    rbV1Seq.Checked = true;
                    txtV1Seq.Text = _dcir1.N.ToString();
                    break;
                case DcrCndParam.type.TIMER_RECORD:
                    // Checking a radio button raises its CheckedChanged handler, which enables the
                    // text box that starts disabled.
                    rbV1Time.Checked = true;
                    txtV1Time.Text = _dcir1.N.ToString();
                    break;
                case DcrCndParam.type.SET_CURR_X_PRECENT:
                    rbV1Curr.Checked = true;
                    // Current percentages are stored scaled by one million, so N = 99900000 shows
                    // as 99.9.
                    txtV1Curr.Text = (_dcir1.N / 1e6).ToString();
                    break;
                case DcrCndParam.type.D_RECORD_LAST:
                    rbV1LastRecord.Checked = true;
                    break;
            }

            switch (_dcir2.T)
            {
                case DcrCndParam.type.FIRST_RECORD:
                    rbV2FirstRecord.Checked = true;
                    break;
                case DcrCndParam.type.SEQ_RECORD:
                    rbV2Seq.Checked = true;
                    txtV2Seq.Text = _dcir2.N.ToString();
                    break;
                case DcrCndParam.type.TIMER_RECORD:
                    rbV2Time.Checked = true;
                    txtV2Time.Text = _dcir2.N.ToString();
                    break;
                case DcrCndParam.type.SET_CURR_X_PRECENT:
                    rbV2Curr.Checked = true;
                    txtV2Curr.Text = (_dcir2.N / 1e6).ToString();
                    break;
                case DcrCndParam.type.D_RECORD_LAST:
                    rbV2LastRecord.Checked = true;
                    break;
            }

            txtStep1.Text = _step1.ToString();
            txtStep2.Text = _step2.ToString();
        }

        /// <summary>
        /// The six handlers tie each input box to its own radio button, so only the selected
        /// condition's value can be edited.
        /// </summary>
        private void rbV1Seq_CheckedChanged(object sender, EventArgs e)
        {
            txtV1Seq.Enabled = rbV1Seq.Checked;
        }

        private void rbV1Time_CheckedChanged(object sender, EventArgs e)
        {
            txtV1Time.Enabled = rbV1Time.Checked;
        }

        private void rbV1Curr_CheckedChanged(object sender, EventArgs e)
        {
            txtV1Curr.Enabled = rbV1Curr.Checked;
        }

        private void rbV2Seq_CheckedChanged(object sender, EventArgs e)
        {
            txtV2Seq.Enabled = rbV2Seq.Checked;
        }

        private void rbV2Time_CheckedChanged(object sender, EventArgs e)
        {
            txtV2Time.Enabled = rbV2Time.Checked;
        }

        private void rbV2Curr_CheckedChanged(object sender, EventArgs e)
        {
            txtV2Curr.Enabled = rbV2Curr.Checked;
        }

        /// <summary>
        /// Returns true only after every check passes and all values are parsed; on false, the
        /// caller should keep the dialog open.
        /// </summary>
        public Boolean OnAllpy()
        {
            try
            {
                // Empty checks run in order (V1, then V2, then both steps), and the first one that
                // fails shows its message and returns before any field changes.
                if (rbV1Seq.Checked && string.IsNullOrWhiteSpace(txtV1Seq.Text))
                {
                    MessageBox.Show(Common.Resource.Resource.DCRParV1I1RecordNoEmpty);
                    return false;
                }
                if (rbV1Time.Checked && string.IsNullOrWhiteSpace(txtV1Time.Text))
                {
                    MessageBox.Show(Common.Resource.Resource.DCRParV1I1TimeNoEmpty);
                    return false;
                }
                if (rbV1Curr.Checked && string.IsNullOrWhiteSpace(txtV1Curr.Text))
                {
                    MessageBox.Show(Common.Resource.Resource.DCRParV1I1CurrNoEmpty);
                    return false;
                }
                if (rbV2Seq.Checked && string.IsNullOrWhiteSpace(txtV2Seq.Text))
                {
                    MessageBox.Show(Common.Resource.Resource.DCRParV2I2RecordNoEmpty);
                    return false;
                }
                if (rbV2Time.Checked && string.IsNullOrWhiteSpace(txtV2Time.Text))
                {
                    MessageBox.Show(Common.Resource.Resource.DCRParV2I2TimeNoEmpty);
                    return false;
                }
                if (rbV2Curr.Checked && string.IsNullOrWhiteSpace(txtV2Curr.Text))
                {
                    MessageBox.Show(Common.Resource.Resource.DCRParV2I2CurrNoEmpty);
                    return false;
                }
                if (string.IsNullOrWhiteSpace(txtStep1.Text))
                {
                    MessageBox.Show(string.Format(Common.Resource.Resource1.empty, lblStep1.Text));
                    return false;
                }
                if (string.IsNullOrWhiteSpace(txtStep2.Text))
                {
                    MessageBox.Show(string.Format(Common.Resource.Resource1.empty, lblStep2.Text));
                    return false;
                }
                // FIRST_RECORD and D_RECORD_LAST leave N at whatever value it already had.
                if (rbV1FirstRecord.Checked)
                {
                    _dcir1.T = DcrCndParam.type.FIRST_RECORD;
                }
                else if (rbV1Seq.Checked)
                {
                    _dcir1.T = DcrCndParam.type.SEQ_RECORD;
                    // A value that is not an unsigned integer makes Parse throw, which is handled
                    // by the catch below.
                    _dcir1.N = uint.Parse(this.txtV1Seq.Text);
                }
                else if (rbV1Time.Checked)
                {
                    _dcir1.T = DcrCndParam.type.TIMER_RECORD;
                    _dcir1.N = uint.Parse(this.txtV1Time.Text);
                }
                else if (rbV1Curr.Checked)
                {
                    _dcir1.T = DcrCndParam.type.SET_CURR_X_PRECENT;
                    // The typed percentage is scaled by one million and truncated toward zero, so
                    // 99.9 becomes about 99900000, the inverse of the division in the load
                    // handler.
                    _dcir1.N = (uint)(double.Parse(this.txtV1Curr.Text) * 1000000);
                }
                else
                {
                    // Reached when the last-record button is checked, and also when no button in
                    // the group is checked.
                    _dcir1.T = DcrCndParam.type.D_RECORD_LAST;
                }

                if (rbV2FirstRecord.Checked)
                {
                    _dcir2.T = DcrCndParam.type.FIRST_RECORD;
                }
                else if (rbV2Seq.Checked)
                {
                    _dcir2.T = DcrCndParam.type.SEQ_RECORD;
                    _dcir2.N = uint.Parse(this.txtV2Seq.Text);
                }
                else if (rbV2Time.Checked)
                {
                    _dcir2.T = DcrCndParam.type.TIMER_RECORD;
                    _dcir2.N = uint.Parse(this.txtV2Time.Text);
                }
                else if (rbV2Curr.Checked)
                {
                    _dcir2.T = DcrCndParam.type.SET_CURR_X_PRECENT;
                    _dcir2.N = (uint)(double.Parse(this.txtV2Curr.Text) * 1000000);
                }
                else
                {
                    _dcir2.T = DcrCndParam.type.D_RECORD_LAST;
                }
                // If either Parse throws here, _dcir1 and _dcir2 have already been updated,
                // because their assignments run first.
                _step1 = int.Parse(txtStep1.Text);
                _step2 = int.Parse(txtStep2.Text);
                return true;
            }
            catch (Exception ep)
            {
                // Any parse or format error is shown as the exception's own message and reported
                // as failure.
                MessageBox.Show(ep.Message);
                return false;
            }
        }
    }
}
