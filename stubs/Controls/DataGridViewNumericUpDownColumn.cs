// Stand-in for the DataGridViewNumericUpDownElements grid column: a text cell column whose cells are
// edited with a NumericUpDown limited to the column's Minimum..Maximum in steps of Increment. The
// cells hold their values as strings.
namespace DataGridViewNumericUpDownElements
{
    using System;
    using System.Globalization;
    using System.Windows.Forms;

    public class DataGridViewNumericUpDownColumn : DataGridViewColumn
    {
        public DataGridViewNumericUpDownColumn() : base(new DataGridViewNumericUpDownCell())
        {
            Minimum = 0;
            Maximum = 100;
            Increment = 1;
        }

        public decimal Minimum { get; set; }

        public decimal Maximum { get; set; }

        /// <summary>
        /// This stub has no DecimalPlaces or ThousandsSeparator, unlike the library column, so the
        /// editor keeps NumericUpDown's default of no decimal places.
        /// </summary>
        public decimal Increment { get; set; }
    }

    public class DataGridViewNumericUpDownCell : DataGridViewTextBoxCell
    {
        public override Type EditType
        {
            get { return typeof(DataGridViewNumericUpDownEditingControl); }
        }

        public override Type ValueType
        {
            // The cells hold strings in this stub; the library's cells hold decimal values.
            get { return typeof(string); }
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            // The text-cell base is not called: under Mono it puts its own TextBox in place of the
            // NumericUpDown.
            DataGridViewNumericUpDownEditingControl upDown = DataGridView.EditingControl as DataGridViewNumericUpDownEditingControl;
            DataGridViewNumericUpDownColumn column = OwningColumn as DataGridViewNumericUpDownColumn;
            if (upDown == null || column == null)
            {
                return;
            }
            upDown.Setup(column.Minimum, column.Maximum, column.Increment, initialFormattedValue as string);
        }
    }

    public class DataGridViewNumericUpDownEditingControl : NumericUpDown, IDataGridViewEditingControl
    {
        private bool valueChanged;
        private bool settingUp;
        // The cell text the edit started from; an edit that changes nothing gives it back as is.
        private string initialText;

        /// <summary>
        /// Loads range and value for a new edit without marking the cell dirty.
        /// </summary>
        internal void Setup(decimal minimum, decimal maximum, decimal increment, string text)
        {
            settingUp = true;
            Minimum = minimum;
            Maximum = maximum;
            Increment = increment;
            settingUp = false;
            SetTextQuietly(text);
        }

        /// <summary>
        /// An empty or unreadable text shows 0, kept within the range.
        /// </summary>
        private void SetTextQuietly(string text)
        {
            decimal value;
            if (!decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out value))
            {
                value = 0;
            }
            settingUp = true;
            Value = Math.Max(Minimum, Math.Min(Maximum, value));
            settingUp = false;
            initialText = text ?? "";
            valueChanged = false;
        }

        public DataGridView EditingControlDataGridView { get; set; }

        public int EditingControlRowIndex { get; set; }

        public bool EditingControlValueChanged
        {
            get { return valueChanged; }
            set { valueChanged = value; }
        }

        public object EditingControlFormattedValue
        {
            get
            {
                if (!valueChanged)
                {
                    return initialText;
                }
                // Takes typed text into Value, kept within the range.
                ValidateEditText();
                return Value.ToString(CultureInfo.CurrentCulture);
            }
            set { SetTextQuietly(value as string); }
        }

        public Cursor EditingPanelCursor
        {
            get { return Cursor; }
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return EditingControlFormattedValue;
        }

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
                case Keys.Up:
                case Keys.Down:
                case Keys.Left:
                case Keys.Right:
                case Keys.Home:
                case Keys.End:
                case Keys.Delete:
                case Keys.Back:
                    return true;
                default:
                    return !dataGridViewWantsInputKey;
            }
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
            if (selectAll)
            {
                Select(0, Text.Length);
            }
        }

        protected override void OnValueChanged(EventArgs e)
        {
            base.OnValueChanged(e);
            NotifyDirty();
        }

        protected override void OnTextBoxTextChanged(object source, EventArgs e)
        {
            base.OnTextBoxTextChanged(source, e);
            NotifyDirty();
        }

        private void NotifyDirty()
        {
            if (settingUp)
            {
                return;
            }
            valueChanged = true;
            if (EditingControlDataGridView != null)
            {
                EditingControlDataGridView.NotifyCurrentCellDirty(true);
            }
        }
    }
}
