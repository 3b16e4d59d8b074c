/*
 * Provides a square check box, SPACE wide, that reports user edits. When its state changes while a
 * device is connected and no connection is in progress, it sets the shared
 * ActionEvents.valueChanged flag once and highlights the main window's save-to-flash control. The
 * second constructor adds a custom-drawn tooltip only when PropertyHelper.SHOW_VALUES is on.
 * OnPopup sizes that tooltip to its text in the small font, and OnDraw paints it.
 */
using System.Drawing;
using System.Windows.Forms;
using VAEM.Source;

namespace VAEM.Controls
{
    class CCheckBox : CheckBox
    {
        private CWindow cWindow;
        private ToolTip toolTip;
        private string toolTipText;

        public CCheckBox(bool check) : base()
        {
            cWindow = CWindow.GetInstance();

            // Checked is assigned before CheckedChanged is wired, so the starting value raises no
            // edit.
            Checked = check;
            Size = new Size(PropertyHelper.SPACE, PropertyHelper.SPACE);
            CheckedChanged += OnCheckedChanged;
        }

        public CCheckBox(bool check, string message) : this(check)
        {
            if (PropertyHelper.SHOW_VALUES)
            {
                toolTipText = message;
                toolTip = new ToolTip();
                toolTip.OwnerDraw = true;
                toolTip.UseAnimation = true;
                toolTip.AutoPopDelay = 500;
                toolTip.AutomaticDelay = 500;
                toolTip.SetToolTip(this, toolTipText);
                toolTip.Draw += OnDraw;
                toolTip.Popup += OnPopup;
            }
        }

        public void OnCheckedChanged(object sender, System.EventArgs eventArg)
        {
            // Changes made while ActionEvents.isConnecting is set, or with no connection, are
            // ignored.
            if (!ActionEvents.isConnecting && Controller.IsConnected())
            {
                // Only the first change highlights; repeated changes leave the flag and the
                // highlight as they are.
                if (!ActionEvents.valueChanged)
                {
                    ActionEvents.valueChanged = true;
                    cWindow.HighlightSaveFlash(true);
                }
            }
        }

        private void OnPopup(object sender, PopupEventArgs eventArg)
        {
            eventArg.ToolTipSize = TextRenderer.MeasureText(toolTipText, PropertyHelper.FONT_SMALL);
        }

        private void OnDraw(object sender, DrawToolTipEventArgs eventArg)
        {
            // A new args object is built so the tooltip draws with the application's menu colour,
            // text colour and small font instead of the defaults carried by the incoming event.
            DrawToolTipEventArgs args = new DrawToolTipEventArgs(eventArg.Graphics, eventArg.AssociatedWindow, eventArg.AssociatedControl, eventArg.Bounds, eventArg.ToolTipText, PropertyHelper.COLOR_MENU, PropertyHelper.COLOR_TEXT, PropertyHelper.FONT_SMALL);
            args.DrawBackground();
            args.DrawBorder();
            args.DrawText(TextFormatFlags.TextBoxControl);
        }
    }
}
