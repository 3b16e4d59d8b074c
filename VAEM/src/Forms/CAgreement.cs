/*
 * Shows the licence agreement before the main window. The licence text is loaded from a file named
 * after the UI culture, and the agree check box stays disabled, with an explanatory tooltip, until
 * that text is scrolled to the bottom. Ticking the box enables OK. Any close then either records
 * acceptance in the saved Setup settings and shows the main window, or, with the box unticked,
 * closes the main window and exits. Controls live in static fields shared by the handlers, so a
 * second instance would overwrite them.
 */
using System.Drawing;
using System.Windows.Forms;
using VAEM.Controls;
using VAEM.Source;

namespace VAEM.Forms
{
    public class CAgreement : Form
    {
        private static CLabel labelVersion;
        private static CLabel labelAppName;
        private static CLabel labelAgreement;
        private static Control currentControl;
        private static CButton buttonOK;
        private static CToolTip tipAgree;
        private static CCheckBox checkAgree;
        private static CRichBox textBox;
        private static CPictureBox picDevice;
        private static CPictureBox picLogo;

        public CAgreement()
        {
            Load += LoadWindow;
            FormClosed += CloseWindow;
            MouseMove += OnMouseMove;
        }

        private void LoadWindow(object sender, System.EventArgs eventArg)
        {
            Size screensize = Screen.PrimaryScreen.Bounds.Size;

            Text = PropertyHelper.APPLICATION_NAME_SHORT;
            if (PropertyHelper.DEV_MODE)
            {
                Text += " ⦁ Dev Mode";
            }
            BackColor = PropertyHelper.COLOR_BACKGROUND;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            ShowIcon = false;
            // Three quarters of the main window's constant size, centred on the primary screen.
            Size = new Size(PropertyHelper.SIZE_WINDOW.Width / 4 * 3, PropertyHelper.SIZE_WINDOW.Height / 4 * 3);
            Location = new Point((screensize.Width - Width) / 2, (screensize.Height - Height) / 2);

            // currentControl holds the control whose tooltip OnMouseMove is showing, and null
            // means none; it is reset here because the field is static.
            currentControl = null;

            picLogo = new CPictureBox("Logo.png");
            picLogo.Location = new Point(ClientSize.Width - picLogo.Width - PropertyHelper.SPACE, PropertyHelper.SPACE);

            picDevice = new CPictureBox("Device.gif");
            picDevice.Location = new Point(PropertyHelper.SPACE, PropertyHelper.SPACE);

            labelAppName = new CLabel(PropertyHelper.APPLICATION_NAME, PropertyHelper.FONT_HEADING);
            labelVersion = new CLabel(PropertyHelper.LABEL_VERSION + " " + PropertyHelper.RELEASE_NUMBER, PropertyHelper.FONT_BOLD);
            // Places the application name beside the device picture at y = (picture height − name
            // height + version height)/2. For example, heights of 100, 30 and 20 give y = 45, and
            // the version line then sits directly below at 75.
            labelAppName.Location = new Point(picDevice.Width + PropertyHelper.SPACE * 2, (picDevice.Height - labelAppName.Height + labelVersion.Height) / 2);
            labelVersion.Location = new Point(labelAppName.Location.X, labelAppName.Location.Y + labelAppName.Height);

            buttonOK = new CButton(PropertyHelper.LABEL_OK, true);
            // OK stays disabled until the agreement box is ticked.
            buttonOK.Enabled = false;
            buttonOK.Location = new Point((ClientSize.Width - buttonOK.Width) / 2, ClientSize.Height - buttonOK.Height - PropertyHelper.SPACE);
            buttonOK.Click += (Sender, EventArgs) => OnButtonClick(Sender, EventArgs);

            checkAgree = new CCheckBox(false);
            // The box stays disabled until the licence text raises ScrolledToBottom.
            checkAgree.Enabled = false;
            checkAgree.Location = new Point(PropertyHelper.SPACE * 2, buttonOK.Location.Y - PropertyHelper.SPACE * 2);
            checkAgree.Click += OnCheckClick;
            tipAgree = new CToolTip(checkAgree, PropertyHelper.TIP_LICENSE_AGREEMENT);

            labelAgreement = new CLabel(PropertyHelper.LABEL_AGREE);
            labelAgreement.ForeColor = PropertyHelper.COLOR_INACTIVE;
            labelAgreement.Location = new Point(checkAgree.Location.X + checkAgree.Width + PropertyHelper.SPACE, checkAgree.Location.Y + checkAgree.Height / 2 - labelAgreement.Height / 2);

            // The path is relative to the working directory; for culture en-US it reads
            // en-US\License_en-US.txt.
            textBox = new CRichBox(System.Globalization.CultureInfo.CurrentUICulture.ToString() + "\\License_" + System.Globalization.CultureInfo.CurrentUICulture.ToString() + ".txt");
            // The text area fills the width less two spacings on each side, and the height left
            // after the picture, button, check box and seven spacings.
            textBox.Size = new Size(ClientSize.Width - PropertyHelper.SPACE * 4, ClientSize.Height - picDevice.Height - buttonOK.Height - checkAgree.Height - PropertyHelper.SPACE * 7);
            textBox.Location = new Point(PropertyHelper.SPACE * 2, picDevice.Height + PropertyHelper.SPACE * 2);
            textBox.ScrolledToBottom += OnScrolledToBottom;

            Controls.Add(buttonOK);
            Controls.Add(picLogo);
            Controls.Add(picDevice);
            Controls.Add(labelAppName);
            Controls.Add(labelVersion);
            Controls.Add(textBox);
            Controls.Add(checkAgree);
            Controls.Add(labelAgreement);

            Cursor = Cursors.Arrow;
        }

