/*
 * A picture box that loads its image from a file and sizes itself to that image. When
 * PropertyHelper.SHOW_VALUES is set, it also shows an owner-drawn tooltip in the program's colours
 * and small font: OnPopup sizes the tooltip to its text, and OnDraw paints it.
 */
using System.Windows.Forms;
using System.Drawing;

namespace VAEM.Controls
{
    internal class CPictureBox : PictureBox
    {
        //=======Attributes=============================================================
        private ToolTip toolTip;
        /// <summary>
        /// Kept so that OnPopup can measure the same text the tooltip shows.
        /// </summary>
        private string toolTipText;

        //=======Operations=============================================================
        public CPictureBox(string file)
        {
            this.BackColor = Color.Transparent;
            // The control takes the image's size, so the layout depends on the pixel size of the
            // image file.
            SetImage(file);
        }

        /// <summary>
        /// The tooltip exists only when SHOW_VALUES is set; otherwise toolTip stays null.
        /// </summary>
        public CPictureBox(string file, string message) : this(file)
        {
            if (PropertyHelper.SHOW_VALUES)
            {
                this.toolTipText = message;
                this.toolTip = new ToolTip();
                // OwnerDraw makes the tooltip raise Draw, so its look comes from OnDraw and not
                // from the system style.
                this.toolTip.OwnerDraw = true;
                this.toolTip.UseAnimation = true;
                this.toolTip.AutoPopDelay = 500;
                this.toolTip.AutomaticDelay = 500;
                this.toolTip.SetToolTip(this, this.toolTipText);
                this.toolTip.Draw += new DrawToolTipEventHandler(OnDraw);
                this.toolTip.Popup += new PopupEventHandler(OnPopup);
            }
        }

        public void SetImage(string file)
        {
            // A path containing a directory separator after its first character is used as given;
            // any other name is resolved inside RESOURCE_PATH.
            if(file.IndexOf(System.IO.Path.DirectorySeparatorChar) > 0)
            {
                Image = Image.FromFile(file);
            }
            else
            {
                Image = Image.FromFile(PropertyHelper.RESOURCE_PATH + file);
            }
            // Matches the control to the image in pixels; for example, a 32×32 image gives a 32×32
            // control.
            Size = Image.Size;
        }

        //=======Events=================================================================
        private void OnPopup(object sender, PopupEventArgs eventArg)
        {
            // Sets the tooltip's size to the text measured in FONT_SMALL, the font OnDraw uses, so
            // the drawn text fits the box.
            eventArg.ToolTipSize = TextRenderer.MeasureText(this.toolTipText, PropertyHelper.FONT_SMALL);
        }

        private void OnDraw(object sender, DrawToolTipEventArgs eventArg)
        {
            // A new argument object is built because a DrawToolTipEventArgs takes its back colour,
            // fore colour and font only through its constructor; this one carries the menu colour,
            // the text colour and the small font.
            DrawToolTipEventArgs e = new DrawToolTipEventArgs(
                                                                eventArg.Graphics,
                                                                eventArg.AssociatedWindow,
                                                                eventArg.AssociatedControl,
                                                                eventArg.Bounds,
                                                                eventArg.ToolTipText,
                                                                PropertyHelper.COLOR_MENU,
                                                                PropertyHelper.COLOR_TEXT,
                                                                PropertyHelper.FONT_SMALL
                                                             );
            e.DrawBackground();
            e.DrawBorder();
            // TextBoxControl lays the text out as a text box would, which keeps the line breaks in
            // the tooltip text.
            e.DrawText(TextFormatFlags.TextBoxControl);
        }
    }
}
