/*
 * Shows a top-most error box centred over the main window, with a message from the caller beside
 * an error picture and one highlighted OK button that closes it. The constructor only stores the
 * message; the controls are built when the form loads.
 */
using System.Drawing;
using System.Windows.Forms;
using VAEM.Controls;
using VAEM.Source;

namespace VAEM.Forms
{
    public class CError : Form
    {
        private string messageText;
        private CLabel messageLabel;
        private CButton buttonClose;
        private CPictureBox picBox;

        public CError(string message)
        {
            messageText = message;

            Load += LoadWindow;
        }

        private void LoadWindow(object sender, System.EventArgs eventArg)
        {
            CWindow window = CWindow.GetInstance();

            BackColor = PropertyHelper.COLOR_BACKGROUND;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ShowIcon = false;
            MinimizeBox = false;
            MaximizeBox = false;
            Size = new Size(PropertyHelper.SIZE_WINDOW.Width / 3, PropertyHelper.SIZE_WINDOW.Height / 4);
            // Size comes from the main window's constants, but the position uses its current
            // location and size, so the box centres on the main window even after it has moved.
            Location = new Point(window.Location.X + ((window.Width - Width) / 2), window.Location.Y + ((window.Height - Height) / 2));

            buttonClose = new CButton(PropertyHelper.LABEL_OK, true);
            buttonClose.Location = new Point((ClientSize.Width - buttonClose.Width) / 2, ClientSize.Height - buttonClose.Height - PropertyHelper.SPACE);
            buttonClose.Click += (Sender, EventArgs) => OnButtonClose(Sender, EventArgs);

            picBox = new CPictureBox("Error.png");
            picBox.Location = new Point(PropertyHelper.SPACE * 2, 0);

            // CLabel doubles any '&' so it displays literally, and the label is then resized to
            // fill the space right of the icon at the icon's height.
            messageLabel = new CLabel(messageText);
            messageLabel.Size = new System.Drawing.Size(ClientSize.Width - picBox.Width - PropertyHelper.SPACE * 4, picBox.Height);
            messageLabel.Location = new Point(ClientSize.Width - messageLabel.Width - PropertyHelper.SPACE * 2, 0);
            messageLabel.TextAlign = ContentAlignment.MiddleLeft;

            Controls.Add(picBox);
            Controls.Add(buttonClose);
            Controls.Add(messageLabel);

            // TopMost keeps the box above other windows, the main window included.
            TopMost = true;
        }

        private void OnButtonClose(object sender, System.EventArgs eventArg)
        {
            Close();
        }
    }
}
