/*
 * A DataGridView text column whose cells are edited through a LimitTextBox set up from the column.
 * The cell names the editing control type through EditType, and the grid creates that control.
 * InitializeEditingControl then fills the control with the cell's value and copies the column's
 * TextInputType, RegexValue and MaxInputLength onto it. The editing control implements
 * IDataGridViewEditingControl, so the grid reads its text back and is told the cell is dirty on
 * each text change.
 */
using System;
using System.Windows.Forms;

namespace CommonCtrl
{
    /// <summary>
    /// A text column whose cells are edited in a LimitTextBox that takes the column's
    /// TextInputType, RegexValue and MaxInputLength.
    /// </summary>
    public class DataGridViewLimitTextBoxColumn : DataGridViewTextBoxColumn
    {
        public DataGridViewLimitTextBoxColumn()
        {
            this.CellTemplate = new LimitTextBoxCell();
        }

        /// <summary>
        /// With the default Regex type and an empty RegexValue, LimitTextBox accepts every
        /// character, so a new column edits like a plain text column until these are set.
        /// </summary>
        public LimitTextBox.InputType TextInputType { get; set; } = LimitTextBox.InputType.Regex;

        public string RegexValue { get; set; } = string.Empty;

        public override object Clone()
        {
            // The base clone knows only the DataGridViewTextBoxColumn properties. Without these
            // two copies, a cloned column would fall back to Regex with an empty RegexValue.
            DataGridViewLimitTextBoxColumn column = (DataGridViewLimitTextBoxColumn)base.Clone();
            column.TextInputType = TextInputType;
            column.RegexValue = RegexValue;
            return column;
        }

        private class LimitTextBoxCell : DataGridViewTextBoxCell
        {
            // Mono's DataGridViewTextBoxCell.InitializeEditingControl puts its own text box in
            // place of the EditType control, so under Mono the box is filled here instead.
            private static readonly bool IsMono = Type.GetType("Mono.Runtime") != null;

            public override Type EditType => typeof(LimitTextBoxEditingControl);

            public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
            {
                // The cast gives null when the editing control is not a LimitTextBox. In that case
                // only the base initialization runs and no limits are applied.
                LimitTextBox box = DataGridView.EditingControl as LimitTextBox;
                if (IsMono && box != null)
                {
                    box.Text = initialFormattedValue?.ToString() ?? string.Empty;
                }
                else
                {
                    base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);
                }
                DataGridViewLimitTextBoxColumn column = OwningColumn as DataGridViewLimitTextBoxColumn;
                if (box != null && column != null)
                {
                    box.TextInputType = column.TextInputType;
                    box.RegexValue = column.RegexValue;
                    // LimitTextBox counts MaxLength in bytes of its TextEncode, so a column limit
                    // of 10 fits fewer than 10 wide characters.
                    box.MaxLength = column.MaxInputLength;
                }
            }
        }

        private class LimitTextBoxEditingControl : LimitTextBox, IDataGridViewEditingControl
        {
            public LimitTextBoxEditingControl()
            {
                this.TabStop = false;
                this.BorderStyle = BorderStyle.None;
            }

            public DataGridView EditingControlDataGridView { get; set; }

            public object EditingControlFormattedValue
            {
                get { return Text; }
                set { Text = (string)value; }
            }

            public int EditingControlRowIndex { get; set; }

            public bool EditingControlValueChanged { get; set; }

            public Cursor EditingPanelCursor => Cursors.IBeam;

            public bool RepositionEditingControlOnValueChange => false;

            public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
            {
                Font = dataGridViewCellStyle.Font;
                ForeColor = dataGridViewCellStyle.ForeColor;
                BackColor = dataGridViewCellStyle.BackColor;
            }

            public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
            {
                switch (keyData & Keys.KeyCode)
                {
                    // These keys stay in the box so the caret moves inside the text rather than
                    // the grid moving to another cell. Any other key goes to the box only when the
                    // grid does not claim it.
                    case Keys.Left:
                    case Keys.Right:
                    case Keys.Home:
                    case Keys.End:
                    case Keys.Delete:
                        return true;
                    default:
                        return !dataGridViewWantsInputKey;
                }
            }

            public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
            {
                return Text;
            }

            public void PrepareEditingControlForEdit(bool selectAll)
            {
                if (selectAll)
                {
                    SelectAll();
                }
                else
                {
                    // Places the caret after the last character so that typing appends.
                    SelectionStart = Text.Length;
                }
            }

            protected override void OnTextChanged(EventArgs e)
            {
                base.OnTextChanged(e);
                // Marking the cell dirty lets the grid commit the edited text when editing ends.
                // The null check covers text changes made before the grid has assigned itself.
                EditingControlValueChanged = true;
                EditingControlDataGridView?.NotifyCurrentCellDirty(true);
            }
        }
    }
}
