/*
 * Routes the main window's user actions to Controller calls and mirrors the device's state back
 * into the single CWindow instance, over either a COM port or TCP. Connecting retries a few times,
 * initializes the valves, fills their text boxes from the device and starts a background thread.
 * That thread polls the statusword about every 200 ms and hands each result to the window through
 * Invoke; clearing isRunning stops it. Parameters go to the device from the text boxes through
 * WriteFlash and are kept by SaveFlash, and valueChanged tracks edits not yet saved. Firmware
 * updates and restarts run off the UI thread and pause polling, either through isUpdating or by
 * stopping the poller.
 */
using System;
using System.Net;
using System.Configuration;
using System.Threading;
using System.Windows.Forms;
using VAEM.Controls;
using VAEM.Forms;
using VAEM.Objects;

namespace VAEM.Source
{
    internal static class ActionEvents
    {
        /// <summary>
        /// The window instance is taken once, when the class is first used. Every method here
        /// updates this same window, and the worker threads below reach it only through Invoke.
        /// </summary>
        private static CWindow cWindow = CWindow.GetInstance();
        /// <summary>
        /// Each dialog field holds the last dialog of its kind. A new instance is created for every
        /// showing, and these fields are only assigned and shown.
        /// </summary>
        private static CWarning cWarning = null;
        private static CDialog cDialog = null;
        private static CError cError = null;
        private static CInfo cInfo = null;

        /// <summary>
        /// The statusword polling thread. A new Thread is created for each connect or restart. It
        /// is stopped by clearing isRunning and waiting, with no join, and the reference is then
        /// dropped.
        /// </summary>
        private static Thread statuswordUpdater = null;

        /// <summary>
        /// Flags shared between the UI thread and the worker threads. addressChanged is cleared on
        /// connect and after SetNewIp. valueChanged marks edits not yet saved to flash; while it is
        /// set, SwitchConnect shows a warning instead of disconnecting.
        /// </summary>
        public static bool addressChanged = false;
        public static bool valueChanged = false;
        public static bool isConnecting = false;
        /// <summary>
        /// Set for the whole firmware update. While it is set, the poller blanks the statusword
        /// display instead of querying the device, and FirmwareDownloadCount keeps reporting
        /// progress.
        /// </summary>
        private static bool isUpdating = false;
        /// <summary>
        /// Set when the connected device reports bootloader mode. The poller skips statusword
        /// queries while it is set, and a firmware update started in this state fills the valve
        /// view when it ends.
        /// </summary>
        public static bool isBootloader = false;
        /// <summary>
        /// isStopped is set when polling gives up after repeated failures, and it is cleared on
        /// each connect. isClosing makes polling failures be ignored instead of counted.
        /// </summary>
        public static bool isStopped = false;
        public static bool isLoading = false;
        public static bool isClosing = false;


        /// <summary>
        /// isRunning keeps the polling loop alive. UpdateStatusword sets it on entry;
        /// DisconnectDevice, RestartDevice and a failed firmware download clear it. isError records
        /// that the current device error has already been reported, so the error dialog opens once
        /// per error and not once per poll.
        /// </summary>
        public static bool isRunning = false;
        public static bool isError = false;

        //==============================================================================================================
        //  Communication
        //==============================================================================================================

        public static bool IsActive(int id)
        {
            return Controller.IsValveConnected(id);
        }

        /// <summary>
        /// Toggles the COM connection. With no device connected it connects. Otherwise it
        /// disconnects, but if there are unsaved edits it only shows the warning dialog and leaves
        /// the connection alone.
        /// </summary>
        public static void SwitchConnect(String portName)
        {
            // check, if not connected
            if (!Controller.IsConnected())
            {
                ConnectDevice(portName);
            }
            else
            {
                if (valueChanged)
                {
                    cWarning = new CWarning();
                    cWarning.ShowDialog();
                }
                else
                {
                    DisconnectDevice();
                }
            }
        }

        /// <summary>
        /// Same toggle as the COM overload, for a TCP address and port.
        /// </summary>
        public static void SwitchConnect(IPAddress ipAddress, int portNumber)
        {
            // check, if not connected
            if (!Controller.IsConnected())
            {
                ConnectDevice(ipAddress, portNumber);
            }
            else
            {
                if (valueChanged)
                {
                    cWarning = new CWarning();
                    cWarning.ShowDialog();
                }
                else
                {
                    DisconnectDevice();
                }
            }
        }

