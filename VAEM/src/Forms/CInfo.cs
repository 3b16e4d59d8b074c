/*
 * Shows a top-most information box centred over the main window, with a message from the caller
 * beside an info picture and one highlighted OK button that closes it. The constructor only stores
 * the message; the layout is built in the Load handler.
 */
using System.Drawing;
using System.Windows.Forms;
using VAEM.Controls;
using VAEM.Source;

namespace VAEM.Forms
{
    public class CInfo : Form
    {
        private string messageText;
        private CLabel messageLabel;
        private CButton buttonClose;
        private CPictureBox picBox;

        public CInfo(string message)
        {
            messageText = message;

            Load += LoadWindow;
        }

        private void LoadWindow(object sender, System.EventArgs eventArg)
        {
            CWindow cWindow = CWindow.GetInstance();

            BackColor = PropertyHelper.COLOR_BACKGROUND;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ShowIcon = false;
            MinimizeBox = false;
            MaximizeBox = false;
            Size = new Size(PropertyHelper.SIZE_WINDOW.Width / 3, PropertyHelper.SIZE_WINDOW.Height / 4);
            // Centring uses the main window's current location and size, so the box follows the
            // main window wherever it has been moved.
            Location = new Point(cWindow.Location.X + ((cWindow.Width - Width) / 2), cWindow.Location.Y + ((cWindow.Height - Height) / 2));

            buttonClose = new CButton(PropertyHelper.LABEL_OK, true);
            buttonClose.Location = new Point((ClientSize.Width - buttonClose.Width) / 2, ClientSize.Height - buttonClose.Height - PropertyHelper.SPACE);
            buttonClose.Click += (Sender, EventArgs) => OnButtonClose(Sender, EventArgs);

            picBox = new CPictureBox("Info.png");
            picBox.Location = new Point(PropertyHelper.SPACE * 2, 0);

            messageLabel = new CLabel(messageText);
            // The label takes the width right of the picture, less two spacings on each side, and
            // the picture's height, so MiddleLeft lines the text up with the icon.
            messageLabel.Size = new System.Drawing.Size(ClientSize.Width - picBox.Width - PropertyHelper.SPACE * 4, picBox.Height);
            messageLabel.Location = new Point(ClientSize.Width - messageLabel.Width - PropertyHelper.SPACE * 2, 0);
            messageLabel.TextAlign = ContentAlignment.MiddleLeft;

            Controls.Add(picBox);
            Controls.Add(buttonClose);
            Controls.Add(messageLabel);

            // TopMost keeps the box in front of the main window until OK is pressed.
            TopMost = true;
        }

        private void OnButtonClose(object sender, System.EventArgs eventArg)
        {
            Close();
        }
    }
}