        /// <summary>
        /// Runs on every close, including the title-bar close button, so closing without agreeing
        /// always exits the application.
        /// </summary>
        private void CloseWindow(object sender, System.EventArgs eventArg)
        {
            if (checkAgree.Checked)
            {
                // Acceptance is persisted in the user settings and then the hidden main window is
                // shown.
                Properties.Setup.Default.ELA_ACCEPTED = true;
                Properties.Setup.Default.Save();
                CWindow.GetInstance().Visible = true;
            }
            else
            {
                CWindow.GetInstance().Close();
                System.Windows.Forms.Application.Exit();
            }
        }

        private void OnButtonClick(object sender, System.EventArgs eventArg)
        {
            Close();
        }

        private void OnCheckClick(object sender, System.EventArgs eventArg)
        {
            // Clears the shared edit flag, which the CCheckBox CheckedChanged handler may have set
            // for this same click.
            ActionEvents.valueChanged = false;

            if (checkAgree.Checked)
            {
                buttonOK.Enabled = true;
            }
            else
            {
                buttonOK.Enabled = false;
            }
        }

        private void OnScrolledToBottom(object sender, System.EventArgs eventArg)
        {
            // After the text is scrolled to the end, the hint tooltip is removed and the label
            // switches from the inactive colour to the normal text colour.
            tipAgree.RemoveAll();
            labelAgreement.ForeColor = PropertyHelper.COLOR_TEXT;
            checkAgree.Enabled = true;
        }

        private void OnMouseMove(object sender, MouseEventArgs eventArg)
        {
            // A disabled control receives no mouse events, so the form tracks the pointer itself
            // to show the hint over the disabled check box.
            Control child = GetChildAtPoint(eventArg.Location);
            if (child != null)
            {
                // currentControl stops the tip from being shown again on every move while the
                // pointer stays over the box.
                if (!child.Enabled && child.Equals(checkAgree) && currentControl == null)
                {
                    tipAgree.Show(PropertyHelper.TIP_LICENSE_AGREEMENT, checkAgree, child.PointToClient(Control.MousePosition));
                    currentControl = child;
                }
            }
            else
            {
                // Moving onto empty form area hides any shown tip and clears the guard.
                if (currentControl != null)
                {
                    tipAgree.Hide(currentControl);
                }

                currentControl = null;
            }
        }
    }
}
