/*
 * A small centred text box for a port number. It accepts only digits, at most five, and GetValue
 * returns the content as a UInt16. Its first text change is ignored as initialisation. After that,
 * an edit in a box created with isChecked true sets the shared ActionEvents.addressChanged flag
 * once and highlights the Set IP action.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

using VAEM.Source;

namespace VAEM.Controls
{
    internal class CPortBox : TextBox
    {
        //=======Attributes=================================================================
        private CWindow cWindow;

        private bool isChecked;
        /// <summary>
        /// True until the first TextChanged, so that setting the initial text does not count as an
        /// edit.
        /// </summary>
        private bool init;

        //=======Operations=================================================================
        public CPortBox(bool isChecked)
        {
            this.cWindow = CWindow.GetInstance();

            this.isChecked = isChecked;
            this.init = true;

            this.Font = PropertyHelper.FONT_NORMAL;
            this.Size = new Size(PropertyHelper.SIZE_CONTROL.Width / 2, PropertyHelper.SIZE_CONTROL.Height);

            this.Multiline = false;
            // Five digits cover the port range up to 65535, but larger numbers such as 99999 can
            // still be typed.
            this.MaxLength = 5;
            this.TextAlign = HorizontalAlignment.Center;

            this.ForeColor = PropertyHelper.COLOR_TEXT;
            this.BackColor = PropertyHelper.COLOR_BACKGROUND;
            this.BorderStyle = BorderStyle.FixedSingle;

            this.TextChanged += new EventHandler(OnTextChanged);
            this.KeyPress += new KeyPressEventHandler(OnKeyPressed);
        }

        public UInt16 GetValue()
        {
            // Parses as an int first, then narrows to UInt16. Text such as "70000" parses but
            // throws an OverflowException on narrowing, and empty text throws a FormatException
            // from int.Parse.
            return Convert.ToUInt16(int.Parse(this.Text));
        }

        //=======Events=====================================================================
        private void OnKeyPressed(object sender, KeyPressEventArgs eventArg)
        {
            if (!char.IsControl(eventArg.KeyChar) && !char.IsDigit(eventArg.KeyChar))
            {
                eventArg.Handled = true;
            }
        }

        private void OnTextChanged(object sender, EventArgs eventArg)
        {
            if (this.init)
            {
                this.init = false;
            }
            else if (this.isChecked && !ActionEvents.addressChanged)
            {
                ActionEvents.addressChanged = true;
                this.cWindow.HighlightSetIp(true);
            }
        }
    }
}
