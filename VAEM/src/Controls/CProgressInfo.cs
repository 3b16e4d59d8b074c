/*
 * A label that shows download progress as a count of bytes out of a total. Each setter stores its
 * own value, rebuilds the whole sentence from both stored values, resizes the label to the
 * measured text and repaints it at once, so the label's width follows the number of digits.
 */
using System.Windows.Forms;
using System;
using System.Drawing;

namespace VAEM.Controls
{
    internal class CProgressInfo : Label
    {
        //=======Attributes=============================================================
        private UInt32 downloadSize = 0;
        private UInt32 downloadCount = 0;

        //=======Operations=============================================================
        public CProgressInfo()
        {
            // With a count of 512 and a size of 2048, the text reads LABEL_DOWNLOADED 512
            // LABEL_BYTES LABEL_OF 2048 LABEL_BYTES, with single spaces between the parts.
            this.Text = PropertyHelper.LABEL_DOWNLOADED + " " + this.downloadCount.ToString() + " "
                        + PropertyHelper.LABEL_BYTES + " " + PropertyHelper.LABEL_OF + " "
                        + this.downloadSize.ToString() + " " + PropertyHelper.LABEL_BYTES;

            this.Font = PropertyHelper.FONT_NORMAL;
            this.Size = TextRenderer.MeasureText(this.Text, this.Font);
            this.ForeColor = PropertyHelper.COLOR_TEXT;
            this.BackColor = Color.Transparent;
        }

        public void Reset()
        {
            // The size is cleared first and the count second, so the label is rebuilt and
            // repainted twice.
            SetDownloadSize(0);
            SetDownloadCount(0);
        }

        public void SetDownloadSize(UInt32 size)
        {
            this.downloadSize = size;

            this.Text = PropertyHelper.LABEL_DOWNLOADED + " " + this.downloadCount.ToString() + " "
                        + PropertyHelper.LABEL_BYTES + " " + PropertyHelper.LABEL_OF + " "
                        + this.downloadSize.ToString() + " " + PropertyHelper.LABEL_BYTES;

            this.Size = TextRenderer.MeasureText(this.Text, this.Font);
            // Refresh repaints straight away rather than waiting for the message loop, so the
            // figures update during a long-running download loop.
            this.Refresh();
        }

        public void SetDownloadCount(UInt32 count)
        {
            this.downloadCount = count;
            
            this.Text = PropertyHelper.LABEL_DOWNLOADED + " " + this.downloadCount.ToString() + " "
                        + PropertyHelper.LABEL_BYTES + " " + PropertyHelper.LABEL_OF + " "
                        + this.downloadSize.ToString() + " " + PropertyHelper.LABEL_BYTES;

            this.Size = TextRenderer.MeasureText(this.Text, this.Font);
            this.Refresh();
        }
    }
}
