/*
 * Builds the bar along the bottom of the main window, with three labels from left to right:
 * connection status, connection type and status word. Its size and place are taken from CWindow's
 * client area when it is built. SetStatusword and ChangedStatus share currentStatus and
 * changedStatus as a read-and-clear flag, which tells a poller whether the status word text
 * differs from the last one seen.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VAEM.Controls;

namespace VAEM
{
    internal class CStatusBar : Panel
    {
        #region CONTROLS

        CLabel cStatus;
        CLabel cStatusword;
        CLabel cConnectionType;

        string currentStatus;
        bool changedStatus;
        #endregion

        #region CONSTRUCTOR

        public CStatusBar()
        {
            this.cStatus = new CLabel(PropertyHelper.LABEL_STATUS + PropertyHelper.LABEL_NOT_CONNECTED);
            this.cStatusword = new CLabel(PropertyHelper.LABEL_STATUSWORD);
            this.cConnectionType = new CLabel(PropertyHelper.LABEL_CONNECTION_TYPE_COM);

            //
            // Status bar
            //
            this.BackColor = PropertyHelper.COLOR_MENU;
            // The bar is one label high plus SPACE, so each label centred with (Height - label
            // height) / 2 sits SPACE / 2 from the top and bottom edges.
            this.Size = new Size(CWindow.GetInstance().ClientSize.Width, this.cStatus.Height + PropertyHelper.SPACE);
            // Putting the top edge one bar height above the client height pins the bar to the
            // bottom of the window.
            this.Location = new Point(0, CWindow.GetInstance().ClientSize.Height - this.Height);

            // The width left after three gaps and the connection type is split 3:1 between status
            // and status word, e.g. 800 wide with a gap of 10 and a type 60 wide gives 531 and 177.
            this.cStatus.Width = (this.Width - (3 * PropertyHelper.SPACE) - cConnectionType.Width) / 4 * 3;
            this.cStatus.Location = new Point(PropertyHelper.SPACE, (this.Height - cStatus.Height) / 2);

            // cConnectionType keeps the width it had when created, and both width formulas read
            // that width.
            this.cConnectionType.Location = new Point(cStatus.Location.X + cStatus.Width + PropertyHelper.SPACE, (this.Height - cConnectionType.Height) / 2);
            this.cConnectionType.ForeColor = PropertyHelper.COLOR_INVERSE;
            this.cConnectionType.BackColor = PropertyHelper.COLOR_HIGHLIGHT;
            this.cConnectionType.TextAlign = ContentAlignment.MiddleCenter;

            this.cStatusword.Width = (this.Width - (3 * PropertyHelper.SPACE) - cConnectionType.Width) / 4; ;
            this.cStatusword.Location = new Point(cConnectionType.Location.X + cConnectionType.Width + PropertyHelper.SPACE, (this.Height - cStatusword.Height) / 2);

            // Hides the status word until a caller shows it; this also sets the connection type
            // text and shows that label only while Controller reports a connection.
            ShowStatusword(false);

            // currentStatus must not be null, because SetStatusword calls Equals on it;
            // changedStatus starts true, so the first ChangedStatus call returns true.
            changedStatus = true;
            currentStatus = "";

            //
            // Add controls to panel
            //
            this.Controls.Add(this.cStatus);
            this.Controls.Add(this.cConnectionType);
            this.Controls.Add(this.cStatusword);
        }
        #endregion

        #region METHODS

        /// <summary>
        /// Sets the string of the label cStatus.
        /// </summary>
        /// <param name="message">The string to set.</param>
        public void SetStatus(String message)
        {
            cStatus.Text = PropertyHelper.LABEL_STATUS + message;
            // Refresh repaints at once instead of waiting for the message loop, so the text shows
            // even while the caller keeps the UI thread busy.
            cStatus.Refresh();
        }

        /// <summary>
        /// Sets the string of the label cStatusword.
        /// </summary>
        /// <param name="message">The string to set.</param>
        public void SetStatusword(String message)
        {
            // A null message shows the bootloader label and leaves currentStatus and the change
            // flag as they were.
            if (message != null)
            {
                if (!currentStatus.Equals(message))
                {
                    currentStatus = message;
                    changedStatus = true;
                }
                cStatusword.Text = PropertyHelper.LABEL_STATUSWORD + message;
            }
            else
            {
                cStatusword.Text = PropertyHelper.LABEL_BOOTLOADER_MODE;
            }
            cStatusword.Refresh();
        }

        /// <summary>
        /// Returns true once per change: after SetStatusword("A") and then SetStatusword("B"), the
        /// first call returns true and the next returns false.
        /// </summary>
        public bool ChangedStatus()
        {
            if (changedStatus)
            {
                changedStatus = false;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Sets the statusword's label visibility.
        /// </summary>
        /// <param name="visible">Flag to set the visibility</param>
        public void ShowStatusword(bool visible)
        {
            // The type text follows Controller.IsTcp at call time, and the label's visibility
            // follows IsConnected whatever the argument is.
            if (Controller.IsTcp())
            {
                cConnectionType.Text = PropertyHelper.LABEL_CONNECTION_TYPE_IP;
            }
            else
            {
                cConnectionType.Text = PropertyHelper.LABEL_CONNECTION_TYPE_COM;
            }
            cConnectionType.Refresh();
            cStatusword.Visible = visible;
            cConnectionType.Visible = Controller.IsConnected();
        }

        #endregion
    }
}
