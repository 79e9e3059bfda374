/*
 * Shows the current master TDC angle of each cylinder channel (up to eight) and lets the user
 * prepare and write new values. Angles are held as whole numbers in tenths of a degree, so 7200 is
 * 720.0 degrees; they are formatted for display and parsed back by the two conversion helpers.
 * Updates arrive through CommPort.Instance.MasterTDCAngleChanged into CurrentTDC and the left
 * column, while NewTDC follows the right column, changed by typing, by the offset buttons or by
 * device data. The valueChanged and _textBoxTDCnEditEnabled flags decide when device data may
 * overwrite a right-hand row. InitSettings must run before the form is shown, since Shown,
 * FormClosing and the buttons depend on the parent form and the cylinder count it sets.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Ignition
{
    public partial class FormAdjTDC : Form
    {
        
        /// <summary>
        /// Set only by InitSettings and called on Shown and FormClosing, so InitSettings must run
        /// before the form opens or closes.
        /// </summary>
        private MainForm _parentForm;
        /// <summary>
        /// Pixel step between channel rows: row i sits at top 42 + 28 * i, so the last row (i = 7)
        /// is at 238, above the offset controls at 280.
        /// </summary>
        public const int LabelChannelVerticalDistance = 28;

        // generic delegate declaration for general usage
        internal delegate void UShortArrayDelegate(ushort[] data);
        /// <summary>
        /// Text captured when a right-hand box or the offset box gains focus; Escape in a
        /// right-hand box puts it back. Both box kinds share this one field, so it holds whichever
        /// box was entered last.
        /// </summary>
        private string _inputTextStore;
        /// <summary>
        /// Zero until InitSettings sets it; it bounds the loops of the offset buttons, the write
        /// and ValidateData, so rows at or past it are never written.
        /// </summary>
        private ushort cylinderNo;
        /// <summary>
        /// Set after a successful write. While set, OnTDCmChanged ignores arrays equal to the last
        /// values received, so the boxes cleared by the write stay blank until the device reports a
        /// different set.
        /// </summary>
        private bool valueWritten;

        #region Members for Control FromResize

        // required to store the original sizes of the form and controls
        private Rectangle resolution;
        /// <summary>
        /// Working-area size of the screen taken in the constructor; rResize scales against these.
        /// </summary>
        private double rW, rH;
        /// <summary>
        /// Given the same working-area size as rW and rH in the constructor.
        /// </summary>
        private int fH, fW;

        #endregion


        #region Private Control

        /// <summary>
        //  this ToolTip can be called by form only, code is from
        //  http://support.microsoft.com/kb/311091
        /// </summary>
        private System.Windows.Forms.ToolTip toolTipFromCode;
        /// <summary>
        /// OwnerDraw is turned on in the designer, so the tip shows only what this handler paints;
        /// these three calls give the default background, border and text.
        /// </summary>
        private void toolTipFromCode_Draw(object sender, DrawToolTipEventArgs e)
        {
            e.DrawBackground();
            e.DrawBorder();
            e.DrawText();
        }

        //*************************************************************************
        //
        // Form Control 
        //
        //*************************************************************************
        private Button btnExit;
        /// <summary>
        /// Column captions; the ActiveControl setter also moves focus to labelTop[0] when clearing
        /// focus fails.
        /// </summary>
        private readonly Label[] labelTop = new Label[3];
        /// <summary>
        /// One entry per channel, index i showing channel number i + 1.
        /// </summary>
        private readonly Label[] labelCH = new Label[8];
        /// <summary>
        /// Left column, disabled, showing the current value of each channel.
        /// </summary>
        private readonly TextBox[] textTDCm = new TextBox[8];
        /// <summary>
        /// Right column, editable, showing the new value of each channel; Tag holds the row index
        /// as text, which the edit handlers parse.
        /// </summary>
        private readonly TextBox[] textTDCn = new TextBox[8];
        private Button buttonWrite;
        private Button buttonAdd;
        private Button buttonSub;
        private TextBox textOffset;

        #endregion

        /// <summary>
        /// True for a row while its right-hand box has focus, from Enter to Leave; device updates
        /// and the offset buttons leave such a row alone.
        /// </summary>
        private bool[] _textBoxTDCnEditEnabled = new bool[]
        {
            false, false, false, false, false, false, false, false
        };

        // this is the original master TDC cisplayed on GUI
        private ushort[] CurrentTDC = new ushort[8];
        /// <summary>
        /// Pending new values in tenths of a degree, one per channel. OnExit and ValidateData
        /// compare them with CurrentTDC.
        /// </summary>
        private ushort[] NewTDC = new ushort[8];
        /// <summary>
        /// Marks a row whose new value came from the user or an offset button; OnTDCmChanged then
        /// stops replacing that row. Cleared after a write.
        /// </summary>
        private bool[] valueChanged = new bool[8] {false, false, false, false, false, false, false, false };

        /// <summary>
        /// Enter takes the focus off a box with ActiveControl = null, so its Leave takes the value.
        /// Mono ignores null there and the focus stays, so the focus goes to a caption label instead.
        /// </summary>
        public new Control ActiveControl
        {
            get { return base.ActiveControl; }
            set
            {
                base.ActiveControl = value;
                // Reading base.ActiveControl back shows whether the null took effect.
                if (value == null && base.ActiveControl != null)
                {
                    base.ActiveControl = labelTop[0];
                }
            }
        }

        #region Construct form and Initial

        /// <summary>
        /// InitializeComponent must run first: InitializeChannelsControls sets up textOffset and
        /// focuses btnExit, both created there.
        /// </summary>
        public FormAdjTDC()
        {
            InitializeComponent();
            InitializeChannelsControls();
            // Reading Handle creates the window handle if needed, so the screen holding the form
            // can be found here.
            resolution = Screen.FromHandle(Handle).WorkingArea;
            rW = resolution.Width;
            rH = resolution.Height;
            fW = resolution.Width;
            fH = resolution.Height;
        }

        /// <summary>
        /// Must be called once before the form is shown. It stores the parent and cylinder count,
        /// hides rows beyond the count, and clears focus.
        /// </summary>
        public void InitSettings(MainForm aParentForm, int cylinders)
        {
            _parentForm = aParentForm;

            FormResizer fr = new FormResizer();
            fr.ResizeForm(this, 720, 1280, false);

            // Stored as given; it is not clamped to eight.
            cylinderNo = (ushort)cylinders;
            // Eight or more cylinders leaves every row visible; the focus is cleared as below.
            if (cylinders >= 8)
            {
                ActiveControl = null;
                return;
            }
            // With cylinders = 4, channels 5 to 8 (indices 4 to 7) are hidden. Hidden rows keep
            // their controls, and OnTDCmChanged still fills them.
            for (int i = cylinders; i < 8; i++)
            {
                labelCH[i].Visible = false;
                textTDCm[i].Visible = false;
                textTDCn[i].Visible = false;
            }

            // Goes through the overriding setter so the focus really leaves any box, even where
            // null alone is ignored.
            ActiveControl = null;
        }

        /// <summary>
        /// Builds the three column captions and eight rows of controls in code, wires the edit
        /// handlers to the right-hand boxes, and subscribes to the port's master TDC event. It
        /// relies on textOffset and btnExit from InitializeComponent.
        /// </summary>
        private void InitializeChannelsControls()
        {
            //.................................................................................
            // labels 

            labelTop[0] = new Label()
            {
                Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0))),
                Location = new Point(18, 04),
                Size = new Size(80, 32),
                AutoSize = false,
                BorderStyle = BorderStyle.None,
                ForeColor = Color.MidnightBlue,
                BackColor = Color.Transparent,
                Text = "Channel\nNumber",
                TextAlign = ContentAlignment.MiddleCenter,
                Visible = true,
                Margin = new Padding(2, 2, 2, 2)
            };

            // Caption x positions 18, 100 and 200 sit over the channel labels at x 40, the left
            // boxes at 110 and the right boxes at 210.
            labelTop[1] = new Label()
            {
                Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0))),
                Location = new Point(100, 04),
                Size = new Size(80, 32),
                AutoSize = false,
                BorderStyle = BorderStyle.None,
                ForeColor = Color.MidnightBlue,
                BackColor = Color.Transparent,
                Text = "Current\nMaster TDC",
                TextAlign = ContentAlignment.MiddleCenter,
                Visible = true,
                Margin = new Padding(2, 2, 2, 2)
            };
            labelTop[2] = new Label()
            {
                Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0))),
                Location = new Point(200, 04),
                Size = new Size(80, 32),
                AutoSize = false,
                BorderStyle = BorderStyle.None,
                ForeColor = Color.MidnightBlue,
                BackColor = Color.Transparent,
                Text = "New\nMaster TDC",
                TextAlign = ContentAlignment.MiddleCenter,
                Visible = true,
                Margin = new Padding(2, 2, 2, 2)
            };

            // Added to Controls, the captions belong to the form and are disposed with it.
            Controls.Add(labelTop[0]);
            Controls.Add(labelTop[1]);
            Controls.Add(labelTop[2]);

            //.................................................................................
            // labels and inputs

            for (int i = 0; i < 8; i++)
            {
                // [x] Label
                //
                labelCH[i] = new Label()
                {
                    Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0))),
                    Location = new Point(40, 42 + (LabelChannelVerticalDistance) * i),
                    Size = new Size(20, 13),
                    // Sized to the text: Mono draws no line that its label cannot hold whole
                    AutoSize = true,
                    BorderStyle = BorderStyle.None,
                    ForeColor = Color.Black,
                    BackColor = Color.Transparent,
                    Text = (i + 1).ToString(),
                    TextAlign = ContentAlignment.MiddleRight,
                    Visible = true,
                    Margin = new Padding(2, 2, 2, 2)
                };

                // [x] Text Box
                // 
                textTDCm[i] = new TextBox()
                {
                    Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0))),
                    Location = new Point(110, 42 + (LabelChannelVerticalDistance) * i),
                    Size = new Size(60, 20),
                    AutoSize = false,
                    BorderStyle = BorderStyle.Fixed3D,
                    ForeColor = Color.Black,
                    BackColor = Color.FromArgb(224, 224, 224),
                    Enabled = false,
                    Text = "",
                    TextAlign = HorizontalAlignment.Left,
                    Tag = (i).ToString(),
                    Visible = true
                };

                // [x] Text Box
                // 
                textTDCn[i] = new TextBox()
                {
                    Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0))),
                    Location = new Point(210, 42 + (LabelChannelVerticalDistance) * i),
                    Size = new Size(60, 20),
                    AutoSize = false,
                    BorderStyle = BorderStyle.Fixed3D,
                    ForeColor = Color.Black,
                    Enabled = true,
                    Text = "",
                    TextAlign = HorizontalAlignment.Left,
                    Tag = (i).ToString(),
                    Visible = true,
                };

                // Each row's label and both boxes join the form's Controls, so they are disposed
                // with it.
                Controls.Add(labelCH[i]);
                Controls.Add(textTDCm[i]);
                Controls.Add(textTDCn[i]);

                // These settings are the same on every pass. "10" means 10 degrees:
                // ConvertDoubleToIntegerDigits("10", 1) gives "100", which is 100 tenths.
                textOffset.Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
                textOffset.Size = new Size(60, 20);
                textOffset.ForeColor = Color.Black;
                textOffset.Text = "10";

                // events
                textTDCn[i].Enter += textBoxTDCm_Enter;
                // Only right-hand boxes get these handlers; the left-hand boxes are disabled and
                // take no input.
                textTDCn[i].KeyPress += textBoxTDCm_KeyPress;
                textTDCn[i].Leave += textBoxTDCm_Leave;

            }

            // Removed in FormAdjTDC_FormClosing. The handler may be raised off the UI thread,
            // which it handles itself.
            CommPort.Instance.MasterTDCAngleChanged += OnTDCmChanged;

            btnExit.Focus();

        }

        /// <summary>
        /// Shows a newly received set of master TDC angles. It needs at least eight entries and
        /// reads all of them, hidden rows included. For dataArray[i] = 1800 both the left box and,
        /// unless the row is edited or changed, the right box show "180.0", and CurrentTDC[i]
        /// becomes 1800.
        /// </summary>
        public void OnTDCmChanged(ushort[] dataArray)
        {
            // form needs to invode because of the way .net libraries change thread to call the event.
            if (InvokeRequired)
            {
                // BeginInvoke posts the call to the UI thread and returns at once, so the caller
                // does not wait for the boxes to update.
                BeginInvoke(new UShortArrayDelegate(OnTDCmChanged), dataArray);
                return;
            }

            string[] angleStr = new string[8];

            
            // After a write, an unchanged report would fill the cleared boxes again with the old
            // values; skipping it keeps them blank until the device reports new ones.
            if(valueWritten && CurrentTDC.SequenceEqual(dataArray))
            {
                return;
            }
            // Any differing report ends the skip, so later reports refresh normally.
            valueWritten = false;

            for (int i = 0; i < 8; i++)
            {
                ushort tdcUShortIndex;
                // The Tags are "0" to "7", so the parse succeeds and tdcUShortIndex equals i.
                if (ushort.TryParse(textTDCm[i].Tag.ToString(), out tdcUShortIndex))//parse the Tag 
                {
                    //dataConvert using the index
                    angleStr[i] = convertDigitsToDouble(dataArray[i], 1);

                    // set the textTDCm text box to new value 
                    textTDCm[i].Text = angleStr[i];
                    // CurrentTDC follows every received value, whether or not the right-hand box
                    // is refreshed.
                    CurrentTDC[i] = dataArray[i];

                    // set the specific textTDCn text box to new value if:
                    // the value is not modified TDCn value 
                    // and it is not editing. 
                    if ((!valueChanged[tdcUShortIndex]) && (!_textBoxTDCnEditEnabled[tdcUShortIndex]))
                    {
                        // NewTDC is set together with the text, so an untouched row still matches
                        // CurrentTDC and OnExit does not ask to discard.
                        textTDCn[i].Text = angleStr[i];
                        NewTDC[i] = dataArray[i];
                    }
                }
            }
        }

        /// <summary>
        /// Puts a received set of values into the right-hand boxes on the UI thread. Unlike
        /// OnTDCmChanged, it ignores the edit and change flags and leaves NewTDC as it is, so the
        /// text and NewTDC can differ until the box's Leave or the write parses the text again.
        /// </summary>
        public void OnTDCsChanged(ushort[] dataArray)
        {
            // form needs to invode because of the way .net libraries change thread to call the event.
            if (InvokeRequired)
            {
                BeginInvoke(new UShortArrayDelegate(OnTDCsChanged), dataArray);
                return;
            }

            string[] angleStr = new string[8];

            for (int i = 0; i < 8; i++)
            {
                ushort tdcUShortIndex;
                if (ushort.TryParse(textTDCn[i].Tag.ToString(), out tdcUShortIndex))//parse the Tag 
                {
                    //dataConvert using the index
                    angleStr[i] = convertDigitsToDouble(dataArray[i], 1);

                    textTDCn[i].Text = angleStr[i];
                }
            }
        }


        // convert one int (X1000) to xx.x
        private string convertDigitsToDouble(int inputNumber, int digitsAfter)
        {
            // Zero-pads to digitsAfter + 1 digits, then inserts the culture's decimal separator
            // digitsAfter places from the right: 5 becomes "05" and then "0.5", and 1800 becomes
            // "180.0" (or "180,0" where the culture uses a comma, which the parsers here also
            // accept). Any other digitsAfter returns five zero-padded digits with no separator.
            string inputNumberStr;
            switch (digitsAfter)
            {
                case 1:
                    inputNumberStr = inputNumber.ToString("00");
                    break;
                case 2:
                    inputNumberStr = inputNumber.ToString("000");
                    break;
                case 3:
                    inputNumberStr = inputNumber.ToString("0000");
                    break;
                case 4:
                    inputNumberStr = inputNumber.ToString("00000");
                    break;
                default:
                    inputNumberStr = inputNumber.ToString("00000");
                    return inputNumberStr;
            }

            int len = inputNumberStr.Length;
            string strDecimalSeparator = System.Threading.Thread.CurrentThread.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // After the padding above, a non-negative number always has more than digitsAfter
            // digits, so this holds for the inputs used here.
            if (len >= digitsAfter)
            {
                inputNumberStr = inputNumberStr.Insert(len - digitsAfter, strDecimalSeparator);
            }

            return inputNumberStr;
        }

        private void FormAdjTDC_FormClosing(object sender, FormClosingEventArgs e)
        {
            // The port outlives the dialog; its updates must not be posted to a closed form.
            CommPort.Instance.MasterTDCAngleChanged -= OnTDCmChanged;
            // Pairs with AdjTDCFormOpened in FormAdjTDC_Shown.
            _parentForm.AdjTDCFormClosed();
        }



        /// <summary>
        /// Tells the parent the dialog is open once it first appears; the matching call is made on
        /// closing.
        /// </summary>
        private void FormAdjTDC_Shown(object sender, EventArgs e)
        {
            _parentForm.AdjTDCFormOpened();
        }

        /// <summary>
        /// Fills the left column from dataArray without touching CurrentTDC. A right-hand box is
        /// filled only when it is blank and not being edited, for example after a write has cleared
        /// it; NewTDC follows in that case, and valueChanged is left as it is.
        /// </summary>
        public void UpdateTDCm(ushort[] dataArray)
        {
            for (int i = 0; i < 8; i++)
            {
                //dataConvert using the index
                textTDCm[i].Text = convertDigitsToDouble(dataArray[i], 1);

                // set the new TDC as default
                if (!_textBoxTDCnEditEnabled[i] && string.IsNullOrEmpty(textTDCn[i].Text.ToString().Trim()))
                {
                    textTDCn[i].Text = textTDCm[i].Text;
                    NewTDC[i] = dataArray[i];
                }
            }
        }

        // this one should only be called when the TDCn text box has not been physical touched.
        public void UpdateTDCn(ushort[] dataArray)
        {
            // Writes text only; NewTDC is not updated, so a later Leave or write must parse the
            // text again.
            for (int i = 0; i < 8; i++)
            {
                // solve the issue of using enter press to close forms will update the new value later as well
                // that cause reincrement again. 
                if (!_textBoxTDCnEditEnabled[i])
                {
                    //dataConvert using the index
                    textTDCn[i].Text = convertDigitsToDouble(dataArray[i], 1);
                }

            }
        }
        #endregion

        #region TextBox Specialise XX.X

        /// <summary>
        /// (Text Validation of the champion control EM_PasswordField_Text_KeyPress)
        /// the event is to be reuqired Key_Press in the modified text box it = XXXX.X
        /// XXXX = totalDigitsAllowed
        /// X = digitsAfter, digits that is allowed on the right of the point, 
        ///     for the example 123.456, the 456 is digitsAfter should = 3
        /// optional IsSigned for provide '-' input.
        /// return false when good anything else return true that is do not store the latest text.
        /// </summary>
        /// <param name="digitsAfter">
        /// the input parameter limite the number that is allowed on the right of the point
        /// for example 123.456, the 456 is digitsAfter should = 3
        /// </param>
        /// <param name="totalDigitsAllowed">
        /// the input parameter limite the number that is allowed to input on the textbox
        /// for example 123.456, totalDigitsAllowed should = 6
        /// but this paramenter is the buttom line cannot be smaller than the digitsAfter+1
        /// </param>
        /// <param name="IsSigned">
        /// the text box only allow unsigned integer or double if false.
        /// optional IsSigned for provide '-' input if true.
        /// </param>
        /// <returns>
        /// return false when the text is good.
        /// anything else return true that is do not store the latest text.
        /// </returns>
        private bool TextValidationDouble(object sender, KeyPressEventArgs e,
            int digitsAfter, int totalDigitsAllowed, bool IsSigned = false)
        {
            // Enter ends editing: clearing the focus makes the box's Leave handler take the value,
            // and marking the key handled keeps it out of the text.
            if (e.KeyChar == (char)13) // eat the Enter key
            {
                ActiveControl = null;
                e.Handled = true;
                return false;
            }

            TextBox textBox = sender as TextBox;
            // The separator already in the text decides which one is checked later; if a comma is
            // present it wins.
            char decimalSeparator = '.';

            if (textBox.Text.IndexOf('.') > -1) { decimalSeparator = '.'; }
            if (textBox.Text.IndexOf(',') > -1) { decimalSeparator = ','; }

            if (textBox.Text.IndexOf('.') > -1 && textBox.Text.IndexOf(',') > -1)
            {
                return false; // ignore double comma or points
            }
            // A separator cannot be the first character typed into an empty box.
            if (textBox.Text.Length == 0)
            {
                if (e.KeyChar == '.' || e.KeyChar == ',')
                {
                    e.Handled = true;
                    return false; // digital input before point
                }
            }

            // Control characters such as Backspace, digits and both separators are allowed, plus
            // '-' only when IsSigned is true. Both callers here leave it false.
            if (IsSigned)
            {
                if ((!char.IsControl(e.KeyChar)) &&
                    (!char.IsDigit(e.KeyChar)) &&
                    (e.KeyChar != '.') && (e.KeyChar != ',') &&
                    (e.KeyChar != '-'))
                {
                    e.Handled = true;
                    return false; // wrong input
                }
            }
            else
            {
                if ((!char.IsControl(e.KeyChar)) &&
                    (!char.IsDigit(e.KeyChar)) &&
                    (e.KeyChar != '.') && (e.KeyChar != ','))
                {
                    e.Handled = true;
                    return false; // wrong input
                }
            }

            // A second separator is refused: with "12.3" in the box, both '.' and ',' are
            // rejected.
            if (e.KeyChar == '.' || e.KeyChar == ',')
            {
                if (textBox.Text.IndexOf(decimalSeparator) > -1)
                {
                    e.Handled = true;
                    return false; // multiple digial point
                }
            }

            if (char.IsDigit(e.KeyChar))
            {
                // When text is selected the digit replaces it, so the length limits are not
                // checked.
                if (textBox.SelectionLength > 0)
                {
                    return false; // override text
                }

                if (textBox.Text.IndexOf('.') > -1 || textBox.Text.IndexOf(',') > -1)
                {
                    //Pay attention for digitsAfter
                    if (textBox.SelectionStart > textBox.Text.IndexOf(decimalSeparator))
                    {
                        // Caret after the separator: the fraction is full when length minus
                        // digitsAfter is beyond the separator index. With digitsAfter 1, "12.3" (4
                        // - 1 = 3 > 2) is refused and shows the tip, while "12." (2 > 2 false)
                        // takes the digit.
                        if (textBox.Text.Length - digitsAfter > textBox.Text.IndexOf(decimalSeparator))
                        {
                            e.Handled = true;
                            return true; // too many digits
                        }

                    }
                    else
                    {
                        // Caret before the separator: the whole part may hold totalDigitsAllowed -
                        // digitsAfter digits. With 4 and 1 that is 3, so "123.4" (3 < 4) is
                        // refused, while "12.4" (3 < 3 false) accepts one more digit.
                        if (totalDigitsAllowed - digitsAfter < (textBox.Text.IndexOf(decimalSeparator) + 1))
                        {
                            e.Handled = true;
                            return true;
                        }
                    }
                }
                else // there is no decimalSeparator
                {
                    // there is no point

                    //Pay attention for digitsAfter
                    int count = textBox.Text.Length;
                    // A leading minus is not counted as a digit.
                    if (textBox.Text.IndexOf('-') != -1)
                    {
                        count--; // do not count '-'
                    }

                    // With 4 and 1, typing a digit into "123" is refused, so a fourth digit needs
                    // a separator first.
                    if (totalDigitsAllowed - digitsAfter <= count)
                    {
                        e.Handled = true;
                        return true;
                    }
                }
            }

            // Every other key is accepted without the tip.
            return false;
        }

        /// <summary>
        /// Starts editing a right-hand row: it marks the row as edited, which blocks device updates
        /// and offsets for it, saves the text for Escape and shows it in red.
        /// </summary>
        private void textBoxTDCm_Enter(object sender, EventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }

            ushort tagIndex;
            if (!ushort.TryParse(textBox.Tag.ToString(), out tagIndex))//parse the Tag 
            {
                return;//return if Tag dosn't have a value
            }

            // update the event
            _textBoxTDCnEditEnabled[tagIndex] = true;

            _inputTextStore = textBox.Text;
            textBox.ForeColor = Color.Red;
        }

        /// <summary>
        /// With (3, 1) this reads "This field only allows 3 digit(s) before the point and 1
        /// digit(s) after", matching the 4 total and 1 fraction digit checked in the key handlers.
        /// </summary>
        private string getToolTipStringDouble(int digitsBefore, int digitsAfter)
        {
            string result = "This field only allows "
                + digitsBefore.ToString()
                + " digit(s) before the point and "
                + digitsAfter.ToString()
                + " digit(s) after";
            return result;
        }

        /// <summary>
        /// Escape restores the saved text and clears the focus; the Leave handler then parses the
        /// restored text like any edit, so the row is marked changed as well.
        /// </summary>
        private void textBoxTDCm_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null) { return; }

            //if the textBox was displaying the "ESC" key test.
            if (e.KeyChar == 27)//ESC = 27
            {
                textBox.Text = _inputTextStore;
                textBox.ForeColor = Color.Black;
                ActiveControl = null;
                e.Handled = true;
                return;
            }
            // Values of the form XXX.X: one digit after the point, four digits in all.
            bool isBadValue = TextValidationDouble(sender, e, 1, 4);
            // Any earlier tip is hidden on each key, so a tip stays only after a refused digit.
            toolTipFromCode.Hide(textBox);
            if (isBadValue)
            {
                // create the toolTip
                toolTipFromCode.Show(
                    getToolTipStringDouble(3, 1), // text
                    textBox, // control
                    new Point(textBox.Location.X + textBox.Size.Width / 2, textBox.Location.Y + textBox.Size.Height / 2),
                    2000//displaytime ms
                    );
            }
        }

        /// <summary>
        /// Ends editing a right-hand row, parsing its text into NewTDC in tenths: "45.5" becomes
        /// "455" and so 455. The row is then marked changed so device updates stop replacing it.
        /// </summary>
        private void textBoxTDCm_Leave(object sender, EventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }

            ushort tagIndex;
            if (!ushort.TryParse(textBox.Tag.ToString(), out tagIndex))//parse the Tag 
            {
                return;//return if Tag dosn't have a value
            }


            // clear the old NewTDC value
            NewTDC[tagIndex] = 0xffff;

            // if the textbox empty, return to origional state. Do not store.
            if (string.IsNullOrEmpty(textBox.Text.ToString().Trim()))
            {
                // A blank box only ends the edit state; NewTDC keeps 0xffff and the write step
                // reports the empty box.
                _textBoxTDCnEditEnabled[tagIndex] = false;
                return;
            }

            ushort tempForSending;
            if (ushort.TryParse(ConvertDoubleToIntegerDigits(textBox.Text, 1), out tempForSending))
            {
                NewTDC[tagIndex] = tempForSending;
                // Text that does not parse, such as a number above 65535, leaves NewTDC at 0xffff
                // and the row unmarked.
                valueChanged[tagIndex] = true;
            }

            // update the event
            _textBoxTDCnEditEnabled[tagIndex] = false;

            // change the color back to black
            textBox.ForeColor = Color.Black;
        }

        // convert xx.x to xxx0
        internal static string ConvertDoubleToIntegerDigits(string inputText, int digitsAfterPoint)
        {
            // Turns "xx.x" text into the whole number of tenths as a string: "12.3" with 1 gives
            // "123", "12" gives "120", and ".5" gives "5". Either separator is accepted; when both
            // appear the text is split on the period.
            string outputText = "";
            int decimalDigits;
            // test if there is point
            if (inputText.IndexOf('.') > -1 ||
                inputText.IndexOf(',') > -1)
            {
                //select d1 as either period or comma
                string[] digits = null;
                if (inputText.IndexOf('.') > -1)
                {
                    digits = inputText.Split('.');
                }
                else if (inputText.IndexOf(',') > -1)
                {
                    digits = inputText.Split(',');
                }

                // copy forward digits
                if (!string.IsNullOrEmpty(digits[0]))
                {
                    outputText += digits[0];
                }

                // copy additional digits
                if (string.IsNullOrEmpty(digits[1]))
                {
                    decimalDigits = 0;
                }
                else
                {
                    outputText += digits[1];
                    decimalDigits = digits[1].Length;
                }
            }
            else
            {
                // straight forward copy the text
                outputText = inputText;
                decimalDigits = 0;
            }

            // Pads with zeros up to digitsAfterPoint fraction digits; the loop does not run when
            // there are already enough.
            for (int i = 0; i < (digitsAfterPoint - decimalDigits); i++)
            {
                outputText += '0';
            }

            return outputText;
        }
        #endregion

        /// <summary>
        /// Closes directly when all eight NewTDC entries equal CurrentTDC, and asks first
        /// otherwise. Close raises FormClosing, which unsubscribes from the port and notifies the
        /// parent.
        /// </summary>
        private void OnExit(object sender, EventArgs e)
        {
            if (!(CurrentTDC.SequenceEqual(NewTDC)))
            {
                if (MessageBox.Show("Discard the changes and exit?",
                        "Exit?", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    Close();
                }
            }
            else
            {
                Close();
            }
        }

        #region Form Dynamic Resizingr

        /// <summary>
        /// Records each control's name, position, size and integer font size into its Tag as
        /// "name/left/top/width/height/size"; for example buttonWrite gives
        /// "buttonWrite/39/323/192/33/9". It replaces the Tag of every form-level control,
        /// including the row index Tags the edit handlers parse, and also turns off AutoSize.
        /// </summary>
        private void updateControlsdata()
        {
            int fs;

            foreach (Control c in Controls)
            {
                fs = (int)c.Font.Size;
                c.Tag = c.Name + "/" + c.Left.ToString() + "/" + c.Top.ToString() + "/" + c.Width.ToString() + "/" + c.Height.ToString() + "/" + fs.ToString();
                c.AutoSize = false;

                foreach (Control child in c.Controls)
                {
                    foreach (Control c1 in child.Controls)
                    {
                        c1.AutoSize = false;
                        fs = (int)c1.Font.Size;
                        c1.Tag = c1.Name + "/" + c1.Left.ToString() + "/" + c1.Top.ToString() + "/" + c1.Width.ToString() + "/" + c1.Height.ToString() + "/" + ((int)c1.Font.Size).ToString();
                        foreach (Control c2 in c1.Controls)
                        {
                            c2.AutoSize = false;
                            fs = (int)c2.Font.Size;
                            c2.Tag = c2.Name + "/" + c2.Left.ToString() + "/" + c2.Top.ToString() + "/" + c2.Width.ToString() + "/" + c2.Height.ToString() + "/" + ((int)c2.Font.Size).ToString();

                            foreach (Control c3 in c2.Controls)
                            {
                                fs = (int)c3.Font.Size;
                                c3.AutoSize = false;
                                c3.Tag = c3.Name + "/" + c3.Left.ToString() + "/" + c3.Top.ToString() + "/" + c3.Width.ToString() + "/" + c3.Height.ToString() + "/" + ((int)c3.Font.Size).ToString();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rescales child controls from the Tag strings written by updateControlsdata, and when
        /// hasTabs is true also the controls inside tab pages. A control is changed only when its
        /// Name matches the first Tag field. The runtime-built boxes have an empty Name, so a Tag
        /// like "3" never matches and they are skipped, and textOffset's "10" does not match its
        /// name either.
        /// </summary>
        private void rResize(Control t, bool hasTabs)
        {

            string[] ls = null;
            double ch = 0, cw = 0;

            foreach (Control c in t.Controls)
            {
                // Each ratio is the larger dimension over the smaller, so it is never below 1: a
                // form 314 wide against a working area 1280 wide gives 1280 / 314, about 4.08.
                cw = t.Width > rW ? t.Width / rW : rW / t.Width;
                ch = t.Height > rH ? t.Height / rH : rH / t.Height;

                if (c.Tag != null)
                {
                    ls = c.Tag.ToString().Split('/');

                    c.AutoSize = false;
                    if (c.Name == ls[0].ToString())
                    {
                        c.Width = (int)(Convert.ToInt32(ls[3]) * cw);
                        c.Height = (int)(Convert.ToInt32(ls[4]) * ch);
                        c.Left = (int)(Convert.ToInt32(ls[1]) * cw);
                        c.Top = (int)(Convert.ToInt32(ls[2]) * ch);
                        // The font size scales with the height ratio alone and uses the form's
                        // font family.
                        c.Font = new Font(Font.FontFamily, (float)(Convert.ToInt32(ls[5]) * ch));
                    }

                    if (hasTabs && c.GetType() == typeof(TabControl))
                    {
                        foreach (Control tap in c.Controls)
                        {
                            foreach (Control w in tap.Controls)
                            {
                                if (!(string.IsNullOrEmpty(w.Tag.ToString())))
                                {
                                    ls = w.Tag.ToString().Split('/');

                                    w.AutoSize = false;

                                    if (w.Name == ls[0].ToString())
                                    {
                                        w.Width = (int)(Convert.ToInt32(ls[3]) * cw);
                                        w.Height = (int)(Convert.ToInt32(ls[4]) * ch);
                                        w.Left = (int)(Convert.ToInt32(ls[1]) * cw);
                                        w.Top = (int)(Convert.ToInt32(ls[2]) * ch);
                                        w.Font = new Font(Font.FontFamily, (float)(Convert.ToInt32(ls[5]) * ch), FontStyle.Bold);
                                    }
                                    foreach (Control c1 in w.Controls)
                                    {
                                        if (!(string.IsNullOrEmpty(c1.Tag.ToString())))
                                        {
                                            ls = c1.Tag.ToString().Split('/');

                                            c1.AutoSize = false;

                                            if (c1.Name == ls[0].ToString())
                                            {
                                                c1.Width = (int)(Convert.ToInt32(ls[3]) * cw);
                                                c1.Height = (int)(Convert.ToInt32(ls[4]) * ch);
                                                c1.Left = (int)(Convert.ToInt32(ls[1]) * cw);
                                                c1.Top = (int)(Convert.ToInt32(ls[2]) * ch);
                                                c1.Font = new Font(Font.FontFamily, (float)(Convert.ToInt32(ls[5]) * ch), FontStyle.Bold);
                                            }
                                            foreach (Control c2 in c1.Controls)
                                            {
                                                if (!(c2.Tag == null))
                                                {
                                                    if (!(string.IsNullOrEmpty(c2.Tag.ToString())))
                                                    {

                                                        ls = c2.Tag.ToString().Split('/');

                                                        c2.AutoSize = false;

                                                        if (c2.Name == ls[0].ToString())
                                                        {
                                                            c2.Width = (int)(Convert.ToInt32(ls[3]) * cw);
                                                            c2.Height = (int)(Convert.ToInt32(ls[4]) * ch);
                                                            c2.Left = (int)(Convert.ToInt32(ls[1]) * cw);
                                                            c2.Top = (int)(Convert.ToInt32(ls[2]) * ch);
                                                            c2.Font = new Font(Font.FontFamily, (float)(Convert.ToInt32(ls[5]) * ch), FontStyle.Bold);
                                                        }


                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }


                }
            }
            // Repaints the form after the sizes change.
            Invalidate();
        }

        /// <summary>
        /// Nothing is done while minimized; otherwise the Suspend/Resume pair makes the form lay
        /// itself out again.
        /// </summary>
        private void OnResize(object sender, EventArgs e)
        {
            if (WindowState == FormWindowState.Minimized)
            {
                return;
            }
            SuspendLayout();
            ResumeLayout();
        }
        #endregion

        /// <summary>
        /// Subtracts the offset from each visible, non-empty row that is not being edited, wrapping
        /// within 0 to 720 degrees. With offset text "10" the offset is 100, so a row at 5.0 (50)
        /// becomes 7200 + 50 - 100 = 7150, shown as "715.0".
        /// </summary>
        private void buttonSub_Click(object sender, EventArgs e)
        {
            ushort offset;
            string tempString = ConvertDoubleToIntegerDigits(textOffset.Text, 1);
            if (!ushort.TryParse(tempString, out offset))
            {
                return;
            }
            // 7200 tenths is 720 degrees; a full turn or more is refused.
            if (offset >= 7200)
            {
                MessageBox.Show("The offset value must be less than 720 degree, \nplease check again.", "Error");
                return;
            }
            if (offset != 0)
            {
                // Only rows below cylinderNo are shifted; hidden rows keep their values.
                for (int n = 0; n < cylinderNo; n++)
                {
                    if((_textBoxTDCnEditEnabled[n]==true)||(textTDCn[n].Text.Trim()==string.Empty))
                    {
                        // do not update if empty 
                        continue;
                    }
                    else
                    {
                        tempString = ConvertDoubleToIntegerDigits(textTDCn[n].Text, 1);
                        // A failed TryParse still writes 0 into NewTDC[n] through the out argument
                        // before the row is skipped.
                        if (!ushort.TryParse(tempString, out NewTDC[n]))
                        {
                            continue;
                        }
                        if (NewTDC[n] >= offset)
                        {
                            NewTDC[n] = (ushort)(NewTDC[n] - offset);
                        }
                        else
                        {
                            NewTDC[n] = (ushort)(7200 + NewTDC[n] - offset);
                        }
                        tempString = convertDigitsToDouble(NewTDC[n],1);
                        textTDCn[n].Text = tempString;
                        // Marking the row changed keeps later device updates from replacing the
                        // shifted value.
                        valueChanged[n] = true;
                    }
                }
            }

        }

        /// <summary>
        /// Adds the offset to each visible, non-empty row that is not being edited, wrapping past
        /// 720 degrees. A row at 715.0 (7150) plus offset 100 gives 7250, which becomes 50, shown
        /// as "5.0".
        /// </summary>
        private void buttonAdd_Click(object sender, EventArgs e)
        {
            ushort offset;
            string tempString1 = ConvertDoubleToIntegerDigits(textOffset.Text, 1);
            if (!ushort.TryParse(tempString1, out offset))
            {
                return;
            }
            if (offset >= 7200)
            {
                MessageBox.Show("The offset value must be less than 720 degree, \nplease check again.", "Error");
                return;
            }

            if (offset != 0)
            {
                for (int n = 0; n < cylinderNo; n++)
                {
                    if ((_textBoxTDCnEditEnabled[n] == true) || (textTDCn[n].Text.Trim() == string.Empty))
                    {
                        // do not update if empty 
                        continue;
                    }
                    else
                    {
                        tempString1 = ConvertDoubleToIntegerDigits(textTDCn[n].Text, 1);
                        if (!ushort.TryParse(tempString1, out NewTDC[n]))
                        {
                            continue;
                        }

                        // The sum is computed as int and cast back to ushort; for values below
                        // 7200 it stays under 14400, well inside ushort.
                        NewTDC[n] = (ushort)(NewTDC[n]+ offset);
                        if (NewTDC[n] >= 7200)
                        {
                            NewTDC[n] = (ushort)(NewTDC[n]-7200);
                        }
                        tempString1 = convertDigitsToDouble(NewTDC[n],1);
                        textTDCn[n].Text = tempString1;
                        valueChanged[n] = true;
                    }
                }
            }

        }

        /// <summary>
        /// Accepts the new set only when it differs from the current one and, once sorted, its
        /// neighbouring values are exactly 7200 / cylinderNo apart. With four cylinders the gap is
        /// 1800, so {3600, 0, 5400, 1800} and {100, 1900, 3700, 5500} pass and {0, 1800, 3600,
        /// 5500} fails. Each failure shows a message box and returns false.
        /// </summary>
        private bool ValidateData(ushort[] cArray, ushort[] nArray)
        {
            // Integer division: seven cylinders give 7200 / 7 = 1028, so the message asks for
            // "102.8" degrees.
            ushort angleAverage = (ushort)(7200 / cylinderNo);
            ushort[] NewTDCsorted = new ushort[cylinderNo];

            ushort[] tempCArray = new ushort[8];
            ushort[] tempNArray = new ushort[8];
            // Working on copies keeps the caller's arrays intact when the hidden rows are zeroed.
            Array.Copy(cArray, tempCArray, 8);
            Array.Copy(nArray, tempNArray, 8);
            for (ushort t1 = cylinderNo; t1 < 8; t1++)
            {
                tempCArray[t1] = 0;
                tempNArray[t1] = 0;
            }

            // Hidden rows are zeroed in both copies so they cannot count as a change.
            if (tempCArray.SequenceEqual(tempNArray))
            {
                MessageBox.Show("There is no change has been made, \nplease check again.", "Error");
                return false;
            }

            Array.Copy(tempNArray, NewTDCsorted, cylinderNo);
            // Sorting lets the channels be in any order; only the spacing of the set is checked.
            Array.Sort(NewTDCsorted);

            bool result = true;

            for (int t = 1; t < cylinderNo; t++)
            {
                if ((NewTDCsorted[t] - NewTDCsorted[t - 1]) != angleAverage)
                {
                    result = false;
                }
            }

            if (!result)
            {
                string temp = convertDigitsToDouble(angleAverage, 1);
                MessageBox.Show("The TDC gap should be: " + temp + " degree,\nplease check again.", "Error");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Checks every visible row for blank text and for a value under 720 degrees, runs
        /// ValidateData, then queues one single-register write per channel. Each write goes to
        /// register ADC_MASTER_TDC_0 + n, with the value parsed from the box text and tag
        /// tADC_MASTER_TDC_0 + n. Afterwards it clears the visible rows and sets valueWritten, so
        /// both columns stay blank until the device reports new values.
        /// </summary>
        private void buttonWrite_Click(object sender, EventArgs e)
        {
            for (int n = 0; n < cylinderNo; n++)
            {
                if (string.IsNullOrEmpty(textTDCn[n].Text.ToString().Trim()))
                {
                    // do not update if empty 
                    MessageBox.Show("There is empty text box, \nplease check again.", "Error");
                    return;
                }
                // A row whose Leave failed to parse still holds 0xffff here and is stopped by this
                // test.
                if (NewTDC[n] >= 7200)
                {
                    MessageBox.Show("The TDC value must be less than 720 degree, \nplease check again.", "Error");
                    return;
                }
            }

            if (!ValidateData(CurrentTDC, NewTDC))
            {
                return;
            }

            ushort tempSend;

            for (int n = 0; n < cylinderNo; n++)
            {
                // The value sent is parsed from the text again rather than read from NewTDC. If a
                // later row fails, the writes already queued for earlier rows stay queued.
                if (ushort.TryParse(ConvertDoubleToIntegerDigits(textTDCn[n].Text, 1), out tempSend))
                {
                    // The queue is only touched while UpdatedItems.LockerWritten is held.
                    lock (UpdatedItems.LockerWritten)
                    {
                        UpdatedItems.WrittenItems.Enqueue(new WrittenItem(MSG.WRITE_SINGLE_REG, (UInt16)(RegADC.ADC_MASTER_TDC_0 + n), tempSend, (int)(RegADCTags.tADC_MASTER_TDC_0) + n));
                    }
                }
                else
                {
                    MessageBox.Show("Wrong value in text box, \nplease check again.", "Error");
                    return;
                }
            }

            for (int n = 0; n < cylinderNo; n++)
            {
                // Blank right-hand boxes are refilled by UpdateTDCm or by the next differing
                // device report, since valueChanged is reset here.
                textTDCm[n].Text = "";
                textTDCn[n].Text = "";
                NewTDC[n] = 0;
                valueChanged[n] = false;
            }

            valueWritten = true;

            MessageBox.Show("Values are verified and written.", "Done");
        }

        /// <summary>
        /// The offset box uses the same XXX.X limits as the rows. Escape here only ends editing and
        /// keeps the typed text, unlike the rows, which restore it.
        /// </summary>
        private void textOffset_KeyPress(object sender, KeyPressEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null) { return; }

            //if the textBox was displaying the "ESC" key test.
            if (e.KeyChar == 27)//ESC = 27
            {
                textBox.ForeColor = Color.Black;
                ActiveControl = null;
                e.Handled = true;
                return;
            }
            bool isBadValue = TextValidationDouble(sender, e, 1, 4);
            toolTipFromCode.Hide(textBox);
            if (isBadValue)
            {
                // create the toolTip
                toolTipFromCode.Show(
                    getToolTipStringDouble(3, 1), // text
                    textBox, // control
                    new Point(textBox.Location.X + textBox.Size.Width / 2, textBox.Location.Y + textBox.Size.Height / 2),
                    2000//displaytime ms
                    );
            }
        }

        /// <summary>
        /// The offset is read only when a +/- button is clicked, so leaving the box just resets the
        /// colour.
        /// </summary>
        private void textOffset_Leave(object sender, EventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }

            textBox.ForeColor = Color.Black;
        }

        /// <summary>
        /// Saves the offset text in the field shared with the row boxes and shows it in red while
        /// editing.
        /// </summary>
        private void textOffset_Enter(object sender, EventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox == null)
            {
                return;
            }

            _inputTextStore = textBox.Text;
            textBox.ForeColor = Color.Red;
        }
    }//equal End of Form
}
