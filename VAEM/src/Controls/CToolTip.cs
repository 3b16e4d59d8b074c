/*
 * An owner-drawn tooltip bound at construction to one control and message, drawn in the app's menu
 * colours and small font. OnPopup sizes the box to the text measured in that font, and OnDraw then
 * paints it with custom arguments, since the default drawing would use system colours and the
 * system font.
 */
using System.Drawing;
using System.Windows.Forms;

namespace VAEM.Controls
{
    #region Class
    class CToolTip : ToolTip
    {
        #region Attribute
        Control control;
        string message;
        #endregion

        #region Method
        public CToolTip(Control control, string message)
        {
            this.control = control;
            this.message = message;
            // OwnerDraw has to be on for the Draw event to reach OnDraw.
            OwnerDraw = true;
            UseAnimation = true;
            AutoPopDelay = 500;
            AutomaticDelay = 500;
            SetToolTip(control, message);
            Draw += new DrawToolTipEventHandler(OnDraw);
            Popup += new PopupEventHandler(OnPopup);
        }
        #endregion

        #region EventHandler
        private void OnPopup(object sender, PopupEventArgs eventArg)
        {
            // Measured in FONT_SMALL so the box fits the font that OnDraw uses.
            eventArg.ToolTipSize = TextRenderer.MeasureText(GetToolTip(control), PropertyHelper.FONT_SMALL);
        }

        private void OnDraw(object sender, DrawToolTipEventArgs eventArg)
        {
            // A new argument object is built so the background, border and text use the app's
            // colours and FONT_SMALL in place of the defaults.
            DrawToolTipEventArgs args = new DrawToolTipEventArgs(
                eventArg.Graphics,
                eventArg.AssociatedWindow,
                eventArg.AssociatedControl,
                eventArg.Bounds,
                eventArg.ToolTipText,
                PropertyHelper.COLOR_MENU,
                PropertyHelper.COLOR_TEXT,
                PropertyHelper.FONT_SMALL);

            args.DrawBackground();
            args.DrawBorder();
            args.DrawText(TextFormatFlags.TextBoxControl);
        }
        #endregion
    }
    #endregion
}
