/*
 * Provides a masked text box for typing an IPv4 address. Key presses are filtered to digits, dots
 * and control keys, and GetIPAddress turns the text into an IPAddress or null. When isChecked is
 * true, a text change after the first one sets the shared ActionEvents.addressChanged flag and
 * asks the main window to highlight its set-IP control. While that flag stays set, further changes
 * do nothing.
 */
using System.Net;
using System.Windows.Forms;

namespace VAEM.Controls
{
    class CAddressBox : MaskedTextBox
    {
        private CWindow cWindow;
        private bool isChecked;
        private bool init;

        public CAddressBox(bool isChecked)
        {
            cWindow = CWindow.GetInstance();
            this.isChecked = isChecked;
            // init makes OnTextChanged ignore the first TextChanged event, so only later changes
            // are reported as edits.
            init = true;

            Font = PropertyHelper.FONT_NORMAL;
            Size = PropertyHelper.SIZE_CONTROL;
            Multiline = false;
            // 15 characters fits the longest dotted address, e.g. 255.255.255.255.
            MaxLength = 15;
            TextAlign = HorizontalAlignment.Center;
            ForeColor = PropertyHelper.COLOR_TEXT;
            BackColor = PropertyHelper.COLOR_BACKGROUND;
            BorderStyle = BorderStyle.FixedSingle;

            TextChanged += OnTextChanged;
            KeyPress += OnKeyPressed;
        }

        public IPAddress GetIPAddress()
        {
            IPAddress address;

            // Returns null for any text that is not a parseable address of four dotted parts; a
            // short form such as "10.1" would otherwise be taken as 10.0.0.1.
            if (IPAddress.TryParse(this.Text, out address) && this.Text.Split('.').Length == 4)
            {
                return address;
            }
            else
            {
                return null;
            }
        }

        private void OnKeyPressed(object sender, KeyPressEventArgs eventArg)
        {
            // A key that is not a control key (such as Backspace), a digit or '.' is dropped by
            // marking it handled.
            if (!char.IsControl(eventArg.KeyChar) && !char.IsDigit(eventArg.KeyChar) && !eventArg.KeyChar.Equals('.'))
            {
                eventArg.Handled = true;
            }
            else if (TextLength == 0 && eventArg.KeyChar.Equals('.'))
            {
                // A dot is also refused while the box is empty, so the text cannot start with '.'.
                eventArg.Handled = true;
            }
        }

        private void OnTextChanged(object sender, System.EventArgs eventArg)
        {
            if (init)
            {
                init = false;
            }
            else if (isChecked && !Source.ActionEvents.addressChanged)
            {
                // Only the edit that finds the shared flag clear triggers the highlight.
                Source.ActionEvents.addressChanged = true;
                cWindow.HighlightSetIp(true);
            }
        }
    }
}
