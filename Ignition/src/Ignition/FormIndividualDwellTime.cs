/*
 * Shows and edits a dwell time for each of up to eight channels, one row per channel with a
 * caption, a text box and an "ms" label. CommPort delivers values in hundredths of a millisecond;
 * they are turned into decimal text and written into every box that is not being edited. A flag
 * per channel, set on Enter and cleared on Leave, keeps incoming values away from the box the user
 * is typing in. On Leave a changed entry is turned back into hundredths and queued as a
 * single-register write under a shared lock. InitSettings must run before the form is shown,
 * because the Shown and FormClosing handlers call the parent form it stores.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;


namespace Ignition
{
	/// <summary>
	/// This class represents the Individual Dwell Time Form.
	/// </summary>
	public partial class FormIndividualDwellTime : Form
	{
		/// <summary>
		/// The designer sets OwnerDraw on this tooltip, so nothing appears unless this handler
		/// paints it. Background, then border, then text are drawn in that order so the text ends
		/// up on top.
		/// </summary>
		private void toolTipFromCode_Draw(object sender, DrawToolTipEventArgs e)
		{
			e.DrawBackground();
			e.DrawBorder();
			e.DrawText();
		}

		#region class members

		private MainForm _parentForm;

		/// <summary>
		/// Index i holds the controls for channel i + 1. The three arrays are filled together in
		/// InitializeChannelsControls and read by every handler below.
		/// </summary>
		private readonly Label[] labelDwellTime = new Label[8];
        private readonly Label[] labelDwellTimeEx = new Label[8];
		private readonly TextBox[] textBoxDwellTime = new TextBox[8];

		/// <summary>
		/// True for a channel only between its box's Enter and Leave. While it is set, both update
		/// paths skip that box so an incoming value does not overwrite what the user is typing.
		/// </summary>
		private bool[] _textBoxDwellTimeEditEnabled = new bool[8];

		/// <summary>
		/// Vertical pitch between rows. Row i sits 26 * i pixels below row 0, so channel 8 (i = 7)
		/// lands 182 pixels lower.
		/// </summary>
		public const int LabelChannelVerticalDistance = 26;

		/// <summary>
		/// Width and height of the screen working area, taken in the constructor; rResize uses them
		/// as the reference for its scale ratios.
		/// </summary>
		private double rW;
		private double rH;
		private int fH;
		private int fW;
		private Rectangle resolution;

		/// <summary>
		/// Signature used to post OnIndividualActualDwellTimeChanged back onto the UI thread
		/// through BeginInvoke.
		/// </summary>
		internal delegate void UShortArrayDelegate(ushort[] data);

		/// <summary>
		/// Enter takes the focus off a box with ActiveControl = null, so its Leave writes the value.
		/// Mono ignores null there and the focus stays, so the focus goes to a caption label instead.
		/// </summary>
		public new Control ActiveControl
		{
			get { return base.ActiveControl; }
			set
			{
				base.ActiveControl = value;
				if (value == null && base.ActiveControl != null)
				{
					base.ActiveControl = labelDwellTime[0];
				}
			}
		}

		#endregion

		/// <summary>
		/// InitializeComponent must run first, because InitializeChannelsControls calls
		/// btnExit.Focus on the button it creates.
		/// </summary>
		public FormIndividualDwellTime()
		{
			InitializeComponent();
			InitializeChannelsControls();
            // Reading Handle creates the window handle if none exists yet, which Screen.FromHandle
            // needs in order to find the monitor.
            resolution = Screen.FromHandle(this.Handle).WorkingArea;
            rW = (double)resolution.Width;
            rH = (double)resolution.Height;

            fW = resolution.Width;
            fH = resolution.Height;
		}

		/// <summary>
		/// Stores the parent used by the Shown and FormClosing handlers and hides the rows beyond
		/// the cylinder count. For example, cylinders = 4 hides the rows at indices 4 to 7
		/// (channels 5 to 8). The count is expected to be at least 0, since the loop indexes the
		/// eight-slot arrays from that value.
		/// </summary>
		public void InitSettings(MainForm aParentForm, int cylinders)
		{
			_parentForm = aParentForm;

            FormResizer FR = new FormResizer();

            FR.ResizeForm(this, 720, 1280, false);

			// With eight or more cylinders every row stays visible. This return also skips the
			// focus reset below.
			if (cylinders >= 8)
			{
				return;
			}

			for (int i = cylinders; i < 8; i++)
			{
				labelDwellTime[i].Visible = false;
				textBoxDwellTime[i].Visible = false;
                labelDwellTimeEx[i].Visible = false;
			}

			// Goes through the overriding ActiveControl setter, so the focus leaves any box even
			// where null is ignored.
			ActiveControl = null;
		}

		/// <summary>
		/// Builds the eight rows in code and wires each text box to the edit handlers. It also
		/// subscribes to the port's dwell-time event; that subscription is dropped again in
		/// FormIndividualDwellTime_FormClosing.
		/// </summary>
		private void InitializeChannelsControls()
		{
			for (int i = 0; i < 8; i++)
			{
				labelDwellTime[i] = new Label {
					Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0))),
					Location = new Point(62, 42 + LabelChannelVerticalDistance * i),
					Size = new Size(70, 13),
					// Sized to the text: Mono draws no line that its label cannot hold whole
					AutoSize = true,
					BorderStyle = BorderStyle.None,
					ForeColor = Color.Black,
					BackColor = Color.Transparent,
					Text = "Channel " + (i + 1),
					TextAlign = ContentAlignment.MiddleRight,
					Visible = true,
                    Margin = new System.Windows.Forms.Padding(2, 2, 2, 2)
				};
				Controls.Add(labelDwellTime[i]);

				// The box sits 3 pixels above its caption (39 versus 42) so the two line up. Tag
				// holds the channel index as text; the Enter, Leave and update handlers parse it
				// back into a ushort to find the channel's edit flag.
				textBoxDwellTime[i] = new TextBox {
					Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0))),
					Location = new Point(160, 39 + LabelChannelVerticalDistance * i),
					Size = new Size(40, 20),
					AutoSize = false,
					BorderStyle = BorderStyle.Fixed3D,
					ForeColor = Color.Black,
					BackColor = Color.FromArgb(224,224,224),
					Enabled = true,
					Text = "",
					TextAlign = HorizontalAlignment.Left,
					Tag = i.ToString(),
					Visible = true
				};

                labelDwellTimeEx[i] = new Label
                {
                    Font = new Font("Microsoft Sans Serif", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0))),
                    Location = new Point(204, 42 + LabelChannelVerticalDistance * i),
                    Size = new Size(40, 13),
                    AutoSize = true,
                    BorderStyle = BorderStyle.None,
                    ForeColor = Color.Black,
                    BackColor = Color.Transparent,
                    Text = "ms",
                    TextAlign = ContentAlignment.MiddleLeft,
                    Visible = true
                };
                Controls.Add(labelDwellTime[i]);
                
				Controls.Add(textBoxDwellTime[i]);

                Controls.Add(labelDwellTimeEx[i]);

				// Enter starts an edit, KeyPress filters keystrokes and Leave commits. The value
				// entered is sent only when the focus leaves the box.
				textBoxDwellTime[i].Enter += new EventHandler(textBoxDwellTime_Enter);
				textBoxDwellTime[i].KeyPress += new KeyPressEventHandler(textBoxDwellTime_KeyPress);
				textBoxDwellTime[i].Leave += new EventHandler(textBoxDwellTime_Leave);
			}

			CommPort.Instance.CylinderActualDwellTimeChanged += new CommPort.EventHandlerShortArray(OnIndividualActualDwellTimeChanged);

			// This code fixes the annoying issue that when window is first shown
			// first text field is selected and it doesn't allow carriage return
			// to de-select that text field.
			btnExit.Focus();

		}

		#region CommPort method overrides

		/// <summary>
		/// Called with one value per channel in hundredths of a millisecond; the array must hold at
		/// least eight entries. On the UI thread each value becomes text such as 125 to "1.25", and
		/// boxes whose edit flag is set are left untouched.
		/// </summary>
		public void OnIndividualActualDwellTimeChanged(ushort[] dataArray)
		{
			// If this method is called from a non-UI thread (background thread), InvokeRequired property will return TRUE.
			// In that case this method uses either Invoke() or BeginInvoke() in order to send the method to UI thread.
			// Invoke() is a blocking call meaning that it waits for UI thread to finish executing this method and return.
			// BeginInvoke() is a non-blocking call meaning that it doesn't wait for UI thread to finish executing this method and return.
			//
			// Read this:
			// http://stackoverflow.com/questions/229554/whats-the-difference-between-invoke-and-begininvoke
			// http://msdn.microsoft.com/en-us/library/system.windows.forms.control.begininvoke.aspx
			// Also read CommPort class

			if (InvokeRequired)
			{
				// BeginInvoke posts the call and returns at once, so the port side is not held up;
				// the posted call runs later on the UI thread and takes the else branch.
				BeginInvoke(new UShortArrayDelegate(OnIndividualActualDwellTimeChanged), new object[] { dataArray });
			}

			else
			{
				var textValue = new string[8];
				ushort tempVal;

				for (int i = 0; i < 8; i++)
				{
					// The Tag parse yields the same index as i, because each box's Tag was set to
					// its own index when it was created.
					if (ushort.TryParse(textBoxDwellTime[i].Tag.ToString(), out tempVal))
					{
						if (!_textBoxDwellTimeEditEnabled[tempVal])
						{
							textValue[i] = convertDigitsToDouble(dataArray[i],2);
							textBoxDwellTime[i].Text = textValue[i];
						}
					}
				}

			}
		}

		/// <summary>
		/// Zero-pads the number to digitsAfter + 1 digits, then inserts the current culture's
		/// decimal separator digitsAfter places from the right. For example, (125, 2) gives "125"
		/// and then "1.25", (5, 2) gives "005" and then "0.05", and (12345, 2) gives "123.45". In a
		/// culture whose separator is a comma the results read "1,25".
		/// </summary>
		private string convertDigitsToDouble(int inputNumber, int digitsAfter)
		{
			String result;
			switch(digitsAfter)
			{
				case 1:
					result = inputNumber.ToString("00");
					break;

				case 2:
					result = inputNumber.ToString("000");
					break;

				case 3:
					result = inputNumber.ToString("0000");
					break;

				case 4:
					result = inputNumber.ToString("00000");
					break;

				// For 0, negative or more than four places, the five-digit padded string is
				// returned with no separator.
				default:
					result = inputNumber.ToString("00000");
					return result;
			}
			int length = result.Length;

			// The separator is read from the current thread's culture, so the text matches what
			// the user sees and types in that locale.
			System.Globalization.CultureInfo ci = (System.Globalization.CultureInfo)System.Threading.Thread.CurrentThread.CurrentCulture.Clone();
			System.Globalization.NumberFormatInfo nfi = ci.NumberFormat;
			String decimalChar = nfi.NumberDecimalSeparator;

			if(length>=digitsAfter)
				result = result.Insert(length - digitsAfter, decimalChar);

			return result;
		}

		#endregion

		#region FormIndividualDwellTime events

		private void FormIndividualDwellTime_FormClosing(object sender, FormClosingEventArgs e)
		{
			// The port outlives the dialog; its updates must not be posted to a closed form.
			CommPort.Instance.CylinderActualDwellTimeChanged -= new CommPort.EventHandlerShortArray(OnIndividualActualDwellTimeChanged);
			// The parent is notified so it can pair this call with the DwellTimeFormOpened call
			// made in the Shown handler.
			_parentForm.DwellTimeFormClosed();
		}

		/// <summary>
		/// Depends on InitSettings having stored the parent before the form is shown.
		/// </summary>
		private void FormIndividualDwellTime_Shown(object sender, EventArgs e)
		{
			_parentForm.DwellTimeFormOpened();
		}

		/// <summary>
		/// Takes text that is already formatted, one string per channel, and must be given at least
		/// eight. Unlike the port handler it does no thread marshalling, so it has to be called on
		/// the UI thread.
		/// </summary>
		public void UpdateDwellTimes(string[] dataArray)
		{
			for (int i = 0; i < 8; i++)
			{
				if (!_textBoxDwellTimeEditEnabled[i])
				{
					textBoxDwellTime[i].Text = dataArray[i];
				}
			}
		}

		#endregion

		#region TextBoxDwellTime events

		/// <summary>
		/// One field is enough for all eight boxes, because only the focused box is between its
		/// Enter and its Leave.
		/// </summary>
		private string _inputTextStore; //stores the entry of textbox when it receives focus. this is for comparison at LostFocus time to see if any input has changed

		/// <summary>
		/// Filters a keystroke for a decimal field that allows at most digitsAfter digits after the
		/// separator and totalDigitsAllowed - digitsAfter digits before it. It returns true only
		/// when a digit is refused because of those limits, which the caller uses to show the
		/// tooltip; every other refusal or acceptance returns false.
		/// </summary>
		private bool TextValidationDouble(object sender, KeyPressEventArgs e, int digitsAfter, int totalDigitsAllowed, bool IsSigned = false)
		{
			// Enter drops the focus, which raises Leave and commits the value.
			if (e.KeyChar == '\r')
			{
				ActiveControl = null;
				e.Handled = true;
				return false;
			}

			var t = sender as TextBox;

			// Either '.' or ',' counts as the separator, whichever is already in the text. When
			// the text holds neither, '.' is used by default.
			char decimalChar = '.';

			if (t.Text.IndexOf('.') > -1)
			{
				decimalChar = '.';
			}

			if (t.Text.IndexOf(',') > -1)
			{
				decimalChar = ',';
			}

			// When both marks are present the key is neither checked nor blocked.
			if ((t.Text.IndexOf('.') > -1) && (t.Text.IndexOf(',') > -1))
			{
				return false;
			}

			// A separator is refused as the first character, so an entry cannot start with a
			// point.
			if (t.Text.Length == 0)
			{
				if ((e.KeyChar == '.') || (e.KeyChar == ','))
				{
					e.Handled = true;
					return false;
				}
			}

			if (IsSigned)
			{
				if (!char.IsControl(e.KeyChar) &&
					!char.IsDigit(e.KeyChar) &&
					(e.KeyChar != '.') &&
					(e.KeyChar != ',') &&
					(e.KeyChar != '-'))
				{
					e.Handled = true;
					return false;
				}
			}

			else
			{
				if (!char.IsControl(e.KeyChar) &&
					!char.IsDigit(e.KeyChar) &&
					(e.KeyChar != '.') &&
					(e.KeyChar != ','))
				{
					e.Handled = true;
					return false;
				}
			}

			// Because decimalChar follows whatever mark is already present, typing ',' after a '.'
			// (or the other way round) is also refused, which keeps the text to a single
			// separator.
			if (e.KeyChar == '.' || e.KeyChar == ',')
			{
				if (t.Text.IndexOf(decimalChar) > -1) // only allow 1 decimal point or comma
				{
					e.Handled = true;
					return false;
				}
			}


			// validate the number of digits before and after the decimal point
			if (char.IsDigit(e.KeyChar))
			{
				// number validation
				// if there is a selection the
				// keypress is allowed
				if (t.SelectionLength > 0)
				{
					// When text is selected, the typed digit replaces it, so the digit is let
					// through without the length checks below.
					return false;
				}

				// With a separator present, the caret decides which limit applies. Example with 2
				// places and 3 digits in all: for "1.2" with the caret at the end, 3 - 2 = 1 is
				// not greater than index 1, so "5" is accepted and gives "1.25"; a further digit
				// gives 4 - 2 = 2 > 1 and is refused. With the caret before the point in "1.25", 1
				// < 1 + 1, so the digit is refused.
				if ((t.Text.IndexOf('.') > -1) || (t.Text.IndexOf(',') > -1))
				{
					// verify if it is part after . (decimal)
					if (t.SelectionStart > t.Text.IndexOf(decimalChar))
					{
						// if length is the same as already assed after . (decimal)
						// don't allow more
						if ((t.Text.Length - digitsAfter) > t.Text.IndexOf(decimalChar))
						{
							e.Handled = true;
							return true;
						}
					}
						
					else
					{
						// if value to be added is before the .
						// if totalDigitsAllowed - numbers after . (decimal) is lower than current index number
						if (((totalDigitsAllowed - digitsAfter) < (t.Text.IndexOf(decimalChar) + 1)))
						{
							e.Handled = true;
							return true;
						}
					}
				}
					
				else
				{
					// if user enters a new number
					// verify if it doesn't reach the end of the value limit
					int tempCurrentLength = t.Text.Length;
					// A minus sign does not count toward the digit limit.
					if (t.Text.IndexOf('-') != -1)
					{
						tempCurrentLength--;
					}

					// With no separator, only totalDigitsAllowed - digitsAfter digits are allowed.
					// For example, with 2 and 3, "1" followed by "2" gives 1 <= 1, so the digit is
					// refused and the user has to type the point next.
					if ((totalDigitsAllowed - digitsAfter) <= tempCurrentLength)
					{
						e.Handled = true;
						return true; //this is important for text comparison later
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Sets the box's edit flag so incoming updates leave it alone, and saves its current text
		/// so Leave can tell whether anything changed. The red text marks the box as being edited.
		/// </summary>
		private void textBoxDwellTime_Enter(object sender, EventArgs e)
		{
			var t = sender as TextBox;

			if (t == null)
			{
				return;
			}

			ushort tempVal;

			if (!ushort.TryParse(t.Tag.ToString(), out tempVal))
			{
				return;
			}

			_textBoxDwellTimeEditEnabled[tempVal] = true;

			_inputTextStore = t.Text; //stores the current tip text to compare at LostFocus for edit or change

			t.ForeColor = Color.Red;
		}

		/// <summary>
		/// Builds the hint shown when a digit is refused; the caller passes 1 and 2 to match its
		/// 2-of-3 digit limits.
		/// </summary>
		private string getToolTipStringDouble(int digitsBefore, int digitsAfter)
		{
			return "This field only allows " + digitsBefore + " digit(s) before the point and " + digitsAfter + " digit(s) after";
		}

		private void textBoxDwellTime_KeyPress(object sender, KeyPressEventArgs e)
		{
			var t = sender as TextBox;

			if (t == null)
			{
				return;
			}

			// Escape empties the box and drops the focus. Leave then finds the text empty and only
			// clears the edit flag, so nothing is written.
			if (e.KeyChar == (char)Keys.Escape)
			{
				t.Text = "";
				ActiveControl = null;
				e.Handled = true;
				return;
			}

			// Two digits after the separator out of three in all leaves one digit before it, so
			// the largest entry is "9.99", sent as 999.
			bool tempResult = TextValidationDouble(sender, e, 2, 3); //last parameter can be used and to be exteded to allow signed integers (negative numbers) ie: IsSigned=true

			// Any earlier hint is hidden on each key, and a new one appears for two seconds only
			// when a digit was refused for length.
			toolTipFromCode.Hide(t);

			if (tempResult)
			{
				toolTipFromCode.Show(getToolTipStringDouble(1, 2), t, new Point(t.Location.X + t.Size.Width / 2, t.Location.Y + t.Size.Height / 2), 2000);
			}
		}

		/// <summary>
		/// Commits an edit. Empty or unchanged text only clears the flag; otherwise the text
		/// becomes hundredths and a register write is queued. The box is then emptied so the next
		/// port update refills it.
		/// </summary>
		private void textBoxDwellTime_Leave(object sender, EventArgs e)
		{
			var t = sender as TextBox;

			if (t == null)
			{
				return;
			}

			ushort tempVal;

			if (!ushort.TryParse(t.Tag.ToString(), out tempVal))
			{
				return;
			}

			t.ForeColor = Color.Black;

			// Text that is empty or only spaces is treated as a cancelled edit, and no write is
			// queued.
			if (string.IsNullOrEmpty(t.Text.ToString().Trim()))
			{
				_textBoxDwellTimeEditEnabled[tempVal] = false;
				return;
			}

			// The comparison is made with the text saved on Enter, so leaving without changing
			// anything sends nothing.
			if (t.Text.Equals(_inputTextStore))
			{
				_textBoxDwellTimeEditEnabled[tempVal] = false;
				return;
			}

			 ushort tempNewBankAddress;

			ushort tempBankedAddress = 0;
            // The text becomes hundredths as a digit string: "1.25" gives "125", "1.5" gives
            // "150", "1" gives "100" and "0,05" gives "005", which parses to 5.
            string tempNewBankAddress_string = ConvertDoubleToIntegerDigits(t.Text, 2);

            // Firmware versions 9000 to 9099 use the 48000 base, and all other versions use 45050.
            if (CommPort.nfirmwareVer < 9000 || CommPort.nfirmwareVer > 9099)
            {
                tempBankedAddress = 45050;
            }
            else if (CommPort.nfirmwareVer >= 9000 && CommPort.nfirmwareVer <= 9099)
            {
                tempBankedAddress = (ushort)48000;
            }

            if (ushort.TryParse(tempNewBankAddress_string, out tempNewBankAddress))
			{
				lock (UpdatedItems.LockerWritten)
				{
					// The queued write carries the register address (the firmware-dependent base
					// plus the channel index), the new value in hundredths of a millisecond, and the
					// reply code 78 plus the channel index. For example, channel index 3 with value
					// "1.25" on firmware 9050 gives address 48003 and value 125; on any other
					// firmware the address is 45053.
					UpdatedItems.WrittenItems.Enqueue(new WrittenItem(
						MSG.WRITE_SINGLE_REG, (ushort)(tempBankedAddress + tempVal), tempNewBankAddress,
						(ushort)(78 + tempVal)));
				}
			}

			// The flag is cleared even when the parse fails and nothing was queued, so port
			// updates reach the box again.
			_textBoxDwellTimeEditEnabled[tempVal] = false;

			// released for it to update on time
			t.Text = "";
		}

		/// <summary>
		/// Joins the integer and fraction digits and pads the result with zeros up to
		/// digitsAfterPoint fraction digits. Extra fraction digits are kept rather than rounded, so
		/// "1.2345" with 2 gives "12345". Only the first two parts of the split are used.
		/// </summary>
		private static string ConvertDoubleToIntegerDigits(string inputText, int digitsAfterPoint)
		{
			String tempOut="";
			int digitsInText=0;
			if ((inputText.IndexOf('.') > -1) ||
				(inputText.IndexOf(',') > -1))
			{
				string[] str = null;

				if (inputText.IndexOf('.') > -1)
				{
					str = inputText.Split('.');
				}

				else if (inputText.IndexOf(',') > -1)
				{
					str = inputText.Split(',');
				}

				if (!string.IsNullOrEmpty(str[0]))
				{
					tempOut += str[0];
				}
				// A trailing separator, as in "5.", leaves an empty fraction, and the padding then
				// gives "500".
				if (string.IsNullOrEmpty(str[1]))
				{
					digitsInText = 0;
				}
				else
				{
					tempOut += str[1];
					digitsInText = str[1].Length;
				}
			}
			else
			{
				// Without a separator the whole text is the integer part, and all digitsAfterPoint
				// zeros are appended, so "3" gives "300".
				tempOut = inputText;
				digitsInText = 0;
			}
			//pad with zeros up to digitsAfterPoint digits
			for (int i = 0; i < digitsAfterPoint-digitsInText; i++)
			{
				tempOut += "0";
			}
			return tempOut;
		}

		#endregion

        private void OnExit(object sender, EventArgs e)
        {
            Close();
        }

        #region form resize

        /// <summary>
        /// Records each control's name, left, top, width, height and font size in its Tag as
        /// "/"-separated text, and turns off AutoSize so the sizes stay fixed. The search goes
        /// several levels down, but a direct child of a top-level control is not itself tagged. The
        /// dwell-time text boxes keep their channel index in Tag, and this overwrites it; their
        /// Enter and Leave handlers then stop at the Tag parse.
        /// </summary>
        private void updateControlsdata()
        {
            foreach (Control comp in this.Controls)
            {
                int fontsize = (int)comp.Font.Size;

                comp.Tag = comp.Name + "/" + comp.Left + "/" + comp.Top + "/" + comp.Width + "/" + comp.Height + "/" + fontsize;
                comp.AutoSize = false;

                foreach (Control Cont in comp.Controls)
                {
                    foreach (Control c in Cont.Controls)
                    {
                        c.AutoSize = false;
                        fontsize = (int)c.Font.Size;
                        c.Tag = c.Name + "/" + c.Left + "/" + c.Top + "/" + c.Width + "/" + c.Height + "/" + (int)c.Font.Size;
                        foreach (Control c1 in c.Controls)
                        {
                            c1.AutoSize = false;
                            fontsize = (int)c1.Font.Size;
                            c1.Tag = c1.Name + "/" + c1.Left + "/" + c1.Top + "/" + c1.Width + "/" + c1.Height + "/" + (int)c1.Font.Size;
                            foreach (Control c2 in c1.Controls)
                            {
                                fontsize = (int)c2.Font.Size;
                                c2.AutoSize = false;
                                c2.Tag = c2.Name + "/" + c2.Left + "/" + c2.Top + "/" + c2.Width + "/" + c2.Height + "/" + (int)c2.Font.Size;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rescales the children of t from the geometry that updateControlsdata stored in their
        /// Tags. With hasTabs set it also walks into TabControl pages, where the fonts are set to
        /// bold.
        /// </summary>
        private void rResize(Control t, bool hasTabs)
        {
            string[] data = null;

            double rw = 0D;
            double rh = 0D;

            foreach (Control c in t.Controls)
            {
                // Each ratio is the larger size divided by the smaller, so it is always at least
                // 1. For example, a 1920-pixel-wide working area and a 314-pixel-wide control give
                // rw of about 6.11, and a stored width of 56 becomes 342.
                rw = t.Width > this.rW ? t.Width / this.rW : this.rW / t.Width;
                rh = t.Height > this.rH ? t.Height / this.rH : this.rH / t.Height;

                if (c.Tag != null)
                {
                    data = c.Tag.ToString().Split('/');

                    c.AutoSize = false;

                    // A control is resized only when the name stored in its Tag matches its
                    // current Name, so Tags holding other data are left alone.
                    if (c.Name == data[0].ToString())
                    {
                        c.Width = (int)(Convert.ToInt32(data[3]) * rw);
                        c.Height = (int)(Convert.ToInt32(data[4]) * rh);

                        c.Left = (int)(Convert.ToInt32(data[1]) * rw);
                        c.Top = (int)(Convert.ToInt32(data[2]) * rh);

                        // The font size is scaled by the height ratio only, then truncated into
                        // the float size.
                        c.Font = new Font(this.Font.FontFamily, ((float)(Convert.ToInt32(data[5]) * rh)));
                    }

                    if (hasTabs)
                    {
                        if (c.GetType() == typeof(TabControl))
                        {
                            foreach (Control c1 in c.Controls)
                            {

                                foreach (Control c2 in c1.Controls)
                                {
                                    if (!string.IsNullOrEmpty(c2.Tag.ToString()))
                                    {
                                        data = c2.Tag.ToString().Split('/');

                                        c2.AutoSize = false;

                                        if (c2.Name == data[0].ToString())
                                        {
                                            c2.Width = (int)(Convert.ToInt32(data[3]) * rw);
                                            c2.Height = (int)(Convert.ToInt32(data[4]) * rh);

                                            c2.Left = (int)(Convert.ToInt32(data[1]) * rw);
                                            c2.Top = (int)(Convert.ToInt32(data[2]) * rh);

                                            c2.Font = new Font(this.Font.FontFamily, ((float)(Convert.ToInt32(data[5]) * rh)), FontStyle.Bold);
                                        }

                                        foreach (Control c3 in c2.Controls)
                                        {

                                            if (!string.IsNullOrEmpty(c3.Tag.ToString()))
                                            {
                                                data = c3.Tag.ToString().Split('/');

                                                c3.AutoSize = false;
                                                if (c3.Name == data[0].ToString())
                                                {
                                                    c3.Width = (int)(Convert.ToInt32(data[3]) * rw);
                                                    c3.Height = (int)(Convert.ToInt32(data[4]) * rh);

                                                    c3.Left = (int)(Convert.ToInt32(data[1]) * rw);
                                                    c3.Top = (int)(Convert.ToInt32(data[2]) * rh);

                                                    c3.Font = new Font(this.Font.FontFamily, ((float)(Convert.ToInt32(data[5]) * rh)), FontStyle.Bold);
                                                }

                                                foreach (Control c4 in c3.Controls)
                                                {
                                                    if (c4.Tag != null)
                                                    {
                                                        if (!string.IsNullOrEmpty(c4.Tag.ToString()))
                                                        {
                                                            data = c4.Tag.ToString().Split('/');
                                                            c4.AutoSize = false;

                                                            if (c4.Name == data[0].ToString())
                                                            {
                                                                c4.Width = (int)(Convert.ToInt32(data[3]) * rw);
                                                                c4.Height = (int)(Convert.ToInt32(data[4]) * rh);

                                                                c4.Left = (int)(Convert.ToInt32(data[1]) * rw);
                                                                c4.Top = (int)(Convert.ToInt32(data[2]) * rh);

                                                                c4.Font = new Font(this.Font.FontFamily, ((float)(Convert.ToInt32(data[5]) * rh)), FontStyle.Bold);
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
            }

            // Invalidate forces a repaint after the sizes have changed.
            this.Invalidate();
        }

        /// <summary>
        /// A minimized window is skipped. In every other state the form only suspends and resumes
        /// layout, which forces a fresh layout pass.
        /// </summary>
        private void OnResize(object sender, System.EventArgs e)
        {
            if (WindowState == FormWindowState.Minimized)
            { 
                return; 
            }

            this.SuspendLayout();

            this.ResumeLayout();
        }
        #endregion
	}
}
