/*
 * Provides a flat button styled from PropertyHelper whose border, text and background colours
 * switch between a highlighted and a normal scheme, both at construction and later through
 * Highlight.
 */
using System.Drawing;
using System.Windows.Forms;

namespace VAEM.Controls
{
    class CButton : Button
    {
        public CButton(string caption, bool isHighlighted) : base()
        {
            Text = caption;
            Font = PropertyHelper.FONT_NORMAL;
            Size = PropertyHelper.SIZE_CONTROL;
            FlatStyle = FlatStyle.Flat;
            TextAlign = ContentAlignment.MiddleCenter;
            FlatAppearance.BorderSize = 1;
            FlatAppearance.BorderColor = isHighlighted ? PropertyHelper.COLOR_HIGHLIGHT : PropertyHelper.COLOR_BORDER;
            ForeColor = isHighlighted ? PropertyHelper.COLOR_INVERSE : PropertyHelper.COLOR_TEXT;
            BackColor = isHighlighted ? PropertyHelper.COLOR_HIGHLIGHT : PropertyHelper.COLOR_NORMAL;
        }

        /// <summary>
        /// Uses the same colour choice as the constructor so a button can be toggled after it is
        /// created; keep the two in step if the colours change.
        /// </summary>
        public void Highlight(bool isHighlighted)
        {
            FlatAppearance.BorderColor = isHighlighted ? PropertyHelper.COLOR_HIGHLIGHT : PropertyHelper.COLOR_BORDER;
            ForeColor = isHighlighted ? PropertyHelper.COLOR_INVERSE : PropertyHelper.COLOR_TEXT;
            BackColor = isHighlighted ? PropertyHelper.COLOR_HIGHLIGHT : PropertyHelper.COLOR_NORMAL;
        }
    }
}
