/*
 * A progress bar drawn by this code: a filled bar inset by 2 pixels, with the percentage centred
 * over it as text. UserPaint routes all drawing through OnPaint, and Reset returns the value to
 * zero.
 */
using System;

using System.Windows.Forms;
using System.Drawing;

namespace VAEM.Controls
{
    internal class CProgressBar : ProgressBar
    {
        //=======Attributes=================================================================
        private const Int32 R2_NOT = 6;
        private const Int32 WM_PAINT = 0x000F;

        //=======Operations=================================================================
        public CProgressBar()
        {
            // UserPaint makes OnPaint draw the control in place of the native bar.
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.OptimizedDoubleBuffer, false);

            this.Value = 0;
            // The height is divided before it is multiplied, in integer arithmetic; a control
            // height of 30 gives 30 / 4 * 3 = 21, not 22.
            this.Size = new Size(PropertyHelper.SIZE_CONTROL.Width * 3, PropertyHelper.SIZE_CONTROL.Height / 4 * 3);
        }

        public void Reset()
        {
            this.Value = 0;
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams parms = base.CreateParams;
                // Adds an extended window style bit to the window that is created for this
                // control.
                parms.ExStyle |= 0x02000000;
              
                return parms;
            }
        }

        protected override void OnPaint(PaintEventArgs eventArg)
        {
            SolidBrush progressColor = new SolidBrush(PropertyHelper.COLOR_PROGRESS);
            SolidBrush brush         = new SolidBrush(PropertyHelper.COLOR_TEXT);

            Rectangle progressRect = this.ClientRectangle;
            Font      font         = PropertyHelper.FONT_SMALL;

            // The fill is scaled by Value / Maximum and shrunk by 4 pixels for the 2-pixel inset
            // on each side; with a width of 300, Value 50 and Maximum 100, it is 150 − 4 = 146
            // pixels drawn from x = 2.
            progressRect.Width = (Int32)(progressRect.Width * ((Double)this.Value / (Double)this.Maximum)) - 4;
            progressRect.Height = progressRect.Height - 4;

            if (ProgressBarRenderer.IsSupported)
            {
                // Draws the themed empty track only where visual styles are available; the fill is
                // drawn on top either way.
                ProgressBarRenderer.DrawHorizontalBar(eventArg.Graphics, this.ClientRectangle);
            }

            eventArg.Graphics.FillRectangle(progressColor, 2, 2, progressRect.Width, progressRect.Height);

            // The percentage is drawn with a separate Graphics from CreateGraphics, not with the
            // Graphics of the paint event.
            using (Graphics graphics = CreateGraphics())
            {
                // The percentage is measured against the full Minimum–Maximum span and truncated;
                // with a range of 0 to 200 and Value 99, (99 / 200) × 100 = 49.5, shown as 49%.
                Int32 percent = (Int32)(((Double)(this.Value - this.Minimum) / (Double)(this.Maximum - this.Minimum)) * 100);
                SizeF size = graphics.MeasureString(percent.ToString() + "%", font);
                // Centres the text by taking half the measured text size away from the control's
                // centre.
                PointF point = new PointF(Width / 2 - (size.Width / 2), Height / 2 - (size.Height / 2));
            
                graphics.DrawString(percent.ToString() + "%", font, brush, point);
            }
            // The brushes are created on every paint and disposed here at the end.
            progressColor.Dispose();
            brush.Dispose();
        }
    }
}
