/*
 * Shows a top-most prompt, centred on the main window, that asks whether to save changed values
 * and offers Save and Discard. Save calls ActionEvents.SaveSettings, while Discard only clears
 * ActionEvents.valueChanged. After either choice, if ActionEvents.isClosing is set the form
 * records closeWindowEvent = true; otherwise it disconnects the device. While isClosing is set,
 * closing the form copies closeWindowEvent into the main window's field of the same name.
 */
using System.Drawing;
using System.Windows.Forms;
using VAEM.Controls;
using VAEM.Source;

namespace VAEM.Forms
{
    public class CWarning : Form
    {
        /// <summary>
        /// Stays false unless Save or Discard runs during application close, so the main window
        /// receives false when the prompt is closed any other way.
        /// </summary>
        private bool closeWindowEvent = false;
        private CLabel messageLabel;
        private CWindow cWindow;
        private CButton buttonSave;
        private CButton buttonDiscard;
        private CPictureBox picBox;

        public CWarning()
        {
            cWindow = CWindow.GetInstance();

            Load += LoadWindow;
            FormClosing += ClosingWindow;
        }

        private void LoadWindow(object sender, System.EventArgs eventArg)
        {
            BackColor = PropertyHelper.COLOR_BACKGROUND;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            ShowIcon = false;
            MinimizeBox = false;
            MaximizeBox = false;
            Size = new Size(PropertyHelper.SIZE_WINDOW.Width / 3, PropertyHelper.SIZE_WINDOW.Height / 4);
            Location = new Point(cWindow.Location.X + ((cWindow.Width - Width) / 2), cWindow.Location.Y + ((cWindow.Height - Height) / 2));

            buttonSave = new CButton(PropertyHelper.LABEL_SAVE, true);
            buttonSave.Location = new Point((ClientSize.Width - buttonSave.Width * 2 - PropertyHelper.SPACE * 3) / 2, ClientSize.Height - buttonSave.Height - PropertyHelper.SPACE);
            buttonSave.Click += (Sender, EventArgs) => OnButtonSave(Sender, EventArgs);

            buttonDiscard = new CButton(PropertyHelper.LABEL_DISCARD, false);
            buttonDiscard.Location = new Point(buttonSave.Location.X + buttonSave.Width + PropertyHelper.SPACE * 3, buttonSave.Location.Y);
            buttonDiscard.Click += (Sender, EventArgs) => OnButtonDiscard(Sender, EventArgs);

            picBox = new CPictureBox("Info.png");
            picBox.Location = new Point(PropertyHelper.SPACE * 2, 0);

            messageLabel = new CLabel(PropertyHelper.MSG_SAVE_VALUES);
            messageLabel.Size = new System.Drawing.Size(ClientSize.Width - picBox.Width - PropertyHelper.SPACE * 4, picBox.Height);
            messageLabel.Location = new Point(ClientSize.Width - messageLabel.Width - PropertyHelper.SPACE * 2, 0);
            messageLabel.TextAlign = ContentAlignment.MiddleLeft;            

            Controls.Add(picBox);
            Controls.Add(buttonSave);
            Controls.Add(buttonDiscard);
            Controls.Add(messageLabel);

            TopMost = true;
        }        

        private void ClosingWindow(object sender, System.Windows.Forms.FormClosingEventArgs eventArg)
        {
            // The result reaches the main window only during application close; otherwise that
            // window's field is left untouched.
            if (ActionEvents.isClosing)
            {
                cWindow.closeWindowEvent = closeWindowEvent;
            }            
        }

        private void OnButtonSave(object sender, System.EventArgs eventArg)
        {
            // Settings are saved before the branch, so they are stored whether the application is
            // closing or only disconnecting.
            ActionEvents.SaveSettings();

            if (ActionEvents.isClosing)
            {
                // The flag must be set before Close(), because Close raises FormClosing and
                // ClosingWindow reads it there.
                closeWindowEvent = true;
            }
            else
            {
                ActionEvents.DisconnectDevice();
            }
             
            Close();
        }

        private void OnButtonDiscard(object sender, System.EventArgs eventArg)
        {
            // Clearing the edit flag is the only discard step, and no values are written.
            ActionEvents.valueChanged = false;

            if (ActionEvents.isClosing)
            {
                closeWindowEvent = true;
            }
            else
            {
                // When the application is not closing, either choice ends with the device
                // disconnected.
                ActionEvents.DisconnectDevice();
            }

            Close();
        }
    }
}