        /// <summary>
        /// Connects over the named COM port and fills the window. Three attempts at most, each
        /// followed by a 200 ms wait before the connection is checked, so a connect that fails
        /// takes about 600 ms plus the time of the calls. A device in bootloader mode gets only the
        /// info, Ethernet and statusword displays. Otherwise the valves are initialized and their
        /// text boxes filled before polling starts.
        /// </summary>
        public static void ConnectDevice(String portName)
        {
            // While this is set, SelectOperationMode and SelectErrorHandling send nothing to the
            // device and leave valueChanged alone, including during the selector updates made
            // below.
            isConnecting = true;

            // A new connection starts with no lost-connection state, no reported error and no
            // pending address change.
            isStopped = false;
            isError = false;

            addressChanged = false;

            Cursor.Current = Cursors.WaitCursor;
            cWindow.UpdateStatus(PropertyHelper.LABEL_CONNECTING);

            // start observer thread for statusword update
            statuswordUpdater = new Thread(UpdateStatusword);
            // The thread is only created here. It is started once the connection is confirmed, so
            // polling never begins against a device that did not answer.
            statuswordUpdater.IsBackground = true;

            // make connection
            Int32 attempt = 0;
            // Runs attempts 0, 1 and 2, leaving early as soon as IsConnected reports true after a
            // Connect.
            while (attempt < 3)
            {
                Controller.Connect(portName);
                Thread.Sleep(200);
                if (Controller.IsConnected())
                {
                    break;
                }
                attempt++;
            }

            if (Controller.IsConnected())
            {
                // In bootloader mode the valves are neither initialized nor read and the controls
                // are not enabled. The window switches to its bootloader layout instead.
                if (Controller.IsBootloaderMode())
                {
                    isBootloader = true;
                    statuswordUpdater.Start();

                    cWindow.ResetChart();

                    cWindow.UpdateInfo();
                    cWindow.UpdateEthernet();
                    cWindow.UpdateStatus(PropertyHelper.LABEL_CONNECTED);
                    cWindow.ShowStatusword(true);

                    cWindow.ChangeToBootloaderMode();
                }
                else
                {
                    isBootloader = false;
                    // Valve initialization and the parameter read into the text boxes both finish
                    // before the poller starts.
                    CheckValves();
                    ReadFlash();
                    statuswordUpdater.Start();

                    cWindow.ResetChart();

                    cWindow.UpdateInfo();
                    cWindow.UpdateEthernet();
                    cWindow.UpdateTraceValve();
                    cWindow.UpdateOperationMode(Controller.GetOperationMode());
                    cWindow.UpdateErrorHandling(Controller.GetErrorHandling());
                    cWindow.UpdateStatus(PropertyHelper.LABEL_CONNECTED);
                    cWindow.ShowStatusword(true);
                    
                    // The freshly read values match the device, so the save-flash highlight is
                    // cleared.
                    cWindow.HighlightSaveFlash(false);
                    cWindow.EnableControls();
                    
                    cWindow.ChangeToDisconnect();
                }
            }
            else
            {
                // No device answered after three attempts. The status shows not connected and an
                // info dialog opens; the thread created above is not started.
                cWindow.UpdateStatus(PropertyHelper.LABEL_NOT_CONNECTED);
                cInfo = new CInfo(PropertyHelper.MSG_NO_COM_DEVICE_FOUND);
                cInfo.ShowDialog();
            }
            // Cleared on both outcomes, after all the window updates, so selector changes made by
            // the user from now on count as edits.
            isConnecting = false;
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// TCP version of the COM connect. It follows the same flow with a 400 ms wait per attempt,
        /// about 1.2 s for three failures. It has no bootloader branch, so a device reached over
        /// TCP is handled in normal mode.
        /// </summary>
        public static void ConnectDevice(IPAddress ipAddress, int portNumber)
        {
            isConnecting = true;

            isStopped = false;
            isError = false;

            addressChanged = false;

            Cursor.Current = Cursors.WaitCursor;
            cWindow.UpdateStatus(PropertyHelper.LABEL_CONNECTING);

            // start observer thread for statusword update
            statuswordUpdater = new Thread(UpdateStatusword);
            statuswordUpdater.IsBackground = true;

            // make connection
            Int32 attempt = 0;
            while (attempt < 3)
            {
                Controller.Connect(ipAddress, portNumber);
                Thread.Sleep(400);
                if (Controller.IsConnected())
                {
                    break;
                }
                attempt++;
            }

            if (Controller.IsConnected())
            {
                isBootloader = false;
                CheckValves();
                ReadFlash();
                statuswordUpdater.Start();

                cWindow.ResetChart();

                cWindow.UpdateInfo();
                cWindow.UpdateEthernet();
                cWindow.UpdateTraceValve();
                cWindow.UpdateOperationMode(Controller.GetOperationMode());
                cWindow.UpdateErrorHandling(Controller.GetErrorHandling());
                cWindow.UpdateStatus(PropertyHelper.LABEL_CONNECTED);
                cWindow.ShowStatusword(true);
                
                cWindow.HighlightSaveFlash(false);
                cWindow.EnableControls();
                
                cWindow.ChangeToDisconnect();
            }
            else
            {
                cWindow.UpdateStatus(PropertyHelper.LABEL_NOT_CONNECTED);
                cInfo = new CInfo(PropertyHelper.MSG_NO_TCP_DEVICE_FOUND);
                cInfo.ShowDialog();
            }
            isConnecting = false;
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Stops polling, disconnects and returns the window to its unconnected state. Clearing
        /// isRunning and then waiting 300 ms gives the poller, which sleeps 200 ms per pass, time
        /// to see the flag and leave its loop before the connection closes. If the controller still
        /// reports a connection after Disconnect, only the status label is set back to connected.
        /// </summary>
        public static void DisconnectDevice()
        {
            Cursor.Current = Cursors.WaitCursor;
            // valueChanged is saved here and restored at the end, so the window updates below
            // cannot change it. A caller that wants it cleared clears it before calling, as the
            // poller does after a lost connection.
            Boolean tmpChanged = valueChanged;

            cWindow.UpdateStatus(PropertyHelper.LABEL_DISCONNECTING);

            isRunning = false;
            Thread.Sleep(300);
            statuswordUpdater = null;

            Controller.Disconnect();
            if (!Controller.IsConnected())
            {
                // Every valve is reset before the window is refreshed for the closed connection.
                ResetValves();

                cWindow.ResetChart();

                cWindow.UpdateInfo();
                cWindow.UpdateEthernet();
                cWindow.UpdateStatus(PropertyHelper.LABEL_NOT_CONNECTED);
                cWindow.ShowStatusword(false);
                cWindow.UpdateStatusword(null);

                cWindow.HighlightSaveFlash(false);
                cWindow.EnableControls();

                cWindow.ChangeToConnect();
            }
            else
            {
                cWindow.UpdateStatus(PropertyHelper.LABEL_CONNECTED);
            }
            valueChanged = tmpChanged;
            Cursor.Current = Cursors.Default;
        }

        /// <summary>
        /// Writes a new IP address, TCP port and TCP timeout to the device and then saves flash.
        /// This happens only while connected and with addressChanged set; otherwise the method does
        /// nothing. The confirmation dialog opens only after the status is back to connected and
        /// the cursor is restored.
        /// </summary>
        public static void SetNewIp(UInt16 timeout, UInt16 portNumber, IPAddress ipAddress)
        {
            if (Controller.IsConnected() && addressChanged)
            {
                Cursor.Current = Cursors.WaitCursor;
                cWindow.UpdateStatus(PropertyHelper.LABEL_SAVING_FLASH);

                Controller.SetDeviceIpSoll((UInt32)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(ipAddress.GetAddressBytes(), 0)));
                Controller.SetTcpPortSoll(portNumber);
                Controller.SetTcpTimeoutSoll(timeout);
                SaveFlash();

                cWindow.HighlightSetIp(false);

                // Cleared only after the save, so an exception from the calls above leaves the
                // address still marked as changed.
                addressChanged = false;
                cWindow.UpdateStatus(PropertyHelper.LABEL_CONNECTED);
                Cursor.Current = Cursors.Default;

                cDialog = new CDialog();
                cDialog.ShowDialog();
            }
        }

        //==============================================================================================================
        //  Flash Control
        //==============================================================================================================

        public static void ReadFlash()
        {
            // Copies seven parameters of every valve from the device into that valve's text boxes
            // as decimal text. Because it writes to controls, FirmwareUpdate calls it through
            // cWindow.Invoke.
            foreach (Valve valve in Controller.GetAllValves())
            {
                valve.cValve.cRatedVoltage.Text = Controller.GetRatedVoltage(valve.ID).ToString();
                valve.cValve.cInrushCurrent.Text = Controller.GetInrushCurrent(valve.ID).ToString();
                valve.cValve.cHoldingCurrent.Text = Controller.GetHoldingCurrent(valve.ID).ToString();
                valve.cValve.cTau.Text = Controller.GetTau(valve.ID).ToString();
                valve.cValve.cInrushTime.Text = Controller.GetInrushTime(valve.ID).ToString();
                valve.cValve.cActuationTime.Text = Controller.GetActuationTime(valve.ID).ToString();
                valve.cValve.cStartDelayTime.Text = Controller.GetDelayTime(valve.ID).ToString();
            }
        }
        /// <summary>
        /// Reverse of ReadFlash: parses each valve's text boxes and sends the values to the device.
        /// Voltage and the two currents must fit a UInt16 (0 to 65535); tau and the three times
        /// must fit a UInt32. Text that is not a number throws FormatException, and a number out of
        /// range, including a negative one, throws OverflowException. Valves before the failing box
        /// have already been sent, and nothing is saved to flash here.
        /// </summary>
        public static void WriteFlash()
        {
            foreach (Valve valve in Controller.GetAllValves())
            {
                Controller.SetRatedVoltage(valve.ID, Convert.ToUInt16(valve.cValve.cRatedVoltage.Text));
                Controller.SetInrushCurrent(valve.ID, Convert.ToUInt16(valve.cValve.cInrushCurrent.Text));
                Controller.SetHoldingCurrent(valve.ID, Convert.ToUInt16(valve.cValve.cHoldingCurrent.Text));
                Controller.SetTau(valve.ID, Convert.ToUInt32(valve.cValve.cTau.Text));
                Controller.SetInrushTime(valve.ID, Convert.ToUInt32(valve.cValve.cInrushTime.Text));
                Controller.SetActuationTime(valve.ID, Convert.ToUInt32(valve.cValve.cActuationTime.Text));
                Controller.SetDelayTime(valve.ID, Convert.ToUInt32(valve.cValve.cStartDelayTime.Text));
            }
        }
        /// <summary>
        /// Tells the device to store its parameters, then waits 500 ms on the calling thread.
        /// Called from the UI thread, the window is blocked for that time.
        /// </summary>
        public static void SaveFlash()
        {
            Controller.SaveFlash();
            Thread.Sleep(500);
        }

        //==============================================================================================================
        //  Control Command
        //==============================================================================================================

        public static UInt64 ReadObject(UInt16 datatype, UInt16 index, Byte subindex)
        {
            // datatype is a width in bits. 8, 16, 32 or 64 selects the matching read, widened to
            // UInt64. Any other width reads nothing and returns 0, so a 0 result can also mean an
            // unsupported width.
            UInt64 value;
            switch (datatype)
            {
                case 8:
                    value = Controller.GetValueUInt08(index, subindex); break;
                case 16:
                    value = Controller.GetValueUInt16(index, subindex); break;
                case 32:
                    value = Controller.GetValueUInt32(index, subindex); break;
                case 64:
                    value = Controller.GetValueUInt64(index, subindex); break;
                default:
                    value = 0; break;
            }
            return value;
        }

        /// <summary>
        /// Writes value at the width given in bits. The Convert calls throw OverflowException when
        /// the value does not fit, for example 300 with datatype 8. An unsupported width writes
        /// nothing and reports nothing.
        /// </summary>
        public static void WriteObject(UInt16 datatype, UInt16 index, Byte subindex, UInt64 value)
        {
            switch (datatype)
            {
                case 8:
                    Controller.SetValueUInt08(index, subindex, Convert.ToByte(value)); break;
                case 16:
                    Controller.SetValueUInt16(index, subindex, Convert.ToUInt16(value)); break;
                case 32:
                    Controller.SetValueUInt32(index, subindex, Convert.ToUInt32(value)); break;
                case 64:
                    Controller.SetValueUInt64(index, subindex, Convert.ToUInt64(value)); break;
                default:
                    break;

            }
        }

        public static void StartValves()
        {
            Controller.StartValves();
        }

        public static void StopValves()
        {
            Controller.StopValves();
        }

        /// <summary>
        /// Calls Reset on every valve the controller lists. Used after a disconnect and after a
        /// failed firmware download.
        /// </summary>
        public static void ResetValves()
        {
            foreach (Valve valve in Controller.GetAllValves())
            {
                valve.Reset();
            }
        }

        /// <summary>
        /// Calls Init on every valve. On connect, refresh and default reset it runs before
        /// ReadFlash; LoadData runs it after ReadFlash.
        /// </summary>
        public static void CheckValves()
        {
            foreach (Valve valve in Controller.GetAllValves())
            {
                valve.Init();
            }
        }

        /// <summary>
        /// Sends the chosen mode at once but does not save it. The first change since the last save
        /// sets valueChanged and lights the save-flash highlight; later changes leave both as they
        /// are. During a connect nothing is sent, but the controls are refreshed in every case.
        /// </summary>
        public static void SelectOperationMode(Int32 mode)
        {
            if(!isConnecting)
            {
                Controller.SetOperationMode(mode);
                if(!valueChanged)
                {
                    valueChanged = true;
                    cWindow.HighlightSaveFlash(true);
                }
            }
            cWindow.EnableControls();
        }   

        /// <summary>
        /// Works like SelectOperationMode for the error-handling state, except that the controls
        /// are not refreshed.
        /// </summary>
        public static void SelectErrorHandling(Int32 state)
        {
            if (!isConnecting)
            {
                Controller.SetErrorHandling(state);
                if (!valueChanged)
                {
                    valueChanged = true;
                    cWindow.HighlightSaveFlash(true);
                }
            }
        }

        //==============================================================================================================
        //  File-/Firmware-Update
        //==============================================================================================================

        public static void LoadFirmware()
        {
            // Asks for a firmware file and passes its path to FirmwareUpdate on a background
            // thread, then returns at once. Cancelling the dialog does nothing. In DEV_MODE a
            // bootloader filter is offered as a second choice.
            Thread tFirmware = null;
            OpenFileDialog tDialog = new OpenFileDialog();
            if(PropertyHelper.DEV_MODE)
            {
                tDialog.Filter = PropertyHelper.FILTER_FIRMWARE + "|" + PropertyHelper.FILTER_BOOTLOADER;
            }
            else
            {
                tDialog.Filter = PropertyHelper.FILTER_FIRMWARE;
            }
            if (tDialog.ShowDialog() == DialogResult.OK)
            {
                tFirmware = new Thread(FirmwareUpdate);
                tFirmware.IsBackground = true;
                tFirmware.Start(tDialog.FileName);
            }           
        }

        /// <summary>
        /// Loads a data file into the controller, then refreshes the valve text boxes, the valves
        /// and both selectors. Any exception in these steps shows the invalid-file error and skips
        /// the refreshes after the failing step. The status is set to connected either way, and
        /// valueChanged is not touched.
        /// </summary>
        public static void LoadData()
        {
            OpenFileDialog tDialog = new OpenFileDialog();
            tDialog.Filter = PropertyHelper.FILTER_DATA;
            if (tDialog.ShowDialog() == DialogResult.OK)
            {
                Cursor.Current = Cursors.WaitCursor;
                cWindow.UpdateStatus(PropertyHelper.LABEL_LOADING_DATA);
                try
                {
                    Controller.LoadData(tDialog.FileName, false);
                    ReadFlash();
                    CheckValves();
                    cWindow.UpdateOperationMode(Controller.GetOperationMode());
                    cWindow.UpdateErrorHandling(Controller.GetErrorHandling());
                }
                catch
                {
                    cError = new CError(PropertyHelper.MSG_INVALID_FILE);
                    cError.ShowDialog();
                }
                cWindow.UpdateStatus(PropertyHelper.LABEL_CONNECTED);
                Cursor.Current = Cursors.Default;
            }
        }

        /// <summary>
        /// Saves the controller's data to a file whose default name comes from
        /// Utils.CreateFDFFilename(false); the firmware backup calls the same helper with true.
        /// Exceptions from the save are not caught here.
        /// </summary>
        public static void SaveData()
        {
            SaveFileDialog tDialog = new SaveFileDialog();
            tDialog.Filter = PropertyHelper.FILTER_DATA;
            tDialog.FileName = Utils.CreateFDFFilename(false);
            if (tDialog.ShowDialog() == DialogResult.OK)
            {
                Cursor.Current = Cursors.WaitCursor;
                cWindow.UpdateStatus(PropertyHelper.LABEL_SAVING_DATA);
                Controller.SaveData(tDialog.FileName, false);
                cWindow.UpdateStatus(PropertyHelper.LABEL_CONNECTED);
                Cursor.Current = Cursors.Default;
            }
        }

        //==============================================================================================================
        //  Reset Buttons
        //==============================================================================================================

        public static void RefreshData()
        {
            // Rereads everything from a connected device, which overwrites unsaved text-box edits.
            // valueChanged and the save highlight stay as they were. When not connected, nothing
            // happens.
            if (Controller.IsConnected())
            {
                Cursor.Current = Cursors.WaitCursor;
                cWindow.UpdateStatus(PropertyHelper.LABEL_REFRESHING);
                CheckValves();
                ReadFlash();
                cWindow.UpdateTraceValve();
                cWindow.UpdateChart(Controller.GetTraceData());
                cWindow.UpdateOperationMode(Controller.GetOperationMode());
                cWindow.UpdateErrorHandling(Controller.GetErrorHandling());
                cWindow.UpdateStatus(PropertyHelper.LABEL_CONNECTED);
                Cursor.Current = Cursors.Default;
            }
        }
        
        /// <summary>
        /// Clears the reset highlight first, then the device error, then reinitializes the valves.
        /// isError itself is cleared by the poller once a statusword with bit 4 set arrives.
        /// </summary>
        public static void ResetError()
        {
            cWindow.HighlightResetError(false);
            Controller.ResetError();
            CheckValves();
        }

        /// <summary>
        /// Loads the device defaults and rereads the valves and text boxes. The error-handling
        /// selector is not refreshed and valueChanged is not touched.
        /// </summary>
        public static void ResetSettings()
        {
            Cursor.Current = Cursors.WaitCursor;
            cWindow.UpdateStatus(PropertyHelper.LABEL_READING_DEFAULTS);
            Controller.LoadDefaults();
            CheckValves();
            ReadFlash();
            cWindow.EnableControls();
            cWindow.UpdateOperationMode(Controller.GetOperationMode());
            cWindow.UpdateStatus(PropertyHelper.LABEL_CONNECTED);
            Cursor.Current = Cursors.Default;
        }

        public static void SaveSettings()
        {
            // Writes only when something changed. WriteFlash pushes the text box values, and
            // SaveFlash then persists them. A box whose text does not convert shows the parameter
            // message, and nothing is saved to flash.
            if (valueChanged)
            {
                Cursor.Current = Cursors.WaitCursor;
                cWindow.UpdateStatus(PropertyHelper.LABEL_SAVING_FLASH);
                try
                {
                    WriteFlash();
                    SaveFlash();
                    // Cleared only after both calls succeed. A conversion error keeps the flag and
                    // the highlight, so the save can be tried again.
                    valueChanged = false;
                    cWindow.HighlightSaveFlash(false);
                }
                catch (Exception exception) when (exception is FormatException || exception is OverflowException)
                {
                    cError = new CError(PropertyHelper.MSG_PARAMETER_VALUE);
                    cError.ShowDialog();
                }
                cWindow.UpdateStatus(PropertyHelper.LABEL_CONNECTED);
                Cursor.Current = Cursors.Default;
            }
        }

        //==============================================================================================================
        //  Controls
        //==============================================================================================================

        public static void ActivateValve(Boolean active, Int32 id)
        {
            // Connects or disconnects one valve by ID, then refreshes the controls. valueChanged
            // is not set.
            Controller.ConnectValve(id, active);
            cWindow.EnableControls();
        }

        //==============================================================================================================
        //  Common Functions
        //==============================================================================================================

        public static void UpdateChart()
        {
            // Called from the poller thread when the busy bit falls. The 200 ms wait comes before
            // the trace is read. The read and the drawing both run on the UI thread inside Invoke,
            // and they are skipped if the connection is gone after the wait.
            Thread.Sleep(200);
            if (Controller.IsConnected())
            {
                cWindow.Invoke((MethodInvoker)(() =>
                {
                    cWindow.UpdateChart(Controller.GetTraceData());
                }));
            }
        }

        /// <summary>
        /// Restarts the device and reconnects. The argument is a boxed Boolean: true reconnects
        /// over TCP to the Soll address and port, false to the Ist ones, and over COM the current
        /// port is reused either way. Polling is stopped, the device restarted, and 10 s pass
        /// before at most three connect attempts. Whatever the outcome, the window returns to its
        /// default layout with a status that matches the connection.
        /// </summary>
        public static void RestartDevice(object ipChanged)
        {
            if (Controller.IsConnected())
            {
                cWindow.Invoke((MethodInvoker)(() =>
                {
                    cWindow.Cursor = Cursors.WaitCursor;
                }));
                // Unboxing throws InvalidCastException unless the argument is a Boolean.
                Boolean changed = (Boolean)ipChanged;

                if (changed)
                {
                    cWindow.Invoke((MethodInvoker)(() =>
                    {
                        cWindow.ShowStatusword(false);
                        cWindow.UpdateStatus(PropertyHelper.LABEL_RESTARTING);
                        cWindow.ChangeToEthernetMode();
                    }));
                }
                else
                {
                    cWindow.Invoke((MethodInvoker)(() =>
                    {
                        cWindow.ShowStatusword(false);
                        cWindow.UpdateStatus(PropertyHelper.LABEL_RESTARTING);
                        cWindow.ChangeToRestartDeviceMode();
                    }));
                }

                if (Controller.IsTcp())
                {
                    IPAddress ipAddress = null;
                    Int32 portNumber = 0;
                    if (changed)
                    {
                        IPAddress.TryParse(Controller.GetDeviceIpSoll(), out ipAddress);
                        portNumber = Controller.GetTcpPortSoll();
                    }
                    else
                    {
                        IPAddress.TryParse(Controller.GetDeviceIpIst(), out ipAddress);
                        portNumber = Controller.GetTcpPortIst();
                    }

                    // Same stop sequence as DisconnectDevice: the poller sees isRunning false
                    // within its 200 ms sleep.
                    isRunning = false;
                    Thread.Sleep(300);
                    statuswordUpdater = null;

                    Controller.Restart();
                    // The longest wait here. Three failed attempts add 3 × 400 ms, so a failed TCP
                    // restart takes more than 11 s.
                    Thread.Sleep(10000);

                    // start observer thread for statusword update
                    statuswordUpdater = new Thread(UpdateStatusword);
                    statuswordUpdater.IsBackground = true;

                    // make connection
                    Int32 attempt = 0;
                    while (attempt < 3)
                    {
                        Controller.Connect(ipAddress, portNumber);
                        Thread.Sleep(400);
                        if (Controller.IsConnected())
                        {
                            // The poller is started only after a successful connect. On TCP the
                            // network scan runs before the window refreshes its Ethernet view.
                            statuswordUpdater.Start();
                            Controller.NetworkScan();
                            cWindow.Invoke((MethodInvoker)(() =>
                            {
                                cWindow.RefreshEthernet();
                                cWindow.UpdateEthernetConnection();
                                cWindow.HighlightSetIp(false);
                            }));
                            break;
                        }
                        attempt++;
                    }
                }
                else
                {
                    String comPort = Controller.GetComPort();

                    isRunning = false;
                    Thread.Sleep(300);
                    statuswordUpdater = null;

                    Controller.Restart();
                    Thread.Sleep(10000);

                    // start observer thread for statusword update
                    statuswordUpdater = new Thread(UpdateStatusword);
                    statuswordUpdater.IsBackground = true;

                    // make connection
                    Int32 attempt = 0;
                    while (attempt < 3)
                    {
                        // Three failed attempts add 3 × 200 ms to the 10 s wait.
                        Controller.Connect(comPort);
                        Thread.Sleep(200);
                        if (Controller.IsConnected())
                        {
                            statuswordUpdater.Start();
                            cWindow.Invoke((MethodInvoker)(() =>
                            {
                                cWindow.RefreshEthernet();
                                cWindow.HighlightSetIp(false);
                            }));
                            break;
                        }
                        attempt++;
                    }
                }
            }
            // Checked outside the transport branches, so it also covers a device that was not
            // connected on entry: then only the not-connected status and the default layout are
            // shown.
            if (Controller.IsConnected())
            {
                cWindow.Invoke((MethodInvoker)(() =>
                {
                    cWindow.ShowStatusword(true);
                    cWindow.UpdateStatus(PropertyHelper.LABEL_CONNECTED);
                    cWindow.ChangeToDefault();
                }));
            }
            else
            {
                cWindow.Invoke((MethodInvoker)(() =>
                {
                    cWindow.ShowStatusword(false);
                    cWindow.UpdateStatus(PropertyHelper.LABEL_NOT_CONNECTED);
                    cWindow.ChangeToDefault();
                }));
            }
            cWindow.Invoke((MethodInvoker)(() =>
            {
                cWindow.Cursor = Cursors.Default;
            }));
        }

        /// <summary>
        /// Thread entry that shows a modal info box with the given message. The poller starts it on
        /// a thread of its own, so the open dialog does not stop polling.
        /// </summary>
        public static void ShowErrDialog(object errMsg)
        {
            cInfo = new CInfo((string)errMsg);
            cInfo.ShowDialog();
        }

        /// <summary>
        /// Runs the controller's network scan on the calling thread with a wait cursor and returns
        /// its result. Afterwards the status label is set to not connected, whatever it showed
        /// before.
        /// </summary>
        public static String[] NetworkScan()
        {
            Cursor.Current = Cursors.WaitCursor;
            cWindow.UpdateStatus(PropertyHelper.LABEL_NETWORK_SCANNING);

            String[] response = Controller.NetworkScan();

            cWindow.UpdateStatus(PropertyHelper.LABEL_NOT_CONNECTED);
            Cursor.Current = Cursors.Default;

            return response;
        }

        /// <summary>
        /// Polling loop run by statuswordUpdater. About every 200 ms plus query time it reads the
        /// statusword and passes it to the window through Invoke, until isRunning is cleared. While
        /// isUpdating or isBootloader is set, it only blanks the statusword display. Bit 0 drives
        /// the start/stop button and, when it falls, a chart update. Bit 3 marks an error, bit 4
        /// clears the error state, and bit ID+8 is checked for each active valve during an error.
        /// </summary>
        public static void UpdateStatusword()
        {
            Thread tError = null;
            Int32 counter = 0;
            // The thread sets isRunning itself when it begins.
            isRunning = true;

            while (isRunning)
            {
                try
                {
                    if (!isUpdating && !isBootloader)
                    {
                        Statusword statusword = Controller.GetStatusword();
                        cWindow.Invoke((MethodInvoker)(() =>
                        {
                            cWindow.UpdateStatusword(statusword);
                        }));

                        // check busy bit - start/stop button activation
                        if (statusword.bit[0])
                        {
                            cWindow.Invoke((MethodInvoker)(() =>
                            {
                                cWindow.ChangeToStop();
                            }));
                            // Controller.isBusy holds the last busy bit, so the chart is redrawn
                            // once per change from busy to idle, not on every idle poll.
                            Controller.isBusy = true;
                        }
                        else
                        {
                            cWindow.Invoke((MethodInvoker)(() =>
                            {
                                cWindow.ChangeToStart();
                            }));
                            if (Controller.isBusy)
                            {
                                Controller.isBusy = false;
                                UpdateChart();
                            }
                        }

                        // check error bit - enable reset error, update status
                        if (statusword.bit[3])
                        {
                            cWindow.Invoke((MethodInvoker)(() =>
                            {
                                cWindow.UpdateStatus(PropertyHelper.LABEL_ERROR);
                            }));
                            // Only the first poll of an error sets isError, lights the reset
                            // highlight and opens the dialog. Later polls with bit 3 still set
                            // only keep the status label at error. The dialog runs on its own
                            // background thread, and the local reference is dropped at once.
                            if (!isError)
                            {
                                isError = true;
                                cWindow.Invoke((MethodInvoker)(() =>
                                {
                                    cWindow.HighlightResetError(isError);
                                }));
                                tError = new Thread(ShowErrDialog);
                                tError.IsBackground = true;
                                tError.Start(PropertyHelper.MSG_VALVE_ERROR);
                                tError = null;
                            }

                            foreach (Valve valve in Controller.GetAllValves())
                            {
                                // Valve bits start at 8, so a valve with ID 2 is checked at bit
                                // 10. An active valve whose bit is clear while the error bit is
                                // set is marked with its error status.
                                if (valve.IsActive() && !statusword.bit[valve.ID + 8])
                                {
                                    valve.SetStatus(valve.STATUS_ERR);
                                }
                            }
                        }
                        // Bit 4 ends a reported error and sets the status label to match the
                        // connection. Clearing isError here lets the next error open a new dialog.
                        if (statusword.bit[4])
                        {
                            if (isError)
                            {
                                isError = false;
                                cWindow.Invoke((MethodInvoker)(() =>
                                {
                                    cWindow.HighlightResetError(isError);
                                }));
                            }

                            if (Controller.IsConnected())
                            {
                                cWindow.Invoke((MethodInvoker)(() =>
                                {
                                    cWindow.UpdateStatus(PropertyHelper.LABEL_CONNECTED);
                                }));
                            }
                            if (!Controller.IsConnected())
                            {
                                cWindow.Invoke((MethodInvoker)(() =>
                                {
                                    cWindow.UpdateStatus(PropertyHelper.LABEL_NOT_CONNECTED);
                                }));
                            }
                        }
                    }
                    else
                    {
                        // During a firmware update or in bootloader mode the device is not
                        // queried; the statusword display is blanked on every pass.
                        cWindow.Invoke((MethodInvoker)(() =>
                        {
                            cWindow.UpdateStatusword(null);
                        }));
                    }   // if (!isUpdating)    
                    // Reached after every pass that did not throw. It re-enables the window,
                    // restores the default cursor after earlier failed polls and restarts the
                    // failure count.
                    cWindow.Invoke((MethodInvoker)(() =>
                    {
                        cWindow.Enabled = true;
                        cWindow.Cursor = Cursors.Default;
                    }));
                    counter = 0;
                }
                catch
                {
                    // statusword query failed
                    if (!isClosing)
                    {
                        // Consecutive failures are counted. Failures 1 to 26 disable the window
                        // and raise counter to 26; the 27th finds counter above 25 and gives up.
                        // At 200 ms per pass that is at least about 5 s of failed polls, and any
                        // successful pass in between resets the count.
                        if (counter > 25)
                        {
                            isStopped = true;
                            // Cleared before DisconnectDevice, whose save-and-restore of
                            // valueChanged then keeps it cleared.
                            valueChanged = false;
                            counter = 0;

                            cWindow.Invoke((MethodInvoker)(() =>
                            {
                                cWindow.Enabled = true;
                                cWindow.Cursor = Cursors.Default;
                                // DisconnectDevice runs on the UI thread here. It clears
                                // isRunning, so this loop ends after its next sleep.
                                DisconnectDevice();
                                cError = new CError(PropertyHelper.MSG_CONNECTION_CLOSED);
                                cError.ShowDialog();
                            }));
                        }
                        else
                        {
                            cWindow.Invoke((MethodInvoker)(() =>
                            {
                                cWindow.Enabled = false;
                                cWindow.Cursor = Cursors.WaitCursor;
                            }));
                            counter++;
                        }
                    }
                    else
                    {
                        // While the application is closing, failures are not counted and the
                        // window stays enabled.
                        cWindow.Invoke((MethodInvoker)(() =>
                        {
                            cWindow.Enabled = true;
                            cWindow.Cursor = Cursors.Default;
                        }));
                        counter = 0;
                    }
                } // try-catch

                Thread.Sleep(200);
                
            }   // while (isRunning)
        }

        /// <summary>
        /// Thread entry started by LoadFirmware with the chosen file path. It pauses polling
        /// through isUpdating and saves pending edits. A device in normal mode has its settings
        /// backed up to a file in the per-user config folder and is switched to its bootloader. The
        /// firmware is then downloaded while FirmwareDownloadCount shows progress, the device
        /// returns to normal mode, the backup is restored and the window is refreshed. Controls are
        /// touched through Invoke.
        /// </summary>
        public static void FirmwareUpdate(object filePath)
        {
            // indicate updating proccess
            cWindow.Invoke((MethodInvoker)(() =>
            {
                cWindow.Cursor = Cursors.WaitCursor;
            }));

            // create file path
            String tempPath = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;
            // The folder of the per-user config file need not exist yet (under Mono it is not the one
            // the settings are saved in).
            System.IO.Directory.CreateDirectory(System.IO.Path.GetDirectoryName(tempPath));
            // The backup path joins the folder of the per-user config file and a name from
            // Utils.CreateFDFFilename(true) with a backslash.
            String backupFilePath = System.IO.Path.GetDirectoryName(tempPath) + "\\" + Utils.CreateFDFFilename(true);
            String fileName = (String)filePath;

            Thread progressThread = null;
            Boolean invalidData = false;

            // While isUpdating is set the poller stops querying the device. The 500 ms wait gives
            // a poll already in progress time to finish before this method uses the device.
            isUpdating = true;
            Thread.Sleep(500);

            //==========================================================================================================
            //  step 1: save all valves settings
            //

            if (valueChanged)
            {
                // Captured by the lambda below. Invoke runs that lambda synchronously, so the flag
                // is already set when the check after it runs.
                Boolean invalidValues = false;
                cWindow.Invoke((MethodInvoker)(() =>
                {
                    cWindow.UpdateStatus(PropertyHelper.LABEL_SAVING_FLASH);
                    cWindow.HighlightSaveFlash(false);
                    // The boxes are read on the UI thread. A value that does not convert ends the
                    // update here, before the bootloader is started.
                    try
                    {
                        WriteFlash();
                    }
                    catch (Exception exception) when (exception is FormatException || exception is OverflowException)
                    {
                        invalidValues = true;
                    }
                }));
                // Invalid text ends the update before the bootloader is touched. The highlight is
                // restored, so the edits still show as unsaved.
                if (invalidValues)
                {
                    isUpdating = false;
                    cWindow.Invoke((MethodInvoker)(() =>
                    {
                        cWindow.HighlightSaveFlash(true);
                        cWindow.UpdateStatus(PropertyHelper.LABEL_CONNECTED);
                        cWindow.Cursor = Cursors.Default;
                        cError = new CError(PropertyHelper.MSG_PARAMETER_VALUE);
                        cError.ShowDialog();
                    }));
                    return;
                }
                // SaveFlash runs on this thread, outside Invoke, so its 500 ms wait does not block
                // the window.
                SaveFlash();
                valueChanged = false;
                cWindow.Invoke((MethodInvoker)(() => cWindow.HighlightSaveFlash(false)));
            }

            //==========================================================================================================
            //  step 2: save device settings and disconnect
            //

            cWindow.Invoke((MethodInvoker)(() =>
            {
                cWindow.RefreshInfo();
                cWindow.RefreshEthernet();

                cWindow.UpdateFirmwareFile(fileName);
                cWindow.ChangeToFirmwareUpdate();
            }));

            // Only a device in normal mode is backed up and switched to its bootloader, followed
            // by a reconnect through Connect() with no arguments. A device already in bootloader
            // mode goes straight to the download.
            if (!isBootloader)
            {
                cWindow.Invoke((MethodInvoker)(() =>
                {
                    cWindow.UpdateStatus(PropertyHelper.LABEL_SAVE_BACKUP);
                }));

                Controller.SaveData(backupFilePath, Controller.IsTcpType());
                Controller.StartBootloader();
                Controller.Disconnect();
                Controller.Connect();
            }
            //==========================================================================================================
            //  step 3: firmware download to device
            //

            cWindow.Invoke((MethodInvoker)(() =>
            {
                cWindow.UpdateStatus(PropertyHelper.LABEL_UPDATE_FIRMWARE);
                cWindow.RefreshInfo();
                cWindow.RefreshEthernet();
            }));

            // The progress thread loops while isUpdating is set, so it ends on both the success
            // path and the failure path below, since both clear that flag.
            progressThread = new Thread(FirmwareDownloadCount);
            progressThread.IsBackground = true;
            progressThread.Start();
            try
            {
                Controller.DownloadFirmware(fileName);
            }
            catch
            {
                // Any exception in the download abandons the update. Polling is stopped, the
                // device is disconnected and the window returns to its unconnected layout. The
                // backup file is left in place and isBootloader keeps its value.
                cWindow.Invoke((MethodInvoker)(() =>
                {
                    cWindow.UpdateStatus(PropertyHelper.LABEL_DISCONNECTING);
                }));

                // stop observer thread for statusword update
                isRunning = false;
                Thread.Sleep(300);
                statuswordUpdater = null;

                // Cleared before the disconnect, so the progress thread also leaves its loop.
                isUpdating = false;
                Controller.Disconnect();

                cWindow.Invoke((MethodInvoker)(() =>
                {
                    ResetValves();

                    cWindow.RefreshInfo();
                    cWindow.RefreshEthernet();

                    cWindow.UpdateStatus(PropertyHelper.LABEL_DISCONNECT);
                    cWindow.ShowStatusword(false);
                    cWindow.UpdateStatusword(null);

                    cWindow.HighlightSaveFlash(false);
                    cWindow.EnableControls();

                    cWindow.ChangeToConnect();
                }));
                valueChanged = false;

                cWindow.Invoke((MethodInvoker)(() =>
                {
                    cWindow.Cursor = Cursors.Default;
                }));
                cWindow.Invoke((MethodInvoker)(() =>
                {
                    cError = new CError(PropertyHelper.MSG_FAIL_FIRMWARE);
                    cError.ShowDialog();
                }));
                return;
            }

            // The device is taken back to normal mode and reconnected before the backup is
            // restored.
            Controller.StopBootloader();
            Controller.Disconnect();
            Controller.Connect();

            //==========================================================================================================
            //  step 4: restore backup settings
            //
            cWindow.Invoke((MethodInvoker)(() =>
            {
                cWindow.UpdateStatus(PropertyHelper.LABEL_RESTORE_BACKUP);
            }));
            // If the backup cannot be loaded or saved, the catch loads the defaults, reinitializes
            // the valves, reads them into the boxes and saves flash. invalidData then makes an
            // error show at the end.
            try
            {
                Controller.LoadData(backupFilePath, Controller.IsTcpType());
                SaveFlash();
            }
            catch
            {
                invalidData = true;
                Controller.LoadDefaults();
                CheckValves();
                // ReadFlash writes text boxes, so it goes through Invoke here, while CheckValves
                // runs on this thread.
                cWindow.Invoke((MethodInvoker)ReadFlash);
                SaveFlash();
            }

            // The backup is deleted whether or not it was restored, and a failing delete is
            // ignored.
            if (System.IO.File.Exists(backupFilePath))
            {
                try
                {
                    System.IO.File.Delete(backupFilePath);
                }
                catch { }
            }

            // step 5: refresh view
            isUpdating = false;

            // With isUpdating cleared, the poller queries again and the progress thread leaves its
            // loop.
            cWindow.Invoke((MethodInvoker)(() =>
            {
                cWindow.RefreshInfo();
                cWindow.RefreshEthernet();

                cWindow.UpdateTraceValve();
                cWindow.ChangeToDefault();
                cWindow.UpdateStatus(PropertyHelper.LABEL_CONNECTED);
            }));

            // update device if in bootloader mode
            if (isBootloader)
            {
                // isBootloader still holds its value from before the update. A device connected in
                // bootloader mode got no valve view on connect, so the view is filled here in the
                // same way as ConnectDevice's normal branch. The flag is then cleared, so polling
                // queries the statusword again.
                CheckValves();
                cWindow.Invoke((MethodInvoker)ReadFlash);
                cWindow.Invoke((MethodInvoker)(() =>
                {
                    cWindow.UpdateTraceValve();
                    cWindow.UpdateOperationMode(Controller.GetOperationMode());
                    cWindow.UpdateErrorHandling(Controller.GetErrorHandling());
                    cWindow.ShowStatusword(true);
                    cWindow.HighlightSaveFlash(false);
                    cWindow.EnableControls();
                    cWindow.ChangeToDisconnect();
                }));
                isBootloader = false;
                isConnecting = false;
            }
            // Pending edits are cleared on every path that reaches this point.
            valueChanged = false;

            cWindow.Invoke((MethodInvoker)(() =>
            {
                cWindow.Cursor = Cursors.Default;
            }));

            // Shown last, after the cursor is reset, and only when defaults were written in place
            // of the backup.
            if (invalidData)
            {
                cWindow.Invoke((MethodInvoker)(() =>
                {
                    cError = new CError(PropertyHelper.MSG_FAIL_RESTORE_BACKUP);
                    cError.ShowDialog();
                }));
            }
        }

        /// <summary>
        /// Progress thread. It resets and shows the bar, waits 500 ms and reads the total size
        /// once. Then, every 500 ms until isUpdating is cleared, it reads the downloaded count and
        /// moves the bar. After one more 500 ms wait it hides the bar.
        /// </summary>
        public static void FirmwareDownloadCount()
        {
            cWindow.Invoke((MethodInvoker)(() =>
            {
                cWindow.ProgressReset();
                cWindow.ProgressShow(true);
            }));
            Thread.Sleep(500);

            UInt32 firmwareCount = 0;
            UInt32 firmwareSize = Controller.GetFirmwareDownloadSize();
            // Progress is reported in hundredths of the firmware size, e.g. 51200 bytes gives a
            // step of 512, so 25600 bytes downloaded shows 50. For a size under 100 the step is a
            // fraction of a byte (a size not yet read, 0, counts as 1), and the value shown is at
            // most the bar's 100.
            Double step = Math.Max(firmwareSize, 1) / 100.0;

            cWindow.Invoke((MethodInvoker)(() =>
            {
                cWindow.UpdateFirmwareDownloadSize(firmwareSize);
            }));

            while (isUpdating)
            {
                firmwareCount = Controller.GetFirmwareDownloadCount();
                cWindow.Invoke((MethodInvoker)(() =>
                {
                    cWindow.UpdateFirmwareDownloadCount(firmwareCount);
                    // Math.Min caps the value at 100 before the cast, so a count read past the
                    // size still shows 100.
                    cWindow.ProgressIncrement((UInt32)Math.Min(firmwareCount/step, 100));
                }));
                Thread.Sleep(500);
            }

            Thread.Sleep(500);
            cWindow.Invoke((MethodInvoker)(() =>
            {
                cWindow.ProgressShow(false);
            }));
        }
    }
}
