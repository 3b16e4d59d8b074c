/*
 * A button-style tab strip that draws its own labels: disabled pages in the inactive colour, the
 * selected page highlighted with a 3-pixel underline, and enabled pages highlighted while the
 * pointer is over them. The mode methods each set the Enabled flag of every page and repaint the
 * labels at once through RedrawItems, while OnSelecting stops the user from choosing a disabled
 * page. When the selection changes, OnIndexChanged loads data for the control, analyze or develop
 * page and moves the window's cTabCanvas to the same index, so page order here must match that
 * canvas.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using VAEM.Source;

namespace VAEM.Controls
{
    #region Class
    class CTabControl : TabControl
    {
        #region Attributes
        /// <summary>
        /// Bounds of the tab the mouse handlers last drew highlighted; OnMouseMove skips its loop
        /// while the pointer stays inside it.
        /// </summary>
        private Rectangle lastRect;
        /// <summary>
        /// Indexes follow the order of TabPages.Add below: connect 0, control 1, analyze 2, status
        /// word 3, system info 4, Ethernet 5, develop 6. tabDevelop is always created so the mode
        /// methods can set it, but it is only shown when DEV_MODE is set.
        /// </summary>
        private readonly TabPage tabStatusword, tabConnect, tabControl, tabAnalyze, tabSysteminfo, tabEthernet, tabDevelop;

        #region ExternalMethods
        /// <summary>
        /// Windows theme call that paints the parent's background into the given device context, so
        /// the strip shows the menu bar behind it.
        /// </summary>
        [DllImport("uxtheme", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private extern static Int32 DrawThemeParentBackground(IntPtr hWnd, IntPtr hdc, ref Rectangle pRect);
        #endregion
        #endregion

        #region Method
        public CTabControl()
        {
            #region Tabs
            tabConnect = new TabPage(PropertyHelper.TAB_CONNECT);
            tabControl = new TabPage(PropertyHelper.TAB_CONTROL);
            tabAnalyze = new TabPage(PropertyHelper.TAB_ANALYZE);
            tabStatusword = new TabPage(PropertyHelper.TAB_STATUSWORD);
            tabSysteminfo = new TabPage(PropertyHelper.TAB_SYSTEMINFO);
            tabEthernet = new TabPage(PropertyHelper.TAB_ETHERNET);
            tabDevelop = new TabPage(PropertyHelper.TAB_DEVELOP);

            TabPages.Add(tabConnect);
            TabPages.Add(tabControl);
            TabPages.Add(tabAnalyze);
            TabPages.Add(tabStatusword);
            TabPages.Add(tabSysteminfo);
            TabPages.Add(tabEthernet);
            
            // Only add Development Tab if DEV_MODE = true
            if (PropertyHelper.DEV_MODE)
            {
                TabPages.Add(tabDevelop);
            }

            // Runs before the event handlers are attached below, so this initial selection does
            // not trigger OnIndexChanged.
            DisableTabs();
            #endregion

            #region Style
            // UserPaint hands all drawing to OnPaint and OnPaintBackground; the other two styles
            // make each paint one buffered pass, which avoids flicker.
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.UserPaint, true);
            #endregion

            #region Setup
            Appearance = TabAppearance.Buttons;
            #endregion

            #region Initial
            SelectedIndex = 0;
            #endregion

            #region EventHandler
            MouseEnter += new EventHandler(OnMouseEnter);
            MouseLeave += new EventHandler(OnMouseLeave);
            MouseMove += new MouseEventHandler(OnMouseMove);
            Selecting += new TabControlCancelEventHandler(OnSelecting);
            SelectedIndexChanged += new EventHandler(OnIndexChanged);
            #endregion
        }

        public int GetTabIndex()
        {
            return SelectedIndex;
        }

        public void EnableTabs()
        {
            tabConnect.Enabled = true;
            tabControl.Enabled = true;
            tabAnalyze.Enabled = true;
            tabStatusword.Enabled = true;
            tabSysteminfo.Enabled = true;
            // The Ethernet page is only usable when the Controller reports a TCP connection type.
            tabEthernet.Enabled = Controller.IsTcpType();
            tabDevelop.Enabled = true;
            RedrawItems();
        }

        /// <summary>
        /// Disconnected state: only the connect page stays usable, and it is also selected.
        /// </summary>
        public void DisableTabs()
        {
            tabConnect.Enabled = true;
            tabControl.Enabled = false;
            tabAnalyze.Enabled = false;
            tabStatusword.Enabled = false;
            tabSysteminfo.Enabled = false;
            tabEthernet.Enabled = false;
            tabDevelop.Enabled = false;
            RedrawItems();
            this.SelectedIndex = 0;
        }

        public void FirmwareUpdateMode()
        {
            tabConnect.Enabled = false;
            tabControl.Enabled = false;
            tabAnalyze.Enabled = false;
            tabStatusword.Enabled = false;
            tabSysteminfo.Enabled = true;
            tabEthernet.Enabled = false;
            tabDevelop.Enabled = false;
            RedrawItems();
        }

        public void BootloaderMode()
        {
            tabConnect.Enabled = true;
            tabControl.Enabled = false;
            tabAnalyze.Enabled = false;
            tabStatusword.Enabled = false;
            tabSysteminfo.Enabled = true;
            tabEthernet.Enabled = false;
            tabDevelop.Enabled = false;
            RedrawItems();
            // Index 4 is the system info page, which this mode enables together with connect, so
            // the selection lands on a usable page.
            this.SelectedIndex = 4;
        }

        public void EthernetMode()
        {
            tabConnect.Enabled = false;
            tabControl.Enabled = false;
            tabAnalyze.Enabled = false;
            tabStatusword.Enabled = false;
            tabSysteminfo.Enabled = false;
            tabEthernet.Enabled = true;
            tabDevelop.Enabled = false;
            RedrawItems();
        }

        public void RestartDeviceMode()
        {
            tabConnect.Enabled = false;
            tabControl.Enabled = false;
            tabAnalyze.Enabled = false;
            tabStatusword.Enabled = false;
            tabSysteminfo.Enabled = false;
            tabEthernet.Enabled = false;
            tabDevelop.Enabled = true;
            RedrawItems();
        }
        #endregion

        #region EventHandler
        /// <summary>
        /// Paints the labels of every non-selected page straight onto the control outside a paint
        /// cycle, so a change of Enabled flags shows at once; the selected page is left untouched.
        /// </summary>
        protected void RedrawItems()
        {
            // Redraws the items to get them into the right order
            Graphics g = CreateGraphics();
            for (int i = 0; i < TabCount; i++)
            {
                if (TabPages[i] != SelectedTab)
                {
                    if (TabPages[i].Enabled)
                    {
                        TextRenderer.DrawText(g, TabPages[i].Text, TabPages[i].Font, GetTabRect(i), PropertyHelper.COLOR_TEXT, PropertyHelper.COLOR_MENU);
                    }
                    else
                    {
                        TextRenderer.DrawText(g, TabPages[i].Text, TabPages[i].Font, GetTabRect(i), PropertyHelper.COLOR_INACTIVE, PropertyHelper.COLOR_MENU);
                    }
                }
            }
            g.Dispose();
        }

        protected override void OnPaint(PaintEventArgs eventArg)
        {
            base.OnPaint(eventArg);
            Graphics g = eventArg.Graphics;

            for (int i = 0; i < TabCount; i++)
            {
                // Style and font are reapplied to every page on each paint, and the other handlers
                // draw with this font as well.
                TabPages[i].BorderStyle = BorderStyle.None;
                TabPages[i].BackColor = Color.Transparent;
                TabPages[i].Font = PropertyHelper.FONT_BOLD;

                #region Inactive Tabs
                if (!TabPages[i].Enabled)
                {
                    TextRenderer.DrawText(g, TabPages[i].Text, TabPages[i].Font, GetTabRect(i), PropertyHelper.COLOR_INACTIVE, PropertyHelper.COLOR_MENU);
                }
                #endregion

                #region Selected Tab
                else if (TabPages[i] == SelectedTab)
                {
                    // Reached only for enabled pages, so a disabled page that is still selected is
                    // drawn inactive and gets no underline.
                    SolidBrush line = new SolidBrush(PropertyHelper.COLOR_HIGHLIGHT);
                    // The underline covers the bottom 3 pixels of the tab; for example, a tab at Y
                    // 0 with height 24 gets a bar from Y 21 to 23.
                    g.FillRectangle(line, new Rectangle(GetTabRect(i).X, GetTabRect(i).Y + GetTabRect(i).Height - 3, GetTabRect(i).Width, 3));
                    line.Dispose();
                    TextRenderer.DrawText(g, TabPages[i].Text, TabPages[i].Font, GetTabRect(i), PropertyHelper.COLOR_HIGHLIGHT, PropertyHelper.COLOR_MENU);
                }
                #endregion

                #region Normal Tab
                else if (TabPages[i].Enabled)
                {
                    // Draw the item once if the mouse is not in the right position
                    if (GetTabRect(i).Contains(PointToClient(MousePosition)))
                    {
                        // Repeats the hover highlight at paint time, so a full repaint does not
                        // undo what the mouse handlers drew.
                        TextRenderer.DrawText(g, TabPages[i].Text, TabPages[i].Font, GetTabRect(i), PropertyHelper.COLOR_HIGHLIGHT, PropertyHelper.COLOR_MENU);
                    }
                    else
                    {
                        TextRenderer.DrawText(g, TabPages[i].Text, TabPages[i].Font, GetTabRect(i), PropertyHelper.COLOR_TEXT, PropertyHelper.COLOR_MENU);
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Fills the client area with the parent's background through the native call; the HDC has
        /// to be released before this Graphics object is used again.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs eventArg)
        {
            IntPtr hDC = eventArg.Graphics.GetHdc();
            Rectangle clip = ClientRectangle;
            DrawThemeParentBackground(Handle, hDC, ref clip);
            eventArg.Graphics.ReleaseHdc(hDC);
        }

        /// <summary>
        /// On entry, highlights the enabled, non-selected tab under the pointer and stores its
        /// bounds in lastRect for OnMouseMove.
        /// </summary>
        protected void OnMouseEnter(object sender, EventArgs eventArg)
        {
            Graphics g = CreateGraphics();

            for (int i = 0; i < TabCount; i++)
            {
                if (TabPages[i] != SelectedTab)
                {
                    if (TabPages[i].Enabled)
                    {
                        if (GetTabRect(i).Contains(PointToClient(MousePosition)))
                        {
                            TextRenderer.DrawText(g, TabPages[i].Text, TabPages[i].Font, GetTabRect(i), PropertyHelper.COLOR_HIGHLIGHT, PropertyHelper.COLOR_MENU);
                            lastRect = GetTabRect(i);
                        }
                    }
                }
            }
            g.Dispose();
        }

        /// <summary>
        /// On leaving, redraws in the normal colour every enabled, non-selected tab that is not
        /// under the pointer.
        /// </summary>
        protected void OnMouseLeave(object sender, EventArgs eventArg)
        {
            Graphics g = CreateGraphics();

            for (int i = 0; i < TabCount; i++)
            {
                if (TabPages[i] != SelectedTab)
                {
                    if (TabPages[i].Enabled)
                    {
                        if (!GetTabRect(i).Contains(PointToClient(MousePosition)))
                        {
                            TextRenderer.DrawText(g, TabPages[i].Text, TabPages[i].Font, GetTabRect(i), PropertyHelper.COLOR_TEXT, PropertyHelper.COLOR_MENU);
                        }
                    }
                }
            }
            g.Dispose();
        }

        private void OnMouseMove(object sender, MouseEventArgs eventArgs)
        {
            Graphics g = CreateGraphics();
            // A 1x1 rectangle at the pointer, so tab bounds can be tested with IntersectsWith.
            Rectangle hover = new Rectangle(eventArgs.X, eventArgs.Y, 1, 1);

            // Check if the current position overlaps with the last active rectangle to skip this loop if possible
            if (!lastRect.IntersectsWith(hover))
            {
                // Forgotten until a tab is hit again, so coming back to the same tab redraws it.
                lastRect = Rectangle.Empty;
                // Redraws each enabled, non-selected tab: the one under the pointer is highlighted
                // and stored in lastRect, and the rest are drawn normal, which also clears the tab
                // just left. Over empty space, lastRect stays empty, so the next move runs this
                // loop again.
                for (int i = 0; i < TabCount; i++)
                {
                    if (TabPages[i] != SelectedTab)
                    {
                        if (TabPages[i].Enabled)
                        {
                            if (GetTabRect(i).IntersectsWith(hover))
                            {
                                TextRenderer.DrawText(g, TabPages[i].Text, TabPages[i].Font, GetTabRect(i), PropertyHelper.COLOR_HIGHLIGHT, PropertyHelper.COLOR_MENU);
                                lastRect = GetTabRect(i);
                            }
                            else
                            {
                                TextRenderer.DrawText(g, TabPages[i].Text, TabPages[i].Font, GetTabRect(i), PropertyHelper.COLOR_TEXT, PropertyHelper.COLOR_MENU);
                            }
                        }
                    }
                }
            }
            g.Dispose();
        }

        protected void OnIndexChanged(object sender, EventArgs eventArg)
        {
            CWindow cWindow = CWindow.GetInstance();
            // Shows the wait cursor while the page data loads from the device.
            Cursor.Current = Cursors.WaitCursor;

            // Pages are matched by their text, not by index. For the control page, the flash is
            // read and the valves checked before the controls are enabled and the operation mode
            // is shown.
            if (TabPages[SelectedIndex].Text.Equals(PropertyHelper.TAB_CONTROL))
            {
                ActionEvents.ReadFlash();
                ActionEvents.CheckValves();
                cWindow.EnableControls();
                cWindow.UpdateOperationMode(Controller.GetOperationMode());
            }
            else if (TabPages[SelectedIndex].Text.Equals(PropertyHelper.TAB_ANALYZE))
            {
                cWindow.EnableControls();
                cWindow.UpdateTraceValve();
            }
            else if (TabPages[SelectedIndex].Text.Equals(PropertyHelper.TAB_DEVELOP))
            {
                cWindow.UpdateErrorHandling(Controller.GetErrorHandling());
            }

            // Keeps the window's page canvas on the same index, so both must list their pages in
            // the same order.
            cWindow.cTabCanvas.SelectedIndex = SelectedIndex;
            Cursor.Current = Cursors.Default;
        }

        protected void OnSelecting(object sender, TabControlCancelEventArgs eventArg)
        {
            // Don't allow the selection of a disabled Tab
            if (!eventArg.TabPage.Enabled)
            {
                // Keeps the current page selected, so OnIndexChanged does not run for the refused
                // tab.
                eventArg.Cancel = true;
            }
        }
        #endregion
    }
    #endregion
}
