/*
 * This is the program's main window, kept as one shared instance. On load it sizes itself, centres
 * itself on the primary screen and builds a menu bar, a status bar and a tab canvas. It shows
 * itself only once the agreement has been accepted. Other code updates the display through the
 * public methods, which pass each call to the tab canvas, the status bar or the menu bar's tab
 * control. The child controls are only created in the Load handler, so calling these methods
 * before Load runs would hit null fields. On close, the closing handler runs first and may cancel;
 * after that, the closed handler disconnects the device and saves settings.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VAEM.Objects;
using VAEM.Source;

namespace VAEM.Controls
{
    class CWindow : Form
    {
        #region Declaration

        /// <summary>
        /// Public so that code outside the window can stop a close: ClosingWindow cancels the close
        /// whenever this is false. It is read after any warning dialog has returned.
        /// </summary>
        public bool closeWindowEvent = true;

        /// <summary>
        /// These stay null until LoadWindow runs, because they are created there and not in the
        /// constructor.
        /// </summary>
        protected internal CMenuBar cMenuBar;
        protected internal CStatusBar cStatusBar;
        protected internal CTabCanvas cTabCanvas;

        private static CWindow instance;
        static VAEM.Forms.CWarning cWarning;

        #endregion



        #region Creation Events

        /// <summary>
        /// The constructor is private, so GetInstance is the only way to get a window. It only
        /// hooks up the handlers, and all layout waits for Load.
        /// </summary>
        private CWindow()
        {
            // Double buffering reduces flicker when the window repaints.
            DoubleBuffered = true;

            Load            += new EventHandler(LoadWindow);
            FormClosed      += new FormClosedEventHandler(CloseWindow);
            FormClosing     += new FormClosingEventHandler(ClosingWindow);
        }

        private void LoadWindow(Object sender, EventArgs eventArg)
        {
            // The window stays hidden while the controls are added and while the agreement dialog
            // may be open.
            Visible = false;

            Size screenSize = Screen.PrimaryScreen.Bounds.Size;

            Text = PropertyHelper.APPLICATION_NAME_SHORT;
            if (PropertyHelper.DEV_MODE)
                Text += " ⦁ Dev Mode";

            BackColor = PropertyHelper.COLOR_BACKGROUND;
            base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            ShowIcon = false;

            Size = PropertyHelper.SIZE_WINDOW;
            // If the stored version differs from this release number, the settings are reset. The
            // window size has already been read by this point.
            if (PropertyHelper.ACT_VERSION != PropertyHelper.RELEASE_NUMBER)
                PropertyHelper.ResetSettings();

            // The window is centred with integer division. For example, a 1920x1080 screen and an
            // 800x600 window give a location of (560, 240).
            Location = new Point(
                (screenSize.Width - Width) / 2,
                (screenSize.Height - Height) / 2);


            cMenuBar = new CMenuBar();
            cStatusBar = new CStatusBar();
            cTabCanvas = new CTabCanvas();

            Controls.Add(cMenuBar);
            Controls.Add(cStatusBar);
            Controls.Add(cTabCanvas);

            // If the agreement is already accepted, the window is shown at once. Otherwise the
            // modal agreement dialog runs first.
            if (Properties.Setup.Default.ELA_ACCEPTED)
            {
                Visible = true;
            }       
            else
            {
                VAEM.Forms.CAgreement cEla = new VAEM.Forms.CAgreement();
                cEla.ShowDialog();
                // Declining closes this window from inside the dialog's loop; under Mono the quit
                // message Application.Exit posts to it is then lost, so the program ends here.
                if (IsDisposed)
                    Environment.Exit(0);
            }
        }

        /// <summary>
        /// This runs after the close has gone ahead. It disconnects the device only if one is
        /// connected, repaints, blocks the UI thread for 300 ms and then saves the settings.
        /// </summary>
        private void CloseWindow(Object sender, EventArgs eventArg)
        {
            if (Controller.IsConnected())
                ActionEvents.DisconnectDevice();

            Refresh();
            System.Threading.Thread.Sleep(300);
            PropertyHelper.SaveSettings();
        }

        /// <summary>
        /// The isClosing flag is set before the warning dialog opens. ShowDialog blocks, so
        /// closeWindowEvent is checked only after the warning is gone, and the dialog's outcome can
        /// still cancel the close.
        /// </summary>
        private void ClosingWindow(Object sender, FormClosingEventArgs eventArg)
        {
            ActionEvents.isClosing = true;

            if (ActionEvents.valueChanged)
            {
                cWarning = new VAEM.Forms.CWarning();
                cWarning.ShowDialog();
            }

            if (!closeWindowEvent)
                eventArg.Cancel = true;
        }

        #endregion



        #region Instance

        /// <summary>
        /// The window is created on first use and returned unshown; showing it is left to Load and
        /// the agreement check.
        /// </summary>
        public static CWindow GetInstance()
        {
            if (instance == null)
            {
                instance = new CWindow();
            }
            return instance;
        }

        #endregion



        #region Status Bar

        public void UpdateStatus(string message)
        {
            cStatusBar.SetStatus(message);
        }

        public void ShowStatusword(bool isVisible)
        {
            cStatusBar.ShowStatusword(isVisible);
        }

        /// <summary>
        /// A null statusword gives a null string. The tab canvas is updated only when the status
        /// bar reports that its status changed.
        /// </summary>
        public void UpdateStatusword(Statusword statwrd)
        {
            string actStatus = statwrd?.ToString();

            cStatusBar.SetStatusword(actStatus);

            if (cStatusBar.ChangedStatus())
                cTabCanvas.UpdateStatusword(actStatus);
        }

        #endregion



        #region Tab Canvas

        public void UpdateChart(ushort[] data)
        {
            cTabCanvas.UpdateChart(data);
        }

        public void ResetChart()
        {
            cTabCanvas.ResetChart();
        }

        /// <summary>
        /// Connecting disables the menu tabs and switches the canvas to its connected state;
        /// ChangeToDisconnect reverses both steps.
        /// </summary>
        public void ChangeToConnect()
        {
            cMenuBar.cTabControl.DisableTabs();
            cTabCanvas.ChangeToConnect();
        }

        public void ChangeToDisconnect()
        {
            cMenuBar.cTabControl.EnableTabs();
            cTabCanvas.ChangeToDisconnect();
        }

        public void ChangeToFirmwareUpdate()
        {
            cMenuBar.cTabControl.FirmwareUpdateMode();
        }

        public void ChangeToEthernetMode()
        {
            cMenuBar.cTabControl.EthernetMode();
        }

        public void ChangeToRestartDeviceMode()
        {
            cMenuBar.cTabControl.RestartDeviceMode();
        }

        /// <summary>
        /// Bootloader mode sets the tab control's own mode and also puts the canvas in its
        /// disconnected state.
        /// </summary>
        public void ChangeToBootloaderMode()
        {
            cMenuBar.cTabControl.BootloaderMode();
            cTabCanvas.ChangeToDisconnect();
        }

        /// <summary>
        /// Only the tabs are re-enabled here; the canvas keeps its current state.
        /// </summary>
        public void ChangeToDefault()
        {
            cMenuBar.cTabControl.EnableTabs();
        }

        public void ChangeToStart()
        {
            cTabCanvas.ChangeToStart();
        }

        public void ChangeToStop()
        {
            cTabCanvas.ChangeToStop();
        }

        public void UpdateInfo()
        {
            cTabCanvas.UpdateInfo();
        }

        public void RefreshInfo()
        {
            cTabCanvas.RefreshInfo();
        }

        public void UpdateEthernet()
        {
            cTabCanvas.UpdateEthernet();
        }

        public void UpdateEthernetConnection()
        {
            cTabCanvas.UpdateEthernetConnection();
        }

        public void RefreshEthernet()
        {
            cTabCanvas.RefreshEthernet();
        }
        
        public void UpdateOperationMode(int mode)
        {
            cTabCanvas.UpdateOperationMode(mode);
        }

        public void UpdateErrorHandling(int state)
        {
            cTabCanvas.UpdateErrorHandling(state);
        }

        public void UpdateTraceValve()
        {
            cTabCanvas.UpdateTraceValve();
        }

        /// <summary>
        /// The download size, file path and count are passed straight to the canvas for the
        /// firmware update view.
        /// </summary>
        public void UpdateFirmwareDownloadSize(uint size)
        {
            cTabCanvas.UpdateFirmwareDownloadSize(size);
        }

        public void UpdateFirmwareFile(string filePath)
        {
            cTabCanvas.UpdateFirmwareFile(filePath);
        }

        public void UpdateFirmwareDownloadCount(uint count)
        {
            cTabCanvas.UpdateFirmwareDownloadCount(count);
        }

        /// <summary>
        /// The progress show, increment and reset calls go directly to the canvas.
        /// </summary>
        public void ProgressShow(bool isVisible)
        {
            cTabCanvas.ProgressShow(isVisible);
        }

        public void ProgressIncrement(uint value)
        {
            cTabCanvas.ProgressIncrement(value);
        }

        public void ProgressReset()
        {
            cTabCanvas.ProgressReset();
        }

        /// <summary>
        /// The highlight methods pass an on or off flag for the matching control on the canvas.
        /// </summary>
        public void HighlightSaveFlash(bool isHighlighted)
        {
            cTabCanvas.HighlightSaveFlash(isHighlighted);
        }

        public void HighlightSetIp(bool isHighlighted)
        {
            cTabCanvas.HighlightSetIp(isHighlighted);
        }

        public void HighlightResetError(bool isHighlighted)
        {
            cTabCanvas.HighlightResetError(isHighlighted);
        }

        public void EnableControls()
        {
            cTabCanvas.EnableControls();
        }
        #endregion
    }
}
