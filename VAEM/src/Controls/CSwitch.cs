/*
 * A flat button that switches between two captions and can be shown highlighted. SwitchOn shows
 * caption2 and SwitchOff shows caption1. Each changes the text and repaints only when the state
 * actually changes. Highlight applies the same pair of colours the constructor picks.
 */
using System.Windows.Forms;
using System.Drawing;

namespace VAEM.Controls
{
    internal class CSwitch : Button
    {
        //=======Attributes=============================================================
        private bool active = false;
        private readonly string caption1;
        private readonly string caption2;

        //=======Operations=============================================================
        public CSwitch(string caption1, string caption2, bool isHighlighted)
        {
            this.caption1 = caption1;
            this.caption2 = caption2;
            this.Text = this.caption1;
            this.Font = PropertyHelper.FONT_NORMAL;
            this.Size = PropertyHelper.SIZE_CONTROL;

            this.FlatStyle = FlatStyle.Flat;
            // A flat button with no border, so only the background colour marks it out.
            this.FlatAppearance.BorderSize = 0;

            this.TextAlign = ContentAlignment.MiddleCenter;
            this.ForeColor = (isHighlighted ? PropertyHelper.COLOR_INVERSE : PropertyHelper.COLOR_TEXT);
            this.BackColor = (isHighlighted ? PropertyHelper.COLOR_HIGHLIGHT : PropertyHelper.COLOR_NORMAL);
        }

        public void Highlight(bool isHighlighted)
        {
            // The colours must stay in step with the constructor so that a highlighted switch
            // looks the same whichever way the highlight was set.
            this.ForeColor = (isHighlighted ? PropertyHelper.COLOR_INVERSE : PropertyHelper.COLOR_TEXT);
            this.BackColor = (isHighlighted ? PropertyHelper.COLOR_HIGHLIGHT : PropertyHelper.COLOR_NORMAL);
        }

        public void SwitchOn()
        {
            // Repeated calls do nothing, so the text is replaced and the control repainted only
            // when the state changes.
            if (!this.active)
            {
                this.active = true;
                this.Text = this.caption2;
                // Refresh repaints right away, so the new caption shows even before the message
                // loop runs again.
                this.Refresh();
            }
        }

        public void SwitchOff()
        {
            if (this.active)
            {
                this.active = false;
                this.Text = this.caption1;
                this.Refresh();
            }
        }
    }
}
