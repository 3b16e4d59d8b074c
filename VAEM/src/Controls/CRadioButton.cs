/*
 * A radio button that sizes itself to its caption and uses the program's normal font and text
 * colour on a transparent background.
 */
using System.Windows.Forms;
using System.Drawing;

namespace VAEM.Controls
{
    internal class CRadioButton : RadioButton
    {
        //=======Operations=============================================================
        public CRadioButton(string caption)
        {
            this.Text = caption;
            this.Font = PropertyHelper.FONT_NORMAL;
            this.AutoSize = true;
            this.ForeColor = PropertyHelper.COLOR_TEXT;
            this.BackColor = Color.Transparent;
        }
    }
}
