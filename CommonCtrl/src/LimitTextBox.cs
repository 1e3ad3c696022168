using System.ComponentModel;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace CommonCtrl
{
    /// <summary>
    /// A TextBox that refuses typed characters which would make its text something other than its
    /// TextInputType, or a number beyond Max. Text set from code is taken as it is.
    /// </summary>
    public class LimitTextBox : TextBox
    {
        /// <summary>
        /// What the box takes. The number types differ in sign and decimals only:
        /// signed integer Int32, Integer; integer from 0 UInt, NATURE_NUMBER, IsInt;
        /// integer from 1 PostiveInt, Nv_PositiveInteger, PNumber;
        /// signed decimal Double, Float, IsDouble, POS_NEG_NUMBER;
        /// decimal from 0 Number, One_PositiveNumber.
        /// Regex takes the characters listed in RegexValue.
        /// </summary>
        public enum InputType
        {
            Double,
            Float,
            Int32,
            Integer,
            IsDouble,
            IsInt,
            NATURE_NUMBER,
            Number,
            Nv_PositiveInteger,
            One_PositiveNumber,
            PNumber,
            POS_NEG_NUMBER,
            PostiveInt,
            Regex,
            UInt
        }

        private static readonly Regex SignedInteger = new Regex(@"^-?\d*$");
        private static readonly Regex NaturalInteger = new Regex(@"^\d*$");
        private static readonly Regex PositiveInteger = new Regex(@"^([1-9]\d*)?$");
        private static readonly Regex SignedDecimal = new Regex(@"^-?\d*\.?\d*$");
        private static readonly Regex NaturalDecimal = new Regex(@"^\d*\.?\d*$");

        [DefaultValue(InputType.Regex)]
        public InputType TextInputType { get; set; } = InputType.Regex;

        /// <summary>
        /// Smallest value. While typing it rules out negative numbers below it only: a positive
        /// number below it can still grow into range.
        /// </summary>
        [DefaultValue(double.MinValue)]
        public double Min { get; set; } = double.MinValue;

        /// <summary>
        /// Largest value; a keystroke that makes the number larger is refused.
        /// </summary>
        [DefaultValue(double.MaxValue)]
        public double Max { get; set; } = double.MaxValue;

        /// <summary>
        /// For TextInputType Regex: the characters that may be typed, or, after a leading '^',
        /// the characters that may not (as in a regular-expression character class). Empty takes
        /// every character.
        /// </summary>
        [DefaultValue("")]
        public string RegexValue { get; set; } = string.Empty;

        /// <summary>
        /// The encoding in which MaxLength counts bytes, so a wide character uses up more than one
        /// place; null counts characters only.
        /// </summary>
        public Encoding TextEncode { get; set; } = Encoding.Default;

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);
            if (e.Handled || ReadOnly || char.IsControl(e.KeyChar))
            {
                return;
            }
            string text = Text.Substring(0, SelectionStart) + e.KeyChar + Text.Substring(SelectionStart + SelectionLength);
            e.Handled = !Accepts(text, e.KeyChar);
        }

        private bool Accepts(string text, char typed)
        {
            if (TextEncode != null && MaxLength > 0 && TextEncode.GetByteCount(text) > MaxLength)
            {
                return false;
            }

            Regex pattern;
            switch (TextInputType)
            {
                case InputType.Int32:
                case InputType.Integer:
                    pattern = SignedInteger;
                    break;
                case InputType.UInt:
                case InputType.NATURE_NUMBER:
                case InputType.IsInt:
                    pattern = NaturalInteger;
                    break;
                case InputType.PostiveInt:
                case InputType.Nv_PositiveInteger:
                case InputType.PNumber:
                    pattern = PositiveInteger;
                    break;
                case InputType.Double:
                case InputType.Float:
                case InputType.IsDouble:
                case InputType.POS_NEG_NUMBER:
                    pattern = SignedDecimal;
                    break;
                case InputType.Number:
                case InputType.One_PositiveNumber:
                    pattern = NaturalDecimal;
                    break;
                default:
                    // Only the typed character is checked, so text set from code (a picked path)
                    // does not lock the box.
                    if (string.IsNullOrEmpty(RegexValue))
                    {
                        return true;
                    }
                    bool negate = RegexValue[0] == '^';
                    return RegexValue.IndexOf(typed, negate ? 1 : 0) >= 0 != negate;
            }

            if (!pattern.IsMatch(text))
            {
                return false;
            }
            // "", "-", "." and "-." are the start of a number and have no value yet.
            double value;
            if (!double.TryParse(text, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out value))
            {
                return true;
            }
            return value <= Max && (value >= 0 || value >= Min);
        }
    }
}
