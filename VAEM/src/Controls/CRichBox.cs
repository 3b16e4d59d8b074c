/*
 * A read-only, non-selectable rich text box that loads a text file and turns simple tags into
 * fonts: <h> for headings, <b>, <i>, <u> and <s> for styles, <//> for a line break and </> for a
 * tab. It swallows right-button and cursor messages. It raises ScrolledToBottom when a vertical
 * scroll or mouse-wheel message arrives while the view is at the end of its content. FormatText
 * runs once, from the constructor.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Drawing;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace VAEM.Controls
{
    internal class CRichBox : RichTextBox
    {
        //=======Attributes=============================================================
        private const Int32 EM_SETSCROLLPOS = (WM_USER + 222);
        private const Int32 EM_GETSCROLLPOS = (WM_USER + 221);

        private const Int32 SB_VERT = 1;
        private const Int32 WM_MOUSEWHEEL = 0x020A;

        private const Int32 WM_RBUTTONDOWN = 0x0204;
        private const Int32 WM_RBUTTONUP = 0x0205;
        private const Int32 WM_SETCURSOR = 0X0020;
        private const Int32 WM_USER = 0x0400;
        private const Int32 WM_VSCROLL = 0x0115;

        //=======Operations=============================================================
        public CRichBox(string filePath)
        {
            StringBuilder buffer = new StringBuilder();

            // Reads the file with the system's default ANSI code page, so the file must be saved
            // in that encoding for its characters to show correctly.
            foreach (String line in File.ReadAllLines(filePath, Encoding.Default))
            {
                buffer.AppendLine(line);
            }

            // The font is set before FormatText runs, because the styled fonts are derived from
            // this.Font.
            this.Font = PropertyHelper.FONT_NORMAL;
            this.Text = buffer.ToString();
            FormatText();

            this.ReadOnly = true;
            this.Multiline = true;
            this.TabStop = false;
            this.DetectUrls = false;

            this.ForeColor = PropertyHelper.COLOR_TEXT;
            this.BackColor = PropertyHelper.COLOR_MENU;
            this.BorderStyle = BorderStyle.None;

            this.LinkClicked += new LinkClickedEventHandler(OnLinkClicked);

            // The box can't take focus, and with UserMouse the control handles mouse input itself
            // instead of passing it to the native control.
            this.SetStyle(ControlStyles.Selectable, false);
            this.SetStyle(ControlStyles.UserMouse, true);
        }

        [DllImport("user32.dll")]
        static extern bool GetScrollRange(IntPtr hWnd, Int32 nBar, out Int32 lpMinPos, out Int32 lpMaxPos);

        [DllImport("user32.dll")]
        private static extern IntPtr SendMessage(IntPtr hWnd, Int32 wMsg, Int32 wParam, ref Point lParam);

        //=======Events=================================================================
        public event EventHandler ScrolledToBottom;

        /// <summary>
        /// The vertical scroll range gives the maximum; EM_GETSCROLLPOS gives the top of the view
        /// in pixels. The view is at the end when top plus client height reaches the maximum: with
        /// a maximum of 1000 and a client height of 300, a top of 700 counts as the end.
        /// </summary>
        public Boolean IsAtMaxScroll()
        {
            Int32 minScroll, maxScroll;
            Point point = Point.Empty;

            GetScrollRange(this.Handle, SB_VERT, out minScroll, out maxScroll);
            SendMessage(this.Handle, EM_GETSCROLLPOS, 0, ref point);
           
            return (point.Y + this.ClientSize.Height >= maxScroll);
        }

        protected virtual void OnScrolledToBottom(EventArgs eventArg)
        {
            if (ScrolledToBottom != null) ScrolledToBottom(this, eventArg);
        }

        protected override void WndProc(ref Message message)
        {
            if (message.Msg == WM_VSCROLL || message.Msg == WM_MOUSEWHEEL)
            {
                // The check runs before base.WndProc handles the message, so it sees the scroll
                // position from before this scroll or wheel step.
                if (IsAtMaxScroll()) OnScrolledToBottom(EventArgs.Empty);
            }

            // These three messages never reach the base control, so it neither sets its own cursor
            // nor reacts to right clicks.
            if(message.Msg != WM_SETCURSOR && message.Msg != WM_RBUTTONDOWN && message.Msg != WM_RBUTTONUP)
            {
                base.WndProc(ref message);
            }
        }

        //=======Events=============================================================
        private void OnLinkClicked(object sender, LinkClickedEventArgs eventArg)
        {
            // The link text is handed to the shell as given, which opens it with its associated
            // program.
            Process.Start(eventArg.LinkText);
        }

        //=======Internals==========================================================
        private void FormatText()
        {
            const String MARKER   = "<([h,b,i,u,s])\\>";
            const String HEADER   = "<h>";
            const String U_HEADER = "</h>";

            const String BOLD    = "<b>";
            const String U_BOLD  = "</b>";
            const String ITALIC  = "<i>";
            const String U_ITALIC = "</i>";

            const String UNDER_LINE   = "<u>";
            const String U_UNDER_LINE = "</u>";

            const String STRIKE_LINE   = "<s>";
            const String U_STRIKE_LINE = "</s>";

            const String BREAK_LINE  = "<//>";
            const String BREAK_LINE2 = "</>";

            Int32 mark, start;
            String buffer = "";
            // The length of a span as shown: the tags of other kinds still inside it are not counted.
            Int32 Shown(Int32 end) => Regex.Replace(buffer.Substring(mark + 3, end - mark - 3), "</?[hbius]>", "").Length;

            // Source line breaks become spaces, so only the explicit <//> marker starts a new line
            // and </> becomes a tab. The box may hold a break as "\r\n" or as a bare "\n".
            this.Text = this.Text.Replace("\r\n", " ").Replace("\n", " ");
            this.Text = this.Text.Replace(BREAK_LINE, "\n");
            // Drops the space left by a source line break right after an explicit break:
            // "a<//>\r\nb" becomes "a<//> b", then "a\n b", then "a\nb".
            this.Text = this.Text.Replace("\n ", "\n");
            this.Text = this.Text.Replace(BREAK_LINE2, "\t");
            // buffer is copied after the line-break tags are turned into characters, so its
            // offsets line up with the box's text.
            buffer = this.Text;

            this.Text = this.Text.Replace(HEADER, "");
            this.Text = this.Text.Replace(U_HEADER, "");
            this.Text = this.Text.Replace(BOLD, "");
            this.Text = this.Text.Replace(U_BOLD, "");
            this.Text = this.Text.Replace(ITALIC, "");
            this.Text = this.Text.Replace(U_ITALIC, "");
            this.Text = this.Text.Replace(UNDER_LINE, "");
            this.Text = this.Text.Replace(U_UNDER_LINE, "");
            this.Text = this.Text.Replace(STRIKE_LINE, "");
            this.Text = this.Text.Replace(U_STRIKE_LINE, "");

            // Repeats until no opening tag is left in buffer; each pass looks for the first
            // closing tag of the same kind.
            while (Regex.Match(buffer, MARKER).Success)
            {
                mark = Regex.Match(buffer, MARKER).Index;
                start = mark;

                switch (buffer[mark+1])
                {
                    case 'h':
                        start = Regex.Match(buffer, U_HEADER).Index;
                        // The length leaves out the opening tag and any inner tags; for
                        // "<b>ab</b>" at 0 the close sits at 5, giving a selection of 2.
                        this.Select(mark, Shown(start));
                        this.SelectionFont = PropertyHelper.FONT_TOPIC;
                        break;
                    case 'b':
                        start = Regex.Match(buffer, U_BOLD).Index;
                        this.Select(mark, Shown(start));
                        // The font is built from the box's base font with a single style, so a
                        // span nested inside another gets only its own style, for example italic
                        // rather than bold and italic.
                        this.SelectionFont = new Font(this.Font, FontStyle.Bold);
                        break;
                    case 'i':
                        start = Regex.Match(buffer, U_ITALIC).Index;
                        this.Select(mark, Shown(start));
                        this.SelectionFont = new Font(this.Font, FontStyle.Italic);
                        break;
                    case 'u':
                        start = Regex.Match(buffer, U_UNDER_LINE).Index;
                        this.Select(mark, Shown(start));
                        this.SelectionFont = new Font(this.Font, FontStyle.Underline);
                        break;

                    case 's':
                        start = Regex.Match(buffer, U_STRIKE_LINE).Index;
                        this.Select(mark, Shown(start));
                        this.SelectionFont = new Font(this.Font, FontStyle.Strikeout);
                        break;
                    default:
                        this.SelectionFont = new Font(this.Font, FontStyle.Regular);
                        break;
                }

                // The closing tag is removed first: it lies after mark, so removing it leaves mark
                // valid for removing the opening tag. "<b>ab</b>" becomes "<b>ab", then "ab".
                buffer = buffer.Remove(start, 4);
                buffer = buffer.Remove(mark, 3);
            }
        }
    }
}
