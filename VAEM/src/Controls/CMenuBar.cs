/*
 * Builds the window's top bar: a full-width panel with the logo at the right and the tab strip
 * along its bottom edge, plus a one-pixel separator line painted at the bottom. GetMenuIndex
 * simply passes on the tab strip's selected index.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VAEM.Controls
{
    #region Class
    class CMenuBar : Panel
    {
        #region Attribute
        protected internal CTabControl cTabControl;
        private readonly CPictureBox cLogo;
        #endregion

        #region Method
        public CMenuBar()
        {
            cLogo = new CPictureBox("Logo.png");

            #region Design
            BackColor = PropertyHelper.COLOR_MENU;
            // Height is the logo plus a SPACE margin above and below; for example, a 40-pixel logo
            // with SPACE 10 gives a 60-pixel bar.
            Size = new Size(CWindow.GetInstance().ClientSize.Width, cLogo.Height + PropertyHelper.SPACE * 2);
            Location = new Point(0, 0);
            #endregion

            #region EventHandler
            Paint += new PaintEventHandler(OnPaint);
            #endregion

            #region Controls
            cLogo.Location = new Point(Width - cLogo.Width - PropertyHelper.SPACE, PropertyHelper.SPACE);
            cTabControl = new CTabControl();
            // The strip is one tab row high, measured from the first tab, which always exists
            // because the connect page is always added.
            cTabControl.Size = new Size(Width - PropertyHelper.SPACE * 2, cTabControl.GetTabRect(0).Height);
            // Bottom-aligned one pixel above the panel's edge, leaving the last pixel row free for
            // the separator that OnPaint draws.
            cTabControl.Location = new Point(PropertyHelper.SPACE, Height - cTabControl.GetTabRect(0).Height - 1);
            #endregion

            #region Adding
            Controls.Add(cLogo);
            Controls.Add(cTabControl);
            #endregion
        }

        public int GetMenuIndex()
        {
            return cTabControl.GetTabIndex();
        }
        #endregion

        #region EventHandler
        public void OnPaint(object sender, PaintEventArgs eventArg)
        {
            SolidBrush separator = new SolidBrush(PropertyHelper.COLOR_SEPARATOR);
            Graphics g = CreateGraphics();
            g.FillRectangle(separator,0, Height - 1, Width, 1);
            g.Dispose();
            separator.Dispose();
        }
        #endregion
    }
    #endregion
}
