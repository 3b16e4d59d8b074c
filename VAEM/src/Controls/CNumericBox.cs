/*
 * A digit-only text box whose value is range-checked when it loses focus. The full constructor
 * records the last non-blank text on focus gain; on focus loss, unparseable or out-of-range text
 * is put back to that value, coloured as an error, and reported in a dialog. Parameters are then
 * stored through the window's tab canvas. The first edit made outside connecting, closing or
 * loading sets the shared ActionEvents.valueChanged flag and highlights saving. The parameterless
 * constructor sets only appearance and the key filter, so minValue and maxValue stay 0 and no
 * range check is wired.
 */
using System;
using System.Windows.Forms;

using VAEM.Forms;
using VAEM.Source;

namespace VAEM.Controls
{
    internal class CNumericBox : TextBox
    {
        //=======Attributes=================================================================
        private readonly uint minValue;
        private readonly uint maxValue;

        /// <summary>
        /// Created only when PropertyHelper.SHOW_VALUES is set; it shows the caller's message
        /// followed by the allowed range.
        /// </summary>
        private CToolTip ranges;
        private CWindow cWindow;
        private CError cError;

        private string toolTipText;
        /// <summary>
        /// The text to restore after invalid input; OnGotFocus updates it only when the box holds
        /// non-blank text.
        /// </summary>
        private string lastValue;

        //=======Operations=================================================================
        public CNumericBox()
        {
            // One shared window instance, used to highlight saving and to store parameters.
            this.cWindow = CWindow.GetInstance();

            this.Font = PropertyHelper.FONT_NORMAL;
            this.Width = PropertyHelper.SPACE * 5;

            this.Multiline = false;
            this.TextAlign = HorizontalAlignment.Right;

            this.ForeColor = PropertyHelper.COLOR_TEXT;
            this.BackColor = PropertyHelper.COLOR_BACKGROUND;
            this.BorderStyle = BorderStyle.FixedSingle;

            // Every instance filters keys, including one built with the parameterless constructor.
            this.KeyPress += new KeyPressEventHandler(OnKeyPressed);
        }

        /// <summary>
        /// Chains to the parameterless constructor first, so styling and the key filter are already
        /// in place before the range handlers are added.
        /// </summary>
        public CNumericBox(uint minValue, uint maxValue, string message) : this()
        {
            this.minValue = minValue;
            this.maxValue = maxValue;

            // Limits input to as many characters as maxValue has digits; for maxValue 65535 that
            // is 5, although values such as 99999 can still be typed and are caught on focus loss.
            this.MaxLength = maxValue.ToString().Length;

            this.TextChanged += new EventHandler(OnTextChanged);
            this.GotFocus += new EventHandler(OnGotFocus);
            this.LostFocus += new EventHandler(OnLostFocus);
            this.Leave += new EventHandler(OnLeave);

            if (PropertyHelper.SHOW_VALUES)
            {
                this.toolTipText = message
                                        + "\n\n"
                                        + PropertyHelper.LABEL_MIN_VALUE + minValue.ToString() + "\n"
                                        + PropertyHelper.LABEL_MAX_VALUE + maxValue.ToString();

                this.ranges = new CToolTip(this, this.toolTipText);
            }
        }

        //=======Events=====================================================================
        public void Enable()
        {
            this.ForeColor = PropertyHelper.COLOR_TEXT;
            this.BackColor = PropertyHelper.COLOR_BACKGROUND;
            Enabled = true;
        }

        public void Disable()
        {
            this.ForeColor = PropertyHelper.COLOR_INACTIVE;
            this.BackColor = PropertyHelper.COLOR_MENU;
            Enabled = false;
        }

        /// <summary>
        /// Control characters such as backspace get through so that editing still works; all other
        /// non-digits are swallowed. Pasted text does not pass through this filter, and the parse
        /// in OnLostFocus is what catches it.
        /// </summary>
        private void OnKeyPressed(object sender, KeyPressEventArgs eventArg)
        {
            if (!char.IsControl(eventArg.KeyChar) && !char.IsDigit(eventArg.KeyChar))
            {
                eventArg.Handled = true;
            }

            // Any key press clears the error colour that a failed check set.
            if (this.BackColor == PropertyHelper.COLOR_ERROR)
            {
                this.BackColor = PropertyHelper.COLOR_BACKGROUND;
            }
        }

        private void OnGotFocus(object sender, EventArgs eventArg)
        {
            if (this.Text.Trim().Length != 0)
            {
                this.lastValue = this.Text;
            }
        }

        private void OnLostFocus(object sender, EventArgs eventArg)
        {
            // Skips validation and storing while the program is closing or stopped, so no error
            // dialog opens during shutdown.
            if (!ActionEvents.isClosing && !ActionEvents.isStopped)
            {
                try
                {
                    // Parses into a ulong, so any digit string that fits is compared against the
                    // uint bounds without wrapping. Blank text throws and goes to the catch
                    // branch.
                    ulong buffer = Convert.ToUInt64(this.Text);

                    if (buffer < this.minValue || buffer > this.maxValue)
                    {
                        this.Text = this.lastValue;
                        this.BackColor = PropertyHelper.COLOR_ERROR;
                        // Focus goes back to the box and the caret goes to the start before the
                        // modal dialog opens; after the dialog closes, SelectAll marks the
                        // restored text so the next keystroke replaces it.
                        this.Focus();
                        Select(0, 0);

                        this.cError = new CError(PropertyHelper.MSG_PARAMETER_VALUE);
                        this.cError.ShowDialog();
                        this.SelectAll();
                    }
                }
                catch
                {
                    this.Text = this.lastValue;
                    this.BackColor = PropertyHelper.COLOR_ERROR;
                    this.Focus();
                    Select(0, 0);

                    this.cError = new CError(PropertyHelper.MSG_PARAMETER_VALUE);
                    this.cError.ShowDialog();
                    this.SelectAll();
                }

                // Runs after both valid and rejected input, so the stored parameters match the
                // restored text.
                this.cWindow.cTabCanvas.StoreParameters();
            }
        }

        private void OnLeave(object sender, EventArgs eventArg)
        {
            // Clears the error colour when focus moves away.
            if (this.BackColor == PropertyHelper.COLOR_ERROR)
            {
                this.BackColor = PropertyHelper.COLOR_BACKGROUND;
            }
        }

        private void OnTextChanged(object sender, EventArgs eventArg)
        {
            // Only the first qualifying edit acts here; while valueChanged stays set, later edits
            // do not highlight again.
            if (!ActionEvents.isConnecting && !ActionEvents.isClosing && !ActionEvents.isLoading && !ActionEvents.valueChanged)
            {
                ActionEvents.valueChanged = true;
                this.cWindow.HighlightSaveFlash(true);
            }
        }
    }
}
