/*
 * Provides a transparent label that sizes itself to its text in its font and doubles every '&', so
 * the character shows literally instead of marking a mnemonic.
 */
using System.Drawing;
using System.Windows.Forms;

namespace VAEM.Controls
{
    class CLabel : Label
    {
        public CLabel(string message, System.Drawing.Font font)
        {
            if (message.Contains("&"))
            {
                message = message.Replace("&", "&&");
            }
            Text = message;
            Font = font;
            Size = TextRenderer.MeasureText(Text, Font);
            ForeColor = PropertyHelper.COLOR_TEXT;
            BackColor = Color.Transparent;
        }

        public CLabel(string message) : this(message, PropertyHelper.FONT_NORMAL)
        {
        }

        /// <summary>
        /// This overload shows an integer in the heading font.
        /// </summary>
        public CLabel(int message) : this(message.ToString(), PropertyHelper.FONT_HEADING)
        {
        }

        public void SetText(string message)
        {
            if (message.Contains("&"))
            {
                message = message.Replace("&", "&&");
            }

            Text = message;
            // Size is measured again after each text change, so the label grows or shrinks with
            // its text.
            Size = TextRenderer.MeasureText(Text, Font);
            Refresh();
        }
    }
}
