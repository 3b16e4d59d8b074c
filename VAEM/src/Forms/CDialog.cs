/*
 * Shows a small top-most prompt, centred over the main window, with PropertyHelper.MSG_IP_SET
 * beside an info picture and two choices. "Now" closes the prompt and then runs
 * ActionEvents.RestartDevice on a background thread with the argument true. "Later" only closes
 * the prompt.
 */
using System.Drawing;
using System.Windows.Forms;
using VAEM.Controls;
using VAEM.Source;

namespace VAEM.Forms
{
    public class CDialog : Form
    {
        private CLabel messageLabel;
        private CWindow cWindow;
        private CButton buttonNow;
        private CButton buttonLater;
        private CPictureBox picBox;

        public CDialog()
        {
            cWindow = CWindow.GetInstance();

            Load += LoadWindow;
        }

        private void LoadWindow(object sender, System.EventArgs eventArg)
        {
            BackColor = PropertyHelper.COLOR_BACKGROUND;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ShowIcon = false;
            MinimizeBox = false;
            MaximizeBox = false;
            // A third of the main window's constant width and a quarter of its height, centred on
            // the main window's current position and size.
            Size = new Size(PropertyHelper.SIZE_WINDOW.Width / 3, PropertyHelper.SIZE_WINDOW.Height / 4);
            Location = new Point(cWindow.Location.X + ((cWindow.Width - Width) / 2), cWindow.Location.Y + ((cWindow.Height - Height) / 2));

            buttonNow = new CButton(PropertyHelper.LABEL_RESTART_NOW, false);
            // Centres the button pair by subtracting both widths and a three-spacing gap from the
            // client width and halving the rest. For example, width 400, buttons 100 and SPACE 10
            // give x = (400 − 200 − 30)/2 = 85, and Later then starts at 85 + 100 + 30 = 215.
            buttonNow.Location = new Point((ClientSize.Width - buttonNow.Width * 2 - PropertyHelper.SPACE * 3) / 2, ClientSize.Height - buttonNow.Height - PropertyHelper.SPACE);
            buttonNow.Click += (Sender, EventArgs) => OnButtonNow(Sender, EventArgs);

            buttonLater = new CButton(PropertyHelper.LABEL_RESTART_LATER, false);
            buttonLater.Location = new Point(buttonNow.Location.X + buttonNow.Width + PropertyHelper.SPACE * 3, buttonNow.Location.Y);
            buttonLater.Click += (Sender, EventArgs) => OnButtonLater(Sender, EventArgs);

            picBox = new CPictureBox("Info.png");
            picBox.Location = new Point(PropertyHelper.SPACE * 2, 0);

            messageLabel = new CLabel(PropertyHelper.MSG_IP_SET);
            // The label fills the width right of the picture, keeps two spacings of margin on each
            // side and matches the picture's height, so MiddleLeft centres the text vertically
            // against the icon.
            messageLabel.Size = new System.Drawing.Size(ClientSize.Width - picBox.Width - PropertyHelper.SPACE * 4, picBox.Height);
            messageLabel.Location = new Point(ClientSize.Width - messageLabel.Width - PropertyHelper.SPACE * 2, 0);
            messageLabel.TextAlign = ContentAlignment.MiddleLeft;

            Controls.Add(picBox);
            Controls.Add(buttonNow);
            Controls.Add(buttonLater);
            Controls.Add(messageLabel);

            TopMost = true;
        }

        private void OnButtonNow(object sender, System.EventArgs eventArg)
        {
            Close();

            // A background thread keeps the UI thread free during the restart and does not keep
            // the process alive at exit.
            System.Threading.Thread restartThread = new System.Threading.Thread(ActionEvents.RestartDevice);
            restartThread.IsBackground = true;
            // true is passed as the thread's single object argument, which RestartDevice receives
            // as its parameter.
            restartThread.Start(true);
        }

        private void OnButtonLater(object sender, System.EventArgs eventArg)
        {
            Close();
        }
    }
}
