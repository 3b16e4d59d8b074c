/*
 * Builds and runs the tabbed main workspace of the device tool. It is a TabControl whose header
 * strip is shrunk to one pixel, so its seven pages are switched only through SelectedIndex. The
 * constructor lays out every page once through Initialisation. Later, Update and Refresh methods
 * rebuild the information, Ethernet and statusword views whenever the Controller's connection
 * state changes. User input goes from the event handlers into ActionEvents and Controller, and
 * device data comes back through the public Update, Highlight and Progress methods. Several of
 * those methods use controls that UpdateInfo or UpdateEthernet create only while connected, so
 * they must run after them.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using System.Runtime.InteropServices;
using System.Threading;
using VAEM.Forms;
using VAEM.Objects;
using VAEM.Source;

namespace VAEM.Controls
{
    /// <summary>
    /// canvas for all other controls
    /// </summary>
    internal class CTabCanvas : TabControl
    {
        // Variables
        private readonly TabControl tabControl = new TabControl();              // canvas

        /// <summary>
        /// Workspace origin sits space * 2 in from the page's top-left corner. Headings, panels and
        /// labels on every page use this Location as their anchor.
        /// </summary>
        private Rectangle WorkspaceRectangle;                                   // rectangle of complete workspace
        /// <summary>
        /// Usable area is the window size less four spaces, and for the height also less the menu
        /// and status bars. A 1000 x 700 window with 30-pixel bars and a space of 5 gives 980 x
        /// 620. Panels placed at the bottom of a page align to this height.
        /// </summary>
        private Size WorkspaceSize;                                             // size of complete workspace

        /// <summary>
        /// Shared spacing unit from PropertyHelper. Most gaps are multiples of it, for example
        /// three spaces between columns.
        /// </summary>
        private readonly int space = PropertyHelper.SPACE;                      // space between controls
        /// <summary>
        /// Amount the whole control is moved left and up. It is also the width of the band WndProc
        /// repaints around the selected page, offset / 2 on each side.
        /// </summary>
        private readonly int offset = 10;                                       // offset between controls

        /// <summary>
        /// aboxIpAddress and pboxPort are built in Initialisation. The New boxes, the timeout box
        /// and the firmware progress controls are assigned only by UpdateEthernet or UpdateInfo
        /// while connected, so they stay null until then.
        /// </summary>
        private CAddressBox aboxIpAddress;                                      // address box IP
        private CAddressBox aboxIpAddressNew;                                   // address box IP new
        private CPortBox pboxPort;                                              // port box
        private CPortBox pboxPortNew;                                           // port box new
        private CPortBox pboxTcpTimeout;                                        // TCP timeout box
        private CProgressInfo infoFirmwareUpload;                               // info of firmware upload
        private CProgressBar progressFirmwareUpload;                            // bar of firmware upload

        private CPictureBox picDevice;                                          // picture of device connect
        private CPictureBox picSketch1;                                         // picture of device control sketch
        private CPictureBox picSketch2;                                         // picture of device tracing graph sketch

        private CComboBox comboAddresses;                                       // combobox for ip addresses
        private CComboBox comboDataTypes;                                       // combobox for types of object message
        private CComboBox comboPortNames;                                       // combobox for comports
        private CComboBox comboTraceValve;                                      // combobox for tracing valve selection
        private CComboBox comboOperationMode;                                   // combobox for operation modes
        private CComboBox comboErrorHandling;                                   // combobox for error handling
        private CComboBox comboAvailableLanguages;                              // combobox for available languages

        /// <summary>
        /// Chart objects are created once in Initialisation. UpdateChart and ResetChart only change
        /// their points and the Y scaling.
        /// </summary>
        private ChartArea chartArea;                                            // chart area for tracing
        private Chart chartTracing;                                             // chart for tracing
        private Series seriesArea;                                              // series area for tracing
        private Series seriesBorder;                                            // series border for tracing

        /// <summary>
        /// Panels let groups of controls be placed as one block. panelAnalyze copies panelLower's
        /// size and location. panelConnRS232 and panelConnEthernet occupy the same rectangle, and
        /// only one of them is visible at a time.
        /// </summary>
        private Panel panelUpper;                                               // panel for top labels
        private Panel panelLower;                                               // panel for lower control elements
        private Panel panelAnalyze;                                             // panel for tracing and analyzing controls
        private Panel panelMessage;                                             // panel for object message control
        private Panel panelFirmware;                                            // panel for firmware upload control
        private Panel panelConnRS232;                                           // panel for RS232 connection
        private Panel panelConnEthernet;                                        // panel for Ethernet connection
        private Panel panelEthernet;                                            // panel for set IP address

        /// <summary>
        /// A control can have only one parent, so labels, buttons and boxes shown on two pages are
        /// separate instances numbered 1 and 2. For labelInfo, labelEthernet and labelStatusword
        /// the numbers instead mark the caption, value and meaning columns.
        /// </summary>
        private CLabel labelConnect;                                            // label for connection switch
        private CLabel labelTau1;                                               // label for tau for control
        private CLabel labelTau2;                                               // label for tau for analyze
        private CLabel labelPort;                                               // label for port selection
        private CLabel labelEthPort1;                                           // label for Ethernet port for connection
        private CLabel labelEthPort2;                                           // label for Ethernet port for set
        private CLabel labelInfo1;                                              // label for firmware info
        private CLabel labelInfo2;                                              // label for firmware info
        private CLabel labelEthernet1;                                          // label for Ethernet info
        private CLabel labelEthernet2;                                          // label for Ethernet info
        private CLabel labelAppName;                                            // label for application name
        private CLabel labelVersion;                                            // label for version and release number
        private CLabel labelActivated;                                          // label for valve activated
        private CLabel labelCopyright;                                          // label for copyright
        private CLabel labelRatedVoltage1;                                      // label for rated voltage for control
        private CLabel labelRatedVoltage2;                                      // label for rated voltage for analyze
        private CLabel labelInrushCurrent1;                                     // label for inrush current for control
        private CLabel labelInrushCurrent2;                                     // label for inrush current for analyze
        private CLabel labelHoldingCurrent1;                                    // label for holding current for control
        private CLabel labelHoldingCurrent2;                                    // label for holding current for analyze
        private CLabel labelInrushTime1;                                        // label for inrush time for control
        private CLabel labelInrushTime2;                                        // label for inrush time for analyze
        private CLabel labelStatusword1;                                        // label for statusword bits
        private CLabel labelStatusword2;                                        // label for statusword values
        private CLabel labelStatusword3;                                        // label for statusword info
        private CLabel labelActuationTime1;                                     // label for actuation time for control
        private CLabel labelActuationTime2;                                     // label for actuation time for analyze
        private CLabel labelDelayTime1;                                         // label for delay time for control
        private CLabel labelDelayTime2;                                         // label for delay time for analyze
        private CLabel labelTraceValve;                                         // label for tracing selection
        private CLabel labelCurrentTime;                                        // label for info of current time
        private CLabel labelStatusword;                                         // label for statusword
        private CLabel labelFirmwareFile;                                       // label for firmware file path
        private CLabel labelOperationMode;                                      // label for operation mode
        private CLabel labelTypes;                                              // label for object types combobox
        private CLabel labelIndex;                                              // label for object index
        private CLabel labelSubindex;                                           // label for object subindex
        private CLabel labelValue;                                              // label for object value
        private CLabel labelErrorHandling;                                      // label for error handling
        private CLabel labelDeviceInfo;                                         // label for device info
        private CLabel labelEthernetInfo;                                       // label for ethernet info
        private CLabel labelDevelopSettings;                                    // label for development settings
        private CLabel labelSelectedValveCaption;                               // caption for selected valve
        private CLabel labelIpAddress;                                          // label for IP address
        private CLabel labelIpAddressNew;                                       // label for IP address to set
        private CLabel labelMacAddresses;                                       // label for MAC addresses
        private CLabel labelUiLanguage;                                         // label for user interface language
        private CLabel labelTcpTimeout;                                         // label for TCP timeout

        /// <summary>
        /// Analyze-page editors for the selected trace valve. They are filled from that valve's
        /// fields on the control page or from the Controller, and StoreParameters copies them back.
        /// </summary>
        private CNumericBox boxRatedVoltage;                                    // box for rated voltage
        private CNumericBox boxInrushCurrent;                                   // box for inrush current
        private CNumericBox boxHoldingCurrent;                                  // box for holding current
        private CNumericBox boxInrushTime;                                      // box for inrush time
        private CNumericBox boxActuationTime;                                   // box for actuation time
        private CNumericBox boxStartDelayTime;                                  // box for delay time
        private CNumericBox boxTau;                                             // box for tau of hysteresis current controller
        private CNumericBox boxIndex;                                           // box for index
        private CNumericBox boxSubindex;                                        // box for subindex
        private CNumericBox boxValue;                                           // box for value

        /// <summary>
        /// Pages start as null and are created by Initialisation, which the constructor must run
        /// before adding them to TabPages.
        /// </summary>
        private TabPage pageStatusword = null;                                  // page for VAEM device statusword
        private TabPage pageConnect = null;                                     // page for connection selection
        private TabPage pageControl = null;                                     // page for VAEM device control
        private TabPage pageAnalyze = null;                                     // page for VAEM analyze tool
        private TabPage pageFirmware = null;                                    // page for firmware info and upload
        private TabPage pageEthernet = null;                                    // page for Ethernet info
        private TabPage pageDevelop = null;                                     // page for develop settings

        private CRadioButton rbuttonRS232;                                      // radiobutton for RS232 connection
        private CRadioButton rbuttonEthernet;                                   // radiobutton for Ethernet connection

        private CSwitch switchConnectDevice;                                    // button for connect / disconnect
        private CButton buttonScanNetwork;                                      // button for scan network
        private CButton buttonStartValves1;                                     // button for start valves for control
        private CButton buttonStartValves2;                                     // button for start valves for analyze
        private CButton buttonStopValves1;                                      // button for stop valves for control
        private CButton buttonStopValves2;                                      // button for stop valves for analyze
        private CButton buttonSaveFlash;                                        // button for writing flash
        private CButton buttonResetError1;                                      // button for reset error for control
        private CButton buttonResetError2;                                      // button for reset error for statusword
        private CButton buttonLoadFirmware;                                     // button for loading firmware
        private CButton buttonResetSettings;                                    // button for resetting VAEM back to default settings
        private CButton buttonRead;                                             // button for reading in object analyzer
        private CButton buttonWrite;                                            // button for writing in object analyzer
        private CButton buttonSetIp;                                            // button for set new IP address
        private CButton buttonLoadData;                                         // button for load data from device
        private CButton buttonSaveData;                                         // button for save data in file
        private CButton buttonRefreshData;                                      // button for refresh data from device
        private CButton buttonRestartDevice;                                    // button for restart device

        /// <summary>
        /// toolTip is non-null while the hint for a disabled start button is shown.
        /// OnMouseMoveButton creates it only once and drops it when the pointer is over no child
        /// control.
        /// </summary>
        private CToolTip toolTip = null;                                        // tool tip context menu
        private Control toolTipControl = null;                                  // control for tool tip context menu

        /// <summary>
        /// True while the language combo is set from code during construction, and from the first
        /// user change onward. While it is true, OnChangeApplicationLanguage skips its information
        /// dialog.
        /// </summary>
        private bool langChanged = false;                                       // languages was changed
        /// <summary>
        /// Records whether the chart cursor lines and readout are shown. OnMouseMove configures
        /// them only on entering the plot, and OnMouseLeave resets this to false.
        /// </summary>
        private bool cursorEnabled = false;                                     // cursor is enabled

        /// <summary>
        /// Last samples passed to UpdateChart, spaced 0.2 apart on the time axis. OnMouseMove reads
        /// current values from it and does nothing while it is null.
        /// </summary>
        private ushort[] traceData = null;                                      // tracing data

        private CError cError = null;                                           // error dialog
        /// <summary>
        /// Kept so OnReadObject and OnWriteObject can close an info dialog that is still held
        /// before they start again.
        /// </summary>
        private CInfo cInfo = null;                                             // info dialog

        private CWindow cWindow = CWindow.GetInstance();                        // window for developing

        // Draw parent background with theme
        [DllImport("uxtheme", EntryPoint = "DrawThemeParentBackground", ExactSpelling = true)]
        private static extern int DrawThemeParentBackground(IntPtr hWnd, IntPtr hdc, ref Rectangle pRect);

        // Constructor
        public CTabCanvas() : base()
        {
            // Layout is computed from the shared window instance, so its menu and status bars must
            // already be set when this canvas is built.
            CWindow cWindow = CWindow.GetInstance();
            WorkspaceRectangle = new Rectangle(space * 2, space * 2, cWindow.Width - space * 2, cWindow.Height * space * 2);
            WorkspaceSize = new Size(cWindow.Width - space * 4, cWindow.Height - cWindow.cMenuBar.Height - cWindow.cStatusBar.Height - space * 4);
            // Flat buttons with a fixed item size of 0 x 1 leave the tab strip practically
            // invisible. Pages are therefore switched by SelectedIndex, which starts from the menu
            // bar's current menu index.
            Appearance = TabAppearance.FlatButtons;
            ItemSize = new Size(0, 1);
            SizeMode = TabSizeMode.Fixed;
            SelectedIndex = cWindow.cMenuBar.GetMenuIndex();
            // Height leaves room for the menu and status bars. Moving the control offset pixels
            // left and up pushes the tab control's own frame out of view.
            Size = new Size(cWindow.Width, cWindow.Height - cWindow.cMenuBar.Height - cWindow.cStatusBar.Height);
            Location = new Point(-offset, cWindow.cMenuBar.Height - offset);
            // Initialisation must run first because it creates the pages. The add order fixes the
            // indices SelectedIndex refers to: 0 connect, 1 control, 2 analyze, 3 statusword, 4
            // firmware, 5 Ethernet, 6 develop.
            Initialisation();
            TabPages.Add(pageConnect);
            TabPages.Add(pageControl);
            TabPages.Add(pageAnalyze);
            TabPages.Add(pageStatusword);
            TabPages.Add(pageFirmware);
            TabPages.Add(pageEthernet);
            TabPages.Add(pageDevelop);
        }

        // Method to create all pages
        private void Initialisation()
        {
            // X and Y are a running layout cursor reused by each page section. Each section resets
            // them before stacking its controls.
            int X = 0, Y = 0;

            // Page of connection
            #region Design connect
            pageConnect = new TabPage
            {
                BackColor = Color.Transparent
            };
            // Optional stretched background image, used for the connect page only and loaded from
            // the resource folder.
            if (PropertyHelper.BACKGROUND_IMAGE)
            {
                pageConnect.BackgroundImage = Image.FromFile(PropertyHelper.RESOURCE_PATH + "Background.png");
                pageConnect.BackgroundImageLayout = ImageLayout.Stretch;
            }

            // Caption
            labelAppName = new CLabel(PropertyHelper.APPLICATION_NAME, PropertyHelper.FONT_HEADING);
            labelAppName.Location = WorkspaceRectangle.Location;
            labelVersion = new CLabel(PropertyHelper.LABEL_VERSION + " " + PropertyHelper.RELEASE_NUMBER, PropertyHelper.FONT_BOLD);
            labelVersion.Location = new Point(labelAppName.Location.X, labelAppName.Location.Y + labelAppName.Height);
            labelCopyright = new CLabel(PropertyHelper.LABEL_COPYRIGHT, PropertyHelper.FONT_BOLD);
            labelCopyright.Location = new Point(labelAppName.Location.X, WorkspaceSize.Height - labelCopyright.Height);

            // Pictures
            picDevice = new CPictureBox("Device.png");
            // Device picture and connection panel are equal in width with one space between them,
            // and the pair is centred. With a width of 1000, a 300-pixel picture and a space of 5,
            // the picture starts at 197, the panel at 502, and 198 pixels remain on the right.
            picDevice.Location = new Point((Width - picDevice.Width * 2 - space) / 2, (Height - picDevice.Height) / 2);

            // RadioButtons
            panelConnRS232 = new Panel
            {
                BackColor = Color.Transparent,
                BorderStyle = BorderStyle.FixedSingle,
                Size = new Size(picDevice.Width, picDevice.Height + space * 2),
                Location = new Point(picDevice.Location.X + picDevice.Width + space, picDevice.Location.Y - space),
                Visible = false
            };
            // Both connection panels are one space taller than the picture at top and bottom and
            // share one rectangle. Only the panel that matches the checked radio button is made
            // visible.
            panelConnEthernet = new Panel
            {
                BackColor = Color.Transparent,
                BorderStyle = BorderStyle.FixedSingle,
                Size = panelConnRS232.Size,
                Location = panelConnRS232.Location,
                Visible = false
            };
            rbuttonRS232 = new CRadioButton(PropertyHelper.LABEL_RS232)
            {
                BackColor = Color.Transparent
            };
            // Radio buttons sit directly above the panel, side by side. Each Click handler acts
            // only when its own button ends up checked.
            rbuttonRS232.Location = new Point(panelConnRS232.Location.X, panelConnRS232.Location.Y - rbuttonRS232.Height);
            rbuttonRS232.Click += new EventHandler(OnClickRS232);
            rbuttonEthernet = new CRadioButton(PropertyHelper.LABEL_ETHERNET);
            rbuttonEthernet.Location = new Point(rbuttonRS232.Location.X + rbuttonRS232.Width, rbuttonRS232.Location.Y);
            rbuttonEthernet.Click += new EventHandler(OnClickEthernet);

            // Address / Port
            labelIpAddress = new CLabel(PropertyHelper.LABEL_IP_ADDRESS);
            // Positions from here are relative to panelConnEthernet, which these controls are
            // added to.
            labelIpAddress.Location = new Point(space, space);
            aboxIpAddress = new CAddressBox(false);
            aboxIpAddress.Location = new Point(space, labelIpAddress.Location.Y + labelIpAddress.Height);
            // Fields start with the IP address and port last used, as remembered in
            // PropertyHelper.
            aboxIpAddress.Text = PropertyHelper.IP_PORT_LAST_SELECTED;
            pboxPort = new CPortBox(false);
            // Port box is right-aligned inside the panel with one space of margin, and its caption
            // takes the same X.
            pboxPort.Location = new Point(panelConnEthernet.Width - pboxPort.Width - space, aboxIpAddress.Location.Y);
            pboxPort.Text = PropertyHelper.MODBUS_PORT_LAST_SELECTED;
            labelEthPort1 = new CLabel(PropertyHelper.LABEL_TCP_PORT);
            labelEthPort1.Location = new Point(pboxPort.Location.X, labelIpAddress.Location.Y);

            // Switch
            labelConnect = new CLabel(PropertyHelper.LABEL_CONNECT_OVER);
            // Connect caption sits directly above the radio buttons. The language combo and its
            // caption are stacked further up from it.
            labelConnect.Location = new Point(panelConnRS232.Location.X, rbuttonRS232.Location.Y - labelConnect.Height);

            // Scan Network
            buttonScanNetwork = new CButton(PropertyHelper.LABEL_NETWORK_SCAN, false);
            // Scan button sits one and a half spaces above the panel's bottom edge. The MAC
            // address list and its caption are stacked above it.
            buttonScanNetwork.Location = new Point(space, panelConnEthernet.Height - buttonScanNetwork.Height - space * 3 / 2);
            buttonScanNetwork.Click += new EventHandler(OnScanNetwork);

            // Combobox MAC addresses
            comboAddresses = new CComboBox
            {
                Width = PropertyHelper.SIZE_CONTROL.Width + space * 2
            };
            comboAddresses.Location = new Point(buttonScanNetwork.Location.X, buttonScanNetwork.Location.Y - comboAddresses.Height - space);
            // Choosing an entry fills the IP address and port fields through OnChangeAddress.
            comboAddresses.SelectedIndexChanged += new EventHandler(OnChangeAddress);
            labelMacAddresses = new CLabel(PropertyHelper.LABEL_MAC_ADDRESSES);
            labelMacAddresses.Location = new Point(comboAddresses.Location.X, comboAddresses.Location.Y - labelMacAddresses.Height);

            // Switch connect device
            switchConnectDevice = new CSwitch(PropertyHelper.LABEL_CONNECT, PropertyHelper.LABEL_DISCONNECT, true);
            // Switch sits one space below the connection panels and is shown whichever connection
            // type is chosen.
            switchConnectDevice.Location = new Point(panelConnRS232.Location.X + space, panelConnRS232.Location.Y + panelConnRS232.Height + space);
            switchConnectDevice.Visible = true;
            switchConnectDevice.Click += new EventHandler(OnSwitchConnectDevice);

            // ComboBox COM ports
            labelPort = new CLabel(PropertyHelper.LABEL_COM_PORT);
            comboPortNames = new CComboBox();
            // Last used COM port is selected only when the system reports at least one port.
            comboPortNames.AddRange(Utils.GetPortNames());
            if (comboPortNames.Items.Count > 0)
            {
                comboPortNames.SelectItem(PropertyHelper.COM_PORT_LAST_SELECTED);
            }
            // Caption and combo are centred vertically in the RS232 panel, with offset subtracted
            // from the free height first.
            labelPort.Location = new Point(space, (panelConnRS232.Height - (labelPort.Height + comboPortNames.Height) - offset) / 2);
            comboPortNames.Location = new Point(space, labelPort.Location.Y + labelPort.Height);

            // GUI language
            comboAvailableLanguages = new CComboBox
            {
                Width = panelConnRS232.Width
            };
            comboAvailableLanguages.AddRange(Utils.GetAvailableApplicationLanguages());
            comboAvailableLanguages.SelectedIndexChanged += new EventHandler(OnChangeApplicationLanguage);
            comboAvailableLanguages.Location = new Point(labelConnect.Location.X, labelConnect.Location.Y - space - comboAvailableLanguages.Height);
            // langChanged is set around this selection so any change event it raises skips the
            // dialog but still stores UILang. An empty GUI_LANG selects the system-language entry;
            // otherwise the long name of the stored short code is selected.
            if (comboAvailableLanguages.Items.Count > 0)
            {
                langChanged = true;
                if (PropertyHelper.GUI_LANG.Length != 0)
                {
                    comboAvailableLanguages.SelectItem(Utils.GetApplicationLanguageLong(PropertyHelper.GUI_LANG));
                }
                else
                {
                    comboAvailableLanguages.SelectItem(PropertyHelper.LABEL_LANG_SYSTEM);
                }
                langChanged = false;
            }
            labelUiLanguage = new CLabel(PropertyHelper.LABEL_GUI_LANGUAGE);
            labelUiLanguage.Location = new Point(comboAvailableLanguages.Location.X, comboAvailableLanguages.Location.Y - labelUiLanguage.Height);

            // Add to panels
            panelConnRS232.Controls.Add(labelPort);
            panelConnRS232.Controls.Add(comboPortNames);
            panelConnEthernet.Controls.Add(labelIpAddress);
            panelConnEthernet.Controls.Add(aboxIpAddress);
            panelConnEthernet.Controls.Add(labelEthPort1);
            panelConnEthernet.Controls.Add(pboxPort);
            panelConnEthernet.Controls.Add(labelMacAddresses);
            panelConnEthernet.Controls.Add(comboAddresses);
            panelConnEthernet.Controls.Add(buttonScanNetwork);

            // Set last selected connection
            if (PropertyHelper.CONNECTION_LAST_SELECTED.ToUpper().Equals(PropertyHelper.LABEL_CONNECTION_TYPE_IP))
            {
                rbuttonEthernet.Checked = true;
                panelConnEthernet.Visible = true;
                Controller.SwitchConnectionType(true);
            }
            else
            {
                rbuttonRS232.Checked = true;
                panelConnRS232.Visible = true;
                Controller.SwitchConnectionType(false);
            }

            // Add to page
            pageConnect.Controls.Add(labelAppName);
            pageConnect.Controls.Add(labelVersion);
            pageConnect.Controls.Add(comboAvailableLanguages);
            pageConnect.Controls.Add(labelUiLanguage);
            pageConnect.Controls.Add(picDevice);
            pageConnect.Controls.Add(labelConnect);
            pageConnect.Controls.Add(rbuttonRS232);
            pageConnect.Controls.Add(rbuttonEthernet);
            pageConnect.Controls.Add(panelConnRS232);
            pageConnect.Controls.Add(panelConnEthernet);
            pageConnect.Controls.Add(switchConnectDevice);
            pageConnect.Controls.Add(labelCopyright);
            #endregion

            // Page of control
            #region Design control
            pageControl = new TabPage
            {
                BackColor = Color.Transparent
            };

            // Labels
            labelActivated = new CLabel(PropertyHelper.LABEL_ACTIVATED);
            labelRatedVoltage1 = new CLabel(PropertyHelper.LABEL_RATED_VOLTAGE);
            labelInrushCurrent1 = new CLabel(PropertyHelper.LABEL_INRUSH_CURRENT);
            labelHoldingCurrent1 = new CLabel(PropertyHelper.LABEL_HOLDING_CURRENT);
            labelTau1 = new CLabel(PropertyHelper.LABEL_TAU);
            labelInrushTime1 = new CLabel(PropertyHelper.LABEL_INRUSH_TIME);
            labelActuationTime1 = new CLabel(PropertyHelper.LABEL_ACTUATION_TIME);
            labelDelayTime1 = new CLabel(PropertyHelper.LABEL_DELAY_TIME);
            labelOperationMode = new CLabel(PropertyHelper.LABEL_OPERATION_MODE);

            // Buttons
            buttonStartValves1 = new CButton(PropertyHelper.LABEL_START_VALVES, true);
            buttonStopValves1 = new CButton(PropertyHelper.LABEL_STOP_VALVES, false);
            buttonSaveFlash = new CButton(PropertyHelper.LABEL_SAVE_FLASH, false);
            buttonResetSettings = new CButton(PropertyHelper.LABEL_RESET_SETTINGS, false);
            buttonResetError1 = new CButton(PropertyHelper.LABEL_RESET_ERROR, false);
            buttonLoadData = new CButton(PropertyHelper.LABEL_LOAD_DATA, false);
            buttonSaveData = new CButton(PropertyHelper.LABEL_SAVE_DATA, false);
            buttonRefreshData = new CButton(PropertyHelper.LABEL_REFRESH_DATA, false);

            // ComboBox operation mode
            comboOperationMode = new CComboBox();
            // Combo index is passed to ActionEvents.SelectOperationMode. EnableControls maps
            // Controller modes 0, 1 and 2 to the state of the start and stop buttons.
            comboOperationMode.AddRange(Utils.GetOperationModes());

            // Create panel upper
            panelUpper = new Panel
            {
                BackColor = Color.Transparent
            };
            // Header strip is one label high and spans the full workspace width.
            panelUpper.Size = new Size(WorkspaceSize.Width, labelActivated.Height);
            panelUpper.Location = WorkspaceRectangle.Location;

            // Add valves in one column
            X = WorkspaceRectangle.Location.X;
            Y = WorkspaceRectangle.Location.Y + panelUpper.Height;
            for (byte i = 0; i < PropertyHelper.VALVES; i++)
            {
                Valve valve = new Valve(i);
                valve.cValve.Location = new Point(X, Y);
                Controller.AddValve(valve);
                pageControl.Controls.Add(valve.cValve);
                Y += valve.cValve.Height;
            }

            // Add labels above valves
            labelActivated.Location = new Point(Controller.GetValve(1).cValve.cLabelID.Location.X, panelUpper.Height - labelActivated.Height);
            labelRatedVoltage1.Location = new Point(Controller.GetValve(1).cValve.cRatedVoltage.Location.X, panelUpper.Height - labelRatedVoltage1.Height);
            labelInrushCurrent1.Location = new Point(Controller.GetValve(1).cValve.cInrushCurrent.Location.X, panelUpper.Height - labelInrushCurrent1.Height);
            labelHoldingCurrent1.Location = new Point(Controller.GetValve(1).cValve.cHoldingCurrent.Location.X, panelUpper.Height - labelHoldingCurrent1.Height);
            labelTau1.Location = new Point(Controller.GetValve(1).cValve.cTau.Location.X, panelUpper.Height - labelTau1.Height);
            labelInrushTime1.Location = new Point(Controller.GetValve(1).cValve.cInrushTime.Location.X, panelUpper.Height - labelInrushTime1.Height);
            labelActuationTime1.Location = new Point(Controller.GetValve(1).cValve.cActuationTime.Location.X, panelUpper.Height - labelActuationTime1.Height);
            labelDelayTime1.Location = new Point(Controller.GetValve(1).cValve.cStartDelayTime.Location.X, panelUpper.Height - labelDelayTime1.Height);

            // Create panel lower
            X = 0;
            Y = 0;
            labelOperationMode.Location = new Point(X, Y);
            Y += labelOperationMode.Height;
            comboOperationMode.Location = new Point(X, Y);
            comboOperationMode.SelectedIndexChanged += delegate (object sender, EventArgs EventArgs)
            {
                ActionEvents.SelectOperationMode(comboOperationMode.SelectedIndex);
            };
            Y += comboOperationMode.Height + space;

            buttonStartValves1.Location = new Point(X, Y);
            // Start and stop begin disabled. EnableControls turns them on according to the
            // operation mode once connected.
            buttonStartValves1.Enabled = false;
            buttonStartValves1.Click += delegate (object sender, EventArgs EventArgs)
            {
                ActionEvents.StartValves();
            };
            Y += buttonStartValves1.Height + space;

            buttonStopValves1.Location = new Point(X, Y);
            buttonStopValves1.Enabled = false;
            buttonStopValves1.Click += delegate (object sender, EventArgs EventArgs)
            {
                ActionEvents.StopValves();
            };
            X += buttonStartValves1.Width + space * 3;
            Y = comboOperationMode.Location.Y;

            buttonSaveFlash.Location = new Point(X, Y);
            buttonSaveFlash.Click += delegate (object sender, EventArgs EventArgs)
            {
                ActionEvents.SaveSettings();
            };
            Y += buttonSaveFlash.Height + space;

            buttonResetSettings.Location = new Point(X, Y);
            buttonResetSettings.Click += delegate (object sender, EventArgs EventArgs)
            {
                ActionEvents.ResetSettings();
            };
            Y += buttonResetSettings.Height + space;

            buttonResetError1.Location = new Point(X, Y);
            buttonResetError1.Click += delegate (object sender, EventArgs EventArgs)
            {
                ActionEvents.ResetError();
            };
            X += buttonSaveFlash.Width + space * 3;
            Y = comboOperationMode.Location.Y;

            buttonLoadData.Location = new Point(X, Y);
            buttonLoadData.Click += delegate (object sender, EventArgs EventArgs)
            {
                ActionEvents.LoadData();
            };
            Y += buttonLoadData.Height + space;

            buttonSaveData.Location = new Point(X, Y);
            buttonSaveData.Click += delegate (object sender, EventArgs EventArgs)
            {
                ActionEvents.SaveData();
            };
            Y += buttonSaveData.Height + space;

            buttonRefreshData.Location = new Point(X, Y);
            buttonRefreshData.Click += delegate (object sender, EventArgs EventArgs)
            {
                ActionEvents.RefreshData();
            };
            // Final Y is the bottom of the third column and becomes the panel's height.
            Y += buttonRefreshData.Height;

            // Add to panel upper
            panelUpper.Controls.Add(labelActivated);
            panelUpper.Controls.Add(labelRatedVoltage1);
            panelUpper.Controls.Add(labelInrushCurrent1);
            panelUpper.Controls.Add(labelHoldingCurrent1);
            panelUpper.Controls.Add(labelTau1);
            panelUpper.Controls.Add(labelInrushTime1);
            panelUpper.Controls.Add(labelActuationTime1);
            panelUpper.Controls.Add(labelDelayTime1);

            // Create panel lower
            panelLower = new Panel
            {
                BackColor = Color.Transparent
            };
            // Panel is bottom-aligned in the workspace using the height collected above.
            panelLower.Size = new Size(WorkspaceSize.Width, Y);
            panelLower.Location = new Point(WorkspaceRectangle.Location.X, WorkspaceSize.Height - panelLower.Height);
            // Panel MouseMove is used so OnMouseMoveButton can still show a hint over a start
            // button after it has been disabled.
            panelLower.MouseMove += new MouseEventHandler(OnMouseMoveButton);

            // Add to panel lower
            panelLower.Controls.Add(labelOperationMode);
            panelLower.Controls.Add(comboOperationMode);
            panelLower.Controls.Add(buttonStartValves1);
            panelLower.Controls.Add(buttonStopValves1);
            panelLower.Controls.Add(buttonSaveFlash);
            panelLower.Controls.Add(buttonResetSettings);
            panelLower.Controls.Add(buttonResetError1);
            panelLower.Controls.Add(buttonLoadData);
            panelLower.Controls.Add(buttonSaveData);
            panelLower.Controls.Add(buttonRefreshData);

            // Set picture
            try
            {
                // Culture-specific sketch is tried first, for example de-DE\Sketch_de-DE.png. If
                // building the picture throws, the generic Sketch.png from the resource folder is
                // used instead.
                picSketch1 = new CPictureBox(System.Globalization.CultureInfo.CurrentUICulture.ToString() + "\\" + "Sketch" + "_" + System.Globalization.CultureInfo.CurrentUICulture.ToString() + ".png");
            }
            catch
            {
                picSketch1 = new CPictureBox(PropertyHelper.RESOURCE_PATH + "Sketch.png");
            }
            // Picture is right-aligned in the workspace and placed 20 pixels lower than flush with
            // its bottom edge.
            picSketch1.Location = new Point(WorkspaceRectangle.Location.X + WorkspaceSize.Width - picSketch1.Width, WorkspaceSize.Height - picSketch1.Height + 20);

            // Add to page
            pageControl.Controls.Add(panelUpper);
            pageControl.Controls.Add(picSketch1);
            pageControl.Controls.Add(panelLower);
            #endregion

            // Page of analysis
            #region Design analyze
            pageAnalyze = new TabPage
            {
                BackColor = Color.Transparent
            };
            // Analyze panel later copies panelLower's size and location, so the lower panels on
            // both pages coincide.
            panelAnalyze = new Panel
            {
                BackColor = Color.Transparent
            };

            // Combobox and Buttons
            X = 0;
            Y = 0;
            labelTraceValve = new CLabel(PropertyHelper.LABEL_TRACE);
            labelTraceValve.Location = new Point(X, Y);
            comboTraceValve = new CComboBox();
            // Items come from Utils.GetTraceValves. OnChangeTraceValve and StoreParameters take
            // the valve number from each item's last character.
            comboTraceValve.AddRange(Utils.GetTraceValves());
            Y += labelTraceValve.Height;
            comboTraceValve.Location = new Point(X, Y);
            comboTraceValve.SelectedIndexChanged += new EventHandler(OnChangeTraceValve);

            buttonStartValves2 = new CButton(PropertyHelper.LABEL_START_VALVES, true);
            Y += comboTraceValve.Height + space;
            buttonStartValves2.Location = new Point(X, Y);
            buttonStartValves2.Click += delegate (object sender, EventArgs EventArgs)
            {
                ActionEvents.StartValves();
            };

            buttonStopValves2 = new CButton(PropertyHelper.LABEL_STOP_VALVES, false);
            Y += buttonStartValves2.Height + space;
            buttonStopValves2.Location = new Point(X, Y);
            buttonStopValves2.Click += delegate (object sender, EventArgs EventArgs)
            {
                ActionEvents.StopValves();
            };

            // Numeric boxes and labels
            X = buttonStopValves2.Width + space * 3;
            Y = labelTraceValve.Location.Y;
            labelRatedVoltage2 = new CLabel(PropertyHelper.LABEL_RATED_VOLTAGE);
            labelRatedVoltage2.Location = new Point(X, Y);
            Y += labelRatedVoltage2.Height;
            // Each box gets its own minimum, maximum and tooltip text from PropertyHelper.
            boxRatedVoltage = new CNumericBox(PropertyHelper.RATED_VOLTAGE_MIN, PropertyHelper.RATED_VOLTAGE_MAX, PropertyHelper.TIP_RATED_VOLTAGE);
            boxRatedVoltage.Location = new Point(X, Y);

            X += boxRatedVoltage.Width * 2 + space * 6;
            Y = labelTraceValve.Location.Y;
            labelInrushCurrent2 = new CLabel(PropertyHelper.LABEL_INRUSH_CURRENT);
            labelInrushCurrent2.Location = new Point(X, Y);
            Y += labelInrushCurrent2.Height;
            boxInrushCurrent = new CNumericBox(PropertyHelper.INRUSH_CURRENT_MIN, PropertyHelper.INRUSH_CURRENT_MAX, PropertyHelper.TIP_INRUSH_CURRENT);
            boxInrushCurrent.Location = new Point(X, Y);

            X += boxInrushCurrent.Width + space * 3;
            Y = labelTraceValve.Location.Y;
            labelHoldingCurrent2 = new CLabel(PropertyHelper.LABEL_HOLDING_CURRENT);
            labelHoldingCurrent2.Location = new Point(X, Y);
            Y += labelHoldingCurrent2.Height;
            boxHoldingCurrent = new CNumericBox(PropertyHelper.HOLDING_CURRENT_MIN, PropertyHelper.HOLDING_CURRENT_MAX, PropertyHelper.TIP_HOLDING_CURRENT);
            boxHoldingCurrent.Location = new Point(X, Y);

            // Bottom row holds tau, inrush time, actuation time and delay time. Each box is
            // bottom-aligned with the stop button, and its caption sits directly above it.
            boxTau = new CNumericBox(PropertyHelper.TAU_MIN, PropertyHelper.TAU_MAX, PropertyHelper.TIP_TAU);
            X = buttonStopValves2.Width + space * 3;
            Y = buttonStopValves2.Location.Y + buttonStopValves2.Height - boxTau.Height;
            boxTau.Location = new Point(X, Y);
            labelTau2 = new CLabel(PropertyHelper.LABEL_TAU);
            Y -= labelTau2.Height;
            labelTau2.Location = new Point(X, Y);

            boxInrushTime = new CNumericBox(PropertyHelper.INRUSH_TIME_MIN, PropertyHelper.INRUSH_TIME_MAX, PropertyHelper.TIP_INRUSH_TIME);
            X += boxTau.Width + space * 3;
            Y = buttonStopValves2.Location.Y + buttonStopValves2.Height - boxInrushTime.Height;
            boxInrushTime.Location = new Point(X, Y);
            labelInrushTime2 = new CLabel(PropertyHelper.LABEL_INRUSH_TIME);
            Y -= labelInrushTime2.Height;
            labelInrushTime2.Location = new Point(X, Y);

            boxActuationTime = new CNumericBox(PropertyHelper.ACTUATION_TIME_MIN, PropertyHelper.ACTUATION_TIME_MAX, PropertyHelper.TIP_ACTUATION_TIME);
            X += boxInrushTime.Width + space * 3;
            Y = buttonStopValves2.Location.Y + buttonStopValves2.Height - boxActuationTime.Height;
            boxActuationTime.Location = new Point(X, Y);
            labelActuationTime2 = new CLabel(PropertyHelper.LABEL_ACTUATION_TIME);
            Y -= labelActuationTime2.Height;
            labelActuationTime2.Location = new Point(X, Y);

            boxStartDelayTime = new CNumericBox(PropertyHelper.DELAY_TIME_MIN, PropertyHelper.DELAY_TIME_MAX, PropertyHelper.TIP_DELAY_TIME);
            X += boxActuationTime.Width + space * 3;
            Y = buttonStopValves2.Location.Y + buttonStopValves2.Height - boxStartDelayTime.Height;
            boxStartDelayTime.Location = new Point(X, Y);
            labelDelayTime2 = new CLabel(PropertyHelper.LABEL_DELAY_TIME);
            Y -= labelDelayTime2.Height;
            labelDelayTime2.Location = new Point(X, Y);

            // Create panel analyze
            panelAnalyze.Size = panelLower.Size;
            panelAnalyze.Location = panelLower.Location;
            panelAnalyze.MouseMove += new MouseEventHandler(OnMouseMoveButton);

            // Add to panel analyze
            panelAnalyze.Controls.Add(labelTraceValve);
            panelAnalyze.Controls.Add(comboTraceValve);
            panelAnalyze.Controls.Add(buttonStartValves2);
            panelAnalyze.Controls.Add(buttonStopValves2);
            panelAnalyze.Controls.Add(labelRatedVoltage2);
            panelAnalyze.Controls.Add(boxRatedVoltage);
            panelAnalyze.Controls.Add(labelInrushCurrent2);
            panelAnalyze.Controls.Add(boxInrushCurrent);
            panelAnalyze.Controls.Add(labelHoldingCurrent2);
            panelAnalyze.Controls.Add(boxHoldingCurrent);
            panelAnalyze.Controls.Add(labelTau2);
            panelAnalyze.Controls.Add(boxTau);
            panelAnalyze.Controls.Add(labelInrushTime2);
            panelAnalyze.Controls.Add(boxInrushTime);
            panelAnalyze.Controls.Add(labelActuationTime2);
            panelAnalyze.Controls.Add(boxActuationTime);
            panelAnalyze.Controls.Add(labelDelayTime2);
            panelAnalyze.Controls.Add(boxStartDelayTime);

            // Chart
            chartArea = new ChartArea
            {
                IsSameFontSizeForAllAxes = false
            };
            // Cursor moves in steps of 0.2, matching the spacing UpdateChart gives the samples.
            chartArea.CursorX.Interval = 0.2;
            chartArea.CursorX.IsUserEnabled = true;
            chartArea.CursorY.IsUserEnabled = true;
            // X axis runs from 0 to 200 with a grid line every 20, which covers samples 0 to 1000
            // at a spacing of 0.2.
            chartArea.AxisX.Minimum = 0;
            chartArea.AxisX.Maximum = 200;
            chartArea.AxisX.Interval = chartArea.AxisX.Maximum / 10;
            chartArea.AxisX.Title = PropertyHelper.LABEL_TIME;
            chartArea.AxisX.TitleForeColor = PropertyHelper.COLOR_TEXT;
            chartArea.AxisX.LineColor = PropertyHelper.COLOR_GRID;
            chartArea.AxisX.TitleFont = PropertyHelper.FONT_NORMAL;
            chartArea.AxisX.TitleForeColor = PropertyHelper.COLOR_TEXT;
            chartArea.AxisX.MinorGrid.LineColor = PropertyHelper.COLOR_GRID;
            chartArea.AxisX.MajorGrid.LineColor = PropertyHelper.COLOR_GRID;
            chartArea.AxisX.MinorGrid.Enabled = true;
            chartArea.AxisX.MajorGrid.Enabled = true;
            chartArea.AxisX.MajorGrid.LineWidth = 2;
            chartArea.AxisX.LabelStyle.Format = "{0:0}";
            chartArea.AxisX.LabelStyle.Font = PropertyHelper.FONT_SMALL;
            chartArea.AxisX.LabelStyle.ForeColor = PropertyHelper.COLOR_TEXT;
            chartArea.AxisX.MinorTickMark.Enabled = false;
            chartArea.AxisX.MajorTickMark.Enabled = false;
            // Y axis defaults to 0 to 500 with a grid line every 100. UpdateChart rescales it, and
            // ResetChart restores these values.
            chartArea.AxisY.Minimum = 0;
            chartArea.AxisY.Maximum = 500;
            chartArea.AxisY.Interval = chartArea.AxisY.Maximum / 5;
            chartArea.AxisY.Title = PropertyHelper.LABEL_CURRENT;
            chartArea.AxisY.TitleForeColor = PropertyHelper.COLOR_TEXT;
            chartArea.AxisY.LineColor = PropertyHelper.COLOR_GRID;
            chartArea.AxisY.TitleFont = PropertyHelper.FONT_NORMAL;
            chartArea.AxisY.TitleForeColor = PropertyHelper.COLOR_TEXT;
            chartArea.AxisY.MinorGrid.LineColor = PropertyHelper.COLOR_GRID;
            chartArea.AxisY.MajorGrid.LineColor = PropertyHelper.COLOR_GRID;
            chartArea.AxisY.MinorGrid.Enabled = true;
            chartArea.AxisY.MajorGrid.Enabled = true;
            chartArea.AxisY.MajorGrid.LineWidth = 2;
            chartArea.AxisY.LabelStyle.Format = "{0:0}";
            chartArea.AxisY.LabelStyle.Font = PropertyHelper.FONT_SMALL;
            chartArea.AxisY.LabelStyle.ForeColor = PropertyHelper.COLOR_TEXT;
            chartArea.AxisY.MinorTickMark.Enabled = false;
            chartArea.AxisY.MajorTickMark.Enabled = false;
            // Two series plot the same points: a line for the edge and a half-transparent area
            // beneath it (alpha 127). The area series is added to the chart first.
            seriesBorder = new Series
            {
                BorderWidth = 2,
                ChartType = SeriesChartType.Line,
                Color = PropertyHelper.COLOR_BORDER,
                YValueType = ChartValueType.Double
            };
            seriesArea = new Series
            {
                BorderWidth = 1,
                ChartType = SeriesChartType.Area,
                Color = Color.FromArgb(127, PropertyHelper.COLOR_AREA),
                YValueType = ChartValueType.Double
            };
            // A single origin point keeps the area series non-empty while no trace is loaded.
            // ResetChart puts the same point back.
            seriesArea.Points.AddXY(0, 0);
            // Caption spans the full control width and stays hidden until UpdateChart has data to
            // show.
            labelSelectedValveCaption = new CLabel(PropertyHelper.LABEL_TRACE_GRAPH, PropertyHelper.FONT_ITALIC)
            {
                Width = Width,
                TextAlign = ContentAlignment.MiddleCenter
            };
            labelSelectedValveCaption.Location = new Point((Width - labelSelectedValveCaption.Width) / 2, WorkspaceRectangle.Location.Y);
            labelSelectedValveCaption.Visible = false;
            // Chart is as wide as the control and half as tall. It starts disabled; UpdateChart
            // enables it once data is plotted, and ResetChart disables it again.
            chartTracing = new Chart
            {
                TextAntiAliasingQuality = TextAntiAliasingQuality.High,
                Size = new Size(this.Width, this.Width / 2),
                Location = new Point(0, labelSelectedValveCaption.Height + space),
                BackColor = Color.Transparent,
                Enabled = false
            };
            chartTracing.ChartAreas.Add(chartArea);
            chartTracing.Series.Add(seriesArea);
            chartTracing.Series.Add(seriesBorder);
            // These handlers drive the crosshair and the time and current readout; see
            // OnMouseMove.
            chartTracing.MouseMove += new MouseEventHandler(OnMouseMove);
            chartTracing.MouseLeave += new EventHandler(OnMouseLeave);
            // Readout label is two control heights tall to hold its two lines, and sits two spaces
            // above the analyze panel.
            labelCurrentTime = new CLabel(PropertyHelper.LABEL_TIME + "\n" + PropertyHelper.LABEL_CURRENT)
            {
                Size = new Size(PropertyHelper.SIZE_CONTROL.Width, PropertyHelper.SIZE_CONTROL.Height * 2),
                TextAlign = ContentAlignment.MiddleLeft,
                BorderStyle = BorderStyle.FixedSingle
            };
            labelCurrentTime.Location = new Point(WorkspaceRectangle.Location.X, panelAnalyze.Location.Y - labelCurrentTime.Height - space * 2);
            labelCurrentTime.Visible = false;

            // Add to page
            try
            {
                picSketch2 = new CPictureBox(System.Globalization.CultureInfo.CurrentUICulture.ToString() + "\\" + "Sketch" + "_" + System.Globalization.CultureInfo.CurrentUICulture.ToString() + ".png");
            }
            catch
            {
                picSketch2 = new CPictureBox(PropertyHelper.RESOURCE_PATH + "Sketch.png");
            }
            // Uses the control page's sketch position, so picSketch1 must be placed before this
            // line.
            picSketch2.Location = picSketch1.Location;
            pageAnalyze.Controls.Add(labelSelectedValveCaption);
            pageAnalyze.Controls.Add(chartTracing);
            pageAnalyze.Controls.Add(labelCurrentTime);
            pageAnalyze.Controls.Add(picSketch2);
            pageAnalyze.Controls.Add(panelAnalyze);
            #endregion

            // Page of statusword
            #region Design statusword
            pageStatusword = new TabPage
            {
                BackColor = Color.Transparent
            };

            // Labels
            labelStatusword = new CLabel(PropertyHelper.LABEL_STATUSWORD.Substring(0, PropertyHelper.LABEL_STATUSWORD.Length - 2), PropertyHelper.FONT_HEADING);
            labelStatusword.Location = WorkspaceRectangle.Location;
            // Sixteen rows, Bit 00 first, each followed by a blank line. UpdateStatusword builds
            // its boxes with the same blank-line spacing, so each box lands beside its bit.
            labelStatusword1 = new CLabel(
                PropertyHelper.LABEL_BIT + " 00\n\n" + 
                PropertyHelper.LABEL_BIT + " 01\n\n" + 
                PropertyHelper.LABEL_BIT + " 02\n\n" +
                PropertyHelper.LABEL_BIT + " 03\n\n" + 
                PropertyHelper.LABEL_BIT + " 04\n\n" + 
                PropertyHelper.LABEL_BIT + " 05\n\n" +
                PropertyHelper.LABEL_BIT + " 06\n\n" + 
                PropertyHelper.LABEL_BIT + " 07\n\n" + 
                PropertyHelper.LABEL_BIT + " 08\n\n" +
                PropertyHelper.LABEL_BIT + " 09\n\n" + 
                PropertyHelper.LABEL_BIT + " 10\n\n" + 
                PropertyHelper.LABEL_BIT + " 11\n\n" +
                PropertyHelper.LABEL_BIT + " 12\n\n" + 
                PropertyHelper.LABEL_BIT + " 13\n\n" + 
                PropertyHelper.LABEL_BIT + " 14\n\n" +
                PropertyHelper.LABEL_BIT + " 15"
                );
            labelStatusword1.Location = new Point(labelStatusword.Location.X + space, labelStatusword.Location.Y + labelStatusword.Height + space * 3);
            // Starts as a single empty box. UpdateStatusword replaces this label with one box per
            // bit.
            labelStatusword2 = new CLabel("⬜");
            labelStatusword2.Location = new Point(labelStatusword1.Location.X + labelStatusword1.Width + space * 3, labelStatusword.Location.Y + labelStatusword.Height + space * 3);
            // Meaning column for the same sixteen rows, in the same order.
            labelStatusword3 = new CLabel(
                PropertyHelper.LABEL_BUSY + "\n\n" + 
                PropertyHelper.LABEL_RESERVED + "\n\n" +
                PropertyHelper.LABEL_RESERVED + "\n\n" +
                PropertyHelper.LABEL_FAULT + "\n\n" +
                PropertyHelper.LABEL_READY + "\n\n" +
                PropertyHelper.LABEL_RESERVED + "\n\n" +
                PropertyHelper.LABEL_OP_MODE + " 1\n\n" +
                PropertyHelper.LABEL_OP_MODE + " 2\n\n" +
                PropertyHelper.LABEL_SELECTED_VALVE + " 1\n\n" +
                PropertyHelper.LABEL_SELECTED_VALVE + " 2\n\n" +
                PropertyHelper.LABEL_SELECTED_VALVE + " 3\n\n" +
                PropertyHelper.LABEL_SELECTED_VALVE + " 4\n\n" +
                PropertyHelper.LABEL_SELECTED_VALVE + " 5\n\n" +
                PropertyHelper.LABEL_SELECTED_VALVE + " 6\n\n" +
                PropertyHelper.LABEL_SELECTED_VALVE + " 7\n\n" +
                PropertyHelper.LABEL_SELECTED_VALVE + " 8"
                );
            labelStatusword3.Location = new Point(labelStatusword2.Location.X + labelStatusword2.Width + space * 3, labelStatusword.Location.Y + labelStatusword.Height + space * 3);

            // Button
            buttonResetError2 = new CButton(PropertyHelper.LABEL_RESET_ERROR, false);
            // Reset error button is placed three spaces below the bit rows.
            buttonResetError2.Location = new Point(labelStatusword.Location.Y + space, labelStatusword3.Location.Y + labelStatusword3.Height + space * 3);
            buttonResetError2.Click += delegate (object sender, EventArgs EventArgs)
            {
                ActionEvents.ResetError();
            };

            // Panel
            panelMessage = new Panel
            {
                BackColor = Color.Transparent,
                BorderStyle = BorderStyle.FixedSingle
            };
            // Object analyzer panel in panel coordinates: data type, index, subindex and value sit
            // in one row, three spaces apart, with the read and write buttons stacked below.
            X = space;
            Y = space;
            labelTypes = new CLabel(PropertyHelper.LABEL_DATATYPE);
            labelTypes.Location = new Point(X, Y);
            Y += labelTypes.Height;
            comboDataTypes = new CComboBox();
            comboDataTypes.AddRange(Utils.GetDataTypes());
            comboDataTypes.Location = new Point(X, Y);

            X = comboDataTypes.Location.X + comboDataTypes.Width + space * 3;
            Y = labelTypes.Location.Y;
            labelIndex = new CLabel(PropertyHelper.LABEL_INDEX);
            labelIndex.Location = new Point(X, Y);
            Y += labelIndex.Height;
            boxIndex = new CNumericBox();
            boxIndex.Location = new Point(X, Y);

            X = boxIndex.Location.X + boxIndex.Width + space * 3;
            Y = labelIndex.Location.Y;
            labelSubindex = new CLabel(PropertyHelper.LABEL_SUBINDEX);
            labelSubindex.Location = new Point(X, Y);
            Y += labelSubindex.Height;
            boxSubindex = new CNumericBox();
            boxSubindex.Location = new Point(X, Y);

            X = boxSubindex.Location.X + boxSubindex.Width + space * 3;
            Y = labelSubindex.Location.Y;
            labelValue = new CLabel(PropertyHelper.LABEL_VALUE);
            labelValue.Location = new Point(X, Y);
            Y += labelValue.Height;
            boxValue = new CNumericBox();
            boxValue.Location = new Point(X, Y);

            X = space;
            // Button stack starts three spaces below the boxes. The box height is added to a Y
            // that already sits at the top of the value box.
            Y += boxIndex.Height + space * 3;
            buttonRead = new CButton(PropertyHelper.LABEL_READ, false);
            buttonRead.Location = new Point(X, Y);
            buttonRead.Click += new EventHandler(OnReadObject);
            Y += buttonRead.Height + space;
            buttonWrite = new CButton(PropertyHelper.LABEL_WRITE, false);
            buttonWrite.Location = new Point(X, Y);
            buttonWrite.Click += new EventHandler(OnWriteObject);

            X = boxValue.Location.X + boxValue.Width + space;
            Y += buttonWrite.Height + space;
            // Needs comboDataTypes to hold at least two items, because it selects index 1, and the
            // three boxes must already exist.
            ResetObjectAnalyzer();
            // Panel width ends one space after the value box and its height one space after the
            // write button. The panel is right-aligned two spaces inside the workspace, level with
            // the bit rows.
            panelMessage.Size = new Size(X, Y);
            panelMessage.Location = new Point(WorkspaceRectangle.Location.X + WorkspaceSize.Width - panelMessage.Width - space * 2, labelStatusword.Location.Y + labelStatusword.Height + space * 3);

            // Add to panel
            panelMessage.Controls.Add(labelTypes);
            panelMessage.Controls.Add(comboDataTypes);
            panelMessage.Controls.Add(labelIndex);
            panelMessage.Controls.Add(boxIndex);
            panelMessage.Controls.Add(labelSubindex);
            panelMessage.Controls.Add(boxSubindex);
            panelMessage.Controls.Add(labelValue);
            panelMessage.Controls.Add(boxValue);
            panelMessage.Controls.Add(buttonRead);
            panelMessage.Controls.Add(buttonWrite);

            // Add to page
            pageStatusword.Controls.Add(labelStatusword);
            pageStatusword.Controls.Add(labelStatusword1);
            pageStatusword.Controls.Add(labelStatusword2);
            pageStatusword.Controls.Add(labelStatusword3);
            pageStatusword.Controls.Add(buttonResetError2);
            pageStatusword.Controls.Add(panelMessage);
            #endregion

            // Page of firmware upload and info
            #region Design information
            pageFirmware = new TabPage
            {
                BackColor = Color.Transparent
            };
            #endregion

            // Page of ethernet info
            #region Design ethernet info
            pageEthernet = new TabPage
            {
                BackColor = Color.Transparent
            };
            #endregion

            // Page of develop settings
            #region Design development settings
            pageDevelop = new TabPage
            {
                BackColor = Color.Transparent
            };

            // Labels
            X = WorkspaceRectangle.Location.X;
            // Development page stacks the heading, the error-handling caption and combo, and then
            // the restart button, downward from the workspace origin.
            Y = WorkspaceRectangle.Location.Y;
            labelDevelopSettings = new CLabel(PropertyHelper.LABEL_DEVELOP_SETTINGS, PropertyHelper.FONT_HEADING);
            labelDevelopSettings.Location = new Point(X, Y);
            X += space;
            Y += labelDevelopSettings.Height + space * 3;
            labelErrorHandling = new CLabel(PropertyHelper.LABEL_ERROR_HANDLING);
            labelErrorHandling.Location = new Point(X, Y);
            Y += labelErrorHandling.Height;

            // ComboBoxes
            comboErrorHandling = new CComboBox();
            comboErrorHandling.AddRange(Utils.GetErrorHandlingStates());
            comboErrorHandling.Location = new Point(X, Y);
            // Selected index goes straight to ActionEvents.SelectErrorHandling.
            // UpdateErrorHandling sets the index from device data.
            comboErrorHandling.SelectedIndexChanged += delegate (object sender, EventArgs EventArgs)
            {
                ActionEvents.SelectErrorHandling(comboErrorHandling.SelectedIndex);
            };
            Y = Y + comboErrorHandling.Height + space * 3;

            // Buttons
            buttonRestartDevice = new CButton(PropertyHelper.LABEL_RESTART_DEVICE, false)
            {
                Location = new Point(X, Y)
            };
            // Restart runs on a background thread; see OnRestartDevice.
            buttonRestartDevice.Click += new EventHandler(OnRestartDevice);

            // Add to page
            pageDevelop.Controls.Add(labelDevelopSettings);
            pageDevelop.Controls.Add(labelErrorHandling);
            pageDevelop.Controls.Add(comboErrorHandling);
            pageDevelop.Controls.Add(buttonRestartDevice);
            #endregion
        }

        // Update controls when connected
        public void ChangeToConnect()
        {
            // Enables the connection inputs, the radio buttons and the language choice, and calls
            // SwitchOff on the switch. ChangeToDisconnect mirrors this: it disables the same
            // controls and calls SwitchOn.
            comboAvailableLanguages.Enabled = true;
            comboPortNames.Enabled = true;
            aboxIpAddress.Enabled = true;
            pboxPort.Enabled = true;
            comboAddresses.Enabled = true;
            buttonScanNetwork.Enabled = true;
            rbuttonRS232.Enabled = true;
            rbuttonEthernet.Enabled = true;
            switchConnectDevice.SwitchOff();
        }

        // Update controls when disconnected
        public void ChangeToDisconnect()
        {
            comboAvailableLanguages.Enabled = false;
            comboPortNames.Enabled = false;
            aboxIpAddress.Enabled = false;
            pboxPort.Enabled = false;
            comboAddresses.Enabled = false;
            buttonScanNetwork.Enabled = false;
            rbuttonRS232.Enabled = false;
            rbuttonEthernet.Enabled = false;
            switchConnectDevice.SwitchOn();
        }

        // Update controls when started
        public void ChangeToStart()
        {
            // Requires UpdateInfo to have created buttonLoadFirmware while connected; the field is
            // null before that.
            buttonLoadFirmware.Enabled = true;
        }

        // Update controls when stopped
        public void ChangeToStop()
        {
            buttonLoadFirmware.Enabled = false;
        }

        // Reset object analyzer
        public void ResetObjectAnalyzer()
        {
            // Selects the second data type entry and empties the index, subindex and value boxes.
            // It is called whenever the device info is rebuilt and whenever the statusword view is
            // cleared.
            comboDataTypes.SelectedIndex = 1;
            boxIndex.Clear();
            boxSubindex.Clear();
            boxValue.Clear();
        }

        // Update valve values for trace valve
        public void UpdateTraceValve()
        {
            // Trace valve index from the Controller picks the trace data, the valve and the combo
            // entry. Assigning the combo can fire OnChangeTraceValve, which fills the boxes from
            // the control page, but the lines after it overwrite them with the Controller's
            // values.
            Controller.SelectTraceData(Controller.RequestTraceValve());
            Valve valve = Controller.GetValve(Controller.RequestTraceValve());
            comboTraceValve.SelectedIndex = Controller.RequestTraceValve();
            // isLoading is true only while the boxes are being filled, the same bracket
            // OnChangeTraceValve uses.
            ActionEvents.isLoading = true;
            boxRatedVoltage.Text = Controller.GetRatedVoltage(valve.ID).ToString();
            boxInrushCurrent.Text = Controller.GetInrushCurrent(valve.ID).ToString();
            boxHoldingCurrent.Text = Controller.GetHoldingCurrent(valve.ID).ToString();
            boxTau.Text = Controller.GetTau(valve.ID).ToString();
            boxInrushTime.Text = Controller.GetInrushTime(valve.ID).ToString();
            boxActuationTime.Text = Controller.GetActuationTime(valve.ID).ToString();
            boxStartDelayTime.Text = Controller.GetDelayTime(valve.ID).ToString();
            ActionEvents.isLoading = false;
        }

        // Update device information
        public void UpdateInfo()
        {
            // The firmware page is rebuilt from scratch on each call. Its old controls are
            // removed and disposed, and only the heading remains when not connected.
            Control[] oldControls = pageFirmware.Controls.Cast<Control>().ToArray();
            pageFirmware.Controls.Clear();
            foreach (Control control in oldControls) control.Dispose();
            // Each rebuild also resets the object analyzer on the statusword page.
            ResetObjectAnalyzer();
            labelDeviceInfo = new CLabel(PropertyHelper.LABEL_DEVICE_INFO, PropertyHelper.FONT_HEADING);
            labelDeviceInfo.Location = WorkspaceRectangle.Location;
            pageFirmware.Controls.Add(labelDeviceInfo);
            // While disconnected only the heading is built; fields such as buttonLoadFirmware and
            // panelFirmware are reassigned only inside this branch.
            if (Controller.IsConnected())
            {
                // There are three layouts. Over TCP: firmware, part number, product type and
                // product key. Over serial: the same plus COM port and baud rate. In serial
                // bootloader mode the three product rows stay empty.
                if (Controller.IsTcp())
                {
                    labelInfo1 = new CLabel(PropertyHelper.LABEL_FIRMWARE_INFO + "\n\n" + PropertyHelper.LABEL_PART_NUMBER + "\n" + PropertyHelper.LABEL_PRODUCT_TYPE + "\n" + PropertyHelper.LABEL_PRODUCT_KEY);
                    labelInfo2 = new CLabel(Controller.GetInfoVAEM() + "\n\n" + Controller.GetZalleviaPartNumber().ToString() + "\n" + Controller.GetProductType().ToString() + "\n" + Controller.GetProductKey());
                }
                else
                {
                    if (Controller.IsBootloaderMode())
                    {
                        labelInfo1 = new CLabel(PropertyHelper.LABEL_FIRMWARE_INFO + "\n\n" + 
                            PropertyHelper.LABEL_PART_NUMBER + "\n" +
                            PropertyHelper.LABEL_PRODUCT_TYPE + "\n" +
                            PropertyHelper.LABEL_PRODUCT_KEY + "\n\n" +
                            PropertyHelper.LABEL_COM_PORT + "\n" +
                            PropertyHelper.LABEL_BAUDRATE);
                        // Four extra newlines leave the part number, product type and product key
                        // rows and the blank line after them empty. COM port and baud rate then
                        // land on rows 7 and 8, level with their captions.
                        labelInfo2 = new CLabel(Controller.GetInfoVAEM() + "\n\n" + 
                            "\n\n\n\n" +
                            Controller.GetComPort() + "\n" +
                            Controller.GetBaudrate().ToString());
                    }
                    else
                    {
                        labelInfo1 = new CLabel(PropertyHelper.LABEL_FIRMWARE_INFO + "\n\n" +
                            PropertyHelper.LABEL_PART_NUMBER + "\n" +
                            PropertyHelper.LABEL_PRODUCT_TYPE + "\n" +
                            PropertyHelper.LABEL_PRODUCT_KEY + "\n\n" +
                            PropertyHelper.LABEL_COM_PORT + "\n" +
                            PropertyHelper.LABEL_BAUDRATE);
                        labelInfo2 = new CLabel(Controller.GetInfoVAEM() + "\n\n" +
                            Controller.GetZalleviaPartNumber().ToString() + "\n" + 
                            Controller.GetProductType().ToString() + "\n" + 
                            Controller.GetProductKey() + 
                            "\n\n" + 
                            Controller.GetComPort() + 
                            "\n" + 
                            Controller.GetBaudrate().ToString());
                    }
                }
                // Value column sits one space right of the caption column, and both start three
                // spaces below the heading.
                labelInfo1.Location = new Point(labelDeviceInfo.Location.X + space, labelDeviceInfo.Location.Y + labelDeviceInfo.Height + space * 3);
                labelInfo2.Location = new Point(labelInfo1.Location.X + labelInfo1.Width + space, labelDeviceInfo.Location.Y + labelDeviceInfo.Height + space * 3);
                // A new load button is made on every connected rebuild, but it is added to the
                // page only for non-TCP connections.
                buttonLoadFirmware = new CButton(PropertyHelper.LABEL_LOAD_FIRMWARE, true);
                buttonLoadFirmware.Location = new Point(labelDeviceInfo.Location.X + space, labelInfo1.Location.Y + labelInfo1.Height + space * 3);
                buttonLoadFirmware.Click += delegate (object sender, EventArgs EventArgs)
                {
                    ActionEvents.LoadFirmware();
                };

                // Panel
                panelFirmware = new Panel
                {
                    Visible = false,
                    Size = new Size(Width, labelInfo1.Height),
                    BackColor = Color.Transparent,
                    Location = new Point(labelDeviceInfo.Location.X + space, buttonLoadFirmware.Location.Y + buttonLoadFirmware.Height + (space * 2))
                };
                // Upload panel stays hidden until ProgressShow(true). It stacks the file path
                // label, the progress info and the bar, and is as wide as the control and as tall
                // as the caption column.
                labelFirmwareFile = new CLabel("<|>");
                labelFirmwareFile.Location = new Point(0, 0);
                infoFirmwareUpload = new CProgressInfo();
                infoFirmwareUpload.Location = new Point(0, labelFirmwareFile.Height + space);
                progressFirmwareUpload = new CProgressBar();
                progressFirmwareUpload.Location = new Point(0, infoFirmwareUpload.Location.Y + infoFirmwareUpload.Height);

                // Add to panel
                panelFirmware.Controls.Add(labelFirmwareFile);
                panelFirmware.Controls.Add(infoFirmwareUpload);
                panelFirmware.Controls.Add(progressFirmwareUpload);

                // Add to page
                pageFirmware.Controls.Add(labelInfo1);
                pageFirmware.Controls.Add(labelInfo2);
                pageFirmware.Controls.Add(panelFirmware);
                // Firmware loading is offered only when the connection is not TCP.
                if (!Controller.IsTcp())
                {
                    pageFirmware.Controls.Add(buttonLoadFirmware);
                }
            }
        }

        // Refresh firmware info
        public void RefreshInfo()
        {
            // Replaces only the value column and keeps the captions and buttons. labelInfo2,
            // labelInfo1 and labelDeviceInfo must come from an earlier connected UpdateInfo. The
            // new text follows the same three layouts as UpdateInfo.
            pageFirmware.Controls.Remove(labelInfo2);
            labelInfo2.Dispose();
            if (Controller.IsConnected())
            {
                if (Controller.IsTcp())
                {
                    labelInfo2 = new CLabel(Controller.GetInfoVAEM() + "\n\n" + Controller.GetZalleviaPartNumber().ToString() + "\n" + Controller.GetProductType().ToString() + "\n" + Controller.GetProductKey());
                }
                else
                {
                    if (Controller.IsBootloaderMode())
                    {
                        labelInfo2 = new CLabel(Controller.GetInfoVAEM() + "\n\n" + "\n\n\n\n" + Controller.GetComPort() + "\n" + Controller.GetBaudrate().ToString());
                    }
                    else
                    {
                        labelInfo2 = new CLabel(Controller.GetInfoVAEM() + "\n\n" + Controller.GetZalleviaPartNumber().ToString() + "\n" + Controller.GetProductType().ToString() + "\n" + Controller.GetProductKey() + "\n\n" + Controller.GetComPort() + "\n" + Controller.GetBaudrate().ToString());
                    }
                }
                // Same position as in UpdateInfo, so the new values line up with the existing
                // captions.
                labelInfo2.Location = new Point(labelInfo1.Location.X + labelInfo1.Width + space, labelDeviceInfo.Location.Y + labelDeviceInfo.Height + space * 3);
                pageFirmware.Controls.Add(labelInfo2);
            }
        }

        // Update Ethernet info
        public void UpdateEthernet()
        {
            // Rebuilds the Ethernet page. The heading is always added. The details appear only
            // when connected with a TCP type, and only if TCP is active or bootloader mode is off.
            pageEthernet.Controls.Clear();
            labelEthernetInfo = new CLabel(PropertyHelper.LABEL_ETHERNET_INFO, PropertyHelper.FONT_HEADING);
            labelEthernetInfo.Location = WorkspaceRectangle.Location;
            pageEthernet.Controls.Add(labelEthernetInfo);
            if (Controller.IsConnected() && Controller.IsTcpType())
            {
                if (Controller.IsTcp() || !Controller.IsBootloaderMode())
                {
                    // Captions and current (Ist) values sit side by side: MAC address, a blank
                    // line, then IP address, TCP port and TCP timeout.
                    labelEthernet1 = new CLabel(
                        PropertyHelper.LABEL_MAC_ADDRESS + "\n\n" +
                        PropertyHelper.LABEL_IP_ADDRESS + "\n" +
                        PropertyHelper.LABEL_TCP_PORT + "\n" +
                        PropertyHelper.LABEL_TCP_TIMEOUT
                        );
                    labelEthernet2 = new CLabel(
                        Controller.GetMacAddress() + "\n\n" +
                        Controller.GetDeviceIpIst() + "\n" +
                        Controller.GetTcpPortIst().ToString() + "\n" +
                        Controller.GetTcpTimeoutIst().ToString()
                        );

                    // Set location
                    labelEthernet1.Location = new Point(labelEthernetInfo.Location.X + space, labelEthernetInfo.Location.Y + labelEthernetInfo.Height + space * 3);
                    labelEthernet2.Location = new Point(labelEthernet1.Location.X + labelEthernet1.Width + space, labelEthernetInfo.Location.Y + labelEthernetInfo.Height + space * 3);

                    // Create panel for new info
                    panelEthernet = new Panel
                    {
                        Location = new Point(labelEthernetInfo.Location.X + space, labelEthernet1.Location.Y + labelEthernet1.Height + space * 3)
                    };
                    // Edit panel in panel coordinates: new IP, port and timeout form three columns
                    // three spaces apart, with the set button below. The boxes start with the Soll
                    // values from the Controller.
                    buttonSetIp = new CButton(PropertyHelper.LABEL_SET_IP, false);
                    int X = 0, Y = 0;

                    // IP address new
                    labelIpAddressNew = new CLabel(PropertyHelper.LABEL_NEW_IP_ADDRESS);
                    labelIpAddressNew.Location = new Point(X, Y);
                    Y += labelIpAddressNew.Height;
                    aboxIpAddressNew = new CAddressBox(true);
                    aboxIpAddressNew.Location = new Point(X, Y);
                    aboxIpAddressNew.Text = Controller.GetDeviceIpSoll();
                    // Click handlers clear the error colour that OnSetIp paints on invalid boxes.
                    aboxIpAddressNew.Click += new EventHandler(OnClickAddressBox);
                    X += aboxIpAddressNew.Width + space * 3;
                    Y = 0;

                    // Ethernet port new
                    labelEthPort2 = new CLabel(PropertyHelper.LABEL_TCP_PORT);
                    labelEthPort2.Location = new Point(X, Y);
                    Y += labelEthPort2.Height;
                    pboxPortNew = new CPortBox(true);
                    pboxPortNew.Location = new Point(X, Y);
                    pboxPortNew.Text = Controller.GetTcpPortSoll().ToString();
                    pboxPortNew.Click += new EventHandler(OnClickPortBox);
                    X += pboxPortNew.Width + space * 3;
                    Y = 0;

                    // TCP Timeout new
                    labelTcpTimeout = new CLabel(PropertyHelper.LABEL_TCP_TIMEOUT);
                    labelTcpTimeout.Location = new Point(X, Y);
                    Y += labelTcpTimeout.Height;
                    pboxTcpTimeout = new CPortBox(true);
                    // Timeout box is resized to the standard control size and its text is
                    // right-aligned.
                    pboxTcpTimeout.Size = new Size(PropertyHelper.SIZE_CONTROL.Width, PropertyHelper.SIZE_CONTROL.Height);
                    pboxTcpTimeout.TextAlign = HorizontalAlignment.Right;
                    pboxTcpTimeout.Location = new Point(X, Y);
                    pboxTcpTimeout.Text = Controller.GetTcpTimeoutSoll().ToString();
                    pboxTcpTimeout.Click += new EventHandler(OnClickTcpBox);
                    X = 0;
                    Y += pboxTcpTimeout.Height + space * 3;

                    // Set IP button
                    buttonSetIp.Location = new Point(X, Y);
                    buttonSetIp.Click += new EventHandler(OnSetIp);
                    // Panel width ends at the right edge of the timeout box, the last column; its
                    // height ends at the bottom of the button.
                    X += pboxTcpTimeout.Location.X + pboxTcpTimeout.Width;
                    Y += buttonSetIp.Height;
                    panelEthernet.Size = new Size(X, Y);
                    panelEthernet.Controls.Add(labelIpAddressNew);
                    panelEthernet.Controls.Add(aboxIpAddressNew);
                    panelEthernet.Controls.Add(labelEthPort2);
                    panelEthernet.Controls.Add(pboxPortNew);
                    panelEthernet.Controls.Add(labelTcpTimeout);
                    panelEthernet.Controls.Add(pboxTcpTimeout);
                    panelEthernet.Controls.Add(buttonSetIp);

                    // Add to page
                    pageEthernet.Controls.Add(labelEthernet1);
                    pageEthernet.Controls.Add(labelEthernet2);
                    pageEthernet.Controls.Add(panelEthernet);
                }
            }
        }

        // Refresh Ethernet info when set address
        public void RefreshEthernet()
        {
            // Refresh actual IP
            if (pageEthernet.Controls.Contains(labelEthernet2))
            {
                // Only the column of current values is replaced. The edit boxes are kept, and
                // their Soll text is reloaded below.
                pageEthernet.Controls.Remove(labelEthernet2);
                labelEthernet2.Dispose();
            }
            if (Controller.IsConnected() && Controller.IsTcpType())
            {
                if (Controller.IsTcp() || !Controller.IsBootloaderMode())
                {
                    // labelEthernet1 stays null until UpdateEthernet has built the details once,
                    // and in that case the whole page is built instead. Otherwise aboxIpAddressNew
                    // and pboxPortNew exist, because they are created in the same branch as
                    // labelEthernet1.
                    if (labelEthernet1 != null)
                    {
                        labelEthernet2 = new CLabel(
                        Controller.GetMacAddress() + "\n\n" +
                        Controller.GetDeviceIpIst() + "\n" +
                        Controller.GetTcpPortIst().ToString() + "\n" +
                        Controller.GetTcpTimeoutIst().ToString()
                        );

                        // Set location
                        labelEthernet2.Location = new Point(labelEthernet1.Location.X + labelEthernet1.Width + space, labelEthernetInfo.Location.Y + labelEthernetInfo.Height + space * 3);
                        pageEthernet.Controls.Add(labelEthernet2);

                        // Refresh "IP_Soll"
                        aboxIpAddressNew.Text = Controller.GetDeviceIpSoll();
                        pboxPortNew.Text = Controller.GetTcpPortSoll().ToString();
                    }
                    else
                    {
                        UpdateEthernet();
                    }
                }
            }
        }

        // Show statusword
        public void UpdateStatusword(string message)
        {
            // Condition reduces to: connected, and either TCP or not in bootloader mode.
            if (Controller.IsConnected() && (Controller.IsTcp() || !Controller.IsTcp() && !Controller.IsBootloaderMode()))
            {
                string statusword = ""; // {0b000000000001000} = [15] [14] [13] [12] [11] [10] [9] [8] [7] [6] [5] [4] [3] [2] [1] [0]
                // message is read from its last character to its first, so bit 0 (the rightmost
                // character) becomes the top row beside Bit 00. A '1' adds a filled box and a '0'
                // an empty one; any other character adds no box but still adds its separator.
                // "101" gives filled, blank line, empty, blank line, filled.
                for (int i = message.Length - 1; i > -1; i--)
                {
                    if (message[i] == '1')
                    {
                        statusword = statusword + "⬛";
                    }
                    if (message[i] == '0')
                    {
                        statusword = statusword + "⬜";
                    }
                    // No separator follows the last box, so 16 characters give 16 rows spaced like
                    // labelStatusword1.
                    if (i > 0)
                    {
                        statusword = statusword + "\n\n";
                    }
                }

                // Remove old visible info labels
                pageStatusword.Controls.Remove(labelStatusword2);
                labelStatusword2.Dispose();

                // Add new visible info labels
                labelStatusword2 = new CLabel(statusword);
                labelStatusword2.ForeColor = PropertyHelper.COLOR_HIGHLIGHT;
                labelStatusword2.Location = new Point(labelStatusword1.Location.X + labelStatusword1.Width + space * 3, labelStatusword.Location.X + labelStatusword.Height + space * 3);
                pageStatusword.Controls.Add(labelStatusword2);
            }
            else
            {
                // When the statusword cannot be shown, the boxes are removed and the object
                // analyzer is cleared.
                if (pageStatusword.Controls.Contains(labelStatusword2))
                {
                    pageStatusword.Controls.Remove(labelStatusword2);
                    labelStatusword2.Dispose();
                }
                ResetObjectAnalyzer();
            }
        }

        // Update chart
        public void UpdateChart(ushort[] data)
        {
            // Stores the samples for OnMouseMove, then clears both series, which also removes the
            // origin point that ResetChart adds.
            traceData = data;
            foreach (Series series in chartTracing.Series)
            {
                series.Points.Clear();
            }

            if (traceData != null && traceData.Length != 0)
            {
                // Fill series
                for (int i = 0; i < traceData.Length; i++)
                {
                    // Sample i is plotted at x = i * 0.2, so sample 5 sits at 1.0. Both series
                    // receive the same points.
                    seriesArea.Points.AddXY((i) * 0.2, traceData[i]);
                    seriesBorder.Points.AddXY((i) * 0.2, traceData[i]);
                }

                // Scaling
                chartArea.AxisY.Maximum = (traceData.Max() / 100 + 1) * 100;
                chartArea.AxisY.Interval = chartArea.AxisY.Maximum / 5;
                // Caption shows the trace valve one-based, so index 0 is shown as 1.
                labelSelectedValveCaption.Text = PropertyHelper.LABEL_TRACE_GRAPH + " " + (Controller.RequestTraceValve() + 1).ToString();
                labelSelectedValveCaption.Refresh();
                labelSelectedValveCaption.Visible = true;
                // Enabling the chart lets its mouse handlers respond, since a disabled control
                // raises no mouse events.
                chartTracing.Enabled = true;
            }
            else
            {
                // Null or empty data resets to the default view, while traceData keeps the null or
                // empty array it was given.
                ResetChart();
            }
        }

        // Reset chart
        public void ResetChart()
        {
            // Delete series points
            seriesBorder.Points.Clear();
            // Restores the state from construction: an area series holding only the origin, an
            // empty line series, Y from 0 to 500 in steps of 100, the caption hidden and the chart
            // disabled. traceData is left unchanged.
            seriesArea.Points.Clear();
            seriesArea.Points.AddXY(0, 0);

            // Set scaling to default
            chartArea.AxisY.Maximum = 500;
            chartArea.AxisY.Interval = chartArea.AxisY.Maximum / 5;
            labelSelectedValveCaption.Visible = false;
            chartTracing.Enabled = false;
        }

        // Set operation mode
        public void UpdateOperationMode(int mode)
        {
            // Setting the index raises SelectedIndexChanged when the index actually changes, which
            // passes the mode on to ActionEvents.SelectOperationMode.
            comboOperationMode.SelectedIndex = mode;
        }

        // Set error handling
        public void UpdateErrorHandling(int state)
        {
            // Same as UpdateOperationMode: a changed index is passed on to
            // ActionEvents.SelectErrorHandling.
            comboErrorHandling.SelectedIndex = state;
        }

        // Firmware bootloader download size
        public void UpdateFirmwareDownloadSize(uint size)
        {
            // This and the firmware updaters below need the controls that UpdateInfo creates while
            // connected.
            infoFirmwareUpload.SetDownloadSize(size);
        }

        // Firmware bootloader download count
        public void UpdateFirmwareDownloadCount(uint count)
        {
            infoFirmwareUpload.SetDownloadCount(count);
        }

        // Firmware file path
        public void UpdateFirmwareFile(string filePath)
        {
            labelFirmwareFile.SetText(filePath);
        }

        // Ethernet connection
        public void UpdateEthernetConnection()
        {
            // Copies the Controller's current (Ist) IP address and port into the connect page
            // fields.
            aboxIpAddress.Text = Controller.GetDeviceIpIst();
            pboxPort.Text = Controller.GetTcpPortIst().ToString();
        }

        // Increment progress bar
        public void IncrementProgressBar()
        {
            // Adds one step to the bar, whereas ProgressIncrement sets an absolute value.
            progressFirmwareUpload.Increment(1);
        }

        // Highlights save flash button
        public void HighlightSaveFlash(bool isHighlighted)
        {
            buttonSaveFlash.Highlight(isHighlighted);
        }

        // Highlights save IP address button
        public void HighlightSetIp(bool isHighlighted)
        {
            // buttonSetIp is created by UpdateEthernet, so this requires the Ethernet details to
            // have been built.
            buttonSetIp.Highlight(isHighlighted);
        }

        // Highlights reset error button
        public void HighlightResetError(bool isHighlighted)
        {
            // Reset error buttons on the control and statusword pages are highlighted together.
            buttonResetError1.Highlight(isHighlighted);
            buttonResetError2.Highlight(isHighlighted);
        }

        // Enable buttons for starting/stopping valves
        public void EnableControls()
        {
            // Buttons are enabled by operation mode: mode 0 enables start and stop, while modes 1
            // and 2 enable stop only. Any other mode leaves the buttons unchanged. When
            // disconnected all four are disabled. The copies on the control and analyze pages
            // always get the same state.
            if (Controller.IsConnected())
            {
                if (Controller.GetOperationMode() == 0)
                {
                    buttonStartValves1.Enabled = true;
                    buttonStartValves2.Enabled = true;
                    buttonStopValves1.Enabled = true;
                    buttonStopValves2.Enabled = true;
                }
                else if (Controller.GetOperationMode() == 1)
                {
                    buttonStartValves1.Enabled = false;
                    buttonStartValves2.Enabled = false;
                    buttonStopValves1.Enabled = true;
                    buttonStopValves2.Enabled = true;
                }
                else if (Controller.GetOperationMode() == 2)
                {
                    buttonStartValves1.Enabled = false;
                    buttonStartValves2.Enabled = false;
                    buttonStopValves1.Enabled = true;
                    buttonStopValves2.Enabled = true;
                }
            }
            else
            {
                buttonStartValves1.Enabled = false;
                buttonStartValves2.Enabled = false;
                buttonStopValves1.Enabled = false;
                buttonStopValves2.Enabled = false;
            }
        }

        // Store parameters from current settings
        public void StoreParameters()
        {
            // Valve number is the last character of the trace combo item, made zero-based, so an
            // item ending in '3' gives index 2. If the last character is not a digit,
            // Convert.ToByte throws.
            string selectedValve = comboTraceValve.SelectedItem.ToString();
            byte index = Convert.ToByte(selectedValve.Substring(selectedValve.Length - 1, 1));
            index--;
            Valve valve = Controller.GetValve(index);
            // Analyze box texts are copied into that valve's fields on the control page, and then
            // flash is written through ActionEvents.
            valve.cValve.cRatedVoltage.Text = boxRatedVoltage.Text;
            valve.cValve.cInrushCurrent.Text = boxInrushCurrent.Text;
            valve.cValve.cHoldingCurrent.Text = boxHoldingCurrent.Text;
            valve.cValve.cTau.Text = boxTau.Text;
            valve.cValve.cInrushTime.Text = boxInrushTime.Text;
            valve.cValve.cActuationTime.Text = boxActuationTime.Text;
            valve.cValve.cStartDelayTime.Text = boxStartDelayTime.Text;

            // Write to flash
            ActionEvents.WriteFlash();
        }

        // Show progress info and bar
        public void ProgressShow(bool isVisible)
        {
            // Upload panel and load button are opposite: the button is disabled while the panel is
            // visible and enabled while it is hidden.
            panelFirmware.Visible = isVisible;
            buttonLoadFirmware.Enabled = !isVisible;
        }

        // Increment value
        public void ProgressIncrement(uint value)
        {
            // Sets the bar directly to the given value, with the uint cast to int.
            progressFirmwareUpload.Value = (int)value;
        }

        // Reset value
        public void ProgressReset()
        {
            infoFirmwareUpload.Reset();
            progressFirmwareUpload.Reset();
        }

        // Draw background
        protected override void OnPaintBackground(PaintEventArgs eventArg)
        {
            // Has the parent's themed background drawn behind the control instead of a plain fill.
            // The device context is taken from Graphics and must be released before Graphics is
            // used again.
            IntPtr dc = eventArg.Graphics.GetHdc();
            Rectangle rectangle = ClientRectangle;
            DrawThemeParentBackground(Handle, dc, ref rectangle);
            eventArg.Graphics.ReleaseHdc(dc);
        }

        // Paint area around selected page when painted
        protected override void WndProc(ref Message message)
        {
            // Default processing runs first. After each paint message (15), the band around the
            // selected page, excluding the page itself, is filled with the background colour to
            // hide the frame. With offset 10 and page bounds (4, 4, 800, 600) the fill covers (-1,
            // -1, 810, 610) minus the page.
            base.WndProc(ref message);
            if (message.Msg == 15)
            {
                using (Graphics graphics = Graphics.FromHwnd(message.HWnd))
                {
                    if (SelectedTab != null)
                    {
                        Rectangle rectangle = SelectedTab.Bounds;
                        graphics.ResetClip();
                        graphics.SetClip(rectangle, System.Drawing.Drawing2D.CombineMode.Exclude);
                        using (SolidBrush ctrlBrush = new SolidBrush(PropertyHelper.COLOR_BACKGROUND))
                        {
                            graphics.FillRectangle(ctrlBrush, new Rectangle(rectangle.Left - offset / 2, rectangle.Top - offset / 2, rectangle.Width + offset, rectangle.Height + offset));
                        }
                    }
                }
            }
        }

        // Change selected valve for tracing
        private void OnChangeTraceValve(object sender, EventArgs eventArg)
        {
            // Uses the same last-character rule as StoreParameters, so an item ending in '2'
            // selects index 1. The boxes are filled from that valve's fields on the control page,
            // not from the Controller, and the trace data is switched to that valve.
            string selectedValve = comboTraceValve.SelectedItem.ToString();
            byte index = Convert.ToByte(selectedValve.Substring(selectedValve.Length - 1, 1));
            index--;
            Valve valve = Controller.GetValve(index);
            Controller.SelectTraceData(index);
            ActionEvents.isLoading = true;
            boxRatedVoltage.Text = valve.cValve.cRatedVoltage.Text;
            boxInrushCurrent.Text = valve.cValve.cInrushCurrent.Text;
            boxHoldingCurrent.Text = valve.cValve.cHoldingCurrent.Text;
            boxTau.Text = valve.cValve.cTau.Text;
            boxInrushTime.Text = valve.cValve.cInrushTime.Text;
            boxActuationTime.Text = valve.cValve.cActuationTime.Text;
            boxStartDelayTime.Text = valve.cValve.cStartDelayTime.Text;
            ActionEvents.isLoading = false;
        }

        // Change application language
        private void OnChangeApplicationLanguage(object sender, EventArgs eventArg)
        {
            // Info dialog appears only on the first change made by the user, because langChanged
            // is true during construction and stays true afterwards. UILang is stored on every
            // change, as the short code of the selected long name.
            if (!langChanged)
            {
                langChanged = true;
                cInfo = new CInfo(PropertyHelper.MSG_CHANGE_GUI_LANG);
                cInfo.ShowDialog();
            }
            Controller.UILang = Utils.GetApplicationLanguageShort(comboAvailableLanguages.SelectedItem.ToString());
        }

        // Cursor events when moved
        private void OnMouseMove(object sender, MouseEventArgs eventArg)
        {
            if (traceData != null)
            {
                // Pixel position is converted to axis values. The crosshair and readout work only
                // strictly inside the plot, between zero and each axis maximum.
                double valueX = chartTracing.ChartAreas[0].AxisX.PixelPositionToValue(eventArg.X);
                double valueY = chartTracing.ChartAreas[0].AxisY.PixelPositionToValue(eventArg.Y);
                double axisMaximumX = chartTracing.ChartAreas[0].AxisX.Maximum;
                double axisMaximumY = chartTracing.ChartAreas[0].AxisY.Maximum;
                double valueOfPosition = 0;
                if (valueX > 0 && valueY > 0 && valueX < axisMaximumX && valueY < axisMaximumY)
                {
                    // Cursor lines are set up once on entry. User cursor interaction is switched
                    // off, so the lines move only through the Position assignments below.
                    if (!cursorEnabled)
                    {
                        cursorEnabled = true;
                        Cursor = Cursors.VSplit;
                        labelCurrentTime.Visible = true;
                        chartTracing.ChartAreas[0].CursorX.LineWidth = 1;
                        chartTracing.ChartAreas[0].CursorX.IsUserEnabled = false;
                        chartTracing.ChartAreas[0].CursorX.IsUserSelectionEnabled = false;
                        chartTracing.ChartAreas[0].CursorX.LineColor = PropertyHelper.COLOR_CURSOR;
                        chartTracing.ChartAreas[0].CursorY.LineWidth = 1;
                        chartTracing.ChartAreas[0].CursorY.IsUserEnabled = false;
                        chartTracing.ChartAreas[0].CursorY.IsUserSelectionEnabled = false;
                        chartTracing.ChartAreas[0].CursorY.LineColor = PropertyHelper.COLOR_CURSOR;
                    }

                    // Time becomes a sample index by rounding valueX / 0.2 to the nearest whole
                    // number. 12.34 gives 61.7, which rounds to 62, so traceData[62] is shown. An
                    // index past the end of the data leaves the current at 0.
                    int position = Convert.ToInt16(valueX / 0.2);
                    valueOfPosition = position < traceData.Length ? traceData[position] : valueOfPosition;
                }
                else
                {
                    // Outside the plot the crosshair is hidden, but the positions and readout text
                    // below are still updated while the label is invisible.
                    OnMouseLeave(sender, eventArg);
                }
                chartTracing.ChartAreas[0].CursorX.Position = valueX;
                chartTracing.ChartAreas[0].CursorY.Position = valueOfPosition;
                // Readout shows time with two decimals in milliseconds and current as a whole
                // number in milliamperes.
                labelCurrentTime.Text = PropertyHelper.LABEL_TIME_ALT + valueX.ToString("0.00") + " " + PropertyHelper.LABEL_MILLISECONDS + "\n" + PropertyHelper.LABEL_CURRENT_ALT + valueOfPosition.ToString("0") + " " + PropertyHelper.LABEL_MILLIAMPERE;
                labelCurrentTime.Refresh();
            }
        }

        // Cursor events when leaved
        private void OnMouseLeave(object sender, EventArgs eventArg)
        {
            // Restores the default pointer and hides the readout. A line width of zero hides the
            // cursor lines, and setting cursorEnabled to false makes the next move inside the plot
            // set them up again.
            cursorEnabled = false;
            Cursor = Cursors.Default;
            labelCurrentTime.Visible = false;
            chartTracing.ChartAreas[0].CursorX.LineWidth = 0;
            chartTracing.ChartAreas[0].CursorY.LineWidth = 0;
        }

        // Cursor events when moved over button
        private void OnMouseMoveButton(object sender, MouseEventArgs eventArg)
        {
            // Handler is attached to panelLower and panelAnalyze; a sender that is not a Control
            // is ignored.
            if (!(sender is Control ctrl))
            {
                return;
            }

            // Test mouse point for child
            Control childControl = ctrl.GetChildAtPoint(eventArg.Location);
            if (childControl != null)
            {
                toolTipControl = childControl;
                // Hint appears only over a disabled start button on either page, is created only
                // once, and is placed one cursor height above the pointer. It stays until the
                // pointer is over no child, which deactivates it and clears the reference.
                if ((childControl == buttonStartValves1 || childControl == buttonStartValves2) && !childControl.Enabled)
                {
                    if (toolTip == null)
                    {
                        toolTip = new CToolTip(toolTipControl, PropertyHelper.TIP_START_VALVES);
                        toolTip.Show(PropertyHelper.TIP_START_VALVES, toolTipControl, eventArg.Location.X, eventArg.Location.Y - Cursor.Size.Height);
                    }
                }
            }
            else
            {
                if (toolTip != null)
                {
                    toolTip.Active = false;
                    toolTip = null;
                }
            }
        }

        // Read value from object
        private void OnReadObject(object sender, EventArgs eventArg)
        {
            try
            {
                // Any info dialog still held is closed before a new read starts.
                if(cInfo != null)
                {
                    cInfo.Close();
                    cInfo = null;
                }
                string selectedType = comboDataTypes.SelectedItem.ToString();
                ushort type = 0;
                // Index must fit a ushort and subindex a byte: 70000 or 300 throw
                // OverflowException, and text that is not a number throws FormatException. Every
                // exception, including one from ReadObject, ends in the invalid-value dialog.
                ushort objIndex = Convert.ToUInt16(boxIndex.Text);
                byte objSubindex = Convert.ToByte(boxSubindex.Text);

                // Data type label maps to a bit width of 8, 16, 32 or 64; a label that matches
                // none of them leaves the width at 0.
                if (selectedType.Equals(PropertyHelper.LABEL_UINT08))
                {
                    type = 8;
                }
                else if (selectedType.Equals(PropertyHelper.LABEL_UINT16))
                {
                    type = 16;
                }
                else if (selectedType.Equals(PropertyHelper.LABEL_UINT32))
                {
                    type = 32;
                }
                else if (selectedType.Equals(PropertyHelper.LABEL_UINT64))
                {
                    type = 64;
                }
                // Result is written to the value box as a decimal number.
                ulong objValue = ActionEvents.ReadObject(type, objIndex, objSubindex);
                boxValue.Text = objValue.ToString();
            }
            catch
            {
                cInfo = new CInfo(PropertyHelper.MSG_INVALID_VALUE);
                cInfo.ShowDialog();
            }
        }

        // Write value to object
        private void OnWriteObject(object sender, EventArgs eventArg)
        {
            try
            {
                if (cInfo != null)
                {
                    cInfo.Close();
                    cInfo = null;
                }
                string selectedType = comboDataTypes.SelectedItem.ToString();
                ushort type = 0;
                ushort objIndex = Convert.ToUInt16(boxIndex.Text);
                byte objSubindex = Convert.ToByte(boxSubindex.Text);
                // Value must parse as a ulong. The conversion and error rules are the same as in
                // OnReadObject.
                ulong objValue = Convert.ToUInt64(boxValue.Text);

                if (selectedType.Equals(PropertyHelper.LABEL_UINT08))
                {
                    type = 8;
                }
                else if (selectedType.Equals(PropertyHelper.LABEL_UINT16))
                {
                    type = 16;
                }
                else if (selectedType.Equals(PropertyHelper.LABEL_UINT32))
                {
                    type = 32;
                }
                else if (selectedType.Equals(PropertyHelper.LABEL_UINT64))
                {
                    type = 64;
                }
                ActionEvents.WriteObject(type, objIndex, objSubindex, objValue);
                // Writing the Save parameter index clears the pending-change flag and the Save
                // Flash highlight. Any other write, except to the ControlWord process index, marks
                // values as changed and highlights the button if they are not marked already. Both
                // enum values are cast to byte before the comparison.
                if (objIndex == (byte)Zallevia.VAEM_IDX_Parameters.Save) // Write to flash
                {
                    ActionEvents.valueChanged = false;
                    HighlightSaveFlash(false);
                }
                else // Other write
                {
                    if (!ActionEvents.valueChanged && objIndex != (byte)Zallevia.VAEM_IDX_Process.ControlWord)
                    {
                        ActionEvents.valueChanged = true;
                        HighlightSaveFlash(true);
                    }
                }
            }
            catch
            {
                cInfo = new CInfo(PropertyHelper.MSG_INVALID_VALUE);
                cInfo.ShowDialog();
            }
        }

        // Change panel to RS232
        private void OnClickRS232(object sender, EventArgs eventArg)
        {
            // Acts only when the click left the button checked: it hides the Ethernet panel, shows
            // the RS232 panel and switches the Controller to the non-IP type. OnClickEthernet
            // mirrors this.
            if (rbuttonRS232.Checked)
            {
                panelConnEthernet.Visible = false;
                panelConnRS232.Visible = true;
                Controller.SwitchConnectionType(false);
            }
        }

        // Change panel to Ethernet
        private void OnClickEthernet(object sender, EventArgs eventArg)
        {
            if (rbuttonEthernet.Checked)
            {
                panelConnRS232.Visible = false;
                panelConnEthernet.Visible = true;
                Controller.SwitchConnectionType(true);
            }
        }

        // Connect / disconnect device
        private void OnSwitchConnectDevice(object sender, EventArgs eventArg)
        {
            // Connection type follows the checked radio button. For RS232, the selected COM port
            // name is passed to SwitchConnect.
            if (rbuttonRS232.Checked)
            {
                ActionEvents.SwitchConnect(comboPortNames.GetSelectedItem());
            }
            else if (rbuttonEthernet.Checked)
            {
                // For Ethernet, the IP address must parse and the port box must return a value
                // without throwing. Otherwise an error dialog is shown and SwitchConnect is not
                // called.
                bool isError = false;
                ushort port = 0;
                if (aboxIpAddress.GetIPAddress() == null)
                {
                    isError = true;
                }
                try
                {
                    port = pboxPort.GetValue();
                }
                catch
                {
                    isError = true;
                }
                if (!isError)
                {
                    ActionEvents.SwitchConnect(aboxIpAddress.GetIPAddress(), pboxPort.GetValue());
                }
                else
                {
                    cError = new CError(PropertyHelper.MSG_INVALID_TCP_DATA);
                    cError.ShowDialog();
                }
            }
        }

        // Scan network for devices
        private void OnScanNetwork(object sender, EventArgs eventArg)
        {
            // Old results and both fields are cleared before scanning, so they stay empty if no
            // device is found. Selecting the first result fires OnChangeAddress, which fills the
            // IP address and port.
            comboAddresses.Clear();
            aboxIpAddress.Clear();
            pboxPort.Clear();
            comboAddresses.AddRange(ActionEvents.NetworkScan());
            if (comboAddresses.Items.Count > 0)
            {
                comboAddresses.SelectedIndex = 0;
            }
        }

        // Change address
        private void OnChangeAddress(object sender, EventArgs eventArg)
        {
            // Connection info for the chosen index holds the IP address in element 0 and the port
            // in element 1.
            string[] terms = Controller.GetConnectionInfo(comboAddresses.SelectedIndex);
            aboxIpAddress.Text = terms[0];
            pboxPort.Text = terms[1];
        }

        // Mouse event if clicked to change background color
        private void OnClickAddressBox(object sender, EventArgs eventArg)
        {
            // Only a box that OnSetIp marked invalid is reset: its colour returns to the
            // background and its text is selected for retyping. The port and timeout handlers
            // below do the same.
            if (aboxIpAddressNew.BackColor == PropertyHelper.COLOR_ERROR)
            {
                aboxIpAddressNew.BackColor = PropertyHelper.COLOR_BACKGROUND;
                aboxIpAddressNew.Focus();
                aboxIpAddressNew.SelectAll();
            }
        }

        // Mouse event if clicked to change background color
        private void OnClickPortBox(object sender, EventArgs eventArg)
        {
            if (pboxPortNew.BackColor == PropertyHelper.COLOR_ERROR)
            {
                pboxPortNew.BackColor = PropertyHelper.COLOR_BACKGROUND;
                pboxPortNew.Focus();
                pboxPortNew.SelectAll();
            }
        }

        // Mouse event if clicked to change background color
        private void OnClickTcpBox(object sender, EventArgs eventArg)
        {
            if (pboxTcpTimeout.BackColor == PropertyHelper.COLOR_ERROR)
            {
                pboxTcpTimeout.BackColor = PropertyHelper.COLOR_BACKGROUND;
                pboxTcpTimeout.Focus();
                pboxTcpTimeout.SelectAll();
            }
        }

        // Set parameters and restart device
        private void OnSetIp(object sender, EventArgs eventArg)
        {
            bool isError = false;
            uint ipValue = 0;
            ushort port = 0;
            ushort timeout = 0;
            // Runs only when ActionEvents.addressChanged is set. IP, port and timeout are each
            // checked even after an earlier one fails, so every invalid box is marked at once.
            if (ActionEvents.addressChanged)
            {
                // Validate input
                IPAddress ip = aboxIpAddressNew.GetIPAddress();
                if (ip == null)
                {
                    isError = true;
                    aboxIpAddressNew.BackColor = PropertyHelper.COLOR_ERROR;
                }
                try
                {
                    ipValue = (uint)IPAddress.NetworkToHostOrder(BitConverter.ToInt32(ip.GetAddressBytes(), 0));
                    if (!(ipValue >= 0x01000000 && ipValue < 0xE0000000) || (ipValue & 0x7F000000) == 0x7F000000)
                    {
                        isError = true;
                        aboxIpAddressNew.BackColor = PropertyHelper.COLOR_ERROR;
                    }
                }
                catch
                {
                    isError = true;
                    aboxIpAddressNew.BackColor = PropertyHelper.COLOR_ERROR;
                }
                try
                {
                    // Port and timeout must parse and fall within the PropertyHelper minimum and
                    // maximum, both bounds inclusive.
                    port = pboxPortNew.GetValue();
                    if (port < PropertyHelper.TCP_PORT_MIN || port > PropertyHelper.TCP_PORT_MAX)
                    {
                        isError = true;
                        pboxPortNew.BackColor = PropertyHelper.COLOR_ERROR;
                    }
                }
                catch
                {
                    isError = true;
                    pboxPortNew.BackColor = PropertyHelper.COLOR_ERROR;
                }
                try
                {
                    timeout = pboxTcpTimeout.GetValue();
                    if (timeout < PropertyHelper.TCP_TIMEOUT_MIN || timeout > PropertyHelper.TCP_TIMEOUT_MAX)
                    {
                        isError = true;
                        pboxTcpTimeout.BackColor = PropertyHelper.COLOR_ERROR;
                    }
                }
                catch
                {
                    isError = true;
                    pboxTcpTimeout.BackColor = PropertyHelper.COLOR_ERROR;
                }
                if (!isError)
                {
                    // Only when all three values are valid are timeout, port and address handed to
                    // ActionEvents.SetNewIp. Otherwise a single error dialog covers every failure.
                    ActionEvents.SetNewIp(timeout, port, ip);
                }
                else
                {
                    cError = new CError(PropertyHelper.MSG_INVALID_IP_ADDRESS);
                    cError.ShowDialog();
                }
            }
        }

        // Restart device
        private void OnRestartDevice(object sender, EventArgs eventArg)
        {
            // Restart runs on a background thread, so the UI thread is not blocked and the thread
            // does not keep the process alive on exit. false is passed as its argument.
            Thread logicThread = new Thread(new ParameterizedThreadStart(ActionEvents.RestartDevice))
            {
                IsBackground = true
            };
            logicThread.Start(false);
        }
    }
}
