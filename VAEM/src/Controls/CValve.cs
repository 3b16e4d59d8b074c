/*
 * One row of the valve table: an ID label, an activation check box, a status icon, and seven
 * numeric text boxes, each limited to a min/max range from PropertyHelper. Controls are laid out
 * left to right with a running x offset, and each is centered vertically in the row. The row
 * belongs to one Valve: clicking the check box goes through Valve.SetActive, while Check and
 * SetStatus read the valve back to update the box and the icon.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using VAEM.Objects;

namespace VAEM.Controls
{
    #region Class
    class CValve : Panel
    {
        #region Attributes
        private readonly CWindow cWindow;
        private readonly Valve valve;

        #region Controls
        protected internal readonly CPictureBox cIcon;
        protected internal readonly CCheckBox cCheck;
        protected internal readonly CLabel cLabelID;
        protected internal readonly CTextBox cRatedVoltage;
        protected internal readonly CTextBox cInrushCurrent;
        protected internal readonly CTextBox cHoldingCurrent;
        protected internal readonly CTextBox cTau;
        protected internal readonly CTextBox cInrushTime;
        protected internal readonly CTextBox cActuationTime;
        protected internal readonly CTextBox cStartDelayTime;
        #endregion
        #endregion

        #region Method
        public CValve(Valve valve)
        {
            this.valve = valve;
            cWindow = CWindow.GetInstance();
            // s is the spacing unit; x is the left edge of the next control and grows after each
            // one.
            int s = PropertyHelper.SPACE, x = 0;
            cIcon = new CPictureBox("ValveOffline.png", PropertyHelper.TIP_VALVE_CONNECTION);

            #region Size and Color
            // Row height is the icon plus s above and below; the icon is placed at y = s, so it is
            // centered like the others.
            Size = new Size(cWindow.ClientSize.Width - s * 4, cIcon.Height + s * 2);
            BackColor = Color.Transparent;
            #endregion


            #region Controls
            // IDs start at 0, and the label shows them counted from 1.
            cLabelID = new CLabel(valve.ID + 1);
            // Vertical centering, for example a 48-pixel row and a 20-pixel control give y = 14;
            // the label is raised one more pixel.
            cLabelID.Location = new Point(x, (Height - cLabelID.Height) / 2 - 1);
            x += cLabelID.Width + s;

            cCheck = new CCheckBox(false);
            cCheck.Location = new Point(x, (Height - cCheck.Height) / 2);
            cCheck.Click += new System.EventHandler(OnClick);
            x += cCheck.Width + s;

            cIcon.Location = new Point(x, s);
            x += cIcon.Width + s * 3;

            cRatedVoltage = new CTextBox(PropertyHelper.RATED_VOLTAGE_MIN, PropertyHelper.RATED_VOLTAGE_MAX, PropertyHelper.TIP_RATED_VOLTAGE);
            cRatedVoltage.Location = new Point(x, (Height - cRatedVoltage.Height) / 2);
            // The gap after each field is 3 or 4 spacing units, so changing one gap shifts every
            // column to its right.
            x += cRatedVoltage.Width + s * 4;

            cInrushCurrent = new CTextBox(PropertyHelper.INRUSH_CURRENT_MIN, PropertyHelper.INRUSH_CURRENT_MAX, PropertyHelper.TIP_INRUSH_CURRENT);
            cInrushCurrent.Location = new Point(x, (Height - cInrushCurrent.Height) / 2);
            x += cInrushCurrent.Width + s * 3;

            cHoldingCurrent = new CTextBox(PropertyHelper.HOLDING_CURRENT_MIN, PropertyHelper.HOLDING_CURRENT_MAX, PropertyHelper.TIP_HOLDING_CURRENT);
            cHoldingCurrent.Location = new Point(x, (Height - cHoldingCurrent.Height) / 2);
            x += cHoldingCurrent.Width + s * 4;

            cTau = new CTextBox(PropertyHelper.TAU_MIN, PropertyHelper.TAU_MAX, PropertyHelper.TIP_TAU);
            cTau.Location = new Point(x, (Height - cTau.Height) / 2);
            x += cTau.Width + s * 3;

            cInrushTime = new CTextBox(PropertyHelper.INRUSH_TIME_MIN, PropertyHelper.INRUSH_TIME_MAX, PropertyHelper.TIP_INRUSH_TIME);
            cInrushTime.Location = new Point(x, (Height - cInrushTime.Height) / 2);
            x += cInrushTime.Width + s * 3;

            cActuationTime = new CTextBox(PropertyHelper.ACTUATION_TIME_MIN, PropertyHelper.ACTUATION_TIME_MAX, PropertyHelper.TIP_ACTUATION_TIME);
            cActuationTime.Location = new Point(x, (Height - cActuationTime.Height) / 2);
            x += cActuationTime.Width + s * 3;

            cStartDelayTime = new CTextBox(PropertyHelper.DELAY_TIME_MIN, PropertyHelper.DELAY_TIME_MAX, PropertyHelper.TIP_DELAY_TIME);
            cStartDelayTime.Location = new Point(x, (Height - cStartDelayTime.Height) / 2);
            #endregion

            #region Add Controls 
            this.Controls.Add(cLabelID);
            this.Controls.Add(cCheck);
            this.Controls.Add(cIcon);
            this.Controls.Add(cRatedVoltage);
            this.Controls.Add(cInrushCurrent);
            this.Controls.Add(cHoldingCurrent);
            this.Controls.Add(cTau);
            this.Controls.Add(cInrushTime);
            this.Controls.Add(cActuationTime);
            this.Controls.Add(cStartDelayTime);
            #endregion

        }

        public void Check()
        {
            // Brings the box in line with the valve's state, for example after Valve.Init has read
            // it from the device, then updates the icon.
            cCheck.Checked = valve.IsActive();
            SetStatus();
        }

        /// <summary>
        /// Clears the box and all fields but leaves the icon as it is; Valve.Reset calls SetStatus
        /// afterwards. Clear changes Text, so each box's TextChanged handler runs and marks the
        /// values as changed unless ActionEvents' connecting, closing or loading flag is set.
        /// </summary>
        public void Reset()
        {
            cCheck.Checked = false;

            cRatedVoltage.Clear();
            cInrushCurrent.Clear();
            cHoldingCurrent.Clear();
            cTau.Clear();
            cInrushTime.Clear();
            cActuationTime.Clear();
            cStartDelayTime.Clear();
        }

        public void SetStatus()
        {
            // Inactive valves always show the offline icon. For active ones, only STATUS_ERR and
            // STATUS_OK change the image, and any other status keeps the current icon.
            if (valve.IsActive())
            {
                // red
                if (valve.GetStatus() == valve.STATUS_ERR)
                {
                    cIcon.SetImage("ValveError.png");
                }
                // green
                if (valve.GetStatus() == valve.STATUS_OK)
                {
                    cIcon.SetImage("ValveOK.png");
                }
            }
            else
            {
                cIcon.SetImage("ValveOffline.png");
            }
        }
        #endregion

        #region EventHandler
        private void OnClick(object sender, System.EventArgs eventArg)
        {
            // Passes the box's state to the valve, which writes it to the device and then
            // refreshes this row's icon.
            valve.SetActive(cCheck.Checked);
        }
        #endregion
    }
    #endregion
}
