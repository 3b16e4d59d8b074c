using System;
using System.Drawing;
using System.Windows.Forms;
using VAEM.Forms;
using VAEM.Source;

namespace VAEM.Controls
{
    #region Class
    /// <summary>
    /// Numeric input box for one valve parameter. Only digits and control keys get through, and a
    /// value outside [minValue, maxValue] is rolled back when focus leaves.
    /// </summary>
    class CTextBox : TextBox
    {
        #region Attributes
        private readonly CWindow cWindow;
        private readonly uint minValue, maxValue;
        private CToolTip ranges;
        private CError cError;
        private string toolTipText;
        private string lastValue = null;
        #endregion

        #region Method
        /// <summary>
        /// The parameterless form only filters keys. It has no range check, no change tracking and
        /// no tooltip, and minValue and maxValue stay 0.
        /// </summary>
        public CTextBox()
        {
            cWindow = CWindow.GetInstance();

            Font = PropertyHelper.FONT_NORMAL;
            Width = PropertyHelper.SPACE * 5;
            Multiline = false;

            TextAlign = HorizontalAlignment.Right;

            ForeColor = PropertyHelper.COLOR_TEXT;
            BackColor = PropertyHelper.COLOR_BACKGROUND;
            BorderStyle = BorderStyle.FixedSingle;

            KeyPress += new KeyPressEventHandler(OnKeyPressed);
        }

        public CTextBox(uint minValue, uint maxValue, string message)
        {
            cWindow = CWindow.GetInstance();

            this.minValue = minValue;
            this.maxValue = maxValue;

            Font = PropertyHelper.FONT_NORMAL;
            Width = PropertyHelper.SPACE * 5;
            Multiline = false;
            // The length limit is the digit count of the maximum, e.g. 3 characters when maxValue
            // is 500. Typing alone can therefore never reach a number far above the range.
            MaxLength = maxValue.ToString().Length;

            TextAlign = HorizontalAlignment.Right;

            ForeColor = PropertyHelper.COLOR_TEXT;
            BackColor = PropertyHelper.COLOR_BACKGROUND;
            BorderStyle = BorderStyle.FixedSingle;

            TextChanged += new EventHandler(OnTextChanged);
            KeyPress += new KeyPressEventHandler(OnKeyPressed);
            GotFocus += new EventHandler(OnGotFocus);
            LostFocus += new EventHandler(OnLostFocus);
            Leave += new System.EventHandler(OnLeave);

            if(PropertyHelper.SHOW_VALUES)
            {
                // The tooltip shows the message, a blank line, then the min and max lines. It is
                // only built when SHOW_VALUES is set, so ranges can stay null.
                toolTipText = message + "\n\n" + PropertyHelper.LABEL_MIN_VALUE + minValue.ToString() + "\n" + PropertyHelper.LABEL_MAX_VALUE + maxValue.ToString();
                ranges = new CToolTip(this, toolTipText);
            }
        }

        public void Enable()
        {
            ForeColor = PropertyHelper.COLOR_TEXT;
            BackColor = PropertyHelper.COLOR_BACKGROUND;
            Enabled = true;
        }

        public void Disable()
        {
            ForeColor = PropertyHelper.COLOR_INACTIVE;
            BackColor = PropertyHelper.COLOR_MENU;
            Enabled = false;
        }
        #endregion

        #region EventHandler
        private void OnKeyPressed(object sender, KeyPressEventArgs eventArg)
        {
            // Deny keys that are not a digit nor a control character
            if (!char.IsControl(eventArg.KeyChar) && !char.IsDigit(eventArg.KeyChar))
            {
                // Handled drops the character before it reaches the text. A pasted value is not
                // filtered here and is caught later by the range check.
                eventArg.Handled = true;
            }

            // Reset the background color on any key press
            if (BackColor == PropertyHelper.COLOR_ERROR)
            {
                BackColor = PropertyHelper.COLOR_BACKGROUND;
            }
        }

        private void OnGotFocus(object sender, EventArgs eventArg)
        {
            // Save the current value for later comparison
            if (Text.Trim().Length != 0)
            {
                // An empty box is not saved. A rollback then restores the value from an earlier
                // focus, or null if the box never held text.
                lastValue = Text;
            }
        }

        private void OnLostFocus(object sender, EventArgs eventArg)
        {
            // This EventHandler is also called when closing the window
            // caused by closing a error message window. The last value
            // is set when closing that window and handled by the LeaveEventHandler.
            // In this case check the flag: ActionEvents.isClosing == false
            if(ActionEvents.isClosing == false && ActionEvents.isStopped == false)
            {
                // check if the input value is between the valid limits
                try
                {
                    // Parsing as UInt64 lets any value that fits the field length compare against
                    // the uint limits without overflow. An empty or non-numeric text throws and
                    // goes to the catch branch.
                    if (Convert.ToUInt64(Text) < minValue || Convert.ToUInt64(Text) > maxValue)
                    {
                        // Restores the value held when focus arrived, so an invalid entry never
                        // stays in the box.
                        Text = lastValue;
                        BackColor = PropertyHelper.COLOR_ERROR;

                        // Set focus and select the text to indicate which text has the wrong value
                        Focus();
                        // Focus is pulled back before the modal dialog opens, so the box in error
                        // is the one the user returns to.
                        Select(0, 0);

                        // Show and error message
                        cError = new CError(PropertyHelper.MSG_PARAMETER_VALUE);
                        cError.ShowDialog();

                        // Select everything special after closing the window
                        SelectAll();
                    }
                }
                catch
                {
                    // Same rollback as the out-of-range branch, here for text that cannot be
                    // parsed at all.
                    Text = lastValue;
                    BackColor = PropertyHelper.COLOR_ERROR;

                    // Set focus and select the text to indicate which text has the wrong value
                    Focus();
                    Select(0, 0);

                    // Show and error message
                    cError = new CError(PropertyHelper.MSG_PARAMETER_VALUE);
                    cError.ShowDialog();

                    // Select everything special after closing the window
                    SelectAll();
                }

                // The write runs after both the valid and the rolled-back paths, so the device
                // receives either the new value or the restored one.
                ActionEvents.WriteFlash();
            }
        }

        private void OnLeave(object sender, EventArgs eventArg)
        {
            // Reset to ground because the user dealt with the wrong value
            if (BackColor == PropertyHelper.COLOR_ERROR)
            {
                BackColor = PropertyHelper.COLOR_BACKGROUND;
            }
        }

        private void OnTextChanged(object sender, EventArgs eventArg)
        {
            if (ActionEvents.isConnecting == false
                && ActionEvents.isClosing == false
                && ActionEvents.isLoading == false
                && ActionEvents.valueChanged == false)
            {
                // The guard on valueChanged means only the first edit after a reset raises the
                // highlight. Changes made while connecting, loading or closing fill the box from
                // the device and are not counted as user edits.
                ActionEvents.valueChanged = true;
                cWindow.HighlightSaveFlash(true);
            }
        }

        #endregion
    }
    #endregion
}
